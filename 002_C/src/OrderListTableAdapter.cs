/*
 * Runs a stored order search and returns its rows in a typed OrderList table. The adapter and its
 * connection are built lazily on first use and then kept for later calls. The adapter's
 * stored-procedure command has sixteen parameters, which GetData fills by position, so the
 * parameter order set in InitAdapter and the order GetData assigns must stay the same. Source
 * column names are renamed to the typed table's column names through a table mapping.
 */
using System;
using System.ComponentModel;
using System.Data;
using System.Data.SqlClient;

namespace Tiger.EShop.Entity
{
    public class OrderListTableAdapter : Component
    {
        /// <summary>
        /// Created once by InitAdapter. Its select command and parameter collection are reused
        /// across every GetData call.
        /// </summary>
        private SqlDataAdapter _adapter;
        /// <summary>
        /// Created on first access and shared by the adapter's select command.
        /// </summary>
        private SqlConnection _connection;

        /// <summary>
        /// Builds the adapter on first read, so callers never see null.
        /// </summary>
        private SqlDataAdapter Adapter
        {
            get
            {
                if (_adapter == null)
                {
                    InitAdapter();
                }

                return _adapter;
            }
        }

        /// <summary>
        /// The connection string comes from the application settings. A setting change after the
        /// connection exists is not picked up.
        /// </summary>
        internal SqlConnection Connection
        {
            get
            {
                if (_connection == null)
                {
                    _connection = new SqlConnection(Properties.Settings.Default.EshopDBConnectionString);
                }
                return _connection;
            }
        }

        /// <summary>
        /// Sets up the result-column mapping and a parameterised stored-procedure command. Runs
        /// once per instance.
        /// </summary>
        private void InitAdapter()
        {
            _adapter = new SqlDataAdapter();
            // "Table" is the default source name that Fill gives the first result set, so this
            // mapping applies to the procedure's rows.
            var tableMapping = new System.Data.Common.DataTableMapping
            {
                SourceTable = "Table",
                DataSetTable = "OrderList"
            };
            // Each pair renames a result column to an OrderList column. A result column missing
            // from this list is added under its own name.
            tableMapping.ColumnMappings.Add("hhtxnt", "OrderID");
            tableMapping.ColumnMappings.Add("hhuser", "UserName");
            tableMapping.ColumnMappings.Add("hhdate", "Date");
            tableMapping.ColumnMappings.Add("hhpdat", "PaymentDate");
            tableMapping.ColumnMappings.Add("hhodat", "CompleteDate");
            tableMapping.ColumnMappings.Add("hhquty", "Qty");
            tableMapping.ColumnMappings.Add("hhamnt", "Amount");
            tableMapping.ColumnMappings.Add("hhstds", "Status");
            tableMapping.ColumnMappings.Add("hhpdsc", "PayMethod");
            tableMapping.ColumnMappings.Add("hhrece", "Receiver");
            tableMapping.ColumnMappings.Add("hhlocastat", "LocationStatus");
            tableMapping.ColumnMappings.Add("hhpord", "ParentOrderID");
            tableMapping.ColumnMappings.Add("hherri", "ErrorBit");
            tableMapping.ColumnMappings.Add("hherrd", "ErrorDesc");
            tableMapping.ColumnMappings.Add("hhhold", "Hold");
            tableMapping.ColumnMappings.Add("hhista", "OrderStatus");
            tableMapping.ColumnMappings.Add("hhcrid", "WWSCustomerGUID");
            tableMapping.ColumnMappings.Add("hhcust", "CustomerGUID");
            tableMapping.ColumnMappings.Add("hhcolr", "IdentifierColor");
            tableMapping.ColumnMappings.Add("expressname", "ExpressCompany");
            _adapter.TableMappings.Add(tableMapping);

            // Reading Connection here creates the shared connection if it does not exist yet.
            _adapter.SelectCommand = new SqlCommand()
            {
                Connection = Connection,
                CommandType = CommandType.StoredProcedure,
                CommandText = "Entity_OrderDS_SearchOrder"
            };

            // Positions matter: GetData sets values by index 0 to 15 in exactly this sequence, so
            // inserting or reordering one parameter shifts every value after it.
            _adapter.SelectCommand.Parameters.Add(new SqlParameter("@psmakt", SqlDbType.Char, 2));
            _adapter.SelectCommand.Parameters.Add(new SqlParameter("@psbran", SqlDbType.Char, 3));
            _adapter.SelectCommand.Parameters.Add(new SqlParameter("@pnstat", SqlDbType.SmallInt));
            _adapter.SelectCommand.Parameters.Add(new SqlParameter("@pnptyp", SqlDbType.SmallInt));
            _adapter.SelectCommand.Parameters.Add(new SqlParameter("@pnFamt", SqlDbType.Money));
            _adapter.SelectCommand.Parameters.Add(new SqlParameter("@pnTamt", SqlDbType.Money));
            // SmallDateTime only holds dates from 1900-01-01 to 2079-06-06, so a value such as
            // DateTime.MinValue fails when the command runs.
            _adapter.SelectCommand.Parameters.Add(new SqlParameter("@pdfdat", SqlDbType.SmallDateTime));
            _adapter.SelectCommand.Parameters.Add(new SqlParameter("@pdtdat", SqlDbType.SmallDateTime));
            _adapter.SelectCommand.Parameters.Add(new SqlParameter("@pstxnt", SqlDbType.VarChar, 256));
            _adapter.SelectCommand.Parameters.Add(new SqlParameter("@psuser", SqlDbType.NVarChar, 256));
            _adapter.SelectCommand.Parameters.Add(new SqlParameter("@pswait", SqlDbType.Char, 1));
            _adapter.SelectCommand.Parameters.Add(new SqlParameter("@psByFD", SqlDbType.Char, 1));
            _adapter.SelectCommand.Parameters.Add(new SqlParameter("@psSkun", SqlDbType.VarChar, 15));
            _adapter.SelectCommand.Parameters.Add(new SqlParameter("@poStat", SqlDbType.Int));
            _adapter.SelectCommand.Parameters.Add(new SqlParameter("@pcChck", SqlDbType.Char, 1));
            _adapter.SelectCommand.Parameters.Add(new SqlParameter("@pcChannel", SqlDbType.Char, 10));
        }

        /// <summary>
        /// Each call overwrites all sixteen parameter values, so nothing carries over from an
        /// earlier search. The argument order follows the parameter list in InitAdapter.
        /// </summary>
        public OrderDS.OrderListDataTable GetData(string marketID, string brandID, int status, int type, decimal fromAmount, decimal toAmount, DateTime fromDate, DateTime toDate, string orderID, string userID, string wait, string psByFD, string skun, int postStatus, string pcChck, string pcChannel)
        {
            // A fresh table is returned on each call, so earlier results are not merged in.
            var dataTable = new OrderDS.OrderListDataTable();
            Adapter.SelectCommand.Parameters[0].Value = marketID;
            Adapter.SelectCommand.Parameters[1].Value = brandID;
            Adapter.SelectCommand.Parameters[2].Value = status;
            Adapter.SelectCommand.Parameters[3].Value = type;
            Adapter.SelectCommand.Parameters[4].Value = fromAmount;
            Adapter.SelectCommand.Parameters[5].Value = toAmount;
            Adapter.SelectCommand.Parameters[6].Value = fromDate;
            Adapter.SelectCommand.Parameters[7].Value = toDate;
            Adapter.SelectCommand.Parameters[8].Value = orderID;
            Adapter.SelectCommand.Parameters[9].Value = userID;
            Adapter.SelectCommand.Parameters[10].Value = wait;
            Adapter.SelectCommand.Parameters[11].Value = psByFD;
            Adapter.SelectCommand.Parameters[12].Value = skun;
            Adapter.SelectCommand.Parameters[13].Value = postStatus;
            Adapter.SelectCommand.Parameters[14].Value = pcChck;
            Adapter.SelectCommand.Parameters[15].Value = pcChannel;

            // Set to 120 seconds, up from the 30-second default, to allow for slow searches.
            Adapter.SelectCommand.CommandTimeout = 120;
            // Fill opens the closed connection itself and closes it again afterwards.
            Adapter.Fill(dataTable);
            return dataTable;
        }
    }
}
