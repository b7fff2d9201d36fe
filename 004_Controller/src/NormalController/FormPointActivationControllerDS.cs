using System;
using System.Data;
using Tiger.EShop.Entity;

namespace Tiger.EShop.Controller.NormalController
{
    /// <summary>
    /// 顾客未激活的积分明细 (按交易合并, 折算为当前市场的积分)
    /// </summary>
    public partial class FormPointActivationControllerDS : EntityDataSet
    {
        /// <summary>
        /// The set holds exactly one table, named "Balance". The Balance property looks it up by
        /// that name.
        /// </summary>
        public FormPointActivationControllerDS() : base("FormPointActivationControllerDS", new BalanceDataTable()) { }

        public BalanceDataTable Balance { get { return (BalanceDataTable)Tables["Balance"]; } }

        /// <summary>一笔未激活的积分交易</summary>
        public class BalanceDataTable : EntityTable<BalanceRow>
        {
            /// <summary>
            /// The columns are space-separated name[:type] entries. The untyped ones are read back
            /// as strings by the row properties. Type is short to match the source rows' Type. The
            /// last five columns copy the source activation row.
            /// </summary>
            public BalanceDataTable() : base("Balance", "Sequence:int Date:DateTime DateString Type:short TypeDesc OriginPoints:decimal OriginMarket OriginMarketDesc CurrentPoints:decimal CurrentMarket CurrentMarketDesc Txnt CustomerGUID:Guid TransactionDate:DateTime Market Kind Reference") { }
            /// <summary>
            /// As with any DataTable, a new row is not part of the table until AddBalanceRow is
            /// called.
            /// </summary>
            public BalanceRow NewBalanceRow() { return (BalanceRow)NewRow(); }
            public void AddBalanceRow(BalanceRow row) { Rows.Add(row); }
        }

        public class BalanceRow : EntityRow
        {
            /// <summary>
            /// Rows are created only by the table, never directly.
            /// </summary>
            internal BalanceRow(DataRowBuilder builder) : base(builder) { }
            /// <summary>
            /// Each property reads and writes its column by name, so renaming a column in the spec
            /// above requires the same change here.
            /// </summary>
            public int Sequence { get { return Get<int>("Sequence"); } set { this["Sequence"] = value; } }
            public DateTime Date { get { return Get<DateTime>("Date"); } set { this["Date"] = value; } }
            public string DateString { get { return Get<string>("DateString"); } set { this["DateString"] = value; } }
            public short Type { get { return Get<short>("Type"); } set { this["Type"] = value; } }
            public string TypeDesc { get { return Get<string>("TypeDesc"); } set { this["TypeDesc"] = value; } }
            public decimal OriginPoints { get { return Get<decimal>("OriginPoints"); } set { this["OriginPoints"] = value; } }
            public string OriginMarket { get { return Get<string>("OriginMarket"); } set { this["OriginMarket"] = value; } }
            public string OriginMarketDesc { get { return Get<string>("OriginMarketDesc"); } set { this["OriginMarketDesc"] = value; } }
            public decimal CurrentPoints { get { return Get<decimal>("CurrentPoints"); } set { this["CurrentPoints"] = value; } }
            public string CurrentMarket { get { return Get<string>("CurrentMarket"); } set { this["CurrentMarket"] = value; } }
            public string CurrentMarketDesc { get { return Get<string>("CurrentMarketDesc"); } set { this["CurrentMarketDesc"] = value; } }
            public string Txnt { get { return Get<string>("Txnt"); } set { this["Txnt"] = value; } }
            public Guid CustomerGUID { get { return Get<Guid>("CustomerGUID"); } set { this["CustomerGUID"] = value; } }
            public DateTime TransactionDate { get { return Get<DateTime>("TransactionDate"); } set { this["TransactionDate"] = value; } }
            public string Market { get { return Get<string>("Market"); } set { this["Market"] = value; } }
            public string Kind { get { return Get<string>("Kind"); } set { this["Kind"] = value; } }
            public string Reference { get { return Get<string>("Reference"); } set { this["Reference"] = value; } }
        }
    }
}
