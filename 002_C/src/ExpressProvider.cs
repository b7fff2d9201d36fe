/*
 * Describes express providers and their per-province shipping costs as typed tables, and loads
 * them per market. Row properties read columns through Get<T> and write through the row indexer,
 * and each table passes its name and column list to the EntityTable base. Shipping cost rows reach
 * a market only through their provider, so ShippingCostTableAdapter joins ExpressProvider to
 * filter them. GetFreeShippingAmount reduces the cost rows of one province and customer type to a
 * single amount.
 */
using System;
using System.Data;

namespace Tiger.EShop.Entity
{
    /// <summary>
    /// 快递公司与运费
    /// </summary>
    public partial class ExpressProvider : EntityDataSet
    {
        /// <summary>
        /// The table names given to each table constructor must match the names the properties
        /// below look up in Tables, or those lookups return null.
        /// </summary>
        public ExpressProvider() : base("ExpressProvider", new ExpressProviderDataTable(), new ShippingCostDataTable())
        {
        }

        public ExpressProviderDataTable _ExpressProvider
        {
            get { return (ExpressProviderDataTable)Tables["ExpressProvider"]; }
        }

        public ShippingCostDataTable ShippingCost
        {
            get { return (ShippingCostDataTable)Tables["ShippingCost"]; }
        }

        public class ExpressProviderDataTable : EntityTable<ExpressProviderRow>
        {
            /// <summary>
            /// The key string names ProviderID, the one value FindByProviderID takes.
            /// </summary>
            public ExpressProviderDataTable() : base("ExpressProvider", "ProviderID:int MarketID ProviderName Sort:int", "ProviderID")
            {
            }

            public ExpressProviderRow FindByProviderID(int providerID) { return FindRow(providerID); }
        }

        public class ExpressProviderRow : EntityRow
        {
            internal ExpressProviderRow(DataRowBuilder builder) : base(builder)
            {
            }

            public int ProviderID { get { return Get<int>("ProviderID"); } set { this["ProviderID"] = value; } }
            public string MarketID { get { return Get<string>("MarketID"); } set { this["MarketID"] = value; } }
            public string ProviderName { get { return Get<string>("ProviderName"); } set { this["ProviderName"] = value; } }
            public int Sort { get { return Get<int>("Sort"); } set { this["Sort"] = value; } }
        }

        public class ShippingCostDataTable : EntityTable<ShippingCostRow>
        {
            /// <summary>
            /// The last string names the key columns in the same order as the FindBy method's
            /// arguments: one cost row per province, provider and customer type.
            /// </summary>
            public ShippingCostDataTable() : base("ShippingCost",
                "ProvinceID:int ProviderID:int RetailOrWholeSale BaseCostByAmount:decimal AdditionCostByAmount:decimal " +
                "BelowAmount:decimal BelowAmountCost:decimal MarketID LevelID", "ProvinceID ProviderID RetailOrWholeSale")
            {
            }

            public ShippingCostRow FindByProvinceIDProviderIDRetailOrWholeSale(int provinceID, int providerID, string retailOrWholeSale) { return FindRow(provinceID, providerID, retailOrWholeSale); }
        }

        public class ShippingCostRow : EntityRow
        {
            internal ShippingCostRow(DataRowBuilder builder) : base(builder)
            {
            }

            public int ProvinceID { get { return Get<int>("ProvinceID"); } set { this["ProvinceID"] = value; } }
            public int ProviderID { get { return Get<int>("ProviderID"); } set { this["ProviderID"] = value; } }
            public string RetailOrWholeSale { get { return Get<string>("RetailOrWholeSale"); } set { this["RetailOrWholeSale"] = value; } }
            public decimal BaseCostByAmount { get { return Get<decimal>("BaseCostByAmount"); } set { this["BaseCostByAmount"] = value; } }
            public decimal AdditionCostByAmount { get { return Get<decimal>("AdditionCostByAmount"); } set { this["AdditionCostByAmount"] = value; } }
            public decimal BelowAmount { get { return Get<decimal>("BelowAmount"); } set { this["BelowAmount"] = value; } }
            public decimal BelowAmountCost { get { return Get<decimal>("BelowAmountCost"); } set { this["BelowAmountCost"] = value; } }
        }
    }
}

namespace Tiger.EShop.Entity.ExpressProviderTableAdapters
{
    /// <summary>
    /// 快递公司
    /// </summary>
    public class ExpressProviderTableAdapter : EntityTableAdapter
    {
        public ExpressProvider.ExpressProviderDataTable GetDataByMarketID(string marketID)
        {
            // ProviderID breaks ties between providers with the same Sort value, so the order is
            // repeatable.
            return Query<ExpressProvider.ExpressProviderDataTable>("SELECT * FROM ExpressProvider WHERE MarketID = @p0 ORDER BY Sort, ProviderID", marketID);
        }
    }

    /// <summary>
    /// 运费
    /// </summary>
    public class ShippingCostTableAdapter : EntityTableAdapter
    {
        /// <summary>某市场各快递公司的运费</summary>
        public ExpressProvider.ShippingCostDataTable GetDataByMarketID(string marketID)
        {
            // Only c.* is selected so the result columns match ShippingCostDataTable; providers of
            // other markets drop out in the join.
            return Query<ExpressProvider.ShippingCostDataTable>("SELECT c.* FROM ShippingCost c JOIN ExpressProvider p ON p.ProviderID = c.ProviderID WHERE p.MarketID = @p0 ORDER BY c.ProvinceID, c.ProviderID", marketID);
        }

        /// <summary>某省某类顾客 (R 零售, W 批发, P 促销) 的免运费额度: 各快递公司中最低的免运费起点 (没有时为 0)</summary>
        public decimal GetFreeShippingAmount(int provinceID, string retailOrWholeSale)
        {
            // Rows with BelowAmount 0 are ignored: e.g. providers with 0, 199 and 99 give 99,
            // while zero rows alone leave MIN NULL for IFNULL to replace, so Scalar does not
            // return null here.
            return Convert.ToDecimal(Scalar("SELECT IFNULL(MIN(BelowAmount), 0) FROM ShippingCost WHERE ProvinceID = @p0 AND RetailOrWholeSale = @p1 AND BelowAmount > 0", provinceID, retailOrWholeSale));
        }
    }
}
