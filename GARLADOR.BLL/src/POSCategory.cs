/*
 * Holds a category's fields as plain string properties and reads a table from the database through
 * the POS_GetDeptId stored procedure. The properties have no validation or defaults, so any left
 * unset stay null, and GetID reads none of them; it takes its connection from ConnManager and
 * builds a new command on each call.
 */
using System;
using System.Data.SqlClient;
using System.Data;
using GARLADOR.DAL;

namespace GARLADOR.BLL
{
	public class POSCategory
	{
		private string _CategoryName;
		public string CategoryId
		{
			get { return _CategoryId; }
			set { _CategoryId = value; }
		}

		public string Department_ID
		{
			get { return _Department_ID; }
			set { _Department_ID = value; }
		}

		public string Createdby
		{
			get { return _Createdby; }
			set { _Createdby = value; }
		}

		public string ModifiedBy
		{
			get { return _ModifiedBy; }
			set { _ModifiedBy = value; }
		}

		private string _CategoryId;
		private string _Department_ID;
		
		private string _CategoryDescription;
		private string _Active;
		private string _Procedure;
		private string _Func;
		private string _Createdby;
		private string _ModifiedBy;

		public string Procedure
		{
			get { return _Procedure; }
			set { _Procedure = value; }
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

		/// <summary>
		/// Function is backed by _Func, unlike the other properties, whose fields share their
		/// names.
		/// </summary>
		public string Function
		{
			get { return _Func; }
			set { _Func = value; }
		}


		public DataTable GetID()
		{
			try
			{
				SqlCommand cmd = new SqlCommand();
				ConnManager obj = new ConnManager();
				cmd.Connection = obj.OpenDBConnection;
				cmd.CommandText = "POS_GetDeptId";
				cmd.CommandType = System.Data.CommandType.StoredProcedure;
				try
				{
					cmd.ExecuteNonQuery();
					SqlDataAdapter sda = new SqlDataAdapter(cmd);
					DataTable dt = new DataTable();
					// A result set with no rows gives an empty table rather than null.
					sda.Fill(dt);
					return dt;
				}
				finally
				{
					// The connection is closed whether Fill succeeds or throws.
					cmd.Connection.Close();
				}
			}
			catch (Exception ex)
			{ throw ex; }
		}
	}
}
