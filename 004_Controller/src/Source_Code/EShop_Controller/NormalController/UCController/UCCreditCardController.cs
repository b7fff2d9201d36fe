using Ixdenex.EShop.BusinessLogic;
using ESUtilities;
using Ixdenex.EShop.Entity;
namespace Ixdenex.EShop.Controller.NormalController.UCController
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
