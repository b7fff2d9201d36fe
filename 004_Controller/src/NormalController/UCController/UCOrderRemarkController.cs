/*
 * Reads an order's process log through OrderManager, scoped by the current market and brand, for
 * showing as the order's remarks.
 */
using System.Web;
using System.Web.Services;
using Tiger.EShop.BusinessLogic;
using Tiger.EShop.Entity;


namespace Tiger.EShop.Controller.NormalController.UCController
{
    /// <summary>
    /// UCOrderRemarkController 订单的功能类,主要用来获取订单的留言
    /// </summary>
    public class UCOrderRemarkController:BaseNormalController
    {
        /// <summary>
        /// 获得订单的ProcessLog就是说明，备注
        /// </summary>
        public OrderDS.ProcessLogDataTable GetOrderRemark(string orderID)
        {
            return OrderManager.Instance.GetDTProcessLog(CurrentMarketID, CurrentBrandID, orderID);
        }
    }
}
