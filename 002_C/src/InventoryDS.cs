/*
 * Reads SKU stock from several sources into typed tables: system stock summed per SKU and market,
 * quantities reserved per SKU and type, shop stock per city, and stock per distribution center.
 * TigerSystemInventoryTableAdapter builds both of its queries from one SQL template, and its
 * controlling figure subtracts the KeepInventory totals that KeepInventoryTableAdapter maintains.
 * Of these adapters, only KeepInventoryTableAdapter writes back.
 */
using System;
using System.Data;

namespace Tiger.EShop.Entity
{
    /// <summary>
    /// 库存
    /// </summary>
    public partial class InventoryDS : EntityDataSet
    {
        public InventoryDS() : base("InventoryDS",
            new KeepInventoryDataTable(), new ShopInventoryDataTable(), new TigerSystemInventoryDataTable(),
            new factCenterReferencedInventoryDataTable())
        {
        }

        public KeepInventoryDataTable KeepInventory
        {
            get { return (KeepInventoryDataTable)Tables["KeepInventory"]; }
        }

        public ShopInventoryDataTable ShopInventory
        {
            get { return (ShopInventoryDataTable)Tables["ShopInventory"]; }
        }

        public TigerSystemInventoryDataTable TigerSystemInventory
        {
            get { return (TigerSystemInventoryDataTable)Tables["TigerSystemInventory"]; }
        }

        public factCenterReferencedInventoryDataTable factCenterReferencedInventory
        {
            get { return (factCenterReferencedInventoryDataTable)Tables["factCenterReferencedInventory"]; }
        }

        public class KeepInventoryDataTable : EntityTable<KeepInventoryRow>
        {
            /// <summary>
            /// Key Sku Type: one reserved quantity per SKU and type, which GetControlling adds up
            /// across types.
            /// </summary>
            public KeepInventoryDataTable() : base("KeepInventory", "Sku Type:int Value:int", "Sku Type")
            {
            }

            public KeepInventoryRow NewKeepInventoryRow() { return (KeepInventoryRow)NewRow(); }
            public void AddKeepInventoryRow(KeepInventoryRow row) { Rows.Add(row); }
        }

        public class KeepInventoryRow : EntityRow
        {
            internal KeepInventoryRow(DataRowBuilder builder) : base(builder)
            {
            }

            public string Sku { get { return Get<string>("Sku"); } set { this["Sku"] = value; } }
            public int Type { get { return Get<int>("Type"); } set { this["Type"] = value; } }
            public int Value { get { return Get<int>("Value"); } set { this["Value"] = value; } }
        }

        public class ShopInventoryDataTable : EntityTable<ShopInventoryRow>
        {
            /// <summary>
            /// Shop, city and SKUN columns with no key; its adapter only reads.
            /// </summary>
            public ShopInventoryDataTable() : base("ShopInventory", "ShopID ShopName CityID:int Skun Qty:int")
            {
            }
        }

        public class ShopInventoryRow : EntityRow
        {
            internal ShopInventoryRow(DataRowBuilder builder) : base(builder)
            {
            }

            public string ShopID { get { return Get<string>("ShopID"); } set { this["ShopID"] = value; } }
            public string ShopName { get { return Get<string>("ShopName"); } set { this["ShopName"] = value; } }
            public int CityID { get { return Get<int>("CityID"); } set { this["CityID"] = value; } }
            public string Skun { get { return Get<string>("Skun"); } set { this["Skun"] = value; } }
            public int Qty { get { return Get<int>("Qty"); } set { this["Qty"] = value; } }
        }

        public class TigerSystemInventoryDataTable : EntityTable<TigerSystemInventoryRow>
        {
            /// <summary>
            /// Available is filled from the expression in Totals, not read from a table column.
            /// </summary>
            public TigerSystemInventoryDataTable() : base("TigerSystemInventory", "SKU MarketID OnHand:int Reserved:int Available:int")
            {
            }
        }

        public class TigerSystemInventoryRow : EntityRow
        {
            internal TigerSystemInventoryRow(DataRowBuilder builder) : base(builder)
            {
            }

            public string SKU { get { return Get<string>("SKU"); } set { this["SKU"] = value; } }
            public string MarketID { get { return Get<string>("MarketID"); } set { this["MarketID"] = value; } }
            public int OnHand { get { return Get<int>("OnHand"); } set { this["OnHand"] = value; } }
            public int Reserved { get { return Get<int>("Reserved"); } set { this["Reserved"] = value; } }
            public int Available { get { return Get<int>("Available"); } set { this["Available"] = value; } }
        }

        public class factCenterReferencedInventoryDataTable : EntityTable<factCenterReferencedInventoryRow>
        {
            public factCenterReferencedInventoryDataTable() : base("factCenterReferencedInventory", "SKU CenterID Qty:int")
            {
            }
        }

        public class factCenterReferencedInventoryRow : EntityRow
        {
            internal factCenterReferencedInventoryRow(DataRowBuilder builder) : base(builder)
            {
            }

            public string SKU { get { return Get<string>("SKU"); } set { this["SKU"] = value; } }
            public string CenterID { get { return Get<string>("CenterID"); } set { this["CenterID"] = value; } }
            public int Qty { get { return Get<int>("Qty"); } set { this["Qty"] = value; } }
        }
    }
}

namespace Tiger.EShop.Entity.InventoryDSTableAdapters
{
    /// <summary>
    /// 系统库存: 每个 SKU 每个市场的在手、已占用和可用数 (各库位相加)
    /// </summary>
    public class TigerSystemInventoryTableAdapter : EntityTableAdapter
    {
        /// <summary>
        /// {0} is an extra amount subtracted from the summed stock and {1} an optional WHERE
        /// clause, and GREATEST keeps Available at 0 or above; e.g. two rows of a SKU with OnHand
        /// 10 and 5, Reserved 4 and a deduction of 3 give 15 - 4 - 3 = 8, while a deduction of 20
        /// gives -9, returned as 0.
        /// </summary>
        private const string Totals = "SELECT i.SKU, i.MarketID, SUM(i.OnHand) AS OnHand, SUM(i.Reserved) AS Reserved, " +
            "GREATEST(SUM(i.OnHand) - SUM(i.Reserved) - {0}, 0) AS Available FROM TigerSystemInventory i {1} GROUP BY i.SKU, i.MarketID ORDER BY i.SKU, i.MarketID";

        /// <summary>所有 SKU 的库存; 可用 = 在手 - 占用</summary>
        public InventoryDS.TigerSystemInventoryDataTable GetData()
        {
            // Passing "0" and "" turns off the deduction and the filter, so all SKUs and markets
            // are returned.
            return Query<InventoryDS.TigerSystemInventoryDataTable>(string.Format(Totals, "0", ""));
        }

        /// <summary>一个 SKU 的管控库存: 可用数再扣掉为它保留的数量 (KeepInventory 各类型相加), 不小于 0</summary>
        public InventoryDS.TigerSystemInventoryDataTable GetControlling(string sku)
        {
            // The correlated subquery totals all KeepInventory types for the row's SKU, with
            // IFNULL making it 0 when there are none, and the same amount is taken from each
            // market's row; the SKU is the only value, so it binds to @p0 in the WHERE clause.
            return Query<InventoryDS.TigerSystemInventoryDataTable>(string.Format(Totals,
                "IFNULL((SELECT SUM(k.Value) FROM KeepInventory k WHERE k.Sku = i.SKU), 0)", "WHERE i.SKU = @p0"), sku);
        }
    }

    /// <summary>
    /// 为 SKU 保留的库存 (按类型)
    /// </summary>
    public class KeepInventoryTableAdapter : EntityTableAdapter
    {
        public InventoryDS.KeepInventoryDataTable GetDataBySkuType(string sku, int type)
        {
            // Filters on both key columns of the table.
            return Query<InventoryDS.KeepInventoryDataTable>("SELECT * FROM KeepInventory WHERE Sku = @p0 AND Type = @p1", sku, type);
        }

        /// <summary>
        /// Callers can change Value on a fetched row or add a new row, then pass the table here to
        /// save it.
        /// </summary>
        public int Update(InventoryDS.KeepInventoryDataTable table) { return UpdateTable(table); }
    }

    /// <summary>
    /// 门店库存
    /// </summary>
    public class ShopInventoryTableAdapter : EntityTableAdapter
    {
        /// <summary>某城市里有此 SKUN 现货的门店, 存货多的在前</summary>
        public int Fill(InventoryDS.ShopInventoryDataTable table, int city, string skun)
        {
            // Shops with zero or negative Qty are excluded, and equal quantities are ordered by
            // ShopID.
            return FillTable(table, "SELECT * FROM ShopInventory WHERE CityID = @p0 AND Skun = @p1 AND Qty > 0 ORDER BY Qty DESC, ShopID", city, skun);
        }
    }

    /// <summary>
    /// 各配送中心的 SKU 库存
    /// </summary>
    public class factCenterReferencedInventoryTableAdapter : EntityTableAdapter
    {
        /// <summary>一个 SKU 在各配送中心的库存</summary>
        public InventoryDS.factCenterReferencedInventoryDataTable GetControllingInvy(string sku)
        {
            // Reads from InventoryDS_factCenterReferencedInventory, a source named unlike the
            // DataTable; the fill matches result columns by name, so SKU, CenterID and Qty must
            // keep these names.
            return Query<InventoryDS.factCenterReferencedInventoryDataTable>("SELECT * FROM InventoryDS_factCenterReferencedInventory WHERE SKU = @p0 ORDER BY CenterID", sku);
        }
    }
}
