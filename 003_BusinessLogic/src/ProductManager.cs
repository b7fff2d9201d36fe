/*
 * Serves product, style, package and price data to the shop's business layer by reading typed
 * ProductDS table adapters and a keyed object cache. A set of static DataTables is loaded once per
 * process by LoadProductCategory. That load runs from the Instance getter when any of six of those
 * tables is still null, and RefreshAllProductCategory empties and reloads them all under the
 * shared padlock. Per-request lookups share one pattern: build a key that starts with ClassKey,
 * try LoadObjFromCache, and on a null result fill a new table or dataset and store it with
 * SaveObjToCache. Some lookups filter the static tables with DataTable.Select and copy the matches
 * with ImportRow, while the GetDS methods assemble several tables into one ProductDS.
 */
using System;
using System.Data;
using System.Data.Common;
using System.Data.SqlClient;
using System.Web.Security;
using Tiger.EShop.Entity;
using ProductDSTableAdapters = Tiger.EShop.Entity.ProductDSTableAdapters;
using System.Web.Caching;
using Tiger.Common;

namespace Tiger.EShop.BusinessLogic
{
    /// <summary>
    /// 负责处理所有产品,搭配的业务逻辑
    /// </summary>
    public partial class ProductManager : BusinessLogicManager 
    {
        /// <summary>
        /// Process-wide tables shared by every caller of this manager. LoadProductCategory replaces
        /// them with fresh adapter results. GetBeforeAfterPackageByTopicID and
        /// GetPackagePhotoByPhotoID read them directly, so they must be loaded before those methods
        /// run.
        /// </summary>
        private static ProductDS.ProductCategoryInEshopDataTable _dtProductCate;
        private static ProductDS.ProductPackageGroupDataTable _dtProductPackageGroup;
        private static ProductDS.ProductMenuGroupDataTable _dtProductMenu;
        private static ProductDS.StyleInEshopDataTable _dtStyleInEshopByOnhand;
        private static ProductDS.StyleAttributeDataTable _dtStyleAttributes;
        /// <summary>
        /// In the code shown this is only ever set to null, at the end of LoadProductCategory.
        /// </summary>
        private static ProductDS _dsStylePackage;
        private static ProductDS.BeforeAfterPackageDataTable _dtB4afterPackage;
        private static ProductDS.PackagePhotoDataTable _dtPackagePhoto;
        private static ProductDS.PackageRefrenceDataTable _dtPackageRef;
        private static ProductDS.DefaultCategoryDataTable _dtDefaultCategory;
        private static ProductDS.LoadAllBetterTogetherDataTable _dtAllBetterTogetther;
        private static ProductDS.PriceDataTable _dtPrice;

        #region Singleton Object

        public static ProductManager Instance
        {

            // Double-checked locking: the outer null check skips the lock once the singleton
            // exists, and the second check under padlock stops two threads that both saw null from
            // each creating an instance. The static tables are loaded before the instance is
            // assigned, so a caller never receives the instance while those tables are still null.
            get
            {
                if (instance == null)
                {
                    lock (padlock)
                    {
                        if (instance == null)
                        {
                            // Only six of the static tables are tested here, but if any of them is
                            // null, LoadProductCategory reloads the whole set, including the menu,
                            // package, photo, reference and better-together tables.
                            if (_dtProductCate == null ||
                                _dtProductPackageGroup == null ||
                                _dtDefaultCategory == null ||
                                _dtPrice == null ||
                                _dtStyleInEshopByOnhand == null ||
                                _dtStyleAttributes == null)
                            {
                                ProductManager.LoadProductCategory();
                            }

                            instance = new ProductManager();
                        }
                    }
                }

                return instance;
            }
        }
        
        public static ProductManager Instance1
        {
            // Takes the lock on every call and never loads the static tables, so code using this
            // property depends on Instance or RefreshAllProductCategory having loaded them first.
            get
            {
                lock (padlock)
                {
                    if (instance == null)
                    {
                        if (instance == null)
                        {
                            instance = new ProductManager();
                        }
                    }
                    return instance;
                }
            }
        }

        #endregion

        #region Property

        /// <summary>
        /// Reads and writes _usecache; ReloadProductCategory reloads only when this is false.
        /// </summary>
        public bool UseCache
        {
            get { return _usecache; }
            set { _usecache = value; }
        }
        #endregion

        #region Class Method

        /// <summary>
        ///  重新刷新product category
        /// </summary>
        public void ReloadProductCategory()
        {
            // With caching on, this call does nothing. With caching off, the category table is
            // cleared and every static table is reloaded. Unlike RefreshAllProductCategory, it
            // does not take padlock.
            if (!_usecache)
            {
                _dtProductCate = null;
                ProductManager.LoadProductCategory();
            }
        }

        /// <summary>
        ///  清空并重新加载所有产品分类数据
        /// </summary>
        public static void RefreshAllProductCategory()
        {
            // Holding padlock keeps this from running alongside the first Instance call, which
            // loads the same static fields.
            lock (padlock)
            {
                if (_dtProductCate != null)
                {
                    // Delete marks each row and AcceptChanges then removes the marked rows, so the
                    // old table objects are emptied in place. Anyone still holding a reference to
                    // one of them sees an empty table rather than old rows. The same two steps
                    // repeat for each static table that has been loaded; null ones are skipped.
                    foreach (ProductDS.ProductCategoryInEshopRow r in _dtProductCate)
                    {
                        r.Delete();
                    }
                    _dtProductCate.AcceptChanges();
                }

                if (_dtProductPackageGroup != null)
                {
                    foreach (ProductDS.ProductPackageGroupRow r in _dtProductPackageGroup)
                    {
                        r.Delete();
                    }
                    _dtProductPackageGroup.AcceptChanges();
                }

                if (_dtProductMenu != null)
                {
                    foreach (ProductDS.ProductMenuGroupRow r in _dtProductMenu)
                    {
                        r.Delete();
                    }
                    _dtProductMenu.AcceptChanges();
                }

                if (_dtB4afterPackage != null)
                {
                    foreach (ProductDS.BeforeAfterPackageRow r in _dtB4afterPackage)
                    {
                        r.Delete();
                    }
                    _dtB4afterPackage.AcceptChanges();
                }

                if (_dtPackagePhoto != null)
                {
                    foreach (ProductDS.PackagePhotoRow r in _dtPackagePhoto)
                    {
                        r.Delete();
                    }
                    _dtPackagePhoto.AcceptChanges();
                }

                if (_dtPackageRef != null)
                {
                    foreach (ProductDS.PackageRefrenceRow r in _dtPackageRef)
                    {
                        r.Delete();
                    }
                    _dtPackageRef.AcceptChanges();
                }

                if (_dtDefaultCategory != null)
                {
                    foreach (ProductDS.DefaultCategoryRow r in _dtDefaultCategory)
                    {
                        r.Delete();
                    }
                    _dtDefaultCategory.AcceptChanges();
                }

                if (_dtAllBetterTogetther != null)
                {
                    foreach (ProductDS.LoadAllBetterTogetherRow r in _dtAllBetterTogetther)
                    {
                        r.Delete();
                    }
                    _dtAllBetterTogetther.AcceptChanges();
                }

                if (_dtPrice != null)
                {
                    foreach (ProductDS.PriceRow r in _dtPrice)
                    {
                        r.Delete();
                    }
                    _dtPrice.AcceptChanges();
                }

                if (_dtStyleInEshopByOnhand != null)
                {
                    foreach (ProductDS.StyleInEshopRow r in _dtStyleInEshopByOnhand)
                    {
                        r.Delete();
                    }
                    _dtStyleInEshopByOnhand.AcceptChanges();
                }

                if (_dtStyleAttributes != null)
                {
                    foreach (ProductDS.StyleAttributeRow r in _dtStyleAttributes)
                    {
                        r.Delete();
                    }
                    _dtStyleAttributes.AcceptChanges();
                }                
                // Assigns newly loaded tables to every static field, so the emptied objects are no
                // longer referenced by these fields.
                LoadProductCategory();
            }
        }

        /// <summary>
        ///  重新刷新product category
        /// </summary>
        protected static void LoadProductCategory()
        {            
            #region Market Setting

            // Market and brand come from application settings, so one process serves a single
            // market and brand, and every static table below is queried with them.
            string market = Tiger.EShop.BusinessLogic.Properties.Settings.Default.RunningMarket;
            string brand = Tiger.EShop.BusinessLogic.Properties.Settings.Default.RunningBrand;

            #endregion

            ProductDSTableAdapters.ProductCategoryInEshopTableAdapter pctAdapt = new Tiger.EShop.Entity.ProductDSTableAdapters.ProductCategoryInEshopTableAdapter();
            _dtProductCate = pctAdapt.GetDataOnHand(market);

            ProductDSTableAdapters.ProductPackageGroupTableAdapter pgAdapt = new Tiger.EShop.Entity.ProductDSTableAdapters.ProductPackageGroupTableAdapter();
            _dtProductPackageGroup = pgAdapt.GetData(market);

            ProductDSTableAdapters.ProductMenuGroupTableAdapter pmAdapt = new Tiger.EShop.Entity.ProductDSTableAdapters.ProductMenuGroupTableAdapter();
            _dtProductMenu = pmAdapt.GetDataByMarketID(market);

            // Rewrites menu rows in memory only. A row whose trimmed TagID is "000030" and whose
            // RowIndex is 99 becomes TagID "000210" with RowIndex 1. With RowIndex 100 it becomes
            // "000220" with RowIndex 1. Rows with any other RowIndex keep their tag.
            foreach (ProductDS.ProductMenuGroupRow pmr in _dtProductMenu)
            {
                if (pmr.TagID.Trim() == "000030")
                {
                    if (pmr.RowIndex == 99)
                    {
                        pmr.TagID = "000210";
                        pmr.RowIndex = 1;
                    }
                    if (pmr.RowIndex == 100)
                    {
                        pmr.TagID = "000220";
                        pmr.RowIndex = 1;
                    }
                }
            }

            // Commits the in-memory edits so the rewritten rows read as Unchanged rather than
            // Modified.
            _dtProductMenu.AcceptChanges();

            ProductDSTableAdapters.BeforeAfterPackageTableAdapter b4AfterPackageAdapt = new Tiger.EShop.Entity.ProductDSTableAdapters.BeforeAfterPackageTableAdapter();
            _dtB4afterPackage = b4AfterPackageAdapt.GetData(market, brand);

            ProductDSTableAdapters.PackagePhotoTableAdapter packagePhotoAdapt = new Tiger.EShop.Entity.ProductDSTableAdapters.PackagePhotoTableAdapter();
            _dtPackagePhoto = packagePhotoAdapt.GetData();

            ProductDSTableAdapters.PackageRefrenceTableAdapter packageRefAdapt = new Tiger.EShop.Entity.ProductDSTableAdapters.PackageRefrenceTableAdapter();
            _dtPackageRef = packageRefAdapt.GetDataByMarketID(market);

            ProductDSTableAdapters.DefaultCategoryTableAdapter defaultCateAdapt = new Tiger.EShop.Entity.ProductDSTableAdapters.DefaultCategoryTableAdapter();
            // Passes an empty string as the language ID. The price query below likewise gets an
            // empty string for the user level.
            _dtDefaultCategory = defaultCateAdapt.GetDataByLangIDAndMarketID(string.Empty, market);

            ProductDSTableAdapters.LoadAllBetterTogetherTableAdapter dthatOne = new Tiger.EShop.Entity.ProductDSTableAdapters.LoadAllBetterTogetherTableAdapter();
            _dtAllBetterTogetther = dthatOne.GetData(market);

            ProductDSTableAdapters.PriceTableAdapter priceAdapt = new Tiger.EShop.Entity.ProductDSTableAdapters.PriceTableAdapter();
            _dtPrice = priceAdapt.GetDataSpecifyLevelPriceByOnhandAndUserLevel(market, string.Empty);

            // Maps the running market to a language code for the style table: "CN" gives "SC",
            // "HK" and "TW" give "TC", and any other market, for example "SG", gives "EN". The
            // initial "SC" is always overwritten by the switch.
            string language = "SC";
            switch (market)
            {
                case "CN":
                    language = "SC";
                    break;
                case "HK":
                    language = "TC";
                    break;
                case "TW":
                    language = "TC";
                    break;
                default:
                    language = "EN";
                    break;
            }
            _dtStyleInEshopByOnhand = GetStaticDTStyleInEshopByOnhand(market, language);
            _dtStyleAttributes = GetAllStyleAttributebyOnhand(market);
            // Cleared on every reload, together with the other static fields.
            _dsStylePackage = null;
        }
        #endregion

        /// <summary>
        /// Every cache key in this class starts with this value, which is the base key plus "." and
        /// _classid. Entries from this manager therefore stay apart from those of other managers
        /// sharing the cache.
        /// </summary>
        protected override string ClassKey
        {
            get
            {
                return base.ClassKey + "." + _classid;
            }
        }

        public ProductDS.ProductReceiveTimeDataTable GetDTProductReceiveTime(string styleid, string region)
        {
            ProductDS.ProductReceiveTimeDataTable result = null;
            // Keyed by style and region, so each pair gets its own entry.
            string key = ClassKey + ".GetDTProductReceiveTime__" + styleid + "__" + region;
            result = (ProductDS.ProductReceiveTimeDataTable)LoadObjFromCache(key);
            if (null == result)
            {
                result = new ProductDS.ProductReceiveTimeDataTable();
                Tiger.EShop.Entity.ProductDSTableAdapters.ProductReceiveTimeTableAdapter adapt = new Tiger.EShop.Entity.ProductDSTableAdapters.ProductReceiveTimeTableAdapter();
                // A successful fill is cached even when it returns no rows. If Fill or the cache
                // save throws, an empty table is returned without being cached, so the next call
                // queries the database again.
                try
                {
                    adapt.Fill(result, styleid, region);
                    this.SaveObjToCache(key, result);
                }
                catch
                {
                    result = new ProductDS.ProductReceiveTimeDataTable();
                }
            }
            return result;
        }

        /// <summary>
        /// 通过主搭配编号查询该搭配的cross sell价格，如果没有，使用原价
        /// </summary>
        /// <param name="primarystyl"></param>
        /// <returns>TogetherPriceDataTable表</returns>
        public ProductDS.TogetherPriceDataTable GetDTTogetherPriceByStyleLevel(string brand, string market, string primarystyl, string level)
        {
            ProductDS.TogetherPriceDataTable result = null;
            string key = ClassKey + ".GetTogetherPriceByStyleLevel__" + brand + "__" + market + "__" + primarystyl + "__" + level;
            result = (ProductDS.TogetherPriceDataTable)LoadObjFromCache(key);
            if (null == result)
            {
                result = new ProductDS.TogetherPriceDataTable();
                // FillByPrimaryStyle takes level before the primary style, which is the reverse of
                // this method's parameter order. Any adapter exception reaches the caller, and an
                // empty result is cached just like a full one.
                Tiger.EShop.Entity.ProductDSTableAdapters.TogetherPriceTableAdapter adapt = new Tiger.EShop.Entity.ProductDSTableAdapters.TogetherPriceTableAdapter();

                //根据授权的市场分类过滤
                adapt.FillByPrimaryStyle(result, brand, market, level, primarystyl);

                this.SaveObjToCache(key, result);
            }
            return result;
        }

        /// <summary>
        /// 通过/// 根据款式ID获取Suggest Product
        /// </summary>
        /// <param name="channel">频道descode>0000</param>
        /// <param name="style">款式</param>
        /// <param name="level">价格</param>
        /// <returns>SuggestStyleDataTable</returns> 
        public ProductDS.SuggestStyleDataTable GetDTSuggestStyleByStyle(string channel, string style, string level)
        {
            ProductDS.SuggestStyleDataTable result = null;
            // The key is built from style and level. channel must be a decimal integer string:
            // int.Parse throws FormatException for other text and ArgumentNullException for null.
            string key = ClassKey + ".GetDTSuggestStyleByStyle__" + style + "__" + level;
            result = (ProductDS.SuggestStyleDataTable)LoadObjFromCache(key);
            if (null == result)
            {
                result = new ProductDS.SuggestStyleDataTable();
                Tiger.EShop.Entity.ProductDSTableAdapters.SuggestStyleTableAdapter adapt = new Tiger.EShop.Entity.ProductDSTableAdapters.SuggestStyleTableAdapter();
                adapt.Fill(result, int.Parse(channel), style, level);
                this.SaveObjToCache(key, result);
            }
            return result;
        }

        /// <summary>
        /// 通过/// 根据款式ID获取Hot Sell Style Product
        /// </summary>
        /// <param name="channel">频道descode>0000</param>
        /// <param name="style">款式</param>
        /// <param name="level">价格</param>
        /// <returns>SuggestStyleDataTable</returns> 
        public ProductDS.HotSaleStyleDataTable GetDTHotSaleStyleByStyle(string channel, string style, string level)
        {
            ProductDS.HotSaleStyleDataTable result = null;
            // Same pattern as GetDTSuggestStyleByStyle, but against the hot-sale adapter: keyed by
            // style and level, with channel parsed by int.Parse.
            string key = ClassKey + ".GetDTHotSaleStyleByStyle__" + style + "__" + level;
            result = (ProductDS.HotSaleStyleDataTable)LoadObjFromCache(key);
            if (null == result)
            {
                result = new ProductDS.HotSaleStyleDataTable();
                Tiger.EShop.Entity.ProductDSTableAdapters.HotSaleStyleTableAdapter adapt = new Tiger.EShop.Entity.ProductDSTableAdapters.HotSaleStyleTableAdapter();
                adapt.Fill(result, int.Parse(channel), style, level);
                this.SaveObjToCache(key, result);
            }
            
            return result;
        }

        /// <summary>
        /// 返回推荐产品
        /// </summary>
        /// <param name="style">款式</param>
        /// <param name="color">颜色</param>
        /// <param name="level">价格</param>
        /// <returns>SuggestStyleDataTable</returns> 
        public ProductDS.HotSaleStyleDataTable GetDTSuggestStyle(string style, string color, string level)
        {
            ProductDS.HotSaleStyleDataTable result = null;

            // Uses FillBySuggestStyle on the hot-sale adapter, keyed by style, color and level, so
            // the result holds HotSaleStyle rows.
            string key = ClassKey + ".GetDTSuggestStyle" + style + "__" + color + "__" + level;
            result = (ProductDS.HotSaleStyleDataTable)LoadObjFromCache(key);
            if (null == result)
            {
                result = new ProductDS.HotSaleStyleDataTable();
                Tiger.EShop.Entity.ProductDSTableAdapters.HotSaleStyleTableAdapter adapt = new Tiger.EShop.Entity.ProductDSTableAdapters.HotSaleStyleTableAdapter();
                adapt.FillBySuggestStyle(result, style, color, level);
                this.SaveObjToCache(key, result);
            }
            return result;
        }

        public ProductDS GetPreviewDataFromDB(string categoryID)
        {
            ProductDS result = null;

            // Not cached: every call runs the EShopOffice_LoadCacheData procedure on
            // DBClient.ConnectionString, with categoryID as @key and null replaced by an empty
            // string. The returned bytes are deserialized into a whole ProductDS. If GetScalar
            // returns null, the method returns null.
            string connectionString = DBClient.ConnectionString;   // 办公室的缓存数据: 商店数据库 (设置 EshopDBConnectionString)            
            string sql = "EShopOffice_LoadCacheData @key";
            SqlParameter[] parameters = new SqlParameter[] { new SqlParameter("@key", (object)categoryID ?? string.Empty) };

            byte[] b = (byte[])DBClient.GetScalar(sql, parameters, connectionString);

            if (b != null) result = (ProductDS)SysUtil.DeserializeDataSet<ProductDS>(b);

            return result;
        }

        /// <summary>
        /// 根据产品分类获取产品列表
        /// </summary>
        /// <returns></returns>
        public ProductDS.CategoryDataTable GetPreviewCategory(string key)
        {
            // Runs the same procedure as GetPreviewDataFromDB, but against this fixed connection
            // string instead of DBClient.ConnectionString. The bytes are deserialized as a single
            // CategoryDataTable rather than a ProductDS. Null bytes give null, and nothing is
            // cached.
            string connectionString = "server=db-server.example;User ID=<db-user>;Password=<db-password>;database=eshop;Connection Timeout=1200;max pool size=5000;";

            string sql = "EShopOffice_LoadCacheData @key";
            SqlParameter[] parameters = new SqlParameter[] { new SqlParameter("@key", (object)key ?? string.Empty) };

            ProductDS.CategoryDataTable result = null;
            byte[] b = (byte[])DBClient.GetScalar(sql, parameters, connectionString);

            if (b != null) result = (ProductDS.CategoryDataTable)SysUtil.DeserializeObject<ProductDS.CategoryDataTable>(b);

            return result;
        }

        /// <summary>
        /// 根据topicID获取页面上产品列表
        /// </summary>
        /// <returns></returns>
        public ProductDS.BeforeAfterPackageDataTable GetBeforeAfterPackageByTopicID(Guid topicid)
        {
            ProductDS.BeforeAfterPackageDataTable result = null;
            string key = ClassKey + ".GetBeforeAfterPackageByTopicID__" + topicid.ToString();
            result = (ProductDS.BeforeAfterPackageDataTable)LoadObjFromCache(key);
            if (null == result)
            {
                result = new ProductDS.BeforeAfterPackageDataTable();
                // The row filter compares TopicID with the Guid's hyphenated string form. For
                // Guid.Empty the filter becomes an empty string, which Select treats as matching
                // every row. Either way the rows come back ordered by PackageID.
                string selstr = "TopicID='" + topicid.ToString() + "'";

                if ( topicid.Equals(Guid.Empty))
                    selstr = string.Empty;

                ProductDS.BeforeAfterPackageRow[] rs = (ProductDS.BeforeAfterPackageRow[])_dtB4afterPackage.Select(selstr, "PackageID");

                foreach (ProductDS.BeforeAfterPackageRow r1 in rs)
                {
                    // ImportRow copies each row into the new table, so the cached result and the
                    // shared static table hold separate row objects.
                    result.ImportRow(r1);
                }

                this.SaveObjToCache(key, result);
            }
            return result;
        }

        /// <summary>
        /// 根据photoid获取搭配图片信息
        /// </summary>
        /// <returns></returns>
        public ProductDS.PackagePhotoDataTable GetPackagePhotoByPhotoID(Guid photoid)
        {
            ProductDS.PackagePhotoDataTable result = null;
            string key = ClassKey + ".GetPackagePhotoByPhotoID__" + photoid.ToString();
            
            result = (ProductDS.PackagePhotoDataTable)LoadObjFromCache(key);
            if (null == result)
            {
                result = new ProductDS.PackagePhotoDataTable();

                // A non-empty ID is looked up through the photo table's primary key with
                // FindByPhotoID, while Guid.Empty copies every photo row instead. Each distinct
                // ID, including Guid.Empty for the all-photos case, gets its own cache entry.
                if (!photoid.Equals(Guid.Empty))
                {
                    ProductDS.PackagePhotoRow r1 = _dtPackagePhoto.FindByPhotoID(photoid);
                    result.ImportRow(r1);
                }
                else
                {
                    foreach (ProductDS.PackagePhotoRow r in _dtPackagePhoto.Rows)
                    {
                        result.ImportRow(r);
                    }
                }

                this.SaveObjToCache(key, result);
            }
            return result;
        }

        /// <summary>
        /// 根据Style和Level获取最近使用的数据集DataSet
        /// </summary>
        /// <param name="styleID">product style</param>
        /// <param name="level">product level</param>
        /// <returns>DataSet</returns>
        public ProductDS GetDSByStyleInEshop(string styleID, string marketID, string langID, string userLevelID)
        {
            ProductDS result = null;
            string key = ClassKey + ".GetDSByStyleInEshop__" + styleID + "__" + marketID + "__" + langID + "__" + userLevelID;
            result = (ProductDS)LoadObjFromCache(key);
            if (null == result)
            {
                // Builds the full product-page dataset for one style. The style, style attribute,
                // product attribute, attribute master, pant sticker and back-order tables are
                // always merged in. The remaining tables are added only when the style row exists.
                result = new ProductDS();

                //获取style信息
                result.StyleInEshop.Merge(GetDTStyleInEshopByStyleID(styleID, marketID, langID));
                //获取style属性
                result.StyleAttribute.Merge(GetStyleAttribute(styleID, marketID));

                //获取product属性表
                result.ProductAttribute.Merge(GetDTProductAttribute(marketID, styleID), true);

                //获取产品属性定义表
                result.ProductAttributeMaster.Merge(GetDTProductAttributeMaster());

                //获取产品pantsticker表
                result.PantSticker.Merge(GetDTPantSticker(marketID, styleID));

                //获取产品BackOrder表
                result.BackOrderProduct.Merge(GetDTBackOrderProduct(marketID, styleID));

                // Caching happens only inside this branch. A style with no StyleInEshop row
                // returns a partly filled, uncached dataset, and the getters are called again on
                // every request for it.
                if (result.StyleInEshop.Count > 0)
                {
                    result.StyleKnowledgeBase.Merge(GetDTStyleKnowledgeBase(styleID));
                    ProductDS.KnowledgeMasterDataTable kmdt = GetDTKnowledgeMaster();
                    // Each knowledge-base row pulls its master row by KnowledgeID from the full
                    // master table. IDs with no master row are skipped rather than failing.
                    foreach (ProductDS.StyleKnowledgeBaseRow skbr in result.StyleKnowledgeBase)
                    {
                        ProductDS.KnowledgeMasterRow kmr = kmdt.FindByKnowledgeID(skbr.KnowledgeID);
                        if (null != kmr)
                        {
                            result.KnowledgeMaster.ImportRow(kmr);
                        }
                    }

                    //获取专柜信息
                    result.ColorsInEshop.Merge(GetDTColorsInEshopByStyleID(styleID, marketID, langID));
                    result.SizesInEshop.Merge(GetDTSizesInEshopByStyleID(styleID, marketID, langID));
                    result.ProductOnhand.Merge(GetDTProductOnhand(styleID, marketID));

                    //获取色条钻表
                    result.ColorSeries.Merge(GetDTColorSeries());

                    //获取搭配信息
                    FillStylePackage(ref result, marketID, userLevelID, langID);

                    //获取价格表信息
                    FillPrice(ref result, marketID, userLevelID);

                    result.StyleThickness.Merge(GetDTStyleThickness(styleID, marketID));
                    this.SaveObjToCache(key, result);

                }
            }
            return result;
        }

        public ProductDS GetDSByStyleInEshopByID(string styleID, string marketID, string langID)
        {
            ProductDS result = null;
            string key = ClassKey + ".GetDSByStyleInEshopByID__" + styleID + "__" + marketID + "__" + langID;
            result = (ProductDS)LoadObjFromCache(key);
            if (null == result)
            {
                result = new ProductDS();
                // Cached even when the style is not found, so for that key an empty StyleInEshop
                // table is served from the cache.
                result.StyleInEshop.Merge(GetDTStyleInEshopByStyleID(styleID, marketID, langID));                
                this.SaveObjToCache(key, result);
            }
            return result;
        }

        public ProductDS GetDSByStyleInEshopSimple(string styleID, string marketID, string langID)
        {
            ProductDS result = null;
            string key = ClassKey + ".GetDSByStyleInEshopSimple__" + styleID + "__" + marketID + "__" + langID;
            result = (ProductDS)LoadObjFromCache(key);
            if (null == result)
            {
                result = new ProductDS();

                //获取style信息
                result.StyleInEshop.Merge(GetDTStyleInEshopByStyleID(styleID, marketID, langID));
                //获取style属性
                result.StyleAttribute.Merge(GetStyleAttribute(styleID, marketID));
                //获取产品BackOrder表
                result.BackOrderProduct.Merge(GetDTBackOrderProduct(marketID, styleID));

                // Colors and color series are added only when the style exists. Unlike
                // GetDSByStyleInEshop, the dataset is cached in both cases.
                if (result.StyleInEshop.Count > 0)
                {
                    //获取专柜信息
                    result.ColorsInEshop.Merge(GetDTColorsInEshopByStyleID(styleID, marketID, langID));
                    //获取色条钻表
                    result.ColorSeries.Merge(GetDTColorSeries());
                }
                this.SaveObjToCache(key, result);
            }
            return result;
        }


        public ProductDS GetDSByStyleInEshopByPriceandPackage(string styleID, string marketID, string langID, string userLevelID)
        {
            ProductDS result = null;
            string key = ClassKey + ".GetDSByStyleInEshopByPriceandPackage__" + styleID + "__" + marketID + "__" + langID + "__" + userLevelID;
            result = (ProductDS)LoadObjFromCache(key);
            if (null == result)
            {
                result = new ProductDS();

                //获取style信息
                result.StyleInEshop.Merge(GetDTStyleInEshopByStyleID(styleID, marketID, langID));

                FillStylePackage(ref result, marketID, userLevelID, langID);

                //获取价格表信息
                FillPrice(ref result, marketID, userLevelID);

                this.SaveObjToCache(key, result);
            }
            return result;
        }


        public ProductDS GetDSByStyleInTiger(string styleID, string marketID)
        {
            ProductDS result = null;
            string key = ClassKey + ".GetDSByStyleInTiger__" + styleID + "__" + marketID;
            result = (ProductDS)LoadObjFromCache(key);
            if (null == result)
            {
                result = new ProductDS();

                //获取搭配的Category信息
                result.StyleDescripstionInTigerSystem.Merge(GetProductByStyleInTiger(styleID, marketID));
                result.ColorsInTigerSystem.Merge(GetProductByColorsInTiger(styleID));
                result.SizesInTigerSystem.Merge(GetProductBySizesInTiger(styleID));
                this.SaveObjToCache(key, result);
            }
            return result;
        }

        public ProductDS GetDSStyleCategoryInfo(string styleID, string marketID, string langID)
        {
            ProductDS result = null;
            string key = ClassKey + ".GetDSStyleCategoryInfo__" + styleID + "__" + marketID + "__" + langID;
            result = (ProductDS)LoadObjFromCache(key);
            if (null == result)
            {
                result = new ProductDS();

                //获取style信息
                result.StyleInEshop.Merge(GetDTStyleInEshopByStyleID(styleID, marketID, langID));
                //获取style属性
                result.StyleAttribute.Merge(GetStyleAttribute(styleID, marketID));

                //获取搭配的Category信息
                FillStyleCategory(ref result, marketID, langID);

                //获取Category list
                result.Category.Merge(GetDTCategory(marketID, langID));

                this.SaveObjToCache(key, result);
            }
            return result;
        }

        private ProductDS.ColorCategoryInEshopDataTable GetDTColorsInCategoryByOnhand(string categoryID, string styleID, string colorID, string marketID)
        {
            // Narrows one category's rows to a single style and color, sorted by Sequence. It sits
            // on two cached layers: the two-argument overload filters the market-wide table by
            // category, and that table comes from GetDTColorsInCategoryByOnhandALL. For category
            // "C1", style "S1", color "R1" in market "CN", this key ends "__C1__S1__R1__CN", while
            // the overload's key ends "__C1__CN".
            string key = ClassKey + ".GetDTColorsInCategoryByOnhand__" + categoryID + "__" + styleID + "__" + colorID + "__" + marketID;
            ProductDS.ColorCategoryInEshopDataTable result = (ProductDS.ColorCategoryInEshopDataTable)LoadObjFromCache(key);
            if (null == result)
            {
                result = new ProductDS.ColorCategoryInEshopDataTable();
                ProductDS.ColorCategoryInEshopRow[] rs = (ProductDS.ColorCategoryInEshopRow[])GetDTColorsInCategoryByOnhand(categoryID, marketID).Select("StyleID='" + styleID + "' And ColorID='" + colorID + "'", "Sequence");
                foreach (ProductDS.ColorCategoryInEshopRow r1 in rs)
                {
                    result.ImportRow(r1);
                }
                this.SaveObjToCache(key, result);
            }
            return result;
        }

        /// <summary>
        ///  获取ColorCategoryInEshopDataTable表
        /// </summary>
        /// <param name="categoryID">类别编号</param>
        /// <returns>ColorCategoryInEshopDataTable表</returns>
        public ProductDS.ColorCategoryInEshopDataTable GetDTColorsInCategoryByOnhand(string categoryID, string marketID)
        {
            string key = ClassKey + ".GetDTColorsInCategoryByOnhand__" + categoryID + "__" + marketID;
            ProductDS.ColorCategoryInEshopDataTable result = (ProductDS.ColorCategoryInEshopDataTable)LoadObjFromCache(key);
            if (null == result)
            {
                result = new ProductDS.ColorCategoryInEshopDataTable();
                // Filters the market-wide on-hand table by CategoryID and copies the matches. No
                // sort order is given to Select.
                ProductDS.ColorCategoryInEshopRow[] rs = (ProductDS.ColorCategoryInEshopRow[])GetDTColorsInCategoryByOnhandALL(marketID).Select("CategoryID='" + categoryID + "'");
                foreach (ProductDS.ColorCategoryInEshopRow r1 in rs)
                {
                    result.ImportRow(r1);
                }
                this.SaveObjToCache(key, result);
            }
            return result;
        }


        private ProductDS.ColorCategoryInEshopDataTable GetDTColorsInCategoryByOnhandALL(string marketID)
        {
            string key = ClassKey + ".GetDTColorsInCategoryByOnhandALL__" + marketID;
            ProductDS.ColorCategoryInEshopDataTable result = (ProductDS.ColorCategoryInEshopDataTable)LoadObjFromCache(key);
            if (null == result)
            {
                Tiger.EShop.Entity.ProductDSTableAdapters.ColorCategoryInEshopTableAdapter adapt = new Tiger.EShop.Entity.ProductDSTableAdapters.ColorCategoryInEshopTableAdapter();
                // Loads every on-hand color-category row for a market in one query. The result is
                // saved with NotRemovable priority; both filtered overloads above read it on each
                // of their cache misses.
                result = adapt.GetDataByOnHandALL(marketID);
                this.SaveObjToCache(key, result, CacheItemPriority.NotRemovable);
            }
            return result;
        }

        /// <summary>
        ///  获取ColorCategoryInEshopDataTable表
        /// </summary>
        /// <param name="cate">类型</param>
        /// <returns>ColorCategoryInEshopDataTable表</returns>
        public ProductDS.ColorCategoryInEshopDataTable GetDTColorsInCategory(string cate, string market)
        {
            string key = ClassKey + ".GetDTColorsInCategory__" + cate + "__" + market;
            ProductDS.ColorCategoryInEshopDataTable result = (ProductDS.ColorCategoryInEshopDataTable)LoadObjFromCache(key);
            if (null == result)
            {
                Tiger.EShop.Entity.ProductDSTableAdapters.ColorCategoryInEshopTableAdapter adapt = new Tiger.EShop.Entity.ProductDSTableAdapters.ColorCategoryInEshopTableAdapter();
                // Unlike the on-hand lookups, this queries the adapter directly by category and
                // market instead of filtering a market-wide table.
                result = adapt.GetDataByCategory(cate, market);
                this.SaveObjToCache(key, result);
            }
            return result;
        }

        /// <summary>
        ///  根据类别、款式和颜色取颜色分类列表
        /// </summary>
        /// <param name="styleID">style编号</param>
        /// <returns>ColorCategoryInEshop表</returns>
        public ProductDS.ColorCategoryInEshopDataTable GetDTColorCategoryByCategory(string category, string styleID, string colorID, string marketID, string langID)
        {
            string key = ClassKey + ".GetDTColorCategoryByCategory__" + category + "__" + styleID + "__" + colorID + "__" + marketID + "__" + langID;
            ProductDS.ColorCategoryInEshopDataTable result = (ProductDS.ColorCategoryInEshopDataTable)LoadObjFromCache(key);
            if (null == result)
            {
                // Filters GetDTColorsInCategory's result by style and color, sorted by Sequence.
                // langID appears in the key but not in the query, so each language caches its own
                // copy of the same rows.
                Tiger.EShop.Entity.ProductDS.ColorCategoryInEshopRow[] rows = (Tiger.EShop.Entity.ProductDS.ColorCategoryInEshopRow[])this.GetDTColorsInCategory(category, marketID).Select("StyleID='" + styleID + "' And ColorID='" + colorID + "'", "Sequence");
                result = new Tiger.EShop.Entity.ProductDS.ColorCategoryInEshopDataTable();
                foreach (Tiger.EShop.Entity.ProductDS.ColorCategoryInEshopRow r in rows)
                {
                    result.ImportRow(r);
                }
                this.SaveObjToCache(key, result);
            }
            return result;
        }
    }
}
