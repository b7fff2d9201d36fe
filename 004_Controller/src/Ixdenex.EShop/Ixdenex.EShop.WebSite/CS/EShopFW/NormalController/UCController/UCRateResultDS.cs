using System;
using System.Data;
using Tiger.EShop.Entity;

namespace Tiger.EShop.Controller.NormalController.UCController
{
    /// <summary>
    /// 评分结果 (UCRateResultController): 各评分项的票数、会员的评分汇总、设计的评分结果、会员评过分的设计
    /// </summary>
    public class UCRateResultDS : EntityDataSet
    {
        public UCRateResultDS() : base("UCRateResultDS", new ResultDataTable(), new UserRateDataTable(), new DesignResultDataTable(), new DesignsRateDataTable())
        {
        }

        public ResultDataTable Result { get { return (ResultDataTable)Tables["Result"]; } }
        public UserRateDataTable UserRate { get { return (UserRateDataTable)Tables["UserRate"]; } }
        public DesignResultDataTable DesignResult { get { return (DesignResultDataTable)Tables["DesignResult"]; } }
        public DesignsRateDataTable DesignsRate { get { return (DesignsRateDataTable)Tables["DesignsRate"]; } }

        /// <summary>每个评分项的票数</summary>
        public class ResultDataTable : EntityTable<ResultRow>
        {
            public ResultDataTable() : base("Result", "OptionID:int OptionName RateCount:int", "OptionID")
            {
            }

            public ResultRow NewResultRow() { return (ResultRow)NewRow(); }
            public void AddResultRow(ResultRow row) { Rows.Add(row); }
            public ResultRow FindByOptionID(int optionID) { return FindRow(optionID); }
        }

        public class ResultRow : EntityRow
        {
            internal ResultRow(DataRowBuilder builder) : base(builder)
            {
            }

            public int OptionID { get { return Get<int>("OptionID"); } set { this["OptionID"] = value; } }
            public string OptionName { get { return Get<string>("OptionName"); } set { this["OptionName"] = value; } }
            public int RateCount { get { return Get<int>("RateCount"); } set { this["RateCount"] = value; } }
        }

        /// <summary>会员评分的次数、总分与平均分</summary>
        public class UserRateDataTable : EntityTable<UserRateRow>
        {
            public UserRateDataTable() : base("UserRate", "Count:int Sum:int Average:decimal")
            {
            }

            public UserRateRow NewUserRateRow() { return (UserRateRow)NewRow(); }
            public void AddUserRateRow(UserRateRow row) { Rows.Add(row); }
        }

        public class UserRateRow : EntityRow
        {
            internal UserRateRow(DataRowBuilder builder) : base(builder)
            {
            }

            public int Count { get { return Get<int>("Count"); } set { this["Count"] = value; } }
            public int Sum { get { return Get<int>("Sum"); } set { this["Sum"] = value; } }
            public decimal Average { get { return Get<decimal>("Average"); } set { this["Average"] = value; } }
        }

        /// <summary>设计的评分结果: 平均分、票数、评分期间、评论数</summary>
        public class DesignResultDataTable : EntityTable<DesignResultRow>
        {
            public DesignResultDataTable() : base("DesignResult", "AvgScore:decimal RateCount:int ScoreFromDate:DateTime ScoreToDate:DateTime Comments:int")
            {
            }

            public DesignResultRow NewDesignResultRow() { return (DesignResultRow)NewRow(); }
            public void AddDesignResultRow(DesignResultRow row) { Rows.Add(row); }
        }

        public class DesignResultRow : EntityRow
        {
            internal DesignResultRow(DataRowBuilder builder) : base(builder)
            {
            }

            public decimal AvgScore { get { return Get<decimal>("AvgScore"); } set { this["AvgScore"] = value; } }
            public int RateCount { get { return Get<int>("RateCount"); } set { this["RateCount"] = value; } }
            public DateTime ScoreFromDate { get { return Get<DateTime>("ScoreFromDate"); } set { this["ScoreFromDate"] = value; } }
            public DateTime ScoreToDate { get { return Get<DateTime>("ScoreToDate"); } set { this["ScoreToDate"] = value; } }
            public int Comments { get { return Get<int>("Comments"); } set { this["Comments"] = value; } }
        }

        /// <summary>会员评过分的设计: 所给分数、是否想买</summary>
        public class DesignsRateDataTable : EntityTable<DesignsRateRow>
        {
            public DesignsRateDataTable() : base("DesignsRate", "DesignID:Guid Score:int WillBuy:bool", "DesignID")
            {
            }

            public DesignsRateRow NewDesignsRateRow() { return (DesignsRateRow)NewRow(); }
            public void AddDesignsRateRow(DesignsRateRow row) { Rows.Add(row); }
            public DesignsRateRow FindByDesignID(Guid designID) { return FindRow(designID); }
        }

        public class DesignsRateRow : EntityRow
        {
            internal DesignsRateRow(DataRowBuilder builder) : base(builder)
            {
            }

            public Guid DesignID { get { return Get<Guid>("DesignID"); } set { this["DesignID"] = value; } }
            public int Score { get { return Get<int>("Score"); } set { this["Score"] = value; } }
            public bool WillBuy { get { return Get<bool>("WillBuy"); } set { this["WillBuy"] = value; } }
        }
    }
}
