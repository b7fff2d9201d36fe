/*
 * Holds a typed, in-memory product catalogue built on EntityDataSet, plus the adapter classes that
 * load it with SQL. The ProductDS constructor gives every nested table to the base class and then
 * wires named relations between them. Row accessors can then move from a SKU to its colour, size
 * and style, or from a category to its children, without new queries. The adapters run MySQL-style
 * SQL whose @p0, @p1, … placeholders take the method arguments by position. Table, column and
 * relation names are plain strings repeated across constructors, properties, accessors and SQL, so
 * they must stay identical everywhere.
 */
using System;
using System.Data;
using System.Linq;

namespace Tiger.EShop.Entity
{
    /// <summary>
    /// 商品
    /// </summary>
    public partial class ProductDS : EntityDataSet
    {
        /// <summary>
        /// Passes one new instance of each nested table to the base class before any Relation call,
        /// because each relation names its parent and child tables and columns by string, and those
        /// must already exist in the set. A new table needs three matching entries: its instance
        /// here, its typed property below, and the same name string in its own table constructor.
        /// The relations that follow can only connect rows loaded into this same ProductDS
        /// instance.
        /// </summary>
        public ProductDS() : base("ProductDS",
            new BackOrderProductDataTable(), new BargainStyleDataTable(), new BeforeAfterPackageDataTable(),
            new BillBoardDataTable(), new CampusWWSPromotionDataTable(), new CategoryDataTable(),
            new CategoryGroupDataTable(), new ColorCategoryInEshopDataTable(), new ColorSeriesDataTable(),
            new ColorsInEshopDataTable(), new ColorsInTigerSystemDataTable(), new DefaultCategoryDataTable(),
            new FavorDataTable(), new FitDetailDataTable(), new FitDetailItemMasterDataTable(), new FitMasterDataTable(),
            new HoldingInventoryDataTable(), new HotSaleStyleDataTable(), new InventoryInTigerSystemDataTable(),
            new KnowledgeMasterDataTable(), new LoadAllBetterTogetherDataTable(), new NoTransferListDataTable(),
            new OldSizeChartDataTable(), new PackageDiscountDataTable(), new PackagePhotoDataTable(),
            new PackageProductDataTable(), new PackageRefrenceDataTable(), new PantStickerDataTable(),
            new PremiumDetailDataTable(), new PremiumHeaderDataTable(), new PriceDataTable(),
            new ProductAlsoLikeDataTable(), new ProductAttributeDataTable(), new ProductAttributeMasterDataTable(),
            new ProductCategoryInEshopDataTable(), new ProductGroupInEshopDataTable(), new ProductImageKeyDataTable(),
            new ProductMenuGroupDataTable(), new ProductOnhandDataTable(), new ProductPackageDataTable(),
            new ProductPackageDetailDataTable(), new ProductPackageGroupDataTable(), new ProductReceiveTimeDataTable(),
            new ProductSkunDataTable(), new ProductWegtcostDataTable(), new SearchResultDataTable(),
            new ShelfProductOnhandDataTable(), new SimilarStyleDataTable(), new SizeChartDataTable(),
            new SizesInEshopDataTable(), new SizesInTigerSystemDataTable(), new SplitedProductDataTable(),
            new StyleDataTable(), new StyleAttributeDataTable(), new StyleColorInfoDataTable(),
            new StyleDescripstionInTigerSystemDataTable(), new StyleFitDataTable(), new StyleInEshopDataTable(),
            new StyleKnowledgeBaseDataTable(), new StylePackageRelationDataTable(), new StyleThicknessDataTable(),
            new SuggestStyleDataTable(), new ThicknessMasterDataTable(), new TogetherPriceDataTable())
        {
            // Self-relation: ParentCategoryID of one Category row points at CategoryID of another
            // row in the same table. CategoryRow.CategoryRowParent walks up this tree and
            // GetCategoryRows walks down. Both columns are untyped in the Category spec and are
            // read as strings, so their types agree, as an ADO.NET relation requires.
            Relation("FK_Category_Category", "Category", "CategoryID", "Category", "ParentCategoryID");
            Relation("FK_Category_ProductCategoryInEshop", "Category", "CategoryID", "ProductCategoryInEshop", "CategoryID");
            // Each relation name is also the key that a row accessor passes to GetParentRow or
            // GetChildRows. If a name changes here, the accessor string must change with it, or
            // that accessor no longer reaches this relation.
            Relation("FK_StyleInEshop_ColorsInEshop", "StyleInEshop", "StyleID", "ColorsInEshop", "StyleID");
            Relation("FK_Category_ProductGroupInEshop", "Category", "CategoryID", "ProductGroupInEshop", "CategoryID");
            Relation("FK_StyleInEshop_ProductCategoryInEshop", "StyleInEshop", "StyleID", "ProductCategoryInEshop", "StyleID");
            Relation("FK_StyleInEshop_StylePackageRelation", "StyleInEshop", "StyleID", "StylePackageRelation", "StyleID");
            Relation("FK_StyleInEshop_ProductSkun", "StyleInEshop", "StyleID", "ProductSkun", "StyleID");
            // A multi-column key is written as a space-separated list and paired position by
            // position: StyleID with StyleID, ColorID with ColorID. Parent and child lists must
            // have the same length and matching column types. Favor rows reach their ColorsInEshop
            // parent on these two columns only, and MarketID takes no part.
            Relation("FK_ColorsInEshop_Favor", "ColorsInEshop", "StyleID ColorID", "Favor", "StyleID ColorID");
            Relation("FK_ColorsInEshop_ProductSkun", "ColorsInEshop", "StyleID ColorID", "ProductSkun", "StyleID ColorID");
            // ProductSkun is the child in six relations, each giving it one descriptive parent:
            // eshop style, eshop colour, system colour, eshop size, system size and system style
            // description. ProductSkunRow has one ...Parent accessor for each.
            Relation("FK_ColorsInTigerSystem_ProductSkun", "ColorsInTigerSystem", "StyleID ColorID", "ProductSkun", "StyleID ColorID");
            // Sizes are matched on StyleID and SizeID. A size row therefore belongs to one style,
            // and a SKU finds its size through its own style and size pair.
            Relation("FK_SizesInEshop_ProductSkun", "SizesInEshop", "StyleID SizeID", "ProductSkun", "StyleID SizeID");
            Relation("FK_SizesInTigerSystem_ProductSkun", "SizesInTigerSystem", "StyleID SizeID", "ProductSkun", "StyleID SizeID");
            Relation("FK_StyleDescripstionInTigerSystem_ProductSkun", "StyleDescripstionInTigerSystem", "StyleID", "ProductSkun", "StyleID");
            // Links a package to its detail lines on PackageID.
            // ProductPackageRow.GetProductPackageDetailRows follows it, so detail rows for other
            // packages never show up under this one.
            Relation("FK_ProductPackage_ProductPackageDetail", "ProductPackage", "PackageID", "ProductPackageDetail", "PackageID");
            // The group key column has the same name as its table, ProductPackageGroup, in both
            // parent and child. The string therefore appears three times in this call: twice as a
            // column and once as the parent table.
            Relation("FK_ProductPackageGroup_ProductPackage", "ProductPackageGroup", "ProductPackageGroup", "ProductPackage", "ProductPackageGroup");
            // Lets a StylePackageRelation row reach ProductPackage rows with the same PackageID
            // through GetProductPackageRows. This completes the path from a style, through
            // StyleInEshopRow.GetStylePackageRelationRows, to its packages.
            Relation("FK_StylePackageRelation_ProductPackage", "StylePackageRelation", "PackageID", "ProductPackage", "PackageID");
            // FitMaster.ID and StyleFit.FitID are both declared :int in their specs. A relation
            // needs parent and child columns of the same data type, so if one type changes, the
            // other must change too.
            Relation("FK_FitMaster_StyleFit", "FitMaster", "ID", "StyleFit", "FitID");
        }
        /// <summary>
        /// Each typed property looks its table up by the name that table's constructor passed to
        /// the base class, then casts it. DataSet.Tables[name] returns null for an unknown name. A
        /// spelling mismatch therefore shows up as a null table here, not as an error when the set
        /// is built.
        /// </summary>
        public BackOrderProductDataTable BackOrderProduct { get { return (BackOrderProductDataTable)Tables["BackOrderProduct"]; } }
        public BargainStyleDataTable BargainStyle { get { return (BargainStyleDataTable)Tables["BargainStyle"]; } }
        public BeforeAfterPackageDataTable BeforeAfterPackage { get { return (BeforeAfterPackageDataTable)Tables["BeforeAfterPackage"]; } }
        public BillBoardDataTable BillBoard { get { return (BillBoardDataTable)Tables["BillBoard"]; } }
        public CampusWWSPromotionDataTable CampusWWSPromotion { get { return (CampusWWSPromotionDataTable)Tables["CampusWWSPromotion"]; } }
        public CategoryDataTable Category { get { return (CategoryDataTable)Tables["Category"]; } }
        public CategoryGroupDataTable CategoryGroup { get { return (CategoryGroupDataTable)Tables["CategoryGroup"]; } }
        public ColorCategoryInEshopDataTable ColorCategoryInEshop { get { return (ColorCategoryInEshopDataTable)Tables["ColorCategoryInEshop"]; } }
        public ColorSeriesDataTable ColorSeries { get { return (ColorSeriesDataTable)Tables["ColorSeries"]; } }
        public ColorsInEshopDataTable ColorsInEshop { get { return (ColorsInEshopDataTable)Tables["ColorsInEshop"]; } }
        public ColorsInTigerSystemDataTable ColorsInTigerSystem { get { return (ColorsInTigerSystemDataTable)Tables["ColorsInTigerSystem"]; } }
        public DefaultCategoryDataTable DefaultCategory { get { return (DefaultCategoryDataTable)Tables["DefaultCategory"]; } }
        public FavorDataTable Favor { get { return (FavorDataTable)Tables["Favor"]; } }
        public FitDetailDataTable FitDetail { get { return (FitDetailDataTable)Tables["FitDetail"]; } }
        public FitDetailItemMasterDataTable FitDetailItemMaster { get { return (FitDetailItemMasterDataTable)Tables["FitDetailItemMaster"]; } }
        public FitMasterDataTable FitMaster { get { return (FitMasterDataTable)Tables["FitMaster"]; } }
        public HoldingInventoryDataTable HoldingInventory { get { return (HoldingInventoryDataTable)Tables["HoldingInventory"]; } }
        public HotSaleStyleDataTable HotSaleStyle { get { return (HotSaleStyleDataTable)Tables["HotSaleStyle"]; } }
        public InventoryInTigerSystemDataTable InventoryInTigerSystem { get { return (InventoryInTigerSystemDataTable)Tables["InventoryInTigerSystem"]; } }
        public KnowledgeMasterDataTable KnowledgeMaster { get { return (KnowledgeMasterDataTable)Tables["KnowledgeMaster"]; } }
        public LoadAllBetterTogetherDataTable LoadAllBetterTogether { get { return (LoadAllBetterTogetherDataTable)Tables["LoadAllBetterTogether"]; } }
        public NoTransferListDataTable NoTransferList { get { return (NoTransferListDataTable)Tables["NoTransferList"]; } }
        public OldSizeChartDataTable OldSizeChart { get { return (OldSizeChartDataTable)Tables["OldSizeChart"]; } }
        public PackageDiscountDataTable PackageDiscount { get { return (PackageDiscountDataTable)Tables["PackageDiscount"]; } }
        public PackagePhotoDataTable PackagePhoto { get { return (PackagePhotoDataTable)Tables["PackagePhoto"]; } }
        public PackageProductDataTable PackageProduct { get { return (PackageProductDataTable)Tables["PackageProduct"]; } }
        public PackageRefrenceDataTable PackageRefrence { get { return (PackageRefrenceDataTable)Tables["PackageRefrence"]; } }
        public PantStickerDataTable PantSticker { get { return (PantStickerDataTable)Tables["PantSticker"]; } }
        public PremiumDetailDataTable PremiumDetail { get { return (PremiumDetailDataTable)Tables["PremiumDetail"]; } }
        public PremiumHeaderDataTable PremiumHeader { get { return (PremiumHeaderDataTable)Tables["PremiumHeader"]; } }
        public PriceDataTable Price { get { return (PriceDataTable)Tables["Price"]; } }
        public ProductAlsoLikeDataTable ProductAlsoLike { get { return (ProductAlsoLikeDataTable)Tables["ProductAlsoLike"]; } }
        public ProductAttributeDataTable ProductAttribute { get { return (ProductAttributeDataTable)Tables["ProductAttribute"]; } }
        public ProductAttributeMasterDataTable ProductAttributeMaster { get { return (ProductAttributeMasterDataTable)Tables["ProductAttributeMaster"]; } }
        public ProductCategoryInEshopDataTable ProductCategoryInEshop { get { return (ProductCategoryInEshopDataTable)Tables["ProductCategoryInEshop"]; } }
        public ProductGroupInEshopDataTable ProductGroupInEshop { get { return (ProductGroupInEshopDataTable)Tables["ProductGroupInEshop"]; } }
        public ProductImageKeyDataTable ProductImageKey { get { return (ProductImageKeyDataTable)Tables["ProductImageKey"]; } }
        public ProductMenuGroupDataTable ProductMenuGroup { get { return (ProductMenuGroupDataTable)Tables["ProductMenuGroup"]; } }
        public ProductOnhandDataTable ProductOnhand { get { return (ProductOnhandDataTable)Tables["ProductOnhand"]; } }
        public ProductPackageDataTable ProductPackage { get { return (ProductPackageDataTable)Tables["ProductPackage"]; } }
        public ProductPackageDetailDataTable ProductPackageDetail { get { return (ProductPackageDetailDataTable)Tables["ProductPackageDetail"]; } }
        public ProductPackageGroupDataTable ProductPackageGroup { get { return (ProductPackageGroupDataTable)Tables["ProductPackageGroup"]; } }
        public ProductReceiveTimeDataTable ProductReceiveTime { get { return (ProductReceiveTimeDataTable)Tables["ProductReceiveTime"]; } }
        public ProductSkunDataTable ProductSkun { get { return (ProductSkunDataTable)Tables["ProductSkun"]; } }
        public ProductWegtcostDataTable ProductWegtcost { get { return (ProductWegtcostDataTable)Tables["ProductWegtcost"]; } }
        public SearchResultDataTable SearchResult { get { return (SearchResultDataTable)Tables["SearchResult"]; } }
        public ShelfProductOnhandDataTable ShelfProductOnhand { get { return (ShelfProductOnhandDataTable)Tables["ShelfProductOnhand"]; } }
        public SimilarStyleDataTable SimilarStyle { get { return (SimilarStyleDataTable)Tables["SimilarStyle"]; } }
        public SizeChartDataTable SizeChart { get { return (SizeChartDataTable)Tables["SizeChart"]; } }
        public SizesInEshopDataTable SizesInEshop { get { return (SizesInEshopDataTable)Tables["SizesInEshop"]; } }
        public SizesInTigerSystemDataTable SizesInTigerSystem { get { return (SizesInTigerSystemDataTable)Tables["SizesInTigerSystem"]; } }
        public SplitedProductDataTable SplitedProduct { get { return (SplitedProductDataTable)Tables["SplitedProduct"]; } }
        public StyleDataTable Style { get { return (StyleDataTable)Tables["Style"]; } }
        public StyleAttributeDataTable StyleAttribute { get { return (StyleAttributeDataTable)Tables["StyleAttribute"]; } }
        public StyleColorInfoDataTable StyleColorInfo { get { return (StyleColorInfoDataTable)Tables["StyleColorInfo"]; } }
        public StyleDescripstionInTigerSystemDataTable StyleDescripstionInTigerSystem { get { return (StyleDescripstionInTigerSystemDataTable)Tables["StyleDescripstionInTigerSystem"]; } }
        public StyleFitDataTable StyleFit { get { return (StyleFitDataTable)Tables["StyleFit"]; } }
        public StyleInEshopDataTable StyleInEshop { get { return (StyleInEshopDataTable)Tables["StyleInEshop"]; } }
        public StyleKnowledgeBaseDataTable StyleKnowledgeBase { get { return (StyleKnowledgeBaseDataTable)Tables["StyleKnowledgeBase"]; } }
        public StylePackageRelationDataTable StylePackageRelation { get { return (StylePackageRelationDataTable)Tables["StylePackageRelation"]; } }
        public StyleThicknessDataTable StyleThickness { get { return (StyleThicknessDataTable)Tables["StyleThickness"]; } }
        public SuggestStyleDataTable SuggestStyle { get { return (SuggestStyleDataTable)Tables["SuggestStyle"]; } }
        public ThicknessMasterDataTable ThicknessMaster { get { return (ThicknessMasterDataTable)Tables["ThicknessMaster"]; } }
        public TogetherPriceDataTable TogetherPrice { get { return (TogetherPriceDataTable)Tables["TogetherPrice"]; } }

        /// <summary>缺货商品及回货日期</summary>
        public class BackOrderProductDataTable : EntityTable<BackOrderProductRow>
        {
            /// <summary>
            /// The base arguments are table name, column list and key list. Columns are separated
            /// by spaces, and a ':type' suffix sets the type; row classes read columns without a
            /// suffix through Get&lt;string&gt;. The key here is MarketID plus Skun, and that order
            /// fixes the argument order of FindRow below.
            /// </summary>
            public BackOrderProductDataTable() : base("BackOrderProduct", "MarketID Skun StyleID ColorID ColorBackDate:DateTime StyleBackDate:DateTime", "MarketID Skun") { }
            /// <summary>
            /// FindRow takes key values in the order of the key list given to the constructor.
            /// Swapping marketID and skun would search for a different key and return nothing for a
            /// real SKU.
            /// </summary>
            public BackOrderProductRow FindByMarketIDSkun(string marketID, string skun) { return FindRow(marketID, skun); }
        }

        /// <summary>
        /// Rows come from the table through a DataRowBuilder, so the constructor is internal and
        /// callers take rows from the table instead of using new. Typed properties exist only for
        /// some columns; the others can still be reached through the DataRow indexer by name.
        /// </summary>
        public class BackOrderProductRow : EntityRow
        {
            internal BackOrderProductRow(DataRowBuilder builder) : base(builder) { }
            /// <summary>
            /// Each setter writes through the DataRow indexer. On a row already attached to its
            /// table and unchanged, that moves RowState to Modified, which is how the change is
            /// remembered until it is accepted or saved.
            /// </summary>
            public DateTime ColorBackDate { get { return Get<DateTime>("ColorBackDate"); } set { this["ColorBackDate"] = value; } }
            public DateTime StyleBackDate { get { return Get<DateTime>("StyleBackDate"); } set { this["StyleBackDate"] = value; } }
        }

        /// <summary>特价款式</summary>
        public class BargainStyleDataTable : EntityTable<BargainStyleRow>
        {
            /// <summary>
            /// The only column is also the key, so a row just marks a StyleID as present.
            /// FindByStyleID returns a row or null, as the null-coalescing use of FindRow in
            /// PriceDataTable shows, and that result is the membership test.
            /// </summary>
            public BargainStyleDataTable() : base("BargainStyle", "StyleID", "StyleID") { }
            public BargainStyleRow FindByStyleID(string styleID) { return FindRow(styleID); }
        }

        public class BargainStyleRow : EntityRow
        {
            internal BargainStyleRow(DataRowBuilder builder) : base(builder) { }
        }

        /// <summary>套装前后搭配</summary>
        public class BeforeAfterPackageDataTable : EntityTable<BeforeAfterPackageRow>
        {
            /// <summary>
            /// Keyed on PackageID plus StyleID, so FindRow-style lookups treat a style as appearing
            /// once per package. Sequence is the column the adapter sorts by within a package, and
            /// TopicID is typed as a Guid.
            /// </summary>
            public BeforeAfterPackageDataTable() : base("BeforeAfterPackage", "PackageID StyleID ColorID Sequence:int TopicID:Guid", "PackageID StyleID") { }
        }

        public class BeforeAfterPackageRow : EntityRow
        {
            internal BeforeAfterPackageRow(DataRowBuilder builder) : base(builder) { }
        }

        /// <summary>排行榜 (Key 为榜单编号)</summary>
        public class BillBoardDataTable : EntityTable<BillBoardRow>
        {
            /// <summary>
            /// This table uses the column name Market, not MarketID, and the adapter's WHERE clause
            /// uses the same name. The key combines board Market and Key with style and colour, so
            /// one style can sit on the same board in several colours.
            /// </summary>
            public BillBoardDataTable() : base("BillBoard", "Market Key TabID StyleID ColorID Sort:int", "Market Key StyleID ColorID") { }
        }

        public class BillBoardRow : EntityRow
        {
            internal BillBoardRow(DataRowBuilder builder) : base(builder) { }
            /// <summary>
            /// Only the style and colour of a board entry get typed properties. Board order comes
            /// from the adapter's ORDER BY Sort, not from a property on this row.
            /// </summary>
            public string StyleID { get { return Get<string>("StyleID"); } set { this["StyleID"] = value; } }
            public string ColorID { get { return Get<string>("ColorID"); } set { this["ColorID"] = value; } }
        }

        /// <summary>校园促销款式</summary>
        public class CampusWWSPromotionDataTable : EntityTable<CampusWWSPromotionRow>
        {
            /// <summary>
            /// Price is decimal. The key covers brand, market, promotion and style but not colour,
            /// so one style has at most one keyed row per promotion even though ColorID is stored.
            /// </summary>
            public CampusWWSPromotionDataTable() : base("CampusWWSPromotion", "BrandID MarketID PromotionKey StyleID ColorID Price:decimal", "BrandID MarketID PromotionKey StyleID") { }
        }

        public class CampusWWSPromotionRow : EntityRow
        {
            internal CampusWWSPromotionRow(DataRowBuilder builder) : base(builder) { }
        }

        /// <summary>商品类别</summary>
        public class CategoryDataTable : EntityTable<CategoryRow>
        {
            /// <summary>
            /// CategoryID is the only key, and FindByCategoryID relies on that. Type, OrderBy,
            /// Sequence and UserLevel are ints, while MenuGroupID and NameLKey have no suffix and
            /// are read as strings.
            /// </summary>
            public CategoryDataTable() : base("Category", "CategoryID ParentCategoryID MarketID Name NameLKey Type:int OrderBy:int Sequence:int UserLevel:int MenuGroupID", "CategoryID") { }
            public CategoryRow FindByCategoryID(string categoryID) { return FindRow(categoryID); }
            /// <summary>
            /// DataRowCollection.Remove drops the row outright instead of leaving it in the Deleted
            /// state. A later CategoryTableAdapter.Update therefore has no deletion to send for it,
            /// and the removal stays in this in-memory table.
            /// </summary>
            public void RemoveCategoryRow(CategoryRow row) { Rows.Remove(row); }
        }

        public class CategoryRow : EntityRow
        {
            internal CategoryRow(DataRowBuilder builder) : base(builder) { }
            public string CategoryID { get { return Get<string>("CategoryID"); } set { this["CategoryID"] = value; } }
            public string ParentCategoryID { get { return Get<string>("ParentCategoryID"); } set { this["ParentCategoryID"] = value; } }
            public string Name { get { return Get<string>("Name"); } set { this["Name"] = value; } }
            public string NameLKey { get { return Get<string>("NameLKey"); } set { this["NameLKey"] = value; } }
            public int Type { get { return Get<int>("Type"); } set { this["Type"] = value; } }
            public int OrderBy { get { return Get<int>("OrderBy"); } set { this["OrderBy"] = value; } }
            public int UserLevel { get { return Get<int>("UserLevel"); } set { this["UserLevel"] = value; } }
            /// <summary>
            /// ParentCategoryID and Type may hold DBNull. These checks let callers test a row
            /// before reading the typed property, for example to tell a top-level category from a
            /// child.
            /// </summary>
            public bool IsParentCategoryIDNull() { return IsNull("ParentCategoryID"); }
            public bool IsTypeNull() { return IsNull("Type"); }
            /// <summary>
            /// Moves one level up the tree through FK_Category_Category. For a row whose
            /// ParentCategoryID is null, or whose parent was not loaded into this set, no parent
            /// row is found.
            /// </summary>
            public CategoryRow CategoryRowParent { get { return (CategoryRow)GetParentRow("FK_Category_Category"); } }
            /// <summary>
            /// Returns the ProductGroupInEshop rows that share this CategoryID, each cast to the
            /// typed row class. Array.ConvertAll builds a new array, so callers can change it
            /// without touching the table.
            /// </summary>
            public ProductGroupInEshopRow[] GetProductGroupInEshopRows() { return Array.ConvertAll(GetChildRows("FK_Category_ProductGroupInEshop"), r => (ProductGroupInEshopRow)r); }
            /// <summary>
            /// Lists the direct child categories of this row through the self-relation, not
            /// grandchildren. GetChildRows returns an empty array for a leaf, so callers get an
            /// empty array rather than null.
            /// </summary>
            public CategoryRow[] GetCategoryRows() { return Array.ConvertAll(GetChildRows("FK_Category_Category"), r => (CategoryRow)r); }
        }

        /// <summary>类别组</summary>
        public class CategoryGroupDataTable : EntityTable<CategoryGroupRow>
        {
            /// <summary>
            /// Keyed on GroupID plus CategoryID, so a category can belong to several groups. The
            /// adapter orders rows by GroupID and then by Sequence.
            /// </summary>
            public CategoryGroupDataTable() : base("CategoryGroup", "GroupID CategoryID Name Sequence:int", "GroupID CategoryID") { }
        }

        public class CategoryGroupRow : EntityRow
        {
            internal CategoryGroupRow(DataRowBuilder builder) : base(builder) { }
        }

        /// <summary>颜色所属类别</summary>
        public class ColorCategoryInEshopDataTable : EntityTable<ColorCategoryInEshopRow>
        {
            /// <summary>
            /// Keyed on category, style and colour. A single colour can therefore be placed in a
            /// category apart from its style's other colours. MarketID is stored but is not part of
            /// the key.
            /// </summary>
            public ColorCategoryInEshopDataTable() : base("ColorCategoryInEshop", "CategoryID StyleID ColorID MarketID Sequence:int", "CategoryID StyleID ColorID") { }
        }

        public class ColorCategoryInEshopRow : EntityRow
        {
            internal ColorCategoryInEshopRow(DataRowBuilder builder) : base(builder) { }
        }

        /// <summary>色系</summary>
        public class ColorSeriesDataTable : EntityTable<ColorSeriesRow>
        {
            /// <summary>
            /// SeriesID is an int key, so FindBySeriesID takes an int. The adapter returns series
            /// in SortIndex order.
            /// </summary>
            public ColorSeriesDataTable() : base("ColorSeries", "SeriesID:int Description SortIndex:int", "SeriesID") { }
            public ColorSeriesRow FindBySeriesID(int seriesID) { return FindRow(seriesID); }
        }

        public class ColorSeriesRow : EntityRow
        {
            internal ColorSeriesRow(DataRowBuilder builder) : base(builder) { }
            public string Description { get { return Get<string>("Description"); } set { this["Description"] = value; } }
            public int SortIndex { get { return Get<int>("SortIndex"); } set { this["SortIndex"] = value; } }
        }

        /// <summary>网店的款式颜色</summary>
        public class ColorsInEshopDataTable : EntityTable<ColorsInEshopRow>
        {
            /// <summary>
            /// Keyed on market, style and colour. FittingRoom, MouseOver and IsNew have no type
            /// suffix and are read as strings; the adapter queries compare IsNew with 'Y'.
            /// CreateDate is a DateTime used by the date-range query.
            /// </summary>
            public ColorsInEshopDataTable() : base("ColorsInEshop", "MarketID StyleID ColorID Name NameLKey ColorSeri:int CreateDate:DateTime FittingRoom MouseOver IsNew", "MarketID StyleID ColorID") { }
            /// <summary>
            /// Arguments follow the key order: MarketID, StyleID, ColorID.
            /// </summary>
            public ColorsInEshopRow FindByMarketIDStyleIDColorID(string marketID, string styleID, string colorID) { return FindRow(marketID, styleID, colorID); }
        }

        public class ColorsInEshopRow : EntityRow
        {
            internal ColorsInEshopRow(DataRowBuilder builder) : base(builder) { }
            public string StyleID { get { return Get<string>("StyleID"); } set { this["StyleID"] = value; } }
            public string ColorID { get { return Get<string>("ColorID"); } set { this["ColorID"] = value; } }
            public string Name { get { return Get<string>("Name"); } set { this["Name"] = value; } }
            public string NameLKey { get { return Get<string>("NameLKey"); } set { this["NameLKey"] = value; } }
            public int ColorSeri { get { return Get<int>("ColorSeri"); } set { this["ColorSeri"] = value; } }
            /// <summary>
            /// The adapter's date-range query compares this column with whole days. It covers from
            /// the start of fromDate's day up to, but not including, the day after toDate. For
            /// example, a call with fromDate at 15:00 on day D and toDate at 09:00 on day E covers
            /// all of D through the end of E.
            /// </summary>
            public DateTime CreateDate { get { return Get<DateTime>("CreateDate"); } set { this["CreateDate"] = value; } }
            public string FittingRoom { get { return Get<string>("FittingRoom"); } set { this["FittingRoom"] = value; } }
            public string MouseOver { get { return Get<string>("MouseOver"); } set { this["MouseOver"] = value; } }
            public string IsNew { get { return Get<string>("IsNew"); } set { this["IsNew"] = value; } }
            /// <summary>
            /// MouseOver may be DBNull until ColorsInEshopTableAdapter.SaveMouseOver writes it for
            /// one market, style and colour.
            /// </summary>
            public bool IsMouseOverNull() { return IsNull("MouseOver"); }
            /// <summary>
            /// Finds the parent style through FK_StyleInEshop_ColorsInEshop on StyleID alone.
            /// </summary>
            public StyleInEshopRow StyleInEshopRow { get { return (StyleInEshopRow)GetParentRow("FK_StyleInEshop_ColorsInEshop"); } }
        }

        /// <summary>系统中的颜色 (各语言)</summary>
        public class ColorsInTigerSystemDataTable : EntityTable<ColorsInTigerSystemRow>
        {
            /// <summary>
            /// No key list is passed, so this table has no FindBy method. Rows hold a LocalName per
            /// style, colour and int LangID, and the adapter can limit them to one language.
            /// </summary>
            public ColorsInTigerSystemDataTable() : base("ColorsInTigerSystem", "StyleID ColorID LangID:int LocalName") { }
        }

        public class ColorsInTigerSystemRow : EntityRow
        {
            internal ColorsInTigerSystemRow(DataRowBuilder builder) : base(builder) { }
            public string LocalName { get { return Get<string>("LocalName"); } set { this["LocalName"] = value; } }
        }

        /// <summary>款式颜色的缺省类别</summary>
        public class DefaultCategoryDataTable : EntityTable<DefaultCategoryRow>
        {
            /// <summary>
            /// Keyed on node category, category, style and colour. One style and colour pair can
            /// appear under several node categories, each with its own sequence numbers.
            /// </summary>
            public DefaultCategoryDataTable() : base("DefaultCategory", "MarketID NodeCategoryID CategoryID CategoryName CategorySequence:int StyleID ColorID DefaultColor StyleSequence:int StyleColorSequence:int Type:int", "NodeCategoryID CategoryID StyleID ColorID") { }
        }

        public class DefaultCategoryRow : EntityRow
        {
            internal DefaultCategoryRow(DataRowBuilder builder) : base(builder) { }
            public string CategoryID { get { return Get<string>("CategoryID"); } set { this["CategoryID"] = value; } }
            public string CategoryName { get { return Get<string>("CategoryName"); } set { this["CategoryName"] = value; } }
            public int CategorySequence { get { return Get<int>("CategorySequence"); } set { this["CategorySequence"] = value; } }
            public string DefaultColor { get { return Get<string>("DefaultColor"); } set { this["DefaultColor"] = value; } }
            public int StyleColorSequence { get { return Get<int>("StyleColorSequence"); } set { this["StyleColorSequence"] = value; } }
            public int StyleSequence { get { return Get<int>("StyleSequence"); } set { this["StyleSequence"] = value; } }
            public int Type { get { return Get<int>("Type"); } set { this["Type"] = value; } }
        }

        /// <summary>推荐商品 (按客户资料排名)</summary>
        public class FavorDataTable : EntityTable<FavorRow>
        {
            /// <summary>
            /// Place is a short and CityID an int, and no key list is passed. The adapter queries
            /// treat Sex '' and CityID 0 as matching every customer, so such rows come back
            /// together with the profile-specific ones.
            /// </summary>
            public FavorDataTable() : base("Favor", "MarketID StyleID ColorID Place:short Rank:int Sex CityID:int") { }
        }

        public class FavorRow : EntityRow
        {
            internal FavorRow(DataRowBuilder builder) : base(builder) { }
            public string StyleID { get { return Get<string>("StyleID"); } set { this["StyleID"] = value; } }
            public string ColorID { get { return Get<string>("ColorID"); } set { this["ColorID"] = value; } }
            /// <summary>
            /// Place is read as a short, matching the ':short' type in the table spec.
            /// GetDataBySearchKeyWord selects NULL for Place, so rows from that query carry DBNull
            /// here.
            /// </summary>
            public short Place { get { return Get<short>("Place"); } set { this["Place"] = value; } }
            /// <summary>
            /// Rank is the column the adapter queries sort on. Rows made by GetDataBySearchKeyWord
            /// all have Rank 0, so their order comes from the database.
            /// </summary>
            public int Rank { get { return Get<int>("Rank"); } set { this["Rank"] = value; } }
            /// <summary>
            /// Finds the ColorsInEshop parent through StyleID and ColorID only.
            /// </summary>
            public ColorsInEshopRow ColorsInEshopRowParent { get { return (ColorsInEshopRow)GetParentRow("FK_ColorsInEshop_Favor"); } }
        }

        /// <summary>版型明细</summary>
        public class FitDetailDataTable : EntityTable<FitDetailRow>
        {
            /// <summary>
            /// ID is the int key that UpdateFitDetail targets. FitID uses the same int type as
            /// FitMaster.ID, and DetailKey uses the same int type as FitDetailItemMaster's key, but
            /// no relation links them here.
            /// </summary>
            public FitDetailDataTable() : base("FitDetail", "ID:int FitID:int Key SizeID Value DetailKey:int", "ID") { }
        }

        public class FitDetailRow : EntityRow
        {
            internal FitDetailRow(DataRowBuilder builder) : base(builder) { }
            public int ID { get { return Get<int>("ID"); } set { this["ID"] = value; } }
            /// <summary>
            /// The row exposes the Key column by name. In SQL the name must be quoted, which
            /// UpdateFitDetail does with backticks.
            /// </summary>
            public string Key { get { return Get<string>("Key"); } set { this["Key"] = value; } }
            public string SizeID { get { return Get<string>("SizeID"); } set { this["SizeID"] = value; } }
            public string Value { get { return Get<string>("Value"); } set { this["Value"] = value; } }
            public int DetailKey { get { return Get<int>("DetailKey"); } set { this["DetailKey"] = value; } }
        }

        /// <summary>版型明细项目</summary>
        public class FitDetailItemMasterDataTable : EntityTable<FitDetailItemMasterRow>
        {
            /// <summary>
            /// Holds one Name per int DetailKey. FindByDetailKey fetches the label for a FitDetail
            /// row's DetailKey, or null if it is absent.
            /// </summary>
            public FitDetailItemMasterDataTable() : base("FitDetailItemMaster", "DetailKey:int Name", "DetailKey") { }
            public FitDetailItemMasterRow FindByDetailKey(int detailKey) { return FindRow(detailKey); }
        }

        public class FitDetailItemMasterRow : EntityRow
        {
            internal FitDetailItemMasterRow(DataRowBuilder builder) : base(builder) { }
            public string Name { get { return Get<string>("Name"); } set { this["Name"] = value; } }
        }

        /// <summary>版型</summary>
        public class FitMasterDataTable : EntityTable<FitMasterRow>
        {
            /// <summary>
            /// ID is an int key. SaveFitMaster inserts only Name and returns LAST_INSERT_ID, the
            /// value the database generated on that same connection for the new row.
            /// </summary>
            public FitMasterDataTable() : base("FitMaster", "ID:int Name", "ID") { }
            /// <summary>
            /// Takes the int ID, the same value StyleFit.FitID holds for a style.
            /// </summary>
            public FitMasterRow FindByID(int id) { return FindRow(id); }
        }

        public class FitMasterRow : EntityRow
        {
            internal FitMasterRow(DataRowBuilder builder) : base(builder) { }
            public int ID { get { return Get<int>("ID"); } set { this["ID"] = value; } }
            public string Name { get { return Get<string>("Name"); } set { this["Name"] = value; } }
        }

        /// <summary>保留库存</summary>
        public class HoldingInventoryDataTable : EntityTable<HoldingInventoryRow>
        {
            /// <summary>
            /// Holds a Qty per market and SKU.
            /// ProductOnhandTableAdapter.GetDataByControllingInventory subtracts the SKU's summed
            /// Qty from its stock, with IFNULL making the sum 0 when there is no hold. For example,
            /// Onhand 5 with holds of 2 and 1 gives 2, and Onhand 2 with a hold of 3 gives -1.
            /// </summary>
            public HoldingInventoryDataTable() : base("HoldingInventory", "MarketID Skun Qty:int", "MarketID Skun") { }
        }

        public class HoldingInventoryRow : EntityRow
        {
            internal HoldingInventoryRow(DataRowBuilder builder) : base(builder) { }
        }

        /// <summary>热卖款式</summary>
        public class HotSaleStyleDataTable : EntityTable<HotSaleStyleRow>
        {
            /// <summary>
            /// Channel is an int and Level is read as a string. The adapter queries accept rows
            /// with Level '' for every level.
            /// </summary>
            public HotSaleStyleDataTable() : base("HotSaleStyle", "Channel:int StyleID ColorID Level Sequence:int") { }
        }

        public class HotSaleStyleRow : EntityRow
        {
            internal HotSaleStyleRow(DataRowBuilder builder) : base(builder) { }
        }

        /// <summary>系统各城市库存</summary>
        public class InventoryInTigerSystemDataTable : EntityTable<InventoryInTigerSystemRow>
        {
            /// <summary>
            /// No key list is passed. GetInventoryPriceByItemAndCity returns one row per ItemID
            /// after summing Qty and taking the highest Price.
            /// </summary>
            public InventoryInTigerSystemDataTable() : base("InventoryInTigerSystem", "ItemID CityID:int Qty:int Price:decimal") { }
        }

        public class InventoryInTigerSystemRow : EntityRow
        {
            internal InventoryInTigerSystemRow(DataRowBuilder builder) : base(builder) { }
        }

        /// <summary>知识库</summary>
        public class KnowledgeMasterDataTable : EntityTable<KnowledgeMasterRow>
        {
            /// <summary>
            /// KnowledgeID is an int key; StyleKnowledgeBase rows refer to it through their own int
            /// KnowledgeID.
            /// </summary>
            public KnowledgeMasterDataTable() : base("KnowledgeMaster", "KnowledgeID:int Title Content", "KnowledgeID") { }
            public KnowledgeMasterRow FindByKnowledgeID(int knowledgeID) { return FindRow(knowledgeID); }
        }

        public class KnowledgeMasterRow : EntityRow
        {
            internal KnowledgeMasterRow(DataRowBuilder builder) : base(builder) { }
        }

        /// <summary>搭配购买</summary>
        public class LoadAllBetterTogetherDataTable : EntityTable<LoadAllBetterTogetherRow>
        {
            /// <summary>
            /// Each row pairs a first style and colour (Style1, Color1) with a second (Style2,
            /// Color2). No key list is passed, and Sequence orders the pairs within a market.
            /// </summary>
            public LoadAllBetterTogetherDataTable() : base("LoadAllBetterTogether", "MarketID Style1 Color1 Style2 Color2 Sequence:int") { }
        }

        public class LoadAllBetterTogetherRow : EntityRow
        {
            internal LoadAllBetterTogetherRow(DataRowBuilder builder) : base(builder) { }
            public string Style2 { get { return Get<string>("Style2"); } set { this["Style2"] = value; } }
            public string Color2 { get { return Get<string>("Color2"); } set { this["Color2"] = value; } }
        }

        /// <summary>免运费客户</summary>
        public class NoTransferListDataTable : EntityTable<NoTransferListRow>
        {
            /// <summary>
            /// The single UserID column is also the key, so the whole record is simply that the
            /// user is listed.
            /// </summary>
            public NoTransferListDataTable() : base("NoTransferList", "UserID", "UserID") { }
        }

        public class NoTransferListRow : EntityRow
        {
            internal NoTransferListRow(DataRowBuilder builder) : base(builder) { }
        }

        /// <summary>旧尺码表</summary>
        public class OldSizeChartDataTable : EntityTable<OldSizeChartRow>
        {
            /// <summary>
            /// All columns are untyped and no key list is passed. This differs from SizeChart,
            /// whose MetricValue and BritishValue are decimals and which has a key.
            /// </summary>
            public OldSizeChartDataTable() : base("OldSizeChart", "StyleID Size Type MetricValue BritishValue") { }
        }

        public class OldSizeChartRow : EntityRow
        {
            internal OldSizeChartRow(DataRowBuilder builder) : base(builder) { }
        }

        /// <summary>套装折扣</summary>
        public class PackageDiscountDataTable : EntityTable<PackageDiscountRow>
        {
            /// <summary>
            /// Each brand, market, package and level has four fixed slots of style, decimal price
            /// and short discount. SavePackageDiscount writes all sixteen columns in this same
            /// order, so adding a slot means changing both.
            /// </summary>
            public PackageDiscountDataTable() : base("PackageDiscount", "BrandID MarketID PackageID LevelID StyleID1 Price1:decimal Discount1:short StyleID2 Price2:decimal Discount2:short StyleID3 Price3:decimal Discount3:short StyleID4 Price4:decimal Discount4:short", "BrandID MarketID PackageID LevelID") { }
        }

        public class PackageDiscountRow : EntityRow
        {
            internal PackageDiscountRow(DataRowBuilder builder) : base(builder) { }
        }

        /// <summary>套装图片</summary>
        public class PackagePhotoDataTable : EntityTable<PackagePhotoRow>
        {
            /// <summary>
            /// PhotoID is a Guid key, so FindByPhotoID takes a Guid. PackageID links a photo to its
            /// package only by value.
            /// </summary>
            public PackagePhotoDataTable() : base("PackagePhoto", "PhotoID:Guid PackageID Url", "PhotoID") { }
            public PackagePhotoRow FindByPhotoID(Guid photoID) { return FindRow(photoID); }
        }

        public class PackagePhotoRow : EntityRow
        {
            internal PackagePhotoRow(DataRowBuilder builder) : base(builder) { }
        }

        /// <summary>套装商品</summary>
        public class PackageProductDataTable : EntityTable<PackageProductRow>
        {
            /// <summary>
            /// No key list is passed, so the same package, style and colour can appear more than
            /// once.
            /// </summary>
            public PackageProductDataTable() : base("PackageProduct", "PackageID StyleID ColorID") { }
        }

        public class PackageProductRow : EntityRow
        {
            internal PackageProductRow(DataRowBuilder builder) : base(builder) { }
        }

        /// <summary>套装组引用</summary>
        public class PackageRefrenceDataTable : EntityTable<PackageRefrenceRow>
        {
            /// <summary>
            /// No key list is passed. The adapter keeps only rows whose PackageID belongs to a
            /// package of the requested market.
            /// </summary>
            public PackageRefrenceDataTable() : base("PackageRefrence", "PackageGroupID PackageID") { }
        }

        public class PackageRefrenceRow : EntityRow
        {
            internal PackageRefrenceRow(DataRowBuilder builder) : base(builder) { }
            public string PackageID { get { return Get<string>("PackageID"); } set { this["PackageID"] = value; } }
        }

        /// <summary>裤贴</summary>
        public class PantStickerDataTable : EntityTable<PantStickerRow>
        {
            /// <summary>
            /// Keyed on market plus style, so each style has at most one sticker value per market.
            /// </summary>
            public PantStickerDataTable() : base("PantSticker", "MarketID StyleID Sticker", "MarketID StyleID") { }
            public PantStickerRow FindByMarketIDStyleID(string marketID, string styleID) { return FindRow(marketID, styleID); }
        }

        public class PantStickerRow : EntityRow
        {
            internal PantStickerRow(DataRowBuilder builder) : base(builder) { }
        }

        /// <summary>赠品明细</summary>
        public class PremiumDetailDataTable : EntityTable<PremiumDetailRow>
        {
            /// <summary>
            /// Keyed on PremiumID (Guid) plus ProductID (string), which is why
            /// FindByPremiumIDProductID takes a Guid and then a string. DeletePremiumDetail in the
            /// adapter targets the same pair.
            /// </summary>
            public PremiumDetailDataTable() : base("PremiumDetail", "PremiumID:Guid ProductID StyleID ColorID SizeID Points:int", "PremiumID ProductID") { }
            public PremiumDetailRow FindByPremiumIDProductID(Guid premiumID, string productID) { return FindRow(premiumID, productID); }
        }

        public class PremiumDetailRow : EntityRow
        {
            internal PremiumDetailRow(DataRowBuilder builder) : base(builder) { }
            public string ProductID { get { return Get<string>("ProductID"); } set { this["ProductID"] = value; } }
            public string StyleID { get { return Get<string>("StyleID"); } set { this["StyleID"] = value; } }
            public string ColorID { get { return Get<string>("ColorID"); } set { this["ColorID"] = value; } }
            public string SizeID { get { return Get<string>("SizeID"); } set { this["SizeID"] = value; } }
            public int Points { get { return Get<int>("Points"); } set { this["Points"] = value; } }
        }

        /// <summary>赠品</summary>
        public class PremiumHeaderDataTable : EntityTable<PremiumHeaderRow>
        {
            /// <summary>
            /// StartDate and EndDate form a validity window that the adapter checks with NOW()
            /// BETWEEN, counting both ends. CleanSale is a bool queried as 1. Amount is the order
            /// threshold compared with &lt;= in GetPresentsByAmount.
            /// </summary>
            public PremiumHeaderDataTable() : base("PremiumHeader", "PremiumID:Guid MarketID Description Amount:decimal Level:int StartDate:DateTime EndDate:DateTime CleanSale:bool", "PremiumID") { }
            public PremiumHeaderRow FindByPremiumID(Guid premiumID) { return FindRow(premiumID); }
        }

        public class PremiumHeaderRow : EntityRow
        {
            internal PremiumHeaderRow(DataRowBuilder builder) : base(builder) { }
            public Guid PremiumID { get { return Get<Guid>("PremiumID"); } set { this["PremiumID"] = value; } }
            public string Description { get { return Get<string>("Description"); } set { this["Description"] = value; } }
            public decimal Amount { get { return Get<decimal>("Amount"); } set { this["Amount"] = value; } }
            public int Level { get { return Get<int>("Level"); } set { this["Level"] = value; } }
            /// <summary>
            /// Description may be DBNull; test it before reading the string property.
            /// </summary>
            public bool IsDescriptionNull() { return IsNull("Description"); }
        }

        /// <summary>价格</summary>
        public class PriceDataTable : EntityTable<PriceRow>
        {
            /// <summary>
            /// Keyed on StyleID, MarketID and UserLevelID. An empty UserLevelID is the base price
            /// and any other value is a member-level price, so one style can have a base row and
            /// one row per level in a market. Deleting a level price never removes the base row,
            /// because the delete also requires UserLevelID &lt;&gt; ''.
            /// </summary>
            public PriceDataTable() : base("Price", "StyleID MarketID UserLevelID OriPrice:decimal CurPrice:decimal WWSPrice:decimal AlipayPrice:decimal BackOrderPrice:decimal Point:int Promotion:int NoDiscount NoTransferCost", "StyleID MarketID UserLevelID") { }
            /// <summary>
            /// First tries the exact key with an empty level, which is the base price. If that is
            /// missing, it scans Rows and returns the first row with the same style and market,
            /// whatever its level, in row order. For example, with (S,M,'V1') and (S,M,'') it
            /// returns the '' row; with only (S,M,'V1') it returns that row; with no (S,M) rows it
            /// returns null.
            /// </summary>
            public PriceRow FindByStyleIDMarketID(string styleID, string marketID) { return FindRow(styleID, marketID, "") ?? Rows.Cast<PriceRow>().FirstOrDefault(r => r.StyleID == styleID && r.MarketID == marketID); }
        }

        public class PriceRow : EntityRow
        {
            internal PriceRow(DataRowBuilder builder) : base(builder) { }
            public string StyleID { get { return Get<string>("StyleID"); } set { this["StyleID"] = value; } }
            public string MarketID { get { return Get<string>("MarketID"); } set { this["MarketID"] = value; } }
            public decimal OriPrice { get { return Get<decimal>("OriPrice"); } set { this["OriPrice"] = value; } }
            /// <summary>
            /// A level-price row is written as a copy of the base row for the same style and
            /// market, with UserLevelID set and CurPrice replaced. Its other prices equal the base
            /// row's at the time of writing, and nothing is written when there is no base row.
            /// </summary>
            public decimal CurPrice { get { return Get<decimal>("CurPrice"); } set { this["CurPrice"] = value; } }
            public decimal WWSPrice { get { return Get<decimal>("WWSPrice"); } set { this["WWSPrice"] = value; } }
            public decimal AlipayPrice { get { return Get<decimal>("AlipayPrice"); } set { this["AlipayPrice"] = value; } }
            public decimal BackOrderPrice { get { return Get<decimal>("BackOrderPrice"); } set { this["BackOrderPrice"] = value; } }
            public int Point { get { return Get<int>("Point"); } set { this["Point"] = value; } }
            public int Promotion { get { return Get<int>("Promotion"); } set { this["Promotion"] = value; } }
            public string NoDiscount { get { return Get<string>("NoDiscount"); } set { this["NoDiscount"] = value; } }
            public string NoTransferCost { get { return Get<string>("NoTransferCost"); } set { this["NoTransferCost"] = value; } }
            /// <summary>
            /// Promotion may be DBNull; test before reading the int property.
            /// </summary>
            public bool IsPromotionNull() { return IsNull("Promotion"); }
        }

        /// <summary>买了还买</summary>
        public class ProductAlsoLikeDataTable : EntityTable<ProductAlsoLikeRow>
        {
            /// <summary>
            /// No key list is passed. GetDataByID accepts rows whose ColorID or CategoryID is '' as
            /// matching any colour or category, so general and specific suggestions come back
            /// together.
            /// </summary>
            public ProductAlsoLikeDataTable() : base("ProductAlsoLike", "BrandID MarketID StyleID ColorID CategoryID AlsoStyleID AlsoColorID Sequence:int") { }
        }

        public class ProductAlsoLikeRow : EntityRow
        {
            internal ProductAlsoLikeRow(DataRowBuilder builder) : base(builder) { }
        }

        /// <summary>商品属性</summary>
        public class ProductAttributeDataTable : EntityTable<ProductAttributeRow>
        {
            /// <summary>
            /// Attribute is an int of the same type as ProductAttributeMaster's key. No key list is
            /// passed, so a style may carry several attributes.
            /// </summary>
            public ProductAttributeDataTable() : base("ProductAttribute", "MarketID StyleID Attribute:int") { }
        }

        public class ProductAttributeRow : EntityRow
        {
            internal ProductAttributeRow(DataRowBuilder builder) : base(builder) { }
            public int Attribute { get { return Get<int>("Attribute"); } set { this["Attribute"] = value; } }
        }

        /// <summary>商品属性定义</summary>
        public class ProductAttributeMasterDataTable : EntityTable<ProductAttributeMasterRow>
        {
            /// <summary>
            /// Attribute is the int key that names each attribute.
            /// </summary>
            public ProductAttributeMasterDataTable() : base("ProductAttributeMaster", "Attribute:int Name", "Attribute") { }
        }

        public class ProductAttributeMasterRow : EntityRow
        {
            internal ProductAttributeMasterRow(DataRowBuilder builder) : base(builder) { }
        }

        /// <summary>款式所属类别</summary>
        public class ProductCategoryInEshopDataTable : EntityTable<ProductCategoryInEshopRow>
        {
            /// <summary>
            /// Keyed on category plus style, so a style is listed once per category. MarketID is
            /// stored but not keyed, and FindByCategoryIDStyleID takes the two key values in that
            /// order.
            /// </summary>
            public ProductCategoryInEshopDataTable() : base("ProductCategoryInEshop", "CategoryID StyleID MarketID Sequence:int", "CategoryID StyleID") { }
            public ProductCategoryInEshopRow FindByCategoryIDStyleID(string categoryID, string styleID) { return FindRow(categoryID, styleID); }
        }

        public class ProductCategoryInEshopRow : EntityRow
        {
            internal ProductCategoryInEshopRow(DataRowBuilder builder) : base(builder) { }
            public string CategoryID { get { return Get<string>("CategoryID"); } set { this["CategoryID"] = value; } }
            public string StyleID { get { return Get<string>("StyleID"); } set { this["StyleID"] = value; } }
            /// <summary>
            /// Finds the owning Category row through FK_Category_ProductCategoryInEshop on
            /// CategoryID.
            /// </summary>
            public CategoryRow CategoryRow { get { return (CategoryRow)GetParentRow("FK_Category_ProductCategoryInEshop"); } }
        }

        /// <summary>类别的商品组</summary>
        public class ProductGroupInEshopDataTable : EntityTable<ProductGroupInEshopRow>
        {
            /// <summary>
            /// Every column is part of the key, so a row only records that a product group belongs
            /// to a category in a market.
            /// </summary>
            public ProductGroupInEshopDataTable() : base("ProductGroupInEshop", "MarketID CategoryID ProductGroupID", "MarketID CategoryID ProductGroupID") { }
        }

        public class ProductGroupInEshopRow : EntityRow
        {
            internal ProductGroupInEshopRow(DataRowBuilder builder) : base(builder) { }
            public string ProductGroupID { get { return Get<string>("ProductGroupID"); } set { this["ProductGroupID"] = value; } }
        }

        /// <summary>商品图片</summary>
        public class ProductImageKeyDataTable : EntityTable<ProductImageKeyRow>
        {
            /// <summary>
            /// Keyed on style, colour and view; MarketID is stored but not part of the key.
            /// FittingPhoto is read as a string, and FillByFittingPhoto keeps rows where it is
            /// neither NULL nor empty.
            /// </summary>
            public ProductImageKeyDataTable() : base("ProductImageKey", "MarketID StyleID ColorID View ImageKey FittingPhoto", "StyleID ColorID View") { }
            public ProductImageKeyRow FindByStyleIDColorIDView(string styleID, string colorID, string view) { return FindRow(styleID, colorID, view); }
        }

        public class ProductImageKeyRow : EntityRow
        {
            internal ProductImageKeyRow(DataRowBuilder builder) : base(builder) { }
        }

        /// <summary>菜单组</summary>
        public class ProductMenuGroupDataTable : EntityTable<ProductMenuGroupRow>
        {
            /// <summary>
            /// No key list is passed. The adapter returns groups ordered by ColIndex and then
            /// RowIndex, which fixes their layout.
            /// </summary>
            public ProductMenuGroupDataTable() : base("ProductMenuGroup", "MarketID TagID GroupID ColIndex:int RowIndex:int Name") { }
        }

        public class ProductMenuGroupRow : EntityRow
        {
            internal ProductMenuGroupRow(DataRowBuilder builder) : base(builder) { }
            public string GroupID { get { return Get<string>("GroupID"); } set { this["GroupID"] = value; } }
            public int RowIndex { get { return Get<int>("RowIndex"); } set { this["RowIndex"] = value; } }
            public string TagID { get { return Get<string>("TagID"); } set { this["TagID"] = value; } }
        }

        /// <summary>商品库存</summary>
        public class ProductOnhandDataTable : EntityTable<ProductOnhandRow>
        {
            /// <summary>
            /// Keyed on market, style, colour and size. The adapter queries build a SKU by joining
            /// StyleID, ColorID and SizeID, and SplitedProduct and HoldingInventory rows are
            /// compared against that SKU.
            /// </summary>
            public ProductOnhandDataTable() : base("ProductOnhand", "MarketID StyleID ColorID SizeID Onhand:int", "MarketID StyleID ColorID SizeID") { }
            public ProductOnhandRow FindByMarketIDStyleIDColorIDSizeID(string marketID, string styleID, string colorID, string sizeID) { return FindRow(marketID, styleID, colorID, sizeID); }
        }

        public class ProductOnhandRow : EntityRow
        {
            internal ProductOnhandRow(DataRowBuilder builder) : base(builder) { }
            public string ColorID { get { return Get<string>("ColorID"); } set { this["ColorID"] = value; } }
            /// <summary>
            /// Onhand is an int. Rows from GetDataByControllingInventory hold stock minus held
            /// quantity here rather than the stored figure.
            /// </summary>
            public int Onhand { get { return Get<int>("Onhand"); } set { this["Onhand"] = value; } }
        }

        /// <summary>套装</summary>
        public class ProductPackageDataTable : EntityTable<ProductPackageRow>
        {
            /// <summary>
            /// PackagePrice and Level have no suffix and are read as strings, while Type is an int.
            /// ProductPackageGroup links the package to its group through
            /// FK_ProductPackageGroup_ProductPackage.
            /// </summary>
            public ProductPackageDataTable() : base("ProductPackage", "PackageID MarketID ProductPackageGroup Description PackagePrice Level Type:int CreateDate:DateTime", "PackageID") { }
            public ProductPackageRow FindByPackageID(string packageID) { return FindRow(packageID); }
        }

        public class ProductPackageRow : EntityRow
        {
            internal ProductPackageRow(DataRowBuilder builder) : base(builder) { }
            public string PackageID { get { return Get<string>("PackageID"); } set { this["PackageID"] = value; } }
            public string ProductPackageGroup { get { return Get<string>("ProductPackageGroup"); } set { this["ProductPackageGroup"] = value; } }
            public string Description { get { return Get<string>("Description"); } set { this["Description"] = value; } }
            public string PackagePrice { get { return Get<string>("PackagePrice"); } set { this["PackagePrice"] = value; } }
            public string Level { get { return Get<string>("Level"); } set { this["Level"] = value; } }
            public int Type { get { return Get<int>("Type"); } set { this["Type"] = value; } }
            /// <summary>
            /// PackagePrice may be DBNull; test before reading the string property.
            /// </summary>
            public bool IsPackagePriceNull() { return IsNull("PackagePrice"); }
            /// <summary>
            /// Finds this package's group through the ProductPackageGroup column.
            /// </summary>
            public ProductPackageGroupRow ProductPackageGroupRow { get { return (ProductPackageGroupRow)GetParentRow("FK_ProductPackageGroup_ProductPackage"); } }
            /// <summary>
            /// Lists this package's detail lines. Only details loaded into the same set appear, so
            /// an inventory-filtered detail query gives a shorter list than the IgnoreInventory
            /// one.
            /// </summary>
            public ProductPackageDetailRow[] GetProductPackageDetailRows() { return Array.ConvertAll(GetChildRows("FK_ProductPackage_ProductPackageDetail"), r => (ProductPackageDetailRow)r); }
        }

        /// <summary>套装明细</summary>
        public class ProductPackageDetailDataTable : EntityTable<ProductPackageDetailRow>
        {
            /// <summary>
            /// Keyed on package, style and colour, with an int Qty for each line.
            /// </summary>
            public ProductPackageDetailDataTable() : base("ProductPackageDetail", "PackageID StyleID ColorID Qty:int", "PackageID StyleID ColorID") { }
        }

        public class ProductPackageDetailRow : EntityRow
        {
            internal ProductPackageDetailRow(DataRowBuilder builder) : base(builder) { }
            public string PackageID { get { return Get<string>("PackageID"); } set { this["PackageID"] = value; } }
            public string StyleID { get { return Get<string>("StyleID"); } set { this["StyleID"] = value; } }
            public string ColorID { get { return Get<string>("ColorID"); } set { this["ColorID"] = value; } }
        }

        /// <summary>套装组</summary>
        public class ProductPackageGroupDataTable : EntityTable<ProductPackageGroupRow>
        {
            /// <summary>
            /// The key column carries the table's own name. Filter is read as a string and Type as
            /// an int.
            /// </summary>
            public ProductPackageGroupDataTable() : base("ProductPackageGroup", "ProductPackageGroup MarketID Filter Type:int CreateDate:DateTime", "ProductPackageGroup") { }
            public ProductPackageGroupRow FindByProductPackageGroup(string productPackageGroup) { return FindRow(productPackageGroup); }
        }

        public class ProductPackageGroupRow : EntityRow
        {
            internal ProductPackageGroupRow(DataRowBuilder builder) : base(builder) { }
            public string ProductPackageGroup { get { return Get<string>("ProductPackageGroup"); } set { this["ProductPackageGroup"] = value; } }
            public string Filter { get { return Get<string>("Filter"); } set { this["Filter"] = value; } }
            public int Type { get { return Get<int>("Type"); } set { this["Type"] = value; } }
        }

        /// <summary>各地区收货时间</summary>
        public class ProductReceiveTimeDataTable : EntityTable<ProductReceiveTimeRow>
        {
            public ProductReceiveTimeDataTable() : base("ProductReceiveTime", "StyleID Region Days:int") { }
        }

        public class ProductReceiveTimeRow : EntityRow
        {
            internal ProductReceiveTimeRow(DataRowBuilder builder) : base(builder) { }
        }

        /// <summary>商品 SKU</summary>
        public class ProductSkunDataTable : EntityTable<ProductSkunRow>
        {
            /// <summary>
            /// ProductID is the only key, and the adapter queries treat it as the SKU that
            /// SplitedProduct columns hold. Barcode is a column without a row property and is used
            /// only in GetDataByBarcode's WHERE clause.
            /// </summary>
            public ProductSkunDataTable() : base("ProductSkun", "ProductID StyleID ColorID SizeID Barcode", "ProductID") { }
            /// <summary>
            /// This is a plain property, not in the column list, so it is not read from or written
            /// to the database with the rows. It holds whatever a caller sets on this table
            /// instance and is false until set.
            /// </summary>
            public bool ExistsInEshop { get; set; }
            /// <summary>
            /// NewRow creates a row with this table's columns but does not attach it. Fill its
            /// columns, then pass it to AddProductSkunRow to put it into Rows.
            /// </summary>
            public ProductSkunRow NewProductSkunRow() { return (ProductSkunRow)NewRow(); }
            /// <summary>
            /// Adding the row attaches it to Rows. Until then it is not part of the table, its
            /// relations or any update.
            /// </summary>
            public void AddProductSkunRow(ProductSkunRow row) { Rows.Add(row); }
        }

        public class ProductSkunRow : EntityRow
        {
            internal ProductSkunRow(DataRowBuilder builder) : base(builder) { }
            public string ProductID { get { return Get<string>("ProductID"); } set { this["ProductID"] = value; } }
            public string StyleID { get { return Get<string>("StyleID"); } set { this["StyleID"] = value; } }
            public string ColorID { get { return Get<string>("ColorID"); } set { this["ColorID"] = value; } }
            public string SizeID { get { return Get<string>("SizeID"); } set { this["SizeID"] = value; } }
            /// <summary>
            /// Each ...Parent accessor follows one of the relations that end at ProductSkun in the
            /// ProductDS constructor. A parent is only found when its table was loaded into the
            /// same ProductDS.
            /// </summary>
            public ColorsInEshopRow ColorsInEshopRowParent { get { return (ColorsInEshopRow)GetParentRow("FK_ColorsInEshop_ProductSkun"); } }
            public ColorsInTigerSystemRow ColorsInTigerSystemRowParent { get { return (ColorsInTigerSystemRow)GetParentRow("FK_ColorsInTigerSystem_ProductSkun"); } }
            public SizesInEshopRow SizesInEshopRowParent { get { return (SizesInEshopRow)GetParentRow("FK_SizesInEshop_ProductSkun"); } }
            public SizesInTigerSystemRow SizesInTigerSystemRowParent { get { return (SizesInTigerSystemRow)GetParentRow("FK_SizesInTigerSystem_ProductSkun"); } }
            public StyleDescripstionInTigerSystemRow StyleDescripstionInTigerSystemRow { get { return (StyleDescripstionInTigerSystemRow)GetParentRow("FK_StyleDescripstionInTigerSystem_ProductSkun"); } }
            public StyleInEshopRow StyleInEshopRow { get { return (StyleInEshopRow)GetParentRow("FK_StyleInEshop_ProductSkun"); } }
        }

        /// <summary>商品重量运费</summary>
        public class ProductWegtcostDataTable : EntityTable<ProductWegtcostRow>
        {
            /// <summary>
            /// Weight and Cost are decimals, and no key list is passed. The adapter returns all
            /// rows for one market and style.
            /// </summary>
            public ProductWegtcostDataTable() : base("ProductWegtcost", "MarketID StyleID Weight:decimal Cost:decimal") { }
        }

        public class ProductWegtcostRow : EntityRow
        {
            internal ProductWegtcostRow(DataRowBuilder builder) : base(builder) { }
        }

        /// <summary>搜索关键字</summary>
        public class SearchResultDataTable : EntityTable<SearchResultRow>
        {
            /// <summary>
            /// No key list is passed. The adapter sorts keywords by ResultCount, largest first.
            /// </summary>
            public SearchResultDataTable() : base("SearchResult", "Keyword ResultCount:int") { }
        }

        public class SearchResultRow : EntityRow
        {
            internal SearchResultRow(DataRowBuilder builder) : base(builder) { }
            public string Keyword { get { return Get<string>("Keyword"); } set { this["Keyword"] = value; } }
            public int ResultCount { get { return Get<int>("ResultCount"); } set { this["ResultCount"] = value; } }
        }

        /// <summary>货架库存</summary>
        public class ShelfProductOnhandDataTable : EntityTable<ShelfProductOnhandRow>
        {
            /// <summary>
            /// No key list is passed, so a SKU may appear in several rows. GetShelfProductOnHand
            /// adds those rows together and drops SKUs whose sum is not above zero.
            /// GetDataBySqlitStyle reports stock held under each OriginalSku under its PresentSku,
            /// taking the style's first 11 characters, then 2 for colour and 2 for size.
            /// </summary>
            public ShelfProductOnhandDataTable() : base("ShelfProductOnhand", "StyleID ColorID SizeID Onhand:int") { }
        }

        public class ShelfProductOnhandRow : EntityRow
        {
            internal ShelfProductOnhandRow(DataRowBuilder builder) : base(builder) { }
        }

        /// <summary>相似款式</summary>
        public class SimilarStyleDataTable : EntityTable<SimilarStyleRow>
        {
            /// <summary>
            /// No key list is passed. Each row points from Style1 to a similar Style2 and Color2,
            /// and Order is an int column.
            /// </summary>
            public SimilarStyleDataTable() : base("SimilarStyle", "MarketID Style1 Style2 Color2 Order:int") { }
        }

        public class SimilarStyleRow : EntityRow
        {
            internal SimilarStyleRow(DataRowBuilder builder) : base(builder) { }
            public string Style2 { get { return Get<string>("Style2"); } set { this["Style2"] = value; } }
            public string Color2 { get { return Get<string>("Color2"); } set { this["Color2"] = value; } }
        }

        /// <summary>尺码表</summary>
        public class SizeChartDataTable : EntityTable<SizeChartRow>
        {
            /// <summary>
            /// Keyed on style, size and type. Size and Type are read as strings, while the two
            /// values are decimals. GetRealDataByStyleID drops rows where both values are NULL or
            /// 0.
            /// </summary>
            public SizeChartDataTable() : base("SizeChart", "StyleID Size Type MetricValue:decimal BritishValue:decimal Sequence:int", "StyleID Size Type") { }
            /// <summary>
            /// Takes the three key parts in key order: style, size, then type.
            /// </summary>
            public SizeChartRow FindByStyleIDSizeType(string styleID, string size, string type) { return FindRow(styleID, size, type); }
        }

        public class SizeChartRow : EntityRow
        {
            internal SizeChartRow(DataRowBuilder builder) : base(builder) { }
            public string StyleID { get { return Get<string>("StyleID"); } set { this["StyleID"] = value; } }
            public string Size { get { return Get<string>("Size"); } set { this["Size"] = value; } }
            public string Type { get { return Get<string>("Type"); } set { this["Type"] = value; } }
            /// <summary>
            /// The adapter treats MetricValue and BritishValue as NULL-or-zero when filtering. A
            /// row with metric 0 and British 2.5 counts as real, while 0 and NULL does not.
            /// </summary>
            public decimal MetricValue { get { return Get<decimal>("MetricValue"); } set { this["MetricValue"] = value; } }
            public decimal BritishValue { get { return Get<decimal>("BritishValue"); } set { this["BritishValue"] = value; } }
            public int Sequence { get { return Get<int>("Sequence"); } set { this["Sequence"] = value; } }
        }

        /// <summary>网店的款式尺码</summary>
        public class SizesInEshopDataTable : EntityTable<SizesInEshopRow>
        {
            /// <summary>
            /// Keyed on style plus size. SaveSizesInEshop uses INSERT IGNORE, so writing a pair
            /// that already exists leaves the row as it is and reports 0 rows.
            /// </summary>
            public SizesInEshopDataTable() : base("SizesInEshop", "StyleID SizeID Name NameLKey Sequence:int", "StyleID SizeID") { }
            public SizesInEshopRow FindByStyleIDSizeID(string styleID, string sizeID) { return FindRow(styleID, sizeID); }
        }

        public class SizesInEshopRow : EntityRow
        {
            internal SizesInEshopRow(DataRowBuilder builder) : base(builder) { }
            public string SizeID { get { return Get<string>("SizeID"); } set { this["SizeID"] = value; } }
            public string Name { get { return Get<string>("Name"); } set { this["Name"] = value; } }
            public string NameLKey { get { return Get<string>("NameLKey"); } set { this["NameLKey"] = value; } }
        }

        /// <summary>系统中的尺码 (各语言)</summary>
        public class SizesInTigerSystemDataTable : EntityTable<SizesInTigerSystemRow>
        {
            /// <summary>
            /// No key list is passed. Rows hold one Name per style, size and int LangID.
            /// </summary>
            public SizesInTigerSystemDataTable() : base("SizesInTigerSystem", "StyleID SizeID LangID:int Name") { }
        }

        public class SizesInTigerSystemRow : EntityRow
        {
            internal SizesInTigerSystemRow(DataRowBuilder builder) : base(builder) { }
            public string Name { get { return Get<string>("Name"); } set { this["Name"] = value; } }
        }

        /// <summary>拆分的商品</summary>
        public class SplitedProductDataTable : EntityTable<SplitedProductRow>
        {
            /// <summary>
            /// OriginalSku is the key and PresentSku is the SKU it was split into. Stock queries
            /// take the first 11 characters of a SKU as the style, characters 12–13 as the colour
            /// and 14–15 as the size. For example, ProductOnhand stock of 3 under a PresentSku and
            /// 2 under its OriginalSku merge into one row of 5 under OriginalSku.
            /// </summary>
            public SplitedProductDataTable() : base("SplitedProduct", "OriginalSku PresentSku StyleID SplitedStyleID", "OriginalSku") { }
            public SplitedProductRow FindByOriginalSku(string originalSku) { return FindRow(originalSku); }
        }

        public class SplitedProductRow : EntityRow
        {
            internal SplitedProductRow(DataRowBuilder builder) : base(builder) { }
            /// <summary>
            /// When ProductSkunTableAdapter is given a SKU equal to a row's PresentSku, it returns
            /// the ProductSkun row for that row's OriginalSku instead. Any other SKU returns its
            /// own row.
            /// </summary>
            public string PresentSku { get { return Get<string>("PresentSku"); } set { this["PresentSku"] = value; } }
        }

        /// <summary>款式</summary>
        public class StyleDataTable : EntityTable<StyleRow>
        {
            /// <summary>
            /// StyleID is the key. MarketID and Name have no row properties.
            /// </summary>
            public StyleDataTable() : base("Style", "StyleID MarketID Name", "StyleID") { }
        }

        public class StyleRow : EntityRow
        {
            internal StyleRow(DataRowBuilder builder) : base(builder) { }
        }

        /// <summary>款式属性</summary>
        public class StyleAttributeDataTable : EntityTable<StyleAttributeRow>
        {
            /// <summary>
            /// StyleID is the key, Place is a short, and Brand, Category and Gender are read as
            /// strings.
            /// </summary>
            public StyleAttributeDataTable() : base("StyleAttribute", "StyleID Brand Category Gender Place:short", "StyleID") { }
            public StyleAttributeRow FindByStyleID(string styleID) { return FindRow(styleID); }
        }

        public class StyleAttributeRow : EntityRow
        {
            internal StyleAttributeRow(DataRowBuilder builder) : base(builder) { }
            public string StyleID { get { return Get<string>("StyleID"); } set { this["StyleID"] = value; } }
            public string Brand { get { return Get<string>("Brand"); } set { this["Brand"] = value; } }
            public string Category { get { return Get<string>("Category"); } set { this["Category"] = value; } }
            /// <summary>
            /// The tag filter in FavorTableAdapter upper-cases Gender and maps MEN to 1, WOMEN to
            /// 2, UNISEX to 3, BOY to 4, GIRL to 8 and anything else to 0, then ANDs that with the
            /// tag. A tag of 3 admits men, women and unisex styles. A tag of 4 admits only BOY,
            /// since 4 AND 3 is 0.
            /// </summary>
            public string Gender { get { return Get<string>("Gender"); } set { this["Gender"] = value; } }
            public short Place { get { return Get<short>("Place"); } set { this["Place"] = value; } }
            /// <summary>
            /// Gender may be DBNull. In the tag filter, NULL falls to the ELSE branch, becomes 0,
            /// and matches no tag.
            /// </summary>
            public bool IsGenderNull() { return IsNull("Gender"); }
        }

        /// <summary>款式颜色信息</summary>
        public class StyleColorInfoDataTable : EntityTable<StyleColorInfoRow>
        {
            /// <summary>
            /// No adapter reads this from a table of the same name. Both queries build these
            /// columns from ColorsInEshop, base-price Price rows and summed ProductOnhand. Price is
            /// DBNull when a colour has no base price row.
            /// </summary>
            public StyleColorInfoDataTable() : base("StyleColorInfo", "MarketID CategoryID StyleID ColorID Name Price:decimal Onhand:int") { }
        }

        public class StyleColorInfoRow : EntityRow
        {
            internal StyleColorInfoRow(DataRowBuilder builder) : base(builder) { }
        }

        /// <summary>系统中的款式描述</summary>
        public class StyleDescripstionInTigerSystemDataTable : EntityTable<StyleDescripstionInTigerSystemRow>
        {
            /// <summary>
            /// Keyed on StyleID alone, although the adapter filters on market too, so at most one
            /// description per style can be held here.
            /// </summary>
            public StyleDescripstionInTigerSystemDataTable() : base("StyleDescripstionInTigerSystem", "StyleID MarketID LocalName", "StyleID") { }
        }

        public class StyleDescripstionInTigerSystemRow : EntityRow
        {
            internal StyleDescripstionInTigerSystemRow(DataRowBuilder builder) : base(builder) { }
            public string LocalName { get { return Get<string>("LocalName"); } set { this["LocalName"] = value; } }
        }

        /// <summary>款式版型</summary>
        public class StyleFitDataTable : EntityTable<StyleFitRow>
        {
            /// <summary>
            /// Keyed on StyleID, so this table holds at most one fit per style. DeleteStyleFit
            /// removes every stored row for that style.
            /// </summary>
            public StyleFitDataTable() : base("StyleFit", "StyleID FitID:int", "StyleID") { }
            public StyleFitRow FindByStyleID(string styleID) { return FindRow(styleID); }
        }

        public class StyleFitRow : EntityRow
        {
            internal StyleFitRow(DataRowBuilder builder) : base(builder) { }
            public int FitID { get { return Get<int>("FitID"); } set { this["FitID"] = value; } }
            /// <summary>
            /// Finds the FitMaster row whose int ID equals this row's FitID, through
            /// FK_FitMaster_StyleFit.
            /// </summary>
            public FitMasterRow FitMasterRow { get { return (FitMasterRow)GetParentRow("FK_FitMaster_StyleFit"); } }
        }

        /// <summary>网店的款式</summary>
        public class StyleInEshopDataTable : EntityTable<StyleInEshopRow>
        {
            /// <summary>
            /// StyleID is the key and Display is an int whose lowest bit the adapter tests for
            /// active styles. DBStyle, when not NULL, is the ID that GetDBStyleByEshopStyle returns
            /// instead of StyleID. IFNULL does not replace an empty DBStyle string.
            /// </summary>
            public StyleInEshopDataTable() : base("StyleInEshop", "StyleID MarketID DBStyle Name NameLKey Description DescriptionLKey DefaultColor Display:int CreateDate:DateTime", "StyleID") { }
            public StyleInEshopRow FindByStyleID(string styleID) { return FindRow(styleID); }
        }

        public class StyleInEshopRow : EntityRow
        {
            internal StyleInEshopRow(DataRowBuilder builder) : base(builder) { }
            public string StyleID { get { return Get<string>("StyleID"); } set { this["StyleID"] = value; } }
            public string Name { get { return Get<string>("Name"); } set { this["Name"] = value; } }
            public string NameLKey { get { return Get<string>("NameLKey"); } set { this["NameLKey"] = value; } }
            public string Description { get { return Get<string>("Description"); } set { this["Description"] = value; } }
            public string DescriptionLKey { get { return Get<string>("DescriptionLKey"); } set { this["DescriptionLKey"] = value; } }
            public string DefaultColor { get { return Get<string>("DefaultColor"); } set { this["DefaultColor"] = value; } }
            /// <summary>
            /// The adapter treats Display as bit flags. Display 3 passes the (Display &amp; 1) = 1
            /// test and Display 2 does not.
            /// </summary>
            public int Display { get { return Get<int>("Display"); } set { this["Display"] = value; } }
            public DateTime CreateDate { get { return Get<DateTime>("CreateDate"); } set { this["CreateDate"] = value; } }
            /// <summary>
            /// Lists the eshop colours of this style through FK_StyleInEshop_ColorsInEshop, matched
            /// on StyleID only.
            /// </summary>
            public ColorsInEshopRow[] GetColorsInEshopRows() { return Array.ConvertAll(GetChildRows("FK_StyleInEshop_ColorsInEshop"), r => (ColorsInEshopRow)r); }
            /// <summary>
            /// Lists the category memberships of this style. ProductCategoryInEshopRow.CategoryRow
            /// then leads on to each category.
            /// </summary>
            public ProductCategoryInEshopRow[] GetProductCategoryInEshopRows() { return Array.ConvertAll(GetChildRows("FK_StyleInEshop_ProductCategoryInEshop"), r => (ProductCategoryInEshopRow)r); }
            /// <summary>
            /// Lists the package links of this style. StylePackageRelationRow.GetProductPackageRows
            /// continues to the packages themselves.
            /// </summary>
            public StylePackageRelationRow[] GetStylePackageRelationRows() { return Array.ConvertAll(GetChildRows("FK_StyleInEshop_StylePackageRelation"), r => (StylePackageRelationRow)r); }
        }

        /// <summary>款式知识</summary>
        public class StyleKnowledgeBaseDataTable : EntityTable<StyleKnowledgeBaseRow>
        {
            /// <summary>
            /// Keyed on style plus knowledge entry, so a style can link to many KnowledgeMaster
            /// rows but to each one only once.
            /// </summary>
            public StyleKnowledgeBaseDataTable() : base("StyleKnowledgeBase", "StyleID KnowledgeID:int", "StyleID KnowledgeID") { }
        }

        public class StyleKnowledgeBaseRow : EntityRow
        {
            internal StyleKnowledgeBaseRow(DataRowBuilder builder) : base(builder) { }
            public int KnowledgeID { get { return Get<int>("KnowledgeID"); } set { this["KnowledgeID"] = value; } }
        }

        /// <summary>款式所属套装</summary>
        public class StylePackageRelationDataTable : EntityTable<StylePackageRelationRow>
        {
            /// <summary>
            /// Every column is part of the key, so a row only records that a style belongs to a
            /// package in a market.
            /// </summary>
            public StylePackageRelationDataTable() : base("StylePackageRelation", "MarketID StyleID PackageID", "MarketID StyleID PackageID") { }
        }

        public class StylePackageRelationRow : EntityRow
        {
            internal StylePackageRelationRow(DataRowBuilder builder) : base(builder) { }
            public string PackageID { get { return Get<string>("PackageID"); } set { this["PackageID"] = value; } }
            /// <summary>
            /// Follows FK_StylePackageRelation_ProductPackage on PackageID to the ProductPackage
            /// rows with that ID loaded in the same set.
            /// </summary>
            public ProductPackageRow[] GetProductPackageRows() { return Array.ConvertAll(GetChildRows("FK_StylePackageRelation_ProductPackage"), r => (ProductPackageRow)r); }
        }

        /// <summary>款式厚度</summary>
        public class StyleThicknessDataTable : EntityTable<StyleThicknessRow>
        {
            /// <summary>
            /// The style column here is named Style, not StyleID, and both the key and the
            /// adapter's stock filter use that name.
            /// </summary>
            public StyleThicknessDataTable() : base("StyleThickness", "Style ThicknessID:int", "Style") { }
            public StyleThicknessRow FindByStyle(string style) { return FindRow(style); }
        }

        public class StyleThicknessRow : EntityRow
        {
            internal StyleThicknessRow(DataRowBuilder builder) : base(builder) { }
        }

        /// <summary>建议搭配款式</summary>
        public class SuggestStyleDataTable : EntityTable<SuggestStyleRow>
        {
            /// <summary>
            /// Channel is an int and Level is read as a string. No key list is passed, so one style
            /// can carry many suggestions.
            /// </summary>
            public SuggestStyleDataTable() : base("SuggestStyle", "Channel:int StyleID SuggestStyleID ColorID Level Sequence:int") { }
        }

        public class SuggestStyleRow : EntityRow
        {
            internal SuggestStyleRow(DataRowBuilder builder) : base(builder) { }
        }

        /// <summary>厚度</summary>
        public class ThicknessMasterDataTable : EntityTable<ThicknessMasterRow>
        {
            /// <summary>
            /// ThicknessID is an int key, the same type as StyleThickness.ThicknessID.
            /// </summary>
            public ThicknessMasterDataTable() : base("ThicknessMaster", "ThicknessID:int Name", "ThicknessID") { }
        }

        public class ThicknessMasterRow : EntityRow
        {
            internal ThicknessMasterRow(DataRowBuilder builder) : base(builder) { }
        }

        /// <summary>搭配价</summary>
        public class TogetherPriceDataTable : EntityTable<TogetherPriceRow>
        {
            /// <summary>
            /// Keyed on primary plus together style only. Brand, market and level narrow the
            /// adapter query but take no part in FindByPrimaryStyleTogetherStyle.
            /// </summary>
            public TogetherPriceDataTable() : base("TogetherPrice", "BrandID MarketID Level PrimaryStyle TogetherStyle UpdatePrice:decimal UpdateDiscount:decimal", "PrimaryStyle TogetherStyle") { }
            public TogetherPriceRow FindByPrimaryStyleTogetherStyle(string primaryStyle, string togetherStyle) { return FindRow(primaryStyle, togetherStyle); }
        }

        public class TogetherPriceRow : EntityRow
        {
            internal TogetherPriceRow(DataRowBuilder builder) : base(builder) { }
            public decimal UpdatePrice { get { return Get<decimal>("UpdatePrice"); } set { this["UpdatePrice"] = value; } }
            public decimal UpdateDiscount { get { return Get<decimal>("UpdateDiscount"); } set { this["UpdateDiscount"] = value; } }
        }
    }
}

namespace Tiger.EShop.Entity.ProductDSTableAdapters
{
    /// <summary>缺货商品的回货日期</summary>
    public class BackOrderProductTableAdapter : EntityTableAdapter
    {
        public ProductDS.BackOrderProductDataTable GetDataByMarketID(string marketID) { return Query<ProductDS.BackOrderProductDataTable>("SELECT * FROM BackOrderProduct WHERE MarketID = @p0", marketID); }
    }

    /// <summary>特价款式</summary>
    public class BargainStyleTableAdapter : EntityTableAdapter
    {
        /// <summary>
        /// Returns every row without a filter, so FindByStyleID on the result answers for any
        /// style.
        /// </summary>
        public ProductDS.BargainStyleDataTable GetData() { return Query<ProductDS.BargainStyleDataTable>("SELECT * FROM BargainStyle"); }
    }

    /// <summary>套装前后搭配</summary>
    public class BeforeAfterPackageTableAdapter : EntityTableAdapter
    {
        /// <summary>
        /// Joins ProductPackage only to filter by the package's market. The ORDER BY keeps a
        /// package's rows together and in Sequence order.
        /// </summary>
        public ProductDS.BeforeAfterPackageDataTable GetData(string marketID, string brandID) { return Query<ProductDS.BeforeAfterPackageDataTable>("SELECT b.* FROM BeforeAfterPackage b JOIN ProductPackage p ON p.PackageID = b.PackageID WHERE p.MarketID = @p0 ORDER BY b.PackageID, b.Sequence", marketID, brandID); }
    }

    /// <summary>排行榜</summary>
    public class BillBoardTableAdapter : EntityTableAdapter
    {
        /// <summary>
        /// Returns every board for every market, ordered by Sort only.
        /// </summary>
        public ProductDS.BillBoardDataTable GetData() { return Query<ProductDS.BillBoardDataTable>("SELECT * FROM BillBoard ORDER BY Sort"); }
        /// <summary>
        /// Filters on the Market column and a tab, so the result is one tab of the boards for that
        /// market.
        /// </summary>
        public ProductDS.BillBoardDataTable GetDataByTopBill(string marketID, string tabID) { return Query<ProductDS.BillBoardDataTable>("SELECT * FROM BillBoard WHERE Market = @p0 AND TabID = @p1 ORDER BY Sort", marketID, tabID); }
    }

    /// <summary>校园促销款式</summary>
    public class CampusWWSPromotionTableAdapter : EntityTableAdapter
    {
        public ProductDS.CampusWWSPromotionDataTable GetData(string brandID, string marketID, Guid customerGuid, string promotionKey) { return Query<ProductDS.CampusWWSPromotionDataTable>("SELECT * FROM CampusWWSPromotion WHERE BrandID = @p0 AND MarketID = @p1 AND PromotionKey = @p3", brandID, marketID, customerGuid, promotionKey); }
    }

    /// <summary>类别组</summary>
    public class CategoryGroupTableAdapter : EntityTableAdapter
    {
        /// <summary>
        /// Ordered by group and then Sequence, so each group's categories come back together.
        /// </summary>
        public ProductDS.CategoryGroupDataTable GetData() { return Query<ProductDS.CategoryGroupDataTable>("SELECT * FROM CategoryGroup ORDER BY GroupID, Sequence"); }
    }

    /// <summary>商品类别</summary>
    public class CategoryTableAdapter : EntityTableAdapter
    {
        /// <summary>
        /// Returns all categories of all markets ordered by OrderBy. Loading them into one set lets
        /// FK_Category_Category link parents and children.
        /// </summary>
        public ProductDS.CategoryDataTable GetData() { return Query<ProductDS.CategoryDataTable>("SELECT * FROM Category ORDER BY OrderBy"); }
        public ProductDS.CategoryDataTable GetDataByCategoryID(string categoryID) { return Query<ProductDS.CategoryDataTable>("SELECT * FROM Category WHERE CategoryID = @p0", categoryID); }
        public ProductDS.CategoryDataTable GetDataByMarketIDCategoryID(string categoryID, string marketID) { return Query<ProductDS.CategoryDataTable>("SELECT * FROM Category WHERE CategoryID = @p0 AND MarketID = @p1", categoryID, marketID); }
        /// <summary>
        /// Orders one market's categories by OrderBy.
        /// </summary>
        public ProductDS.CategoryDataTable GetDataByMarketIDWithLang(string marketID) { return Query<ProductDS.CategoryDataTable>("SELECT * FROM Category WHERE MarketID = @p0 ORDER BY OrderBy", marketID); }
        /// <summary>
        /// Hands the whole table to UpdateTable and returns the int it reports. Rows taken out with
        /// RemoveCategoryRow are no longer in the table, so they are not part of it.
        /// </summary>
        public int Update(ProductDS.CategoryDataTable dataTable) { return UpdateTable(dataTable); }
    }

    /// <summary>颜色所属类别</summary>
    public class ColorCategoryInEshopTableAdapter : EntityTableAdapter
    {
        /// <summary>
        /// Returns a category's colours for one market in Sequence order.
        /// </summary>
        public ProductDS.ColorCategoryInEshopDataTable GetDataByCategory(string categoryID, string marketID) { return Query<ProductDS.ColorCategoryInEshopDataTable>("SELECT * FROM ColorCategoryInEshop WHERE CategoryID = @p0 AND MarketID = @p1 ORDER BY Sequence", categoryID, marketID); }
        /// <summary>
        /// EXISTS keeps a colour when at least one of its sizes has Onhand above zero in the same
        /// market. A colour with several sizes in stock still comes back once, which a plain join
        /// would not give.
        /// </summary>
        public ProductDS.ColorCategoryInEshopDataTable GetDataByOnHandALL(string marketID) { return Query<ProductDS.ColorCategoryInEshopDataTable>("SELECT c.* FROM ColorCategoryInEshop c WHERE c.MarketID = @p0 AND EXISTS (SELECT 1 FROM ProductOnhand o WHERE o.MarketID = c.MarketID AND o.StyleID = c.StyleID AND o.ColorID = c.ColorID AND o.Onhand > 0) ORDER BY c.Sequence", marketID); }
        public int Update(ProductDS.ColorCategoryInEshopDataTable dataTable) { return UpdateTable(dataTable); }
    }

    /// <summary>色系</summary>
    public class ColorSeriesTableAdapter : EntityTableAdapter
    {
        public ProductDS.ColorSeriesDataTable GetDataAll() { return Query<ProductDS.ColorSeriesDataTable>("SELECT * FROM ColorSeries ORDER BY SortIndex"); }
    }

    /// <summary>网店的款式颜色</summary>
    public class ColorsInEshopTableAdapter : EntityTableAdapter
    {
        /// <summary>
        /// Joins through ProductCategoryInEshop on StyleID, so every colour of each style in the
        /// category is returned. The category filter does not check the membership row's market;
        /// only the colour's market is filtered.
        /// </summary>
        public ProductDS.ColorsInEshopDataTable GetDataByCategoryID(string categoryID, string marketID) { return Query<ProductDS.ColorsInEshopDataTable>("SELECT c.* FROM ColorsInEshop c JOIN ProductCategoryInEshop p ON p.StyleID = c.StyleID WHERE p.CategoryID = @p0 AND c.MarketID = @p1", categoryID, marketID); }
        /// <summary>某市场在日期范围内 (含两端的日子) 新增的颜色</summary>
        public ProductDS.ColorsInEshopDataTable GetDataByCreateDate(DateTime fromDate, DateTime toDate, string marketID, string langID) { return Query<ProductDS.ColorsInEshopDataTable>("SELECT * FROM ColorsInEshop WHERE CreateDate >= DATE(@p0) AND CreateDate < DATE(@p1) + INTERVAL 1 DAY AND MarketID = @p2 ORDER BY CreateDate DESC", fromDate, toDate, marketID, langID); }
        /// <summary>
        /// Returns a market's colours that have at least one size in stock, one row per colour,
        /// using the same EXISTS pattern as the other on-hand queries.
        /// </summary>
        public ProductDS.ColorsInEshopDataTable GetDataByOnHand(string marketID) { return Query<ProductDS.ColorsInEshopDataTable>("SELECT c.* FROM ColorsInEshop c WHERE c.MarketID = @p0 AND EXISTS (SELECT 1 FROM ProductOnhand o WHERE o.MarketID = c.MarketID AND o.StyleID = c.StyleID AND o.ColorID = c.ColorID AND o.Onhand > 0)", marketID); }
        public ProductDS.ColorsInEshopDataTable GetDataByStyleID(string styleID, string marketID) { return Query<ProductDS.ColorsInEshopDataTable>("SELECT * FROM ColorsInEshop WHERE StyleID = @p0 AND MarketID = @p1", styleID, marketID); }
        public int SaveMouseOver(string brandID, string marketID, string styleID, string colorID, string mouseOver) { return Execute("UPDATE ColorsInEshop SET MouseOver = @p4 WHERE MarketID = @p1 AND StyleID = @p2 AND ColorID = @p3", brandID, marketID, styleID, colorID, mouseOver); }
        public int Update(ProductDS.ColorsInEshopDataTable dataTable) { return UpdateTable(dataTable); }
    }

    /// <summary>系统中的颜色</summary>
    public class ColorsInTigerSystemTableAdapter : EntityTableAdapter
    {
        /// <summary>
        /// Matches on style only, so the result holds every colour in every language for that
        /// style.
        /// </summary>
        public ProductDS.ColorsInTigerSystemDataTable GetDataByStyleIDAndColorID(string styleID) { return Query<ProductDS.ColorsInTigerSystemDataTable>("SELECT * FROM ColorsInTigerSystem WHERE StyleID = @p0", styleID); }
        public ProductDS.ColorsInTigerSystemDataTable GetDataByStyleIDAndLangID(string styleID, int langID) { return Query<ProductDS.ColorsInTigerSystemDataTable>("SELECT * FROM ColorsInTigerSystem WHERE StyleID = @p0 AND LangID = @p1", styleID, langID); }
    }

    /// <summary>款式颜色的缺省类别</summary>
    public class DefaultCategoryTableAdapter : EntityTableAdapter
    {
        public ProductDS.DefaultCategoryDataTable GetDataByLangIDAndMarketID(string langID, string marketID) { return Query<ProductDS.DefaultCategoryDataTable>("SELECT * FROM DefaultCategory WHERE MarketID = @p1 ORDER BY NodeCategoryID, CategoryID", langID, marketID); }
    }

    /// <summary>推荐商品</summary>
    public class FavorTableAdapter : EntityTableAdapter
    {
        public ProductDS.FavorDataTable GetData(string sex, string title, string nation, decimal monthInCome, string marry, string education, DateTime birthDay, int cityID) { return Query<ProductDS.FavorDataTable>("SELECT * FROM Favor WHERE MarketID = @p2 AND (Sex = @p0 OR Sex = '') AND (CityID = @p7 OR CityID = 0) ORDER BY `Rank`", sex, title, nation, monthInCome, marry, education, birthDay, cityID); }
        /// <summary>
        /// The joins go through the style's categories to their parent and to backorder rows.
        /// DISTINCT collapses duplicates that arise when one colour meets the conditions through
        /// several matching category or backorder rows.
        /// </summary>
        public ProductDS.FavorDataTable GetDataByBackorder(string parentCategoryID, string marketID) { return Query<ProductDS.FavorDataTable>("SELECT DISTINCT f.* FROM Favor f JOIN ProductCategoryInEshop p ON p.StyleID = f.StyleID JOIN Category c ON c.CategoryID = p.CategoryID JOIN BackOrderProduct b ON b.StyleID = f.StyleID AND b.ColorID = f.ColorID AND b.MarketID = f.MarketID WHERE c.ParentCategoryID = @p0 AND f.MarketID = @p1 ORDER BY f.`Rank`", parentCategoryID, marketID); }
        /// <summary>
        /// FIND_IN_SET treats fitIDs as a comma-separated list with no spaces. With "3,7", styles
        /// with FitID 7 are found. With "3, 7", the second item is " 7" and does not match.
        /// </summary>
        public ProductDS.FavorDataTable GetDataByFitID(string fitIDs) { return Query<ProductDS.FavorDataTable>("SELECT f.* FROM Favor f JOIN StyleFit s ON s.StyleID = f.StyleID WHERE FIND_IN_SET(s.FitID, @p0) > 0 ORDER BY f.`Rank`", fitIDs); }
        /// <summary>
        /// Keeps only favour rows whose colour is marked IsNew = 'Y' in the same market and whose
        /// style sits under the given parent category. DISTINCT removes duplicates from a style
        /// that is in several child categories.
        /// </summary>
        public ProductDS.FavorDataTable GetDataByNew(string parentCategoryID, string marketID) { return Query<ProductDS.FavorDataTable>("SELECT DISTINCT f.* FROM Favor f JOIN ColorsInEshop ce ON ce.StyleID = f.StyleID AND ce.ColorID = f.ColorID AND ce.MarketID = f.MarketID JOIN ProductCategoryInEshop p ON p.StyleID = f.StyleID JOIN Category c ON c.CategoryID = p.CategoryID WHERE ce.IsNew = 'Y' AND c.ParentCategoryID = @p0 AND f.MarketID = @p1 ORDER BY f.`Rank`", parentCategoryID, marketID); }
        /// <summary>
        /// Returns a category's favour rows for one market, best Rank first.
        /// </summary>
        public ProductDS.FavorDataTable GetDataByProductCatetory(string categoryID, string marketID) { return Query<ProductDS.FavorDataTable>("SELECT f.* FROM Favor f JOIN ProductCategoryInEshop p ON p.StyleID = f.StyleID WHERE p.CategoryID = @p0 AND f.MarketID = @p1 ORDER BY f.`Rank`", categoryID, marketID); }
        public ProductDS.FavorDataTable GetDataByProfileAndStyleColr(string styleID, string colorID, string sex, string title, string nation, decimal monthInCome, string marry, string education, DateTime birthDay, int cityID) { return Query<ProductDS.FavorDataTable>("SELECT * FROM Favor WHERE MarketID = @p4 AND NOT (StyleID = @p0 AND ColorID = @p1) AND (Sex = @p2 OR Sex = '') AND (CityID = @p9 OR CityID = 0) ORDER BY `Rank`", styleID, colorID, sex, title, nation, monthInCome, marry, education, birthDay, cityID); }
        /// <summary>
        /// Builds favour-shaped rows from colours joined to their style and base price, with Place
        /// NULL and Rank 0. An empty keyword skips the name and description test, and an empty
        /// productIDKeyWord skips the StyleID prefix test. The price range counts both ends.
        /// searchNoInventoryStyle 'Y' also returns colours with no stock.
        /// </summary>
        public ProductDS.FavorDataTable GetDataBySearchKeyWord(string keyword, decimal fromPrice, decimal toPrice, string productIDKeyWord, string marketID, string customerLevelID, string searchNoInventoryStyle) { return Query<ProductDS.FavorDataTable>("SELECT c.MarketID, c.StyleID, c.ColorID, NULL AS Place, 0 AS `Rank` FROM ColorsInEshop c JOIN StyleInEshop s ON s.StyleID = c.StyleID JOIN Price p ON p.StyleID = c.StyleID AND p.MarketID = c.MarketID AND p.UserLevelID = '' WHERE c.MarketID = @p4 AND (@p0 = '' OR s.Name LIKE CONCAT('%', @p0, '%') OR s.Description LIKE CONCAT('%', @p0, '%')) AND (@p3 = '' OR c.StyleID LIKE CONCAT(@p3, '%')) AND p.CurPrice BETWEEN @p1 AND @p2 AND (@p6 = 'Y' OR EXISTS (SELECT 1 FROM ProductOnhand o WHERE o.MarketID = c.MarketID AND o.StyleID = c.StyleID AND o.ColorID = c.ColorID AND o.Onhand > 0))", keyword, fromPrice, toPrice, productIDKeyWord, marketID, customerLevelID, searchNoInventoryStyle); }
        /// <summary>首页推荐的某品牌的新品, 按标签 (位: 1 男装, 2 女装, 4 男童, 8 女童) 取款式性别相符的</summary>
        public ProductDS.FavorDataTable GetDataByTag(string brandID, string marketID, Guid machineGuid, Guid customerGuid, int defaultType) { return Query<ProductDS.FavorDataTable>("SELECT f.* FROM Favor f JOIN StyleAttribute a ON a.StyleID = f.StyleID JOIN ColorsInEshop c ON c.MarketID = f.MarketID AND c.StyleID = f.StyleID AND c.ColorID = f.ColorID WHERE f.MarketID = @p1 AND a.Brand = @p0 AND c.IsNew = 'Y' AND (@p4 & CASE UPPER(a.Gender) WHEN 'MEN' THEN 1 WHEN 'WOMEN' THEN 2 WHEN 'UNISEX' THEN 3 WHEN 'BOY' THEN 4 WHEN 'GIRL' THEN 8 ELSE 0 END) <> 0 ORDER BY f.`Rank`", brandID, marketID, machineGuid, customerGuid, defaultType); }
    }

    /// <summary>版型明细项目</summary>
    public class FitDetailItemMasterTableAdapter : EntityTableAdapter
    {
        /// <summary>
        /// Loads every detail label. FitDetailItemMasterDataTable.FindByDetailKey then resolves a
        /// FitDetail row's DetailKey without another query.
        /// </summary>
        public ProductDS.FitDetailItemMasterDataTable GetData() { return Query<ProductDS.FitDetailItemMasterDataTable>("SELECT * FROM FitDetailItemMaster"); }
    }

    /// <summary>版型明细</summary>
    public class FitDetailTableAdapter : EntityTableAdapter
    {
        /// <summary>
        /// Returns all detail rows of one fit, filtered by the int FitID.
        /// </summary>
        public ProductDS.FitDetailDataTable GetDataByFitID(int fitID) { return Query<ProductDS.FitDetailDataTable>("SELECT * FROM FitDetail WHERE FitID = @p0", fitID); }
        /// <summary>
        /// Rewrites every column except ID for one detail row. `Key` is quoted because KEY is an
        /// SQL keyword. The return value is the number of rows affected, 0 when the ID does not
        /// exist.
        /// </summary>
        public int UpdateFitDetail(int id, string key, string sizeID, string value, int detailKey) { return Execute("UPDATE FitDetail SET `Key` = @p1, SizeID = @p2, Value = @p3, DetailKey = @p4 WHERE ID = @p0", id, key, sizeID, value, detailKey); }
    }

    /// <summary>版型</summary>
    public class FitMasterTableAdapter : EntityTableAdapter
    {
        /// <summary>
        /// Loads every fit. StyleFitRow.FitMasterRow can then resolve names when both tables are in
        /// the same set.
        /// </summary>
        public ProductDS.FitMasterDataTable GetData() { return Query<ProductDS.FitMasterDataTable>("SELECT * FROM FitMaster"); }
        /// <summary>新增版型, 返回其 ID</summary>
        public object SaveFitMaster(string name) { return Scalar("INSERT INTO FitMaster (Name) VALUES (@p0); SELECT LAST_INSERT_ID()", name); }
    }

    /// <summary>保留库存</summary>
    public class HoldingInventoryTableAdapter : EntityTableAdapter
    {
        /// <summary>
        /// Loads the holds of all markets at once.
        /// </summary>
        public ProductDS.HoldingInventoryDataTable GetData() { return Query<ProductDS.HoldingInventoryDataTable>("SELECT * FROM HoldingInventory"); }
        public int Update(ProductDS.HoldingInventoryDataTable dataTable) { return UpdateTable(dataTable); }
    }

    /// <summary>热卖款式</summary>
    public class HotSaleStyleTableAdapter : EntityTableAdapter
    {
        /// <summary>
        /// Leaves out the current style, so a product page does not suggest itself. Level '' rows
        /// are offered for every level. Results come back in Sequence order.
        /// </summary>
        public int Fill(ProductDS.HotSaleStyleDataTable dataTable, int channel, string styleID, string level) { return FillTable(dataTable, "SELECT * FROM HotSaleStyle WHERE Channel = @p0 AND StyleID <> @p1 AND (Level = '' OR Level = @p2) ORDER BY Sequence", channel, styleID, level); }
        /// <summary>
        /// Returns hot-sale rows for styles suggested for the given style. A suggestion with
        /// ColorID '' applies to every colour of it. Order follows the suggestion's Sequence, not
        /// the hot-sale one.
        /// </summary>
        public int FillBySuggestStyle(ProductDS.HotSaleStyleDataTable dataTable, string styleID, string colorID, string level) { return FillTable(dataTable, "SELECT h.* FROM HotSaleStyle h JOIN SuggestStyle s ON s.SuggestStyleID = h.StyleID WHERE s.StyleID = @p0 AND (s.ColorID = @p1 OR s.ColorID = '') AND (h.Level = '' OR h.Level = @p2) ORDER BY s.Sequence", styleID, colorID, level); }
    }

    /// <summary>系统各城市库存</summary>
    public class InventoryInTigerSystemTableAdapter : EntityTableAdapter
    {
        /// <summary>
        /// Returns the rows stored for an exact item in one int city.
        /// </summary>
        public ProductDS.InventoryInTigerSystemDataTable GetDataByItemAndCity(string itemID, int cityID) { return Query<ProductDS.InventoryInTigerSystemDataTable>("SELECT * FROM InventoryInTigerSystem WHERE ItemID = @p0 AND CityID = @p1", itemID, cityID); }
        /// <summary>
        /// Matches every item whose ID starts with itemID, then returns one row per full ItemID
        /// with Qty summed and the highest Price. For example, "AB" with rows AB01 at qty 2 and 3
        /// gives one AB01 row of 5.
        /// </summary>
        public ProductDS.InventoryInTigerSystemDataTable GetInventoryPriceByItemAndCity(string itemID, int cityID) { return Query<ProductDS.InventoryInTigerSystemDataTable>("SELECT ItemID, CityID, SUM(Qty) AS Qty, MAX(Price) AS Price FROM InventoryInTigerSystem WHERE ItemID LIKE CONCAT(@p0, '%') AND CityID = @p1 GROUP BY ItemID, CityID", itemID, cityID); }
    }

    /// <summary>知识库</summary>
    public class KnowledgeMasterTableAdapter : EntityTableAdapter
    {
        /// <summary>
        /// Loads all knowledge entries for lookup by FindByKnowledgeID.
        /// </summary>
        public ProductDS.KnowledgeMasterDataTable GetData() { return Query<ProductDS.KnowledgeMasterDataTable>("SELECT * FROM KnowledgeMaster"); }
    }

    /// <summary>搭配购买</summary>
    public class LoadAllBetterTogetherTableAdapter : EntityTableAdapter
    {
        /// <summary>
        /// Returns one market's pairs in Sequence order.
        /// </summary>
        public ProductDS.LoadAllBetterTogetherDataTable GetData(string marketID) { return Query<ProductDS.LoadAllBetterTogetherDataTable>("SELECT * FROM LoadAllBetterTogether WHERE MarketID = @p0 ORDER BY Sequence", marketID); }
    }

    /// <summary>免运费客户</summary>
    public class NoTransferListTableAdapter : EntityTableAdapter
    {
        /// <summary>
        /// FillTable loads rows into the caller's table and returns an int, instead of building a
        /// new table as Query does.
        /// </summary>
        public int Fill(ProductDS.NoTransferListDataTable dataTable) { return FillTable(dataTable, "SELECT * FROM NoTransferList"); }
    }

    /// <summary>旧尺码表</summary>
    public class OldSizeChartTableAdapter : EntityTableAdapter
    {
        /// <summary>
        /// Returns every stored row of the old size chart.
        /// </summary>
        public ProductDS.OldSizeChartDataTable GetData(string marketID, string brandID) { return Query<ProductDS.OldSizeChartDataTable>("SELECT * FROM OldSizeChart", marketID, brandID); }
    }

    /// <summary>套装折扣</summary>
    public class PackageDiscountTableAdapter : EntityTableAdapter
    {
        /// <summary>
        /// Returns every level row for one brand, market and package.
        /// </summary>
        public ProductDS.PackageDiscountDataTable GetDataByPackageID(string brandID, string marketID, string packageID) { return Query<ProductDS.PackageDiscountDataTable>("SELECT * FROM PackageDiscount WHERE BrandID = @p0 AND MarketID = @p1 AND PackageID = @p2", brandID, marketID, packageID); }
        /// <summary>
        /// REPLACE INTO inserts the row or, if one with the same unique key exists, deletes it and
        /// inserts this one. Every column is rewritten, so callers must pass all four slots even
        /// when only one changes. MySQL counts a replaced row as two affected rows.
        /// </summary>
        public int SavePackageDiscount(string brandID, string marketID, string packageID, string levelID, string styleID1, decimal price1, short discount1, string styleID2, decimal price2, short discount2, string styleID3, decimal price3, short discount3, string styleID4, decimal price4, short discount4) { return Execute("REPLACE INTO PackageDiscount (BrandID, MarketID, PackageID, LevelID, StyleID1, Price1, Discount1, StyleID2, Price2, Discount2, StyleID3, Price3, Discount3, StyleID4, Price4, Discount4) VALUES (@p0, @p1, @p2, @p3, @p4, @p5, @p6, @p7, @p8, @p9, @p10, @p11, @p12, @p13, @p14, @p15)", brandID, marketID, packageID, levelID, styleID1, price1, discount1, styleID2, price2, discount2, styleID3, price3, discount3, styleID4, price4, discount4); }
    }

    /// <summary>套装图片</summary>
    public class PackagePhotoTableAdapter : EntityTableAdapter
    {
        /// <summary>
        /// Loads all package photos, keyed by their Guid.
        /// </summary>
        public ProductDS.PackagePhotoDataTable GetData() { return Query<ProductDS.PackagePhotoDataTable>("SELECT * FROM PackagePhoto"); }
    }

    /// <summary>套装组引用</summary>
    public class PackageRefrenceTableAdapter : EntityTableAdapter
    {
        /// <summary>
        /// Joins to ProductPackage to keep only references whose package belongs to the market.
        /// </summary>
        public ProductDS.PackageRefrenceDataTable GetDataByMarketID(string marketID) { return Query<ProductDS.PackageRefrenceDataTable>("SELECT r.* FROM PackageRefrence r JOIN ProductPackage p ON p.PackageID = r.PackageID WHERE p.MarketID = @p0", marketID); }
    }

    /// <summary>裤贴</summary>
    public class PantStickerTableAdapter : EntityTableAdapter
    {
        /// <summary>
        /// Returns one market's stickers, ready for FindByMarketIDStyleID.
        /// </summary>
        public ProductDS.PantStickerDataTable GetData(string marketID) { return Query<ProductDS.PantStickerDataTable>("SELECT * FROM PantSticker WHERE MarketID = @p0", marketID); }
    }

    /// <summary>赠品明细</summary>
    public class PremiumDetailTableAdapter : EntityTableAdapter
    {
        /// <summary>
        /// Deletes the single detail identified by the Guid and product pair and returns the number
        /// of rows deleted.
        /// </summary>
        public int DeletePremiumDetail(Guid premiumID, string productID) { return Execute("DELETE FROM PremiumDetail WHERE PremiumID = @p0 AND ProductID = @p1", premiumID, productID); }
        /// <summary>
        /// Loads every detail of every premium.
        /// </summary>
        public ProductDS.PremiumDetailDataTable GetData() { return Query<ProductDS.PremiumDetailDataTable>("SELECT * FROM PremiumDetail"); }
        /// <summary>
        /// Returns all details of one premium, filtered by its Guid.
        /// </summary>
        public ProductDS.PremiumDetailDataTable GetDataByID(Guid premiumID) { return Query<ProductDS.PremiumDetailDataTable>("SELECT * FROM PremiumDetail WHERE PremiumID = @p0", premiumID); }
        public int Update(ProductDS.PremiumDetailDataTable dataTable) { return UpdateTable(dataTable); }
    }

    /// <summary>赠品</summary>
    public class PremiumHeaderTableAdapter : EntityTableAdapter
    {
        /// <summary>
        /// Returns only clean-sale premiums of one market whose window contains the database's
        /// current time, counting both ends.
        /// </summary>
        public ProductDS.PremiumHeaderDataTable GetCleanSale(string marketID) { return Query<ProductDS.PremiumHeaderDataTable>("SELECT * FROM PremiumHeader WHERE MarketID = @p0 AND CleanSale = 1 AND NOW() BETWEEN StartDate AND EndDate", marketID); }
        public ProductDS.PremiumHeaderDataTable GetData() { return Query<ProductDS.PremiumHeaderDataTable>("SELECT * FROM PremiumHeader"); }
        public ProductDS.PremiumHeaderDataTable GetDataByID(Guid premiumID) { return Query<ProductDS.PremiumHeaderDataTable>("SELECT * FROM PremiumHeader WHERE PremiumID = @p0", premiumID); }
        /// <summary>
        /// Returns premiums whose threshold Amount is at most the given amount, highest first, so
        /// the first row is the best tier reached. For example, amount 350 against tiers of 100,
        /// 300 and 500 gives 300, then 100.
        /// </summary>
        public ProductDS.PremiumHeaderDataTable GetPresentsByAmount(string marketID, decimal amount) { return Query<ProductDS.PremiumHeaderDataTable>("SELECT * FROM PremiumHeader WHERE MarketID = @p0 AND Amount <= @p1 AND NOW() BETWEEN StartDate AND EndDate ORDER BY Amount DESC", marketID, amount); }
        /// <summary>
        /// Returns one market's active premiums in rising Amount order.
        /// </summary>
        public ProductDS.PremiumHeaderDataTable GetPresentsByMarket(string marketID) { return Query<ProductDS.PremiumHeaderDataTable>("SELECT * FROM PremiumHeader WHERE MarketID = @p0 AND NOW() BETWEEN StartDate AND EndDate ORDER BY Amount", marketID); }
        public int Update(ProductDS.PremiumHeaderDataTable dataTable) { return UpdateTable(dataTable); }
    }

    /// <summary>价格 (UserLevelID 为空的是基本价, 其它为会员等级价)</summary>
    public class PriceTableAdapter : EntityTableAdapter
    {
        /// <summary>删除某款式在某市场的等级价</summary>
        public int DelLevelPrice(string marketID, string styleID, string userLevelID, decimal price) { return Execute("DELETE FROM Price WHERE MarketID = @p0 AND StyleID = @p1 AND UserLevelID = @p2 AND UserLevelID <> ''", marketID, styleID, userLevelID, price); }
        /// <summary>有库存的款式的价格, 每款一行: 有某等级的等级价时为等级价, 否则为基本价</summary>
        private const string SpecifyLevelPriceByOnhand = "SELECT p.* FROM Price p WHERE p.MarketID = @p0 AND (p.UserLevelID = @p1 OR (p.UserLevelID = '' AND NOT EXISTS (SELECT 1 FROM Price l WHERE l.StyleID = p.StyleID AND l.MarketID = p.MarketID AND l.UserLevelID = @p1))) AND EXISTS (SELECT 1 FROM ProductOnhand o WHERE o.MarketID = p.MarketID AND o.StyleID = LEFT(p.StyleID, 11) AND o.Onhand > 0)";
        /// <summary>
        /// Uses SpecifyLevelPriceByOnhand: for each style, the row for the given level if one
        /// exists, otherwise the base row, and only for styles in stock whose ProductOnhand StyleID
        /// equals the price StyleID's first 11 characters. For level V1, a style with base and V1
        /// rows yields the V1 row; for level V2 it yields the base row.
        /// </summary>
        public int FillSpecifyLevelPriceByOnhandAndUserLevel(ProductDS.PriceDataTable dataTable, string marketID, string userLevelID) { return FillTable(dataTable, SpecifyLevelPriceByOnhand, marketID, userLevelID); }
        /// <summary>
        /// Same query and arguments as the Fill variant above, but returns a new table instead of
        /// filling the caller's.
        /// </summary>
        public ProductDS.PriceDataTable GetDataSpecifyLevelPriceByOnhandAndUserLevel(string marketID, string userLevelID) { return Query<ProductDS.PriceDataTable>(SpecifyLevelPriceByOnhand, marketID, userLevelID); }
        /// <summary>
        /// Compares the first 11 characters of Price.StyleID with the argument, so an 11-character
        /// style also finds longer price StyleIDs that begin with it. Only base-price rows are
        /// returned.
        /// </summary>
        public ProductDS.PriceDataTable GetDataByStyleID(string styleID) { return Query<ProductDS.PriceDataTable>("SELECT * FROM Price WHERE LEFT(StyleID, 11) = @p0 AND UserLevelID = ''", styleID); }
        /// <summary>某款式的基本价, 及某等级的等级价</summary>
        public ProductDS.PriceDataTable GetDataByStyleIDAndUserLevelID2(string styleID, string userLevelID) { return Query<ProductDS.PriceDataTable>("SELECT * FROM Price WHERE LEFT(StyleID, 11) = @p0 AND (UserLevelID = '' OR UserLevelID = @p1)", styleID, userLevelID); }
        /// <summary>设定某款式在某市场的等级价 (其余价格同基本价)</summary>
        public int UpdateLevelPrice(string marketID, string styleID, string userLevelID, decimal price) { return Execute("REPLACE INTO Price (StyleID, MarketID, UserLevelID, OriPrice, CurPrice, WWSPrice, AlipayPrice, BackOrderPrice, Point, Promotion, NoDiscount, NoTransferCost) SELECT StyleID, MarketID, @p2, OriPrice, @p3, WWSPrice, AlipayPrice, BackOrderPrice, Point, Promotion, NoDiscount, NoTransferCost FROM Price WHERE MarketID = @p0 AND StyleID = @p1 AND UserLevelID = ''", marketID, styleID, userLevelID, price); }
    }

    /// <summary>买了还买</summary>
    public class ProductAlsoLikeTableAdapter : EntityTableAdapter
    {
        /// <summary>
        /// ColorID '' and CategoryID '' rows match any colour or category. General and specific
        /// suggestions for the style come back mixed, in Sequence order.
        /// </summary>
        public ProductDS.ProductAlsoLikeDataTable GetDataByID(string brandID, string marketID, string styleID, string colorID, string categoryID) { return Query<ProductDS.ProductAlsoLikeDataTable>("SELECT * FROM ProductAlsoLike WHERE BrandID = @p0 AND MarketID = @p1 AND StyleID = @p2 AND (ColorID = @p3 OR ColorID = '') AND (CategoryID = @p4 OR CategoryID = '') ORDER BY Sequence", brandID, marketID, styleID, colorID, categoryID); }
    }

    /// <summary>商品属性定义</summary>
    public class ProductAttributeMasterTableAdapter : EntityTableAdapter
    {
        /// <summary>
        /// Loads every attribute definition.
        /// </summary>
        public ProductDS.ProductAttributeMasterDataTable GetData() { return Query<ProductDS.ProductAttributeMasterDataTable>("SELECT * FROM ProductAttributeMaster"); }
    }

    /// <summary>商品属性</summary>
    public class ProductAttributeTableAdapter : EntityTableAdapter
    {
        /// <summary>
        /// Returns every attribute row of one market.
        /// </summary>
        public ProductDS.ProductAttributeDataTable GetDataByMarketID(string marketID) { return Query<ProductDS.ProductAttributeDataTable>("SELECT * FROM ProductAttribute WHERE MarketID = @p0", marketID); }
        /// <summary>
        /// Matches on style alone, across all markets.
        /// </summary>
        public ProductDS.ProductAttributeDataTable GetDataByStyleID(string styleID) { return Query<ProductDS.ProductAttributeDataTable>("SELECT * FROM ProductAttribute WHERE StyleID = @p0", styleID); }
    }

    /// <summary>款式所属类别</summary>
    public class ProductCategoryInEshopTableAdapter : EntityTableAdapter
    {
        /// <summary>
        /// Loads every membership of every market in Sequence order.
        /// </summary>
        public ProductDS.ProductCategoryInEshopDataTable GetDataALL() { return Query<ProductDS.ProductCategoryInEshopDataTable>("SELECT * FROM ProductCategoryInEshop ORDER BY Sequence"); }
        /// <summary>
        /// Returns one category's styles in a market, in Sequence order.
        /// </summary>
        public ProductDS.ProductCategoryInEshopDataTable GetDataByCategoryID(string categoryID, string marketID) { return Query<ProductDS.ProductCategoryInEshopDataTable>("SELECT * FROM ProductCategoryInEshop WHERE CategoryID = @p0 AND MarketID = @p1 ORDER BY Sequence", categoryID, marketID); }
        /// <summary>某类别及其子类别的款式</summary>
        public ProductDS.ProductCategoryInEshopDataTable GetDataByRel(string parentCategoryID) { return Query<ProductDS.ProductCategoryInEshopDataTable>("SELECT p.* FROM ProductCategoryInEshop p JOIN Category c ON c.CategoryID = p.CategoryID WHERE c.CategoryID = @p0 OR c.ParentCategoryID = @p0 ORDER BY p.Sequence", parentCategoryID); }
        /// <summary>
        /// Returns every category membership of one style, regardless of market.
        /// </summary>
        public ProductDS.ProductCategoryInEshopDataTable GetDataByStyleID(string styleID) { return Query<ProductDS.ProductCategoryInEshopDataTable>("SELECT * FROM ProductCategoryInEshop WHERE StyleID = @p0", styleID); }
        /// <summary>
        /// Returns memberships whose style has some colour and size in stock in the same market.
        /// Stock is matched on StyleID only, so one size in stock is enough.
        /// </summary>
        public ProductDS.ProductCategoryInEshopDataTable GetDataOnHand(string marketID) { return Query<ProductDS.ProductCategoryInEshopDataTable>("SELECT p.* FROM ProductCategoryInEshop p WHERE p.MarketID = @p0 AND EXISTS (SELECT 1 FROM ProductOnhand o WHERE o.MarketID = p.MarketID AND o.StyleID = p.StyleID AND o.Onhand > 0) ORDER BY p.Sequence", marketID); }
        public int Update(ProductDS.ProductCategoryInEshopDataTable dataTable) { return UpdateTable(dataTable); }
    }

    /// <summary>类别的商品组</summary>
    public class ProductGroupInEshopTableAdapter : EntityTableAdapter
    {
        /// <summary>
        /// Returns every category–group link of one market.
        /// </summary>
        public ProductDS.ProductGroupInEshopDataTable GetDataALL(string marketID) { return Query<ProductDS.ProductGroupInEshopDataTable>("SELECT * FROM ProductGroupInEshop WHERE MarketID = @p0", marketID); }
    }

    /// <summary>商品图片</summary>
    public class ProductImageKeyTableAdapter : EntityTableAdapter
    {
        /// <summary>
        /// IFNULL turns a NULL FittingPhoto into '', so both NULL and empty values are left out.
        /// </summary>
        public int FillByFittingPhoto(ProductDS.ProductImageKeyDataTable dataTable, string marketID) { return FillTable(dataTable, "SELECT * FROM ProductImageKey WHERE MarketID = @p0 AND IFNULL(FittingPhoto, '') <> ''", marketID); }
        /// <summary>
        /// Loads image keys of all markets and styles.
        /// </summary>
        public ProductDS.ProductImageKeyDataTable GetData() { return Query<ProductDS.ProductImageKeyDataTable>("SELECT * FROM ProductImageKey"); }
        /// <summary>
        /// Keeps image rows whose style and colour have some size in stock in the same market.
        /// </summary>
        public ProductDS.ProductImageKeyDataTable GetDataByOnhand(string marketID) { return Query<ProductDS.ProductImageKeyDataTable>("SELECT i.* FROM ProductImageKey i WHERE i.MarketID = @p0 AND EXISTS (SELECT 1 FROM ProductOnhand o WHERE o.MarketID = i.MarketID AND o.StyleID = i.StyleID AND o.ColorID = i.ColorID AND o.Onhand > 0)", marketID); }
        /// <summary>
        /// Returns every view of one style and colour, regardless of market.
        /// </summary>
        public ProductDS.ProductImageKeyDataTable GetDataByStyleIDAndColorID(string styleID, string colorID) { return Query<ProductDS.ProductImageKeyDataTable>("SELECT * FROM ProductImageKey WHERE StyleID = @p0 AND ColorID = @p1", styleID, colorID); }
    }

    /// <summary>菜单组</summary>
    public class ProductMenuGroupTableAdapter : EntityTableAdapter
    {
        /// <summary>
        /// Rows come ordered by ColIndex and then RowIndex, the layout order of the menu grid.
        /// </summary>
        public ProductDS.ProductMenuGroupDataTable GetDataByMarketID(string marketID) { return Query<ProductDS.ProductMenuGroupDataTable>("SELECT * FROM ProductMenuGroup WHERE MarketID = @p0 ORDER BY ColIndex, RowIndex", marketID); }
    }

    /// <summary>商品库存 (可售 = 库存 - 保留)</summary>
    public class ProductOnhandTableAdapter : EntityTableAdapter
    {
        /// <summary>某款式在 199 市场 (CA) 的库存</summary>
        /// <summary>199 仓的库存: 某款式, 或某 SKU (调用方传的是 SKU)</summary>
        public ProductDS.ProductOnhandDataTable GetDataBy199Inventory(string styleID) { return Query<ProductDS.ProductOnhandDataTable>("SELECT * FROM ProductOnhand WHERE MarketID = '199' AND (StyleID = @p0 OR CONCAT(StyleID, ColorID, SizeID) = @p0)", styleID); }
        /// <summary>某 SKU 的可售库存: 库存减去保留库存</summary>
        public ProductDS.ProductOnhandDataTable GetDataByControllingInventory(string marketID, string skun) { return Query<ProductDS.ProductOnhandDataTable>("SELECT o.MarketID, o.StyleID, o.ColorID, o.SizeID, o.Onhand - IFNULL((SELECT SUM(h.Qty) FROM HoldingInventory h WHERE h.MarketID = o.MarketID AND h.Skun = @p1), 0) AS Onhand FROM ProductOnhand o WHERE o.MarketID = @p0 AND CONCAT(o.StyleID, o.ColorID, o.SizeID) = @p1", marketID, skun); }
        /// <summary>
        /// Returns only stored rows with Onhand above zero, under their own SKUs, with split SKUs
        /// not merged.
        /// </summary>
        public ProductDS.ProductOnhandDataTable GetDataByMarketID(string marketID) { return Query<ProductDS.ProductOnhandDataTable>("SELECT * FROM ProductOnhand WHERE MarketID = @p0 AND Onhand > 0", marketID); }
        /// <summary>某市场的库存, 拆分出的 SKU 的库存并入原 SKU</summary>
        public ProductDS.ProductOnhandDataTable GetDataWithMergeStyle(string marketID) { return Query<ProductDS.ProductOnhandDataTable>("SELECT o.MarketID, LEFT(IFNULL(sp.OriginalSku, CONCAT(o.StyleID, o.ColorID, o.SizeID)), 11) AS StyleID, SUBSTRING(IFNULL(sp.OriginalSku, CONCAT(o.StyleID, o.ColorID, o.SizeID)), 12, 2) AS ColorID, SUBSTRING(IFNULL(sp.OriginalSku, CONCAT(o.StyleID, o.ColorID, o.SizeID)), 14, 2) AS SizeID, SUM(o.Onhand) AS Onhand FROM ProductOnhand o LEFT JOIN SplitedProduct sp ON sp.PresentSku = CONCAT(o.StyleID, o.ColorID, o.SizeID) WHERE o.MarketID = @p0 GROUP BY 1, 2, 3, 4 HAVING SUM(o.Onhand) > 0", marketID); }
    }

    /// <summary>套装明细</summary>
    public class ProductPackageDetailTableAdapter : EntityTableAdapter
    {
        /// <summary>
        /// Returns detail lines of a market's packages whose style and colour have stock in the
        /// package's market.
        /// </summary>
        public ProductDS.ProductPackageDetailDataTable GetDataByOnhand(string marketID) { return Query<ProductDS.ProductPackageDetailDataTable>("SELECT d.* FROM ProductPackageDetail d JOIN ProductPackage p ON p.PackageID = d.PackageID WHERE p.MarketID = @p0 AND EXISTS (SELECT 1 FROM ProductOnhand o WHERE o.MarketID = p.MarketID AND o.StyleID = d.StyleID AND o.ColorID = d.ColorID AND o.Onhand > 0)", marketID); }
        /// <summary>
        /// Returns one package's details, but only lines in stock.
        /// GetDataByPackageIDIgnoreInventory below returns every line.
        /// </summary>
        public ProductDS.ProductPackageDetailDataTable GetDataByPackageID(string packageID) { return Query<ProductDS.ProductPackageDetailDataTable>("SELECT d.* FROM ProductPackageDetail d JOIN ProductPackage p ON p.PackageID = d.PackageID WHERE d.PackageID = @p0 AND EXISTS (SELECT 1 FROM ProductOnhand o WHERE o.MarketID = p.MarketID AND o.StyleID = d.StyleID AND o.ColorID = d.ColorID AND o.Onhand > 0)", packageID); }
        /// <summary>
        /// Returns every detail line of the package whatever its stock.
        /// </summary>
        public ProductDS.ProductPackageDetailDataTable GetDataByPackageIDIgnoreInventory(string packageID) { return Query<ProductDS.ProductPackageDetailDataTable>("SELECT * FROM ProductPackageDetail WHERE PackageID = @p0", packageID); }
        public int Update(ProductDS.ProductPackageDetailDataTable dataTable) { return UpdateTable(dataTable); }
    }

    /// <summary>套装组</summary>
    public class ProductPackageGroupTableAdapter : EntityTableAdapter
    {
        /// <summary>
        /// Returns one market's package groups.
        /// </summary>
        public ProductDS.ProductPackageGroupDataTable GetData(string marketID) { return Query<ProductDS.ProductPackageGroupDataTable>("SELECT * FROM ProductPackageGroup WHERE MarketID = @p0", marketID); }
    }

    /// <summary>套装</summary>
    public class ProductPackageTableAdapter : EntityTableAdapter
    {
        /// <summary>
        /// Returns one market's packages. The relations then link them to groups and details loaded
        /// into the same set.
        /// </summary>
        public ProductDS.ProductPackageDataTable GetDataByMarketID(string marketID) { return Query<ProductDS.ProductPackageDataTable>("SELECT * FROM ProductPackage WHERE MarketID = @p0", marketID); }
        /// <summary>
        /// Returns the package by ID in any market.
        /// </summary>
        public ProductDS.ProductPackageDataTable GetDataByPackageIDIgnoreInventory(string packageID) { return Query<ProductDS.ProductPackageDataTable>("SELECT * FROM ProductPackage WHERE PackageID = @p0", packageID); }
        public int Update(ProductDS.ProductPackageDataTable dataTable) { return UpdateTable(dataTable); }
    }

    /// <summary>各地区收货时间</summary>
    public class ProductReceiveTimeTableAdapter : EntityTableAdapter
    {
        /// <summary>某款式 (或其 SKU) 在某地区 (空为所有地区) 的收货时间</summary>
        public int Fill(ProductDS.ProductReceiveTimeDataTable dataTable, string styleID, string region) { return FillTable(dataTable, "SELECT * FROM ProductReceiveTime WHERE StyleID = LEFT(@p0, 11) AND (@p1 = '' OR Region = @p1)", styleID, region); }
    }

    /// <summary>商品 SKU</summary>
    public class ProductSkunTableAdapter : EntityTableAdapter
    {
        /// <summary>
        /// Matches on barcode alone, across all markets.
        /// </summary>
        public ProductDS.ProductSkunDataTable GetDataByBarcode(string barcode, string marketID) { return Query<ProductDS.ProductSkunDataTable>("SELECT * FROM ProductSkun WHERE Barcode = @p0", barcode, marketID); }
        /// <summary>
        /// Returns the SKU row as stored, without mapping a split SKU to its original, as
        /// ProductSkunRow.ProductID is the key.
        /// </summary>
        public ProductDS.ProductSkunDataTable GetDataByProductID(string productID) { return Query<ProductDS.ProductSkunDataTable>("SELECT * FROM ProductSkun WHERE ProductID = @p0", productID); }
        /// <summary>某 SKU, 拆分出的 SKU 查到其原 SKU</summary>
        public ProductDS.ProductSkunDataTable GetDataByProductIDNew(string productID) { return Query<ProductDS.ProductSkunDataTable>("SELECT k.* FROM ProductSkun k LEFT JOIN SplitedProduct sp ON sp.PresentSku = @p0 WHERE k.ProductID = IFNULL(sp.OriginalSku, @p0)", productID); }
        /// <summary>
        /// Returns every SKU row of one style.
        /// </summary>
        public ProductDS.ProductSkunDataTable GetDataByStyleID(string styleID) { return Query<ProductDS.ProductSkunDataTable>("SELECT * FROM ProductSkun WHERE StyleID = @p0", styleID); }
    }

    /// <summary>商品重量运费</summary>
    public class ProductWegtcostTableAdapter : EntityTableAdapter
    {
        /// <summary>
        /// Returns the weight and cost rows of one style in one market.
        /// </summary>
        public ProductDS.ProductWegtcostDataTable GetData(string marketID, string styleID) { return Query<ProductDS.ProductWegtcostDataTable>("SELECT * FROM ProductWegtcost WHERE MarketID = @p0 AND StyleID = @p1", marketID, styleID); }
    }

    /// <summary>搜索关键字及结果数</summary>
    public class SearchTableAdapter : EntityTableAdapter
    {
        /// <summary>
        /// Most-searched keywords come first.
        /// </summary>
        public ProductDS.SearchResultDataTable GetData() { return Query<ProductDS.SearchResultDataTable>("SELECT * FROM SearchResult ORDER BY ResultCount DESC"); }
    }

    /// <summary>货架库存</summary>
    public class ShelfProductOnhandTableAdapter : EntityTableAdapter
    {
        /// <summary>拆分款式的库存: 由原 SKU 拆出到该款式的 SKU 的库存</summary>
        public ProductDS.ShelfProductOnhandDataTable GetDataBySqlitStyle(string splitedStyleID) { return Query<ProductDS.ShelfProductOnhandDataTable>("SELECT LEFT(sp.PresentSku, 11) AS StyleID, SUBSTRING(sp.PresentSku, 12, 2) AS ColorID, SUBSTRING(sp.PresentSku, 14, 2) AS SizeID, SUM(s.Onhand) AS Onhand FROM SplitedProduct sp JOIN ShelfProductOnhand s ON CONCAT(s.StyleID, s.ColorID, s.SizeID) = sp.OriginalSku WHERE sp.SplitedStyleID = @p0 GROUP BY sp.PresentSku", splitedStyleID); }
        /// <summary>
        /// Adds up shelf stock per SKU and drops SKUs whose total is zero or below.
        /// </summary>
        public ProductDS.ShelfProductOnhandDataTable GetShelfProductOnHand() { return Query<ProductDS.ShelfProductOnhandDataTable>("SELECT StyleID, ColorID, SizeID, SUM(Onhand) AS Onhand FROM ShelfProductOnhand GROUP BY StyleID, ColorID, SizeID HAVING SUM(Onhand) > 0"); }
    }

    /// <summary>相似款式</summary>
    public class SimilarStyleTableAdapter : EntityTableAdapter
    {
        /// <summary>
        /// Returns one market's similar-style pairs.
        /// </summary>
        public ProductDS.SimilarStyleDataTable GetDataByMarket(string marketID) { return Query<ProductDS.SimilarStyleDataTable>("SELECT * FROM SimilarStyle WHERE MarketID = @p0", marketID); }
    }

    /// <summary>尺码表</summary>
    public class SizeChartTableAdapter : EntityTableAdapter
    {
        /// <summary>
        /// Keeps size-chart rows of styles that have some stock in the market, ordered by style and
        /// then Sequence, so each style's chart comes back together.
        /// </summary>
        public ProductDS.SizeChartDataTable GetDataByOnHand(string marketID) { return Query<ProductDS.SizeChartDataTable>("SELECT c.* FROM SizeChart c WHERE EXISTS (SELECT 1 FROM ProductOnhand o WHERE o.MarketID = @p0 AND o.StyleID = c.StyleID AND o.Onhand > 0) ORDER BY c.StyleID, c.Sequence", marketID); }
        /// <summary>
        /// Returns one style's chart in Sequence order, including rows whose values are NULL or 0.
        /// </summary>
        public ProductDS.SizeChartDataTable GetDataByStyleID(string styleID) { return Query<ProductDS.SizeChartDataTable>("SELECT * FROM SizeChart WHERE StyleID = @p0 ORDER BY Sequence", styleID); }
        /// <summary>
        /// Returns only rows where at least one of the two values is present and not zero, treating
        /// NULL as 0.
        /// </summary>
        public ProductDS.SizeChartDataTable GetRealDataByStyleID(string styleID) { return Query<ProductDS.SizeChartDataTable>("SELECT * FROM SizeChart WHERE StyleID = @p0 AND (IFNULL(MetricValue, 0) <> 0 OR IFNULL(BritishValue, 0) <> 0) ORDER BY Sequence", styleID); }
        /// <summary>
        /// Updates the two values of one keyed row, with the arguments in key order: style, size,
        /// type. It returns 0 when no such row exists and does not insert one.
        /// </summary>
        public int UpdateSizeChart(string styleID, string size, string type, decimal metricValue, decimal britishValue) { return Execute("UPDATE SizeChart SET MetricValue = @p3, BritishValue = @p4 WHERE StyleID = @p0 AND Size = @p1 AND Type = @p2", styleID, size, type, metricValue, britishValue); }
        /// <summary>
        /// Passes the table to UpdateTable and returns its count.
        /// </summary>
        public int Update(ProductDS.SizeChartDataTable dataTable) { return UpdateTable(dataTable); }
    }

    /// <summary>网店的款式尺码</summary>
    public class SizesInEshopTableAdapter : EntityTableAdapter
    {
        /// <summary>
        /// Keeps sizes that are in stock for that style in the market, ordered by style and then
        /// size Sequence.
        /// </summary>
        public ProductDS.SizesInEshopDataTable GetDataByOnHand(string marketID) { return Query<ProductDS.SizesInEshopDataTable>("SELECT s.* FROM SizesInEshop s WHERE EXISTS (SELECT 1 FROM ProductOnhand o WHERE o.MarketID = @p0 AND o.StyleID = s.StyleID AND o.SizeID = s.SizeID AND o.Onhand > 0) ORDER BY s.StyleID, s.Sequence", marketID); }
        /// <summary>
        /// Returns one style's sizes in Sequence order.
        /// </summary>
        public ProductDS.SizesInEshopDataTable GetDataByStyleID(string styleID) { return Query<ProductDS.SizesInEshopDataTable>("SELECT * FROM SizesInEshop WHERE StyleID = @p0 ORDER BY Sequence", styleID); }
        /// <summary>
        /// INSERT IGNORE adds the style and size pair only if its key does not exist yet, returning
        /// 1 for a new row and 0 for an existing one. Name and Sequence are not written.
        /// </summary>
        public int SaveSizesInEshop(string styleID, string sizeID) { return Execute("INSERT IGNORE INTO SizesInEshop (StyleID, SizeID) VALUES (@p0, @p1)", styleID, sizeID); }
        public int Update(ProductDS.SizesInEshopDataTable dataTable) { return UpdateTable(dataTable); }
    }

    /// <summary>系统中的尺码</summary>
    public class SizesInTigerSystemTableAdapter : EntityTableAdapter
    {
        /// <summary>
        /// Returns one style's size names in one language, with langID as an int.
        /// </summary>
        public ProductDS.SizesInTigerSystemDataTable GetDataByStyleIDAndLangID(string styleID, int langID) { return Query<ProductDS.SizesInTigerSystemDataTable>("SELECT * FROM SizesInTigerSystem WHERE StyleID = @p0 AND LangID = @p1", styleID, langID); }
        /// <summary>
        /// Matches on style only, returning size names in every language.
        /// </summary>
        public ProductDS.SizesInTigerSystemDataTable GetDataByStyleIDAndSizeID(string styleID) { return Query<ProductDS.SizesInTigerSystemDataTable>("SELECT * FROM SizesInTigerSystem WHERE StyleID = @p0", styleID); }
    }

    /// <summary>拆分的商品: 原 SKU 拆分为新款式的 SKU</summary>
    public class SplitedProductTableAdapter : EntityTableAdapter
    {
        /// <summary>
        /// Returns the split rows made for one split-off style.
        /// </summary>
        public ProductDS.SplitedProductDataTable GetDataBySplitedStyleID(string splitedStyleID) { return Query<ProductDS.SplitedProductDataTable>("SELECT * FROM SplitedProduct WHERE SplitedStyleID = @p0", splitedStyleID); }
        /// <summary>
        /// Filters on the StyleID column rather than on SplitedStyleID.
        /// </summary>
        public ProductDS.SplitedProductDataTable GetDataByStyleID(string styleID) { return Query<ProductDS.SplitedProductDataTable>("SELECT * FROM SplitedProduct WHERE StyleID = @p0", styleID); }
    }

    /// <summary>款式属性</summary>
    public class StyleAttributeTableAdapter : EntityTableAdapter
    {
        /// <summary>
        /// Keeps attributes of styles that have some stock in the market.
        /// </summary>
        public ProductDS.StyleAttributeDataTable GetDataByOnhand(string marketID) { return Query<ProductDS.StyleAttributeDataTable>("SELECT a.* FROM StyleAttribute a WHERE EXISTS (SELECT 1 FROM ProductOnhand o WHERE o.MarketID = @p0 AND o.StyleID = a.StyleID AND o.Onhand > 0)", marketID); }
        /// <summary>
        /// Returns the single keyed row of one style, if any.
        /// </summary>
        public ProductDS.StyleAttributeDataTable GetDataByStyleID(string styleID) { return Query<ProductDS.StyleAttributeDataTable>("SELECT * FROM StyleAttribute WHERE StyleID = @p0", styleID); }
        public int Update(ProductDS.StyleAttributeDataTable dataTable) { return UpdateTable(dataTable); }
    }

    /// <summary>款式颜色信息 (名称、基本价、库存)</summary>
    public class StyleColorInfoTableAdapter : EntityTableAdapter
    {
        /// <summary>
        /// Builds one row per colour of each style in the category, with the base price (NULL if
        /// none) and the stock summed over all sizes. IFNULL makes that sum 0 when the colour has
        /// no stock rows.
        /// </summary>
        public ProductDS.StyleColorInfoDataTable GetData(string categoryID, string marketID) { return Query<ProductDS.StyleColorInfoDataTable>("SELECT c.MarketID, p.CategoryID, c.StyleID, c.ColorID, c.Name, pr.CurPrice AS Price, (SELECT IFNULL(SUM(o.Onhand), 0) FROM ProductOnhand o WHERE o.MarketID = c.MarketID AND o.StyleID = c.StyleID AND o.ColorID = c.ColorID) AS Onhand FROM ColorsInEshop c JOIN ProductCategoryInEshop p ON p.StyleID = c.StyleID LEFT JOIN Price pr ON pr.StyleID = c.StyleID AND pr.MarketID = c.MarketID AND pr.UserLevelID = '' WHERE p.CategoryID = @p0 AND c.MarketID = @p1", categoryID, marketID); }
        /// <summary>
        /// Same columns for one colour, with CategoryID set to '' because no category is joined.
        /// </summary>
        public ProductDS.StyleColorInfoDataTable GetDataByStyleIDColorID(string marketID, string styleID, string colorID) { return Query<ProductDS.StyleColorInfoDataTable>("SELECT c.MarketID, '' AS CategoryID, c.StyleID, c.ColorID, c.Name, pr.CurPrice AS Price, (SELECT IFNULL(SUM(o.Onhand), 0) FROM ProductOnhand o WHERE o.MarketID = c.MarketID AND o.StyleID = c.StyleID AND o.ColorID = c.ColorID) AS Onhand FROM ColorsInEshop c LEFT JOIN Price pr ON pr.StyleID = c.StyleID AND pr.MarketID = c.MarketID AND pr.UserLevelID = '' WHERE c.MarketID = @p0 AND c.StyleID = @p1 AND c.ColorID = @p2", marketID, styleID, colorID); }
    }

    /// <summary>系统中的款式描述</summary>
    public class StyleDescripstionInTigerSystemTableAdapter : EntityTableAdapter
    {
        /// <summary>
        /// Returns the style's description for one market.
        /// </summary>
        public ProductDS.StyleDescripstionInTigerSystemDataTable GetDataByStyleIDAndMarketID(string styleID, string marketID) { return Query<ProductDS.StyleDescripstionInTigerSystemDataTable>("SELECT * FROM StyleDescripstionInTigerSystem WHERE StyleID = @p0 AND MarketID = @p1", styleID, marketID); }
    }

    /// <summary>款式版型</summary>
    public class StyleFitTableAdapter : EntityTableAdapter
    {
        /// <summary>
        /// Deletes every stored fit row of the style and returns how many were removed.
        /// </summary>
        public int DeleteStyleFit(string styleID) { return Execute("DELETE FROM StyleFit WHERE StyleID = @p0", styleID); }
        /// <summary>
        /// EXISTS keeps a fit row when its style is an eshop style of the market, once per style.
        /// </summary>
        public ProductDS.StyleFitDataTable GetDataByMarketID(string marketID) { return Query<ProductDS.StyleFitDataTable>("SELECT f.* FROM StyleFit f WHERE EXISTS (SELECT 1 FROM StyleInEshop s WHERE s.StyleID = f.StyleID AND s.MarketID = @p0)", marketID); }
        /// <summary>
        /// Returns the style's fit row, at most one under the table's key.
        /// </summary>
        public ProductDS.StyleFitDataTable GetDataByStyleID(string styleID) { return Query<ProductDS.StyleFitDataTable>("SELECT * FROM StyleFit WHERE StyleID = @p0", styleID); }
        public int Update(ProductDS.StyleFitDataTable dataTable) { return UpdateTable(dataTable); }
    }

    /// <summary>网店的款式</summary>
    public class StyleInEshopTableAdapter : EntityTableAdapter
    {
        /// <summary>网店款式对应的系统款式</summary>
        public object GetDBStyleByEshopStyle(string styleID) { return Scalar("SELECT IFNULL(DBStyle, StyleID) FROM StyleInEshop WHERE StyleID = @p0", styleID); }
        /// <summary>
        /// (Display &amp; 1) = 1 keeps only styles whose lowest Display bit is set; 3 passes and 2
        /// does not.
        /// </summary>
        public ProductDS.StyleInEshopDataTable GetDataActiveByStyle(string styleID) { return Query<ProductDS.StyleInEshopDataTable>("SELECT * FROM StyleInEshop WHERE StyleID = @p0 AND (Display & 1) = 1", styleID); }
        public ProductDS.StyleInEshopDataTable GetDataByDisplayStyleID(string styleID) { return Query<ProductDS.StyleInEshopDataTable>("SELECT * FROM StyleInEshop WHERE StyleID = @p0 AND (Display & 1) = 1", styleID); }
        /// <summary>
        /// LEFT(StyleID, 5) compares the first five characters of each stored style, so every style
        /// sharing that prefix is returned.
        /// </summary>
        public ProductDS.StyleInEshopDataTable GetDataByFirst5DigitsStyleID(string first5DigitsStyleID) { return Query<ProductDS.StyleInEshopDataTable>("SELECT * FROM StyleInEshop WHERE LEFT(StyleID, 5) = @p0", first5DigitsStyleID); }
        /// <summary>
        /// Searches the ID, name and description of one market's styles for the keyword anywhere in
        /// the text. An empty keyword matches every style of the market.
        /// </summary>
        public ProductDS.StyleInEshopDataTable GetDataByKeyword(string keyword, string marketID) { return Query<ProductDS.StyleInEshopDataTable>("SELECT * FROM StyleInEshop WHERE MarketID = @p1 AND (StyleID LIKE CONCAT('%', @p0, '%') OR Name LIKE CONCAT('%', @p0, '%') OR Description LIKE CONCAT('%', @p0, '%'))", keyword, marketID); }
        /// <summary>
        /// Keeps styles with at least one size in stock in the same market.
        /// </summary>
        public ProductDS.StyleInEshopDataTable GetDataByOnhand(string marketID) { return Query<ProductDS.StyleInEshopDataTable>("SELECT s.* FROM StyleInEshop s WHERE s.MarketID = @p0 AND EXISTS (SELECT 1 FROM ProductOnhand o WHERE o.MarketID = s.MarketID AND o.StyleID = s.StyleID AND o.Onhand > 0)", marketID); }
        /// <summary>
        /// Returns the style by ID without the Display test.
        /// </summary>
        public ProductDS.StyleInEshopDataTable GetDataByStyle(string styleID) { return Query<ProductDS.StyleInEshopDataTable>("SELECT * FROM StyleInEshop WHERE StyleID = @p0", styleID); }
        public int Update(ProductDS.StyleInEshopDataTable dataTable) { return UpdateTable(dataTable); }
    }

    /// <summary>款式知识</summary>
    public class StyleKnowledgeBaseTableAdapter : EntityTableAdapter
    {
        /// <summary>
        /// Loads every style–knowledge link.
        /// </summary>
        public ProductDS.StyleKnowledgeBaseDataTable GetData() { return Query<ProductDS.StyleKnowledgeBaseDataTable>("SELECT * FROM StyleKnowledgeBase"); }
        public int Update(ProductDS.StyleKnowledgeBaseDataTable dataTable) { return UpdateTable(dataTable); }
    }

    /// <summary>款式所属套装</summary>
    public class StylePackageRelationTableAdapter : EntityTableAdapter
    {
        /// <summary>
        /// Returns every style–package link of one market.
        /// </summary>
        public ProductDS.StylePackageRelationDataTable GetDataByMarketID(string marketID) { return Query<ProductDS.StylePackageRelationDataTable>("SELECT * FROM StylePackageRelation WHERE MarketID = @p0", marketID); }
        /// <summary>
        /// Returns one style's package links in a market, ready for GetProductPackageRows.
        /// </summary>
        public ProductDS.StylePackageRelationDataTable GetDataByMarketIDStyleID(string marketID, string styleID) { return Query<ProductDS.StylePackageRelationDataTable>("SELECT * FROM StylePackageRelation WHERE MarketID = @p0 AND StyleID = @p1", marketID, styleID); }
    }

    /// <summary>款式厚度</summary>
    public class StyleThicknessTableAdapter : EntityTableAdapter
    {
        /// <summary>
        /// Loads every style's thickness.
        /// </summary>
        public ProductDS.StyleThicknessDataTable GetDataAll() { return Query<ProductDS.StyleThicknessDataTable>("SELECT * FROM StyleThickness"); }
        /// <summary>
        /// Matches stock on t.Style, the name this table uses for the style column.
        /// </summary>
        public ProductDS.StyleThicknessDataTable GetDataByOnhand(string marketID) { return Query<ProductDS.StyleThicknessDataTable>("SELECT t.* FROM StyleThickness t WHERE EXISTS (SELECT 1 FROM ProductOnhand o WHERE o.MarketID = @p0 AND o.StyleID = t.Style AND o.Onhand > 0)", marketID); }
        public int Update(ProductDS.StyleThicknessDataTable dataTable) { return UpdateTable(dataTable); }
    }

    /// <summary>建议搭配款式</summary>
    public class SuggestStyleTableAdapter : EntityTableAdapter
    {
        /// <summary>
        /// Returns suggestions for one style on one channel. Level '' applies to every level, and
        /// rows come back in Sequence order.
        /// </summary>
        public int Fill(ProductDS.SuggestStyleDataTable dataTable, int channel, string styleID, string level) { return FillTable(dataTable, "SELECT * FROM SuggestStyle WHERE Channel = @p0 AND StyleID = @p1 AND (Level = '' OR Level = @p2) ORDER BY Sequence", channel, styleID, level); }
    }

    /// <summary>厚度</summary>
    public class ThicknessMasterTableAdapter : EntityTableAdapter
    {
        /// <summary>
        /// Fills the caller's table with every thickness name.
        /// </summary>
        public int Fill(ProductDS.ThicknessMasterDataTable dataTable) { return FillTable(dataTable, "SELECT * FROM ThicknessMaster"); }
    }

    /// <summary>搭配价</summary>
    public class TogetherPriceTableAdapter : EntityTableAdapter
    {
        /// <summary>
        /// Level '' rows apply to every level, so for one together style both a general and a
        /// level-specific row may come back. Key order in the table is primary style, then together
        /// style.
        /// </summary>
        public int FillByPrimaryStyle(ProductDS.TogetherPriceDataTable dataTable, string brandID, string marketID, string level, string primaryStyle) { return FillTable(dataTable, "SELECT * FROM TogetherPrice WHERE BrandID = @p0 AND MarketID = @p1 AND (Level = '' OR Level = @p2) AND PrimaryStyle = @p3", brandID, marketID, level, primaryStyle); }
    }
}
