using System.Data;

// Typed DataSet classes, generated from .xsd files in the original tooling. Here only the class
// names the code uses (and, for DSBarcodeImage, the table its caller fills).
namespace TORLETOR
{
    public class CreatePODS : DataSet
    {
    }

    public class BillEditDS : DataSet
    {
    }

    public class CustomerChargeAccStatementDS : DataSet
    {
    }

    public class PaymentReportDS : DataSet
    {
    }

    public class SaleHistoryDS : DataSet
    {
    }

    /// <summary>
    /// Drug.xaml.cs fills Tables[1] with one row per barcode image: item id, item name and the
    /// image bytes, in that column order.
    /// </summary>
    public class DSBarcodeImage : DataSet
    {
        public DSBarcodeImage()
        {
            Tables.Add();
            DataTable dtImage = Tables.Add();
            dtImage.Columns.Add("DrugID", typeof(string));
            dtImage.Columns.Add("ItemName", typeof(string));
            dtImage.Columns.Add("BarCodeImage", typeof(byte[]));
        }
    }
}

namespace TORLETOR.CrystalReports
{
    public class AvgDiscReportDS : DataSet
    {
    }

    public class CustomerMasterDS : DataSet
    {
    }

    public class DoctormasterDS : DataSet
    {
    }

    public class InventoryReportDS : DataSet
    {
    }
}

namespace TORLETOR.Report
{
    public class TransferOutDS : DataSet
    {
    }
}

namespace TORLETOR.POS
{
    public class VendorBillDetailDS : DataSet
    {
    }
}

namespace TORLETOR.POS.POSReports
{
    public class AutoAuditDS : DataSet
    {
    }

    public class ExpiredItemDS : DataSet
    {
    }

    public class ReturnStatementDS : DataSet
    {
    }
}
