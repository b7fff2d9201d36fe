using Tiger.EShop.Controller.NormalController.ServiceController;
using Tiger.EShop.Entity;
using Tiger.EShop.BusinessLogic;

namespace Tiger.EShop.Controller.NormalController
{
    /// <summary>
    /// FormRegEMoneyController 的摘要描述
    /// </summary>
    public class FormRegEMoneyController : BaseNormalController
    {
        /// <summary>
        /// 獲得Member的Controller
        /// </summary>
        public SCCustomerController CustomerController
        {
            get
            {
                // Each read creates a separate customer controller for the current market,
                // language, customer and promotion code.
                SCCustomerController result = NormalControllerFactory<SCCustomerController>.CreateController(CurrentMarketID, CurrentLanguage, CustomerGuid, PromotionCode);
                return result;
            }
        }

        /// <summary>
        /// Registers the card serial for the current customer and market. The status code comes
        /// straight from the business layer.
        /// </summary>
        public int RegisterEMoneyCard(string eMoneySerial)
        {
            return CustomerLogicManager.Instance.RegisterEMoneyCard(eMoneySerial, CustomerGuid, CurrentMarketID);
        }
    }
}
