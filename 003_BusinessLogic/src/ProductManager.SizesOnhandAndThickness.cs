/*
 * Serves catalog lookups for colors, sizes, stock on hand, thickness, style pairings, favor lists,
 * fitting photos and business-system inventory, each backed by a typed table adapter and a cache.
 * Most methods build a key from ClassKey, their own name and their arguments joined by "__". They
 * return the cached table when one is present; otherwise they query the adapter and store the
 * result, and many catch query errors and return an empty table that is not cached. Narrower
 * lookups reuse wider cached tables: per-style sizes, stock, thickness, pairings and back-orders
 * are filtered from per-market or whole tables with DataTable.Select or a Find method, then copied
 * into new tables with ImportRow. RefreshProductOnhand and SaveDTStyleThickness remove cached
 * entries so later calls reload, and _LastEshopInventoryTime records when the per-market stock
 * table was last loaded.
 */
using System;
using System.Text;
using System.Web.Caching;
using System.Data;
using System.Collections;

using Tiger.EShop.Entity;
using Tiger.EShop.Entity.ProductDSTableAdapters;
using System.Web.UI.WebControls;
using System.Web;
using System.Web.UI;
using System.Net.Mail;
using System.Security.Cryptography;

namespace Tiger.EShop.BusinessLogic {
    public partial class ProductManager : BusinessLogicManager {
        /// <summary>
        /// 获取颜色库中的颜色(所有的)
        /// </summary>
        /// <returns></returns>
        public ProductDS.ColorsInEshopDataTable GetDTColorsInEshopByCreateDate(string marketID, string langID, DateTime fromDate, DateTime toDate) {
            // Both dates enter the key through DateTime.ToString(), so each distinct range, market
            // and language gets its own entry. This is the only method here that checks _usecache
            // before reading and before writing the cache.
            string cacheKey = ClassKey + ".GetDTColorsInEshopByCreateDate" + "__" + marketID + "__" + langID + "__" + fromDate.ToString() + "__" + toDate.ToString();
            ProductDS.ColorsInEshopDataTable dt = null;
            if (_usecache) dt = (ProductDS.ColorsInEshopDataTable)LoadObjFromCache(cacheKey);
            if (dt == null) {
                ColorsInEshopTableAdapter adpt = new ColorsInEshopTableAdapter();
                try {
                    dt = adpt.GetDataByCreateDate(fromDate, toDate, marketID, langID);
                    // Each row's Name is overwritten in place. When NameLKey holds a value, Name
                    // becomes the localized string. If Name is then blank, it becomes ColorID
                    // followed by "色"; e.g. ColorID "05" with an empty translation gives "05色".
                    // Rows whose NameLKey is DBNull keep the queried Name unless it is blank.
                    foreach (ProductDS.ColorsInEshopRow dr in dt) {
                        if (!(dr["NameLKey"] is DBNull))
                            dr.Name = LanguageResourceManager.Instance.GetString(langID, dr.NameLKey);
                        if (dr.Name.Trim().Length == 0)
                            dr.Name = dr.ColorID + "色";
                    }
                    //没有修改Colors表的Name字段状态(修改NameLKey列而已)，因此不能用Fill方法
                    if (_usecache) SaveObjToCache(cacheKey, dt);
                } catch {
                    // On any failure an empty table is returned and nothing is cached, so the next
                    // call queries the database again.
                    dt = new ProductDS.ColorsInEshopDataTable();
                }
            }
            return dt;
        }
        /// <summary>
        /// Unlike most lookups here there is no try/catch, so an adapter error reaches the caller.
        /// The result is cached under a fixed key with no arguments.
        /// </summary>
        public ProductDS.ColorSeriesDataTable GetDTColorSeries() {
            string cacheKey = ClassKey + ".GetDTColorSeries";
            ProductDS.ColorSeriesDataTable dt = (ProductDS.ColorSeriesDataTable)LoadObjFromCache(cacheKey);
            if (dt == null) {
                dt = new ProductDS.ColorSeriesDataTable();
                ColorSeriesTableAdapter adpt = new ColorSeriesTableAdapter();
                dt = adpt.GetDataAll();
                SaveObjToCache(cacheKey, dt);
            }
            return dt;
        }
        /// <summary>
        /// 获取某市场现有库存的尺码(所有的)
        /// </summary>
        /// <param name="marketID">市场ID</param>
        public ProductDS.SizesInEshopDataTable GetDTSizesInEshopByOnhand(string marketID, string langID) {
            // One entry per market and language, holding the sizes that have stock in that market.
            // It is saved with CacheItemPriority.NotRemovable.
            string cacheKey = ClassKey + ".GetDTSizesInEshopByOnhand" + "__" + marketID + "__" + langID;
            ProductDS.SizesInEshopDataTable dt = (ProductDS.SizesInEshopDataTable)LoadObjFromCache(cacheKey);
            if (dt == null) {
                SizesInEshopTableAdapter adpt = new SizesInEshopTableAdapter();
                try {
                    dt = adpt.GetDataByOnHand(marketID);
                    // Names are translated only when langID differs from DefaultLanguageID; for
                    // the default language the queried names are kept. A blank translation becomes
                    // SizeID plus "码", except for "EN", which gets the bare SizeID; e.g. SizeID
                    // "38" gives "38码" for ZH and "38" for EN.
                    if (DefaultLanguageID != langID) {
                        foreach (ProductDS.SizesInEshopRow dr in dt) {
                            dr.Name = LanguageResourceManager.Instance.GetString(langID, dr.NameLKey);
                            if (dr.Name.Trim().Length == 0)
                                dr.Name = dr.SizeID + (langID.Equals("EN") ? string.Empty : "码");

                        }
                    }
                    SaveObjToCache(cacheKey, dt, CacheItemPriority.NotRemovable);
                } catch {
                    // A failed query returns an empty table without caching it, so the next call
                    // retries.
                    dt = new ProductDS.SizesInEshopDataTable();
                }
            }
            return dt;
        }
        /// <summary>
        /// 获取指定货号的尺码信息，不考虑是否有库存
        /// </summary>
        /// <param name="styleID"></param>
        /// <returns></returns>
        public ProductDS.SizesInEshopDataTable GetDTSizesInEshopByStyleID(string styleID) {
            // Holds the untranslated sizes of one style regardless of stock. It is the shared
            // source for the two-argument overload and for the fallback branch of the
            // three-argument overload.
            string cacheKey = ClassKey + ".GetDTSizesInEshopByStyleID" + "__" + styleID;
            ProductDS.SizesInEshopDataTable dt = (ProductDS.SizesInEshopDataTable)LoadObjFromCache(cacheKey);
            if (dt == null) {
                SizesInEshopTableAdapter adpt = new SizesInEshopTableAdapter();
                try {
                    dt = adpt.GetDataByStyleID(styleID);
                    //dt在这里没有本地化语言
                    SaveObjToCache(cacheKey, dt);
                } catch {
                    dt = new ProductDS.SizesInEshopDataTable();
                }
            }
            return dt;
        }
        /// <summary>
        /// 获取指定货号的尺码信息，不考虑是否有库存
        /// </summary>
        /// <param name="styleID"></param>
        /// <returns></returns>
        public ProductDS.SizesInEshopDataTable GetDTSizesInEshopByStyleID(string styleID, string langID) {
            // Cached per style and language, separately from the untranslated per-style entry.
            string cacheKey = ClassKey + ".GetDTSizesInEshopByStyleID" + "__" + styleID + "__" + langID;
            ProductDS.SizesInEshopDataTable dt = (ProductDS.SizesInEshopDataTable)LoadObjFromCache(cacheKey);
            if (dt == null) {
                try {
                    // Copy() gives a separate table, so translating names here leaves the table
                    // returned by the one-argument overload unchanged. Unlike the per-market
                    // method, every language is translated here, including the default, through
                    // LanguageResourceManager.Instance1, with the same "码" rule.
                    dt = (ProductDS.SizesInEshopDataTable)GetDTSizesInEshopByStyleID(styleID).Copy();
                    foreach (ProductDS.SizesInEshopRow dr in dt) {
                        dr.Name = LanguageResourceManager.Instance1.GetString(langID, dr.NameLKey);
                        if (dr.Name.Trim().Length == 0)
                            dr.Name = dr.SizeID + (langID.Equals("EN") ? string.Empty : "码");
                    }
                    SaveObjToCache(cacheKey, dt);
                } catch {
                    // Any exception, from the query or from translation, yields an empty uncached
                    // table.
                    dt = new ProductDS.SizesInEshopDataTable();
                }
            }
            return dt;
        }
        /// <summary>
        /// 获取指定货号的尺码信息，只包括有库存的尺码
        /// </summary>
        /// <param name="styleID">货号</param>
        /// <param name="marketID">市场ID</param>
        /// <param name="langID">语言ID {"ZH","WP","EN"}</param>
        /// <returns></returns>
        public ProductDS.SizesInEshopDataTable GetDTSizesInEshopByStyleID(string styleID, string marketID, string langID) {
            // A null or empty langID falls back to DefaultLanguageID. The result of this overload
            // is not cached itself, but both tables it draws from are.
            if (string.IsNullOrEmpty(langID)) langID = DefaultLanguageID;
            ProductDS.SizesInEshopRow[] sizesinonhand = null;
            try {
                // Any exception from the lookup or from Select leaves sizesinonhand null, which
                // sends control to the all-sizes branch below.
                sizesinonhand = (ProductDS.SizesInEshopRow[])GetDTSizesInEshopByOnhand(marketID, langID).Select("StyleID='" + styleID + "'");
            } catch {
            }
            ProductDS.SizesInEshopDataTable dt = new ProductDS.SizesInEshopDataTable();
            //如果没有指定市场的库存，则返回所有尺码，翻译语言
            if (sizesinonhand == null || sizesinonhand.Length == 0) {
                // Fallback when the style has no stock in the market: a copy of every size of the
                // style, translated for langID. For EN, a blank name gives the bare SizeID;
                // otherwise a blank name gets the "码" suffix.
                dt = (ProductDS.SizesInEshopDataTable)GetDTSizesInEshopByStyleID(styleID).Copy();
                //此处再次翻译语言
                foreach (ProductDS.SizesInEshopRow dr in dt) {
                    dr.Name = LanguageResourceManager.Instance.GetString(langID, dr.NameLKey);
                    if (dr.Name.Trim().Length == 0)
                        dr.Name = dr.SizeID + (langID.Equals("EN") ? string.Empty : "码");
                }
            } else {
                // On-hand rows were already localized by GetDTSizesInEshopByOnhand when langID is
                // not the default. ImportRow copies each into a new table, so the cached market
                // table is not handed out.
                dt = new ProductDS.SizesInEshopDataTable();
                foreach (ProductDS.SizesInEshopRow dr in sizesinonhand) {
                    dt.ImportRow(dr);
                }
            }

            return dt;
        }
        /// <summary>
        /// 每次刷新EshopInventory时，清除缓存Onhand数据
        /// </summary>
        public void RefreshProductOnhand() {
            // The two strings are the common starts of the keys built by both GetDTProductOnhand
            // overloads and by GetDTCA199ProductOnhand. So per-market, per-style-and-market and
            // per-style stock entries are all targeted. Sizes and thickness tables use other key
            // names and are not touched here.
            RemoveObjAllFromCache(ClassKey + ".GetDTProductOnhand__");
            RemoveObjAllFromCache(ClassKey + ".GetDTCA199ProductOnhand__");
            // Resets the timestamp to 1900-01-01, so LastInventoryTime shows that stock has not
            // been reloaded since the refresh. GetDTProductOnhand(marketID) sets it again on its
            // next successful load.
            _LastEshopInventoryTime = new DateTime(1900, 1, 1);
        }
        /// <summary>
        /// 获取某市场现有库存的产品(所有的)
        /// </summary>
        /// <param name="marketID">市场ID</param>
        public ProductDS.ProductOnhandDataTable GetDTProductOnhand(string marketID) {
            // The key is the prefix passed to RefreshProductOnhand plus marketID, so a refresh
            // clears it.
            string cacheKey = ClassKey + ".GetDTProductOnhand" + "__" + marketID;
            ProductDS.ProductOnhandDataTable dt = (ProductDS.ProductOnhandDataTable)LoadObjFromCache(cacheKey);
            if (dt == null) {
                ProductOnhandTableAdapter adpt = new ProductOnhandTableAdapter();
                try {
                    dt = adpt.GetDataWithMergeStyle(marketID);
                    SaveObjToCache(cacheKey, dt, CacheItemPriority.NotRemovable);
                    // The timestamp moves only after a successful query and save. A failed query
                    // returns an empty uncached table and leaves the time unchanged.
                    _LastEshopInventoryTime = DateTime.Now;
                } catch {
                    dt = new ProductDS.ProductOnhandDataTable();
                }
            }
            return dt;
        }
        /// <summary>
        /// No try/catch here, so adapter errors reach the caller. The entry is keyed by styleID
        /// only and is cleared by RefreshProductOnhand.
        /// </summary>
        public ProductDS.ProductOnhandDataTable GetDTCA199ProductOnhand(string styleID) {
            string cacheKey = ClassKey + ".GetDTCA199ProductOnhand" + "__" + styleID;
            ProductDS.ProductOnhandDataTable dt = (ProductDS.ProductOnhandDataTable)LoadObjFromCache(cacheKey);
            if (dt == null) {
                ProductOnhandTableAdapter adpt = new ProductOnhandTableAdapter();
                dt = adpt.GetDataBy199Inventory(styleID);
                SaveObjToCache(cacheKey, dt);
            }
            return dt;
        }
        public ProductDS.ProductOnhandDataTable GetDTProductOnhand(string styleID, string marketID) {
            // Derived by filtering the cached market-wide table, not by a separate query. The key
            // shares the ".GetDTProductOnhand__" start, so RefreshProductOnhand clears these
            // entries too.
            string cacheKey = ClassKey + ".GetDTProductOnhand" + "__" + styleID + "__" + marketID;
            ProductDS.ProductOnhandDataTable dt = (ProductDS.ProductOnhandDataTable)LoadObjFromCache(cacheKey);
            if (dt == null) {
                ProductDS.ProductOnhandRow[] dr = null;
                dr = (ProductDS.ProductOnhandRow[])GetDTProductOnhand(marketID).Select("StyleID='" + styleID + "'");
                dt = new ProductDS.ProductOnhandDataTable();
                if (dr != null && dr.Length > 0) {
                    for (int i = 0; i < dr.Length; i++) {
                        dt.ImportRow(dr[i]);
                    }
                }
                // Cached even when no row matches, so a style without stock keeps returning an
                // empty table until the entry is removed, for example by RefreshProductOnhand.
                SaveObjToCache(cacheKey, dt);
            }
            return dt;
        }
        /// <summary>
        /// 判断某货品，某市场，是否有库存
        /// </summary>
        /// <param name="styleID"></param>
        /// <param name="marketID"></param>
        /// <returns></returns>
        public bool InOnhand(string styleID, string marketID) {
            // True when at least one on-hand row exists for the style in that market; relies on
            // the cached per-style table above.
            return GetDTProductOnhand(styleID, marketID).Count > 0;
        }

        public ProductDS.ShelfProductOnhandDataTable GetDTShelfProductOnhand() {
            // The key ends with "__" but carries no argument, so there is one shared entry. A
            // failed query returns an empty uncached table.
            string cacheKey = ClassKey + ".GetDTShelfProductOnhand" + "__";
            ProductDS.ShelfProductOnhandDataTable dt = (ProductDS.ShelfProductOnhandDataTable)LoadObjFromCache(cacheKey);
            if (dt == null) {
                ShelfProductOnhandTableAdapter adpt = new ShelfProductOnhandTableAdapter();
                try {
                    dt = adpt.GetShelfProductOnHand();
                    SaveObjToCache(cacheKey, dt, true);
                } catch {
                    dt = new ProductDS.ShelfProductOnhandDataTable();
                }
            }
            return dt;
        }
        /// <summary>
        /// 获取拆分货号的库存
        /// </summary>
        /// <param name="styleCode"></param>
        /// <returns></returns>
        public ProductDS.ShelfProductOnhandDataTable GetDTShelfProductOnhandBySplitStyle(string styleCode) {
            // Cached per style code. The rows come from the adapter's GetDataBySqlitStyle query,
            // and failures return an empty uncached table.
            string cacheKey = ClassKey + ".GetDTShelfProductOnhandBySplitStyle" + "__" + styleCode;
            ProductDS.ShelfProductOnhandDataTable dt = (ProductDS.ShelfProductOnhandDataTable)LoadObjFromCache(cacheKey);
            if (dt == null) {
                ShelfProductOnhandTableAdapter adpt = new ShelfProductOnhandTableAdapter();
                try {
                    dt = adpt.GetDataBySqlitStyle(styleCode);
                    SaveObjToCache(cacheKey, dt, true);
                } catch {
                    dt = new ProductDS.ShelfProductOnhandDataTable();
                }
            }
            return dt;
        }
   
        /// <summary>
        /// 获取搭配
        /// </summary>
        /// <returns></returns>
        public ProductDS.StyleKnowledgeBaseDataTable GetDTStyleKnowledgeBase() {
            // The whole pairing table is cached under one fixed key. There is no try/catch, so
            // adapter errors reach the caller.
            string cacheKey = ClassKey + ".GetDTStyleKnowledgeBase";
            ProductDS.StyleKnowledgeBaseDataTable dt = (ProductDS.StyleKnowledgeBaseDataTable)LoadObjFromCache(cacheKey);
            if (dt == null) {
                StyleKnowledgeBaseTableAdapter adpt = new StyleKnowledgeBaseTableAdapter();
                dt = adpt.GetData();
                SaveObjToCache(cacheKey, dt);
            }
            return dt;
        }
        public ProductDS.StyleKnowledgeBaseDataTable GetDTStyleKnowledgeBase(string styleID) {
            ProductDS.StyleKnowledgeBaseRow[] dr = null;
            try {
                // This overload is not cached. Each call filters the cached whole table and builds
                // a new table. A failed Select leaves dr null, and an empty table is returned.
                dr = (ProductDS.StyleKnowledgeBaseRow[])GetDTStyleKnowledgeBase().Select("StyleID='" + styleID + "'");
            } catch {
            }

            ProductDS.StyleKnowledgeBaseDataTable dt = new ProductDS.StyleKnowledgeBaseDataTable();
            if (dr != null && dr.Length > 0) {
                for (int i = 0; i < dr.Length; i++) {
                    dt.ImportRow(dr[i]);
                }
            }
            return dt;
        }
        public ProductDS.KnowledgeMasterDataTable GetDTKnowledgeMaster() {
            // No try/catch; the whole master table is cached under one fixed key.
            string cacheKey = ClassKey + ".GetDTKnowledgeMaster";
            ProductDS.KnowledgeMasterDataTable dt = (ProductDS.KnowledgeMasterDataTable)LoadObjFromCache(cacheKey);
            if (dt == null) {
                KnowledgeMasterTableAdapter adpt = new KnowledgeMasterTableAdapter();
                dt = adpt.GetData();
                SaveObjToCache(cacheKey, dt);
            }
            return dt;
        }
        #region 产品图片相关信息
        /// <summary>
        /// 获取ProductImage,从服务器上读取数据并放入缓存
        /// </summary>
        /// <returns></returns>
        ProductDS.ProductImageKeyDataTable GetProductImageKey() {
            // No access modifier, so it is private to the class. Failures return an empty table
            // that is not cached.
            string cacheKey = ClassKey + ".GetProductImageKey";
            ProductDS.ProductImageKeyDataTable dt = (ProductDS.ProductImageKeyDataTable)LoadObjFromCache(cacheKey);
            if (dt == null) {
                ProductImageKeyTableAdapter adpt = new ProductImageKeyTableAdapter();
                try {
                    dt = adpt.GetData();
                    SaveObjToCache(cacheKey, dt);
                } catch {
                    dt = new ProductDS.ProductImageKeyDataTable();
                }
            }

            return dt;
        }
        #endregion

        /// <summary>
        /// 查询在业务系统的某个城市的价格和库存
        /// </summary>
        /// <param name="itemID"></param>
        /// <param name="cityID"></param>
        /// <returns>返回的库存不包括预留的库存</returns>
        public ProductDS.InventoryInTigerSystemDataTable GetDTInventoryPriceInTigerSystem(string itemID, int cityID) {
            // Uses the adapter's price-and-inventory query. The key includes itemID and the
            // integer cityID, so each item/city pair is cached separately.
            string cacheKey = ClassKey + ".GetDTInventoryPriceInTigerSystem" + "__" + itemID + "__" + cityID;
            ProductDS.InventoryInTigerSystemDataTable dt = (ProductDS.InventoryInTigerSystemDataTable)LoadObjFromCache(cacheKey);
            if (dt == null) {
                InventoryInTigerSystemTableAdapter adpt = new InventoryInTigerSystemTableAdapter();
                try {
                    dt = adpt.GetInventoryPriceByItemAndCity(itemID, cityID);
                    SaveObjToCache(cacheKey, dt, true);
                } catch {
                    dt = new ProductDS.InventoryInTigerSystemDataTable();
                }
            }
            return dt;
        }
        /// <summary>
        /// 查询在业务系统的某个城市的价格和库存
        /// </summary>
        /// <param name="itemID"></param>
        /// <param name="cityID"></param>
        /// <returns>返回的库存不包括预留的库存</returns>
        protected ProductDS.InventoryInTigerSystemDataTable GetDTInventoryInTigerSystem(string itemID, int cityID) {
            // Has its own key and uses GetDataByItemAndCity, so it never shares a cache entry with
            // the price lookup above, even for the same item and city.
            string cacheKey = ClassKey + ".GetDTInventoryInTigerSystem" + "__" + itemID + "__" + cityID;
            ProductDS.InventoryInTigerSystemDataTable dt = (ProductDS.InventoryInTigerSystemDataTable)LoadObjFromCache(cacheKey);
            if (dt == null) {
                InventoryInTigerSystemTableAdapter adpt = new InventoryInTigerSystemTableAdapter();
                try {
                    dt = adpt.GetDataByItemAndCity(itemID, cityID);
                    SaveObjToCache(cacheKey, dt, true);
                } catch {
                    dt = new ProductDS.InventoryInTigerSystemDataTable();
                }
            }
            return dt;
        }
        protected ProductDS.BackOrderProductDataTable GetDTBackOrderProduct(string marketID) {
            string cacheKey = _classid + ".GetDTBackOrderProduct" + "__" + marketID;
            ProductDS.BackOrderProductDataTable dt = (ProductDS.BackOrderProductDataTable)LoadObjFromCache(cacheKey);
            if (dt == null) {
                BackOrderProductTableAdapter adpt = new BackOrderProductTableAdapter();
                // No try/catch; adapter errors reach the caller.
                dt = adpt.GetDataByMarketID(marketID);
                SaveObjToCache(cacheKey, dt);
            }
            return dt;
        }
        protected ProductDS.BackOrderProductDataTable GetDTBackOrderProduct(string marketID, string styleID) {
            ProductDS.BackOrderProductRow[] dr = null;
            try {
                // Not cached. Each call filters the cached per-market table by style and copies
                // the matches into a new table; a failed Select gives an empty table.
                dr = (ProductDS.BackOrderProductRow[])GetDTBackOrderProduct(marketID).Select("StyleID='" + styleID + "'");
            } catch {
            }

            ProductDS.BackOrderProductDataTable dt = new ProductDS.BackOrderProductDataTable();
            if (dr != null && dr.Length > 0) {
                for (int i = 0; i < dr.Length; i++) {
                    dt.ImportRow(dr[i]);
                }
            }
            return dt;
        }
        /// <summary>
        /// 获取顺销的产品信息,同货号下挨得最近
        /// 注意：按门店或则串地的顺销
        /// </summary>
        /// <param name="parentCategoryID"></param>
        /// <param name="marketID"></param>
        /// <returns></returns>
        public ProductDS GetDSFavorByBackOrder(string parentCategoryID, string brandID, string marketID, string langID, string userLevelID) {
            // All five arguments form the key, so each combination of category, brand, market,
            // language and user level gets its own assembled ProductDS.
            string cacheKey = ClassKey + ".GetDSFavorByBackOrder" + "__" + parentCategoryID + "__" + brandID + "__" + marketID + "__" + langID + "__" + userLevelID;
            ProductDS dsFavor = (ProductDS)LoadObjFromCache(cacheKey);
            if (dsFavor == null) {
                dsFavor = new ProductDS();
                // Only an exact empty string selects the unfiltered list. Any other value,
                // including null, goes through the brand-filtered overload.
                if (brandID == string.Empty)
                    dsFavor.Favor.Merge(GetFavorBackOrder(parentCategoryID, marketID));
                else
                    dsFavor.Favor.Merge(GetFavorBackOrder(parentCategoryID, brandID, marketID));

                //根据货号汇总找到入围的所有货号列表，因为有扩位顺销
                Hashtable ht = new Hashtable();
                // ht holds the styles already added. For a row whose style is not yet in ht, stock
                // is checked for that row's own color. A style is added at its first row with a
                // stocked color, and later rows of that style are skipped. E.g. rows (S1, red, no
                // stock) then (S1, blue, in stock) add S1 at the blue row. Every favor row stays
                // in dsFavor.Favor; only the related tables depend on stock.
                foreach (ProductDS.FavorRow dr in dsFavor.Favor) {
                    //如果发现了有库存的货品
                    if (!ht.ContainsKey(dr.StyleID)) {
                        // The Select repeats the market and style conditions and adds this row's
                        // ColorID, all within the cached per-style-and-market stock table.
                        ProductDS.ProductOnhandRow[] drOnhand = (ProductDS.ProductOnhandRow[])GetDTProductOnhand(dr.StyleID, marketID).Select("MarketID='" + marketID + "' And StyleID='" + dr.StyleID + "' And ColorID='" + dr.ColorID + "'");
                        if (drOnhand != null && drOnhand.Length > 0) {
                            //具有货品属性信息（退货属性等）
                            dsFavor.StyleInEshop.Merge(GetDTStyleInEshopByStyleID(dr.StyleID, marketID, langID));
                            dsFavor.ColorsInEshop.Merge(GetDTColorsInEshopByStyleID(dr.StyleID, marketID, langID));
                            //具有单品的属性（年份等）
                            dsFavor.ProductAttribute.Merge(GetDTProductAttribute(marketID, dr.StyleID), true);
                            ht.Add(dr.StyleID, dr.StyleID);
                        }
                    }
                }
                // FillPrice and FillOnhand run on the dataset after the related tables are merged.
                // The finished dataset is then cached under the five-part key.
                FillPrice(ref dsFavor, marketID, userLevelID);
                //将此货品下有库存的，其他颜色也显示出来（比如连衣裙示例）
                FillOnhand(ref dsFavor, marketID);
                SaveObjToCache(cacheKey, dsFavor);
            }
            return dsFavor;
        }
        /// <summary>
        /// 获取顺销的产品信息,同货号下挨得最近
        /// 注意：按门店或则串地的顺销
        /// </summary>
        /// <param name="parentCategoryID"></param>
        /// <param name="marketID"></param>
        /// <returns></returns>
        public ProductDS GetDSFavorByBackOrder(string parentCategoryID, string brandID, string marketID, string langID) {
            // Passes an empty user level, so these calls share the cache entries keyed with an
            // empty userLevelID.
            return GetDSFavorByBackOrder(parentCategoryID, brandID, marketID, langID, "");
        }
        public ProductDS GetDSFavorByBackOrder(string parentCategoryID, string marketID, string langID) {
            // Passes string.Empty as brand, which selects the unfiltered favor list.
            return GetDSFavorByBackOrder(parentCategoryID, string.Empty, marketID, langID);
        }
        /// <summary>
        /// 获取近似搭的产品信息,同货号下挨得最近
        /// 注意：按门店或则串地的顺销
        /// </summary>
        /// <param name="parentCategoryID"></param>
        /// <param name="marketID"></param>
        /// <returns></returns>
        protected ProductDS.FavorDataTable GetFavorBackOrder(string parentCategoryID, string marketID) {
            // The unfiltered favor query is cached per category and market. A failure returns an
            // empty uncached table.
            string cacheKey = ClassKey + ".GetFavorBackOrder" + "__" + parentCategoryID + "__" + marketID;
            ProductDS.FavorDataTable dt = (ProductDS.FavorDataTable)LoadObjFromCache(cacheKey);
            if (dt == null) {
                FavorTableAdapter adpt = new FavorTableAdapter();
                try {
                    dt = adpt.GetDataByBackorder(parentCategoryID, marketID);
                    SaveObjToCache(cacheKey, dt);
                } catch {
                    dt = new ProductDS.FavorDataTable();
                }
            }
            return dt;
        }
        /// <summary>
        /// 获取近似搭配的产品信息,同货号下挨得最近，且同品牌
        /// 注意：按门店或则串地的顺销
        /// </summary>
        /// <param name="parentCategoryID"></param>
        /// <param name="marketID"></param>
        /// <returns></returns>
        protected ProductDS.FavorDataTable GetFavorBackOrder(string parentCategoryID, string brandID, string marketID) {
            string cacheKey = ClassKey + ".GetFavorBackOrder" + "__" + parentCategoryID + "__" + brandID + "__" + marketID;
            ProductDS.FavorDataTable dt = (ProductDS.FavorDataTable)LoadObjFromCache(cacheKey);
            if (dt == null) {
                // Builds from the cached unfiltered list. A row is kept only when the style
                // attribute found for its style and market has Brand equal to brandID; rows with
                // no attribute row are dropped. The filtered table is cached under a key that also
                // includes the brand.
                ProductDS.FavorDataTable dtFavor = GetFavorBackOrder(parentCategoryID, marketID);
                dt = new ProductDS.FavorDataTable();
                foreach (ProductDS.FavorRow dr in dtFavor) {
                    ProductDS.StyleAttributeRow sar = GetStyleAttribute(dr.StyleID, marketID).FindByStyleID(dr.StyleID);
                    if (sar != null)
                        //只显示此品牌
                        if (sar.Brand == brandID)
                            dt.ImportRow(dr);
                }

                SaveObjToCache(cacheKey, dt);
            }
            return dt;
        }
        /// <summary>
        /// 返回不可转正品的商品表
        /// </summary>
        /// <returns></returns>
        public ProductDS.NoTransferListDataTable GetNoTransferList() {
            string cacheKey = ClassKey + ".GetNoTransferList";
            ProductDS.NoTransferListDataTable dt = (ProductDS.NoTransferListDataTable)LoadObjFromCache(cacheKey);
            if (dt == null) {
                dt = new ProductDS.NoTransferListDataTable();
                NoTransferListTableAdapter adpt = new NoTransferListTableAdapter();
                // Filled into a new table; there is no try/catch, so adapter errors reach the
                // caller.
                adpt.Fill(dt);
                SaveObjToCache(cacheKey, dt);
            }
            return dt;
        }
        /// <summary>
        /// 获取图片,从服务器上读取数据,并放入缓存
        /// 包括所有SKU的试衣照片，每个试衣照片
        /// </summary>
        /// <param name="marketID"></param>
        /// <returns></returns>
        protected ProductDS.ProductImageKeyDataTable GetFittingPhoto(string marketID) {
            // Loads all fitting photos for a market with FillByFittingPhoto and saves them with
            // CacheItemPriority.NotRemovable. Per-style lookups filter this table.
            string cacheKey = ClassKey + ".GetFittingPhoto" + "__" + marketID;
            ProductDS.ProductImageKeyDataTable dt = (ProductDS.ProductImageKeyDataTable)LoadObjFromCache(cacheKey);
            if (dt == null) {
                ProductImageKeyTableAdapter adpt = new ProductImageKeyTableAdapter();
                dt = new ProductDS.ProductImageKeyDataTable();
                adpt.FillByFittingPhoto(dt, marketID);
                SaveObjToCache(cacheKey, dt, CacheItemPriority.NotRemovable);
            }
            return dt;
        }
        /// <summary>
        /// 获取指定货号，颜色的产品试衣图片
        /// 获取产品的多张图片，数据缓存
        /// </summary>
        /// <param name="styleID"></param>
        /// <param name="colorID"></param>
        /// <param name="marketID"></param>
        /// <returns></returns>
        public ProductDS.ProductImageKeyDataTable GetDTProductFittingPhoto(string styleID, string colorID, string marketID) {
            string cacheKey = ClassKey + ".GetDTProductFittingPhoto" + "__" + styleID + "__" + colorID + "__" + marketID;
            ProductDS.ProductImageKeyDataTable dt = (ProductDS.ProductImageKeyDataTable)LoadObjFromCache(cacheKey);

            if (dt == null) {
                ProductDS.ProductImageKeyDataTable dtFittingPhoto = GetFittingPhoto(marketID);
                dt = new ProductDS.ProductImageKeyDataTable();
                // Matches rows on both StyleID and ColorID. The result is cached per style, color
                // and market even when empty.
                ProductDS.ProductImageKeyRow[] dr = (ProductDS.ProductImageKeyRow[])dtFittingPhoto.Select("StyleID='" + styleID + "' and ColorID='" + colorID + "'");

                //如果找到了匹配的数据，则形成数组
                if (dr != null && dr.Length > 0) {
                    for (int i = 0; i < dr.Length; i++) {
                        dt.ImportRow(dr[i]);
                    }
                }

                SaveObjToCache(cacheKey, dt);
            }
            return dt;
        }
        /// <summary>
        /// 门店维护货号主题
        /// </summary>
        /// <param name="dt"></param>
        public void SaveDTStyleThickness(ProductDS.StyleThicknessDataTable dt) {
            // cacheKey equals the key used by GetDTStyleThickness(). After Update succeeds, that
            // entry and all per-style and per-market on-hand thickness entries are removed, so
            // later reads reload the saved data. If Update throws, nothing is removed. A null dt
            // does nothing.
            string cacheKey = ClassKey + ".GetDTStyleThickness";
            if (dt != null) {
                StyleThicknessTableAdapter adpt = new StyleThicknessTableAdapter();
                adpt.Update(dt);
                RemoveObjFromCache(cacheKey);
                RemoveObjAllFromCache(ClassKey + ".GetDTStyleThickness__");
                RemoveObjAllFromCache(ClassKey + ".GetDTStyleThicknessByOnhand__");
            }
        }
        /// <summary>
        /// 获取厚度主题表
        /// </summary>
        /// <returns></returns>
        public ProductDS GetThicknessMaster() {
            // The cached master table is merged into a new ProductDS on every call, so each caller
            // gets its own dataset holding the master rows.
            ProductDS dsThickness = new ProductDS();
            string cacheKey = ClassKey + ".GetThicknessMaster";
            ProductDS.ThicknessMasterDataTable dt = (ProductDS.ThicknessMasterDataTable)LoadObjFromCache(cacheKey);
            if (dt == null) {
                dt = new ProductDS.ThicknessMasterDataTable();
                ThicknessMasterTableAdapter adpt = new ThicknessMasterTableAdapter();
                adpt.Fill(dt);
                //此数据是系统维护的，无须再次加载
                SaveObjToCache(cacheKey, dt, CacheItemPriority.NotRemovable);
            }
            dsThickness.ThicknessMaster.Merge(dt);
            return dsThickness;
        }
        /// <summary>
        /// 获取指定货号的厚薄属性
        /// </summary>
        /// <param name="styleCode"></param>
        /// <param name="marketID"></param>
        /// <returns></returns>
        public ProductDS GetStyleThickness(string styleCode, string marketID) {
            ProductDS dsThickness = new ProductDS();
            // Wraps the cached per-style table in a new ProductDS, so the caller's dataset is not
            // the cached table.
            dsThickness.StyleThickness.Merge(GetDTStyleThickness(styleCode, marketID));
            return dsThickness;
        }
        protected ProductDS.StyleThicknessDataTable GetDTStyleThickness(string styleCode, string marketID) {
            // Looks up the style with FindByStyle in the per-market on-hand thickness table, and
            // swallows any exception. A style without stock yields an empty table, which is cached
            // like a found row.
            string cacheKey = ClassKey + ".GetDTStyleThickness" + "__" + styleCode + "__" + marketID;
            ProductDS.StyleThicknessDataTable dt = (ProductDS.StyleThicknessDataTable)LoadObjFromCache(cacheKey);
            if (dt == null) {
                ProductDS.StyleThicknessRow dr = null;
                try {
                    dr = GetDTStyleThicknessByOnhand(marketID).FindByStyle(styleCode);
                } catch {
                }

                dt = new ProductDS.StyleThicknessDataTable();
                if (dr != null) {
                    dt.ImportRow(dr);
                }
                SaveObjToCache(cacheKey, dt);
            }
            return dt;
        }
        /// <summary>
        /// The whole thickness table is cached under the same key that SaveDTStyleThickness
        /// removes; there is no try/catch.
        /// </summary>
        public ProductDS.StyleThicknessDataTable GetDTStyleThickness() {
            string cacheKey = ClassKey + ".GetDTStyleThickness";
            ProductDS.StyleThicknessDataTable dt = (ProductDS.StyleThicknessDataTable)LoadObjFromCache(cacheKey);
            if (dt == null) {
                StyleThicknessTableAdapter adpt = new StyleThicknessTableAdapter();
                dt = adpt.GetDataAll();
                SaveObjToCache(cacheKey, dt);
            }
            return dt;
        }
        /// <summary>
        /// 获取指定市场下具有库存的货品的厚薄属性
        /// </summary>
        /// <param name="marketID"></param>
        /// <returns></returns>
        protected ProductDS.StyleThicknessDataTable GetDTStyleThicknessByOnhand(string marketID) {
            // Holds thickness rows of styles that have stock in the market. It is saved with
            // CacheItemPriority.NotRemovable and removed by SaveDTStyleThickness; there is no
            // try/catch.
            string cacheKey = ClassKey + ".GetDTStyleThicknessByOnhand" + "__" + marketID;
            ProductDS.StyleThicknessDataTable dt = null;
            dt = (ProductDS.StyleThicknessDataTable)LoadObjFromCache(cacheKey);
            if (dt == null) {
                StyleThicknessTableAdapter adpt = new StyleThicknessTableAdapter();
                dt = adpt.GetDataByOnhand(marketID);
                SaveObjToCache(cacheKey, dt, CacheItemPriority.NotRemovable);
            }
            return dt;
        }
        /// <summary>
        /// 获取搜索匹配的结果列表
        /// </summary>
        /// <returns></returns>
        public ProductDS.SearchResultDataTable GetDTSearchResult() {
            // The search source table is cached once under a fixed key with
            // CacheItemPriority.NotRemovable; adapter errors reach the caller.
            string cacheKey = ClassKey + ".GetDTSearchResult";
            ProductDS.SearchResultDataTable dt = null;
            dt = (ProductDS.SearchResultDataTable)LoadObjFromCache(cacheKey);
            if (dt == null) {
                SearchTableAdapter adpt = new SearchTableAdapter();
                dt = adpt.GetData();
                SaveObjToCache(cacheKey, dt, CacheItemPriority.NotRemovable);
            }
            return dt;
        }
        /// <summary>
        /// Holds the time of the last successful per-market stock load, or 1900-01-01 after
        /// RefreshProductOnhand.
        /// </summary>
        public DateTime LastInventoryTime {
            get {
                return _LastEshopInventoryTime;
            }
        }
    }
}
