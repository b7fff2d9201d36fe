/*
 * Supplies base classes for typed ADO.NET datasets whose tables are described by short strings
 * instead of generated code. EntityDataSet receives its tables at construction and can add
 * navigation-only relations between them. EntityTable builds its columns and primary key from
 * space-separated "name:type" text and creates instances of its row subclass through reflection.
 * EntityRow gives subclasses typed getters that reject DBNull. Relation must run after the tables
 * are added, because it looks up columns by table and column name.
 */
using System;
using System.Data;
using System.Reflection;

namespace Tiger.EShop.Entity
{
    /// <summary>
    /// typed DataSet 的公共基类: 子类在构造时交出它的表, 然后加入关系
    /// </summary>
    public abstract class EntityDataSet : DataSet
    {
        protected EntityDataSet(string name, params DataTable[] tables)
        {
            DataSetName = name;
            Tables.AddRange(tables);
        }

        /// <summary>
        /// 加入关系 (只用于导航, 不建约束)
        /// </summary>
        protected void Relation(string name, string parentTable, string parentColumns, string childTable, string childColumns)
        {
            // Passing false creates no unique or foreign-key constraints, so child rows may refer
            // to parents that are not loaded. Both column lists must have the same count and
            // matching types.
            Relations.Add(name, Columns(parentTable, parentColumns), Columns(childTable, childColumns), false);
        }

        private DataColumn[] Columns(string table, string names)
        {
            // Names are split on single spaces, so "LoginName PermissionKey" yields two columns
            // from the named table.
            return Array.ConvertAll(names.Split(' '), n => Tables[table].Columns[n]);
        }
    }

    /// <summary>
    /// typed DataTable 的公共基类: 列由 "名称:类型" 描述, 类型缺省为 string
    /// </summary>
    public abstract class EntityTable<TRow> : TypedTableBase<TRow> where TRow : DataRow
    {
        /// <param name="name">表名</param>
        /// <param name="columns">以空格分隔的列, 如 "StyleID Price:decimal Date:DateTime"</param>
        /// <param name="key">以空格分隔的主键列</param>
        protected EntityTable(string name, string columns, string key = null)
        {
            TableName = name;
            // Spaces and line breaks both separate columns, and repeated separators are dropped.
            // For example, "StyleID  Price:decimal\nDate:DateTime" gives three columns.
            foreach (string column in columns.Split(new[] { ' ', '\r', '\n' }, StringSplitOptions.RemoveEmptyEntries))
            {
                string[] parts = column.Split(':');
                // Text after the first colon picks the type. "Price:decimal" becomes a decimal
                // column, and "Name" becomes a string column.
                Columns.Add(parts[0], parts.Length > 1 ? ColumnType(parts[1]) : typeof(string));
            }
            // Key names are split on single spaces only, unlike the column list, and each one must
            // match a column already added.
            if (key != null)
                PrimaryKey = Array.ConvertAll(key.Split(' '), n => Columns[n]);
        }

        /// <summary>
        /// Matching is exact, so an unknown or differently cased name such as "Int" silently
        /// becomes string.
        /// </summary>
        private static Type ColumnType(string name)
        {
            switch (name)
            {
                case "int": return typeof(int);
                case "short": return typeof(short);
                case "long": return typeof(long);
                case "byte": return typeof(byte);
                case "decimal": return typeof(decimal);
                case "double": return typeof(double);
                case "bool": return typeof(bool);
                case "Guid": return typeof(Guid);
                case "DateTime": return typeof(DateTime);
                case "bytes": return typeof(byte[]);
                default: return typeof(string);
            }
        }

        public int Count
        {
            // Includes rows marked Deleted that have not yet been accepted.
            get { return Rows.Count; }
        }

        public TRow this[int index]
        {
            get { return (TRow)Rows[index]; }
        }

        /// <summary>
        /// 按列的顺序给出值, 加入新行 (null 为 DBNull)
        /// </summary>
        protected TRow AddRow(params object[] values)
        {
            // Values fill columns by position, and any columns past the given values keep their
            // defaults. Rows.Add throws ConstraintException on a duplicate primary key.
            TRow row = (TRow)NewRow();
            for (int i = 0; i < values.Length; i++)
                row[i] = values[i] ?? DBNull.Value;
            Rows.Add(row);
            return row;
        }

        protected TRow FindRow(params object[] keys)
        {
            // Keys go in primary-key column order. The method returns null when nothing matches
            // and throws MissingPrimaryKeyException if the table has no key.
            return (TRow)Rows.Find(keys);
        }

        protected override Type GetRowType()
        {
            return typeof(TRow);
        }

        protected override DataRow NewRowFromBuilder(DataRowBuilder builder)
        {
            // Including NonPublic lets row classes keep internal constructors, such as
            // EmployeeRow's. Each row type needs a constructor that takes a single DataRowBuilder.
            return (DataRow)Activator.CreateInstance(typeof(TRow), BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, new object[] { builder }, null);
        }

        protected override DataTable CreateInstance()
        {
            // Clone and Copy call this, so every concrete table subclass needs a public
            // parameterless constructor.
            return (DataTable)Activator.CreateInstance(GetType());
        }
    }

    /// <summary>
    /// typed DataRow 的公共基类
    /// </summary>
    public abstract class EntityRow : DataRow
    {
        protected EntityRow(DataRowBuilder builder) : base(builder)
        {
        }

        /// <summary>
        /// 列的值; 为 DBNull 时抛出 StrongTypingException
        /// </summary>
        protected T Get<T>(string column)
        {
            object value = this[column];
            if (value == DBNull.Value)
                throw new StrongTypingException("The value for column '" + column + "' in table '" + Table.TableName + "' is DBNull.", null);
            // This is an unboxing cast, so T must be the stored type exactly. For example,
            // Get<long> on an int column throws InvalidCastException.
            return (T)value;
        }

        protected void SetNull(string column)
        {
            this[column] = DBNull.Value;
        }
    }
}
