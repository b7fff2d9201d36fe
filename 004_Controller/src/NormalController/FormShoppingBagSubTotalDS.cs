using System.Data;
using Tiger.EShop.Entity;

namespace Tiger.EShop.Controller.NormalController
{
    /// <summary>
    /// 购物袋小计: 会员等级折扣、可省金额与应付金额
    /// </summary>
    public partial class FormShoppingBagSubTotalDS : EntityDataSet
    {
        /// <summary>
        /// Holds a single table, which is found again by the name "ShoppingBagSubTotal".
        /// </summary>
        public FormShoppingBagSubTotalDS() : base("FormShoppingBagSubTotalDS", new ShoppingBagSubTotalDataTable()) { }

        public ShoppingBagSubTotalDataTable ShoppingBagSubTotal { get { return (ShoppingBagSubTotalDataTable)Tables["ShoppingBagSubTotal"]; } }

        /// <summary>购物袋小计</summary>
        public class ShoppingBagSubTotalDataTable : EntityTable<ShoppingBagSubTotalRow>
        {
            /// <summary>
            /// The column is spelled "Discont" and is an int. The Discont property reads it by that
            /// name, so both must change together.
            /// </summary>
            public ShoppingBagSubTotalDataTable() : base("ShoppingBagSubTotal", "Level LevelDescription Discont:int SubTotalAmount:decimal NormalAmount:decimal CanSave:decimal FinalAmount:decimal") { }
            public ShoppingBagSubTotalRow NewShoppingBagSubTotalRow() { return (ShoppingBagSubTotalRow)NewRow(); }
            public void AddShoppingBagSubTotalRow(ShoppingBagSubTotalRow row) { Rows.Add(row); }
        }

        public class ShoppingBagSubTotalRow : EntityRow
        {
            /// <summary>
            /// Rows are created only through NewShoppingBagSubTotalRow.
            /// </summary>
            internal ShoppingBagSubTotalRow(DataRowBuilder builder) : base(builder) { }
            public string Level { get { return Get<string>("Level"); } set { this["Level"] = value; } }
            public string LevelDescription { get { return Get<string>("LevelDescription"); } set { this["LevelDescription"] = value; } }
            public int Discont { get { return Get<int>("Discont"); } set { this["Discont"] = value; } }
            public decimal SubTotalAmount { get { return Get<decimal>("SubTotalAmount"); } set { this["SubTotalAmount"] = value; } }
            public decimal NormalAmount { get { return Get<decimal>("NormalAmount"); } set { this["NormalAmount"] = value; } }
            public decimal CanSave { get { return Get<decimal>("CanSave"); } set { this["CanSave"] = value; } }
            public decimal FinalAmount { get { return Get<decimal>("FinalAmount"); } set { this["FinalAmount"] = value; } }
        }
    }
}
