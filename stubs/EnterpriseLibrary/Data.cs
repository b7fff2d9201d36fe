// Stand-in for Microsoft.Practices.EnterpriseLibrary.Data (not served by NuGet): only the members
// that LocalUserManager calls. A Database runs commands through the ADO.NET provider that the named
// connection string's providerName gives (MySqlConnector here).
using System.Configuration;
using System.Data;
using System.Data.Common;

namespace Microsoft.Practices.EnterpriseLibrary.Data
{
    public static class DatabaseFactory
    {
        public static Database CreateDatabase(string name)
        {
            ConnectionStringSettings settings = ConfigurationManager.ConnectionStrings[name];
            if (settings == null)
                throw new ConfigurationErrorsException("The connection string '" + name + "' is not configured.");
            return new Database(DbProviderFactories.GetFactory(settings.ProviderName), settings.ConnectionString);
        }
    }

    public class Database
    {
        private readonly DbProviderFactory _factory;
        private readonly string _connectionString;

        public Database(DbProviderFactory factory, string connectionString)
        {
            _factory = factory;
            _connectionString = connectionString;
        }

        public DbCommand GetStoredProcCommand(string storedProcedureName)
        {
            DbCommand cmd = _factory.CreateCommand();
            cmd.CommandType = CommandType.StoredProcedure;
            cmd.CommandText = storedProcedureName;
            return cmd;
        }

        public void AddInParameter(DbCommand command, string name, DbType dbType, object value)
        {
            DbParameter p = command.CreateParameter();
            p.ParameterName = name;
            p.DbType = dbType;
            p.Direction = ParameterDirection.Input;
            p.Value = value ?? System.DBNull.Value;
            command.Parameters.Add(p);
        }

        public object ExecuteScalar(DbCommand command)
        {
            using (DbConnection conn = _factory.CreateConnection())
            {
                conn.ConnectionString = _connectionString;
                conn.Open();
                command.Connection = conn;
                try { return command.ExecuteScalar(); }
                finally { command.Connection = null; }
            }
        }
    }
}
