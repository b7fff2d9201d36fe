using System;
using System.Data;

namespace Tiger.EShop.Entity
{
    /// <summary>
    /// 问卷: 问卷的答案选项, 填写结果及其每题的回答
    /// </summary>
    public partial class QuestionnaireDS : EntityDataSet
    {
        public QuestionnaireDS() : base("QuestionnaireDS", new AnswersDataTable(), new QuestionnaireResultDataTable(), new QuestionnaireResultDetailsDataTable())
        {
        }

        public AnswersDataTable Answers { get { return (AnswersDataTable)Tables["Answers"]; } }
        public QuestionnaireResultDataTable QuestionnaireResult { get { return (QuestionnaireResultDataTable)Tables["QuestionnaireResult"]; } }
        public QuestionnaireResultDetailsDataTable QuestionnaireResultDetails { get { return (QuestionnaireResultDetailsDataTable)Tables["QuestionnaireResultDetails"]; } }

        /// <summary>问卷每题的答案选项; Bit 为选项的位</summary>
        public class AnswersDataTable : EntityTable<AnswersRow>
        {
            public AnswersDataTable() : base("Answers", "QuestionnaireGUID:Guid QuestionID:int Bit:int Answer") { }

            public AnswersRow NewAnswersRow() { return (AnswersRow)NewRow(); }
            public void AddAnswersRow(AnswersRow row) { Rows.Add(row); }
        }

        public class AnswersRow : EntityRow
        {
            internal AnswersRow(DataRowBuilder builder) : base(builder) { }
            public Guid QuestionnaireGUID { get { return Get<Guid>("QuestionnaireGUID"); } set { this["QuestionnaireGUID"] = value; } }
            public int QuestionID { get { return Get<int>("QuestionID"); } set { this["QuestionID"] = value; } }
            public int Bit { get { return Get<int>("Bit"); } set { this["Bit"] = value; } }
            public string Answer { get { return Get<string>("Answer"); } set { this["Answer"] = value; } }
        }

        /// <summary>一次填写的结果</summary>
        public class QuestionnaireResultDataTable : EntityTable<QuestionnaireResultRow>
        {
            public QuestionnaireResultDataTable() : base("QuestionnaireResult", "QuestionnaireResultGUID:Guid QuestionnaireGUID:Guid", "QuestionnaireResultGUID") { }
        }

        public class QuestionnaireResultRow : EntityRow
        {
            internal QuestionnaireResultRow(DataRowBuilder builder) : base(builder) { }
            public Guid QuestionnaireResultGUID { get { return Get<Guid>("QuestionnaireResultGUID"); } set { this["QuestionnaireResultGUID"] = value; } }
            public Guid QuestionnaireGUID { get { return Get<Guid>("QuestionnaireGUID"); } set { this["QuestionnaireGUID"] = value; } }
        }

        /// <summary>结果中每题的回答: 所选的位之和, 或开放回答</summary>
        public class QuestionnaireResultDetailsDataTable : EntityTable<QuestionnaireResultDetailsRow>
        {
            public QuestionnaireResultDetailsDataTable() : base("QuestionnaireResultDetails",
                "QuestionnaireResultGUID:Guid QuestionID:int Choice:int OpenAnswer", "QuestionnaireResultGUID QuestionID") { }

            public QuestionnaireResultDetailsRow FindByQuestionnaireResultGUIDQuestionID(Guid questionnaireResultGUID, int questionID)
            {
                return FindRow(questionnaireResultGUID, questionID);
            }
        }

        public class QuestionnaireResultDetailsRow : EntityRow
        {
            internal QuestionnaireResultDetailsRow(DataRowBuilder builder) : base(builder) { }
            public int Choice { get { return Get<int>("Choice"); } set { this["Choice"] = value; } }
            public string OpenAnswer { get { return Get<string>("OpenAnswer"); } set { this["OpenAnswer"] = value; } }
            public bool IsOpenAnswerNull() { return IsNull("OpenAnswer"); }
        }
    }
}
