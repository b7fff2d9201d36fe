using System;
using System.Data;

namespace Tiger.EShop.Entity
{
    /// <summary>
    /// 收件人
    /// </summary>
    public partial class ReceiverDS : EntityDataSet
    {
        public ReceiverDS() : base("ReceiverDS", new EshopShippingCountryDataTable(),
            new ReceiverDataTable())
        {
        }

        public EshopShippingCountryDataTable EshopShippingCountry { get { return (EshopShippingCountryDataTable)Tables["EshopShippingCountry"]; } }
        public ReceiverDataTable Receiver { get { return (ReceiverDataTable)Tables["Receiver"]; } }

        /// <summary>网店可送货的国家</summary>
        public class EshopShippingCountryDataTable : EntityTable<EshopShippingCountryRow>
        {
            public EshopShippingCountryDataTable() : base("EshopShippingCountry", "BrandID MarketID CountryID")
            {
            }
        }

        public class EshopShippingCountryRow : EntityRow
        {
            internal EshopShippingCountryRow(DataRowBuilder builder) : base(builder)
            {
            }

            public string BrandID { get { return Get<string>("BrandID"); } set { this["BrandID"] = value; } }
            public string MarketID { get { return Get<string>("MarketID"); } set { this["MarketID"] = value; } }
            public string CountryID { get { return Get<string>("CountryID"); } set { this["CountryID"] = value; } }
        }

        /// <summary>收件人: 姓名、地址、联系方式</summary>
        public class ReceiverDataTable : EntityTable<ReceiverRow>
        {
            public ReceiverDataTable() : base("Receiver", "ReceiverGUID:Guid AddressGUID:Guid ContactGUID:Guid FirstName MiddleName LastName ReceiverLocationType BestPostTime Remark", "ReceiverGUID")
            {
            }
            public ReceiverRow NewReceiverRow() { return (ReceiverRow)NewRow(); }
            public void AddReceiverRow(ReceiverRow row) { Rows.Add(row); }
            public ReceiverRow FindByReceiverGUID(Guid receiverGUID) { return FindRow(receiverGUID); }
        }

        public class ReceiverRow : EntityRow
        {
            internal ReceiverRow(DataRowBuilder builder) : base(builder)
            {
            }

            public Guid ReceiverGUID { get { return Get<Guid>("ReceiverGUID"); } set { this["ReceiverGUID"] = value; } }
            public Guid AddressGUID { get { return Get<Guid>("AddressGUID"); } set { this["AddressGUID"] = value; } }
            public Guid ContactGUID { get { return Get<Guid>("ContactGUID"); } set { this["ContactGUID"] = value; } }
            public string FirstName { get { return Get<string>("FirstName"); } set { this["FirstName"] = value; } }
            public string MiddleName { get { return Get<string>("MiddleName"); } set { this["MiddleName"] = value; } }
            public string LastName { get { return Get<string>("LastName"); } set { this["LastName"] = value; } }
            public string ReceiverLocationType { get { return Get<string>("ReceiverLocationType"); } set { this["ReceiverLocationType"] = value; } }
            public string BestPostTime { get { return Get<string>("BestPostTime"); } set { this["BestPostTime"] = value; } }
            public string Remark { get { return Get<string>("Remark"); } set { this["Remark"] = value; } }
            public bool IsFirstNameNull() { return IsNull("FirstName"); }
            public bool IsMiddleNameNull() { return IsNull("MiddleName"); }
            public bool IsLastNameNull() { return IsNull("LastName"); }
            public bool IsReceiverLocationTypeNull() { return IsNull("ReceiverLocationType"); }
            public bool IsRemarkNull() { return IsNull("Remark"); }
        }
    }
}

namespace Tiger.EShop.Entity.ReceiverDSTableAdapters
{
    /// <summary>
    /// 收件人: 写回
    /// </summary>
    public class ReceiverTableAdapter : EntityTableAdapter
    {
        public int Update(ReceiverDS.ReceiverDataTable table) { return UpdateTable(table); }
    }
}
