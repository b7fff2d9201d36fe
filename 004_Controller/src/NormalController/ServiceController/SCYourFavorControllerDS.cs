using System.Data;
using Tiger.EShop.Entity;

namespace Tiger.EShop.Controller.NormalController.ServiceController
{
    /// <summary>
    /// 猜你喜欢 / 推荐的款色列表 (由 SCYourFavorController 等填充)
    /// </summary>
    public partial class SCYourFavorControllerDS : EntityDataSet
    {
        /// <summary>
        /// The ProductDataTable is handed to the base class here, which is how the Product property
        /// can later find it in Tables.
        /// </summary>
        public SCYourFavorControllerDS() : base("SCYourFavorControllerDS", new ProductDataTable()) { }

        /// <summary>
        /// The key "Product" must match the table name given in ProductDataTable's constructor. If
        /// it does not, Tables returns null and the first access to the table fails.
        /// </summary>
        public ProductDataTable Product { get { return (ProductDataTable)Tables["Product"]; } }

        /// <summary>推荐的款色及其价格</summary>
        public class ProductDataTable : EntityTable<ProductRow>
        {
            /// <summary>
            /// Column names are separated by spaces. A type written after a colon must match the
            /// Get&lt;T&gt; that ProductRow uses for that column.
            /// </summary>
            public ProductDataTable() : base("Product", "ProductID ColorID ProductName ColorName OriginPrice:decimal NewPrice:decimal WWSPrice:decimal Place:short Rank:int IsNew") { }
            public ProductRow NewProductRow() { return (ProductRow)NewRow(); }
            public void AddProductRow(ProductRow row) { Rows.Add(row); }
        }

        public class ProductRow : EntityRow
        {
            /// <summary>
            /// Internal, so rows are obtained through NewProductRow rather than built directly.
            /// </summary>
            internal ProductRow(DataRowBuilder builder) : base(builder) { }
            public string ProductID { get { return Get<string>("ProductID"); } set { this["ProductID"] = value; } }
            public string ColorID { get { return Get<string>("ColorID"); } set { this["ColorID"] = value; } }
            public string ProductName { get { return Get<string>("ProductName"); } set { this["ProductName"] = value; } }
            public string ColorName { get { return Get<string>("ColorName"); } set { this["ColorName"] = value; } }
            public decimal OriginPrice { get { return Get<decimal>("OriginPrice"); } set { this["OriginPrice"] = value; } }
            public decimal NewPrice { get { return Get<decimal>("NewPrice"); } set { this["NewPrice"] = value; } }
            public decimal WWSPrice { get { return Get<decimal>("WWSPrice"); } set { this["WWSPrice"] = value; } }
            public short Place { get { return Get<short>("Place"); } set { this["Place"] = value; } }
            public int Rank { get { return Get<int>("Rank"); } set { this["Rank"] = value; } }
            public string IsNew { get { return Get<string>("IsNew"); } set { this["IsNew"] = value; } }
        }
    }
}
