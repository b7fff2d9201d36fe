/*
 * Serves product-related lookups (premium details, product attributes, image keys, categories,
 * favor lists, billboards, bargain styles and style attributes) through typed table adapters,
 * mostly as read-through caching. The usual pattern builds a key from ClassKey, a method label and
 * the arguments, tries LoadObjFromCache, and on a miss queries an adapter and calls
 * SaveObjToCache. Many narrower lookups filter a broader cached table with DataTable.Select and
 * copy the matches into a new table with ImportRow. Two write methods, SaveDTCategory and
 * UpdateStyleAttribute, push changes through an adapter and then remove cache entries whose key
 * text must match what the readers build. GetDSDefaultCategory combines a style's category links
 * with the category tree to pick, for each link, the ancestor that sits directly under a requested
 * node. Several lookups swallow exceptions: some return an empty table without caching it, others
 * cache the empty result.
 */
using System;
using System.Web;
using System.Data;
using Tiger.EShop.Entity;

namespace Tiger.EShop.BusinessLogic
{
    /// <summary>
    /// 商品資訊。
    /// </summary>
    public partial class ProductManager : BusinessLogicManager
    {
        #region Premium

        /// <summary>
        /// 取得單件贈品。
        /// </summary>
        /// <param name="presentID">商品 GUID。</param>
        protected Tiger.EShop.Entity.ProductDS.PremiumDetailDataTable GetDTPremiumDetail(System.Guid presentID)
        {
            // Each present GUID gets its own cache entry, and whatever table the adapter returns
            // is stored, so an ID with no rows is also remembered and not queried again while the
            // entry lives.
            String key = ClassKey + ".GetDTPresentDetail__" + presentID.ToString();
            Tiger.EShop.Entity.ProductDS.PremiumDetailDataTable dt = (Tiger.EShop.Entity.ProductDS.PremiumDetailDataTable)LoadObjFromCache(key);
            if (dt == null)
            {
                Tiger.EShop.Entity.ProductDSTableAdapters.PremiumDetailTableAdapter ta = new Tiger.EShop.Entity.ProductDSTableAdapters.PremiumDetailTableAdapter();
                dt = ta.GetDataByID(presentID);
                SaveObjToCache(key, dt);
            }
            return dt;
        }
        #endregion

        #region ProductAttributeMaster

        /// <summary>
        /// 取得單件屬性。
        /// </summary>
        protected Tiger.EShop.Entity.ProductDS.ProductAttributeMasterDataTable GetDTProductAttributeMaster()
        {
            // The key takes no arguments, so the whole master table is loaded once and the same
            // cached entry serves every caller.
            String key = ClassKey + ".GetDTProductAttributeMaster";
            Tiger.EShop.Entity.ProductDS.ProductAttributeMasterDataTable dt = (Tiger.EShop.Entity.ProductDS.ProductAttributeMasterDataTable)LoadObjFromCache(key);
            if (dt == null)
            {
                Tiger.EShop.Entity.ProductDSTableAdapters.ProductAttributeMasterTableAdapter ta = new Tiger.EShop.Entity.ProductDSTableAdapters.ProductAttributeMasterTableAdapter();
                dt = ta.GetData();
                SaveObjToCache(key, dt);
            }
            return dt;
        }
        #endregion

        #region ProductAttribute

        /// <summary>
        /// 取得單件屬性。
        /// </summary>
        /// <param name="marketID">商品 Market。</param>
        /// <param name="styleID">商品 Style。</param>
        public Tiger.EShop.Entity.ProductDS.ProductAttributeDataTable GetDTProductAttribute(String marketID, String styleID)
        {
            // Cached per market and style pair; on a miss the rows are taken from the market-wide
            // on-hand attribute table where possible, so a direct per-style query is only the
            // fallback.
            String key = ClassKey + ".GetDTProductAttribute__" + marketID + "__" + styleID;
            Tiger.EShop.Entity.ProductDS.ProductAttributeDataTable dt = (Tiger.EShop.Entity.ProductDS.ProductAttributeDataTable)LoadObjFromCache(key);

            if (dt == null)
            {
                Tiger.EShop.Entity.ProductDS.ProductAttributeRow[] dr = null;

                // Any exception while loading or filtering the market table is swallowed and
                // leaves dr null, which ends in an empty table that is still cached below.
                try
                {
                    dr = (Tiger.EShop.Entity.ProductDS.ProductAttributeRow[])
                        GetDTProductAttributeByOnhand(marketID).Select("StyleID='" + styleID + "'");
                }
                catch { }

                // A fresh table is needed because ImportRow copies each row; a DataRow can belong
                // to only one table, so the cached market table is left unchanged.
                dt = new Tiger.EShop.Entity.ProductDS.ProductAttributeDataTable();

                if (dr != null)
                {
                    // Three outcomes: matching on-hand rows are copied; no match and the style is
                    // absent from the default market and language style table loads its attributes
                    // straight from the database by style ID; no match but the style is present
                    // there keeps the empty table.
                    if (dr.Length > 0)
                    {
                        foreach (ProductDS.ProductAttributeRow drOne in dr)
                        {
                            dt.ImportRow(drOne);
                        }
                    }
                    else
                    {
                        //先到Style表搜尋，如果找不到，再到ProductAttribute表搜尋
                        if (this.GetDTStyleInEshopByOnhand(DefaultMarketID, DefaultLanguageID).FindByStyleID(styleID) == null)
                        {
                            Tiger.EShop.Entity.ProductDSTableAdapters.ProductAttributeTableAdapter taProductAttribute = new Tiger.EShop.Entity.ProductDSTableAdapters.ProductAttributeTableAdapter();
                            dt = taProductAttribute.GetDataByStyleID(styleID);
                        }
                    }
                }

                // Stored in every branch, including an empty table, so a style with no attributes
                // is not looked up again until the entry is evicted.
                SaveObjToCache(key, dt);
            }
            return dt;
        }

        /// <summary>
        /// 取得商品屬性。
        /// </summary>
        public int GetProductAttribute(String marketID, String styleID)
        {
            Tiger.EShop.Entity.ProductDS.ProductAttributeDataTable dt = this.GetDTProductAttribute(marketID, styleID);
            // Only a single row yields a value; zero rows or two or more rows for the style both
            // give 0, so 0 means either no attribute or no unique one.
            if (dt.Count == 1)
            {
                return ((Tiger.EShop.Entity.ProductDS.ProductAttributeRow)dt[0]).Attribute;
            }
            else
            {
                return 0;
            }
        }
        #endregion

        #region ProductImageKey

        /// <summary>
        /// 取得 ProductImageKey Rows。
        /// </summary>
        /// <param name="marketID">市場。</param>
        /// <param name="styleID">商品主檔代號。</param>
        /// <param name="colorId">顏色。</param>
        /// <param name="view">商品 View。</param>
        private Tiger.EShop.Entity.ProductDS.ProductImageKeyDataTable GetProductImageKey(String marketID, String styleID, string colorId, string view)
        {
            // The result is not cached here; it is rebuilt on each call from the two cached image
            // key tables.
            Tiger.EShop.Entity.ProductDS.ProductImageKeyRow[] dr = null;
            Tiger.EShop.Entity.ProductDS.ProductImageKeyDataTable dt = null;

            try
            {
                // First choice is the market's on-hand image keys filtered on style, color and
                // view; an exception in loading or filtering leaves dr null.
                dr =
                (Tiger.EShop.Entity.ProductDS.ProductImageKeyRow[])
                this.GetDTProductImageKey(marketID).Select("StyleID='" + styleID + "' and ColorID='" + colorId + "' and View='" + view + "'");
            }
            catch { }

            // When the market table gives nothing, the per style and color table is filtered with
            // the same three conditions; this step is outside the try, so its exceptions reach the
            // caller.
            if (dr == null || dr.Length == 0)
            {
                dr = (Tiger.EShop.Entity.ProductDS.ProductImageKeyRow[])
                    this.GetDTProductImageKey(styleID, colorId).Select("StyleID='" + styleID + "' and ColorID='" + colorId + "' and View='" + view + "'");
            }

            // Matches are copied into a new table, which stays empty when neither source matched.
            dt = new Tiger.EShop.Entity.ProductDS.ProductImageKeyDataTable();

            if (dr != null && dr.Length > 0)
            {
                foreach (Tiger.EShop.Entity.ProductDS.ProductImageKeyRow drOne in dr)
                {
                    dt.ImportRow(drOne);
                }
            }

            return dt;
        }

        /// <summary>
        /// 取得 ProductAttribute 檔，有庫存的。
        /// </summary>
        /// <param name="marketID">市場。</param>
        protected Tiger.EShop.Entity.ProductDS.ProductAttributeDataTable GetDTProductAttributeByOnhand(String marketID)
        {
            // One cached table per market; GetDTProductAttribute filters it by style instead of
            // querying per style.
            String key = ClassKey + ".GetDTProductAttributeByOnhand__" + marketID;
            Tiger.EShop.Entity.ProductDS.ProductAttributeDataTable dt = (Tiger.EShop.Entity.ProductDS.ProductAttributeDataTable)LoadObjFromCache(key);
            if (dt == null)
            {
                Tiger.EShop.Entity.ProductDSTableAdapters.ProductAttributeTableAdapter ta = new Tiger.EShop.Entity.ProductDSTableAdapters.ProductAttributeTableAdapter();
                dt = ta.GetDataByMarketID(marketID);
                SaveObjToCache(key, dt);
            }
            return dt;
        }
        #endregion

        #region Category
        /// <summary>
        /// 儲存 DataTable。
        /// </summary>
        /// <param name="dt">Data table。</param>
        /// <param name="langID">Language ID。</param>
        public Boolean SaveDTCategory(Tiger.EShop.Entity.ProductDS.CategoryDataTable dt, String langID)
        {
            // Update writes the table's added, modified and deleted rows; AcceptChanges then
            // clears the pending row states on the caller's table even when the adapter reports
            // zero rows.
            Tiger.EShop.Entity.ProductDSTableAdapters.CategoryTableAdapter ta = new Tiger.EShop.Entity.ProductDSTableAdapters.CategoryTableAdapter();
            int updatedRows = ta.Update(dt);
            dt.AcceptChanges();
            // Cache entries are only removed when at least one row was written; with zero rows the
            // method returns false and the cache is untouched.
            if (updatedRows > 0)
            {
                // This text is the start of the keys built by both cached GetDTCategory overloads,
                // the market and language one and the language-only one, and it is handed to
                // RemoveObjAllFromCache as a whole.
                String key = ClassKey + ".GetDTCategory__";
                RemoveObjAllFromCache(key);

                return true;
            }
            else
            {
                return false;
            }
        }

        public Tiger.EShop.Entity.ProductDS.CategoryDataTable GetDTCategory(String marketID, String langID)
        {
            String key = ClassKey + ".GetDTCategory__" + marketID + "__" + langID;
            Tiger.EShop.Entity.ProductDS.CategoryDataTable dt = null;
            // The _usecache flag controls both the read and the later write, so with it off every
            // call queries the adapter and redoes the translation.
            if (_usecache)
                dt = (Tiger.EShop.Entity.ProductDS.CategoryDataTable)LoadObjFromCache(key);
            if (dt == null)
            {
                Tiger.EShop.Entity.ProductDSTableAdapters.CategoryTableAdapter ta = new Tiger.EShop.Entity.ProductDSTableAdapters.CategoryTableAdapter();
                dt = ta.GetDataByMarketIDWithLang(marketID);
                // Names are rewritten only for a language other than the default; for the default
                // language the names come as the adapter returned them. Example: NameLKey
                // "CATEGORY_NAME_X" gets the resource text for langID, while NameLKey "Shoes"
                // becomes Name "Shoes".
                if (langID != DefaultLanguageID)
                {
                    foreach (Tiger.EShop.Entity.ProductDS.CategoryRow drOne in dt)
                    {
                        if (drOne.NameLKey.Contains("CATEGORY_NAME_"))
                        {
                            //特殊商品類別翻譯
                            drOne.Name = LanguageResourceManager.Instance.GetString(langID, drOne.NameLKey);
                        }
                        else
                        {
                            drOne.Name = drOne.NameLKey;
                        }
                    }
                }

                // Stored after translation, so each market and language pair keeps its own
                // translated copy.
                if (_usecache)
                    SaveObjToCache(key, dt);
            }
            return dt;
        }

        public Tiger.EShop.Entity.ProductDS.CategoryDataTable GetDTCategory(String langID)
        {
            String key = ClassKey + ".GetDTCategory__" + langID;
            Tiger.EShop.Entity.ProductDS.CategoryDataTable dt = null;
            if (_usecache)
                dt = (Tiger.EShop.Entity.ProductDS.CategoryDataTable)LoadObjFromCache(key);
            if (dt == null)
            {
                Tiger.EShop.Entity.ProductDSTableAdapters.CategoryTableAdapter ta = new Tiger.EShop.Entity.ProductDSTableAdapters.CategoryTableAdapter();
                // This overload loads categories without a market filter and always rewrites
                // names, including for the default language.
                dt = ta.GetData();

                foreach (Tiger.EShop.Entity.ProductDS.CategoryRow drOne in dt)
                {
                    if (drOne.NameLKey.Contains("CATEGORY_NAME_"))
                    {
                        drOne.Name = LanguageResourceManager.Instance.GetString(langID, drOne.NameLKey);
                    }
                    else
                    {
                        drOne.Name = drOne.NameLKey;
                    }
                }

                if (_usecache)
                    SaveObjToCache(key, dt);
            }
            return dt;
        }

        public Tiger.EShop.Entity.ProductDS.CategoryDataTable GetDTCategory(String marketID, String categoryID, String langID)
        {
            // Built on the cached market table; the returned table holds one copied row, or none
            // when the category is not in that market.
            Tiger.EShop.Entity.ProductDS.CategoryRow drCategory = GetDTCategory(marketID, langID).FindByCategoryID(categoryID);

            Tiger.EShop.Entity.ProductDS.CategoryDataTable dt = new Tiger.EShop.Entity.ProductDS.CategoryDataTable();
            if (drCategory != null)
            {
                dt.ImportRow(drCategory);
            }
            return dt;
        }

        /// <summary>
        /// 取得類別。
        /// </summary>
        public Tiger.EShop.Entity.ProductDS.CategoryDataTable GetDtCategoryByCategoryID(String categoryID)
        {
            // No caching: every call runs the adapter query.
            Tiger.EShop.Entity.ProductDSTableAdapters.CategoryTableAdapter ta = new Tiger.EShop.Entity.ProductDSTableAdapters.CategoryTableAdapter();
            return ta.GetDataByCategoryID(categoryID);
        }

        /// <summary>
        /// 取得類別。
        /// </summary>
        public Tiger.EShop.Entity.ProductDS.CategoryDataTable GetDTCategoryByMarketIDCategoryID(String marketID, String categoryID)
        {
            Tiger.EShop.Entity.ProductDSTableAdapters.CategoryTableAdapter ta = new Tiger.EShop.Entity.ProductDSTableAdapters.CategoryTableAdapter();
            // The adapter method receives the category ID first and the market ID second.
            return ta.GetDataByMarketIDCategoryID(categoryID, marketID);
        }

        /// <summary>
        /// 取得下屬類別清單。
        /// </summary>
        /// <param name="marketID">Market ID。</param>
        /// <param name="parentCategoryID">上層類別 ID。</param>
        /// <param name="langID">語言。</param>
        /// <returns>下屬類別清單。</returns>
        public Tiger.EShop.Entity.ProductDS.CategoryDataTable GetDTSubCategories(String marketID, String parentCategoryID, String langID)
        {
            Tiger.EShop.Entity.ProductDS.CategoryDataTable dtbResult = new Tiger.EShop.Entity.ProductDS.CategoryDataTable();
            // Children are the rows whose ParentCategoryID equals the given ID, ordered by
            // Sequence; the filter runs against the cached translated market table.
            Tiger.EShop.Entity.ProductDS.CategoryRow[] drsCategory =
                (Tiger.EShop.Entity.ProductDS.CategoryRow[])
                GetDTCategory(marketID, langID).Select("ParentCategoryID='" + parentCategoryID + "'", "Sequence");

            // No children ends this branch of the recursion with an empty table.
            if (drsCategory.Length == 0)
                return dtbResult;

            // The walk is depth-first in pre-order: each child is added, then its whole subtree.
            // Example: parent A with children B (Sequence 1) and C (Sequence 2), where B has child
            // D, gives B, D, C.
            foreach (Tiger.EShop.Entity.ProductDS.CategoryRow drOne in drsCategory)
            {
                dtbResult.ImportRow(drOne);
                Tiger.EShop.Entity.ProductDS.CategoryDataTable dtbTemp = GetDTSubCategories(marketID, drOne.CategoryID, langID);
                foreach (Tiger.EShop.Entity.ProductDS.CategoryRow drAnother in dtbTemp)
                {
                    dtbResult.ImportRow(drAnother);
                }

            }
            return dtbResult;
        }
        #endregion

        #region Get Product Default Category
        /// <summary>
        /// 取得預設類別。
        /// </summary>
        /// <param name="nodeCategoryID">指定類別。</param>
        /// <param name="styleID">商品主檔代號。</param>
        /// <param name="colorID">顏色。</param>
        public Tiger.EShop.Entity.ProductDS.DefaultCategoryRow[] GetDefaultCategoryRows(String nodeCategoryID, String styleID, String colorID)
        {
            // nodeCategoryID must not be null, since its Length is read; an empty string drops the
            // node condition and sorts by node first. Select returns rows of _dtDefaultCategory
            // itself, not copies.
            if (nodeCategoryID.Length != 0)
                return (Tiger.EShop.Entity.ProductDS.DefaultCategoryRow[])_dtDefaultCategory.Select("NodeCategoryID='" + nodeCategoryID + "' and StyleID='" + styleID + "' and ColorID='" + colorID + "'", "CategoryID");
            else
                return (Tiger.EShop.Entity.ProductDS.DefaultCategoryRow[])_dtDefaultCategory.Select("StyleID='" + styleID + "' and ColorID='" + colorID + "'", "NodeCategoryID, CategoryID");
        }

        /// <summary>
        /// 取得預設類別。
        /// </summary>
        /// <param name="styleID">商品主檔代號。</param>
        public Tiger.EShop.Entity.ProductDS.DefaultCategoryRow[] GetDefaultCategoryRows(String styleID)
        {
            // Returns every node and color entry for the style, ordered by node, category, then
            // color.
            return (Tiger.EShop.Entity.ProductDS.DefaultCategoryRow[])_dtDefaultCategory.Select("StyleID='" + styleID + "'", "NodeCategoryID, CategoryID, ColorID");
        }

        /// <summary>
        /// 取得預設類別。
        /// </summary>
        /// <param name="nodeCategoryID">指定類別。</param>
        /// <param name="styleID">商品主檔代號。</param>
        /// <param name="colorID">顏色。</param>
        /// <param name="marketID">Market ID。</param>
        /// <param name="langID">語言。</param>
        public Tiger.EShop.Entity.ProductDS GetDSDefaultCategory(
            String nodeCategoryID, String styleID, String colorID, String marketID, String langID)
        {
            // The key covers all five arguments, and the whole assembled DataSet is cached as one
            // object.
            String key = ClassKey + ".GetDSDefaultCategory__" + nodeCategoryID + "__" + styleID + "__" + colorID + "__" + marketID + "__" + langID;
            Tiger.EShop.Entity.ProductDS dsResult = (Tiger.EShop.Entity.ProductDS)LoadObjFromCache(key);
            if (dsResult == null)
            {
                dsResult = new Tiger.EShop.Entity.ProductDS();

                // The style's category links in the market are taken in Sequence order; Select
                // with an empty filter keeps all rows and only applies the sort.
                Tiger.EShop.Entity.ProductDS.ProductCategoryInEshopDataTable dtProductCategoryInEshop =
                    this.GetDTProductCategoryInEshop(styleID, marketID);
                Tiger.EShop.Entity.ProductDS.ProductCategoryInEshopRow[] drProductCategoryInEshop =
                    (Tiger.EShop.Entity.ProductDS.ProductCategoryInEshopRow[])dtProductCategoryInEshop.Select("", "Sequence");

                // The translated market category table is used to look up each link's category and
                // to climb through its parents.
                Tiger.EShop.Entity.ProductDS.CategoryDataTable dtCategory = this.GetDTCategory(marketID, langID);

                Tiger.EShop.Entity.ProductDS.CategoryRow drCategory = null;

                String returnCategoryID = "";

                // Example with node N and chain C3 under C2 under N, and a link to C3: C3's parent
                // C2 is not N but exists, so the walk moves to C2; C2's parent is N, so C2 is
                // chosen, C2 and the link row are added, and color categories for C3 are merged.
                foreach (Tiger.EShop.Entity.ProductDS.ProductCategoryInEshopRow drProductCategoryInEshopOne in drProductCategoryInEshop)
                {
                    Tiger.EShop.Entity.ProductDS.CategoryRow drCategoryTemp = null;
                    drCategoryTemp = dtCategory.FindByCategoryID(drProductCategoryInEshopOne.CategoryID);
                    // drCategory keeps the linked category itself for the color lookup, while
                    // drCategoryTemp may move up the tree.
                    drCategory = drCategoryTemp;
                    // The upward walk runs only when the linked category exists and is not the
                    // node itself; otherwise the else branch decides directly.
                    if (drCategoryTemp != null && drCategoryTemp.CategoryID.Trim() != nodeCategoryID)
                    {
                        int loopTimes = 0;

                        while(true)
                        {
                            // A non-null, non-blank parent means the category is not top-level, so
                            // either the node is found or the walk continues.
                            if (drCategoryTemp.IsParentCategoryIDNull() == false && drCategoryTemp.ParentCategoryID.Trim() != "")
                            {
                                // Parent equal to the node means the current category sits
                                // directly under it, and that category becomes the result.
                                if (drCategoryTemp.ParentCategoryID.Trim() == nodeCategoryID)
                                {
                                    returnCategoryID = drCategoryTemp.CategoryID;
                                    break;
                                }
                                else
                                {
                                    // The parent exists in this market's table, so the walk moves
                                    // up one level and repeats.
                                    if (dtCategory.FindByCategoryID(drCategoryTemp.ParentCategoryID) != null)
                                    {
                                        drCategoryTemp = dtCategory.FindByCategoryID(drCategoryTemp.ParentCategoryID);
                                    }
                                    else
                                    {
                                        // The parent is missing from the market table: the current
                                        // category is accepted only when no node was requested and
                                        // its Type is 0; otherwise this link gives no result.
                                        if (nodeCategoryID.Trim() == "" && drCategoryTemp.Type == 0)
                                        {
                                            returnCategoryID = drCategoryTemp.CategoryID;
                                            break;
                                        }
                                        else
                                        {
                                            //超出抓取範圍
                                            break;
                                        }
                                    }
                                }
                            }
                            else
                            {
                                // Top level reached (blank parent): accepted only when no node was
                                // requested, the parent field is non-null and blank, and Type is
                                // non-null and 0; a null parent or other Type ends the walk for
                                // this link.
                                if (drCategoryTemp.IsParentCategoryIDNull() == false && drCategoryTemp.ParentCategoryID.Trim() == "" && drCategoryTemp.IsTypeNull() == false && drCategoryTemp.Type == 0 && nodeCategoryID.Trim() == "")
                                {
                                    returnCategoryID = drCategoryTemp.CategoryID;
                                    break;
                                }
                                else
                                {
                                    //已抓到頂層，可是需求的目標不是頂層或是頂層不符合條件，此時再抓下個商品類別。
                                    break;
                                }
                            }
                            // The counter is reached only after moving up, so at most 10 levels
                            // are climbed; a chain deeper than that ends without a result for this
                            // link.
                            loopTimes++;
                            if (loopTimes >= 10)
                                break;
                        }
                    }
                    else
                    {
                        // A linked category equal to the node is chosen as is; a link whose
                        // category is not in the market table yields an empty ID and is skipped.
                        if (drCategoryTemp != null)
                            returnCategoryID = drCategoryTemp.CategoryID;
                        else
                            returnCategoryID = string.Empty;
                    }

                    if (returnCategoryID.Trim() != "")
                    {
                        //找到選取類別往上泡泡後的預設類別。
                        //加入預設類別。
                        if (dsResult.Category.FindByCategoryID(drCategoryTemp.CategoryID) == null)
                        {
                            dsResult.Category.ImportRow(drCategoryTemp);
                        }
                        //加入商品類別。
                        if (dsResult.ProductCategoryInEshop.FindByCategoryIDStyleID(drProductCategoryInEshopOne.CategoryID, drProductCategoryInEshopOne.StyleID) == null)
                        {
                            dsResult.ProductCategoryInEshop.ImportRow(drProductCategoryInEshopOne);
                        }

                        //加入色系類別。
                        dsResult.ColorCategoryInEshop.Merge(this.GetDTColorsInCategoryByOnhand(drCategory.CategoryID, styleID, colorID, marketID));
                        // The reset is needed because a walk that breaks without a match does not
                        // assign returnCategoryID, so a stale ID would otherwise carry over and
                        // add the next link under the wrong category.
                        returnCategoryID = "";
                    }
                }

                // Stored even when no link matched, so an empty DataSet is also cached for this
                // argument set.
                SaveObjToCache(key, dsResult);
            }
            return dsResult;
        }
        #endregion

        #region ProductImageKey
        /// <summary>
        /// 取得產品影片資料。
        /// </summary>
        public Tiger.EShop.Entity.ProductDS.ProductImageKeyDataTable GetDTProductImageKey(String marketID)
        {
            // One cached on-hand table per market; GetProductImageKey tries it before the per
            // style and color table.
            String key = ClassKey + ".GetDTProductImageKey__" + marketID;
            Tiger.EShop.Entity.ProductDS.ProductImageKeyDataTable dt = (Tiger.EShop.Entity.ProductDS.ProductImageKeyDataTable)LoadObjFromCache(key);
            if (dt == null)
            {
                Tiger.EShop.Entity.ProductDSTableAdapters.ProductImageKeyTableAdapter ta = new Tiger.EShop.Entity.ProductDSTableAdapters.ProductImageKeyTableAdapter();
                dt = ta.GetDataByOnhand(marketID);
                SaveObjToCache(key, dt);
            }
            return dt;
        }

        /// <summary>
        /// 取得產品影片資料。
        /// </summary>
        public Tiger.EShop.Entity.ProductDS.ProductImageKeyDataTable GetDTProductImageKey(String styleID, String colorID)
        {
            // Cached per style and color pair, separate from the market entries even though both
            // keys share the same label.
            String key = ClassKey + ".GetDTProductImageKey__" + styleID + "__" + colorID;
            Tiger.EShop.Entity.ProductDS.ProductImageKeyDataTable dt = (Tiger.EShop.Entity.ProductDS.ProductImageKeyDataTable)LoadObjFromCache(key);
            if (dt == null)
            {
                Tiger.EShop.Entity.ProductDSTableAdapters.ProductImageKeyTableAdapter ta = new Tiger.EShop.Entity.ProductDSTableAdapters.ProductImageKeyTableAdapter();
                dt = ta.GetDataByStyleIDAndColorID(styleID, colorID);
                SaveObjToCache(key, dt);
            }
            return dt;
        }
        #endregion

        #region WebUsers

        /// <summary>
        /// 依喜好取得會員資料。
        /// </summary>
        /// <param name="sex">M/F。</param>
        /// <param name="title">職稱。</param>
        /// <param name="nation">國籍。</param>
        /// <param name="monthInCome">月收入。</param>
        /// <param name="marry">婚姻。</param>
        /// <param name="education">教育。</param>
        /// <param name="birthDay">生日從。</param>
        /// <param name="cityID">城市。</param>
        protected Tiger.EShop.Entity.ProductDS.FavorDataTable GetFavor(String sex, String title, String nation, decimal monthInCome, String marry, String education, DateTime birthDay, int cityID)
        {
            // All eight profile values form the key; decimal and DateTime ToString follow the
            // current culture, so the same values under another culture give a different key.
            String key = ClassKey + ".GetFavor__" + sex + "__" + title + "__" + nation + "__" + monthInCome.ToString()
                 + "__" + marry + "__" + education + "__" + birthDay.ToString() + "__" + cityID.ToString();
            Tiger.EShop.Entity.ProductDS.FavorDataTable dt = (Tiger.EShop.Entity.ProductDS.FavorDataTable)LoadObjFromCache(key);
            if (dt == null)
            {
                Tiger.EShop.Entity.ProductDSTableAdapters.FavorTableAdapter ta = new Tiger.EShop.Entity.ProductDSTableAdapters.FavorTableAdapter();
                // A failed query returns a new empty table without caching it, so the next call
                // with the same profile queries again.
                try
                {
                    dt = ta.GetData(sex, title, nation, monthInCome, marry, education, birthDay, cityID);
                    SaveObjToCache(key, dt);
                }
                catch { dt = new Tiger.EShop.Entity.ProductDS.FavorDataTable(); }
            }
            return dt;
        }

        public Tiger.EShop.Entity.ProductDS.FavorDataTable GetFavor(String sex, String title, String nation, decimal monthInCome, String marry, String education, DateTime birthDay, int cityID, String styleID, String colorID)
        {
            String key = ClassKey + ".GetFavor__" + sex + "__" + title + "__" + nation + "__" + monthInCome.ToString()
                 + "__" + marry + "__" + education + "__" + birthDay.ToString() + "__" + cityID.ToString() + "__" + styleID + "__" + colorID;
            Tiger.EShop.Entity.ProductDS.FavorDataTable dt = (Tiger.EShop.Entity.ProductDS.FavorDataTable)LoadObjFromCache(key);
            if (dt == null)
            {
                Tiger.EShop.Entity.ProductDSTableAdapters.FavorTableAdapter ta = new Tiger.EShop.Entity.ProductDSTableAdapters.FavorTableAdapter();
                try
                {
                    // The adapter receives style and color first, then the profile values;
                    // failures again give an uncached empty table.
                    dt = ta.GetDataByProfileAndStyleColr(styleID, colorID, sex, title, nation, monthInCome, marry, education, birthDay, cityID);
                    SaveObjToCache(key, dt);
                }
                catch { dt = new Tiger.EShop.Entity.ProductDS.FavorDataTable(); }
            }
            return dt;
        }

        public Tiger.EShop.Entity.ProductDS.FavorDataTable GetFavorByNew(String parentCategoryID, String marketID)
        {
            String key = ClassKey + ".GetFavorByNew__" + parentCategoryID + "__" + marketID;
            Tiger.EShop.Entity.ProductDS.FavorDataTable dt = (Tiger.EShop.Entity.ProductDS.FavorDataTable)LoadObjFromCache(key);
            if (dt == null)
            {
                Tiger.EShop.Entity.ProductDSTableAdapters.FavorTableAdapter ta = new Tiger.EShop.Entity.ProductDSTableAdapters.FavorTableAdapter();
                try
                {
                    // Cached per parent category and market; a failure returns an uncached empty
                    // table.
                    dt = ta.GetDataByNew(parentCategoryID, marketID);
                    SaveObjToCache(key, dt);
                }
                catch { dt = new Tiger.EShop.Entity.ProductDS.FavorDataTable(); }
            }
            return dt;
        }

        protected Tiger.EShop.Entity.ProductDS.FavorDataTable GetFavorByNew(String parentCategoryID, String brandID, String marketID)
        {
            String key = ClassKey + ".GetFavorByNew__" + parentCategoryID + "__" + brandID + "__" + marketID;
            Tiger.EShop.Entity.ProductDS.FavorDataTable dt = (Tiger.EShop.Entity.ProductDS.FavorDataTable)LoadObjFromCache(key);
            if (dt == null)
            {
                // Narrows the parent category and market list to one brand: each row's style
                // attribute is looked up and kept only when its Brand equals brandID, so rows
                // without a style attribute are dropped.
                Tiger.EShop.Entity.ProductDS.FavorDataTable dtResult = this.GetFavorByNew(parentCategoryID, marketID);
                dt = new Tiger.EShop.Entity.ProductDS.FavorDataTable();
                foreach (Tiger.EShop.Entity.ProductDS.FavorRow drOne in dtResult)
                {
                    Tiger.EShop.Entity.ProductDS.StyleAttributeRow drAttribute = GetStyleAttribute(drOne.StyleID, marketID).FindByStyleID(drOne.StyleID);
                    if (drAttribute != null)
                    {
                        if (drAttribute.Brand == brandID)
                        {
                            dt.ImportRow(drOne);
                        }
                    }
                }
                // The filtered table is cached even when empty, including when the inner lookup
                // fell back to an empty table after a failure.
                SaveObjToCache(key, dt);
            }
            return dt;
        }

        protected Tiger.EShop.Entity.ProductDS.FavorDataTable GetFavor(String categoryID, String marketID)
        {
            String key = ClassKey + ".GetFavor__" + categoryID + "__" + marketID;
            Tiger.EShop.Entity.ProductDS.FavorDataTable dt = (Tiger.EShop.Entity.ProductDS.FavorDataTable)LoadObjFromCache(key);
            if (dt == null)
            {
                Tiger.EShop.Entity.ProductDSTableAdapters.FavorTableAdapter ta = new Tiger.EShop.Entity.ProductDSTableAdapters.FavorTableAdapter();
                try
                {
                    // When the query throws, the empty catch leaves dt null, so unlike the other
                    // favor lookups this one returns null and caches nothing.
                    dt = ta.GetDataByProductCatetory(categoryID, marketID);
                    SaveObjToCache(key, dt);
                }
                catch { ;}
            }
            return dt;
        }

        public Tiger.EShop.Entity.ProductDS.FavorDataTable GetFavorByTag(Guid machineGuid, Guid customerGuid, int defaultType, String brandID, String marketID)
        {
            String key = ClassKey + ".GetFavorByTag__" + machineGuid.ToString() + "__" + customerGuid.ToString()
                + "__" + defaultType.ToString() + "__" + brandID + "__" + marketID;
            Tiger.EShop.Entity.ProductDS.FavorDataTable dt = (Tiger.EShop.Entity.ProductDS.FavorDataTable)LoadObjFromCache(key);
            if (dt == null)
            {
                Tiger.EShop.Entity.ProductDSTableAdapters.FavorTableAdapter ta = new Tiger.EShop.Entity.ProductDSTableAdapters.FavorTableAdapter();
                try
                {
                    // The adapter takes brand and market first, then the two GUIDs and the type,
                    // in a different order from the key.
                    dt = ta.GetDataByTag(brandID, marketID, machineGuid, customerGuid, defaultType);
                    SaveObjToCache(key, dt);
                }
                catch { dt = new Tiger.EShop.Entity.ProductDS.FavorDataTable(); }
            }
            return dt;
        }

        /// <summary>
        /// 依 Fit ID 取得資料，只能你被第一次呼叫時，取得的 fit id string 為主。
        /// </summary>
        /// <param name="fitIDString">FIT ID( 中間用 , 號分隔 )</param>
        public Tiger.EShop.Entity.ProductDS.FavorDataTable GetFavorByFitID(String fitIDString)
        {
            // The whole string is the key, so "1,2" and "2,1" are separate entries; there is no
            // try here, so a failed query reaches the caller and nothing is cached.
            String key = ClassKey + ".GetFavorByFitID__" + fitIDString;
            Tiger.EShop.Entity.ProductDS.FavorDataTable dt = (Tiger.EShop.Entity.ProductDS.FavorDataTable)LoadObjFromCache(key);
            if (dt == null)
            {
                Tiger.EShop.Entity.ProductDSTableAdapters.FavorTableAdapter ta = new Tiger.EShop.Entity.ProductDSTableAdapters.FavorTableAdapter();
                dt = ta.GetDataByFitID(fitIDString);
                SaveObjToCache(key, dt);
            }

            return dt;
        }

        public Tiger.EShop.Entity.ProductDS.FavorDataTable GetFavorBySearchKeyWord(
            String keyword, decimal fromPrice, decimal toPrice, String productIDKeyWord, String customerLevelID, String marketID)
        {
            // The short overload searches with searchNoInventoryStyle set to false.
            return GetFavorBySearchKeyWord(keyword, fromPrice, toPrice, productIDKeyWord, customerLevelID, marketID, false);
        }

        public Tiger.EShop.Entity.ProductDS.FavorDataTable GetFavorBySearchKeyWord(
            String keyword, decimal fromPrice, decimal toPrice, String productIDKeyWord, String customerLevelID, String marketID, Boolean searchNoInventoryStyle)
        {
            // The key holds the flag as "True" or "False", while the adapter receives "Y" or "N".
            String key = ClassKey + ".GetFavorBySearchKeyWord__" + keyword + "__" + fromPrice.ToString() + "__" + toPrice.ToString()
                 + "__" + productIDKeyWord + "__" + customerLevelID + "__" + marketID + "__" + searchNoInventoryStyle.ToString();
            Tiger.EShop.Entity.ProductDS.FavorDataTable dt = (Tiger.EShop.Entity.ProductDS.FavorDataTable)LoadObjFromCache(key);
            if (dt == null)
            {
                Tiger.EShop.Entity.ProductDSTableAdapters.FavorTableAdapter ta = new Tiger.EShop.Entity.ProductDSTableAdapters.FavorTableAdapter();
                try
                {
                    // The adapter gets marketID before customerLevelID, the reverse of this
                    // method's parameters; a failure returns an uncached empty table.
                    dt = ta.GetDataBySearchKeyWord(keyword, fromPrice, toPrice, productIDKeyWord, marketID, customerLevelID, searchNoInventoryStyle ? "Y" : "N");
                    SaveObjToCache(key, dt);
                }
                catch { dt = new Tiger.EShop.Entity.ProductDS.FavorDataTable(); }
            }
            return dt;
        }
        #endregion

        #region BillBoard

        public Tiger.EShop.Entity.ProductDS.BillBoardDataTable GetDTBillBoardByHeader(String marketID, String billBoardKeyHeader)
        {
            String key = ClassKey + ".GetDTBillBoardByHeader__" + marketID + "__" + billBoardKeyHeader;
            Tiger.EShop.Entity.ProductDS.BillBoardDataTable dt = (Tiger.EShop.Entity.ProductDS.BillBoardDataTable)LoadObjFromCache(key);
            if (dt == null)
            {
                Tiger.EShop.Entity.ProductDS.BillBoardRow[] dr = null;

                try
                {
                    // Rows for the market whose Key begins with the header are selected via LIKE
                    // and ordered by Sort; for example, header "TOP_" matches "TOP_A" and "TOP_B".
                    dr = (Tiger.EShop.Entity.ProductDS.BillBoardRow[])
                        GetDTBillBoard().Select("Market='" + marketID + "' and Key like '" + billBoardKeyHeader + "%'", "Sort");
                }
                catch { }

                // An exception leaves dr null, and the empty table is still cached under this key.
                dt = new Tiger.EShop.Entity.ProductDS.BillBoardDataTable();

                if (dr != null)
                {
                    foreach (Tiger.EShop.Entity.ProductDS.BillBoardRow drOne in dr)
                    {
                        dt.ImportRow(drOne);
                    }
                }

                SaveObjToCache(key, dt);
            }
            return dt;
        }

        public Tiger.EShop.Entity.ProductDS.BillBoardDataTable GetDTTopBillBoard(String marketID, String tabid)
        {
            // One cached table per market and tab pair, loaded straight from the adapter.
            String key = ClassKey + ".GetDTTopBillBoard" + marketID + "__" + tabid;
            Tiger.EShop.Entity.ProductDS.BillBoardDataTable dt = (Tiger.EShop.Entity.ProductDS.BillBoardDataTable)LoadObjFromCache(key);
            if (dt == null)
            {
                Tiger.EShop.Entity.ProductDSTableAdapters.BillBoardTableAdapter ta = new Tiger.EShop.Entity.ProductDSTableAdapters.BillBoardTableAdapter();
                dt = ta.GetDataByTopBill(marketID,tabid);
                SaveObjToCache(key, dt);
            }
            return dt;
        }

        protected Tiger.EShop.Entity.ProductDS.BillBoardDataTable GetDTBillBoard(String marketID, String billBoardKey)
        {
            String key = ClassKey + ".GetDTBillBoard__" + marketID + "__" + billBoardKey;
            Tiger.EShop.Entity.ProductDS.BillBoardDataTable dt = (Tiger.EShop.Entity.ProductDS.BillBoardDataTable)LoadObjFromCache(key);
            if (dt == null)
            {
                Tiger.EShop.Entity.ProductDS.BillBoardRow[] dr = null;

                try
                {
                    // Unlike the header lookup, the Key must match exactly; rows are ordered by
                    // Sort.
                    dr = (Tiger.EShop.Entity.ProductDS.BillBoardRow[])
                        GetDTBillBoard().Select("Market='" + marketID + "' and Key='" + billBoardKey + "'", "Sort");
                }
                catch { }

                // The cap is 60 rows for keys containing "TOP_TSHOP_" and 100 for all others.
                Int32 times = 0;

                if (billBoardKey.Contains("TOP_TSHOP_")) //T-SHOP為60項
                {
                    times = 60;
                }
                else
                {
                    times = 100;
                }

                dt = new Tiger.EShop.Entity.ProductDS.BillBoardDataTable();

                if (dr != null && dr.Length > 0)
                {
                    foreach (Tiger.EShop.Entity.ProductDS.BillBoardRow drOne in dr)
                    {
                        dt.ImportRow(drOne);
                        // Trace with a cap of 60: the 60th import brings times to 0, which is not
                        // -1, so the loop breaks and at most 60 rows are copied.
                        times -= 1;
                        if (times <= 0)
                        {
                            if (times == -1) { continue; }
                            else { break; }
                        }
                    }
                }

                // Stored even when empty or after a swallowed filter error.
                SaveObjToCache(key, dt);
            }
            return dt;
        }

        protected Tiger.EShop.Entity.ProductDS.BillBoardDataTable GetDTBillBoard()
        {
            // The whole billboard table is cached once and shared by both filtered billboard
            // lookups.
            String key = ClassKey + ".GetDTBillBoard";
            Tiger.EShop.Entity.ProductDS.BillBoardDataTable dtResult = (Tiger.EShop.Entity.ProductDS.BillBoardDataTable)LoadObjFromCache(key);

            if (dtResult == null)
            {
                Tiger.EShop.Entity.ProductDSTableAdapters.BillBoardTableAdapter taBillBoard = new Tiger.EShop.Entity.ProductDSTableAdapters.BillBoardTableAdapter();

                try
                {
                    dtResult = taBillBoard.GetData();
                    SaveObjToCache(key, dtResult);
                }
                catch { dtResult = new Tiger.EShop.Entity.ProductDS.BillBoardDataTable(); }
            }

            return dtResult;
        }
        #endregion

        #region StyleAttribute

        /// <summary>
        /// 更新貨號資料。
        /// </summary>
        /// <param name="dt">貨號資料。</param>
        public Boolean UpdateStyleAttribute(Tiger.EShop.Entity.ProductDS.StyleAttributeDataTable dt)
        {
            Tiger.EShop.Entity.ProductDSTableAdapters.StyleAttributeTableAdapter ta = new Tiger.EShop.Entity.ProductDSTableAdapters.StyleAttributeTableAdapter();
            // The adapter writes the table's changes and reports how many rows were affected.
            int updatedRows = ta.Update(dt);

            //delete cache.
            foreach (Tiger.EShop.Entity.ProductDS.StyleAttributeRow dr in dt)
            {
                // The key matches the fallback key in GetStyleAttribute, built from the style ID
                // alone with no market, so one removal covers every market's fallback lookup for
                // that style.
                String key = ClassKey + ".GetStyleAttribute__" + dr.StyleID;
                RemoveObjFromCache(key);
            }

            // Evictions happen whatever the count; the return value only tells whether any row was
            // written.
            return updatedRows > 0;
        }


        #endregion

        #region BargainStyle

        /// <summary>
        /// 取得俗搖獨賣貨號。
        /// </summary>
        public Tiger.EShop.Entity.ProductDS.BargainStyleDataTable GetDTBargainStyle()
        {
            // The whole table is cached once; a load failure returns an uncached empty table.
            String key = ClassKey + ".GetDTBargainStyle";
            Tiger.EShop.Entity.ProductDS.BargainStyleDataTable dtBargainStyle = (Tiger.EShop.Entity.ProductDS.BargainStyleDataTable)LoadObjFromCache(key);
            if (dtBargainStyle == null)
            {
                Tiger.EShop.Entity.ProductDSTableAdapters.BargainStyleTableAdapter taBargainStyle = new Tiger.EShop.Entity.ProductDSTableAdapters.BargainStyleTableAdapter();
                try
                {
                    dtBargainStyle = taBargainStyle.GetData();
                    SaveObjToCache(key, dtBargainStyle);
                }
                catch { dtBargainStyle = new Tiger.EShop.Entity.ProductDS.BargainStyleDataTable(); }
            }
            return dtBargainStyle;
        }
        #endregion

        #region StyleAttribute
        /// <summary>
        /// 取得貨號屬性。
        /// </summary>
        /// <param name="styleID">貨號。</param>
        public Tiger.EShop.Entity.ProductDS.StyleAttributeDataTable GetStyleAttribute(String styleID, String marketID)
        {
            Tiger.EShop.Entity.ProductDS.StyleAttributeRow dr = null;
            Tiger.EShop.Entity.ProductDS.StyleAttributeDataTable dt = null;

            try
            {
                // The market's on-hand style attribute table is tried first; an exception there is
                // swallowed and treated as not found.
                dr = this.GetStyleAttributebyOnhand(marketID).FindByStyleID(styleID);
            }
            catch { }

            if (dr == null)
            {
                // The fallback key has no market part, so all markets share this entry, and
                // UpdateStyleAttribute removes it by the same text.
                String key = ClassKey + ".GetStyleAttribute__" + styleID;
                dt = (Tiger.EShop.Entity.ProductDS.StyleAttributeDataTable)LoadObjFromCache(key);
                if (dt == null)
                {
                    Tiger.EShop.Entity.ProductDSTableAdapters.StyleAttributeTableAdapter ta = new Tiger.EShop.Entity.ProductDSTableAdapters.StyleAttributeTableAdapter();
                    dt = ta.GetDataByStyleID(styleID);
                    SaveObjToCache(key, dt);
                }
            }
            else
            {
                // A found on-hand row is copied into a new one-row table, and this path caches
                // nothing itself.
                dt = new Tiger.EShop.Entity.ProductDS.StyleAttributeDataTable();
                dt.ImportRow(dr);
            }

            return dt;
        }

        #endregion
    }
}
