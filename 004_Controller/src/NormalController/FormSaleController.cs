using System;
using Tiger.EShop.Controller.NormalController;
using Tiger.EShop.Controller.NormalController.ServiceController;
using Tiger.EShop.Entity;
using Tiger.EShop.BusinessLogic;

namespace Tiger.EShop.Controller.NormalController
{
    /// <summary>
    /// FormSaleController 的摘要描述
    /// </summary>
    public class FormSaleController : BaseNormalController
    {
        /// <summary>
        /// Init must run before ShoppingCartController is read, or the getter throws.
        /// </summary>
        private bool _bInit = false;
        private Guid _machineGUID;

        public void Init(Guid machineGUID)
        {
            _machineGUID = machineGUID;
            _bInit = true;
        }


        /// <summary>
        /// 獲得Member的Controller
        /// </summary>
        public SCCustomerController CustomerController
        {
            get
            {
                // The customer controller here is created without the current language.
                SCCustomerController result = NormalControllerFactory<SCCustomerController>.CreateController(CurrentMarketID, CustomerGuid, PromotionCode);
                return result;
            }
        }
        /// <summary>
        /// 獲得ShoppingCart的Controller
        /// </summary>
        public SCShoppingCartController ShoppingCartController
        {
            get
            {
                if (!_bInit)
                {
                    throw new Exception("The controller is not initialized");
                }

                // Every read builds a new cart controller and initialises it with the stored
                // machine GUID. Calling Init again changes the GUID for later reads.
                SCShoppingCartController result = NormalControllerFactory<SCShoppingCartController>.CreateController(CurrentMarketID, CustomerGuid, PromotionCode);
                result.Init(_machineGUID);
                return result;
            }
        }
    }
}
