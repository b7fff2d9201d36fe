/*
 * Lets a page apply, remove and read the single promotion code attached to a browsing machine's
 * shopping cart. Init must run first: it records the machine GUID and, for a signed-in customer,
 * whether a WWS card number is present, and both values feed every cart lookup below.
 * InputPromotionCode checks a code against the promotion data (does it exist, is today inside its
 * date window, are uses left) before writing it into the cart. DeletePromotionCode and
 * GetUsingPromotionCode reload the cart the same way, while GetPromotionCodeName reads only
 * promotion data.
 */
using System;
using System.Web;
using System.Web.Services;
using Tiger.EShop.BusinessLogic;
using Tiger.EShop.Entity;
using Tiger.EShop.Controller.NormalController.ServiceController;

namespace Tiger.EShop.Controller.NormalController.UCController
{
    public class UCInputPromotionCodeController:BaseNormalController
    {
        #region FIELD

        /// <summary>
        /// Set by Init; only InputPromotionCode checks it, and it throws while the flag is false.
        /// </summary>
        protected bool _isInit = false;
        /// <summary>
        /// Stays false for guests, because the card lookup runs only when CustomerGuid is
        /// non-empty.
        /// </summary>
        protected bool _isWWS = false;
        protected Guid _machineGUID;

        #endregion

        public void Init(Guid machineGUID)
        {
            _machineGUID = machineGUID;

            if (CustomerGuid != Guid.Empty)
            {
                // A card number that is blank after trimming counts as no card.
                _isWWS = CustomerController.WWSCardNO.Trim() != "";
            }
            _isInit = true;
        }

        /// <summary>
        /// Builds a new customer controller through the factory on every read, keyed by the current
        /// market, customer and promotion code; nothing is cached in this class.
        /// </summary>
        public SCCustomerController CustomerController
        {
            get
            {
                SCCustomerController customerController = NormalControllerFactory<SCCustomerController>
                    .CreateController(CurrentMarketID, CustomerGuid, PromotionCode);
                return customerController;
            }
        }

        /// <summary>
        /// Returns 0 on success, -1 when the code is unknown, -3 when today falls outside the
        /// code's FromDate..ToDate range (both ends inclusive), and -2 when its uses are exhausted.
        /// Only the success path touches the cart.
        /// </summary>
        public int InputPromotionCode(string promotionCode)
        {
            if (!_isInit)
            {
                throw new Exception("The controller is not initialized");
            }
            PromotionDS promoDS = PromotionManager.Instance.GetPromotionDS(promotionCode, CustomerGuid, CurrentMarketID);
            if (promoDS.PromotionCodeLib.Count <= 0)
            {
                return -1;
            }
            if (promoDS.PromotionCodeLib[0].FromDate > DateTime.Today || promoDS.PromotionCodeLib[0].ToDate < DateTime.Today)
            {
                return -3;
            }

            // Each usage-log row counts as one use. With AvailableRegisterCount 3 and three log
            // rows the check below returns -2; with two rows the method goes on.
            int NumberOfCouponsIssued = promoDS.PromotionCodeLib[0].AvailableRegisterCount;
            int numberOfCouponsUsed = 0;
            if (promoDS.UsedPromotionCodeLog.Count > 0)
            {
                foreach (PromotionDS.UsedPromotionCodeLogRow row in promoDS.UsedPromotionCodeLog)
                {
                    numberOfCouponsUsed++;
                }
            }
            if (numberOfCouponsUsed >= NumberOfCouponsIssued)
            {
                return -2;
            }

            ShoppingCartDS shoppingcartDS = ShoppingCartManager.Instance.GetDSByBrowsingMachineGUID(_machineGUID, CurrentMarketID,
                    _isWWS, CustomerGuid, PromotionCode, true);
            // The cart keeps at most one code: an existing first row is overwritten instead of a
            // second row being added.
            if (shoppingcartDS.PromotionCodeInShoppingCart.Count > 0)
            {
                shoppingcartDS.PromotionCodeInShoppingCart[0].PromotionCode = promotionCode;
            }
            else
            {
                ShoppingCartDS.PromotionCodeInShoppingCartRow row = shoppingcartDS.PromotionCodeInShoppingCart.NewPromotionCodeInShoppingCartRow();
                row.PromotionCode = promotionCode;
                row.BrandID = CurrentBrandID;
                row.MarketID = CurrentMarketID;
                row.MachineGUID = _machineGUID;
                row.CreateDate = DateTime.Now;
                shoppingcartDS.PromotionCodeInShoppingCart.AddPromotionCodeInShoppingCartRow(row);
            }
            // Writes the changed or added row back; without this call the new code exists only in
            // the loaded data set.
            ShoppingCartManager.Instance.UpdateShoppingCart(shoppingcartDS, _machineGUID, CurrentMarketID);
            return 0;
        }
        
        public void DeletePromotionCode(string promotionCode)
        {
            ShoppingCartDS shoppingcartDS = ShoppingCartManager.Instance.GetDSByBrowsingMachineGUID(_machineGUID, CurrentMarketID,
                _isWWS, CustomerGuid, PromotionCode, true);
            foreach (ShoppingCartDS.PromotionCodeInShoppingCartRow row in shoppingcartDS.PromotionCodeInShoppingCart)
            {
                // Matching ignores case and surrounding spaces, so " abc " removes a stored "ABC".
                if (row.PromotionCode.Trim().ToUpper() == promotionCode.Trim().ToUpper())
                {
                    row.Delete();
                }
            }
            // The loop above only marks rows as deleted; this update makes the removal permanent.
            ShoppingCartManager.Instance.UpdateShoppingCart(shoppingcartDS, _machineGUID, CurrentMarketID);
        }

        public string GetUsingPromotionCode()
        {
            ShoppingCartDS shippingcartDS = ShoppingCartManager.Instance.GetDSByBrowsingMachineGUID(_machineGUID, CurrentMarketID,
                    _isWWS, CustomerGuid, PromotionCode, true);
            // Reads only the first row, which fits the single code that InputPromotionCode keeps;
            // a cart with no row gives "".
            if (shippingcartDS.PromotionCodeInShoppingCart.Count > 0)
            {
                return shippingcartDS.PromotionCodeInShoppingCart[0].PromotionCode;
            }
            else
            {
                return "";
            }
        }

        public string GetPromotionCodeName(string promotionCode)
        {
            // Returns the first matching promotion's name, or "" when the code is unknown.
            PromotionDS promoDS = PromotionManager.Instance.GetPromotionDS(promotionCode, CustomerGuid, CurrentMarketID);
            if (promoDS.PromotionCodeLib.Count > 0)
            {
                return promoDS.PromotionCodeLib[0].PromotionName;
            }
            else
            {
                return "";
            }
        }
    }
}
