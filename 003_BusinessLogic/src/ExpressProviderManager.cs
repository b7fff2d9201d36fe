using System;
using Tiger.EShop.Entity;
using ExpressProviderTableAdapters = Tiger.EShop.Entity.ExpressProviderTableAdapters;

namespace Tiger.EShop.BusinessLogic
{
    /// <summary>
    /// 快递公司与运费
    /// </summary>
    public class ExpressProviderManager : BusinessLogicManager
    {
        private static ExpressProviderManager instance = null;
        private static readonly object padlock = new object();
        private static string _classid = "ExpressProviderManager";

        public static ExpressProviderManager Instance
        {
            get
            {
                lock (padlock)
                {
                    if (instance == null)
                    {
                        instance = new ExpressProviderManager();
                    }
                    return instance;
                }
            }
        }

        protected override string ClassKey
        {
            get
            {
                return base.ClassKey + '.' + _classid;
            }
        }

        /// <summary>
        /// 得到某市场的快递公司和它们各省的运费
        /// </summary>
        public ExpressProvider GetDSExpressProviderByMarket(string marketID)
        {
            // The key includes marketID, so each market caches its own dataset of providers and
            // per-province shipping costs.
            string k = ClassKey + ".GetDSExpressProviderByMarket__" + marketID;
            ExpressProvider ds = (ExpressProvider)LoadObjFromCache(k);
            if (ds == null)
            {
                ds = new ExpressProvider();
                // Merge copies the loaded rows into the new dataset's own typed tables, which are
                // read-only properties and cannot be assigned.
                ds._ExpressProvider.Merge(new ExpressProviderTableAdapters.ExpressProviderTableAdapter().GetDataByMarketID(marketID));
                ds.ShippingCost.Merge(new ExpressProviderTableAdapters.ShippingCostTableAdapter().GetDataByMarketID(marketID));
                SaveObjToCache(k, ds);
            }
            return ds;
        }

        /// <summary>
        /// 某省某类顾客 (R 零售, W 批发, P 促销) 的免运费额度: 订单金额达到它时免运费; 没有设定时为 0
        /// </summary>
        public decimal GetFreeShippingAmount(int provinceID, string retailOrWholeSale)
        {
            string k = ClassKey + ".GetFreeShippingAmount__" + provinceID + "__" + retailOrWholeSale;
            object amount = LoadObjFromCache(k);
            if (amount == null)
            {
                amount = new ExpressProviderTableAdapters.ShippingCostTableAdapter().GetFreeShippingAmount(provinceID, retailOrWholeSale);
                SaveObjToCache(k, amount);
            }
            return (decimal)amount;
        }
    }
}
