/*
 * Holds the data for one line of a point-of-sale bill: the customer, doctor and bill numbers, drug
 * and stock details, quantities, rates, discount and tax figures, and audit fields. It has no
 * behaviour of its own. Quantities and amounts are stored as strings, so callers must parse them
 * before doing arithmetic.
 */
using System;
using System.Data.SqlClient;

namespace GARLADOR.BLL
{
    public class POSChild
    {
        public string CustomerName { get; set; }
        public string DoctorName { get; set; }
        public string ComputerName { get; set; }
        public string BillNo { get; set; }
        public string PatientID { get; set; }
        public string PrescriberID { get; set; }
        public string DrugID { get; set; }
        public string ItemNumber { get; set; }
        public string ItemName { get; set; }
        public string BoxNo { get; set; }
        public string Batch { get; set; }
        public string Expiry { get; set; }

        public string Procedure { get; set; }
        public string Function { get; set; }
        /// <summary>
        /// Both quantity fields are plain strings with nothing linking them, so any conversion or
        /// check between them happens in the calling code.
        /// </summary>
        public string SalesQty { get; set; }
        public string Qty { get; set; }

        public string Unit { get; set; }
        public string Ptrate { get; set; }
        public string MRP { get; set; }
        public string Discount { get; set; }
        public string DiscountAmt { get; set; }
        public string VAT { get; set; }
        public string VATAmt { get; set; }


        public string AdditionalTax { get; set; }
        public string AdditionalTaxAmount { get; set; }
        public string TaxableAmount { get; set; }
        public string NetAmt { get; set; }
        public string CreatedBy { get; set; }
        public string ModifiedBy { get; set; }
        /// <summary>
        /// The two date properties are non-nullable DateTime values, so an instance that never sets
        /// them holds DateTime.MinValue rather than null.
        /// </summary>
        public DateTime CreatedDate { get; set; }
        public DateTime ModifiedDate { get; set; }
    }
}
