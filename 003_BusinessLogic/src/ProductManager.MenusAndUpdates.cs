/*
 * Reads and writes ProductManager's product catalogue data, with caching for many of the reads.
 * Many read methods build a cache key from ClassKey, the method name and the arguments joined by
 * "__". On a cache hit they return the stored ProductDS or table; on a miss they assemble one from
 * the GetDT queries and save it. Write methods push typed data tables through table adapters, then
 * evict the cache entries whose readers would otherwise serve old rows. Private Fill helpers grow
 * an existing ProductDS table by table, and each pass reads rows an earlier step put in, so the
 * order in which they run matters.
 */
#region using

using System;
using System.Collections.Generic;
using System.Data;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Web.UI.HtmlControls;
using System.Messaging;
using Tiger.Common;
using Tiger.EShop.Entity;
using Tiger.EShop.Entity.ProductDSTableAdapters;
#endregion

namespace Tiger.EShop.BusinessLogic
{
    public partial class ProductManager : BusinessLogicManager
    {
        #region KeyLook: GetKeyLookByStyle

        /// <summary>
        /// Builds the key-look packages that contain a style for one market, level and language,
        /// and caches them per that combination. It makes three selections over the on-hand package
        /// detail and package tables: find the package IDs that hold the style, narrow them to Type
        /// 4 packages that match the level, then copy the detail rows of the packages that are
        /// left.
        /// </summary>
        public ProductDS GetKeyLookByStyle(string marketID, string style, string level, string langID)
        {
            string cacheKey = ClassKey + ".GetKeyLookByStyle__" + marketID + "__" + style + "__" + level + "__" + langID;

            ProductDS ds = (ProductDS)LoadObjFromCache(cacheKey);
            if (ds == null)
            {
                ds = new ProductDS();
                ProductDS.ProductPackageDetailDataTable dtPPD = GetDTProductPackageDetailByOnhand(marketID);
                ProductDS.ProductPackageDetailRow[] rowPPD = (ProductDS.ProductPackageDetailRow[])dtPPD.Select("StyleID ='" + style + "'");
                string strPackageID = string.Empty;
                // Joins the package IDs into one string separated by ',' so it can sit inside an
                // IN ('...') filter, and adds an ID only if the joined string does not already
                // contain it. Example: detail rows with P1, P2, P1 give P1','P2, so the filter
                // becomes PackageID in ('P1','P2').
                foreach (ProductDS.ProductPackageDetailRow row in rowPPD)
                {
                    if (strPackageID.Equals(string.Empty)) strPackageID = row.PackageID;
                    else
                    {
                        if (!strPackageID.Contains(row.PackageID))
                        {
                            strPackageID += "','" + row.PackageID;
                        }
                    }
                }

                // Only packages with Type = 4 among those IDs are read. If no detail row had the
                // style, the filter is PackageID in (''), which matches only a package whose ID is
                // empty.
                ProductDS.ProductPackageRow[] rowPP = (ProductDS.ProductPackageRow[])GetDTProductPackage(marketID, langID).Select("PackageID in ('" + strPackageID + "') and Type = 4", string.Empty);
                string packageID = string.Empty;
                foreach (ProductDS.ProductPackageRow row in rowPP)
                {
                    // A package passes when its Level is blank or equals the requested level. A
                    // package whose Description equals a non-empty requested level is skipped.
                    // Example: level G keeps a package with Level G and Description Gold, and
                    // skips one with a blank Level and Description G.
                    if (row.Level.Trim().Equals(string.Empty) || row.Level == level)
                    {
                        if (level.Length > 0 && row.Description == level) continue;
                        ds.ProductPackage.ImportRow(row);
                        // Packages that pass are joined the same way for the last detail
                        // selection, but without the duplicate check.
                        if (packageID.Equals(string.Empty)) packageID = row.PackageID;
                        else packageID += "','" + row.PackageID;
                    }
                }

                // Detail rows come from the same on-hand detail table read at the start, so only
                // on-hand detail of the kept packages reaches the result.
                ProductDS.ProductPackageDetailRow[] rowPPD2 = (ProductDS.ProductPackageDetailRow[])dtPPD.Select("PackageID in ('" + packageID + "')", string.Empty);
                foreach (ProductDS.ProductPackageDetailRow row in rowPPD2)
                {
                    ds.ProductPackageDetail.ImportRow(row);
                }
                SaveObjToCache(cacheKey, ds);
            }
            return ds;
        }
        #endregion

        #region ProductMenu: GetProductMenuIgnoreInventory, GetProductMenu, GetDSCategoryIgnoreInventory, GetDSCategory

        /// <summary>
        /// Returns the category data set for the brand, market and language with the product menu
        /// groups merged into its ProductMenuGroup table. This path does no pruning of categories
        /// without products.
        /// </summary>
        public ProductDS GetProductMenuIgnoreInventory(string brandID, string marketID, string langID)
        {
            ProductDS ds = GetDSCategoryIgnoreInventory(brandID, marketID, langID);

            // The data set comes from the category cache and the merge writes into it. The lock on
            // it makes concurrent merges by callers holding the same object run one at a time.
            lock (ds) ds.ProductMenuGroup.Merge(_dtProductMenu);

            return ds;
        }

        /// <summary>
        /// Caches the full category list of the market and language. brandID only separates the
        /// cache entries and is not passed to the query.
        /// </summary>
        public ProductDS GetDSCategoryIgnoreInventory(string brandID, string marketID, string langID)
        {
            string cacheKey = ClassKey + ".GetDSCategoryIgnoreInventory__" + brandID + "__" + marketID + "__" + langID;

            ProductDS ds = (ProductDS)LoadObjFromCache(cacheKey);
            if (ds == null)
            {
                ds = new ProductDS();
                ds.Category.Merge(GetDTCategory(marketID, langID));
                SaveObjToCache(cacheKey, ds);
            }
            return ds;
        }

        /// <summary>
        /// Works like the ignore-inventory menu, but the categories come from GetDSCategory, which
        /// drops view categories that have no products.
        /// </summary>
        public ProductDS GetProductMenu(string brandID, string marketID, string langID)
        {

            ProductDS ds = GetDSCategory(brandID, marketID, langID);

            lock (ds) ds.ProductMenuGroup.Merge(_dtProductMenu);

            return ds;
        }

        /// <summary>
        /// Builds the category tree for a brand, market and language, removes view categories left
        /// without products, and saves the result with NotRemovable cache priority.
        /// </summary>
        public ProductDS GetDSCategory(string brandID, string marketID, string langID)
        {
            string cacheKey = ClassKey + ".GetDSCategory__" + brandID + "__" + marketID + "__" + langID;

            ProductDS ds = (ProductDS)LoadObjFromCache(cacheKey);
            if (ds == null)
            {
                List<string> lView = new List<string>();
                ds = new ProductDS();
                ds.Category.Merge(GetDTCategory(marketID, langID));
                // First pass, walking backwards so that removing a row does not shift rows still
                // to be visited. Each view-type category with no child categories is checked for
                // products in the shop. It is removed if it has none and recorded in lView if it
                // has some.
                for (int i = ds.Category.Count - 1; i >= 0; i--)
                {
                    ProductDS.CategoryRow row = ds.Category[i];
                    if (!row.IsTypeNull() && row.Type == (int)CategoryType.View &&  row.GetCategoryRows().Length==0 && row.Type != (int)CategoryType.Gift)
                    {
                        ProductDS.ProductCategoryInEshopDataTable dt = null;
                        
                        // An empty brandID, or the value XXX, selects the product query that takes
                        // no brand.
                        if (brandID == string.Empty || brandID == "XXX")
                        {
                            dt = GetDTProductCategoryInEshop1(row.CategoryID, marketID);
                        }
                        else
                        {
                            dt = GetDTProductCategoryInEshop(row.CategoryID, brandID, marketID);
                        }

                        if (dt.Count <= 0 )
                        {
                            ds.Category.RemoveCategoryRow(row);
                        }
                        else
                        {
                            lView.Add(row.CategoryID);
                        }
                    }
                }

                // Second pass. Removing leaves in the first pass can leave a parent view category
                // with no children. Such a row was never checked for products, so it is not in
                // lView and is removed here. Example: parent A has only child B; B has no products
                // and goes in pass one, then A has no children and goes in pass two.
                for (int i = ds.Category.Count - 1; i >= 0; i--) // remove los sub menus vacios
                {
                    ProductDS.CategoryRow row = ds.Category[i];
                    if (!row.IsTypeNull() && row.Type == (int)CategoryType.View &&row.GetCategoryRows().Length==0 && row.Type != (int)CategoryType.Gift)
                    {
                        if (!lView.Contains(row.CategoryID))
                        {
                            ds.Category.RemoveCategoryRow(row);
                        }
                    }
                }

                SaveObjToCache(cacheKey, ds, System.Web.Caching.CacheItemPriority.NotRemovable);
            }
            return ds;
        }

        /// <summary>
        /// Passes an empty brand, so categories are checked with the query that takes no brand and
        /// cached under an empty brand in the key.
        /// </summary>
        public ProductDS GetDSCategory(string marketID, string langID)
        {
            return GetDSCategory(string.Empty, marketID, langID);
        }
        #endregion

        #region Image: ItemImageExists
        /// <summary>
        /// Reports whether the market's image key table has a row for the style, color and view.
        /// Both true and false answers are cached as a boxed bool, so a null from the cache can
        /// only mean a miss.
        /// </summary>
        public bool ItemImageExists(string marketID, string styleID, string colorID, string view)
        {
            string cacheKey = ClassKey + ".ItemImageExists__" + marketID + "__" + styleID + "__" + colorID + "__" + view;
            object obj = LoadObjFromCache(cacheKey);
            if (obj == null)
            {
                bool exists = GetDTProductImageKey(marketID).FindByStyleIDColorIDView(styleID, colorID, view) != null;
                SaveObjToCache(cacheKey, exists);
                return exists;
            }
            else
            {
                return (bool)obj;
            }
        }
        #endregion

        #region Barcode: GetProductIDByBarcode

        public string GetProductIDByBarcode(string barcode, string marketID)
        {
            // A barcode whose trimmed length is 10 is prefixed with the market ID before lookup.
            // Example: market M1 and barcode 0123456789 give M10123456789. The untrimmed value is
            // what gets the prefix, and the cache key uses the prefixed form.
            if (barcode.Trim().Length == 10) // SOLO UPC
            {
                barcode = marketID + barcode;
            }

            string cacheKey = ClassKey + ".GetProductIDByBarcode__" + barcode + "__" + marketID;
            string obj = (string)LoadObjFromCache(cacheKey);
            if (obj == null)
            {
                ProductSkunTableAdapter adp = new ProductSkunTableAdapter();
                ProductDS.ProductSkunDataTable dt = adp.GetDataByBarcode(barcode, marketID);
                // Only exactly one matching SKU yields a product ID, and only that result is
                // cached. Zero or several matches return an empty string that is not cached, so
                // the next call queries again.
                if (dt.Count == 1)
                {
                    obj = dt[0].ProductID;
                    SaveObjToCache(cacheKey, obj);
                }
                else
                {
                    obj = "";
                }
            }
            return obj;
        }

        #endregion

        #region Inventory: GetInventoryInTigerSystem
        /// <summary>
        /// Collects the style, colors, sizes, SKUs and inventory for one item into a data set
        /// cached per item, city, market and language.
        /// </summary>
        public ProductDS GetInventoryInTigerSystem(string itemID, int cityID, string marketID, string langID)
        {
            ProductDS ds = null;
            // SystemFunction.Left with 11 derives the style ID from the item ID, and that ID
            // drives the style-level tables. Only the inventory query uses the full itemID,
            // together with cityID.
            string styleID = SystemFunction.Left(itemID, 11);
            string cacheKey = ClassKey + ".GetInventoryInTigerSystem__" + itemID + "__" + cityID + "__" + marketID + "__" + langID;
            ds = (ProductDS)LoadObjFromCache(cacheKey);
            if (ds == null)
            {
                ds = new ProductDS();

                ds.StyleInEshop.Merge(GetDTStyleInEshopByStyleID(styleID, marketID, langID));
                ds.ColorsInEshop.Merge(GetDTColorsInEshopByStyleID(styleID, marketID, langID));
                ds.SizesInEshop.Merge(GetDTSizesInEshopByStyleID(styleID, marketID, langID));
                ds.ProductSkun.Merge(GetDTSkunByStyleID(styleID));
                ds.InventoryInTigerSystem.Merge(GetDTInventoryInTigerSystem(itemID, cityID));

                SaveObjToCache(cacheKey, ds);
            }
            return ds;
        }
        #endregion
       
        #region Product Master: GetProductMaster
        /// <summary>
        /// Caches the style row of one style per market and language.
        /// </summary>
        public ProductDS GetProductMaster(string styleID, string marketID, string langID)
        {
            string cacheKey = ClassKey + ".GetProductMaster__" + styleID + "__" + marketID + "__" + langID;
            ProductDS ds = (ProductDS)LoadObjFromCache(cacheKey);

            if (ds == null)
            {
                ds = new ProductDS();
                ds.StyleInEshop.Merge(GetDTStyleInEshopByStyleID(styleID, marketID, langID));

                SaveObjToCache(cacheKey, ds);
            }
            return ds;
        }
        #endregion

        #region Products
        /// <summary>
        /// Loads the market's on-hand catalogue: product groups, category links, categories,
        /// styles, colors and image keys, plus prices for the user level. FillPrice walks
        /// StyleInEshop, so it must run after the styles are merged. The result is cached per
        /// market, language and user level.
        /// </summary>
        public ProductDS GetEntireProducts(string marketID, string langID, string userLevelID)
        {
            string cacheKey = ClassKey + ".GetEntireProducts__" + marketID + "__" + langID + "__" + userLevelID;
            ProductDS ds = (ProductDS)LoadObjFromCache(cacheKey);
            if (ds == null)
            {
                ds = new ProductDS();

                ds.ProductGroupInEshop.Merge(GetDTProductGroupInEshop(marketID));
                ds.ProductCategoryInEshop.Merge(GetDTProductCategoryInEshop(marketID));
                ds.Category.Merge(GetDTCategory(marketID, langID));
                ds.StyleInEshop.Merge(GetDTStyleInEshopByOnhand(marketID, langID));
                ds.ColorsInEshop.Merge(GetDTColorsInEshopByOnhand(marketID, langID));
                ds.ProductImageKey.Merge(GetDTProductImageKey(marketID));
                FillPrice(ref ds, marketID, userLevelID);
                SaveObjToCache(cacheKey, ds);
            }
            return ds;
        }
        #endregion

        #region Bill Board

        /// <summary>
        /// Caches the bill board rows of one market and bill board key.
        /// </summary>
        public ProductDS GetDSBillBoard(string marketID, string billBoardKey)
        {
            string cacheKey = ClassKey + ".GetDSBillBoard__" + marketID + "__" + billBoardKey;
            ProductDS ds = (ProductDS)LoadObjFromCache(cacheKey);
            if (ds == null)
            {
                ds = new ProductDS();
                ds.BillBoard.Merge(GetDTBillBoard(marketID, billBoardKey));

                SaveObjToCache(cacheKey, ds);
            }
            return ds;
        }

        /// <summary>
        /// Unlike GetDSBillBoard, builds a new data set on each call and does no cache lookup here.
        /// </summary>
        public ProductDS GetDSTopBillBoard(string marketID, string tabID)
        {
            ProductDS ds = new ProductDS();
            ds.BillBoard.Merge(GetDTTopBillBoard(marketID, tabID));

            return ds;
        }
        #endregion

        #region Style Attribute

        /// <summary>
        /// Wraps the style's attributes for the market in a new data set, which is rebuilt on each
        /// call.
        /// </summary>
        public ProductDS GetDSStyleAttribute(string styleID, string marketID, string languageID)
        {
            ProductDS ds = new ProductDS();
            ds.StyleAttribute.Merge(GetStyleAttribute(styleID, marketID));
           
            return ds;
        }

        #endregion

        /// <summary>
        /// An empty market or language falls back to DefaultMarketID or DefaultLanguageID. Then the
        /// size chart, the style's sizes and its attributes are merged into a new data set.
        /// </summary>
        public ProductDS GetDSSizeChart(string styleID, string marketID, string langID)
        {
            if (string.IsNullOrEmpty(marketID)) marketID = DefaultMarketID;
            if (string.IsNullOrEmpty(langID)) langID = DefaultLanguageID;
            ProductDS ds = new ProductDS();
            ds.SizeChart.Merge(GetSizeChart(styleID, marketID));
            ds.SizesInEshop.Merge(GetDTSizesInEshopByStyleID(styleID, marketID, langID));
            ds.StyleAttribute.Merge(GetStyleAttribute(styleID, marketID));
            return ds;
        }

        /// <summary>
        /// Calls Merge on the data set rather than on one table, so whatever GetDTSizeChart returns
        /// is placed in the matching ProductDS table by name before the style attributes are added.
        /// </summary>
        public ProductDS GetDSSizeChart(string styleID, string marketID)
        {
            ProductDS ds = new ProductDS();
            ds.Merge(GetDTSizeChart(styleID));
            ds.StyleAttribute.Merge(GetStyleAttribute(styleID, marketID));
            return ds;
        }

        #region Fit

        /// <summary>
        /// Combines the fit master with every style fit of the market. It checks the cache under
        /// the market key and builds the data set when nothing is found.
        /// </summary>
        public ProductDS GetDSFit(string marketID)
        {
            string cacheKey = ClassKey + ".GetDSFit__" + marketID;
            ProductDS ds = (ProductDS)LoadObjFromCache(cacheKey);

            if (ds == null)
            {
                ds = new ProductDS();
                ds.Merge(GetDTFitMaster());
                ds.Merge(GetDTStyleFit(marketID));
            }
            return ds;
        }

        /// <summary>
        /// Like the market-wide version, but only the fits of one style are merged, checked under a
        /// key that also holds the style.
        /// </summary>
        public ProductDS GetDSFit(string marketID, string styleID)
        {
            string cacheKey = ClassKey + ".GetDSFit__" + marketID + "__" + styleID;
            ProductDS ds = (ProductDS)LoadObjFromCache(cacheKey);

            if (ds == null)
            {
                ds = new ProductDS();
                ds.Merge(GetDTFitMaster());
                ds.Merge(GetDTStyleFitByStyleID(styleID, marketID));
            }
            return ds;
        }
        #endregion

        #region Price: GetSpecialPrice
        /// <summary>
        /// Returns the price row of the style and market from the user-level price table, or null
        /// when that table has no such row.
        /// </summary>
        public ProductDS.PriceRow GetSpecialPrice(string styleID, string marketID, string userLevelID)
        {
            ProductDS.PriceDataTable dt = GetDTPriceByUserLevel(styleID, marketID, userLevelID);
            return dt.FindByStyleIDMarketID(styleID, marketID);
        }
        #endregion

        #region Premium:

        /// <summary>
        /// Merges every premium header and premium detail into one new data set.
        /// </summary>
        public ProductDS GetDSPremium()
        {
            ProductDS ds = new ProductDS();

            ds.Merge(GetDTPremiumHeader());
            ds.Merge(GetDTPremiumDetail());
            return ds;
        }

        /// <summary>
        /// Writes header changes, then detail changes, through their adapters. Each table's cached
        /// copy is evicted right after its own write, so the next GetDT call reloads it.
        /// </summary>
        public void UpdatePremium(ProductDS ds)
        {
            PremiumHeaderTableAdapter adp = new PremiumHeaderTableAdapter();
            adp.Update(ds.PremiumHeader);
            RemoveObjFromCache(ClassKey + ".GetDTPremiumHeader");

            PremiumDetailTableAdapter adp2 = new PremiumDetailTableAdapter();
            adp2.Update(ds.PremiumDetail);
            RemoveObjFromCache(ClassKey + ".GetDTPremiumDetail");
        }
        #endregion

        #region Size Chart

        /// <summary>
        /// Saves size chart changes and marks them accepted, so a later Update on the same table
        /// does not send them again. Then evicts the style's size chart cache entry.
        /// </summary>
        public void UpdateSizeChart(string styleID, ProductDS ds)
        {
            SizeChartTableAdapter adp = new SizeChartTableAdapter();
            adp.Update(ds.SizeChart);
            ds.SizeChart.AcceptChanges();
            RemoveObjFromCache(ClassKey + ".GetSizeChart__" + styleID);
        }
        #endregion

        #region Price: UpdatePrice
        /// <summary>
        /// Writes nothing to the database. It only evicts the cached price of the style and user
        /// level, so the next read fetches the current price.
        /// </summary>
        public void UpdatePrice(string styleID, string userLevelID)
        {
            RemoveObjFromCache(ClassKey + ".GetDTPriceByStyleIDAndUserLevelID2__" + styleID + "__" + userLevelID);
        }
        #endregion

        #region Product Master: UpdateColorsInEshop
        /// <summary>
        /// Saves color changes for a style, accepts them, and evicts the style's color cache entry.
        /// </summary>
        public void UpdateColorsInEshop(string styleID, ProductDS.ColorsInEshopDataTable dt)
        {
            ColorsInEshopTableAdapter adp = new ColorsInEshopTableAdapter();
            adp.Update(dt);
            dt.AcceptChanges();
            RemoveObjFromCache(ClassKey + ".GetColorsInEshopByStyleID__" + styleID);
        }
        #endregion

        #region Product Master: UpdateStyleKnowledgeBase
        /// <summary>
        /// The knowledge base is evicted under one fixed key that does not include the style.
        /// </summary>
        public void UpdateStyleKnowledgeBase(string styleID, ProductDS.StyleKnowledgeBaseDataTable dt)
        {
            StyleKnowledgeBaseTableAdapter adp = new StyleKnowledgeBaseTableAdapter();
            adp.Update(dt);
            dt.AcceptChanges();
            RemoveObjFromCache(ClassKey + ".GetDTStyleKnowledgeBase");
        }
        #endregion

        #region Product Category: UpdateProductCategory

        /// <summary>
        /// After saving and accepting, evicts the cached category links and then calls
        /// RefreshAllProductCategory.
        /// </summary>
        public void UpdateProductCategory(ProductDS.ProductCategoryInEshopDataTable dt)
        {
            ProductCategoryInEshopTableAdapter adp = new ProductCategoryInEshopTableAdapter();
            adp.Update(dt);
            dt.AcceptChanges();
            RemoveObjFromCache(ClassKey + ".GetDTProductCategoryInEshop2");
            RefreshAllProductCategory();
        }
        #endregion

        #region Color Category: UpdateColorCategory

        /// <summary>
        /// Saves color category links, then passes the GetDTColorCategoryByStyleID key stem to
        /// RemoveObjAllFromCache and calls RefreshAllProductCategory.
        /// </summary>
        public void UpdateColorCategory(ProductDS.ColorCategoryInEshopDataTable dt)
        {
            ColorCategoryInEshopTableAdapter adp = new ColorCategoryInEshopTableAdapter();
            adp.Update(dt);
            dt.AcceptChanges();
            RemoveObjAllFromCache(ClassKey + ".GetDTColorCategoryByStyleID");
            RefreshAllProductCategory();
        }
        #endregion

        #region Product Master: UpdateStyleInEshop
        /// <summary>
        /// Evicts both the per-style StyleInEshop entry and the active-style entry, since either
        /// one could hold the rows just saved.
        /// </summary>
        public void UpdateStyleInEshop(string styleID, ProductDS.StyleInEshopDataTable dt)
        {
            StyleInEshopTableAdapter adp = new StyleInEshopTableAdapter();
            adp.Update(dt);
            dt.AcceptChanges();
            RemoveObjFromCache(ClassKey + ".GetStyleInEshopByStyle__" + styleID);
            RemoveObjFromCache(ClassKey + ".GetDTStyleInEshopActiveByStyleID__" + styleID);
        }
        #endregion

        #region SaveSizeInEshop

        /// <summary>
        /// Saves one size for a style through an adapter command and evicts the style's cached size
        /// list.
        /// </summary>
        public void SaveSizeInEshop(string styleID, string sizeID)
        {
            SizesInEshopTableAdapter adp = new SizesInEshopTableAdapter();
            adp.SaveSizesInEshop(styleID, sizeID);
            RemoveObjFromCache(ClassKey + ".GetDTSizesInEshopByStyleID__" + styleID);
        }

        #endregion

        #region Product Master: UpdateSizesInEshop

        /// <summary>
        /// Saves size table changes for a style, accepts them, and evicts the same size list entry
        /// as SaveSizeInEshop.
        /// </summary>
        public void UpdateSizesInEshop(string styleID, ProductDS.SizesInEshopDataTable dt)
        {
            SizesInEshopTableAdapter adp = new SizesInEshopTableAdapter();
            adp.Update(dt);
            dt.AcceptChanges();
            RemoveObjFromCache(ClassKey + ".GetDTSizesInEshopByStyleID__" + styleID);
        }
        #endregion

        #region Product Master: UpdateProductPackage
        /// <summary>
        /// Saves package headers before package details and accepts each after its write. Then
        /// evicts the style's package list and the package and detail entries. The last two keys
        /// use the PackageID of the first ProductPackage row, so ds must hold at least one package
        /// row, and only that package's entries are evicted.
        /// </summary>
        public void UpdateProductPackage(string marketID, string styleID, ProductDS ds)
        {
            ProductPackageTableAdapter adp = new ProductPackageTableAdapter();
            ProductPackageDetailTableAdapter adpd = new ProductPackageDetailTableAdapter();
            adp.Update(ds.ProductPackage);
            ds.ProductPackage.AcceptChanges();
            adpd.Update(ds.ProductPackageDetail);
            ds.ProductPackageDetail.AcceptChanges();
            RemoveObjFromCache(ClassKey + ".GetPackageStyleIgnoreInventory__" + styleID + "__" + marketID);
            RemoveObjFromCache(ClassKey + ".GetDTProductPackageIgnoreInventory__" + ds.ProductPackage[0].PackageID);
            RemoveObjFromCache(ClassKey + ".GetDTProductPackageDetailIgnoreInventory__" + ds.ProductPackage[0].PackageID);
        }
        #endregion

        #region Fit
        /// <summary>
        /// Saves style fit rows, then clears both the style's fit entries and the market-wide fit
        /// entries by passing each key stem to RemoveObjAllFromCache.
        /// </summary>
        public void UpdateStyleFit(ProductDS.StyleFitDataTable dt, string styleID)
        {
            StyleFitTableAdapter adp = new StyleFitTableAdapter();
            adp.Update(dt);
            RemoveObjAllFromCache(ClassKey + ".GetDTStyleFitByStyleID__" + styleID);
            string cacheKey = ClassKey + ".GetDTStyleFit__";
            RemoveObjAllFromCache(cacheKey);
        }

        /// <summary>
        /// Deletes all fit rows of the style through an adapter command and clears the same two key
        /// stems as UpdateStyleFit.
        /// </summary>
        public void DeleteStyleFit(string styleID)
        {
            StyleFitTableAdapter adp = new StyleFitTableAdapter();
            adp.DeleteStyleFit(styleID);
            RemoveObjAllFromCache(ClassKey + ".GetDTStyleFitByStyleID__" + styleID);
            string cacheKey = ClassKey + ".GetDTStyleFit__";
            RemoveObjAllFromCache(cacheKey);
        }
        #endregion

        #region PackageDiscount
        /// <summary>
        /// Saves up to four style, price and discount triples for one package and level in a single
        /// adapter call. Then evicts the package discount entry of that brand, market and package.
        /// </summary>
        public void UpdatePackageDiscount(string brandID, string marketID, string packageID, string levelID, string styleID1, decimal price1, short discount1, string styleID2, decimal price2, short discount2, string styleID3, decimal price3, short discount3, string styleID4, decimal price4, short discount4)
        {
            PackageDiscountTableAdapter adp = new PackageDiscountTableAdapter();
            adp.SavePackageDiscount(brandID, marketID, packageID, levelID, styleID1, price1, discount1, styleID2, price2, discount2, styleID3, price3, discount3, styleID4, price4, discount4);
            RemoveObjFromCache(ClassKey + ".GetDTPackageDiscount__" + brandID + "__" + marketID + "__" + packageID);
        }
        #endregion

        #region Extencion methods
        /// <summary>
        /// Adds the detail rows of every premium to ds. Then it makes sure each detail's style,
        /// color and size rows are present, fetching from the style-level tables only the rows not
        /// yet in ds.
        /// </summary>
        private void FillPremiumDetail(ProductDS ds, string marketID, string langID)
        {
            foreach (ProductDS.PremiumHeaderRow row in ds.PremiumHeader)
            {
                // Merge with preserveChanges true keeps the current values of rows already in ds
                // when a fetched row has the same key.
                ds.PremiumDetail.Merge(GetDTPremiumDetail(row.PremiumID), true);
            }

            foreach (ProductDS.PremiumDetailRow row in ds.PremiumDetail)
            {
                // The style ID is the first 11 characters of ProductID, so Substring throws if
                // ProductID is shorter than 11 characters.
                string styleID = row.ProductID.Substring(0, 11);
                if ((ds.StyleInEshop.FindByStyleID(styleID)) == null)
                {
                    ds.StyleInEshop.Merge(GetDTStyleInEshopByStyleID(styleID, marketID, langID));
                }

                // The color and size lookups use the detail's own StyleID with its ColorID or
                // SizeID, while the source tables are fetched by the ID cut from ProductID. A row
                // missing from the source is skipped.
                if (ds.ColorsInEshop.FindByMarketIDStyleIDColorID(marketID, row.StyleID, row.ColorID) == null)
                {
                    ProductDS.ColorsInEshopRow rowColorsInEshop = GetDTColorsInEshopByStyleID(styleID, marketID, langID).FindByMarketIDStyleIDColorID(marketID, row.StyleID, row.ColorID);
                    if (rowColorsInEshop != null) ds.ColorsInEshop.ImportRow(rowColorsInEshop);
                }

                if (ds.SizesInEshop.FindByStyleIDSizeID(row.StyleID, row.SizeID) == null)
                {
                    ProductDS.SizesInEshopRow sizeInEshop = GetDTSizesInEshopByStyleID(styleID, marketID, langID).FindByStyleIDSizeID(row.StyleID, row.SizeID);
                    if (sizeInEshop != null) ds.SizesInEshop.ImportRow(sizeInEshop);
                }
            }
        }

        /// <summary>
        /// For each style already in ds, adds its package relations and packages, then merges the
        /// market's package groups once at the end.
        /// </summary>
        protected void FillStylePackage(ref ProductDS ds, string marketID, string levelID, string langID)
        {
            foreach (ProductDS.StyleInEshopRow rowStyle in ds.StyleInEshop)
            {
                FillStylePackage(ref ds, marketID, rowStyle.StyleID, levelID, langID);
            }
            ds.ProductPackageGroup.Merge(GetDTProductPackageGroup(marketID));
        }

        /// <summary>
        /// A package shared by several styles is fetched only the first time, because
        /// FindByPackageID skips packages already in ds.
        /// </summary>
        private void FillStylePackage(ref ProductDS ds, string marketID, string styleID, string levelID, string langID)
        {
            ProductDS.StylePackageRelationDataTable dt = GetDTStylePackageRelation(styleID, marketID);
            ds.StylePackageRelation.Merge(dt, true);
            foreach (ProductDS.StylePackageRelationRow row in dt)
            {
                if ((ds.ProductPackage.FindByPackageID(row.PackageID)) == null)
                {
                    ds.ProductPackage.Merge(GetDTProductPackage(row.PackageID, marketID, levelID, langID), true);
                    ds.ProductPackageDetail.Merge(GetDTProductPackageDetail(row.PackageID, marketID), true);
                }
            }
        }

        /// <summary>
        /// Merges the user-level price of each style in StyleInEshop, so styles must be filled
        /// first.
        /// </summary>
        private void FillPrice(ref ProductDS ds, string marketID, string userLevelID)
        {
            foreach (ProductDS.StyleInEshopRow rowStyle in ds.StyleInEshop)
            {
                ds.Price.Merge(GetDTPriceByUserLevel(rowStyle.StyleID, marketID, userLevelID));
            }
        }

        /// <summary>
        /// Merges the on-hand rows of each style in StyleInEshop, so styles must be filled first.
        /// </summary>
        private void FillOnhand(ref ProductDS ds, string marketID)
        {
            foreach (ProductDS.StyleInEshopRow rowStyle in ds.StyleInEshop)
            {
                ds.ProductOnhand.Merge(GetDTProductOnhand(rowStyle.StyleID, marketID));
            }
        }

        /// <summary>
        /// Fills categories as a cascade: styles give category links, links give category rows, and
        /// category rows give product groups. Each loop reads the table the previous loop filled,
        /// so the three loops must stay in this order.
        /// </summary>
        private void FillStyleCategory(ref ProductDS ds, string marketID, string langID)
        {
            foreach (ProductDS.StyleInEshopRow rowStyle in ds.StyleInEshop)
            {
                ds.ProductCategoryInEshop.Merge(GetDTProductCategoryInEshop(rowStyle.StyleID, marketID));
            }
            foreach (ProductDS.ProductCategoryInEshopRow row in ds.ProductCategoryInEshop)
            {
                ds.Category.Merge(GetDTCategory(marketID, row.CategoryID, langID));
            }
            foreach (ProductDS.CategoryRow row in ds.Category)
            {
                ds.ProductGroupInEshop.Merge(GetDTProductGroupInEshop(row.CategoryID, marketID));
            }
        }
        #endregion

        #region CampusWWS Promotion
        /// <summary>
        /// Promotion rows are cached per brand, market, customer GUID and promotion key, so each
        /// customer gets a separate entry.
        /// </summary>
        public ProductDS.CampusWWSPromotionDataTable GetCampusWWSPromotion(string brandID, string marketID, Guid customerGuid, string promotionKey)
        {
            string cacheKey = ClassKey + ".GetCampusWWSPromotion__" + brandID + "__" + marketID + "__" + customerGuid.ToString() + "__" + promotionKey;
            ProductDS.CampusWWSPromotionDataTable dt = (ProductDS.CampusWWSPromotionDataTable)LoadObjFromCache(cacheKey);
            if (dt == null)
            {
                CampusWWSPromotionTableAdapter adp = new CampusWWSPromotionTableAdapter();
                dt = adp.GetData(brandID, marketID, customerGuid, promotionKey);
                SaveObjToCache(cacheKey, dt);
            }
            return dt;
        }
        #endregion

        #region PantSticker
        /// <summary>
        /// Copies the one sticker row of the style from the market-wide cached table into a new
        /// table. The result is empty when the style has no sticker.
        /// </summary>
        protected ProductDS.PantStickerDataTable GetDTPantSticker(string marketID, string styleID)
        {
            ProductDS.PantStickerDataTable dt = new ProductDS.PantStickerDataTable();
            ProductDS.PantStickerRow row = GetDTPantSticker(marketID).FindByMarketIDStyleID(marketID, styleID);
            if (row != null) dt.ImportRow(row);
            return dt;
        }

        /// <summary>
        /// Returns true when the market-wide sticker table has a row for the market and style.
        /// </summary>
        public bool IsExistsPantSticker(string marketID, string styleID)
        {
            bool result = false;
            ProductDS.PantStickerDataTable dt = GetDTPantSticker(marketID);
            ProductDS.PantStickerRow row = dt.FindByMarketIDStyleID(marketID, styleID);
            if (row != null)
            {
                result = true;
            }
            return result;
        }

        /// <summary>
        /// Loads and caches all pant sticker rows of a market. Both per-style sticker methods
        /// search this table instead of querying per style.
        /// </summary>
        protected ProductDS.PantStickerDataTable GetDTPantSticker(string marketID)
        {
            string cacheKey = ClassKey + ".GetDTPantSticker__" + marketID;
            ProductDS.PantStickerDataTable dt = (ProductDS.PantStickerDataTable)LoadObjFromCache(cacheKey);
            if (dt == null)
            {
                PantStickerTableAdapter adp = new PantStickerTableAdapter();
                dt = adp.GetData(marketID);
                SaveObjToCache(cacheKey, dt);
            }
            return dt;
        }
        #endregion

    }
}
