using System;
using Tiger.EShop.Controller.NormalController.UCController;

namespace Tiger.EShop.Controller.NormalController
{
    /// <summary>
    /// 订单历史页 (结帐时要用到顾客的现金余额)
    /// </summary>
    public class FormOrderHistoryController : BaseNormalController
    {
        /// <summary>
        /// 顾客的现金余额: 有效交易的明细金额之和 (同现金余额列表)
        /// </summary>
        public decimal GetCashBalanceByCustomerID(Guid customerGuid)
        {
            // The list is built for the customerGuid argument, not for the current session's
            // CustomerGuid.
            UCCashBalanceListController list = NormalControllerFactory<UCCashBalanceListController>.CreateController(CurrentMarketID, CurrentLanguage, customerGuid, PromotionCode);
            // Init must run before GetTotalBalance.
            list.Init(customerGuid);
            return list.GetTotalBalance();
        }
    }
}
