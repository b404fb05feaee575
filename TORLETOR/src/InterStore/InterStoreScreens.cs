using System.Windows.Controls;

// Inter-store screens of the larger program that this program's menu (MDIParent) opens. Their
// code is not part of this program: only the class names MDIParent uses are declared here.
namespace TORLETOR.InterStore
{
    public class InterStoreQOHLookUp : UserControl
    {
    }

    public class InterStoreCustomerSearch : UserControl
    {
    }

    public class InterStoreDrugHistory : UserControl
    {
    }
}
