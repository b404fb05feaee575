/*
 * Renders a Code 39 bar code to a bitmap and writes it to a JPEG file. SaveImage calls Draw, which
 * asks Encoded for the text wrapped in start and stop characters. Draw then sizes a bitmap from
 * the margins, the character count and the control's Font, and paints the header, the bars and the
 * footer. The caller sets the public fields first; bmp is rebuilt on every SaveImage and holds the
 * last image drawn.
 */
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Imaging;
using System.Windows.Forms;

namespace GARLADOR
{
    /// <summary>
    /// Draws BarCode as a Code 39 bar code into bmp (Height pixels high), with HeaderText above
    /// and the code's text below when ShowHeader / ShowFooter are set, and saves it as a JPEG.
    /// </summary>
    public class BarCodeCtrl : UserControl
    {
        /// <summary>
        /// Source text: Encoded uppercases and filters it, but the footer prints it exactly as
        /// given.
        /// </summary>
        public string BarCode = "";
        public string HeaderText = "";
        public int LeftMargin = 0;
        public int TopMargin = 0;
        public bool ShowHeader = false;
        public bool ShowFooter = false;
        public Bitmap bmp;

        /// <summary>
        /// Pixel widths of the narrow and wide elements; Narrow is also the gap between characters.
        /// </summary>
        private const int Narrow = 2;
        private const int Wide = 5;

        // Code 39: per character 5 bars and 4 spaces, alternating from a bar; '1' = wide.
        private static readonly Dictionary<char, string> Patterns = new Dictionary<char, string>
        {
            {'0', "000110100"}, {'1', "100100001"}, {'2', "001100001"}, {'3', "101100000"}, {'4', "000110001"},
            {'5', "100110000"}, {'6', "001110000"}, {'7', "000100101"}, {'8', "100100100"}, {'9', "001100100"},
            {'A', "100001001"}, {'B', "001001001"}, {'C', "101001000"}, {'D', "000011001"}, {'E', "100011000"},
            {'F', "001011000"}, {'G', "000001101"}, {'H', "100001100"}, {'I', "001001100"}, {'J', "000011100"},
            {'K', "100000011"}, {'L', "001000011"}, {'M', "101000010"}, {'N', "000010011"}, {'O', "100010010"},
            {'P', "001010010"}, {'Q', "000000111"}, {'R', "100000110"}, {'S', "001000110"}, {'T', "000010110"},
            {'U', "110000001"}, {'V', "011000001"}, {'W', "111000000"}, {'X', "010010001"}, {'Y', "110010000"},
            {'Z', "011010000"}, {'-', "010000101"}, {'.', "110000100"}, {' ', "011000100"}, {'*', "010010100"},
            {'$', "010101000"}, {'/', "010100010"}, {'+', "010001010"}, {'%', "000101010"}
        };

        /// <summary>
        /// The text between the start and stop characters; characters Code 39 cannot hold are left out.
        /// </summary>
        private string Encoded()
        {
            // '*' is the start and stop character, so it is added here at both ends and dropped
            // from the text itself; a null or empty BarCode gives just "**".
            string code = "*";
            foreach (char c in (BarCode ?? "").ToUpper())
            {
                if (c != '*' && Patterns.ContainsKey(c))
                    code += c;
            }
            return code + "*";
        }

        private void Draw()
        {
            string code = Encoded();
            Font font = Font;
            int textHeight = font.Height;
            int header = ShowHeader && HeaderText != "" ? textHeight : 0;
            int footer = ShowFooter ? textHeight : 0;
            // Each character reserves 29 pixels: six narrow and three wide elements (6*2 + 3*5)
            // plus one narrow gap. For "*AB*" with LeftMargin 10 the width is 20 + 4*29 = 136.
            int width = LeftMargin * 2 + code.Length * (6 * Narrow + 3 * Wide + Narrow);
            // The minimum keeps at least 10 pixels of bar height between the header and the
            // footer, whatever Height is.
            int height = System.Math.Max(Height, TopMargin + header + footer + 10);
            bmp = new Bitmap(width, height);
            using (Graphics g = Graphics.FromImage(bmp))
            {
                g.Clear(Color.White);
                if (header > 0)
                    g.DrawString(HeaderText, font, Brushes.Black, LeftMargin, TopMargin);
                int barTop = TopMargin + header;
                int barHeight = height - barTop - footer;
                int x = LeftMargin;
                foreach (char c in code)
                {
                    string pattern = Patterns[c];
                    for (int i = 0; i < pattern.Length; i++)
                    {
                        int w = pattern[i] == '1' ? Wide : Narrow;
                        // Even positions of a pattern are bars and odd ones are spaces, which stay
                        // white and only advance x.
                        if (i % 2 == 0)
                            g.FillRectangle(Brushes.Black, x, barTop, w, barHeight);
                        x += w;
                    }
                    x += Narrow;
                }
                if (footer > 0)
                {
                    SizeF size = g.MeasureString(BarCode, font);
                    g.DrawString(BarCode, font, Brushes.Black, (width - size.Width) / 2, height - footer);
                }
            }
        }

        public void SaveImage(string FileName)
        {
            Draw();
            bmp.Save(FileName, ImageFormat.Jpeg);
        }
    }
}
