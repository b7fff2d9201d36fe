/*
 * Backs an inventory-search control with read-only lookups. These cover style sizes, colours and
 * prices, e-shop on-hand stock, shelf SKU stock, back-order and picking status, shop inventory by
 * city, and the province and city lists used to pick a city. Each method calls a business-logic
 * manager singleton and either returns its result directly or narrows it by resolving a language,
 * filtering rows, looking up a key or summing counts. No state is kept between calls, so the
 * methods can be used in any order.
 */
using System.Data;
using System.Web;
using System.Web.Services;
using Tiger.EShop.BusinessLogic;
using Tiger.EShop.Entity;
using Tiger.EShop.Controller.NormalController.ServiceController;
using Tiger.Common;

namespace Tiger.EShop.Controller.NormalController.UCController
{
    /// <summary>
    /// InventorySearchController 库存查询的功能类
    /// </summary>
    public class UCInventorySearchController : BaseNormalController
    {
        /// <summary>
        /// 获得某个style在tigersystem中的所有的size
        /// </summary>
        /// <param name="styleID"></param>
        /// <returns></returns>
        public ProductDS.SizesInTigerSystemDataTable GetDTSizesInTiger(string LangID, string StyleID)
        {
            #region Get LangID
            // Maps the caller's language code to the numeric ID the product query needs; an
            // unknown code leaves the fallback value in place.
            int languageID = 1;//Default language
            LanguageResourceDS dsLang = LanguageResourceManager.Instance.GetDSLanguage();
            LanguageResourceDS.LanguageRow lang = dsLang.Language.FindByLanguageID(LangID);
            if (null != lang)
                languageID = lang.ID;
            #endregion
            return ProductManager.Instance.GetSizesByStyleIDAndLangID(languageID , StyleID);
        }

        /// <summary>
        /// 获取某样式的颜色在TigeSystem的订货情况
        /// </summary>
        /// <param name="styleID">样式ID</param>
        /// <returns>颜色在TigeSystem的订货情况的DataTable</returns>
        public ProductDS.ColorsInTigerSystemDataTable GetDTColorsInTiger(string LangID, string StyleID)
        {
            #region Get LangID
            // Uses the same language resolution as GetDTSizesInTiger, repeated so each method
            // stands alone.
            int languageID = 1;//Default language
            LanguageResourceDS dsLang = LanguageResourceManager.Instance.GetDSLanguage();
            LanguageResourceDS.LanguageRow lang = dsLang.Language.FindByLanguageID(LangID);
            if (null != lang)
                languageID = lang.ID;
            #endregion
            return ProductManager.Instance.GetColorsByStyleIDAndLangID(languageID , StyleID);
        }

        /// <summary>
        /// 获取某样式的库存以及价格在TigeSystem的订货情况
        /// </summary>
        /// <param name="styleID">样式ID</param>
        /// <returns>颜色在TigeSystem的订货情况的DataTable</returns>
        public ProductDS.InventoryInTigerSystemDataTable GetDTInventoryPriceInTiger(string StyleID , int CityID)
        {
            // Passes the style and city straight to the manager; unlike the two methods above, no
            // language is resolved here.
            return ProductManager.Instance.GetDTInventoryPriceInTigerSystem(StyleID, CityID);
        }

        /// <summary>
        /// 获取省列表
        /// </summary>
        /// <returns></returns>
        public AddressDS.ProvinceRow[] GetProvinces()
        {
            // The whole country, province and city set is fetched on each call and then filtered
            // in memory.
            AddressDS addressDS = AddressLogicManager.Instance.GetDSEntireCountriesProvincesAndCities();
            // Keeps only provinces with CountryID 'CN', sorted by LocalName. The cast works
            // because a typed table's Select builds its result array with the typed row type.
            return (AddressDS.ProvinceRow[])addressDS.Province.Select("CountryID='CN'", "LocalName");
        }

        /// <summary>
        /// 根据ID获取市列表
        /// </summary>
        /// <param name="ProvinceID">省的ID</param>
        /// <returns></returns>
        public AddressDS.CityRow[] GetCitysByProvinceID(int ProvinceID)
        {
            AddressDS addressDS = AddressLogicManager.Instance.GetDSEntireCountriesProvincesAndCities();
            // ProvinceID is an int, so adding it to the filter string needs no quoting or
            // escaping.
            return (AddressDS.CityRow[])addressDS.City.Select("ProvinceID=" + ProvinceID, "LocalName");
        }

        /// <summary>
        /// 根据市的ID获取市所在的省的ID，如果没有找到，则返回上海的省ID （市仓的颜色和尺码）
        /// </summary>
        /// <param name="CityID">市ID</param>
        /// <returns></returns>
        public int GetProvinceIDByCity(int CityID)
        {
            AddressDS addressDS = AddressLogicManager.Instance.GetDSEntireCountriesProvincesAndCities();
            // FindByCityID returns null for an unknown city. Reading ProvinceID from that null
            // inside the try throws, which sends control to the catch.
            AddressDS.CityRow city = addressDS.City.FindByCityID(CityID);
            AddressDS.ProvinceRow province;
            try
            {
                province = addressDS.Province.FindByProvinceID(city.ProvinceID);
            }
            catch
            {
                //20：上海的省ID
                return 20;
            }
            return province.ProvinceID;
        }

        /// <summary>
        /// 获取某个商品在eshop中的库存
        /// </summary>
        /// <param name="style"></param>
        /// <param name="color"></param>
        /// <param name="size"></param>
        /// <param name="marketID"></param>
        /// <returns></returns>
        public int GetOnHandInEshop(string style, string color, string size, string marketID)
        {
            int on = 0;
            ProductDS.ProductOnhandDataTable on_dt = ProductManager.Instance.GetDTProductOnhand(style, marketID);
            // Looks up one row by the full market, style, colour and size key; a missing
            // combination leaves the result at 0.
            ProductDS.ProductOnhandRow on_row = on_dt.FindByMarketIDStyleIDColorIDSizeID(marketID, style, color, size);
            if (null != on_row)
                on = on_row.Onhand;
            return on;
        }

        /// <summary>
        /// 根据颜色获取某商品的库存
        /// </summary>
        /// <param name="style"></param>
        /// <param name="color"></param>
        /// <param name="marketID"></param>
        /// <returns></returns>
        public int GetOnHandGroupByColor(string style, string color, string marketID)
        {
            int on = 0;
            ProductDS.ProductOnhandDataTable on_dt = ProductManager.Instance.GetDTProductOnhand(style, marketID);
            // Adds up on-hand counts across every size of the given colour, so rows of 2 and 3 for
            // colour "01" give 5. The colour comparison is exact and case-sensitive.
            foreach (ProductDS.ProductOnhandRow row in on_dt)
            {
                if (row.ColorID == color)
                {
                    on += row.Onhand;
                }
            }
            return on;
        }

        /// <summary>
        /// 取得在线购物商品独立SKU的库存状态接口
        /// </summary>
        /// <returns></returns>
        public ProductDS.ShelfProductOnhandDataTable GetDTShelProductOnhand()
        {
            // Returns the manager's table for all shelf SKUs, with no filter applied here.
            ProductDS.ShelfProductOnhandDataTable dtRet= ProductManager.Instance.GetDTShelfProductOnhand();
            return dtRet;
        }
        /// <summary>
        /// 根据父SKU取得在线购物商品的库存状态
        /// </summary>
        /// <returns></returns>
        public ProductDS.ShelfProductOnhandDataTable  GetDTShelProductOnhandBySplitStyle(string styleCode)
        {
            // Same kind of table as GetDTShelProductOnhand, limited by the manager to the given
            // parent style code.
            ProductDS.ShelfProductOnhandDataTable dtRet = ProductManager.Instance.GetDTShelfProductOnhandBySplitStyle(styleCode);
            return dtRet;
        }


        /// <summary>
        /// 取得在线购物商品的Color
        /// </summary>
        /// <returns></returns>
        public ProductDS.ColorsInEshopDataTable GetDTColorsInEshop(string styleID, string marketID, string LangID)
        {
            // Unlike the Tiger-system lookups, the language code goes to the manager as given,
            // without being resolved to a numeric ID.
            ProductDS.ColorsInEshopDataTable dt = ProductManager.Instance.GetDTColorsInEshopByStyleID(styleID, marketID, LangID);
            return dt;
        }
        /// <summary>
        /// 取得在线购物商品的Size
        /// </summary>
        /// <returns></returns>
        public ProductDS.SizesInEshopDataTable GetDTSizesInEshop(string styleID, string marketID, string LangID)
        {
            // Takes the same arguments as GetDTColorsInEshop and likewise passes the language code
            // through unchanged.
            ProductDS.SizesInEshopDataTable dt = ProductManager.Instance.GetDTSizesInEshopByStyleID(styleID, marketID, LangID);
            return dt;
        }

        #region 预定商品库存查询

        public bool IsBackOrder(string skunID, string marketID)
        {
            // True when the manager reports the SKU as a back-order item in the given market.
            return ProductManager.Instance.IsBackOrderItem(skunID, marketID);
        }
        /// <summary>
        /// Get DataTable OrderPicking Status
        /// 调用中台方法显示商品库存明细
        /// </summary>
        /// <param name="skunID"></param>
        /// <returns></returns>
        public EShopOfficeDS.OrderPickingStatusDataTable GetDTOrderPickingStatus(string skunID)
        {
            // Delegates to PocketEShopOfficeManager rather than ProductManager; the result is
            // keyed only by SKU.
            return PocketEShopOfficeManager.Instance.GetDTOrderPickingStatus(skunID);
        }

        #endregion

        #region Shop Inventory

        /// <summary>
        /// Get the shop inventory detail of a special city and the special sku
        /// </summary>
        /// <param name="skun"></param>
        /// <param name="city"></param>
        /// <returns></returns>
        public InventoryDS.ShopInventoryDataTable GetShopInvyByCitySku(string skun, int city)
        {
            // The manager takes the city first and the SKU second, the reverse of this method's
            // parameter order.
            return InventoryManager.Instance.GetDTShopInventoryByCitySkun(city, skun);
        }

        #endregion

    }
}
