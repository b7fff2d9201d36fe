using System;
using System.Data;
using Tiger.EShop.Entity;

namespace Tiger.EShop.Controller.NormalController
{
    /// <summary>
    /// 顾客在门店的购物记录, 及是否可做调查
    /// </summary>
    public partial class FormShoppingHistoryControllerDS : EntityDataSet
    {
        /// <summary>
        /// Holds one table, which is looked up by the name "ShoppingHistory".
        /// </summary>
        public FormShoppingHistoryControllerDS() : base("FormShoppingHistoryControllerDS", new ShoppingHistoryDataTable()) { }

        public ShoppingHistoryDataTable ShoppingHistory { get { return (ShoppingHistoryDataTable)Tables["ShoppingHistory"]; } }

        /// <summary>一笔门店交易</summary>
        public class ShoppingHistoryDataTable : EntityTable<ShoppingHistoryRow>
        {
            /// <summary>
            /// Invoice is an int while Crid is text, and InvoiceName carries both joined for
            /// display. DoSurvey holds "Y" or "N" as set by the shopping history controller.
            /// </summary>
            public ShoppingHistoryDataTable() : base("ShoppingHistory", "TransactionDate:DateTime ShopID ShopName Crid Invoice:int InvoiceName TotalQty:int TotalAmount:decimal DoSurvey") { }
            public ShoppingHistoryRow NewShoppingHistoryRow() { return (ShoppingHistoryRow)NewRow(); }
            public void AddShoppingHistoryRow(ShoppingHistoryRow row) { Rows.Add(row); }
        }

        public class ShoppingHistoryRow : EntityRow
        {
            internal ShoppingHistoryRow(DataRowBuilder builder) : base(builder) { }
            /// <summary>
            /// TransactionDate, ShopID, Crid and Invoice together identify the transaction when
            /// done surveys are looked up.
            /// </summary>
            public DateTime TransactionDate { get { return Get<DateTime>("TransactionDate"); } set { this["TransactionDate"] = value; } }
            public string ShopID { get { return Get<string>("ShopID"); } set { this["ShopID"] = value; } }
            public string ShopName { get { return Get<string>("ShopName"); } set { this["ShopName"] = value; } }
            public string Crid { get { return Get<string>("Crid"); } set { this["Crid"] = value; } }
            public int Invoice { get { return Get<int>("Invoice"); } set { this["Invoice"] = value; } }
            public string InvoiceName { get { return Get<string>("InvoiceName"); } set { this["InvoiceName"] = value; } }
            public int TotalQty { get { return Get<int>("TotalQty"); } set { this["TotalQty"] = value; } }
            public decimal TotalAmount { get { return Get<decimal>("TotalAmount"); } set { this["TotalAmount"] = value; } }
            public string DoSurvey { get { return Get<string>("DoSurvey"); } set { this["DoSurvey"] = value; } }
        }
    }
}
