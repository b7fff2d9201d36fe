/*
 * Extends the comparing-cart service controller for a user control. Init stores the customer,
 * machine and promotion code, runs the base Init with the machine GUID, and only then sets
 * _isInit. Each property getter builds a new child controller through NormalControllerFactory from
 * the current market, language, CustomerGuid and PromotionCode, so every read returns a fresh
 * instance. Only CustomerController checks _isInit and throws when Init has not completed; the
 * other getters skip that check.
 */
using System;
using Tiger.EShop.BusinessLogic;
using Tiger.EShop.Controller.NormalController.ServiceController;
namespace Tiger.EShop.Controller.NormalController.UCController
{
    /// <summary>
    /// UCComparingCartController 的彙總說明。
    /// </summary>
    public class UCComparingCartController : SCComparingCartController
    {

        public UCComparingCartController()
        {
        }
        protected Guid _machineGUID;
        protected Guid _customerGUID;
        protected string _promotionCode;
        protected bool _isInit = false;
        /// <summary>
        /// 控制器初始化方法（使用者控制項）
        /// </summary>
        /// <param name="customerGUID"></param>
        /// <param name="machineGUID"></param>
        /// <param name="promotionCode"></param>
        public void Init(Guid customerGUID, Guid machineGUID, string promotionCode)
        {
            _customerGUID = customerGUID;
            _machineGUID = machineGUID;
            _promotionCode = promotionCode;
            // Calls the inherited single-argument Init with the machine GUID, after the three
            // fields are stored.
            Init(machineGUID);
            // The flag is set last, so if the base Init throws it stays false and
            // CustomerController keeps refusing to build.
            _isInit = true;
        }
        /// <summary>
        /// 獲得元件屬性相似產品列表類
        /// </summary>
        /// <returns></returns>
        public UCProductSimilarPropertyController ProductCategoryController
        {
            get
            {
                UCProductSimilarPropertyController controller = NormalControllerFactory<UCProductSimilarPropertyController>.CreateController(this.CurrentMarketID, this.CurrentLanguage, CustomerGuid, PromotionCode);
                // Only this child controller gets an Init call before it is returned; the other
                // getters hand back the factory result as created.
                controller.Init();
                return controller;
            }
        }

        /// <summary>
        /// 獲得產品屬性控制器
        /// </summary>
        public FormStyleProperty ProductPropertyController
        {
            get
            {
                FormStyleProperty controller = NormalControllerFactory<FormStyleProperty>.CreateController(this.CurrentMarketID, this.CurrentLanguage, CustomerGuid, PromotionCode);
                return controller;
            }
        }

        /// <summary>
        /// 獲得產品控制器
        /// </summary>
        public SCProductController ProductController
        {
            get
            {
                SCProductController controller = NormalControllerFactory<SCProductController>.CreateController(this.CurrentMarketID, this.CurrentLanguage, CustomerGuid, PromotionCode);
                return controller;
            }
        }

        /// <summary>
        /// 獲得客戶控制器
        /// </summary>
        public SCCustomerController CustomerController
        {
            get
            {
                // Reading this property before Init(customerGUID, machineGUID, promotionCode) has
                // run to the end throws a plain Exception.
                if (!_isInit)
                {
                    throw new Exception("The controller is not initialized");
                }
                SCCustomerController controller = NormalControllerFactory<SCCustomerController>.CreateController(this.CurrentMarketID, this.CurrentLanguage, CustomerGuid, PromotionCode);
                return controller;
            }
        }
    }
}
