using System.Data;
using Tiger.EShop.Entity;

namespace Tiger.EShop.Controller.NormalController.UCController
{
    /// <summary>
    /// 客服沟通质量: 按满意度选项统计的接待数, 与好评/差评比率
    /// </summary>
    public partial class UCCommunicationQualityDS : EntityDataSet
    {
        /// <summary>
        /// The two tables are registered here under the names "CommunicationQuality" and
        /// "OpinionRatio". The properties below look them up by those names, so the names passed to
        /// each table's base constructor must stay the same.
        /// </summary>
        public UCCommunicationQualityDS() : base("UCCommunicationQualityDS", new CommunicationQualityDataTable(), new OpinionRatioDataTable()) { }

        /// <summary>
        /// Fetches the table by name and casts it. The cast only succeeds because the constructor
        /// registers a CommunicationQualityDataTable under this name.
        /// </summary>
        public CommunicationQualityDataTable CommunicationQuality { get { return (CommunicationQualityDataTable)Tables["CommunicationQuality"]; } }
        public OpinionRatioDataTable OpinionRatio { get { return (OpinionRatioDataTable)Tables["OpinionRatio"]; } }

        /// <summary>某客服按满意度选项的接待数 (自定义期间、上周、上月、近六个月、六个月前、合计)</summary>
        public class CommunicationQualityDataTable : EntityTable<CommunicationQualityRow>
        {
            /// <summary>
            /// One row per operator and satisfaction choice (ChoiceBit). Each period column holds a
            /// count. The row properties read and write these column names as literal strings, so
            /// renaming a column means changing both places.
            /// </summary>
            public CommunicationQualityDataTable() : base("CommunicationQuality", "OperatorID:short OperatorName ChoiceBit:int ChoiceDesc UserDefine:int LastWeek:int LastMonth:int LastSixMonths:int SixMonthsAgo:int Total:int") { }
            public CommunicationQualityRow NewCommunicationQualityRow() { return (CommunicationQualityRow)NewRow(); }
            public void AddCommunicationQualityRow(CommunicationQualityRow row) { Rows.Add(row); }
        }

        public class CommunicationQualityRow : EntityRow
        {
            /// <summary>
            /// Rows come from NewCommunicationQualityRow, whose cast relies on the table producing
            /// rows of this type.
            /// </summary>
            internal CommunicationQualityRow(DataRowBuilder builder) : base(builder) { }
            public short OperatorID { get { return Get<short>("OperatorID"); } set { this["OperatorID"] = value; } }
            public string OperatorName { get { return Get<string>("OperatorName"); } set { this["OperatorName"] = value; } }
            public int ChoiceBit { get { return Get<int>("ChoiceBit"); } set { this["ChoiceBit"] = value; } }
            public string ChoiceDesc { get { return Get<string>("ChoiceDesc"); } set { this["ChoiceDesc"] = value; } }
            public int UserDefine { get { return Get<int>("UserDefine"); } set { this["UserDefine"] = value; } }
            public int LastWeek { get { return Get<int>("LastWeek"); } set { this["LastWeek"] = value; } }
            public int LastMonth { get { return Get<int>("LastMonth"); } set { this["LastMonth"] = value; } }
            public int LastSixMonths { get { return Get<int>("LastSixMonths"); } set { this["LastSixMonths"] = value; } }
            public int SixMonthsAgo { get { return Get<int>("SixMonthsAgo"); } set { this["SixMonthsAgo"] = value; } }
            public int Total { get { return Get<int>("Total"); } set { this["Total"] = value; } }
        }

        /// <summary>某客服上周的好评、差评比率</summary>
        public class OpinionRatioDataTable : EntityTable<OpinionRatioRow>
        {
            /// <summary>
            /// Holds one operator's good and bad ratios for last week, plus LastWeekTotal. The
            /// ratio columns are decimal and the count is int, matching the getters below.
            /// </summary>
            public OpinionRatioDataTable() : base("OpinionRatio", "OperatorID:short LoginName LastWeekHighOpinionRatio:decimal LastWeekBadOpinionRatio:decimal LastWeekTotal:int") { }
            public OpinionRatioRow NewOpinionRatioRow() { return (OpinionRatioRow)NewRow(); }
            public void AddOpinionRatioRow(OpinionRatioRow row) { Rows.Add(row); }
        }

        public class OpinionRatioRow : EntityRow
        {
            /// <summary>
            /// Rows come from NewOpinionRatioRow, whose cast relies on the table producing rows of
            /// this type.
            /// </summary>
            internal OpinionRatioRow(DataRowBuilder builder) : base(builder) { }
            public short OperatorID { get { return Get<short>("OperatorID"); } set { this["OperatorID"] = value; } }
            public string LoginName { get { return Get<string>("LoginName"); } set { this["LoginName"] = value; } }
            public decimal LastWeekHighOpinionRatio { get { return Get<decimal>("LastWeekHighOpinionRatio"); } set { this["LastWeekHighOpinionRatio"] = value; } }
            public decimal LastWeekBadOpinionRatio { get { return Get<decimal>("LastWeekBadOpinionRatio"); } set { this["LastWeekBadOpinionRatio"] = value; } }
            public int LastWeekTotal { get { return Get<int>("LastWeekTotal"); } set { this["LastWeekTotal"] = value; } }
        }
    }
}
