/*
 * Holds one inventory lot line as a plain record, where each property reads and writes its own
 * private field with no checks or derived values, so values can be set in any order.
 */
using System;

namespace GARLADOR.BLL
{
    public class InventoryLotNo
    {
        private int _PosId;
        private string _Description;
        private decimal _Qty;
        private decimal _UnitPrice;
        private decimal _Discount;
        private decimal _Tax;
        private decimal _TotalAmount;
        private DateTime _CreatedDate;
        private int _CreatedBy;
        private int _ModifiedBy;
        /// <summary>
        /// _LotQty is a string, unlike the decimal _Qty, so a caller must parse it before any
        /// numeric use.
        /// </summary>
        private string _Proc, _LotNO,_LotQty;

        /// <summary>
        /// RxID is a public field, not a property, and is read and written directly.
        /// </summary>
        public string RxID;

       
        public string LotNO
        {
            get { return _LotNO; }
            set { _LotNO = value; }
        }
        public string LotQty
        {
            get { return _LotQty; }
            set { _LotQty = value; }
        }

        public string Procedure
        {
            get { return _Proc; }
            set { _Proc = value; }
        }
        public decimal Tax
        {
            get { return _Tax; }
            set { _Tax = value; }
        }
        /// <summary>
        /// TotalAmount is stored as given and is never computed from Qty, UnitPrice, Discount or
        /// Tax, so it can disagree with them.
        /// </summary>
        public decimal TotalAmount
        {
            get { return _TotalAmount; }
            set { _TotalAmount = value; }
        }
        public int PosId
        {
            get { return _PosId; }
            set { _PosId = value; }
        }
        public string Description
        {
            get { return _Description; }
            set { _Description = value; }
        }
        public decimal Qty
        {
            get { return _Qty; }
            set { _Qty = value; }
        }
        public decimal UnitPrice
        {
            get { return _UnitPrice; }
            set { _UnitPrice = value; }
        }
        public decimal Discount
        {
            get { return _Discount; }
            set { _Discount = value; }
        }
        /// <summary>
        /// CreatedDate holds DateTime.MinValue until it is set.
        /// </summary>
        public DateTime CreatedDate
        {
            get { return _CreatedDate; }
            set { _CreatedDate = value; }
        }
        public int CreatedBy
        {
            get { return _CreatedBy; }
            set { _CreatedBy = value; }
        }
        public int ModifiedBy
        {
            get { return _ModifiedBy; }
            set { _ModifiedBy = value; }
        }
    }
}
