using System;
using System.Data;
using Tiger.EShop.Entity;

namespace Tiger.EShop.Controller.NormalController
{
    /// <summary>
    /// 款色的筛选属性: 属性、属性选项、款色的属性值与选中状态
    /// </summary>
    public partial class FormStylePropertyDS : EntityDataSet
    {
        /// <summary>
        /// The table names passed to each table constructor are the keys the accessors below look
        /// up in Tables[...]. Renaming only one side breaks that accessor at the index or the cast.
        /// </summary>
        public FormStylePropertyDS() : base("FormStylePropertyDS", new StyleColorDataTable(), new PropertyDataTable(), new StylePropertyDataTable(), new PropertyOptionDataTable())
        {
            // This relation name must match the one GetPropertyOptionRows passes to GetChildRows.
            // Both sides join on PropertyID, so every PropertyOption row's PropertyID has to exist
            // in Property.
            Relation("FK_Property_PropertyOption", "Property", "PropertyID", "PropertyOption", "PropertyID");
        }

        public StyleColorDataTable StyleColor { get { return (StyleColorDataTable)Tables["StyleColor"]; } }
        public PropertyDataTable Property { get { return (PropertyDataTable)Tables["Property"]; } }
        public StylePropertyDataTable StyleProperty { get { return (StylePropertyDataTable)Tables["StyleProperty"]; } }
        public PropertyOptionDataTable PropertyOption { get { return (PropertyOptionDataTable)Tables["PropertyOption"]; } }

        /// <summary>款色</summary>
        public class StyleColorDataTable : EntityTable<StyleColorRow>
        {
            public StyleColorDataTable() : base("StyleColor", "StyleID ColorID", "StyleID ColorID") { }
            public StyleColorRow AddStyleColorRow(string styleID, string colorID) { return AddRow(styleID, colorID); }
            public StyleColorRow FindByStyleIDColorID(string styleID, string colorID) { return FindRow(styleID, colorID); }
        }

        public class StyleColorRow : EntityRow
        {
            internal StyleColorRow(DataRowBuilder builder) : base(builder) { }
            public string StyleID { get { return Get<string>("StyleID"); } set { this["StyleID"] = value; } }
            public string ColorID { get { return Get<string>("ColorID"); } set { this["ColorID"] = value; } }
        }

        /// <summary>属性</summary>
        public class PropertyDataTable : EntityTable<PropertyRow>
        {
            /// <summary>
            /// Columns without a ":type" suffix are read through Get&lt;string&gt; in the row
            /// class. A type added here needs the matching Get&lt;T&gt; in PropertyRow.
            /// </summary>
            public PropertyDataTable() : base("Property", "PropertyID:int NameLKey Type LocalName Priority:int Selected:bool", "PropertyID") { }
            public PropertyRow NewPropertyRow() { return (PropertyRow)NewRow(); }
            public void AddPropertyRow(PropertyRow row) { Rows.Add(row); }
            public PropertyRow FindByPropertyID(int propertyID) { return FindRow(propertyID); }
        }

        public class PropertyRow : EntityRow
        {
            internal PropertyRow(DataRowBuilder builder) : base(builder) { }
            public int PropertyID { get { return Get<int>("PropertyID"); } set { this["PropertyID"] = value; } }
            public string NameLKey { get { return Get<string>("NameLKey"); } set { this["NameLKey"] = value; } }
            public string Type { get { return Get<string>("Type"); } set { this["Type"] = value; } }
            public string LocalName { get { return Get<string>("LocalName"); } set { this["LocalName"] = value; } }
            public int Priority { get { return Get<int>("Priority"); } set { this["Priority"] = value; } }
            public bool Selected { get { return Get<bool>("Selected"); } set { this["Selected"] = value; } }
            /// <summary>
            /// Returns an empty array when the property has no options. Every child row is cast to
            /// PropertyOptionRow, so the relation must only reach that table.
            /// </summary>
            public PropertyOptionRow[] GetPropertyOptionRows() { return Array.ConvertAll(GetChildRows("FK_Property_PropertyOption"), r => (PropertyOptionRow)r); }
        }

        /// <summary>款色的属性值; Selected 为命中已选筛选项的次数</summary>
        public class StylePropertyDataTable : EntityTable<StylePropertyRow>
        {
            /// <summary>
            /// No third argument is passed here and this table has no Find method, so its rows are
            /// reached by scanning and removed by reference. Selected is an int count, not a flag.
            /// </summary>
            public StylePropertyDataTable() : base("StyleProperty", "StyleID ColorID PropertyID:int OptionID:int Value Selected:int") { }
            public StylePropertyRow NewStylePropertyRow() { return (StylePropertyRow)NewRow(); }
            public void AddStylePropertyRow(StylePropertyRow row) { Rows.Add(row); }
            public void RemoveStylePropertyRow(StylePropertyRow row) { Rows.Remove(row); }
        }

        public class StylePropertyRow : EntityRow
        {
            internal StylePropertyRow(DataRowBuilder builder) : base(builder) { }
            public string StyleID { get { return Get<string>("StyleID"); } set { this["StyleID"] = value; } }
            public string ColorID { get { return Get<string>("ColorID"); } set { this["ColorID"] = value; } }
            public int PropertyID { get { return Get<int>("PropertyID"); } set { this["PropertyID"] = value; } }
            public int OptionID { get { return Get<int>("OptionID"); } set { this["OptionID"] = value; } }
            public string Value { get { return Get<string>("Value"); } set { this["Value"] = value; } }
            public int Selected { get { return Get<int>("Selected"); } set { this["Selected"] = value; } }
        }

        /// <summary>属性选项</summary>
        public class PropertyOptionDataTable : EntityTable<PropertyOptionRow>
        {
            /// <summary>
            /// Options are looked up by the pair PropertyID and OptionID. Visible is read as a
            /// string, while Selected is a bool.
            /// </summary>
            public PropertyOptionDataTable() : base("PropertyOption", "PropertyID:int OptionID:int NameLKey LocalName LinkTo Visible Selected:bool", "PropertyID OptionID") { }
            public PropertyOptionRow NewPropertyOptionRow() { return (PropertyOptionRow)NewRow(); }
            public void AddPropertyOptionRow(PropertyOptionRow row) { Rows.Add(row); }
            public void RemovePropertyOptionRow(PropertyOptionRow row) { Rows.Remove(row); }
            public PropertyOptionRow FindByPropertyIDOptionID(int propertyID, int optionID) { return FindRow(propertyID, optionID); }
        }

        public class PropertyOptionRow : EntityRow
        {
            internal PropertyOptionRow(DataRowBuilder builder) : base(builder) { }
            public int PropertyID { get { return Get<int>("PropertyID"); } set { this["PropertyID"] = value; } }
            public int OptionID { get { return Get<int>("OptionID"); } set { this["OptionID"] = value; } }
            public string NameLKey { get { return Get<string>("NameLKey"); } set { this["NameLKey"] = value; } }
            public string LocalName { get { return Get<string>("LocalName"); } set { this["LocalName"] = value; } }
            public string LinkTo { get { return Get<string>("LinkTo"); } set { this["LinkTo"] = value; } }
            public string Visible { get { return Get<string>("Visible"); } set { this["Visible"] = value; } }
            public bool Selected { get { return Get<bool>("Selected"); } set { this["Selected"] = value; } }
        }
    }
}
