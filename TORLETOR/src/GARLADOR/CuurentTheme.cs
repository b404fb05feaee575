/*
 * Loads one display theme from the Theme table and exposes its colors, fonts, sizes and images as
 * public members for forms to read. The constructor does all the work: it reads the first row of
 * the query, converts each color column through getcolor, keeps font names, font sizes and button
 * dimensions as raw text, and looks up images in the project resources by the lowercased theme
 * name plus a fixed suffix. If the query returns no row, every member keeps its default value, so
 * colors stay Color.Empty and images and strings stay null.
 */
using System;
using System.Linq;
using System.Windows.Forms;

namespace GARLADOR
{
    public class CuurentTheme
    {
        #region Property initialization

        #region String

        /// <summary>
        /// Lowercased when loaded, because it is the prefix of every resource image key built in
        /// the constructor.
        /// </summary>
        public string Name;
        
        #endregion

        #region Color

        System.Drawing.Color _BackGroundColor;
        public System.Drawing.Color BackGroundColor
        {
            get
            {
                return this._BackGroundColor;
            }
            set
            {
                this._BackGroundColor = value;
            }
        }
        private System.Drawing.Color _HeaderColor;
        public System.Drawing.Color HeaderColor
        {
            get
            {
                return this._HeaderColor;
            }
            set
            {
                this._HeaderColor = value;
            }
        }
        /// <summary>
        /// The Fontsize, height and width members are kept as the database text, so readers must
        /// parse them before use.
        /// </summary>
        public System.Drawing.Color DisabledButtonForeColor;
        public string DisabledButtonFontsize;
        public System.Drawing.Image DisabledButtonBackGroundImage;
        public string DisabledButtonFont;
        public System.Drawing.Color SelectedButtonForeColor;
        public string SelectedButtonFontsize;
        public System.Drawing.Image SelectedButtonBackGroundImage;
        public string SelectedButtonFont;
        public System.Drawing.Color ButtonForeColor;
        public string ButtonFont;
        public System.Drawing.Color MainMenuForeColor;
        public string ButtonFontsize;
        public string Buttonheight;
        public string Buttonwidth;
        public System.Drawing.Image ButtonBackGroundImage;
        public System.Drawing.Image ButtonBackGroundImage_Small;
        public System.Drawing.Image ButtonBackGroundImage_leftarrow;
        public System.Drawing.Image ButtonBackGroundImage_rightarrow;
        public System.Drawing.Image ButtonBackGroundImage_search;
        public System.Drawing.Image PanelBackGroundImage_small;
        public System.Drawing.Image PanelBackGroundImage_large;
        public System.Drawing.Image PanelBackGroundImage_medium;
        public ImageLayout ButtonImagelayout;

        public System.Drawing.Color MDIBackGroundColor;
        public System.Drawing.Color GridAltRowColor;
        public System.Drawing.Color GridSelRowColor;
        public System.Drawing.Color GridRowColor;
        public System.Drawing.Color GridSelectedRowForeColor;



        #endregion

        #region DataTable

        /// <summary>
        /// Holds the query result; only the constructor reads it.
        /// </summary>
        System.Data.DataTable Dttemp;

        #endregion

        #region String
        /// <summary>
        /// Scratch array for getcolor's split. It is a field, so each call overwrites it.
        /// </summary>
        string[] arr;

        #endregion

        #endregion

        public CuurentTheme()  
        {
            // The theme name is fixed in the query, so the row loaded is always the Silver one,
            // and only the first row is read.
            Dttemp = GARLADOR.BLL.DB.GetData("select t.* from Theme t where theme ='Silver'");
            if (Dttemp.Rows.Count > 0)
            {
                this.BackGroundColor = getcolor(Dttemp.Rows[0]["Backgroundcolor"].ToString());
                this.HeaderColor = getcolor(Dttemp.Rows[0]["HeaderColor"].ToString());
                this.MainMenuForeColor = getcolor(Dttemp.Rows[0]["MainMenuForeColor"].ToString());
                // The integer column is cast straight to System.Windows.Forms.ImageLayout, so the
                // stored number must be one of that enum's values, 0 (None) through 4 (Zoom).
                this.ButtonImagelayout = ((ImageLayout)Convert.ToInt32(Dttemp.Rows[0]["ButtonBgImageLayout"].ToString()));
                // Name must be set before the image lookups below, since every resource key is
                // built from it.
                this.Name = Dttemp.Rows[0]["Theme"].ToString().ToLower();
                this.ButtonFontsize = Dttemp.Rows[0]["ButtonFontSize"].ToString();
                this.ButtonFont = Dttemp.Rows[0]["ButtonFont"].ToString();
                this.ButtonForeColor = getcolor(Dttemp.Rows[0]["ButtonForeColor"].ToString());
                this.Buttonheight = Dttemp.Rows[0]["ButtonHeight"].ToString();
                this.Buttonwidth = Dttemp.Rows[0]["ButtonWidth"].ToString();
                MDIBackGroundColor = getcolor(Dttemp.Rows[0]["MDIBackColor"].ToString());

                this.DisabledButtonFont = Dttemp.Rows[0]["DisabledButtonFont"].ToString();
                this.DisabledButtonForeColor = getcolor(Dttemp.Rows[0]["DisabledButtonForeColor"].ToString());
                this.DisabledButtonFontsize = Dttemp.Rows[0]["DisabledFontsize"].ToString();
                // Keys are Name plus a suffix, so Silver gives silver_button.
                // ResourceManager.GetObject returns null for a missing key, which leaves the image
                // null, while a resource that is not a Bitmap makes the cast throw
                // InvalidCastException.
                this.DisabledButtonBackGroundImage = (System.Drawing.Bitmap)TORLETOR.Properties.Resources.ResourceManager.GetObject(this.Name + "_button");
                this.SelectedButtonFont = Dttemp.Rows[0]["SelectedButtonFont"].ToString();
                this.SelectedButtonForeColor = getcolor(Dttemp.Rows[0]["SelectedButtonForeColor"].ToString());
                this.SelectedButtonFontsize = Dttemp.Rows[0]["SelectedButtonFontsize"].ToString();
                this.SelectedButtonBackGroundImage = (System.Drawing.Bitmap)TORLETOR.Properties.Resources.ResourceManager.GetObject(this.Name + "_left_nav_active");

                // The default and the small button image both come from the same _small_button
                // resource.
                this.ButtonBackGroundImage = (System.Drawing.Bitmap)TORLETOR.Properties.Resources.ResourceManager.GetObject(this.Name + "_small_button");
                this.ButtonBackGroundImage_Small = (System.Drawing.Bitmap)TORLETOR.Properties.Resources.ResourceManager.GetObject(this.Name + "_small_button");
                this.ButtonBackGroundImage_leftarrow = (System.Drawing.Bitmap)TORLETOR.Properties.Resources.ResourceManager.GetObject(this.Name + "_leftarrow");
                this.ButtonBackGroundImage_rightarrow = (System.Drawing.Bitmap)TORLETOR.Properties.Resources.ResourceManager.GetObject(this.Name + "_rightarrow");
                this.ButtonBackGroundImage_search = (System.Drawing.Bitmap)TORLETOR.Properties.Resources.ResourceManager.GetObject(this.Name + "_searchicon");
                // Note the pairing of suffixes: _panel_1 feeds the small panel, _panel_m the large
                // one and _panel_2 the medium one.
                this.PanelBackGroundImage_small = (System.Drawing.Bitmap)TORLETOR.Properties.Resources.ResourceManager.GetObject(this.Name + "_panel_1");
                this.PanelBackGroundImage_large = (System.Drawing.Bitmap)TORLETOR.Properties.Resources.ResourceManager.GetObject(this.Name + "_panel_m");
                this.PanelBackGroundImage_medium = (System.Drawing.Bitmap)TORLETOR.Properties.Resources.ResourceManager.GetObject(this.Name + "_panel_2");

                this.GridRowColor = getcolor(Dttemp.Rows[0]["GridRowColor"].ToString());
                this.GridSelectedRowForeColor = getcolor(Dttemp.Rows[0]["GridSelectedRowForeColor"].ToString());
                this.GridAltRowColor = getcolor(Dttemp.Rows[0]["GridAlternateRowColor"].ToString());
                this.GridSelRowColor = getcolor(Dttemp.Rows[0]["GridSelectedRowColor"].ToString());
            }
        }
        /// <summary>
        /// Text with a comma is read as red,green,blue, and text without one as a color name. For
        /// example, "255, 128, 0" splits into "255", " 128" and " 0"; Convert.ToInt32 accepts the
        /// leading spaces, giving an orange color. A name that is not a known color does not throw;
        /// it yields a color whose components are all zero.
        /// </summary>
        private System.Drawing.Color getcolor(string RGB)
        {
            if (RGB.Contains(","))
            {
                arr = RGB.Trim().Split(Convert.ToChar(","));
                // Exactly three parts become red, green and blue, and each must parse as an
                // integer from 0 to 255, or Convert or FromArgb throws. Any other count, such as
                // "255,0" or "1,2,3,4", returns the fixed fallback color instead.
                if (arr.Length == 3)
                    return System.Drawing.Color.FromArgb(Convert.ToInt32(arr[0].ToString()), Convert.ToInt32(arr[1].ToString()), Convert.ToInt32(arr[2].ToString()));
                else
                    return System.Drawing.Color.FromArgb(248, 248, 255);
            }
            else
                return System.Drawing.Color.FromName(RGB);
        }
    }
}
