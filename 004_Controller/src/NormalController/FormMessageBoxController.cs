/*
 * Lists, reads and deletes the current customer's messages. Deletion is done by setting the status
 * to "X" rather than removing the row. The MessageBox property leaves out rows with that status,
 * so deleted messages disappear from the list.
 */
using System;
using System.Web;
using System.Web.Services;
using Tiger.EShop.BusinessLogic;
using Tiger.EShop.Controller.NormalController.ServiceController;
using Tiger.EShop.Entity;
namespace Tiger.EShop.Controller.NormalController
{
    /// <summary>
    /// A single entry point for all logic behind the FormMessageBox.aspx facade.
    /// </summary>
    public class FormMessageBoxController : BaseNormalController
    {  
        /// <summary>
        /// 款消息列表
        /// </summary>
        public CustomerDS.MessageBoxRow[] MessageBox
        {
            get
            {
                CustomerDS ds = CustomerLogicManager.Instance.GetDSStatus(CustomerGuid, PromotionCode, CurrentMarketID);
                // DataTable.Select keeps rows whose status is not "X" and sorts them by CreateDate
                // in ascending order. The result is cast to the typed row array.
                return (CustomerDS.MessageBoxRow[])ds.MessageBox.Select("status<>'X'", "CreateDate");
            }
        }
        /// <summary>
        /// 阅览信息
        /// </summary>
        public void ReadMessage(System.Guid messageSequenceGUID)
        {
            // "Y" marks the message as read for this customer and market.
            CustomerLogicManager.Instance.SetMessageStatus(CustomerGuid, messageSequenceGUID, "Y", this.CurrentMarketID);
        }
        /// <summary>
        /// 删除信息
        /// </summary>
        public void DeleteMessage(System.Guid messageSequenceGUID)
        {
            // "X" hides the message from MessageBox, but the row is only re-flagged.
            CustomerLogicManager.Instance.SetMessageStatus(this.CustomerGuid, messageSequenceGUID, "X", this.CurrentMarketID);
        }
    }
}
