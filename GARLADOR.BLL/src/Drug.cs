/*
 * Drug holds one inventory item's fields and wraps the stored procedures that add, update, delete,
 * list and search items. Adding and updating go through ProcessDrug. It binds the item's fields as
 * parameters of the procedure named in Procedure, runs it inside its own transaction and hands
 * back the item id. Callers choose the operation by setting Procedure and Function first, as
 * AddDrugDetail and UpdateDrugDescription do. Most list and search methods fill a new DB object
 * with a procedure name, a Function key and up to six arguments, then return its first table, or
 * the whole DataSet for the reports. DeleteGenricDrug instead reuses a command the caller owns.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.SqlClient;
using GARLADOR.DAL;
using GARLADOR.Utils;

namespace GARLADOR.BLL
{
    public class Drug
    {
        #region Public Properties

        public string CreatedBy { get; set; }

        public string ModifiedBy { get; set; }

        /// <summary>
        /// Name of the stored procedure that ProcessDrug and DeleteDrug execute; AddDrugDetail and
        /// UpdateDrugDescription overwrite it, while DeleteDrug uses whatever the caller set.
        /// </summary>
        public string Procedure { get; set; }

        public string Function { get; set; }

        public Int64 RecordId { get; set; }

        public Int64 RefRecordId { get; set; }

        public DateTime CreatedDate { get; set; }

        public DateTime ModifiedDate { get; set; }

        private Validate objvalidate = new Validate();
        public string ItemName { get; set; }

        public string ItemNumber { get; set; }

        public string MfgID { get; set; }

        public string Mfg { get; set; }

        public string BoxNo { get; set; }
        public string ItemCategory { get; set; }

        public string Unit { get; set; }

        public string Pack { get; set; }

        public string Size { get; set; }

        public string PackSize { get; set; }

        public string ItemType { get; set; }

        public string BarCode { get; set; }

        public string Status { get; set; }

        public string DPC { get; set; }

        public string ScheduleH { get; set; }

        /// <summary>
        /// Quantity, price and discount values are kept as text and bound as VarChar, so this class
        /// does no numeric check before they reach the procedure.
        /// </summary>
        public string QOH { get; set; }

        public string IsEditSuggestedQty { get; set; }

        public string SuggestedQOH { get; set; }

        public string MRP { get; set; }

        public string PurchaseRate { get; set; }

        public string VAT { get; set; }

        public string SalesSurcharge { get; set; }

        public string PurchaseSurcharge { get; set; }

        public string Generic { get; set; }

        public string Discount { get; set; }

        public string IsFixedDiscount { get; set; }

        public string FixedDiscount { get; set; }

        public string Remark { get; set; }

        public string SearchDrugName { get; set; }

        public string SearchDrugID { get; set; }

        #endregion Public Properties


        #region Insert
        /// <summary>
        /// To insert or update drug details
        /// </summary>
        /// <returns>true or false based on sql server execution</returns>

        public bool ProcessDrug(Drug _Drug, out string iDrugId)
        {
            // Default id before the procedure runs; it is replaced once the result is read.
            iDrugId = "0";
            DataTable dt;
            SqlCommand cmd = new SqlCommand();

            cmd.CommandType = CommandType.StoredProcedure;
            // Stays null until BeginTransaction succeeds, which the outer catch checks before
            // rolling back.
            SqlTransaction trans = null;
            ConnManager objcon = new ConnManager();
            // The connection opens here, outside the try, so a failure to open propagates without
            // reaching the finally that closes it.
            cmd.Connection = objcon.OpenDBConnection;

            try
            {
                // Every value, including the procedure name, comes from the passed object rather
                // than from this instance; AddDrugDetail and UpdateDrugDescription pass the same
                // object as both.
                cmd.CommandText = _Drug.Procedure;
                cmd.Parameters.Add("@RecordID", SqlDbType.BigInt).Value = _Drug.RecordId;
                cmd.Parameters.Add("@ItemName", SqlDbType.VarChar).Value = _Drug.ItemName;
                cmd.Parameters.Add("@Barcode", SqlDbType.VarChar).Value = _Drug.BarCode;
                cmd.Parameters.Add("@ItemNumber", SqlDbType.VarChar).Value = _Drug.ItemNumber;
                cmd.Parameters.Add("@MfgID", SqlDbType.VarChar).Value = _Drug.MfgID;
                cmd.Parameters.Add("@Mfg", SqlDbType.VarChar).Value = _Drug.Mfg;
                cmd.Parameters.Add("@BoxNo", SqlDbType.VarChar).Value = _Drug.BoxNo;
                cmd.Parameters.Add("@Unit", SqlDbType.VarChar).Value = _Drug.Unit;
                cmd.Parameters.Add("@ItemCategory", SqlDbType.VarChar).Value = _Drug.ItemCategory;
                cmd.Parameters.Add("@ItemType", SqlDbType.VarChar).Value = _Drug.ItemType;
                cmd.Parameters.Add("@Pack", SqlDbType.VarChar).Value = _Drug.Pack;
                cmd.Parameters.Add("@Size", SqlDbType.VarChar).Value = _Drug.Size;
                cmd.Parameters.Add("@QOH", SqlDbType.VarChar).Value = _Drug.QOH;
                // Only the empty string is turned into "0"; a null value fails the comparison and
                // is bound as it is. SuggestedQOH below follows the same rule.
                cmd.Parameters.Add("@IsEditSuggestedQty", SqlDbType.VarChar).Value = _Drug.IsEditSuggestedQty == "" ? "0" : _Drug.IsEditSuggestedQty;
                cmd.Parameters.Add("@SuggestedQOH", SqlDbType.VarChar).Value = _Drug.SuggestedQOH == "" ? "0" : _Drug.SuggestedQOH;
                cmd.Parameters.Add("@MRP", SqlDbType.VarChar).Value = _Drug.MRP;
                cmd.Parameters.Add("@PurchaseRate", SqlDbType.VarChar).Value = _Drug.PurchaseRate;
                cmd.Parameters.Add("@SalesSurcharge", SqlDbType.VarChar).Value = _Drug.SalesSurcharge;
                cmd.Parameters.Add("@PurchaseSurcharge", SqlDbType.VarChar).Value = _Drug.PurchaseSurcharge;
                cmd.Parameters.Add("@VAT", SqlDbType.VarChar).Value = _Drug.VAT;
                cmd.Parameters.Add("@Generic", SqlDbType.VarChar).Value = _Drug.Generic;
                cmd.Parameters.Add("@Discount", SqlDbType.VarChar).Value = _Drug.Discount;
                cmd.Parameters.Add("@IsFixedDiscount", SqlDbType.VarChar).Value = _Drug.IsFixedDiscount;
                cmd.Parameters.Add("@FixedDiscount", SqlDbType.VarChar).Value = _Drug.FixedDiscount;
                cmd.Parameters.Add("@Remark", SqlDbType.VarChar).Value = _Drug.Remark;
                cmd.Parameters.Add("@Status", SqlDbType.VarChar).Value = _Drug.Status;
                cmd.Parameters.Add("@DPC", SqlDbType.VarChar).Value = _Drug.DPC;
                cmd.Parameters.Add("@ScheduleH", SqlDbType.VarChar).Value = _Drug.ScheduleH;
                cmd.Parameters.Add("@PackSize", SqlDbType.VarChar).Value = _Drug.PackSize;
                cmd.Parameters.Add("@CreatedDate", SqlDbType.DateTime).Value = _Drug.CreatedDate;
                cmd.Parameters.Add("@ModifiedDate", SqlDbType.DateTime).Value = _Drug.ModifiedDate;
                cmd.Parameters.Add("@CreatedBy", SqlDbType.VarChar).Value = _Drug.CreatedBy;
                cmd.Parameters.Add("@ModifiedBy", SqlDbType.VarChar).Value = _Drug.ModifiedBy;
                cmd.Parameters.Add("@func", SqlDbType.VarChar).Value = _Drug.Function;
                // Declared as output so the procedure can report a code; this method does not read
                // its value after execution.
                cmd.Parameters.Add("@ErrorCode", SqlDbType.BigInt).Value = 0;
                cmd.Parameters["@ErrorCode"].Direction = ParameterDirection.Output;

                // The transaction starts only after all parameters are bound, and it must be
                // attached to the command, since a command on a connection with a pending local
                // transaction will not execute without it.
                trans = cmd.Connection.BeginTransaction();
                cmd.Transaction = trans;

                // DB.GetData runs the command within the transaction and returns the result rows.
                dt = DB.GetData(cmd);
                try
                {
                    // Exact, case-sensitive match: only "Drug.Add" reads the new key from the
                    // first cell of the first row, and "Drug.Update" or any other key echoes
                    // RecordId. For example, an add whose procedure returns 57 yields "57", and an
                    // update of RecordId 12 yields "12".
                    if (_Drug.Function == "Drug.Add")
                    {
                        // An empty result table makes Rows[0] throw, and the inner catch then
                        // logs, rolls back and rethrows.
                        iDrugId = dt.Rows[0][0].ToString();
                    }
                    else
                    {
                        iDrugId = _Drug.RecordId.ToString();
                    }

                    // The commit comes only after the id is read, so a missing add result leaves
                    // nothing committed. The method returns true or throws, never false.
                    trans.Commit();
                    return true;
                }
                catch (Exception ex)
                {
                    // Logs fixed labels rather than the exception text, then undoes the work.
                    Errorlog.WriteError("Drug", "AddOnline", "AfterInsering", "InProcess");
                    trans.Rollback();
                    throw ex;
                }
            }
            catch (Exception ex)
            {
                // Covers failures from GetData onward. A failure while binding parameters leaves
                // trans null. After the inner catch has already rolled back, the transaction's
                // Connection is null, so this check skips a second rollback.
                if (trans != null && trans.Connection != null)
                {
                    trans.Rollback();
                }
                throw ex;
            }
            finally
            {
                // Runs on success and on every exception raised inside the try, closing the
                // connection opened above.
                cmd.Connection.Close();
            }
        }

        /// <summary>
        /// Sets "RXP_Drug" and the key "Drug.Add" on the passed object, so the caller's object is
        /// changed, then runs ProcessDrug on it; the out id is the first value the procedure
        /// returns. Failures are logged with their message and stack trace and rethrown.
        /// </summary>
        public bool AddDrugDetail(Drug objDrug, out string iDrugId)
        {
            try
            {
                objDrug.Procedure = "RXP_Drug";
                objDrug.Function = "Drug.Add";
                return objDrug.ProcessDrug(objDrug, out iDrugId);
            }
            catch (Exception ex)
            {
                Errorlog.WriteError("BLL.Drug", "AddDrugDetail", ex.Message, ex.StackTrace);
                throw ex;
            }
        }
        #endregion

        #region Update

        /// <summary>
        /// Uses the same procedure as adding but with the key "Drug.Update", so ProcessDrug echoes
        /// RecordId and the id is discarded here. It returns true on success and throws otherwise.
        /// </summary>
        public bool UpdateDrugDescription(Drug objDrug)
        {
            try
            {
                objDrug.Procedure = "RXP_Drug";
                objDrug.Function = "Drug.Update";
                string strDrugId;
                return objDrug.ProcessDrug(objDrug, out strDrugId);
            }
            catch (Exception ex)
            {
                throw ex;
            }
           }

        #endregion

        #region Delete

        /// <summary>
        /// Unlike the add and update paths, Procedure and Function are read from the caller's
        /// object and must be set before the call; only RefRecordId is sent as data.
        /// DBAccess.GetCommand supplies the command and its connection, which is closed after
        /// DB.Process returns its string result.
        /// </summary>
        public string DeleteDrug(Drug objDrug)
        {
            SqlCommand cmd = DBAccess.GetCommand(objDrug.Procedure);
            cmd.CommandType = CommandType.StoredProcedure;
            cmd.Parameters.Add("@RefRecordID", SqlDbType.BigInt).Value = objDrug.RefRecordId;
            cmd.Parameters.Add("@func", SqlDbType.VarChar).Value = objDrug.Function;
            cmd.Parameters.Add("@ErrorCode", SqlDbType.BigInt).Value = 0;
            cmd.Parameters["@ErrorCode"].Direction = ParameterDirection.Output;

            string result = DB.Process(cmd);
            cmd.Connection.Close();
            return result;
        }

        #endregion

        #region List
        /// <summary>
        /// List and ListAll both use the key "Drug.ListAll". List sends it to "RXP_GetProductData"
        /// through ProcessValue1, while ListAll sends it to "RXP_GetData" through ProcessValue0, so
        /// the two run different procedures.
        /// </summary>
        public DataTable List()
        {
            try
            {
                DB obj_db = new DB();
                obj_db.Procedure = "RXP_GetProductData";
                obj_db.Function = "Drug.ListAll";
                return obj_db.ProcessValue1().Tables[0];
            }
            catch (Exception ex)
            {
                throw ex;
            }
        }
        /// <summary>
        /// Returns the first table of "RXP_GetDrugData" for the "Drug.ListBlank" key; no argument
        /// is set.
        /// </summary>
        public DataTable ListBlank()
        {
            try
            {
                DB obj_db = new DB();
                obj_db.Procedure = "RXP_GetDrugData";
                obj_db.Function = "Drug.ListBlank";
                return obj_db.ProcessValue0().Tables[0];
            }
            catch (Exception ex)
            {
                throw ex;
            }
        }
        #endregion

        #region Search

        /// <summary>
        /// Passes the search text unchanged as argument1; what counts as a match is up to the
        /// procedure handling the "Drug.List" key.
        /// </summary>
        public DataTable SearchDrug(string drugName)
        {
            try
            {
                DB obj_db = new DB();
                obj_db.Procedure = "RXP_GetProductData";
                obj_db.Function = "Drug.List";
                obj_db.argument1 = drugName;
                return obj_db.ProcessValue1().Tables[0];
            }
            catch (Exception ex)
            {
                throw ex;
            }
        }

        /// <summary>
        /// Works like SearchDrug but with the key "Drug.OrderList" and the vendor id as a second
        /// argument.
        /// </summary>
        public DataTable SearchDrugForOrder(string drugName, string VendorId)
        {
            try
            {
                DB obj_db = new DB();
                obj_db.Procedure = "RXP_GetProductData";
                obj_db.Function = "Drug.OrderList";
                obj_db.argument1 = drugName;
                obj_db.argument2 = VendorId;
                return obj_db.ProcessValue1().Tables[0];
            }
            catch (Exception ex)
            {
                throw ex;
            }
        }
        /// <summary>
        /// Not the same as calling the two-argument overload with "Purchased": this one uses the
        /// key "Drug.Search", while the overload uses "Drug.InventorySearch".
        /// </summary>
        public DataTable SearchInventory(string drugName)
        {
            try
            {
                DB obj_db = new DB();
                obj_db.Procedure = "RXP_GetProductData";
                obj_db.Function = "Drug.Search";
                obj_db.argument1 = drugName;
                obj_db.argument2 ="Purchased";
                return obj_db.ProcessValue1().Tables[0];
            }
            catch (Exception ex)
            {
                throw ex;
            }
        }

        /// <summary>
        /// The type text is passed through unchanged as argument2 under "Drug.InventorySearch".
        /// </summary>
        public DataTable SearchInventory(string drugName,string Type)
        {
            try
            {
                DB obj_db = new DB();
                obj_db.Procedure = "RXP_GetProductData";
                obj_db.Function = "Drug.InventorySearch";
                obj_db.argument1 = drugName;
                obj_db.argument2 = Type;
                return obj_db.ProcessValue1().Tables[0];
            }
            catch (Exception ex)
            {
                throw ex;
            }
        }
        /// <summary>
        /// The text overload sends "DrugPrice.PriceCheck", while the Int64 overload further down
        /// sends "DrugPrice.Search", so the argument type decides which key the procedure receives.
        /// </summary>
        public DataTable SearchDrugPrice(string drugName)
        {
            try
            {
                DB obj_db = new DB();
                obj_db.Procedure = "RXP_Getdata";
                obj_db.Function = "DrugPrice.PriceCheck";
                obj_db.argument1 = drugName;
                return obj_db.ProcessValue1().Tables[0];
            }
            catch (Exception ex)
            {
                throw ex;
            }
        }

        /// <summary>
        /// Looks up by record id with the key "DrugPrice.GetID" on "RXP_Getdata"; GetID further
        /// down uses "Drug.Getdata" on "RXP_GetProductData" instead.
        /// </summary>
        public DataTable GetDrugID(Int64 RecordId)
        {
            try
            {
                DB obj_db = new DB();
                obj_db.Procedure = "RXP_Getdata";
                obj_db.Function = "DrugPrice.GetID";
                obj_db.argument1 = RecordId;
                return obj_db.ProcessValue1().Tables[0];
            }
            catch (Exception ex)
            {
                throw ex;
            }
        }

        /// <summary>
        /// Takes the drug id as text, sent as argument1 under the key "Drug.Price".
        /// </summary>
        public DataTable GetPriceList(String DrugID)
        {
            try
            {
                DB obj_db = new DB();
                obj_db.Procedure = "RXP_Getdata";
                obj_db.Function = "Drug.Price";
                obj_db.argument1 = DrugID;
                return obj_db.ProcessValue1().Tables[0];
            }
            catch (Exception ex)
            {
                throw ex;
            }
        }
        /// <summary>
        /// Sends the name under "DrugForInventory.Search" on "RXP_Getdata", a different key from
        /// the inventory searches above.
        /// </summary>
        public DataTable SearchDrugForInventory(string drugName)
        {
            try
            {
                DB obj_db = new DB();
                obj_db.Procedure = "RXP_Getdata";
                obj_db.Function = "DrugForInventory.Search";
                obj_db.argument1 = drugName;
                return obj_db.ProcessValue1().Tables[0];
            }
            catch (Exception ex)
            {
                throw ex;
            }
        }

        /// <summary>
        /// The three warning-code searches and the three sign-code searches differ only in the
        /// digit 1 to 3 in their key; all send the name as argument1 to "RXP_GetData".
        /// </summary>
        public DataTable SearchDrugWarningCode1(string drugName)
        {
            try
            {
                DB obj_db = new DB();
                obj_db.Procedure = "RXP_GetData";
                obj_db.Function = "DrugWarningCode1.Search";
                obj_db.argument1 = drugName;
                return obj_db.ProcessValue1().Tables[0];
            }
            catch (Exception ex)
            {
                throw ex;
            }
        }

        public DataTable SearchDrugWarningCode2(string drugName)
        {
            try
            {
                DB obj_db = new DB();
                obj_db.Procedure = "RXP_GetData";
                obj_db.Function = "DrugWarningCode2.Search";
                obj_db.argument1 = drugName;
                return obj_db.ProcessValue1().Tables[0];
            }
            catch (Exception ex)
            {
                throw ex;
            }
        }

        public DataTable SearchDrugWarningCode3(string drugName)
        {
            try
            {
                DB obj_db = new DB();
                obj_db.Procedure = "RXP_GetData";
                obj_db.Function = "DrugWarningCode3.Search";
                obj_db.argument1 = drugName;
                return obj_db.ProcessValue1().Tables[0];
            }
            catch (Exception ex)
            {
                throw ex;
            }
        }

        public DataTable SearchDrugSignCode1(string drugName)
        {
            try
            {
                DB obj_db = new DB();
                obj_db.Procedure = "RXP_GetData";
                obj_db.Function = "DrugSignCode1.Search";
                obj_db.argument1 = drugName;
                return obj_db.ProcessValue1().Tables[0];
            }
            catch (Exception ex)
            {
                throw ex;
            }
        }

        public DataTable SearchDrugSignCode2(string drugName)
        {
            try
            {
                DB obj_db = new DB();
                obj_db.Procedure = "RXP_GetData";
                obj_db.Function = "DrugSignCode2.Search";
                obj_db.argument1 = drugName;
                return obj_db.ProcessValue1().Tables[0];
            }
            catch (Exception ex)
            {
                throw ex;
            }
        }

        public DataTable SearchDrugsignCode3(string drugName)
        {
            try
            {
                DB obj_db = new DB();
                obj_db.Procedure = "RXP_GetData";
                obj_db.Function = "DrugSignCode3.Search";
                obj_db.argument1 = drugName;
                return obj_db.ProcessValue1().Tables[0];
            }
            catch (Exception ex)
            {
                throw ex;
            }
        }

        public DataTable SearchDrugPrice(Int64 iRecordID)
        {
            try
            {
                DB obj_db = new DB();
                obj_db.Procedure = "RXP_GetData";
                obj_db.Function = "DrugPrice.Search";
                obj_db.argument1 = iRecordID;
                return obj_db.ProcessValue1().Tables[0];
            }
            catch (Exception ex)
            {
                throw ex;
            }
        }

        /// <summary>
        /// This and the record-id lookups after it each send the Int64 id as argument1 under their
        /// own key and return the first table.
        /// </summary>
        public DataTable SearchEduMsg(Int64 iRecordID)
        {
            try
            {
                DB obj_db = new DB();
                obj_db.Procedure = "RXP_GetData";
                obj_db.Function = "EduMsg.Search";
                obj_db.argument1 = iRecordID;
                return obj_db.ProcessValue1().Tables[0];
            }
            catch (Exception ex)
            {
                throw ex;
            }
        }

        public DataTable SearchDrugCompDetail(Int64 iRecordID)
        {
            try
            {
                DB obj_db = new DB();
                obj_db.Procedure = "RXP_GetData";
                obj_db.Function = "CmpDtl.Search";
                obj_db.argument1 = iRecordID;
                return obj_db.ProcessValue1().Tables[0];
            }
            catch (Exception ex)
            {
                throw ex;
            }
        }

        public DataTable SearchGenDrugBrand(Int64 iRecordID)
        {
            try
            {
                DB obj_db = new DB();
                obj_db.Procedure = "RXP_GetData";
                obj_db.Function = "GenericDrugBrand.Search";
                obj_db.argument1 = iRecordID;
                return obj_db.ProcessValue1().Tables[0];
            }
            catch (Exception ex)
            {
                throw ex;
            }
        }

        /// <summary>
        /// Takes the brand as text under "GenericDrugBrandLink.Search", unlike SearchGenDrugBrand,
        /// which takes a record id.
        /// </summary>
        public DataTable SearchGenDrugBrandLink(string drugBrand)
        {
            try
            {
                DB obj_db = new DB();
                obj_db.Procedure = "RXP_GetData";
                obj_db.Function = "GenericDrugBrandLink.Search";
                obj_db.argument1 = drugBrand;
                return obj_db.ProcessValue1().Tables[0];

            }
            catch (Exception ex)
            {
                throw ex;
            }
        }

        public DataTable GetGenDrugBrand(Int64 BrandID)
        {
            try
            {
                DB obj_db = new DB();
                obj_db.Procedure = "RXP_GetData";
                obj_db.Function = "GetDrugBrand.Search";
                obj_db.argument1 = BrandID;
                return obj_db.ProcessValue1().Tables[0];
            }
            catch (Exception ex)
            {
                throw ex;
            }
        }

        /// <summary>
        /// Works on a command the caller owns and passes by ref. It clears the caller's parameters
        /// and replaces the command text and type, so the caller must rebind anything it needs
        /// afterwards. The connection and any transaction come with the command, and this method
        /// neither opens nor closes them. It returns true once DB.SetData completes and rethrows on
        /// failure, so it never returns false.
        /// </summary>
        public bool DeleteGenricDrug(Drug objDrug, ref SqlCommand cmd)
        {
            try
            {
                cmd.Parameters.Clear();
                cmd.CommandText = "RXP_DeleteGenDrug";
                cmd.CommandType = CommandType.StoredProcedure;
                cmd.Parameters.Add("@RefRecordID", SqlDbType.VarChar).Value = objDrug.RefRecordId;
                DB.SetData(cmd);
                return true;
            }
            catch (Exception ex)
            {
                throw ex;
            }
        }

        /// <summary>
        /// Opens its own connection instead of going through DB; the finally closes it only if the
        /// open succeeded, since Connection stays null when OpenDBConnection throws.
        /// </summary>
        public DataTable GetTempDrug(string DrugId)
        {
            SqlCommand cmd = new SqlCommand();
            try
            {
                ConnManager objCon = new ConnManager();
                cmd.Connection = objCon.OpenDBConnection;
                cmd.CommandText = "RXP_GetTempDrug";
                cmd.CommandType = CommandType.StoredProcedure;
                cmd.Parameters.Add("@recordId", SqlDbType.VarChar).Value = DrugId;
                cmd.ExecuteNonQuery();

                SqlDataAdapter adp = new SqlDataAdapter(cmd);
                DataTable dt = new DataTable();
                // Fill leaves an already open connection open, which is why the finally closes it.
                adp.Fill(dt);
                return dt;
            }
            catch (Exception ex)
            {
                throw ex;
            }
            finally
            {
                if (cmd.Connection != null)
                {
                    cmd.Connection.Close();
                }
            }
        }

        public DataTable DrugNameList()
        {
            try
            {
                DB obj_db = new DB();
                obj_db.Procedure = "RXP_GetData";
                obj_db.Function = "DrugName.List";
                return obj_db.ProcessValue0().Tables[0];
            }
            catch (Exception ex)
            {
                throw ex;
            }
        }

        #endregion


        #region Edit

        public DataTable GetID(Int64 RecordId)
        {
            try
            {
                DB obj_db = new DB();
                obj_db.Procedure = "RXP_GetProductData";
                obj_db.Function = "Drug.Getdata";
                obj_db.argument1 = RecordId;
                return obj_db.ProcessValue1().Tables[0];
            }
            catch (Exception ex)
            {
                throw ex;
            }
        }
        #endregion


        #region VendorItem

        /// <summary>
        /// Vendor-item list with no argument; SearchVendorDetail below narrows it by record id
        /// under "VendorItem.Search".
        /// </summary>
        public DataTable VendorItemList()
        {
            try
            {
                DB obj_db = new DB();
                obj_db.Procedure = "RXP_GetData";
                obj_db.Function = "VendorItem.List";
                return obj_db.ProcessValue0().Tables[0];
            }
            catch (Exception ex)
            {
                throw ex;
            }
        }

        public DataTable SearchVendorDetail(Int64 iRecordID)
        {
            try
            {
                DB obj_db = new DB();
                obj_db.Procedure = "RXP_GetData";
                obj_db.Function = "VendorItem.Search";
                obj_db.argument1 = iRecordID;
                return obj_db.ProcessValue1().Tables[0];
            }
            catch (Exception ex)
            {
                throw ex;
            }
        }

        #endregion
        #region Reports

        /// <summary>
        /// Sets no Function key. The six filters go to argument1 through argument6 in the order
        /// From, To, VendorID, DrugKindID, DeptID, DrugID. The DataSet from ProcessValue6 is
        /// returned whole rather than only its first table.
        /// </summary>
        public DataSet InventoryReportList(string From, string To, string VendorID, string DrugKindID, string DeptID,string DrugID)
        {
            try
            {
                DB obj_db = new DB();
                // This empty DataSet is replaced by the one ProcessValue6 returns.
                DataSet DsReport = new DataSet();
                obj_db.Procedure = "RXP_DrugReport";

                obj_db.argument1 = From;
                obj_db.argument2 = To;
                obj_db.argument3 = VendorID;
                obj_db.argument4 = DrugKindID;
                obj_db.argument5 = DeptID;
                obj_db.argument6 = DrugID;

                DsReport = obj_db.ProcessValue6();
                return DsReport;
            }
            catch (Exception ex)
            {
                throw ex;
            }
        }

        /// <summary>
        /// The dates go as text straight to DB.ProcessReOrderQty, whose DataSet is returned whole.
        /// </summary>
        public DataSet ReOrderInventoryReport(string FromDate,string ToDate)
        {
            try
            {
                DB obj_db = new DB();
                obj_db.Procedure = "RXP_ReOrderInventoryReport";
                return obj_db.ProcessReOrderQty(FromDate,ToDate);
            }
            catch (Exception ex)
            {
                throw ex;
            }
        }

        #endregion


        #region DrugName

        public DataTable GetDrugName(string drugid)
        {
            try
            {
                DB obj_db = new DB();
                obj_db.Procedure = "RXP_GetData";
                obj_db.Function = "Drug.GetName";
                obj_db.argument1 = drugid;
                return obj_db.ProcessValue1().Tables[0];
            }
            catch (Exception ex)
            {
                throw ex;
            }
        }

        #endregion

        #region Common

        public DataTable ListAll()
        {
            try
            {
                DB obj_db = new DB();
                obj_db.Procedure = "RXP_GetData";
                obj_db.Function = "Drug.ListAll";
                return obj_db.ProcessValue0().Tables[0];
            }
            catch (Exception ex)
            {
                throw ex;
            }
        }

        #endregion

        /// <summary>
        /// The narcotic lists use the separate procedure "RXP_GetdataDrug"; NarcoticDrugNameList
        /// also sets the given text as argument1.
        /// </summary>
        public DataTable NarcoticDrugList()
        {
            try
            {
                DB obj_db = new DB();
                obj_db.Procedure = "RXP_GetdataDrug";
                obj_db.Function = "NarcoticDrug.List";
                return obj_db.ProcessValue0().Tables[0];
            }
            catch (Exception ex)
            {
                throw ex;
            }
        }

        public DataTable NarcoticDrugNameList(string ndc)
        {
            try
            {
                DB obj_db = new DB();
                obj_db.Procedure = "RXP_GetdataDrug";
                obj_db.Function = "NarcoticDrug.CommonList";
                obj_db.argument1 = ndc;
                return obj_db.ProcessValue0().Tables[0];
            }
            catch (Exception ex)
            {
                throw ex;
            }
        }

        /// <summary>
        /// The regular-drug lists go to "RXP_GetProductData"; RegularDrugNameList also sets the
        /// product number as argument1.
        /// </summary>
        public DataTable RegularDrugList()
        {
            try
            {
                DB obj_db = new DB();
                obj_db.Procedure = "RXP_GetProductData";
                obj_db.Function = "RegularDrug.List";
                return obj_db.ProcessValue1().Tables[0];
            }
            catch (Exception ex)
            {
                throw ex;
            }
        }

        public DataTable RegularDrugNameList(string productno)
        {
            try
            {
                DB obj_db = new DB();
                obj_db.Procedure = "RXP_GetProductData";
                obj_db.Function = "RegularDrug.CommonList";
                obj_db.argument1 = productno;
                return obj_db.ProcessValue1().Tables[0];
            }
            catch (Exception ex)
            {
                throw ex;
            }
        }

        /// <summary>
        /// Sends the quantity as a decimal and the NDCNo text as the two arguments to ProcessValue2
        /// under "Drug.CheckQOH", then returns the first table.
        /// </summary>
        public DataTable checkQty(decimal qty,string NDCNo)
        {
            try
            {
                DB obj_db = new DB();
                obj_db.Procedure = "RXP_GetDrugData";
                obj_db.Function = "Drug.CheckQOH";
                obj_db.argument1 = qty;
                obj_db.argument2 = NDCNo;
                return obj_db.ProcessValue2().Tables[0];
            }
            catch (Exception ex)
            {
                throw ex;
            }
        }
    }
}
