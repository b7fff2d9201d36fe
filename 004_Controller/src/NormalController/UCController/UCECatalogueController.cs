/*
 * Exchanges an e-catalogue for a machine and address, then empties that machine's shopping cart.
 * The cart is reached through a shopping bag controller created with this controller's settings.
 */
using System;

using Tiger.EShop.BusinessLogic;

namespace Tiger.EShop.Controller.NormalController.UCController
{
    public class UCECatalogueController : BaseNormalController
    {
        public void ECatalogueExchange(Guid address, Guid machineGUID, string shop)
        {
            // The manager takes the machine GUID first and the address second, the reverse of this
            // method's parameters.
            ECatalogueManager.Instance.Exchange(machineGUID, address, this.CurrentMarketID, this.CurrentBrandID, shop);

            FormShoppingBagController shoppingBagController = NormalControllerFactory<FormShoppingBagController>.CreateController(this.CurrentMarketID, this.CurrentLanguage, this.CustomerGuid, this.PromotionCode);
            // Init with the same machine GUID ties the bag to that machine, so RemoveAll clears
            // that machine's cart.
            shoppingBagController.Init(machineGUID);
            shoppingBagController.ShoppingCartController.RemoveAll();
        }
    }
}
