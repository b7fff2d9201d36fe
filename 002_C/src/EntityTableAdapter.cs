/*
 * Runs parameterized SQL against MariaDB through MySqlConnector for the typed table adapters. Each
 * call that reaches the database opens a fresh connection from the EshopDBConnectionString setting
 * and disposes it before returning. Command binds positional values to @p0, @p1 ... and is shared
 * by FillTable, Execute and Scalar, and Query builds on FillTable. UpdateTable and UpdateRows
 * instead let a MySqlCommandBuilder derive insert, update and delete statements from the database
 * table's schema.
 */
using System;
using System.ComponentModel;
using System.Data;
using MySqlConnector;

namespace Tiger.EShop.Entity
{
    /// <summary>
    /// TableAdapter 的公共基类: 在 MariaDB 上执行 SQL, 参数依次为 @p0, @p1 ...
    /// </summary>
    public abstract class EntityTableAdapter : Component
    {
        /// <summary>
        /// When true, FillTable empties the target table before loading, so a refill replaces rows
        /// instead of appending; Query always fills a new table, so it is unaffected.
        /// </summary>
        private bool _clearBeforeFill = true;

        public bool ClearBeforeFill
        {
            get { return _clearBeforeFill; }
            set { _clearBeforeFill = value; }
        }

        protected static MySqlConnection NewConnection()
        {
            return new MySqlConnection(Properties.Settings.Default.EshopDBConnectionString);
        }

        private static MySqlCommand Command(MySqlConnection connection, string sql, object[] values)
        {
            MySqlCommand cmd = new MySqlCommand(sql, connection);
            for (int i = 0; i < values.Length; i++)
                cmd.Parameters.AddWithValue("@p" + i, values[i] ?? DBNull.Value);
            return cmd;
        }

        protected int FillTable(DataTable table, string sql, params object[] values)
        {
            using (MySqlConnection connection = NewConnection())
            using (MySqlDataAdapter adapter = new MySqlDataAdapter(Command(connection, sql, values)))
            {
                if (_clearBeforeFill)
                    table.Clear();
                // No Open call is needed here: the data adapter opens the closed connection for
                // the fill and closes it again, and returns the number of rows loaded.
                return adapter.Fill(table);
            }
        }

        protected T Query<T>(string sql, params object[] values) where T : DataTable, new()
        {
            T table = new T();
            FillTable(table, sql, values);
            return table;
        }

        protected int Execute(string sql, params object[] values)
        {
            using (MySqlConnection connection = NewConnection())
            {
                connection.Open();
                return Command(connection, sql, values).ExecuteNonQuery();
            }
        }

        protected object Scalar(string sql, params object[] values)
        {
            using (MySqlConnection connection = NewConnection())
            {
                connection.Open();
                object value = Command(connection, sql, values).ExecuteScalar();
                // ExecuteScalar gives null when there are no rows and DBNull when the first column
                // is NULL; callers get null for both.
                return value == DBNull.Value ? null : value;
            }
        }

        /// <summary>
        /// 把表中的新增、修改和删除写回数据库表 (缺省为同名的表); 行按主键写回
        /// </summary>
        protected int UpdateTable(DataTable table, string dbTable = null)
        {
            using (MySqlConnection connection = NewConnection())
            using (MySqlDataAdapter adapter = new MySqlDataAdapter("SELECT * FROM " + (dbTable ?? table.TableName), connection))
            using (MySqlCommandBuilder builder = new MySqlCommandBuilder(adapter) { ConflictOption = ConflictOption.OverwriteChanges })
            {
                return adapter.Update(table);
            }
        }

        protected int UpdateRows(DataRow[] rows, string dbTable = null)
        {
            // Returns early because the default table name is taken from rows[0].
            if (rows.Length == 0)
                return 0;
            using (MySqlConnection connection = NewConnection())
            using (MySqlDataAdapter adapter = new MySqlDataAdapter("SELECT * FROM " + (dbTable ?? rows[0].Table.TableName), connection))
            using (MySqlCommandBuilder builder = new MySqlCommandBuilder(adapter) { ConflictOption = ConflictOption.OverwriteChanges })
            {
                return adapter.Update(rows);
            }
        }
    }
}
