using Tiger.EShop.Controller.NormalController.ServiceController;
using Tiger.EShop.Entity;
using Tiger.EShop.BusinessLogic;

namespace Tiger.EShop.Controller.NormalController
{
    /// <summary>
    /// 產品分類--許願controller
    /// </summary>
    public class FormProductCategory2Controller : BaseNormalController
    {
        /// <summary>
        /// 許願的controller
        /// </summary>
        public SCYourFavorController YourFavorController
        {
            get
            {
                // A new controller is built from the current market, language, customer and
                // promotion code on every read, so nothing is shared between calls.
                return NormalControllerFactory<SCYourFavorController>.CreateController(CurrentMarketID, CurrentLanguage, CustomerGuid, PromotionCode);
            }
        }

        /// <summary>
        /// 獲得許願的dataset
        /// </summary>
        /// <param name="productCategoryID">產品分類ID</param>
        /// <returns>SCYourFavorControllerDS</returns>
        public SCYourFavorControllerDS GetDSYourFavor(string productCategoryID)
        {
            // Passes the category ID straight to GetDSFavor1 and returns its dataset unchanged.
            return YourFavorController.GetDSFavor1(productCategoryID);
        }
    }
}
