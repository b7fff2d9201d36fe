/*
 * Loads product reference data, including fit tables, similar styles, style and colour info,
 * category groups, split-product records, localized style, colour, category and size tables,
 * inventory, weights and dealer-level prices, and writes fit, split and level-price changes. Most
 * readers follow one read-through pattern: build a key from ClassKey, the method name and the
 * arguments joined by "__", return the cached object on a hit, and otherwise query a typed table
 * adapter, optionally overlay localized text from LanguageResourceManager, and store the result.
 * Writers call a table adapter or a stored procedure and then remove cache entries by the same key
 * strings the readers build, so those strings must stay in step.
 * GetDSByProductCategoryForEShopOffice combines several of these cached tables into one ProductDS
 * and initializes the shared _dtPrice field before pricing it.
 */
using System;
using System.Data;
using System.Text;
using System.Web.Caching;
using Tiger.EShop.Entity;
using Tiger.Common;
namespace Tiger.EShop.BusinessLogic
{
    public partial class ProductManager : BusinessLogicManager
    {
        /// <summary>
        /// Returns the instance field _dtAllBetterTogetther as it is; no cache lookup or database
        /// query happens in this method.
        /// </summary>
        public Entity.ProductDS.LoadAllBetterTogetherDataTable  GetAllBetterTogetther(string market)
        {
            return _dtAllBetterTogetther;
        }
        /// <summary>
        /// One cached table per market; unlike the other loaders here it is stored with
        /// CacheItemPriority.NotRemovable.
        /// </summary>
        public Entity.ProductDS.SimilarStyleDataTable GetAllSimilarStyle(string market)
        {
            string key = ClassKey + ".GetAllSimilarStyle__" + market;
            Entity.ProductDS.SimilarStyleDataTable dt = (Entity.ProductDS.SimilarStyleDataTable)LoadObjFromCache(key);
            if (dt == null)
            {
                Entity.ProductDSTableAdapters.SimilarStyleTableAdapter tableAdapetr = new Entity.ProductDSTableAdapters.SimilarStyleTableAdapter();
                dt = tableAdapetr.GetDataByMarket(market);
                SaveObjToCache(key, dt, CacheItemPriority.NotRemovable);
            }
            return dt;
        }
        public Entity.ProductDS.StyleColorInfoDataTable GetDTStyleColorInfo(string marketID, string categoryID)
        {
            // Key order is market then category, while the adapter's GetData takes category first
            // and market second, so the two orders must not be mixed up when editing.
            string key = ClassKey + ".GetDTStyleColorInfo__" + marketID + "__" + categoryID;
            Entity.ProductDS.StyleColorInfoDataTable dt = (Entity.ProductDS.StyleColorInfoDataTable)LoadObjFromCache(key);
            if (dt == null)
            {
                Entity.ProductDSTableAdapters.StyleColorInfoTableAdapter tableAdapter = new Entity.ProductDSTableAdapters.StyleColorInfoTableAdapter();
                dt = tableAdapter.GetData(categoryID, marketID);
                SaveObjToCache(key, dt);
            }
            return dt;
        }
        /// <summary>
        /// Overload for a single style/colour pair; its key has three parts after the prefix, so it
        /// cannot collide with the two-part category key built by the other overload.
        /// </summary>
        public Entity.ProductDS.StyleColorInfoDataTable GetDTStyleColorInfo(string marketID, string styleID, string colorID)
        {
            string key = ClassKey + ".GetDTStyleColorInfo__" + marketID + "__" + styleID + "__" + colorID;
            Entity.ProductDS.StyleColorInfoDataTable dt = (Entity.ProductDS.StyleColorInfoDataTable)LoadObjFromCache(key);
            if (dt == null)
            {
                Entity.ProductDSTableAdapters.StyleColorInfoTableAdapter tableAdapter = new Entity.ProductDSTableAdapters.StyleColorInfoTableAdapter();
                dt = tableAdapter.GetDataByStyleIDColorID(marketID, styleID, colorID);
                SaveObjToCache(key, dt);
            }
            return dt;
        }
        #region Fit

        /// <summary>
        /// Loads the whole fit master list under one fixed key; SaveFitMaster builds the same key
        /// string to invalidate it.
        /// </summary>
        public Entity.ProductDS.FitMasterDataTable GetDTFitMaster()
        {
            string key = ClassKey + ".GetDTFitMaster";
            Entity.ProductDS.FitMasterDataTable dt = (Entity.ProductDS.FitMasterDataTable)LoadObjFromCache(key);
            if (dt == null)
            {
                Entity.ProductDSTableAdapters.FitMasterTableAdapter tableAdapter = new Entity.ProductDSTableAdapters.FitMasterTableAdapter();
                dt = tableAdapter.GetData();
                SaveObjToCache(key, dt);
            }
            return dt;
        }
        /// <summary>
        /// Inserts a fit master through the adapter and returns the new ID, or -1 when the returned
        /// object is null or not an integer, because ID.ToString() and int.Parse both sit inside
        /// the try.
        /// </summary>
        public int SaveFitMaster(string key)
        {
            int result = -1;
            string gkey = ClassKey + ".GetDTFitMaster";
            Entity.ProductDSTableAdapters.FitMasterTableAdapter tableAdapter = new Entity.ProductDSTableAdapters.FitMasterTableAdapter();
            object ID = tableAdapter.SaveFitMaster(key);
            try
            {
                result = int.Parse(ID.ToString());
            }
            catch
            {
            }
            // Runs after the insert whether or not parsing succeeded, so the next GetDTFitMaster
            // call reloads and shows the new row.
            RemoveObjAllFromCache(gkey);
            return result;
        }

        /// <summary>
        /// Writes each row of dt back one at a time through the adapter, so rows written before a
        /// failing row stay written.
        /// </summary>
        public void UpdateFitDetail(Entity.ProductDS.FitDetailDataTable dt, string styleID)
        {
            Entity.ProductDSTableAdapters.FitDetailTableAdapter tableAdapter = new Entity.ProductDSTableAdapters.FitDetailTableAdapter();
            foreach (Entity.ProductDS.FitDetailRow dr in dt)
            {
                tableAdapter.UpdateFitDetail(dr.ID, dr.Key, dr.SizeID, dr.Value, dr.DetailKey);
            }
            // Passes the GetDTFitDetail key prefix without any fitID, the common start of every
            // key GetDTFitDetail builds.
            RemoveObjAllFromCache(ClassKey + ".GetDTFitDetail__");
        }

        /// <summary>
        /// Resolves a style's fit row in three steps. If the market's cached fit table has the
        /// style, that row is copied. If not, and the style is missing from the default market's
        /// on-hand style table, the database is queried by style alone. If the style is on hand but
        /// has no fit row, an empty table results. Example: a style absent from both tables gets
        /// the database rows, while an on-hand style without fit data gets zero rows.
        /// </summary>
        public Entity.ProductDS.StyleFitDataTable GetDTStyleFitByStyleID(string styleID, string marketID)
        {
            string key = ClassKey + ".GetDTStyleFitByStyleID__" + styleID + "__" + marketID;
            Entity.ProductDS.StyleFitDataTable dt = (Entity.ProductDS.StyleFitDataTable)LoadObjFromCache(key);
            if (dt == null)
            {
                dt = new Entity.ProductDS.StyleFitDataTable();
                Entity.ProductDS.StyleFitRow dr = GetDTStyleFit(marketID).FindByStyleID(styleID);
                if (dr != null)
                {
                    // ImportRow copies the row into the new table so the cached per-market table
                    // is not modified through dt.
                    dt.ImportRow(dr);
                }
                else
                {
                    if (GetDTStyleInEshopByOnhand(DefaultMarketID, DefaultLanguageID).FindByStyleID(styleID) == null)
                    {
                        Entity.ProductDSTableAdapters.StyleFitTableAdapter tableAdapter = new Entity.ProductDSTableAdapters.StyleFitTableAdapter();
                        dt = tableAdapter.GetDataByStyleID(styleID);
                    }
                }
                // Empty results are cached too, so a style with no fit rows is not re-queried
                // until this key is removed.
                SaveObjToCache(key, dt);
            }
            return dt;
        }

        /// <summary>
        /// A null or empty marketID is replaced by DefaultMarketID before the key is built, so both
        /// share the default market's cache entry.
        /// </summary>
        protected Entity.ProductDS.StyleFitDataTable GetDTStyleFit(string marketID)
        {
            if (string.IsNullOrEmpty(marketID))
                marketID = DefaultMarketID;
            string key = ClassKey + ".GetDTStyleFit__" + marketID;
            Entity.ProductDS.StyleFitDataTable dt = (Entity.ProductDS.StyleFitDataTable)LoadObjFromCache(key);
            if (dt == null)
            {
                Entity.ProductDSTableAdapters.StyleFitTableAdapter tableAdapter = new Entity.ProductDSTableAdapters.StyleFitTableAdapter();
                dt = tableAdapter.GetDataByMarketID(marketID);
                SaveObjToCache(key, dt);
            }
            return dt;
        }

        /// <summary>
        /// The fitID is part of the key; UpdateFitDetail removes these entries using the prefix
        /// alone.
        /// </summary>
        public Entity.ProductDS.FitDetailDataTable GetDTFitDetail(int fitID)
        {
            string key = ClassKey + ".GetDTFitDetail__" + fitID.ToString();
            Entity.ProductDS.FitDetailDataTable dt = (Entity.ProductDS.FitDetailDataTable)LoadObjFromCache(key);
            if (dt == null)
            {
                Entity.ProductDSTableAdapters.FitDetailTableAdapter tableAdapter = new Entity.ProductDSTableAdapters.FitDetailTableAdapter();
                dt = tableAdapter.GetDataByFitID(fitID);
                SaveObjToCache(key, dt);
            }
            return dt;
        }

        /// <summary>
        /// Same adapter query as GetDTFitDetailMaster but under a different key, so the two methods
        /// cache separate copies of the same data.
        /// </summary>
        private Entity.ProductDS.FitDetailItemMasterDataTable GetDTFitDetailItemMaster()
        {
            string key = ClassKey + ".GetDTFitDetailItemMaster";
            Entity.ProductDS.FitDetailItemMasterDataTable dt = (Entity.ProductDS.FitDetailItemMasterDataTable)LoadObjFromCache(key);
            if (dt == null)
            {
                Entity.ProductDSTableAdapters.FitDetailItemMasterTableAdapter tableAdapter = new Entity.ProductDSTableAdapters.FitDetailItemMasterTableAdapter();
                dt = tableAdapter.GetData();
                SaveObjToCache(key, dt);
            }
            return dt;
        }

        /// <summary>
        /// Looks up the cached item master by its DetailKey primary key and returns its Name, or an
        /// empty string when no row matches.
        /// </summary>
        public string GetDTFitDetailItemMasterName(int fitDetailMasterID)
        {
            string result = string.Empty;
            Entity.ProductDS.FitDetailItemMasterRow fimDR = GetDTFitDetailItemMaster().FindByDetailKey(fitDetailMasterID);
            if (fimDR != null)
            {
                result = fimDR.Name;
            }
            return result;
        }

        /// <summary>
        /// Public counterpart of GetDTFitDetailItemMaster with its own cache key; a change to one
        /// copy does not reach the other.
        /// </summary>
        public Entity.ProductDS.FitDetailItemMasterDataTable GetDTFitDetailMaster()
        {
            string key = ClassKey + ".GetDTFitDetailMaster";
            Entity.ProductDS.FitDetailItemMasterDataTable dt = (Entity.ProductDS.FitDetailItemMasterDataTable)LoadObjFromCache(key);
            if (dt == null)
            {
                Entity.ProductDSTableAdapters.FitDetailItemMasterTableAdapter tableAdapter = new Entity.ProductDSTableAdapters.FitDetailItemMasterTableAdapter();
                dt = tableAdapter.GetData();
                SaveObjToCache(key, dt);
            }
            return dt;
        }

        #endregion

        public Entity.ProductDS.CategoryGroupDataTable GetDTCategoryGroup()
        {
            string key = ClassKey + ".GetDTCategoryGroup";
            Entity.ProductDS.CategoryGroupDataTable dt = (Entity.ProductDS.CategoryGroupDataTable)LoadObjFromCache(key);
            if (dt == null)
            {
                Entity.ProductDSTableAdapters.CategoryGroupTableAdapter tableAdapter = new Entity.ProductDSTableAdapters.CategoryGroupTableAdapter();
                dt = tableAdapter.GetData();
                SaveObjToCache(key, dt);
            }
            return dt;
        }

        #region 拆版

        /// <summary>
        /// Split-product rows for an original style; SplitProduct removes this key after splitting
        /// that style.
        /// </summary>
        public Entity.ProductDS.SplitedProductDataTable GetDTSplitedProductByStyleID(string styleID)
        {
            string key = ClassKey + ".GetDTSplitedProductByStyleID__" + styleID;
            Entity.ProductDS.SplitedProductDataTable dt = (Entity.ProductDS.SplitedProductDataTable)LoadObjFromCache(key);
            if (dt == null)
            {
                Entity.ProductDSTableAdapters.SplitedProductTableAdapter tableAdapter = new Entity.ProductDSTableAdapters.SplitedProductTableAdapter();
                dt = tableAdapter.GetDataByStyleID(styleID);
                SaveObjToCache(key, dt);
            }
            return dt;
        }

        /// <summary>
        /// Doubles each single quote so the value stays inside the quoted literal built by
        /// string.Format, for example O'Neil becomes O''Neil. Null stays null, which string.Format
        /// renders as nothing between the quotes.
        /// </summary>
        private static string EscapeSqlLiteral(string value)
        {
            return value == null ? null : value.Replace("'", "''");
        }

        /// <summary>
        /// Runs the split-check stored procedure and reads the first cell of its first result row.
        /// Only a trimmed value of "N" gives false, and any other value gives true. If the result
        /// has no rows, the Rows[0] indexer throws and the exception reaches the caller.
        /// </summary>
        public bool CheckSplit(string styleID, string colorId, string oldstyl, string oldcolr)
        {
            bool result = true;
            string strConnUS = "server=db-host.example;User ID=<db-user>;Password=<db-password>;database=eshop;Connection Timeout=1200;max pool size=5000";
            // All four arguments pass through EscapeSqlLiteral before being placed inside the
            // quotes of the procedure call text.
            System.Data.DataTable dt = Tiger.Common.DBClient.GetDBData(string.Format("EshopOffice_Check_SplitProduct '{0}','{1}','{2}','{3}'", EscapeSqlLiteral(styleID), EscapeSqlLiteral(colorId), EscapeSqlLiteral(oldstyl), EscapeSqlLiteral(oldcolr)), strConnUS).Tables[0];
            if (dt.Rows[0][0].ToString().Trim() == "N")
            {
                result = false;
            }
            return result;
        }

        /// <summary>
        /// Calls the split stored procedure with trimmed, quote-escaped arguments and returns true
        /// if it completes without throwing. A null argument throws at Trim before the try, so it
        /// reaches the caller instead of yielding false.
        /// </summary>
        public bool SplitProduct(string styleID, string colorID, string newStyleID, string newColorID)
        {
            string strConnUS = "server=db-host.example;User ID=<db-user>;Password=<db-password>;database=eshop;Connection Timeout=1200;max pool size=5000";
            string full_sql = "EShopOffice_SplitProduct '{0}','{1}','{2}','{3}'";
            string strsql = string.Format(full_sql, EscapeSqlLiteral(styleID.Trim()), EscapeSqlLiteral(colorID.Trim()), EscapeSqlLiteral(newStyleID.Trim()), EscapeSqlLiteral(newColorID.Trim()));
            bool result = false;
            try
            {
                // The returned DataSet is not read; success is judged only by the absence of an
                // exception.
                DataSet dsCustomer = DBClient.GetDBData(strsql, strConnUS);
                result = true;
            }
            catch (Exception)
            {
                result = false;
            }
            // Runs on both success and failure and uses the untrimmed styleID, so the removed key
            // must match how callers passed the style to GetDTSplitedProductByStyleID.
            RemoveObjFromCache(ClassKey + ".GetDTSplitedProductByStyleID__" + styleID);
            return result;
        }

        /// <summary>
        /// Reverse lookup by the new style produced by a split, cached separately from the
        /// by-original-style lookup.
        /// </summary>
        public Entity.ProductDS.SplitedProductDataTable GetDTSplitedProductBySplitedStyleID(string splitedStyleID)
        {
            string key = ClassKey + ".GetDTSplitedProductBySplitedStyleID__" + splitedStyleID;
            Entity.ProductDS.SplitedProductDataTable dt = (Entity.ProductDS.SplitedProductDataTable)LoadObjFromCache(key);
            if (dt == null)
            {
                Entity.ProductDSTableAdapters.SplitedProductTableAdapter tableAdapter = new Entity.ProductDSTableAdapters.SplitedProductTableAdapter();
                dt = tableAdapter.GetDataBySplitedStyleID(splitedStyleID);
                SaveObjToCache(key, dt);
            }
            return dt;
        }

        #endregion

        #region Product For EShopOffice
        /// <summary>
        /// Assembles a ProductDS for one category. It merges the category's product,
        /// colour-category and localized colour tables, copies each listed style found in the
        /// on-hand style table into StyleInEshop once, and then calls FillPrice for the user level.
        /// Styles listed in the category but not on hand get no StyleInEshop row.
        /// </summary>
        public Entity.ProductDS GetDSByProductCategoryForEShopOffice(string categoryID, string brandID, string marketID,
            string langID, string userLevelID)
        {
            string key = ClassKey + ".GetDSByProductCategory__" + categoryID + "__" + brandID + "__" + marketID + "__" + langID + "__" + userLevelID;
            Entity.ProductDS ds = (Entity.ProductDS)LoadObjFromCache(key);
            if (ds == null)
            {
                ds = new Entity.ProductDS();
                ds.ProductCategoryInEshop.Merge(GetDTProductCategoryInEshopForEShopOffice(categoryID, marketID));
                ds.ColorCategoryInEshop.Merge(GetDTColorCategoryByCategoryForEShopOffice(categoryID, marketID));
                ds.ColorsInEshop.Merge(GetDTColorsInEshopByCategoryForEShopOffice(langID, marketID, categoryID));

                Entity.ProductDS.StyleInEshopDataTable styleDT = GetDTStyleInEshopByOnhandForEShopOffice(langID, marketID);
                foreach (Entity.ProductDS.ProductCategoryInEshopRow pDr in ds.ProductCategoryInEshop)
                {
                    Entity.ProductDS.StyleInEshopRow sDr = styleDT.FindByStyleID(pDr.StyleID);
                    if (sDr != null)
                    {
                        // Checks the target table before importing so a style listed twice in the
                        // category is added only once.
                        Entity.ProductDS.StyleInEshopRow newSDr = ds.StyleInEshop.FindByStyleID(pDr.StyleID);
                        if (newSDr == null)
                            ds.StyleInEshop.ImportRow(sDr);
                    }
                }
                // _dtPrice is filled only when it is still null, with the marketID of that first
                // call and an empty user level. Later calls for other markets reuse that same
                // table.
                if (_dtPrice == null)
                {
                    _dtPrice = new Entity.ProductDS.PriceDataTable();
                    Entity.ProductDSTableAdapters.PriceTableAdapter dtaPrice = new Entity.ProductDSTableAdapters.PriceTableAdapter();
                    dtaPrice.FillSpecifyLevelPriceByOnhandAndUserLevel(_dtPrice, marketID, string.Empty);
                }
                FillPrice(ref ds, marketID, userLevelID);
            }
            return ds;
        }
        /// <summary>
        /// Category membership rows for one market. The empty table created first is replaced by
        /// the adapter's result.
        /// </summary>
        private Entity.ProductDS.ProductCategoryInEshopDataTable GetDTProductCategoryInEshopForEShopOffice(string categoryID, string marketID)
        {
            string key = ClassKey + ".GetDTProductCategoryInEshopForEShopOffice__" + categoryID + "__" + marketID;
            Entity.ProductDS.ProductCategoryInEshopDataTable dt = (Entity.ProductDS.ProductCategoryInEshopDataTable)LoadObjFromCache(key);
            if (dt == null)
            {
                dt = new Entity.ProductDS.ProductCategoryInEshopDataTable();
                Entity.ProductDSTableAdapters.ProductCategoryInEshopTableAdapter tableAdapter = new Entity.ProductDSTableAdapters.ProductCategoryInEshopTableAdapter();
                dt = tableAdapter.GetDataByCategoryID(categoryID, marketID);
                SaveObjToCache(key, dt);
            }
            return dt;
        }
        /// <summary>
        /// Colour-category rows per category and market. The key has no ForEShopOffice suffix and
        /// shares its format with the key name GetDTColorCategoryByCategory.
        /// </summary>
        private Entity.ProductDS.ColorCategoryInEshopDataTable GetDTColorCategoryByCategoryForEShopOffice(string category, string marketID)
        {
            string key = ClassKey + ".GetDTColorCategoryByCategory__" + category + "__" + marketID;
            Entity.ProductDS.ColorCategoryInEshopDataTable dt = (Entity.ProductDS.ColorCategoryInEshopDataTable)LoadObjFromCache(key);
            if (dt == null)
            {
                dt = new Entity.ProductDS.ColorCategoryInEshopDataTable();
                Entity.ProductDSTableAdapters.ColorCategoryInEshopTableAdapter tableAdapter = new Entity.ProductDSTableAdapters.ColorCategoryInEshopTableAdapter();
                dt = tableAdapter.GetDataByCategory(category, marketID);
                SaveObjToCache(key, dt);
            }
            return dt;
        }

        /// <summary>
        /// Loads a category's colours and replaces each Name with the localized resource value when
        /// one exists and is not null; otherwise the database name stays. The key lists category,
        /// market and then language.
        /// </summary>
        private Entity.ProductDS.ColorsInEshopDataTable GetDTColorsInEshopByCategoryForEShopOffice(string languageID, string marketID, string categoryID)
        {
            string key = ClassKey + ".GetDTColorsInEshopByCategory__" + categoryID + "__" + marketID + "__" + languageID;
            Entity.ProductDS.ColorsInEshopDataTable dt = (Entity.ProductDS.ColorsInEshopDataTable)LoadObjFromCache(key);
            if (dt == null)
            {
                Entity.ProductDSTableAdapters.ColorsInEshopTableAdapter tableAdapter = new Entity.ProductDSTableAdapters.ColorsInEshopTableAdapter();
                dt = tableAdapter.GetDataByCategoryID(categoryID, marketID);
                Entity.LanguageResourceDS.LanguageResourcesDataTable ldt = LanguageResourceManager.Instance1.GetLanguageResourcesByCategoryID(languageID, marketID, categoryID);
                foreach (Entity.ProductDS.ColorsInEshopRow cDr in dt)
                {
                    Entity.LanguageResourceDS.LanguageResourcesRow lDr = ldt.FindByLanguageIDResourceKey(languageID, cDr.NameLKey);
                    if (lDr != null && !lDr.IsValueNull())
                        cDr.Name = lDr.Value;
                }
                SaveObjToCache(key, dt);
            }
            return dt;
        }

        /// <summary>
        /// Maps a storefront style to its database style string. The hit test uses IsNullOrEmpty,
        /// so a cached empty string counts as a miss and is queried again on every call.
        /// </summary>
        public string GetDBStyleByEshopStyle(string styleID)
        {
            string key = ClassKey + ".GetDBStyleByEshopStyle__" + styleID;
            string style = (string)LoadObjFromCache(key);
            if (string.IsNullOrEmpty(style))
            {
                Entity.ProductDSTableAdapters.StyleInEshopTableAdapter tableAdapter = new Entity.ProductDSTableAdapters.StyleInEshopTableAdapter();
                style = tableAdapter.GetDBStyleByEshopStyle(styleID).ToString();
                SaveObjToCache(key, style);
            }
            return style;
        }

        /// <summary>
        /// Loads a style's rows and localizes only the first row's Name and Description. The
        /// description is cleaned by removing every ●, ? and · character before it is assigned.
        /// </summary>
        public Entity.ProductDS.StyleInEshopDataTable GetDTStyleInEshopByStyleIDForEShopOffice(string styleID, string languageID, string marketID)
        {
            string key = ClassKey + ".GetDTStyleInEshopByStyleIDForEShopOffice__" + styleID + "__" + languageID + "__" + marketID;
            Entity.ProductDS.StyleInEshopDataTable dt = (Entity.ProductDS.StyleInEshopDataTable)LoadObjFromCache(key);
            if (dt == null)
            {
                Entity.ProductDSTableAdapters.StyleInEshopTableAdapter tableAdapter = new Entity.ProductDSTableAdapters.StyleInEshopTableAdapter();
                dt = tableAdapter.GetDataByStyle(styleID);
                if (dt.Count > 0)
                {
                    // Name and description use separate resource lookups; a missing or null value
                    // leaves the database text in place.
                    Entity.LanguageResourceDS.LanguageResourcesDataTable ldt = LanguageResourceManager.Instance1.GetLanguageResourceByKey(languageID, dt[0].NameLKey);
                    if (ldt != null && ldt.Count > 0)
                    {
                        if (!ldt[0].IsValueNull()) dt[0].Name = ldt[0].Value;
                    }
                    ldt = LanguageResourceManager.Instance1.GetLanguageResourceByKey(languageID, dt[0].DescriptionLKey);
                    if (ldt != null && ldt.Count > 0)
                    {
                        if (!ldt[0].IsValueNull())
                        {
                            string des = ldt[0].Value;
                            // The Contains check only skips the three Replace calls when none of
                            // the characters is present; the result is the same either way.
                            if (des.Contains("●") || des.Contains("?") || des.Contains("·"))
                            {
                                des = des.Replace("●", "");
                                des = des.Replace("?", "");
                                des = des.Replace("·", "");
                            }
                            dt[0].Description = des;
                        }
                    }
                }
                SaveObjToCache(key, dt);
            }
            return dt;
        }

        /// <summary>
        /// Loads all on-hand styles for a market and localizes every row's Name (trimmed) and
        /// Description in one pass, using a single resource table for the language and market.
        /// </summary>
        public Entity.ProductDS.StyleInEshopDataTable GetDTStyleInEshopByOnhandForEShopOffice(string languageID, string marketID)
        {
            string key = ClassKey + ".GetDTStyleInEshopByOnhandForEShopOffice__" + marketID + "__" + languageID;
            Entity.ProductDS.StyleInEshopDataTable dt = (Entity.ProductDS.StyleInEshopDataTable)LoadObjFromCache(key);
            if (dt == null)
            {
                Entity.ProductDSTableAdapters.StyleInEshopTableAdapter tableAdapter = new Entity.ProductDSTableAdapters.StyleInEshopTableAdapter();
                dt = tableAdapter.GetDataByOnhand(marketID);
                Entity.LanguageResourceDS.LanguageResourcesDataTable ldt = LanguageResourceManager.Instance1.GetLanguageResourcesByOnhand(languageID, marketID);
                try
                {
                    foreach (Entity.ProductDS.StyleInEshopRow pDr in dt)
                    {
                        Entity.LanguageResourceDS.LanguageResourcesRow lDr = ldt.FindByLanguageIDResourceKey(languageID, pDr.NameLKey);
                        // A failure setting one Name is swallowed, so the description for that row
                        // is still processed.
                        try
                        {
                            if (lDr != null && !lDr.IsValueNull()) pDr.Name = lDr.Value.Trim();
                        }
                        catch (Exception) { }
                        lDr = ldt.FindByLanguageIDResourceKey(languageID, pDr.DescriptionLKey);
                        if (lDr != null && !lDr.IsValueNull())
                        {
                            string des = lDr.Value;
                            if (des.Contains("●") || des.Contains("?") || des.Contains("·"))
                            {
                                des = des.Replace("●", "");
                                des = des.Replace("?", "");
                                des = des.Replace("·", "");
                            }
                            pDr.Description = des;
                        }
                    }
                }
                catch (Exception ee)
                {
                    string strTmp = ee.ToString();
                }
                SaveObjToCache(key, dt);
            }
            return dt;
        }

        /// <summary>
        /// All categories with localized names per language. The key omits the ForEShopOffice
        /// suffix and includes only the language.
        /// </summary>
        public Entity.ProductDS.CategoryDataTable GetDTCategoryForEShopOffice(string languageID)
        {
            string key = ClassKey + ".GetDTCategory__" + languageID;
            Entity.ProductDS.CategoryDataTable dt = (Entity.ProductDS.CategoryDataTable)LoadObjFromCache(key);
            if (dt == null)
            {
                Entity.ProductDSTableAdapters.CategoryTableAdapter tableAdapter = new Entity.ProductDSTableAdapters.CategoryTableAdapter();
                dt = tableAdapter.GetData();
                Entity.LanguageResourceDS.LanguageResourcesDataTable ldt = LanguageResourceManager.Instance1.GetLanguageResourcesByAllCategory(languageID);
                foreach (Entity.ProductDS.CategoryRow cDr in dt)
                {
                    Entity.LanguageResourceDS.LanguageResourcesRow lDr = ldt.FindByLanguageIDResourceKey(languageID, cDr.NameLKey);
                    if (lDr != null && !lDr.IsValueNull()) cDr.Name = lDr.Value;
                }
                SaveObjToCache(key, dt);
            }
            return dt;
        }

        /// <summary>
        /// Loads a style's sizes and localizes each Name. Unlike the other loaders, a missing
        /// resource sets Name to an empty string rather than keeping the database value.
        /// </summary>
        public Entity.ProductDS.SizesInEshopDataTable GetDTSizesInEshopByStyleIDForEShopOffice(string languageID, string styleID)
        {
            string key = ClassKey + ".GetDTSizesInEshopByStyleIDForEShopOffice__" + styleID + "__" + languageID;
            Entity.ProductDS.SizesInEshopDataTable dt = (Entity.ProductDS.SizesInEshopDataTable)LoadObjFromCache(key);
            if (dt == null)
            {
                Entity.ProductDSTableAdapters.SizesInEshopTableAdapter tableAdapter = new Entity.ProductDSTableAdapters.SizesInEshopTableAdapter();
                try
                {
                    dt = tableAdapter.GetDataByStyleID(styleID);
                    foreach (Entity.ProductDS.SizesInEshopRow sDr in dt)
                    {
                        // The same resource query runs once per size row, since its arguments do
                        // not depend on the row.
                        Entity.LanguageResourceDS.LanguageResourcesDataTable ldt = LanguageResourceManager.Instance1.GetLanguageResourcesByStyleID(languageID, styleID);
                        Entity.LanguageResourceDS.LanguageResourcesRow lDr = ldt.FindByLanguageIDResourceKey(languageID, sDr.NameLKey);
                        if (lDr != null)
                            sDr.Name = lDr.Value;
                        else
                            sDr.Name = string.Empty;
                    }
                    SaveObjToCache(key, dt);
                }
                catch
                {
                    dt = new Entity.ProductDS.SizesInEshopDataTable();
                }
            }
            return dt;
        }
        #endregion
        /// <summary>
        /// Inventory rows for a market and SKU code, stored through the three-argument
        /// SaveObjToCache overload with true.
        /// </summary>
        public Entity.ProductDS.ProductOnhandDataTable GetDTControllingInventory(string market, string skunCode)
        {
            string key = ClassKey + "GetDTControllingInventory__" + market + "__" + skunCode;
            Entity.ProductDS.ProductOnhandDataTable dt = (Entity.ProductDS.ProductOnhandDataTable)LoadObjFromCache(key);
            if (dt == null)
            {
                Entity.ProductDSTableAdapters.ProductOnhandTableAdapter tableAdapter = new Entity.ProductDSTableAdapters.ProductOnhandTableAdapter();
                dt = tableAdapter.GetDataByControllingInventory(market, skunCode);
                SaveObjToCache(key, dt, true);
            }
            return dt;
        }
        /// <summary>
        /// Weight/cost rows per market and style, stored through the same three-argument overload
        /// as GetDTControllingInventory.
        /// </summary>
        public Entity.ProductDS.ProductWegtcostDataTable GetDTProductWegtcost(string marketID, string styleID)
        {
            string key = ClassKey + ".GetDTProductWegtcost__" + marketID + "__" + styleID;
            Entity.ProductDS.ProductWegtcostDataTable wegtcost = (Entity.ProductDS.ProductWegtcostDataTable)LoadObjFromCache(key);
            if (wegtcost == null)
            {
                Entity.ProductDSTableAdapters.ProductWegtcostTableAdapter tableAdapter = new Entity.ProductDSTableAdapters.ProductWegtcostTableAdapter();
                wegtcost = tableAdapter.GetData(marketID, styleID);
                SaveObjToCache(key, wegtcost, true);
            }
            return wegtcost;
        }
        /// <summary>
        /// Returns the first back-order row's StyleBackDate as text for the default market, or an
        /// empty string when the style has no back-order rows.
        /// </summary>
        public string GetStyleBackOrderDate(string styleID)
        {
            string rtn = String.Empty;
            Entity.ProductDS.BackOrderProductDataTable dt = GetDTBackOrderProduct(DefaultMarketID, styleID);
            if (dt.Count > 0)
            {
                rtn = dt[0].StyleBackDate.ToString();
            }
            return rtn;
        }
        /// <summary>
        /// 获取给定样式的指定经销商级别的价格
        /// </summary>
        public Entity.ProductDS.PriceDataTable GetUmPrice(string styleID, string userLevelID)
        {
            // Starts from the price table loaded for this style and level, then narrows it to the
            // running market taken from the project settings.
            Entity.ProductDS.PriceDataTable dtTemp = GetDTPriceByStyleIDAndUserLevelID3(styleID, userLevelID);
            // The filter compares the first 11 characters of each row's StyleID with styleID, so
            // an 11-character styleID keeps every row whose StyleID starts with it. The values are
            // placed into the filter inside single quotes.
            Entity.ProductDS.PriceRow[] arrrow = (Entity.ProductDS.PriceRow[])dtTemp.Select("SUBSTRING(StyleID,1,11)='" + styleID + "' and MarketID='"
                + Tiger.EShop.BusinessLogic.Properties.Settings.Default.RunningMarket + "' And UserLevelID='" + userLevelID + "'");
            Entity.ProductDS.PriceDataTable dt = new Entity.ProductDS.PriceDataTable();
            // Matching rows are imported into a new table; if any import fails, an empty table is
            // returned instead of a partial one.
            try
            {
                foreach (Entity.ProductDS.PriceRow dr in arrrow)
                {
                    dt.ImportRow(dr);
                }
            }
            catch
            {
                dt = new Entity.ProductDS.PriceDataTable();
            }
            return dt;
        }
        /// <summary>
        /// 获取给定样式的指定经销商级别的价格
        /// </summary>
        public Entity.ProductDS.PriceDataTable GetUmPrice(string styleID, string userLevelID, string market)
        {
            // Same as the overload above except that the caller supplies the market used in the
            // filter.
            Entity.ProductDS.PriceDataTable dtTemp = GetDTPriceByStyleIDAndUserLevelID3(styleID, userLevelID);
            Entity.ProductDS.PriceRow[] arrrow = (Entity.ProductDS.PriceRow[])dtTemp.Select("SUBSTRING(StyleID,1,11)='" + styleID + "' and MarketID='" + market + "' And UserLevelID='" + userLevelID + "'");
            Entity.ProductDS.PriceDataTable dt = new Entity.ProductDS.PriceDataTable();
            try
            {
                foreach (Entity.ProductDS.PriceRow dr in arrrow)
                {
                    dt.ImportRow(dr);
                }
            }
            catch
            {
                dt = new Entity.ProductDS.PriceDataTable();
            }
            return dt;
        }
        /// <summary>
        /// Returns the localized style name through LanguageResourceManager.Instance, unlike the
        /// other overload, which uses Instance1. When the style is unknown, the styleID itself is
        /// returned.
        /// </summary>
        public string GetStyleName(string styleID, string LanguageID)
        {
            Entity.ProductDS.StyleInEshopDataTable styleDT = GetDTStyleInEshopByStyleID(styleID);
            if (styleDT.Count > 0)
                return LanguageResourceManager.Instance.GetString(LanguageID, styleDT[0].NameLKey);
            else
                return styleID;
        }
        /// <summary>
        /// Same as above but always uses DefaultLanguageID and Instance1.
        /// </summary>
        public string GetStyleName(string styleID)
        {
            Entity.ProductDS.StyleInEshopDataTable styleDT = GetDTStyleInEshopByStyleID(styleID);
            if (styleDT.Count > 0)
                return LanguageResourceManager.Instance1.GetString(DefaultLanguageID, styleDT[0].NameLKey);
            else
                return styleID;
        }
        /// <summary>
        /// Returns the localized description with every ●, ? and · character removed, or an empty
        /// string when the style is not found.
        /// </summary>
        public string GetStyleDesc(string styleID, string LanguageID)
        {
            Entity.ProductDS.StyleInEshopDataTable styleDT = GetDTStyleInEshopByStyleID(styleID);
            if (styleDT.Count > 0)
            {
                string des = LanguageResourceManager.Instance1.GetString(LanguageID, styleDT[0].DescriptionLKey);
                if (des.Contains("●") || des.Contains("?") || des.Contains("·"))
                {
                    des = des.Replace("●", "");
                    des = des.Replace("?", "");
                    des = des.Replace("·", "");
                }
                return des;
            }
            else
                return string.Empty;
        }
        /// <summary>
        /// Default-language form of GetStyleDesc with the same character cleanup.
        /// </summary>
        public string GetStyleDesc(string styleID)
        {
            Entity.ProductDS.StyleInEshopDataTable styleDT = GetDTStyleInEshopByStyleID(styleID);
            if (styleDT.Count > 0)
            {
                string des = LanguageResourceManager.Instance1.GetString(DefaultLanguageID, styleDT[0].DescriptionLKey);
                if (des.Contains("●") || des.Contains("?") || des.Contains("·"))
                {
                    des = des.Replace("●", "");
                    des = des.Replace("?", "");
                    des = des.Replace("·", "");
                }
                return des;
            }
            else
                return string.Empty;
        }
        /// <summary>
        /// 取得SKU缺省颜色
        /// </summary>
        public string GetStyleDefaultColr(string styleID)
        {
            // When the style is not found, the styleID is returned in place of a colour, so
            // callers cannot tell a missing style from a colour code by emptiness.
            Entity.ProductDS.StyleInEshopDataTable styleDT = GetDTStyleInEshopByStyleID(styleID);
            if (styleDT.Count > 0)
                return styleDT[0].DefaultColor;
            else
                return styleID;
        }
        
        /// <summary>
        /// Updates one level price and then removes the GetDTPriceByStyleIDAndUserLevelID2 entry
        /// for this style and level. The market is not part of that key.
        /// </summary>
        public void UpdateLevelPrice(string market, string style, string level, decimal price)
        {
            Entity.ProductDSTableAdapters.PriceTableAdapter tableAdapter = new Entity.ProductDSTableAdapters.PriceTableAdapter();
            tableAdapter.UpdateLevelPrice(market, style, level, price);
            RemoveObjFromCache(ClassKey + ".GetDTPriceByStyleIDAndUserLevelID2__" + style + "__" + level);
        }
        /// <summary>
        /// Deletes a level price through the adapter and removes the same style-and-level cache
        /// entry as UpdateLevelPrice.
        /// </summary>
        public void DelLevelPrice(string market, string style, string level, decimal price)
        {
            Entity.ProductDSTableAdapters.PriceTableAdapter tableAdapter = new Entity.ProductDSTableAdapters.PriceTableAdapter();
            tableAdapter.DelLevelPrice(market, style, level, price);
            RemoveObjFromCache(ClassKey + ".GetDTPriceByStyleIDAndUserLevelID2__" + style + "__" + level);
        }
    }
}
