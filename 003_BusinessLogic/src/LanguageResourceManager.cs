/*
 * Serves translated text and resource tables by language and key, backed by two caches. A static
 * Hashtable keyed "language__key" holds raw strings. Instance fills it with the running market's
 * common-use resources, GetString and ReGenSources add misses from the database, and
 * RefreshAllLangResource or ClearAllCache empty it. Table-returning methods use the base class
 * cache instead, through LoadObjFromCache, SaveObjToCache and RemoveObjFromCache, with keys built
 * from ClassKey plus the method name and arguments. SaveLanguageResource and
 * UpdateLanguageResource drop matching base-cache entries but leave the Hashtable unchanged until
 * it is refreshed or cleared.
 */
using System;
using System.Collections;
using System.Web;
using Tiger.EShop.Entity.LanguageResourceDSTableAdapters;
using Tiger.EShop.Entity;

namespace Tiger.EShop.BusinessLogic
{
    /// <summary>
    /// 多语言资源管理器类
    /// </summary>
    public class LanguageResourceManager : BusinessLogicManager
    {
        #region 构造函数

        /// <summary>
        /// 构造函数
        /// </summary>
        public LanguageResourceManager()
        {
        }
        #endregion

        #region 单例相关

        /// <summary>
        /// LanguageResourceManager的实例
        /// </summary>
        static private LanguageResourceManager instance = null;
        /// <summary>
        /// 同步locker对象
        /// </summary>
        static private readonly object padlock = new object();
        /// <summary>
        /// 类型ID
        /// </summary>
        static private string _classid = "LanguageResourceManager";
        
        /// <summary>
        /// LanguageResourceManager的实例，创建时加载常用资源
        /// </summary>
        static public LanguageResourceManager Instance
        {
            get
            {
                // Double-checked creation: the outer test skips the lock once the instance exists,
                // and the inner test stops a thread that waited on padlock from creating a second
                // manager.
                if (instance == null)
                {
                    lock (padlock)
                    {
                        if (instance == null)
                        {
                            instance = new LanguageResourceManager();
                            // The Hashtable is replaced and preloaded only when this getter is the
                            // one that creates the instance; if Instance1 ran first, this block
                            // never runs and common resources are not preloaded.
                            _hResources = new Hashtable();
                            GenResourceInCommonUse();
                        }
                    }
                }

                return instance;
            }
        }

        /// <summary>
        /// LanguageResourceManager的实例，创建时不加载资源
        /// </summary>
        static public LanguageResourceManager Instance1
        {
            get
            {
                if (instance == null)
                {
                    lock (padlock)
                    {
                        if (instance == null)
                        {
                            // Shares instance and padlock with Instance but creates the manager
                            // without touching _hResources, so whichever getter runs first decides
                            // whether the preload happens.
                            instance = new LanguageResourceManager();
                        }
                    }
                }

                return instance;
            }
        }
        /// <summary>
        /// 清除所有缓存
        /// </summary>
        static public void ClearAllCache()
        {
            // Empties the string table without taking padlock and without reloading; later
            // GetString calls refill it one key at a time from the database.
            _hResources.Clear();
        }

        #endregion

        #region 内部变量

        /// <summary>
        ///用来改善性能
        ///将常用的资源保存在内存，当并发量大时，从数据层取数据会很慢
        ///key:lang+"__"+key,value为资源Value
        /// </summary>
        private static Hashtable _hResources = new Hashtable();

        #endregion

        #region  公共方法

        /// <summary>
        /// 刷新所有管理器使用的缓存
        /// </summary>
        public static void RefreshAllLangResource()
        {
            // Holding padlock keeps GetString's locked inserts out while the table is emptied and
            // refilled.
            lock (padlock)
            {
                //将专属资源的清除
                string[] keys = new string[_hResources.Keys.Count];
                // Keys are copied to an array first because removing entries while enumerating
                // Hashtable.Keys would throw InvalidOperationException.
                _hResources.Keys.CopyTo(keys, 0);
                // Once emptied, only the running market's common-use rows are reloaded; every
                // other key returns later on demand through GetString.
                for (int i = 0; i < keys.Length; i++)
                {
                    _hResources.Remove(keys[i]);
                }
                //生产缓存资源
                GenResourceInCommonUse();
            }
        }
        /// <summary>
        /// 得到管理器用到的缓存过期时间
        /// </summary>
        /// <returns></returns>
        protected override int CachexpireMinutes
        {
            get
            {
                // Overrides the base expiry setting with 100 minutes for this manager.
                return 100;
            }
        }

        /// <summary>
        /// 获得管理器用到的缓存key，一般不需要重载，当带参数时需要加上参数，增加可读性
        /// </summary>
        protected override string ClassKey
        {
            get
            {
                // Prefixes every base-cache key built here, for example the base key plus
                // ".LanguageResourceManager.GetAllResource", so entries stay apart from other
                // managers that append their own _classid.
                return base.ClassKey + "." + _classid;
            }
        }

        /// <summary>
        /// 精确关键字查询多语言资源
        /// </summary>
        /// <param name="keywords"></param>
        /// <returns></returns>
        public LanguageResourceDS.LanguageResourcesDataTable GetDTLanguageResourceByKeywords(string keywords)
        {
            // Not cached: every call queries the database.
            LanguageResourcesTableAdapter adapter = new LanguageResourcesTableAdapter();
            return adapter.GetDataByKeywords(keywords);
        }

        /// <summary>
        /// 精确关键字查询多语言资源
        /// </summary>
        /// <param name="key"></param>
        /// <returns></returns>
        public LanguageResourceDS.LanguageResourcesDataTable GetDTLanguageResourceByOnlyKey(string key)
        {
            // Cached per resource key alone; whatever the query returns, even an empty table, is
            // stored, and a null from the cache triggers the query.
            string cacheKey = ClassKey + ".GetResource__" + key;
            LanguageResourceDS.LanguageResourcesDataTable dt = (LanguageResourceDS.LanguageResourcesDataTable)LoadObjFromCache(cacheKey);
            if (dt == null)
            {
                LanguageResourcesTableAdapter adapter = new LanguageResourcesTableAdapter();
                dt = adapter.GetDataByOnlyResKey(key);
                SaveObjToCache(cacheKey, dt);
            }
            return dt;
        }

        /// <summary>
        /// 根据cultureType得到资源
        /// </summary>
        /// <param name="languageID"></param>
        /// <param name="resourceKey"></param>
        /// <returns></returns>
        public LanguageResourceDS GetDS(string languageID, string resourceKey)
        {
            LanguageResourceDS ds = new LanguageResourceDS();
            // Merge copies the rows into the new DataSet's table, so the caller gets a standalone
            // DataSet rather than the cached table itself.
            ds.LanguageResources.Merge(GetResource(languageID, resourceKey));
            return ds;
        }

        /// <summary>
        /// 得到整个资源
        /// </summary>
        /// <returns></returns>
        public LanguageResourceDS GetDS()
        {
            LanguageResourceDS ds = new LanguageResourceDS();
            // Wraps the cached full table the same way; if the full load failed, the DataSet is
            // empty.
            ds.LanguageResources.Merge(GetAllResource());
            return ds;
        }

        /// <summary>
        /// 根据哈希key得到其翻译资源
        /// </summary>
        /// <param name="languageID">culture类型字符串</param>
        /// <param name="resourceKey">哈希key</param>
        /// <returns>key 对应的资源值s</returns>
        public string GetString(string languageID, string resourceKey)
        {
            #region

            // A null or empty language falls back to DefaultLanguageID before the key is built, so
            // "" and the default language share one entry.
            if (string.IsNullOrEmpty(languageID))
                languageID = DefaultLanguageID;
            string value = string.Empty;

            // GetKey joins language and key with "__", for example ("en", "Title") becomes
            // "en__Title".
            string key = GetKey(languageID, resourceKey);
            if (_hResources.ContainsKey(key))
            {
                // Stored values are raw text; the three style replacements below run on every
                // return and are never written back to the table.
                value = Convert.ToString(_hResources[key]);
                value = value.Replace("<p><b>overview</b></p>", "<p style=\"margin-top:0px;margin-bottom:0px;-webkit-margin-before:0em;-webkit-margin-after:0em;\"><b style=\"font-weight:bold; font-size:18px; line-height:28px ; font-family:Arial;\">Overview</b></p>");
                value = value.Replace("<ul>", "<ul style=\"margin-top:0px;margin-bottom:0px;-webkit-margin-before:0em;-webkit-margin-after:0em;-webkit-padding-start:0px; margin-left:0px;\">");
                value = value.Replace("<li>", "<li style=\"list-style-type:none; font-family:Arial; font-size:17px; line-height:24px;\">");
            }
            else
            {
                // Keys starting with Detail_ are answered from the table only; on a miss they
                // return an empty string with no database lookup and nothing cached.
                if (!resourceKey.StartsWith("Detail_"))
                {
                    LanguageResourceDS.LanguageResourcesDataTable dt = GetDTLanguageResourcesByKey(languageID, resourceKey);

                    // A missing row or a null Value leaves value empty, and that empty string is
                    // still cached so the next call for this key skips the database.
                    if (dt != null && dt.Count > 0 && !dt[0].IsValueNull())
                        value = dt[0].Value;
                    // Another thread may have added the same key since the ContainsKey check;
                    // Hashtable.Add then throws ArgumentException, which the empty catch swallows,
                    // keeping the first stored value.
                    try
                    {
                        lock (padlock)
                        {
                            _hResources.Add(key, value);
                        }
                    }

                    catch
                    {
                        //这里直接屏蔽
                    }
                    // Same replacements as the cache-hit branch; both sets must stay identical for
                    // cached and freshly loaded values to render alike.
                    value = value.Replace("<p><b>overview</b></p>", "<p style=\"margin-top:0px;margin-bottom:0px;-webkit-margin-before:0em;-webkit-margin-after:0em;\"><b style=\"font-weight:bold; font-size:18px; line-height:28px ; font-family:Arial;\">Overview</b></p>");
                    value = value.Replace("<ul>", "<ul style=\"margin-top:0px;margin-bottom:0px;-webkit-margin-before:0em;-webkit-margin-after:0em;-webkit-padding-start:0px; margin-left:0px;\">");
                    value = value.Replace("<li>", "<li style=\"list-style-type:none; font-family:Arial; font-size:17px; line-height:24px;\">");
                }
            }

            return value;
            #endregion
        }

        /// <summary>
        /// 得到整个资源
        /// </summary>
        /// <returns></returns>
        public LanguageResourceDS GetDSLanguage()
        {
            LanguageResourceDS ds = new LanguageResourceDS();
            // Merges the cached language list, not resource rows, into a new DataSet.
            ds.Language.Merge(GetLanguage());
            return ds;
        }

        /// <summary>
        /// 更新语言资源
        /// </summary>
        /// <param name="ds"></param>
        public void UpdateLanguageResource(LanguageResourceDS ds)
        {
            #region
            LanguageResourcesTableAdapter adapter = new LanguageResourcesTableAdapter();
            // Update writes the table's added, modified and deleted rows to the database.
            adapter.Update(ds.LanguageResources);
            // AcceptChanges removes rows marked deleted before the loop; reading LanguageID from a
            // deleted row would throw.
            ds.LanguageResources.AcceptChanges();
            foreach (LanguageResourceDS.LanguageResourcesRow row in ds.LanguageResources)
            {
                // Drops the per-pair entry GetResource caches for each written row, for example
                // "...GetResource__en__Title"; the Hashtable used by GetString is not touched.
                RemoveObjFromCache(ClassKey + ".GetResource__" + row.LanguageID + "__" + row.ResourceKey);
            }
            // The full table is dropped as well, because GetResource consults it before going to
            // the database.
            RemoveObjFromCache(ClassKey + ".GetAllResource");
            #endregion
        }

        #endregion

        #region DA


        /// <summary>
        /// 根据cultureType和资源关键字得到其对应的资源
        /// </summary>
        /// <param name="languageID"></param>
        /// <param name="resourceKey"></param>
        /// <returns></returns>
        protected LanguageResourceDS.LanguageResourcesDataTable GetDTLanguageResourcesByKey(string languageID, string resourceKey)
        {
            #region
            // Uncached direct query; GetString uses it for misses, after it has already
            // substituted DefaultLanguageID itself.
            if (string.IsNullOrEmpty(languageID))
                languageID = DefaultLanguageID;
            LanguageResourcesTableAdapter adapter = new LanguageResourcesTableAdapter();
            LanguageResourceDS.LanguageResourcesDataTable dt = adapter.GetResource(languageID, resourceKey);
            return dt;
            #endregion
        }

        /// <summary>
        /// 根据语言和资源关键字得到资源
        /// </summary>
        /// <param name="languageID"></param>
        /// <param name="resourceKey"></param>
        /// <returns></returns>
        protected LanguageResourceDS.LanguageResourcesDataTable GetResource(string languageID, string resourceKey)
        {
            #region
            // Lookup order: this pair's own cache entry, then the cached full table, then a direct
            // query.
            string key = ClassKey + ".GetResource__" + languageID + "__" + resourceKey;
            LanguageResourceDS.LanguageResourcesDataTable dt = (LanguageResourceDS.LanguageResourcesDataTable)LoadObjFromCache(key);
            if (dt == null)
            {
                // FindByLanguageIDResourceKey matches on both columns; a hit is copied with
                // ImportRow into a new table that is not saved under the per-pair key.
                LanguageResourceDS.LanguageResourcesRow row = GetAllResource().FindByLanguageIDResourceKey(languageID, resourceKey);
                if (row == null)
                {
                    LanguageResourcesTableAdapter adapter = new LanguageResourcesTableAdapter();
                    // A failing query returns an empty table without caching it, so the next call
                    // tries the database again.
                    try
                    {
                        dt = adapter.GetResource(languageID, resourceKey);
                        SaveObjToCache(key, dt);
                    }
                    catch
                    {
                        dt = new LanguageResourceDS.LanguageResourcesDataTable();
                    }
                }
                else
                {
                    dt = new LanguageResourceDS.LanguageResourcesDataTable();
                    dt.ImportRow(row);
                }
            }
            return dt;
            #endregion
        }

        /// <summary>
        /// 得到所有
        /// </summary>
        /// <returns></returns>
        protected LanguageResourceDS.LanguageResourcesDataTable GetAllResource()
        {
            #region
            // Whole-table cache shared by GetDS and GetResource; UpdateLanguageResource removes
            // it.
            string key = ClassKey + ".GetAllResource";
            LanguageResourceDS.LanguageResourcesDataTable dt = (LanguageResourceDS.LanguageResourcesDataTable)LoadObjFromCache(key);
            if (dt == null)
            {
                LanguageResourcesTableAdapter adapter = new LanguageResourcesTableAdapter();
                try
                {
                    dt = adapter.GetAllData();
                    SaveObjToCache(key, dt);
                }
                catch
                {
                    // On a failed GetAllData the empty table is returned but not cached, so
                    // GetResource falls through to per-pair queries and the next call retries the
                    // full load.
                    dt = new LanguageResourceDS.LanguageResourcesDataTable();
                }
            }

            return dt;
            #endregion
        }

        /// <summary>
        /// 得到所有
        /// </summary>
        /// <returns></returns>
        protected LanguageResourceDS.LanguageDataTable GetLanguage()
        {
            #region
            string key = ClassKey + ".GetLanguage";
            // Same cache-or-query pattern for the language list; a failure gives an empty,
            // uncached table.
            LanguageResourceDS.LanguageDataTable dt = (LanguageResourceDS.LanguageDataTable)LoadObjFromCache(key);
            if (dt == null)
            {
                LanguageTableAdapter adapter = new LanguageTableAdapter();
                try
                {
                    dt = adapter.GetData();
                    SaveObjToCache(key, dt);
                }
                catch
                {
                    dt = new LanguageResourceDS.LanguageDataTable();
                }
            }
            return dt;
            #endregion
        }

        /// <summary>
        /// GenResourceInCommonUse
        /// </summary>
        protected static void GenResourceInCommonUse()
        {
            #region
            //把资源加载到内存中,仅仅加载运行市场的常用资源
            LanguageResourcesTableAdapter adapter = new LanguageResourcesTableAdapter();
            // RunningMarket from the assembly's settings chooses which market's common-use rows
            // are preloaded.
            string marketID = EShop.BusinessLogic.Properties.Settings.Default.RunningMarket;
            LanguageResourceDS.LanguageResourcesDataTable dt = adapter.GetDataInCommonUseByMarketID(marketID);
            string key = string.Empty;

            for (int i = 0; i < dt.Count; i++)
            {
                key = GetKey(dt[i].LanguageID, dt[i].ResourceKey);
                // Existing keys keep their current value, so a repeated call adds only keys not
                // yet present.
                if (!_hResources.ContainsKey(key))
                {
                    if (!dt[i].IsValueNull())
                    {
                        _hResources.Add(key, dt[i].Value);
                    }
                    else
                    {
                        // Null values are stored as empty strings, so GetString's Convert.ToString
                        // and ReGenSources' ToString never receive null.
                        _hResources.Add(key, "");
                    }
                }
            }
            #endregion
        }
        /// <summary>
        /// GenAllResource
        /// </summary>
        protected static void GenAllResource()
        {
            #region

            // Loads every resource row with the same skip-existing and null-to-empty rules as
            // GenResourceInCommonUse; it takes no lock itself.
            LanguageResourcesTableAdapter adapter = new LanguageResourcesTableAdapter();
            LanguageResourceDS.LanguageResourcesDataTable dt = adapter.GetAllData();

            string key = string.Empty;

            for (int i = 0; i < dt.Count; i++)
            {
                key = GetKey(dt[i].LanguageID, dt[i].ResourceKey);
                if (!_hResources.ContainsKey(key))
                {
                    if (!dt[i].IsValueNull())
                    {
                        _hResources.Add(key, dt[i].Value);
                    }
                    else
                    {
                        _hResources.Add(key, "");
                    }
                }
            }
            #endregion
        }

        /// <summary>
        /// 从内存中取值，如果没有找到，则从数据库重新载入并保存到内存
        /// </summary>
        /// <param name="lang"></param>
        /// <param name="reskey"></param>
        /// <returns></returns>
        protected static string ReGenSources(string lang, string reskey)
        {
            #region
            string tran = string.Empty;
            string key = GetKey(lang, reskey);
            if (!_hResources.ContainsKey(key))
            {
                // Locks the Hashtable object itself, not padlock, and rechecks the key inside
                // before each Add.
                System.Collections.Hashtable syncHt = _hResources;
                System.Threading.Monitor.Enter(syncHt);
                try
                {
                    // 此key对应的值可能是字符串，亦可能是括弧里有字符的字符串，也可能是空字符串，所以isempty字符串也不能判断。
                    LanguageResourcesTableAdapter adapter = new LanguageResourcesTableAdapter();
                    LanguageResourceDS.LanguageResourcesDataTable dt = adapter.GetResource(lang, reskey);
                    // No row and a null Value both store "" and return an empty string; only a row
                    // with a value returns that text.
                    if (dt.Count != 0)
                    {
                        if (!dt[0].IsValueNull())
                        {
                            tran = dt[0].Value;
                            // If another thread stored the key meanwhile, its value is kept, but
                            // this call still returns the text it just read.
                            if (!_hResources.ContainsKey(key))
                            {
                                _hResources.Add(key, tran);
                            }
                        }
                        else
                        {
                            if (!_hResources.ContainsKey(key))
                            {
                                _hResources.Add(key, "");
                            }
                        }
                    }
                    else
                    {
                        if (!_hResources.ContainsKey(key))
                        {
                            _hResources.Add(key, "");
                        }
                    }

                }
                finally
                {
                    System.Threading.Monitor.Exit(syncHt);
                }
            }
            else
            {
                // The hit path reads without locking and returns the stored, unstyled text.
                tran = _hResources[key].ToString();
            }
            return tran;
            #endregion
        }

        /// <summary>
        /// 根据语言和资源关键词组生成Key
        /// </summary>
        /// <param name="lang"></param>
        /// <param name="key"></param>
        /// <returns></returns>
        protected static string GetKey(string lang, string key)
        {
            #region
            // No escaping is done, for example ("zh-CN", "Menu_Home") gives "zh-CN__Menu_Home".
            return lang + "__" + key;
            #endregion
        }

        /// <summary>
        /// 保存LanguageResource
        /// </summary>
        /// <param name="languageID"></param>
        /// <param name="key"></param>
        /// <param name="value"></param>
        /// <returns></returns>
        public bool SaveLanguageResource(string languageID, string key, string value)
        {
            // Refuses text equal to its own key after trimming: key "Title" with value " Title "
            // returns false and writes nothing.
            if (key.Trim() == value.Trim())
            {
                return false;
            }
            LanguageResourceDS.LanguageResourcesDataTable dt = GetLanguageResourceByKey(languageID, key);
            // Copy gives a separate table, so the edits below do not alter the table held in the
            // base cache.
            dt = (LanguageResourceDS.LanguageResourcesDataTable)dt.Copy();
            // An existing row for this language and key is edited in place; otherwise a new row is
            // added, which Update then inserts.
            if (dt.Count > 0)
            {
                dt[0].Value = value;
            }
            else
            {
                LanguageResourceDS.LanguageResourcesRow row = dt.NewLanguageResourcesRow();
                row.LanguageID = languageID;
                row.ResourceKey = key;
                row.Value = value;
                dt.AddLanguageResourcesRow(row);
            }
            LanguageResourcesTableAdapter adapter = new LanguageResourcesTableAdapter();
            int result = adapter.Update(dt);
            // Drops the cached GetLanguageResourceByKey result for this pair so the next read sees
            // the saved text; the Hashtable keeps the old value until a refresh or clear.
            string cachekey = ClassKey + ".GetLanguageResourceByKey__" + languageID + "__" + key;
            RemoveObjFromCache(cachekey);
            // Also drops an entry keyed by the resource key alone.
            cachekey = ClassKey + ".GetLanguageResourceByKey__" + key;
            RemoveObjFromCache(cachekey);
            // True when Update reports at least one affected row.
            return result > 0 ? true : false;
        }
        /// <summary>
        /// 删除StyleLanguageResources缓存
        /// </summary>
        /// <param name="languageID"></param>
        /// <param name="styleID"></param>
        public void RemoveStyleLanguageResourcesCache(string languageID, string styleID)
        {
            // Must match the key built in GetLanguageResourcesByStyleID for the same pair, or the
            // stale table stays cached.
            string key = ClassKey + ".GetLanguageResourcesByStyleID__" + languageID + "__" + styleID;
            RemoveObjFromCache(key);
        }
        /// <summary>
        /// 获得StyleLanguageResource
        /// </summary>
        /// <param name="languageID"></param>
        /// <param name="styleID"></param>
        /// <returns></returns>
        public LanguageResourceDS.LanguageResourcesDataTable GetLanguageResourcesByStyleID(string languageID, string styleID)
        {
            // Cached per language and style; a failing query returns an empty, uncached table.
            string key = ClassKey + ".GetLanguageResourcesByStyleID__" + languageID + "__" + styleID;
            LanguageResourceDS.LanguageResourcesDataTable dt = (LanguageResourceDS.LanguageResourcesDataTable)LoadObjFromCache(key);
            if (dt == null)
            {
                LanguageResourcesTableAdapter adapter = new LanguageResourcesTableAdapter();
                try
                {
                    dt = adapter.GetDataByStyleID(languageID, styleID);
                    SaveObjToCache(key, dt);
                }
                catch
                {
                    dt = new LanguageResourceDS.LanguageResourcesDataTable();
                }
            }
            return dt;
        }
        /// <summary>
        /// 获得MasterLanguageResource
        /// </summary>
        /// <param name="languageID"></param>
        /// <returns></returns>
        public LanguageResourceDS.LanguageResourcesDataTable GetLanguageResourcesByMaster(string languageID)
        {
            // Cached per language; a failing query returns an empty, uncached table.
            string key = ClassKey + ".GetLanguageResourcesByMaster__" + languageID;
            LanguageResourceDS.LanguageResourcesDataTable dt = (LanguageResourceDS.LanguageResourcesDataTable)LoadObjFromCache(key);
            if (dt == null)
            {
                LanguageResourcesTableAdapter adapter = new LanguageResourcesTableAdapter();
                try
                {
                    dt = adapter.GetDataByMaster(languageID);
                    SaveObjToCache(key, dt);
                }
                catch
                {
                    dt = new LanguageResourceDS.LanguageResourcesDataTable();
                }
            }
            return dt;

        }

        /// <summary>
        /// CallCenter精确关键字查询多语言资源
        /// </summary>
        /// <param name="languageID"></param>
        /// <param name="key"></param>
        /// <returns></returns>
        public LanguageResourceDS.LanguageResourcesDataTable GetLanguageResourceByKey(string languageID, string key)
        {
            // Same query as GetDTLanguageResourcesByKey but cached; SaveLanguageResource clears
            // this entry after writing.
            string cacheKey = ClassKey + ".GetLanguageResourceByKey__" + languageID + "__" + key;
            LanguageResourceDS.LanguageResourcesDataTable dt = (LanguageResourceDS.LanguageResourcesDataTable)LoadObjFromCache(cacheKey);
            if (dt == null)
            {
                LanguageResourcesTableAdapter adapter = new LanguageResourcesTableAdapter();
                try
                {
                    dt = adapter.GetResource(languageID, key);
                    SaveObjToCache(cacheKey, dt);
                }
                catch
                {
                    dt = new LanguageResourceDS.LanguageResourcesDataTable();
                }
            }
            return dt;
        }
        /// <summary>
        /// 得到所有类别
        /// </summary>
        /// <param name="languageID"></param>
        /// <returns></returns>
        public LanguageResourceDS.LanguageResourcesDataTable GetLanguageResourcesByAllCategory(string languageID)
        {
            // Unlike its neighbours this method has no try/catch, so a database error reaches the
            // caller and nothing is cached.
            string key = ClassKey + ".GetLanguageResourcesByAllCategory__" + languageID;
            LanguageResourceDS.LanguageResourcesDataTable dt = (LanguageResourceDS.LanguageResourcesDataTable)LoadObjFromCache(key);
            if (dt == null)
            {
                LanguageResourcesTableAdapter adapter = new LanguageResourcesTableAdapter();
                dt = adapter.GetDataByAllCategory(languageID);
                SaveObjToCache(key, dt);
            }
            return dt;
        }

        /// <summary>
        /// 得到类别
        /// </summary>
        /// <param name="languageID"></param>
        /// <returns></returns>
        public LanguageResourceDS.LanguageResourcesDataTable GetLanguageResourcesByCategoryID(string languageID, string marketID, string categoryID)
        {
            // The key joins all three arguments with "__", for example
            // "...GetLanguageResourcesByCategoryID__en__M1__C7".
            string key = ClassKey + ".GetLanguageResourcesByCategoryID__" + languageID + "__" + marketID + "__" + categoryID;
            LanguageResourceDS.LanguageResourcesDataTable dt = (LanguageResourceDS.LanguageResourcesDataTable)LoadObjFromCache(key);
            if (dt == null)
            {
                LanguageResourcesTableAdapter adapter = new LanguageResourcesTableAdapter();
                try
                {
                    dt = adapter.GetDataByCategoryID(languageID, marketID, categoryID);
                    SaveObjToCache(key, dt);
                }
                catch
                {
                    dt = new LanguageResourceDS.LanguageResourcesDataTable();
                }
            }
            return dt;
        }
        /// <summary>
        /// 得到所有库存资源
        /// </summary>
        /// <param name="languageID"></param>
        /// <returns></returns>
        public LanguageResourceDS.LanguageResourcesDataTable GetLanguageResourcesByOnhand(string languageID, string marketID)
        {
            // Cached per language and market; errors give an empty, uncached table.
            string key = ClassKey + ".GetLanguageResourcesByOnhand__" + languageID + "__" + marketID;
            LanguageResourceDS.LanguageResourcesDataTable dt = (LanguageResourceDS.LanguageResourcesDataTable)LoadObjFromCache(key);
            if (dt == null)
            {
                LanguageResourcesTableAdapter adapter = new LanguageResourcesTableAdapter();
                try
                {
                    dt = adapter.GetDataByOnhand(languageID, marketID);
                    SaveObjToCache(key, dt);
                }
                catch
                {
                    dt = new LanguageResourceDS.LanguageResourcesDataTable();
                }
            }
            return dt;
        }
        #endregion
       
    }
}
