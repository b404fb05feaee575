using System.Windows;

namespace TORLETOR.PopUp
{
    /// <summary>
    /// A borderless, half-transparent black window that covers the screen behind a popup.
    /// </summary>
    public partial class BackGroundPopup : Window
    {
        public BackGroundPopup()
        {
            InitializeComponent();
        }
    }
}
