/*
 * Serves stock figures, held inventory, tag menus and per-category product HTML, mostly through
 * one pattern: load from cache by a key built from ClassKey plus a method-specific suffix, and on
 * a miss read through a table adapter and save the result. The update methods write through an
 * adapter and then evict the matching key, so the next read reloads. GetTagMenu cuts the full
 * product menu down to one tag and to the categories a customer level's bitmask allows.
 * GenAllTabMenu calls it for every columns or gender tab and a fixed list of levels to fill the
 * cache ahead of time. LoadCache runs that last, after the other warm-up reads, and only when the
 * Debug setting is off.
 */
using System;
using System.Data;
using System.Collections.Generic;
using System.Web;
using System.Web.Caching;
using System.Data.SqlClient;

using Tiger.Common;
using Tiger.EShop.Entity;
using Tiger.EShop.Entity.ProductDSTableAdapters;

namespace Tiger.EShop.BusinessLogic
{
    public partial class ProductManager : BusinessLogicManager
    {
        #region Constructor and Initiliazation Members...
        private static ProductManager instance = null;
        private static readonly object padlock = new object();
        private static string _classid = "ProductManager";
        private bool _usecache = true;
        private static DateTime _LastEshopInventoryTime = new DateTime(1900, 1, 1);

        public ProductManager()
        {
        }
        
        #endregion
        #region 销售查询--相关函数 style pageing
        /// <summary>
        /// Finds the style's colors for the market whose ColorID equals colrID and returns the
        /// first match's Name. When nothing matches, it returns colrID itself, so callers always
        /// get display text.
        /// </summary>
        public string GetStyleColrName(string marketID, string styleID, string colrID)
        {
            ProductDS.ColorsInEshopRow[] rows = (ProductDS.ColorsInEshopRow[])GetDTColorsInEshopByStyleID(styleID, marketID).Select(string.Format("ColorID='{0}'", colrID));
            if (rows.Length > 0)
                return rows[0].Name;
            else
                return colrID;
        }
        /// <summary>
        /// Same lookup as the overload below, fixed to DefaultLanguageID. An unknown sizeID comes
        /// back unchanged as the name.
        /// </summary>
        public string GetStyleSizeName(string styleID, string sizeID)
        {
            ProductDS.SizesInEshopRow[] rows = (ProductDS.SizesInEshopRow[])GetDTSizesInEshopByStyleID(styleID,DefaultLanguageID).Select(string.Format("SizeID='{0}'", sizeID));
            if (rows.Length > 0)
                return rows[0].Name;
            else
                return sizeID;
        }
        public string GetStyleSizeName(string styleID, string sizeID, string LanguageID)
        {
            ProductDS.SizesInEshopRow[] rows = (ProductDS.SizesInEshopRow[])GetDTSizesInEshopByStyleID(styleID, LanguageID).Select(string.Format("SizeID='{0}'", sizeID));
            if (rows.Length > 0)
                return rows[0].Name;
            else
                return sizeID;
        }

        #endregion
        #region 各种Onhand
        /// <summary>
        /// 控制库存
        /// </summary>
        public int GetSkuInvy(string skunID)
        {
            // Reads controlling inventory for the settings' RunningMarket without caching. It
            // returns the first row's Onhand, or 0 when the SKU has no row.
            int onhand = 0;
            ProductDS.ProductOnhandDataTable dt = new ProductDS.ProductOnhandDataTable();
            ProductOnhandTableAdapter adapter = new ProductOnhandTableAdapter();
            dt = adapter.GetDataByControllingInventory(Tiger.EShop.BusinessLogic.Properties.Settings.Default.RunningMarket, skunID);
            if(dt.Count > 0)
                onhand = dt[0].Onhand;
            return onhand;
        }
        public ProductDS.ProductOnhandDataTable GetAllInvy()
        {
            // The key has no market part, because the table always comes from the settings'
            // RunningMarket. Every caller shares this one cached copy of the whole market's stock.
            string cachekey = ClassKey + ".GetAllInvy";
            ProductDS.ProductOnhandDataTable dt = (ProductDS.ProductOnhandDataTable)LoadObjFromCache(cachekey);

            if (dt == null)
            {
                dt = new ProductDS.ProductOnhandDataTable();
                ProductOnhandTableAdapter adapter = new ProductOnhandTableAdapter();
                dt = adapter.GetDataByMarketID(Tiger.EShop.BusinessLogic.Properties.Settings.Default.RunningMarket);

                SaveObjToCache(cachekey, dt);
            }
            return dt;
        }
        public ProductDS.ProductOnhandDataTable GetStyleInvyDT(string styleID)
        {
            ProductDS.ProductOnhandDataTable dt = new ProductDS.ProductOnhandDataTable();
            // SUBSTRING in a DataTable expression is 1-based, so this matches rows whose first 11
            // characters of StyleID equal styleID. For example, an 11-character styleID matches
            // every longer StyleID starting with it. A styleID of any other length matches
            // nothing.
            foreach (ProductDS.ProductOnhandRow row in GetAllInvy().Select(string.Format("substring(StyleID,1,11)='{0}' ", styleID)))
            {
                // Rows are added by value from ItemArray into a new table, so the cached table
                // from GetAllInvy is neither changed nor shared with the caller.
                dt.Rows.Add(row.ItemArray);
            }
            return dt;
        }
        public ProductDS.HoldingInventoryDataTable GetDTHoldingInventory()
        {
            string cachekey = ClassKey + ".GetDTHoldingInventory";
            ProductDS.HoldingInventoryDataTable dt = (ProductDS.HoldingInventoryDataTable)LoadObjFromCache(cachekey);

            if (dt == null)
            {
                HoldingInventoryTableAdapter adapter = new HoldingInventoryTableAdapter();
                dt = adapter.GetData();
                SaveObjToCache(cachekey, dt);
            }
            return dt;
        }
        public bool UpdateHoldingInventory(ProductDS.HoldingInventoryDataTable dt)
        {
            HoldingInventoryTableAdapter adapter = new HoldingInventoryTableAdapter();
            // Update applies each row's pending change. res is the count of rows affected, so a
            // table with no changes returns false.
            int res = adapter.Update(dt);
            
            string cachekey = ClassKey + ".GetDTHoldingInventory";
            // The cache entry is evicted even when nothing was written, so the next
            // GetDTHoldingInventory always rereads the database.
            RemoveObjFromCache(cachekey);

            return res > 0;
        }

        #endregion

        #region 取菜单
        public ProductDS GetTagMenu(string CurrentBrandID, string CurrentMarketID, string tagid, string CustomerLevelID, bool ignoreInventory, string CurrentLanguage)
        {
            // The key holds the tag, level, flag and, only for market "HK", the language. For tag
            // "T1", level "001", ignoreInventory false and market "US", it is ClassKey +
            // "__T1__001__False__". Other markets therefore share one entry across all languages.
            string cachekey = ClassKey + "__" + tagid + "__" + CustomerLevelID + "__" + ignoreInventory.ToString() + "__" + (CurrentMarketID.Equals("HK") ? CurrentLanguage: "");
            ProductDS dsReturn = (ProductDS)LoadObjFromCache(cachekey);

            if (dsReturn == null)
            {
                // menulevel stays 0 when no level ID is given or no level row matches. With 0,
                // every category that has a nonzero UserLevel is hidden.
                int menulevel = 0;
                //类别权限 
                if (CustomerLevelID.Length > 0)
                {
                    CustomerDS.LevelDataTable dtlevel = CustomerLogicManager.Instance.GetDTEshopLevel(CurrentBrandID, CurrentMarketID);
                    // The lookup needs the level, market and brand IDs together; a null row leaves
                    // menulevel at 0.
                    CustomerDS.LevelRow levelrow = dtlevel.FindByLevelIDMarketIDBrandID(CustomerLevelID, CurrentMarketID, CurrentBrandID);
                    if (levelrow != null)
                    {
                        menulevel = levelrow.MenuLevel;
                    }
                }
                
                dsReturn = new ProductDS();

                string brand;

                //暂时不限制 下架订单 可以制定品牌 目前为ALL
                brand = String.Empty;
              
                ProductDS dsmenu2 = null;
                if (ignoreInventory)
                    dsmenu2 = GetProductMenuIgnoreInventory(brand, CurrentMarketID, CurrentLanguage);
                else
                    dsmenu2 = GetProductMenu(brand, CurrentMarketID, CurrentLanguage);

                // Takes this tag's menu groups from the full menu, ordered by ColIndex and then
                // RowIndex, so the column layout is kept in the copy.
                ProductDS.ProductMenuGroupRow[] menurows = (ProductDS.ProductMenuGroupRow[])dsmenu2.ProductMenuGroup.Select("TagID='" + tagid + "'", "ColIndex,RowIndex");
                if (menurows != null && menurows.Length > 0)
                {
                    foreach (ProductDS.ProductMenuGroupRow row in menurows)
                    {
                        // ImportRow copies the group into dsReturn and leaves the source menu
                        // dataset unchanged.
                        dsReturn.ProductMenuGroup.ImportRow(row);

                        // GroupID is trimmed before matching MenuGroupID, so padded group IDs
                        // still find their categories, in Sequence order.
                        ProductDS.CategoryRow[] catgrows = (ProductDS.CategoryRow[])dsmenu2.Category.Select("MenuGroupID='" + row.GroupID.Trim() + "'","Sequence");
                        if (catgrows != null && catgrows.Length > 0)
                        {
                            foreach (ProductDS.CategoryRow catgrow in catgrows)
                            {
                                //母类对象可以看到 子类，只有类别级别等于母类的类别级别，子类才能打开子类。
                                if (catgrow.UserLevel != 0)
                                {
                                    // A category is shown only when every bit of its UserLevel is
                                    // set in menulevel. For example, with menulevel 6 (110), a
                                    // UserLevel of 2 gives 6&2=2 and is shown, while 3 gives 6&3=2
                                    // and is hidden.
                                    if (menulevel != 0 && ((menulevel & catgrow.UserLevel) == catgrow.UserLevel))
                                    {
                                        dsReturn.Category.ImportRow(catgrow);
                                    }
                                }
                                else{
                                    dsReturn.Category.ImportRow(catgrow);
                                }
                            }
                        }
                    }
                }

                // An empty result, for a tag with no groups, is cached too. NotRemovable priority
                // is requested so the entry is not dropped under memory pressure.
                SaveObjToCache(cachekey, dsReturn, CacheItemPriority.NotRemovable);
            }

            return dsReturn;
        }

        public void GenAllTabMenu(string market, string brand,string DefaultLanguageID)
        {
            //首先根据market分析，取返回所有主菜单
            ConfiguationDS.TabMenuDataTable dtTab = ConfiguationManager.Instance.GetDTTabMenu(market);

            // These 16 level IDs are the only ones filled ahead of time. Any other level, or
            // ignoreInventory true, is built on its first request.
            List<string> custLevels = new List<string>();
            custLevels.Add("000");
            custLevels.Add("001");
            custLevels.Add("002");
            custLevels.Add("003");
            custLevels.Add("004");

            custLevels.Add("005");
            custLevels.Add("006");
            custLevels.Add("007");
            custLevels.Add("008");
            custLevels.Add("009");

            custLevels.Add("011");
            custLevels.Add("012");

            custLevels.Add("100");
            custLevels.Add("105");
            custLevels.Add("109");
            custLevels.Add("111");
            

            //分析所有可能的主菜单组合menu
            foreach (ConfiguationDS.TabMenuRow tabrow in dtTab)
            {
                // Types are compared in lower case, so "Columns" or "GENDER" also count.
                if (tabrow.Type.ToLower() == "columns"
                    || tabrow.Type.ToLower() == "gender")
                {
                    string tabid = tabrow.TabID;
                    foreach (string customerLevel in custLevels)
                    {
                        //生成 返回缓存值
                        GetTagMenu(brand, market, tabid, customerLevel,false, DefaultLanguageID);
                    }
                }
            }
        }
        #endregion

        #region Products in HTML
        //保存单个类别page里的产品HTML。
        public void SaveGAPHtmlbycatg(string catg, string html)
        {
            // Removing first ensures the new HTML replaces any existing entry under the same key,
            // which GetGAPHtmlbycatg reads back.
            string cachekey = ClassKey + ".GetGAPHtmlByCatg__" + catg ;
            RemoveObjFromCache(cachekey);
            SaveObjToCache(cachekey, html);
        }

        //取单个类别page里的产品HTML
        public string GetGAPHtmlbycatg(string catg)
        {
            string res = "";
            string cachekey = ClassKey + ".GetGAPHtmlByCatg__" + catg;
            // The cached object must be a string. A missing entry becomes "", so callers never get
            // null, and whitespace is trimmed off.
            res = (string)LoadObjFromCache(cachekey);
            if (res == null)
            {
                res = "";
            }
            return res.Trim();
        }
        public System.Data.DataTable searchGapCatgByStyle(string style)
        {
            string connString = "server=dbserver.example;User ID=<user>;Password=<password>;database=eshop;Connection Timeout=1200;max pool size=5000";
            // A null style becomes empty, and each single quote is doubled so that the value stays
            // inside the quoted argument of the procedure call.
            string safeStyle = (style ?? string.Empty).Replace("'", "''");
            // Only the first table of the procedure's result is returned.
            return DBClient.GetDBData("eo_GetGAPCatg '" + safeStyle + "'", connString).Tables[0];
        }
        #endregion
        
        #region 缓存管理
        public void RemoveAllFromCache()
        {
            RemoveObjAllFromCache("all");
        }

        public void LoadCache()
        {
            // Each call is made only to fill its cache entry; the returned values are discarded.
            // The market comes from appSettings here, while GetAllInvy and GetSkuInvy use the
            // settings' RunningMarket.
            if (!Tiger.EShop.BusinessLogic.Properties.Settings.Default.Debug)
            {
                string market = System.Configuration.ConfigurationSettings.AppSettings["RuningMakt"];
                string brand = System.Configuration.ConfigurationSettings.AppSettings["RuningBrand"];

                GetDTColorsInCategoryByOnhandALL(market);
                GetDTStyleInEshopByOnhand(market, DefaultLanguageID);
                GetDTColorsInEshopByOnhand(market, DefaultLanguageID);
                GetDTSizesInEshopByOnhand(market, DefaultLanguageID);
                GetDTProductOnhand(market);
               
                GetFittingPhoto(market);
                GetThicknessMaster();
                GetDTStyleThicknessByOnhand(market);

                GetDTProductPackage(market,DefaultLanguageID);

                GetDTProductPackageDetailByOnhand(market);

                GetDSByStylePackage(market,DefaultLanguageID);

                GetDTPantSticker(market);

                GetDTSearchResult();

                GetSizeChartByOnhand(market);

                GetStyleAttributebyOnhand(market);
                GetDSCategory(market,DefaultLanguageID);
                // GenAllTabMenu runs last and passes DefaultBrandID, not the brand read from
                // appSettings above.
                GenAllTabMenu(market, DefaultBrandID,DefaultLanguageID);
            }
        }
        #endregion
    }
}
