/*
 * Models product extension attributes as a typed DataSet: attributes, their options, attribute
 * types, the options each type holds, links between attribute options, the attributes each
 * category may use, and the value each style stores per attribute option. Every table class passes
 * its name, a space-separated column list and its key columns to EntityTable, and each row class
 * reads columns through Get<T> and writes them through the indexer. The adapter classes fill these
 * tables with MySQL-dialect SQL through Query, change rows directly through Execute, or write back
 * edited tables through UpdateTable and UpdateRows. Positional arguments bind in order to @p0, @p1
 * and so on.
 */
using System;
using System.Data;
using System.Linq;

namespace Tiger.EShop.Entity
{
    /// <summary>
    /// 商品的扩展属性
    /// </summary>
    public partial class ProductExtension : EntityDataSet
    {
        /// <summary>
        /// Registers the seven tables under the dataset name "ProductExtension". The typed
        /// properties below look tables up by the names these constructors pass.
        /// </summary>
        public ProductExtension() : base("ProductExtension",
            new CategoryPropertyDataTable(), new ExtensionPropertyDataTable(), new PropertyDataTable(),
            new PropertyConnectionDataTable(), new PropertyOptionDataTable(), new PropertyTypeDataTable(),
            new RelationDataTable())
        {
        }
        /// <summary>
        /// Each property casts Tables[name], so the string must match the name given in that
        /// table's constructor. For an unknown name the DataSet indexer returns null, and the cast
        /// passes that null through.
        /// </summary>
        public CategoryPropertyDataTable CategoryProperty { get { return (CategoryPropertyDataTable)Tables["CategoryProperty"]; } }
        public ExtensionPropertyDataTable ExtensionProperty { get { return (ExtensionPropertyDataTable)Tables["ExtensionProperty"]; } }
        public PropertyDataTable Property { get { return (PropertyDataTable)Tables["Property"]; } }
        public PropertyConnectionDataTable PropertyConnection { get { return (PropertyConnectionDataTable)Tables["PropertyConnection"]; } }
        public PropertyOptionDataTable PropertyOption { get { return (PropertyOptionDataTable)Tables["PropertyOption"]; } }
        public PropertyTypeDataTable PropertyType { get { return (PropertyTypeDataTable)Tables["PropertyType"]; } }
        public RelationDataTable Relation { get { return (RelationDataTable)Tables["Relation"]; } }

        /// <summary>类别可用的属性</summary>
        public class CategoryPropertyDataTable : EntityTable<CategoryPropertyRow>
        {
            /// <summary>
            /// The key is CategoryID plus PropertyID, so OptionID does not take part in uniqueness.
            /// The insert in CategoryPropertyTableAdapter always writes 0 for it.
            /// </summary>
            public CategoryPropertyDataTable() : base("CategoryProperty", "CategoryID PropertyID:int OptionID:int", "CategoryID PropertyID") { }
        }

        public class CategoryPropertyRow : EntityRow
        {
            internal CategoryPropertyRow(DataRowBuilder builder) : base(builder) { }
            public int PropertyID { get { return Get<int>("PropertyID"); } set { this["PropertyID"] = value; } }
            public int OptionID { get { return Get<int>("OptionID"); } set { this["OptionID"] = value; } }
        }

        /// <summary>款式的扩展属性值</summary>
        public class ExtensionPropertyDataTable : EntityTable<ExtensionPropertyRow>
        {
            public ExtensionPropertyDataTable() : base("ExtensionProperty", "StyleID PropertyID:int OptionID:int Value", "StyleID PropertyID OptionID") { }
            /// <summary>
            /// FindRow receives the values in the same order as the key list StyleID, PropertyID,
            /// OptionID, so the arguments must keep that order.
            /// </summary>
            public ExtensionPropertyRow FindByStyleIDPropertyIDOptionID(string styleID, int propertyID, int optionID) { return FindRow(styleID, propertyID, optionID); }
        }

        public class ExtensionPropertyRow : EntityRow
        {
            internal ExtensionPropertyRow(DataRowBuilder builder) : base(builder) { }
            public string StyleID { get { return Get<string>("StyleID"); } set { this["StyleID"] = value; } }
            public int PropertyID { get { return Get<int>("PropertyID"); } set { this["PropertyID"] = value; } }
            public int OptionID { get { return Get<int>("OptionID"); } set { this["OptionID"] = value; } }
            public string Value { get { return Get<string>("Value"); } set { this["Value"] = value; } }
        }

        /// <summary>属性</summary>
        public class PropertyDataTable : EntityTable<PropertyRow>
        {
            /// <summary>
            /// PropertyTypeID is declared as byte here and in PropertyType and Relation, so values
            /// from 0 to 255 fit the typed columns.
            /// </summary>
            public PropertyDataTable() : base("Property", "PropertyID:int PropertyTypeID:byte Name NameLKey Type Must Priority:int Regex Error Visible", "PropertyID") { }
            public PropertyRow FindByPropertyID(int propertyID) { return FindRow(propertyID); }
        }

        public class PropertyRow : EntityRow
        {
            internal PropertyRow(DataRowBuilder builder) : base(builder) { }
            public int PropertyID { get { return Get<int>("PropertyID"); } set { this["PropertyID"] = value; } }
            public string NameLKey { get { return Get<string>("NameLKey"); } set { this["NameLKey"] = value; } }
            public string Type { get { return Get<string>("Type"); } set { this["Type"] = value; } }
            public string Must { get { return Get<string>("Must"); } set { this["Must"] = value; } }
            public int Priority { get { return Get<int>("Priority"); } set { this["Priority"] = value; } }
        }

        /// <summary>属性之间的关联</summary>
        public class PropertyConnectionDataTable : EntityTable<PropertyConnectionRow>
        {
            /// <summary>
            /// All four columns form the key, so one option can connect to many other options, but
            /// each pair is stored at most once. The row class has no typed accessors, so callers
            /// read its columns through the indexer.
            /// </summary>
            public PropertyConnectionDataTable() : base("PropertyConnection", "PropertyID:int OptionID:int ConnectPropertyID:int ConnectOptionID:int", "PropertyID OptionID ConnectPropertyID ConnectOptionID") { }
        }

        public class PropertyConnectionRow : EntityRow
        {
            internal PropertyConnectionRow(DataRowBuilder builder) : base(builder) { }
        }

        /// <summary>属性选项</summary>
        public class PropertyOptionDataTable : EntityTable<PropertyOptionRow>
        {
            /// <summary>
            /// The key is the pair PropertyID, OptionID, so option numbers only need to be unique
            /// within one property. AddPropertyOption relies on this.
            /// </summary>
            public PropertyOptionDataTable() : base("PropertyOption", "PropertyID:int OptionID:int Name NameLKey LinkTo Visible", "PropertyID OptionID") { }
            public PropertyOptionRow FindByPropertyIDOptionID(int propertyID, int optionID) { return FindRow(propertyID, optionID); }
        }

        public class PropertyOptionRow : EntityRow
        {
            internal PropertyOptionRow(DataRowBuilder builder) : base(builder) { }
            public int PropertyID { get { return Get<int>("PropertyID"); } set { this["PropertyID"] = value; } }
            public string NameLKey { get { return Get<string>("NameLKey"); } set { this["NameLKey"] = value; } }
            public string LinkTo { get { return Get<string>("LinkTo"); } set { this["LinkTo"] = value; } }
            public string Visible { get { return Get<string>("Visible"); } set { this["Visible"] = value; } }
        }

        /// <summary>属性类型</summary>
        public class PropertyTypeDataTable : EntityTable<PropertyTypeRow>
        {
            public PropertyTypeDataTable() : base("PropertyType", "PropertyTypeID:byte Name", "PropertyTypeID") { }
        }

        public class PropertyTypeRow : EntityRow
        {
            internal PropertyTypeRow(DataRowBuilder builder) : base(builder) { }
            public byte PropertyTypeID { get { return Get<byte>("PropertyTypeID"); } set { this["PropertyTypeID"] = value; } }
        }

        /// <summary>属性类型包含的属性选项</summary>
        public class RelationDataTable : EntityTable<RelationRow>
        {
            /// <summary>
            /// The key has three parts, so a type can include many options of the same property,
            /// and each option appears once per type.
            /// </summary>
            public RelationDataTable() : base("Relation", "PropertyTypeID:byte PropertyID:int OptionID:int", "PropertyTypeID PropertyID OptionID") { }
        }

        public class RelationRow : EntityRow
        {
            internal RelationRow(DataRowBuilder builder) : base(builder) { }
            public int PropertyID { get { return Get<int>("PropertyID"); } set { this["PropertyID"] = value; } }
            public int OptionID { get { return Get<int>("OptionID"); } set { this["OptionID"] = value; } }
        }
    }
}

namespace Tiger.EShop.Entity.ProductExtensionTableAdapters
{
    /// <summary>类别可用的属性</summary>
    public class CategoryPropertyTableAdapter : EntityTableAdapter
    {
        /// <summary>类别可用的属性: 该类别及其所有上层类别的属性</summary>
        public ProductExtension.CategoryPropertyDataTable GetDataByCategoryID(string categoryID) { return Query<ProductExtension.CategoryPropertyDataTable>("WITH RECURSIVE up (CategoryID, ParentCategoryID) AS (SELECT CategoryID, ParentCategoryID FROM Category WHERE CategoryID = @p0 UNION ALL SELECT c.CategoryID, c.ParentCategoryID FROM Category c JOIN up ON c.CategoryID = up.ParentCategoryID) SELECT DISTINCT cp.* FROM CategoryProperty cp WHERE cp.CategoryID = @p0 OR cp.CategoryID IN (SELECT CategoryID FROM up)", categoryID); }
        /// <summary>
        /// Returns every category that directly lists the property. Unlike GetDataByCategoryID,
        /// this query does not walk the category tree.
        /// </summary>
        public ProductExtension.CategoryPropertyDataTable GetDataByPropertyID(int propertyID) { return Query<ProductExtension.CategoryPropertyDataTable>("SELECT * FROM CategoryProperty WHERE PropertyID = @p0", propertyID); }
        /// <summary>addordelete 为 "add" 时加入类别的属性, 否则删除</summary>
        public int UpdateCategoryProperty(int propertyID, string categoryID, string addordelete)
        {
            // The comparison ignores case, so "ADD" also adds. Null, empty or any other text falls
            // through to the delete.
            if (string.Equals(addordelete, "add", StringComparison.OrdinalIgnoreCase))
                return Execute("INSERT IGNORE INTO CategoryProperty (CategoryID, PropertyID, OptionID) VALUES (@p1, @p0, 0)", propertyID, categoryID);
            // Argument order is propertyID, then categoryID, so @p0 is the property and @p1 the
            // category in both statements. INSERT IGNORE skips a pair that already exists instead
            // of failing.
            return Execute("DELETE FROM CategoryProperty WHERE PropertyID = @p0 AND CategoryID = @p1", propertyID, categoryID);
        }
    }

    /// <summary>款式的扩展属性值</summary>
    public class ExtensionPropertyTableAdapter : EntityTableAdapter
    {
        /// <summary>
        /// Deletes by the full three-part key, so it removes at most the one matching value row.
        /// </summary>
        public int DeleteExtensionProperty(string styleID, int propertyID, int optionID) { return Execute("DELETE FROM ExtensionProperty WHERE StyleID = @p0 AND PropertyID = @p1 AND OptionID = @p2", styleID, propertyID, optionID); }
        public ProductExtension.ExtensionPropertyDataTable GetData() { return Query<ProductExtension.ExtensionPropertyDataTable>("SELECT * FROM ExtensionProperty"); }
        /// <summary>
        /// EXISTS keeps each value row once, even when the style has several ProductOnhand rows
        /// with stock in that market. Styles whose Onhand is 0 or below in every such row are left
        /// out.
        /// </summary>
        public ProductExtension.ExtensionPropertyDataTable GetDataByOnHand(string marketID) { return Query<ProductExtension.ExtensionPropertyDataTable>("SELECT e.* FROM ExtensionProperty e WHERE EXISTS (SELECT 1 FROM ProductOnhand o WHERE o.MarketID = @p0 AND o.StyleID = e.StyleID AND o.Onhand > 0)", marketID); }
        public ProductExtension.ExtensionPropertyDataTable GetDataByStyleID(string styleID) { return Query<ProductExtension.ExtensionPropertyDataTable>("SELECT * FROM ExtensionProperty WHERE StyleID = @p0", styleID); }
        /// <summary>保存款式的属性值; 值为空时删除该行</summary>
        public int SaveExtensionProperty(string styleID, int propertyID, int optionID, string value)
        {
            // Both null and "" count as empty and remove the stored value rather than saving a
            // blank. A value of " " is not empty and gets saved.
            if (string.IsNullOrEmpty(value))
                return DeleteExtensionProperty(styleID, propertyID, optionID);
            // REPLACE removes any existing row with the same key before inserting. As a result, a
            // second save for the same style, property and option overwrites the old Value.
            return Execute("REPLACE INTO ExtensionProperty (StyleID, PropertyID, OptionID, Value) VALUES (@p0, @p1, @p2, @p3)", styleID, propertyID, optionID, value);
        }
        /// <summary>
        /// Writes the table's changed rows back through the base class UpdateTable.
        /// </summary>
        public int Update(ProductExtension.ExtensionPropertyDataTable dataTable) { return UpdateTable(dataTable); }
    }

    /// <summary>属性之间的关联</summary>
    public class PropertyConnectionTableAdapter : EntityTableAdapter
    {
        /// <summary>
        /// Loads every connection row, unfiltered.
        /// </summary>
        public ProductExtension.PropertyConnectionDataTable GetData() { return Query<ProductExtension.PropertyConnectionDataTable>("SELECT * FROM PropertyConnection"); }
        public int Update(ProductExtension.PropertyConnectionDataTable dataTable) { return UpdateTable(dataTable); }
    }

    /// <summary>属性选项</summary>
    public class PropertyOptionTableAdapter : EntityTableAdapter
    {
        /// <summary>新增属性选项, 编号为 maxOptionID + 1</summary>
        public int AddPropertyOption(int propertyID, string name, string linkTo, int maxOptionID) { return Execute("INSERT INTO PropertyOption (PropertyID, OptionID, Name, NameLKey, LinkTo, Visible) VALUES (@p0, @p3 + 1, @p1, CONCAT('PropertyOption_', @p0, '_', @p3 + 1), @p2, 'Y')", propertyID, name, linkTo, maxOptionID); }
        /// <summary>
        /// Loads all columns of every option, including Name.
        /// </summary>
        public ProductExtension.PropertyOptionDataTable GetData() { return Query<ProductExtension.PropertyOptionDataTable>("SELECT * FROM PropertyOption"); }
        /// <summary>所有属性选项, 只有常用的列</summary>
        public ProductExtension.PropertyOptionDataTable GetDataByLight() { return Query<ProductExtension.PropertyOptionDataTable>("SELECT PropertyID, OptionID, NameLKey, LinkTo, Visible FROM PropertyOption"); }
        /// <summary>
        /// Despite its name, this method filters by PropertyID and returns all options of that one
        /// property.
        /// </summary>
        public ProductExtension.PropertyOptionDataTable GetDataByOptionID(int propertyID) { return Query<ProductExtension.PropertyOptionDataTable>("SELECT * FROM PropertyOption WHERE PropertyID = @p0", propertyID); }
        /// <summary>款式列表 (以 ',' 隔开) 的属性选项</summary>
        public ProductExtension.PropertyOptionDataTable GetDataByStyleList(string styleList) { return Query<ProductExtension.PropertyOptionDataTable>("SELECT DISTINCT o.* FROM PropertyOption o JOIN ExtensionProperty e ON e.PropertyID = o.PropertyID AND e.OptionID = o.OptionID WHERE FIND_IN_SET(e.StyleID, @p0) > 0", styleList); }
        /// <summary>
        /// Only the exact value 'Y' counts as visible, matching the 'Y' that AddPropertyOption
        /// writes.
        /// </summary>
        public ProductExtension.PropertyOptionDataTable GetDataByVisible() { return Query<ProductExtension.PropertyOptionDataTable>("SELECT * FROM PropertyOption WHERE Visible = 'Y'"); }
        /// <summary>
        /// Two Update overloads exist: one writes a whole edited table back, and the next wraps a
        /// single row in a one-element array for UpdateRows.
        /// </summary>
        public int Update(ProductExtension.PropertyOptionDataTable dataTable) { return UpdateTable(dataTable); }
        public int Update(DataRow dataRow) { return UpdateRows(new[] { dataRow }); }
    }

    /// <summary>属性</summary>
    public class PropertyTableAdapter : EntityTableAdapter
    {
        /// <summary>新增属性, 编号为 maxPropertyID + 1</summary>
        public int AddProperty(string name, int propertyTypeID, string regex, string error, string must, int maxPropertyID) { return Execute("INSERT INTO Property (PropertyID, PropertyTypeID, Name, NameLKey, Type, Must, Priority, Regex, Error, Visible) VALUES (@p5 + 1, @p1, @p0, CONCAT('Property_', @p5 + 1), '', @p4, 0, @p2, @p3, 'Y')", name, propertyTypeID, regex, error, must, maxPropertyID); }
        /// <summary>
        /// Loads every property with all columns, visible or not.
        /// </summary>
        public ProductExtension.PropertyDataTable GetData() { return Query<ProductExtension.PropertyDataTable>("SELECT * FROM Property"); }
        /// <summary>网店使用的属性 (可见的)</summary>
        public ProductExtension.PropertyDataTable GetDataByEshopProperties() { return Query<ProductExtension.PropertyDataTable>("SELECT * FROM Property WHERE Visible = 'Y' ORDER BY Priority"); }
        /// <summary>所有属性, 只有常用的列</summary>
        public ProductExtension.PropertyDataTable GetDataByLight() { return Query<ProductExtension.PropertyDataTable>("SELECT PropertyID, PropertyTypeID, NameLKey, Type, Must, Priority FROM Property"); }
        /// <summary>
        /// Same filter as GetDataByEshopProperties but without ORDER BY, so the row order is
        /// whatever the database returns.
        /// </summary>
        public ProductExtension.PropertyDataTable GetDataByVisible() { return Query<ProductExtension.PropertyDataTable>("SELECT * FROM Property WHERE Visible = 'Y'"); }
        /// <summary>
        /// Writes changes made to a loaded PropertyDataTable back through UpdateTable.
        /// </summary>
        public int Update(ProductExtension.PropertyDataTable dataTable) { return UpdateTable(dataTable); }
        /// <summary>
        /// Saves just one row. For example, a PropertyRow edited after FindByPropertyID can be
        /// stored without sending the rest of its table.
        /// </summary>
        public int Update(DataRow dataRow) { return UpdateRows(new[] { dataRow }); }
    }

    /// <summary>属性类型</summary>
    public class PropertyTypeTableAdapter : EntityTableAdapter
    {
        /// <summary>
        /// Loads every attribute type. Its PropertyTypeID values are what AddProperty expects as
        /// propertyTypeID.
        /// </summary>
        public ProductExtension.PropertyTypeDataTable GetData() { return Query<ProductExtension.PropertyTypeDataTable>("SELECT * FROM PropertyType"); }
    }

    /// <summary>属性类型包含的属性选项</summary>
    public class RelationTableAdapter : EntityTableAdapter
    {
        /// <summary>
        /// Loads every type-to-option link. Rows hold only IDs, so names come from the Property,
        /// PropertyOption and PropertyType tables.
        /// </summary>
        public ProductExtension.RelationDataTable GetData() { return Query<ProductExtension.RelationDataTable>("SELECT * FROM Relation"); }
    }
}
