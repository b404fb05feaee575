/*
 * Carries one set of card-processing settings for a user and moves them to and from SQL Server
 * stored procedures. AddUser and UpdateUser stamp a procedure name and a function tag onto the
 * object they receive, then hand it to Process, which sends every property as a parameter and
 * returns the string from DB.SetData. List and GetUserRecord follow the same route through
 * ProcessValue, which sends only the ID and the tag and returns the first table of the resulting
 * DataSet. These wrappers change the caller's object, so its Procedure, Function and PCID keep the
 * new values after the call. GetBillData opens its own connection and reads bill data by number.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.SqlClient;
using GARLADOR.DAL;

namespace GARLADOR.BLL
{
    /// <summary>
    /// Each instance is both the data carrier and the caller's entry point: the wrapper methods
    /// take the instance to persist as an argument rather than relying on this.
    /// </summary>
    public class PCCharge
    {
        #region Properties

        /// <summary>
        /// Backing fields for the public properties; all settings are kept as strings and are sent
        /// to the database as VarChar without any conversion or validation.
        /// </summary>
        String _UserName;
        Int64 _PCID;
        String _CashierName;
        String _CashierPassword;
        String _CreditCardProcessorID;

        String _CCMerchantAccountNo;
        String _DebitCardProcessorID;
        String _DCMerchantAccountNo;
        String _IP;
        String _IPAddress;
        String _Port;
        String _EnableSSL;
        String _SSLPort;
        String _Certificate;
        String _Location;
        String _Issuer;
        String _SerialNumber;
        String _IsFileTransfer;
        String _PathToPCcharge;
        String _TimeOutAuth;
        String _TimeOutSettlement;
        String _LastValidDate;
        /// <summary>
        /// Name of the stored procedure that Process or ProcessValue passes to DBAccess.GetCommand;
        /// it must be set before either is called.
        /// </summary>
        String _Proc;
        String _Function;

        /// <summary>
        /// Record key sent as a BigInt; UpdateUser and GetUserRecord set it from their id argument,
        /// and List forces it to 0.
        /// </summary>
        public Int64 PCID
        {
            get { return _PCID; }
            set { _PCID = value; }
        }
        public String Procedure
        {
            get { return _Proc; }
            set { _Proc = value; }
        }
        public String Function
        {
            get { return _Function; }
            set { _Function = value; }
        }

        public String UserName
        {
            get { return _UserName; }
            set { _UserName = value; }
        }
        public String CashierName
        {
            get { return _CashierName; }
            set { _CashierName = value; }
        }
        public String CashierPassword
        {
            get { return _CashierPassword; }
            set { _CashierPassword = value; }
        }
        public String CreditCardProcessorID
        {
            get { return _CreditCardProcessorID; }
            set { _CreditCardProcessorID = value; }
        }
        public String CCMerchantAccountNo
        {
            get { return _CCMerchantAccountNo; }
            set { _CCMerchantAccountNo = value; }
        }
        public String DebitCardProcessorID
        {
            get { return _DebitCardProcessorID; }
            set { _DebitCardProcessorID = value; }
        }
        public String DCMerchantAccountNo
        {
            get { return _DCMerchantAccountNo; }
            set { _DCMerchantAccountNo = value; }
        }
        public String IP
        {
            get { return _IP; }
            set { _IP = value; }
        }
        public String IPAddress
        {
            get { return _IPAddress; }
            set { _IPAddress = value; }
        }
        public String Port
        {
            get { return _Port; }
            set { _Port = value; }
        }
        public String EnableSSL
        {
            get { return _EnableSSL; }
            set { _EnableSSL = value; }
        }
        public String SSLPort
        {
            get { return _SSLPort; }
            set { _SSLPort = value; }
        }
        public String Certificate
        {
            get { return _Certificate; }
            set { _Certificate = value; }
        }
        public String Location
        {
            get { return _Location; }
            set { _Location = value; }
        }
        public String Issuer
        {
            get { return _Issuer; }
            set { _Issuer = value; }
        }
        public String SerialNumber
        {
            get { return _SerialNumber; }
            set { _SerialNumber = value; }
        }
        public String IsFileTransfer
        {
            get { return _IsFileTransfer; }
            set { _IsFileTransfer = value; }
        }
        public String PathToPCcharge
        {
            get { return _PathToPCcharge; }
            set { _PathToPCcharge = value; }
        }
        public String TimeOutAuth
        {
            get { return _TimeOutAuth; }
            set { _TimeOutAuth = value; }
        }
        public String TimeOutSettlement
        {
            get { return _TimeOutSettlement; }
            set { _TimeOutSettlement = value; }
        }
        public String LastValidDate
        {
            get { return _LastValidDate; }
            set { _LastValidDate = value; }
        }

        #endregion

        public void updatePOSData(string RecordIds, string BillNo, int ModifiedBy, decimal Amount)
        {
        }

        /// <summary>
        /// Builds a stored-procedure command named by objPCCharge.Procedure and sends all of that
        /// object's fields; the wrappers call it as objPCCharge.Process(objPCCharge), so the
        /// instance and the argument are the same object.
        /// </summary>
        public String Process(PCCharge objPCCharge)
        {
            try
            {
                // Setting SqlCommand object
                SqlCommand objSqlCommand = GARLADOR.DAL.DBAccess.GetCommand(objPCCharge.Procedure);
                objSqlCommand.CommandType = CommandType.StoredProcedure;

                // Parameter names are matched by name against the procedure's declared parameters,
                // so renaming one here needs the same change in the procedure.
                objSqlCommand.Parameters.Add("@PCID", SqlDbType.BigInt).Value = objPCCharge.PCID;
                objSqlCommand.Parameters.Add("@UserName", SqlDbType.VarChar).Value = objPCCharge.UserName;
                objSqlCommand.Parameters.Add("@CashierName", SqlDbType.VarChar).Value = objPCCharge.CashierName;
                objSqlCommand.Parameters.Add("@CashierPassword", SqlDbType.VarChar).Value = objPCCharge.CashierPassword;
                objSqlCommand.Parameters.Add("@CreditCardProcessorID", SqlDbType.VarChar).Value = objPCCharge.CreditCardProcessorID;
                objSqlCommand.Parameters.Add("@CCMerchantAccountNo", SqlDbType.VarChar).Value = objPCCharge.CCMerchantAccountNo;
                objSqlCommand.Parameters.Add("@DebitCardProcessorID", SqlDbType.VarChar).Value = objPCCharge.DebitCardProcessorID;
                objSqlCommand.Parameters.Add("@DCMerchantAccountNo", SqlDbType.VarChar).Value = objPCCharge.DCMerchantAccountNo;
                objSqlCommand.Parameters.Add("@IP", SqlDbType.VarChar).Value = objPCCharge.IP;
                objSqlCommand.Parameters.Add("@IPAddress", SqlDbType.VarChar).Value = objPCCharge.IPAddress;
                objSqlCommand.Parameters.Add("@Port", SqlDbType.VarChar).Value = objPCCharge.Port;
                objSqlCommand.Parameters.Add("@EnableSSL", SqlDbType.VarChar).Value = objPCCharge.EnableSSL;
                objSqlCommand.Parameters.Add("@SSLPort", SqlDbType.VarChar).Value = objPCCharge.SSLPort;
                objSqlCommand.Parameters.Add("@Certificate", SqlDbType.VarChar).Value = objPCCharge.Certificate;
                objSqlCommand.Parameters.Add("@Location", SqlDbType.VarChar).Value = objPCCharge.Location;
                objSqlCommand.Parameters.Add("@Issuer", SqlDbType.VarChar).Value = objPCCharge.Issuer;
                objSqlCommand.Parameters.Add("@SerialNumber", SqlDbType.VarChar).Value = objPCCharge.SerialNumber;
                objSqlCommand.Parameters.Add("@IsFileTransfer", SqlDbType.VarChar).Value = objPCCharge.IsFileTransfer;
                objSqlCommand.Parameters.Add("@PathToPCcharge", SqlDbType.VarChar).Value = objPCCharge.PathToPCcharge;
                objSqlCommand.Parameters.Add("@TimeOutAuth", SqlDbType.VarChar).Value = objPCCharge.TimeOutAuth;
                objSqlCommand.Parameters.Add("@TimeOutSettlement", SqlDbType.VarChar).Value = objPCCharge.TimeOutSettlement;
                objSqlCommand.Parameters.Add("@LastValidDate", SqlDbType.VarChar).Value = objPCCharge.LastValidDate;

                objSqlCommand.Parameters.Add("@func", SqlDbType.VarChar).Value = objPCCharge.Function;
                // The BigInt is seeded with 0 and marked as an output once added, so the procedure
                // can write a value back into it.
                objSqlCommand.Parameters.Add("@ErrorCode", SqlDbType.BigInt).Value = 0;
                objSqlCommand.Parameters["@ErrorCode"].Direction = ParameterDirection.Output;

                // Execution
                String result = DB.SetData(objSqlCommand);
                // Closes the connection that GetCommand attached to the command, after SetData has
                // finished with it.
                objSqlCommand.Connection.Close();
                return result;
            }
            catch (Exception Ex)
            {
                // Any failure from building or running the command reaches the caller as an
                // exception; nothing is logged or turned into a result string.
                throw Ex;
            }
        }
        public String AddUser(PCCharge objPCCharge)
        {
            try
            {
                // PCID is left as the caller set it, so whatever value it holds is passed through
                // to POS_AddUser unchanged.
                objPCCharge.Procedure = "POS_AddUser";
                objPCCharge.Function = "PCCharge.ADDUser";
                return objPCCharge.Process(objPCCharge);                
            }
            catch (Exception Ex)
            {
                throw Ex;
            }
        }
        public String UpdateUser(PCCharge objPCCharge, Int64 id)
        {
            try
            {
                // Same procedure as AddUser; only the @func tag and the PCID taken from id tell
                // the procedure to update that record rather than add one.
                objPCCharge.Procedure = "POS_AddUser";
                objPCCharge.Function = "PCCharge.UpdateUser";
                objPCCharge.PCID = id;
                return objPCCharge.Process(objPCCharge);
            }
            catch (Exception Ex)
            {
                throw Ex;
            }
        }
        public DataTable List(PCCharge objPCCharge)
        {
            try
            {
                DataSet ds = new DataSet();
                objPCCharge.Procedure = "POS_GetUserList";
                objPCCharge.Function = "PCCharge.GetList";
                // GetList pairs PCID 0 with POS_GetUserList, while GetUserRecord calls the same
                // procedure with a real id and a different tag.
                objPCCharge.PCID = 0;
                ds = objPCCharge.ProcessValue(objPCCharge);
                // If the procedure returns no result set, Tables is empty and indexing 0 throws
                // IndexOutOfRangeException, which the catch below rethrows.
                return ds.Tables[0];
            }
            catch (Exception ex)
            {
                throw ex;
            }
        }
        public DataTable GetUserRecord(PCCharge objPCCharge, Int64 id)
        {
            try
            {
                DataSet ds = new DataSet();
                objPCCharge.Procedure = "POS_GetUserList";
                objPCCharge.Function = "PCCharge.GetUserRecord";
                objPCCharge.PCID = id;
                // The user's row, if any, is expected in the first table; an id with no match can
                // still yield a table with zero rows rather than an error.
                ds = objPCCharge.ProcessValue(objPCCharge);
                return ds.Tables[0];
            }
            catch (Exception ex)
            {
                throw ex;
            }
        }

        /// <summary>
        /// Runs the read procedure with just the record key, the function tag and the output code;
        /// the other settings on the object are not sent, so a read depends only on PCID and
        /// Function.
        /// </summary>
        public DataSet ProcessValue(PCCharge objPCCharge)
        {
            try
            {
                // Setting SqlCommand object
                SqlCommand objSqlCommand = GARLADOR.DAL.DBAccess.GetCommand(objPCCharge.Procedure);
                objSqlCommand.CommandType = CommandType.StoredProcedure;
                objSqlCommand.Parameters.Add("@PCID", SqlDbType.BigInt).Value = objPCCharge.PCID;
                objSqlCommand.Parameters.Add("@func", SqlDbType.VarChar).Value = objPCCharge.Function;
                objSqlCommand.Parameters.Add("@ErrorCode", SqlDbType.BigInt).Value = 0;
                objSqlCommand.Parameters["@ErrorCode"].Direction = ParameterDirection.Output;

                // The command's connection is closed once GetDataset returns, and the filled
                // DataSet is handed back from inside the using block.
                using (DataSet ds = DBAccess.GetDataset(objSqlCommand))
                {
                    objSqlCommand.Connection.Close();
                    return ds;
                }
            }
            catch (Exception Ex)
            {
                throw Ex;
            }
        }
        /// <summary>
        /// Reads a bill through POS_GetBill on a connection from ConnManager.OpenDBConnection,
        /// separate from the DBAccess path used above; the using block disposes that connection on
        /// return or on error.
        /// </summary>
        public DataSet GetBillData(int BillNo)
        {
            try
            {
                SqlCommand SqlCommand = new SqlCommand();
                ConnManager connManager = new ConnManager();
                using (SqlConnection conn = connManager.OpenDBConnection)
                {
                    SqlCommand.Connection = conn;
                    SqlCommand.CommandText = "POS_GetBill";
                    SqlCommand.CommandType = System.Data.CommandType.StoredProcedure;
                    // The int bill number goes into a VarChar parameter and SqlClient sends it as
                    // text, so bill 1024 reaches the procedure as "1024".
                    SqlCommand.Parameters.Add("@PosId", SqlDbType.VarChar).Value = BillNo;
                    SqlCommand.ExecuteNonQuery();

                    // The adapter reuses the same command and its already open connection; Fill
                    // adds one table to the DataSet for each result set the procedure returns.
                    SqlDataAdapter DataAdapter = new SqlDataAdapter(SqlCommand);
                    DataSet DS = new DataSet();
                    DataAdapter.Fill(DS);
                    return DS;
                }
            }
            catch (Exception ex)
            {
                // Failures from opening the connection or running the procedure are rethrown to
                // the caller unchanged in type.
                throw ex;
            }
        }
    }
}
