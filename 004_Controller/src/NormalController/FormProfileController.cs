using System;
using Tiger.EShop.Controller.NormalController.ServiceController;
using Tiger.EShop.Entity;
using Tiger.EShop.BusinessLogic;

namespace Tiger.EShop.Controller.NormalController
{
    /// <summary>
	/// 前台的controller
	/// </summary>
    public class FormProfileController : BaseNormalController
    {
        /// <summary>
        /// 獲取當前會員controller
        /// </summary>
        public SCCustomerController CustomerController
        {
            get
            {
                // Built anew on every read from the current market, language, customer and
                // promotion code.
                SCCustomerController result = NormalControllerFactory<SCCustomerController>.CreateController(CurrentMarketID, CurrentLanguage, CustomerGuid, PromotionCode);
                return result;
            }
        }
         /// <summary>
        /// 取得BMW,PDVD資訊
        /// </summary>
        public CustomerDS GetDSCustomerLevel()
        {
            // The status lookup is keyed by customer, promotion code and market, but not language.
            CustomerDS result = CustomerLogicManager.Instance.GetDSStatus(CustomerGuid, this.PromotionCode, CurrentMarketID);
            return result;

        }   

        #region shopState
        /// <summary>
        /// 根據櫃別ID從數據庫中獲得數據不管是否關櫃
        /// </summary>
        /// <param name="shopID">櫃別ID</param>
        public string GetShopNameNomatterIsRunning(string shopID)
        {
            // The shop is found whether or not it is running, and its row is then picked by the
            // same ID.
            ShopDS.ShopRow dr = ShopLogicManager.Instance.GetDTShopStateNomatterIsRunning(shopID).FindByShopID(shopID);
            return dr.LocalName;
        }

        /// <summary>
        /// 使用櫃別狀態，檢查該櫃別是否關櫃
        /// </summary>
        public int GetShopIsCanceledNomatterIsRunning(string shopID)
        {
            // The IsCancel flag becomes 1 when true and 0 when false.
            return Convert.ToInt16(ShopLogicManager.Instance.GetDTShopStateNomatterIsRunning(shopID).FindByShopID(shopID).IsCancel);
        }
        #endregion
    }
}
