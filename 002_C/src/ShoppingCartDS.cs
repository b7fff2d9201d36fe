/*
 * Defines a typed data set of four cart tables and the adapters that fill and write them with SQL.
 * Cart lines for a MachineGUID and market are read through one shared query, Priced, which joins
 * each line to its member-level and general prices and to stock, and leaves the subtotal null for
 * the caller to fill. AddOrMerge and DeleteByMachineGUID change stored lines directly.
 * InsertFromShoppingCart reuses Priced, with an empty level and no WWS flag, to copy the cart's
 * valid lines into a detail table and then write one summary row. Promotion codes entered in the
 * cart are kept in a separate table by machine and market.
 */
using System;
using System.Data;

namespace Tiger.EShop.Entity
{
    /// <summary>
    /// 购物车
    /// </summary>
    public partial class ShoppingCartDS : EntityDataSet
    {
        /// <summary>
        /// Registers the four tables under the names their constructors pass to the base class; the
        /// properties below look each table up by that same string, so a name changed in one place
        /// but not the other breaks the getter.
        /// </summary>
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
            /// <summary>
            /// The column list is space separated; a ":Type" suffix sets the type, and the columns
            /// with no suffix are the ones the row class reads and writes as strings.
            /// </summary>
            public PromotionCodeInShoppingCartDataTable() : base("PromotionCodeInShoppingCart", "MachineGUID:Guid MarketID BrandID PromotionCode CreateDate:DateTime")
            {
            }

            /// <summary>
            /// The new row is built from this table's columns but belongs to the table only after
            /// AddPromotionCodeInShoppingCartRow; the cast relies on the table creating
            /// PromotionCodeInShoppingCartRow instances.
            /// </summary>
            public PromotionCodeInShoppingCartRow NewPromotionCodeInShoppingCartRow() { return (PromotionCodeInShoppingCartRow)NewRow(); }
            public void AddPromotionCodeInShoppingCartRow(PromotionCodeInShoppingCartRow row) { Rows.Add(row); }
        }

        public class PromotionCodeInShoppingCartRow : EntityRow
        {
            /// <summary>
            /// Rows are built only by their table through a DataRowBuilder, which is why callers go
            /// through NewPromotionCodeInShoppingCartRow instead.
            /// </summary>
            internal PromotionCodeInShoppingCartRow(DataRowBuilder builder) : base(builder)
            {
            }

            /// <summary>
            /// Each property reads and writes the column of the same name, so property names and
            /// the constructor's column list must keep the same spelling.
            /// </summary>
            public Guid MachineGUID { get { return Get<Guid>("MachineGUID"); } set { this["MachineGUID"] = value; } }
            public string MarketID { get { return Get<string>("MarketID"); } set { this["MarketID"] = value; } }
            public string BrandID { get { return Get<string>("BrandID"); } set { this["BrandID"] = value; } }
            public string PromotionCode { get { return Get<string>("PromotionCode"); } set { this["PromotionCode"] = value; } }
            public DateTime CreateDate { get { return Get<DateTime>("CreateDate"); } set { this["CreateDate"] = value; } }
        }

        public class ShoppingCartDataTable : EntityTable<ShoppingCartRow>
        {
            /// <summary>
            /// These columns match, by name, the select list of ShoppingCartTableAdapter.Priced, so
            /// a column added here also has to be produced by that query.
            /// </summary>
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
            /// <summary>
            /// Rows loaded by GetDataByMachineGUID come back with SubTotalAmount null, because the
            /// query selects NULL for it; this stays true until something sets the subtotal on the
            /// row.
            /// </summary>
            public bool IsSubTotalAmountNull() { return IsNull("SubTotalAmount"); }
        }

        public class TigerposCatalogCartDataTable : EntityTable<TigerposCatalogCartRow>
        {
            /// <summary>
            /// InsertFromShoppingCart writes one row here per call: Qty, Amount and OrignAmount are
            /// totals over the copied lines, and Gift holds the cart's other product IDs joined by
            /// GROUP_CONCAT.
            /// </summary>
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
            /// <summary>
            /// One row per ProductID for a PurchaseGuid; Price and OPrice come from the cart's
            /// NewPrice and OriginPrice.
            /// </summary>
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
    /// 购物车: 行连同按市场、会员级别算出的价格、积分和缺货标记
    /// </summary>
    public class ShoppingCartTableAdapter : EntityTableAdapter
    {
        // 价格 (按 SKU 前 11 位的款色): 先取会员级别的价格, 没有时取通用价格 (级别为空); 缺货: 销售商品的在库数 (ProductOnhand) 不够
        internal const string Priced =
            "SELECT c.MachineGUID, c.MarketID, c.BrandID, c.Sequence, c.ProductID, c.Type, c.Qty, c.ShipTo, " +
            "IFNULL(COALESCE(pl.OriPrice, p.OriPrice), 0) AS OriginPrice, " +
            "IFNULL(CASE WHEN c.Type IN ('P', 'T', 'C') THEN 0 " +
            "WHEN @p3 = 1 AND COALESCE(pl.WWSPrice, p.WWSPrice) IS NOT NULL THEN COALESCE(pl.WWSPrice, p.WWSPrice) " +
            "WHEN c.Type = 'B' AND COALESCE(pl.BackOrderPrice, p.BackOrderPrice) IS NOT NULL THEN COALESCE(pl.BackOrderPrice, p.BackOrderPrice) " +
            "ELSE COALESCE(pl.CurPrice, p.CurPrice, pl.OriPrice, p.OriPrice) END, 0) AS NewPrice, " +
            "NULL AS SubTotalAmount, " +
            "IFNULL(CASE WHEN c.Type IN ('P', 'T', 'C') THEN 0 ELSE COALESCE(pl.AlipayPrice, p.AlipayPrice, pl.CurPrice, p.CurPrice, pl.OriPrice, p.OriPrice) END, 0) * c.Qty AS AlipaySubTotalAmount, " +
            "CASE WHEN c.Type IN ('T', 'C') THEN IFNULL(COALESCE(pl.Point, p.Point), 0) * c.Qty ELSE 0 END AS SubTotalPoint, " +
            "IFNULL(c.PromationID, '') AS PromationID, " +
            "CASE WHEN c.Type IN ('G', 'X') AND IFNULL(o.Onhand, 0) < c.Qty THEN 'Y' ELSE 'N' END AS SoldOut, c.Cancel " +
            "FROM ShoppingCart c " +
            "LEFT JOIN Price p ON p.StyleID = LEFT(c.ProductID, 11) AND p.MarketID = c.MarketID AND p.UserLevelID = '' " +
            "LEFT JOIN Price pl ON pl.StyleID = LEFT(c.ProductID, 11) AND pl.MarketID = c.MarketID AND pl.UserLevelID = @p2 AND @p2 <> '' " +
            "LEFT JOIN ProductOnhand o ON o.MarketID = c.MarketID AND CONCAT(o.StyleID, o.ColorID, o.SizeID) = c.ProductID " +
            "WHERE c.MachineGUID = @p0 AND c.MarketID = @p1 ORDER BY c.Sequence";

        /// <summary>某浏览器在某市场的购物车 (算好价格; 小计由调用方在用了推广码之后再算)</summary>
        public ShoppingCartDS.ShoppingCartDataTable GetDataByMachineGUID(Guid machineGUID, string marketID, string levelID, bool isWWS)
        {
            // Arguments fill @p0–@p3 in order: a null levelID becomes '', which stops the
            // member-level Price join matching, so only general prices apply; isWWS becomes 1 or
            // 0. Priced gives types P, T and C price 0, else the WWS price when flagged, the
            // back-order price for type B, then current and original price, member level first at
            // each step. Example: Type G, Qty 2, no level row, general CurPrice 80, OriPrice 100,
            // no AlipayPrice → NewPrice 80, OriginPrice 100, AlipaySubTotalAmount 160. SoldOut is
            // 'Y' only for G or X lines with stock below Qty, missing stock counting as 0.
            return Query<ShoppingCartDS.ShoppingCartDataTable>(Priced, machineGUID, marketID, levelID ?? string.Empty, isWWS ? 1 : 0);
        }

        /// <summary>购物车中最大的顺序号 (空车为 0)</summary>
        public int GetMaxSequence(Guid machineGUID, string marketID)
        {
            // IFNULL turns the MAX of an empty cart into 0; only this machine and market are
            // counted, so sequences run per market.
            return Convert.ToInt32(Scalar("SELECT IFNULL(MAX(Sequence), 0) FROM ShoppingCart WHERE MachineGUID = @p0 AND MarketID = @p1", machineGUID, marketID));
        }

        /// <summary>同一商品、同一类型、同一收件人已在车中时加数量, 否则加一行; 返回该行的顺序号</summary>
        public int AddOrMerge(Guid machineGUID, string marketID, string brandID, int sequence, string productID, string type, int qty, string shipTo, string promotionID)
        {
            // Looks for a line to merge into: same product, type, ShipTo and PromationID, with
            // null and '' treated as equal, and Cancel not 'X'; when several match, the lowest
            // Sequence wins.
            object seq = Scalar("SELECT Sequence FROM ShoppingCart WHERE MachineGUID = @p0 AND MarketID = @p1 AND ProductID = @p2 AND Type = @p3 " +
                "AND IFNULL(ShipTo, '') = IFNULL(@p4, '') AND IFNULL(PromationID, '') = IFNULL(@p5, '') AND IFNULL(Cancel, '') <> 'X' ORDER BY Sequence LIMIT 1",
                machineGUID, marketID, productID, type, shipTo, promotionID);
            // A null result means no such line; on the merge branch the brandID and sequence
            // passed in are not used.
            if (seq != null)
            {
                // Adds to the stored quantity instead of overwriting it, so a qty of 3 on a line
                // holding 2 leaves 5.
                Execute("UPDATE ShoppingCart SET Qty = Qty + @p3 WHERE MachineGUID = @p0 AND MarketID = @p1 AND Sequence = @p2", machineGUID, marketID, seq, qty);
                return Convert.ToInt32(seq);
            }
            int max = GetMaxSequence(machineGUID, marketID);
            // Places the new line after every existing one: with a max of 3, a requested sequence
            // of 2 becomes 4, while 7 is kept.
            if (sequence <= max)
                sequence = max + 1;
            // New lines start with SoldOut 'N' and an empty Cancel; readers through Priced see a
            // SoldOut recomputed from stock, not this stored value.
            Execute("INSERT INTO ShoppingCart (MachineGUID, MarketID, BrandID, Sequence, ProductID, Type, Qty, ShipTo, PromationID, SoldOut, Cancel) " +
                "VALUES (@p0, @p1, @p2, @p3, @p4, @p5, @p6, @p7, @p8, 'N', '')", machineGUID, marketID, brandID, sequence, productID, type, qty, shipTo, promotionID);
            return sequence;
        }

        public int Update(ShoppingCartDS.ShoppingCartDataTable table) { return UpdateTable(table); }

        public int DeleteByMachineGUID(Guid machineGUID, string marketID)
        {
            // Removes every line of one machine in one market only, returning the number of rows
            // removed; lines in other markets stay.
            return Execute("DELETE FROM ShoppingCart WHERE MachineGUID = @p0 AND MarketID = @p1", machineGUID, marketID);
        }
    }

    /// <summary>
    /// 购物车里输入的推广码
    /// </summary>
    public class PromotionCodeInShoppingCartTableAdapter : EntityTableAdapter
    {
        public ShoppingCartDS.PromotionCodeInShoppingCartDataTable GetDataByMachineGUID(Guid machineGUID, string marketID)
        {
            // Newest code first, limited to one market, unlike GetLastPromotionCode, which looks
            // across markets.
            return Query<ShoppingCartDS.PromotionCodeInShoppingCartDataTable>("SELECT * FROM PromotionCodeInShoppingCart WHERE MachineGUID = @p0 AND MarketID = @p1 ORDER BY CreateDate DESC", machineGUID, marketID);
        }

        /// <summary>某浏览器 (不分市场) 最近输入的推广码, 没有时为 null</summary>
        public object GetLastPromotionCode(Guid machineGUID)
        {
            return Scalar("SELECT PromotionCode FROM PromotionCodeInShoppingCart WHERE MachineGUID = @p0 ORDER BY CreateDate DESC LIMIT 1", machineGUID);
        }

        public int Update(ShoppingCartDS.PromotionCodeInShoppingCartDataTable table) { return UpdateTable(table); }

        public int DeleteByMachineGUID(Guid machineGUID, string marketID)
        {
            // Clears codes for one market only; the same machine's codes in other markets remain
            // visible to GetLastPromotionCode.
            return Execute("DELETE FROM PromotionCodeInShoppingCart WHERE MachineGUID = @p0 AND MarketID = @p1", machineGUID, marketID);
        }
    }

    /// <summary>
    /// Tigerpos 企划书 (门店为顾客配好的购物车) 与其商品
    /// </summary>
    public class TigerposCatalogCartTableAdapter : EntityTableAdapter
    {
        public ShoppingCartDS.TigerposCatalogCartDataTable GetDataByShopCode(string shopCode)
        {
            return Query<ShoppingCartDS.TigerposCatalogCartDataTable>("SELECT * FROM TigerposCatalogCart WHERE ShopCode = @p0 ORDER BY Time DESC", shopCode);
        }

        // 机器购物车中有效的商品 (G、X、B, 未取消、未售完), 按通用价格算价
        private const string CartLines = "FROM (" + ShoppingCartTableAdapter.Priced + ") c WHERE (@p5 = '' OR c.BrandID IS NULL OR c.BrandID = @p5) " +
            "AND c.Type IN ('G', 'X', 'B') AND IFNULL(c.Cancel, '') <> 'X' AND c.SoldOut <> 'Y'";

        /// <summary>
        /// 把机器购物车中的有效商品记为某店的企劃書 (ECatalogueManager.Exchange): 明细按商品合计, 其余行 (赠品) 记入 Gift; 返回明细行数
        /// </summary>
        public int InsertFromShoppingCart(Guid purchaseGuid, Guid machineGUID, string marketID, string brandID, string shopCode, Guid deliveryGuid, DateTime time)
        {
            // Positions match the parameters Priced and CartLines expect: @p2 '' and @p3 0 force
            // general, non-WWS prices; @p4 is the purchase; @p5 is the brand filter, where ''
            // (also from a null brandID) lets every brand through and lines with a null BrandID
            // always pass; @p6 to @p8 feed only the summary insert.
            object[] values = { machineGUID, marketID, string.Empty, 0, purchaseGuid, brandID ?? string.Empty, shopCode, deliveryGuid, time };
            // Writes one detail row per product from the G, X and B lines that are neither
            // cancelled nor sold out: two lines of one product with Qty 1 and 2 at NewPrice 80
            // become Qty 3, Price 80, and MAX takes the higher price when the lines differ.
            int lines = Execute("INSERT INTO TigerposCatalogCartData (PurchaseGuid, ProductID, Qty, Price, OPrice) " +
                "SELECT @p4, ProductID, SUM(Qty), MAX(NewPrice), MAX(OriginPrice) " + CartLines + " GROUP BY ProductID", values);
            // With no valid lines no summary row is written and 0 is returned.
            if (lines == 0)
                return 0;
            // Without GROUP BY this aggregate yields one row, with totals taken per cart line, so
            // the example above gives Qty 3 and Amount 240. Gift lists, in Sequence order, the
            // product IDs of the other non-cancelled lines, read from ShoppingCart without the
            // brand filter, or '' when there are none.
            Execute("INSERT INTO TigerposCatalogCart (PurchaseGuid, ShopCode, DeliveryGuid, Time, Qty, Amount, OrignAmount, Gift) " +
                "SELECT @p4, @p6, @p7, @p8, SUM(Qty), SUM(NewPrice * Qty), SUM(OriginPrice * Qty), " +
                "(SELECT IFNULL(GROUP_CONCAT(g.ProductID ORDER BY g.Sequence), '') FROM ShoppingCart g WHERE g.MachineGUID = @p0 AND g.MarketID = @p1 " +
                "AND g.Type NOT IN ('G', 'X', 'B') AND IFNULL(g.Cancel, '') <> 'X') " + CartLines, values);
            // The count is of distinct products, not of cart lines.
            return lines;
        }
    }

    /// <summary>
    /// Reads back, by PurchaseGuid, the detail rows that InsertFromShoppingCart writes.
    /// </summary>
    public class TigerposCatalogCartDataTableAdapter : EntityTableAdapter
    {
        public ShoppingCartDS.TigerposCatalogCartDataDataTable GetDataByPurchaseGuid(Guid purchaseGuid)
        {
            return Query<ShoppingCartDS.TigerposCatalogCartDataDataTable>("SELECT * FROM TigerposCatalogCartData WHERE PurchaseGuid = @p0 ORDER BY ProductID", purchaseGuid);
        }
    }
}
