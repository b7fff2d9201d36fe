/*
 * Passes category and brand IDs to a service controller's favour query and returns its dataset.
 * The controller comes from a factory, built from the current market, language, customer and
 * promotion code.
 */
using System.Web;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using Tiger.EShop.BusinessLogic;
using Tiger.EShop.Controller;
using Tiger.EShop.Entity;
using Tiger.EShop.Controller.NormalController.ServiceController;

namespace Tiger.EShop.Controller.NormalController
{
    public class FormNewArrivalController : BaseNormalController
    {

        public SCYourFavorController YourFavorController
        {
            get
            {
                // The factory is called again on every read of this property.
                return NormalControllerFactory<SCYourFavorController>.CreateController(this.CurrentMarketID, this.CurrentLanguage, this.CustomerGuid, this.PromotionCode);
            }
        }

        public SCYourFavorControllerDS GetDSYourFavor(string parentCategoryID,string brandID)
        {
            return YourFavorController.GetDSFavor(parentCategoryID, brandID);
        }
    }
}
