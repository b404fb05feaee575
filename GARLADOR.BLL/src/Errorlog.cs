/*
 * A static pass-through to DAL.Errorlog: CreateDS and WriteError forward their arguments unchanged
 * and rethrow anything the data layer throws, so a failure while logging reaches the caller.
 */
using System;
using System.Data;
using GARLADOR.DAL;

namespace GARLADOR.BLL
{
    public static class Errorlog
    {
        public static DataSet CreateDS(Exception ex)
        {
            try
            {
                return DAL.Errorlog.CreateDS(ex);
            }
            catch (Exception exp)
            {
                throw exp;          
            }
        }

        public static void WriteError(string ClassFile, string FunctionName, string ErrorMessage, string StackTrace)
        {
            try
            {
                DAL.Errorlog.WriteError(ClassFile, FunctionName, ErrorMessage, StackTrace);
            }
            catch (Exception ex)
            {
                throw ex;
            }                        
        }
    }
}
