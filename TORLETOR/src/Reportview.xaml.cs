using System.Windows;

namespace TORLETOR
{
    /// <summary>
    /// The report window: Rpt's DataContext is the report (ReportDocument); Rpt shows its file name.
    /// </summary>
    public partial class Reportview : Window
    {
        public Reportview()
        {
            InitializeComponent();
        }
    }
}
