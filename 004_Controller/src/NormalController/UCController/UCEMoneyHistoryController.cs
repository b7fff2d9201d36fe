/*
 * Returns the e-money usage history table for the customer in CustomerGuid, scoped to the current
 * brand and market, by passing these three inherited values to CustomerLogicManager; it takes no
 * argument, so the customer always comes from the controller's own context.
 */
using Tiger.EShop.Entity;
using Tiger.EShop.BusinessLogic;
namespace Tiger.EShop.Controller.NormalController.UCController
{
    /// <summary>
    /// UCEMoneyHistoryController 的摘要描述
    /// </summary>
    public class UCEMoneyHistoryController : BaseNormalController
    {
        public UCEMoneyHistoryController() { }


        /// <summary>
        /// 根据客户ID获取客户的电子币使用记录
        /// </summary>
        /// <returns></returns>
        public CustomerDS.CustomerEMoneyHistoryDataTable GetEMoneyHistory()
        {
            CustomerDS.CustomerEMoneyHistoryDataTable _eHistory = CustomerLogicManager.Instance.GetEMoneyHistory(CurrentBrandID,CurrentMarketID,CustomerGuid);
            return _eHistory;
        }

    }
}
