/*
 * Wraps the application-wide ASP.NET cache so business objects can be stored, read and removed
 * under keys that can carry a per-instance suffix. When the prefix flag is on and a parent key was
 * given, every key becomes the caller's key plus "__" plus that parent key, so reads and removals
 * must use the same flag as the save. Save overloads chain down to two inserts: one with an
 * absolute expiry of CachexpireMinutes, the other with a sliding expiry of the same minutes.
 * NotRemovable items instead get a fixed one-day absolute expiry.
 */
using System;
using System.Collections;

using System.Web;
using System.Web.Caching;

namespace Tiger.EShop.BusinessLogic
{
    /// <summary>
    /// cache class
    /// </summary>
    public class CacheEntity
    {
        //业务对象缓存配置        
        private Cache cache;
        /// <summary>
        /// Expiry length in minutes, read at insert time, so changing it affects only entries saved
        /// afterwards.
        /// </summary>
        private int _cachetime;
        /// <summary>
        /// An empty value means keys are used unchanged; any other value is appended after "__".
        /// </summary>
        private string _parentCacheKey = "";

        /// <summary>
        /// 缺省构造函数
        /// </summary>
        public CacheEntity()
        {
            // HttpRuntime.Cache is one store for the whole application, so separate instances
            // share entries and are told apart only by the key suffix.
            cache = HttpRuntime.Cache;
            _cachetime = Properties.Settings.Default.CachexpireMinutes;
        }
        /// <summary>
        /// 构造标识
        /// </summary>
        /// <param name="parentCacheKey">标识</param>
        public CacheEntity(string parentCacheKey)
        {
            cache = HttpRuntime.Cache;
            _cachetime = Properties.Settings.Default.CachexpireMinutes;
            // With parent key "BusinessLogic", caller key "Product" is stored as
            // "Product__BusinessLogic".
            _parentCacheKey = parentCacheKey;
        }
        /// <summary>
        /// 缓存过期时间
        /// </summary>		
        public virtual int CachexpireMinutes
        {
            get { return _cachetime; }
            set { _cachetime = value; }
        }
        /// <summary>
        /// get cache value by key
        /// </summary>
        /// <param name="psCacheKey">key</param>
        /// <returns></returns>
        public virtual object LoadObjFromCache(string psCacheKey)
        {
            // Reads apply the suffix by default, matching the default of the save and remove
            // overloads.
            return LoadObjFromCache(psCacheKey, true);
        }
        /// <summary>
        ///  get cache value by key
        /// </summary>
        /// <param name="cacheKey">key</param>
        /// <param name="includePrefix">标识</param>
        /// <returns></returns>
        public virtual object LoadObjFromCache(string cacheKey, bool includePrefix)
        {
            // The non-short-circuit & evaluates both operands but yields the same result as &&.
            if (includePrefix & (_parentCacheKey != ""))
                return cache[cacheKey + "__" + _parentCacheKey];
            return cache[cacheKey];
        }
        /// <summary>
        /// save cache
        /// </summary>
        /// <param name="cacheKey">key</param>
        /// <param name="businessObj">value</param>
        /// <param name="useAbsoluateTimeOut">is use cache timeout</param>
        /// <param name="includePrefix">标识</param>
        public virtual void SaveObjToCache(string cacheKey, object businessObj, bool useAbsoluateTimeOut, bool includePrefix)
        {
            // An absolute expiry drops the entry a fixed number of minutes after insertion,
            // however often it is read; the sliding span is TimeSpan.Zero because the cache does
            // not accept both kinds at once.
            if (useAbsoluateTimeOut)
                cache.Insert((includePrefix && _parentCacheKey != "") ? cacheKey + "__" + _parentCacheKey : cacheKey, businessObj, null, System.DateTime.Now.AddMinutes(Convert.ToDouble(this.CachexpireMinutes)), TimeSpan.Zero);
            else
                this.SaveObjToCache(cacheKey, businessObj, includePrefix);
        }

        /// <summary>
        /// save cache
        /// </summary>
        /// <param name="psCacheKey">key</param>
        /// <param name="poBusinessObj">value</param>
        public virtual void SaveObjToCache(string psCacheKey, object poBusinessObj)
        {
            // The literal true binds to the three-argument overload, whose bool means
            // includePrefix, so this stores with the suffix and a sliding expiry, not an absolute
            // one.
            this.SaveObjToCache(psCacheKey, poBusinessObj, true);
        }
        /// <summary>
        /// save cache
        /// </summary>
        /// <param name="cacheKey">key</param>
        /// <param name="businessObj">value</param> 
        /// <param name="includePrefix">add prefix</param>
        public virtual void SaveObjToCache(string cacheKey, object businessObj, bool includePrefix)
        {
            this.SaveObjToCache(cacheKey, businessObj, includePrefix, CacheItemPriority.Normal);
        }
        /// <summary>
        /// save cache
        /// </summary>
        /// <param name="cacheKey">key</param>
        /// <param name="businessObj">value</param> 
        /// <param name="includePrefix">add prefix</param>
        /// <param name="priority">priority</param>
        public virtual void SaveObjToCache(string cacheKey, object businessObj, bool includePrefix, CacheItemPriority priority)
        {
            if (includePrefix && _parentCacheKey != "")
            {
                // NotRemovable entries get an absolute expiry one day after insertion instead of
                // the sliding minutes.
                if (priority == CacheItemPriority.NotRemovable)
                {
                    cache.Insert(cacheKey + "__" + _parentCacheKey, businessObj, null, System.DateTime.Now.AddDays(1), TimeSpan.Zero, priority, null);
                }
                else
                {
                     // Sliding expiry: each read restarts the timer, so with 20 minutes an entry
                     // survives until it goes 20 minutes without access.
                     cache.Insert(cacheKey + "__" +
                                _parentCacheKey, businessObj, null, Cache.NoAbsoluteExpiration,
                                TimeSpan.FromMinutes(
                                this.CachexpireMinutes),priority, null);                   
                }

            }
            else
            {
                // Same expiry rules as the suffixed branch, but with the caller's key used
                // unchanged.
                if (priority == CacheItemPriority.NotRemovable)
                {
                    cache.Insert(cacheKey, businessObj, null, System.DateTime.Now.AddDays(1), TimeSpan.Zero, priority, null);
                }
                else
                {
                     cache.Insert(cacheKey, businessObj, null, Cache.NoAbsoluteExpiration,
                                TimeSpan.FromMinutes(
                                CachexpireMinutes), priority, null);
                
                }
            }
        }
        /// <summary>
        ///  remove cache key
        /// </summary>
        /// <param name="psCacheKey">key</param>
        /// <param name="includePrefix">add prefix</param>
        public virtual void RemoveObjFromCache(string psCacheKey, bool includePrefix)
        {
            // The key must be built as it was at save time, or the removal finds nothing.
            if (includePrefix && _parentCacheKey != "")
                cache.Remove(psCacheKey + "__" + _parentCacheKey);
            else
                cache.Remove(psCacheKey);
        }
        /// <summary>
        ///  remove cache key
        /// </summary>
        /// <param name="psCacheKey">key</param>
        public virtual void RemoveObjFromCache(string psCacheKey)
        {
            RemoveObjFromCache(psCacheKey, true);
        }
        /// <summary>
        /// clear cache
        /// </summary>
        public virtual void RemoveObjAllFromCache(string containKey)
        {
            // Walks the whole shared cache, not only keys carrying this instance's suffix.
            System.Collections.IDictionaryEnumerator CacheEnum = cache.GetEnumerator();
            while (CacheEnum.MoveNext())
            {
                // "all" removes every entry in the application cache, including those saved by
                // other instances.
                if (containKey == "all")
                {
                    cache.Remove(CacheEnum.Key.ToString());
                }
                else
                {
                    // An empty containKey removes nothing.
                    if (containKey.Length > 0)
                    {
                        string keyStr = CacheEnum.Key.ToString();
                        // Matching is against the start of the full stored key, case-insensitive;
                        // "Product" matches both "Product__BusinessLogic" and "ProductList__X".
                        if (keyStr.StartsWith(containKey, StringComparison.CurrentCultureIgnoreCase))
                            cache.Remove(CacheEnum.Key.ToString());
                    }
                }
            }
        }
    }
}
