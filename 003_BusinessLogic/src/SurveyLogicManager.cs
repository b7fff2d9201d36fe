using System;
using System.Linq;
using Tiger.EShop.Entity;
using Tiger.EShop.Entity.CommunicationDSTableAdapters;
using Tiger.EShop.Entity.SurveyDSTableAdapters;

namespace Tiger.EShop.BusinessLogic
{
    /// <summary>
    /// 调查: 调查目的所用的问卷, 客户做过的调查 (商品质量、购物体验、结账、开放调查), 在线接待的满意度调查
    /// </summary>
    public class SurveyLogicManager : BusinessLogicManager
    {
        private static SurveyLogicManager instance = null;
        private static readonly object padlock = new object();
        private static string _classid = "SurveyLogicManager";

        public static SurveyLogicManager Instance
        {
            get
            {
                lock (padlock)
                {
                    if (instance == null)
                    {
                        instance = new SurveyLogicManager();
                    }
                    return instance;
                }
            }
        }

        protected override string ClassKey
        {
            get { return base.ClassKey + "." + _classid; }
        }

        #region 调查目的与客户做过的调查

        /// <summary>
        /// 取得某调查目的 (如 SHOP、ESHOP、PAGE) 在某市场所用的问卷
        /// </summary>
        public SurveyDS GetDSDoSurvey(string questionnairePurposeID, Guid customerGUID, string marketID)
        {
            string key = ClassKey + ".GetDTQuestionnairePurpose__" + questionnairePurposeID + "__" + marketID;
            SurveyDS.QuestionnairePurposeDataTable dt = (SurveyDS.QuestionnairePurposeDataTable)LoadObjFromCache(key);
            if (dt == null)
            {
                dt = new QuestionnairePurposeTableAdapter().GetDataByPurposeIDAndMarketID(questionnairePurposeID, marketID);
                SaveObjToCache(key, dt);
            }
            SurveyDS ds = new SurveyDS();
            // The cached table is merged into a new DataSet on each call, so the returned DataSet
            // does not hold the cached rows themselves.
            ds.QuestionnairePurpose.Merge(dt);
            return ds;
        }

        /// <summary>
        /// 取得某调查目的在某市场所用的问卷, 及客户对某订单已做的结账调查
        /// </summary>
        public SurveyDS GetDSDoSurvey(string questionnairePurposeID, Guid customerGUID, string orderID, string marketID)
        {
            // Shares the first overload's cache. The checkout survey rows are read fresh every
            // time.
            SurveyDS ds = GetDSDoSurvey(questionnairePurposeID, customerGUID, marketID);
            ds.OrderCheckOutSurvey.Merge(new OrderCheckOutSurveyTableAdapter().GetDataByOrderIDAndCustomerGUID(orderID, customerGUID));
            return ds;
        }

        /// <summary>
        /// 取得客户已做过的调查 (商品质量、购物体验、结账); 返回副本, 调用方加入新调查后交给 Log... 保存
        /// </summary>
        public SurveyDS GetDSDoneSurvey(Guid customerGUID)
        {
            // One entry per customer. The Log methods below remove it after each write.
            string key = ClassKey + ".GetDSDoneSurvey__" + customerGUID.ToString();
            SurveyDS ds = (SurveyDS)LoadObjFromCache(key);
            if (ds == null)
            {
                ds = new SurveyDS();
                ds.ProductQualitySurvey.Merge(new ProductQualitySurveyTableAdapter().GetDataByCustomerGUID(customerGUID));
                ds.ShoppingExperienceSurvey.Merge(new ShoppingExperienceSurveyTableAdapter().GetDataByCustomerGUID(customerGUID));
                ds.OrderCheckOutSurvey.Merge(new OrderCheckOutSurveyTableAdapter().GetDataByCustomerGUID(customerGUID));
                SaveObjToCache(key, ds);
            }
            // A copy is returned, so rows the caller adds do not enter the cache before they are
            // saved.
            return (SurveyDS)ds.Copy();
        }

        /// <summary>
        /// 取得订单对应的门店交易 (发票)
        /// </summary>
        public SurveyDS.OrderInvoiceDataTable GetDTOrderInvoiceByOrderID(string orderID)
        {
            return new OrderInvoiceTableAdapter().GetDataByOrderID(orderID);
        }

        /// <summary>
        /// 保存商品质量调查 (ds 中新加的行), 并清除其客户已做调查的缓存
        /// </summary>
        public void LogProductQualitySurey(SurveyDS ds)
        {
            new ProductQualitySurveyTableAdapter().Update(ds.ProductQualitySurvey);
            // The cache is cleared per row, so a DataSet holding rows for several customers clears
            // each of them.
            foreach (SurveyDS.ProductQualitySurveyRow row in ds.ProductQualitySurvey)
                RemoveDoneSurveyCache(row.CustomerGUID);
        }

        /// <summary>
        /// 保存购物体验调查 (ds 中新加的行), 并清除其客户已做调查的缓存
        /// </summary>
        public void LogShoppingExperienceSurvey(SurveyDS ds)
        {
            new ShoppingExperienceSurveyTableAdapter().Update(ds.ShoppingExperienceSurvey);
            foreach (SurveyDS.ShoppingExperienceSurveyRow row in ds.ShoppingExperienceSurvey)
                RemoveDoneSurveyCache(row.CustomerGUID);
        }

        /// <summary>
        /// 记下客户对某订单的结账调查
        /// </summary>
        public void LogOrderCheckOutSurvey(Guid questionnaireResultGUID, string orderID, Guid customerGUID)
        {
            new OrderCheckOutSurveyTableAdapter().Insert(questionnaireResultGUID, orderID, customerGUID);
            // Cleared after the insert, so the next read includes the new survey.
            RemoveDoneSurveyCache(customerGUID);
        }

        /// <summary>
        /// 记下客户填写的开放调查 (不属于某交易或订单的问卷)
        /// </summary>
        public void SaveOpenSurvey(Guid questionnaireGUID, Guid questionnaireResultGUID, Guid customerGUID)
        {
            // Open surveys are not part of GetDSDoneSurvey, so there is no cache to clear.
            new OpenSurveyTableAdapter().Insert(questionnaireGUID, questionnaireResultGUID, customerGUID, DateTime.Now);
        }

        private void RemoveDoneSurveyCache(Guid customerGUID)
        {
            RemoveObjFromCache(ClassKey + ".GetDSDoneSurvey__" + customerGUID.ToString());
        }

        #endregion

        #region 在线接待的满意度调查

        /// <summary>
        /// 取得某接线员 (0 为全部) 所得的满意度调查 (缓存, RemoveOnlineReceptionSurveyCacheByOperatorID 清除)
        /// </summary>
        public SurveyDS.OnlineReceptionSurveyDataTable GetDTOnlineReceptionSurveyByOperatorID(int operatorID)
        {
            // Operator 0 is cached under "__0" like any other id.
            string key = ClassKey + ".GetDTOnlineReceptionSurveyByOperatorID__" + operatorID.ToString();
            SurveyDS.OnlineReceptionSurveyDataTable dt = (SurveyDS.OnlineReceptionSurveyDataTable)LoadObjFromCache(key);
            if (dt == null)
            {
                dt = new OnlineReceptionSurveyTableAdapter().GetDataByOperatorID(operatorID);
                SaveObjToCache(key, dt);
            }
            return dt;
        }

        /// <summary>
        /// 取得调查日期在 [fromDate, toDate] 内的满意度调查
        /// </summary>
        public SurveyDS.OnlineReceptionSurveyDataTable GetDTOnlineReceptionSurveyByDate(DateTime fromDate, DateTime toDate)
        {
            return new OnlineReceptionSurveyTableAdapter().GetDataByDate(fromDate, toDate);
        }

        /// <summary>
        /// 取得某接线员 (0 或负数为全部) 在 [fromDate, toDate] 内 (按调查日期) 所得的满意度调查
        /// </summary>
        public SurveyDS.OnlineReceptionSurveyDataTable GetDTOnlineReceptionSurveyByOperatorIDAndDate(int operatorID, DateTime fromDate, DateTime toDate)
        {
            return new OnlineReceptionSurveyTableAdapter().GetDataByOperatorIDAndDate(operatorID, fromDate, toDate);
        }

        /// <summary>
        /// 取得某接线员 (0 为全部) 在 [fromDate, toDate] 内的接待 (按接待日期) 所得的满意度调查, 不论调查何时填写
        /// </summary>
        public SurveyDS.OnlineReceptionSurveyDataTable GetDTOnlineReceptionSurveyByOperatorIDAndDate1(int operatorID, DateTime fromDate, DateTime toDate)
        {
            return new OnlineReceptionSurveyTableAdapter().GetDataByOperatorIDAndReceptionDate(operatorID, fromDate, toDate);
        }

        /// <summary>
        /// 清除某接线员 (0 为全部) 的满意度调查缓存
        /// </summary>
        public void RemoveOnlineReceptionSurveyCacheByOperatorID(int operatorID)
        {
            // Operator 0 removes every operator's entry by prefix. Any other id removes its own
            // entry plus the "0" entry, because the all-operators list also holds that operator's
            // surveys.
            if (operatorID == 0)
                RemoveObjAllFromCache(ClassKey + ".GetDTOnlineReceptionSurveyByOperatorID__");
            else
            {
                RemoveObjFromCache(ClassKey + ".GetDTOnlineReceptionSurveyByOperatorID__" + operatorID.ToString());
                RemoveObjFromCache(ClassKey + ".GetDTOnlineReceptionSurveyByOperatorID__0");
            }
        }

        /// <summary>
        /// 保存客户对某次在线接待的满意度调查: 每次接待客户只评一次, 已有评价时不再记; 返回是否记下
        /// </summary>
        public bool SaveOnlineReceptionSurvey(Guid questionnaireResultGuid, Guid communicationGUID)
        {
            // Any existing record, from a customer or from a manager, blocks a new customer
            // rating.
            if (new OnlineReceptionSurveyTableAdapter().GetCountByCommunicationGUID(communicationGUID) > 0)
                return false;
            return LogOnlineReceptionSurvey(questionnaireResultGuid, communicationGUID);
        }

        /// <summary>
        /// 保存主管对某次在线接待的评价: 总是记下, 作为该接待最新的评价 (取代客户的评价); 返回是否记下
        /// </summary>
        public bool SaveOnlineReceptionManagerResult(Guid questionnaireResultGuid, Guid communicationGUID)
        {
            // There is no count check, so a manager's result is recorded even after the customer
            // has already rated.
            return LogOnlineReceptionSurvey(questionnaireResultGuid, communicationGUID);
        }

        /// <summary>
        /// 记下接待的评价: 接线员为接待的应答者, 评价 (Choice) 为问卷结果中第一题所选的位
        /// </summary>
        private bool LogOnlineReceptionSurvey(Guid questionnaireResultGuid, Guid communicationGUID)
        {
            CommunicationDS.OnlineReceptionDataTable reception = new OnlineReceptionTableAdapter().GetDataByCommunicationGuid(communicationGUID);
            // An unknown communication returns false and writes nothing.
            if (reception.Count == 0)
                return false;
            // A reception with no responding operator is stored as -1. The cache clear then
            // removes the "-1" and "0" entries.
            int operatorID = reception[0].IsNull("ResponseOperatorID") ? -1 : reception[0].ResponseOperatorID;

            QuestionnaireDS result = QuestionnaireLogicManager.Instance.GetDSQuestionnaireResult(questionnaireResultGuid);
            // Takes the answer to the lowest-numbered question that has a choice. QuestionID must
            // hold an int for this cast to work.
            QuestionnaireDS.QuestionnaireResultDetailsRow first = result.QuestionnaireResultDetails
                .Where(r => !r.IsNull("Choice")).OrderBy(r => (int)r["QuestionID"]).FirstOrDefault();
            // The choice is 0 when no question has one.
            int choice = first == null ? 0 : first.Choice;

            new OnlineReceptionSurveyTableAdapter().Insert(questionnaireResultGuid, communicationGUID, operatorID, choice, DateTime.Now);
            RemoveOnlineReceptionSurveyCacheByOperatorID(operatorID);
            return true;
        }

        #endregion
    }
}
