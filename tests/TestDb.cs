using System.Configuration;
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
            MySqlConnection connection = new MySqlConnection(ConfigurationManager.ConnectionStrings["Tiger.EShop.Entity.Properties.Settings.EshopDBConnectionString"].ConnectionString);
            connection.Open();
            return connection;
        }

        internal static void Sql(string sql, params object[] values)
        {
            using (MySqlConnection connection = Open())
                Command(connection, sql, values).ExecuteNonQuery();
        }

        internal static object Scalar(string sql, params object[] values)
        {
            using (MySqlConnection connection = Open())
                return Command(connection, sql, values).ExecuteScalar();
        }
    }
}
