using System.Windows;

namespace TORLETOR
{
    /// <summary>
    /// The program starts at the Login window, which opens the main window.
    /// </summary>
    public partial class App : Application
    {
    }
}
