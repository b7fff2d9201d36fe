/*
 * Assembles typed ProductDS data sets and single tables for category pages, cart items, keyword
 * searches, SKU lookups, promotion packages, premiums and profile-based recommendations. Most
 * public methods follow one pattern: build a key from ClassKey, a method tag and each argument
 * joined by "__", try LoadObjFromCache, and only on a miss create a new ProductDS, merge rows from
 * the GetDT loaders, and save the result with SaveObjToCache. Where FillStylePackage, FillPrice
 * and FillOnhand are called, they run in that order after the style, color and size tables are
 * merged, and they receive the set by ref. Instance fields such as _dtB4afterPackage,
 * _dtProductPackageGroup, _dtPackageRef and _dsStylePackage supply shared data. _usecache gates
 * caching only in GetDSByProductCategory.
 */
using System;
using System.Data;
using Tiger.EShop.Entity;

namespace Tiger.EShop.BusinessLogic
{
    /// <summary>
    /// ProductManger 訊息運算處理的 ProductManger
    /// </summary>
    public partial class ProductManager : BusinessLogicManager
    {
        #region ColorCategoryInEshop
        /// <summary>
        /// 取得Category的ColorCategoryInEshop
        /// </summary>
        /// <param name="category">類別</param>
        public ProductDS.ColorCategoryInEshopDataTable GetDTColorCategoryByCategory(string category, string marketID, string langID)
        {
            // The key includes langID even though the query below uses only category and marketID,
            // so one category and market is cached once per language.
            string tempKey = ClassKey + ".GetDTColorCategoryByStyleID__" + category + "__" + marketID + "__" + langID;
            // A null result from the cache means a miss, and only then is the table adapter
            // queried.
            ProductDS.ColorCategoryInEshopDataTable dt = (ProductDS.ColorCategoryInEshopDataTable)LoadObjFromCache(tempKey);
            if (dt == null)
            {
                Tiger.EShop.Entity.ProductDSTableAdapters.ColorCategoryInEshopTableAdapter ta = new Tiger.EShop.Entity.ProductDSTableAdapters.ColorCategoryInEshopTableAdapter();
                try
                {
                    // The table is saved only after the query succeeds.
                    dt = ta.GetDataByCategory(category, marketID);
                    SaveObjToCache(tempKey, dt);
                }
                catch
                {
                    // On any exception an empty table is returned and nothing is cached, so the
                    // next call with the same arguments queries the database again instead of
                    // reusing the failure.
                    dt = new ProductDS.ColorCategoryInEshopDataTable();
                }
            }
            return dt;
        }
        #endregion

        #region ProductDS
        /// <summary>
        /// 取出商品資訊的ProductDS(StyleInEshop,ProductCategoryInEshop,ColorsInEshop,PackageGroupCategory)
        /// </summary>
        /// <param name="categoryID">商品分類</param>
        /// <param name="marketID">國別</param>
        /// <param name="langID">語系</param>
        /// <returns></returns>
        public ProductDS GetDSByProductCategory(string categoryID, string brandID, string marketID, string langID, string userLevelID)
        {
            // userLevelID is part of the key because the package and price fills below receive it,
            // so each user level gets its own cached set.
            string tempKey = ClassKey + ".GetDSByProductCategory__" + categoryID + "__" + brandID + "__" + marketID + "__" + langID + "__" + userLevelID;

            ProductDS ds = null;
            // When _usecache is false, both this lookup and the save at the end are skipped and
            // the set is rebuilt on every call.
            if (_usecache)
                ds = (ProductDS)LoadObjFromCache(tempKey);

            if (ds == null)
            {
                ds = new ProductDS();
                // A null or empty brand loads the brandless category rows. Any other value narrows
                // the rows to that brand.
                if (string.IsNullOrEmpty(brandID))
                {
                    ds.ProductCategoryInEshop.Merge(GetDTProductCategoryInEshop1(categoryID, marketID));
                }
                else
                {
                    ds.ProductCategoryInEshop.Merge(GetDTProductCategoryInEshop(categoryID, brandID, marketID));
                }
                string curCateID = string.Empty;
                // Color-category and color rows depend only on category, market and language, so
                // they are merged once before the per-style loop. The true argument makes Merge
                // preserve changes already in the target table.
                ds.ColorCategoryInEshop.Merge(GetDTColorsInCategory(categoryID, marketID), true);
                ds.ColorsInEshop.Merge(GetDTColorsInEshopByCategory(categoryID, marketID, langID), true);
                // Each category row supplies a StyleID whose style, size, attribute and back-order
                // rows are merged into the shared set. A style listed under several category rows
                // is requested once per row.
                foreach (ProductDS.ProductCategoryInEshopRow proRow in ds.ProductCategoryInEshop)
                {
                    ds.StyleInEshop.Merge(GetDTStyleInEshopByStyleID(proRow.StyleID, marketID,langID), true);
                    if(!proRow.CategoryID.Equals(curCateID))
                    {
                        curCateID = proRow.CategoryID;
                    }
                    ds.SizesInEshop.Merge(GetDTSizesInEshopByStyleID(proRow.StyleID, marketID, langID), true);
                    ds.StyleAttribute.Merge(GetStyleAttribute(proRow.StyleID, marketID), true);
                    ds.ProductAttribute.Merge(GetDTProductAttribute(marketID, proRow.StyleID), true);
                    ds.BackOrderProduct.Merge(GetDTBackOrderProduct(marketID, proRow.StyleID), true);
                }
                // The fills run after the loop, so each one works on a set that already holds
                // every merged style. The set they leave behind is what gets cached.
                FillStylePackage(ref ds, marketID, userLevelID, langID);
                FillPrice(ref ds, marketID, userLevelID);
                FillOnhand(ref ds, marketID);
                if (_usecache)
                {
                    SaveObjToCache(tempKey, ds);
                }
            }
            return ds;
        }

        /// <summary>
        /// 把商品放到購物車
        /// </summary>
        public ProductDS GetDSByItems(System.Collections.Generic.List<string> styleColorItems, string marketID, string langID, bool includePackage, string userLevelID)
        {
            // The items are joined with "|" in list order, so ["A","B"] and ["B","A"] produce
            // different keys and separate cache entries. includePackage appears in the key as
            // "True" or "False".
            string tempKey = ClassKey + ".GetDSByItems__" + string.Join("|", styleColorItems.ToArray()) + "__" + marketID + "__" + langID + "__" + includePackage.ToString() + "__" + userLevelID;
            ProductDS ds = (ProductDS)LoadObjFromCache(tempKey);
            if (ds == null)
            {
                ds = new ProductDS();
                string styleID = string.Empty;
                string colorID = string.Empty;
                // Each item must be an 11-character style ID followed by a 2-character color ID.
                // For example, "ABCDEFGHIJK07" gives style "ABCDEFGHIJK" and color "07". An item
                // shorter than 13 characters makes Substring throw ArgumentOutOfRangeException,
                // and characters after the thirteenth are ignored.
                for (int i = 0; i < styleColorItems.Count; i++)
                {
                    styleID = styleColorItems[i].Substring(0, 11);
                    colorID = styleColorItems[i].Substring(11, 2);
                    // Only the style part drives the loaders, so every color and size of the style
                    // is merged, not just the requested color.
                    ds.StyleInEshop.Merge(GetDTStyleInEshopByStyleID(styleID, marketID, langID), true);
                    ds.ColorsInEshop.Merge(GetDTColorsInEshopByStyleID(styleID, marketID, langID), true);
                    ds.SizesInEshop.Merge(GetDTSizesInEshopByStyleID(styleID, marketID, langID), true);
                    ds.StyleAttribute.Merge(GetStyleAttribute(styleID, marketID), true);
                    ds.ProductAttribute.Merge(GetDTProductAttribute(marketID, styleID), true);
                    ds.BackOrderProduct.Merge(GetDTBackOrderProduct(marketID, styleID), true);
                }
                // Package rows are added only when includePackage is true. Price and on-hand are
                // always filled.
                if (includePackage) FillStylePackage(ref ds, marketID, userLevelID, langID);
                FillPrice(ref ds, marketID, userLevelID);
                FillOnhand(ref ds, marketID);
                SaveObjToCache(tempKey, ds);
            }
            return ds;
        }

        /// <summary>
        /// Builds a set that holds only StyleInEshop rows for the given style-color items, using
        /// the same 11-plus-2 character item layout as GetDSByItems, and then attaches package
        /// data.
        /// </summary>
        public ProductDS GetPackageDSByItems(System.Collections.Generic.List<string> styleColorItems, string marketID, string langID, string userLevelID)
        {
            string tempKey = ClassKey + ".GetPackageDSByItems__" + string.Join("|", styleColorItems.ToArray()) + "__" + marketID + "__" + langID + "__" + userLevelID;
            ProductDS ds = (ProductDS)LoadObjFromCache(tempKey);
            if (ds == null)
            {
                ds = new ProductDS();
                string styleID = string.Empty;
                string colorID = string.Empty;
                for (int i = 0; i < styleColorItems.Count; i++)
                {
                    styleID = styleColorItems[i].Substring(0, 11);
                    colorID = styleColorItems[i].Substring(11, 2);
                    ds.StyleInEshop.Merge(GetDTStyleInEshopByStyleID(styleID, marketID, langID), true);
                }
            }
            // FillStylePackage sits outside the miss branch, so it runs on every call: on a set
            // loaded from the cache as well as on a freshly built one. This method does not save
            // the built set.
            FillStylePackage(ref ds, marketID, userLevelID, langID);
            return ds;
        }

        /// <summary>
        /// 把商品放到購物車
        /// </summary>
        public ProductDS GetDSByItems(System.Collections.Generic.List<string> styleColorItems, string marketID, string langID, string userLevelID)
        {
            // The body matches the five-argument overload with includePackage set to true. Its key
            // has no include-flag segment, so the two overloads keep separate cache entries for
            // the same items.
            string tempKey = ClassKey + ".GetDSByItems__" + string.Join("|", styleColorItems.ToArray()) + "__" + marketID + "__" + langID + "__" + userLevelID;
            ProductDS ds = (ProductDS)LoadObjFromCache(tempKey);
            if (ds == null)
            {
                ds = new ProductDS();
                string styleID = string.Empty;
                string colorID = string.Empty;
                for (int i = 0; i < styleColorItems.Count; i++)
                {
                    styleID = styleColorItems[i].Substring(0, 11);
                    colorID = styleColorItems[i].Substring(11, 2);
                    ds.StyleInEshop.Merge(GetDTStyleInEshopByStyleID(styleID, marketID, langID), true);
                    ds.ColorsInEshop.Merge(GetDTColorsInEshopByStyleID(styleID, marketID, langID), true);
                    ds.SizesInEshop.Merge(GetDTSizesInEshopByStyleID(styleID, marketID, langID), true);
                    ds.StyleAttribute.Merge(GetStyleAttribute(styleID, marketID), true);
                    ds.ProductAttribute.Merge(GetDTProductAttribute(marketID, styleID), true);
                    ds.BackOrderProduct.Merge(GetDTBackOrderProduct(marketID, styleID), true);
                }
                FillStylePackage(ref ds, marketID, userLevelID, langID);
                FillPrice(ref ds, marketID, userLevelID);
                FillOnhand(ref ds, marketID);
                SaveObjToCache(tempKey, ds);
            }
            return ds;
        }

        /// <summary>
        /// 更具關鍵字搜尋，如果Result大於1筆不顯示詳細資料
        /// </summary>
        /// <param name="keyword">關鍵字</param>
        /// <param name="marketID">國別</param>
        /// <returns>ProductDS.StyleInEshopDataTable</returns>
        public ProductDS GetDSBySearchStyles(string keyword, string marketID, string langID, string userLevelID)
        {
            ProductDS ds = null;
            // The raw keyword is part of the key, so each distinct search string is cached
            // separately.
            string tempKey = ClassKey + ".GetDSBySearchStyles__" + keyword + "__" + marketID + "__" + langID + "__" + userLevelID;
            ds = (ProductDS)LoadObjFromCache(tempKey);
            if (ds == null)
            {
                ds = new ProductDS();
                // Styles come from the keyword search first, and details are loaded only for the
                // styles found. Unlike the item loaders, no StyleAttribute or BackOrderProduct
                // rows are merged here.
                ds.StyleInEshop.Merge(GetDTStyleInEshopBySearch(keyword, marketID, langID));
                foreach (ProductDS.StyleInEshopRow rowProduct in ds.StyleInEshop)
                {
                    ds.ColorsInEshop.Merge(GetDTColorsInEshopByStyleID(rowProduct.StyleID, marketID, langID), true);
                    ds.SizesInEshop.Merge(GetDTSizesInEshopByStyleID(rowProduct.StyleID, marketID, langID), true);
                    ds.ProductAttribute.Merge(GetDTProductAttribute(marketID, rowProduct.StyleID),true);
                }
                FillStylePackage(ref ds, marketID, userLevelID, langID);
                FillPrice(ref ds, marketID, userLevelID);
                FillOnhand(ref ds, marketID);
                SaveObjToCache(tempKey, ds);
            }
            return ds;
        }

        /// <summary>
        /// 更具Skun查詢
        /// </summary>
        /// <param name="skunID">Skun編號</param>
        /// <param name="marketID">國別</param>
        /// <returns>ProductDS.StyleInEshopDataTable</returns>
        /// <param name="langID">語系</param>
        public ProductDS GetDSBySkun(string skunID, string marketID, string langID)
        {
            // Delegates with an empty userLevelID and ignoreTigerInfo false, so the Tiger system
            // tables are included.
            return GetDSBySkun(skunID, marketID, langID,string.Empty,false);
        }

        /// <summary>
        /// 更具Skun查詢
        /// </summary>
        /// <param name="skunID">Skun編號</param>
        /// <param name="marketID">國別</param>
        /// <returns>ProductDS.StyleInEshopDataTable</returns>
        /// <param name="langID">語系</param>
        /// <param name="ignoreTigerInfo">忽略是否有TigerInfo資料</param>
        public ProductDS GetDSBySkun(string skunID, string marketID, string langID, string userLevelID, bool ignoreTigerInfo)
        {
            ProductDS ds = null;
            // ignoreTigerInfo is in the key because it changes which tables the cached set
            // contains.
            string tempKey = ClassKey + ".GetDSBySkun__" + skunID + "__" + marketID + "__" + langID + "__" + userLevelID + "__" + ignoreTigerInfo.ToString();
            ds = (ProductDS)LoadObjFromCache(tempKey);
            if (ds == null)
            {
                ds = new ProductDS();
                // A skun ID splits into style (characters 0 to 10), color (11 and 12) and size (13
                // and 14). For example, "ABCDEFGHIJK0712" gives style "ABCDEFGHIJK", color "07"
                // and size "12". Fewer than 15 characters makes Substring throw
                // ArgumentOutOfRangeException.
                ProductDS.ProductSkunRow skunRow = ds.ProductSkun.NewProductSkunRow();
                skunRow.ProductID = skunID;
                skunRow.StyleID = skunID.Substring(0, 11);
                skunRow.ColorID = skunID.Substring(11, 2);
                skunRow.SizeID = skunID.Substring(13, 2);
                ds.ProductSkun.AddProductSkunRow(skunRow);
                // The style is read back from the single row just added, so it always equals the
                // first 11 characters of skunID.
                string styleID = ((ProductDS.ProductSkunRow)ds.ProductSkun.Rows[0]).StyleID;
                // The style table is loaded twice when it has rows: once here to test whether the
                // style exists in the shop, and again for the merge below.
                if (GetDTStyleInEshopByStyleID(styleID, marketID, langID).Rows.Count > 0)
                {
                    ds.StyleInEshop.Merge(GetDTStyleInEshopByStyleID(styleID, marketID, langID));
                    ds.ColorsInEshop.Merge(GetDTColorsInEshopByStyleID(styleID, marketID, langID));
                    ds.SizesInEshop.Merge(GetDTSizesInEshopByStyleID(styleID, marketID, langID));
                    ds.ProductAttribute.Merge(GetDTProductAttribute(marketID, styleID), true);
                    // ExistsInEshop records on the ProductSkun table whether the shop style,
                    // color, size and attribute tables were filled, so callers can check it
                    // instead of counting rows.
                    ds.ProductSkun.ExistsInEshop = true;
                }
                else
                {
                    ds.ProductSkun.ExistsInEshop = false;
                }
                // The Tiger system tables are merged whether or not the style exists in the shop,
                // unless ignoreTigerInfo is set.
                if (!ignoreTigerInfo)
                {
                    ds.StyleDescripstionInTigerSystem.Merge(GetProductByStyleInTiger(styleID, marketID));
                    ds.ColorsInTigerSystem.Merge(GetProductByColorsInTiger(styleID));
                    ds.SizesInTigerSystem.Merge(GetProductBySizesInTiger(styleID));
                }
                // Only the price fill runs here. No package or on-hand fill is applied to skun
                // sets.
                FillPrice(ref ds, marketID, userLevelID);
                SaveObjToCache(tempKey, ds);
            }
            return ds;
        }

        /// <summary>
        /// 商品促銷價格的ProductDS
        /// </summary>
        /// <param name="packageID">促銷代號</param>
        /// <param name="marketID">國別</param>
        /// <param name="langID">語系</param>
        public ProductDS GetDSByStylePackage(string packageID, string marketID, string levelID, string langID)
        {
            ProductDS ds = null;
            // levelID and langID are in the key because the package header loader receives both.
            string tempKey = ClassKey + ".GetDSByStylePackage__" + packageID + "__" + marketID + "__" + levelID + "__" + langID;
            ds = (ProductDS)LoadObjFromCache(tempKey);
            if (ds == null)
            {
                ds = new ProductDS();
                ds.ProductPackage.Merge(GetDTProductPackage(packageID, marketID, levelID, langID));
                ds.ProductPackageDetail.Merge(GetDTProductPackageDetail(packageID, marketID));
                // _dtB4afterPackage is an instance-wide table merged into every package set,
                // whatever packageID is requested.
                ds.BeforeAfterPackage.Merge(_dtB4afterPackage);
                SaveObjToCache(tempKey, ds);
            }
            return ds;
        }
        /// <summary>
        /// 商品促銷價格的ProductDS
        /// </summary>
        /// <param name="packageID">促銷代號</param>
        /// <param name="marketID">國別</param>
        /// <param name="langID">語系</param>
        public ProductDS GetDSByStylePackageIgnoreInventory(string packageID, string marketID, string levelID, string langID)
        {
            ProductDS ds = null;
            string tempKey = ClassKey + ".GetDSByStylePackageIgnoreInventory__" + packageID + "__" + marketID + "__" + levelID + "__" + langID;
            ds = (ProductDS)LoadObjFromCache(tempKey);
            if (ds == null)
            {
                ds = new ProductDS();
                ds.ProductPackage.Merge(GetDTProductPackage(packageID, marketID, levelID, langID));
                // The detail loader here takes only packageID, so marketID affects the header rows
                // and the cache key but not the detail rows.
                ds.ProductPackageDetail.Merge(GetDTProductPackageDetailIgnoreInventory(packageID));
                ds.BeforeAfterPackage.Merge(_dtB4afterPackage);
                SaveObjToCache(tempKey, ds);
            }
            return ds;
        }

        /// <summary>
        /// Looks up the group by primary key in the instance-wide _dtProductPackageGroup table
        /// without touching the cache. A typed FindBy method returns null when no group has that
        /// key.
        /// </summary>
        public ProductDS.ProductPackageGroupRow GetPackageGroup(string packageGroupID)
        {
            return _dtProductPackageGroup.FindByProductPackageGroup(packageGroupID);
        }

        /// <summary>
        /// 商品促銷價格的ProductDS
        /// </summary>
        /// <param name="marketID">國別</param>
        public ProductDS GetDSByStylePackage(string marketID, string langID)
        {
            // _dsStylePackage is built once per manager instance and then returned as-is. Later
            // calls therefore get the object built for the first call's marketID and langID, and
            // every caller shares that one instance.
            if (_dsStylePackage == null)
            {
                _dsStylePackage = new ProductDS();
                _dsStylePackage.ProductPackageGroup.Merge(GetDTProductPackageGroup(marketID));
                _dsStylePackage.ProductPackage.Merge(GetDTProductPackage(marketID, langID));
                // Detail rows are loaded package by package, with Merge preserving changes so
                // earlier packages' details stay intact.
                foreach (ProductDS.ProductPackageRow rowPackage in _dsStylePackage.ProductPackage)
                {
                    _dsStylePackage.ProductPackageDetail.Merge(GetDTProductPackageDetail(rowPackage.PackageID, marketID), true);
                }
            }
            return _dsStylePackage;
        }

        /// <summary>
        /// 取出創新特賣的ProductDS
        /// </summary>
        /// <param name="marketID">國別</param>
        /// <param name="langID">語系</param>
        /// <returns></returns>
        public ProductDS GetDSByCleanSale(string marketID, string langID)
        {
            ProductDS ds = null;
            // The key depends only on market and language, because clean-sale headers are not
            // filtered by user level.
            string tempKey = ClassKey + ".GetDSByCleanSale__" + marketID + "__" + langID;
            ds = (ProductDS)LoadObjFromCache(tempKey);
            if (ds == null)
            {
                ds = new ProductDS();
                ds.PremiumHeader.Merge(GetDTCleanSaleHeader(marketID));
                // FillPremiumDetail is given the set after the headers are merged. No price or
                // on-hand fill follows for clean-sale sets.
                FillPremiumDetail(ds,marketID,langID);
                SaveObjToCache(tempKey, ds);
            }
            return ds;
        }

        /// <summary>
        /// 取該業務有效日在該區間且課開放給該業務的premium ProdutDS
        /// </summary>
        /// <param name="marketID">國別</param>
        /// <param name="langID">語系</param>
        public ProductDS GetDSByPremium(string marketID, string langID, string userLevelID)
        {
            ProductDS ds = null;
            // The headers are filtered by user level, so userLevelID is part of the key.
            string tempKey = ClassKey + ".GetDSByPremium__" + marketID + "__" + langID + "__" + userLevelID;
            ds = (ProductDS)LoadObjFromCache(tempKey);
            if (ds == null)
            {
                ds = new ProductDS();
                ds.PremiumHeader.Merge(GetDTPremiumHeader(marketID, userLevelID));
                FillPremiumDetail(ds, marketID, langID);
                FillPrice(ref ds, marketID, userLevelID);
                FillOnhand(ref ds, marketID);
                SaveObjToCache(tempKey, ds);
            }
            return ds;
        }

       
        /// <summary>
        /// 取該業務能看到的特價商品
        /// </summary>
        /// <param name="amount">已符合方案的金額</param>
        /// <param name="marketID">國別</param>
        /// <param name="langID">語系</param>
        public ProductDS GetDSByPremium(string marketID, decimal amount, string langID, string userLevelID)
        {
            ProductDS ds = null;
            // decimal.ToString keeps the value's scale, so 100m and 100.00m give "100" and
            // "100.00" and therefore separate cache entries.
            string tempKey = ClassKey + ".GetDSByPremium__" + marketID + "__" + amount.ToString() + "__" + langID + "__" + userLevelID;
            ds = (ProductDS)LoadObjFromCache(tempKey);
            if (ds == null)
            {
                ds = new ProductDS();
                ds.PremiumHeader.Merge(GetDTPremiumHeader(marketID, amount, userLevelID));
                FillPremiumDetail(ds, marketID, langID);
                // This overload fills prices but not on-hand quantities.
                FillPrice(ref ds, marketID, userLevelID);
                SaveObjToCache(tempKey, ds);
            }
            return ds;
        }

        /// <summary>
        /// 取該業務能看到的特價商品(依特價方案代號)
        /// </summary>
        /// <param name="marketID">國別</param>
        /// <param name="langID">語系</param>
        public ProductDS GetDSByPremium(Guid presentGUID, string marketID, string langID, string userLevelID)
        {
            ProductDS ds = null;
            // The headers depend only on the GUID. Market and language still enter the key because
            // the detail, price and on-hand fills use them.
            string tempKey = ClassKey + ".GetDSByPremium__" + presentGUID.ToString() + "__" + marketID + "__" + langID + "__" + userLevelID;
            ds = (ProductDS)LoadObjFromCache(tempKey);
            if (ds == null)
            {
                ds = new ProductDS();
                ds.PremiumHeader.Merge(GetDTPremiumHeader(presentGUID));
                FillPremiumDetail(ds, marketID, langID);
                FillPrice(ref ds, marketID, userLevelID);
                FillOnhand(ref ds, marketID);
                SaveObjToCache(tempKey, ds);
            }
            return ds;
        }

        public ProductDS GetDSFavor(string sex, string title, string nation, decimal monthInCome, string marry, string education, DateTime birthDay, string marketID, string langID, int cityID, string userLevelID)
        {
            ProductDS ds = null;
            // Every profile field is in the key, so a change in any one of them, including a
            // different birthDay time part, produces a separate cache entry.
            string tempKey = ClassKey + ".GetDSFavor__" + sex + "__" + title + "__" + nation + "__" + monthInCome.ToString() + "__" + marry + "__" + education + "__" + birthDay.ToString() + "__" + marketID + "__" + langID + "__" + cityID.ToString() + "__" + userLevelID;
            ds = (ProductDS)LoadObjFromCache(tempKey);
            if (ds == null)
            {
                ds = new ProductDS();
                ds.Favor.Merge(GetFavor(sex, title, nation, monthInCome, marry, education, birthDay, cityID));
                // exeData holds the StyleIDs already expanded, so each style's color, style and
                // attribute rows are merged at most once per call.
                System.Collections.Hashtable exeData = new System.Collections.Hashtable();
                foreach (ProductDS.FavorRow row in ds.Favor)
                {
                    //用來確認有做出來的商品才拿來設定為顯示的資料
                    if (!exeData.ContainsKey(row.StyleID))
                    {
                        // Selects the on-hand rows for this favor row's exact market, style and
                        // color. Only styles with such rows are shown.
                        ProductDS.ProductOnhandRow[] onhandRow = (ProductDS.ProductOnhandRow[])GetDTProductOnhand(row.StyleID, marketID).Select("MarketID='" + marketID + "' And StyleID='" + row.StyleID + "' And ColorID='" + row.ColorID + "'");
                        if (onhandRow != null && onhandRow.Length > 0)
                        {
                            ds.ColorsInEshop.Merge(GetDTColorsInEshopByStyleID(row.StyleID, marketID, langID));
                            ds.StyleInEshop.Merge(GetDTStyleInEshopByStyleID(row.StyleID, marketID, langID));
                            ds.ProductAttribute.Merge(GetDTProductAttribute(marketID, row.StyleID), true);
                            // A style is marked only after one of its colors has on-hand rows. If
                            // the first favor row's color has none, later rows of the same style
                            // with another color are still tested.
                            exeData.Add(row.StyleID, row.StyleID);
                        }
                    }
                }
                FillPrice(ref ds, marketID, userLevelID);
                FillOnhand(ref ds, marketID);
                SaveObjToCache(tempKey, ds);
            }
            return ds;
        }

        /// <summary>
        /// Same flow as the profile overload above, but GetFavor is also narrowed by styleID and
        /// colorID, and both values are added to the key.
        /// </summary>
        public ProductDS GetDSFavor(string sex, string title, string nation, decimal monthInCome, string marry, string education, DateTime birthDay, string marketID, string langID, int cityID, string styleID, string colorID, string userLevelID)
        {
            ProductDS ds = null;
            string tempKey = ClassKey + ".GetDSFavor__" + sex + "__" + title + "__" + nation + "__" + monthInCome.ToString() + "__" + marry + "__" + education + "__" + birthDay.ToString() + "__" + marketID + "__" + langID + "__" + cityID.ToString() + "__" + styleID + "__" + colorID + "__" + userLevelID;
            ds = (ProductDS)LoadObjFromCache(tempKey);
            if (ds == null)
            {
                ds = new ProductDS();
                ds.Favor.Merge(GetFavor(sex, title, nation, monthInCome, marry, education, birthDay, cityID, styleID, colorID));
                System.Collections.Hashtable exeData = new System.Collections.Hashtable();
                foreach (ProductDS.FavorRow row in ds.Favor)
                {
                    //用來確認有做出來的商品才拿來設定為顯示的資料
                    if (!exeData.ContainsKey(row.StyleID))
                    {
                        ProductDS.ProductOnhandRow[] onhandRow = (ProductDS.ProductOnhandRow[])GetDTProductOnhand(row.StyleID, marketID).Select("MarketID='" + marketID + "' And StyleID='" + row.StyleID + "' And ColorID='" + row.ColorID + "'");
                        if (onhandRow != null && onhandRow.Length > 0)
                        {
                            ds.ColorsInEshop.Merge(GetDTColorsInEshopByStyleID(row.StyleID, marketID, langID));
                            ds.StyleInEshop.Merge(GetDTStyleInEshopByStyleID(row.StyleID, marketID, langID));
                            ds.ProductAttribute.Merge(GetDTProductAttribute(marketID, row.StyleID), true);
                            exeData.Add(row.StyleID, row.StyleID);
                        }
                    }
                }
                FillPrice(ref ds, marketID, userLevelID);
                FillOnhand(ref ds, marketID);
                SaveObjToCache(tempKey, ds);
            }
            return ds;
        }

        public ProductDS GetDSFavorByNew(string parentCategoryID, string marketID, string langID, string userLevelID)
        {
            // Passes string.Empty as the brand, which selects the brandless query in the overload
            // below.
            return GetDSFavorByNew(parentCategoryID, string.Empty, marketID, langID, userLevelID);
        }

        public ProductDS GetDSFavorByNew(string parentCategoryID, string brandID, string marketID, string langID, string userLevelID)
        {
            string tempKey = ClassKey + ".GetDSFavorByNew__" + parentCategoryID + "__" + brandID + "__" + marketID + "__" + langID + "__" + userLevelID;
            ProductDS ds = (ProductDS)LoadObjFromCache(tempKey);
            if (ds == null)
            {
                ds = new ProductDS();
                // The brand is compared with string.Empty, so a null brandID takes the brand
                // branch. GetDSByProductCategory, by contrast, treats null as empty.
                if (brandID == string.Empty)
                {
                    ds.Favor.Merge(GetFavorByNew(parentCategoryID, marketID));
                }
                else
                {
                    ds.Favor.Merge(GetFavorByNew(parentCategoryID, brandID, marketID));
                }
                System.Collections.Hashtable exeData = new System.Collections.Hashtable();
                foreach (ProductDS.FavorRow row in ds.Favor)
                {
                    //用來確認有做出來的商品才拿來設定為顯示的資料
                    if (!exeData.ContainsKey(row.StyleID))
                    {
                        // Same stock test as GetDSFavor: a style is expanded only when its favor
                        // color has on-hand rows in this market.
                        ProductDS.ProductOnhandRow[] onhandRow = (ProductDS.ProductOnhandRow[])GetDTProductOnhand(row.StyleID, marketID).Select("MarketID='" + marketID + "' And StyleID='" + row.StyleID + "' And ColorID='" + row.ColorID + "'");
                        if (onhandRow != null && onhandRow.Length > 0)
                        {
                            ds.StyleInEshop.Merge(GetDTStyleInEshopByStyleID(row.StyleID, marketID, langID));
                            ds.ColorsInEshop.Merge(GetDTColorsInEshopByStyleID(row.StyleID, marketID, langID));
                            ds.ProductAttribute.Merge(GetDTProductAttribute(marketID, row.StyleID), true);
                            exeData.Add(row.StyleID, row.StyleID);
                        }
                    }
                }
                FillPrice(ref ds, marketID, userLevelID);
                FillOnhand(ref ds, marketID);
                SaveObjToCache(tempKey, ds);
            }
            return ds;
        }

        /// <summary>
        /// Loads favor rows for one product category, keeps only styles with stock for the listed
        /// color, fills price and on-hand, and attaches the market's category table.
        /// </summary>
        public ProductDS GetDSFavorByCategory(string productCategoryID, string marketID, string langID, string userLevelID)
        {
            string tempKey = ClassKey + ".GetDSFavorByCategory__" + productCategoryID + "__" + marketID + "__" + langID + "__" + userLevelID;
            ProductDS ds = (ProductDS)LoadObjFromCache(tempKey);
            if (ds == null)
            {
                ds = new ProductDS();
                ds.Favor.Merge(GetFavor(productCategoryID, marketID));
                System.Collections.Hashtable exeData = new System.Collections.Hashtable();
                foreach (ProductDS.FavorRow row in ds.Favor)
                {
                    //用來確認有做出來的商品才拿來設定為顯示的資料
                    if (!exeData.ContainsKey(row.StyleID))
                    {
                        // Each StyleID is checked for stock only until one of its colors passes.
                        // After that, exeData skips the style's remaining favor rows.
                        ProductDS.ProductOnhandRow[] onhandRow = (ProductDS.ProductOnhandRow[])GetDTProductOnhand(row.StyleID, marketID).Select("MarketID='" + marketID + "' And StyleID='" + row.StyleID + "' And ColorID='" + row.ColorID + "'");
                        if (onhandRow != null && onhandRow.Length > 0)
                        {
                            ds.StyleInEshop.Merge(GetDTStyleInEshopByStyleID(row.StyleID, marketID, langID));
                            ds.ColorsInEshop.Merge(GetDTColorsInEshopByStyleID(row.StyleID, marketID, langID));
                            ds.ProductAttribute.Merge(GetDTProductAttribute(marketID, row.StyleID), true);
                            exeData.Add(row.StyleID, row.StyleID);
                        }
                    }
                }
                FillPrice(ref ds, marketID, userLevelID);
                FillOnhand(ref ds, marketID);
                // The category table is merged after the fills and is not filtered by
                // productCategoryID, so the whole market's category rows come with every set.
                ds.ProductCategoryInEshop.Merge(GetDTProductCategoryInEshop(marketID));
                SaveObjToCache(tempKey, ds);
            }
            return ds;
        }
        #endregion

        #region ProductPackage
        /// <summary>
        /// 依過濾條件顯示ProductPackageDataTable
        /// </summary>
        /// <param name="marketID">國別</param>
        /// <param name="filter">過濾條件：KeyLook,NewStyle,N1..N4</param>
        /// <param name="packagegroup">PakageGruop</param>
        /// <returns></returns>
        public ProductDS.ProductPackageDataTable GetPackageDTByFilter(string marketID, string filter, string level, string packagegroup, string langID)
        {
            // The key covers every argument, including level and an explicit packagegroup, so the
            // same filter with a different group is cached separately.
            string tempKey = ClassKey + ".GetKeyLookByParentCategory__" + marketID + "__" + filter + "__" + level + "__" + packagegroup + "__" + langID;
            ProductDS.ProductPackageDataTable dt = (ProductDS.ProductPackageDataTable)LoadObjFromCache(tempKey);
            if (dt == null)
            {
                dt = new ProductDS.ProductPackageDataTable();
                string packageGroup = string.Empty;
                // With no group given, every group in the market whose Filter column equals filter
                // is used.
                if (string.IsNullOrEmpty(packagegroup))
                {
                    ProductDS.ProductPackageGroupDataTable dtGroup = GetDTProductPackageGroup(marketID);
                    // Groups are ordered newest CreateDate first, which fixes the order of names
                    // in the list built below.
                    ProductDS.ProductPackageGroupRow[] rowGroup = (ProductDS.ProductPackageGroupRow[])dtGroup.Select("Filter = '" + filter + "'", "CreateDate Desc");
                    foreach (ProductDS.ProductPackageGroupRow row in rowGroup)
                    {
                        // Names are joined with "','" so that wrapping the result in ('...') forms
                        // a DataTable IN list. For example, groups G1 and G2 give "G1','G2", which
                        // becomes "('G1','G2')".
                        if (packageGroup.Equals(string.Empty))
                            packageGroup = row.ProductPackageGroup;
                        else
                            packageGroup = packageGroup + "','" + row.ProductPackageGroup;
                    }
                }
                else
                    packageGroup = packagegroup;

                ProductDS.ProductPackageDataTable dtPackage = GetDTProductPackage(marketID, langID);
                // When no group matched, nothing is selected and the empty table is still cached
                // below.
                if (!string.IsNullOrEmpty(packageGroup))
                {
                    string packageID = string.Empty;
                    // _dtPackageRef links groups to further package IDs. Those IDs are collected
                    // in PackageID order and joined the same way as the group names.
                    ProductDS.PackageRefrenceRow[] dr = (ProductDS.PackageRefrenceRow[])_dtPackageRef.Select("PackageGroupID in ('" + packageGroup + "')", "PackageID");
                    foreach (ProductDS.PackageRefrenceRow row in dr)
                    {
                        if (packageID.Equals(string.Empty))
                            packageID = row.PackageID;
                        else
                            packageID = packageID + "','" + row.PackageID;
                    }
                    // A package qualifies when its own group is in the list or when a group
                    // references its PackageID. The second condition is added only if any
                    // reference was found.
                    string filters = "ProductPackageGroup in ('" + packageGroup + "')";
                    if (!packageID.Equals(string.Empty))
                        filters = filters + " or PackageID in ('" + packageID + "')";
                    // Matching packages are imported in descending ProductPackageGroup order, so
                    // the table keeps that order.
                    ProductDS.ProductPackageRow[] rs = (ProductDS.ProductPackageRow[])dtPackage.Select(filters, "ProductPackageGroup Desc");
                    foreach (ProductDS.ProductPackageRow row in rs)
                    {
                        // A row passes when its Level is blank or equals level, and then only if
                        // level is empty or the row's Description differs from it. With level ""
                        // only blank-level rows pass. With level "A", a row with Level "A" and
                        // Description "X" is kept, and one with Description "A" is dropped.
                        if (row.Level.Trim().Equals(string.Empty) || row.Level == level)
                        {
                            if (level.Length <= 0 || row.Description != level)
                            {
                                dt.ImportRow(row);
                            }
                        }
                    }
                }
                // The table is cached even when it is empty.
                SaveObjToCache(tempKey, dt);
            }
            return dt;
        }
        #endregion
    }
}
