/*
 * Loads product data for a list of style IDs in the controller's current market and language,
 * using the controller's customer level.
 */
using System.Collections.Generic;

using Tiger.EShop.Entity;
using Tiger.EShop.BusinessLogic;

namespace Tiger.EShop.Controller.NormalController.UCController
{
    public class UCBoardListController : BaseNormalController
    {
        public ProductDS GetProducts(List<string> styleIDList)
        {
            ProductDS result = ProductManager.Instance.GetDSByItems(styleIDList, this.CurrentMarketID, this.CurrentLanguage, CustomerLevelID);

            return result;
        }
    }
}
