/*
 * Defines a typed DataSet for promotions and the adapters that load and save it through SQL.
 * PromotionDS registers six EntityTable subclasses in its constructor and exposes each through a
 * property that looks it up by name. Each table's constructor lists its columns as space-separated
 * names, where a ':type' suffix sets the type and untyped columns are read as strings by the row
 * accessors, plus an optional list of key columns that FindRow takes in the same order. The
 * adapters in the second namespace fill these tables with Query, run single statements with Scalar
 * or Execute, and write edited tables back with UpdateTable.
 */
using System;
using System.Data;

namespace Tiger.EShop.Entity
{
    /// <summary>
    /// 促销
    /// </summary>
    public partial class PromotionDS : EntityDataSet
    {
        /// <summary>
        /// Each table instance is created here once. The property getters below find them by the
        /// name passed to each table's constructor. If a name changes in one place but not the
        /// other, the getter returns null rather than throwing, because DataTableCollection's
        /// string indexer returns null for an unknown name.
        /// </summary>
        public PromotionDS() : base("PromotionDS",
            new CampaignDataTable(), new PromotionDataTable(), new PromotionCodeLibDataTable(),
            new PromotionDetailDataTable(), new ScopeDataTable(), new UsedPromotionCodeLogDataTable())
        {
        }

        public CampaignDataTable Campaign
        {
            get { return (CampaignDataTable)Tables["Campaign"]; }
        }

        public PromotionDataTable Promotion
        {
            get { return (PromotionDataTable)Tables["Promotion"]; }
        }

        public PromotionCodeLibDataTable PromotionCodeLib
        {
            get { return (PromotionCodeLibDataTable)Tables["PromotionCodeLib"]; }
        }

        public PromotionDetailDataTable PromotionDetail
        {
            get { return (PromotionDetailDataTable)Tables["PromotionDetail"]; }
        }

        public ScopeDataTable Scope
        {
            get { return (ScopeDataTable)Tables["Scope"]; }
        }

        public UsedPromotionCodeLogDataTable UsedPromotionCodeLog
        {
            get { return (UsedPromotionCodeLogDataTable)Tables["UsedPromotionCodeLog"]; }
        }

        public class CampaignDataTable : EntityTable<CampaignRow>
        {
            /// <summary>
            /// The key is MarketID plus ID, so an ID only has to be unique within one market;
            /// FindByMarketIDID passes the two values in that same order.
            /// </summary>
            public CampaignDataTable() : base("Campaign", "MarketID ID:int URL Filter Sort:int CreateDate:DateTime", "MarketID ID")
            {
            }

            public CampaignRow FindByMarketIDID(string marketID, int id) { return FindRow(marketID, id); }
        }

        public class CampaignRow : EntityRow
        {
            internal CampaignRow(DataRowBuilder builder) : base(builder)
            {
            }

            public string MarketID { get { return Get<string>("MarketID"); } set { this["MarketID"] = value; } }
            public int ID { get { return Get<int>("ID"); } set { this["ID"] = value; } }
            public string URL { get { return Get<string>("URL"); } set { this["URL"] = value; } }
            public string Filter { get { return Get<string>("Filter"); } set { this["Filter"] = value; } }
            public int Sort { get { return Get<int>("Sort"); } set { this["Sort"] = value; } }
            public DateTime CreateDate { get { return Get<DateTime>("CreateDate"); } set { this["CreateDate"] = value; } }
        }

        public class PromotionDataTable : EntityTable<PromotionRow>
        {
            /// <summary>
            /// The key is BrandID, MarketID and PromotionID, so the same PromotionID can exist once
            /// for each brand and market pair.
            /// </summary>
            public PromotionDataTable() : base("Promotion", "BrandID MarketID PromotionID Description", "BrandID MarketID PromotionID")
            {
            }

            public PromotionRow FindByBrandIDMarketIDPromotionID(string brandID, string marketID, string promotionID) { return FindRow(brandID, marketID, promotionID); }
        }

        public class PromotionRow : EntityRow
        {
            internal PromotionRow(DataRowBuilder builder) : base(builder)
            {
            }

            public string BrandID { get { return Get<string>("BrandID"); } set { this["BrandID"] = value; } }
            public string MarketID { get { return Get<string>("MarketID"); } set { this["MarketID"] = value; } }
            public string PromotionID { get { return Get<string>("PromotionID"); } set { this["PromotionID"] = value; } }
            public string Description { get { return Get<string>("Description"); } set { this["Description"] = value; } }
            /// <summary>
            /// IsNull tests the column for a database null; Description is the one column of this
            /// row given such a test.
            /// </summary>
            public bool IsDescriptionNull() { return IsNull("Description"); }
        }

        public class PromotionCodeLibDataTable : EntityTable<PromotionCodeLibRow>
        {
            /// <summary>
            /// No key list is passed, so this table has no FindBy method and rows are located by
            /// adapter queries such as GetDataByPromotionCode. FromDate and ToDate bound the
            /// validity window that CheckPromotionCode tests, and Password is compared there too.
            /// </summary>
            public PromotionCodeLibDataTable() : base("PromotionCodeLib",
                "BrandID MarketID PromotionCode Password PromotionName PromoteRef FromDate:DateTime ToDate:DateTime " +
                "AvailableRegisterCount:int")
            {
            }
        }

        public class PromotionCodeLibRow : EntityRow
        {
            internal PromotionCodeLibRow(DataRowBuilder builder) : base(builder)
            {
            }

            public string BrandID { get { return Get<string>("BrandID"); } set { this["BrandID"] = value; } }
            public string MarketID { get { return Get<string>("MarketID"); } set { this["MarketID"] = value; } }
            public string PromotionCode { get { return Get<string>("PromotionCode"); } set { this["PromotionCode"] = value; } }
            public string Password { get { return Get<string>("Password"); } set { this["Password"] = value; } }
            public string PromotionName { get { return Get<string>("PromotionName"); } set { this["PromotionName"] = value; } }
            public string PromoteRef { get { return Get<string>("PromoteRef"); } set { this["PromoteRef"] = value; } }
            public DateTime FromDate { get { return Get<DateTime>("FromDate"); } set { this["FromDate"] = value; } }
            public DateTime ToDate { get { return Get<DateTime>("ToDate"); } set { this["ToDate"] = value; } }
            public int AvailableRegisterCount { get { return Get<int>("AvailableRegisterCount"); } set { this["AvailableRegisterCount"] = value; } }
        }

        public class PromotionDetailDataTable : EntityTable<PromotionDetailRow>
        {
            /// <summary>
            /// The key adds ProductID to the promotion key, so a promotion holds at most one
            /// DiscountPrice per product in this table.
            /// </summary>
            public PromotionDetailDataTable() : base("PromotionDetail", "BrandID MarketID PromotionID ProductID DiscountPrice:decimal", "BrandID MarketID PromotionID ProductID")
            {
            }

        }

        public class PromotionDetailRow : EntityRow
        {
            internal PromotionDetailRow(DataRowBuilder builder) : base(builder)
            {
            }

            public string BrandID { get { return Get<string>("BrandID"); } set { this["BrandID"] = value; } }
            public string MarketID { get { return Get<string>("MarketID"); } set { this["MarketID"] = value; } }
            public string PromotionID { get { return Get<string>("PromotionID"); } set { this["PromotionID"] = value; } }
            public string ProductID { get { return Get<string>("ProductID"); } set { this["ProductID"] = value; } }
            public decimal DiscountPrice { get { return Get<decimal>("DiscountPrice"); } set { this["DiscountPrice"] = value; } }
        }

        public class ScopeDataTable : EntityTable<ScopeRow>
        {
            /// <summary>
            /// Scope rows refer to a promotion by PromotionID alone, without BrandID or MarketID,
            /// and are keyed by their own ScopeID.
            /// </summary>
            public ScopeDataTable() : base("Scope", "ScopeID PromotionID ScopeType ScopeValue", "ScopeID")
            {
            }

        }

        public class ScopeRow : EntityRow
        {
            internal ScopeRow(DataRowBuilder builder) : base(builder)
            {
            }

            public string ScopeID { get { return Get<string>("ScopeID"); } set { this["ScopeID"] = value; } }
            public string PromotionID { get { return Get<string>("PromotionID"); } set { this["PromotionID"] = value; } }
            public string ScopeType { get { return Get<string>("ScopeType"); } set { this["ScopeType"] = value; } }
            public string ScopeValue { get { return Get<string>("ScopeValue"); } set { this["ScopeValue"] = value; } }
        }

        public class UsedPromotionCodeLogDataTable : EntityTable<UsedPromotionCodeLogRow>
        {
            /// <summary>
            /// The key is CustomerGUID, PromotionCode and OrderID together, so a customer can log
            /// the same code on several orders but only once per order.
            /// </summary>
            public UsedPromotionCodeLogDataTable() : base("UsedPromotionCodeLog", "CustomerGUID:Guid PromotionCode OrderID UsedDate:DateTime", "CustomerGUID PromotionCode OrderID")
            {
            }

        }

        public class UsedPromotionCodeLogRow : EntityRow
        {
            internal UsedPromotionCodeLogRow(DataRowBuilder builder) : base(builder)
            {
            }

            public Guid CustomerGUID { get { return Get<Guid>("CustomerGUID"); } set { this["CustomerGUID"] = value; } }
            public string PromotionCode { get { return Get<string>("PromotionCode"); } set { this["PromotionCode"] = value; } }
            public string OrderID { get { return Get<string>("OrderID"); } set { this["OrderID"] = value; } }
            public DateTime UsedDate { get { return Get<DateTime>("UsedDate"); } set { this["UsedDate"] = value; } }
        }
    }
}

namespace Tiger.EShop.Entity.PromotionDSTableAdapters
{
    /// <summary>
    /// 广告活动
    /// </summary>
    public class CampaignTableAdapter : EntityTableAdapter
    {
        public PromotionDS.CampaignDataTable GetData()
        {
            // Ordering by MarketID and then Sort returns each market's campaigns grouped together
            // and in their Sort order.
            return Query<PromotionDS.CampaignDataTable>("SELECT * FROM Campaign ORDER BY MarketID, Sort");
        }
    }

    /// <summary>
    /// 促销
    /// </summary>
    public class PromotionTableAdapter : EntityTableAdapter
    {
        public PromotionDS.PromotionDataTable GetData()
        {
            return Query<PromotionDS.PromotionDataTable>("SELECT * FROM Promotion");
        }

        /// <summary>
        /// Hands the table's pending row changes to UpdateTable; every Update in this file follows
        /// the same one-line pattern.
        /// </summary>
        public int Update(PromotionDS.PromotionDataTable table) { return UpdateTable(table); }
    }

    /// <summary>
    /// 促销明细
    /// </summary>
    public class PromotionDetailTableAdapter : EntityTableAdapter
    {
        /// <summary>某品牌某市场一个促销的明细</summary>
        public PromotionDS.PromotionDetailDataTable GetDataByPromotionID(string brandID, string marketID, string promotionID)
        {
            // @p0, @p1 and @p2 bind to brandID, marketID and promotionID in argument order, and
            // all three parts of the promotion key must match.
            return Query<PromotionDS.PromotionDetailDataTable>("SELECT * FROM PromotionDetail WHERE BrandID = @p0 AND MarketID = @p1 AND PromotionID = @p2", brandID, marketID, promotionID);
        }

        public int Update(PromotionDS.PromotionDetailDataTable table) { return UpdateTable(table); }
    }

    /// <summary>
    /// 促销范围
    /// </summary>
    public class ScopeTableAdapter : EntityTableAdapter
    {
        public PromotionDS.ScopeDataTable GetData()
        {
            return Query<PromotionDS.ScopeDataTable>("SELECT * FROM Scope");
        }

        public int Update(PromotionDS.ScopeDataTable table) { return UpdateTable(table); }
    }

    /// <summary>
    /// 推广码库
    /// </summary>
    public class PromotionCodeLibTableAdapter : EntityTableAdapter
    {
        /// <summary>某品牌某市场的一个推广码 (不分大小写)</summary>
        public PromotionDS.PromotionCodeLibDataTable GetDataByPromotionCode(string brandID, string marketID, string promotionCode)
        {
            // Both sides are upper-cased, but only the argument is trimmed. So ' ab12 ' finds a
            // stored 'AB12', while a stored value with spaces around it never matches.
            return Query<PromotionDS.PromotionCodeLibDataTable>("SELECT * FROM PromotionCodeLib WHERE BrandID = @p0 AND MarketID = @p1 AND UPPER(PromotionCode) = UPPER(TRIM(@p2))", brandID, marketID, promotionCode);
        }

        /// <summary>检查推广码和密码: 0 可用; 1 密码不对; 2 没有此推广码; 3 不在有效期内</summary>
        public object CheckPromotionCode(string brandID, string marketID, string promotionCode, string password)
        {
            // The inner SELECT gives one value for the first matching code row; if no row matches
            // it yields NULL, and the outer IFNULL turns that into 2. The date test comes first,
            // so an out-of-date code returns 3 even when the password is wrong. A null FromDate or
            // ToDate is replaced by today, which leaves that end open: with FromDate null and
            // ToDate yesterday, today falls outside the range and the result is 3. Null and empty
            // passwords compare equal. LIMIT 1 keeps duplicate code rows from making the scalar
            // subquery fail.
            return Scalar("SELECT IFNULL((SELECT CASE WHEN CURDATE() NOT BETWEEN IFNULL(FromDate, CURDATE()) AND IFNULL(ToDate, CURDATE()) THEN 3 " +
                "WHEN IFNULL(Password, '') <> IFNULL(@p3, '') THEN 1 ELSE 0 END FROM PromotionCodeLib " +
                "WHERE BrandID = @p0 AND MarketID = @p1 AND UPPER(PromotionCode) = UPPER(TRIM(@p2)) LIMIT 1), 2)", brandID, marketID, promotionCode, password);
        }
    }

    /// <summary>
    /// 推广码使用记录
    /// </summary>
    public class UsedPromotionCodeLogTableAdapter : EntityTableAdapter
    {
        public PromotionDS.UsedPromotionCodeLogDataTable GetDataByCustomerGUID(Guid customerGUID)
        {
            // Returns every code-use record of one customer, across all codes and orders.
            return Query<PromotionDS.UsedPromotionCodeLogDataTable>("SELECT * FROM UsedPromotionCodeLog WHERE CustomerGUID = @p0", customerGUID);
        }
        /// <summary>记下顾客在某订单用了某推广码 (同一订单只记一次)</summary>
        public int Insert(Guid customerGUID, string promotionCode, string orderID)
        {
            // UsedDate comes from the database clock through NOW(), not from the caller. With
            // IGNORE, a row that would break a unique key is skipped instead of raising an error,
            // and it adds nothing to the affected-row count that is returned.
            return Execute("INSERT IGNORE INTO UsedPromotionCodeLog (CustomerGUID, PromotionCode, OrderID, UsedDate) VALUES (@p0, @p1, @p2, NOW())", customerGUID, promotionCode, orderID);
        }

        public int Update(PromotionDS.UsedPromotionCodeLogDataTable table) { return UpdateTable(table); }
    }
}
