/*
 * Holds one user's rights entry as plain data: user, application, module and group names, two int
 * flags named for full and read-only access, and a record id. Unlike Admins, Procedure and
 * Function are public, so callers set them directly. The creation and modification times are fixed
 * from ClsGeneral.CurrentDateTime when the object is built, and no property exposes them.
 */
using System;
using System.Data.SqlClient;
using GARLADOR.Utils;
using GARLADOR.DAL;

namespace GARLADOR.BLL
{
    public class UserRightsChild
    {
        string _Proc, _Func;

        private string _UserId;
        private string _ApplicationId;
        private string _ModuleName;
        private string _GroupModule;
        private int _FullAccess;
        private int _ReadOnly;
        public string UserId
        {
            get { return _UserId; }
            set { _UserId = value; }
        }
        public string ApplicationId
        {
            get { return _ApplicationId; }
            set { _ApplicationId = value; }
        }
        public string ModuleName
        {
            get { return _ModuleName; }
            set { _ModuleName = value; }
        }
        public string GroupModule
        {
            get { return _GroupModule; }
            set { _GroupModule = value; }
        }
        public int FullAccess
        {
            get { return _FullAccess; }
            set { _FullAccess = value; }
        }
        public int ReadOnly
        {
            get { return _ReadOnly; }
            set { _ReadOnly = value; }
        }

        public string Procedure
        {
            get { return _Proc; }
            set { _Proc = value; }
        }
        public string Function
        {
            get { return _Func; }
            set { _Func = value; }
        }
        private long _RecordID;
        public long RecordId
        {
            get { return _RecordID; }
            set { _RecordID = value; }
        }
        private DateTime _CreatedDate = ClsGeneral.CurrentDateTime;
        private DateTime _ModifiedDate = ClsGeneral.CurrentDateTime;
    }
}
