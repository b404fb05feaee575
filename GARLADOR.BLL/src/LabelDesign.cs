/*
 * LabelDesign replaces a whole stored label layout with the entries in objLabelDesign inside one
 * transaction. InsertLabelDesign uses the test tables when Type is exactly "Test" and the regular
 * ones otherwise. It deletes every existing row with a plain SQL statement, then inserts each
 * LabelDesignChild through a stored procedure. It commits and returns true only when every insert
 * succeeds; an insert failure rolls back the delete as well and returns false.
 */
using System;
using System.Collections;
using System.Data;
using System.Data.SqlClient;
using GARLADOR.DAL;

namespace GARLADOR.BLL
{
    public class LabelDesign  
    {
        /// <summary>
        /// Must be filled with LabelDesignChild objects before InsertLabelDesign runs; the loop
        /// casts each element, so an element of another type throws inside the insert block and
        /// yields false.
        /// </summary>
        public ArrayList objLabelDesign;

        public Boolean InsertLabelDesign(String Type)
        {
            SqlCommand cmd = new SqlCommand();
            SqlTransaction trans = null;
            ConnManager objCon = new ConnManager();
            cmd.Connection = objCon.OpenDBConnection;
            try
            {
            // The delete shares the transaction with the inserts, so a rolled-back insert restores
            // the old rows; a failure in the delete itself is not caught here and propagates.
            trans = cmd.Connection.BeginTransaction();
            cmd.Transaction = trans;
            if (Type == "Test")
            {
                // The command still has its default text type here; the loop switches it to
                // StoredProcedure.
                cmd.CommandText = "delete from RX_TestLabelDesign ";
            }
            else
            {
                cmd.CommandText = "delete from Rx_LabelDesign ";
            }
            cmd.ExecuteNonQuery();
            try
            {                
                // An empty list commits just the delete, leaving the chosen table empty and
                // returning true; a null list throws here and returns false after the rollback.
                foreach (LabelDesignChild objLabelDesignChild in objLabelDesign)
                {
                    cmd.Parameters.Clear();
                    cmd.CommandType = CommandType.StoredProcedure;
                    if (Type == "Test")
                    {
                        cmd.CommandText = "[RXP_TestInsertlabelDesign]";
                    }
                    else
                    {
                        cmd.CommandText = "[RXP_InsertlabelDesign]";
                    }
                    cmd.Parameters.Add("@Currentdate", SqlDbType.DateTime).Value = ClsGeneral.CurrentDateTime;
                    cmd.Parameters.Add("@ItemId", SqlDbType.VarChar).Value = objLabelDesignChild.ItemId;
                    cmd.Parameters.Add("@ItemName", SqlDbType.VarChar).Value = objLabelDesignChild.ItemName;
                    cmd.Parameters.Add("@CrTop", SqlDbType.VarChar).Value = objLabelDesignChild.Top;
                    cmd.Parameters.Add("@CrLeft", SqlDbType.VarChar).Value = objLabelDesignChild.Left;
                    
                    // X and Y are strings bound to Int parameters, and IsRotate is an Int32 bound
                    // as Decimal; a value that cannot convert makes ExecuteNonQuery throw, which
                    // rolls back and returns false.
                    cmd.Parameters.Add("@x", SqlDbType.Int).Value = objLabelDesignChild.X;
                    cmd.Parameters.Add("@y", SqlDbType.Int).Value = objLabelDesignChild.Y;
                    cmd.Parameters.Add("@Font", SqlDbType.Decimal).Value =objLabelDesignChild.Font;
                     cmd.Parameters.Add("@IsRotate", SqlDbType.Decimal).Value =objLabelDesignChild.IsRotate;
                    cmd.ExecuteNonQuery();
                }
                trans.Commit();
                return true;
            }
            catch (Exception)
            {
                trans.Rollback();
                return false;
            }
            }
            finally
            {
                // Closing the connection also rolls back any transaction left uncommitted.
                cmd.Connection.Close();
            }
        }
    }
}
