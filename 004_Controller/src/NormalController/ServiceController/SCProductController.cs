/*
 * Serves the product pages by passing each request to ProductManager, and a few others to
 * EventLogManager, ConfiguationManager and ReportManager, for the current market, language and
 * customer level. Most methods are one-line pass-throughs. The rest work on the tables they get
 * back: they sum stock rows, pick a default colour, read a package's group filter, or build a
 * size-chart content key. Some methods filter a table with a DataTable.Select expression. Those
 * methods first run every string value through EscapeFilterValue, so that quotes in IDs keep the
 * expression valid.
 */
namespace Tiger.EShop.Controller.NormalController.ServiceController
{
    using System;
    using System.Collections.Generic;
    using System.Data;
    using System.Linq;
    using Tiger.EShop.Controller;
    using Tiger.EShop.Entity;
    using Tiger.EShop.BusinessLogic;

    /// <summary>
    /// 查看产品信息服务
    /// </summary>
    public class SCProductController : BaseNormalController
    {
        /// <summary>
        /// 获得产品预览数据
        /// </summary>
        /// <param name="categoryID"></param>
        /// <returns></returns>
        public ProductDS GetPreviewData(string categoryID)
        {
            return ProductManager.Instance.GetPreviewDataFromDB(categoryID);
        }

        /// <summary>
        /// 通过分类ID获取分类DataTable
        /// </summary>
        /// <param name="categoryID">分类ID</param>
        /// <param name="usecache">是否使用缓存</param>
        /// <returns>分类DataTable</returns>
        public ProductDS.CategoryDataTable GetCategoryTable(string categoryID, bool usecache)
        {
            ProductManager mgr = ProductManager.Instance;
            // UseCache is set on the manager before the fetch, so the caller's choice applies to
            // this category query.
            mgr.UseCache = usecache;
            return mgr.GetDTCategory(CurrentMarketID, categoryID, CurrentLanguage);
        }

        /// <summary>
        /// 通过分类ID获取分类DataTable
        /// </summary>
        /// <param name="categoryID">分类ID</param>
        /// <returns>分类DataTable</returns>
        public ProductDS.CategoryDataTable GetCategoryTable(string categoryID)
        {
            // This overload always asks for the cached category table.
            return GetCategoryTable(categoryID, true);
        }

        /// <summary>
        /// 获得套系主题的搭配衬衣和搭配饰品
        /// </summary>
        /// <param name="topicid"></param>
        /// <returns></returns>
        public ProductDS.BeforeAfterPackageDataTable GetBeforeAfterPackageByTopic(Guid topicid)
        {
            return ProductManager.Instance.GetBeforeAfterPackageByTopicID(topicid);
        }
        /// <summary>
        /// 获得指定照片ID内的组合信息
        /// </summary>
        /// <param name="photoid"></param>
        /// <returns></returns>
        public ProductDS.PackagePhotoDataTable GetPackagePhotoByPhotoID(Guid photoid)
        {
            return ProductManager.Instance.GetPackagePhotoByPhotoID(photoid);
        }
        /// <summary>
        /// 获得产品
        /// </summary>
        /// <param name="categoryID"></param>
        /// <param name="brandID"></param>
        /// <returns></returns>
        public ProductDS GetProductsInCategory(string categoryID, string brandID)
        {
            // This overload always asks for the cached product set.
            return GetProductsInCategory(categoryID, brandID, true);
        }

        /// <summary>
        /// 获得产品
        /// </summary>
        /// <param name="categoryID"></param>
        /// <param name="brandID"></param>
        /// <param name="usecache"></param>
        /// <returns></returns>
        public ProductDS GetProductsInCategory(string categoryID, string brandID, bool usecache)
        {
            ProductManager mgr = ProductManager.Instance;
            // The order matters here: UseCache is set first, then ReloadProductCategory runs, and
            // only then does the query run, so the query sees the refreshed category data under
            // the chosen cache mode.
            mgr.UseCache = usecache;
            mgr.ReloadProductCategory();
            // The result is scoped by the category and brand IDs plus the current market, language
            // and customer level.
            ProductDS ds = mgr.GetDSByProductCategory(categoryID, brandID, CurrentMarketID, CurrentLanguage, CustomerLevelID);

            return ds;
        }

        /// <summary>
        /// 根据关键字搜索SKUNBR
        /// </summary>
        /// <param name="keyWord"></param>
        /// <returns></returns>
        public ProductDS Search(string keyWord)
        {
            // The keyword is passed unchanged, together with the current market, language and
            // customer level.
            ProductDS ds = ProductManager.Instance.GetDSBySearchStyles(keyWord, CurrentMarketID, CurrentLanguage, CustomerLevelID);
            return ds;
        }

        /// <summary>
        /// 获得产品
        /// </summary>
        /// <param name="styleID">款号</param>
        /// <returns></returns>
        public ProductDS GetProductByStyle(string styleID)
        {
            ProductDS ds = ProductManager.Instance.GetDSByStyleInEshop(styleID, CurrentMarketID, CurrentLanguage, CustomerLevelID);
            return ds;
        }

        /// <summary>
        /// 获得指定搭配id的组件款式
        /// </summary>
        /// <param name="styleID"></param>
        /// <returns></returns>
        public ProductDS GetProductByStyleSimple(string styleID)
        {
            // Unlike GetProductByStyle, this call passes no customer level, only the style, market
            // and language.
            ProductDS ds = ProductManager.Instance.GetDSByStyleInEshopByID(styleID, CurrentMarketID, CurrentLanguage);
            return ds;
        }

        /// <summary>
        /// 获得keylook
        /// </summary>
        /// <param name="styleID"></param>
        /// <returns></returns>
        public ProductDS GetKeyLooksByStyle(string styleID)
        {
            ProductDS ds = ProductManager.Instance.GetKeyLookByStyle(CurrentMarketID, styleID, CustomerLevelID, CurrentLanguage);
            return ds;
        }

        /// <summary>
        /// 获得袋子列表
        /// </summary>
        /// <param name="filter"></param>
        /// <returns></returns>
        public ProductDS.ProductPackageDataTable GetPackageDTByFilter(string filter, string packagegroup)
        {
            // The manager takes its arguments in a different order from this method: market,
            // filter, customer level, package group, language.
            return ProductManager.Instance.GetPackageDTByFilter(CurrentMarketID,  filter, CustomerLevelID,  packagegroup,  CurrentLanguage);
        }

        /// <summary>
        /// 获得指定售卖单元的款物信息，包括款物类型GoodsWuType
        /// </summary>
        /// <param name="items">SKU-CDE</param>
        /// <returns></returns>
        public ProductDS GetProductByItems(List<string> items)
        {
            ProductDS ds = ProductManager.Instance.GetDSByItems(items, CurrentMarketID, CurrentLanguage, CustomerLevelID);
            return ds;
        }

        /// <summary>
        /// 获得指定售卖单元的款物信息，包括款物类型GoodsWuType
        /// </summary>
        /// <param name="items">SKU-CDE</param>
        /// <returns></returns>
        public ProductDS GetProductByItems(List<string> items, bool includepackage)
        {
            // Same as the one-argument overload, except that includepackage is passed through to
            // decide whether package items are part of the result.
            ProductDS ds = ProductManager.Instance.GetDSByItems(items, CurrentMarketID,CurrentLanguage , includepackage, CustomerLevelID);
            return ds;
        }

        /// <summary>
        /// 获得组合信息
        /// </summary>
        /// <param name="packageID"></param>
        /// <returns></returns>
        public ProductDS GetPackage(string packageID)
        {
            ProductDS ds = ProductManager.Instance.GetDSByStylePackage(packageID, CurrentMarketID, CustomerLevelID, CurrentLanguage);
            return ds;
        }

        /// <summary>
        /// 获得版本日期内所有组合信息
        /// </summary>
        /// <returns></returns>
        public ProductDS GetPackage()
        {
            // With no package ID, the manager returns every package for the current market and
            // language; GetRelaPackages relies on this full set.
            ProductDS ds = ProductManager.Instance.GetDSByStylePackage(CurrentMarketID, CurrentLanguage);
            return ds;
        }

        /// <summary>
        /// 获得风格组件过滤器条件
        /// </summary>
        /// <param name="packageID"></param>
        /// <returns></returns>
        public string GetPackageParentFilter(string packageID)
        {
            string parentFilter = string.Empty;
            ProductDS.ProductPackageDataTable dtPackage = ProductManager.Instance.GetDTProductPackage(packageID, CurrentMarketID, CustomerLevelID, CurrentLanguage);
            // The filter is read only when the package ID resolves to exactly one row; zero or
            // several rows leave the result as an empty string.
            if (dtPackage.Count == 1)
            {
                // The group ID is trimmed before the lookup, and a group that is not found also
                // yields an empty string.
                ProductDS.ProductPackageGroupRow rowGroup = ProductManager.Instance.GetPackageGroup(dtPackage[0].ProductPackageGroup.Trim());
                if (rowGroup != null)
                {
                    // The returned filter is trimmed, so padded database values come back without
                    // their spaces.
                    parentFilter = rowGroup.Filter.Trim();
                }
            }
            return parentFilter;
        }

        /// <summary>
        /// 获得风格组合的分组ID
        /// </summary>
        /// <param name="packageID"></param>
        /// <returns></returns>
        public string GetPackageGroupID(string packageID)
        {
            string groupID = string.Empty;
            ProductDS.ProductPackageDataTable dtPackage = ProductManager.Instance.GetDTProductPackage(packageID,  CurrentMarketID, CustomerLevelID, CurrentLanguage);
            // As in GetPackageParentFilter, only a single matching package yields its trimmed
            // group ID; otherwise the result is empty.
            if (dtPackage.Count == 1)
            {
                groupID = dtPackage[0].ProductPackageGroup.Trim();
            }
            return groupID;
        }

        /// <summary>
        /// 获得风格组合的分组信息
        /// </summary>
        /// <param name="groupID"></param>
        /// <returns></returns>
        public ProductDS.ProductPackageGroupRow GetPackageGroup(string groupID)
        {
            return ProductManager.Instance.GetPackageGroup(groupID);
        }

        /// <summary>
        /// 获得组合信息，忽略库存
        /// </summary>
        /// <param name="packageID"></param>
        /// <returns></returns>
        public ProductDS GetPackageIgnoreInventory(string packageID)
        {
            ProductDS ds = ProductManager.Instance.GetDSByStylePackageIgnoreInventory(packageID, CurrentMarketID, CustomerLevelID, CurrentLanguage);
            return ds;
        }

        /// <summary>
        /// 获得风格传来的Type,判断性别
        /// </summary>
        /// <param name="styleID"></param>
        /// <returns></returns>
        public string GetSizeMeasurement(string styleID)
        {
            ProductDS ds = ProductManager.Instance.GetDSStyleAttribute(styleID, CurrentMarketID, CurrentLanguage);
            // FindByStyleID returns null when the style has no attribute row, and the default code
            // below then stands.
            ProductDS.StyleAttributeRow styleAttribute = ds.StyleAttribute.FindByStyleID(styleID);
            // The gender code is "1" unless the attribute says WOMEN, so missing styles and
            // unknown genders are treated the same as MEN.
            string gender = "1";
            if (styleAttribute != null)
            {
                // ToUpper makes the match case-insensitive; for example, a Gender value of "Women"
                // gives "0".
                switch (styleAttribute.Gender.ToUpper())
                {
                    case "MEN":
                        gender = "1";
                        break;
                    case "WOMEN":
                        gender = "0";
                        break;
                    default:
                        gender = "1";
                        break;
                }
            }
            // The content key combines the first four characters of styleID with the gender code;
            // a styleID shorter than four characters makes Substring throw
            // ArgumentOutOfRangeException.
            string contentName = ConfiguationManager.Instance.GetHtmlContent(CurrentBrandID, CurrentMarketID, "SIZE_MEASURE_" + styleID.Substring(0, 4) + "_" + gender);
            // Example: for styleID "12345678" with Gender "MEN", the key is "SIZE_MEASURE_1234_1";
            // it is returned only if that content is non-blank, otherwise an empty string is
            // returned.
            if (contentName.Trim() != "")
            {
                return "SIZE_MEASURE_" + styleID.Substring(0, 4) + "_" + gender;
            }
            else
            {
                return "";
            }
        }

        /// <summary>
        /// 获得赠品
        /// </summary>
        /// <returns></returns>
        public ProductDS GetPremium()
        {
            ProductDS ds = ProductManager.Instance.GetDSByPremium(CurrentMarketID, CurrentLanguage, CustomerLevelID);
            return ds;
        }

        /// <summary>
        /// 根据赠品ID获得赠品
        /// </summary>
        /// <param name="premiumGUID"></param>
        /// <returns></returns>
        public ProductDS GetPremium(Guid premiumGUID)
        {
            return ProductManager.Instance.GetDSByPremium(premiumGUID, CurrentMarketID, CurrentLanguage, CustomerLevelID);
        }

        /// <summary>
        /// 计算款色ID
        /// </summary>
        /// <param name="styleID"></param>
        /// <param name="groupID"></param>
        /// <param name="selectColor"></param>
        /// <returns></returns>
        public string GetProductStyleColor(string styleID, string groupID, string selectColor)
        {
            string color = selectColor;
            // A colour the caller already chose wins outright; selectColor must not be null,
            // because Length is read on it.
            if (color.Length > 0)
            {
                return color;
            }
            else
            {
                ProductDS ds = ProductManager.Instance.GetDSByStyleInEshop(styleID, CurrentMarketID, CurrentLanguage, CustomerLevelID);
                // The style is looked up in the same scoped set that GetProductByStyle returns.
                ProductDS.StyleInEshopRow rowStyle = ds.StyleInEshop.FindByStyleID(styleID);
                if (rowStyle != null)
                {
                    ProductDS.ColorsInEshopRow[] rowsColor = rowStyle.GetColorsInEshopRows();
                    // If the style has colour rows, the first one is used; if it has none, the
                    // style's DefaultColor is used.
                    if (rowsColor.Length > 0)
                    {
                        color = rowsColor[0].ColorID;

                    }
                    else
                    {
                        color = rowStyle.DefaultColor;
                    }
                }
                // When the style is not found, the original empty selectColor is returned.
                return color;
            }
        }

        /// <summary>
        /// 获得商品详细信息
        /// </summary>
        /// <param name="productID"></param>
        /// <returns></returns>
        public ProductDS GetDSProductInformation(string productID)
        {
            // The fifth argument is false here, while the two-argument overload passes true.
            return ProductManager.Instance.GetDSBySkun(productID, CurrentMarketID, CurrentLanguage, CustomerLevelID, false);
        }

        /// <summary>
        /// 获得商品详细信息，忽略Tigernumber
        /// </summary>
        /// <param name="productID"></param>
        /// <returns></returns>
        public ProductDS GetDSProductInformation(string productID, bool ignoreTigerInfo)
        {
            return ProductManager.Instance.GetDSBySkun(productID, CurrentMarketID, CurrentLanguage, CustomerLevelID, true);
        }

        /// <summary>
        /// 记录查看产品事件
        /// </summary>
        public void LogClickProduct(Guid customer, Guid machineGUID, string toobjid, int torefid, string fromobjid, int fromrefid, string ip)
        {
            // EventLogManager takes ip before fromrefid, which is the reverse of this method's
            // parameter order.
            EventLogManager.Instance.LogClickProduct(customer, machineGUID, toobjid, torefid, fromobjid, ip, fromrefid);
        }

        /// <summary>
        /// 获得品牌描述
        /// </summary>
        /// <param name="brandID"></param>
        /// <returns></returns>
        public string GetBrandDescription(string brandID)
        {
            string desc = string.Empty;
            // The match is exact and case-sensitive; any code not listed returns an empty string.
            switch (brandID)
            {
                case "BLS":
                    desc = "B S X";
                    break;
                case "GIC":
                    desc = "SELBEVO Concepts";
                    break;
                case "GIM":
                    desc = "SELBEVO | MEN";
                    break;
                case "GIO":
                    desc = "SELBEVO";
                    break;
                case "GIR":
                    desc = "SELBEVO | girls";
                    break;
                case "KID":
                    desc = "SELBEVO Junior";
                    break;
                case "LAD":
                    desc = "selbevo/ladies";
                    break;
                case "TOB":
                    desc = "SELBEVO WOMEN";
                    break;
            }
            return desc;
        }

        /// <summary>
        /// 获得款物品牌名称
        /// </summary>
        /// <param name="styleID"></param>
        /// <returns></returns>
        public string GetSimplyBrandName(string styleID)
        {
            // The brand is chosen from the first two characters of styleID, so styleID needs at
            // least two characters or Substring throws.
            switch (styleID.Substring(0, 2))
            {
                case "01":
                    return GetLangResource("String_selbevo");
                case "02":
                    return "selbevo/ladies";
                case "03":
                    // For "03", two language resources are joined with no separator between them.
                    return GetLangResource("String_selbevo") + GetLangResource("String_Kids");
                case "04":
                    return "BSX";
                default:
                    return "";
            }
        }

        /// <summary>
        /// 获得库存
        /// </summary>
        /// <param name="styleID"></param>
        /// <returns></returns>
        public int GetInventory(string styleID)
        {
            int onhand = 0;
            ProductDS.ProductOnhandDataTable dt = ProductManager.Instance.GetDTProductOnhand(styleID, CurrentMarketID);
            // The stock of every row for the style in the current market is added up; for example,
            // rows of 3 and 5 give 8. An empty table gives 0.
            foreach (ProductDS.ProductOnhandRow row in dt) onhand = onhand + row.Onhand;
            return onhand;
        }

        /// <summary>
        /// 获得库存
        /// </summary>
        /// <param name="styleID"></param>
        /// <param name="colorID"></param>
        /// <returns></returns>
        public int GetInventory(string styleID, string colorID)
        {
            int onhand = 0;
            ProductDS.ProductOnhandDataTable dt = ProductManager.Instance.GetDTProductOnhand(styleID, CurrentMarketID);
            // The colour is escaped before it goes into the Select expression; for example, O'Neil
            // becomes O''Neil, which keeps the quoted literal intact.
            ProductDS.ProductOnhandRow[] rows = (ProductDS.ProductOnhandRow[])dt.Select("ColorID='" + EscapeFilterValue(colorID) + "'");
            foreach (ProductDS.ProductOnhandRow row in rows) onhand = onhand + row.Onhand;
            return onhand;
        }

        /// <summary>
        /// 获得指定尺码的库存
        /// </summary>
        /// <param name="styleID"></param>
        /// <param name="sizeID"></param>
        /// <returns></returns>
        public int GetInventoryBySize(string styleID, string sizeID)
        {
            int onhand = 0;
            ProductDS.ProductOnhandDataTable dt = ProductManager.Instance.GetDTProductOnhand(styleID, CurrentMarketID);
            // Same summation as the colour overload, but the rows are filtered on SizeID instead.
            ProductDS.ProductOnhandRow[] rows = (ProductDS.ProductOnhandRow[])dt.Select("SizeID='" + EscapeFilterValue(sizeID) + "'");
            foreach (ProductDS.ProductOnhandRow row in rows) onhand = onhand + row.Onhand;
            return onhand;
        }

        /// <summary>
        /// 获得库存
        /// </summary>
        /// <param name="styleID"></param>
        /// <param name="colorID"></param>
        /// <param name="sizeID"></param>
        /// <returns></returns>
        public int GetInventory(string styleID, string colorID, string sizeID)
        {
            int onhand = 0;
            ProductDS.ProductOnhandDataTable dt = ProductManager.Instance.GetDTProductOnhand(styleID, CurrentMarketID);
            // This is a primary-key lookup on market, style, colour and size, so at most one row
            // counts; a missing combination gives 0.
            ProductDS.ProductOnhandRow row = dt.FindByMarketIDStyleIDColorIDSizeID(CurrentMarketID, styleID, colorID, sizeID);
            if (row != null) onhand = row.Onhand;
            return onhand;
        }

        /// <summary>
        /// 获得款色报表
        /// </summary>
        /// <param name="styleID"></param>
        /// <returns></returns>
        public string[] GetStyleColorReport(string styleID, string colorID, string fromobj, int frommaster)
        {
            string[] ret = null;
            // The report table is fetched by fromobj and frommaster, and then searched by style
            // and colour.
            ReportDS.StyleColorReportDataTable dt = ReportManager.Instance.GetDTStyleColorReport( fromobj, frommaster);
            ReportDS.StyleColorReportRow row = dt.FindByStyleIDColorID(styleID, colorID);
            if (row != null)
            {
                // Informations is split on semicolons; for example, "a;b;c" gives three entries.
                // When no row matches, null is returned, not an empty array.
                ret = row.Informations.Split(Convert.ToChar(";"));
            }
            return ret;
        }

        /// <summary>
        /// 获得相关组合
        /// </summary>
        /// <param name="packageID"></param>
        /// <returns></returns>
        public ProductDS.ProductPackageRow[] GetRelaPackages(string packageID)
        {
            // The full package set for the market and language is needed, because related packages
            // are found by group within it.
            ProductDS ds = ProductManager.Instance.GetDSByStylePackage(CurrentMarketID, CurrentLanguage);
            ProductDS.ProductPackageRow row = ds.ProductPackage.FindByPackageID(packageID);
            // An unknown package ID gives an empty array rather than null.
            if (row == null) return new ProductDS.ProductPackageRow[0];
            // This selects the other packages in the same ProductPackageGroup; the PackageID<>
            // condition leaves out the package that was asked for.
            ProductDS.ProductPackageRow[] rows = (ProductDS.ProductPackageRow[])ds.ProductPackage.Select("ProductPackageGroup='" + EscapeFilterValue(row.ProductPackageGroup) + "' And PackageID<>'" + EscapeFilterValue(row.PackageID) + "'");
            return rows;
        }

        /// <summary>
        /// 获得产品厚度信息
        /// </summary>
        /// <returns></returns>
        public ProductDS GetThicknessMaster()
        {
            return ProductManager.Instance.GetThicknessMaster();
        }

        /// <summary>
        /// 获得默认的分类
        /// </summary>
        /// <param name="parentCategory"></param>
        /// <param name="styleID"></param>
        /// <param name="colorID"></param>
        /// <returns></returns>
        public ProductDS GetDefaultCategory(string parentCategory, string styleID, string colorID)
        {
            return ProductManager.Instance.GetDSDefaultCategory(parentCategory, styleID, colorID, CurrentMarketID, CurrentLanguage);
        }

        /// <summary>
        /// 获得默认的分类
        /// </summary>
        /// <param name="parentCategory"></param>
        /// <param name="styleID"></param>
        /// <param name="colorID"></param>
        /// <returns></returns>
        public ProductDS.DefaultCategoryRow GetDefaultCateRow(string parentCategory, string styleID, string colorID)
        {
            ProductDS.DefaultCategoryRow[] rows = ProductManager.Instance.GetDefaultCategoryRows(parentCategory, styleID, colorID);
            // Only the first default-category row is returned; a null or empty result from the
            // manager gives null.
            if (rows != null && rows.Length > 0) return rows[0];
            return null;
        }

        /// <summary>
        /// 获得款物数量组合成套传来的单价
        /// </summary>
        /// <param name="PrimaryStyle"></param>
        /// <param name="style"></param>
        /// <returns></returns>
        public decimal GetTogetherPriceByStyleLevel(string brand, string market, string level, string PrimaryStyle, string style, ref decimal discount, ref bool isexist)
        {
            ProductDS.TogetherPriceDataTable dt = ProductManager.Instance.GetDTTogetherPriceByStyleLevel(brand, market, PrimaryStyle, level);
            isexist = false;
            // isexist becomes true if any row for PrimaryStyle has a positive UpdateDiscount or
            // UpdatePrice, whatever the value of style.
            ProductDS.TogetherPriceRow[] rows = (ProductDS.TogetherPriceRow[])dt.Select("PrimaryStyle='" + EscapeFilterValue(PrimaryStyle) + "' and (UpdateDiscount > 0 or UpdatePrice > 0)");
            if (rows.Length > 0) isexist = true;
            // The price comes from the exact PrimaryStyle and style pair. discount is assigned
            // only when that pair exists, so otherwise the caller's value is left unchanged and 0
            // is returned.
            ProductDS.TogetherPriceRow row = dt.FindByPrimaryStyleTogetherStyle(PrimaryStyle, style);
            if (row != null)
            {
                discount = row.UpdateDiscount;
                return row.UpdatePrice;
            }
            else return 0;
        }

        /// <summary>
        /// 获得产品到货时间
        /// </summary>
        /// <param name="style"></param>
        /// <param name="region"></param>
        /// <returns></returns>
        public ProductDS.ProductReceiveTimeDataTable GetProductReceiveTimeByStyle(string style, string region)
        {
            return ProductManager.Instance.GetDTProductReceiveTime(style, region);
        }

        /// <summary>
        /// 判断款号是否属于SizeWizard产品
        /// </summary>
        /// <param name="styleID"></param>
        /// <returns></returns>
        public bool SizeWizad(string styleID)
        {
            bool result = false;
            ProductDS.StyleFitDataTable dt = ProductManager.Instance.GetDTStyleFitByStyleID(styleID, CurrentMarketID);
            // The style counts only if it has exactly one fit row.
            if (dt.Count == 1)
            {
                int fitid = dt[0].FitID;
                ProductDS.FitMasterRow rowMaster = ProductManager.Instance.GetDTFitMaster().FindByID(fitid);
                if (rowMaster != null)
                {
                    // The fit's master name must contain "V2"; Contains is case-sensitive, so "v2"
                    // does not match.
                    if (rowMaster.Name.Contains("V2"))
                    {
                        result = true;
                    }
                }
            }
            return result;
        }

        /// <summary>
        /// 转义筛选表达式中的字符串值
        /// </summary>
        /// <param name="value"></param>
        /// <returns></returns>
        private static string EscapeFilterValue(string value)
        {
            // Every single quote is doubled so the value can sit inside a quoted literal of a
            // DataTable.Select expression; null is passed through unchanged.
            return value == null ? null : value.Replace("'", "''");
        }
    }
}
