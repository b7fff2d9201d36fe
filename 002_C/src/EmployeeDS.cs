/*
 * Defines a typed dataset for operators (the Employee table, keyed by integer OperatorID) and the
 * permission keys granted to each login name (the Permission table, keyed by the pair LoginName
 * plus PermissionKey). The constructor hands both tables to the base class, and the Employee and
 * Permission properties then find them again by the names set in each table's constructor. Row
 * properties read through typed getters that throw when a column holds DBNull. Two adapters load
 * the tables: one fills an existing employee table ordered by OperatorID, and the other returns a
 * new permission table.
 */
using System.Data;

namespace Tiger.EShop.Entity
{
    /// <summary>
    /// 员工 (接线员) 与其权限
    /// </summary>
    public partial class EmployeeDS : EntityDataSet
    {
        /// <summary>
        /// The names "Employee" and "Permission" come from the table constructors and must match
        /// the strings the properties below use for lookup.
        /// </summary>
        public EmployeeDS() : base("EmployeeDS", new EmployeeDataTable(), new PermissionDataTable())
        {
        }

        public EmployeeDataTable Employee { get { return (EmployeeDataTable)Tables["Employee"]; } }
        public PermissionDataTable Permission { get { return (PermissionDataTable)Tables["Permission"]; } }

        /// <summary>员工</summary>
        public class EmployeeDataTable : EntityTable<EmployeeRow>
        {
            /// <summary>
            /// Only OperatorID is typed int, and the other two columns default to string. Making
            /// OperatorID the primary key lets FindByOperatorID work, and adding a second row with
            /// the same ID throws ConstraintException.
            /// </summary>
            public EmployeeDataTable() : base("Employee", "OperatorID:int LoginName NickName", "OperatorID") { }

            /// <summary>
            /// Returns null when no row has that ID.
            /// </summary>
            public EmployeeRow FindByOperatorID(int operatorID) { return FindRow(operatorID); }
        }

        public class EmployeeRow : EntityRow
        {
            internal EmployeeRow(DataRowBuilder builder) : base(builder) { }
            /// <summary>
            /// The getter throws StrongTypingException when the column is DBNull, so callers must
            /// not read this from a row whose OperatorID was never set.
            /// </summary>
            public int OperatorID { get { return Get<int>("OperatorID"); } set { this["OperatorID"] = value; } }
            public string LoginName { get { return Get<string>("LoginName"); } set { this["LoginName"] = value; } }
            public string NickName { get { return Get<string>("NickName"); } set { this["NickName"] = value; } }
        }

        /// <summary>登录名所具有的权限</summary>
        public class PermissionDataTable : EntityTable<PermissionRow>
        {
            /// <summary>
            /// The composite key allows a permission key to appear under many login names, but only
            /// once under each one.
            /// </summary>
            public PermissionDataTable() : base("Permission", "LoginName PermissionKey", "LoginName PermissionKey") { }

            /// <summary>
            /// Arguments follow key column order, login name first, and the method returns null
            /// when the pair is absent.
            /// </summary>
            public PermissionRow FindByLoginNamePermissionKey(string loginName, string permissionKey) { return FindRow(loginName, permissionKey); }
        }

        public class PermissionRow : EntityRow
        {
            internal PermissionRow(DataRowBuilder builder) : base(builder) { }
        }
    }
}

namespace Tiger.EShop.Entity.EmployeeDSTableAdapters
{
    /// <summary>
    /// 员工
    /// </summary>
    public class EmployeeTableAdapter : EntityTableAdapter
    {
        public int Fill(EmployeeDS.EmployeeDataTable table)
        {
            return FillTable(table, "SELECT * FROM Employee ORDER BY OperatorID");
        }
    }

    /// <summary>
    /// 权限
    /// </summary>
    public class PermissionTableAdapter : EntityTableAdapter
    {
        public EmployeeDS.PermissionDataTable GetData()
        {
            return Query<EmployeeDS.PermissionDataTable>("SELECT * FROM Permission");
        }
    }
}
