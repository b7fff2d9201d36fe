/*
 * Defines a typed in-memory address dataset of seven tables, whose relations chain country to
 * province to city to address, and city to district, with a per-address district link. It also
 * holds MySQL adapters that fill and write those tables. Each table declares its columns as a
 * space-separated schema string, and each row class reads and writes columns by name through
 * Get<T> and the indexer. The address and address-district tables are filled for one address or
 * for every address a customer owns, while the reference tables are loaded whole. Relations are
 * declared in the dataset constructor, so parent and child navigation works only between rows held
 * in the same AddressDS.
 */
using System;
using System.Data;

namespace Tiger.EShop.Entity
{
    /// <summary>
    /// 地址: 国家、省、市、区和地址
    /// </summary>
    public partial class AddressDS : EntityDataSet
    {
        /// <summary>
        /// Passes the dataset name and one instance of each table; the names given inside each
        /// table's own base constructor are the keys that the typed properties below look up in
        /// Tables.
        /// </summary>
        public AddressDS() : base("AddressDS",
            new AddressDataTable(),
            new AddressDistrictDataTable(),
            new CityDataTable(),
            new CountryDataTable(),
            new DistrictDataTable(),
            new ProvinceDataTable(),
            new ShopCityDataTable())
        {
            // Each Relation call reads as name, parent table, parent column, child table, child
            // column, as AddressRow.CityRow confirms by reading FK_City_Address as its parent;
            // these names must match the strings passed to GetParentRow and GetChildRows in the
            // row classes.
            Relation("FK_City_Address", "City", "CityID", "Address", "CityID");
            Relation("FK_Province_City", "Province", "ProvinceID", "City", "ProvinceID");
            // CountryID carries no type suffix in either Country or Province, so both sides of
            // this relation are string columns.
            Relation("FK_Country_Province", "Country", "CountryID", "Province", "CountryID");
            // AddressDistrict is a child of both Address and District, which lets an address reach
            // its district without a DistrictID column on Address itself.
            Relation("FK_Address_AddressDistrict", "Address", "AddressID", "AddressDistrict", "AddressID");
            Relation("FK_District_AddressDistrict", "District", "DistrictID", "AddressDistrict", "DistrictID");
            Relation("FK_City_District", "City", "CityID", "District", "CityID");
        }

        /// <summary>
        /// Each property finds its table by name and casts it; the string must equal the name that
        /// table passes to its base constructor, because the DataTableCollection indexer returns
        /// null for an unknown name.
        /// </summary>
        public AddressDataTable Address { get { return (AddressDataTable)Tables["Address"]; } }
        public AddressDistrictDataTable AddressDistrict { get { return (AddressDistrictDataTable)Tables["AddressDistrict"]; } }
        public CityDataTable City { get { return (CityDataTable)Tables["City"]; } }
        public CountryDataTable Country { get { return (CountryDataTable)Tables["Country"]; } }
        public DistrictDataTable District { get { return (DistrictDataTable)Tables["District"]; } }
        public ProvinceDataTable Province { get { return (ProvinceDataTable)Tables["Province"]; } }
        public ShopCityDataTable ShopCity { get { return (ShopCityDataTable)Tables["ShopCity"]; } }

        /// <summary>地址</summary>
        public class AddressDataTable : EntityTable<AddressRow>
        {
            /// <summary>
            /// Schema string: columns are separated by spaces, a name may carry a :type suffix, and
            /// names without one are read back as strings by the row accessors; the third argument
            /// names the key column that FindByAddressID searches.
            /// </summary>
            public AddressDataTable() : base("Address", "AddressID:Guid CityID:int PostCode DetailAddress", "AddressID")
            {
            }
            /// <summary>
            /// The cast relies on this table producing AddressRow instances for its new rows.
            /// </summary>
            public AddressRow NewAddressRow() { return (AddressRow)NewRow(); }
            /// <summary>
            /// The row must come from NewAddressRow on this same table; ADO.NET refuses a row that
            /// already belongs to another table.
            /// </summary>
            public void AddAddressRow(AddressRow row) { Rows.Add(row); }
            public AddressRow FindByAddressID(Guid addressID) { return FindRow(addressID); }
        }

        public class AddressRow : EntityRow
        {
            internal AddressRow(DataRowBuilder builder) : base(builder)
            {
            }

            public Guid AddressID { get { return Get<Guid>("AddressID"); } set { this["AddressID"] = value; } }
            public int CityID { get { return Get<int>("CityID"); } set { this["CityID"] = value; } }
            public string PostCode { get { return Get<string>("PostCode"); } set { this["PostCode"] = value; } }
            public string DetailAddress { get { return Get<string>("DetailAddress"); } set { this["DetailAddress"] = value; } }
            /// <summary>
            /// The Is...Null checks let callers test nullable columns before using the typed
            /// getters; AddressID, the key, has none.
            /// </summary>
            public bool IsCityIDNull() { return IsNull("CityID"); }
            public bool IsPostCodeNull() { return IsNull("PostCode"); }
            public bool IsDetailAddressNull() { return IsNull("DetailAddress"); }
            /// <summary>
            /// CityID is the only column here with a null setter; with a null CityID the
            /// FK_City_Address parent lookup finds no city.
            /// </summary>
            public void SetCityIDNull() { SetNull("CityID"); }
            /// <summary>
            /// Resolves through FK_City_Address, so the City table of the same dataset must already
            /// hold the matching CityID, otherwise the result is null.
            /// </summary>
            public CityRow CityRow { get { return (CityRow)GetParentRow("FK_City_Address"); } }
            /// <summary>
            /// Child rows of this address under FK_Address_AddressDistrict, each cast to the typed
            /// row; an address with no district link yields an empty array.
            /// </summary>
            public AddressDistrictRow[] GetAddressDistrictRows() { return Array.ConvertAll(GetChildRows("FK_Address_AddressDistrict"), r => (AddressDistrictRow)r); }
        }

        /// <summary>地址所在的区</summary>
        public class AddressDistrictDataTable : EntityTable<AddressDistrictRow>
        {
            /// <summary>
            /// Keyed by AddressID alone, so in this table an address carries at most one district
            /// link.
            /// </summary>
            public AddressDistrictDataTable() : base("AddressDistrict", "AddressID:Guid DistrictID:int", "AddressID")
            {
            }
            public AddressDistrictRow NewAddressDistrictRow() { return (AddressDistrictRow)NewRow(); }
            public void AddAddressDistrictRow(AddressDistrictRow row) { Rows.Add(row); }
            public AddressDistrictRow FindByAddressID(Guid addressID) { return FindRow(addressID); }
        }

        public class AddressDistrictRow : EntityRow
        {
            internal AddressDistrictRow(DataRowBuilder builder) : base(builder)
            {
            }

            public Guid AddressID { get { return Get<Guid>("AddressID"); } set { this["AddressID"] = value; } }
            public int DistrictID { get { return Get<int>("DistrictID"); } set { this["DistrictID"] = value; } }
            public DistrictRow DistrictRow { get { return (DistrictRow)GetParentRow("FK_District_AddressDistrict"); } }
        }

        /// <summary>市</summary>
        public class CityDataTable : EntityTable<CityRow>
        {
            /// <summary>
            /// No NewRow or Add helpers are given here; rows arrive through CityTableAdapter.Fill.
            /// </summary>
            public CityDataTable() : base("City", "CityID:int ProvinceID:int LocalName", "CityID")
            {
            }
            public CityRow FindByCityID(int cityID) { return FindRow(cityID); }
        }

        public class CityRow : EntityRow
        {
            internal CityRow(DataRowBuilder builder) : base(builder)
            {
            }

            public int CityID { get { return Get<int>("CityID"); } set { this["CityID"] = value; } }
            public int ProvinceID { get { return Get<int>("ProvinceID"); } set { this["ProvinceID"] = value; } }
            public string LocalName { get { return Get<string>("LocalName"); } set { this["LocalName"] = value; } }
            public bool IsProvinceIDNull() { return IsNull("ProvinceID"); }
            public bool IsLocalNameNull() { return IsNull("LocalName"); }
            /// <summary>
            /// Parent province through FK_Province_City; null when the Province table holds no row
            /// with this ProvinceID.
            /// </summary>
            public ProvinceRow ProvinceRow { get { return (ProvinceRow)GetParentRow("FK_Province_City"); } }
            /// <summary>
            /// Districts of this city under FK_City_District, or an empty array for a city without
            /// any.
            /// </summary>
            public DistrictRow[] GetDistrictRows() { return Array.ConvertAll(GetChildRows("FK_City_District"), r => (DistrictRow)r); }
        }

        /// <summary>国家</summary>
        public class CountryDataTable : EntityTable<CountryRow>
        {
            /// <summary>
            /// CountryID has no type suffix and is read as a string, unlike the integer keys of
            /// province and city.
            /// </summary>
            public CountryDataTable() : base("Country", "CountryID LocalName TelephonePerfix", "CountryID")
            {
            }
            public CountryRow FindByCountryID(string countryID) { return FindRow(countryID); }
        }

        public class CountryRow : EntityRow
        {
            internal CountryRow(DataRowBuilder builder) : base(builder)
            {
            }

            public string CountryID { get { return Get<string>("CountryID"); } set { this["CountryID"] = value; } }
            public string LocalName { get { return Get<string>("LocalName"); } set { this["LocalName"] = value; } }
            public string TelephonePerfix { get { return Get<string>("TelephonePerfix"); } set { this["TelephonePerfix"] = value; } }
        }

        /// <summary>区</summary>
        public class DistrictDataTable : EntityTable<DistrictRow>
        {
            /// <summary>
            /// No key argument is passed, so District has no FindBy method; its rows are reached
            /// through CityRow.GetDistrictRows or AddressDistrictRow.DistrictRow.
            /// </summary>
            public DistrictDataTable() : base("District", "DistrictID:int CityID:int LocalName Sequence:int")
            {
            }
        }

        public class DistrictRow : EntityRow
        {
            internal DistrictRow(DataRowBuilder builder) : base(builder)
            {
            }

            public int DistrictID { get { return Get<int>("DistrictID"); } set { this["DistrictID"] = value; } }
            public int CityID { get { return Get<int>("CityID"); } set { this["CityID"] = value; } }
            public string LocalName { get { return Get<string>("LocalName"); } set { this["LocalName"] = value; } }
            public int Sequence { get { return Get<int>("Sequence"); } set { this["Sequence"] = value; } }
            public bool IsLocalNameNull() { return IsNull("LocalName"); }
        }

        /// <summary>省</summary>
        public class ProvinceDataTable : EntityTable<ProvinceRow>
        {
            public ProvinceDataTable() : base("Province", "ProvinceID:int CountryID LocalName", "ProvinceID")
            {
            }
            public ProvinceRow FindByProvinceID(int provinceID) { return FindRow(provinceID); }
        }

        public class ProvinceRow : EntityRow
        {
            internal ProvinceRow(DataRowBuilder builder) : base(builder)
            {
            }

            public int ProvinceID { get { return Get<int>("ProvinceID"); } set { this["ProvinceID"] = value; } }
            public string CountryID { get { return Get<string>("CountryID"); } set { this["CountryID"] = value; } }
            public string LocalName { get { return Get<string>("LocalName"); } set { this["LocalName"] = value; } }
            public bool IsCountryIDNull() { return IsNull("CountryID"); }
            public bool IsLocalNameNull() { return IsNull("LocalName"); }
            public CountryRow CountryRow { get { return (CountryRow)GetParentRow("FK_Country_Province"); } }
        }

        /// <summary>有店铺的市</summary>
        public class ShopCityDataTable : EntityTable<ShopCityRow>
        {
            /// <summary>
            /// Single-column table without a key; each fill by ShopCityTableAdapter adds distinct
            /// CityID values.
            /// </summary>
            public ShopCityDataTable() : base("ShopCity", "CityID:int")
            {
            }
        }

        public class ShopCityRow : EntityRow
        {
            internal ShopCityRow(DataRowBuilder builder) : base(builder)
            {
            }

            public int CityID { get { return Get<int>("CityID"); } set { this["CityID"] = value; } }
        }
    }
}

namespace Tiger.EShop.Entity.AddressDSTableAdapters
{
    /// <summary>
    /// 地址: 按地址、按会员读出, 写回新增和修改的地址
    /// </summary>
    public class AddressTableAdapter : EntityTableAdapter
    {
        /// <summary>会员的所有地址: 档案上的地址及其收件人的地址</summary>
        internal const string CustomerAddressIDs = "SELECT AddressID FROM Customer WHERE CustomerGUID = @p0 UNION SELECT AddressGUID FROM Receiver WHERE ReceiverGUID IN ("
            + ReceiverDSTableAdapters.ReceiverTableAdapter.CustomerReceiverGUIDs + ")";

        public int FillByAddressID(AddressDS.AddressDataTable table, Guid addressID)
        {
            return FillTable(table, "SELECT * FROM Address WHERE AddressID = @p0", addressID);
        }

        public int FillByCustomerGUID(AddressDS.AddressDataTable table, Guid customerGUID)
        {
            return FillTable(table, "SELECT * FROM Address WHERE AddressID IN (" + CustomerAddressIDs + ")", customerGUID);
        }

        /// <summary>
        /// Hands the whole table to UpdateTable to write its pending changes.
        /// </summary>
        public int Update(AddressDS.AddressDataTable table) { return UpdateTable(table); }
    }

    /// <summary>
    /// 地址所在的区: 按地址、按会员读出, 写回
    /// </summary>
    public class AddressDistrictTableAdapter : EntityTableAdapter
    {
        public int FillByAddressID(AddressDS.AddressDistrictDataTable table, Guid addressID)
        {
            return FillTable(table, "SELECT * FROM AddressDistrict WHERE AddressID = @p0", addressID);
        }

        public int FillByCustomerGUID(AddressDS.AddressDistrictDataTable table, Guid customerGUID)
        {
            // Reuses the same customer-address subquery as AddressTableAdapter, so both tables
            // load the same set of addresses and FK_Address_AddressDistrict can link them.
            return FillTable(table, "SELECT * FROM AddressDistrict WHERE AddressID IN (" + AddressTableAdapter.CustomerAddressIDs + ")", customerGUID);
        }

        public int Update(AddressDS.AddressDistrictDataTable table) { return UpdateTable(table); }
    }

    /// <summary>国家</summary>
    public class CountryTableAdapter : EntityTableAdapter
    {
        /// <summary>
        /// Reference tables such as this one are read whole, with no filter.
        /// </summary>
        public int Fill(AddressDS.CountryDataTable table) { return FillTable(table, "SELECT * FROM Country ORDER BY CountryID"); }
    }

    /// <summary>省</summary>
    public class ProvinceTableAdapter : EntityTableAdapter
    {
        public int Fill(AddressDS.ProvinceDataTable table) { return FillTable(table, "SELECT * FROM Province ORDER BY ProvinceID"); }
    }

    /// <summary>市</summary>
    public class CityTableAdapter : EntityTableAdapter
    {
        public int Fill(AddressDS.CityDataTable table) { return FillTable(table, "SELECT * FROM City ORDER BY CityID"); }
    }

    /// <summary>区 (按市内顺序)</summary>
    public class DistrictTableAdapter : EntityTableAdapter
    {
        /// <summary>
        /// Orders districts by city, then by Sequence within a city, with DistrictID breaking ties
        /// when two districts share a Sequence.
        /// </summary>
        public int Fill(AddressDS.DistrictDataTable table) { return FillTable(table, "SELECT * FROM District ORDER BY CityID, Sequence, DistrictID"); }
    }

    /// <summary>有店铺的市: 有未关闭店铺的市</summary>
    public class ShopCityTableAdapter : EntityTableAdapter
    {
        public int Fill(AddressDS.ShopCityDataTable table)
        {
            // DISTINCT collapses several shops in one city into one row; IFNULL(IsCancel, 0) = 0
            // counts a shop whose IsCancel is null as open, and shops with a null CityID are left
            // out.
            return FillTable(table, "SELECT DISTINCT CityID FROM ShopDS_Shop WHERE CityID IS NOT NULL AND IFNULL(IsCancel, 0) = 0 ORDER BY CityID");
        }
    }
}
