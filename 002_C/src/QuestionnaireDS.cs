/*
 * Defines a typed DataSet for questionnaire options and filled-in results, with adapters that read
 * them by GUID or by purpose and write or delete them. Answers lists each question's options, each
 * carrying a Bit. A QuestionnaireResult row records one submission, and its
 * QuestionnaireResultDetails rows hold one answer per question, either as Choice, the sum of the
 * chosen options' bits, or as OpenAnswer. Result and detail rows share QuestionnaireResultGUID.
 * Each adapter writes or deletes only its own table, so handling a whole submission takes calls on
 * both.
 */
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
            /// <summary>
            /// No key list is passed, so rows are only added or read in bulk; AnswersTableAdapter
            /// returns them sorted by QuestionID and Bit.
            /// </summary>
            public AnswersDataTable() : base("Answers", "QuestionnaireGUID:Guid QuestionID:int Bit:int Answer") { }

            /// <summary>
            /// The cast matches the table's EntityTable&lt;AnswersRow&gt; type. The new row stays
            /// detached until AddAnswersRow puts it into Rows.
            /// </summary>
            public AnswersRow NewAnswersRow() { return (AnswersRow)NewRow(); }
            public void AddAnswersRow(AnswersRow row) { Rows.Add(row); }
        }

        public class AnswersRow : EntityRow
        {
            internal AnswersRow(DataRowBuilder builder) : base(builder) { }
            public Guid QuestionnaireGUID { get { return Get<Guid>("QuestionnaireGUID"); } set { this["QuestionnaireGUID"] = value; } }
            public int QuestionID { get { return Get<int>("QuestionID"); } set { this["QuestionID"] = value; } }
            /// <summary>
            /// Bit marks the option inside a result's Choice: if a question's options have Bit 1, 2
            /// and 4, picking the first and third gives Choice 5.
            /// </summary>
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
            /// <summary>
            /// The key is QuestionnaireResultGUID plus QuestionID, so each submission holds at most
            /// one answer per question.
            /// </summary>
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
            /// <summary>
            /// Only the answer columns have typed properties; the key columns are read and written
            /// through the row indexer that the setters here also use.
            /// </summary>
            public int Choice { get { return Get<int>("Choice"); } set { this["Choice"] = value; } }
            public string OpenAnswer { get { return Get<string>("OpenAnswer"); } set { this["OpenAnswer"] = value; } }
            public bool IsOpenAnswerNull() { return IsNull("OpenAnswer"); }
        }
    }
}

namespace Tiger.EShop.Entity.QuestionnaireDSTableAdapters
{
    /// <summary>
    /// 问卷的答案选项
    /// </summary>
    public class AnswersTableAdapter : EntityTableAdapter
    {
        /// <summary>某问卷的所有答案选项, 按题目与位排列</summary>
        public QuestionnaireDS.AnswersDataTable GetDataByQuestionnaireGUID(Guid questionnaireGUID)
        {
            return Query<QuestionnaireDS.AnswersDataTable>("SELECT * FROM Answers WHERE QuestionnaireGUID = @p0 ORDER BY QuestionID, Bit", questionnaireGUID);
        }
    }

    /// <summary>
    /// 填写结果
    /// </summary>
    public class QuestionnaireResultTableAdapter : EntityTableAdapter
    {
        public QuestionnaireDS.QuestionnaireResultDataTable GetDataByQuestionnaireResultGUID(Guid questionnaireResultGUID)
        {
            return Query<QuestionnaireDS.QuestionnaireResultDataTable>("SELECT * FROM QuestionnaireResult WHERE QuestionnaireResultGUID = @p0", questionnaireResultGUID);
        }

        /// <summary>某调查目的 (任一市场) 所用问卷的所有结果</summary>
        public QuestionnaireDS.QuestionnaireResultDataTable GetDataByQuestionnairePurposeID(string questionnairePurposeID)
        {
            // QuestionnaireFormID in QuestionnairePurpose is matched against QuestionnaireGUID.
            // The purpose can have rows for several markets, and the IN accepts every form they
            // name.
            return Query<QuestionnaireDS.QuestionnaireResultDataTable>(
                "SELECT * FROM QuestionnaireResult WHERE QuestionnaireGUID IN (SELECT QuestionnaireFormID FROM QuestionnairePurpose WHERE QuestionnairePurposeID = @p0)",
                questionnairePurposeID);
        }

        public int Update(QuestionnaireDS.QuestionnaireResultDataTable table) { return UpdateTable(table); }

        public int Delete(Guid questionnaireResultGUID)
        {
            // Removes only the result row; its answers stay until
            // QuestionnaireResultDetailsTableAdapter.Delete is called with the same GUID.
            return Execute("DELETE FROM QuestionnaireResult WHERE QuestionnaireResultGUID = @p0", questionnaireResultGUID);
        }
    }

    /// <summary>
    /// 结果中每题的回答
    /// </summary>
    public class QuestionnaireResultDetailsTableAdapter : EntityTableAdapter
    {
        public QuestionnaireDS.QuestionnaireResultDetailsDataTable GetDataByQuestionnaireResultGUID(Guid questionnaireResultGUID)
        {
            // Sorting by QuestionID returns one submission's answers in question order.
            return Query<QuestionnaireDS.QuestionnaireResultDetailsDataTable>(
                "SELECT * FROM QuestionnaireResultDetails WHERE QuestionnaireResultGUID = @p0 ORDER BY QuestionID", questionnaireResultGUID);
        }

        /// <summary>某调查目的 (任一市场) 所用问卷的所有结果的回答</summary>
        public QuestionnaireDS.QuestionnaireResultDetailsDataTable GetDataByQuestionnairePurposeID(string questionnairePurposeID)
        {
            // Detail rows carry no QuestionnaireGUID, so the join to QuestionnaireResult supplies
            // it for the same purpose filter that the result adapter uses.
            return Query<QuestionnaireDS.QuestionnaireResultDetailsDataTable>(
                "SELECT d.* FROM QuestionnaireResultDetails d JOIN QuestionnaireResult r ON r.QuestionnaireResultGUID = d.QuestionnaireResultGUID " +
                "WHERE r.QuestionnaireGUID IN (SELECT QuestionnaireFormID FROM QuestionnairePurpose WHERE QuestionnairePurposeID = @p0)", questionnairePurposeID);
        }

        public int Update(QuestionnaireDS.QuestionnaireResultDetailsDataTable table) { return UpdateTable(table); }

        public int Delete(Guid questionnaireResultGUID)
        {
            // Deletes every answer of one submission in one statement, because all of its rows
            // share this GUID; returns Execute's result.
            return Execute("DELETE FROM QuestionnaireResultDetails WHERE QuestionnaireResultGUID = @p0", questionnaireResultGUID);
        }
    }
}
