using System.Data;
using Tiger.EShop.Entity;

namespace Tiger.EShop.Controller.NormalController.UCController
{
    /// <summary>
    /// 款色的相似属性: 所在分类及其上级、同级分类
    /// </summary>
    public partial class UCProductSimilarPropertyDS : EntityDataSet
    {
        /// <summary>
        /// Each table registers under the first argument of its own base constructor. The
        /// properties below look tables up by those same strings, so renaming one side without the
        /// other breaks the lookup.
        /// </summary>
        public UCProductSimilarPropertyDS() : base("UCProductSimilarPropertyDS", new CategoryProductDataTable(), new SubCategoryDataTable(), new CategoryDataTable(), new CategoryChildrenDataTable(), new MainCategoryDataTable()) { }

        public CategoryProductDataTable CategoryProduct { get { return (CategoryProductDataTable)Tables["CategoryProduct"]; } }
        public SubCategoryDataTable SubCategory { get { return (SubCategoryDataTable)Tables["SubCategory"]; } }
        public CategoryDataTable Category { get { return (CategoryDataTable)Tables["Category"]; } }
        public CategoryChildrenDataTable CategoryChildren { get { return (CategoryChildrenDataTable)Tables["CategoryChildren"]; } }
        public MainCategoryDataTable MainCategory { get { return (MainCategoryDataTable)Tables["MainCategory"]; } }

        /// <summary>款色所在的分类</summary>
        public class CategoryProductDataTable : EntityTable<CategoryProductRow>
        {
            /// <summary>
            /// No key column is given here, unlike the other four tables, so this table offers no
            /// FindBy lookup. The same category, style and colour can be added more than once.
            /// </summary>
            public CategoryProductDataTable() : base("CategoryProduct", "CategoryID StyleID ColorID") { }
            /// <summary>
            /// NewRow returns a detached row. It only becomes part of the table when passed to
            /// AddCategoryProductRow.
            /// </summary>
            public CategoryProductRow NewCategoryProductRow() { return (CategoryProductRow)NewRow(); }
            public void AddCategoryProductRow(CategoryProductRow row) { Rows.Add(row); }
        }

        public class CategoryProductRow : EntityRow
        {
            /// <summary>
            /// DataRowBuilder is only supplied by the owning DataTable, so rows are created through
            /// NewCategoryProductRow and never constructed directly.
            /// </summary>
            internal CategoryProductRow(DataRowBuilder builder) : base(builder) { }
            public string CategoryID { get { return Get<string>("CategoryID"); } set { this["CategoryID"] = value; } }
            public string StyleID { get { return Get<string>("StyleID"); } set { this["StyleID"] = value; } }
            public string ColorID { get { return Get<string>("ColorID"); } set { this["ColorID"] = value; } }
        }

        /// <summary>款色所在的分类</summary>
        public class SubCategoryDataTable : EntityTable<SubCategoryRow>
        {
            /// <summary>
            /// The third argument names CategoryID as the column that FindRow, and so
            /// FindByCategoryID, searches by.
            /// </summary>
            public SubCategoryDataTable() : base("SubCategory", "CategoryID ParentCategory NameLKey LocalName Type:int Order:int", "CategoryID") { }
            public SubCategoryRow NewSubCategoryRow() { return (SubCategoryRow)NewRow(); }
            public void AddSubCategoryRow(SubCategoryRow row) { Rows.Add(row); }
            public SubCategoryRow FindByCategoryID(string categoryID) { return FindRow(categoryID); }
        }

        public class SubCategoryRow : EntityRow
        {
            internal SubCategoryRow(DataRowBuilder builder) : base(builder) { }
            public string CategoryID { get { return Get<string>("CategoryID"); } set { this["CategoryID"] = value; } }
            public string ParentCategory { get { return Get<string>("ParentCategory"); } set { this["ParentCategory"] = value; } }
            public string NameLKey { get { return Get<string>("NameLKey"); } set { this["NameLKey"] = value; } }
            public string LocalName { get { return Get<string>("LocalName"); } set { this["LocalName"] = value; } }
            /// <summary>
            /// Type and Order are the columns declared with the ":int" suffix in the table's column
            /// list. Every other column is read as a string.
            /// </summary>
            public int Type { get { return Get<int>("Type"); } set { this["Type"] = value; } }
            public int Order { get { return Get<int>("Order"); } set { this["Order"] = value; } }
        }

        /// <summary>上一级分类</summary>
        public class CategoryDataTable : EntityTable<CategoryRow>
        {
            /// <summary>
            /// Same columns and lookup column as SubCategory. Only the table name and its role
            /// differ: this one holds the parent category.
            /// </summary>
            public CategoryDataTable() : base("Category", "CategoryID ParentCategory NameLKey LocalName Type:int Order:int", "CategoryID") { }
            public CategoryRow NewCategoryRow() { return (CategoryRow)NewRow(); }
            public void AddCategoryRow(CategoryRow row) { Rows.Add(row); }
            public CategoryRow FindByCategoryID(string categoryID) { return FindRow(categoryID); }
        }

        public class CategoryRow : EntityRow
        {
            internal CategoryRow(DataRowBuilder builder) : base(builder) { }
            public string CategoryID { get { return Get<string>("CategoryID"); } set { this["CategoryID"] = value; } }
            public string ParentCategory { get { return Get<string>("ParentCategory"); } set { this["ParentCategory"] = value; } }
            public string NameLKey { get { return Get<string>("NameLKey"); } set { this["NameLKey"] = value; } }
            public string LocalName { get { return Get<string>("LocalName"); } set { this["LocalName"] = value; } }
            public int Type { get { return Get<int>("Type"); } set { this["Type"] = value; } }
            public int Order { get { return Get<int>("Order"); } set { this["Order"] = value; } }
        }

        /// <summary>上一级分类下的所有分类</summary>
        public class CategoryChildrenDataTable : EntityTable<CategoryChildrenRow>
        {
            /// <summary>
            /// Same schema again. This table holds every category under the parent, including the
            /// one the style and colour sits in.
            /// </summary>
            public CategoryChildrenDataTable() : base("CategoryChildren", "CategoryID ParentCategory NameLKey LocalName Type:int Order:int", "CategoryID") { }
            public CategoryChildrenRow NewCategoryChildrenRow() { return (CategoryChildrenRow)NewRow(); }
            public void AddCategoryChildrenRow(CategoryChildrenRow row) { Rows.Add(row); }
            public CategoryChildrenRow FindByCategoryID(string categoryID) { return FindRow(categoryID); }
        }

        public class CategoryChildrenRow : EntityRow
        {
            internal CategoryChildrenRow(DataRowBuilder builder) : base(builder) { }
            public string CategoryID { get { return Get<string>("CategoryID"); } set { this["CategoryID"] = value; } }
            public string ParentCategory { get { return Get<string>("ParentCategory"); } set { this["ParentCategory"] = value; } }
            public string NameLKey { get { return Get<string>("NameLKey"); } set { this["NameLKey"] = value; } }
            public string LocalName { get { return Get<string>("LocalName"); } set { this["LocalName"] = value; } }
            public int Type { get { return Get<int>("Type"); } set { this["Type"] = value; } }
            public int Order { get { return Get<int>("Order"); } set { this["Order"] = value; } }
        }

        /// <summary>最上一级分类</summary>
        public class MainCategoryDataTable : EntityTable<MainCategoryRow>
        {
            /// <summary>
            /// Same schema again. This table holds the top-level category.
            /// </summary>
            public MainCategoryDataTable() : base("MainCategory", "CategoryID ParentCategory NameLKey LocalName Type:int Order:int", "CategoryID") { }
            public MainCategoryRow NewMainCategoryRow() { return (MainCategoryRow)NewRow(); }
            public void AddMainCategoryRow(MainCategoryRow row) { Rows.Add(row); }
            public MainCategoryRow FindByCategoryID(string categoryID) { return FindRow(categoryID); }
        }

        public class MainCategoryRow : EntityRow
        {
            internal MainCategoryRow(DataRowBuilder builder) : base(builder) { }
            public string CategoryID { get { return Get<string>("CategoryID"); } set { this["CategoryID"] = value; } }
            public string ParentCategory { get { return Get<string>("ParentCategory"); } set { this["ParentCategory"] = value; } }
            public string NameLKey { get { return Get<string>("NameLKey"); } set { this["NameLKey"] = value; } }
            public string LocalName { get { return Get<string>("LocalName"); } set { this["LocalName"] = value; } }
            public int Type { get { return Get<int>("Type"); } set { this["Type"] = value; } }
            public int Order { get { return Get<int>("Order"); } set { this["Order"] = value; } }
        }
    }
}
