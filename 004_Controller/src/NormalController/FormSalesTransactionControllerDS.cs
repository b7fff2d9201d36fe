using System.Data;
using Tiger.EShop.Entity;

namespace Tiger.EShop.Controller.NormalController
{
    /// <summary>
    /// 一笔门店销售记录: 表头与商品, 及是否可做调查
    /// </summary>
    public partial class FormSalesTransactionControllerDS : EntityDataSet
    {
        /// <summary>
        /// Both tables are created here. The accessors below find each table by the name it passes
        /// to its base constructor, so those names must stay in step.
        /// </summary>
        public FormSalesTransactionControllerDS() : base("FormSalesTransactionControllerDS", new HeaderSalesTransactionDataTable(), new ItmesInSalesTransactionDataTable()) { }

        public HeaderSalesTransactionDataTable HeaderSalesTransaction { get { return (HeaderSalesTransactionDataTable)Tables["HeaderSalesTransaction"]; } }
        public ItmesInSalesTransactionDataTable ItmesInSalesTransaction { get { return (ItmesInSalesTransactionDataTable)Tables["ItmesInSalesTransaction"]; } }

        /// <summary>销售记录的表头</summary>
        public class HeaderSalesTransactionDataTable : EntityTable<HeaderSalesTransactionRow>
        {
            /// <summary>
            /// The column list is separated by spaces, and a ":type" suffix sets a column's type.
            /// Each name must match the string its row property reads.
            /// </summary>
            public HeaderSalesTransactionDataTable() : base("HeaderSalesTransaction", "ShopName ShopAddress Employee TotalQty:int TotalAmount:decimal Survey") { }
            /// <summary>
            /// The cast holds because the table is typed on HeaderSalesTransactionRow.
            /// </summary>
            public HeaderSalesTransactionRow NewHeaderSalesTransactionRow() { return (HeaderSalesTransactionRow)NewRow(); }
            public void AddHeaderSalesTransactionRow(HeaderSalesTransactionRow row) { Rows.Add(row); }
        }

        public class HeaderSalesTransactionRow : EntityRow
        {
            /// <summary>
            /// Rows come only from NewRow on their own table.
            /// </summary>
            internal HeaderSalesTransactionRow(DataRowBuilder builder) : base(builder) { }
            public string ShopName { get { return Get<string>("ShopName"); } set { this["ShopName"] = value; } }
            public string ShopAddress { get { return Get<string>("ShopAddress"); } set { this["ShopAddress"] = value; } }
            public string Employee { get { return Get<string>("Employee"); } set { this["Employee"] = value; } }
            public int TotalQty { get { return Get<int>("TotalQty"); } set { this["TotalQty"] = value; } }
            public decimal TotalAmount { get { return Get<decimal>("TotalAmount"); } set { this["TotalAmount"] = value; } }
            public string Survey { get { return Get<string>("Survey"); } set { this["Survey"] = value; } }
        }

        /// <summary>销售记录中的商品</summary>
        public class ItmesInSalesTransactionDataTable : EntityTable<ItmesInSalesTransactionRow>
        {
            /// <summary>
            /// The table name keeps the spelling "Itmes", because the accessor above looks it up by
            /// that exact string.
            /// </summary>
            public ItmesInSalesTransactionDataTable() : base("ItmesInSalesTransaction", "ProductID StyleID ColorID SizeID ProductName Qty:int SalePrice:decimal SubTotalAmount:decimal SaleOrReturn ExistsInEshop Survey") { }
            public ItmesInSalesTransactionRow NewItmesInSalesTransactionRow() { return (ItmesInSalesTransactionRow)NewRow(); }
            public void AddItmesInSalesTransactionRow(ItmesInSalesTransactionRow row) { Rows.Add(row); }
        }

        public class ItmesInSalesTransactionRow : EntityRow
        {
            internal ItmesInSalesTransactionRow(DataRowBuilder builder) : base(builder) { }
            public string ProductID { get { return Get<string>("ProductID"); } set { this["ProductID"] = value; } }
            public string StyleID { get { return Get<string>("StyleID"); } set { this["StyleID"] = value; } }
            public string ColorID { get { return Get<string>("ColorID"); } set { this["ColorID"] = value; } }
            public string SizeID { get { return Get<string>("SizeID"); } set { this["SizeID"] = value; } }
            public string ProductName { get { return Get<string>("ProductName"); } set { this["ProductName"] = value; } }
            public int Qty { get { return Get<int>("Qty"); } set { this["Qty"] = value; } }
            public decimal SalePrice { get { return Get<decimal>("SalePrice"); } set { this["SalePrice"] = value; } }
            public decimal SubTotalAmount { get { return Get<decimal>("SubTotalAmount"); } set { this["SubTotalAmount"] = value; } }
            /// <summary>
            /// SaleOrReturn and ExistsInEshop are stored as plain strings, and no values are
            /// checked here.
            /// </summary>
            public string SaleOrReturn { get { return Get<string>("SaleOrReturn"); } set { this["SaleOrReturn"] = value; } }
            public string ExistsInEshop { get { return Get<string>("ExistsInEshop"); } set { this["ExistsInEshop"] = value; } }
            public string Survey { get { return Get<string>("Survey"); } set { this["Survey"] = value; } }
        }
    }
}
