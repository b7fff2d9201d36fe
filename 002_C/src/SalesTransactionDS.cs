/*
 * Defines a typed DataSet for store sales transactions: a header table plus detail and property
 * child tables, all sharing the four key columns TransactionDate, Shop, Crid and Invoice. The
 * constructor registers the three tables and links each child table to the header through a named
 * relation on those columns. The header row's Get...Rows methods follow those relations to return
 * typed children. Each adapter fills a table the caller supplies, matching one transaction; the
 * header adapter can also find a transaction from the invoice text a customer registers on the
 * web.
 */
using System;
using System.Data;

namespace Tiger.EShop.Entity
{
    /// <summary>
    /// 门店的销售交易 (以日期、店、收银机、发票号为标识), 其明细与属性
    /// </summary>
    public partial class SalesTransactionDS : EntityDataSet
    {
        public SalesTransactionDS() : base("SalesTransactionDS", new SalesTransactionDataTable(), new SalesTransactionDetailsDataTable(), new SalesTransactionPropertyDataTable())
        {
            // Each relation uses the same Key columns on both the parent and the child, so every
            // child table must contain them. The relation names here are the strings that the row
            // methods pass to GetChildRows.
            Relation("FK_SalesTransaction_SalesTransactionDetails", "SalesTransaction", Key, "SalesTransactionDetails", Key);
            Relation("FK_SalesTransaction_SalesTransactionProperty", "SalesTransaction", Key, "SalesTransactionProperty", Key);
        }

        /// <summary>
        /// Key is the space-separated list of key column names, shared by all three tables and both
        /// relations.
        /// </summary>
        private const string Key = "TransactionDate Shop Crid Invoice";
        /// <summary>
        /// Each table's column spec starts with these typed columns, so the relation columns have
        /// the same names and types in the parent and the children.
        /// </summary>
        private const string KeyColumns = "TransactionDate:DateTime Shop Crid Invoice:int";

        public SalesTransactionDataTable SalesTransaction { get { return (SalesTransactionDataTable)Tables["SalesTransaction"]; } }
        public SalesTransactionDetailsDataTable SalesTransactionDetails { get { return (SalesTransactionDetailsDataTable)Tables["SalesTransactionDetails"]; } }
        public SalesTransactionPropertyDataTable SalesTransactionProperty { get { return (SalesTransactionPropertyDataTable)Tables["SalesTransactionProperty"]; } }

        /// <summary>交易</summary>
        public class SalesTransactionDataTable : EntityTable<SalesTransactionRow>
        {
            public SalesTransactionDataTable() : base("SalesTransaction",
                KeyColumns + " TransactionTime:DateTime ShopAssistantEmployeeID TotalQty:int Amount:decimal WWSCardID", Key) { }

            /// <summary>
            /// Values are passed to FindRow in Key order: date, shop, crid, invoice.
            /// </summary>
            public SalesTransactionRow FindByTransactionDateShopCridInvoice(DateTime transactionDate, string shop, string crid, int invoice)
            {
                return FindRow(transactionDate, shop, crid, invoice);
            }
        }

        public class SalesTransactionRow : EntityRow
        {
            internal SalesTransactionRow(DataRowBuilder builder) : base(builder) { }
            public DateTime TransactionDate { get { return Get<DateTime>("TransactionDate"); } set { this["TransactionDate"] = value; } }
            public string Shop { get { return Get<string>("Shop"); } set { this["Shop"] = value; } }
            public string Crid { get { return Get<string>("Crid"); } set { this["Crid"] = value; } }
            public int Invoice { get { return Get<int>("Invoice"); } set { this["Invoice"] = value; } }
            public DateTime TransactionTime { get { return Get<DateTime>("TransactionTime"); } set { this["TransactionTime"] = value; } }
            public string ShopAssistantEmployeeID { get { return Get<string>("ShopAssistantEmployeeID"); } set { this["ShopAssistantEmployeeID"] = value; } }
            public int TotalQty { get { return Get<int>("TotalQty"); } set { this["TotalQty"] = value; } }
            public decimal Amount { get { return Get<decimal>("Amount"); } set { this["Amount"] = value; } }
            public string WWSCardID { get { return Get<string>("WWSCardID"); } set { this["WWSCardID"] = value; } }

            public SalesTransactionDetailsRow[] GetSalesTransactionDetailsRows()
            {
                // The relation name must match the one registered in the constructor. GetChildRows
                // returns plain DataRows, which are cast one by one to the typed row.
                return Array.ConvertAll(GetChildRows("FK_SalesTransaction_SalesTransactionDetails"), r => (SalesTransactionDetailsRow)r);
            }

            public SalesTransactionPropertyRow[] GetSalesTransactionPropertyRows()
            {
                return Array.ConvertAll(GetChildRows("FK_SalesTransaction_SalesTransactionProperty"), r => (SalesTransactionPropertyRow)r);
            }
        }

        /// <summary>交易明细: 销售 (S) 或退货 (R) 的商品</summary>
        public class SalesTransactionDetailsDataTable : EntityTable<SalesTransactionDetailsRow>
        {
            /// <summary>
            /// Sequence extends the key, so one transaction can hold many detail lines numbered by
            /// Sequence.
            /// </summary>
            public SalesTransactionDetailsDataTable() : base("SalesTransactionDetails",
                KeyColumns + " Sequence:int ProductID Qty:int SalePric:decimal SubTotal:decimal Discount:decimal SaleOrReturn PromotionID", Key + " Sequence") { }
        }

        public class SalesTransactionDetailsRow : EntityRow
        {
            internal SalesTransactionDetailsRow(DataRowBuilder builder) : base(builder) { }
            public string ProductID { get { return Get<string>("ProductID"); } set { this["ProductID"] = value; } }
            public int Qty { get { return Get<int>("Qty"); } set { this["Qty"] = value; } }
            public decimal SalePric { get { return Get<decimal>("SalePric"); } set { this["SalePric"] = value; } }
            public decimal SubTotal { get { return Get<decimal>("SubTotal"); } set { this["SubTotal"] = value; } }
            public decimal Discount { get { return Get<decimal>("Discount"); } set { this["Discount"] = value; } }
            public string SaleOrReturn { get { return Get<string>("SaleOrReturn"); } set { this["SaleOrReturn"] = value; } }
            public string PromotionID { get { return Get<string>("PromotionID"); } set { this["PromotionID"] = value; } }
        }

        /// <summary>交易属性 (如 NOWWSPOINT、NOSTORHIST、ISNEWUSER)</summary>
        public class SalesTransactionPropertyDataTable : EntityTable<SalesTransactionPropertyRow>
        {
            /// <summary>
            /// " Key" here is a column literally named Key, added to the transaction key, so a
            /// transaction can have at most one row for each property name.
            /// </summary>
            public SalesTransactionPropertyDataTable() : base("SalesTransactionProperty", KeyColumns + " Key Value", Key + " Key") { }
        }

        public class SalesTransactionPropertyRow : EntityRow
        {
            internal SalesTransactionPropertyRow(DataRowBuilder builder) : base(builder) { }
            public string Key { get { return Get<string>("Key"); } set { this["Key"] = value; } }
            public string Value { get { return Get<string>("Value"); } set { this["Value"] = value; } }
        }
    }
}

namespace Tiger.EShop.Entity.SalesTransactionDSTableAdapters
{
    /// <summary>
    /// 交易 (交易日期按日比较)
    /// </summary>
    public class SalesTransactionTableAdapter : EntityTableAdapter
    {
        /// <summary>以日期、店、收银机、发票号标识的交易</summary>
        public int FillByIdentity(SalesTransactionDS.SalesTransactionDataTable table, DateTime transactionDate, string shop, string crid, int invoice)
        {
            // TransactionDate is compared by day, so a transactionDate argument with any time of
            // day still finds the transaction.
            return FillTable(table, "SELECT * FROM SalesTransaction WHERE DATE(TransactionDate) = DATE(@p0) AND Shop = @p1 AND Crid = @p2 AND Invoice = @p3",
                transactionDate, shop, crid, invoice);
        }

        /// <summary>
        /// 顾客在网上登记的发票号码 (收据上印的: 发票号, 或收银机号接发票号) 所对应的某日某店的交易
        /// </summary>
        public int FillByWebRegisterIden(SalesTransactionDS.SalesTransactionDataTable table, DateTime transactionDate, string shop, string iden)
        {
            // Null iden becomes empty, and the text is trimmed before binding. A row matches if
            // the text equals Invoice after dropping leading zeros, or equals the trimmed Crid
            // followed by Invoice padded to six digits, or followed by the unpadded Invoice. For
            // example, with Crid "07" and Invoice 123, the texts "000123", "07000123" and "07123"
            // all match.
            return FillTable(table,
                "SELECT * FROM SalesTransaction WHERE DATE(TransactionDate) = DATE(@p0) AND Shop = @p1 " +
                "AND (CAST(Invoice AS CHAR) = TRIM(LEADING '0' FROM @p2) OR CONCAT(TRIM(Crid), LPAD(Invoice, 6, '0')) = @p2 OR CONCAT(TRIM(Crid), Invoice) = @p2)",
                transactionDate, shop, (iden ?? string.Empty).Trim());
        }
    }

    /// <summary>
    /// 交易明细
    /// </summary>
    public class SalesTransactionDetailsTableAdapter : EntityTableAdapter
    {
        public int FillByIdentity(SalesTransactionDS.SalesTransactionDetailsDataTable table, DateTime transactionDate, string shop, string crid, int invoice)
        {
            // Unlike the header adapter, this compares TransactionDate exactly, time included.
            // Lines come back in Sequence order.
            return FillTable(table, "SELECT * FROM SalesTransactionDetails WHERE TransactionDate = @p0 AND Shop = @p1 AND Crid = @p2 AND Invoice = @p3 ORDER BY Sequence",
                transactionDate, shop, crid, invoice);
        }
    }

    /// <summary>
    /// 交易属性
    /// </summary>
    public class SalesTransactionPropertyTableAdapter : EntityTableAdapter
    {
        public int FillByIdentity(SalesTransactionDS.SalesTransactionPropertyDataTable table, DateTime transactionDate, string shop, string crid, int invoice)
        {
            // TransactionDate is compared exactly here too, and no ORDER BY is given, so the
            // properties come back in no stated order.
            return FillTable(table, "SELECT * FROM SalesTransactionProperty WHERE TransactionDate = @p0 AND Shop = @p1 AND Crid = @p2 AND Invoice = @p3",
                transactionDate, shop, crid, invoice);
        }
    }
}
