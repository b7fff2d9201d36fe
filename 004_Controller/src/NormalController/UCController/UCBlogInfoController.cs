/*
 * Counts how many items a customer has ordered in the current market. Init must set the customer
 * first, or GetShoppingQty throws. The GUID passed to Init is used, not the controller's own
 * CustomerGuid.
 */
using System;

using Tiger.EShop.Entity;
using Tiger.EShop.BusinessLogic;
using Tiger.EShop.Controller.NormalController;

namespace Tiger.EShop.Controller.NormalController.UCController
{
    public class UCBlogInfoController : BaseNormalController
    {
        private bool _bInit = false;
        private Guid _CustomerGuid;

        public void Init(Guid customerGuid)
        {
            _CustomerGuid = customerGuid;
            _bInit = true;
        }

        public int GetShoppingQty()
        {
            if (!_bInit)
            {
                throw new Exception("The controller is not initialized");
            }

            int result = 0;

            OrderDS orders = OrderManager.Instance.GetDSOrders(_CustomerGuid, CurrentMarketID);
            foreach (OrderDS.OrderHeaderRow order in orders.OrderHeader)
            {
                string status = order.Status.ToUpper();
                // Only statuses Y and P count, compared after upper-casing. Example: an order "y"
                // with lines of 2 and 3, plus an order "N" with 4, gives 5.
                if (status == "Y" || status == "P")
                {
                    foreach (OrderDS.OrderDetailRow orderItem in order.GetOrderDetailRows())
                    {
                        result += orderItem.Qty;
                    }
                }
            }

            return result;
        }
    }
}
