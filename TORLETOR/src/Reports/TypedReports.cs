using CrystalDecisions.CrystalReports.Engine;

// Typed Crystal report classes, generated from .rpt files in the original tooling. Here only the
// class names the code uses; each report is actually loaded from its .rpt path by its caller.
namespace TORLETOR
{
    public class CreatePO : ReportClass
    {
    }

    public class SupplierBillDetail : ReportClass
    {
    }

    public class CustomerMaster : ReportClass
    {
    }

    public class ChargeAccStatement : ReportClass
    {
    }

    public class PaymentReport : ReportClass
    {
    }

    public class BarCode : ReportClass
    {
    }
}

namespace TORLETOR.CrystalReports
{
    public class AvgDiscReport : ReportClass
    {
    }

    public class DoctorMaster : ReportClass
    {
    }

    public class InventoryinHand : ReportClass
    {
    }

    public class SubmittedOrderList : ReportClass
    {
    }
}

namespace TORLETOR.Reports
{
    public class AutoAuditReport : ReportClass
    {
    }
}

namespace TORLETOR.Report
{
    public class TransferOutStatement : ReportClass
    {
    }
}

namespace TORLETOR.POS.POSReports
{
    public class ReturnBillStatement : ReportClass
    {
    }
}
