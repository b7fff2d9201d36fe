using System;
using Tiger.EShop.Controller.NormalController.ServiceController;
using Tiger.EShop.BusinessLogic;
using Tiger.EShop.Entity;

namespace Tiger.EShop.Controller.NormalController.UCController
{
    /// <summary>
    /// Keeps the machine GUID set by Init and builds new customer and cart controllers on every
    /// property read.
    /// </summary>
    public class UCStatusBarController : BaseNormalController
    {
        #region 初始化

        //机器NO
        protected Guid _machineGUID;
        /// <summary>
        /// 初始化页面控制器
        /// </summary>
        /// <param name="machineGUID">机器NO</param>
        public void Init(Guid machineGUID)
        {
            // Until Init runs, _machineGUID stays Guid.Empty, and the cart controller is
            // initialised with that value.
            _machineGUID = machineGUID;
            _isInit = true;
        }

        #endregion

        #region 属性

        /// <summary>
        /// 用户控制器
        /// </summary>
        public SCCustomerController CustomerController
        {
            get {
                // A new controller is built on each read. Cache the result if it is used more than
                // once.
                SCCustomerController cusController = NormalControllerFactory<SCCustomerController>.CreateController(CurrentMarketID, CurrentLanguage, this.CustomerGuid, this.PromotionCode);
                return cusController;
            }
        }

        /// <summary>
        /// 购物车控制器
        /// </summary>
        public SCShoppingCartController ShoppingCartController 
        {
            get {
                SCShoppingCartController cartCotrller = NormalControllerFactory<SCShoppingCartController>.CreateController(CurrentMarketID, CurrentLanguage, this.CustomerGuid, this.PromotionCode);
                // The cart is tied to the machine passed to Init.
                cartCotrller.Init(_machineGUID);
                return cartCotrller;
            }
        }

        protected bool _isInit = false;
        #endregion
    }
}
