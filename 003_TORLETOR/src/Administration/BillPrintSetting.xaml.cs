using System.Windows;

namespace TORLETOR.Administration
{
    /// <summary>
    /// The bill print preview window of the print design setting (AdminSetup only creates it).
    /// </summary>
    public partial class BillPrintSetting : Window
    {
        public BillPrintSetting()
        {
            InitializeComponent();
        }
    }
}
