using System;
using System.Linq;
using Tiger.EShop.Entity;
using Tiger.EShop.Entity.EmployeeDSTableAdapters;

namespace Tiger.EShop.BusinessLogic
{
    /// <summary>
    /// 员工 (接线员): 工号、登录名、昵称与权限
    /// </summary>
    public class EmployeeManager : BusinessLogicManager
    {
        private static EmployeeManager instance = null;
        private static readonly object padlock = new object();
        private static string _classid = "EmployeeManager";

        public static EmployeeManager Instance
        {
            get
            {
                lock (padlock)
                {
                    if (instance == null)
                    {
                        instance = new EmployeeManager();
                    }
                    return instance;
                }
            }
        }

        protected override string ClassKey
        {
            get { return base.ClassKey + "." + _classid; }
        }

        /// <summary>
        /// 取得所有员工 (缓存)
        /// </summary>
        public EmployeeDS GetDSEmployee()
        {
            string key = ClassKey + ".GetDSEmployee";
            // One shared DataSet is loaded whole on a cache miss and stored under a key scoped by
            // ClassKey.
            EmployeeDS ds = (EmployeeDS)LoadObjFromCache(key);
            if (ds == null)
            {
                ds = new EmployeeDS();
                new EmployeeTableAdapter().Fill(ds.Employee);
                SaveObjToCache(key, ds);
            }
            return ds;
        }

        /// <summary>
        /// 取得所有登录名的权限 (缓存)
        /// </summary>
        public EmployeeDS.PermissionDataTable GetDTPermission()
        {
            string key = ClassKey + ".GetDTPermission";
            EmployeeDS.PermissionDataTable dt = (EmployeeDS.PermissionDataTable)LoadObjFromCache(key);
            if (dt == null)
            {
                dt = new PermissionTableAdapter().GetData();
                SaveObjToCache(key, dt);
            }
            return dt;
        }

        /// <summary>
        /// 用工号取得登录名; 没有此员工时为空串
        /// </summary>
        public string GetLoginNameByOperatorID(int operatorID)
        {
            // FindByOperatorID looks up the table's primary key, so at most one row matches.
            EmployeeDS.EmployeeRow row = GetDSEmployee().Employee.FindByOperatorID(operatorID);
            // A missing employee and a null LoginName both give an empty string, never null.
            return row == null || row.IsNull("LoginName") ? string.Empty : row.LoginName.Trim();
        }

        /// <summary>
        /// 用工号取得昵称; 没有此员工或昵称时为空串
        /// </summary>
        public string GetNickNameByOperatorID(int operatorID)
        {
            EmployeeDS.EmployeeRow row = GetDSEmployee().Employee.FindByOperatorID(operatorID);
            return row == null || row.IsNull("NickName") ? string.Empty : row.NickName.Trim();
        }

        /// <summary>
        /// 用登录名 (不分大小写) 取得工号; 没有此登录名时为 0
        /// </summary>
        public short GetOperatorIDByLoginName(string loginName)
        {
            // A null name is treated as empty. Both sides are trimmed and compared ordinally
            // without case, so " Admin" matches "admin".
            string name = (loginName ?? string.Empty).Trim();
            EmployeeDS.EmployeeRow row = GetDSEmployee().Employee
                .FirstOrDefault(r => !r.IsNull("LoginName") && string.Equals(r.LoginName.Trim(), name, StringComparison.OrdinalIgnoreCase));
            // 0 stands for no match, so an employee whose OperatorID is 0 looks the same as no
            // employee.
            return row == null ? (short)0 : (short)row.OperatorID;
        }
    }
}
