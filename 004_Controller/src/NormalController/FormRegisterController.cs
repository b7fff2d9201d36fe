using System.Web;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using Tiger.EShop.BusinessLogic;
using Tiger.EShop.Controller;
using Tiger.EShop.Entity;


namespace Tiger.EShop.Controller.NormalController
{
    /// <summary>
    /// This is controller for web form "FormRegister.aspx"
    /// </summary>
    public class FormRegisterController : BaseNormalController
    {
        /// <summary>
        /// Verify if promotion code is valid
        /// </summary>
        /// <param name="promotionCode">Promotion Code to be verified</param>
        /// <param name="promotionRef">Reference of this promtion</param>
        /// <returns>status. If code is valid, return 1; If code is invalid, return 0</returns>
        public int VerifyPromotionCode(string promotionCode, ref string promotionRef)
        {
            // Starts as invalid. Only exactly one matching row counts as valid, so zero or
            // duplicate rows both return 0 and leave promotionRef untouched.
            int status = 0;

            PromotionDS.PromotionCodeLibDataTable dt = PromotionManager.Instance.GetDTPromotionCodeLib(promotionCode, CurrentMarketID);
            if (dt.Count == 1)
            {
                status = 1;
                // promotionRef is written only on success.
                promotionRef = dt[0].PromoteRef;
            }
            return status;
        }

    }
}
