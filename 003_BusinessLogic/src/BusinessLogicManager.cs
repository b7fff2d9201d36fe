using System;

namespace Tiger.EShop.BusinessLogic
{
    /// <summary>
    /// 所有业务逻辑处理类的基类
    /// </summary>
    public class BusinessLogicManager
    {
        /// <summary>
        /// 当前运行品牌
        /// </summary>
        protected string _Bran = Properties.Settings.Default.RunningBrand;
        /// <summary>
        /// 当前运行市场
        /// </summary>
        protected string _Makt = Properties.Settings.Default.RunningMarket;
        private static string _classId = "TigerEshop.BusinessLogic";//类的运行标识,仅用于当前类的静态方法缓存记录

        #region Cache Management
        /// <summary>
        /// Each manager owns its own CacheEntity, so keys it stores get the suffix
        /// "__BusinessLogic". All instances share HttpRuntime.Cache, so any manager saving under
        /// the same key overwrites the entry.
        /// </summary>
        private CacheEntity cache = new CacheEntity("BusinessLogic");
        /// <summary>
        /// 缓存过期时间(分钟)
        /// </summary>
        protected virtual int CachexpireMinutes
        {
            get { return cache.CachexpireMinutes; }
            // Only this instance's CacheEntity changes, and only entries saved afterwards use the
            // new value.
            set { cache.CachexpireMinutes = value; }
        }

        /// <summary>
        /// operating environment key
        /// </summary>
        protected virtual string ClassKey
        {
            // Subclasses can override this. The base value is the static _classId.
            get { return _classId; }
        }
        /// <summary>
        /// cache key
        /// </summary>
        /// <param name="psCacheKey">key</param>
        /// <returns></returns>
        protected virtual object LoadObjFromCache(string psCacheKey)
        {
            return cache.LoadObjFromCache(psCacheKey);
        }
        /// <summary>
        /// save cache
        /// </summary>
        /// <param name="psCacheKey">key</param>
        /// <param name="poBusinessObj">value</param>
        protected virtual void SaveObjToCache(string psCacheKey, object poBusinessObj)
        {
            // Stored under the prefixed key with normal priority and a sliding expiry of
            // CachexpireMinutes.
            cache.SaveObjToCache(psCacheKey, poBusinessObj);
        }
        /// <summary>
        /// save cache
        /// </summary>
        /// <param name="psCacheKey">key</param>
        /// <param name="poBusinessObj">value</param>
        /// <param name="priority">优先级</param>
        protected virtual void SaveObjToCache(string psCacheKey, object poBusinessObj, System.Web.Caching.CacheItemPriority priority)
        {
            // The key is always prefixed. NotRemovable gets a fixed one-day absolute expiry; any
            // other priority gets a sliding one.
            cache.SaveObjToCache(psCacheKey, poBusinessObj, true, priority);
        }
        /// <summary>
        /// save cache
        /// </summary>
        /// <param name="psCacheKey">key </param>
        /// <param name="poBusinessObj">value </param>
        /// <param name="useAbsoluteTimeOut">use cache timeout </param>
        protected virtual void SaveObjToCache(string psCacheKey, object poBusinessObj, bool useAbsoluteTimeOut)
        {
            // true sets an absolute expiry of now plus CachexpireMinutes. false falls back to the
            // sliding-expiry save. The key is always prefixed.
            cache.SaveObjToCache(psCacheKey, poBusinessObj, useAbsoluteTimeOut, true);
        }
        /// <summary>
        /// Remove key
        /// </summary>
        /// <param name="psCacheKey">key</param>
        protected virtual void RemoveObjFromCache(string psCacheKey)
        {
            cache.RemoveObjFromCache(psCacheKey);
        }
        /// <summary>
        /// 清除所有缓存
        /// </summary>
        /// <param name="containKey">key string 默认可传入 all </param>
        protected virtual void RemoveObjAllFromCache(string containKey)
        {
            // Passing "all" clears the whole HttpRuntime.Cache, not just this manager's entries.
            // Any other text removes keys that begin with it.
            cache.RemoveObjAllFromCache(containKey);
        }
        #endregion

        /// <summary>
        /// 系统缺省语言
        /// </summary>
        protected string DefaultLanguageID
        {
            get
            {
                string sDefaultLanguageID = "SC";

                // A null market throws here. The match ignores case, so "hk" maps to TC. Unlisted
                // markets fall back to SC.
                switch (this._Makt.ToUpper())
                {
                    //中国大陆
                    case "CN":
                        sDefaultLanguageID = "SC";
                        break;
                    //澳大利亚
                    case "AU":
                        sDefaultLanguageID = "EN";
                        break;
                    //香港
                    case "HK":
                        sDefaultLanguageID = "TC";
                        break;
                    //台湾
                    case "TW":
                        sDefaultLanguageID = "TC";
                        break;
                    //GB
                    case "GB":
                        sDefaultLanguageID = "EN";
                        break;
                    default:
                        sDefaultLanguageID = "SC";
                        break;
                }
                return sDefaultLanguageID;
            }
        }
        /// <summary>
        /// Gets system default market
        /// </summary>
        protected string DefaultMarketID
        {
            get { return this._Makt; }
        }
        /// <summary>
        /// Gets system default brand
        /// </summary>
        protected string DefaultBrandID
        {
            get { return _Bran; }
        }
    }
}
