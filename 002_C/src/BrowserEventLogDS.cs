using System;
using System.Data;

namespace Tiger.EShop.Entity
{
    /// <summary>
    /// 浏览日志: 访问与点击事件, 商品与活动的点击, 页面浏览, 搜索引擎, 以及由事件算出的统计
    /// </summary>
    public partial class BrowserEventLogDS : EntityDataSet
    {
        /// <summary>
        /// Each table is created once here. Columns are declared as "Name:type" tokens, and untyped
        /// columns are read as strings by the row properties. The optional last argument lists the
        /// key columns.
        /// </summary>
        public BrowserEventLogDS() : base("BrowserEventLogDS",
            new AlsoClickCampaignDataTable(), new AlsoClickProductDataTable(), new ClickCampaignLogDataTable(), new ClickProductLogDataTable(),
            new CustomerLoginDataTable(), new EventLogDetailDataTable(), new EventLogSummerDataTable(), new SearchEngineDataTable(), new ViewPageLogDataTable())
        {
        }

        /// <summary>点过活动 ClickCampaignID 的浏览器也点过的活动, Count 为这样的浏览器数</summary>
        public class AlsoClickCampaignDataTable : EntityTable<AlsoClickCampaignRow>
        {
            /// <summary>
            /// Key is (ClickCampaignID, AlsoClickCampaignID); FindRow takes its values in that key
            /// order.
            /// </summary>
            public AlsoClickCampaignDataTable() : base("AlsoClickCampaign", "ClickCampaignID:int AlsoClickCampaignID:int Count:int", "ClickCampaignID AlsoClickCampaignID")
            {
            }

            public AlsoClickCampaignRow FindByClickCampaignIDAlsoClickCampaignID(int clickCampaignID, int alsoClickCampaignID) { return FindRow(clickCampaignID, alsoClickCampaignID); }
        }

        public class AlsoClickCampaignRow : EntityRow
        {
            internal AlsoClickCampaignRow(DataRowBuilder builder) : base(builder)
            {
            }

            public int ClickCampaignID { get { return Get<int>("ClickCampaignID"); } set { this["ClickCampaignID"] = value; } }
            public int AlsoClickCampaignID { get { return Get<int>("AlsoClickCampaignID"); } set { this["AlsoClickCampaignID"] = value; } }
            public int Count { get { return Get<int>("Count"); } set { this["Count"] = value; } }
        }

        /// <summary>看过商品 (ClickStyleID, ClickColorID) 的浏览器也看过的商品, Count 为这样的浏览器数</summary>
        public class AlsoClickProductDataTable : EntityTable<AlsoClickProductRow>
        {
            /// <summary>
            /// Key order is AlsoClickColorID, AlsoClickStyleID, ClickColorID, ClickStyleID, with
            /// colour before style. The Find method passes its arguments in the same order, so a
            /// reorder here must be matched there.
            /// </summary>
            public AlsoClickProductDataTable() : base("AlsoClickProduct", "AlsoClickColorID AlsoClickStyleID ClickColorID ClickStyleID Count:int",
                "AlsoClickColorID AlsoClickStyleID ClickColorID ClickStyleID")
            {
            }

            public AlsoClickProductRow FindByAlsoClickColorIDAlsoClickStyleIDClickColorIDClickStyleID(string alsoClickColorID, string alsoClickStyleID, string clickColorID, string clickStyleID)
            {
                return FindRow(alsoClickColorID, alsoClickStyleID, clickColorID, clickStyleID);
            }
        }

        public class AlsoClickProductRow : EntityRow
        {
            internal AlsoClickProductRow(DataRowBuilder builder) : base(builder)
            {
            }

            public string AlsoClickColorID { get { return Get<string>("AlsoClickColorID"); } set { this["AlsoClickColorID"] = value; } }
            public string AlsoClickStyleID { get { return Get<string>("AlsoClickStyleID"); } set { this["AlsoClickStyleID"] = value; } }
            public string ClickColorID { get { return Get<string>("ClickColorID"); } set { this["ClickColorID"] = value; } }
            public string ClickStyleID { get { return Get<string>("ClickStyleID"); } set { this["ClickStyleID"] = value; } }
            public int Count { get { return Get<int>("Count"); } set { this["Count"] = value; } }
        }

        /// <summary>浏览器点击活动的记录</summary>
        public class ClickCampaignLogDataTable : EntityTable<ClickCampaignLogRow>
        {
            /// <summary>
            /// ClickDate is part of the key, so repeated clicks by one browser on one campaign are
            /// separate rows. Two clicks at the identical time collide on the key.
            /// </summary>
            public ClickCampaignLogDataTable() : base("ClickCampaignLog", "BrowserGUID:Guid CampaignID:int ClickDate:DateTime", "BrowserGUID CampaignID ClickDate")
            {
            }

            public ClickCampaignLogRow NewClickCampaignLogRow() { return (ClickCampaignLogRow)NewRow(); }
            public void AddClickCampaignLogRow(ClickCampaignLogRow row) { Rows.Add(row); }
            public ClickCampaignLogRow AddClickCampaignLogRow(Guid browserGUID, int campaignID, DateTime clickDate) { return AddRow(browserGUID, campaignID, clickDate); }
            public ClickCampaignLogRow FindByBrowserGUIDCampaignIDClickDate(Guid browserGUID, int campaignID, DateTime clickDate) { return FindRow(browserGUID, campaignID, clickDate); }
        }

        public class ClickCampaignLogRow : EntityRow
        {
            internal ClickCampaignLogRow(DataRowBuilder builder) : base(builder)
            {
            }

            public Guid BrowserGUID { get { return Get<Guid>("BrowserGUID"); } set { this["BrowserGUID"] = value; } }
            public int CampaignID { get { return Get<int>("CampaignID"); } set { this["CampaignID"] = value; } }
            public DateTime ClickDate { get { return Get<DateTime>("ClickDate"); } set { this["ClickDate"] = value; } }
        }

        /// <summary>浏览器看过的商品 (款式与颜色)</summary>
        public class ClickProductLogDataTable : EntityTable<ClickProductLogRow>
        {
            /// <summary>
            /// As with campaigns, ClickDate in the key keeps repeated views of the same style and
            /// colour apart.
            /// </summary>
            public ClickProductLogDataTable() : base("ClickProductLog", "BrowserGUID:Guid StyleID ColorID ClickDate:DateTime", "BrowserGUID StyleID ColorID ClickDate")
            {
            }

            public ClickProductLogRow NewClickProductLogRow() { return (ClickProductLogRow)NewRow(); }
            public void AddClickProductLogRow(ClickProductLogRow row) { Rows.Add(row); }
            public ClickProductLogRow AddClickProductLogRow(Guid browserGUID, string styleID, string colorID, DateTime clickDate) { return AddRow(browserGUID, styleID, colorID, clickDate); }
            public ClickProductLogRow FindByBrowserGUIDStyleIDColorIDClickDate(Guid browserGUID, string styleID, string colorID, DateTime clickDate) { return FindRow(browserGUID, styleID, colorID, clickDate); }
        }

        public class ClickProductLogRow : EntityRow
        {
            internal ClickProductLogRow(DataRowBuilder builder) : base(builder)
            {
            }

            public Guid BrowserGUID { get { return Get<Guid>("BrowserGUID"); } set { this["BrowserGUID"] = value; } }
            public string StyleID { get { return Get<string>("StyleID"); } set { this["StyleID"] = value; } }
            public string ColorID { get { return Get<string>("ColorID"); } set { this["ColorID"] = value; } }
            public DateTime ClickDate { get { return Get<DateTime>("ClickDate"); } set { this["ClickDate"] = value; } }
        }

        /// <summary>客户在浏览器上的登录</summary>
        public class CustomerLoginDataTable : EntityTable<CustomerLoginRow>
        {
            /// <summary>
            /// No key is declared, so repeated logins are not merged and there is no Find method.
            /// </summary>
            public CustomerLoginDataTable() : base("CustomerLogin", "CustomerGUID:Guid BrowserGUID:Guid LoginDate:DateTime IPAddress")
            {
            }
        }

        public class CustomerLoginRow : EntityRow
        {
            internal CustomerLoginRow(DataRowBuilder builder) : base(builder)
            {
            }
        }

        /// <summary>
        /// 事件 (与送往消息队列的记录同样的字段): 客户、浏览器、目标对象 ToObject 与类型 ToRef (1 访问, 其值为 "市场-品牌"; 3 登录; 6 活动 ...),
        /// 来源 FromObject (访问时为推荐客户的编号) 与类型 FromRef, 时间, IP
        /// </summary>
        public class EventLogDetailDataTable : EntityTable<EventLogDetailRow>
        {
            /// <summary>
            /// Keyed by EventGUID alone; the summary and visitor counts below are computed from
            /// these rows.
            /// </summary>
            public EventLogDetailDataTable() : base("EventLogDetail", "EventGUID:Guid CustomerGUID:Guid BrowserGUID:Guid ToObject ToRef:int FromObject FromRef:int EventDate:DateTime IPAddress", "EventGUID")
            {
            }
        }

        public class EventLogDetailRow : EntityRow
        {
            internal EventLogDetailRow(DataRowBuilder builder) : base(builder)
            {
            }
        }

        /// <summary>一个浏览器的事件统计: 在市场-品牌的访问次数、其他事件数、首末次时间</summary>
        public class EventLogSummerDataTable : EntityTable<EventLogSummerRow>
        {
            /// <summary>
            /// No key; GetDataByBrowser groups by BrowserGUID, so it returns at most one row.
            /// </summary>
            public EventLogSummerDataTable() : base("EventLogSummer", "BrowserGUID:Guid MarketID BrandID VisitCount:int EventCount:int FirstDate:DateTime LastDate:DateTime")
            {
            }
        }

        public class EventLogSummerRow : EntityRow
        {
            internal EventLogSummerRow(DataRowBuilder builder) : base(builder)
            {
            }

            public int VisitCount { get { return Get<int>("VisitCount"); } set { this["VisitCount"] = value; } }
            public int EventCount { get { return Get<int>("EventCount"); } set { this["EventCount"] = value; } }
            public DateTime FirstDate { get { return Get<DateTime>("FirstDate"); } set { this["FirstDate"] = value; } }
            public DateTime LastDate { get { return Get<DateTime>("LastDate"); } set { this["LastDate"] = value; } }
        }

        /// <summary>搜索引擎: 请求信息中含有 Key 即为该引擎 (ID 见 SearchEngine 常量)</summary>
        public class SearchEngineDataTable : EntityTable<SearchEngineRow>
        {
            public SearchEngineDataTable() : base("SearchEngine", "ID:int Key Name")
            {
            }
        }

        public class SearchEngineRow : EntityRow
        {
            internal SearchEngineRow(DataRowBuilder builder) : base(builder)
            {
            }

            public int ID { get { return Get<int>("ID"); } set { this["ID"] = value; } }
        }

        /// <summary>页面浏览</summary>
        public class ViewPageLogDataTable : EntityTable<ViewPageLogRow>
        {
            public ViewPageLogDataTable() : base("ViewPageLog", "ViewGUID:Guid BrowserGUID:Guid SessionID PageURL ViewDate:DateTime", "ViewGUID")
            {
            }

            public ViewPageLogRow NewViewPageLogRow() { return (ViewPageLogRow)NewRow(); }
            public void AddViewPageLogRow(ViewPageLogRow row) { Rows.Add(row); }
        }

        public class ViewPageLogRow : EntityRow
        {
            internal ViewPageLogRow(DataRowBuilder builder) : base(builder)
            {
            }

            public Guid ViewGUID { get { return Get<Guid>("ViewGUID"); } set { this["ViewGUID"] = value; } }
            public Guid BrowserGUID { get { return Get<Guid>("BrowserGUID"); } set { this["BrowserGUID"] = value; } }
            public string SessionID { get { return Get<string>("SessionID"); } set { this["SessionID"] = value; } }
            public string PageURL { get { return Get<string>("PageURL"); } set { this["PageURL"] = value; } }
            public DateTime ViewDate { get { return Get<DateTime>("ViewDate"); } set { this["ViewDate"] = value; } }
        }
    }
}

namespace Tiger.EShop.Entity.BrowserEventLogDSTableAdapters
{
    /// <summary>活动的"也点过": 由 ClickCampaignLog 算出</summary>
    public class AlsoClickCampaignTableAdapter : EntityTableAdapter
    {
        /// <summary>每对不同的活动 (A, B): 点过 A 又点过 B 的浏览器数</summary>
        public BrowserEventLogDS.AlsoClickCampaignDataTable GetData()
        {
            // The self-join pairs every two campaigns clicked by the same browser. The <>
            // condition drops a campaign paired with itself. DISTINCT counts a browser once
            // however often it clicked. Both directions appear: if X clicked 1 and 2, and Y
            // clicked 1, 2 and 3, then (1,2)=2, (2,1)=2, (1,3)=1, (3,1)=1, (2,3)=1 and (3,2)=1.
            // Within each campaign, rows are ordered most-shared first.
            return Query<BrowserEventLogDS.AlsoClickCampaignDataTable>(
                "SELECT a.CampaignID AS ClickCampaignID, b.CampaignID AS AlsoClickCampaignID, COUNT(DISTINCT a.BrowserGUID) AS Count " +
                "FROM ClickCampaignLog a JOIN ClickCampaignLog b ON b.BrowserGUID = a.BrowserGUID AND b.CampaignID <> a.CampaignID " +
                "GROUP BY a.CampaignID, b.CampaignID ORDER BY a.CampaignID, Count DESC");
        }
    }

    /// <summary>商品的"也点过": 由 ClickProductLog 算出</summary>
    public class AlsoClickProductTableAdapter : EntityTableAdapter
    {
        /// <summary>每对不同的商品 (款+色) (A, B): 点过 A 又点过 B 的浏览器数</summary>
        public BrowserEventLogDS.AlsoClickProductDataTable GetData()
        {
            // A pair counts as two products when either style or colour differs, so the same style
            // in another colour is a separate product. Column aliases match the table's key names.
            return Query<BrowserEventLogDS.AlsoClickProductDataTable>(
                "SELECT b.ColorID AS AlsoClickColorID, b.StyleID AS AlsoClickStyleID, a.ColorID AS ClickColorID, a.StyleID AS ClickStyleID, COUNT(DISTINCT a.BrowserGUID) AS Count " +
                "FROM ClickProductLog a JOIN ClickProductLog b ON b.BrowserGUID = a.BrowserGUID AND (b.StyleID <> a.StyleID OR b.ColorID <> a.ColorID) " +
                "GROUP BY a.StyleID, a.ColorID, b.StyleID, b.ColorID ORDER BY a.StyleID, a.ColorID, Count DESC");
        }
    }

    /// <summary>活动点击记录</summary>
    public class ClickCampaignLogTableAdapter : EntityTableAdapter
    {
        public int Update(BrowserEventLogDS.ClickCampaignLogDataTable table) { return UpdateTable(table); }
    }

    /// <summary>商品点击记录</summary>
    public class ClickProductLogTableAdapter : EntityTableAdapter
    {
        public int Update(BrowserEventLogDS.ClickProductLogDataTable table) { return UpdateTable(table); }
    }

    /// <summary>浏览器的事件统计: 由 EventLogDetail 算出</summary>
    public class EventLogSummerTableAdapter : EntityTableAdapter
    {
        /// <summary>一个浏览器的统计 (没有事件时为空表)</summary>
        public BrowserEventLogDS.EventLogSummerDataTable GetDataByBrowser(string marketID, string brandID, Guid browserGUID)
        {
            // SUM over a boolean counts matching events. CAST to SIGNED turns the DECIMAL sum into
            // an integer for VisitCount:int. A visit matches ToObject "market-brand"; for example,
            // marketID M1 and brandID B2 give "M1-B2". With no events there is no group, so the
            // table is empty.
            return Query<BrowserEventLogDS.EventLogSummerDataTable>(
                "SELECT BrowserGUID, @p0 AS MarketID, @p1 AS BrandID, CAST(SUM(ToRef = 1 AND ToObject = CONCAT(@p0, '-', @p1)) AS SIGNED) AS VisitCount, " +
                "COUNT(*) AS EventCount, MIN(EventDate) AS FirstDate, MAX(EventDate) AS LastDate FROM EventLogDetail WHERE BrowserGUID = @p2 GROUP BY BrowserGUID",
                marketID, brandID, browserGUID);
        }

        /// <summary>客户 (以其编号为来源) 带到市场-品牌来的不同浏览器数</summary>
        public object GradeCountVisitors(string brandID, string marketID, string customerSimpleID)
        {
            // The arguments go brandID as @p0 and marketID as @p1, so CONCAT(@p1, '-', @p0) gives
            // the same market-brand text that GetDataByBrowser builds. The count comes back as an
            // untyped object.
            return Scalar("SELECT COUNT(DISTINCT BrowserGUID) FROM EventLogDetail WHERE ToRef = 1 AND ToObject = CONCAT(@p1, '-', @p0) AND FromObject = @p2",
                brandID, marketID, customerSimpleID);
        }
    }

    /// <summary>搜索引擎</summary>
    public class SearchEngineTableAdapter : EntityTableAdapter
    {
        public int FillSearchEngine(BrowserEventLogDS.SearchEngineDataTable table)
        {
            return FillTable(table, "SELECT * FROM SearchEngine ORDER BY ID");
        }
    }

    /// <summary>页面浏览记录</summary>
    public class ViewPageLogTableAdapter : EntityTableAdapter
    {
        public int Update(BrowserEventLogDS.ViewPageLogDataTable table) { return UpdateTable(table); }
    }
}
