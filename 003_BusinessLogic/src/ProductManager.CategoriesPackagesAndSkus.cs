/*
 * Reads product categories, groups, SKU rows, style data, package definitions and premium headers
 * from typed table adapters, and keeps the resulting DataTables in a shared cache. Almost every
 * reader follows the same steps: build a key from the class key, a method tag and the arguments,
 * try the cache, and on a miss query the adapter and store the result under that key. Narrower
 * views are often cut from a wider cached table with DataTable.Select and then copied into a new
 * table, so only the wide table goes to the database. A few readers return the in-memory tables
 * _dtProductCate and _dtProductPackageGroup directly, and two Remove methods and
 * DeletePremiumDetail clear cache entries by rebuilding the same key strings the readers use.
 */
using System;
using System.Data;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Web.UI.HtmlControls;
using System.Collections.Generic;
using System.Text;
using System.Messaging;


using Tiger.EShop.Entity;
using Tiger.EShop.Entity.ProductDSTableAdapters;
using CategoryRow = Tiger.EShop.Entity.ProductDS.CategoryRow;
using PackageProductDataTable = Tiger.EShop.Entity.ProductDS.PackageProductDataTable;
using ProductCategoryInEshopDataTable = Tiger.EShop.Entity.ProductDS.ProductCategoryInEshopDataTable;
using PackageDiscountDataTable = Tiger.EShop.Entity.ProductDS.PackageDiscountDataTable;
using PremiumHeaderDataTable = Tiger.EShop.Entity.ProductDS.PremiumHeaderDataTable;
using PremiumHeaderRow = Tiger.EShop.Entity.ProductDS.PremiumHeaderRow;
using StyleDataTable = Tiger.EShop.Entity.ProductDS.StyleDataTable;
using StyleRow = Tiger.EShop.Entity.ProductDS.StyleRow;
using ColorsInTigerSystemDataTable = Tiger.EShop.Entity.ProductDS.ColorsInTigerSystemDataTable;
using SizesInTigerSystemDataTable = Tiger.EShop.Entity.ProductDS.SizesInTigerSystemDataTable;
using StyleDescripstionInTigerSystemDataTable = Tiger.EShop.Entity.ProductDS.StyleDescripstionInTigerSystemDataTable;
using System.Web.Caching;
using ProductAlsoLikeDataTable = Tiger.EShop.Entity.ProductDS.ProductAlsoLikeDataTable;

namespace Tiger.EShop.BusinessLogic
{
    public partial class ProductManager : BusinessLogicManager
    {
        /// <summary>
        /// Doubles each single quote so a value can sit inside a quoted DataTable.Select literal
        /// without ending it early; for example O'Neil becomes O''Neil. A null stays null, and
        /// string concatenation then adds nothing, so the filter becomes a comparison with ''.
        /// </summary>
        private static string EscapeRowFilterValue(string value)
        {
            return value == null ? null : value.Replace("'", "''");
        }

        /// <summary>
        /// Caches one table for each combination of the five IDs. A null ID adds an empty segment
        /// to the key, so null and "" share one cache entry.
        /// </summary>
        protected ProductDS.ProductAlsoLikeDataTable GetProductAlsoLikeRef(string brandID, string marketID, string styleID, string colorID, string categoryID)
        {
            string cacheKey = ClassKey + ".ProductAlsoLikeRef__" + brandID + "__" + marketID + "__" + styleID + "__" + colorID + "__" + categoryID;
            ProductAlsoLikeDataTable dt = (ProductAlsoLikeDataTable)LoadObjFromCache(cacheKey);
            if (dt == null)
            {
                ProductAlsoLikeTableAdapter tAdapter = new ProductAlsoLikeTableAdapter();
                dt = tAdapter.GetDataByID(brandID, marketID, styleID, colorID, categoryID);
                SaveObjToCache(cacheKey, dt);
            }
            return dt;

        }

        /// <summary>
        /// Loads every category-to-product link in one query and caches it under a single key that
        /// does not depend on any argument.
        /// </summary>
        public ProductDS.ProductCategoryInEshopDataTable GetDTProductCategoryInEshop2()
        {
            string cacheKey = ClassKey + ".GetDTProductCategoryInEshop2";
            ProductDS.ProductCategoryInEshopDataTable dt = (ProductDS.ProductCategoryInEshopDataTable)LoadObjFromCache(cacheKey);
            if (dt == null)
            {
                ProductCategoryInEshopTableAdapter tAdapter = new ProductCategoryInEshopTableAdapter();
                dt = tAdapter.GetDataALL();
                SaveObjToCache(cacheKey, dt);
            }
            return dt;
        }

        /// <summary>
        /// Gets a category's product links from the in-memory _dtProductCate, sorted by Sequence.
        /// marketID is used only in the fallback branch and in the key.
        /// </summary>
        public ProductDS.ProductCategoryInEshopDataTable GetDTProductCategoryInEshop1(string categoryID, string marketID)
        {
            string cacheKey = ClassKey + ".GetDTProductCategoryInEshop1__" + categoryID + "__" + marketID;
            ProductDS.ProductCategoryInEshopDataTable dt = null;
            // 被其他字段disable调用，但本身不是性能瓶颈也不需要缓存
            if (_usecache) dt = (ProductDS.ProductCategoryInEshopDataTable)LoadObjFromCache(cacheKey);
            if (dt == null)
            {
                dt = new ProductDS.ProductCategoryInEshopDataTable();
                // Rows are copied by value through ItemArray because a DataRow cannot belong to
                // two tables.
                ProductDS.ProductCategoryInEshopRow[] dr = (ProductDS.ProductCategoryInEshopRow[])_dtProductCate.Select("CategoryID='" + EscapeRowFilterValue(categoryID) + "'", "Sequence ASC");
                if (dr != null && dr.Length > 0)
                {
                    for (int i = 0; i < dr.Length; i++)
                    {
                        dt.Rows.Add(dr[i].ItemArray);
                    }
                }


                // When the category has no products of its own, it is treated as a parent. Each
                // child category of the default-language category list is looked up in turn, and
                // its rows, sorted by Sequence, are appended. For example, a parent with children
                // A and B gives A's rows followed by B's rows.
                if (dt.Rows.Count == 0)
                {
                    ProductDS.CategoryDataTable dt_ = this.GetDTCategory(marketID, DefaultLanguageID);
                    ProductDS.CategoryRow[] drs = (ProductDS.CategoryRow[])dt_.Select("ParentCategoryID='" + EscapeRowFilterValue(categoryID.ToString()) + "'");
                    foreach (ProductDS.CategoryRow dr_ in drs)
                    {
                        ProductDS.ProductCategoryInEshopRow[] dr1 = (ProductDS.ProductCategoryInEshopRow[])_dtProductCate.Select("CategoryID='" + EscapeRowFilterValue(dr_.CategoryID.ToString()) + "'", "Sequence ASC");
                        if (dr1 != null && dr1.Length > 0)
                        {
                            for (int i = 0; i < dr1.Length; i++)
                            {
                                dt.Rows.Add(dr1[i].ItemArray);
                            }
                        }
                    }
                }
                if (_usecache)
                {
                    SaveObjToCache(cacheKey, dt);
                }
            }
            return dt;
        }

        /// <summary>
        /// Filters the category's products (including the child-category fallback from
        /// GetDTProductCategoryInEshop1) down to one brand. Caching applies only when _usecache is
        /// set.
        /// </summary>
        public ProductDS.ProductCategoryInEshopDataTable GetDTProductCategoryInEshop(string categoryID, string brandID, string marketID)
        {
            string cacheKey = ClassKey + ".GetDTProductCategoryInEshop__" + categoryID + "__" + brandID + "__" + marketID;
            ProductDS.ProductCategoryInEshopDataTable dt = null;
            // 被其他字段disable调用，但本身不是性能瓶颈也不需要缓存
            if (_usecache) dt = (ProductDS.ProductCategoryInEshopDataTable)LoadObjFromCache(cacheKey);
            if (dt == null)
            {
                dt = new ProductDS.ProductCategoryInEshopDataTable();

                ProductDS.ProductCategoryInEshopDataTable dt_ = GetDTProductCategoryInEshop1(categoryID, marketID);

                foreach (ProductDS.ProductCategoryInEshopRow dr in dt_)
                {
                    // A style with no attribute row for this market is dropped. The brand test is
                    // an exact, case-sensitive string comparison.
                    ProductDS.StyleAttributeRow drStyle = this.GetStyleAttribute(dr.StyleID, marketID).FindByStyleID(dr.StyleID);
                    if (drStyle != null)
                    {
                        if (drStyle.Brand == brandID)
                        {
                            dt.ImportRow(dr);
                        }
                    }
                }
                if (_usecache) SaveObjToCache(cacheKey, dt);
            }
            return dt;
        }

        /// <summary>
        /// Returns the shared _dtProductCate instance itself and ignores marketID, so callers
        /// receive the same table that the other readers filter.
        /// </summary>
        public ProductDS.ProductCategoryInEshopDataTable GetDTProductCategoryInEshop(string marketID) 
        {
            ProductDS.ProductCategoryInEshopDataTable dt = null;
            dt = _dtProductCate;
            return dt;
        }

        /// <summary>
        /// Nothing is cached here. The result is a new table holding copies of the style's rows,
        /// and it is empty when the style has no category links.
        /// </summary>
        public ProductDS.ProductCategoryInEshopDataTable GetDTProductCategoryInEshop(string styleID, string marketID)
        {
            ProductDS.ProductCategoryInEshopRow[] dr = (ProductDS.ProductCategoryInEshopRow[])this.GetDTProductCategoryInEshop(marketID).Select("StyleID='" + EscapeRowFilterValue(styleID) + "'");
            ProductDS.ProductCategoryInEshopDataTable dt = new ProductDS.ProductCategoryInEshopDataTable();
            if (dr == null || dr.Length == 0) { return dt; }
            foreach (ProductDS.ProductCategoryInEshopRow mydr in dr)
            {

                dt.ImportRow(mydr);
            }
            return dt;
        }

        /// <summary>
        /// Queries the database by style rather than filtering _dtProductCate.
        /// RemoveDTProductCategoryInEshopByStyleID clears this entry.
        /// </summary>
        public ProductDS.ProductCategoryInEshopDataTable GetDTProductCategoryInEshopByStyleID(string styleID)
        {
            string cacheKey = ClassKey + ".GetDTProductCategoryInEshopByStyleID__" + styleID;
            ProductDS.ProductCategoryInEshopDataTable dt = (ProductDS.ProductCategoryInEshopDataTable)LoadObjFromCache(cacheKey);
            if (dt == null)
            {
                ProductCategoryInEshopTableAdapter tAdapter = new ProductCategoryInEshopTableAdapter();
                dt = tAdapter.GetDataByStyleID(styleID);
                SaveObjToCache(cacheKey, dt);
            }
            return dt;
        }

        /// <summary>
        /// Runs the relation query on every call. No cache is read or written.
        /// </summary>
        public ProductCategoryInEshopDataTable GetDTCategoryRel(string PID)
        {
            ProductDS.ProductCategoryInEshopDataTable dt = new ProductCategoryInEshopDataTable();
            ProductCategoryInEshopTableAdapter tAdapter = new ProductCategoryInEshopTableAdapter();
            dt = tAdapter.GetDataByRel(PID);
            return dt;
        }

        /// <summary>
        /// The key must stay identical to the one built in GetDTProductCategoryInEshopByStyleID;
        /// otherwise this call removes nothing and the stale table keeps being served.
        /// </summary>
        public void RemoveDTProductCategoryInEshopByStyleID(string styleID)
        {
            string cacheKey = ClassKey + ".GetDTProductCategoryInEshopByStyleID__" + styleID;
            RemoveObjFromCache(cacheKey);
        }

        /// <summary>
        /// Clears the entry stored under the GetColorsInEshopByStyleID tag for this style and
        /// market. The key text must match the one the reader of that entry builds.
        /// </summary>
        public void RemoveDTProductColorInEshopByStyelID(string styleID, string market)
        {
            string cacheKey = ClassKey + ".GetColorsInEshopByStyleID__" + styleID + "__" + market;
            RemoveObjFromCache(cacheKey);
        }

        /// <summary>
        /// Caches all product groups of one market. The category overload below filters this table.
        /// </summary>
        public ProductDS.ProductGroupInEshopDataTable GetDTProductGroupInEshop(string marketID)
        {
            string cacheKey = ClassKey + ".GetDTProductGroupInEshop__" + marketID;
            ProductDS.ProductGroupInEshopDataTable dt = (ProductDS.ProductGroupInEshopDataTable)LoadObjFromCache(cacheKey);
            if (dt == null)
            {
                ProductGroupInEshopTableAdapter tAdapter = new ProductGroupInEshopTableAdapter();
                dt = tAdapter.GetDataALL(marketID);
                SaveObjToCache(cacheKey, dt);
            }
            return dt;
        }

        /// <summary>
        /// Returns copies of the market's group rows for one category, or an empty table. The
        /// result itself is not cached.
        /// </summary>
        protected ProductDS.ProductGroupInEshopDataTable GetDTProductGroupInEshop(string categoryID, string marketID)
        {
            ProductDS.ProductGroupInEshopRow[] dr = (ProductDS.ProductGroupInEshopRow[])this.GetDTProductGroupInEshop(marketID).Select("CategoryID='" + EscapeRowFilterValue(categoryID) + "'");
            ProductDS.ProductGroupInEshopDataTable dt = new ProductDS.ProductGroupInEshopDataTable();
            if (dr != null && dr.Length > 0)
            {
                foreach (ProductDS.ProductGroupInEshopRow mydr in dr)
                {
                    dt.ImportRow(mydr);
                }
            }
            return dt;
        }


        /// <summary>
        /// GetSkun, GetSkun_new and GetDTSkunByStyleID use different key tags, so the same argument
        /// value can be cached separately by each query.
        /// </summary>
        public ProductDS.ProductSkunDataTable GetSkun(string skun)
        {
            string cacheKey = ClassKey + ".ProductSkun__" + skun;
            ProductDS.ProductSkunDataTable dt = (ProductDS.ProductSkunDataTable)LoadObjFromCache(cacheKey);
            if (dt == null)
            {
                ProductSkunTableAdapter tAdapter = new ProductSkunTableAdapter();
                dt = tAdapter.GetDataByProductID(skun);
                SaveObjToCache(cacheKey, dt);
            }
            return dt;
        }

        public ProductDS.ProductSkunDataTable GetSkun_new(string skun)
        {
            string cacheKey = ClassKey + ".ProductSkunNew__" + skun;
            ProductDS.ProductSkunDataTable dt = (ProductDS.ProductSkunDataTable)LoadObjFromCache(cacheKey);
            if (dt == null)
            {
                ProductSkunTableAdapter tAdapter = new ProductSkunTableAdapter();
                dt = tAdapter.GetDataByProductIDNew(skun);
                SaveObjToCache(cacheKey, dt);
            }
            return dt;
        }

        public ProductDS.ProductSkunDataTable GetDTSkunByStyleID(string styleID)
        {
            string cacheKey = ClassKey + ".ProductSkunByStyleID__" + styleID;
            ProductDS.ProductSkunDataTable dt = (ProductDS.ProductSkunDataTable)LoadObjFromCache(cacheKey);
            if (dt == null)
            {
                ProductSkunTableAdapter tAdapter = new ProductSkunTableAdapter();
                dt = tAdapter.GetDataByStyleID(styleID);
                SaveObjToCache(cacheKey, dt);
            }
            return dt;
        }

        

        /// <summary>
        /// Cached per style and market, unlike the color and size readers below, whose keys contain
        /// only the style.
        /// </summary>
        public StyleDescripstionInTigerSystemDataTable GetProductByStyleInTiger(string styleID, string marketID)
        {
            string cacheKey = ClassKey + ".GetStyleInTiger__" + styleID + "__" + marketID;
            Tiger.EShop.Entity.ProductDS.StyleDescripstionInTigerSystemDataTable dt = (Tiger.EShop.Entity.ProductDS.StyleDescripstionInTigerSystemDataTable)LoadObjFromCache(cacheKey);
            if (dt == null)
            {
                StyleDescripstionInTigerSystemTableAdapter tAdapter = new StyleDescripstionInTigerSystemTableAdapter();
                dt = tAdapter.GetDataByStyleIDAndMarketID(styleID, marketID);
                SaveObjToCache(cacheKey, dt);
            }
            return dt;
        }

        public ColorsInTigerSystemDataTable GetProductByColorsInTiger(string styleID)
        {
            string cacheKey = ClassKey + ".GetColorsInTiger__" + styleID;
            ColorsInTigerSystemDataTable dt = (ColorsInTigerSystemDataTable)LoadObjFromCache(cacheKey);
            if (dt == null)
            {
                ColorsInTigerSystemTableAdapter tAdapter = new ColorsInTigerSystemTableAdapter();
                dt = tAdapter.GetDataByStyleIDAndColorID(styleID);
                SaveObjToCache(cacheKey, dt);
            }
            return dt;
        }

        public SizesInTigerSystemDataTable GetProductBySizesInTiger(string styleID)
        {
            string cacheKey = ClassKey + ".GetSizesInTiger__" + styleID;
            SizesInTigerSystemDataTable dt = (SizesInTigerSystemDataTable)LoadObjFromCache(cacheKey);
            if (dt == null)
            {
                SizesInTigerSystemTableAdapter tAdapter = new SizesInTigerSystemTableAdapter();
                dt = tAdapter.GetDataByStyleIDAndSizeID(styleID);
                SaveObjToCache(cacheKey, dt);
            }
            return dt;
        }

        /// <summary>
        /// Cut from the market-wide relation table and then cached on its own for each style and
        /// market.
        /// </summary>
        protected ProductDS.StylePackageRelationDataTable GetDTStylePackageRelation(string styleID, string marketID)
        {
            string cacheKey = ClassKey + ".GetDTStylePackageRelation__" + styleID + "__" + marketID;
            ProductDS.StylePackageRelationDataTable dt = (ProductDS.StylePackageRelationDataTable)LoadObjFromCache(cacheKey);
            if (dt == null)
            {
                ProductDS.StylePackageRelationRow[] dr = null;
                // Any exception from loading or filtering is swallowed and leaves dr null. In that
                // case an empty table is built and cached under this key like a real result.
                try { dr = (ProductDS.StylePackageRelationRow[])this.GetDTStylePackageRelation(marketID).Select("StyleID='" + EscapeRowFilterValue(styleID) + "'"); }
                catch { }
                dt = new ProductDS.StylePackageRelationDataTable();
                if (dr != null && dr.Length > 0)
                {
                    foreach (ProductDS.StylePackageRelationRow mydr in dr)
                    {
                        dt.ImportRow(mydr);
                    }
                }
                SaveObjToCache(cacheKey, dt);
            }
            return dt;
        }
        /// <summary>
        /// Loads and caches every style-package relation of one market. The per-style overload
        /// filters this table.
        /// </summary>
        protected ProductDS.StylePackageRelationDataTable GetDTStylePackageRelation(string marketID)
        {
            string cacheKey = ClassKey + ".GetDTStylePackageRelation__" + marketID;
            ProductDS.StylePackageRelationDataTable dt = (ProductDS.StylePackageRelationDataTable)LoadObjFromCache(cacheKey);
            if (dt == null)
            {
                StylePackageRelationTableAdapter tAdapter = new StylePackageRelationTableAdapter();
                dt = tAdapter.GetDataByMarketID(marketID);
                SaveObjToCache(cacheKey, dt);
            }
            return dt;
        }

        /// <summary>
        /// Uses its own key tag and a direct adapter query by market and style rather than the
        /// market-wide table, so its entries are separate from GetDTStylePackageRelation.
        /// </summary>
        public ProductDS.StylePackageRelationDataTable GetDTStylePackageRelationIgnoreInventory(string styleID, string marketID)
        {
            string cacheKey = ClassKey + ".GetPackageStyleIgnoreInventory__" + styleID + "__" + marketID;
            ProductDS.StylePackageRelationDataTable dt = (ProductDS.StylePackageRelationDataTable)LoadObjFromCache(cacheKey);
            if (dt == null)
            {
                StylePackageRelationTableAdapter tAdapter = new StylePackageRelationTableAdapter();
                dt = tAdapter.GetDataByMarketIDStyleID(marketID, styleID);
                SaveObjToCache(cacheKey, dt);
            }
            return dt;

        }

        /// <summary>
        /// Returns the shared _dtProductPackageGroup instance and ignores marketID.
        /// </summary>
        protected ProductDS.ProductPackageGroupDataTable GetDTProductPackageGroup(string marketID) 
        {
            return _dtProductPackageGroup;
        }

        /// <summary>
        /// Selects one package's rows from the localized market table and keeps those that apply to
        /// the customer level. The result is cached per package, market, level and language.
        /// </summary>
        public ProductDS.ProductPackageDataTable GetDTProductPackage(string packageID,string marketID, string levelID,string langID)
        {
            
            string cacheKey = ClassKey + ".GetDTProductPackage__" + packageID + "__" + marketID + "__" + levelID + "__" + langID;
            ProductDS.ProductPackageDataTable dt = (ProductDS.ProductPackageDataTable)LoadObjFromCache(cacheKey);
            if (dt == null)  
            {
                ProductDS.ProductPackageRow[] dr = null;
                try { dr = (ProductDS.ProductPackageRow[])this.GetDTProductPackage(marketID,  langID).Select("PackageID='" + EscapeRowFilterValue(packageID) + "'"); }
                catch { }

                dt = new ProductDS.ProductPackageDataTable();

                if (dr != null && dr.Length > 0)
                {
                    foreach (ProductDS.ProductPackageRow mydr in dr)
                    {
                        // A row is kept when its Level is blank after trimming or equals levelID
                        // exactly. A kept row is then dropped if levelID is non-empty and equals
                        // the row's Description. Example with levelID "VIP": Level "" /
                        // Description "Gold" is kept, Level "VIP" / Description "Gold" is kept,
                        // Level "" / Description "VIP" is dropped, and Level "Gold" is dropped.
                        // With an empty levelID only blank-level rows survive, and the Description
                        // check is skipped.
                        if (mydr.Level.Trim() == string.Empty || mydr.Level == levelID)
                        {
                            if (levelID.Length > 0 && mydr.Description == levelID)
                            {
                                // do nothing
                            }
                            else
                            {
                                dt.ImportRow(mydr);
                            }
                        }
                    }
                }
                SaveObjToCache(cacheKey, dt);
            }
            return dt;
        }
        /// <summary>
        /// The table is loaded per market, but the cache key also contains langID because the rows
        /// are changed in place by the localization below. Each language therefore needs its own
        /// loaded copy.
        /// </summary>
        protected ProductDS.ProductPackageDataTable GetDTProductPackage(string marketID, string langID)
        {
            string cacheKey = ClassKey + ".GetDTProductPackage__" + marketID + "__" + langID;
            ProductDS.ProductPackageDataTable dt = (ProductDS.ProductPackageDataTable)LoadObjFromCache(cacheKey);
            if (dt == null)  
            {
                ProductPackageTableAdapter tAdapter = new ProductPackageTableAdapter();
                dt = tAdapter.GetDataByMarketID(marketID);
                foreach (ProductDS.ProductPackageRow dr in dt)
                {
                    // A PackagePrice that contains the PACKAGE_NAME_ marker is replaced with the
                    // language resource found under its trimmed value. Rows without the marker, or
                    // with a null price, keep the stored text.
                    if (!dr.IsPackagePriceNull() && dr.PackagePrice.Contains("PACKAGE_NAME_"))
                    {
                        dr.PackagePrice = LanguageResourceManager.Instance.GetString(langID, dr.PackagePrice.Trim());
                    }

                }
                // Requests CacheItemPriority.NotRemovable for this market-wide table, because the
                // per-package reader above filters it on every miss.
                SaveObjToCache(cacheKey, dt, CacheItemPriority.NotRemovable);
            }
            return dt;
        }

        /// <summary>
        /// Reads one package straight from the database, including rows the inventory-aware queries
        /// leave out, and caches the result per package, level and language.
        /// </summary>
        public ProductDS.ProductPackageDataTable GetDTProductPackageIgnoreInventory(string packageID, string levelID, string langID)
        {
            string cacheKey = ClassKey + ".GetDTProductPackageIgnoreInventory__" + packageID + "__" + levelID + "__" + langID;
            ProductDS.ProductPackageDataTable dt = (ProductDS.ProductPackageDataTable)LoadObjFromCache(cacheKey);
            if (dt == null)
            {
                ProductPackageTableAdapter tAdapter = new ProductPackageTableAdapter();
                ProductDS.ProductPackageDataTable dtTemp = tAdapter.GetDataByPackageIDIgnoreInventory(packageID);

                // Unlike GetDTProductPackage, this filter does not trim Level, so a
                // whitespace-only Level does not match ''. It also applies no Description check
                // against levelID.
                ProductDS.ProductPackageRow[] t_drs = (ProductDS.ProductPackageRow[])dtTemp.Select("Level='' Or Level='" + EscapeRowFilterValue(levelID) + "'");
                ProductDS.ProductPackageRow[] dr = new ProductDS.ProductPackageRow[t_drs.Length];
                t_drs.CopyTo(dr,0);
                dt = new ProductDS.ProductPackageDataTable();
                foreach (ProductDS.ProductPackageRow mydr in dr)
                {
                    // The same PACKAGE_NAME_ localization as the market-wide reader, applied
                    // before ImportRow so that the copied row carries the translated text.
                    if (!mydr.IsPackagePriceNull() && mydr.PackagePrice.Contains("PACKAGE_NAME_"))
                    {
                        mydr.PackagePrice = LanguageResourceManager.Instance.GetString(langID, mydr.PackagePrice.Trim());
                    }

                    dt.ImportRow(mydr);
                }
                SaveObjToCache(cacheKey, dt);
            }
            return dt;
        }

        /// <summary>
        /// Filters the market's on-hand detail table by package. The result is not cached. When an
        /// exception is swallowed or nothing matches, an empty table is returned.
        /// </summary>
        protected ProductDS.ProductPackageDetailDataTable GetDTProductPackageDetail(string packageID, string marketID)
        {
            ProductDS.ProductPackageDetailRow[] dr = null;
            try { dr = (ProductDS.ProductPackageDetailRow[])this.GetDTProductPackageDetailByOnhand(marketID).Select("PackageID='" + EscapeRowFilterValue(packageID) + "'"); 
            }
            catch { }
            ProductDS.ProductPackageDetailDataTable dt = new ProductDS.ProductPackageDetailDataTable();
            if (dr == null || dr.Length == 0) { return dt; }
            foreach (ProductDS.ProductPackageDetailRow mydr in dr)
            {
                dt.ImportRow(mydr);
            }
            return dt;
        }

        /// <summary>
        /// Caches the market's on-hand package details with NotRemovable priority.
        /// GetDTProductPackageDetail filters this table for each package.
        /// </summary>
        public ProductDS.ProductPackageDetailDataTable GetDTProductPackageDetailByOnhand(string marketID)
        {
            string cacheKey = ClassKey + ".GetDTProductPackageDetailByOnhand__" + marketID;
            ProductDS.ProductPackageDetailDataTable dt = (ProductDS.ProductPackageDetailDataTable)LoadObjFromCache(cacheKey);
            if (dt == null)
            {
                ProductPackageDetailTableAdapter tAdapter = new ProductPackageDetailTableAdapter();
                dt = tAdapter.GetDataByOnhand(marketID);
                SaveObjToCache(cacheKey, dt, CacheItemPriority.NotRemovable);
            }
            return dt;
        }


        /// <summary>
        /// These two readers query by package ID directly, with and without the inventory
        /// condition, and cache under separate tags.
        /// </summary>
        public ProductDS.ProductPackageDetailDataTable GetDTProductPackageDetailByPackageID(string packageID)
        {
            string cacheKey = ClassKey + ".GetDTProductPackageDetailByPackageID__" + packageID;
            ProductDS.ProductPackageDetailDataTable dt = (ProductDS.ProductPackageDetailDataTable)LoadObjFromCache(cacheKey);
            if (dt == null)
            {
                ProductPackageDetailTableAdapter tAdapter = new ProductPackageDetailTableAdapter();
                dt = tAdapter.GetDataByPackageID(packageID);
                SaveObjToCache(cacheKey, dt);
            }
            return dt;
        }


        public ProductDS.ProductPackageDetailDataTable GetDTProductPackageDetailIgnoreInventory(string packageID)
        {
            string cacheKey = ClassKey + ".GetDTProductPackageDetailIgnoreInventory__" + packageID;
            ProductDS.ProductPackageDetailDataTable dt = (ProductDS.ProductPackageDetailDataTable)LoadObjFromCache(cacheKey);
            if (dt == null)
            {
                ProductPackageDetailTableAdapter tAdapter = new ProductPackageDetailTableAdapter();
                dt = tAdapter.GetDataByPackageIDIgnoreInventory(packageID);
                SaveObjToCache(cacheKey, dt);
            }
            return dt;
        }


        /// <summary>
        /// Cached for each brand, market and package combination.
        /// </summary>
        public ProductDS.PackageDiscountDataTable GetDTPackageDiscount(string brandID, string marketID, string packageID)
        {
            string cacheKey = ClassKey + ".GetDTPackageDiscount__" + brandID + "__" + marketID + "__" + packageID;
            ProductDS.PackageDiscountDataTable dt = (ProductDS.PackageDiscountDataTable)LoadObjFromCache(cacheKey);
            if (dt == null)
            {
                PackageDiscountTableAdapter tAdapter = new PackageDiscountTableAdapter();
                dt = tAdapter.GetDataByPackageID(brandID, marketID, packageID);
                SaveObjToCache(cacheKey, dt);
            }
            return dt;
        }

        /// <summary>
        /// Loads every premium header under one argument-free key.
        /// </summary>
        protected ProductDS.PremiumHeaderDataTable GetDTPremiumHeader()
        {
            string cacheKey = ClassKey + ".GetDTPremiumHeader";
            ProductDS.PremiumHeaderDataTable dt = (ProductDS.PremiumHeaderDataTable)LoadObjFromCache(cacheKey);
            if (dt == null)
            {
                PremiumHeaderTableAdapter tAdapter = new PremiumHeaderTableAdapter();
                dt = tAdapter.GetData();
                SaveObjToCache(cacheKey, dt);
            }
            return dt;
        }

        /// <summary>
        /// The key uses the GetDTPresentHeader tag followed by the GUID text, and shares that tag
        /// with the market-based overloads below.
        /// </summary>
        protected ProductDS.PremiumHeaderDataTable GetDTPremiumHeader(Guid presentID)
        {
            string cacheKey = ClassKey + ".GetDTPresentHeader__" + presentID.ToString();
            ProductDS.PremiumHeaderDataTable dt = (ProductDS.PremiumHeaderDataTable)LoadObjFromCache(cacheKey);
            if (dt == null)
            {
                PremiumHeaderTableAdapter tAdapter = new PremiumHeaderTableAdapter();
                dt = tAdapter.GetDataByID(presentID);
                SaveObjToCache(cacheKey, dt);
            }
            return dt;
        }

        /// <summary>
        /// Keeps the market's premiums that the customer level may receive. permitID is looked up
        /// on every call, even when the cache already holds the table.
        /// </summary>
        protected ProductDS.PremiumHeaderDataTable GetDTPremiumHeader(string marketID, string customerLevelID)
        {
            string cacheKey = ClassKey + ".GetDTPresentHeader__" + marketID + "_" + customerLevelID;
            int permitID = CustomerLogicManager.Instance.GetCustomerPermitID(customerLevelID, marketID);
            ProductDS.PremiumHeaderDataTable dt = (ProductDS.PremiumHeaderDataTable)LoadObjFromCache(cacheKey);
            if (dt == null)
            {
                PremiumHeaderTableAdapter tAdapter = new PremiumHeaderTableAdapter();
                ProductDS.PremiumHeaderDataTable dt1 = tAdapter.GetPresentsByMarket(marketID);
                dt = new ProductDS.PremiumHeaderDataTable();
                foreach (ProductDS.PremiumHeaderRow mydr in dt1) 
                {
                    // Level 0 means the premium is open to all levels. Otherwise every bit of
                    // permitID must be set in Level. For example, with permitID 2 (binary 010),
                    // Level 6 (110) passes because 6 & 2 = 2, and Level 5 (101) fails because 5 &
                    // 2 = 0. If permitID is 0, the test (Level & 0) == 0 passes for every row.
                    if (mydr.Level == 0 || (mydr.Level & permitID) == permitID)
                        dt.ImportRow(mydr);
                }
                SaveObjToCache(cacheKey, dt);
            }
            return dt;
        }

        /// <summary>
        /// Same level filter as the overload above, applied to the premiums the adapter returns for
        /// the given amount. decimal.ToString keeps scale and uses the current culture, so 100.5m
        /// and 100.50m produce different keys and are cached separately.
        /// </summary>
        protected ProductDS.PremiumHeaderDataTable GetDTPremiumHeader(string marketID, decimal amount, string customerLevelID)
        {
            string cacheKey = ClassKey + ".GetDTPresentHeader__" + marketID + "__" + amount.ToString() + "_" + customerLevelID;
            int permitID = CustomerLogicManager.Instance.GetCustomerPermitID(customerLevelID, marketID);
            ProductDS.PremiumHeaderDataTable dt = (ProductDS.PremiumHeaderDataTable)LoadObjFromCache(cacheKey);
            if (dt == null)
            {
                PremiumHeaderTableAdapter tAdapter = new PremiumHeaderTableAdapter();
                ProductDS.PremiumHeaderDataTable dt1 = tAdapter.GetPresentsByAmount(marketID, amount);
                dt = new ProductDS.PremiumHeaderDataTable();
                foreach (ProductDS.PremiumHeaderRow mydr in dt1)
                {
                    if (mydr.Level == 0 || (mydr.Level & permitID) == permitID)
                        dt.ImportRow(mydr);
                }
                SaveObjToCache(cacheKey, dt);
            }
            return dt;
        }

        /// <summary>
        /// Cached per market under its own tag, separate from the premium-header keys.
        /// </summary>
        protected ProductDS.PremiumHeaderDataTable GetDTCleanSaleHeader(string marketID)
        {
            string cacheKey = ClassKey + ".GetDTCleanSaleHeader__" + marketID;
            ProductDS.PremiumHeaderDataTable dt = (ProductDS.PremiumHeaderDataTable)LoadObjFromCache(cacheKey);
            if (dt == null)
            {
                PremiumHeaderTableAdapter tAdapter = new PremiumHeaderTableAdapter();
                dt = tAdapter.GetCleanSale(marketID);
                SaveObjToCache(cacheKey, dt);
            }
            return dt;
        }

        /// <summary>
        /// Deletes the detail row in the database first and then drops the whole cached detail
        /// table. The next GetDTPremiumDetail call then reloads without the deleted row. The key
        /// must match the one GetDTPremiumDetail builds.
        /// </summary>
        public void DeletePremiumDetail(Guid premiumID, string skun)
        {
            string cacheKey = ClassKey + ".GetDTPremiumDetail";
            PremiumDetailTableAdapter tAdapter = new PremiumDetailTableAdapter();
            tAdapter.DeletePremiumDetail(premiumID, skun);
            RemoveObjFromCache(cacheKey);
        }


        /// <summary>
        /// Caches every premium detail row under a single key. DeletePremiumDetail clears that key
        /// after it changes the data.
        /// </summary>
        protected ProductDS.PremiumDetailDataTable GetDTPremiumDetail()
        {
            string cacheKey = ClassKey + ".GetDTPremiumDetail";
            ProductDS.PremiumDetailDataTable dt = (ProductDS.PremiumDetailDataTable)LoadObjFromCache(cacheKey);
            if (dt == null)
            {
                PremiumDetailTableAdapter tAdapter = new PremiumDetailTableAdapter();
                dt = tAdapter.GetData();
                SaveObjToCache(cacheKey, dt);
            }
            return dt;
        }
    }
}
