/*
 * Defines a typed DataSet of report tables and, in a second namespace, one adapter per table that
 * reads it with a MySQL query. Each nested table class declares its columns in a space-separated
 * spec string passed to EntityTable, where a ':type' suffix such as ':decimal' gives a column's
 * type. For the three keyed tables, a third string names the key columns that their Find method
 * passes to FindRow. ReportDS registers one instance of every table in its constructor and exposes
 * each one through a property that looks it up by name. Adapters return the table that Query
 * fills. The sales and phone adapters aggregate detail rows over a date range that covers whole
 * days.
 */
using System;
using System.Data;

namespace Tiger.EShop.Entity
{
    /// <summary>
    /// 报表: 网店与零售的销售、销售原因、成本与价格、库存、电话接待, 以及款色/对象的报表信息
    /// </summary>
    public partial class ReportDS : EntityDataSet
    {
        /// <summary>
        /// The properties below look up these instances through Tables by name, so each property's
        /// string must equal the name that table passes to its own base constructor, or the lookup
        /// will not find it.
        /// </summary>
        public ReportDS() : base("ReportDS", new CategoryGroupDataTable(), new CostDataTable(), new DimGoodsTypeDataTable(), new DimSalesReasonDataTable(),
            new EShopSalesDataTable(), new EShopSalesByColorDataTable(), new EShopSalesBySkuDataTable(), new FactCenterReferencedInventoryDataTable(),
            new FactSalesReasonDataTable(), new MEReportDataTable(), new ObjectReportDataTable(), new OutletStylesDataTable(), new PhoneReceptionReportDataTable(),
            new ProductInfoDataTable(), new RetailPriceDataTable(), new RetailSalesDataTable(), new StyleColorReportDataTable(), new dimSalesChannelDataTable())
        {
        }

        public CategoryGroupDataTable CategoryGroup { get { return (CategoryGroupDataTable)Tables["CategoryGroup"]; } }
        public CostDataTable Cost { get { return (CostDataTable)Tables["Cost"]; } }
        public DimGoodsTypeDataTable DimGoodsType { get { return (DimGoodsTypeDataTable)Tables["DimGoodsType"]; } }
        public DimSalesReasonDataTable DimSalesReason { get { return (DimSalesReasonDataTable)Tables["DimSalesReason"]; } }
        public EShopSalesDataTable EShopSales { get { return (EShopSalesDataTable)Tables["EShopSales"]; } }
        public EShopSalesByColorDataTable EShopSalesByColor { get { return (EShopSalesByColorDataTable)Tables["EShopSalesByColor"]; } }
        public EShopSalesBySkuDataTable EShopSalesBySku { get { return (EShopSalesBySkuDataTable)Tables["EShopSalesBySku"]; } }
        public FactCenterReferencedInventoryDataTable FactCenterReferencedInventory { get { return (FactCenterReferencedInventoryDataTable)Tables["FactCenterReferencedInventory"]; } }
        public FactSalesReasonDataTable FactSalesReason { get { return (FactSalesReasonDataTable)Tables["FactSalesReason"]; } }
        public MEReportDataTable MEReport { get { return (MEReportDataTable)Tables["MEReport"]; } }
        public ObjectReportDataTable ObjectReport { get { return (ObjectReportDataTable)Tables["ObjectReport"]; } }
        public OutletStylesDataTable OutletStyles { get { return (OutletStylesDataTable)Tables["OutletStyles"]; } }
        public PhoneReceptionReportDataTable PhoneReceptionReport { get { return (PhoneReceptionReportDataTable)Tables["PhoneReceptionReport"]; } }
        public ProductInfoDataTable ProductInfo { get { return (ProductInfoDataTable)Tables["ProductInfo"]; } }
        public RetailPriceDataTable RetailPrice { get { return (RetailPriceDataTable)Tables["RetailPrice"]; } }
        public RetailSalesDataTable RetailSales { get { return (RetailSalesDataTable)Tables["RetailSales"]; } }
        public StyleColorReportDataTable StyleColorReport { get { return (StyleColorReportDataTable)Tables["StyleColorReport"]; } }
        public dimSalesChannelDataTable dimSalesChannel { get { return (dimSalesChannelDataTable)Tables["dimSalesChannel"]; } }

        /// <summary>报表的类别分组 (数据库表 ReportDS_CategoryGroup)</summary>
        public class CategoryGroupDataTable : EntityTable<CategoryGroupRow>
        {
            /// <summary>
            /// No third key string is passed, so this table has no Find method, unlike MEReport,
            /// ObjectReport and StyleColorReport.
            /// </summary>
            public CategoryGroupDataTable() : base("CategoryGroup", "CategoryID GroupName") { }
        }

        public class CategoryGroupRow : EntityRow
        {
            /// <summary>
            /// The constructor is internal, so code outside this assembly cannot construct rows
            /// directly; rows are built from the DataRowBuilder the table supplies.
            /// </summary>
            internal CategoryGroupRow(DataRowBuilder builder) : base(builder) { }
        }

        /// <summary>商品成本</summary>
        public class CostDataTable : EntityTable<CostRow>
        {
            /// <summary>
            /// Cost is typed decimal, so money values keep exact decimal precision.
            /// </summary>
            public CostDataTable() : base("Cost", "ProductID Cost:decimal") { }
        }

        public class CostRow : EntityRow
        {
            internal CostRow(DataRowBuilder builder) : base(builder) { }
        }

        /// <summary>货品类型</summary>
        public class DimGoodsTypeDataTable : EntityTable<DimGoodsTypeRow>
        {
            public DimGoodsTypeDataTable() : base("DimGoodsType", "GoodsType Description") { }
        }

        public class DimGoodsTypeRow : EntityRow
        {
            internal DimGoodsTypeRow(DataRowBuilder builder) : base(builder) { }
        }

        /// <summary>销售原因</summary>
        public class DimSalesReasonDataTable : EntityTable<DimSalesReasonRow>
        {
            public DimSalesReasonDataTable() : base("DimSalesReason", "SalesReason Description") { }
        }

        public class DimSalesReasonRow : EntityRow
        {
            internal DimSalesReasonRow(DataRowBuilder builder) : base(builder) { }
        }

        /// <summary>网店销售按款式汇总 (数据库表 EShopSales 存每笔销售明细)</summary>
        public class EShopSalesDataTable : EntityTable<EShopSalesRow>
        {
            /// <summary>
            /// Each row holds one group from EShopSalesTableAdapter's GROUP BY on StyleID,
            /// GoodsType, CustomerType and SalesReason, with Qty and Amount summed over that group;
            /// a column added here must also be added to that query's select list.
            /// </summary>
            public EShopSalesDataTable() : base("EShopSales", "StyleID GoodsType CustomerType:int SalesReason Qty:int Amount:decimal") { }
        }

        public class EShopSalesRow : EntityRow
        {
            internal EShopSalesRow(DataRowBuilder builder) : base(builder) { }
        }

        /// <summary>网店销售按款色汇总</summary>
        public class EShopSalesByColorDataTable : EntityTable<EShopSalesByColorRow>
        {
            /// <summary>
            /// These columns match the grouping in EShopSalesByColorTableAdapter. CustomerType is
            /// stored as int here, although that adapter takes its CustomerType filter as a string.
            /// </summary>
            public EShopSalesByColorDataTable() : base("EShopSalesByColor", "StyleID ColorID GoodsType CustomerType:int SalesReason Qty:int Amount:decimal") { }
        }

        public class EShopSalesByColorRow : EntityRow
        {
            internal EShopSalesByColorRow(DataRowBuilder builder) : base(builder) { }
        }

        /// <summary>网店销售按 SKU 汇总</summary>
        public class EShopSalesBySkuDataTable : EntityTable<EShopSalesBySkuRow>
        {
            /// <summary>
            /// Each row holds one ProductID, StyleID and ColorID group from GetDataByTranDate,
            /// summed over the date range with no further filters.
            /// </summary>
            public EShopSalesBySkuDataTable() : base("EShopSalesBySku", "ProductID StyleID ColorID Qty:int Amount:decimal") { }
        }

        public class EShopSalesBySkuRow : EntityRow
        {
            internal EShopSalesBySkuRow(DataRowBuilder builder) : base(builder) { }
        }

        /// <summary>中心仓参考库存</summary>
        public class FactCenterReferencedInventoryDataTable : EntityTable<FactCenterReferencedInventoryRow>
        {
            /// <summary>
            /// CenterID is an untyped column and Qty is int; GetData reads every row, sorted by
            /// CenterID and then ProductID.
            /// </summary>
            public FactCenterReferencedInventoryDataTable() : base("FactCenterReferencedInventory", "CenterID ProductID Qty:int") { }
        }

        public class FactCenterReferencedInventoryRow : EntityRow
        {
            internal FactCenterReferencedInventoryRow(DataRowBuilder builder) : base(builder) { }
        }

        /// <summary>网店销售按日与销售原因汇总</summary>
        public class FactSalesReasonDataTable : EntityTable<FactSalesReasonRow>
        {
            /// <summary>
            /// TranDate holds only the day, because the adapter selects CAST(DATE(TranDate) AS
            /// DATETIME), so each row sums one day and one sales reason.
            /// </summary>
            public FactSalesReasonDataTable() : base("FactSalesReason", "TranDate:DateTime SalesReason Qty:int Amount:decimal") { }
        }

        public class FactSalesReasonRow : EntityRow
        {
            internal FactSalesReasonRow(DataRowBuilder builder) : base(builder) { }
        }

        /// <summary>对象 (按 GUID 与类型) 的报表信息, 以分号分隔</summary>
        public class MEReportDataTable : EntityTable<MEReportRow>
        {
            /// <summary>
            /// The key spec "ObjID Type" sets the order in which FindByObjIDType passes its values:
            /// the Guid first, then the type string.
            /// </summary>
            public MEReportDataTable() : base("MEReport", "ObjID:Guid Type Imformations FromObj FromMaster:int", "ObjID Type") { }

            /// <summary>
            /// The values go to FindRow in key order; swapping them would make the lookup compare a
            /// string against the Guid column.
            /// </summary>
            public MEReportRow FindByObjIDType(Guid objID, string type) { return FindRow(objID, type); }
        }

        public class MEReportRow : EntityRow
        {
            internal MEReportRow(DataRowBuilder builder) : base(builder) { }
            /// <summary>
            /// This is the only column with a typed property; Get&lt;string&gt; reads the value and
            /// the setter writes through the row indexer.
            /// </summary>
            public string Imformations { get { return Get<string>("Imformations"); } set { this["Imformations"] = value; } }
        }

        /// <summary>对象 (按编号与参考号) 的报表信息</summary>
        public class ObjectReportDataTable : EntityTable<ObjectReportRow>
        {
            /// <summary>
            /// The key is eotobj followed by eotref (int), in the same order that
            /// FindByeotobjeotref passes its values to FindRow.
            /// </summary>
            public ObjectReportDataTable() : base("ObjectReport", "eotobj eotref:int eoinfo eofobj eofmst:int", "eotobj eotref") { }

            public ObjectReportRow FindByeotobjeotref(string eotobj, int eotref) { return FindRow(eotobj, eotref); }
        }

        public class ObjectReportRow : EntityRow
        {
            internal ObjectReportRow(DataRowBuilder builder) : base(builder) { }
            /// <summary>
            /// This is the only typed property on the row; the other columns are reached only by
            /// their column names.
            /// </summary>
            public string eoinfo { get { return Get<string>("eoinfo"); } set { this["eoinfo"] = value; } }
        }

        /// <summary>终端 (门店) 款式</summary>
        public class OutletStylesDataTable : EntityTable<OutletStylesRow>
        {
            public OutletStylesDataTable() : base("OutletStyles", "StyleID StyleName") { }
        }

        public class OutletStylesRow : EntityRow
        {
            internal OutletStylesRow(DataRowBuilder builder) : base(builder) { }
        }

        /// <summary>电话接待按日与接线员汇总</summary>
        public class PhoneReceptionReportDataTable : EntityTable<PhoneReceptionReportRow>
        {
            /// <summary>
            /// Each row holds one day (time removed) and one OperatorID, with Calls and Minutes
            /// summed by PhoneReceptionReportTableAdapter.
            /// </summary>
            public PhoneReceptionReportDataTable() : base("PhoneReceptionReport", "ReceptionDate:DateTime OperatorID:int Calls:int Minutes:int") { }
        }

        public class PhoneReceptionReportRow : EntityRow
        {
            internal PhoneReceptionReportRow(DataRowBuilder builder) : base(builder) { }
        }

        /// <summary>商品基础信息</summary>
        public class ProductInfoDataTable : EntityTable<ProductInfoRow>
        {
            /// <summary>
            /// InStockDate is the column that GetDataInStock compares against the database's
            /// current time.
            /// </summary>
            public ProductInfoDataTable() : base("ProductInfo", "ProductID StyleID ColorID SizeID ProductName InStockDate:DateTime") { }
        }

        public class ProductInfoRow : EntityRow
        {
            internal ProductInfoRow(DataRowBuilder builder) : base(builder) { }
        }

        /// <summary>零售价</summary>
        public class RetailPriceDataTable : EntityTable<RetailPriceRow>
        {
            /// <summary>
            /// RetailPrice is stored once per StyleID, not per SKU.
            /// </summary>
            public RetailPriceDataTable() : base("RetailPrice", "StyleID RetailPrice:decimal") { }
        }

        public class RetailPriceRow : EntityRow
        {
            internal RetailPriceRow(DataRowBuilder builder) : base(builder) { }
        }

        /// <summary>门店零售按日、店与商品汇总 (来自 SalesTransactionDS 的交易)</summary>
        public class RetailSalesDataTable : EntityTable<RetailSalesRow>
        {
            /// <summary>
            /// Qty and Amount are net values: returns are subtracted and discounts are removed from
            /// SubTotal, as computed in RetailSalesTableAdapter.
            /// </summary>
            public RetailSalesDataTable() : base("RetailSales", "TranDate:DateTime Shop ProductID Qty:int Amount:decimal") { }
        }

        public class RetailSalesRow : EntityRow
        {
            internal RetailSalesRow(DataRowBuilder builder) : base(builder) { }
        }

        /// <summary>款色的报表信息, 以分号分隔</summary>
        public class StyleColorReportDataTable : EntityTable<StyleColorReportRow>
        {
            /// <summary>
            /// The key is StyleID then ColorID, both strings, in the order FindByStyleIDColorID
            /// passes them.
            /// </summary>
            public StyleColorReportDataTable() : base("StyleColorReport", "StyleID ColorID Informations FromObj FromMaster:int", "StyleID ColorID") { }

            public StyleColorReportRow FindByStyleIDColorID(string styleID, string colorID) { return FindRow(styleID, colorID); }
        }

        public class StyleColorReportRow : EntityRow
        {
            internal StyleColorReportRow(DataRowBuilder builder) : base(builder) { }
            /// <summary>
            /// Here the column is spelled Informations; in MEReportRow the matching column is
            /// spelled Imformations, and each property uses its own table's spelling.
            /// </summary>
            public string Informations { get { return Get<string>("Informations"); } set { this["Informations"] = value; } }
        }

        /// <summary>销售渠道</summary>
        public class dimSalesChannelDataTable : EntityTable<dimSalesChannelRow>
        {
            public dimSalesChannelDataTable() : base("dimSalesChannel", "SalesChannel Description") { }
        }

        public class dimSalesChannelRow : EntityRow
        {
            internal dimSalesChannelRow(DataRowBuilder builder) : base(builder) { }
        }
    }
}

namespace Tiger.EShop.Entity.ReportDSTableAdapters
{
    /// <summary>类别分组</summary>
    public class CategoryGroupTableAdapter : EntityTableAdapter
    {
        public ReportDS.CategoryGroupDataTable GetData()
        {
            // Rows are sorted by GroupName first, so all the categories of a group come out
            // together, ordered by CategoryID within the group.
            return Query<ReportDS.CategoryGroupDataTable>("SELECT * FROM ReportDS_CategoryGroup ORDER BY GroupName, CategoryID");
        }
    }

    /// <summary>商品成本</summary>
    public class CostTableAdapter : EntityTableAdapter
    {
        public ReportDS.CostDataTable GetData() { return Query<ReportDS.CostDataTable>("SELECT * FROM Cost ORDER BY ProductID"); }
    }

    /// <summary>货品类型</summary>
    public class DimGoodsTypeTableAdapter : EntityTableAdapter
    {
        public ReportDS.DimGoodsTypeDataTable GetData() { return Query<ReportDS.DimGoodsTypeDataTable>("SELECT * FROM DimGoodsType ORDER BY GoodsType"); }
    }

    /// <summary>销售原因</summary>
    public class DimSalesReasonTableAdapter : EntityTableAdapter
    {
        public ReportDS.DimSalesReasonDataTable GetData() { return Query<ReportDS.DimSalesReasonDataTable>("SELECT * FROM DimSalesReason ORDER BY SalesReason"); }
    }

    /// <summary>销售渠道</summary>
    public class dimSalesChannelTableAdapter : EntityTableAdapter
    {
        public ReportDS.dimSalesChannelDataTable GetData() { return Query<ReportDS.dimSalesChannelDataTable>("SELECT * FROM dimSalesChannel ORDER BY SalesChannel"); }
    }

    /// <summary>
    /// 网店销售 (EShopSales 表的明细) 的汇总; 日期范围含两端的整日, 字符串条件为空 (数字为 0) 时不限
    /// </summary>
    internal static class EShopSalesQuery
    {
        /// <summary>
        /// Rows are matched from the start of fromDate's day up to, but not including, the start of
        /// the day after toDate, so the time parts of both arguments are ignored. Passing the same
        /// day twice returns that whole day, and a toDate earlier than fromDate returns nothing.
        /// The string begins with " FROM" and ends with a space, so it must come right after the
        /// select list and before the next "AND" or "GROUP BY" clause.
        /// </summary>
        internal const string Range = " FROM EShopSales WHERE TranDate >= DATE(@p0) AND TranDate < DATE_ADD(DATE(@p1), INTERVAL 1 DAY) ";
        /// <summary>
        /// In MySQL, SUM over an integer column yields DECIMAL, so the CAST to SIGNED brings Qty
        /// back to an integer to match the Qty:int columns. Amount is left as the decimal sum.
        /// </summary>
        internal const string Totals = "CAST(SUM(Qty) AS SIGNED) AS Qty, SUM(Amount) AS Amount";
    }

    /// <summary>网店销售按款式</summary>
    public class EShopSalesTableAdapter : EntityTableAdapter
    {
        public ReportDS.EShopSalesDataTable GetData(DateTime fromDate, DateTime toDate, string styleID, string goodsType, int customerType, string salesReason)
        {
            // The select list, the GROUP BY and the ORDER BY must name the same four columns; a
            // column that is selected but not grouped would make each group's value arbitrary or
            // make the query fail.
            return Query<ReportDS.EShopSalesDataTable>("SELECT StyleID, GoodsType, CustomerType, SalesReason, " + EShopSalesQuery.Totals + EShopSalesQuery.Range +
                "AND (IFNULL(@p2, '') = '' OR StyleID = @p2) AND (IFNULL(@p3, '') = '' OR GoodsType = @p3) AND (@p4 = 0 OR CustomerType = @p4) " +
                "AND (IFNULL(@p5, '') = '' OR SalesReason = @p5) GROUP BY StyleID, GoodsType, CustomerType, SalesReason ORDER BY StyleID, GoodsType, CustomerType, SalesReason",
                fromDate, toDate, styleID, goodsType, customerType, salesReason);
        }
    }

    /// <summary>网店销售按款色</summary>
    public class EShopSalesByColorTableAdapter : EntityTableAdapter
    {
        /// <summary>
        /// Here customerType is a string, and null, empty or "0" each drop the customer filter. The
        /// other string filters are skipped only when they are null or empty.
        /// </summary>
        public ReportDS.EShopSalesByColorDataTable GetData(DateTime fromDate, DateTime toDate, string styleID, string color, string goodsType, string customerType, string salesReason)
        {
            return Query<ReportDS.EShopSalesByColorDataTable>("SELECT StyleID, ColorID, GoodsType, CustomerType, SalesReason, " + EShopSalesQuery.Totals + EShopSalesQuery.Range +
                "AND (IFNULL(@p2, '') = '' OR StyleID = @p2) AND (IFNULL(@p3, '') = '' OR ColorID = @p3) AND (IFNULL(@p4, '') = '' OR GoodsType = @p4) " +
                "AND (IFNULL(@p5, '') IN ('', '0') OR CustomerType = @p5) AND (IFNULL(@p6, '') = '' OR SalesReason = @p6) " +
                "GROUP BY StyleID, ColorID, GoodsType, CustomerType, SalesReason ORDER BY StyleID, ColorID, GoodsType, CustomerType, SalesReason",
                fromDate, toDate, styleID, color, goodsType, customerType, salesReason);
        }
    }

    /// <summary>网店销售按 SKU</summary>
    public class EShopSalesBySkuTableAdapter : EntityTableAdapter
    {
        public ReportDS.EShopSalesBySkuDataTable GetDataByTranDate(DateTime fromDate, DateTime toDate)
        {
            // Only the date range filters these rows. ProductID is grouped together with StyleID
            // and ColorID so that all three can be selected.
            return Query<ReportDS.EShopSalesBySkuDataTable>("SELECT ProductID, StyleID, ColorID, " + EShopSalesQuery.Totals + EShopSalesQuery.Range +
                "GROUP BY ProductID, StyleID, ColorID ORDER BY ProductID", fromDate, toDate);
        }
    }

    /// <summary>网店销售按日与销售原因</summary>
    public class FactSalesReasonTableAdapter : EntityTableAdapter
    {
        public ReportDS.FactSalesReasonDataTable GetDataByTranDate(DateTime fromDate, DateTime toDate)
        {
            // The group is built on DATE(TranDate), and the cast turns that day back into a
            // DATETIME, so the DateTime column gets midnight of each day.
            return Query<ReportDS.FactSalesReasonDataTable>("SELECT CAST(DATE(TranDate) AS DATETIME) AS TranDate, SalesReason, " + EShopSalesQuery.Totals +
                EShopSalesQuery.Range + "GROUP BY DATE(TranDate), SalesReason ORDER BY TranDate, SalesReason", fromDate, toDate);
        }
    }

    /// <summary>中心仓参考库存</summary>
    public class FactCenterReferencedInventoryTableAdapter : EntityTableAdapter
    {
        public ReportDS.FactCenterReferencedInventoryDataTable GetData()
        {
            // No filter is applied, so the whole inventory table is read, sorted by CenterID and
            // then ProductID.
            return Query<ReportDS.FactCenterReferencedInventoryDataTable>("SELECT * FROM FactCenterReferencedInventory ORDER BY CenterID, ProductID");
        }
    }

    /// <summary>对象 (按 GUID 与类型) 的报表信息</summary>
    public class MEReportTableAdapter : EntityTableAdapter
    {
        /// <summary>来源对象 fromobj、主档 frommaster 的报表信息</summary>
        public ReportDS.MEReportDataTable GetData(string fromobj, int frommaster)
        {
            // Both conditions are exact matches with no empty-means-all handling, so an empty
            // fromobj only matches rows whose FromObj is empty.
            return Query<ReportDS.MEReportDataTable>("SELECT * FROM MEReport WHERE FromObj = @p0 AND FromMaster = @p1", fromobj, frommaster);
        }
    }

    /// <summary>对象 (按编号与参考号) 的报表信息</summary>
    public class ObjectReportTableAdapter : EntityTableAdapter
    {
        public ReportDS.ObjectReportDataTable GetData(string fromobj, int frommaster)
        {
            // This is the same lookup as MEReportTableAdapter, applied to the eofobj and eofmst
            // columns.
            return Query<ReportDS.ObjectReportDataTable>("SELECT * FROM ObjectReport WHERE eofobj = @p0 AND eofmst = @p1", fromobj, frommaster);
        }
    }

    /// <summary>终端款式</summary>
    public class OutletStylesTableAdapter : EntityTableAdapter
    {
        public ReportDS.OutletStylesDataTable GetData() { return Query<ReportDS.OutletStylesDataTable>("SELECT * FROM OutletStyles ORDER BY StyleID"); }
    }

    /// <summary>电话接待 (PhoneReceptionReport 表存每通电话) 按日与接线员汇总; 日期范围含两端的整日</summary>
    public class PhoneReceptionReportTableAdapter : EntityTableAdapter
    {
        public ReportDS.PhoneReceptionReportDataTable GetData(DateTime fromDate, DateTime toDate)
        {
            // This uses the same whole-day range as EShopSalesQuery.Range, on ReceptionDate. Calls
            // and Minutes are each cast back to integers after SUM, and each row covers one day
            // and one operator.
            return Query<ReportDS.PhoneReceptionReportDataTable>("SELECT CAST(DATE(ReceptionDate) AS DATETIME) AS ReceptionDate, OperatorID, " +
                "CAST(SUM(Calls) AS SIGNED) AS Calls, CAST(SUM(Minutes) AS SIGNED) AS Minutes FROM PhoneReceptionReport " +
                "WHERE ReceptionDate >= DATE(@p0) AND ReceptionDate < DATE_ADD(DATE(@p1), INTERVAL 1 DAY) " +
                "GROUP BY DATE(ReceptionDate), OperatorID ORDER BY ReceptionDate, OperatorID", fromDate, toDate);
        }
    }

    /// <summary>商品基础信息</summary>
    public class ProductInfoTableAdapter : EntityTableAdapter
    {
        /// <summary>已入库 (入库日期不晚于今天) 的商品</summary>
        public ReportDS.ProductInfoDataTable GetDataInStock()
        {
            // NOW() is the database server's current date and time, so a product whose InStockDate
            // is later today is not included yet.
            return Query<ReportDS.ProductInfoDataTable>("SELECT * FROM ProductInfo WHERE InStockDate <= NOW() ORDER BY ProductID");
        }
    }

    /// <summary>零售价</summary>
    public class RetailPriceTableAdapter : EntityTableAdapter
    {
        public ReportDS.RetailPriceDataTable GetData() { return Query<ReportDS.RetailPriceDataTable>("SELECT * FROM RetailPrice ORDER BY StyleID"); }
    }

    /// <summary>门店零售: 交易明细按日、店、商品汇总, 退货 (SaleOrReturn 为 R) 记负; 日期范围含两端的整日</summary>
    public class RetailSalesTableAdapter : EntityTableAdapter
    {
        public ReportDS.RetailSalesDataTable GetDataByTranDate(DateTime fromDate, DateTime toDate)
        {
            // Each detail row counts as positive unless SaleOrReturn is 'R', and a null Discount
            // counts as 0. For example, a sale of Qty 2 with SubTotal 100 and Discount 10, plus a
            // return of Qty 1 with SubTotal 50 and a null Discount, for the same day, shop and
            // product, gives Qty 1 and Amount 40.
            return Query<ReportDS.RetailSalesDataTable>("SELECT CAST(DATE(TransactionDate) AS DATETIME) AS TranDate, Shop, ProductID, " +
                "CAST(SUM(IF(SaleOrReturn = 'R', -Qty, Qty)) AS SIGNED) AS Qty, SUM(IF(SaleOrReturn = 'R', -1, 1) * (SubTotal - IFNULL(Discount, 0))) AS Amount " +
                "FROM SalesTransactionDetails WHERE TransactionDate >= DATE(@p0) AND TransactionDate < DATE_ADD(DATE(@p1), INTERVAL 1 DAY) " +
                "GROUP BY DATE(TransactionDate), Shop, ProductID ORDER BY TranDate, Shop, ProductID", fromDate, toDate);
        }
    }

    /// <summary>款色的报表信息</summary>
    public class StyleColorReportTableAdapter : EntityTableAdapter
    {
        public ReportDS.StyleColorReportDataTable GetData(string fromobj, int frommaster)
        {
            // This returns the rows for one source object and master through an exact match on
            // FromObj and FromMaster.
            return Query<ReportDS.StyleColorReportDataTable>("SELECT * FROM StyleColorReport WHERE FromObj = @p0 AND FromMaster = @p1", fromobj, frommaster);
        }
    }
}
