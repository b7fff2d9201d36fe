using System;
using System.Data;

namespace Tiger.EShop.Entity
{
    /// <summary>
    /// 购物车
    /// </summary>
    public partial class ShoppingCartDS : EntityDataSet
    {
        public ShoppingCartDS() : base("ShoppingCartDS",
            new PromotionCodeInShoppingCartDataTable(), new ShoppingCartDataTable(), new TigerposCatalogCartDataTable(),
            new TigerposCatalogCartDataDataTable())
        {
        }

        public PromotionCodeInShoppingCartDataTable PromotionCodeInShoppingCart
        {
            get { return (PromotionCodeInShoppingCartDataTable)Tables["PromotionCodeInShoppingCart"]; }
        }

        public ShoppingCartDataTable ShoppingCart
        {
            get { return (ShoppingCartDataTable)Tables["ShoppingCart"]; }
        }

        public TigerposCatalogCartDataTable TigerposCatalogCart
        {
            get { return (TigerposCatalogCartDataTable)Tables["TigerposCatalogCart"]; }
        }

        public TigerposCatalogCartDataDataTable TigerposCatalogCartData
        {
            get { return (TigerposCatalogCartDataDataTable)Tables["TigerposCatalogCartData"]; }
        }

        public class PromotionCodeInShoppingCartDataTable : EntityTable<PromotionCodeInShoppingCartRow>
        {
            public PromotionCodeInShoppingCartDataTable() : base("PromotionCodeInShoppingCart", "MachineGUID:Guid MarketID BrandID PromotionCode CreateDate:DateTime")
            {
            }

            public PromotionCodeInShoppingCartRow NewPromotionCodeInShoppingCartRow() { return (PromotionCodeInShoppingCartRow)NewRow(); }
            public void AddPromotionCodeInShoppingCartRow(PromotionCodeInShoppingCartRow row) { Rows.Add(row); }
        }

        public class PromotionCodeInShoppingCartRow : EntityRow
        {
            internal PromotionCodeInShoppingCartRow(DataRowBuilder builder) : base(builder)
            {
            }

            public Guid MachineGUID { get { return Get<Guid>("MachineGUID"); } set { this["MachineGUID"] = value; } }
            public string MarketID { get { return Get<string>("MarketID"); } set { this["MarketID"] = value; } }
            public string BrandID { get { return Get<string>("BrandID"); } set { this["BrandID"] = value; } }
            public string PromotionCode { get { return Get<string>("PromotionCode"); } set { this["PromotionCode"] = value; } }
            public DateTime CreateDate { get { return Get<DateTime>("CreateDate"); } set { this["CreateDate"] = value; } }
        }

        public class ShoppingCartDataTable : EntityTable<ShoppingCartRow>
        {
            public ShoppingCartDataTable() : base("ShoppingCart",
                "MachineGUID:Guid MarketID BrandID Sequence:int ProductID Type Qty:int ShipTo OriginPrice:decimal " +
                "NewPrice:decimal SubTotalAmount:decimal AlipaySubTotalAmount:decimal SubTotalPoint:decimal PromationID " +
                "SoldOut Cancel")
            {
            }

            public ShoppingCartRow NewShoppingCartRow() { return (ShoppingCartRow)NewRow(); }
            public void AddShoppingCartRow(ShoppingCartRow row) { Rows.Add(row); }
        }

        public class ShoppingCartRow : EntityRow
        {
            internal ShoppingCartRow(DataRowBuilder builder) : base(builder)
            {
            }

            public Guid MachineGUID { get { return Get<Guid>("MachineGUID"); } set { this["MachineGUID"] = value; } }
            public string MarketID { get { return Get<string>("MarketID"); } set { this["MarketID"] = value; } }
            public string BrandID { get { return Get<string>("BrandID"); } set { this["BrandID"] = value; } }
            public int Sequence { get { return Get<int>("Sequence"); } set { this["Sequence"] = value; } }
            public string ProductID { get { return Get<string>("ProductID"); } set { this["ProductID"] = value; } }
            public string Type { get { return Get<string>("Type"); } set { this["Type"] = value; } }
            public int Qty { get { return Get<int>("Qty"); } set { this["Qty"] = value; } }
            public string ShipTo { get { return Get<string>("ShipTo"); } set { this["ShipTo"] = value; } }
            public decimal OriginPrice { get { return Get<decimal>("OriginPrice"); } set { this["OriginPrice"] = value; } }
            public decimal NewPrice { get { return Get<decimal>("NewPrice"); } set { this["NewPrice"] = value; } }
            public decimal SubTotalAmount { get { return Get<decimal>("SubTotalAmount"); } set { this["SubTotalAmount"] = value; } }
            public decimal AlipaySubTotalAmount { get { return Get<decimal>("AlipaySubTotalAmount"); } set { this["AlipaySubTotalAmount"] = value; } }
            public decimal SubTotalPoint { get { return Get<decimal>("SubTotalPoint"); } set { this["SubTotalPoint"] = value; } }
            public string PromationID { get { return Get<string>("PromationID"); } set { this["PromationID"] = value; } }
            public string SoldOut { get { return Get<string>("SoldOut"); } set { this["SoldOut"] = value; } }
            public string Cancel { get { return Get<string>("Cancel"); } set { this["Cancel"] = value; } }
            public bool IsSubTotalAmountNull() { return IsNull("SubTotalAmount"); }
        }

        public class TigerposCatalogCartDataTable : EntityTable<TigerposCatalogCartRow>
        {
            public TigerposCatalogCartDataTable() : base("TigerposCatalogCart", "PurchaseGuid:Guid ShopCode DeliveryGuid:Guid Time:DateTime Qty:int Amount:decimal OrignAmount:decimal Gift")
            {
            }
        }

        public class TigerposCatalogCartRow : EntityRow
        {
            internal TigerposCatalogCartRow(DataRowBuilder builder) : base(builder)
            {
            }

            public Guid PurchaseGuid { get { return Get<Guid>("PurchaseGuid"); } set { this["PurchaseGuid"] = value; } }
            public string ShopCode { get { return Get<string>("ShopCode"); } set { this["ShopCode"] = value; } }
            public Guid DeliveryGuid { get { return Get<Guid>("DeliveryGuid"); } set { this["DeliveryGuid"] = value; } }
            public DateTime Time { get { return Get<DateTime>("Time"); } set { this["Time"] = value; } }
            public int Qty { get { return Get<int>("Qty"); } set { this["Qty"] = value; } }
            public decimal Amount { get { return Get<decimal>("Amount"); } set { this["Amount"] = value; } }
            public decimal OrignAmount { get { return Get<decimal>("OrignAmount"); } set { this["OrignAmount"] = value; } }
            public string Gift { get { return Get<string>("Gift"); } set { this["Gift"] = value; } }
        }

        public class TigerposCatalogCartDataDataTable : EntityTable<TigerposCatalogCartDataRow>
        {
            public TigerposCatalogCartDataDataTable() : base("TigerposCatalogCartData", "PurchaseGuid:Guid ProductID Qty:int Price:decimal OPrice:decimal")
            {
            }
        }

        public class TigerposCatalogCartDataRow : EntityRow
        {
            internal TigerposCatalogCartDataRow(DataRowBuilder builder) : base(builder)
            {
            }

            public Guid PurchaseGuid { get { return Get<Guid>("PurchaseGuid"); } set { this["PurchaseGuid"] = value; } }
            public string ProductID { get { return Get<string>("ProductID"); } set { this["ProductID"] = value; } }
            public int Qty { get { return Get<int>("Qty"); } set { this["Qty"] = value; } }
            public decimal Price { get { return Get<decimal>("Price"); } set { this["Price"] = value; } }
            public decimal OPrice { get { return Get<decimal>("OPrice"); } set { this["OPrice"] = value; } }
        }
    }
}

namespace Tiger.EShop.Entity.ShoppingCartDSTableAdapters
{
    /// <summary>
    /// Tigerpos 的企劃書 (门店电子目录交给收银的购物袋): 由浏览机器的购物车生成 (ECatalogueManager.Exchange)
    /// </summary>
    public class TigerposCatalogCartTableAdapter : EntityTableAdapter
    {
        private const string CartLines = "FROM ShoppingCart WHERE MachineGUID = @p1 AND MarketID = @p2 AND (@p3 = '' OR BrandID IS NULL OR BrandID = @p3) " +
            "AND Type IN ('G', 'X', 'B') AND IFNULL(Cancel, '') <> 'Y' AND IFNULL(SoldOut, '') <> 'Y'";

        /// <summary>
        /// 把机器购物车中的有效商品 (G、X、B, 未取消、未售完) 记为某店的企劃書: 明细按商品合计, 其余行 (赠品) 记入 Gift; 返回明细行数
        /// </summary>
        public int InsertFromShoppingCart(Guid purchaseGuid, Guid machineGUID, string marketID, string brandID, string shopCode, Guid deliveryGuid, DateTime time)
        {
            object[] values = { purchaseGuid, machineGUID, marketID, brandID ?? string.Empty, shopCode, deliveryGuid, time };
            int lines = Execute("INSERT INTO TigerposCatalogCartData (PurchaseGuid, ProductID, Qty, Price, OPrice) " +
                "SELECT @p0, ProductID, SUM(Qty), MAX(NewPrice), MAX(OriginPrice) " + CartLines + " GROUP BY ProductID", values);
            if (lines == 0)
                return 0;
            Execute("INSERT INTO TigerposCatalogCart (PurchaseGuid, ShopCode, DeliveryGuid, Time, Qty, Amount, OrignAmount, Gift) " +
                "SELECT @p0, @p4, @p5, @p6, SUM(Qty), SUM(IFNULL(SubTotalAmount, NewPrice * Qty)), SUM(OriginPrice * Qty), " +
                "(SELECT IFNULL(GROUP_CONCAT(g.ProductID ORDER BY g.Sequence), '') FROM ShoppingCart g WHERE g.MachineGUID = @p1 AND g.MarketID = @p2 " +
                "AND g.Type NOT IN ('G', 'X', 'B') AND IFNULL(g.Cancel, '') <> 'Y') " + CartLines, values);
            return lines;
        }
    }
}
