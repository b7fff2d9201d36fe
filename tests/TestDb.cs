using System.Collections;
using System.Configuration;
using System.Linq;
using System.Web;
using MySqlConnector;

namespace Tiger.EShop.Tests
{
    /// <summary>SQL on the test database, for the rows a test puts in; parameters are @p0, @p1 ...</summary>
    internal static class TestDb
    {
        private static MySqlCommand Command(MySqlConnection connection, string sql, object[] values)
        {
            // sql_mode '': rows may leave out NOT NULL columns that the test does not need
            MySqlCommand cmd = new MySqlCommand("SET SESSION sql_mode = ''; " + sql, connection);
            for (int i = 0; i < values.Length; i++)
                cmd.Parameters.AddWithValue("@p" + i, values[i]);
            return cmd;
        }

        private static MySqlConnection Open()
        {
            // A new connection on every call, from the named connection string in the config file.
            MySqlConnection connection = new MySqlConnection(ConfigurationManager.ConnectionStrings["Tiger.EShop.Entity.Properties.Settings.EshopDBConnectionString"].ConnectionString);
            connection.Open();
            return connection;
        }

        /// <summary>Runs the SQL; returns the first value it selects, if any.</summary>
        internal static object Sql(string sql, params object[] values)
        {
            // The connection closes when the call returns. ExecuteScalar gives null when nothing
            // is selected. The SET statement selects nothing, so any value comes from the test's
            // SQL.
            using (MySqlConnection connection = Open())
                return Command(connection, sql, values).ExecuteScalar();
        }

        /// <summary>Drops a manager's cached tables (they were maybe filled before the test's rows went in).</summary>
        internal static void Evict(string classID)
        {
            // The entries are copied first, so nothing is removed while the cache is being
            // enumerated. Every key that contains "." plus the class name is dropped.
            foreach (DictionaryEntry e in HttpRuntime.Cache.Cast<DictionaryEntry>().ToList())
                if (e.Key.ToString().Contains("." + classID))
                    HttpRuntime.Cache.Remove(e.Key.ToString());
        }
    }
}
