using System;
using System.Data;
using System.Globalization;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using GARLADOR.BLL;

namespace TORLETOR.Administration
{
    /// <summary>
    /// The bill page of the print design setting: each visible field of Rx_PrintDesign (as
    /// AdminSetup saved it) shows its name at its top and left margin, in its font size, bold and
    /// vertical as set.
    /// </summary>
    public partial class BillPrintSetting : Window
    {
        public BillPrintSetting()
        {
            InitializeComponent();
            DataTable data = DB.GetData("select ItemName,CrTop,CrLeft,Font,IsBold,IsVertical from Rx_PrintDesign where IsVisible='1'");
            foreach (DataRow dr in data.Rows)
            {
                TextBlock field = new TextBlock();
                field.Text = dr["ItemName"].ToString();
                double font = Convert.ToDouble(dr["Font"], CultureInfo.InvariantCulture);
                if (font > 0)
                    field.FontSize = font;
                if (dr["IsBold"].ToString() == "1")
                    field.FontWeight = FontWeights.Bold;
                if (dr["IsVertical"].ToString() == "1")
                    field.LayoutTransform = new RotateTransform(90);
                Canvas.SetTop(field, Convert.ToDouble(dr["CrTop"], CultureInfo.InvariantCulture));
                Canvas.SetLeft(field, Convert.ToDouble(dr["CrLeft"], CultureInfo.InvariantCulture));
                BillPage.Children.Add(field);
            }
        }
    }
}
