/*
 * Holds member-benefit data in one in-memory dataset: brand and market ads, names for bill
 * statuses, and members' benefit bills, with adapters that read them and insert bills through SQL.
 * Each table declares its columns as a space-separated spec, where a ':type' suffix types a
 * column, and the dataset's properties fetch each table back by the name given in that spec.
 * Adapter queries bind their arguments by position to @p0, @p1 and so on. All three reads filter
 * by brand and market together.
 */
using System;
using System.Data;

namespace Tiger.EShop.Entity
{
    /// <summary>
    /// 会员福利: 广告, 会员的福利账单及账单状态
    /// </summary>
    public partial class MemberADDS : EntityDataSet
    {
        /// <summary>
        /// Each table is registered under the name passed to its own constructor, and the
        /// properties below look tables up by those same strings.
        /// </summary>
        public MemberADDS() : base("MemberADDS", new ADDataTable(), new BillStatusDataTable(), new MemberADBillDataTable())
        {
        }

        /// <summary>
        /// Tables[...] returns null for an unknown name, so renaming a table in its constructor
        /// without changing this string makes the property return null instead of failing.
        /// </summary>
        public ADDataTable AD { get { return (ADDataTable)Tables["AD"]; } }
        public BillStatusDataTable BillStatus { get { return (BillStatusDataTable)Tables["BillStatus"]; } }
        public MemberADBillDataTable MemberADBill { get { return (MemberADBillDataTable)Tables["MemberADBill"]; } }

        /// <summary>品牌在市场的会员广告</summary>
        public class ADDataTable : EntityTable<ADRow>
        {
            public ADDataTable() : base("AD", "ADID:int BrandID MarketID Title ImageURL LinkURL Sequence:int")
            {
            }
        }

        public class ADRow : EntityRow
        {
            internal ADRow(DataRowBuilder builder) : base(builder)
            {
            }
        }

        /// <summary>账单状态 (I、B、Y、X ...) 的名称</summary>
        public class BillStatusDataTable : EntityTable<BillStatusRow>
        {
            public BillStatusDataTable() : base("BillStatus", "BrandID MarketID StatusID Name")
            {
            }
        }

        public class BillStatusRow : EntityRow
        {
            internal BillStatusRow(DataRowBuilder builder) : base(builder)
            {
            }
        }

        /// <summary>会员的福利账单: 金额 Amount, 收件人, 状态 StatusID (B 待开, Y 已开, I、X 拒绝或过期)</summary>
        public class MemberADBillDataTable : EntityTable<MemberADBillRow>
        {
            /// <summary>
            /// BillID is declared here but MemberADBillTableAdapter.Insert never writes it, so a
            /// bill's BillID comes from the database when rows are read back.
            /// </summary>
            public MemberADBillDataTable() : base("MemberADBill", "BillID:int BrandID MarketID CustomerGUID:Guid Date:DateTime Amount:decimal ReceiverGUID:Guid BillNo Remark StatusID")
            {
            }
        }

        public class MemberADBillRow : EntityRow
        {
            internal MemberADBillRow(DataRowBuilder builder) : base(builder)
            {
            }

            /// <summary>
            /// Only Date has a typed accessor; every other bill column is read through the row's
            /// indexer.
            /// </summary>
            public DateTime Date { get { return Get<DateTime>("Date"); } set { this["Date"] = value; } }
        }
    }
}

namespace Tiger.EShop.Entity.MemberADDSTableAdapters
{
    /// <summary>会员广告</summary>
    public class ADTableAdapter : EntityTableAdapter
    {
        public MemberADDS.ADDataTable GetDataByMarketBrand(string brandID, string marketID)
        {
            // Ordered by Sequence so ads come back in their configured order; both filters must
            // match, so an ad for the same brand in another market is left out.
            return Query<MemberADDS.ADDataTable>("SELECT * FROM AD WHERE BrandID = @p0 AND MarketID = @p1 ORDER BY Sequence", brandID, marketID);
        }
    }

    /// <summary>账单状态</summary>
    public class BillStatusTableAdapter : EntityTableAdapter
    {
        public MemberADDS.BillStatusDataTable GetDataStatus(string brandID, string marketID)
        {
            return Query<MemberADDS.BillStatusDataTable>("SELECT * FROM BillStatus WHERE BrandID = @p0 AND MarketID = @p1", brandID, marketID);
        }
    }

    /// <summary>会员福利账单</summary>
    public class MemberADBillTableAdapter : EntityTableAdapter
    {
        /// <summary>客户在品牌市场的账单, 新的在前</summary>
        public MemberADDS.MemberADBillDataTable GetDataByCustomerGUID(string brandID, string marketID, Guid customerGUID)
        {
            // Date DESC puts the newest bill first; bills with equal dates come back in no defined
            // order among themselves.
            return Query<MemberADDS.MemberADBillDataTable>("SELECT * FROM MemberADBill WHERE BrandID = @p0 AND MarketID = @p1 AND CustomerGUID = @p2 ORDER BY Date DESC",
                brandID, marketID, customerGUID);
        }

        public int Insert(string brandID, string marketID, Guid customerGUID, DateTime date, decimal amount, Guid receiverGUID, string billNo, string remark, string statusID)
        {
            // Values bind by position, e.g. the ninth argument statusID becomes @p8, so reordering
            // the method's parameters means reordering this column list too.
            return Execute("INSERT INTO MemberADBill (BrandID, MarketID, CustomerGUID, Date, Amount, ReceiverGUID, BillNo, Remark, StatusID) " +
                "VALUES (@p0, @p1, @p2, @p3, @p4, @p5, @p6, @p7, @p8)", brandID, marketID, customerGUID, date, amount, receiverGUID, billNo, remark, statusID);
        }
    }
}
