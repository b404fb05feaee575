/*
 * LabelDesignChild is one entry of a label layout: a plain holder of name, id, position and font
 * values that LabelDesign.InsertLabelDesign reads field by field when saving a layout.
 */
using System;

namespace GARLADOR.BLL
{
    public class LabelDesignChild
    {
        #region Public Properties
        /// <summary>
        /// X and Y are kept as text although InsertLabelDesign binds them as integers, so each must
        /// hold an integer in text form for the save to succeed.
        /// </summary>
        private String _X;
        public String X
        {
            get { return _X; }
            set { _X = value; }
        }
        private String _Y;
        public String Y
        {
            get { return _Y; }
            set { _Y = value; }
        }
        private String _Top;
        public String Top
        {
            get { return _Top; }
            set { _Top = value; }
        }
        private String _Left;
        public String Left
        {
            get { return _Left; }
            set { _Left = value; }
        }
        private String _ItemName;
        public String ItemName
        {
            get { return _ItemName; }
            set { _ItemName = value; }
        }
        private String _ItemId;
        public String ItemId
        {
            get { return _ItemId; }
            set { _ItemId = value; }
        }

        private decimal _Font;
        public decimal Font
        {
            get { return _Font; }
            set { _Font = value; }
        }


        /// <summary>
        /// Bound as a Decimal parameter on insert; it is 0 unless set.
        /// </summary>
        private Int32 _IsRotate;
        public Int32 IsRotate
        {
            get { return _IsRotate; }
            set { _IsRotate = value; }
        }
        #endregion
    }
}
