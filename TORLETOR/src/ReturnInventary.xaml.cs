/*
 * Declares a user control that only loads its XAML content, with two public fields that callers
 * can set.
 */
using CrystalDecisions.CrystalReports.Engine;
using CrystalDecisions.Shared;
using GlobalData;
using GARLADOR;
using GARLADOR.BLL;
using static GARLADOR.Validation;
using TORLETOR.PopUp;
using System.Windows;
using System.Windows.Controls;
using Xceed.Wpf.DataGrid;


namespace TORLETOR
{
    /// <summary>
    /// Interaction logic for ReturnInventary.xaml
    /// </summary>
    public partial class ReturnInventary : UserControl
    {
        /// <summary>
        /// Public so a caller can set them before showing the control; they default to an empty
        /// bill number and mode 1.
        /// </summary>
        public string EditBillNo = "";
        public int PageOpenMode = 1;

        public ReturnInventary()
        {
            InitializeComponent();
        }
    }
}
