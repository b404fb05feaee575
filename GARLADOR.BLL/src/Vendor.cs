/*
 * Carries a supplier's fields as auto-properties and moves them to and from the database.
 * AddVendor, UpdateStatus and UpdateVendorDetail set Procedure and Function on the given object
 * and call its Process. Process binds every property and returns the id taken from the first cell
 * of the returned table. The list, search and lookup methods each build a DB object, set a
 * Function and sometimes argument1, and return the first table of the result. Unlike
 * Admins.Process, no @ErrorCode value is read back: a write counts as done when at least one row
 * comes back.
 */
using System;
using System.Data;
using System.Data.SqlClient;
using GARLADOR.Utils;
namespace GARLADOR.BLL
{
    /// <summary>
    /// A supplier record. Writes go through Process to RXP_Vendor, and reads go through DB to
    /// RXP_GetProductData, each selected by a Function string.
    /// </summary>
    public class Vendor
    {
        public string Procedure { get; set; }
        public string Function { get; set; }
        public Int64 RecordId { get; set; }
        public string VendorAccNo { get; set; }
        public string VendorName { get; set; }
        public string ContactPerson1 { get; set; }
        public string ContactPerson2 { get; set; }
        public string Address { get; set; }
        public string City { get; set; }
        public string State { get; set; }
        public string Zip { get; set; }
        public string Telephone { get; set; }
        public string OfficePhone { get; set; }
        public string Mob1 { get; set; }
        public string Mob2 { get; set; }
        public string EmailID { get; set; }
        public string Remark { get; set; }
        public string ApplyTax { get; set; }
        public string Status { get; set; }
        public string DLNo1 { get; set; }
        public string DLNo2 { get; set; }
        public string LSTNo { get; set; }
        public string CSTNo { get; set; }
        public string TINNo { get; set; }
        public string PAN { get; set; }
        /// <summary>
        /// Auto-properties start at DateTime.MinValue, which lies below the range of the SQL Server
        /// datetime type, so both dates must be set before a write reaches Process.
        /// </summary>
        public System.DateTime CreatedDate { get; set; }
        public System.DateTime ModifiedDate { get; set; }
        public string CreatedBy { get; set; }
        public string ModifiedBy { get; set; }

        public bool Process(Vendor objVendor, out string iVendorID)
        {
            try
            {
                SqlCommand objCmd = DAL.DBAccess.GetCommand(objVendor.Procedure);
                objCmd.CommandType = CommandType.StoredProcedure;

                objCmd.Parameters.Add("@RecordID", SqlDbType.BigInt).Value = objVendor.RecordId;
                objCmd.Parameters.Add("VendorAccNo", SqlDbType.VarChar).Value = objVendor.VendorAccNo;
                objCmd.Parameters.Add("@VendorName", SqlDbType.VarChar).Value = objVendor.VendorName;
                objCmd.Parameters.Add("@ContactPerson1", SqlDbType.VarChar).Value = objVendor.ContactPerson1;
                objCmd.Parameters.Add("@ContactPerson2", SqlDbType.VarChar).Value = objVendor.ContactPerson2;
                objCmd.Parameters.Add("@Address", SqlDbType.VarChar).Value = objVendor.Address;
                objCmd.Parameters.Add("@City", SqlDbType.VarChar).Value = objVendor.City;
                objCmd.Parameters.Add("@State", SqlDbType.VarChar).Value = objVendor.State;
                objCmd.Parameters.Add("@Zip", SqlDbType.VarChar).Value = objVendor.Zip;
                objCmd.Parameters.Add("@Telephone", SqlDbType.VarChar).Value = objVendor.Telephone;
                objCmd.Parameters.Add("@OfficePhone", SqlDbType.VarChar).Value = objVendor.OfficePhone;
                objCmd.Parameters.Add("@Mob1", SqlDbType.VarChar).Value = objVendor.Mob1;
                objCmd.Parameters.Add("@Mob2", SqlDbType.VarChar).Value = objVendor.Mob2;
                objCmd.Parameters.Add("@EmailID", SqlDbType.VarChar).Value = objVendor.EmailID;
                objCmd.Parameters.Add("@Remark", SqlDbType.VarChar).Value = objVendor.Remark;
                objCmd.Parameters.Add("@ApplyTax", SqlDbType.VarChar).Value = objVendor.ApplyTax;
                objCmd.Parameters.Add("@Status", SqlDbType.VarChar).Value = objVendor.Status;
                objCmd.Parameters.Add("@DLNo1", SqlDbType.VarChar).Value = objVendor.DLNo1;
                objCmd.Parameters.Add("@DLNo2", SqlDbType.VarChar).Value = objVendor.DLNo2;
                objCmd.Parameters.Add("@LSTNo", SqlDbType.VarChar).Value = objVendor.LSTNo;
                objCmd.Parameters.Add("@CSTNo", SqlDbType.VarChar).Value = objVendor.CSTNo;
                objCmd.Parameters.Add("@TINNo", SqlDbType.VarChar).Value = objVendor.TINNo;
                objCmd.Parameters.Add("@PAN", SqlDbType.VarChar).Value = objVendor.PAN;
                objCmd.Parameters.Add("@CreatedDate", SqlDbType.DateTime).Value = objVendor.CreatedDate;
                objCmd.Parameters.Add("@ModifiedDate", SqlDbType.DateTime).Value = objVendor.ModifiedDate;
                objCmd.Parameters.Add("@CreatedBy", SqlDbType.VarChar).Value = objVendor.CreatedBy;
                objCmd.Parameters.Add("@ModifiedBy", SqlDbType.VarChar).Value = objVendor.ModifiedBy;

                objCmd.Parameters.Add("@func", SqlDbType.VarChar).Value = objVendor.Function;
                objCmd.Parameters.Add("@ErrorCode", SqlDbType.BigInt).Value = 0;
                objCmd.Parameters["@ErrorCode"].Direction = ParameterDirection.Output;

                // Holds "0" until the first cell is read. Every failure below throws, so a caller
                // never receives this placeholder.
                iVendorID = "0";

                DataTable dt = DB.GetData(objCmd);
                objCmd.Connection.Close();
                try
                {
                    iVendorID = dt.Rows[0][0].ToString();
                    return true;
                }
                catch (Exception ex)
                {
                    Errorlog.WriteError("Drug", "AddOnline", "AfterInsering", "InProcess");
                    throw ex;
                }
            }
            catch (Exception ex)
            {
                throw ex;
            }
        }
        /// <summary>
        /// Calls Process on objVendor, so the Vendor this method is invoked on is left untouched.
        /// objVendor keeps Procedure and Function afterwards, and Recordid receives the first cell
        /// returned.
        /// </summary>
        public bool AddVendor(Vendor objVendor, out string Recordid)
        {
            try
            {
                objVendor.Procedure = "RXP_Vendor";
                objVendor.Function = "Vendor.Add";
                return objVendor.Process(objVendor, out Recordid);
            }
            catch (Exception ex)
            {
                throw ex;
            }
        }

        /// <summary>
        /// Takes the same route with Function "Vendor.Updatestatus". Every field is still sent, not
        /// only Status, so the other properties must hold the values the procedure expects.
        /// </summary>
        public bool UpdateStatus(Vendor objVendor, out string Recordid)
        {
            try
            {
                objVendor.Procedure = "RXP_Vendor";
                objVendor.Function = "Vendor.Updatestatus";
                return objVendor.Process(objVendor, out Recordid);
            }
            catch (Exception ex)
            {
                throw ex;
            }
        }
        /// <summary>
        /// Takes the same route as AddVendor with Function "Vendor.Update". Recordid again receives
        /// the first cell of the returned table.
        /// </summary>
        public bool UpdateVendorDetail(Vendor objVendor, out string Recordid)
        {
            try
            {
                objVendor.Procedure = "RXP_Vendor";
                objVendor.Function = "Vendor.Update";
                return objVendor.Process(objVendor, out Recordid);
            }
            catch (Exception ex)
            {
                throw ex;
            }
        }
        /// <summary>
        /// VendorList, VendorDisplay and StoreList differ only in their Function string. Each runs
        /// RXP_GetProductData through ProcessValue1 without setting argument1.
        /// </summary>
        public DataTable VendorList()
        {
            try
            {
                DB objDB = new DB();
                objDB.Procedure = "RXP_GetProductData";
                objDB.Function = "Vendor.List";
                return objDB.ProcessValue1().Tables[0];
            }
            catch (Exception ex)
            {
                throw ex;
            }
        }
        public DataTable VendorDisplay()
        {
            try
            {
                DB objDB = new DB();
                objDB.Procedure = "RXP_GetProductData";
                objDB.Function = "Vendor.DisplayAll";
                return objDB.ProcessValue1().Tables[0];
            }
            catch (Exception ex)
            {
                throw ex;
            }
        }
        public DataTable StoreList()
        {
            try
            {
                DB objDB = new DB();
                objDB.Procedure = "RXP_GetProductData";
                objDB.Function = "Store.List";
                return objDB.ProcessValue1().Tables[0];
            }
            catch (Exception ex)
            {
                throw ex;
            }
        }
        /// <summary>
        /// Passes the search text as argument1 with Function "Vendor.Search" and returns the first
        /// table.
        /// </summary>
        public DataTable SearchVendor(string vendor)
        {
            try
            {
                DB objDB = new DB();
                objDB.Procedure = "RXP_GetProductData";
                objDB.Function = "Vendor.Search";
                objDB.argument1 = vendor;
                return objDB.ProcessValue1().Tables[0];
            }
            catch (Exception ex)
            {
                throw ex;
            }
        }

        /// <summary>
        /// Takes the vendor id as a string, unlike Admins.GetID, which takes a long, and passes it
        /// as argument1 with Function "Vendor.GetID".
        /// </summary>
        public DataTable GetID(string vendorID)
        {
            try
            {
                DB objDB = new DB();
                objDB.Procedure = "RXP_GetProductData";
                objDB.Function = "Vendor.GetID";
                objDB.argument1 = vendorID;
                return objDB.ProcessValue1().Tables[0];
            }
            catch (Exception ex)
            {
                throw ex;
            }

        }

    }
}
