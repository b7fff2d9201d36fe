using System;
using System.Data;
using System.Transactions;
using Tiger.EShop.Entity;
using Tiger.EShop.Entity.QuestionnaireDSTableAdapters;

namespace Tiger.EShop.BusinessLogic
{
    /// <summary>
    /// 问卷: 问卷的答案选项, 填写结果的读取与保存
    /// </summary>
    public class QuestionnaireLogicManager : BusinessLogicManager
    {
        private static QuestionnaireLogicManager instance = null;
        private static readonly object padlock = new object();
        private static string _classid = "QuestionnaireLogicManager";

        public static QuestionnaireLogicManager Instance
        {
            get
            {
                lock (padlock)
                {
                    if (instance == null)
                    {
                        instance = new QuestionnaireLogicManager();
                    }
                    return instance;
                }
            }
        }

        protected override string ClassKey
        {
            get { return base.ClassKey + "." + _classid; }
        }

        /// <summary>
        /// 取得问卷 (其答案选项); 问卷不常变, 缓存之, 返回副本 (调用方会往里加行)
        /// </summary>
        public QuestionnaireDS GetDSQuestionForm(Guid questionnaireFormGUID)
        {
            string key = ClassKey + ".GetDSQuestionForm__" + questionnaireFormGUID.ToString();
            QuestionnaireDS ds = (QuestionnaireDS)LoadObjFromCache(key);
            if (ds == null)
            {
                ds = new QuestionnaireDS();
                ds.Answers.Merge(new AnswersTableAdapter().GetDataByQuestionnaireGUID(questionnaireFormGUID));
                SaveObjToCache(key, ds);
            }
            // Returns a copy because callers add rows to it. The cached dataset must stay
            // unchanged for later requests.
            return (QuestionnaireDS)ds.Copy();
        }

        /// <summary>
        /// 取得问卷及某次填写的结果 (结果为 Guid.Empty 时只有问卷)
        /// </summary>
        public QuestionnaireDS GetDSQuestionFormAndResult(Guid questionnaireFormGUID, Guid questionnaireResultGuid)
        {
            QuestionnaireDS ds = GetDSQuestionForm(questionnaireFormGUID);
            // Guid.Empty means "form only": no result rows are merged.
            if (questionnaireResultGuid != Guid.Empty)
            {
                QuestionnaireDS result = GetDSQuestionnaireResult(questionnaireResultGuid);
                ds.QuestionnaireResult.Merge(result.QuestionnaireResult);
                ds.QuestionnaireResultDetails.Merge(result.QuestionnaireResultDetails);
            }
            return ds;
        }

        /// <summary>
        /// 取得某次填写的结果及其每题的回答
        /// </summary>
        public QuestionnaireDS GetDSQuestionnaireResult(Guid questionnaireResultGuid)
        {
            QuestionnaireDS ds = new QuestionnaireDS();
            ds.QuestionnaireResult.Merge(new QuestionnaireResultTableAdapter().GetDataByQuestionnaireResultGUID(questionnaireResultGuid));
            ds.QuestionnaireResultDetails.Merge(new QuestionnaireResultDetailsTableAdapter().GetDataByQuestionnaireResultGUID(questionnaireResultGuid));
            return ds;
        }

        /// <summary>
        /// 取得某调查目的 (如 PAGE) 所用问卷的所有填写结果及其回答
        /// </summary>
        public QuestionnaireDS GetDSQuestionnaireResult(string questionnairePurposeID)
        {
            QuestionnaireDS ds = new QuestionnaireDS();
            ds.QuestionnaireResult.Merge(new QuestionnaireResultTableAdapter().GetDataByQuestionnairePurposeID(questionnairePurposeID));
            ds.QuestionnaireResultDetails.Merge(new QuestionnaireResultDetailsTableAdapter().GetDataByQuestionnairePurposeID(questionnairePurposeID));
            return ds;
        }

        /// <summary>
        /// 保存填写结果: 每个结果连同其回答整个写入, 同一结果再次保存时取代先前的回答
        /// </summary>
        public void SaveQuestionnaireResult(QuestionnaireDS questionnaireResult)
        {
            QuestionnaireResultTableAdapter resultAdapter = new QuestionnaireResultTableAdapter();
            QuestionnaireResultDetailsTableAdapter detailsAdapter = new QuestionnaireResultDetailsTableAdapter();
            QuestionnaireDS.QuestionnaireResultDataTable results = new QuestionnaireDS.QuestionnaireResultDataTable();
            QuestionnaireDS.QuestionnaireResultDetailsDataTable details = new QuestionnaireDS.QuestionnaireResultDetailsDataTable();

            // All deletes and inserts form one unit. If Complete is not reached, everything is
            // rolled back.
            using (TransactionScope scope = new TransactionScope())
            {
                foreach (DataRow row in questionnaireResult.QuestionnaireResult.Rows)
                {
                    // Values of a deleted row cannot be read from its current version, so such
                    // rows are skipped and nothing is removed for them.
                    if (row.RowState == DataRowState.Deleted)
                        continue;
                    Guid resultGuid = (Guid)row["QuestionnaireResultGUID"];
                    // Details are removed before their result row. Then both are re-inserted
                    // below, so a resave replaces the earlier answers instead of adding to them.
                    detailsAdapter.Delete(resultGuid);
                    resultAdapter.Delete(resultGuid);
                    // Copied as new Added rows so that Update inserts them, whatever state the
                    // input row had.
                    AddCopy(results, row);
                }
                foreach (DataRow row in questionnaireResult.QuestionnaireResultDetails.Rows)
                {
                    // Find needs the primary key on the results table. Details whose result is not
                    // part of this save are dropped.
                    if (row.RowState != DataRowState.Deleted && results.Rows.Find(row["QuestionnaireResultGUID"]) != null)
                        AddCopy(details, row);
                }
                // Results are inserted before the details that refer to them.
                resultAdapter.Update(results);
                detailsAdapter.Update(details);
                scope.Complete();
            }
        }

        /// <summary>把行按列名复制为目标表的新行</summary>
        private static void AddCopy(DataTable target, DataRow source)
        {
            // Only columns present in both tables are copied; the rest keep the new row's
            // defaults.
            DataRow row = target.NewRow();
            foreach (DataColumn column in target.Columns)
            {
                if (source.Table.Columns.Contains(column.ColumnName))
                    row[column] = source[column.ColumnName];
            }
            target.Rows.Add(row);
        }
    }
}
