using System.Data;
using Tiger.EShop.Entity;

namespace Tiger.EShop.Controller.NormalController.UCController
{
    /// <summary>
    /// 页面调查的评分与意见
    /// </summary>
    public partial class UCPageSurveyListDS : EntityDataSet
    {
        /// <summary>
        /// The data set holds a single table, PageSurvey.
        /// </summary>
        public UCPageSurveyListDS() : base("UCPageSurveyListDS", new PageSurveyDataTable()) { }

        public PageSurveyDataTable PageSurvey { get { return (PageSurveyDataTable)Tables["PageSurvey"]; } }

        /// <summary>一份页面调查的评分与意见</summary>
        public class PageSurveyDataTable : EntityTable<PageSurveyRow>
        {
            /// <summary>
            /// Column spec: Rate is an int column, and Comment is declared with no explicit type.
            /// </summary>
            public PageSurveyDataTable() : base("PageSurvey", "Rate:int Comment") { }
            public PageSurveyRow NewPageSurveyRow() { return (PageSurveyRow)NewRow(); }
            public void AddPageSurveyRow(PageSurveyRow row) { Rows.Add(row); }
        }

        public class PageSurveyRow : EntityRow
        {
            internal PageSurveyRow(DataRowBuilder builder) : base(builder) { }
            /// <summary>
            /// Rate is filled from question 11, and 0 means the page was not rated.
            /// </summary>
            public int Rate { get { return Get<int>("Rate"); } set { this["Rate"] = value; } }
            public string Comment { get { return Get<string>("Comment"); } set { this["Comment"] = value; } }
        }
    }
}
