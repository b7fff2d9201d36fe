/*
 * Keeps in-memory, per-process copies of the site's HTML fragments and domain references, and
 * serves market, language, page-title, menu, currency, system-setting and style lookups to the
 * rest of the business layer. The Instance property must be read first: it reads the path
 * settings, creates the shared HTML table, loads it through GenHtmlResource and then FillDomain,
 * and only then publishes the singleton. The HTML and domain tables are static and shared by every
 * caller; methods that change them take the same padlock that guards construction. Most other
 * lookups follow one pattern: build a key prefixed by ClassKey, try the base-class cache, and on a
 * miss load through a table adapter and save the result back.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Text;
using Tiger.EShop.Entity;
using System.Configuration;
using Tiger.EShop.BusinessLogic.Properties;
using Tiger.EShop.Entity.Common;
using TableAdapters = Tiger.EShop.Entity.ConfiguationDSTableAdapters;


namespace Tiger.EShop.BusinessLogic
{
    /// <summary>
    /// Singleton manager; the static tables and paths below hold its state, so every reference
    /// obtained from Instance or Instance1 sees the same data.
    /// </summary>
    public class ConfiguationManager : BusinessLogicManager
    {
        /// <summary>
        /// Published only after the HTML and domain tables are loaded, so a non-null value from
        /// Instance means the load has run.
        /// </summary>
        private static ConfiguationManager instance = null;
        /// <summary>
        /// Shared lock for construction, full reloads, single-key deletes and key updates, so these
        /// changes to the static HTML table do not overlap one another.
        /// </summary>
        private static readonly object padlock = new object();
        /// <summary>
        /// Appended to the base ClassKey, so every cache key built in this class starts with that
        /// combined prefix.
        /// </summary>
        private static string _classid = "ConfiguationManager";

        #region base methods
        /// <summary>
        /// Filters the in-memory HTML table by exact market and a key prefix, sorted by key; for
        /// example key " P_C1 " is trimmed and matches P_C1_12_RMB_SC but not X_P_C1. A null key
        /// throws at Trim. The cast works because a typed DataTable's Select returns typed rows.
        /// </summary>
        public ConfiguationDS.HtmlContentRow[] GetKeysContain(string market, string key)
        {
            return (ConfiguationDS.HtmlContentRow[])_dtHtmlKey.Select("MarketID='" + market + "' and Key like '" + key.Trim() + "%'", "Key");
        }
        /// <summary>
        /// Looks up only the default (empty) level for the configured running market; a missing key
        /// returns null rather than querying the database.
        /// </summary>
        public ConfiguationDS.HtmlContentRow GetHtmlContentRow(string key)
        {
            string market = System.Configuration.ConfigurationSettings.AppSettings["RuningMakt"];
            string brand = System.Configuration.ConfigurationSettings.AppSettings["RuningBrand"];

            return _dtHtmlKey.FindByMarketIDKeyLevel(market, key, string.Empty);
        }
        /// <summary>
        /// Reads the static domain table, which FillDomain loads during Instance, sorted by
        /// DomainID; before that load the table is null and the call throws.
        /// </summary>
        public ConfiguationDS.DomainReferenceRow[] GetDomainDataByCate(string cateid)
        {
            return (ConfiguationDS.DomainReferenceRow[])_dtDomain.Select("CategoryID='" + cateid + "'", "DomainID");
        }
        /// <summary>
        /// Default load used by Instance and RefreshAllHtmlResource: the "N" branch of GetDataByAll
        /// and only the default level.
        /// </summary>
        private static void FillDomain()
        {
            FillDomain(false, "");
        }
        /// <summary>
        /// Loads the domain table for the running market if it is null or empty, logs the start and
        /// end in the syilog table, and walks every returned domain against every requested level.
        /// Keys follow P_C1_&lt;category&gt;_RMB_SC for the default level and
        /// P_C1_&lt;category&gt;_&lt;level&gt;_RMB_SC otherwise, and content for a key updates the
        /// matching in-memory HTML row or adds a new one.
        /// </summary>
        private static void FillDomain(bool loadAllDomain, string strLevels)
        {
            TableAdapters.DomainReferenceTableAdapter adapter = new TableAdapters.DomainReferenceTableAdapter();
            string market = System.Configuration.ConfigurationSettings.AppSettings["RuningMakt"];
            // The domain table is fetched only when it is missing or empty; RefreshAllHtmlResource
            // clears its rows first so a refresh really reloads it.
            if (_dtDomain == null || _dtDomain.Rows.Count == 0)
            {
                _dtDomain = adapter.GetData(market);
            }
            // Single quotes in the level list are doubled so the text stays inside the SQL string
            // literal, e.g. a'b is logged as a''b.
            string sql = "insert syilog(func,hostname,cdate)values('Load domain levels: " + strLevels.Replace("'", "''") + "',HOST_NAME(),GETDATE())";
            Tiger.Common.DBClient.NonQuery(sql);

            ConfiguationDS.DomainReferenceDataTable domainTable = null;
            // The flag passed to GetDataByAll is "Y" when LoadAllDomainResource asks for all
            // domains and "N" otherwise.
            if (loadAllDomain)
                domainTable = adapter.GetDataByAll(market, "Y");
            else
                domainTable = adapter.GetDataByAll(market, "N");

            string strChannel = System.Configuration.ConfigurationSettings.AppSettings["ChannelID"];
            int channelID = 0;
            // A missing or non-numeric ChannelID setting leaves the channel at 0.
            if (!int.TryParse(strChannel, out channelID))
                channelID = 0;

            List<string> levelList = new List<string>();
            string[] levels;
            StringBuilder builder;
            // Builds the distinct level list: an empty input gives just the default level, and "A;
            // B;A" gives A, B and then the default level appended at the end, so the default key
            // is handled for every domain.
            if (strLevels.Length == 0)
            {
                levelList.Add(string.Empty);
            }
            else
            {
                string[] parts = strLevels.Split(";".ToCharArray());
                foreach (string part in parts)
                {
                    // Parts are trimmed before the duplicate check, so " A" and "A" count once.
                    if (!levelList.Contains(part.Trim()))
                    {
                        levelList.Add(part.Trim());
                    }
                }
                if (!levelList.Contains(string.Empty))
                {
                    levelList.Add(string.Empty);
                }
            }
            levels = levelList.ToArray();
            builder = new StringBuilder();

            // Outer loop over domain rows, inner loop over levels; the category ID is trimmed so
            // padded database values do not leak into the key.
            for (int rowIndex = 0; rowIndex < domainTable.Count; rowIndex++)
            {
                ConfiguationDS.DomainReferenceRow domainRow = domainTable[rowIndex];
                string cateid = domainRow.CategoryID.Trim();
                string domainid = domainRow.DomainID.ToString();
                for (int levelIndex = 0; levelIndex < levels.Length; levelIndex++)
                {
                    string level = levels[levelIndex];
                    string content = string.Empty;
                    content = content.Replace("[ext]", "");
                    content = content.Replace("http://ixdenex15", "");
                    // Only non-empty content touches the HTML table.
                    if (content.Length > 0)
                    {
                        string key = "P_C1_" + cateid + "_RMB_SC";
                        if (level.Trim().Length != 0)
                        {
                            key = "P_C1_" + cateid + "_" + level.Trim() + "_RMB_SC";
                        }
                        ConfiguationDS.HtmlContentRow html = _dtHtmlKey.FindByMarketIDKeyLevel(market, key, string.Empty);
                        // An existing row is updated in place and accepted at once, so the table
                        // holds no pending change for it.
                        if (html != null)
                        {
                            html.Content = content;
                            html.CreateDate = DateTime.Now;
                            html.AcceptChanges();
                            _dtHtmlKey.AcceptChanges();
                        }
                        else
                        {
                            // New rows always get the default level, right 0 (visible to everyone,
                            // see GetHtmlContent) and empty title, whatever level was used to
                            // build the key.
                            ConfiguationDS.HtmlContentRow newRow = _dtHtmlKey.NewHtmlContentRow();
                            newRow.MarketID = market;
                            newRow.Key = key;
                            newRow.Content = content;
                            newRow.Level = string.Empty;
                            newRow.Right = 0;
                            newRow.Title = string.Empty;
                            newRow.CreateDate = DateTime.Now;

                            _dtHtmlKey.AddHtmlContentRow(newRow);
                        }
                    }
                }
            }

            // Closing log entry, written after the loop has finished.
            sql = "insert syilog(func,hostname,cdate)values('End Load Domain',HOST_NAME(),GETDATE())";
            Tiger.Common.DBClient.NonQuery(sql);
        }
        #endregion
        #region publish ixdenexEC3.0
        /// <summary>
        /// Normalised in Instance to start with "/" when not empty; FormatHTML prefixes
        /// root-relative links with it.
        /// </summary>
        private static string appFolder = "";
        /// <summary>
        /// Normalised in Instance to end with "/"; FormatHTML rewrites appFolder/materiel/ links
        /// for href, src and background to it.
        /// </summary>
        private static string materielPath = "";
        /// <summary>
        /// Normalised to end with "/"; FormatHTML uses it instead of materielPath for value
        /// attributes only.
        /// </summary>
        private static string flashMaterielPath = "";
        /// <summary>
        /// Normalised to end with "/"; replaces appFolder/UploadImg/ in all four attribute kinds.
        /// </summary>
        private static string uploadImgPath = "";
        /// <summary>
        /// Shared in-memory HTML fragments keyed by market, key and level; created in Instance or
        /// Instance1 and filled by GenHtmlResource, so every static method touching it needs one of
        /// those getters to have run.
        /// </summary>
        private static ConfiguationDS.HtmlContentDataTable _dtHtmlKey;
        /// <summary>
        /// Shared domain rows for the running market, loaded lazily by FillDomain.
        /// </summary>
        private static ConfiguationDS.DomainReferenceDataTable _dtDomain;
        /// <summary>
        /// Double-checked lock: the outer test skips locking once the instance exists, and the
        /// inner test stops a second thread that waited on the lock from loading everything again.
        /// </summary>
        public static ConfiguationManager Instance
        {
            get
            {
                if (instance == null)
                {
                    lock (padlock)
                    {
                        if (instance == null)
                        {
                            // Paths are set before the HTML load because GenHtmlResource runs
                            // FormatHTML, which reads them.
                            appFolder = ConfigurationSettings.AppSettings["AppFolder"];
                            materielPath = ConfigurationSettings.AppSettings["MeterielPath"];
                            flashMaterielPath = System.Configuration.ConfigurationSettings.AppSettings["FlashMeterielPath"];
                            uploadImgPath = ConfigurationSettings.AppSettings["UploadImgPath"];
                            // Adds a leading slash only to a non-empty folder: "shop" becomes
                            // "/shop", while empty or missing stays as read.
                            if (appFolder != null && appFolder.Length > 0)
                            {
                                if (!appFolder.StartsWith("/"))
                                {
                                    appFolder = "/" + appFolder;
                                }
                            }
                            // Each resource path gets a trailing slash so a file name can be
                            // appended directly, e.g. "res" becomes "res/".
                            if (materielPath != null)
                            {
                                if (!materielPath.EndsWith("/"))
                                {
                                    materielPath += "/";
                                }
                            }
                            if (flashMaterielPath != null)
                            {
                                if (!flashMaterielPath.EndsWith("/"))
                                {
                                    flashMaterielPath += "/";
                                }
                            }
                            if (uploadImgPath != null)
                            {
                                if (!uploadImgPath.EndsWith("/"))
                                {
                                    uploadImgPath += "/";
                                }
                            }
                            string strBrand = ConfigurationSettings.AppSettings["RuningBrand"];
                            // The table must exist before GenHtmlResource, which both searches and
                            // fills it, and before FillDomain, which searches it.
                            _dtHtmlKey = new ConfiguationDS.HtmlContentDataTable();
                            GenHtmlResource(strBrand);
                            FillDomain();
                            // Assigned last, so other threads reach the outer null check only
                            // after all loads have finished.
                            instance = new ConfiguationManager();
                        }
                    }
                }
                return instance;
            }
        }

        /// <summary>
        /// Takes the lock on every call and, when no instance exists yet, sets the paths and an
        /// empty HTML table but calls neither GenHtmlResource nor FillDomain; a singleton created
        /// here therefore holds no HTML rows and no domain table until RefreshAllHtmlResource is
        /// called.
        /// </summary>
        public static ConfiguationManager Instance1
        {
            get
            {
                lock (padlock)
                {
                    if (instance == null)
                    {
                        appFolder = ConfigurationSettings.AppSettings["AppFolder"];
                        materielPath = ConfigurationSettings.AppSettings["MeterielPath"];
                        flashMaterielPath = System.Configuration.ConfigurationSettings.AppSettings["FlashMeterielPath"];
                        uploadImgPath = ConfigurationSettings.AppSettings["UploadImgPath"];
                        if (appFolder != null && appFolder.Length > 0)
                        {
                            if (!appFolder.StartsWith("/"))
                            {
                                appFolder = "/" + appFolder;
                            }
                        }
                        if (materielPath != null)
                        {
                            if (!materielPath.EndsWith("/"))
                            {
                                materielPath += "/";
                            }
                        }
                        if (flashMaterielPath != null)
                        {
                            if (!flashMaterielPath.EndsWith("/"))
                            {
                                flashMaterielPath += "/";
                            }
                        }
                        if (uploadImgPath != null)
                        {
                            if (!uploadImgPath.EndsWith("/"))
                            {
                                uploadImgPath += "/";
                            }
                        }
                        _dtHtmlKey = new ConfiguationDS.HtmlContentDataTable();
                        instance = new ConfiguationManager();
                    }
                    return instance;
                }
            }
        }
        /// <summary>
        /// Trims and upper-cases each part and joins them with double underscores, e.g. (" hk ",
        /// "hk", "a_menu") gives HK__HK__A_MENU. A null part throws.
        /// </summary>
        public static string GenKey(string brand, string market, string key)
        {
            return brand.Trim().ToUpper() + "__" + market.Trim().ToUpper() + "__" + key.Trim().ToUpper();
        }
        /// <summary>
        /// Full reload under the lock: both tables are emptied, the HTML rows are regenerated for
        /// the configured brand, and the domain table is fetched again because FillDomain sees it
        /// empty. _dtHtmlKey must already exist, so Instance or Instance1 has to run first.
        /// </summary>
        public static void RefreshAllHtmlResource()
        {
            lock (padlock)
            {
                if (_dtDomain != null) _dtDomain.Rows.Clear();
                _dtHtmlKey.Rows.Clear();
                string brand = System.Configuration.ConfigurationSettings.AppSettings["RuningBrand"];
                GenHtmlResource(brand);
                FillDomain();               
            }
        }
        /// <summary>
        /// Reloads with the "Y" flag and the given semicolon-separated levels; it takes no lock and
        /// refetches the domain table only if it is empty.
        /// </summary>
        public static void LoadAllDomainResource(string strLevels)
        {
            FillDomain(true, strLevels);
        }

        /// <summary>
        /// 刷新。。。。
        /// </summary>
        /// <param name="key">key</param>
        public static void RefreshHtmlResourceByKey(string key)
        {
            // Removes the default-level row of the key for the running market; nothing is
            // reloaded, so GetHtmlContent then returns an empty string for that key until a full
            // refresh, because its database fallback only runs for other markets.
            lock (padlock)
            {
                string strMarket = System.Configuration.ConfigurationSettings.AppSettings["RuningMakt"];
                string strBrand = System.Configuration.ConfigurationSettings.AppSettings["RuningBrand"];

                ConfiguationDS.HtmlContentRow htmlRow = _dtHtmlKey.FindByMarketIDKeyLevel(strMarket, key, string.Empty);

                if (htmlRow != null)
                {
                    // Delete marks the row (or drops it at once if it was still in the Added
                    // state); AcceptChanges then removes a marked row, so later lookups cannot
                    // find it.
                    htmlRow.Delete();
                    _dtHtmlKey.AcceptChanges();
                }
            }
        }
        /// <summary>
        /// Loads raw rows for the brand and running market, expands nested htmlkey placeholders for
        /// each row, runs FormatHTML and copies the result into the shared table. Rows whose
        /// market, key and level are already present are skipped, so calling it on a table that was
        /// not cleared keeps the existing entries.
        /// </summary>
        public static void GenHtmlResource(string brand)
        {
            TableAdapters.HtmlContentTableAdapter adapter = new TableAdapters.HtmlContentTableAdapter();
            string strMarket = System.Configuration.ConfigurationSettings.AppSettings["RuningMakt"];
            ConfiguationDS.HtmlContentDataTable table = adapter.GetData(brand, strMarket);
            //冲突资源取先进入Table的那一个。

            foreach (ConfiguationDS.HtmlContentRow row in table)
            {
                if (_dtHtmlKey.FindByMarketIDKeyLevel(row.MarketID, row.Key, row.Level) == null)
                {
                    // Expansion reads from the freshly loaded raw table, not the shared one, so
                    // nested fragments are taken before any formatting; formatting then runs once
                    // over the combined text.
                    string content = GetHtmlContentString(table, row.MarketID, row.Key, row.Level);
                    FormatHTML(ref content);
                    ConfiguationDS.HtmlContentRow newRow = _dtHtmlKey.NewHtmlContentRow();
                    newRow.MarketID = row.MarketID;
                    newRow.Key = row.Key;
                    newRow.Content = content;
                    newRow.Level = row.Level;
                    newRow.Right = row.Right;
                    newRow.Title = row.Title;
                    newRow.CreateDate = row.CreateDate;

                    _dtHtmlKey.AddHtmlContentRow(newRow);
                }
            }
        }
        /// <summary>
        /// Rewrites links in stored HTML and compacts it. Step one prefixes root-relative href,
        /// src, value and background values with appFolder; step two maps appFolder/materiel/ and
        /// appFolder/UploadImg/ to the configured resource paths. Trace with appFolder "/shop" and
        /// materielPath "/res/": src="/materiel/a.gif" becomes src="/shop/materiel/a.gif" and then
        /// src="/res/a.gif".
        /// </summary>
        public static void FormatHTML(ref string html)
        {
            // Backslash paths are turned into slash form first so the later replacements also
            // catch them.
            html = html.Replace("\\materiel", "/materiel");
            html = html.Replace("href=\"/", "href=\"" + appFolder + "/");
            html = html.Replace("href='/", "href='" + appFolder + "/");
            html = html.Replace("src=\"/", "src=\"" + appFolder + "/");
            html = html.Replace("src='/", "src='" + appFolder + "/");
            html = html.Replace("value=\"/", "value=\"" + appFolder + "/");
            html = html.Replace("value='/", "value='" + appFolder + "/");
            html = html.Replace("background=\"/", "background=\"" + appFolder + "/");
            html = html.Replace("background='/", "background='" + appFolder + "/");


            // Quoted with double quotes; value attributes go to flashMaterielPath while the other
            // three use materielPath.
            html = html.Replace("href=\"" + appFolder + "/materiel/", "href=\"" + materielPath);
            html = html.Replace("src=\"" + appFolder + "/materiel/", "src=\"" + materielPath);
            html = html.Replace("value=\"" + appFolder + "/materiel/", "value=\"" + flashMaterielPath);
            html = html.Replace("background=\"" + appFolder + "/materiel/", "background=\"" + materielPath);

            // Unquoted forms only match text that already contains appFolder followed by
            // /materiel/; step one adds no prefix to unquoted values.
            html = html.Replace("href=" + appFolder + "/materiel/", "href=" + materielPath);
            html = html.Replace("src=" + appFolder + "/materiel/", "src=" + materielPath);
            html = html.Replace("value=" + appFolder + "/materiel/", "value=" + flashMaterielPath);
            html = html.Replace("background=" + appFolder + "/materiel/", "background=" + materielPath);


            html = html.Replace("href='" + appFolder + "/materiel/", "href='" + materielPath);
            html = html.Replace("src='" + appFolder + "/materiel/", "src='" + materielPath);
            html = html.Replace("value='" + appFolder + "/materiel/", "value='" + flashMaterielPath);
            html = html.Replace("background='" + appFolder + "/materiel/", "background='" + materielPath);

            // UploadImg links use the same three quoting variants and one target path for all four
            // attributes.
            html = html.Replace("href=\"" + appFolder + "/UploadImg/", "href=\"" + uploadImgPath);
            html = html.Replace("src=\"" + appFolder + "/UploadImg/", "src=\"" + uploadImgPath);
            html = html.Replace("value=\"" + appFolder + "/UploadImg/", "value=\"" + uploadImgPath);
            html = html.Replace("background=\"" + appFolder + "/UploadImg/", "background=\"" + uploadImgPath);

            html = html.Replace("href=" + appFolder + "/UploadImg/", "href=" + uploadImgPath);
            html = html.Replace("src=" + appFolder + "/UploadImg/", "src=" + uploadImgPath);
            html = html.Replace("value=" + appFolder + "/UploadImg/", "value=" + uploadImgPath);
            html = html.Replace("background=" + appFolder + "/UploadImg/", "background=" + uploadImgPath);


            html = html.Replace("href='" + appFolder + "/UploadImg/", "href='" + uploadImgPath);
            html = html.Replace("src='" + appFolder + "/UploadImg/", "src='" + uploadImgPath);
            html = html.Replace("value='" + appFolder + "/UploadImg/", "value='" + uploadImgPath);
            html = html.Replace("background='" + appFolder + "/UploadImg/", "background='" + uploadImgPath);



            // Whitespace between a closing and an opening angle bracket is removed, e.g. "</p>\r\n
            // <p>" becomes "</p><p>".
            html = System.Text.RegularExpressions.Regex.Replace(html, ">\\s+?<", "><");
            // Each CRLF plus following indentation becomes two spaces; this runs before comment
            // removal so a comment that spanned CRLF lines is on one line and the non-Singleline
            // pattern below can remove it.
            html = System.Text.RegularExpressions.Regex.Replace(html, "\\r\\n\\s*", "  ");
            // Lazy match removes each HTML comment separately instead of everything between the
            // first opening and the last closing marker.
            html = System.Text.RegularExpressions.Regex.Replace(html, "<!--.*?-->", "");
            // Rewrites the body tag with a space after "body" and keeps its attributes and inner
            // text; the [\s|\S] classes let the match cross line breaks without Singleline, and
            // the match ignores case.
            html = System.Text.RegularExpressions.Regex.Replace(html, "<body([\\s|\\S]*?)>([\\s|\\S]*?)</body>", "<body $1>$2</body>", System.Text.RegularExpressions.RegexOptions.IgnoreCase);
        }
        #endregion

        #region?
        /// <summary>
        /// Supplies 600 to the base class through this override; how the base uses it is decided
        /// there.
        /// </summary>
        protected override int CachexpireMinutes
        {
            get { return 600; }
        }

        /// <summary>
        /// Appends this class's id to the base key, so a base key K gives cache keys such as
        /// K.ConfiguationManager.GetMarket and entries do not clash with other managers.
        /// </summary>
        protected override string ClassKey
        {
            get
            {
                return base.ClassKey + "." + _classid;
            }
        }
        #endregion



        #region key配置
        /// <summary>
        /// Falls back to "EN" when the brand's config has no row for the market; when several rows
        /// match, the first one is used.
        /// </summary>
        public string GetLangurageID(string brand, string marketID)
        {
            string langID = "EN";
            ConfiguationDS.BrandMarketConfigRow[] rows = (ConfiguationDS.BrandMarketConfigRow[])
                GetDTByBrandMarket(brand).Select("Market='" + marketID + "'");

            if (rows.Length > 0)
            {
                langID = rows[0].LangID;
            }

            return langID;
        }
        /// <summary>
        /// Merging copies the cached rows into a new dataset, so callers get their own tables
        /// rather than the cached one.
        /// </summary>
        public ConfiguationDS GetDSMarket()
        {
            ConfiguationDS ds = new ConfiguationDS();
            ds.Market.Merge(this.GetMarket());
            return ds;
        }
        /// <summary>
        /// Bundles three cached tables into one new dataset; the brand comes from the project
        /// settings, not from the RuningBrand app setting used elsewhere.
        /// </summary>
        public ConfiguationDS GetMarketConfig()
        {
            ConfiguationDS ds = new ConfiguationDS();
            ds.BrandMarketConfig.Merge(this.GetDTByBrandMarket(Settings.Default.RunningBrand));
            ds.BrowserCulture.Merge(this.GetBrowserCulture());
            ds.CountryInputRule.Merge(this.GetDTByCountryInputRule());
            return ds;
        }
        public ConfiguationDS.BrandMarketConfigDataTable GetBrandMarketConfig()
        {
            return this.GetDTByBrandMarket(Settings.Default.RunningBrand);
        }
        #endregion

        /// <summary>
        /// For every domain row linked to the order, drops the cached default and report fragments
        /// of its category, e.g. category " 12 " clears P_C1_12 and P_C1_12_REPORT. Each call to
        /// RefreshHtmlResourceByKey takes the lock on its own.
        /// </summary>
        public void RefreshDomainData(string orderID)
        {
            // The empty table created here is replaced by the adapter's result on the next line.
            ConfiguationDS.DomainReferenceDataTable table = new ConfiguationDS.DomainReferenceDataTable();
            TableAdapters.DomainReferenceTableAdapter adapter = new TableAdapters.DomainReferenceTableAdapter();
            table = adapter.GetDataByOrderID(orderID);
            //基本内容。。
            foreach (ConfiguationDS.DomainReferenceRow row in table.Rows)
            {
                string cateid = row.CategoryID;
                string strDefaultKey = "P_C1_" + cateid.Trim();
                string strReportKey = "P_C1_" + cateid.Trim() + "_REPORT";

                RefreshHtmlResourceByKey(strDefaultKey);
                RefreshHtmlResourceByKey(strReportKey);
            }
        }

        /// <summary>
        /// Same copy-into-new-dataset pattern as GetDSMarket, here for the cached language list.
        /// </summary>
        public ConfiguationDS GetLanguageList()
        {
            ConfiguationDS ds = new ConfiguationDS();
            ds.LanguageList.Merge(this.GetDTByLangurage());
            return ds;
        }


        #region 语言与配置

        /// <summary>
        /// Cache-aside per brand: the key carries the brand ID, so each brand's config is fetched
        /// once and then served from the cache until the base cache drops it.
        /// </summary>
        protected ConfiguationDS.BrandMarketConfigDataTable GetDTByBrandMarket(string brandID)
        {
            string strCacheKey = ClassKey + ".GetBrandMarketConfig" + "__" + brandID;

            ConfiguationDS.BrandMarketConfigDataTable config = (ConfiguationDS.BrandMarketConfigDataTable)LoadObjFromCache(strCacheKey);
            if (null == config)
            {
                TableAdapters.BrandMarketConfigTableAdapter adapter = new TableAdapters.BrandMarketConfigTableAdapter();
                config = adapter.GetConfigData(brandID);
                SaveObjToCache(strCacheKey, config);
            }

            return config;
        }


        /// <summary>
        /// Single cache entry for the whole language list, independent of brand or market.
        /// </summary>
        protected ConfiguationDS.LanguageListDataTable GetDTByLangurage()
        {
            string strCacheKey = ClassKey + ".GetLangurage";

            ConfiguationDS.LanguageListDataTable config = (ConfiguationDS.LanguageListDataTable)LoadObjFromCache(strCacheKey);
            if (null == config)
            {
                TableAdapters.LanguageListTableAdapter adapter = new TableAdapters.LanguageListTableAdapter();
                config = adapter.GetLangListData();
                SaveObjToCache(strCacheKey, config);
            }

            return config;
        }


        /// <summary>
        /// Cache-aside for all country input rules under one key.
        /// </summary>
        protected ConfiguationDS.CountryInputRuleDataTable GetDTByCountryInputRule()
        {
            string strCacheKey = ClassKey + ".GetDTByCountryInputRule";

            ConfiguationDS.CountryInputRuleDataTable config = (ConfiguationDS.CountryInputRuleDataTable)LoadObjFromCache(strCacheKey);
            if (null == config)
            {
                TableAdapters.CountryInputRuleTableAdapter adapter = new TableAdapters.CountryInputRuleTableAdapter();
                config = adapter.GetDataAll();
                SaveObjToCache(strCacheKey, config);
            }

            return config;
        }


        /// <summary>
        /// Cache-aside under one key; the adapter method takes no arguments here.
        /// </summary>
        protected ConfiguationDS.BrowserCultureDataTable GetBrowserCulture()
        {
            string strCacheKey = ClassKey + ".GetBrowserCulture";

            ConfiguationDS.BrowserCultureDataTable config = (ConfiguationDS.BrowserCultureDataTable)LoadObjFromCache(strCacheKey);
            if (null == config)
            {
                TableAdapters.BrowserCultureTableAdapter adapter = new TableAdapters.BrowserCultureTableAdapter();
                config = adapter.GetDataByMarketID();
                SaveObjToCache(strCacheKey, config);
            }

            return config;
        }
        #endregion

        #region html配置
        /// <summary>
        /// Delegates to a new IPAddress object for each call; the lookup itself lives in that
        /// class.
        /// </summary>
        public int GetCityID(string ipAddress)
        {
            IPAddress ip = new IPAddress();
            return ip.GetCityID(ipAddress);
        }
        /// <summary>
        /// Shortcut for the default level and right 0; since 0 AND any mask is 0, right 0 always
        /// passes the visibility test.
        /// </summary>
        public string GetHtmlContent(string brandID, string marketID, string htmlKey)
        {
            return GetHtmlContent(brandID, marketID, htmlKey, "", 0);
        }

        /// <summary>
        /// 获取HTML内容
        /// </summary>
        /// <param name="brandID">品牌：HK</param>
        /// <param name="marketID">区域：HK</param>
        /// <param name="htmlKey">key：A_Menu</param>
        /// <param name="level">级别：1015的格式</param>
        ///  <param name="right">是否可见：ATerm=4；SH=16；DS=32；AD=64</param>
        /// <returns>HTML内容</returns>
        public string GetHtmlContent(string brandID, string marketID, string htmlKey, string level, int right)
        {
            string content = string.Empty;

            //默认资源不能删除
            ConfiguationDS.HtmlContentRow html = _dtHtmlKey.FindByMarketIDKeyLevel(marketID, htmlKey, level);

            // A level-specific miss falls back to the default (empty) level of the same key; with
            // an empty level there is only the one lookup.
            if (level.Length > 0 && html == null)
            {
                html = _dtHtmlKey.FindByMarketIDKeyLevel(marketID, htmlKey, "");
            }

            if (html != null)
            {
                // Right 0 on the row means visible to all; otherwise every bit the caller asks for
                // must be set on the row. Example: row right 20 (4|16) and caller 4 gives 4 AND 20
                // = 4, so it is shown; caller 8 gives 0, so the result stays empty.
                if (html.Right == 0 || (right & html.Right) == right)
                {
                    content = html.Content;
                }
            }
            //与运行环境的Market不匹配，则直接取不到数据，则查询。
            else
            {
                string strMarket = System.Configuration.ConfigurationSettings.AppSettings["RuningMakt"];

                // The in-memory table holds only the running market, so the database is queried
                // only for other markets, with the same level fallback and rights test; a miss for
                // the running market returns an empty string. Rows fetched this way are not cached
                // or formatted.
                if (strMarket != marketID)
                {
                    TableAdapters.HtmlContentTableAdapter adapter = new TableAdapters.HtmlContentTableAdapter();
                    ConfiguationDS.HtmlContentDataTable table = adapter.GetDataByKey(brandID, marketID, htmlKey);

                    html = table.FindByMarketIDKeyLevel(marketID, htmlKey, level);
                    if (level.Length > 0 && html == null)
                    {
                        html = table.FindByMarketIDKeyLevel(marketID, htmlKey, "");
                    }
                    if (html != null)
                    {
                        if (html.Right == 0 || (right & html.Right) == right)
                        {
                            content = html.Content;
                        }
                    }
                }
            }

            return content;
        }


        /// <summary>
        /// Same lookup, level fallback and rights test as GetHtmlContent but returns the title; on
        /// a miss it queries the database whatever the market, including the running one.
        /// </summary>
        public string GetHtmlTitle(string brandID, string marketID, string htmlKey, string level, int right)
        {
            string content = string.Empty;

            //默认资源不能删除
            ConfiguationDS.HtmlContentRow html = _dtHtmlKey.FindByMarketIDKeyLevel(marketID, htmlKey, level);

            if (level.Length > 0 && html == null)
            {
                html = _dtHtmlKey.FindByMarketIDKeyLevel(marketID, htmlKey, "");
            }

            if (html != null)
            {
                if (html.Right == 0 || (right & html.Right) == right)
                {
                    content = html.Title;
                }
            }
            else
            {
                TableAdapters.HtmlContentTableAdapter adapter = new TableAdapters.HtmlContentTableAdapter();
                ConfiguationDS.HtmlContentDataTable table = adapter.GetDataByKey(brandID, marketID, htmlKey);

                html = table.FindByMarketIDKeyLevel(marketID, htmlKey, level);
                if (level.Length > 0 && html == null)
                {
                    html = table.FindByMarketIDKeyLevel(marketID, htmlKey, "");
                }
                if (html != null)
                {
                    if (html.Right == 0 || (right & html.Right) == right)
                    {
                        content = html.Title;
                    }
                }
            }

            return content;
        }
        /// <summary>
        /// Inserts or replaces the default-level fragment of the running market under the lock; the
        /// stored text is used as given, without FormatHTML or placeholder expansion.
        /// </summary>
        public void UpdateHtmlContentByKey(string key, string content)
        {
            string marketID = System.Configuration.ConfigurationSettings.AppSettings["RuningMakt"];

            lock (padlock)
            {
                ConfiguationDS.HtmlContentRow html = _dtHtmlKey.FindByMarketIDKeyLevel(marketID, key, string.Empty);

                if (html != null)
                {
                    html.Content = content;
                    html.CreateDate = DateTime.Now;
                    html.AcceptChanges();
                    _dtHtmlKey.AcceptChanges();
                }
                else
                {
                    ConfiguationDS.HtmlContentRow newRow = _dtHtmlKey.NewHtmlContentRow();
                    newRow.MarketID = marketID;
                    newRow.Key = key;
                    newRow.Content = content;
                    newRow.Level = string.Empty;
                    // New rows are visible to everyone (right 0) and have no title.
                    newRow.Right = 0;
                    newRow.Title = string.Empty;
                    newRow.CreateDate = DateTime.Now;

                    _dtHtmlKey.AddHtmlContentRow(newRow);
                }
            }

            // Built the same way as the key in GetDTHtmlContentByKeywords, so a cached keyword
            // result for exactly this key string is removed through RemoveObjAllFromCache.
            string strCacheKey = ClassKey + ".GetDTHtmlContentByKeywords" + "__" + key;
            this.RemoveObjAllFromCache(strCacheKey);
        }
        /// <summary>
        /// Defaults the cancel flag to false, which sends "N" to the database.
        /// </summary>
        public void UpdateHtmlContent(string market, string brand, string htmlKey, string content, string level, string title)
        {
            UpdateHtmlContent(market, brand, htmlKey, content, level, title, false);
        }
        /// <summary>
        /// Writes to the database first, then mirrors content and title into the shared table. When
        /// the level row is missing, the default-level row of the key is overwritten in memory
        /// instead; the text is stored without FormatHTML and the create date is left unchanged.
        /// </summary>
        public void UpdateHtmlContent(string market, string brand, string htmlKey, string content, string level, string title, bool cancle)
        {
            TableAdapters.HtmlContentTableAdapter adapter = new TableAdapters.HtmlContentTableAdapter();
            // The boolean is passed to the adapter as "Y" or "N".
            adapter.UpdateHTML(brand, market, htmlKey, level, title, content, cancle?"Y":"N");


            //更新
            ConfiguationDS.HtmlContentRow html = _dtHtmlKey.FindByMarketIDKeyLevel(market, htmlKey, level);
            if (level.Length > 0 && html == null)
            {
                html = _dtHtmlKey.FindByMarketIDKeyLevel(market, htmlKey, "");
            }
            if (html != null)
            {
                html.Content = content;
                html.Title = title;
                // Accepting only the row leaves it unchanged in the table, so no pending edits
                // remain.
                html.AcceptChanges();
            }

            string strCacheKey = ClassKey + ".GetDTHtmlContentByKeywords" + "__" + htmlKey;
            this.RemoveObjAllFromCache(strCacheKey);
        }
        #endregion

        #region
        /// <summary>
        /// Cached per brand, market, trimmed search key and level; the first call fills a new table
        /// through the adapter and saves it.
        /// </summary>
        public ConfiguationDS.HtmlSearchKeyDataTable GetHtmlKeyBySearchKey(string searchkey, string level)
        {
            string brand = ConfigurationSettings.AppSettings["RuningBrand"];
            string market = ConfigurationSettings.AppSettings["RuningMakt"];

            string cacheKey = ClassKey + ".GetHtmlKeyBySearchKey" + "__" + brand + "__" + market + "__" + searchkey.Trim() + "__" + level;


            ConfiguationDS.HtmlSearchKeyDataTable table = (ConfiguationDS.HtmlSearchKeyDataTable)LoadObjFromCache(cacheKey);


            if (table == null)
            {
                table = new ConfiguationDS.HtmlSearchKeyDataTable();
                TableAdapters.HtmlSearchKeyTableAdapter adapter = new TableAdapters.HtmlSearchKeyTableAdapter();
                adapter.Fill(table, brand, market, searchkey, level);

                SaveObjToCache(cacheKey, table);
            }


            return table;
        }

        /// <summary>
        /// Combines the page's row with the site default for the market and language, each part
        /// joined as "page | default", and returns the three parts joined by "@". Example: page
        /// title "Shoes", default "Shop" gives "Shoes | Shop". A missing page row leaves the
        /// default values alone; a missing default row gives "Shoes | ". The same values are also
        /// written to the ref parameters.
        /// </summary>
        public string GetPageTitle(string brandID, string marketID, string pageURL, string langID, ref string pagetitle, ref string pagekeyword, ref string pagedesc)
        {
            ConfiguationDS.PageTitleDataTable table = GetDTPageTitle(marketID);

            // Only the page URL is trimmed; the default entry is always looked up as
            // "/default.aspx", so for that page both rows are the same and the title reads "Shop |
            // Shop".
            ConfiguationDS.PageTitleRow drItem = table.FindByMarketIDURLLangID(marketID, pageURL.Trim(), langID);
            ConfiguationDS.PageTitleRow drDefault = table.FindByMarketIDURLLangID(marketID, "/default.aspx", langID);

            string title = string.Empty;
            string keywords = string.Empty;
            string desc = string.Empty;

            if (drDefault != null)
            {
                title = drDefault.Title;
                keywords = drDefault.Keywords;
                desc = drDefault.Description;
            }

            if (drItem != null)
            {
                title = drItem.Title + " | " + title;
                keywords = drItem.Keywords + " | " + keywords;
                desc = drItem.Description + " | " + desc;
            }
            pagetitle = title;
            pagekeyword = keywords;
            pagedesc = desc;

            return title + "@" + keywords + "@" + desc;
        }

        /// <summary>
        /// Brand-level cache of all HTML rows for the running market, with placeholders expanded
        /// and link paths rewritten in place in the cached table. Unlike FormatHTML, value
        /// attributes map to materielPath and no whitespace or comment compaction is done.
        /// </summary>
        private ConfiguationDS.HtmlContentDataTable GetDTHtmlContents(string brandID)
        {
            string cacheKey = ClassKey + ".GetDTHtmlContents" + "_" + brandID;

            string marketID = System.Configuration.ConfigurationSettings.AppSettings["RuningMakt"];

            ConfiguationDS.HtmlContentDataTable table = (ConfiguationDS.HtmlContentDataTable)LoadObjFromCache(cacheKey);

            if (table == null)
            {
                TableAdapters.HtmlContentTableAdapter adapter = new TableAdapters.HtmlContentTableAdapter();
                table = adapter.GetData(brandID, marketID);

                foreach (ConfiguationDS.HtmlContentRow row in table)
                {
                    // Reads from the table being rewritten, so nested fragments come from the same
                    // loaded set of rows.
                    string content = GetHtmlContentString(table, row.MarketID, row.Key, row.Level);

                    //replace appPath
                    content = content.Replace("\\materiel", "/materiel");

                    content = content.Replace("href=\"/", "href=\"" + appFolder + "/");
                    content = content.Replace("href='/", "href='" + appFolder + "/");

                    content = content.Replace("src=\"/", "src=\"" + appFolder + "/");
                    content = content.Replace("src='/", "src='" + appFolder + "/");

                    content = content.Replace("value=\"/", "value=\"" + appFolder + "/");
                    content = content.Replace("value='/", "value='" + appFolder + "/");

                    content = content.Replace("background=\"/", "background=\"" + appFolder + "/");
                    content = content.Replace("background='/", "background='" + appFolder + "/");



                    #region Materiel

                    content = content.Replace("href=\"" + appFolder + "/materiel/", "href=\"" + materielPath);
                    content = content.Replace("src=\"" + appFolder + "/materiel/", "src=\"" + materielPath);
                    content = content.Replace("value=\"" + appFolder + "/materiel/", "value=\"" + materielPath);
                    content = content.Replace("background=\"" + appFolder + "/materiel/", "background=\"" + materielPath);

                    content = content.Replace("href=" + appFolder + "/materiel/", "href=" + materielPath);
                    content = content.Replace("src=" + appFolder + "/materiel/", "src=" + materielPath);
                    content = content.Replace("value=" + appFolder + "/materiel/", "value=" + materielPath);
                    content = content.Replace("background=" + appFolder + "/materiel/", "background=" + materielPath);

                    content = content.Replace("href='" + appFolder + "/materiel/", "href='" + materielPath);
                    content = content.Replace("src='" + appFolder + "/materiel/", "src='" + materielPath);
                    content = content.Replace("value='" + appFolder + "/materiel/", "value='" + materielPath);
                    content = content.Replace("background='" + appFolder + "/materiel/", "background='" + materielPath);
                    #endregion



                    #region UploadImg

                    content = content.Replace("href=\"" + appFolder + "/UploadImg/", "href=\"" + uploadImgPath);
                    content = content.Replace("src=\"" + appFolder + "/UploadImg/", "src=\"" + uploadImgPath);
                    content = content.Replace("value=\"" + appFolder + "/UploadImg/", "value=\"" + uploadImgPath);
                    content = content.Replace("background=\"" + appFolder + "/UploadImg/", "background=\"" + uploadImgPath);

                    content = content.Replace("href=" + appFolder + "/UploadImg/", "href=" + uploadImgPath);
                    content = content.Replace("src=" + appFolder + "/UploadImg/", "src=" + uploadImgPath);
                    content = content.Replace("value=" + appFolder + "/UploadImg/", "value=" + uploadImgPath);
                    content = content.Replace("background=" + appFolder + "/UploadImg/", "background=" + uploadImgPath);

                    content = content.Replace("href='" + appFolder + "/UploadImg/", "href='" + uploadImgPath);
                    content = content.Replace("src='" + appFolder + "/UploadImg/", "src='" + uploadImgPath);
                    content = content.Replace("value='" + appFolder + "/UploadImg/", "value='" + uploadImgPath);
                    content = content.Replace("background='" + appFolder + "/UploadImg/", "background='" + uploadImgPath);

                    #endregion


                    row.Content = content;
                }

                // Saved only after every row has been rewritten, so cached readers see finished
                // content.
                SaveObjToCache(cacheKey, table);
            }

            return table;
        }


        /// <summary>
        /// Returns the row's content with each htmlkey placeholder replaced by the content of the
        /// named key at the same market and level, recursing so placeholders inside that content
        /// are expanded too. Example: "A&lt;HtmlKey&gt;foot&lt;/HtmlKey&gt;B" with foot = "F" gives
        /// "AFB". A missing key gives an empty string, so its placeholder disappears.
        /// </summary>
        private static string GetHtmlContentString(ConfiguationDS.HtmlContentDataTable table, string marketID, string htmlKey, string level)
        {
            ConfiguationDS.HtmlContentRow row = table.FindByMarketIDKeyLevel(marketID, htmlKey, level);
            if (row != null)
            {
                string content = row.Content;

                //正则表达式的匹配方案  <HtmlKey>Tigermarket_about_us</HtmlKey>
                System.Text.RegularExpressions.RegexOptions re = System.Text.RegularExpressions.RegexOptions.IgnoreCase |
                    System.Text.RegularExpressions.RegexOptions.ExplicitCapture | System.Text.RegularExpressions.RegexOptions.Singleline;
                // Any exception while matching or replacing makes the whole fragment an empty
                // string instead of passing the error on.
                try
                {
                    // 获得匹配结果
                    System.Text.RegularExpressions.MatchCollection ms = System.Text.RegularExpressions.Regex.Matches(content, "<htmlkey>(?<key>.*?)[\\n]*</htmlkey>", re);

                    // 使用每一个匹配结果
                    if (ms.Count > 0)
                    {
                        foreach (System.Text.RegularExpressions.Match m in ms)
                        {
                            // The matched text itself becomes the pattern, so every occurrence of
                            // the same placeholder is replaced in one pass, case-insensitively.
                            System.Text.RegularExpressions.Regex r = new System.Text.RegularExpressions.Regex(m.Value, re);

                            string script = GetHtmlContentString(table, marketID, m.Groups["key"].Value, level);
                            content = r.Replace(content, script);
                        }
                    }
                    return content;
                }
                catch
                { return ""; }


            }
            else
            {
                return "";
            }
        }

        /// <summary>
        /// Page titles are cached per market; GetPageTitle filters the cached table by URL and
        /// language.
        /// </summary>
        private ConfiguationDS.PageTitleDataTable GetDTPageTitle(string market)
        {
            string strCacheKey = ClassKey + ".GetDTPageTitle" + "_" + market;

            ConfiguationDS.PageTitleDataTable table = (ConfiguationDS.PageTitleDataTable)LoadObjFromCache(strCacheKey);

            if (table == null)
            {
                TableAdapters.PageTitleTableAdapter adapter = new TableAdapters.PageTitleTableAdapter();
                table = adapter.GetData(market);
                SaveObjToCache(strCacheKey, table);
            }

            return table;
        }
        #endregion

        #region Destination
        /// <summary>
        /// On a load failure an empty table is returned without being cached, so the next call
        /// tries the database again.
        /// </summary>
        private ConfiguationDS.MarketDataTable GetMarket()
        {
            string strCacheKey = ClassKey + ".GetMarket";

            ConfiguationDS.MarketDataTable table = (ConfiguationDS.MarketDataTable)LoadObjFromCache(strCacheKey);

            if (table == null)
            {
                TableAdapters.MarketTableAdapter adapter = new TableAdapters.MarketTableAdapter();

                try
                {
                    table = adapter.GetData();
                    SaveObjToCache(strCacheKey, table);
                }
                catch
                {
                    table = new ConfiguationDS.MarketDataTable();
                }
            }

            return table;
        }
        /// <summary>
        /// Same failure rule as GetMarket: errors give an uncached empty table.
        /// </summary>
        public ConfiguationDS.ShipToDestinationDataTable GetDestinations()
        {
            string strCacheKey = ClassKey + ".GetDestinations";

            ConfiguationDS.ShipToDestinationDataTable table = (ConfiguationDS.ShipToDestinationDataTable)LoadObjFromCache(strCacheKey);

            if (table == null)
            {
                TableAdapters.ShipToDestinationTableAdapter adapter = new TableAdapters.ShipToDestinationTableAdapter();

                try
                {
                    table = adapter.GetData();
                    SaveObjToCache(strCacheKey, table);
                }
                catch
                {
                    table = new ConfiguationDS.ShipToDestinationDataTable();
                }
            }

            return table;
        }
        /// <summary>
        /// Cached per market; failures give an uncached empty table.
        /// </summary>
        public ConfiguationDS.WebsiteCurrencyDataTable GetWebsiteCurrency(string market)
        {
            string strCacheKey = ClassKey + ".GetWebsiteCurrency" + "__" + market;

            ConfiguationDS.WebsiteCurrencyDataTable table = (ConfiguationDS.WebsiteCurrencyDataTable)LoadObjFromCache(strCacheKey);

            if (table == null)
            {
                TableAdapters.WebsiteCurrencyTableAdapter adapter = new TableAdapters.WebsiteCurrencyTableAdapter();

                try
                {
                    table = adapter.GetData(market);
                    SaveObjToCache(strCacheKey, table);
                }
                catch
                {
                    table = new ConfiguationDS.WebsiteCurrencyDataTable();
                }
            }

            return table;
        }
        #endregion


        #region for SyConfig
        /// <summary>
        /// The whole system-config table is cached under one key and then searched by shop and
        /// property.
        /// </summary>
        public ConfiguationDS.SyConfigDataTable GetDTSyConfig()
        {
            string strCacheKey = ClassKey + ".GetSyConfig";

            ConfiguationDS.SyConfigDataTable table = (ConfiguationDS.SyConfigDataTable)LoadObjFromCache(strCacheKey);

            if (table == null)
            {
                TableAdapters.SyConfigTableAdapter adapter = new TableAdapters.SyConfigTableAdapter();
                table = adapter.GetData();
                SaveObjToCache(strCacheKey, table);
            }

            return table;
        }

        /// <summary>
        /// Maps the market to its post shop through the running brand's config, then reads the
        /// property for that shop; the value is trimmed and an empty string is returned when no row
        /// matches.
        /// </summary>
        public string GetSysConfigValue(string marketID, string key)
        {
            string shop = GetPostShop(marketID);

            ConfiguationDS.SyConfigRow row = GetDTSyConfig().FindByShopIDProperty(shop, key);

            string value = string.Empty;
            if (row != null)
            {
                value = row.Value.Trim();
            }

            return value;
        }
        private string GetPostShop(string marketID)
        {
            // Returns an empty shop ID when the brand has no config row for the market.
            ConfiguationDS.BrandMarketConfigRow config = GetDTByBrandMarket(Settings.Default.RunningBrand).FindByMarket(marketID);

            string strShop = string.Empty;
            if (config != null)
            {
                strShop = config.PostShop;
            }

            return strShop;
        }

        /// <summary>
        /// Builds the property name from the customer type, e.g. type DS gives DSFRSHP, and looks
        /// it up with the market ID as the shop ID, unlike GetSysConfigValue which goes through the
        /// post shop. Only "Y" after trimming and upper-casing, such as " y ", counts as true; a
        /// missing row gives false.
        /// </summary>
        public bool IsFreeShipping(string levelID, string marketID)
        {
            string customerType = CustomerLogicManager.Instance.GetCustomerType(levelID, marketID);

            ConfiguationDS.SyConfigRow row = GetDTSyConfig().FindByShopIDProperty(marketID, customerType + "FRSHP");

            bool isFree = false;
            if (row != null)
            {
                if (row.Value.Trim().ToUpper() == "Y")
                {
                    isFree = true;
                }
            }
            return isFree;
        }
        #endregion


        #region TabMenu & BrandMenu
        /// <summary>
        /// Whole tab-menu table cached once; the public overloads filter it.
        /// </summary>
        private ConfiguationDS.TabMenuDataTable GetDTTabMenu()
        {
            string strCacheKey = ClassKey + ".GetTabMenu";

            ConfiguationDS.TabMenuDataTable table = (ConfiguationDS.TabMenuDataTable)LoadObjFromCache(strCacheKey);

            if (table == null)
            {
                TableAdapters.TabMenuTableAdapter adapter = new TableAdapters.TabMenuTableAdapter();
                table = adapter.GetData();
                SaveObjToCache(strCacheKey, table);
            }

            return table;
        }
        /// <summary>
        /// Copies the matching rows into a new table with ImportRow, so callers can change the
        /// result without touching the cached table.
        /// </summary>
        public ConfiguationDS.TabMenuDataTable GetDTTabMenu(string marketID)
        {
            ConfiguationDS.TabMenuRow[] rows = (ConfiguationDS.TabMenuRow[])GetDTTabMenu().Select("MarketID='" + marketID + "'");
            ConfiguationDS.TabMenuDataTable resultTable = new ConfiguationDS.TabMenuDataTable();

            foreach (ConfiguationDS.TabMenuRow row in rows)
            {
                resultTable.ImportRow(row);
            }

            return resultTable;
        }
        /// <summary>
        /// Same copy pattern, filtered by both market and brand.
        /// </summary>
        public ConfiguationDS.TabMenuDataTable GetDTTabMenu(string marketID, string brandID)
        {
            ConfiguationDS.TabMenuRow[] rows = (ConfiguationDS.TabMenuRow[])GetDTTabMenu().Select("MarketID='" + marketID + "' And BrandID='" + brandID + "'");
            ConfiguationDS.TabMenuDataTable resultTable = new ConfiguationDS.TabMenuDataTable();

            foreach (ConfiguationDS.TabMenuRow row in rows)
            {
                resultTable.ImportRow(row);
            }

            return resultTable;
        }


        /// <summary>
        /// Whole brand-menu table cached once for the filters below.
        /// </summary>
        private ConfiguationDS.BrandMenuDataTable GetDTBrandMenu()
        {
            string strCacheKey = ClassKey + ".GetBrandMenu";

            ConfiguationDS.BrandMenuDataTable table = (ConfiguationDS.BrandMenuDataTable)LoadObjFromCache(strCacheKey);

            if (table == null)
            {
                TableAdapters.BrandMenuTableAdapter adapter = new TableAdapters.BrandMenuTableAdapter();
                table = adapter.GetData();
                SaveObjToCache(strCacheKey, table);
            }

            return table;
        }
        /// <summary>
        /// Returns the distinct brand IDs of the market, each followed by a semicolon, e.g.
        /// "HK;TW;"; a market with no rows gives an empty string. ToTable with true removes
        /// duplicate brand IDs.
        /// </summary>
        public string GetRunningBrandInMarket(string marketID)
        {
            DataView view = this.GetDTBrandMenu().DefaultView;
            view.RowFilter = "MarketID='" + marketID + "'";

            DataTable table = view.ToTable(true, new string[] { "BrandID" });

            StringBuilder result = new StringBuilder();

            foreach (DataRow drBrand in table.Rows)
            {
                result.Append(drBrand["BrandID"].ToString() + ";");
            }
            return result.ToString();
        }

        /// <summary>
        /// Filters the cached brand menu by market and brand and returns copies of the rows in a
        /// new table.
        /// </summary>
        public ConfiguationDS.BrandMenuDataTable GetDTBrandMenu(string marketID, string brandID)
        {
            ConfiguationDS.BrandMenuRow[] rows = (ConfiguationDS.BrandMenuRow[])GetDTBrandMenu().Select("MarketID='" + marketID + "' And BrandID='" + brandID + "'");
            ConfiguationDS.BrandMenuDataTable resultTable = new ConfiguationDS.BrandMenuDataTable();

            foreach (ConfiguationDS.BrandMenuRow row in rows)
            {
                resultTable.ImportRow(row);
            }

            return resultTable;

        }
        #endregion

        #region ExchangeRate
        /// <summary>
        /// Cached per currency pair, including empty results; when no row exists the rate is 1, so
        /// a pair missing in the database converts amounts unchanged until the cache entry is
        /// dropped.
        /// </summary>
        public decimal GetExchangeRate(string fromCurrency, string toCurrency)
        {
            string cacheKey = ClassKey + ".GetExchangeRate" + "__" + fromCurrency + "__" + toCurrency;
            ConfiguationDS.ExchangeRateDataTable table = (ConfiguationDS.ExchangeRateDataTable)LoadObjFromCache(cacheKey);

            if (table == null)
            {
                TableAdapters.ExchangeRateTableAdapter adapter = new TableAdapters.ExchangeRateTableAdapter();
                table = adapter.GetData(fromCurrency, toCurrency);

                SaveObjToCache(cacheKey, table);
            }

            if (table.Rows.Count > 0)
                return table[0].Rate;
            else
                return 1;
        }
        /// <summary>
        /// Takes the market's currency from the running brand's config; an unknown market passes an
        /// empty currency code to GetExchangeRate.
        /// </summary>
        public decimal GetExchangeRateByMarket(string marketID, string toCurrency)
        {
            ConfiguationDS.BrandMarketConfigRow config = this.GetDTByBrandMarket(Settings.Default.RunningBrand).FindByMarket(marketID);

            string currency = string.Empty;
            if (config != null)
            {
                currency = config.Currency;
            }

            return GetExchangeRate(currency, toCurrency);
        }
        #endregion


        #region HtmlContentByKeywords
        /// <summary>
        /// Cached per exact keyword string for the configured brand; UpdateHtmlContentByKey and
        /// UpdateHtmlContent remove entries under this key.
        /// </summary>
        public ConfiguationDS.HtmlContentDataTable GetDTHtmlContentByKeywords(string keywords)
        {
            string cacheKey = ClassKey + ".GetDTHtmlContentByKeywords" + "__" + keywords;

            ConfiguationDS.HtmlContentDataTable table = (ConfiguationDS.HtmlContentDataTable)LoadObjFromCache(cacheKey);

            if (table == null)
            {
                TableAdapters.HtmlContentTableAdapter adapter = new TableAdapters.HtmlContentTableAdapter();
                table = adapter.GetDataByKeyWords(ConfigurationSettings.AppSettings["RuningBrand"], keywords);
                SaveObjToCache(cacheKey, table);
            }
            return table;
        }
        #endregion


        #region 分类信息
        /// <summary>
        /// Cached per market and style pair.
        /// </summary>
        public ConfiguationDS.DomainTitleRefDataTable GetDTDomainTitlebyStyle(string market, string style)
        {
            string strCacheKey = ClassKey + ".GetDTDomainTitlebyStyle" + "__" + market + "__" + style;

            ConfiguationDS.DomainTitleRefDataTable table = (ConfiguationDS.DomainTitleRefDataTable)LoadObjFromCache(strCacheKey);

            if (table == null)
            {
                TableAdapters.DomainTitleRefTableAdapter adapter = new TableAdapters.DomainTitleRefTableAdapter();
                table = adapter.GetData(market, style);
                SaveObjToCache(strCacheKey, table);
            }

            return table;
        }

        /// <summary>
        /// The ID is parsed before the query, so a non-numeric ID throws FormatException; the cache
        /// key uses the raw string, so "7" and "07" are separate entries that both load domain 7.
        /// </summary>
        public ConfiguationDS.DomainFilterInfoDataTable GetDTDomainFilterInfo(string domainid)
        {
            string strCacheKey = ClassKey + ".GetDTDomainFilterInfo" + "__" + domainid;

            ConfiguationDS.DomainFilterInfoDataTable table = (ConfiguationDS.DomainFilterInfoDataTable)LoadObjFromCache(strCacheKey);

            if (table == null)
            {
                TableAdapters.DomainFilterInfoTableAdapter adapter = new TableAdapters.DomainFilterInfoTableAdapter();
                table = adapter.GetData(int.Parse(domainid));
                SaveObjToCache(strCacheKey, table);
            }

            return table;
        }
        #endregion






        #region 获取StyleSort
        /// <summary>
        /// Cached per market and key; GetStyleSortByStyle searches the cached table.
        /// </summary>
        public ConfiguationDS.StyleSortDataTable GetDTStyleSort(string market, string key)
        {
            string strCacheKey = ClassKey + ".GetDTStyleSort" + "__" + market + "__" + key;

            ConfiguationDS.StyleSortDataTable table = (ConfiguationDS.StyleSortDataTable)LoadObjFromCache(strCacheKey);

            if (table == null)
            {
                TableAdapters.StyleSortTableAdapter adapter = new TableAdapters.StyleSortTableAdapter();
                table = adapter.GetData(market, key);
                SaveObjToCache(strCacheKey, table);
            }

            return table;
        }
        /// <summary>
        /// Finds the row for market, key and style in the cached table, passing an empty string as
        /// the fourth key part; returns null when there is no such row.
        /// </summary>
        public ConfiguationDS.StyleSortRow GetStyleSortByStyle(string market, string key, string style)
        {
            return this.GetDTStyleSort(market, key).FindBybbmaktbbbkeybbstylbbcolr(market, key, style, string.Empty);
        }
        #endregion
        public void LoadCache()
        {
        }
    }
}
