/*
 * Business-layer access for point-of-sale bills: a POSParent instance carries bill header totals
 * and an array of POSChild lines, and its methods move them to and from SQL Server stored
 * procedures. Read methods either hand a procedure name to DB and return the first table, or open
 * their own connection through ConnManager, fill a DataSet and close it. InsertPos and
 * InsertPosEditBillDetail write a header row and then each line through InsertPosDetail, using one
 * command on one transaction, and commit only after every line is written. Setdate stores a time
 * in the shared ClsGeneral.CurrentDateTime, which updatePOSData later sends, so Setdate must run
 * before that update.
 */
using System;
using System.Data;
using GARLADOR.DAL;
using System.Data.SqlClient;
using System.Windows.Forms;
namespace GARLADOR.BLL
{
    public class POSParent
    {
        /// <summary>
        /// Line items of the bill. InsertPos and InsertPosEditBillDetail loop over this array, so
        /// it must be set to a non-null array before either is called; foreach throws on a null
        /// array, and the null test inside the loop is reached only after that.
        /// </summary>
        public POSChild[] PosChilds;
        public string Procedure { get; set; }
        public string Function { get; set; }        
        public string CustomerName { get; set; }
        public string DoctorName { get; set; }
        public string ComputerName { get; set; }
        public string PatientID { get; set; }
        public string PrescriberID { get; set; }
        /// <summary>
        /// The totals below are kept as strings and passed unchanged as VarChar parameters, so any
        /// conversion to numbers happens in the stored procedures.
        /// </summary>
        public string TotalAmount { get; set; }
        public string TotalDiscount { get; set; }
        public string TotalVAT { get; set; }
        public string TotalAdditionalTax { get; set; }
        public string TotalTaxableAmount { get; set; }
        public string AmountToCollect { get; set; }
        public string TotalItem { get; set; }
        /// <summary>
        /// Null is sent as an empty string by InsertPos; other string properties are passed as they
        /// are.
        /// </summary>
        public string HoldBillNo { get; set; }
        public void Setdate(DateTime currentdate)
        {
             ClsGeneral.CurrentDateTime =currentdate ;
        }        

        public string CreatedBy { get; set; }
        public string ModifiedBy { get; set; }
        public DateTime CreatedDate { get; set; }
        public DateTime ModifiedDate { get; set; }
        public string DrugName { get; set; }
        public string DrugId { get; set; }
        public string OrderedQty { get; set; }
        public string Reason { get; set; }
        public string User { get; set; }
        public string InvoiceNo { get; set; }
        public string LotNo { get; set; }
        public string VendorId { get; set; }
        public string LastCredited { get; set; }
        /// <summary>
        /// Trimmed and passed to every detail row; InsertPos and InsertPosEditBillDetail call Trim
        /// on it, so a null here raises an exception inside their try block and rolls the bill
        /// back.
        /// </summary>
        public string ChargeAcc { get; set; }
        


/// <summary>
/// Looks up patient data for an Rx id through DB.ProcessValue10 and returns only the first result
/// set; any further tables the procedure returns are dropped.
/// </summary>
public  DataTable Search(string itemno)
{
  try
    {
        DB objDB = new DB();
        objDB.Procedure = "RXP_GetPatinentInfo_ByRxId";
        return objDB.ProcessValue10(itemno.ToString()).Tables[0];            
    }
    catch (Exception exp)
    {
        throw exp;
    }
}

        /// <summary>
        /// Returns the first table of inventory discount rows for a drug name and a vendor id, both
        /// passed through to DB.ProcessInventoryDiscount.
        /// </summary>
        public DataTable SearchForInventoryDiscount(string Drug_Name, string vid)
        {
            try
            {
                DB objDB = new DB();
                objDB.Procedure = "SearchForInventoryDiscount";

                return objDB.ProcessInventoryDiscount(Drug_Name.ToString(), vid).Tables[0];
            }
            catch (Exception exp)
            {
                throw exp;
            }
        }

        /// <summary>
        /// Returns the first table from the SearchForInventoryQuantity procedure for the given drug
        /// name.
        /// </summary>
        public DataTable SearchForInventoryQuantity(string Drug_Name)
        {
            try
            {
                DB objDB = new DB();
                objDB.Procedure = "SearchForInventoryQuantity";

                return objDB.ProcessInventoryQuantity(Drug_Name.ToString()).Tables[0];
            }
            catch (Exception exp)
            {
                throw exp;
            }
        }

        /// <summary>
        /// Same pattern as SearchForInventoryQuantity but runs SearchForInventoryQuan through its
        /// own DB method; the result is again the first table only.
        /// </summary>
        public DataTable SearchForInventoryQuan(string Drug_Name)
        {
            try
            {
                DB objDB = new DB();
                objDB.Procedure = "SearchForInventoryQuan";

                return objDB.ProcessInventoryQuan(Drug_Name.ToString()).Tables[0];
            }
            catch (Exception exp)
            {
                throw exp;
            }
        }

        /// <summary>
        /// Logs a transaction entry through DB with Function "Transaction.Add" and returns whatever
        /// string ProcessTTransaction produces.
        /// </summary>
        public string EntryTTransaction(string RefID, string Desc, string CreatedBy)
        {
            try
            {
                DB objDB = new DB();
                objDB.Procedure = "RXP_EntryTTransaction";
                objDB.Function = "Transaction.Add";
                return objDB.ProcessTTransaction( RefID, Desc, CreatedBy);
            }
            catch (Exception exp)
            {
                throw exp;
            }
        }

        /// <summary>
        /// Runs with Function "Transaction.GetEsignList"; the caller-built DynamicQuery text and
        /// the configured DB object are both handed to ProcessGetEsignList.
        /// </summary>
        public DataTable GetEsignList(string DynamicQuery)
        {
            try
            {
                DB objDB = new DB();
                objDB.Procedure = "RXP_EntryTTransaction";
                objDB.Function = "Transaction.GetEsignList";
                return objDB.ProcessGetEsignList(objDB, DynamicQuery).Tables[0];
            }
            catch (Exception exp)
            {
                throw exp;
            }
        }

        /// <summary>
        /// Fetches bill data filtered by bill id, drug id and a date range; the dates go as VarChar
        /// text, so their format must be one the procedure can read.
        /// </summary>
        public DataSet GetPOSData(string PossID, string DrugID, string FromDate, string ToDate)
        {
            try
            {
                
                SqlCommand cmd = new SqlCommand();
                ConnManager objCon = new ConnManager();
                cmd.Connection = objCon.OpenDBConnection;
                cmd.CommandText = "POS_GetDataBy_POSID";
                cmd.CommandType = CommandType.StoredProcedure;
                cmd.Parameters.Add("@POS_ID", SqlDbType.VarChar).Value = PossID;
                cmd.Parameters.Add("@DrugID", SqlDbType.VarChar).Value = DrugID;
                cmd.Parameters.Add("@FromDate", SqlDbType.VarChar).Value = FromDate;
                cmd.Parameters.Add("@ToDate", SqlDbType.VarChar).Value = ToDate;
                // The command is executed here and then again by the adapter's Fill, which is what
                // produces the returned DataSet.
                cmd.ExecuteNonQuery();
                SqlDataAdapter da = new SqlDataAdapter(cmd);
                DataSet ds = new DataSet();
                da.Fill(ds);
                // The connection is closed only on the success path; if an exception is thrown
                // before this line, it stays open.
                cmd.Connection.Close();
                return ds;
            }
            catch (Exception exp)
            {
                throw exp;
            }
        }

        /// <summary>
        /// Returns the payment option list. CommandType is left at its default of Text, so the
        /// procedure name is sent as a command batch rather than as a stored procedure call.
        /// </summary>
        public DataSet GetPaymentoptions()
        {
            try
            {
                SqlCommand cmd = new SqlCommand();
                ConnManager objCon = new ConnManager();
                cmd.Connection = objCon.OpenDBConnection;
                cmd.CommandText = "POS_GetPaymentOptions";
                cmd.ExecuteNonQuery();
                SqlDataAdapter da = new SqlDataAdapter(cmd);
                DataSet ds = new DataSet();
                da.Fill(ds);
                cmd.Connection.Close();
                return ds;
            }
            catch (Exception exp)
            {
                throw exp;
            }
        }

        /// <summary>
        /// Updates an existing bill's modifier, payment mode and computer name. The date sent is
        /// ClsGeneral.CurrentDateTime, not the ModifiedDate argument, so Setdate must have been
        /// called first.
        /// </summary>
        public void updatePOSData(string BillNo, string ModifiedBy, string ModifiedDate, string PayMode,string CompName)
        {
            try
            {
               DB objDB = new DB(); 

                SqlCommand cmd = new SqlCommand();
                ConnManager objCon = new ConnManager();
                cmd.Connection = objCon.OpenDBConnection;
                cmd.CommandText = "POS_UpdatePosDetail";
                cmd.CommandType = CommandType.StoredProcedure;
                cmd.Parameters.Add("@PosId", SqlDbType.VarChar).Value = BillNo;
                // Declared as Int while the value is a string, so ModifiedBy must hold digits,
                // e.g. "12"; text such as "admin" fails when the command runs.
                cmd.Parameters.Add("@ModifiedBy", SqlDbType.Int).Value = ModifiedBy;
                cmd.Parameters.Add("@PayMode", SqlDbType.VarChar).Value = PayMode;
                cmd.Parameters.Add("@CompName", SqlDbType.VarChar).Value = CompName;
                cmd.Parameters.Add("@Currentdate", SqlDbType.DateTime).Value = ClsGeneral.CurrentDateTime;
               
                cmd.ExecuteNonQuery();
                cmd.Connection.Close();

            }
            catch (Exception exp)
            {
                throw exp;
            }
        }

        /// <summary>
        /// Returns "1" when the text parses as a decimal under the current culture, otherwise "0".
        /// Examples: "12.5" gives "1", "abc" gives "0", null or "" gives "0" without an attempt to
        /// parse.
        /// </summary>
        public string IsNumeric(string Text)
        {
            try
            {

                if (string.IsNullOrEmpty(Text))
                {
                    return "0";
                }

                // Only the success or failure of the parse matters; the parsed value itself is
                // discarded.
                decimal dummy = decimal.Parse(Text);
                return "1";
            }
            catch
            {
                return "0";
            }
        }

        /// <summary>
        /// Saves a new bill: the header through POS_InsertPos, then each line through
        /// InsertPosDetail on the same command and transaction. Returns true on success and
        /// rethrows on failure after rolling back, so a bill is never left with only part of its
        /// lines.
        /// </summary>
        public Boolean InsertPos(POSParent objPOSParent, ref string BillNumber, string PayModeDesc)
        {
            string strID = "";
            SqlCommand cmd = new SqlCommand();
            SqlTransaction trn=null;
            ConnManager objCon = new ConnManager();

            // The connection is opened before the try block, so an error while opening it
            // propagates without reaching the rollback or the finally.
            cmd.Connection = objCon.OpenDBConnection;

            try
            {
                cmd.CommandText = "[POS_InsertPos]";
                cmd.CommandType = CommandType.StoredProcedure;
                cmd.Parameters.Add("@SCAmt", SqlDbType.VarChar).Value = objPOSParent.TotalAdditionalTax;//SCAmt
                cmd.Parameters.Add("@TaxableAmt", SqlDbType.VarChar).Value = objPOSParent.TotalTaxableAmount;//TaxableAmt
                cmd.Parameters.Add("@TotalNetAmt", SqlDbType.VarChar).Value = objPOSParent.TotalAmount;//TotalNetAmt
                cmd.Parameters.Add("@Discount", SqlDbType.VarChar).Value = objPOSParent.TotalDiscount;//Discount
                cmd.Parameters.Add("@VAT", SqlDbType.VarChar).Value = objPOSParent.TotalVAT;//VAT
                cmd.Parameters.Add("@AmountToCollect", SqlDbType.VarChar).Value = objPOSParent.AmountToCollect;//AmountToCollect
                cmd.Parameters.Add("@TotalItem", SqlDbType.VarChar).Value = objPOSParent.TotalItem;//TotalItem
                cmd.Parameters.Add("@CreatedDate", SqlDbType.DateTime).Value = objPOSParent.CreatedDate;//CreatedDate
                cmd.Parameters.Add("@ModifiedDate", SqlDbType.DateTime).Value = objPOSParent.ModifiedDate;//ModifiedDate
                cmd.Parameters.Add("@CreatedBy", SqlDbType.VarChar).Value = objPOSParent.CreatedBy;//CreatedBy
                cmd.Parameters.Add("@ModifiedBy", SqlDbType.VarChar).Value = objPOSParent.ModifiedBy;//ModifiedBy
                cmd.Parameters.Add("@PatientID", SqlDbType.VarChar).Value = objPOSParent.PatientID;//PatientID
                cmd.Parameters.Add("@PrescriberID", SqlDbType.VarChar).Value = objPOSParent.PrescriberID;//PrescriberID
                cmd.Parameters.Add("@CustomerName", SqlDbType.VarChar).Value = objPOSParent.CustomerName;//CustomerName
                cmd.Parameters.Add("@DoctorName", SqlDbType.VarChar).Value = objPOSParent.DoctorName;//DoctorName
                cmd.Parameters.Add("@ComputerName", SqlDbType.VarChar).Value = objPOSParent.ComputerName;//ComputerName
                cmd.Parameters.Add("@HoldBillNo", SqlDbType.VarChar).Value = (objPOSParent.HoldBillNo == null ? "" : objPOSParent.HoldBillNo);//HoldBillNo

                // Output parameter that receives the id of the new header row; its value becomes
                // the bill number for every detail row.
                cmd.Parameters.Add("@RecordId", SqlDbType.BigInt).Value = 0;
                cmd.Parameters["@RecordId"].Direction = ParameterDirection.Output;

                // The transaction is started only after all header parameters are built, and then
                // attached to the command that every detail insert reuses.
                trn = cmd.Connection.BeginTransaction();
                cmd.Transaction = trn;

                cmd.ExecuteNonQuery();
                strID = cmd.Parameters["@RecordId"].Value.ToString();
                // BillNumber is set through ref before the lines are inserted, so after a rollback
                // the caller's variable may still hold the number of a bill that was not saved.
                BillNumber = strID;
                
                foreach (var item in objPOSParent.PosChilds)
                {
                    
                    if (objPOSParent.PosChilds != null)
                    {
                        // Passing cmd keeps each line on the same connection and transaction;
                        // InsertPosDetail clears the header parameters before adding its own.
                        InsertPosDetail("POS_InsertPosDetail_new", item, strID, PayModeDesc, ref cmd, objPOSParent.ChargeAcc.Trim()); 
                    }
                    else
                        break;
                }
               
                trn.Commit();
                return true;
            }
            catch (Exception exp)
            {
                trn.Rollback();
                throw exp;
            }
            finally
            {
                cmd.Connection.Close();
            }
        }

        /// <summary>
        /// Rewrites an existing bill: POS_EditPosBill updates the header for BillNumber, then each
        /// line goes through InsertPosDetail with POS_InsertPosEditBillDetail, all in one
        /// transaction. Unlike InsertPos it sends no HoldBillNo, SCAmt or TaxableAmt and reads no
        /// output id.
        /// </summary>
        public Boolean InsertPosEditBillDetail(POSParent objPOSParent, string BillNumber, string PayModeDesc)
        {
            

            SqlCommand cmd = new SqlCommand();
            SqlTransaction trn=null;
            ConnManager objCon = new ConnManager();

            cmd.Connection = objCon.OpenDBConnection;
            

            try
            {
                cmd.CommandText = "[POS_EditPosBill]";
                cmd.CommandType = CommandType.StoredProcedure;
                cmd.Parameters.Add("@BillNo", SqlDbType.VarChar).Value = BillNumber;
                cmd.Parameters.Add("@TotalNetAmt", SqlDbType.VarChar).Value = objPOSParent.TotalAmount;
                cmd.Parameters.Add("@Discount", SqlDbType.VarChar).Value = objPOSParent.TotalDiscount;
                cmd.Parameters.Add("@VAT", SqlDbType.VarChar).Value = objPOSParent.TotalVAT;
                cmd.Parameters.Add("@AmountToCollect", SqlDbType.VarChar).Value = objPOSParent.AmountToCollect;
                cmd.Parameters.Add("@TotalItem", SqlDbType.VarChar).Value = objPOSParent.TotalItem;
                cmd.Parameters.Add("@CreatedDate", SqlDbType.DateTime).Value = objPOSParent.CreatedDate;
                cmd.Parameters.Add("@ModifiedDate", SqlDbType.DateTime).Value = objPOSParent.ModifiedDate;
                cmd.Parameters.Add("@CreatedBy", SqlDbType.VarChar).Value = objPOSParent.CreatedBy;
                cmd.Parameters.Add("@ModifiedBy", SqlDbType.VarChar).Value = objPOSParent.ModifiedBy;
                cmd.Parameters.Add("@PatientID", SqlDbType.VarChar).Value = objPOSParent.PatientID;
                cmd.Parameters.Add("@PrescriberID", SqlDbType.VarChar).Value = objPOSParent.PrescriberID;
                cmd.Parameters.Add("@CustomerName", SqlDbType.VarChar).Value = objPOSParent.CustomerName;
                cmd.Parameters.Add("@DoctorName", SqlDbType.VarChar).Value = objPOSParent.DoctorName;
                cmd.Parameters.Add("@ComputerName", SqlDbType.VarChar).Value = objPOSParent.ComputerName;



                // As in InsertPos, the header and all lines share this transaction, so a failure
                // on any line undoes the header change too.
                trn = cmd.Connection.BeginTransaction();
                cmd.Transaction = trn;

                cmd.ExecuteNonQuery();

                    foreach (var item in objPOSParent.PosChilds)
                    {
                        if (objPOSParent.PosChilds != null)
                        {
                            InsertPosDetail("POS_InsertPosEditBillDetail", item, BillNumber, PayModeDesc, ref cmd, objPOSParent.ChargeAcc.Trim());
                        }
                        else
                            break;
                    }
                    trn.Commit();
                return true;

            }
            catch (Exception exp)
            {
                trn.Rollback();
                throw exp;
            }
            finally
            {
                cmd.Connection.Close();
            }
        }
        /// <summary>
        /// Writes one bill line with the given procedure on the caller's command. It opens no
        /// connection and no transaction of its own, so cmd must already be open and enlisted.
        /// Exceptions are rethrown so the caller can roll back.
        /// </summary>
        public Boolean InsertPosDetail(string Procedure, POSChild objPOSChild, string BillNo, string PayModeDesc, ref SqlCommand cmd, string ChargeAcc)
        {

            try
            {
                // Clearing is required because the same command just carried the header parameters
                // or the previous line's parameters; without it, names such as @BillNo would be
                // added twice.
                cmd.Parameters.Clear();
                cmd.CommandText = Procedure.Trim();
                cmd.CommandType = CommandType.StoredProcedure;

                // Only empty strings are replaced with "0"; a null value is passed through
                // unchanged. Example: BillNo "" is sent as "0", while "1045" is sent as is.
                cmd.Parameters.Add("@BillNo", SqlDbType.VarChar).Value = (BillNo == "" ? "0" : BillNo);
                cmd.Parameters.Add("@PatientID", SqlDbType.VarChar).Value = (objPOSChild.PatientID == "" ? "0" : objPOSChild.PatientID);
                cmd.Parameters.Add("@PrescriberID", SqlDbType.VarChar).Value = (objPOSChild.PrescriberID == "" ? "0" : objPOSChild.PrescriberID);
                cmd.Parameters.Add("@DrugID", SqlDbType.VarChar).Value = (objPOSChild.DrugID == "" ? "0" : objPOSChild.DrugID);
                cmd.Parameters.Add("@ItemNumber", SqlDbType.VarChar).Value = objPOSChild.ItemNumber;
                cmd.Parameters.Add("@ItemName", SqlDbType.VarChar).Value = objPOSChild.ItemName;
                cmd.Parameters.Add("@BoxNo", SqlDbType.VarChar).Value = objPOSChild.BoxNo;
                cmd.Parameters.Add("@Batch", SqlDbType.VarChar).Value = objPOSChild.Batch;
                cmd.Parameters.Add("@Expiry", SqlDbType.VarChar).Value = objPOSChild.Expiry;
                cmd.Parameters.Add("@Qty", SqlDbType.VarChar).Value = objPOSChild.Qty;
                cmd.Parameters.Add("@Unit", SqlDbType.VarChar).Value = objPOSChild.Unit;
                cmd.Parameters.Add("@MRP", SqlDbType.VarChar).Value = objPOSChild.MRP;
                cmd.Parameters.Add("@Discount", SqlDbType.VarChar).Value = objPOSChild.Discount;
                cmd.Parameters.Add("@DiscountAmt", SqlDbType.VarChar).Value = objPOSChild.DiscountAmt;
                cmd.Parameters.Add("@VAT", SqlDbType.VarChar).Value = objPOSChild.VAT;
                cmd.Parameters.Add("@VATAmt", SqlDbType.VarChar).Value = objPOSChild.VATAmt;
                cmd.Parameters.Add("@SC", SqlDbType.VarChar).Value = objPOSChild.AdditionalTax;
                cmd.Parameters.Add("@SCAmt", SqlDbType.VarChar).Value = objPOSChild.AdditionalTaxAmount;
                cmd.Parameters.Add("@TaxableAmt", SqlDbType.VarChar).Value = objPOSChild.TaxableAmount;
                cmd.Parameters.Add("@NetAmount", SqlDbType.VarChar).Value = objPOSChild.NetAmt;
                // The line's dates are sent as VarChar here, whereas the header methods send their
                // dates as DateTime.
                cmd.Parameters.Add("@CreatedDate", SqlDbType.VarChar).Value = objPOSChild.CreatedDate;
                cmd.Parameters.Add("@ModifiedDate", SqlDbType.VarChar).Value = objPOSChild.ModifiedDate;
                cmd.Parameters.Add("@CreatedBy", SqlDbType.VarChar).Value = (objPOSChild.CreatedBy == "" ? "0" : objPOSChild.CreatedBy);
                cmd.Parameters.Add("@ModifiedBy", SqlDbType.VarChar).Value = (objPOSChild.ModifiedBy == "" ? "0" : objPOSChild.ModifiedBy);
                cmd.Parameters.Add("@CustomerName", SqlDbType.VarChar).Value = objPOSChild.CustomerName;
                cmd.Parameters.Add("@DoctorName", SqlDbType.VarChar).Value = objPOSChild.DoctorName;
                cmd.Parameters.Add("@ComputerName", SqlDbType.VarChar).Value = objPOSChild.ComputerName;
                // Trimmed again here, although both callers already pass a trimmed value.
                cmd.Parameters.Add("@ChargeAcc", SqlDbType.VarChar).Value = ChargeAcc.Trim();
                cmd.Parameters.Add("@PaymentModeDesc", SqlDbType.VarChar).Value = PayModeDesc;

                cmd.ExecuteNonQuery();
                
                return true;
            }
            catch (Exception exp)
            {
                throw exp;
            }
        }

        /// <summary>
        /// Returns data for returning items from a bill; PosDetailIDs is a single string, so the
        /// way several ids are joined is set by the procedure.
        /// </summary>
        public DataSet GetBillReturn(string BillNo, string PosDetailIDs)
        {
            try
            {

                SqlCommand cmd = new SqlCommand();
                ConnManager objCon = new ConnManager();
                cmd.Connection = objCon.OpenDBConnection;
                cmd.CommandText = "POS_GetBillReturn";
                cmd.CommandType = CommandType.StoredProcedure;
                cmd.Parameters.Add("@PosId", SqlDbType.VarChar).Value = BillNo;
                cmd.Parameters.Add("@PosDetailIDs", SqlDbType.VarChar).Value = PosDetailIDs;
                cmd.ExecuteNonQuery();
                SqlDataAdapter da = new SqlDataAdapter(cmd);
                DataSet ds = new DataSet();
                da.Fill(ds);
                cmd.Connection.Close();
                return ds;
            }
            catch (Exception exp)
            {
                throw exp;
            }
        }

        /// <summary>
        /// Loads the stored bill for the given id into a DataSet, with as many tables as
        /// POS_GetBill returns.
        /// </summary>
        public DataSet GetBillData(string BillNo)
        {
            try
            {
                SqlCommand cmd = new SqlCommand();
                ConnManager objCon = new ConnManager();
                cmd.Connection = objCon.OpenDBConnection;
                cmd.CommandText = "POS_GetBill";
                cmd.CommandType = CommandType.StoredProcedure;
                cmd.Parameters.Add("@PosId", SqlDbType.VarChar).Value = BillNo;

                cmd.ExecuteNonQuery();
                SqlDataAdapter da = new SqlDataAdapter(cmd);
                DataSet ds = new DataSet();
                da.Fill(ds);
                cmd.Connection.Close();
                return ds;
            }
            catch (Exception exp)
            {
                throw exp;
            }
        }


    }
}
