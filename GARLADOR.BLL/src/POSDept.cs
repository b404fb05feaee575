/*
 * Holds one POS department's fields and writes the department, with the categories in posCategory,
 * to the database through stored procedures; it also reads department rows back as DataTables.
 * DeptAdd and DeptUpdate open a connection from ConnManager, start a transaction, run the
 * department procedure, then pass the same SqlCommand to CateAdd or CateUpdate for each category.
 * Because the command carries the transaction, the department and all its categories commit or
 * roll back together. The category helpers only reset parameters and execute; they never open,
 * commit or close anything. The two GetDeptinfoID overloads each open their own connection.
 */
using System;
using System.Data;
using System.Data.SqlClient;


using GARLADOR.DAL;

namespace GARLADOR.BLL
{
    public class POSDept
    {
        #region "POS Dept Properties"

        private string _DepartmentName;
        private string _DepartmentId;
        private string _DeptDescription;
        private decimal _Tax;
        private string _Active;
        private string _CategoryName;
        private string _CategoryDescription;
        private string _Procedure;
        private string _Func;
        private string _Createdby;
        private string _ModifiedBy;
        private string _Amount;
        /// <summary>
        /// Categories saved with the department. DeptAdd and DeptUpdate loop over this instance's
        /// array, not the argument's, so it must be assigned before either call. An empty array
        /// saves only the department row.
        /// </summary>
        public POSCategory[] posCategory;
        

        public string Createdby
        {
            get { return _Createdby; }
            set { _Createdby = value; }
        }
        public string Amount
        {
            get { return _Amount; }
            set { _Amount = value; }
        }

        public string ModifiedBy
        {
            get { return _ModifiedBy; }
            set { _ModifiedBy = value; }
        }

        public string Procedure
        {
            get { return _Procedure; }
            set { _Procedure = value; }
        }

        public string DepartmentName
        {
            get { return _DepartmentName; }
            set { _DepartmentName = value; }
        }

        public string DepartmantId
        {
            get { return _DepartmentId; }
            set { _DepartmentId = value; }
        }

        public string DeptDescription
        {
            get { return _DeptDescription; }
            set { _DeptDescription = value; }
        }

        public decimal Tax
        {
            get { return _Tax; }
            set { _Tax = value; }
        }

        public string Active
        {
            get { return _Active; }
            set { _Active = value; }
        }
        public string CategoryName
        {
            get { return _CategoryName; }
            set { _CategoryName = value; }
        }

        public string CategoryDescription
        {
            get { return _CategoryDescription; }
            set { _CategoryDescription = value; }
        }

   

        public string Function
        {
            get { return _Func; }
            set { _Func = value; }
        }

        #endregion

        #region "Save Department and Category"
        /// <summary>
        /// Returns true only after the department and every category row are committed. Returns
        /// false, after a rollback, when the procedure yields no ID. Any exception is rethrown
        /// after a rollback, and the connection is closed in every case.
        /// </summary>
        public bool DeptAdd(POSDept _POSDept)
        {
            string intId = "";
            SqlCommand cmd = new SqlCommand();
            SqlTransaction transaction = null;
            ConnManager connect = new ConnManager();
            cmd.Connection = connect.OpenDBConnection;
            try
            {
                cmd.CommandText = "[POS_DepartmentInsert]";
                cmd.CommandType = CommandType.StoredProcedure;
                cmd.Parameters.Add("@Dept_Name", SqlDbType.VarChar).Value = _POSDept.DepartmentName;
                cmd.Parameters.Add("@Description", SqlDbType.VarChar).Value = _POSDept.DeptDescription;
                cmd.Parameters.Add("@Tax", SqlDbType.VarChar).Value = _POSDept.Tax;
                cmd.Parameters.Add("@Is_Active", SqlDbType.VarChar).Value = _POSDept.Active;
                cmd.Parameters.Add("@CreatedBy", SqlDbType.Int).Value = _POSDept.Createdby;
                // The procedure writes the new department's key into this output parameter; the 0
                // is only its starting value.
                cmd.Parameters.Add("@Department_ID", SqlDbType.BigInt).Value = 0;
                cmd.Parameters["@Department_ID"].Direction = ParameterDirection.Output;
                cmd.Parameters.Add("@Currentdate", SqlDbType.DateTime).Value = ClsGeneral.CurrentDateTime;
                // The transaction starts after the parameters are built. The command must be
                // enlisted, because SqlClient rejects commands on a connection that has a pending
                // local transaction unless their Transaction is set.
                transaction = cmd.Connection.BeginTransaction();
                cmd.Transaction = transaction;
                cmd.ExecuteNonQuery();
                // A DBNull output converts to "" through ToString. For example, if the procedure
                // leaves @Department_ID null, intId is "", the insert is rolled back, and the
                // method returns false.
                intId = cmd.Parameters["@Department_ID"].Value.ToString();
                if (intId == "")
                {
                    transaction.Rollback();
                    return false;
                }
                // Reuses cmd so each category insert runs inside the same transaction and uses the
                // new department ID as a string.
                foreach (POSCategory objPOSCategory in posCategory)
                {
                    CateAdd(objPOSCategory, intId, ref cmd);
                }
                // Commit happens only after every category succeeds. An exception from CateAdd
                // reaches the catch and rolls back the department insert as well.
                transaction.Commit();
                return true ;
            }
            catch (Exception ex)
            {
                transaction.Rollback();
                throw ex;
            }
            finally
            {
                // Runs on success, on the false return and on exceptions alike.
                cmd.Connection.Close();
            }
        }

        /// <summary>
        /// Must be called with a command whose connection is open and whose Transaction is set, as
        /// DeptAdd does. It changes that command in place for the next caller. Returns true or
        /// rethrows.
        /// </summary>
        public bool CateAdd(POSCategory objPOSCategory, string ID, ref SqlCommand cmd)
        {      
            try
            {
                // The command still holds the previous procedure's parameters; without clearing,
                // duplicate names such as @Description would be added.
                cmd.Parameters.Clear();
                cmd.CommandText = "POS_CategoryInsert";
                cmd.CommandType = CommandType.StoredProcedure;
                cmd.Parameters.Add("@Department_ID", SqlDbType.VarChar).Value = ID;
                cmd.Parameters.Add("@Category_Name", SqlDbType.VarChar).Value = objPOSCategory.CategoryName;
                cmd.Parameters.Add("@Description", SqlDbType.VarChar).Value = objPOSCategory.CategoryDescription;
                cmd.Parameters.Add("@Is_Active", SqlDbType.VarChar).Value = objPOSCategory.Active;
                cmd.Parameters.Add("@CreatedBy", SqlDbType.Int).Value = objPOSCategory.Createdby;
                cmd.Parameters.Add("@Currentdate", SqlDbType.DateTime).Value = ClsGeneral.CurrentDateTime;
                cmd.ExecuteNonQuery();
                return true;
            }
            catch (Exception ex)
            {
                throw ex;
            }
        }
        #endregion

        #region "Edit Department and Category"
        /// <summary>
        /// Same shape as DeptAdd but without an output ID: the existing DepartmantId identifies the
        /// department and is reused for each category. Returns true after commit; otherwise it
        /// rolls back, rethrows, and closes the connection in finally.
        /// </summary>
        public bool DeptUpdate(POSDept _POSDept)
        {
            SqlCommand cmd = new SqlCommand();
            SqlTransaction transaction = null;
            ConnManager connect = new ConnManager();
            cmd.Connection = connect.OpenDBConnection;
            try
            {
                cmd.CommandText = "[POS_DeptUpdate]";
                cmd.CommandType = CommandType.StoredProcedure;
               
                 cmd.Parameters.Add("@DeptID", SqlDbType.BigInt).Value = _POSDept.DepartmantId;
                cmd.Parameters.Add("@Dept_Name", SqlDbType.VarChar).Value = _POSDept.DepartmentName;
                cmd.Parameters.Add("@Description", SqlDbType.VarChar).Value = _POSDept.DeptDescription;
                cmd.Parameters.Add("@Tax", SqlDbType.Decimal).Value = _POSDept.Tax;
                cmd.Parameters.Add("@Is_Active", SqlDbType.VarChar).Value = _POSDept.Active;
                cmd.Parameters.Add("@Modifiedby", SqlDbType.VarChar).Value = _POSDept.Createdby;
                cmd.Parameters.Add("@Currentdate", SqlDbType.DateTime).Value = ClsGeneral.CurrentDateTime;
                transaction = cmd.Connection.BeginTransaction();
                cmd.Transaction = transaction; 
                cmd.ExecuteNonQuery();             
           

                // Each category goes through CateUpdate on the shared command, so a failure in any
                // one undoes the department update.
                foreach (POSCategory objPOSCategory in posCategory)
                {
                    CateUpdate(objPOSCategory, _POSDept.DepartmantId, ref cmd);
                }
                transaction.Commit();
                return true ;
            }
            catch (Exception ex)
            {
                transaction.Rollback();
                throw ex;
            }
            finally
            {
                cmd.Connection.Close();
            }
        }
        /// <summary>
        /// Runs POS_CategoryInsert with the same parameters as CateAdd and relies on the caller's
        /// open connection and transaction in the same way.
        /// </summary>
        public bool CateUpdate(POSCategory objPOSCategory, string ID, ref SqlCommand cmd)
        {
            try
            {
                // Clears the parameters left from the department procedure or from the previous
                // category before rebuilding them.
                cmd.Parameters.Clear();
                cmd.CommandText = "POS_CategoryInsert";
                cmd.CommandType = CommandType.StoredProcedure;
                cmd.Parameters.Add("@Department_ID", SqlDbType.VarChar).Value = ID;
                cmd.Parameters.Add("@Category_Name", SqlDbType.VarChar).Value = objPOSCategory.CategoryName;
                cmd.Parameters.Add("@Description", SqlDbType.VarChar).Value = objPOSCategory.CategoryDescription;
                cmd.Parameters.Add("@Is_Active", SqlDbType.VarChar).Value = objPOSCategory.Active;
                cmd.Parameters.Add("@CreatedBy", SqlDbType.Int).Value = objPOSCategory.Createdby;
                cmd.Parameters.Add("@Currentdate", SqlDbType.DateTime).Value = ClsGeneral.CurrentDateTime;
                cmd.ExecuteNonQuery();
                return true;
            }
            catch (Exception ex)
            {
                throw ex;
            }
        }
        #endregion

        #region "Get Department Info "
        /// <summary>
        /// Returns every row POS_GetDeptInfo yields. The adapter reuses the already-open connection
        /// and, as with any open connection it is given, leaves it open after Fill, so the explicit
        /// Close ends it.
        /// </summary>
        public DataTable GetDeptinfoID()
        {         
            try
            {
            SqlCommand cmd = new SqlCommand();
            ConnManager connect = new ConnManager();
            cmd.Connection = connect.OpenDBConnection;
            cmd.CommandText = "POS_GetDeptInfo";
            cmd.CommandType = CommandType.StoredProcedure;
            cmd.ExecuteNonQuery();
            SqlDataAdapter da = new SqlDataAdapter(cmd);
            DataTable dt = new DataTable();
            da.Fill(dt);     
            cmd.Connection.Close();
            return  dt;
            }
            catch (Exception ex)
            {
                throw ex;
            }
        }

        /// <summary>
        /// Fetches rows for a single department. AddWithValue infers the parameter type from the
        /// string argument rather than from the procedure's declaration.
        /// </summary>
        public DataTable GetDeptinfoID(string Deptid)
        {
            try
            {
                SqlCommand cmd = new SqlCommand();
                ConnManager connect = new ConnManager();
                cmd.Connection = connect.OpenDBConnection;
                cmd.CommandText = "POS_GetDeptInfo_byId";
                cmd.CommandType = CommandType.StoredProcedure;
                cmd.Parameters.AddWithValue("Department_ID", Deptid);
                cmd.ExecuteNonQuery();
                SqlDataAdapter da = new SqlDataAdapter(cmd);
                DataTable dt = new DataTable();
                da.Fill(dt);
                // Fill leaves the caller-opened connection open, so it is closed here before the
                // table is returned.
                cmd.Connection.Close();
                return dt;
            }
            catch (Exception ex)
            {
                throw ex;
            }
        }
        #endregion
    }
}
