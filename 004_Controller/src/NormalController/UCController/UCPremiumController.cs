using System;
using Tiger.EShop.Entity;
using Tiger.EShop.BusinessLogic;

using Tiger.EShop.Controller.NormalController.ServiceController;
using Tiger.UIDLogin;

namespace Tiger.EShop.Controller.NormalController.UCController
{
    /// <summary>
    /// Checks used when adding premium items to a cart: group membership, the cart amount threshold
    /// and the points balance.
    /// </summary>
    public class UCPremiumController : BaseNormalController
    {
        #region Init

        protected SCShoppingCartController _shoppingCartControl;

        protected SCCustomerController _customerControl;

        protected SCProductController _productControl;

        protected Guid _machineGUID;

        protected Guid _customerGUID;

        protected string _promotionCode;

        protected bool _isInit = false;

        #endregion

        #region Properties

        /// <summary>
        /// Each of these properties builds a new controller on every read, for the current market,
        /// language, customer and promotion code.
        /// </summary>
        public SCCustomerController CustomerController
        {
            get
            {
                SCCustomerController customerController = NormalControllerFactory<SCCustomerController>.CreateController(CurrentMarketID, CurrentLanguage, this.CustomerGuid, this.PromotionCode);
                return customerController;
            }
        }

        public SCShoppingCartController ShoppingCartController
        {
            get
            {
                SCShoppingCartController shoppingCartController = NormalControllerFactory<SCShoppingCartController>.CreateController(CurrentMarketID, CurrentLanguage, this.CustomerGuid, this.PromotionCode);

                // The cart controller is bound to the machine GUID set by Init.
                shoppingCartController.Init(_machineGUID);

                return shoppingCartController;
            }
        }

        public SCProductController ProductController
        {
            get
            {
                SCProductController productController = NormalControllerFactory<SCProductController>.CreateController(CurrentMarketID, CurrentLanguage, this.CustomerGuid, this.PromotionCode);
                return productController;
            }
        }

        #endregion

        #region Methods

        public void Init(Guid machineGUID, Guid customerGUID, string promotionCode)
        {
            _machineGUID = machineGUID;
            _customerGUID = customerGUID;
            _promotionCode = promotionCode;
            _isInit = true;
        }

        public ProductDS GetPremiumGroupItems(Guid PremiumGroupID)
        {
            return this.ProductController.GetPremium(PremiumGroupID);
        }

        /// <summary>
        /// Stops at the first cart premium whose ProductID belongs to the group, writes that
        /// ProductID to premium and returns true. With no match, premium is left unchanged.
        /// </summary>
        public bool IsExistsPremiumInGroup(Guid PremiumGroupID, ref string premium, Guid TempShoppingCartGuid)
        {
            bool premiumExists = false;
            ProductDS.PremiumDetailDataTable premiumGroupItem = this.GetPremiumGroupItems(PremiumGroupID).PremiumDetail;
            ShoppingCartDS.ShoppingCartRow[] shoppingCartRows =
                this.ShoppingCartController.GetPremiumsInShoppingCart(TempShoppingCartGuid);
            foreach (ShoppingCartDS.ShoppingCartRow row in shoppingCartRows)
            {
                foreach (ProductDS.PremiumDetailRow premiumRow in premiumGroupItem)
                {
                    if (premiumRow.ProductID == row.ProductID)
                    {
                        premium = premiumRow.ProductID;
                        premiumExists = true;
                        break;
                    }
                }
                // Leaves the outer loop as well, so only the first match is reported.
                if (premiumExists)
                {
                    break;
                }
            }
            return premiumExists;
        }

        /// <summary>
        /// Same check, with an empty order ID.
        /// </summary>
        public bool IsShoppingCartAmountOver(Guid PremiumGroupID, Guid TempShoppingCartGuid)
        {
            return IsShoppingCartAmountOver(PremiumGroupID, TempShoppingCartGuid, "");
        }

        /// <summary>
        /// 是否购物车金额数是否够购买礼品
        /// </summary>
        /// <param name="PremiumGroupID">礼品分组编号</param>
        /// <param name="TempShoppingCartGuid">购物车编号</param>
        /// <param name="orderID">订单编号</param>
        /// <returns></returns>
        public bool IsShoppingCartAmountOver(Guid PremiumGroupID, Guid TempShoppingCartGuid, string orderID)
        {
            // Loads all premium groups and looks up the header for this one. An unknown group
            // gives false.
            ProductDS ds = this.ProductController.GetPremium();
            ProductDS.PremiumHeaderRow amountRow = ds.PremiumHeader.FindByPremiumID(PremiumGroupID);
            if (amountRow == null)
                return false;
            //如果购物车的Amount不小于设置的Amount，可以添加礼品，否则不可以
            if (amountRow.Amount <= this.ShoppingCartController.GetAmountInShoppingCart(TempShoppingCartGuid, orderID))
                return true;
            return false;
        }

        /// <summary>
        /// A 0-point item always passes. Otherwise the free points (WWS points minus the points
        /// already used in the cart) must cover the item. For example, with 500 held and 200 in the
        /// cart, an item of 300 passes and one of 301 fails.
        /// </summary>
        public bool IsEnoughPoints(Guid PremiumGroupID,string ProductID)
        {
            ProductDS.PremiumDetailRow row = this.GetPremiumItem(PremiumGroupID, ProductID);
            // An item not found in the group counts as not enough points.
            if (row == null)
                return false;
            if (row.Points == 0)
                return true;
            if (this.CustomerController.WWSPoints - this.ShoppingCartController.WWSPointsSubTotal >= row.Points)
                return true;
            return false;
        }

        /// <summary>
        /// Returns null when the group has no item with this ProductID.
        /// </summary>
        public ProductDS.PremiumDetailRow GetPremiumItem(Guid PremiumGroupID,string ProductID)
        {
            ProductDS ds = this.ProductController.GetPremium();
            return ds.PremiumDetail.FindByPremiumIDProductID(PremiumGroupID, ProductID);
        }

        #endregion
    }
}
