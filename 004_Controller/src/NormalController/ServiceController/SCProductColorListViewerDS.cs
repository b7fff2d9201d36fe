using System;
using System.Data;
using Tiger.EShop.Entity;

namespace Tiger.EShop.Controller.NormalController.ServiceController
{
    /// <summary>
    /// 商品款色列表的视图: 款式、款色、分组、套装价与可用的筛选项 (由 SCProductColorListViewerController 填充)
    /// </summary>
    public partial class SCProductColorListViewerDS : EntityDataSet
    {
        /// <summary>
        /// The getters below find each table by the name passed to its own constructor, not by its
        /// position here. Renaming a table in its constructor without changing the matching getter
        /// makes that getter return null.
        /// </summary>
        public SCProductColorListViewerDS() : base("SCProductColorListViewerDS", new ViewByStyleDataTable(), new ViewByStyleColorDataTable(), new PackagePriceDataTable(), new AllowSizeDataTable(), new AllowDataTable(), new ViewByGroupDataTable(), new AllowGroupDataTable(), new SecondaryCategoryDataTable()) { }

        /// <summary>
        /// The indexer is by table name. A table missing under this name yields null, which the
        /// cast passes through.
        /// </summary>
        public ViewByStyleDataTable ViewByStyle { get { return (ViewByStyleDataTable)Tables["ViewByStyle"]; } }
        public ViewByStyleColorDataTable ViewByStyleColor { get { return (ViewByStyleColorDataTable)Tables["ViewByStyleColor"]; } }
        /// <summary>
        /// Each getter casts to the table's own type, so a table registered under this name must be
        /// a PackagePriceDataTable.
        /// </summary>
        public PackagePriceDataTable PackagePrice { get { return (PackagePriceDataTable)Tables["PackagePrice"]; } }
        public AllowSizeDataTable AllowSize { get { return (AllowSizeDataTable)Tables["AllowSize"]; } }
        public AllowDataTable Allow { get { return (AllowDataTable)Tables["Allow"]; } }
        public ViewByGroupDataTable ViewByGroup { get { return (ViewByGroupDataTable)Tables["ViewByGroup"]; } }
        public AllowGroupDataTable AllowGroup { get { return (AllowGroupDataTable)Tables["AllowGroup"]; } }
        public SecondaryCategoryDataTable SecondaryCategory { get { return (SecondaryCategoryDataTable)Tables["SecondaryCategory"]; } }

        /// <summary>款式</summary>
        public class ViewByStyleDataTable : EntityTable<ViewByStyleRow>
        {
            /// <summary>
            /// The column list is space-separated names. A ":type" suffix sets the column type, and
            /// names without one are read back as strings by the row properties. The third argument
            /// lists the key columns, in the order the Find method passes its arguments.
            /// </summary>
            public ViewByStyleDataTable() : base("ViewByStyle", "CategoryID CategoryName CategorySort:int Brand BrandName Gender:int Sequence:int StyleID StyleName Description DefaultColor IsNew Place IsBackOrder BackDate:DateTime StyleCreateDate:DateTime OrignalPrice:decimal CurrentPrice:decimal MemberPrice:decimal BackOrderPrice:decimal AlipayPrice:decimal WWSPrice:decimal Points:decimal NoTransferCost Discount:decimal Display:int Onhand:int IsSticker:bool NoDiscount Attribute:int OriginalMaxPrice:decimal CurrentMaxPrice:decimal MemberMaxPrice:decimal AlipayMaxPrice:decimal BackOrderMaxPrice:decimal WWSMaxPrice:decimal SalesQty:int ReviewQty:int", "StyleID")
            {
                // 销量、评论数没有排行时为 0 (款色行照抄款式行的)
                Columns["SalesQty"].DefaultValue = 0;
                Columns["ReviewQty"].DefaultValue = 0;
                Columns["NoTransferCost"].DefaultValue = "N";     // 只在免运费时置 Y
            }
            /// <summary>
            /// The cast relies on the table being an EntityTable of ViewByStyleRow, so NewRow
            /// yields that row type.
            /// </summary>
            public ViewByStyleRow NewViewByStyleRow() { return (ViewByStyleRow)NewRow(); }
            /// <summary>
            /// NewViewByStyleRow only creates a detached row with the defaults set in the
            /// constructor. It becomes part of the table only through this Add, which is also where
            /// key checks apply.
            /// </summary>
            public void AddViewByStyleRow(ViewByStyleRow row) { Rows.Add(row); }
            public ViewByStyleRow FindByStyleID(string styleID) { return FindRow(styleID); }
        }

        public class ViewByStyleRow : EntityRow
        {
            /// <summary>
            /// Rows are created through the table's NewRow, which supplies the DataRowBuilder. Code
            /// outside the assembly cannot construct a row directly.
            /// </summary>
            internal ViewByStyleRow(DataRowBuilder builder) : base(builder) { }
            /// <summary>
            /// Each property reads and writes its column by name. The string must match the name in
            /// the column list exactly, including spelling, or the access fails at run time rather
            /// than at compile time.
            /// </summary>
            public string CategoryID { get { return Get<string>("CategoryID"); } set { this["CategoryID"] = value; } }
            public string CategoryName { get { return Get<string>("CategoryName"); } set { this["CategoryName"] = value; } }
            public int CategorySort { get { return Get<int>("CategorySort"); } set { this["CategorySort"] = value; } }
            public string Brand { get { return Get<string>("Brand"); } set { this["Brand"] = value; } }
            public string BrandName { get { return Get<string>("BrandName"); } set { this["BrandName"] = value; } }
            public int Gender { get { return Get<int>("Gender"); } set { this["Gender"] = value; } }
            public int Sequence { get { return Get<int>("Sequence"); } set { this["Sequence"] = value; } }
            public string StyleID { get { return Get<string>("StyleID"); } set { this["StyleID"] = value; } }
            public string StyleName { get { return Get<string>("StyleName"); } set { this["StyleName"] = value; } }
            public string Description { get { return Get<string>("Description"); } set { this["Description"] = value; } }
            public string DefaultColor { get { return Get<string>("DefaultColor"); } set { this["DefaultColor"] = value; } }
            public string IsNew { get { return Get<string>("IsNew"); } set { this["IsNew"] = value; } }
            public string Place { get { return Get<string>("Place"); } set { this["Place"] = value; } }
            public string IsBackOrder { get { return Get<string>("IsBackOrder"); } set { this["IsBackOrder"] = value; } }
            /// <summary>
            /// BackDate is a DateTime column. It is read through Get, so the column's contents when
            /// no back date is set depend on what the filler writes.
            /// </summary>
            public DateTime BackDate { get { return Get<DateTime>("BackDate"); } set { this["BackDate"] = value; } }
            public DateTime StyleCreateDate { get { return Get<DateTime>("StyleCreateDate"); } set { this["StyleCreateDate"] = value; } }
            /// <summary>
            /// The string "OrignalPrice" must stay identical to the name in the column list.
            /// ViewByStyleColor uses the same name, and values are copied between the two row
            /// types.
            /// </summary>
            public decimal OrignalPrice { get { return Get<decimal>("OrignalPrice"); } set { this["OrignalPrice"] = value; } }
            public decimal CurrentPrice { get { return Get<decimal>("CurrentPrice"); } set { this["CurrentPrice"] = value; } }
            public decimal MemberPrice { get { return Get<decimal>("MemberPrice"); } set { this["MemberPrice"] = value; } }
            public decimal BackOrderPrice { get { return Get<decimal>("BackOrderPrice"); } set { this["BackOrderPrice"] = value; } }
            public decimal AlipayPrice { get { return Get<decimal>("AlipayPrice"); } set { this["AlipayPrice"] = value; } }
            public decimal WWSPrice { get { return Get<decimal>("WWSPrice"); } set { this["WWSPrice"] = value; } }
            public decimal Points { get { return Get<decimal>("Points"); } set { this["Points"] = value; } }
            public string NoTransferCost { get { return Get<string>("NoTransferCost"); } set { this["NoTransferCost"] = value; } }
            public decimal Discount { get { return Get<decimal>("Discount"); } set { this["Discount"] = value; } }
            public int Display { get { return Get<int>("Display"); } set { this["Display"] = value; } }
            public int Onhand { get { return Get<int>("Onhand"); } set { this["Onhand"] = value; } }
            public bool IsSticker { get { return Get<bool>("IsSticker"); } set { this["IsSticker"] = value; } }
            public string NoDiscount { get { return Get<string>("NoDiscount"); } set { this["NoDiscount"] = value; } }
            public int Attribute { get { return Get<int>("Attribute"); } set { this["Attribute"] = value; } }
            /// <summary>
            /// The Max columns pair with the single-price columns above. A style whose colors
            /// differ in price can then carry both a value and a top value.
            /// </summary>
            public decimal OriginalMaxPrice { get { return Get<decimal>("OriginalMaxPrice"); } set { this["OriginalMaxPrice"] = value; } }
            public decimal CurrentMaxPrice { get { return Get<decimal>("CurrentMaxPrice"); } set { this["CurrentMaxPrice"] = value; } }
            public decimal MemberMaxPrice { get { return Get<decimal>("MemberMaxPrice"); } set { this["MemberMaxPrice"] = value; } }
            public decimal AlipayMaxPrice { get { return Get<decimal>("AlipayMaxPrice"); } set { this["AlipayMaxPrice"] = value; } }
            public decimal BackOrderMaxPrice { get { return Get<decimal>("BackOrderMaxPrice"); } set { this["BackOrderMaxPrice"] = value; } }
            public decimal WWSMaxPrice { get { return Get<decimal>("WWSMaxPrice"); } set { this["WWSMaxPrice"] = value; } }
            public int SalesQty { get { return Get<int>("SalesQty"); } set { this["SalesQty"] = value; } }
            public int ReviewQty { get { return Get<int>("ReviewQty"); } set { this["ReviewQty"] = value; } }
        }

        /// <summary>款色</summary>
        public class ViewByStyleColorDataTable : EntityTable<ViewByStyleColorRow>
        {
            /// <summary>
            /// Only IsBackOrder gets a default here. SalesQty, ReviewQty and NoTransferCost have
            /// none, unlike ViewByStyle, so they stay DBNull unless the filler sets them. The key
            /// is StyleID plus ColorID, so a style appears once per color.
            /// </summary>
            public ViewByStyleColorDataTable() : base("ViewByStyleColor", "CategoryID CategoryName CategorySort:int Brand BrandName Gender:int Sequence:int StyleID StyleName Description ColorID ColorName ColorDepartment ColorSequence:int ColorSeriesID:int ColorSeriesDesc ColorSeriesSortIndex:int IsDefaultColor IsNew Place IsBackOrder BackDate:DateTime StyleCreateDate:DateTime ColorCreateDate:DateTime OrignalPrice:decimal CurrentPrice:decimal MemberPrice:decimal BackOrderPrice:decimal AlipayPrice:decimal WWSPrice:decimal Points:decimal NoTransferCost Discount:decimal Display:int FittingPhoto Onhand:int IsSticker:bool NoDiscount Attribute:int MourseOver OriginalMaxPrice:decimal CurrentMaxPrice:decimal MemberMaxPrice:decimal AlipayMaxPrice:decimal BackOrderMaxPrice:decimal WWSMaxPrice:decimal SalesQty:int ReviewQty:int", "StyleID ColorID")
            {
                Columns["IsBackOrder"].DefaultValue = "N";        // 只在缺货预订时置 Y (促销筛选读它)
            }
            /// <summary>
            /// The cast relies on NewRow yielding a ViewByStyleColorRow for this table.
            /// </summary>
            public ViewByStyleColorRow NewViewByStyleColorRow() { return (ViewByStyleColorRow)NewRow(); }
            public void AddViewByStyleColorRow(ViewByStyleColorRow row) { Rows.Add(row); }
            /// <summary>
            /// The arguments follow the key order StyleID, ColorID.
            /// </summary>
            public ViewByStyleColorRow FindByStyleIDColorID(string styleID, string colorID) { return FindRow(styleID, colorID); }
        }

        public class ViewByStyleColorRow : EntityRow
        {
            internal ViewByStyleColorRow(DataRowBuilder builder) : base(builder) { }
            public string CategoryID { get { return Get<string>("CategoryID"); } set { this["CategoryID"] = value; } }
            public string CategoryName { get { return Get<string>("CategoryName"); } set { this["CategoryName"] = value; } }
            public int CategorySort { get { return Get<int>("CategorySort"); } set { this["CategorySort"] = value; } }
            public string Brand { get { return Get<string>("Brand"); } set { this["Brand"] = value; } }
            public string BrandName { get { return Get<string>("BrandName"); } set { this["BrandName"] = value; } }
            public int Gender { get { return Get<int>("Gender"); } set { this["Gender"] = value; } }
            public int Sequence { get { return Get<int>("Sequence"); } set { this["Sequence"] = value; } }
            public string StyleID { get { return Get<string>("StyleID"); } set { this["StyleID"] = value; } }
            public string StyleName { get { return Get<string>("StyleName"); } set { this["StyleName"] = value; } }
            public string Description { get { return Get<string>("Description"); } set { this["Description"] = value; } }
            public string ColorID { get { return Get<string>("ColorID"); } set { this["ColorID"] = value; } }
            public string ColorName { get { return Get<string>("ColorName"); } set { this["ColorName"] = value; } }
            public string ColorDepartment { get { return Get<string>("ColorDepartment"); } set { this["ColorDepartment"] = value; } }
            public int ColorSequence { get { return Get<int>("ColorSequence"); } set { this["ColorSequence"] = value; } }
            public int ColorSeriesID { get { return Get<int>("ColorSeriesID"); } set { this["ColorSeriesID"] = value; } }
            public string ColorSeriesDesc { get { return Get<string>("ColorSeriesDesc"); } set { this["ColorSeriesDesc"] = value; } }
            public int ColorSeriesSortIndex { get { return Get<int>("ColorSeriesSortIndex"); } set { this["ColorSeriesSortIndex"] = value; } }
            /// <summary>
            /// This is a string flag like IsNew and IsBackOrder, unlike IsSticker, which is bool.
            /// Compare it with the same string values the filler writes.
            /// </summary>
            public string IsDefaultColor { get { return Get<string>("IsDefaultColor"); } set { this["IsDefaultColor"] = value; } }
            public string IsNew { get { return Get<string>("IsNew"); } set { this["IsNew"] = value; } }
            public string Place { get { return Get<string>("Place"); } set { this["Place"] = value; } }
            public string IsBackOrder { get { return Get<string>("IsBackOrder"); } set { this["IsBackOrder"] = value; } }
            public DateTime BackDate { get { return Get<DateTime>("BackDate"); } set { this["BackDate"] = value; } }
            public DateTime StyleCreateDate { get { return Get<DateTime>("StyleCreateDate"); } set { this["StyleCreateDate"] = value; } }
            public DateTime ColorCreateDate { get { return Get<DateTime>("ColorCreateDate"); } set { this["ColorCreateDate"] = value; } }
            public decimal OrignalPrice { get { return Get<decimal>("OrignalPrice"); } set { this["OrignalPrice"] = value; } }
            public decimal CurrentPrice { get { return Get<decimal>("CurrentPrice"); } set { this["CurrentPrice"] = value; } }
            public decimal MemberPrice { get { return Get<decimal>("MemberPrice"); } set { this["MemberPrice"] = value; } }
            public decimal BackOrderPrice { get { return Get<decimal>("BackOrderPrice"); } set { this["BackOrderPrice"] = value; } }
            public decimal AlipayPrice { get { return Get<decimal>("AlipayPrice"); } set { this["AlipayPrice"] = value; } }
            public decimal WWSPrice { get { return Get<decimal>("WWSPrice"); } set { this["WWSPrice"] = value; } }
            public decimal Points { get { return Get<decimal>("Points"); } set { this["Points"] = value; } }
            public string NoTransferCost { get { return Get<string>("NoTransferCost"); } set { this["NoTransferCost"] = value; } }
            public decimal Discount { get { return Get<decimal>("Discount"); } set { this["Discount"] = value; } }
            public int Display { get { return Get<int>("Display"); } set { this["Display"] = value; } }
            /// <summary>
            /// This column exists only on the style-color rows, as do MourseOver, ColorCreateDate
            /// and the color fields. ViewByStyle has no equivalent.
            /// </summary>
            public string FittingPhoto { get { return Get<string>("FittingPhoto"); } set { this["FittingPhoto"] = value; } }
            public int Onhand { get { return Get<int>("Onhand"); } set { this["Onhand"] = value; } }
            public bool IsSticker { get { return Get<bool>("IsSticker"); } set { this["IsSticker"] = value; } }
            public string NoDiscount { get { return Get<string>("NoDiscount"); } set { this["NoDiscount"] = value; } }
            public int Attribute { get { return Get<int>("Attribute"); } set { this["Attribute"] = value; } }
            public string MourseOver { get { return Get<string>("MourseOver"); } set { this["MourseOver"] = value; } }
            public decimal OriginalMaxPrice { get { return Get<decimal>("OriginalMaxPrice"); } set { this["OriginalMaxPrice"] = value; } }
            public decimal CurrentMaxPrice { get { return Get<decimal>("CurrentMaxPrice"); } set { this["CurrentMaxPrice"] = value; } }
            public decimal MemberMaxPrice { get { return Get<decimal>("MemberMaxPrice"); } set { this["MemberMaxPrice"] = value; } }
            public decimal AlipayMaxPrice { get { return Get<decimal>("AlipayMaxPrice"); } set { this["AlipayMaxPrice"] = value; } }
            public decimal BackOrderMaxPrice { get { return Get<decimal>("BackOrderMaxPrice"); } set { this["BackOrderMaxPrice"] = value; } }
            public decimal WWSMaxPrice { get { return Get<decimal>("WWSMaxPrice"); } set { this["WWSMaxPrice"] = value; } }
            public int SalesQty { get { return Get<int>("SalesQty"); } set { this["SalesQty"] = value; } }
            public int ReviewQty { get { return Get<int>("ReviewQty"); } set { this["ReviewQty"] = value; } }
        }

        /// <summary>款色所在的套装价</summary>
        public class PackagePriceDataTable : EntityTable<PackagePriceRow>
        {
            /// <summary>
            /// The key order (PriceID ColorID StyleID) differs from the column order.
            /// FindByPriceIDColorIDStyleID passes its arguments in key order, so a lookup for price
            /// P, color C, style S is FindRow(P, C, S), not FindRow(S, C, P).
            /// </summary>
            public PackagePriceDataTable() : base("PackagePrice", "StyleID ColorID ParentCategoryID PriceName PriceID MatchColor:bool PackageType:int", "PriceID ColorID StyleID") { }
            public PackagePriceRow NewPackagePriceRow() { return (PackagePriceRow)NewRow(); }
            public void AddPackagePriceRow(PackagePriceRow row) { Rows.Add(row); }
            /// <summary>
            /// Pass the arguments in key order, not in the column order used by the other Find
            /// methods.
            /// </summary>
            public PackagePriceRow FindByPriceIDColorIDStyleID(string priceID, string colorID, string styleID) { return FindRow(priceID, colorID, styleID); }
        }

        public class PackagePriceRow : EntityRow
        {
            internal PackagePriceRow(DataRowBuilder builder) : base(builder) { }
            public string StyleID { get { return Get<string>("StyleID"); } set { this["StyleID"] = value; } }
            public string ColorID { get { return Get<string>("ColorID"); } set { this["ColorID"] = value; } }
            public string ParentCategoryID { get { return Get<string>("ParentCategoryID"); } set { this["ParentCategoryID"] = value; } }
            public string PriceName { get { return Get<string>("PriceName"); } set { this["PriceName"] = value; } }
            public string PriceID { get { return Get<string>("PriceID"); } set { this["PriceID"] = value; } }
            /// <summary>
            /// This is bool, while most flags in this data set are strings.
            /// </summary>
            public bool MatchColor { get { return Get<bool>("MatchColor"); } set { this["MatchColor"] = value; } }
            public int PackageType { get { return Get<int>("PackageType"); } set { this["PackageType"] = value; } }
        }

        /// <summary>可筛选的尺码</summary>
        public class AllowSizeDataTable : EntityTable<AllowSizeRow>
        {
            /// <summary>
            /// SizeID is the key, so each size is offered as a filter at most once.
            /// </summary>
            public AllowSizeDataTable() : base("AllowSize", "SizeID SizeName", "SizeID") { }
            public AllowSizeRow NewAllowSizeRow() { return (AllowSizeRow)NewRow(); }
            public void AddAllowSizeRow(AllowSizeRow row) { Rows.Add(row); }
            public AllowSizeRow FindBySizeID(string sizeID) { return FindRow(sizeID); }
        }

        public class AllowSizeRow : EntityRow
        {
            internal AllowSizeRow(DataRowBuilder builder) : base(builder) { }
            public string SizeID { get { return Get<string>("SizeID"); } set { this["SizeID"] = value; } }
            public string SizeName { get { return Get<string>("SizeName"); } set { this["SizeName"] = value; } }
        }

        /// <summary>可筛选的品牌与促销 (位)</summary>
        public class AllowDataTable : EntityTable<AllowRow>
        {
            /// <summary>
            /// This table declares no key columns, so it has no Find method.
            /// </summary>
            public AllowDataTable() : base("Allow", "AllowBrands:int AllowPromotion:int AllowPhoto:int") { }
            public AllowRow NewAllowRow() { return (AllowRow)NewRow(); }
            public void AddAllowRow(AllowRow row) { Rows.Add(row); }
        }

        public class AllowRow : EntityRow
        {
            internal AllowRow(DataRowBuilder builder) : base(builder) { }
            public int AllowBrands { get { return Get<int>("AllowBrands"); } set { this["AllowBrands"] = value; } }
            /// <summary>
            /// The three Allow columns are plain ints. Their meaning as filter values comes from
            /// the code that fills and reads them.
            /// </summary>
            public int AllowPromotion { get { return Get<int>("AllowPromotion"); } set { this["AllowPromotion"] = value; } }
            public int AllowPhoto { get { return Get<int>("AllowPhoto"); } set { this["AllowPhoto"] = value; } }
        }

        /// <summary>分组中的款色</summary>
        public class ViewByGroupDataTable : EntityTable<ViewByGroupRow>
        {
            /// <summary>
            /// The key is GroupID StyleID ColorID, and GroupBy is not part of it. The same GroupID
            /// under two different GroupBy values therefore counts as the same group, and one
            /// style-color can sit in several groups only under different GroupIDs.
            /// </summary>
            public ViewByGroupDataTable() : base("ViewByGroup", "GroupBy GroupID StyleID StyleCreateDate:DateTime ColorID ColorCreateDate:DateTime GroupSort:int StyleSort:int ColorSort:int GroupParentRef", "GroupID StyleID ColorID") { }
            public ViewByGroupRow NewViewByGroupRow() { return (ViewByGroupRow)NewRow(); }
            public void AddViewByGroupRow(ViewByGroupRow row) { Rows.Add(row); }
            /// <summary>
            /// The arguments follow the key order GroupID, StyleID, ColorID.
            /// </summary>
            public ViewByGroupRow FindByGroupIDStyleIDColorID(string groupID, string styleID, string colorID) { return FindRow(groupID, styleID, colorID); }
        }

        public class ViewByGroupRow : EntityRow
        {
            internal ViewByGroupRow(DataRowBuilder builder) : base(builder) { }
            public string GroupBy { get { return Get<string>("GroupBy"); } set { this["GroupBy"] = value; } }
            public string GroupID { get { return Get<string>("GroupID"); } set { this["GroupID"] = value; } }
            public string StyleID { get { return Get<string>("StyleID"); } set { this["StyleID"] = value; } }
            public DateTime StyleCreateDate { get { return Get<DateTime>("StyleCreateDate"); } set { this["StyleCreateDate"] = value; } }
            public string ColorID { get { return Get<string>("ColorID"); } set { this["ColorID"] = value; } }
            public DateTime ColorCreateDate { get { return Get<DateTime>("ColorCreateDate"); } set { this["ColorCreateDate"] = value; } }
            public int GroupSort { get { return Get<int>("GroupSort"); } set { this["GroupSort"] = value; } }
            public int StyleSort { get { return Get<int>("StyleSort"); } set { this["StyleSort"] = value; } }
            public int ColorSort { get { return Get<int>("ColorSort"); } set { this["ColorSort"] = value; } }
            /// <summary>
            /// This column is not part of the key, so rows are not distinguished by it.
            /// </summary>
            public string GroupParentRef { get { return Get<string>("GroupParentRef"); } set { this["GroupParentRef"] = value; } }
        }

        /// <summary>可筛选的分组</summary>
        public class AllowGroupDataTable : EntityTable<AllowGroupRow>
        {
            /// <summary>
            /// The key is GroupID alone, matching ViewByGroup, where GroupBy is also not part of
            /// the key. A GroupID must be unique across all GroupBy values.
            /// </summary>
            public AllowGroupDataTable() : base("AllowGroup", "GroupBy GroupID GroupSort:int", "GroupID") { }
            /// <summary>
            /// Values go to AddRow in the order of the column list (GroupBy, GroupID, GroupSort),
            /// so reordering that list silently swaps what lands in each column. Unlike the other
            /// tables, this adds and returns the row in one call.
            /// </summary>
            public AllowGroupRow AddAllowGroupRow(string groupBy, string groupID, int groupSort) { return AddRow(groupBy, groupID, groupSort); }
            public AllowGroupRow FindByGroupID(string groupID) { return FindRow(groupID); }
        }

        public class AllowGroupRow : EntityRow
        {
            internal AllowGroupRow(DataRowBuilder builder) : base(builder) { }
            public string GroupBy { get { return Get<string>("GroupBy"); } set { this["GroupBy"] = value; } }
            public string GroupID { get { return Get<string>("GroupID"); } set { this["GroupID"] = value; } }
            public int GroupSort { get { return Get<int>("GroupSort"); } set { this["GroupSort"] = value; } }
        }

        /// <summary>款色的其他分类</summary>
        public class SecondaryCategoryDataTable : EntityTable<SecondaryCategoryRow>
        {
            /// <summary>
            /// CategoryID is part of the key, so one style-color can carry several secondary
            /// categories. Adding the same style, color and category twice collides on the key.
            /// </summary>
            public SecondaryCategoryDataTable() : base("SecondaryCategory", "StyleID ColorID CategoryID CategoryName CategorySort:int StyleSort:int ColorSort:int", "StyleID ColorID CategoryID") { }
            public SecondaryCategoryRow NewSecondaryCategoryRow() { return (SecondaryCategoryRow)NewRow(); }
            public void AddSecondaryCategoryRow(SecondaryCategoryRow row) { Rows.Add(row); }
            /// <summary>
            /// The arguments follow the key order StyleID, ColorID, CategoryID.
            /// </summary>
            public SecondaryCategoryRow FindByStyleIDColorIDCategoryID(string styleID, string colorID, string categoryID) { return FindRow(styleID, colorID, categoryID); }
        }

        public class SecondaryCategoryRow : EntityRow
        {
            internal SecondaryCategoryRow(DataRowBuilder builder) : base(builder) { }
            public string StyleID { get { return Get<string>("StyleID"); } set { this["StyleID"] = value; } }
            public string ColorID { get { return Get<string>("ColorID"); } set { this["ColorID"] = value; } }
            public string CategoryID { get { return Get<string>("CategoryID"); } set { this["CategoryID"] = value; } }
            public string CategoryName { get { return Get<string>("CategoryName"); } set { this["CategoryName"] = value; } }
            public int CategorySort { get { return Get<int>("CategorySort"); } set { this["CategorySort"] = value; } }
            public int StyleSort { get { return Get<int>("StyleSort"); } set { this["StyleSort"] = value; } }
            public int ColorSort { get { return Get<int>("ColorSort"); } set { this["ColorSort"] = value; } }
        }
    }
}
