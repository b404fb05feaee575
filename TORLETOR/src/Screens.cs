using System.Windows.Controls;

// Screens of the larger program that this program's menu (MDIParent) opens. Their code is not
// part of this program: only the class names MDIParent uses are declared here.
namespace TORLETOR
{
    public class Audit_Inventory_Report : UserControl
    {
    }

    public class Customer_Data : UserControl
    {
    }

    public class Customer_Profile : UserControl
    {
    }

    public class Exchange_Bill_Report : UserControl
    {
    }

    public class Fast_Moving_Item : UserControl
    {
    }

    public class HomePage : UserControl
    {
    }

    public class ItemLocationUpdate : UserControl
    {
    }

    public class Item_History : UserControl
    {
    }

    public class Manufac : UserControl
    {
    }

    public class Pending_Inventory : UserControl
    {
    }

    public class ProfitReport : UserControl
    {
    }

    public class Purchase_History : UserControl
    {
    }

    public class Return_Bill_Report : UserControl
    {
    }

    public class RxReminderReport : UserControl
    {
    }

    public class Sale_Tax_Report : UserControl
    {
    }

    public class Supplier_Company_List : UserControl
    {
    }

    public class Supplier_Payment_History : UserControl
    {
    }

    public class Supplier_Payment_Report : UserControl
    {
    }

    public class Supplier_Preference_Order : UserControl
    {
    }

    public class User_Action_History : UserControl
    {
    }
}
