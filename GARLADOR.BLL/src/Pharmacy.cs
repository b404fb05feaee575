/*
 * Maps a pharmacy record onto SQL Server stored procedures. Each public save method picks a
 * procedure name and an action text, then hands the object to one of three command builders.
 * Process serves RXP_Pharmacy, ProcessTransferRx serves RXP_TransferRX and ProcessTransferPharmacy
 * serves RXP_TransferPharmacy. Each builder copies its own subset of fields into parameters, adds
 * an output @ErrorCode and returns whatever DB.Process yields. The builders read Procedure and
 * Function from the object they receive, so those two must be set before a builder runs, which the
 * save methods do. Reads take a separate path: GetID, List and Search ask RXP_GetData through a
 * new DB object, while GetPharmacyName runs its own command on a ConnManager connection.
 */
using System;
using System.Data;
using System.Data.SqlClient;
using System.Windows.Forms;
using GARLADOR.DAL;

namespace GARLADOR.BLL
{
    /// <summary>
    /// Carries one pharmacy's details and licence numbers, and also acts as the service that saves
    /// and reads them; each save method sets Procedure and Function on the instance passed in
    /// before building the command.
    /// </summary>
    public class Pharmacy
    {
        #region "variable Decalrations"
        private string _Proc;
        private string _Func;
        private long _RecordID;
        private string _PharmacyID;
        private string _Name;
        private string _UnitName;
        private string _Address;
        private string _City;
        private string _State;
        private string _Zip;
        private string _Phone;
        private string _Fax;
        private string _NCPDP;
        private string _TINNO;
        private string _DLNO;
        private string _Pharmacist;
        private string _PhDLNo;
        private string _NPI;
        /// <summary>
        /// Last_Price_Update, CreatedDate and ModifiedDate default to ClsGeneral.CurrentDateTime
        /// when the object is built, so a save that never sets them sends the construction time.
        /// </summary>
        private DateTime _Last_Price_Update = ClsGeneral.CurrentDateTime;
        private string _Medicaid_Provider;
        private string _DEA;
        private string _ContactName;
        private string _RPH;
        private string _State_License_DPS;
        /// <summary>
        /// Sent only by Process; both transfer builders leave it out.
        /// </summary>
        private string _Medicaid_Pin;
        private string _NY_Magnetic_Supplier;
        private string _NY_Magnetic_Serial;
        private string _Next_Ny_Medicaid_Invoice;
        private string _Remark;
        private string _Status;
        private string _SoftwareVenderId;
        /// <summary>
        /// Held as text rather than a bool and passed as VarChar, so the procedure receives exactly
        /// the string the caller set.
        /// </summary>
        private string _IsAcceptsAssignment;
        private string _ServiceType;
        private string _EmailId;
        /// <summary>
        /// CreatedDate and ModifiedDate are sent only by Process, and both go on every action, so
        /// an Update also passes a CreatedDate; which of them is kept is decided in the procedure.
        /// </summary>
        private DateTime _CreatedDate = ClsGeneral.CurrentDateTime;
        private DateTime _ModifiedDate = ClsGeneral.CurrentDateTime;
 
        #endregion
        #region Property
        public string Pharmacist
        {
            get { return _Pharmacist; }
            set { _Pharmacist = value; }
        }
        public string PhDLNo
        {
            get { return _PhDLNo; }
            set { _PhDLNo = value; }
        }
        #endregion
        public string ServiceType
        {
            get { return _ServiceType; }
            set { _ServiceType = value; }
        }
        #region Property
        public string EmailId
        {
            get { return _EmailId; }
            set { _EmailId = value; }
        }
        #endregion
        public string IsAcceptsAssignment
        {
            get { return _IsAcceptsAssignment; }
            set { _IsAcceptsAssignment = value; }
        }
        /// <summary>
        /// Sent only by Process; neither transfer builder passes it.
        /// </summary>
        public string SoftwareVenderId
        {
            get { return _SoftwareVenderId; }
            set { _SoftwareVenderId = value; }
        }

        private Validate objvalidate = new Validate();
        #region "Public Property"

        /// <summary>
        /// The save methods overwrite this before calling a builder, so a value the caller set
        /// beforehand is replaced; only a direct call to a builder uses the caller's value.
        /// </summary>
        public string Procedure
        {
            get { return _Proc; }
            set { _Proc = value; }
        }
        /// <summary>
        /// Overwritten by each save method in the same way as Procedure.
        /// </summary>
        public string Function
        {
            get { return _Func; }
            set { _Func = value; }
        }
        public string ContactName
        {
            get { return _ContactName; }
            set { _ContactName = value; }
        }
        public string RPH
        {
            get { return _RPH; }
            set { _RPH = value; }
        }


        /// <summary>
        /// GetID takes the id as its own argument and does not read this property.
        /// </summary>
        public long RecordID
        {
            get { return _RecordID; }
            set { _RecordID = value; }
        }
        public string PharmacyID
        {
            get { return _PharmacyID; }
            set { _PharmacyID = value; }
        }
        public string Name
        {
            get { return _Name; }
            set { _Name = value; }
        }
        public string UnitName
        {
            get { return _UnitName; }
            set { _UnitName = value; }
        }
        public string Address
        {
            get { return _Address; }
            set { _Address = value; }
        }

        public string City
        {
            get { return _City; }
            set { _City = value; }
        }
        public string State
        {
            get { return _State; }
            set { _State = value; }
        }
        public string Zip
        {
            get { return _Zip; }
            set { _Zip = value; }
        }
        public string Phone
        {
            get { return _Phone; }
            set { _Phone = value; }
        }
        public string Fax
        {
            get { return _Fax; }
            set { _Fax = value; }
        }
        public string DLNO
        {
            get { return _DLNO; }
            set { _DLNO = value; }
        }
        public string TINNO
        {
            get { return _TINNO; }
            set { _TINNO = value; }
        }
        public string NCPDP
        {
            get { return _NCPDP; }
            set { _NCPDP = value; }
        }
        public string NPI
        {
            get { return _NPI; }
            set { _NPI = value; }
        }
        public DateTime Last_Price_Update
        {
            get { return _Last_Price_Update; }
            set { _Last_Price_Update = value; }
        }
        public string Medicaid_Provider
        {
            get { return _Medicaid_Provider; }
            set { _Medicaid_Provider = value; }
        }
        public string DEA
        {
            get { return _DEA; }
            set { _DEA = value; }
        }
        public string State_License_DPS
        {
            get { return _State_License_DPS; }
            set { _State_License_DPS = value; }
        }
        public string Medicaid_Pin
        {
            get { return _Medicaid_Pin; }
            set { _Medicaid_Pin = value; }
        }
        public string NY_Magnetic_Supplier
        {
            get { return _NY_Magnetic_Supplier; }
            set { _NY_Magnetic_Supplier = value; }
        }
        public string NY_Magnetic_Serial
        {
            get { return _NY_Magnetic_Serial; }
            set { _NY_Magnetic_Serial = value; }
        }
        public string Next_Ny_Medicaid_Invoice
        {
            get { return _Next_Ny_Medicaid_Invoice; }
            set { _Next_Ny_Medicaid_Invoice = value; }
        }
        public string Remark
        {
            get { return _Remark; }
            set { _Remark = value; }
        }
        public string Status
        {
            get { return _Status; }
            set { _Status = value; }
        }
        public DateTime CreatedDate
        {
            get { return _CreatedDate; }
            set { _CreatedDate = value; }
        }
        public DateTime ModifiedDate
        {
            get { return _ModifiedDate; }
            set { _ModifiedDate = value; }
        }

        public string faclityId="";


        #endregion


        /// <summary>
        /// Saves through the procedure named in _Pharmacy.Procedure (Add, Update, UpdateRemark and
        /// UpdateStatus set it to RXP_Pharmacy) and sends every field, so a remark or status update
        /// still needs the other fields filled or they are overwritten with whatever the object
        /// holds.
        /// </summary>
        public string Process(Pharmacy _Pharmacy)
        {
            // The catch only rethrows, so errors from GetCommand, parameter setup or DB.Process
            // reach the caller with their original exception type.
            try
            {
                SqlCommand objCommand = DBAccess.GetCommand(_Pharmacy.Procedure);
                // Makes the text given to GetCommand run as a procedure name instead of as SQL
                // text.
                objCommand.CommandType = CommandType.StoredProcedure;
                // A string property left null gives a parameter whose Value is null, and ADO.NET
                // then treats that parameter as not supplied instead of sending SQL NULL.
                objCommand.Parameters.Add("@RecordID", SqlDbType.BigInt).Value = _Pharmacy.RecordID;
                // VarChar parameters are added with no size, so SqlClient sizes each one from its
                // value; a 40-character address goes as a 40-character value.
                objCommand.Parameters.Add("@Address", SqlDbType.VarChar).Value = _Pharmacy.Address;
                objCommand.Parameters.Add("@City", SqlDbType.VarChar).Value = _Pharmacy.City;
                objCommand.Parameters.Add("@DEA", SqlDbType.VarChar).Value = _Pharmacy.DEA;
                objCommand.Parameters.Add("@Fax", SqlDbType.VarChar).Value = _Pharmacy.Fax;
                // Reads the backing fields _EmailId, _ServiceType, _SoftwareVenderId and
                // _IsAcceptsAssignment directly; the properties only wrap them, so the values sent
                // are the same.
                objCommand.Parameters.Add("@EmailId", SqlDbType.VarChar).Value = _Pharmacy._EmailId;
                // SqlDbType.DateTime only accepts years 1753 through 9999, so a Last_Price_Update
                // set to DateTime.MinValue makes the call throw before the procedure runs.
                objCommand.Parameters.Add("@Last_Price_Update", SqlDbType.DateTime).Value = _Pharmacy.Last_Price_Update;
                objCommand.Parameters.Add("@Medicaid_Pin", SqlDbType.VarChar).Value = _Pharmacy.Medicaid_Pin;
                objCommand.Parameters.Add("@Medicaid_Provider", SqlDbType.VarChar).Value = _Pharmacy.Medicaid_Provider;
                objCommand.Parameters.Add("@Name", SqlDbType.VarChar).Value = _Pharmacy.Name;
                objCommand.Parameters.Add("@NCPDP", SqlDbType.VarChar).Value = _Pharmacy.NCPDP;
                objCommand.Parameters.Add("@TINNO", SqlDbType.VarChar).Value = _Pharmacy.TINNO;
                objCommand.Parameters.Add("@DLNO", SqlDbType.VarChar).Value = _Pharmacy.DLNO;
                // The parameter is named @Contact while the property is ContactName;
                // ProcessTransferRx uses the same parameter name.
                objCommand.Parameters.Add("@Contact", SqlDbType.VarChar).Value = _Pharmacy.ContactName;
                objCommand.Parameters.Add("@RPH", SqlDbType.VarChar).Value = _Pharmacy.RPH;
                objCommand.Parameters.Add("@Next_Ny_Medicaid_Invoice", SqlDbType.VarChar).Value = _Pharmacy.Next_Ny_Medicaid_Invoice;
                objCommand.Parameters.Add("@NPI", SqlDbType.VarChar).Value = _Pharmacy.NPI;
                objCommand.Parameters.Add("@NY_Magnetic_Serial", SqlDbType.VarChar).Value = _Pharmacy.NY_Magnetic_Serial;
                objCommand.Parameters.Add("@NY_Magnetic_Supplier", SqlDbType.VarChar).Value = _Pharmacy.NY_Magnetic_Supplier;
                objCommand.Parameters.Add("@PharmacyID", SqlDbType.VarChar).Value = _Pharmacy.PharmacyID;
                objCommand.Parameters.Add("@Phone", SqlDbType.VarChar).Value = _Pharmacy.Phone;
                objCommand.Parameters.Add("@Remark", SqlDbType.VarChar).Value = _Pharmacy.Remark;
                objCommand.Parameters.Add("@State", SqlDbType.VarChar).Value = _Pharmacy.State;
                objCommand.Parameters.Add("@State_License_DPS", SqlDbType.VarChar).Value = _Pharmacy.State_License_DPS;
                objCommand.Parameters.Add("@Status", SqlDbType.VarChar).Value = _Pharmacy.Status;
                objCommand.Parameters.Add("@ServiceType", SqlDbType.VarChar).Value = _Pharmacy._ServiceType;
                // @FacilityCode is fed from faclityId; no other builder sends a facility code.
                objCommand.Parameters.Add("@FacilityCode", SqlDbType.VarChar).Value = _Pharmacy.faclityId;
                objCommand.Parameters.Add("@Zip", SqlDbType.VarChar).Value = _Pharmacy.Zip;

                objCommand.Parameters.Add("@SoftwareVenderId", SqlDbType.VarChar).Value = _Pharmacy._SoftwareVenderId;
                objCommand.Parameters.Add("@IsAcceptsAssignment", SqlDbType.VarChar).Value = _Pharmacy._IsAcceptsAssignment;
                // Both dates come from the object rather than from the clock at call time; only
                // @Currentdate below reflects the clock.
                objCommand.Parameters.Add("@CreatedDate", SqlDbType.DateTime).Value = _Pharmacy.CreatedDate;
                objCommand.Parameters.Add("@ModifiedDate", SqlDbType.DateTime).Value = _Pharmacy.ModifiedDate;
                // @func carries the "Pharmacy.<action>" text set by the caller, which tells the
                // single procedure which operation to run.
                objCommand.Parameters.Add("@func", SqlDbType.VarChar).Value = _Pharmacy.Function;

                // @ErrorCode is declared as output so the procedure can report a result;
                // DB.Process is left to read it and turn it into the returned string.
                objCommand.Parameters.Add("@ErrorCode", SqlDbType.BigInt).Value = 0;
                objCommand.Parameters["@ErrorCode"].Direction = ParameterDirection.Output;
                // @Currentdate is added only when the procedure is RXP_Pharmacy; a different
                // procedure name routed here would run without it.
                if (_Pharmacy.Procedure == "RXP_Pharmacy")
                {
                    // CurrentDateTime is read at call time here, while the date fields took it
                    // when the object was built. For example, an object built at 10:00 and saved
                    // at 10:05 sends 10:00 as CreatedDate and 10:05 as @Currentdate.
                    objCommand.Parameters.Add("@Currentdate", SqlDbType.DateTime).Value = ClsGeneral.CurrentDateTime;
                }
                // DB.Process runs the command, and its string is returned as is; this class does
                // not inspect it.
                string result = DB.Process(objCommand);
                // The connection arrives attached to the command from GetCommand and is closed
                // here, after DB.Process has returned.
                objCommand.Connection.Close();
                return result;
            }
            catch (Exception _Exception)
            {
                throw _Exception;
            }
        }
        public string ProcessTransferRx(Pharmacy _Pharmacy)
        {
            try
            {
                SqlCommand objCommand = DBAccess.GetCommand(_Pharmacy.Procedure);
                objCommand.CommandType = CommandType.StoredProcedure;
                objCommand.Parameters.Add("@RecordID", SqlDbType.BigInt).Value = _Pharmacy.RecordID;
                objCommand.Parameters.Add("@PharmacyID", SqlDbType.VarChar).Value = _Pharmacy.PharmacyID;
                objCommand.Parameters.Add("@Name", SqlDbType.VarChar).Value = _Pharmacy.Name;
                // @CName is fed from UnitName, which the object also sends from
                // ProcessTransferPharmacy.
                objCommand.Parameters.Add("@CName", SqlDbType.VarChar).Value = _Pharmacy.UnitName;
                objCommand.Parameters.Add("@Address", SqlDbType.VarChar).Value = _Pharmacy.Address;
                objCommand.Parameters.Add("@City", SqlDbType.VarChar).Value = _Pharmacy.City;
                objCommand.Parameters.Add("@State", SqlDbType.VarChar).Value = _Pharmacy.State;
                objCommand.Parameters.Add("@Zip", SqlDbType.VarChar).Value = _Pharmacy.Zip;
                objCommand.Parameters.Add("@Phone", SqlDbType.VarChar).Value = _Pharmacy.Phone;
                objCommand.Parameters.Add("@Fax", SqlDbType.VarChar).Value = _Pharmacy.Fax;
                objCommand.Parameters.Add("@EmailId", SqlDbType.VarChar).Value = _Pharmacy._EmailId;
                objCommand.Parameters.Add("@NCPDP", SqlDbType.VarChar).Value = _Pharmacy.NCPDP;
                objCommand.Parameters.Add("@TINNO", SqlDbType.VarChar).Value = _Pharmacy.TINNO;
                objCommand.Parameters.Add("@DLNO", SqlDbType.VarChar).Value = _Pharmacy.DLNO;
                objCommand.Parameters.Add("@NPI", SqlDbType.VarChar).Value = _Pharmacy.NPI;
                objCommand.Parameters.Add("@Medicaid_Provider", SqlDbType.VarChar).Value = _Pharmacy.Medicaid_Provider;
                objCommand.Parameters.Add("@DEA", SqlDbType.VarChar).Value = _Pharmacy.DEA;
                objCommand.Parameters.Add("@State_License_DPS", SqlDbType.VarChar).Value = _Pharmacy.State_License_DPS;
                objCommand.Parameters.Add("@NY_Magnetic_Supplier", SqlDbType.VarChar).Value = _Pharmacy.NY_Magnetic_Supplier;
                objCommand.Parameters.Add("@NY_Magnetic_Serial", SqlDbType.VarChar).Value = _Pharmacy.NY_Magnetic_Serial;
                objCommand.Parameters.Add("@Next_Ny_Medicaid_Invoice", SqlDbType.VarChar).Value = _Pharmacy.Next_Ny_Medicaid_Invoice;
                objCommand.Parameters.Add("@Remark", SqlDbType.VarChar).Value = _Pharmacy.Remark;
                objCommand.Parameters.Add("@Status", SqlDbType.VarChar).Value = _Pharmacy.Status;
                objCommand.Parameters.Add("@Contact", SqlDbType.VarChar).Value = _Pharmacy.ContactName;
                objCommand.Parameters.Add("@RPH", SqlDbType.VarChar).Value = _Pharmacy.RPH;

                objCommand.Parameters.Add("@IsAcceptsAssignment", SqlDbType.VarChar).Value = _Pharmacy._IsAcceptsAssignment;
                objCommand.Parameters.Add("@ServiceType", SqlDbType.VarChar).Value = _Pharmacy._ServiceType;
               
                // Here @func is either "Pharmacy.AddTransferPharmacy" or
                // "Pharmacy.UpdateTransferPharmacy", as set by the two wrappers that route to this
                // builder.
                objCommand.Parameters.Add("@func", SqlDbType.VarChar).Value = _Pharmacy.Function;

                objCommand.Parameters.Add("@ErrorCode", SqlDbType.BigInt).Value = 0;
                objCommand.Parameters["@ErrorCode"].Direction = ParameterDirection.Output;
                // Only RXP_TransferRX gets @Currentdate, matching the procedure set by
                // AddTransferInPharmacy and UpdateTransferPharmacy.
                if (_Pharmacy.Procedure == "RXP_TransferRX")
                {
                    objCommand.Parameters.Add("@Currentdate", SqlDbType.DateTime).Value = ClsGeneral.CurrentDateTime;
                }
                // As in Process, the string comes from DB.Process and the command's connection is
                // closed afterwards.
                string result = DB.Process(objCommand);
                objCommand.Connection.Close();
                return result;
            }
            catch (Exception _Exception)
            {
                throw _Exception;
            }
        }
        public string ProcessTransferPharmacy(Pharmacy _TransferPharmacy)
        {
           
            try
            {
                // Uses whatever Procedure the object carries; AddPharmacy and UpdatePharmacy set
                // it to RXP_TransferPharmacy first.
                SqlCommand objCommand = DBAccess.GetCommand(_TransferPharmacy.Procedure);
                objCommand.CommandType = CommandType.StoredProcedure;
                objCommand.Parameters.Add("@RecordID", SqlDbType.BigInt).Value = _TransferPharmacy.RecordID;
                objCommand.Parameters.Add("@PharmacyID", SqlDbType.VarChar).Value = _TransferPharmacy.PharmacyID;
                objCommand.Parameters.Add("@Name", SqlDbType.VarChar).Value = _TransferPharmacy.Name;
                objCommand.Parameters.Add("@CName", SqlDbType.VarChar).Value = _TransferPharmacy.UnitName;
                objCommand.Parameters.Add("@Address", SqlDbType.VarChar).Value = _TransferPharmacy.Address;
                objCommand.Parameters.Add("@City", SqlDbType.VarChar).Value = _TransferPharmacy.City;
                objCommand.Parameters.Add("@State", SqlDbType.VarChar).Value = _TransferPharmacy.State;
                objCommand.Parameters.Add("@Zip", SqlDbType.VarChar).Value = _TransferPharmacy.Zip;
                objCommand.Parameters.Add("@EmailId", SqlDbType.VarChar).Value = _TransferPharmacy.EmailId;
                objCommand.Parameters.Add("@Phone", SqlDbType.VarChar).Value = _TransferPharmacy.Phone;
                objCommand.Parameters.Add("@Fax", SqlDbType.VarChar).Value = _TransferPharmacy.Fax;
                objCommand.Parameters.Add("@ServiceType", SqlDbType.VarChar).Value = _TransferPharmacy.ServiceType;
                objCommand.Parameters.Add("@TINNO", SqlDbType.VarChar).Value = _TransferPharmacy.TINNO;
                objCommand.Parameters.Add("@DLNO", SqlDbType.VarChar).Value = _TransferPharmacy.DLNO;
                objCommand.Parameters.Add("@Remark", SqlDbType.VarChar).Value = _TransferPharmacy.Remark;
                objCommand.Parameters.Add("@IsAcceptsAssignment", SqlDbType.VarChar).Value = _TransferPharmacy.IsAcceptsAssignment;
                objCommand.Parameters.Add("@RPH", SqlDbType.VarChar).Value = _TransferPharmacy.RPH;
                objCommand.Parameters.Add("@PhDLNo", SqlDbType.VarChar).Value = _TransferPharmacy.PhDLNo;
                // Carries "Pharmacy.AddPharmacy" or "Pharmacy.UpdatePharmacy", the only difference
                // between the two calls that reach this builder.
                objCommand.Parameters.Add("@func", SqlDbType.VarChar).Value = _TransferPharmacy.Function;
                 objCommand.Parameters.Add("@Status", SqlDbType.VarChar).Value = _TransferPharmacy.Status;

               
                // The output @ErrorCode is declared last, after @Status; SqlClient binds
                // stored-procedure parameters by name, so the order is not what matters.
                objCommand.Parameters.Add("@ErrorCode", SqlDbType.BigInt).Value = 0;
                objCommand.Parameters["@ErrorCode"].Direction = ParameterDirection.Output;
                // Like the other builders, it returns DB.Process's string without reading
                // @ErrorCode itself.
                string result = DB.Process(objCommand);
                objCommand.Connection.Close();
                return result;
            }
            catch (Exception _Exception)
            {
                throw _Exception;
            }
        }



        /// <summary>
        /// Saves through ProcessTransferPharmacy with the action "Pharmacy.AddPharmacy". The
        /// argument's Procedure and Function are changed as a side effect.
        /// </summary>
        public string AddPharmacy(Pharmacy _TransferPharmacy)
        {
            string functionReturnValue = null;
            try
            {
                _TransferPharmacy.Procedure = "RXP_TransferPharmacy"; _TransferPharmacy.Function = "Pharmacy.AddPharmacy";
                // Calls the builder on the argument rather than on this instance; the builder
                // reads only its parameter, so the outcome is the same either way.
                functionReturnValue = _TransferPharmacy.ProcessTransferPharmacy(_TransferPharmacy);
                return functionReturnValue;
            }
            catch (Exception _Exception)
            {
                throw _Exception;
            }
        }
        /// <summary>
        /// Uses the same procedure and parameter set as AddPharmacy, so the action text
        /// "Pharmacy.UpdatePharmacy" is all that distinguishes the two calls.
        /// </summary>
        public string UpdatePharmacy(Pharmacy _TransferPharmacy)
        {
            string functionReturnValue = null;
            try
            {
                _TransferPharmacy.Procedure = "RXP_TransferPharmacy"; _TransferPharmacy.Function = "Pharmacy.UpdatePharmacy";
                // Set to "" and tested right away, so ProcessTransferPharmacy always runs; the same shape recurs
                // in Add, Update and UpdateTransferPharmacy.
                functionReturnValue = "";
                if (functionReturnValue == "")
                    functionReturnValue = _TransferPharmacy.ProcessTransferPharmacy(_TransferPharmacy);
                return functionReturnValue;
            }
            catch (Exception _Exception)
            {
                throw _Exception;
            }
        }


        public string Add(Pharmacy objPharmacy)
        {
            string functionReturnValue = null;
            try
            {
                // Process matches "RXP_Pharmacy" by exact ordinal equality, so changing this
                // literal, even only in letter case, would drop @Currentdate from the call.
                objPharmacy.Procedure = "RXP_Pharmacy"; objPharmacy.Function = "Pharmacy.Add";
                functionReturnValue = "";
                if (functionReturnValue == "")
                    functionReturnValue = Process(objPharmacy);
                return functionReturnValue;
            }
            catch (Exception _Exception)
            {
                throw _Exception;
            }
        }

        /// <summary>
        /// The action text is "Pharmacy.AddTransferPharmacy", not the method's own name, so the
        /// procedure's branch must match that string.
        /// </summary>
        public string AddTransferInPharmacy(Pharmacy objPharmacy)
        {
            try
            {
                objPharmacy.Procedure = "RXP_TransferRX"; objPharmacy.Function = "Pharmacy.AddTransferPharmacy";
                return ProcessTransferRx(objPharmacy);
            }
            catch (Exception _Exception)
            {
                throw _Exception;
            }
        }

        public string UpdateTransferPharmacy(Pharmacy objPharmacy)
        {
            string functionReturnValue = null;
            try
            {
                objPharmacy.Procedure = "RXP_TransferRX"; objPharmacy.Function = "Pharmacy.UpdateTransferPharmacy";
                functionReturnValue = "";
                if (functionReturnValue == "")
                    functionReturnValue = ProcessTransferRx(objPharmacy);
                return functionReturnValue;
            }
            catch (Exception _Exception)
            {
                throw _Exception;
            }
        }

        public string Update(Pharmacy objPharmacy)
        {
            string functionReturnValue = null;
            try
            {
                objPharmacy.Procedure = "RXP_Pharmacy"; objPharmacy.Function = "Pharmacy.Update";
                functionReturnValue = "";
                if (functionReturnValue == "")
                    functionReturnValue = Process(objPharmacy);
                return functionReturnValue;
            }
            catch (Exception _Exception)
            {
                throw _Exception;
            }
        }

        public string UpdateRemark(Pharmacy objPharmacy)
        {
            try
            {
                objPharmacy.Procedure = "RXP_Pharmacy"; objPharmacy.Function = "Pharmacy.UpdateRemark";
                return Process(objPharmacy);
            }
            catch (Exception _Exception)
            {
                throw _Exception;
            }
        }

        public string UpdateStatus(Pharmacy objPharmacy)
        {
            try
            {
                // The action text is "Pharmacy.Updatestatus" with a lower-case s; a case-sensitive
                // match in the procedure depends on keeping it this way.
                objPharmacy.Procedure = "RXP_Pharmacy"; objPharmacy.Function = "Pharmacy.Updatestatus";
                // Returns DB.Process's string unchanged, like the other save methods.
                return Process(objPharmacy);
            }
            catch (Exception _Exception)
            {
                throw _Exception;
            }
        }

        /// <summary>
        /// Looks up one pharmacy by RecordID through the shared RXP_GetData procedure, selecting
        /// the query by the Function text; only the first result table is returned.
        /// </summary>
        public DataTable GetID(long recordid)
        {
            try
            {
                // A new DB object per call keeps Procedure, Function and argument1 from carrying
                // over between lookups.
                DB _GetData = new DB();
                _GetData.Procedure = "RXP_GetData";
                _GetData.Function = "Pharmacy.GetID";
                // argument1 takes a long here and a string in Search.
                _GetData.argument1 = recordid;
                // Tables[0] throws if the procedure returns no result set, so an empty lookup must
                // still come back as a table with no rows.
                return _GetData.ProcessValue1().Tables[0];
            }
            catch (Exception _Exception)
            {
                throw _Exception;
            }
        }

        /// <summary>
        /// Opens its own connection through ConnManager instead of DBAccess, and closes it once
        /// the call ends.
        /// </summary>
        public DataTable GetPharmacyName()
        {
            try
            {

                // Disposing the SqlCommand does not close its connection, which is why the
                // connection gets its own using block below.
                using (SqlCommand dCmd = new SqlCommand())
                {
                    ConnManager cc = new ConnManager();
                    dCmd.Connection = cc.OpenDBConnection;
                    // Disposes the connection when the block ends, including when ExecuteNonQuery
                    // or Fill throws, so the ConnManager connection is released on both paths.
                    using (SqlConnection dConn = dCmd.Connection)
                    {
                        dCmd.CommandText = "RXP_GetTopPharmacyName";
                        dCmd.CommandType = CommandType.StoredProcedure;
                        // ExecuteNonQuery runs the procedure once, then Fill runs it again to load rows,
                        // so any side effects in RXP_GetTopPharmacyName happen twice.
                        dCmd.ExecuteNonQuery();
                        // The connection is already open, so Fill leaves it open instead of
                        // opening and closing it itself; the enclosing using closes it.
                        using (SqlDataAdapter cda = new SqlDataAdapter(dCmd))
                        {
                            DataTable dt = new DataTable();
                            cda.Fill(dt);
                            // Returning from inside the using blocks still disposes the adapter,
                            // connection and command; the DataTable keeps its rows in memory and
                            // stays usable afterwards.
                            return dt;
                        }
                    }
                }
            }
            catch (Exception _Exception)
            {
                throw _Exception;
            }
        }

        /// <summary>
        /// Lists all pharmacies through RXP_GetData with no argument, using ProcessValue0 in place
        /// of ProcessValue1.
        /// </summary>
        public DataTable List()
        {
            try
            {
                // Built fresh per call, as in GetID, with no argument set before ProcessValue0
                // runs.
                DB _GetData = new DB();
                _GetData.Procedure = "RXP_GetData";
                _GetData.Function = "Pharmacy.List";
                // Only Tables[0] is returned; any further result sets from the "Pharmacy.List"
                // branch are dropped.
                return _GetData.ProcessValue0().Tables[0];
            }
            catch (Exception _Exception)
            {
                throw _Exception;
            }
        }


        /// <summary>
        /// Passes pname unchanged as argument1; how it is matched (exact or partial) is up to the
        /// "Pharmacy.Search" branch of RXP_GetData.
        /// </summary>
        public DataTable Search(string pname)
        {
            try
            {
                DB _GetData = new DB();
                _GetData.Procedure = "RXP_GetData";
                _GetData.Function = "Pharmacy.Search";
                // pname goes through untouched: null stays null and an empty string stays empty,
                // and no trimming or wildcard is added here.
                _GetData.argument1 = pname;
                // As in GetID, only the first result table is returned, and Tables[0] throws if no
                // result set comes back.
                return _GetData.ProcessValue1().Tables[0];
            }
            catch (Exception _Exception)
            {
                throw _Exception;
            }
        }
    }
}
