/*
 * Returns a shop's design data by shop ID: first reads the shop's MarketID, then loads the shop
 * table for that market.
 */
using Tiger.EShop.Controller.NormalController.ServiceController;
using Tiger.EShop.BusinessLogic;
using Tiger.EShop.Entity;

namespace Tiger.EShop.Controller.NormalController.UCController
{
    public class UCShopDetailController : BaseNormalController
    {
        #region 公开函数

        public TDesignDS.ShopDataTable GetShopGuid(string shopid)
        {
            TDesignDS.ShopDataTable dtShop = new TDesignDS.ShopDataTable();
            ShopDS ds = ShopLogicManager.Instance.GetDSByShopID(shopid);
            // An unknown shop ID, or a null or empty MarketID, returns the empty table created
            // above rather than null.
            if (ds.Shop.Count > 0)
            {
                string marketID = ds.Shop[0].MarketID;
                if (!string.IsNullOrEmpty(marketID))
                    dtShop = TDesignManager.Instance.GetDTShopByShopID(marketID, shopid);
            }
            return dtShop;
        }
        #endregion
    }
}
