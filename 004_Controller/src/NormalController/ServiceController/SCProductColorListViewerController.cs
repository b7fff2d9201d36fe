using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using Tiger.EShop.BusinessLogic;
using Tiger.EShop.Controller.NormalController;
using Tiger.EShop.Controller.NormalController.ServiceController;
using Tiger.EShop.Entity;
using Tiger.UIDLogin;

namespace Tiger.EShop.Controller.NormalController.ServiceController
{
    /// <summary>
    /// SCProductColorListViewerController Controller
    /// </summary>
    public class SCProductColorListViewerController : BaseNormalController
    {
        #region Member Variable

        int discont = -1;
        int backOrderExtraDiscount = -1;
        SCProductController _productController;
        SCSearchProductController _searchController;

        string _cacheKey = "SCProductColorListViewerController.";

        #endregion

        #region Constructor

        /// <summary>
        /// Constructor
        /// </summary>
        public SCProductColorListViewerController()
            : base()
        {
        }

        #endregion
        
        /// <summary>
        /// Get Customer Controller
        /// </summary>
        public SCCustomerController CustomerController
        {
            get
            {
                SCCustomerController c = NormalControllerFactory<SCCustomerController>.CreateController(base.CurrentMarketID, base.CurrentLanguage, base.CustomerGuid, base.PromotionCode);

                return c;
            }
        }

        #region Get Data Method

        public SCProductColorListViewerDS GetViewByNew(string parentCategoryID, string groupBy, int brandFilter, int promotionFilter, int photoFilter, int viewMode, int repeatColumn, int pageSize, int currentPageIndex, bool allowPage, out int pageCountOut)
        {
            string viewKey = _cacheKey + ".GetViewByNew__" + parentCategoryID + "__" + this.CurrentMarketID;
            bool refreshInventory = this.CheckInventoryExpire(viewKey);
            SCProductColorListViewerDS view = (SCProductColorListViewerDS)Cache.LoadObjFromCache(viewKey);

            if (view == null)
            {
                view = new SCProductColorListViewerDS();

                ProductDS.FavorDataTable favorTable = ProductManager.Instance.GetFavorByNew(parentCategoryID, this.CurrentMarketID);

                foreach (ProductDS.FavorRow row in favorTable)
                {
                    this.FillToViewer(ref view, parentCategoryID, row.StyleID, row.ColorID);
                }

                Cache.SaveObjToCache(viewKey, view);

                refreshInventory = false;
                this.SetInventoryTime(viewKey);
            }
            this.GenAllow(ref view);

            if (refreshInventory) this.SetInventoryTime(viewKey);
            
            return this.GenFiterGroupByAndPager(view, viewKey, groupBy, brandFilter, promotionFilter, photoFilter, -1, "", "", viewMode, repeatColumn, pageSize, currentPageIndex, allowPage, refreshInventory, out pageCountOut);
        }

        public SCProductColorListViewerDS GetViewByTag(Guid machineGuid, Guid customerGuid, int defaultType, string groupBy, int brandFilter, int promotionFilter, int photoFilter, int viewMode, int repeatColumn, int pageSize, int currentPageIndex, bool allowPage, out int pageCountOut)
        {
            string viewKey = _cacheKey + ".GetViewByTag__" + machineGuid.ToString() + "__" + customerGuid.ToString() + "__" + defaultType.ToString();
            bool refreshInventory = this.CheckInventoryExpire(viewKey);
            SCProductColorListViewerDS view = (SCProductColorListViewerDS)Cache.LoadObjFromCache(viewKey);

            if (view == null)
            {
                view = new SCProductColorListViewerDS();

                ProductDS.FavorDataTable favorTable = ProductManager.Instance.GetFavorByTag(machineGuid, customerGuid, defaultType, this.CurrentBrandID, this.CurrentMarketID);

                foreach (ProductDS.FavorRow row in favorTable)
                {
                    this.FillToViewer(ref view, "", row.StyleID, row.ColorID);
                }

                Cache.SaveObjToCache(viewKey, view);

                refreshInventory = false;
                this.SetInventoryTime(viewKey);
            }
            this.GenAllow(ref view);

            if ( refreshInventory ) this.SetInventoryTime(viewKey);

            return this.GenFiterGroupByAndPager(view, viewKey, groupBy, brandFilter, promotionFilter, photoFilter, -1, "", "", viewMode, repeatColumn, pageSize, currentPageIndex, allowPage, refreshInventory, out pageCountOut);
        }

        public SCProductColorListViewerDS GetViewByCategory(string CategoryID, string groupBy, int brandFilter, int promotionFilter, int photoFilter, int viewMode, int repeatColumn, int pageSize, int currentPageIndex, bool allowPage, out int pageCountOut)
        {
            return this.GetViewByCategory("", CategoryID, groupBy, brandFilter, promotionFilter, photoFilter, -1, "", viewMode, repeatColumn, pageSize, currentPageIndex, allowPage, out pageCountOut);
        }

        public SCProductColorListViewerDS GetViewByCategory(string parentCategoryID, string CategoryID, string groupBy, int brandFilter, int promotionFilter, int photoFilter, int genderFilter, string sizesFilter, string groupByFilter, int viewMode, int repeatColumn, int pageSize, int currentPageIndex, bool allowPage, out int pageCountOut)
        {
            string viewKey = _cacheKey + ".GetViewByCategory__" + parentCategoryID + "__" + CategoryID + "__" + this.CurrentMarketID + "__" + this.CurrentLanguage + "__" + sizesFilter;
            MySqlConnector.MySqlConnection conn = null;

            SCProductColorListViewerDS view = (SCProductColorListViewerDS)Cache.LoadObjFromCache(viewKey);
            bool refreshInventory = this.CheckInventoryExpire(viewKey);

            if (view == null)
            {
                view = new SCProductColorListViewerDS();
                MySqlConnector.MySqlDataAdapter adp = new MySqlConnector.MySqlDataAdapter();
                adp.SelectCommand = new MySqlConnector.MySqlCommand("Entity_ProductDS_GetProductColorLIstViewerDS");
                adp.SelectCommand.CommandType = System.Data.CommandType.StoredProcedure;
                adp.SelectCommand.CommandTimeout = 300;
                string key_name = "Tiger.EShop.Entity.Properties.Settings.EshopDBConnectionString";
                string connectionString = System.Configuration.ConfigurationManager.ConnectionStrings[key_name].ConnectionString;
                conn = new MySqlConnector.MySqlConnection(connectionString);
                adp.SelectCommand.Connection = conn;
                MySqlConnector.MySqlParameter param = adp.SelectCommand.Parameters.Add("@marketID", MySqlConnector.MySqlDbType.String, 2);
                param.Value = this.CurrentMarketID;
                param = adp.SelectCommand.Parameters.Add("@langID", MySqlConnector.MySqlDbType.String, 2);
                param.Value = this.CurrentLanguage;
                param = adp.SelectCommand.Parameters.Add("@parentCategoryID", MySqlConnector.MySqlDbType.VarChar, 8);
                param.Value = parentCategoryID;
                param = adp.SelectCommand.Parameters.Add("@categoryID", MySqlConnector.MySqlDbType.VarChar, 8);
                param.Value = CategoryID;
                param = adp.SelectCommand.Parameters.Add("@levelID", MySqlConnector.MySqlDbType.VarChar, 3);
                param.Value = this.CustomerLevelID;
                param = adp.SelectCommand.Parameters.Add("@sizeFilter", MySqlConnector.MySqlDbType.VarChar, 2);
                param.Value = sizesFilter;
                System.Data.Common.DataTableMapping tableMapping = adp.TableMappings.Add("Table", "ViewByStyle");
                tableMapping.ColumnMappings.Add("CategoryID", "CategoryID");
                tableMapping.ColumnMappings.Add("CategoryName", "CategoryName");
                tableMapping.ColumnMappings.Add("CategorySort", "CategorySort");
                tableMapping.ColumnMappings.Add("Brand", "Brand");
                tableMapping.ColumnMappings.Add("BrandName", "BrandName");
                tableMapping.ColumnMappings.Add("Gender", "Gender");
                tableMapping.ColumnMappings.Add("Sequence", "Sequence");
                tableMapping.ColumnMappings.Add("StyleID", "StyleID");
                tableMapping.ColumnMappings.Add("StyleName", "StyleName");
                tableMapping.ColumnMappings.Add("Description", "Description");
                tableMapping.ColumnMappings.Add("DefaultColor", "DefaultColor");
                tableMapping.ColumnMappings.Add("IsNew", "IsNew");
                tableMapping.ColumnMappings.Add("Place", "Place");
                tableMapping.ColumnMappings.Add("IsBackOrder", "IsBackOrder");
                tableMapping.ColumnMappings.Add("BackDate", "BackDate");
                tableMapping.ColumnMappings.Add("StyleCreateDate", "StyleCreateDate");
                tableMapping.ColumnMappings.Add("OriginalPrice", "OrignalPrice");
                tableMapping.ColumnMappings.Add("CurrentPrice", "CurrentPrice");
                tableMapping.ColumnMappings.Add("MemberPrice", "MemberPrice");
                tableMapping.ColumnMappings.Add("BackOrderPrice", "BackOrderPrice");
                tableMapping.ColumnMappings.Add("AlipayPrice", "AlipayPrice");
                tableMapping.ColumnMappings.Add("WWSPrice", "WWSPrice");
                tableMapping.ColumnMappings.Add("Points", "Points");
                tableMapping.ColumnMappings.Add("NoTransferCost", "NoTransferCost");
                tableMapping.ColumnMappings.Add("Discount", "Discount");
                tableMapping.ColumnMappings.Add("Display", "Display");
                tableMapping.ColumnMappings.Add("Onhand", "Onhand");
                tableMapping.ColumnMappings.Add("IsSticker", "IsSticker");
                tableMapping.ColumnMappings.Add("NoDiscount", "NoDiscount");
                tableMapping.ColumnMappings.Add("Attribute", "Attribute");
                tableMapping.ColumnMappings.Add("OriginalMaxPrice", "OriginalMaxPrice");
                tableMapping.ColumnMappings.Add("CurrentMaxPrice", "CurrentMaxPrice");
                tableMapping.ColumnMappings.Add("MemberMaxPrice", "MemberMaxPrice");
                tableMapping.ColumnMappings.Add("AlipayMaxPrice", "AlipayMaxPrice");
                tableMapping.ColumnMappings.Add("BackOrderMaxPrice", "BackOrderMaxPrice");
                tableMapping.ColumnMappings.Add("WWSMaxPrice", "WWSMaxPrice");
                tableMapping.ColumnMappings.Add("SalesQty", "SalesQty");
                tableMapping.ColumnMappings.Add("ReviewQty", "ReviewQty");

                tableMapping = adp.TableMappings.Add("Table1", "ViewByStyleColor");
                tableMapping.ColumnMappings.Add("CategoryID", "CategoryID");
                tableMapping.ColumnMappings.Add("CategoryName", "CategoryName");
                tableMapping.ColumnMappings.Add("CategorySort", "CategorySort");
                tableMapping.ColumnMappings.Add("Brand", "Brand");
                tableMapping.ColumnMappings.Add("BrandName", "BrandName");
                tableMapping.ColumnMappings.Add("Gender", "Gender");
                tableMapping.ColumnMappings.Add("Sequence", "Sequence");
                tableMapping.ColumnMappings.Add("StyleID", "StyleID");
                tableMapping.ColumnMappings.Add("StyleName", "StyleName");
                tableMapping.ColumnMappings.Add("Description", "Description");
                tableMapping.ColumnMappings.Add("ColorID", "ColorID");
                tableMapping.ColumnMappings.Add("ColorName", "ColorName");
                tableMapping.ColumnMappings.Add("ColorDepartment", "ColorDepartment");
                tableMapping.ColumnMappings.Add("ColorSequence", "ColorSequence");
                tableMapping.ColumnMappings.Add("ColorSeriesID", "ColorSeriesID");
                tableMapping.ColumnMappings.Add("ColorSeriesDesc", "ColorSeriesDesc");
                tableMapping.ColumnMappings.Add("ColorSeriesSortIndex", "ColorSeriesSortIndex");
                tableMapping.ColumnMappings.Add("IsDefaultColor", "IsDefaultColor");
                tableMapping.ColumnMappings.Add("IsNew", "IsNew");
                tableMapping.ColumnMappings.Add("Place", "Place");
                tableMapping.ColumnMappings.Add("IsBackOrder", "IsBackOrder");
                tableMapping.ColumnMappings.Add("BackDate", "BackDate");
                tableMapping.ColumnMappings.Add("StyleCreateDate", "StyleCreateDate");
                tableMapping.ColumnMappings.Add("ColorCreateDate", "ColorCreateDate");
                tableMapping.ColumnMappings.Add("OriginalPrice", "OrignalPrice");
                tableMapping.ColumnMappings.Add("CurrentPrice", "CurrentPrice");
                tableMapping.ColumnMappings.Add("MemberPrice", "MemberPrice");
                tableMapping.ColumnMappings.Add("BackOrderPrice", "BackOrderPrice");
                tableMapping.ColumnMappings.Add("AlipayPrice", "AlipayPrice");
                tableMapping.ColumnMappings.Add("WWSPrice", "WWSPrice");
                tableMapping.ColumnMappings.Add("Points", "Points");
                tableMapping.ColumnMappings.Add("NoTransferCost", "NoTransferCost");
                tableMapping.ColumnMappings.Add("Discount", "Discount");
                tableMapping.ColumnMappings.Add("Display", "Display");
                tableMapping.ColumnMappings.Add("FittingPhoto", "FittingPhoto");
                tableMapping.ColumnMappings.Add("Onhand", "Onhand");
                tableMapping.ColumnMappings.Add("IsSticker", "IsSticker");
                tableMapping.ColumnMappings.Add("NoDiscount", "NoDiscount");
                tableMapping.ColumnMappings.Add("Attribute", "Attribute");
                tableMapping.ColumnMappings.Add("MouseOver", "MourseOver");
                tableMapping.ColumnMappings.Add("OriginalMaxPrice", "OriginalMaxPrice");
                tableMapping.ColumnMappings.Add("CurrentMaxPrice", "CurrentMaxPrice");
                tableMapping.ColumnMappings.Add("MemberMaxPrice", "MemberMaxPrice");
                tableMapping.ColumnMappings.Add("AlipayMaxPrice", "AlipayMaxPrice");
                tableMapping.ColumnMappings.Add("BackOrderMaxPrice", "BackOrderMaxPrice");
                tableMapping.ColumnMappings.Add("WWSMaxPrice", "WWSMaxPrice");
                tableMapping.ColumnMappings.Add("SalesQty", "SalesQty");
                tableMapping.ColumnMappings.Add("ReviewQty", "ReviewQty");

                tableMapping = adp.TableMappings.Add("Table2", "PackagePrice");
                tableMapping.ColumnMappings.Add("StyleID", "StyleID");
                tableMapping.ColumnMappings.Add("ColorID", "ColorID");
                tableMapping.ColumnMappings.Add("ParentCategoryID", "ParentCategoryID");
                tableMapping.ColumnMappings.Add("PriceName", "PriceName");
                tableMapping.ColumnMappings.Add("PriceID", "PriceID");
                tableMapping.ColumnMappings.Add("MatchColor", "MatchColor");
                tableMapping.ColumnMappings.Add("PackageType", "PackageType");

                tableMapping = adp.TableMappings.Add("Table3", "AllowSize");
                tableMapping.ColumnMappings.Add("SizeID", "SizeID");
                tableMapping.ColumnMappings.Add("SizeName", "SizeName");

                tableMapping = adp.TableMappings.Add("Table4", "Allow");
                tableMapping.ColumnMappings.Add("AllowBrands", "AllowBrands");
                tableMapping.ColumnMappings.Add("AllowPromotion", "AllowPromotion");
                tableMapping.ColumnMappings.Add("AllowPhoto", "AllowPhoto");

                tableMapping = adp.TableMappings.Add("Table5", "ViewByGroup");
                tableMapping.ColumnMappings.Add("GroupBy", "GroupBy");
                tableMapping.ColumnMappings.Add("GroupID", "GroupID");
                tableMapping.ColumnMappings.Add("StyleID", "StyleID");
                tableMapping.ColumnMappings.Add("StyleCreateDate", "StyleCreateDate");
                tableMapping.ColumnMappings.Add("ColorID", "ColorID");
                tableMapping.ColumnMappings.Add("ColorCreateDAte", "ColorCreateDAte");
                tableMapping.ColumnMappings.Add("GroupSort", "GroupSort");
                tableMapping.ColumnMappings.Add("StyleSort", "StyleSort");
                tableMapping.ColumnMappings.Add("ColorSort", "ColorSort");
                tableMapping.ColumnMappings.Add("GroupParentRef", "GroupParentRef");

                tableMapping = adp.TableMappings.Add("Table6", "AllowGroup");
                tableMapping.ColumnMappings.Add("GroupBy", "GroupBy");
                tableMapping.ColumnMappings.Add("GroupID", "GroupID");
                tableMapping.ColumnMappings.Add("GroupSort", "GroupSort");

                tableMapping = adp.TableMappings.Add("Table7", "SecondaryCategory");
                tableMapping.ColumnMappings.Add("StyleID", "StyleID");
                tableMapping.ColumnMappings.Add("ColorID", "ColorID");
                tableMapping.ColumnMappings.Add("CategoryID", "CategoryID");
                tableMapping.ColumnMappings.Add("CategoryName", "CategoryName");
                tableMapping.ColumnMappings.Add("CategorySort", "CategorySort");
                tableMapping.ColumnMappings.Add("StyleSort", "StyleSort");
                tableMapping.ColumnMappings.Add("ColorSort", "ColorSort");

                adp.Fill(view);            
                Cache.SaveObjToCache(viewKey, view);

                refreshInventory = false;
                this.SetInventoryTime(viewKey);
            }

            if (refreshInventory) this.SetInventoryTime(viewKey);

            return this.GenFiterGroupByAndPager1(view, viewKey, groupBy, brandFilter, promotionFilter, photoFilter, genderFilter, string.Empty, groupByFilter, viewMode, repeatColumn, pageSize, currentPageIndex, allowPage, refreshInventory, out pageCountOut);
        }

        public SCProductColorListViewerDS GetViewByCategory(string parentCategoryID, string categoryID, string groupBy, int brandFilter, int promotionFilter, int photoFilter, int gender, string sizes,  int viewMode, int repeatColumn, int pageSize, int currentPageIndex, bool allowPage, out int pageCountOut)
        {
            return this.GetViewByCategory(parentCategoryID, categoryID, groupBy, brandFilter, promotionFilter, 
                photoFilter, gender, sizes, "", viewMode, repeatColumn, pageSize, currentPageIndex, allowPage, 
                out pageCountOut);
        }

        public SCProductColorListViewerDS GetByTopBoardList(string tabID, string parentCategoryID, string groupBy, int brandFilter, int promotionFilter, int photoFilter, int viewMode, int repeatColumn, int pageSize, int currentPageIndex, bool allowPage, out int pageCountOut)
        {
            string viewKey = _cacheKey + ".GetByTopBoardList__" + tabID + "__" + parentCategoryID;
            SCProductColorListViewerDS view = (SCProductColorListViewerDS)Cache.LoadObjFromCache(viewKey);
            bool refreshInventory = this.CheckInventoryExpire(viewKey);

            if (view == null)
            {
                view = new SCProductColorListViewerDS();
                int maxCount = 10;

                ProductDS.BillBoardDataTable dt = ProductManager.Instance.GetDTTopBillBoard(base.CurrentMarketID, tabID);

                ProductDS.BillBoardRow[] rows = (ProductDS.BillBoardRow[])dt.Select("", "Sort");

                foreach (ProductDS.BillBoardRow row in rows)
                {
                    if (view.ViewByStyleColor.Count < maxCount)
                    {
                        this.FillToViewer(ref view, parentCategoryID, row.StyleID, row.ColorID);
                    }
                    else
                    {
                        break;
                    }
                }

                Cache.SaveObjToCache(viewKey, view);

                refreshInventory = false;
                this.SetInventoryTime(viewKey);
            }
            this.GenAllow(ref view);

            if (refreshInventory) this.SetInventoryTime(viewKey);

            return this.GenFiterGroupByAndPager(view, viewKey, groupBy, brandFilter, promotionFilter, photoFilter, -1, "", "", viewMode, repeatColumn, pageSize, currentPageIndex, allowPage, refreshInventory, out pageCountOut);
        }

        public SCProductColorListViewerDS GetViewByBillBoard(string billBoardKey, string parentCategoryID, string groupBy, int brandFilter, int promotionFilter, int photoFilter, int viewMode, int repeatColumn, int pageSize, int currentPageIndex, bool allowPage, out int pageCountOut)
        {
            string viewKey = _cacheKey + ".GetViewByBillBoard__" + billBoardKey + "__" + parentCategoryID;
            SCProductColorListViewerDS view = (SCProductColorListViewerDS)Cache.LoadObjFromCache(viewKey);
            bool refreshInventory = this.CheckInventoryExpire(viewKey);
            
            if (view == null)
            {
                view = new SCProductColorListViewerDS();

                ProductDS.BillBoardDataTable dt = new ProductDS.BillBoardDataTable();

                switch (billBoardKey)
                {
                    case "TOP_ESHOP_000003_XXX":
                        dt.Merge(ProductManager.Instance.GetDSBillBoard(CurrentMarketID, "TOP_ESHOP_000003_XXX").BillBoard);
                        dt.Merge(ProductManager.Instance.GetDSBillBoard(CurrentMarketID, "TOP_ESHOP_000004_XXX").BillBoard);
                        break;
                    case "TOP_ESHOP_000004_XXX":
                        dt.Merge(ProductManager.Instance.GetDSBillBoard(CurrentMarketID, "TOP_ESHOP_000003_XXX").BillBoard);
                        dt.Merge(ProductManager.Instance.GetDSBillBoard(CurrentMarketID, "TOP_ESHOP_000004_XXX").BillBoard);
                        break;
                    case "TOP_ESHOP_000005_XXX":
                        dt.Merge(ProductManager.Instance.GetDSBillBoard(CurrentMarketID, "TOP_ESHOP_000005_XXX").BillBoard);
                        dt.Merge(ProductManager.Instance.GetDSBillBoard(CurrentMarketID, "TOP_ESHOP_000006_XXX").BillBoard);
                        break;
                    case "TOP_ESHOP_000006_XXX":
                        dt.Merge(ProductManager.Instance.GetDSBillBoard(CurrentMarketID, "TOP_ESHOP_000005_XXX").BillBoard);
                        dt.Merge(ProductManager.Instance.GetDSBillBoard(CurrentMarketID, "TOP_ESHOP_000006_XXX").BillBoard);
                        break;
                    default:
                        dt.Merge(ProductManager.Instance.GetDSBillBoard(CurrentMarketID, billBoardKey).BillBoard);
                        break;
                }

                ProductDS.BillBoardRow[] rows = (ProductDS.BillBoardRow[])dt.Select("", "Sort");

                int maxCount = 9999;

                if (billBoardKey.Substring(0, 9).ToUpper() == "TOP_ESHOP")
                {
                    maxCount = 10;
                }

                int count = 0;
                foreach (ProductDS.BillBoardRow row in rows)
                {
                    if (count < maxCount)
                    {
                        this.FillToViewer(ref view, parentCategoryID, row.StyleID, row.ColorID);
                        count++;
                    }
                    else
                    {
                        break;
                    }
                }

                Cache.SaveObjToCache(viewKey, view);

                refreshInventory = false;
                this.SetInventoryTime(viewKey);
            }
            this.GenAllow(ref view);

            if (refreshInventory) this.SetInventoryTime(viewKey);

            return this.GenFiterGroupByAndPager(view, viewKey, groupBy, brandFilter, promotionFilter, photoFilter, -1, "", "", viewMode, repeatColumn, pageSize, currentPageIndex, allowPage, refreshInventory, out pageCountOut);
        }

        public ProductDS.HotSaleStyleDataTable GetViewByHotSale(string channel, string style, string level)
        {
            return ProductManager.Instance.GetDTHotSaleStyleByStyle(channel, style, level);
        }
        public ProductDS.HotSaleStyleDataTable GetViewBySuggestStyle(string style, string color, string level)
        {
            return ProductManager.Instance.GetDTSuggestStyle(style, color, level);
        }

        public SCProductColorListViewerDS GetViewByBetterTogether(string styleID, string colorID, string parentCategoryID)
        {
            string cacheKey = _cacheKey + ".GetViewByBetterTogether" + styleID + colorID;
            SCProductColorListViewerDS view = (SCProductColorListViewerDS)Cache.LoadObjFromCache(cacheKey);

            if (view == null)
            {
                view = new SCProductColorListViewerDS();

                ProductDS.LoadAllBetterTogetherRow[] betterTogetherRows = (ProductDS.LoadAllBetterTogetherRow[])ProductManager.Instance.GetAllBetterTogetther(this.CurrentMarketID).Select("Style1='" + styleID.Trim() + "' and Color1='" + colorID.Trim() + "'", "Sequence ASC");

                foreach (ProductDS.LoadAllBetterTogetherRow row in betterTogetherRows)
                {
                    FillToViewer(ref view, parentCategoryID, row.Style2, row.Color2);
                }

                Cache.SaveObjToCache(cacheKey, view, true, System.Web.Caching.CacheItemPriority.NotRemovable);

            }

            return view;
        }
        public SCProductColorListViewerDS GetViewByBetterTogether(string styleID, string parentCategoryID)
        {
            string cacheKey = _cacheKey + ".GetViewByBetterTogether" + styleID;
            SCProductColorListViewerDS view = (SCProductColorListViewerDS)Cache.LoadObjFromCache(cacheKey);

            if (view == null)
            {

                view = new SCProductColorListViewerDS();

                ProductDS.LoadAllBetterTogetherRow[] betterTogetherRows = (ProductDS.LoadAllBetterTogetherRow[])ProductManager.Instance.GetAllBetterTogetther(this.CurrentMarketID).Select("Style1='" + styleID.Trim() + "'");

                foreach (ProductDS.LoadAllBetterTogetherRow row in betterTogetherRows)
                {
                    FillToViewer(ref view, parentCategoryID, row.Style2, row.Color2);
                }

                Cache.SaveObjToCache(cacheKey, view, true, System.Web.Caching.CacheItemPriority.NotRemovable);

            }

            return view;
        }

        public SCProductColorListViewerDS GetViewByAlsoBuy(int city, string gender, string styleID, string colorID, string groupBy, int brandFilter, int promotionFilter, int photoFilter, int viewMode, int repeatColumn, int pageSize, int currentPageIndex, bool allowPage, out int pageCountOut)
        {
            string viewKey = _cacheKey + ".GetViewByAlsoLike__" + city.ToString() + "__" + gender + "__" + styleID + "__" + colorID + "__" + CustomerGuid.ToString();
            bool refreshInventory = false;
            SCProductColorListViewerDS view = new SCProductColorListViewerDS();


            ProductDS.FavorDataTable favorTable = null;

            favorTable = ProductManager.Instance.GetFavor(gender, "", this.CurrentMarketID, 0, "", "", new DateTime(1900, 1, 1), city, styleID, colorID);
            foreach (ProductDS.FavorRow row in favorTable)
            {
                this.FillToViewer(ref view, "", row.StyleID, row.ColorID);
            }

            this.GenAllow(ref view);

            return this.GenFiterGroupByAndPager(view, viewKey, groupBy, brandFilter, promotionFilter, photoFilter, -1, "", "", viewMode, repeatColumn, pageSize, currentPageIndex, allowPage, refreshInventory, out pageCountOut);
        }

        public SCProductColorListViewerDS GetViewBySimilar(string styleID, string parentCategoryID, string groupBy, int brandFilter, int promotionFilter, int photoFilter, int viewMode, int repeatColumn, int pageSize, int currentPageIndex, bool allowPage, out int pageCountOut)
        {
            string viewKey = _cacheKey + ".GetViewBySimilar__" + styleID;
            SCProductColorListViewerDS view = (SCProductColorListViewerDS)Cache.LoadObjFromCache(viewKey);
            bool refreshInventory = this.CheckInventoryExpire(viewKey);

            if (view == null)
            {
                view = new SCProductColorListViewerDS();

                ProductDS.SimilarStyleRow[] similarRows = (ProductDS.SimilarStyleRow[])ProductManager.Instance.GetAllSimilarStyle(this.CurrentMarketID).Select("Style1='" + styleID + "'", "Order desc");

                if (similarRows != null && similarRows.Length > 0)
                {
                    for (int i = 0; i < similarRows.Length; i++)
                    {
                        FillToViewer(ref view, parentCategoryID, similarRows[i].Style2, similarRows[i].Color2);
                    }
                }

                Cache.SaveObjToCache(viewKey, view);

                refreshInventory = false;
                this.SetInventoryTime(viewKey);
            }
            this.GenAllow(ref view);

            if (refreshInventory) this.SetInventoryTime(viewKey);

            return this.GenFiterGroupByAndPager(view, viewKey, groupBy, brandFilter, promotionFilter, photoFilter, -1, "", "", viewMode, repeatColumn, pageSize, currentPageIndex, allowPage, refreshInventory, out pageCountOut);
        }

        public ProductDS.SuggestStyleDataTable GetViewBySuggest(string channel, string styleID, string level)
        {
            return ProductManager.Instance.GetDTSuggestStyleByStyle(channel, styleID, level);
        }

        public SCProductColorListViewerDS GetViewByWatch(string styleID, string parentCategoryID, string groupBy, int brandFilter, int promotionFilter, int photoFilter, int viewMode, int repeatColumn, int pageSize, int currentPageIndex, bool allowPage, out int pageCountOut)
        {
            string viewKey = _cacheKey + ".GetViewByWatch__" + styleID;
            SCProductColorListViewerDS view = (SCProductColorListViewerDS)Cache.LoadObjFromCache(viewKey);
            bool refreshInventory = this.CheckInventoryExpire(viewKey);

            if (view == null)
            {
                view = new SCProductColorListViewerDS();

                TDesignDS.StyleWatchRefDataTable styleWatchRefTable = TDesignManager.Instance.GetStyleWatchRefByOtherStyle(styleID);

                foreach (TDesignDS.StyleWatchRefRow row in styleWatchRefTable)
                {
                    this.FillToViewer(ref view, parentCategoryID, row.Style, row.Color);
                }

                Cache.SaveObjToCache(viewKey, view);

                refreshInventory = false;
                this.SetInventoryTime(viewKey);
            }
            this.GenAllow(ref view);

            if (refreshInventory) this.SetInventoryTime(viewKey);

            return this.GenFiterGroupByAndPager(view, viewKey, groupBy, brandFilter, promotionFilter, photoFilter, -1, "", "", viewMode, repeatColumn, pageSize, currentPageIndex, allowPage, refreshInventory, out pageCountOut);
        }

        /// <summary>
        /// Get Watch View
        /// </summary>
        /// <param name="custid">Cust ID</param>
        /// <returns>Watch View</returns>
        public SCProductColorListViewerDS GetViewByWatch(Guid custid, string groupBy, int brandFilter, int promotionFilter, int photoFilter, int viewMode, int repeatColumn, int pageSize, int currentPageIndex, bool allowPage, out int pageCountOut, bool reload)
        {
            string viewKey = _cacheKey + ".GetViewByWatch__" + custid.ToString();

            bool refreshInventory = this.CheckInventoryExpire(viewKey);
            if (reload)
            {
                Cache.RemoveObjAllFromCache(viewKey);
                refreshInventory = false;
            }

            SCProductColorListViewerDS view = (SCProductColorListViewerDS)Cache.LoadObjFromCache(viewKey);

            if (view == null)
            {
                view = new SCProductColorListViewerDS();

                TDesignDS.StyleWatchRefDataTable styleWatchRefTable = TDesignManager.Instance.GetStyleWatchRefByCust(custid);

                foreach (TDesignDS.StyleWatchRefRow row in styleWatchRefTable)
                {
                    this.FillToViewer(ref view, string.Empty, row.Style, row.Color);
                }

                Cache.SaveObjToCache(viewKey, view);
            }
            this.GenAllow(ref view);

            if (refreshInventory) this.SetInventoryTime(viewKey);

            return this.GenFiterGroupByAndPager(view, viewKey, groupBy, brandFilter, promotionFilter, photoFilter, -1, "", "", viewMode, repeatColumn, pageSize, currentPageIndex, allowPage, refreshInventory, out pageCountOut);
        }

        public SCProductColorListViewerDS GetViewBySimplySearch(string searchKeyword, string groupBy, int brandFilter, int promotionFilter, int photoFilter, int viewMode, int repeatColumn, int pageSize, int currentPageIndex, bool allowPage, out int pageCountOut)
        {
            return this.GetViewBySimplySearch(searchKeyword, groupBy, brandFilter, promotionFilter, photoFilter, "", viewMode, repeatColumn, pageSize, currentPageIndex, allowPage, out pageCountOut);
        }
        public SCProductColorListViewerDS GetViewBySimplySearch(string searchKeyword, string groupBy, int brandFilter, int promotionFilter, int photoFilter, string groupByFilter, int viewMode, int repeatColumn, int pageSize, int currentPageIndex, bool allowPage, out int pageCountOut)
        {
            ProductDS.StyleInEshopDataTable styleInEshopTable = ProductManager.Instance.GetDTStyleInEshopBySearch(searchKeyword, this.CurrentMarketID, this.CurrentLanguage);
            string viewKey = _cacheKey + ".GetViewBySimplySearch__" + searchKeyword;

            SCProductColorListViewerDS view = (SCProductColorListViewerDS)Cache.LoadObjFromCache(viewKey);
            bool refreshInventory = this.CheckInventoryExpire(viewKey);

            if (view == null)
            {
                view = new SCProductColorListViewerDS();

                foreach (ProductDS.StyleInEshopRow row in styleInEshopTable)
                {
                    ProductDS.ColorsInEshopDataTable colorTable = ProductManager.Instance.GetDTColorsInEshopByStyleID(row.StyleID, CurrentMarketID, CurrentLanguage);
                    foreach (ProductDS.ColorsInEshopRow color in colorTable)
                    {
                        this.FillToViewer(ref view, "", row.StyleID, color.ColorID);
                    }
                }

                Cache.SaveObjToCache(viewKey, view);

                refreshInventory = false;
                this.SetInventoryTime(viewKey);
            }
            this.GenAllow(ref view);

            if (refreshInventory) this.SetInventoryTime(viewKey);

            return this.GenFiterGroupByAndPager(view, viewKey, groupBy, brandFilter, promotionFilter, photoFilter, -1, "", groupByFilter, viewMode, repeatColumn, pageSize, currentPageIndex, allowPage, refreshInventory, out pageCountOut);
        }

        public SCProductColorListViewerDS GetViewByFitID(string fitIDString, string groupBy, int brandFilter, int promotionFilter, int photoFilter, string groupByFilter, int viewMode, int repeatColumn, int pageSize, int currentPageIndex, bool allowPage, out int pageCountOut)
        {
            string viewKey = _cacheKey + ".GetViewByFitID__" + fitIDString;

            SCProductColorListViewerDS view = (SCProductColorListViewerDS)Cache.LoadObjFromCache(viewKey);
            bool refreshInventory = this.CheckInventoryExpire(viewKey);

            if (view == null)
            {
                view = new SCProductColorListViewerDS();

                ProductDS.FavorDataTable favorTable = ProductManager.Instance.GetFavorByFitID(fitIDString);
                foreach (ProductDS.FavorRow row in favorTable)
                {
                    this.FillToViewer(ref view, "", row.StyleID, row.ColorID);
                }

                Cache.SaveObjToCache(viewKey, view);

                refreshInventory = false;
                this.SetInventoryTime(viewKey);
            }
            this.GenAllow(ref view);

            if (refreshInventory) this.SetInventoryTime(viewKey);

            return this.GenFiterGroupByAndPager(view, viewKey, groupBy, brandFilter, promotionFilter, photoFilter, -1, "", groupByFilter, viewMode, repeatColumn, pageSize, currentPageIndex, allowPage, refreshInventory, out pageCountOut);
        }

        public SCProductColorListViewerDS GetViewBySearchKeyWord(string keyword, string groupBy, int brandFilter, int promotionFilter, int photoFilter, string groupByFilter, int viewMode, int repeatColumn, int pageSize, int currentPageIndex, bool allowPage, out int pageCountOut)
        {
            string viewKey = _cacheKey + ".GetViewBySearchKeyWord__" + keyword + "__" + this.CurrentMarketID + "__" + this.CustomerLevelID;

            SCProductColorListViewerDS view = (SCProductColorListViewerDS)Cache.LoadObjFromCache(viewKey);
            bool refreshInventory = this.CheckInventoryExpire(viewKey);

            if (view == null)
            {
                string subKeyword = "";
                decimal minPrice, maxPrice;
                minPrice = maxPrice = 0;
                string colors = "";

                this.SearchProductController.FormatSearchParam(keyword, ref subKeyword, ref minPrice, ref maxPrice, ref colors);

                view = new SCProductColorListViewerDS();

                ProductDS.FavorDataTable favorTable = ProductManager.Instance.GetFavorBySearchKeyWord(subKeyword, minPrice, maxPrice, colors, this.CustomerLevelID, this.CurrentMarketID);

                foreach (ProductDS.FavorRow row in favorTable)
                {
                    this.FillToViewer(ref view, "", row.StyleID, row.ColorID);
                }

                Cache.SaveObjToCache(viewKey, view);

                refreshInventory = false;
                this.SetInventoryTime(viewKey);
            }
            this.GenAllow(ref view);

            if (refreshInventory) this.SetInventoryTime(viewKey);

            return this.GenFiterGroupByAndPager(view, viewKey, groupBy, brandFilter, promotionFilter, photoFilter, -1, "", groupByFilter, viewMode, repeatColumn, pageSize, currentPageIndex, allowPage, refreshInventory, out pageCountOut);
        }

        #endregion

        #region Pager

        private SCProductColorListViewerDS GenFiterGroupByAndPager1(SCProductColorListViewerDS view, string parentCacheKey, string groupBy, int brandFilter, int promotionFilter, int photoFilter, int genderFilter, string sizeFilter, string groupFilter, int viewMode, int repeatColumn, int pageSize, int currentPageIndex, bool allowPage, bool refreshInventory, out int pageCountOut)
        {
            groupBy = groupBy.ToUpper();

            parentCacheKey = parentCacheKey + "__" + groupBy;

            SCProductColorListViewerDS fullViewer = (SCProductColorListViewerDS)view.Copy();

            if (groupBy != "CATEGORY")
            {
                fullViewer.AllowGroup.Clear();
                fullViewer.ViewByGroup.Clear();
                this.GenGroupBy(ref fullViewer, groupBy, brandFilter, promotionFilter, photoFilter);
            }
            SCProductColorListViewerDS filterView = this.GetFilter(fullViewer, ref parentCacheKey, brandFilter, promotionFilter, photoFilter, genderFilter, sizeFilter, groupFilter);


            if (allowPage)
            {
                SCProductColorListViewerDS rtPageView = null;
                int pageCount = 0;

                if (rtPageView == null || pageCount == 0)
                {
                    switch (viewMode)
                    {
                        case 1:
                            rtPageView = this.GetViewPagerByStyleExpend(filterView, repeatColumn, pageSize, currentPageIndex, out pageCount);
                            break;
                        case 2:
                            rtPageView = this.GetViewPagerByStyleCollapseA(filterView, repeatColumn, pageSize, currentPageIndex, out pageCount);
                            break;
                        case 3:
                            rtPageView = this.GetViewPagerByStyleCollapseB(filterView, repeatColumn, pageSize, currentPageIndex, out pageCount);
                            break;
                        default:
                            rtPageView = filterView;
                            pageCount = 1;
                            break;
                    }
                }

                pageCountOut = pageCount;

                try
                {
                    try
                    {
                        rtPageView.Allow.Rows.Clear();
                        rtPageView.AllowSize.Clear();
                    }
                    catch
                    {
                    }
                    rtPageView.Allow.ImportRow(view.Allow[0]);
                    foreach (SCProductColorListViewerDS.AllowSizeRow row in view.AllowSize)
                    {
                        rtPageView.AllowSize.ImportRow(row);
                    }


                }
                catch
                {
                }
                try
                {
                    rtPageView.AllowGroup.Clear();
                    rtPageView.AllowGroup.Merge(fullViewer.AllowGroup.Copy());
                }
                catch
                {
                }

                if (refreshInventory) this.ReRreshOnhand(ref rtPageView);

                return rtPageView;
            }
            else
            {
                pageCountOut = 1;

                try
                {
                    try
                    {
                        filterView.Allow.Rows.Clear();
                        filterView.AllowSize.Clear();
                    }
                    catch
                    {
                    }
                    filterView.Allow.ImportRow(view.Allow[0]);
                    foreach (SCProductColorListViewerDS.AllowSizeRow row in view.AllowSize)
                    {
                        filterView.AllowSize.ImportRow(row);
                    }
                }
                catch
                {
                }
                try
                {
                    if (!object.ReferenceEquals(filterView, fullViewer))
                    {
                        filterView.AllowGroup.Clear();
                        filterView.AllowGroup.Merge(fullViewer.AllowGroup.Copy());
                    }
                }
                catch
                {
                }

                if (refreshInventory) this.ReRreshOnhand(ref filterView);

                return filterView;
            }
        }

        private SCProductColorListViewerDS GenFiterGroupByAndPager(SCProductColorListViewerDS view, string parentCacheKey, string groupBy, int brandFilter, int promotionFilter, int photoFilter, int genderFilter, string sizeFilter, string groupFilter, int viewMode, int repeatColumn, int pageSize, int currentPageIndex, bool allowPage, bool refreshInventory, out int pageCountOut)
        {
            groupBy = groupBy.ToUpper();

            parentCacheKey = parentCacheKey + "__" + groupBy;

            SCProductColorListViewerDS fullViewer = (SCProductColorListViewerDS)view.Copy();
            this.GenGroupBy(ref fullViewer, groupBy, brandFilter, promotionFilter, photoFilter);
            
            SCProductColorListViewerDS filterView = this.GetFilter(fullViewer, ref parentCacheKey, brandFilter, promotionFilter, photoFilter, 
                genderFilter, sizeFilter, groupFilter);


            if (allowPage)
            {
                SCProductColorListViewerDS rtPageView = null;
                int pageCount = 0;
                if (rtPageView == null || pageCount == 0)
                {
                    switch (viewMode)
                    {
                        case 1:
                            rtPageView = this.GetViewPagerByStyleExpend(filterView, repeatColumn, pageSize, currentPageIndex, out pageCount);
                            break;
                        case 2:
                            rtPageView = this.GetViewPagerByStyleCollapseA(filterView, repeatColumn, pageSize, currentPageIndex, out pageCount);
                            break;
                        case 3:
                            rtPageView = this.GetViewPagerByStyleCollapseB(filterView, repeatColumn, pageSize, currentPageIndex, out pageCount);
                            break;
                        default:
                            rtPageView = filterView;
                            pageCount = 1;
                            break;
                    }
                }

                pageCountOut = pageCount;

                try
                {
                    try
                    {
                        rtPageView.Allow.Rows.Clear();
                        rtPageView.AllowSize.Clear();
                    }
                    catch
                    {
                    }
                    rtPageView.Allow.ImportRow(view.Allow[0]);
                    foreach (SCProductColorListViewerDS.AllowSizeRow row in view.AllowSize)
                    {
                        rtPageView.AllowSize.ImportRow(row);
                    }

                }
                catch
                {
                }
                try
                {
                    rtPageView.AllowGroup.Clear();
                    rtPageView.AllowGroup.Merge(fullViewer.AllowGroup.Copy());
                }
                catch
                {
                }

                if (refreshInventory) this.ReRreshOnhand(ref rtPageView);

                return rtPageView;
            }
            else
            {
                pageCountOut = 1;

                try
                {
                    try
                    {
                        filterView.Allow.Rows.Clear();
                        filterView.AllowSize.Clear();
                    }
                    catch
                    {
                    }
                    filterView.Allow.ImportRow(view.Allow[0]);
                    foreach (SCProductColorListViewerDS.AllowSizeRow row in view.AllowSize)
                    {
                        filterView.AllowSize.ImportRow(row);
                    }
                }
                catch
                {
                }
                try
                {
                    filterView.AllowGroup.Clear();
                    filterView.AllowGroup.Merge(fullViewer.AllowGroup.Copy());
                }
                catch
                {
                }


                if (refreshInventory) this.ReRreshOnhand(ref filterView);

                return filterView;
            }
        }

        /// <summary>
        /// Expend Rows
        /// </summary>
        private SCProductColorListViewerDS GetViewPagerByStyleExpend(SCProductColorListViewerDS view, int repeatColumn, int pageSize, int currentPageIndex, out int pageCountOut)
        {
            int pagePageCount = pageSize / repeatColumn;

            int pageCount = 0;
            int rowCount = 0;
            int columnCount = 0;

            SCProductColorListViewerDS rtView = new SCProductColorListViewerDS();

            SCProductColorListViewerDS.ViewByGroupRow[] rows = (SCProductColorListViewerDS.ViewByGroupRow[])view.ViewByGroup.Select("", "GroupSort, GroupID, StyleSort, StyleCreateDate Desc, StyleID, ColorSort, ColorCreateDate Desc, ColorID");
            string lastStyle = "";
            bool outerMostBreakFlag = false;
            for (int i = 0; i < rows.Length; i++)
            {
                SCProductColorListViewerDS.ViewByGroupRow row = rows[i];
                if (pageCount == currentPageIndex)
                {

                    SCProductColorListViewerDS.ViewByStyleRow viewByStyleRow = view.ViewByStyle.FindByStyleID(row.StyleID);
                    SCProductColorListViewerDS.ViewByStyleColorRow viewByStyleColorRow = view.ViewByStyleColor.FindByStyleIDColorID(row.StyleID, row.ColorID);
                    SCProductColorListViewerDS.PackagePriceRow[] packagePriceRows = (SCProductColorListViewerDS.PackagePriceRow[])
                        view.PackagePrice.Select("StyleID='" + row.StyleID + "'");

                    this.FillToViewer(ref rtView, row, viewByStyleRow, viewByStyleColorRow, packagePriceRows);
                }

                outerMostBreakFlag = true;

                columnCount++;

                lastStyle = row.GroupBy;

                if (columnCount == repeatColumn)
                {
                    columnCount = 0;
                    rowCount++;
                    if (pageCount != rowCount / pagePageCount) outerMostBreakFlag = false;
                    pageCount = rowCount / pagePageCount;
                }
                else
                {
                    if (i + 1 <= rows.Length - 1)
                    {
                        if (lastStyle != rows[i + 1].GroupBy)
                        {
                            columnCount = 0;
                            rowCount++;
                            if (pageCount != rowCount / pagePageCount) outerMostBreakFlag = false;
                            pageCount = rowCount / pagePageCount;
                        }
                    }
                }
            }

            if (columnCount > 0)
            {
                columnCount = 0;
                rowCount++;
                if (pageCount != rowCount / pagePageCount) outerMostBreakFlag = false;
                pageCount = rowCount / pagePageCount;
            }

            if (outerMostBreakFlag || pageCount == 0)
            {
                pageCountOut = pageCount + 1;
            }
            else
            {
                pageCountOut = pageCount;
            }

            return rtView;
        }

        /// <summary>
        /// Collapse A
        /// </summary>
        private SCProductColorListViewerDS GetViewPagerByStyleCollapseA(SCProductColorListViewerDS view, int repeatColumn, int pageSize, int currentPageIndex, out int pageCountOut)
        {
            int pagePageCount = pageSize / repeatColumn;

            int pageCount = 0;
            int rowCount = 0;
            int columnCount = 0;
            SCProductColorListViewerDS rtView = new SCProductColorListViewerDS();

            var grouplist = view.ViewByGroup.Distinct<SCProductColorListViewerDS.ViewByGroupRow>(new ViewGroupComparer()).OrderBy(C => C.GroupSort).ThenBy(C => C.GroupID);

            bool outerMostBreakFlag = false;
            foreach (var viewByGroup in grouplist)
            {
                var data = from style in view.ViewByStyle
                           join grp in view.ViewByGroup on style.StyleID equals grp.StyleID
                           where viewByGroup.GroupID.Trim() == grp.GroupID.Trim()
                           select style;

                var stylelist = data.Distinct<SCProductColorListViewerDS.ViewByStyleRow>(new ViewStyleComparer()).OrderBy(S => S.Sequence).ThenByDescending(S => S.StyleCreateDate).ThenBy(S => S.StyleID);

                outerMostBreakFlag = false;
                foreach (var viewByStyle in stylelist)
                {

                    columnCount++;

                    outerMostBreakFlag = true;

                    if (pageCount == currentPageIndex)
                    {
                        var colorlist = from color in view.ViewByStyleColor
                                        where color.StyleID == viewByStyle.StyleID
                                        select color;
                        foreach (var viewByStyleColor in colorlist)
                        {
                            SCProductColorListViewerDS.ViewByGroupRow group = view.ViewByGroup.FindByGroupIDStyleIDColorID(viewByGroup.GroupID, viewByStyle.StyleID, viewByStyleColor.ColorID);

                            SCProductColorListViewerDS.PackagePriceRow[] packagePriceRows = (SCProductColorListViewerDS.PackagePriceRow[])
                                view.PackagePrice.Select("StyleID='" + viewByStyle.StyleID + "'");

                            this.FillToViewer(ref rtView, group, viewByStyle, viewByStyleColor, packagePriceRows);
                        }
                    }

                    if (columnCount == repeatColumn)
                    {
                        rowCount++;

                        if (pageCount != rowCount / pagePageCount) outerMostBreakFlag = false;

                        pageCount = rowCount / pagePageCount;
                        columnCount = 0;
                    }
                }

                if (columnCount > 0)
                {
                    rowCount++;

                    if (pageCount != rowCount / pagePageCount) outerMostBreakFlag = false;

                    pageCount = rowCount / pagePageCount;
                    columnCount = 0;
                }
            }

            if (outerMostBreakFlag || pageCount == 0)
            {
                pageCountOut = pageCount + 1;
            }
            else
            {
                pageCountOut = pageCount;
            }

            return rtView;
        }

        /// <summary>
        /// Collapse B
        /// </summary>
        private SCProductColorListViewerDS GetViewPagerByStyleCollapseB(SCProductColorListViewerDS view, int repeatColumn, int pageSize, int currentPageIndex, out int pageCountOut)
        {
            int pagePageCount = pageSize / repeatColumn;

            int pageCount = 0;
            int rowCount = 0;
            int columnCount = 0;

            SCProductColorListViewerDS rtView = new SCProductColorListViewerDS();

            SCProductColorListViewerDS.ViewByGroupRow[] rows = (SCProductColorListViewerDS.ViewByGroupRow[])view.ViewByGroup.Select("", "GroupSort, GroupID, StyleSort, StyleCreateDate Desc, StyleID, ColorSort, ColorCreateDate Desc, ColorID");

            string lastStyle = "";
            string lastGroupBy = "";

            for (int i = 0; i < rows.Length; i++)
            {
                SCProductColorListViewerDS.ViewByGroupRow row = rows[i];

                if (lastGroupBy != row.GroupBy)
                {
                    lastGroupBy = row.GroupBy;

                    if (columnCount > 0)
                    {
                        columnCount = 0;
                        rowCount++;

                        pageCount = rowCount / pagePageCount;
                    }
                }

                if (lastStyle != row.StyleID)
                {
                    lastStyle = row.StyleID;

                    if (columnCount > 0)
                    {
                        columnCount = 0;
                        rowCount++;

                        pageCount = rowCount / pagePageCount;
                    }
                }

                columnCount++;

                if (columnCount == repeatColumn)
                {
                    columnCount = 0;
                    rowCount++;
                    pageCount = rowCount / pagePageCount;
                }

                if (pageCount == currentPageIndex)
                {

                    SCProductColorListViewerDS.ViewByStyleRow viewByStyleRow = view.ViewByStyle.FindByStyleID(row.StyleID);
                    SCProductColorListViewerDS.ViewByStyleColorRow viewByStyleColorRow = view.ViewByStyleColor.FindByStyleIDColorID(row.StyleID, row.ColorID);

                    SCProductColorListViewerDS.PackagePriceRow[] packagePriceRows = (SCProductColorListViewerDS.PackagePriceRow[])
                        view.PackagePrice.Select("StyleID='" + row.StyleID + "'");

                    this.FillToViewer(ref rtView, row, viewByStyleRow, viewByStyleColorRow, packagePriceRows);
                }
            }

            pageCountOut = pageCount + 1;

            return rtView;
        }
        #endregion

        #region Private Function
        private void ReRreshOnhand(ref SCProductColorListViewerDS view)
        {
            try
            {
                var color_query = from color in view.ViewByStyleColor
                                  where (color.Display & 2) == 2 && color.Onhand <= 3 && color.Onhand > 0
                                  select color;

                foreach (SCProductColorListViewerDS.ViewByStyleColorRow color in color_query)
                {
                    try
                    {
                        color.Onhand = ProductController.GetInventory(color.StyleID, color.ColorID);
                    }
                    catch
                    {
                    }
                }

                var style_query = from style in view.ViewByStyle
                                  where (style.Display & 2) == 2 && style.Onhand <= 3 && style.Onhand > 0
                                  select style;

                foreach (SCProductColorListViewerDS.ViewByStyleRow style in style_query)
                {
                    try
                    {
                        style.Onhand = ProductController.GetInventory(style.StyleID);
                    }
                    catch
                    {
                    }
                }
            }
            catch
            {
            }
        }

        /// <summary>
        /// Group By
        /// </summary>
        /// <param name="view"></param>
        /// <param name="groupBy">
        /// Option
        /// CATEGORY
        /// PLACE
        /// PRICE
        /// </param>
        private void GenGroupBy(ref SCProductColorListViewerDS view, string groupBy, int brandFilter, int promotionFilter, int photoFilter)
        {
            SCProductColorListViewerDS.ViewByStyleColorRow[] viewByStyleColorRows = null;
            switch (groupBy.ToUpper())
            {
                case "PLACE":
                    viewByStyleColorRows = (SCProductColorListViewerDS.ViewByStyleColorRow[])view.ViewByStyleColor.Select("", "CategorySort, CategoryID, Sequence, StyleCreateDate Desc, ColorSequence, ColorCreateDate Desc");
                    break;
                case "CATEGORY":
                    viewByStyleColorRows = (SCProductColorListViewerDS.ViewByStyleColorRow[])view.ViewByStyleColor.Select("", "CategorySort, CategoryID, Sequence, StyleCreateDate Desc, ColorSequence, ColorCreateDate Desc");
                    break;
                case "PRICE":
                    viewByStyleColorRows = (SCProductColorListViewerDS.ViewByStyleColorRow[])view.ViewByStyleColor.Select("", "CategorySort, CategoryID, Sequence, StyleCreateDate Desc, ColorSequence, ColorCreateDate Desc");
                    break;
                case "PRICEA":
                    viewByStyleColorRows = (SCProductColorListViewerDS.ViewByStyleColorRow[])view.ViewByStyleColor.Select("", "CurrentPrice, CategorySort, CategoryID, Sequence, StyleCreateDate Desc, ColorSequence, ColorCreateDate Desc");
                    break;
                case "PRICED":
                    viewByStyleColorRows = (SCProductColorListViewerDS.ViewByStyleColorRow[])view.ViewByStyleColor.Select("", "CurrentPrice Desc, CategorySort, CategoryID, Sequence, StyleCreateDate Desc, ColorSequence, ColorCreateDate Desc");
                    break;
                case "DISCOUNT":
                    viewByStyleColorRows = (SCProductColorListViewerDS.ViewByStyleColorRow[])view.ViewByStyleColor.Select("", "CategorySort, CategoryID, Sequence, StyleCreateDate Desc, ColorSequence, ColorCreateDate Desc");
                    break;
                case "TIMED":
                    viewByStyleColorRows = (SCProductColorListViewerDS.ViewByStyleColorRow[])view.ViewByStyleColor.Select("", "ColorCreateDate Desc, ColorSequence, StyleCreateDate Desc, CategorySort, CategoryID, Sequence");
                    break;
                case "SALE":
                    viewByStyleColorRows = (SCProductColorListViewerDS.ViewByStyleColorRow[])view.ViewByStyleColor.Select("", "SalesQty Desc, CategorySort, CategoryID, Sequence, StyleCreateDate Desc, ColorSequence, ColorCreateDate Desc");
                    break;
                case "REVIEW":
                    viewByStyleColorRows = (SCProductColorListViewerDS.ViewByStyleColorRow[])view.ViewByStyleColor.Select("", "ReviewQty Desc, CategorySort, CategoryID, Sequence, StyleCreateDate Desc, ColorSequence, ColorCreateDate Desc");
                    break;
                case "NONE":
                    viewByStyleColorRows = (SCProductColorListViewerDS.ViewByStyleColorRow[])view.ViewByStyleColor.Select();
                    break;
                default:
                    viewByStyleColorRows = (SCProductColorListViewerDS.ViewByStyleColorRow[])view.ViewByStyleColor.Select("", "CategorySort, CategoryID, Sequence, StyleCreateDate Desc, ColorSequence, ColorCreateDate Desc");
                    break;
            }
            try
            {
                view.ViewByGroup.Rows.Clear();
            }
            catch
            {
            }

            int sortCount = 0;
            foreach (SCProductColorListViewerDS.ViewByStyleColorRow row in viewByStyleColorRows)
            {
                string tempGroupName = "";
                int tempGroupSort = 999;

                SCProductColorListViewerDS.ViewByGroupRow rowViewByGroup = null;

                switch (groupBy)
                {
                    case "PLACE":
                        if (view.ViewByGroup.FindByGroupIDStyleIDColorID(row.Place, row.StyleID, row.ColorID) == null)
                        {
                            rowViewByGroup = view.ViewByGroup.NewViewByGroupRow();

                            rowViewByGroup.GroupID = row.Place;
                            switch (row.Place)
                            {
                                case "10":
                                    rowViewByGroup.GroupBy = this.GetLangResource("FILTEROUTER");
                                    rowViewByGroup.GroupSort = 1;
                                    break;
                                case "20":
                                    rowViewByGroup.GroupBy = this.GetLangResource("FILTERTOP");
                                    rowViewByGroup.GroupSort = 2;
                                    break;
                                case "30":
                                    rowViewByGroup.GroupBy = this.GetLangResource("FILTERBOTTOM");
                                    rowViewByGroup.GroupSort = 3;
                                    break;
                                case "40":
                                    rowViewByGroup.GroupBy = this.GetLangResource("FILTERACCESSORIES");
                                    rowViewByGroup.GroupSort = 4;
                                    break;
                            }
                            rowViewByGroup.StyleID = row.StyleID;
                            rowViewByGroup.StyleSort = row.Sequence;
                            rowViewByGroup.ColorID = row.ColorID;
                            rowViewByGroup.ColorSort = row.ColorSequence;
                            rowViewByGroup.StyleCreateDate = row.StyleCreateDate;
                            rowViewByGroup.ColorCreateDate = row.ColorCreateDate;
                            view.ViewByGroup.AddViewByGroupRow(rowViewByGroup);
                        }
                        break;
                    case "CATEGORY":
                        if (view.ViewByGroup.FindByGroupIDStyleIDColorID(row.CategoryID, row.StyleID, row.ColorID) == null)
                        {
                            rowViewByGroup = view.ViewByGroup.NewViewByGroupRow();

                            rowViewByGroup.GroupID = row.CategoryID;
                            rowViewByGroup.GroupBy = row.CategoryName;
                            rowViewByGroup.GroupSort = row.CategorySort;
                            rowViewByGroup.StyleID = row.StyleID;
                            rowViewByGroup.StyleSort = row.Sequence;
                            rowViewByGroup.ColorID = row.ColorID;
                            rowViewByGroup.ColorSort = row.ColorSequence;
                            rowViewByGroup.StyleCreateDate = row.StyleCreateDate;
                            rowViewByGroup.ColorCreateDate = row.ColorCreateDate;
                            try
                            {
                                Tiger.EShop.Entity.ProductDS.CategoryRow catRow = ProductManager.Instance.GetDTCategory(this.CurrentMarketID, row.CategoryID, CurrentLanguage)[0];
                                rowViewByGroup.GroupParentRef = catRow.ParentCategoryID;
                            }
                            catch
                            {
                                rowViewByGroup.GroupParentRef = "";
                            }
                            view.ViewByGroup.AddViewByGroupRow(rowViewByGroup);
                        }
                        break;
                    case "COLORSERISE":
                        if (view.ViewByGroup.FindByGroupIDStyleIDColorID(row.ColorSeriesID.ToString(), row.StyleID, row.ColorID) == null)
                        {
                            rowViewByGroup = view.ViewByGroup.NewViewByGroupRow();

                            rowViewByGroup.GroupID = row.ColorSeriesID.ToString();
                            rowViewByGroup.GroupBy = row.ColorSeriesDesc;
                            rowViewByGroup.GroupSort = row.ColorSeriesSortIndex;
                            rowViewByGroup.StyleID = row.StyleID;
                            rowViewByGroup.StyleSort = row.Sequence;
                            rowViewByGroup.ColorID = row.ColorID;
                            rowViewByGroup.ColorSort = row.ColorSequence;
                            rowViewByGroup.StyleCreateDate = row.StyleCreateDate;
                            rowViewByGroup.ColorCreateDate = row.ColorCreateDate;
                            view.ViewByGroup.AddViewByGroupRow(rowViewByGroup);
                        }
                        break;
                    case "PRICE":
                        if (row.CurrentPrice > 0 && row.CurrentPrice < 100)
                        {
                            tempGroupName = "0 - 100";
                            tempGroupSort = 9;
                        }
                        if (row.CurrentPrice >= 100 && row.CurrentPrice < 200)
                        {
                            tempGroupName = "100 - 200";
                            tempGroupSort = 8;
                        }
                        if (row.CurrentPrice >= 200 && row.CurrentPrice < 300)
                        {
                            tempGroupName = "200 - 300";
                            tempGroupSort = 7;
                        }
                        if (row.CurrentPrice >= 300 && row.CurrentPrice < 400)
                        {
                            tempGroupName = "300 - 400";
                            tempGroupSort = 6;
                        }
                        if (row.CurrentPrice >= 400 && row.CurrentPrice < 600)
                        {
                            tempGroupName = "400 - 600";
                            tempGroupSort = 5;
                        }
                        if (row.CurrentPrice >= 600 && row.CurrentPrice < 800)
                        {
                            tempGroupName = "600 - 800";
                            tempGroupSort = 4;
                        }
                        if (row.CurrentPrice >= 800)
                        {
                            tempGroupName = ">= 800";
                            tempGroupSort = 3;
                        }
                        if (view.ViewByGroup.FindByGroupIDStyleIDColorID(tempGroupName, row.StyleID, row.ColorID) == null)
                        {
                            rowViewByGroup = view.ViewByGroup.NewViewByGroupRow();

                            rowViewByGroup.GroupID = tempGroupName;
                            rowViewByGroup.GroupBy = tempGroupName;
                            rowViewByGroup.GroupSort = tempGroupSort;
                            rowViewByGroup.StyleID = row.StyleID;
                            rowViewByGroup.StyleSort = row.Sequence;
                            rowViewByGroup.ColorID = row.ColorID;
                            rowViewByGroup.ColorSort = row.ColorSequence;
                            rowViewByGroup.StyleCreateDate = row.StyleCreateDate;
                            rowViewByGroup.ColorCreateDate = row.ColorCreateDate;
                            view.ViewByGroup.AddViewByGroupRow(rowViewByGroup);
                        }
                        break;
                    case "PRICEA":
                        tempGroupName = GetLangResource("SORTBYPRICEA");
                        tempGroupSort = 1;
                        if (view.ViewByGroup.FindByGroupIDStyleIDColorID(tempGroupName, row.StyleID, row.ColorID) == null)
                        {
                            rowViewByGroup = view.ViewByGroup.NewViewByGroupRow();

                            rowViewByGroup.GroupID = tempGroupName;
                            rowViewByGroup.GroupBy = tempGroupName;
                            rowViewByGroup.GroupSort = tempGroupSort;
                            rowViewByGroup.StyleID = row.StyleID;
                            rowViewByGroup.StyleSort = sortCount;
                            rowViewByGroup.ColorID = row.ColorID;
                            rowViewByGroup.ColorSort = sortCount;
                            rowViewByGroup.StyleCreateDate = row.StyleCreateDate;
                            rowViewByGroup.ColorCreateDate = row.ColorCreateDate;
                            view.ViewByGroup.AddViewByGroupRow(rowViewByGroup);
                        }
                        break;
                    case "PRICED":
                        tempGroupName = GetLangResource("SORTBYPRICED");
                        tempGroupSort = 1;
                        if (view.ViewByGroup.FindByGroupIDStyleIDColorID(tempGroupName, row.StyleID, row.ColorID) == null)
                        {
                            rowViewByGroup = view.ViewByGroup.NewViewByGroupRow();

                            rowViewByGroup.GroupID = tempGroupName;
                            rowViewByGroup.GroupBy = tempGroupName;
                            rowViewByGroup.GroupSort = tempGroupSort;
                            rowViewByGroup.StyleID = row.StyleID;
                            rowViewByGroup.StyleSort = sortCount;
                            rowViewByGroup.ColorID = row.ColorID;
                            rowViewByGroup.ColorSort = sortCount;
                            rowViewByGroup.StyleCreateDate = row.StyleCreateDate;
                            rowViewByGroup.ColorCreateDate = row.ColorCreateDate;
                            view.ViewByGroup.AddViewByGroupRow(rowViewByGroup);
                        }
                        break;
                    case "DISCOUNT":
                        if (row.Discount == 100)
                        {
                            tempGroupName = GetLangResource("NormalDiscount");
                        }
                        else if (row.Discount > 0 && row.Discount < 1)
                        {
                            tempGroupName = GetLangResource("SCProductColorListViewerController_groupName0");
                            tempGroupSort = 0;
                        }
                        else if (row.Discount >= 1 && row.Discount < 2)
                        {
                            tempGroupName = GetLangResource("SCProductColorListViewerController_groupName1");
                            tempGroupSort = 1;
                        }
                        else if (row.Discount >= 2 && row.Discount < 3)
                        {
                            tempGroupName = GetLangResource("SCProductColorListViewerController_groupName2");
                            tempGroupSort = 2;
                        }
                        else if (row.Discount >= 3 && row.Discount < 4)
                        {
                            tempGroupName = GetLangResource("SCProductColorListViewerController_groupName3");
                            tempGroupSort = 3;
                        }
                        else if (row.Discount >= 4 && row.Discount < 5)
                        {
                            tempGroupName = GetLangResource("SCProductColorListViewerController_groupName4");
                            tempGroupSort = 4;
                        }
                        else if (row.Discount >= 5 && row.Discount < 6)
                        {
                            tempGroupName = GetLangResource("SCProductColorListViewerController_groupName5");
                            tempGroupSort = 5;
                        }
                        else if (row.Discount >= 6 && row.Discount < 7)
                        {
                            tempGroupName = GetLangResource("SCProductColorListViewerController_groupName6");
                            tempGroupSort = 6;
                        }
                        else if (row.Discount >= 7 && row.Discount < 8)
                        {
                            tempGroupName = GetLangResource("SCProductColorListViewerController_groupName7");
                            tempGroupSort = 7;
                        }
                        else if (row.Discount >= 8 && row.Discount < 9)
                        {
                            tempGroupName = GetLangResource("SCProductColorListViewerController_groupName8");
                            tempGroupSort = 8;
                        }
                        else if (row.Discount >= 9 && row.Discount < 10)
                        {
                            tempGroupName = GetLangResource("SCProductColorListViewerController_groupName9");
                            tempGroupSort = 9;
                        }
                        else
                        {
                            tempGroupName = GetLangResource("NormalDiscount");
                            tempGroupSort = 10;
                        }
                        if (view.ViewByGroup.FindByGroupIDStyleIDColorID(tempGroupName, row.StyleID, row.ColorID) == null)
                        {
                            rowViewByGroup = view.ViewByGroup.NewViewByGroupRow();

                            rowViewByGroup.GroupID = tempGroupName;
                            rowViewByGroup.GroupBy = tempGroupName;
                            rowViewByGroup.GroupSort = tempGroupSort;
                            rowViewByGroup.StyleID = row.StyleID;
                            rowViewByGroup.StyleSort = row.Sequence;
                            rowViewByGroup.ColorID = row.ColorID;
                            rowViewByGroup.ColorSort = row.ColorSequence;
                            rowViewByGroup.StyleCreateDate = row.StyleCreateDate;
                            rowViewByGroup.ColorCreateDate = row.ColorCreateDate;
                            view.ViewByGroup.AddViewByGroupRow(rowViewByGroup);
                        }
                        break;
                    case "TIMED":
                        tempGroupName = GetLangResource("SORTBYTIMED");
                        tempGroupSort = 1;
                        if (view.ViewByGroup.FindByGroupIDStyleIDColorID(tempGroupName, row.StyleID, row.ColorID) == null)
                        {
                            rowViewByGroup = view.ViewByGroup.NewViewByGroupRow();

                            rowViewByGroup.GroupID = tempGroupName;
                            rowViewByGroup.GroupBy = tempGroupName;
                            rowViewByGroup.GroupSort = tempGroupSort;
                            rowViewByGroup.StyleID = row.StyleID;
                            rowViewByGroup.StyleSort = sortCount;
                            rowViewByGroup.ColorID = row.ColorID;
                            rowViewByGroup.ColorSort = sortCount;
                            rowViewByGroup.StyleCreateDate = row.StyleCreateDate;
                            rowViewByGroup.ColorCreateDate = row.ColorCreateDate;
                            view.ViewByGroup.AddViewByGroupRow(rowViewByGroup);
                        }
                        break;
                    case "SALE":
                        tempGroupName = GetLangResource("SORTBYSALED");
                        tempGroupSort = 1;
                        if (view.ViewByGroup.FindByGroupIDStyleIDColorID(tempGroupName, row.StyleID, row.ColorID) == null)
                        {
                            rowViewByGroup = view.ViewByGroup.NewViewByGroupRow();

                            rowViewByGroup.GroupID = tempGroupName;
                            rowViewByGroup.GroupBy = tempGroupName;
                            rowViewByGroup.GroupSort = tempGroupSort;
                            rowViewByGroup.StyleID = row.StyleID;
                            rowViewByGroup.StyleSort = sortCount;
                            rowViewByGroup.ColorID = row.ColorID;
                            rowViewByGroup.ColorSort = sortCount;
                            rowViewByGroup.StyleCreateDate = row.StyleCreateDate;
                            rowViewByGroup.ColorCreateDate = row.ColorCreateDate;
                            view.ViewByGroup.AddViewByGroupRow(rowViewByGroup);
                        }
                        break;
                    case "REVIEW":
                        tempGroupName = GetLangResource("SORTBYREVIEWD");
                        tempGroupSort = 1;
                        if (view.ViewByGroup.FindByGroupIDStyleIDColorID(tempGroupName, row.StyleID, row.ColorID) == null)
                        {
                            rowViewByGroup = view.ViewByGroup.NewViewByGroupRow();

                            rowViewByGroup.GroupID = tempGroupName;
                            rowViewByGroup.GroupBy = tempGroupName;
                            rowViewByGroup.GroupSort = tempGroupSort;
                            rowViewByGroup.StyleID = row.StyleID;
                            rowViewByGroup.StyleSort = sortCount;
                            rowViewByGroup.ColorID = row.ColorID;
                            rowViewByGroup.ColorSort = sortCount;
                            rowViewByGroup.StyleCreateDate = row.StyleCreateDate;
                            rowViewByGroup.ColorCreateDate = row.ColorCreateDate;
                            view.ViewByGroup.AddViewByGroupRow(rowViewByGroup);
                        }
                        break;
                    default:
                        if (view.ViewByGroup.FindByGroupIDStyleIDColorID("", row.StyleID, row.ColorID) == null)
                        {
                            rowViewByGroup = view.ViewByGroup.NewViewByGroupRow();

                            rowViewByGroup.GroupID = "";
                            rowViewByGroup.GroupBy = "";
                            rowViewByGroup.GroupSort = sortCount;
                            rowViewByGroup.StyleID = row.StyleID;
                            rowViewByGroup.StyleSort = row.Sequence;
                            rowViewByGroup.ColorID = row.ColorID;
                            rowViewByGroup.ColorSort = row.ColorSequence;
                            rowViewByGroup.StyleCreateDate = row.StyleCreateDate;
                            rowViewByGroup.ColorCreateDate = row.ColorCreateDate;
                            view.ViewByGroup.AddViewByGroupRow(rowViewByGroup);
                        }
                        break;
                }

                if (view.AllowGroup.FindByGroupID(rowViewByGroup.GroupID) == null)
                {
                    view.AllowGroup.AddAllowGroupRow(rowViewByGroup.GroupBy, rowViewByGroup.GroupID, rowViewByGroup.GroupSort);
                }

                if (groupBy == "CATEGORY")
                {
                    SCProductColorListViewerDS.SecondaryCategoryRow[] secondRows =
                        (SCProductColorListViewerDS.SecondaryCategoryRow[])view.SecondaryCategory.Select("StyleID='" + row.StyleID + "' And ColorID='" + row.ColorID + "'");

                    foreach (SCProductColorListViewerDS.SecondaryCategoryRow secondRow in secondRows)
                    {
                        if (view.ViewByGroup.FindByGroupIDStyleIDColorID(secondRow.CategoryID, row.StyleID, row.ColorID) == null)
                        {
                            rowViewByGroup = view.ViewByGroup.NewViewByGroupRow();

                            rowViewByGroup.GroupID = secondRow.CategoryID;
                            rowViewByGroup.GroupBy = secondRow.CategoryName;
                            rowViewByGroup.GroupSort = secondRow.CategorySort;
                            rowViewByGroup.StyleID = row.StyleID;
                            rowViewByGroup.StyleSort = secondRow.StyleSort;
                            rowViewByGroup.ColorID = row.ColorID;
                            rowViewByGroup.ColorSort = secondRow.ColorSort;
                            rowViewByGroup.StyleCreateDate = row.StyleCreateDate;
                            rowViewByGroup.ColorCreateDate = row.ColorCreateDate;
                            view.ViewByGroup.AddViewByGroupRow(rowViewByGroup);
                        }

                        if (view.AllowGroup.FindByGroupID(rowViewByGroup.GroupID) == null)
                        {
                            view.AllowGroup.AddAllowGroupRow(rowViewByGroup.GroupBy, rowViewByGroup.GroupID, rowViewByGroup.GroupSort);
                        }
                    }
                }

                sortCount++;
            }
        }

        private SCProductColorListViewerDS GetFilter(SCProductColorListViewerDS view, ref string parentCacheKey, int brandFilter, int promotionFilter, int photoFilter,
            int genderFilter, string sizeFilter, string groupFilter)
        {
            SCProductColorListViewerDS filterView = new SCProductColorListViewerDS();

            if (brandFilter == 0 && genderFilter == -1 && sizeFilter.Trim() == "" && promotionFilter == 0 && groupFilter.Trim() == "")
            {
                filterView = view;
            }
            else
            {
                BrandDS.BrandDataTable brandTables = BrandManager.Instance.GetDTBrands();
                foreach (SCProductColorListViewerDS.ViewByStyleColorRow row in view.ViewByStyleColor)
                {
                    bool bSelectAdd = false;
                    int brandBits = 0;

                    BrandDS.BrandRow brandRow = brandTables.FindByBrandID(row.Brand);
                    if (brandRow != null)
                    {
                        brandBits += brandRow.BitNumber;
                    }

                    if (brandFilter == 0 || (brandBits & brandFilter) == brandBits)
                    {
                        if (promotionFilter == 0)
                        {
                            bSelectAdd = true;
                        }
                        else if ((promotionFilter & 1) == 1 && row.CurrentPrice < row.OrignalPrice)
                        {
                            bSelectAdd = true;
                        }
                        else if ((promotionFilter & 2) == 2 && row.AlipayPrice < row.OrignalPrice)
                        {
                            bSelectAdd = true;
                        }
                        else if ((promotionFilter & 4) == 4 && row.WWSPrice < row.OrignalPrice)
                        {
                            bSelectAdd = true;
                        }
                        else if ((promotionFilter & 32) == 32 && row.IsBackOrder == "Y")
                        {
                            bSelectAdd = true;
                        }
                        else if ((promotionFilter & 16) == 16 && row.NoTransferCost == "Y")
                        {
                            bSelectAdd = true;
                        }
                        else if ((promotionFilter & 8) == 8 && row.Points > 0)
                        {
                            bSelectAdd = true;
                        }
                    }

                    if (bSelectAdd && genderFilter != -1)
                    {
                        ProductDS.StyleAttributeDataTable dt = ProductManager.Instance.GetStyleAttribute(row.StyleID, CurrentMarketID);

                        if (dt.Count == 1)
                        {
                            switch (genderFilter)
                            {
                                case 1:
                                    if (dt[0].Gender.ToUpper() != "MEN" && dt[0].Gender.ToUpper() != "UNISEX")
                                    {
                                        bSelectAdd = false;
                                    }
                                    break;
                                case 2:
                                    if (dt[0].Gender.ToUpper() != "WOMEN" && dt[0].Gender.ToUpper() != "UNISEX")
                                    {
                                        bSelectAdd = false;
                                    }
                                    break;
                            }
                        }
                    }

                    if (bSelectAdd && sizeFilter.Trim() != "")
                    {
                        string[] sizes = sizeFilter.Split(Convert.ToChar(";"));
                        if (sizes.Length > 0)
                        {
                            ProductDS.ProductOnhandDataTable onhand = ProductManager.Instance.GetDTProductOnhand(row.StyleID, this.CurrentMarketID);
                            foreach (string size in sizes)
                            {
                                if (onhand.FindByMarketIDStyleIDColorIDSizeID(this.CurrentMarketID, row.StyleID, row.ColorID, size) == null)
                                {
                                    bSelectAdd = false;
                                    break;
                                }
                            }
                        }
                    }

                    if (bSelectAdd & groupFilter.Trim() != "")
                    {
                        if (view.ViewByGroup.FindByGroupIDStyleIDColorID(groupFilter, row.StyleID, row.ColorID) == null)
                        {
                            bSelectAdd = false;
                        }
                    }

                    if (bSelectAdd)
                    {
                        SCProductColorListViewerDS.ViewByStyleRow viewByStyleRow = view.ViewByStyle.FindByStyleID(row.StyleID);

                        SCProductColorListViewerDS.PackagePriceRow[] packagePriceRows = (SCProductColorListViewerDS.PackagePriceRow[])
                            view.PackagePrice.Select("StyleID='" + row.StyleID + "'");

                        SCProductColorListViewerDS.ViewByGroupRow[] groupRows = (SCProductColorListViewerDS.ViewByGroupRow[])
                            view.ViewByGroup.Select("StyleID='" + row.StyleID + "' And ColorID='" + row.ColorID + "'");

                        if (groupRows.Length == 0)
                        {
                            this.FillToViewer(ref filterView, null, viewByStyleRow, row, packagePriceRows);
                        }
                        else
                        {
                            foreach (SCProductColorListViewerDS.ViewByGroupRow groupRow in groupRows)
                            {
                                if (groupFilter.Trim() == "" || groupFilter.ToUpper().Trim() == groupRow.GroupID.ToUpper().Trim())
                                    this.FillToViewer(ref filterView, groupRow, viewByStyleRow, row, packagePriceRows);
                            }
                        }
                    }
                }
            }

            return filterView;
        }

        private void GenAllow(ref SCProductColorListViewerDS view)
        {
            int brandBits = 0;
            var brand_query = from style in view.ViewByStyle
                              select style.Brand;

            IEnumerable<string> style_brand = brand_query.Distinct<string>();

            BrandDS.BrandDataTable brandTables = BrandManager.Instance.GetDTBrands();
            foreach (string brandID in style_brand)
            {
                BrandDS.BrandRow brandRow = brandTables.FindByBrandID(brandID);
                if (brandRow != null)
                {
                    brandBits += brandRow.BitNumber;
                }
            }

            int promotionBits = 0;
            if (view.ViewByStyle.Count(S => S.CurrentPrice < S.OrignalPrice) > 0)
            {
                promotionBits += 1;
            }
            if (view.ViewByStyle.Count(S => S.AlipayPrice < S.OrignalPrice) > 0)
            {
                promotionBits += 2;
            }
            if (view.ViewByStyle.Count(S => S.WWSPrice < S.OrignalPrice) > 0)
            {
                promotionBits += 4;
            }
            if (view.ViewByStyle.Count(S => S.Points > 0) > 0)
            {
                promotionBits += 8;
            }
            {
                var backorder = from C in view.ViewByStyleColor
                                where C.IsBackOrder == "Y"
                                select C;
                if (backorder.Count() > 0)
                {
                    promotionBits += 32;
                }
            }
            {
                var freeShipping = from S in view.ViewByStyle
                                   where S.NoTransferCost == "Y"
                                   select S;
                if (freeShipping.Count() > 0)
                {
                    promotionBits += 16;
                }
            }

            if (view.AllowSize.Count > 0)
            {
                view.AllowSize.Clear();
            }

            foreach (SCProductColorListViewerDS.ViewByStyleColorRow row in view.ViewByStyleColor)
            {
                ProductDS.SizesInEshopDataTable sizeTable = ProductManager.Instance.GetDTSizesInEshopByStyleID(row.StyleID, CurrentMarketID, CurrentLanguage);
                foreach (ProductDS.SizesInEshopRow size in sizeTable)
                {
                    if (view.AllowSize.FindBySizeID(size.SizeID) == null)
                    {
                        SCProductColorListViewerDS.AllowSizeRow row2 = view.AllowSize.NewAllowSizeRow();
                        row2.SizeID = size.SizeID;
                        row2.SizeName = size.Name;
                        view.AllowSize.AddAllowSizeRow(row2);
                    }
                }
            }

            try
            {
                if (view.Allow.Count > 0)
                {
                    view.Allow.Rows.Clear();
                }
            }
            catch
            {
            }
            SCProductColorListViewerDS.AllowRow rowAllow = view.Allow.NewAllowRow();
            rowAllow.AllowBrands = brandBits;
            rowAllow.AllowPromotion = promotionBits;
            view.Allow.AddAllowRow(rowAllow);
        }

        private void FillToViewer(ref SCProductColorListViewerDS view, SCProductColorListViewerDS.ViewByGroupRow group, SCProductColorListViewerDS.ViewByStyleRow style, SCProductColorListViewerDS.ViewByStyleColorRow color, SCProductColorListViewerDS.PackagePriceRow[] packagePrices)
        {
            if (group != null) if (view.ViewByGroup.FindByGroupIDStyleIDColorID(group.GroupID, group.StyleID, group.ColorID) == null) view.ViewByGroup.ImportRow(group);
            if (style != null) if (view.ViewByStyle.FindByStyleID(style.StyleID) == null) view.ViewByStyle.ImportRow(style);
            if (color != null) if (view.ViewByStyleColor.FindByStyleIDColorID(color.StyleID, color.ColorID) == null) view.ViewByStyleColor.ImportRow(color);
            foreach (SCProductColorListViewerDS.PackagePriceRow packagePrice in packagePrices)
            {
                if (view.PackagePrice.FindByPriceIDColorIDStyleID(packagePrice.PriceID, packagePrice.ColorID, packagePrice.StyleID) == null) view.PackagePrice.ImportRow(packagePrice);
            }
        }
        private void FillToViewer(ref SCProductColorListViewerDS view, string nodeCategoryID, string styleID, string colorID)
        {
            this.FillToViewer(ref view, "", nodeCategoryID, styleID, colorID);
        }

        private void FillToViewer(ref SCProductColorListViewerDS view, string parentCategoryID, string nodeCategoryID, string styleID, string colorID, string sizeID)
        {
            if (this.discont == -1)
            {
                discont = CustomerController.Discount;
            }
            if (this.backOrderExtraDiscount == -1)
            {
                backOrderExtraDiscount = CustomerController.BackOrderExtraDiscount;
            }
            bool existStyle = true;
            bool existPrice = true;

            bool filler5 = true;
            bool exist1 = true;
            bool exist2 = true;

            string kCustomer = "__" + this.CurrentMarketID + "__" + this.CustomerLevelID + "__" + this.discont + "__" + this.backOrderExtraDiscount;
            string kStyle = "SCProductColorListViewerDS.ViewByStyleDataTable__" + parentCategoryID + "__" + nodeCategoryID + "__" + styleID + kCustomer;
            string kSC = "SCProductColorListViewerDS.ViewByStyleColorDataTable__" + parentCategoryID + "__" + nodeCategoryID + "__" + styleID + colorID + kCustomer;
            string kPP = "SCProductColorListViewerDS.PackagePriceDataTable__" + parentCategoryID + "__" + nodeCategoryID + "__" + styleID + kCustomer;

            SCProductColorListViewerDS.ViewByStyleDataTable cacheStyle = null;
            SCProductColorListViewerDS.ViewByStyleColorDataTable cacheSC = null;
            SCProductColorListViewerDS.PackagePriceDataTable cachePP = null;
            Tiger.EShop.Entity.ConfiguationDS.StyleSortRow styleSortSale = null;
            Tiger.EShop.Entity.ConfiguationDS.StyleSortRow styleSortTopic = null;
            ProductDS prod = null;
            ProductDS prodPrice = null;

            SCProductColorListViewerDS.ViewByStyleRow rowViewByStyle = view.ViewByStyle.FindByStyleID(styleID);

            bool freeShipping = ConfiguationManager.Instance.IsFreeShipping(this.CustomerLevelID, this.CurrentMarketID);

            if (rowViewByStyle == null)
            {
                cacheStyle = (SCProductColorListViewerDS.ViewByStyleDataTable)Cache.LoadObjFromCache(kStyle);

                if (cacheStyle == null || cacheStyle.Count != 1)
                {
                    exist2 = false;
                    rowViewByStyle = view.ViewByStyle.NewViewByStyleRow();

                    ProductDS.DefaultCategoryRow[] nodeDefaultCategoryRows = ProductManager.Instance.GetDefaultCategoryRows(nodeCategoryID, styleID, colorID);
                    ProductDS.DefaultCategoryRow[] parentDefaultCategoryRows = ProductManager.Instance.GetDefaultCategoryRows(parentCategoryID, styleID, colorID);

                    ProductDS.DefaultCategoryRow defaultCategoryRow = null;
                    if (nodeDefaultCategoryRows != null && nodeDefaultCategoryRows.Length > 0 && parentDefaultCategoryRows != null && parentDefaultCategoryRows.Length > 0)
                    {
                        if (nodeDefaultCategoryRows[0].Type == 0)
                        {
                            defaultCategoryRow = nodeDefaultCategoryRows[0];
                        }
                        else
                        {
                            defaultCategoryRow = parentDefaultCategoryRows[0];
                        }
                    }
                    else if (parentDefaultCategoryRows != null && parentDefaultCategoryRows.Length > 0)
                    {
                        defaultCategoryRow = parentDefaultCategoryRows[0];
                    }
                    else if (nodeDefaultCategoryRows != null && nodeDefaultCategoryRows.Length > 0)
                    {
                        defaultCategoryRow = nodeDefaultCategoryRows[0];
                    }

                    if (defaultCategoryRow != null)
                    {
                        rowViewByStyle.CategoryID = defaultCategoryRow.CategoryID;
                        rowViewByStyle.CategoryName = defaultCategoryRow.CategoryName;
                        rowViewByStyle.CategorySort = defaultCategoryRow.CategorySequence;
                        rowViewByStyle.Sequence = defaultCategoryRow.StyleSequence;
                    }

                    prod = ProductManager.Instance.GetDSByStyleInEshopSimple(styleID, this.CurrentMarketID, this.CurrentLanguage);
                    prodPrice = ProductManager.Instance.GetDSByStyleInEshopByPriceandPackage(styleID, this.CurrentMarketID, this.CurrentLanguage, this.CustomerLevelID);

                    ProductDS.StyleInEshopRow rowStyleInEshop = prod.StyleInEshop.FindByStyleID(styleID);
                    if (rowStyleInEshop != null)
                    {
                        rowViewByStyle.StyleID = styleID;
                        rowViewByStyle.StyleName = rowStyleInEshop.Name;
                        rowViewByStyle.StyleCreateDate = rowStyleInEshop.CreateDate;
                        rowViewByStyle.Display = rowStyleInEshop.Display;
                        styleSortSale = ConfiguationManager.Instance.GetStyleSortByStyle(CurrentMarketID, "STYLE_SORT_SALE", styleID);
                        if (styleSortSale != null) rowViewByStyle.SalesQty = styleSortSale.bbordr;
                        styleSortTopic = ConfiguationManager.Instance.GetStyleSortByStyle(CurrentMarketID, "STYLE_SORT_TOPIC", styleID);
                        if (styleSortTopic != null) rowViewByStyle.ReviewQty = styleSortTopic.bbordr;

                        if ((rowStyleInEshop.Display & 2) == 2)
                        {
                            if (sizeID == string.Empty)
                            {
                                rowViewByStyle.Onhand = ProductController.GetInventory(styleID);
                            }
                            else
                            {
                                rowViewByStyle.Onhand = ProductController.GetInventoryBySize(styleID, sizeID);
                            }
                        }
                        if (defaultCategoryRow != null)
                            rowViewByStyle.DefaultColor = defaultCategoryRow.DefaultColor;
                        else
                            rowViewByStyle.DefaultColor = rowStyleInEshop.DefaultColor;
                        rowViewByStyle.Description = rowStyleInEshop.Description;

                        ProductDS.ColorsInEshopDataTable colors = prod.ColorsInEshop;
                        if (colors.FindByMarketIDStyleIDColorID(this.CurrentMarketID, styleID, rowViewByStyle.DefaultColor) == null)
                        {
                            ProductDS.ColorsInEshopRow[] cs = (ProductDS.ColorsInEshopRow[])colors.Select("MarketID='" + this.CurrentMarketID + "' And StyleID='" + styleID + "'");
                            if (cs != null && cs.Length > 0)
                            {
                                rowViewByStyle.DefaultColor = cs[0].ColorID;
                            }
                        }

                        ProductDS.BackOrderProductRow[] backOrderColorRows = (ProductDS.BackOrderProductRow[])
                            prod.BackOrderProduct.Select("MarketID='" + this.CurrentMarketID + "' And StyleID='" + styleID + "'");
                        if (backOrderColorRows.Length > 0)
                        {
                            rowViewByStyle.IsBackOrder = "Y";
                            rowViewByStyle.BackDate = backOrderColorRows[0].ColorBackDate;
                        }
                        rowViewByStyle.IsSticker = ProductManager.Instance.IsExistsPantSticker(this.CurrentMarketID, rowViewByStyle.StyleID);
                        rowViewByStyle.Attribute = ProductManager.Instance.GetProductAttribute(this.CurrentMarketID, rowViewByStyle.StyleID);

                        ProductDS.ColorsInEshopRow colorRow = prod.ColorsInEshop.FindByMarketIDStyleIDColorID(this.CurrentMarketID, styleID, rowStyleInEshop.DefaultColor);
                        if (colorRow != null) rowViewByStyle.IsNew = colorRow.IsNew;
                    }
                    else
                    {
                        existStyle = false;
                    }

                    ProductDS.StyleAttributeRow rowStyleAtrribute = prod.StyleAttribute.FindByStyleID(styleID);
                    if (rowStyleAtrribute != null)
                    {
                        rowViewByStyle.Brand = rowStyleAtrribute.Brand;
                        rowViewByStyle.Place = rowStyleAtrribute.Place.ToString();
                        rowViewByStyle.BrandName = ProductController.GetBrandDescription(rowStyleAtrribute.Brand);
                        if (!rowStyleAtrribute.IsGenderNull() && rowStyleAtrribute.Gender.ToUpper().Trim() == "WOMEN")
                        {
                            rowViewByStyle.Gender = 0;
                        }
                        else
                        {
                            rowViewByStyle.Gender = 1;
                        }
                    }
                    else
                    {
                        existStyle = false;
                    }

                    ProductDS.PriceRow[] selectedRows = (ProductDS.PriceRow[])prodPrice.Price.Select("SUBSTRING(StyleID,1,11) = '" + styleID + "' and MarketID='" + this.CurrentMarketID + "'");
                    if (selectedRows != null && selectedRows.Length > 0)
                    {
                        object resultRow = prodPrice.Price.Compute("MAX(OriPrice)", "SUBSTRING(StyleID,1,11) = '" + styleID + "' and MarketID='" + this.CurrentMarketID + "'");
                        if (resultRow != null && !string.IsNullOrEmpty(resultRow.ToString())) rowViewByStyle.OriginalMaxPrice = decimal.Parse(resultRow.ToString());
                        resultRow = prodPrice.Price.Compute("MAX(CurPrice)", "SUBSTRING(StyleID,1,11) = '" + styleID + "' and MarketID='" + this.CurrentMarketID + "'");
                        if (resultRow != null && !string.IsNullOrEmpty(resultRow.ToString())) rowViewByStyle.CurrentMaxPrice = decimal.Parse(resultRow.ToString());
                        resultRow = prodPrice.Price.Compute("MAX(WWSPrice)", "SUBSTRING(StyleID,1,11) = '" + styleID + "' and MarketID='" + this.CurrentMarketID + "'");
                        if (resultRow != null && !string.IsNullOrEmpty(resultRow.ToString())) rowViewByStyle.WWSMaxPrice = decimal.Parse(resultRow.ToString());
                        resultRow = prodPrice.Price.Compute("MAX(AlipayPrice)", "SUBSTRING(StyleID,1,11) = '" + styleID + "' and MarketID='" + this.CurrentMarketID + "'");
                        if (resultRow != null && !string.IsNullOrEmpty(resultRow.ToString())) rowViewByStyle.AlipayMaxPrice = decimal.Parse(resultRow.ToString());
                        resultRow = prodPrice.Price.Compute("MIN(OriPrice)", "SUBSTRING(StyleID,1,11) = '" + styleID + "' and MarketID='" + this.CurrentMarketID + "'");
                        if (resultRow != null && !string.IsNullOrEmpty(resultRow.ToString())) rowViewByStyle.OrignalPrice = decimal.Parse(resultRow.ToString());
                        resultRow = prodPrice.Price.Compute("MIN(CurPrice)", "SUBSTRING(StyleID,1,11) = '" + styleID + "' and MarketID='" + this.CurrentMarketID + "'");
                        if (resultRow != null && !string.IsNullOrEmpty(resultRow.ToString())) rowViewByStyle.CurrentPrice = decimal.Parse(resultRow.ToString());
                        resultRow = prodPrice.Price.Compute("MIN(WWSPrice)", "SUBSTRING(StyleID,1,11) = '" + styleID + "' and MarketID='" + this.CurrentMarketID + "'");
                        if (resultRow != null && !string.IsNullOrEmpty(resultRow.ToString())) rowViewByStyle.WWSPrice = decimal.Parse(resultRow.ToString());
                        resultRow = prodPrice.Price.Compute("MIN(AlipayPrice)", "SUBSTRING(StyleID,1,11) = '" + styleID + "' and MarketID='" + this.CurrentMarketID + "'");
                        if (resultRow != null && !string.IsNullOrEmpty(resultRow.ToString())) rowViewByStyle.AlipayPrice = decimal.Parse(resultRow.ToString());
                        ProductDS.PriceRow selectedRow = selectedRows[0];

                        rowViewByStyle.NoDiscount = selectedRow.NoDiscount;
                        rowViewByStyle.Points = (decimal)selectedRow.Point;
                        if (selectedRow.NoTransferCost.ToUpper() == "Y" && !freeShipping)
                            rowViewByStyle.NoTransferCost = "Y";

                        if (!DBNull.Value.Equals(rowViewByStyle.OrignalPrice))
                        {
                            rowViewByStyle.MemberPrice = rowViewByStyle.OrignalPrice * (decimal)(100 - this.discont) / 100;
                            rowViewByStyle.BackOrderPrice = (rowViewByStyle.OrignalPrice * (decimal)(100 - this.discont) / 100 - rowViewByStyle.OrignalPrice * (decimal)this.backOrderExtraDiscount / 100);
                        }
                        if (!DBNull.Value.Equals(rowViewByStyle.OriginalMaxPrice))
                        {
                            rowViewByStyle.MemberMaxPrice = rowViewByStyle.OriginalMaxPrice * (decimal)(100 - this.discont) / 100;
                            rowViewByStyle.BackOrderMaxPrice = (rowViewByStyle.OriginalMaxPrice * (decimal)(100 - this.discont) / 100 - rowViewByStyle.OriginalMaxPrice * (decimal)this.backOrderExtraDiscount / 100);
                        }
                        if (!DBNull.Value.Equals(rowViewByStyle.OriginalMaxPrice) && !DBNull.Value.Equals(rowViewByStyle.CurrentPrice))
                        {
                            decimal disCount = rowViewByStyle.CurrentPrice / rowViewByStyle.OriginalMaxPrice;
                            disCount *= 10;
                            disCount = Math.Round(disCount, 1, MidpointRounding.AwayFromZero);
                            if (disCount < 10)
                            {
                                rowViewByStyle.Discount = disCount;
                            }
                        }
                    }
                    else
                    {
                        existStyle = false;
                    }
                }
                else
                {
                    rowViewByStyle = cacheStyle[0];
                }
            }
            else
            {
                existStyle = false;
            }

            SCProductColorListViewerDS.ViewByStyleColorRow rowViewByStyleColor = view.ViewByStyleColor.FindByStyleIDColorID(styleID, colorID);
            if (rowViewByStyleColor == null && rowViewByStyle != null)
            {
                cacheSC = (SCProductColorListViewerDS.ViewByStyleColorDataTable)Cache.LoadObjFromCache(kSC);

                if (cacheSC == null || cacheSC.Count != 1)
                {
                    exist1 = false;
                    rowViewByStyleColor = view.ViewByStyleColor.NewViewByStyleColorRow();

                    ProductDS.DefaultCategoryRow[] nodeDefaultCategoryRows = ProductManager.Instance.GetDefaultCategoryRows(nodeCategoryID, styleID, colorID);
                    ProductDS.DefaultCategoryRow[] parentDefaultCategoryRows = ProductManager.Instance.GetDefaultCategoryRows(parentCategoryID, styleID, colorID);

                    ProductDS.DefaultCategoryRow defaultCategoryRow = null;
                    if (nodeDefaultCategoryRows != null && nodeDefaultCategoryRows.Length > 0 && parentDefaultCategoryRows != null && parentDefaultCategoryRows.Length > 0)
                    {
                        if (nodeDefaultCategoryRows[0].Type == 0)
                        {
                            defaultCategoryRow = nodeDefaultCategoryRows[0];
                        }
                        else
                        {
                            defaultCategoryRow = parentDefaultCategoryRows[0];
                        }
                    }
                    else if (parentDefaultCategoryRows != null && parentDefaultCategoryRows.Length > 0)
                    {
                        defaultCategoryRow = parentDefaultCategoryRows[0];
                    }
                    else if (nodeDefaultCategoryRows != null && nodeDefaultCategoryRows.Length > 0)
                    {
                        defaultCategoryRow = nodeDefaultCategoryRows[0];
                    }

                    if (defaultCategoryRow != null)
                    {
                        rowViewByStyleColor.CategoryID = defaultCategoryRow.CategoryID;
                        rowViewByStyleColor.CategoryName = defaultCategoryRow.CategoryName;
                        rowViewByStyleColor.CategorySort = defaultCategoryRow.CategorySequence;
                        rowViewByStyleColor.Sequence = defaultCategoryRow.StyleSequence;
                        rowViewByStyleColor.ColorSequence = defaultCategoryRow.StyleColorSequence;
                    }

                    if (nodeDefaultCategoryRows != null && nodeDefaultCategoryRows.Length > 1)
                    {
                        for (int i = 1; i < nodeDefaultCategoryRows.Length; i++)
                        {
                            ProductDS.DefaultCategoryRow row = nodeDefaultCategoryRows[i];
                            if (parentCategoryID == "" || row.Type == 0)
                            {
                                if (view.SecondaryCategory.FindByStyleIDColorIDCategoryID(styleID, colorID, row.CategoryID) == null)
                                {
                                    SCProductColorListViewerDS.SecondaryCategoryRow secondRow = view.SecondaryCategory.NewSecondaryCategoryRow();
                                    secondRow.StyleID = styleID;
                                    secondRow.ColorID = colorID;
                                    secondRow.CategoryID = row.CategoryID;
                                    secondRow.CategoryName = row.CategoryName;
                                    secondRow.CategorySort = row.CategorySequence;
                                    secondRow.StyleSort = row.StyleSequence;
                                    secondRow.ColorSort = row.StyleColorSequence;
                                    view.SecondaryCategory.AddSecondaryCategoryRow(secondRow);
                                }
                            }
                        }
                    }

                    if (prod == null)
                    {
                        prod = ProductManager.Instance.GetDSByStyleInEshopSimple(styleID, this.CurrentMarketID, this.CurrentLanguage);
                    }

                    rowViewByStyleColor.StyleID = styleID;
                    rowViewByStyleColor.StyleName = rowViewByStyle.StyleName;
                    rowViewByStyleColor.StyleCreateDate = rowViewByStyle.StyleCreateDate;
                    rowViewByStyleColor.Description = rowViewByStyle.Description;
                    rowViewByStyleColor.Display = rowViewByStyle.Display;
                    rowViewByStyleColor.SalesQty = rowViewByStyle.SalesQty;
                    rowViewByStyleColor.ReviewQty = rowViewByStyle.ReviewQty;
                    rowViewByStyleColor.IsSticker = ProductManager.Instance.IsExistsPantSticker(this.CurrentMarketID, styleID);
                    rowViewByStyleColor.Attribute = ProductManager.Instance.GetProductAttribute(this.CurrentMarketID, styleID);
                    if ((rowViewByStyleColor.Display & 2) == 2)
                    {
                        rowViewByStyleColor.Onhand = ProductController.GetInventory(styleID, colorID);
                    }

                    ProductDS.ColorsInEshopRow rowColorsInEshop = prod.ColorsInEshop.FindByMarketIDStyleIDColorID(this.CurrentMarketID, styleID, colorID);
                    if (rowColorsInEshop != null)
                    {
                        rowViewByStyleColor.ColorID = colorID;
                        rowViewByStyleColor.MourseOver = rowColorsInEshop.IsMouseOverNull() ? string.Empty : rowColorsInEshop.MouseOver;
                        rowViewByStyleColor.ColorName = rowColorsInEshop.Name;
                        rowViewByStyleColor.ColorDepartment = "";
                        rowViewByStyleColor.ColorCreateDate = rowColorsInEshop.CreateDate;
                        rowViewByStyleColor.ColorSeriesID = rowColorsInEshop.ColorSeri;
                        rowViewByStyleColor.ColorSeriesDesc = GetLangResource("SCProductColorListViewerController_ColorSeriesDesc");
                        rowViewByStyleColor.ColorSeriesSortIndex = 999;
                        if (rowColorsInEshop.ColorSeri != 0)
                        {
                            ProductDS.ColorSeriesRow seriesRow = prod.ColorSeries.FindBySeriesID(rowColorsInEshop.ColorSeri);

                            if (seriesRow != null)
                            {
                                string colorSeriesDesc = LanguageResourceManager.Instance.GetString(this.CurrentLanguage, seriesRow.Description);
                                if (colorSeriesDesc.Length == 0)
                                {
                                    colorSeriesDesc = seriesRow.Description;
                                }
                                rowViewByStyleColor.ColorSeriesDesc = colorSeriesDesc;
                                rowViewByStyleColor.ColorSeriesSortIndex = seriesRow.SortIndex;
                            }
                        }

                        if (rowViewByStyle.DefaultColor == colorID) rowViewByStyleColor.IsDefaultColor = "Y";
                        rowViewByStyleColor.IsNew = rowColorsInEshop.IsNew;
                        rowViewByStyleColor.FittingPhoto = rowColorsInEshop.FittingRoom;
                    }
                    else
                    {
                        existPrice = false;
                    }

                    rowViewByStyleColor.Brand = rowViewByStyle.Brand;
                    rowViewByStyleColor.BrandName = rowViewByStyle.BrandName;
                    rowViewByStyleColor.Place = rowViewByStyle.Place;
                    rowViewByStyleColor.Gender = rowViewByStyle.Gender;

                    ProductDS.BackOrderProductRow[] backOrderColorRows = (ProductDS.BackOrderProductRow[])
                        prod.BackOrderProduct.Select("MarketID='" + this.CurrentMarketID + "' And StyleID='" + styleID + "' And ColorID='" + colorID + "'");
                    if (backOrderColorRows.Length > 0)
                    {
                        rowViewByStyleColor.IsBackOrder = "Y";
                        rowViewByStyleColor.BackDate = backOrderColorRows[0].ColorBackDate;
                    }

                    if (prodPrice == null)
                        prodPrice = ProductManager.Instance.GetDSByStyleInEshopByPriceandPackage(styleID, this.CurrentMarketID, this.CurrentLanguage, this.CustomerLevelID);
                    object resultRow = prodPrice.Price.Compute("MAX(OriPrice)", "StyleID = '" + styleID + colorID + "' and MarketID='" + this.CurrentMarketID + "'");
                    if (resultRow != null && !string.IsNullOrEmpty(resultRow.ToString()))
                    {
                        rowViewByStyleColor.OriginalMaxPrice = rowViewByStyleColor.OrignalPrice = decimal.Parse(resultRow.ToString());
                        resultRow = prodPrice.Price.Compute("MAX(CurPrice)", "StyleID = '" + styleID + colorID + "' and MarketID='" + this.CurrentMarketID + "'");
                        rowViewByStyleColor.CurrentMaxPrice = rowViewByStyleColor.CurrentPrice = decimal.Parse(resultRow.ToString());
                        resultRow = prodPrice.Price.Compute("MAX(WWSPrice)", "StyleID = '" + styleID + colorID + "' and MarketID='" + this.CurrentMarketID + "'");
                        rowViewByStyleColor.WWSPrice = rowViewByStyleColor.WWSMaxPrice = decimal.Parse(resultRow.ToString());
                        resultRow = prodPrice.Price.Compute("MAX(AlipayPrice)", "StyleID = '" + styleID + colorID + "' and MarketID='" + this.CurrentMarketID + "'");
                        rowViewByStyleColor.AlipayMaxPrice = rowViewByStyleColor.AlipayPrice = decimal.Parse(resultRow.ToString());
                    }
                    else
                    {
                        resultRow = prodPrice.Price.Compute("MAX(OriPrice)", "SUBSTRING(StyleID,1,13) = '" + styleID + colorID + "' and MarketID='" + this.CurrentMarketID + "'");
                        if (resultRow != null && !string.IsNullOrEmpty(resultRow.ToString()))
                        {
                            rowViewByStyleColor.OriginalMaxPrice = rowViewByStyleColor.OrignalPrice = decimal.Parse(resultRow.ToString());
                            resultRow = prodPrice.Price.Compute("MAX(CurPrice)", "MarketID='" + this.CurrentMarketID + "' and Substring(StyleID,1,13)='" + styleID + colorID + "'");
                            rowViewByStyleColor.CurrentMaxPrice = decimal.Parse(resultRow.ToString());
                            resultRow = prodPrice.Price.Compute("MIN(CurPrice)", "MarketID='" + this.CurrentMarketID + "' and Substring(StyleID,1,13)='" + styleID + colorID + "'");
                            rowViewByStyleColor.CurrentPrice = decimal.Parse(resultRow.ToString());

                            resultRow = prodPrice.Price.Compute("MAX(WWSPrice)", "MarketID='" + this.CurrentMarketID + "' and Substring(StyleID,1,13)='" + styleID + colorID + "'");
                            rowViewByStyleColor.WWSMaxPrice = decimal.Parse(resultRow.ToString());
                            resultRow = prodPrice.Price.Compute("MIN(WWSPrice)", "MarketID='" + this.CurrentMarketID + "' and Substring(StyleID,1,13)='" + styleID + colorID + "'");
                            rowViewByStyleColor.WWSPrice = decimal.Parse(resultRow.ToString());

                            resultRow = prodPrice.Price.Compute("MAX(AlipayPrice)", "MarketID='" + this.CurrentMarketID + "' and Substring(StyleID,1,13)='" + styleID + colorID + "'");
                            rowViewByStyleColor.AlipayMaxPrice = decimal.Parse(resultRow.ToString());
                            resultRow = prodPrice.Price.Compute("MIN(AlipayPrice)", "MarketID='" + this.CurrentMarketID + "' and Substring(StyleID,1,13)='" + styleID + colorID + "'");
                            rowViewByStyleColor.AlipayPrice = decimal.Parse(resultRow.ToString());

                            decimal curPrice = prodPrice.Price.FindByStyleIDMarketID(styleID, CurrentMarketID).CurPrice;
                            decimal wwsPrice = prodPrice.Price.FindByStyleIDMarketID(styleID, CurrentMarketID).WWSPrice;
                            decimal alipayPrice = prodPrice.Price.FindByStyleIDMarketID(styleID, CurrentMarketID).AlipayPrice;
                            if (rowViewByStyleColor.CurrentPrice > curPrice) rowViewByStyleColor.CurrentPrice = curPrice;
                            if (rowViewByStyleColor.CurrentMaxPrice < curPrice) rowViewByStyleColor.CurrentMaxPrice = curPrice;
                            if (rowViewByStyleColor.WWSPrice > wwsPrice) rowViewByStyleColor.WWSPrice = wwsPrice;
                            if (rowViewByStyleColor.WWSMaxPrice < wwsPrice) rowViewByStyleColor.WWSMaxPrice = wwsPrice;
                            if (rowViewByStyleColor.AlipayPrice > alipayPrice) rowViewByStyleColor.AlipayPrice = alipayPrice;
                            if (rowViewByStyleColor.AlipayMaxPrice < alipayPrice) rowViewByStyleColor.AlipayMaxPrice = alipayPrice;
                        }
                        else
                        {
                            rowViewByStyleColor.OriginalMaxPrice = rowViewByStyleColor.OrignalPrice = prodPrice.Price.FindByStyleIDMarketID(styleID, this.CurrentMarketID).OriPrice;
                            rowViewByStyleColor.CurrentMaxPrice = rowViewByStyleColor.CurrentPrice = prodPrice.Price.FindByStyleIDMarketID(styleID, this.CurrentMarketID).CurPrice;
                            rowViewByStyleColor.WWSMaxPrice = rowViewByStyleColor.WWSPrice = prodPrice.Price.FindByStyleIDMarketID(styleID, this.CurrentMarketID).WWSPrice;
                            rowViewByStyleColor.AlipayMaxPrice = rowViewByStyleColor.AlipayPrice = prodPrice.Price.FindByStyleIDMarketID(styleID, this.CurrentMarketID).AlipayPrice;
                        }
                    }
                    if (resultRow != null && !string.IsNullOrEmpty(resultRow.ToString()))
                        rowViewByStyleColor.AlipayPrice = decimal.Parse(resultRow.ToString());
                    else
                        rowViewByStyleColor.AlipayPrice = prodPrice.Price.FindByStyleIDMarketID(styleID, this.CurrentMarketID).AlipayPrice;

                    rowViewByStyleColor.Points = rowViewByStyle.Points;
                    rowViewByStyleColor.NoTransferCost = rowViewByStyle.NoTransferCost;
                    rowViewByStyleColor.NoDiscount = rowViewByStyle.NoDiscount;

                    if (!DBNull.Value.Equals(rowViewByStyleColor.OrignalPrice))
                    {
                        rowViewByStyleColor.MemberPrice = rowViewByStyleColor.OrignalPrice * (decimal)(100 - this.discont) / 100;
                        rowViewByStyleColor.BackOrderPrice = (rowViewByStyleColor.OrignalPrice * (decimal)(100 - this.discont) / 100 - rowViewByStyleColor.OrignalPrice * (decimal)this.backOrderExtraDiscount / 100);
                    }
                    if (!DBNull.Value.Equals(rowViewByStyleColor.OriginalMaxPrice))
                    {
                        rowViewByStyleColor.MemberMaxPrice = rowViewByStyleColor.OriginalMaxPrice * (decimal)(100 - this.discont) / 100;
                        rowViewByStyleColor.BackOrderMaxPrice = (rowViewByStyleColor.OriginalMaxPrice * (decimal)(100 - this.discont) / 100 - rowViewByStyleColor.OriginalMaxPrice * (decimal)this.backOrderExtraDiscount / 100);
                    }
                    if (!DBNull.Value.Equals(rowViewByStyleColor.OriginalMaxPrice) && !DBNull.Value.Equals(rowViewByStyleColor.CurrentPrice))
                    {
                        decimal disCount = rowViewByStyleColor.CurrentPrice / rowViewByStyleColor.OriginalMaxPrice;
                        disCount *= 10;
                        disCount = Math.Round(disCount, 1, MidpointRounding.AwayFromZero);
                        if (disCount < 10)
                        {
                            rowViewByStyleColor.Discount = disCount;
                        }
                    }
                }
                else
                {
                    rowViewByStyleColor = cacheSC[0];
                }
            }
            else
            {
                existPrice = false;
            }

            SCProductColorListViewerDS.PackagePriceRow[] rowsPackagePrice = (SCProductColorListViewerDS.PackagePriceRow[])
                view.PackagePrice.Select("StyleID='" + styleID + "'", "StyleID, ColorID");
            if (rowsPackagePrice.Length == 0)
            {
                cachePP = (SCProductColorListViewerDS.PackagePriceDataTable)Cache.LoadObjFromCache(kPP);

                if (cachePP == null)
                {
                    cachePP = new SCProductColorListViewerDS.PackagePriceDataTable();
                    if (prodPrice == null)
                    {
                        prodPrice = ProductManager.Instance.GetDSByStyleInEshopByPriceandPackage(styleID, this.CurrentMarketID, this.CurrentLanguage, this.CustomerLevelID);
                    }

                    ProductDS.StyleInEshopRow styleInEshopRow = prodPrice.StyleInEshop.FindByStyleID(styleID);
                    if (styleInEshopRow != null)
                    {
                        bool exitLowestPrice = false;
                        var dataSets = styleInEshopRow.GetStylePackageRelationRows().OrderByDescending(P => P.PackageID).ToArray();
                        foreach (ProductDS.StylePackageRelationRow styleHasPackageRow in dataSets)
                        {
                            var propagations = styleHasPackageRow.GetProductPackageRows().OrderByDescending(P => P.PackageID).ToArray();
                            foreach (ProductDS.ProductPackageRow packageRow in propagations)
                            {
                                if (packageRow.Type == 0)
                                {
                                    string parentCategory = "";
                                    if (packageRow.ProductPackageGroupRow != null)
                                    {
                                        if (packageRow.ProductPackageGroupRow.Filter.Trim() != "" && packageRow.ProductPackageGroupRow.Filter.Trim().Length >= 6)
                                        {
                                            parentCategory = packageRow.ProductPackageGroupRow.Filter.Trim().Substring(0, 6);
                                        }
                                    }
                                    else
                                    {
                                        parentCategory = "";
                                    }

                                    ProductDS.ProductPackageDetailRow[] priceDetailRows = packageRow.GetProductPackageDetailRows();
                                    foreach (ProductDS.ProductPackageDetailRow detailRow in priceDetailRows)
                                    {
                                        if (detailRow.StyleID == styleID)
                                        {
                                            SCProductColorListViewerDS.PackagePriceRow newRow = cachePP.NewPackagePriceRow();
                                            newRow.StyleID = detailRow.StyleID;
                                            newRow.ColorID = detailRow.ColorID;
                                            newRow.ParentCategoryID = parentCategory;
                                            newRow.PriceID = packageRow.PackageID;
                                            newRow.PriceName = packageRow.PackagePrice;
                                            newRow.PackageType = packageRow.Type;
                                            newRow.MatchColor = !(packageRow.Type == 1);
                                            cachePP.AddPackagePriceRow(newRow);
                                        }
                                    }
                                }
                            }
                            if (!exitLowestPrice)
                            {
                                foreach (ProductDS.ProductPackageRow packageRow in propagations)
                                {
                                    if (packageRow.Type != 2 && packageRow.Type != 5 && packageRow.Type != 64 && packageRow.Type != 0)
                                    {
                                        string parentCategory = "";
                                        bool isFilterPrice = false;
                                        if (packageRow.ProductPackageGroupRow != null)
                                        {
                                            if (packageRow.ProductPackageGroupRow.Filter.Trim() != "" && packageRow.ProductPackageGroupRow.Filter.Trim().Length >= 6)
                                            {
                                                parentCategory = packageRow.ProductPackageGroupRow.Filter.Trim().Substring(0, 6);
                                            }
                                            if (packageRow.ProductPackageGroupRow.Type == 2)
                                            {
                                                isFilterPrice = true;
                                            }
                                        }
                                        else
                                        {
                                            parentCategory = "";
                                        }

                                        if (!isFilterPrice)
                                        {
                                            var priceDetailRows =
                                                packageRow.GetProductPackageDetailRows().OrderByDescending(P => P.PackageID);
                                            foreach (ProductDS.ProductPackageDetailRow detailRow in priceDetailRows)
                                            {
                                                if (detailRow.StyleID == styleID)
                                                {
                                                    SCProductColorListViewerDS.PackagePriceRow newRow = cachePP.NewPackagePriceRow();
                                                    newRow.StyleID = detailRow.StyleID;
                                                    newRow.ColorID = detailRow.ColorID;
                                                    newRow.ParentCategoryID = parentCategory;
                                                    newRow.PriceID = packageRow.PackageID;
                                                    newRow.PriceName = packageRow.PackagePrice;
                                                    newRow.PackageType = packageRow.Type;
                                                    newRow.MatchColor = !(packageRow.Type == 1);

                                                    cachePP.AddPackagePriceRow(newRow);
                                                    exitLowestPrice = true;
                                                    break;
                                                }
                                            }
                                        }

                                        if (exitLowestPrice)
                                        {
                                            break;
                                        }
                                    }
                                }
                            }
                        }
                    }

                    Cache.SaveObjToCache(kPP, cachePP);
                }

                rowsPackagePrice = (SCProductColorListViewerDS.PackagePriceRow[])cachePP.Select();

                if (rowsPackagePrice.Length == 0)
                {
                    filler5 = false;
                }
            }
            else
            {
                filler5 = false;
            }

            if (existStyle)
            {
                if (!exist2)
                {
                    cacheStyle = new SCProductColorListViewerDS.ViewByStyleDataTable();
                    cacheStyle.ImportRow(rowViewByStyle);
                    Cache.SaveObjToCache(kStyle, cacheStyle);

                    view.ViewByStyle.AddViewByStyleRow(rowViewByStyle);
                }
                else
                {
                    view.ViewByStyle.ImportRow(cacheStyle[0]);
                }
            }

            if (filler5)
            {
                foreach (SCProductColorListViewerDS.PackagePriceRow rowPackagePrice in rowsPackagePrice)
                {
                    if (view.PackagePrice.FindByPriceIDColorIDStyleID(rowPackagePrice.PriceID, rowPackagePrice.ColorID, rowPackagePrice.StyleID) == null)
                    {
                        view.PackagePrice.ImportRow(rowPackagePrice);
                    }

                }
            }

            if (existPrice && rowViewByStyle != null)
            {
                if (!exist1)
                {
                    cacheSC = new SCProductColorListViewerDS.ViewByStyleColorDataTable();
                    cacheSC.ImportRow(rowViewByStyleColor);
                    Cache.SaveObjToCache(kSC, cacheSC);

                    view.ViewByStyleColor.AddViewByStyleColorRow(rowViewByStyleColor);
                }
                else
                {
                    view.ViewByStyleColor.ImportRow(cacheSC[0]);
                }
            }
        }

        private void FillToViewer(ref SCProductColorListViewerDS view, string parentCategoryID, string nodeCategoryID, string styleID, string colorID)
        {
            this.FillToViewer(ref view, parentCategoryID, nodeCategoryID, styleID, colorID, "");
        }

        #endregion

        #region Other

        public void FillViewName(string searchType, string searchKeyWord, out string mainName, out string subName)
        {
            mainName = "";
            subName = "";

            switch (searchType)
            {
                case "NEW":
                    mainName = GetLangResource("SCProductColorListViewerController_NewProducts");
                    switch (searchKeyWord)
                    {
                        case "000001":
                            subName = GetLangResource("SCProductColorListViewerController_Men");
                            break;
                        case "000002":
                            subName = GetLangResource("SCProductColorListViewerController_Women");
                            break;
                        case "000003":
                            subName = GetLangResource("SCProductColorListViewerController_Boy");
                            break;
                        case "000004":
                            subName = GetLangResource("SCProductColorListViewerController_Girl");
                            break;
                        case "000005":
                            subName = "OUTLET" + GetLangResource("SCProductColorListViewerController_Men");
                            break;
                        case "000006":
                            subName = "OUTLET" + GetLangResource("SCProductColorListViewerController_Women");
                            break;
                        default:
                            subName = "";
                            break;
                    }
                    break;
                case "CATEGORY":
                    ProductDS.CategoryRow categoryRow = ProductManager.Instance.GetDTCategory(this.CurrentMarketID, searchKeyWord, this.CurrentLanguage).FindByCategoryID(searchKeyWord);
                    if (categoryRow != null) subName = categoryRow.Name;
                    break;
                case "BILLBOARD":
                    switch (searchKeyWord)
                    {
                        case "TOP_ESHOP_000001_XXX":
                            mainName = GetLangResource("SCProductColorListViewerController_Rank");
                            subName = GetLangResource("SCProductColorListViewerController_Men");
                            break;
                        case "TOP_ESHOP_000002_XXX":
                            mainName = GetLangResource("SCProductColorListViewerController_Rank");
                            subName = GetLangResource("SCProductColorListViewerController_Women");
                            break;
                        case "TOP_ESHOP_000003_XXX":
                            mainName = GetLangResource("SCProductColorListViewerController_Rank");
                            subName = GetLangResource("SCProductColorListViewerController_Junior");
                            break;
                        case "TOP_ESHOP_000004_XXX":
                            mainName = GetLangResource("SCProductColorListViewerController_Rank");
                            subName = GetLangResource("SCProductColorListViewerController_Junior");
                            break;
                        case "TOP_ESHOP_000005_XXX":
                            mainName = GetLangResource("SCProductColorListViewerController_Rank");
                            subName = "OUTLET";
                            break;
                        case "TOP_ESHOP_000006_XXX":
                            mainName = GetLangResource("SCProductColorListViewerController_Rank");
                            subName = "OUTLET";
                            break;
                        case "TOP_TSHOP_000001_XXX":
                            mainName = GetLangResource("SCProductColorListViewerController_Recommend");
                            subName = GetLangResource("SCProductColorListViewerController_Men");
                            break;
                        case "TOP_TSHOP_000002_XXX":
                            mainName = GetLangResource("SCProductColorListViewerController_Recommend");
                            subName = GetLangResource("SCProductColorListViewerController_Women");
                            break;
                        case "TOP_TSHOP_000003_XXX":
                            mainName = GetLangResource("SCProductColorListViewerController_Recommend");
                            subName = GetLangResource("SCProductColorListViewerController_Boy");
                            break;
                        case "TOP_TSHOP_000004_XXX":
                            mainName = GetLangResource("SCProductColorListViewerController_Recommend");
                            subName = GetLangResource("SCProductColorListViewerController_Girl");
                            break;
                        case "TOP_TSHOP_000005_XXX":
                            mainName = GetLangResource("SCProductColorListViewerController_Recommend");
                            subName = "OUTLET" + GetLangResource("SCProductColorListViewerController_Men");
                            break;
                        case "TOP_TSHOP_000006_XXX":
                            mainName = GetLangResource("SCProductColorListViewerController_Recommend");
                            subName = "OUTLET" + GetLangResource("SCProductColorListViewerController_Women");
                            break;
                    }
                    break;
                case "BETTERTOGETHER":
                    break;
                case "ALSOBUY":
                    try
                    {
                        ProductDS.StyleInEshopRow styleRow = ProductManager.Instance.GetDTStyleInEshopByStyleID(searchKeyWord, this.CurrentMarketID, this.CurrentLanguage).FindByStyleID(searchKeyWord.Substring(0, 11));
                        if (styleRow != null)
                        {
                            mainName = GetLangResource("SCProductColorListViewerController_Buy") + styleRow.Name.Trim();
                        }
                        subName = GetLangResource("SCProductColorListViewerController_ALSOBUY");
                    }
                    catch
                    {
                    }
                    break;
                case "SIMILAR":
                    try
                    {
                        ProductDS.StyleInEshopRow styleRow = ProductManager.Instance.GetDTStyleInEshopByStyleID(searchKeyWord, this.CurrentMarketID, this.CurrentLanguage).FindByStyleID(searchKeyWord.Substring(0, 11));
                        if (styleRow != null)
                        {
                            mainName = GetLangResource("SCProductColorListViewerController_And") + styleRow.Name.Trim();
                        }
                        subName = GetLangResource("SCProductColorListViewerController_Similar");
                    }
                    catch
                    {
                    }
                    break;
                case "WATCH":
                    if (searchKeyWord.Trim().Length == 13)
                    {
                        ProductDS.StyleInEshopRow styleRow = ProductManager.Instance.GetDTStyleInEshopByStyleID(searchKeyWord, this.CurrentMarketID, this.CurrentLanguage).FindByStyleID(searchKeyWord.Substring(0, 11));
                        if (styleRow != null)
                        {
                            mainName = GetLangResource("SCProductColorListViewerController_Watch") + styleRow.Name.Trim();
                        }
                        subName = GetLangResource("SCProductColorListViewerController_ALSOWatch");
                    }
                    break;
                case "TAG":
                    mainName = GetLangResource("SCProductColorListViewerController_HomeRecommended");
                    switch (searchKeyWord)
                    {
                        case "1":
                            subName = GetLangResource("SCProductColorListViewerController_Men") + GetLangResource("SCProductColorListViewerController_NewProducts");
                            break;
                        case "2":
                            subName = GetLangResource("SCProductColorListViewerController_Women") + GetLangResource("SCProductColorListViewerController_NewProducts");
                            break;
                        case "4":
                            subName = GetLangResource("SCProductColorListViewerController_Boy") + GetLangResource("SCProductColorListViewerController_NewProducts");
                            break;
                        case "8":
                            subName = GetLangResource("SCProductColorListViewerController_Girl") + GetLangResource("SCProductColorListViewerController_NewProducts");
                            break;
                        case "12":
                            subName = GetLangResource("SCProductColorListViewerController_Junior") + GetLangResource("SCProductColorListViewerController_NewProducts");
                            break;
                    }
                    break;
                case "SIMPLYSEARCH":
                    mainName = GetLangResource("SCProductColorListViewerController_SEARCH");
                    subName = searchKeyWord;
                    break;
                case "KEYWORDSEARCH":
                    mainName = GetLangResource("SCProductColorListViewerController_SEARCH");
                    subName = searchKeyWord.Length > 10 ? searchKeyWord.Substring(0, 10) + "..." : searchKeyWord;
                    break;
            }
        }

        public ProductDS GetProductCategory()
        {
            return ProductManager.Instance.GetDSCategory(this.CurrentMarketID, CurrentLanguage);
        }

        public SCProductController ProductController
        {
            get
            {
                if (_productController == null)
                {
                    _productController = NormalControllerFactory<SCProductController>.CreateController(base.CurrentMarketID, base.CurrentLanguage, base.CustomerGuid, base.PromotionCode);
                }

                return (SCProductController)_productController;
            }
        }

        public SCSearchProductController SearchProductController
        {
            get
            {
                if (_searchController == null)
                {
                    _searchController = NormalControllerFactory<SCSearchProductController>.CreateController(base.CurrentMarketID, base.CurrentLanguage, base.CustomerGuid, base.PromotionCode);
                }

                return (SCSearchProductController)_searchController;
            }
        }

        private void SetInventoryTime(string viewKey)
        {
            string cKey = _cacheKey + "__InventoryTime__" + viewKey;
            Cache.SaveObjToCache(cKey, DateTime.Now);
        }

        private DateTime GetInventoryTime(string viewKey)
        {
            string cKey = _cacheKey + "__InventoryTime__" + viewKey;
            object o = Cache.LoadObjFromCache(cKey);
            if (o == null)
            {
                return new DateTime(1900, 1, 1);
            }
            else
            {
                return Convert.ToDateTime(o);
            }
        }

        private bool CheckInventoryExpire(string viewKey)
        {
            DateTime viewTime = this.GetInventoryTime(viewKey);
            if (ProductManager.Instance.LastInventoryTime == new DateTime(1900, 1, 1))
            {
                if (viewTime == new DateTime(1900, 1, 1))
                {
                    return false;
                }
                else
                {
                    return true;
                }
            }
            else
            {
                if (viewTime == new DateTime(1900, 1, 1))
                {
                    return false;
                }
                else if (viewTime >= ProductManager.Instance.LastInventoryTime)
                {
                    return false;
                }
                else
                {
                    return true;
                }
            }
        }

        #endregion
    }
}
