/*
 * Runs SQL text through MySqlConnector, opening a new connection per call and disposing it before
 * returning. Every query path builds its command in Command, which rewrites bare procedure calls
 * via ToMariaDB and copies SqlParameter names and values onto the MySqlCommand. Overloads without
 * a connection string use ConnectionString, and results come back as a DataSet, an affected-row
 * count or one value.
 */
using System;
using System.Configuration;
using System.Data;
using System.Data.SqlClient;
using System.Text.RegularExpressions;
using MySqlConnector;

namespace Tiger.Common
{
    /// <summary>
    /// 直接执行 SQL 的数据库客户端 (MySqlConnector); 不给连接字符串时用商店数据库 (Tiger.EShop.Entity 的 EshopDBConnectionString).
    /// 只有过程名加参数的命令 (SQL Server 的写法 "proc 'a',1" 或 "EXEC proc ...") 作为 CALL proc('a',1) 执行.
    /// </summary>
    public static class DBClient
    {
        private const string EntityConnectionName = "Tiger.EShop.Entity.Properties.Settings.EshopDBConnectionString";
        private const string DefaultConnectionString = "Server=127.0.0.1;Database=eshop;User ID=eshop;Password=eshop;Character Set=utf8mb4";

        /// <summary>
        /// An optional EXEC or EXECUTE, then a leading identifier as name and the rest as args;
        /// text starting with a digit or symbol never matches.
        /// </summary>
        private static readonly Regex ProcedureCall = new Regex(@"^\s*(?:EXEC(?:UTE)?\s+)?(?<name>[A-Za-z_][\w$.]*)(?:\s+(?<args>.*?))?\s*;?\s*$", RegexOptions.Singleline | RegexOptions.IgnoreCase);
        /// <summary>
        /// A name equal to one of these keywords means ordinary SQL that must not be wrapped in
        /// CALL.
        /// </summary>
        private static readonly Regex Statement = new Regex(@"^(SELECT|INSERT|UPDATE|DELETE|REPLACE|CALL|WITH|SET|SHOW|CREATE|DROP|ALTER|TRUNCATE|DECLARE|BEGIN|DO|USE|LOCK|UNLOCK|START|COMMIT|ROLLBACK|DESCRIBE|DESC|EXPLAIN|VALUES|TABLE|GRANT|REVOKE|LOAD|HANDLER|PREPARE|EXECUTE|DEALLOCATE|KILL|FLUSH|OPTIMIZE|ANALYZE|CHECK|REPAIR|RENAME)$", RegexOptions.IgnoreCase);

        /// <summary>商店数据库的连接字符串</summary>
        public static string ConnectionString
        {
            get
            {
                // Read from configuration on each access, falling back to the built-in local
                // connection string.
                ConnectionStringSettings setting = ConfigurationManager.ConnectionStrings[EntityConnectionName];
                return setting != null ? setting.ConnectionString : DefaultConnectionString;
            }
        }

        /// <summary>执行不返回数据的命令, 返回受影响的行数</summary>
        public static int NonQuery(string sql)
        {
            using (MySqlConnection connection = new MySqlConnection(ConnectionString))
            {
                connection.Open();
                return Command(connection, sql, null).ExecuteNonQuery();
            }
        }

        public static DataSet GetDBData(string sql)
        {
            return GetDBData(sql, null, ConnectionString);
        }

        public static DataSet GetDBData(string sql, string connectionString)
        {
            return GetDBData(sql, null, connectionString);
        }

        public static DataSet GetDBData(string sql, SqlParameter[] parameters)
        {
            return GetDBData(sql, parameters, ConnectionString);
        }

        /// <summary>执行查询, 每个结果集一个表 (Table, Table1 ...)</summary>
        private static DataSet GetDBData(string sql, SqlParameter[] parameters, string connectionString)
        {
            DataSet ds = new DataSet();
            using (MySqlConnection connection = new MySqlConnection(connectionString))
            using (MySqlDataAdapter adapter = new MySqlDataAdapter(Command(connection, sql, parameters)))
            {
                // Fill opens and closes the connection itself, so no Open call is needed here.
                adapter.Fill(ds);
            }
            return ds;
        }

        public static object GetScalar(string sql)
        {
            return GetScalar(sql, null, ConnectionString);
        }

        public static object GetScalar(string sql, string connectionString)
        {
            return GetScalar(sql, null, connectionString);
        }

        /// <summary>第一行第一列; 没有行或为 DBNull 时返回 null</summary>
        public static object GetScalar(string sql, SqlParameter[] parameters, string connectionString)
        {
            using (MySqlConnection connection = new MySqlConnection(connectionString))
            {
                connection.Open();
                object value = Command(connection, sql, parameters).ExecuteScalar();
                return value == DBNull.Value ? null : value;
            }
        }

        private static MySqlCommand Command(MySqlConnection connection, string sql, SqlParameter[] parameters)
        {
            MySqlCommand cmd = new MySqlCommand(ToMariaDB(sql, parameters), connection);
            if (parameters != null)
            {
                // Only name and value are copied; a null Value is sent as DBNull so it binds as
                // SQL NULL.
                foreach (SqlParameter p in parameters)
                    cmd.Parameters.AddWithValue(ParameterName(p), p.Value ?? DBNull.Value);
            }
            return cmd;
        }

        private static string ParameterName(SqlParameter p)
        {
            // "id" and "@id" both become @id, matching the names ToMariaDB writes into CALL.
            return p.ParameterName.StartsWith("@") ? p.ParameterName : "@" + p.ParameterName;
        }

        /// <summary>
        /// "proc 'a',1" / "EXEC proc 'a',1" -> "CALL proc('a',1)"; 只有过程名时参数按给出的顺序传入
        /// </summary>
        internal static string ToMariaDB(string sql, SqlParameter[] parameters)
        {
            Match m = ProcedureCall.Match(sql ?? string.Empty);
            // "SELECT * FROM t" captures name SELECT, so it is returned unchanged, as is a null or
            // unmatched string.
            if (!m.Success || Statement.IsMatch(m.Groups["name"].Value))
                return sql;
            string args = m.Groups["args"].Value;
            // Parameters fill in only when no inline args exist, in array order: "GetUser" with id
            // and @name gives "CALL GetUser(@id,@name)".
            if (args.Length == 0 && parameters != null)
                args = string.Join(",", Array.ConvertAll(parameters, ParameterName));
            // "EXEC GetUser 'a',1;" yields args "'a',1" without the semicolon, so the result is
            // "CALL GetUser('a',1)".
            return "CALL " + m.Groups["name"].Value + "(" + args + ")";
        }
    }
}
