/*
 * Handles member messages. It reads a customer's message box through CustomerLogicManager, scoped
 * to the current market, brand and promotion code. It also builds one-row placeholder data sets,
 * marks a message as read, and resolves message text keys through GetHtmlContent. The placeholder
 * methods never touch storage; they build a CustomerDS in memory with a single MessageBox2 row.
 * UpdateCustMessage and GetUnReadMessage each reload the full message set before acting.
 */
using System;
using Tiger.EShop.BusinessLogic;
using Tiger.EShop.Entity;
using System.Data;
namespace Tiger.EShop.Controller.NormalController.UCController
{
    /// <summary>
    /// UCCustMessageController 的摘要描述(聯盟會員訊息控制器)
    /// </summary>
    public class UCCustMessage : BaseNormalController
    {
        /// <summary>
        /// 得到訊息數據集
        /// </summary>
        /// <returns></returns>
        public CustomerDS GetCustMessage(Guid cust)
        {
            CustomerDS _CustomerDS = Tiger.EShop.BusinessLogic.CustomerLogicManager.Instance.GetCustMessage2(cust,
                                                                                                            CurrentMarketID, CurrentBrandID, PromotionCode);
            return _CustomerDS;
        }

        public CustomerDS GetCustMessageEmptyProfile(Guid cust)
        {
            CustomerDS _CustomerDS = new CustomerDS();
            // The row holds text keys, not text: title and short description share CUST_MSG_NEWTTL
            // and the body is CUST_MSG_NEWCNT, to be resolved later through GetTitle, GetShortDesc
            // and GetContent; a new random message ID is made on each call.
            _CustomerDS.MessageBox2.AddMessageBox2Row(cust, Guid.NewGuid(), "A", "CUST_MSG_NEWTTL", "CUST_MSG_NEWTTL", "CUST_MSG_NEWCNT",
                DateTime.Now, new DateTime(1980, 1, 1), "");
            // AcceptChanges marks the added row as unchanged, so the set looks like loaded data
            // rather than a pending insert.
            _CustomerDS.MessageBox2.AcceptChanges();
            return _CustomerDS;
        }

        public CustomerDS GetCustMessageByCity(Guid cust)
        {
            CustomerDS _CustomerDS = new CustomerDS();
            // Same shape as the empty-profile message, but with the CUST_MSG_1397 title and
            // content keys.
            _CustomerDS.MessageBox2.AddMessageBox2Row(cust, Guid.NewGuid(), "A", "CUST_MSG_1397TTL", "CUST_MSG_1397TTL", "CUST_MSG_1397CNT",
                DateTime.Now, new DateTime(1980, 1, 1), "");
            _CustomerDS.MessageBox2.AcceptChanges();
            return _CustomerDS;
        }

        /// <summary>
        /// 將訊息設為已讀
        /// </summary>
        /// <param name="cust"></param>
        /// <param name="msgid"></param>
        /// <returns></returns>
        public void UpdateCustMessage(Guid cust, Guid msgid)
        {
            CustomerDS _CustomerDS = CustomerLogicManager.Instance.GetCustMessage2(cust, CurrentMarketID, CurrentBrandID, PromotionCode);
            // The row is found by its customer and message ID key in the freshly loaded set; its
            // read date is stamped and its state set to Y before it goes to UpdateMessage2.
            CustomerDS.MessageBox2Row _MessageBox2Row = _CustomerDS.MessageBox2.FindByCustomerGUIDMsgID(cust, msgid);
            _MessageBox2Row.ReadDate = DateTime.Now;
            _MessageBox2Row.State = "Y";
            CustomerLogicManager.Instance.UpdateMessage2(_MessageBox2Row);
        }
        /// <summary>
        /// 得到未讀訊息
        /// </summary>
        /// <param name="cust"></param>
        /// <returns></returns>
        public CustomerDS.MessageBox2Row[] GetUnReadMessage(Guid cust)
        {
            CustomerDS.MessageBox2Row[] _row =
                (CustomerDS.MessageBox2Row[])GetCustMessage(cust).MessageBox2.Select("State=''", "ReadDate Desc");
            return _row;
        }

        /// <summary>
        /// 訊息標題
        /// </summary>
        /// <param name="titleKey"></param>
        /// <returns></returns>
        public string GetTitle(string titleKey)
        {
            // The three text getters all call GetHtmlContent with true and differ only in the key
            // they pass.
            return GetHtmlContent(titleKey, true);
        }

        public string GetShortDesc(string shortKey)
        {
            return GetHtmlContent(shortKey, true);
        }

        /// <summary>
        /// 得到訊息內容
        /// </summary>
        /// <param name="contentKey"></param>
        /// <returns></returns>
        public string GetContent(string contentKey)
        {
            return GetHtmlContent(contentKey, true);
        }
    }
}
