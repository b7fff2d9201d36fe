/*
 * Gives pages access to address, brand, shop and map location data. Nearly every member passes its
 * arguments unchanged to a singleton logic manager and returns the result. GetShopsByCityID is the
 * exception: it loads the full shop list and filters it in memory by city into a fresh dataset.
 * SaveShopLocation is the only member that writes data.
 */
using System.Web;
using Tiger.EShop.Entity;
using Tiger.EShop.BusinessLogic;

namespace Tiger.EShop.Controller.NormalController
{
    public class FromShopAddressController : BaseNormalController
    {
        public AddressDS EntireCountriesProvincesAndCities
        {
            get
            {
                return AddressLogicManager.Instance.GetDSEntireCountriesProvincesAndCities();
            }
        }

        public ShopDS GetShopsByCityID(int cityID)
        {
            ShopDS shopDS = new ShopDS();
            ShopDS.ShopDataTable shopDT = GetAllShops().Shop;
            // cityID is an int, so the filter expression is a plain numeric comparison. Select
            // returns an empty array, not null, when nothing matches.
            ShopDS.ShopRow[] tempShopRow = (ShopDS.ShopRow[])shopDT.Select("CityID=" + cityID.ToString());
            if (tempShopRow != null && tempShopRow.Length > 0)
            {
                foreach (ShopDS.ShopRow row in tempShopRow)
                {
                    // The values are copied through ItemArray into a new row, because a DataRow
                    // that belongs to shopDT cannot be added to another table.
                    shopDS.Shop.Rows.Add(row.ItemArray);
                }
            }
            return shopDS;
        }

        public BrandDS.BrandDataTable GetBrands()
        {
            return BrandManager.Instance.GetDTBrands();
        }

        public ShopDS GetShops(int cityID, string brandID)
        {
            return ShopLogicManager.Instance.GetDSByCityIDAndBrandID(cityID, brandID);
        }

        public ShopDS GetShops(int provID, int cityID, string brandID)
        {
            return ShopLogicManager.Instance.GetDSByProvCityIDAndBrandID(provID, cityID, brandID);
        }

        public ShopDS.ShopMapDataTable GetShopMapByLatLng(decimal maxlat, decimal maxlng, decimal minlat, decimal minlng, int zoom)
        {
            // Passes string.Empty as the brand, so this overload reaches the same logic call as
            // the brand version.
            return GetShopMapByLatLng(  maxlat,   maxlng,   minlat,   minlng,   zoom, string.Empty);
        }
        public ShopDS.ShopMapDataTable GetShopMapByLatLng(decimal maxlat, decimal maxlng, decimal minlat, decimal minlng, int zoom,string brand)
        {
            return ShopLogicManager.Instance.GetShopMapByLatLng(maxlat, maxlng, minlat, minlng, zoom, brand);
        }
        public ShopDS GetAllShops()
        {
            // Makes the same call as GetShop, with an empty shop ID; GetShopsByCityID filters
            // whatever this returns.
            return ShopLogicManager.Instance.GetDSByShopID(string.Empty);
        }

        public ShopDS GetShopMap(string shopID)
        {
            return ShopLogicManager.Instance.GetShopMap(shopID);
        }

        public ShopDS GetShop(string shopID)
        {
            return ShopLogicManager.Instance.GetDSByShopID(shopID);
        }

        public void SaveShopLocation(string shopID, decimal longitude, decimal latitude)
        {
            // Longitude comes before latitude in both the parameter list and the forwarded call,
            // the reverse of the lat, lng order used by the map queries.
            ShopLogicManager.Instance.SaveShopLocation(shopID, longitude, latitude);
        }

        public ShopDS.PropertiesDataTable GetProperties(string className, string objName)
        {
             return ShopLogicManager.Instance.GetPropertiesDT( className,  objName);
        }
        public ShopDS.ObjectGPSDataTable GetObjectGPSByType(string type)
        {
            return ShopLogicManager.Instance.GetDTObjGPSbyType(type);
        }
        public ShopDS.ObjectGPSDataTable GetObjectGPSByLatLng(decimal maxlat, decimal maxlng, decimal minlat, decimal minlng,string type)
        {
            // The bounding box is given as maximum then minimum latitude and longitude, like
            // GetShopMapByLatLng, with the object type in place of zoom and brand.
            return ShopLogicManager.Instance.GetDTObjGPSbyLatLng( maxlat,  maxlng,  minlat,  minlng,  type);
        }
    }
}
