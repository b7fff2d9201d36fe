/*
 * Defines a typed DataSet for receivers, the named people and addresses that orders ship or bill
 * to, and for the countries a shop ships to, with adapters that load and save them. These adapters
 * use FillTable, which loads rows into a table the caller supplies and returns FillTable's result.
 * Receiver rows point to address and contact records by GUID. The SQL works out which receivers
 * belong to a customer from the address book and from the customer's orders.
 */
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
            /// <summary>
            /// No key list is passed; rows are read per brand and market, ordered by CountryID.
            /// </summary>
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
            /// <summary>
            /// The table is keyed by ReceiverGUID alone; AddressGUID and ContactGUID only hold the
            /// GUIDs of the linked address and contact records.
            /// </summary>
            public ReceiverDataTable() : base("Receiver", "ReceiverGUID:Guid AddressGUID:Guid ContactGUID:Guid FirstName MiddleName LastName ReceiverLocationType BestPostTime Remark", "ReceiverGUID")
            {
            }
            /// <summary>
            /// The cast matches the table's EntityTable&lt;ReceiverRow&gt; type. The row joins the
            /// table only when AddReceiverRow adds it to Rows.
            /// </summary>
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
            /// <summary>
            /// Null tests are given for FirstName, MiddleName, LastName, ReceiverLocationType and
            /// Remark.
            /// </summary>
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
    /// 网店可送货的国家: 按品牌和市场
    /// </summary>
    public class EshopShippingCountryTableAdapter : EntityTableAdapter
    {
        public int Fill(ReceiverDS.EshopShippingCountryDataTable table, string brandID, string marketID)
        {
            // Adds the shipping countries for this brand and market to the given table, ordered by
            // CountryID.
            return FillTable(table, "SELECT * FROM EshopShippingCountry WHERE BrandID = @p0 AND MarketID = @p1 ORDER BY CountryID", brandID, marketID);
        }
    }

    /// <summary>
    /// 收件人: 按收件人、按会员读出, 写回
    /// </summary>
    public class ReceiverTableAdapter : EntityTableAdapter
    {
        /// <summary>会员 (@p0) 的收件人: 地址簿中的, 及其订单上的收货人和账单收件人</summary>
        internal const string CustomerReceiverGUIDs = "SELECT ReceiverGUID FROM AddressBook WHERE CustomerGuid = @p0 "
            + "UNION SELECT GoodsReceiverGUID FROM OrderHeader WHERE CustomerGUID = @p0 "
            + "UNION SELECT BillReceiverGUID FROM OrderHeader WHERE CustomerGUID = @p0";

        public int FillByReceiverGUID(ReceiverDS.ReceiverDataTable table, Guid receiverGUID)
        {
            // Adds the receiver with this GUID, if there is one, to the given table.
            return FillTable(table, "SELECT * FROM Receiver WHERE ReceiverGUID = @p0", receiverGUID);
        }

        /// <summary>
        /// 会员的收件人: 地址簿中的, 该市场 (空为所有市场) 订单上的, 以及订单 orderID (不为空时) 上的
        /// </summary>
        public int FillByCustomerGUID(ReceiverDS.ReceiverDataTable table, Guid customerGUID, string orderID, string marketID)
        {
            // Keeps the customer's orders that are the order orderID, or any order when marketID
            // is empty, or otherwise an order with a detail line in that market. For example, with
            // order A in market X and order B in market Y: marketID X with orderID B takes both A
            // and B, while marketID X with no orderID takes only A.
            const string orders = "FROM OrderHeader h WHERE h.CustomerGUID = @p0 AND (h.OrderID = @p1 OR @p2 = '' "
                + "OR EXISTS (SELECT 1 FROM OrderDetail d WHERE d.OrderID = h.OrderID AND d.Market = @p2))";
            // The orders fragment appears in both UNION branches, so @p1 and @p2 are bound once
            // and used in each. UNION also drops a GUID that appears more than once, such as a
            // goods receiver that is also the bill receiver. Null arguments become empty strings
            // because @p2 = '' would evaluate to NULL for a null argument and match no order; as
            // '' it means all markets. Sorting by LastName, FirstName and then ReceiverGUID gives
            // tied names a fixed order.
            return FillTable(table, "SELECT * FROM Receiver WHERE ReceiverGUID IN (SELECT ReceiverGUID FROM AddressBook WHERE CustomerGuid = @p0 "
                + "UNION SELECT h.GoodsReceiverGUID " + orders + " UNION SELECT h.BillReceiverGUID " + orders + ") ORDER BY LastName, FirstName, ReceiverGUID",
                customerGUID, orderID ?? string.Empty, marketID ?? string.Empty);
        }

        /// <summary>
        /// Writes the table's pending row changes back through UpdateTable.
        /// </summary>
        public int Update(ReceiverDS.ReceiverDataTable table) { return UpdateTable(table); }
    }
}
