using Tiger.EShop.Controller.NormalController.ServiceController;
using Tiger.EShop.Entity;
using Tiger.EShop.BusinessLogic;

namespace Tiger.EShop.Controller.NormalController
{
    /// <summary>
    /// FormQuestionnaireFormController 的摘要描述
    /// </summary>
    public class FormQuestionnaireFormController : BaseNormalController
    {
        /// <summary>
        /// 獲得Form的Controller
        /// </summary>
        public SCQuestionnaireController QuestionnaireController
        {
            get
            {
                // Each read creates a separate questionnaire controller for the current market,
                // language, customer and promotion code.
                SCQuestionnaireController result = NormalControllerFactory<SCQuestionnaireController>.CreateController(CurrentMarketID, CurrentLanguage, CustomerGuid, PromotionCode);
                return result;
            }
        }

        /// <summary>
        /// 獲得Config的Controller
        /// </summary>
        public SCConfigurationController ConfigController
        {
            get
            {
                // Unlike the other controllers in this class, the configuration controller is
                // created without the current language.
                return NormalControllerFactory<SCConfigurationController>.CreateController(CurrentMarketID, CustomerGuid, PromotionCode);
            }
        }

        /// <summary>
        /// 獲得Member的Controller
        /// </summary>
        public SCCustomerController CustomerController
        {
            get
            {
                // Each read creates a separate customer controller, so state set on one instance
                // is not seen through the next read.
                SCCustomerController result = NormalControllerFactory<SCCustomerController>.CreateController(CurrentMarketID, CurrentLanguage, CustomerGuid, PromotionCode);
                return result;
            }
        }
    }
}
