/*
 * Gives a credit-card user control one read-only property that fetches the full country, province
 * and city address data set from AddressLogicManager on every read, with no caching at this level.
 */
using Tiger.EShop.BusinessLogic;
using Tiger.EShop.Entity;
namespace Tiger.EShop.Controller.NormalController.UCController
{
    /// <summary>
    /// UCCreditCardController 的摘要描述
    /// </summary>
    public class UCCreditCardController : BaseNormalController
    {
        public UCCreditCardController()
        {
        }
        public AddressDS EntireCountriesProvincesAndCities
        {
            get
            {
                return AddressLogicManager.Instance.GetDSEntireCountriesProvincesAndCities();
            }
        }
    }
}
