using System;
using Tiger.EShop.Entity;
using Tiger.EShop.Entity.BrandDSTableAdapters;

namespace Tiger.EShop.BusinessLogic
{
    /// <summary>
    /// 品牌管理
    /// </summary>
    public class BrandManager : BusinessLogicManager
    {
        /// <summary>
        /// Created on first read under padlock, and checked inside the lock on every read, so two
        /// first callers never build two instances.
        /// </summary>
        private static BrandManager instance = null;
        private static readonly object padlock = new object();
        private static string _classid = "BrandManager";

        /// <summary>
        /// BrandManager的实例
        /// </summary>
        public static BrandManager Instance
        {
            get
            {
                lock (padlock)
                {
                    if (instance == null)
                        instance = new BrandManager();
                    return instance;
                }
            }
        }

        protected override string ClassKey
        {
            // Cache keys of this class start with the base key plus ".BrandManager", which keeps
            // them apart from other managers' entries.
            get { return base.ClassKey + '.' + _classid; }
        }

        /// <summary>
        /// 所有品牌及其位 (缓存)
        /// </summary>
        public BrandDS.BrandDataTable GetDTBrands()
        {
            string k = ClassKey + ".Brands";
            BrandDS.BrandDataTable dt = (BrandDS.BrandDataTable)LoadObjFromCache(k);
            // On a miss the whole Brand table is loaded once and stored under k; later calls get
            // the cached table.
            if (dt == null)
            {
                dt = new BrandDS().Brand;
                new BrandTableAdapter().Fill(dt);
                SaveObjToCache(k, dt);
            }
            return dt;
        }
    }
}
