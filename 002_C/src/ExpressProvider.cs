using System;
using System.Data;

namespace Tiger.EShop.Entity
{
    /// <summary>
    /// 快递公司与运费
    /// </summary>
    public partial class ExpressProvider : EntityDataSet
    {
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
            public ShippingCostDataTable() : base("ShippingCost",
                "ProvinceID:int ProviderID:int RetailOrWholeSale BaseCostByAmount:decimal AdditionCostByAmount:decimal " +
                "BelowAmount:decimal BelowAmountCost:decimal", "ProvinceID ProviderID RetailOrWholeSale")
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
