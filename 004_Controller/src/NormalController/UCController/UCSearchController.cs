/*
 * Gives the product-search user control a search service controller built for the current market,
 * language, customer and promotion code.
 */
using Tiger.EShop.Controller.NormalController.ServiceController;
using Tiger.EShop.BusinessLogic;

namespace Tiger.EShop.Controller.NormalController.UCController
{
    public class UCSearchController : BaseNormalController
    {
        #region Prop
        /// <summary>
        /// 取得商品搜索控制器
        /// </summary>
        public SCSearchProductController SearchProductController
        {
            get
            {
                // A new request goes to the factory on each read, and the current language is
                // passed in as well.
                return NormalControllerFactory<SCSearchProductController>.CreateController(CurrentMarketID,
                                                                    CurrentLanguage,
                                                                    CustomerGuid,
                                                                    PromotionCode);
            }
        }
        #endregion
    }

}
