/*
 * Serves shop lookups for a product: shops in a city that hold an item, published shop photos, one
 * representative photo per shop, and shop details. Each method forwards to a business manager and
 * shapes the result where needed.
 */
using System;

using Tiger.EShop.Entity;
using Tiger.EShop.BusinessLogic;

namespace Tiger.EShop.Controller.NormalController.UCController
{
    /// <summary>
    /// 根据定位到的城市，获取有库存的门店
    /// </summary>
    public class UCAlsoCanBuyAtController : BaseNormalController
    {
        private int minCount = 5;

        protected string ClassKey
        {
            get { return "Product.UCAlsoCanBuyAtController"; }
        }

        public ShopDS.ShopDataTable AlsoCanBuyAt(string itemID, int cityID)
        {
            AddressDS.ShopCityDataTable shopCityList = AddressLogicManager.Instance.GetDTShopCity();
            ShopDS.ShopDataTable result;

            // The city must appear in the shop-city list before inventory is queried; for cityID
            // 21 the filter is "CityID=21". A city that is not listed yields an empty shop table
            // rather than null.
            if (shopCityList.Select("CityID=" + cityID).Length > 0)
            {
                result = ShopLogicManager.Instance.GetDTShopInventoryByCity(itemID, cityID);
            }
            else
            {
                result = new ShopDS.ShopDataTable();
            }
            
            return result;
        }

        public TDesignDS.ShopPhotoDataTable GetDTShopPhoto(string shopID)
        {
            // An empty shopID asks for the published photos of all shops through the parameterless
            // overload. shopID must not be null, since its Length is read.
            return shopID.Length > 0 ? TDesignManager.Instance.GetDTPublishedShopPhoto(shopID) : TDesignManager.Instance.GetDTPublishedShopPhoto();
        }

        /// <summary>
        /// selected=y
        /// else
        /// count=1
        /// </summary>
        public TDesignDS.ShopPhotoDataTable GetShopPhotoSelected(string shopID)
        {
            // Stays null when the shop has no published photos; otherwise a new one-row table is
            // returned.
            TDesignDS.ShopPhotoDataTable result = null;
            TDesignDS.ShopPhotoDataTable dt = TDesignManager.Instance.GetDTPublishedShopPhoto(shopID);
            if (dt != null && dt.Count > 0)
            {
                result = new TDesignDS.ShopPhotoDataTable();
                bool hasSelected = false;
                for (int i = 0; i < dt.Count; i++)
                {
                    // The first row whose Selected is "Y", in any letter case, wins. If no row is
                    // marked, the first row is used. For rows marked N, y, Y the second row is
                    // returned.
                    if (dt[i].Selected.ToUpper() == "Y")
                    {
                        // Copies the values through ItemArray, because a DataRow cannot belong to
                        // two tables.
                        result.Rows.Add(dt[i].ItemArray);
                        hasSelected = true;
                        break;
                    }
                }
                if (!hasSelected)
                {
                    result.Rows.Add(dt[0].ItemArray);
                }
            }

            return result;
        }

        public ShopDS.ShopDataTable GetShopInfo(string shopID)
        {
            ShopDS.ShopDataTable shops = ShopLogicManager.Instance.GetDSByShopID(shopID).Shop;
            return shops;
        }
    }
}
