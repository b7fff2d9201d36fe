/*
 * Caches promotion code, usage log, campaign, promotion, detail and scope tables. Each one is
 * loaded through its table adapter on a miss and saved under ClassKey plus the method name and
 * arguments. Writes go through the adapters and then clear cache entries. Update and the Refresh
 * overloads rebuild the exact getter keys, so those key formats must stay in step. The Update*
 * methods pass a shared key start to RemoveObjAllFromCache. GetPromotionDS gathers a code's
 * library rows and a customer's usage log into one dataset.
 */
using System;
using System.Data;
using System.Web;
using System.Data.SqlClient;

using Tiger.EShop.Entity;
using Tiger.EShop.Entity.PromotionDSTableAdapters;

namespace Tiger.EShop.BusinessLogic
{
    public class PromotionManager: BusinessLogicManager
    {
        #region Constructor and Initiliazation Members...
        private static PromotionManager instance = null;
        private static readonly object padlock = new object();
        private static string _classid = "PromotionManager";
        /// <summary>
        /// The instance is created inside the lock, so concurrent first calls still get a single
        /// object. Every access takes the lock.
        /// </summary>
        public static PromotionManager Instance
        {
            get
            {
                lock (padlock)
                {
                    if (instance == null)
                    {
                        instance = new PromotionManager();
                    }
                    return instance;
                }
            }
        }
        #endregion

        protected override string ClassKey
        {
            get
            {
                // Adds this class's ID to the base key, so every key here starts apart from other
                // managers' keys.
                return base.ClassKey + "."+_classid;
            }
        }

        #region 支付相关函数
        public PromotionDS GetPromotionDS(string promotionCode, Guid customerGUID, string marketID)
        {
            PromotionDS dsReturn = new PromotionDS();

            // Merge adds copies of the cached rows to the new dataset's tables, so edits to the
            // returned dataset do not reach the cached tables.
            dsReturn.PromotionCodeLib.Merge(GetDTPromotionCodeLib( promotionCode, marketID));
            dsReturn.UsedPromotionCodeLog.Merge(GetDTUsedPromotionCodeLog(customerGUID));
            return dsReturn;
        }
        public void Update(PromotionDS promotionDS, Guid customerGUID, string marketID)
        {
            UsedPromotionCodeLogTableAdapter adapter = new UsedPromotionCodeLogTableAdapter();
            // The adapter applies each row's pending insert, update or delete to the usage log.
            adapter.Update(promotionDS.UsedPromotionCodeLog);

            // Only the customer's usage-log entry is evicted; the cached code library for the
            // promotion stays as it was.
            Refresh(customerGUID);
        }
        public void UpdatePromotion(PromotionDS.PromotionDataTable dt)
        {
            PromotionTableAdapter ta = new PromotionTableAdapter();
            ta.Update(dt);

            string cachekey = ClassKey + ".GetDTPromotion";
            RemoveObjAllFromCache(cachekey);
        }
        public void UpdatePromotionDetail(PromotionDS.PromotionDetailDataTable dt)
        {
            PromotionDetailTableAdapter ta = new PromotionDetailTableAdapter();
            ta.Update(dt);

            // The key stops at the "__" before the brand, market and promotion parts that
            // GetDTPromotionDetail adds. It names the shared start of every detail entry rather
            // than one entry.
            string cachekey = ClassKey + ".GetDTPromotionDetail__";
            RemoveObjAllFromCache(cachekey);
        }
        public void UpdateScope(PromotionDS.ScopeDataTable dt)
        {
            ScopeTableAdapter ta = new ScopeTableAdapter();
            ta.Update(dt);

            string cachekey = ClassKey + ".GetDTScope";
            RemoveObjAllFromCache(cachekey);
        }
        #endregion

        #region Refresh Cache

        public void Refresh(string promotionCode, Guid customerGUID, string marketID)
        {
            // Must match the key GetDTPromotionCodeLib builds, or the stale table would stay
            // cached.
            string cachekey = ClassKey + ".GetDTPromotionCodeLib__" + promotionCode + "__" + marketID;
            RemoveObjFromCache(cachekey);

            Refresh(customerGUID);
        }
        public void Refresh(Guid customerGUID)
        {
            string cachekey = ClassKey + ".GetDTUsedPromotionCodeLog__" + customerGUID.ToString();
            RemoveObjFromCache(cachekey);
        }

        #endregion

        #region DataSet and DataTable

        public PromotionDS.PromotionCodeLibDataTable GetDTPromotionCodeLib(string promotionCode, string marketID)
        {
            string cachekey = ClassKey + ".GetDTPromotionCodeLib__" + promotionCode + "__" + marketID;
            PromotionDS.PromotionCodeLibDataTable dt = (PromotionDS.PromotionCodeLibDataTable)LoadObjFromCache(cachekey);

            if (dt == null)
            {
                PromotionCodeLibTableAdapter adapter = new PromotionCodeLibTableAdapter();
                // The brand comes from the settings' RunningBrand, not a parameter. That is why
                // the cache key holds only the code and market.
                dt = adapter.GetDataByPromotionCode(Tiger.EShop.BusinessLogic.Properties.Settings.Default.RunningBrand, marketID, promotionCode);
                SaveObjToCache(cachekey, dt);
            }
            return dt;
        }
        public string CheckPromotionCode(string brand, string market, string promotionCode, string password)
        {
            PromotionCodeLibTableAdapter adapter = new PromotionCodeLibTableAdapter();

            // Not cached; each check queries the database and returns the adapter's scalar result
            // as text.
            return adapter.CheckPromotionCode(brand, market, promotionCode, password).ToString();
        }

        protected PromotionDS.UsedPromotionCodeLogDataTable GetDTUsedPromotionCodeLog(Guid customerGUID)
        {
            // Keyed by the customer's GUID text; Refresh(Guid) and Update build the same key to
            // evict it.
            string cachekey = ClassKey + ".GetDTUsedPromotionCodeLog__" + customerGUID.ToString();
            PromotionDS.UsedPromotionCodeLogDataTable dt = (PromotionDS.UsedPromotionCodeLogDataTable)LoadObjFromCache(cachekey);

            if (dt == null)
            {
                UsedPromotionCodeLogTableAdapter adapter = new UsedPromotionCodeLogTableAdapter();
                dt = adapter.GetDataByCustomerGUID(customerGUID);
                SaveObjToCache(cachekey, dt);
            }
            return dt;
        }
        protected PromotionDS.CampaignDataTable GetDTCampaign()
        {
            string cachekey = ClassKey + ".GetDTCampaign";
            PromotionDS.CampaignDataTable dt = (PromotionDS.CampaignDataTable)LoadObjFromCache(cachekey);

            if (dt == null)
            {
                CampaignTableAdapter adapter = new CampaignTableAdapter();
                dt = adapter.GetData();
                SaveObjToCache(cachekey, dt);
            }
            return dt;
        }
        public PromotionDS.CampaignDataTable GetDTCampaign(string marketID)
        {
            PromotionDS.CampaignDataTable dt = new PromotionDS.CampaignDataTable();
            // Filters the fully cached campaign table by market, oldest CreateDate first.
            PromotionDS.CampaignRow[] rows = (PromotionDS.CampaignRow[])GetDTCampaign().Select(string.Format("MarketID='{0}'", marketID), "CreateDate");
            foreach (PromotionDS.CampaignRow row in rows)
            {
                // ImportRow copies each row into the new table, so callers cannot alter the cached
                // campaigns.
                dt.ImportRow(row);
            }
            return dt;
        }
        public PromotionDS.PromotionDataTable GetDTPromotion()
        {
            string cachekey = ClassKey + ".GetDTPromotion";
            PromotionDS.PromotionDataTable dt = (PromotionDS.PromotionDataTable)LoadObjFromCache(cachekey);

            if (dt == null)
            {
                PromotionTableAdapter adapter = new PromotionTableAdapter();
                dt = adapter.GetData();
                SaveObjToCache(cachekey, dt);
            }
            return dt;
        }
        public PromotionDS.PromotionDetailDataTable GetDTPromotionDetail(string brandID, string marketID, string promotionID)
        {
            // Each brand, market and promotion combination gets its own entry.
            // UpdatePromotionDetail targets all of them through their shared key start.
            string cachekey = ClassKey + ".GetDTPromotionDetail__" + brandID + "__" + marketID + "__" + promotionID;
            PromotionDS.PromotionDetailDataTable dt = (PromotionDS.PromotionDetailDataTable)LoadObjFromCache(cachekey);

            if (dt == null)
            {
                PromotionDetailTableAdapter adapter = new PromotionDetailTableAdapter();
                dt = adapter.GetDataByPromotionID(brandID, marketID, promotionID);
                SaveObjToCache(cachekey, dt);
            }
            return dt;
        }
        public PromotionDS.ScopeDataTable GetDTScope()
        {
            string cachekey = ClassKey + ".GetDTScope";
            PromotionDS.ScopeDataTable dt = (PromotionDS.ScopeDataTable)LoadObjFromCache(cachekey);

            if (dt == null)
            {
                ScopeTableAdapter adapter = new ScopeTableAdapter();
                dt = adapter.GetData();
                SaveObjToCache(cachekey, dt);
            }
            return dt;
        }

        #endregion
    }
}
