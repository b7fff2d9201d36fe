/*
 * ReportManager hands out typed ReportDS data tables for reporting, each filled by its own
 * generated table adapter. Most getters follow one pattern: build a cache key from ClassKey, the
 * method name and the arguments, try LoadObjFromCache, and on a null result query the adapter and
 * store the table with SaveObjToCache. The getters near the end skip the cache and query the
 * database on every call. GetObjectInfo builds on GetObjectReport to read a single field from one
 * cached row. Callers normally reach the class through the lazily created Instance property,
 * though the public constructor also allows direct creation.
 */
#region Using Directives

using System;
using Tiger.EShop.Entity;
using Tiger.EShop.Entity.ReportDSTableAdapters;

#endregion

namespace Tiger.EShop.BusinessLogic
{
    /// <summary>
    /// Busines Logic Class
    /// </summary>
    public class ReportManager : BusinessLogicManager
    {
        #region Constructors

        /// <summary>
        /// Constructor
        /// </summary>
        public ReportManager() { }

        #endregion

        #region Static Functions

        /// <summary>
        /// Holds the shared instance, created on the first read of Instance and kept for the life
        /// of the process.
        /// </summary>
        private static ReportManager instance = null;
        private static readonly object padlock = new object();
        public static ReportManager Instance
        {
            get
            {
                // Locking on every read ensures two threads arriving together cannot each see null
                // and create separate managers.
                lock (padlock)
                {
                    if (instance == null)
                    {
                        instance = new ReportManager();
                    }
                    return instance;
                }
            }
        }
        private static string _classid = "ReportManager";
        /// <summary>
        /// Every cache key in this class starts with this value, so entries stay apart from those
        /// of other managers; if the base key is B, the category group key becomes
        /// "B.ReportManager.GetDTCategoryGroup".
        /// </summary>
        protected override string ClassKey
        {
            get { return base.ClassKey + "." + _classid; }
        }
        #endregion

        #region Public Functions

        /// <summary>
        /// Get Category Group from cache or Data store
        /// </summary>
        /// <returns></returns>
        public ReportDS.CategoryGroupDataTable GetDTCategoryGroup()
        {
            // The query takes no parameters, so a single cached table serves every caller until
            // the cache drops it.
            string key = ClassKey + ".GetDTCategoryGroup";

            // A null result is treated as a cache miss and triggers a database read below.
            ReportDS.CategoryGroupDataTable dt = (ReportDS.CategoryGroupDataTable)LoadObjFromCache(key);
            if (dt == null)
            {
                CategoryGroupTableAdapter categoryGroup = new CategoryGroupTableAdapter();
                dt = categoryGroup.GetData();
                // Stores the fresh table under the same key so later calls skip the database.
                SaveObjToCache(key, dt);
            }
            return dt;
        }

        public ReportDS.FactSalesReasonDataTable GetDTFactSalesReasonByTranDate(DateTime fromDate, DateTime toDate)
        {
            // Dates go through DateTime.ToString(), which includes the time and follows the
            // current culture, so two ranges on the same days but with different times get
            // separate cache entries.
            string key = ClassKey + ".GetDTFactSalesReasonByTranDate" + "__" + fromDate.ToString() + "__" + toDate.ToString();

            ReportDS.FactSalesReasonDataTable dt = (ReportDS.FactSalesReasonDataTable)LoadObjFromCache(key);
            if (dt == null)
            {
                FactSalesReasonTableAdapter factSalesReason = new FactSalesReasonTableAdapter();
                dt = factSalesReason.GetDataByTranDate(fromDate, toDate);
                SaveObjToCache(key, dt);
            }
            return dt;
        }
        public ReportDS.DimSalesReasonDataTable GetDTDimSalesReason()
        {
            // Same cached lookup as the category group, keyed only by method name.
            string key = ClassKey + ".GetDTDimSalesReason";

            ReportDS.DimSalesReasonDataTable dt = (ReportDS.DimSalesReasonDataTable)LoadObjFromCache(key);
            if (dt == null)
            {
                DimSalesReasonTableAdapter dimSalesReason = new DimSalesReasonTableAdapter();
                dt = dimSalesReason.GetData();
                SaveObjToCache(key, dt);
            }
            return dt;
        }

        public ReportDS.DimGoodsTypeDataTable GetDTDimGoodsType()
        {
            // Parameterless query, cached under a single fixed key.
            string key = ClassKey + ".GetDTDimGoodsType";

            ReportDS.DimGoodsTypeDataTable dt = (ReportDS.DimGoodsTypeDataTable)LoadObjFromCache(key);
            if (dt == null)
            {
                DimGoodsTypeTableAdapter dimGoodsType = new DimGoodsTypeTableAdapter();
                dt = dimGoodsType.GetData();
                SaveObjToCache(key, dt);
            }
            return dt;
        }

        public ReportDS.dimSalesChannelDataTable GetDTDimSalesChannel()
        {
            // Parameterless query, cached under a single fixed key.
            string key = ClassKey + ".GetDTDimSalesChannel";

            ReportDS.dimSalesChannelDataTable dt = (ReportDS.dimSalesChannelDataTable)LoadObjFromCache(key);
            if (dt == null)
            {
                dimSalesChannelTableAdapter salesChannel = new dimSalesChannelTableAdapter();
                dt = salesChannel.GetData();
                SaveObjToCache(key, dt);
            }
            return dt;
        }

        public ReportDS.EShopSalesDataTable GetDTEShopSales(DateTime fromDate, DateTime toDate,
                                                            string styleID, string goodsType, int customerType, string salesReason)
        {
            // Every filter takes part in the key, so each combination is cached on its own; in C#
            // a null string concatenates as empty, so a null styleID and an empty one produce the
            // same key.
            string key = ClassKey + ".GetDTEShopSales" + "__" + fromDate.ToString() + "__" + toDate.ToString()
                         + "__" + styleID + "__" + goodsType + "__" + customerType.ToString() + "__" + salesReason;

            ReportDS.EShopSalesDataTable dt = (ReportDS.EShopSalesDataTable)LoadObjFromCache(key);
            if (dt == null)
            {
                EShopSalesTableAdapter eShopSales = new EShopSalesTableAdapter();
                // The arguments go to the adapter in the same order as in the signature; the
                // adapter defines how each filter is applied.
                dt = eShopSales.GetData(fromDate, toDate, styleID, goodsType, customerType,
                                        salesReason);
                SaveObjToCache(key, dt);
            }
            return dt;
        }
        public ReportDS.EShopSalesByColorDataTable GetDTEShopSales(DateTime fromDate, DateTime toDate,
                                                    string styleID, string color, string goodsType, string customerType, string salesReason)
        {
            // This overload adds a color segment, giving one more "__" part than the other
            // overload; customerType is already a string here, so ToString returns it unchanged.
            string key = ClassKey + ".GetDTEShopSales" + "__" + fromDate.ToString() + "__" + toDate.ToString()
                         + "__" + styleID + "__" + color + "__" + goodsType + "__" + customerType.ToString() + "__" + salesReason;

            ReportDS.EShopSalesByColorDataTable dt = (ReportDS.EShopSalesByColorDataTable)LoadObjFromCache(key);
            if (dt == null)
            {
                EShopSalesByColorTableAdapter eShopSales = new EShopSalesByColorTableAdapter();
                // Queries the by-color adapter, which takes customerType as a string rather than
                // the int used by the other overload.
                dt = eShopSales.GetData(fromDate, toDate, styleID, color, goodsType, customerType,
                                        salesReason);
                SaveObjToCache(key, dt);
            }
            return dt;
        }

        public ReportDS.StyleColorReportDataTable GetDTStyleColorReport(string fromobj, int frommaster)
        {
            // The method name is followed directly by fromobj, then "-" and frommaster; fromobj
            // "A" with frommaster 3 gives a key ending in "GetDTStyleColorReportA-3".
            string key = ClassKey + ".GetDTStyleColorReport" + fromobj + "-" + frommaster.ToString();

            ReportDS.StyleColorReportDataTable dt = (ReportDS.StyleColorReportDataTable)LoadObjFromCache(key);
            if (dt == null)
            {
                StyleColorReportTableAdapter stylecolorReport = new StyleColorReportTableAdapter();
                dt = stylecolorReport.GetData(fromobj, frommaster);
                SaveObjToCache(key, dt);
            }
            return dt;
        }

        public ReportDS.ObjectReportDataTable GetObjectReport(string fromobj, int frommaster)
        {
            // Keyed the same way as the style color report; GetObjectInfo depends on this cached
            // table.
            string key = ClassKey + ".GetObjectReport" + fromobj + "-" + frommaster.ToString();

            ReportDS.ObjectReportDataTable dt = (ReportDS.ObjectReportDataTable)LoadObjFromCache(key);
            if (dt == null)
            {
                ObjectReportTableAdapter obj = new ObjectReportTableAdapter();
                dt = obj.GetData(fromobj, frommaster);
                SaveObjToCache(key, dt);
            }
            return dt;
        }

        public ReportDS.MEReportDataTable GetMEReport(string fromobj, int frommaster)
        {
            // Same key scheme and cache pattern as the object report, using the ME report adapter.
            string key = ClassKey + ".GetMEReport" + fromobj + "-" + frommaster.ToString();

            ReportDS.MEReportDataTable dt = (ReportDS.MEReportDataTable)LoadObjFromCache(key);
            if (dt == null)
            {
                MEReportTableAdapter obj = new MEReportTableAdapter();
                dt = obj.GetData(fromobj, frommaster);
                SaveObjToCache(key, dt);
            }
            return dt;
        }
        public string GetObjectInfo(string obj, int objref, string fromobj, int frommaster)
        {
            // Reuses the cached object report for this fromobj/frommaster pair, so repeated
            // lookups against one report query the database only once.
            ReportDS.ObjectReportDataTable dt = GetObjectReport(fromobj, frommaster);
            // The generated FindBy method searches by the table's key columns, here obj and
            // objref, and returns null when no row matches.
            ReportDS.ObjectReportRow dr = dt.FindByeotobjeotref(obj, objref);
            if (dr != null)
            {
                // Trims surrounding whitespace from the stored info text; when no row matches, an
                // empty string is returned instead.
                return dr.eoinfo.Trim();
            }
            return String.Empty;
        }
        public ReportDS.PhoneReceptionReportDataTable
            GetDTPhoneReceptionReport(DateTime fromDate, DateTime toDate)
        {
            // Key joins the method name, the start date, "-" and the end date, both formatted by
            // DateTime.ToString().
            string key = ClassKey + ".GetDTPhoneReceptionReport" + fromDate.ToString()
                + "-" + toDate.ToString();

            ReportDS.PhoneReceptionReportDataTable dt = (ReportDS.PhoneReceptionReportDataTable)LoadObjFromCache(key);
            if (dt == null)
            {
                PhoneReceptionReportTableAdapter phoneReceptionReport = new PhoneReceptionReportTableAdapter();
                dt = phoneReceptionReport.GetData(fromDate, toDate);
            }
            return dt;
        }
        /// <summary>
        /// 获取FactCenterReferencedInventory
        /// </summary>
        /// <returns></returns>
        public ReportDS.FactCenterReferencedInventoryDataTable GetFactCenterReferencedInventoryDataTable()
        {

            // Not cached: each call creates a new adapter and reads the current data.
            var taq = new FactCenterReferencedInventoryTableAdapter();
            return taq.GetData();
        }
        /// <summary>
        /// 根据日期获取DTEShopSales
        /// </summary>
        /// <param name="fromDate"></param>
        /// <param name="toDate"></param>
        /// <returns></returns>
        public ReportDS.EShopSalesBySkuDataTable GetEShopSalesDataTable(DateTime fromDate, DateTime toDate)
        {
            // Not cached: each date range queries the database directly.
            var taq = new EShopSalesBySkuTableAdapter();
            return taq.GetDataByTranDate(fromDate, toDate);
        }
        /// <summary>
        /// 零售基础报表
        /// </summary>
        /// <param name="fromDate"></param>
        /// <param name="toDate"></param>
        /// <returns></returns>
        public ReportDS.RetailSalesDataTable GetRetailSalesDataTable(DateTime fromDate, DateTime toDate)
        {
            // Not cached: each call reads retail sales for the given range straight from the
            // database.
            var taq = new RetailSalesTableAdapter();
            return taq.GetDataByTranDate(fromDate, toDate);
        }
        /// <summary>
        /// 零售价格
        /// </summary>
        /// <returns></returns>
        public ReportDS.RetailPriceDataTable GetRetailPriceDataTable()
        {
            // Not cached: each call returns a freshly loaded price table.
            var taq = new RetailPriceTableAdapter();
            return taq.GetData();
        }
        /// <summary>
        /// 获取入库商品的基础信息
        /// </summary>
        /// <returns></returns>
        public ReportDS.ProductInfoDataTable GetProductInfoDataTableInStock()
        {
            // Uses the adapter's in-stock query rather than its plain GetData, and reloads on
            // every call.
            var taq = new ProductInfoTableAdapter();
            return taq.GetDataInStock();

        }
        /// <summary>
        /// 获取商品成本
        /// </summary>
        /// <returns></returns>
        public ReportDS.CostDataTable GetCostDataTable()
        {
            // Not cached: each call loads the cost table again.
            var taq = new CostTableAdapter();
            return taq.GetData();
        }
        /// <summary>
        /// 获取终端款式信息
        /// </summary>
        /// <returns></returns>
        public ReportDS.OutletStylesDataTable GetOutletStylesDataTable()
        {
            // Not cached: each call loads the outlet style table again.
            var taq = new OutletStylesTableAdapter();
            return taq.GetData();
        }
        #endregion
    }
}
