using System;
using System.Data;
using Tiger.EShop.Entity;

namespace Tiger.EShop.Controller.NormalController.UCController
{
    /// <summary>
    /// 评分结果: 按选项的评分次数、用户评分、设计的评分与评论、用户对设计的评分
    /// </summary>
    public partial class UCRateResultDS : EntityDataSet
    {
        /// <summary>
        /// The names given to each table here must match the names the properties below look up. A
        /// name not in the set makes that property return null.
        /// </summary>
        public UCRateResultDS() : base("UCRateResultDS", new ResultDataTable(), new UserRateDataTable(), new DesignResultDataTable(), new DesignsRateDataTable()) { }

        public ResultDataTable Result { get { return (ResultDataTable)Tables["Result"]; } }
        public UserRateDataTable UserRate { get { return (UserRateDataTable)Tables["UserRate"]; } }
        public DesignResultDataTable DesignResult { get { return (DesignResultDataTable)Tables["DesignResult"]; } }
        public DesignsRateDataTable DesignsRate { get { return (DesignsRateDataTable)Tables["DesignsRate"]; } }

        /// <summary>按评分选项的次数</summary>
        public class ResultDataTable : EntityTable<ResultRow>
        {
            /// <summary>
            /// OptionID is the key column, and FindByOptionID looks rows up by it.
            /// </summary>
            public ResultDataTable() : base("Result", "OptionID:int OptionName RateCount:int", "OptionID") { }
            /// <summary>
            /// Creates a detached row. It joins the table only through AddResultRow.
            /// </summary>
            public ResultRow NewResultRow() { return (ResultRow)NewRow(); }
            public void AddResultRow(ResultRow row) { Rows.Add(row); }
            public ResultRow FindByOptionID(int optionID) { return FindRow(optionID); }
        }

        public class ResultRow : EntityRow
        {
            /// <summary>
            /// The constructor is internal, so code outside this assembly gets rows only through
            /// NewResultRow.
            /// </summary>
            internal ResultRow(DataRowBuilder builder) : base(builder) { }
            public int OptionID { get { return Get<int>("OptionID"); } set { this["OptionID"] = value; } }
            public string OptionName { get { return Get<string>("OptionName"); } set { this["OptionName"] = value; } }
            public int RateCount { get { return Get<int>("RateCount"); } set { this["RateCount"] = value; } }
        }

        /// <summary>用户评分的次数、总分与平均分</summary>
        public class UserRateDataTable : EntityTable<UserRateRow>
        {
            /// <summary>
            /// No key column is given, so this table has no Find method and readers take its rows
            /// by index.
            /// </summary>
            public UserRateDataTable() : base("UserRate", "Count:int Sum:int Average:decimal") { }
            public UserRateRow NewUserRateRow() { return (UserRateRow)NewRow(); }
            public void AddUserRateRow(UserRateRow row) { Rows.Add(row); }
        }

        public class UserRateRow : EntityRow
        {
            internal UserRateRow(DataRowBuilder builder) : base(builder) { }
            public int Count { get { return Get<int>("Count"); } set { this["Count"] = value; } }
            public int Sum { get { return Get<int>("Sum"); } set { this["Sum"] = value; } }
            public decimal Average { get { return Get<decimal>("Average"); } set { this["Average"] = value; } }
        }

        /// <summary>设计的平均分、评分次数、评分期间与评论数</summary>
        public class DesignResultDataTable : EntityTable<DesignResultRow>
        {
            /// <summary>
            /// No key and no Find method here either. The two dates bound the period the score and
            /// counts cover.
            /// </summary>
            public DesignResultDataTable() : base("DesignResult", "AvgScore:decimal RateCount:int ScoreFromDate:DateTime ScoreToDate:DateTime Comments:int") { }
            public DesignResultRow NewDesignResultRow() { return (DesignResultRow)NewRow(); }
            public void AddDesignResultRow(DesignResultRow row) { Rows.Add(row); }
        }

        public class DesignResultRow : EntityRow
        {
            internal DesignResultRow(DataRowBuilder builder) : base(builder) { }
            public decimal AvgScore { get { return Get<decimal>("AvgScore"); } set { this["AvgScore"] = value; } }
            public int RateCount { get { return Get<int>("RateCount"); } set { this["RateCount"] = value; } }
            public DateTime ScoreFromDate { get { return Get<DateTime>("ScoreFromDate"); } set { this["ScoreFromDate"] = value; } }
            public DateTime ScoreToDate { get { return Get<DateTime>("ScoreToDate"); } set { this["ScoreToDate"] = value; } }
            public int Comments { get { return Get<int>("Comments"); } set { this["Comments"] = value; } }
        }

        /// <summary>用户对各设计的评分与是否愿意购买</summary>
        public class DesignsRateDataTable : EntityTable<DesignsRateRow>
        {
            /// <summary>
            /// DesignID is the key column, and FindByDesignID looks up a user's score for one
            /// design by it.
            /// </summary>
            public DesignsRateDataTable() : base("DesignsRate", "DesignID:Guid Score:int WillBuy:bool", "DesignID") { }
            public DesignsRateRow NewDesignsRateRow() { return (DesignsRateRow)NewRow(); }
            public void AddDesignsRateRow(DesignsRateRow row) { Rows.Add(row); }
            public DesignsRateRow FindByDesignID(Guid designID) { return FindRow(designID); }
        }

        public class DesignsRateRow : EntityRow
        {
            internal DesignsRateRow(DataRowBuilder builder) : base(builder) { }
            public Guid DesignID { get { return Get<Guid>("DesignID"); } set { this["DesignID"] = value; } }
            public int Score { get { return Get<int>("Score"); } set { this["Score"] = value; } }
            public bool WillBuy { get { return Get<bool>("WillBuy"); } set { this["WillBuy"] = value; } }
        }
    }
}
