/*
 * Reads and updates the gift box, gift card and gift message of one order. Init stores the order
 * ID, and Order loads the order on first access and then reuses it, so the getters and Save all
 * work on the same in-memory copy. The getters read the first order header and turn box and card
 * IDs into names through the option tables from the inherited GetOptions. Save writes the chosen
 * options and their prices into that copy and then persists it.
 */
using System;
using System.Web;
using System.Web.Services;
using Tiger.EShop.BusinessLogic;
using Tiger.EShop.Entity;
using Tiger.EShop.Controller.NormalController.ServiceController;

namespace Tiger.EShop.Controller.NormalController.UCController
{
    /// <summary>
    /// UCOrderBoxandCardController 礼品盒和卡片的功能类
    /// </summary>
    public class UCOrderBoxandCardController : SCOrderController
    {

        #region FIELD
        /// <summary>
        /// Set by Init and read only when Order first loads.
        /// </summary>
        protected string _orderID;
        protected bool _isInit = false;
        /// <summary>
        /// Cached order data; Init does not clear it, so a load made earlier stays in use.
        /// </summary>
        protected OrderDS _order;
        #endregion

        /// <summary>
        /// 订单
        /// </summary>
        public OrderDS Order
        {
            get
            {
                // Loads once; every later read returns the same object, so edits made in Save are
                // what gets persisted.
                if (_order == null)
                {
                    _order = GetDSOrder(_orderID);
                }
                return _order;
            }
        }

        #region Public Interface
        /// <summary>
        /// init the order
        /// </summary>
        /// <param name="orderID"></param>
        public void Init(string orderID)
        {
            _orderID = orderID;
            _isInit = true;
        }

        /// <summary>
        /// Get the Select Box ID
        /// </summary>
        public string SelectBoxID
        {
            get
            {
                if (!_isInit)
                {
                    throw new Exception("The controller is not initialized");
                }
                // An order with no header row gives an empty string instead of an error.
                if (Order.OrderHeader.Count <= 0)
                    return string.Empty;
                else
                    return Order.OrderHeader[0].BoxID;
            }
        }

        /// <summary>
        /// Get the Box Message
        /// </summary>
        public string SelectBoxValue
        {
            get
            {
                if (!_isInit)
                {
                    throw new Exception("The controller is not initialized");
                }
                if (Order.OrderHeader.Count <= 0)
                    return string.Empty;
                else
                {
                    // Turns the stored box ID into its name; the result is empty when that ID is
                    // not in the options list.
                    OrderDS.BoxesRow row = Boxes.FindByBoxID(Order.OrderHeader[0].BoxID);
                    if (null != row)
                        return row.Name;
                    else
                        return string.Empty;
                }
            }
        }

        /// <summary>
        /// Get the Select Card ID
        /// </summary>
        public string SelectCardID
        {
            get
            {
                if (!_isInit)
                {
                    throw new Exception("The controller is not initialized");
                }
                if (Order.OrderHeader.Count <= 0)
                    return string.Empty;
                else
                    return Order.OrderHeader[0].CardID;
            }
        }

        /// <summary>
        /// Get the Select Card value
        /// </summary>
        public string SelectCardValue
        {
            get
            {
                if (!_isInit)
                {
                    throw new Exception("The controller is not initialized");
                }
                if (Order.OrderHeader.Count <= 0)
                    return string.Empty;
                else
                {
                    // Turns the stored card ID into its name, with the same empty fallback as the
                    // box.
                    OrderDS.CardsRow row = Cards.FindByCardID(Order.OrderHeader[0].CardID);
                    if (null != row)
                        return row.Name;
                    else
                        return string.Empty;
                }
            }
        }

        /// <summary>
        /// Get the Gif Message
        /// </summary>
        public string GifMessage
        {
            get
            {
                if (!_isInit)
                {
                    throw new Exception("The controller is not initialized");
                }
                if (Order.OrderHeader.Count <= 0)
                    return string.Empty;
                else
                    return Order.OrderHeader[0].GiftMessage;
            }
        }

        /// <summary>
        /// Get the boxes
        /// </summary>
        public OrderDS.BoxesDataTable Boxes
        {
            get
            {
                // Calls GetOptions again on every read of this property.
                return GetOptions().Boxes;
            }
        }

        /// <summary>
        /// Get the cards
        /// </summary>
        public OrderDS.CardsDataTable Cards
        {
            get
            {
                return GetOptions().Cards;
            }
        }

        /// <summary>
        /// Save the order with 
        /// </summary>
        /// <param name="boxID"></param>
        /// <param name="cardID"></param>
        /// <param name="gifMessage"></param>
        public void Save(string boxID, string cardID, string gifMessage)
        {
            // Needs both a header and a bill row, and both IDs must exist in the option tables. If
            // any check fails, nothing changes, nothing is saved and no error is raised.
            if (Order.OrderHeader.Count > 0 && Order.Bill.Count > 0)
            {
                OrderDS.BoxesRow boxRow = Boxes.FindByBoxID(boxID);
                OrderDS.CardsRow cardRow = Cards.FindByCardID(cardID);
                if (null != boxRow && null != cardRow)
                {
                    Order.OrderHeader[0].BoxID = boxID;
                    Order.OrderHeader[0].CardID = cardID;
                    Order.OrderHeader[0].GiftMessage = gifMessage;
                    // Costs come from the option price lists, so the bill matches the items
                    // chosen.
                    Order.Bill[0].CardCost = cardRow.Price;
                    Order.Bill[0].BoxCost = boxRow.Price;
                    // The inherited Save(OrderDS) persists the whole data set, including the
                    // header and bill edits.
                    Save(Order);
                }
            }
        }

        #endregion
    }

}
