/*
 * Provides the receiver-selection control with the customer's most recently used address-book
 * receiver, the receiver on the newest order, and the province of a given receiver. Each lookup
 * falls back to Guid.Empty or 0 when nothing suitable is found. The province lookup walks receiver
 * to address to city, and stops unless each step yields exactly one row. The customer service
 * controller property is built from the current market, customer and promotion code.
 */
using System;
using System.Web;
using Tiger.EShop.Controller.NormalController.ServiceController;
using Tiger.EShop.BusinessLogic;
using Tiger.EShop.Entity;
using System.Data;

namespace Tiger.EShop.Controller.NormalController.UCController
{
    public class UCReceiverSelectController : BaseNormalController
    {
        #region Prop
        /// <summary>
        /// 获得顾客前端服务控制器
        /// </summary>
        public SCCustomerController CustomerController
        {
            get
            {
                // A controller is requested from the factory on every read of the property;
                // nothing is cached in this class.
                SCCustomerController returnValue = NormalControllerFactory<SCCustomerController>.CreateController(
                    CurrentMarketID,
                    CustomerGuid,
                    PromotionCode);
                return returnValue;
            }
        }
        #endregion

        #region 公开函数

        /// <summary>
        /// 取得最后一次用过的收货地址
        /// </summary>
        /// <returns></returns>
        public Guid GetLastAddressbook()
        {
            var dt = CustomerLogicManager.Instance.GetReceiverAddressBook(CustomerGuid);
            if (dt.Count == 0)
                return Guid.Empty;
            else
            {
                // An empty filter selects every row, sorted newest LastModifyDate first. The Count
                // check above ensures rows[0] exists and is the latest edited entry.
                var rows = dt.Select("", "LastModifyDate desc");
                return ((CustomerDS.AddressBookRow)rows[0]).ReceiverGUID;
            }
        }

        /// <summary>
        /// 取得最后一次用过的收货人编码
        /// </summary>
        /// <returns></returns>
        public Guid GetLastReceiverGUID()
        {
            // Orders are limited to this customer in the current market, so a receiver used in
            // another market is not returned.
            OrderDS order = OrderManager.Instance.GetDSOrders(CustomerGuid, CurrentMarketID);
            // Newest order first, so rows[0] is the most recently created order header.
            var rows = order.OrderHeader.Select("", "CreateDateTime desc");

            if (rows.Length > 0)
            {
                // GoodsReceiverGUID may be DBNull, and the typed accessor throws on DBNull, so the
                // null check must come first.
                if (((OrderDS.OrderHeaderRow)rows[0]).IsGoodsReceiverGUIDNull())
                {
                    return Guid.Empty;
                }
                else
                {
                    return ((OrderDS.OrderHeaderRow)rows[0]).GoodsReceiverGUID;
                }
            }
            else
            {
                return Guid.Empty;
            }
        }

        /// <summary>
        /// 取得收货人所在的省份编码
        /// </summary>
        /// <returns></returns>
        public int GetProvinceIDByReceiver(Guid receiverGuid)
        {
            int returnValue = 0;
            ReceiverDS ds = ReceiverManager.Instance.GetDSByReceiver(receiverGuid);
            // Zero or several receiver rows both leave the result at 0.
            if (ds.Receiver.Count == 1)
            {
                Guid addressGUID = ds.Receiver[0].AddressGUID;
                AddressDS addressDS = AddressLogicManager.Instance.GetAddressDSByAddressGUID(addressGUID);
                if (addressDS.Address.Count == 1)
                {
                    try
                    {
                        // CityRow follows the parent relation to the city table. A missing city
                        // row or a null ProvinceID raises an exception, which the catch turns into
                        // 0.
                        returnValue = addressDS.Address[0].CityRow.ProvinceID;
                    }
                    catch
                    {
                        returnValue = 0;
                    }
                }
            }
            return returnValue;
        }

        #endregion
    }
}
