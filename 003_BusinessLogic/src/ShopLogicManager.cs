using System;
using Tiger.EShop.Entity;
using Tiger.EShop.Entity.ShopDSTableAdapters;

namespace Tiger.EShop.BusinessLogic
{
    /// <summary>
    /// 店铺管理: 店铺、店铺状态、地图位置、有库存的店铺, 带 GPS 位置的对象及其属性
    /// </summary>
    public class ShopLogicManager : BusinessLogicManager
    {
        /// <summary>
        /// Created on the first read of Instance. Every read takes padlock, so concurrent first
        /// calls still create only one instance.
        /// </summary>
        private static ShopLogicManager instance = null;
        private static readonly object padlock = new object();
        private static string _classid = "ShopLogicManager";

        /// <summary>
        /// ShopLogicManager的实例
        /// </summary>
        public static ShopLogicManager Instance
        {
            get
            {
                lock (padlock)
                {
                    if (instance == null)
                        instance = new ShopLogicManager();
                    return instance;
                }
            }
        }

        protected override string ClassKey
        {
            // Every cache key of this class starts with this value. That keeps them apart from
            // keys of other managers that have a different class id.
            get { return base.ClassKey + '.' + _classid; }
        }

        /// <summary>
        /// 未关闭的店铺; shopID 为空时为所有未关闭的店铺 (缓存)
        /// </summary>
        /// <param name="shopID">店铺ID</param>
        public ShopDS GetDSByShopID(string shopID)
        {
            // Null and empty share one cache entry. The empty id means all open shops, so ".Shop."
            // with nothing after it is the all-shops key.
            shopID = shopID ?? string.Empty;
            string k = ClassKey + ".Shop." + shopID;
            // No Copy is taken here, unlike in the shopping cart manager. Callers should treat the
            // returned DataSet as read-only.
            ShopDS ds = (ShopDS)LoadObjFromCache(k);
            if (ds == null)
            {
                ds = new ShopDS();
                new ShopTableAdapter().FillByShopID(ds.Shop, shopID);
                SaveObjToCache(k, ds);
            }
            return ds;
        }

        /// <summary>
        /// 某市某品牌 (空为所有品牌) 未关闭的店铺 (缓存)
        /// </summary>
        /// <param name="cityID">市ID</param>
        /// <param name="brandID">品牌</param>
        public ShopDS GetDSByCityIDAndBrandID(int cityID, string brandID)
        {
            // Province 0 counts as all provinces, so only the city filters. These calls share
            // cache entries with direct calls that pass 0.
            return GetDSByProvCityIDAndBrandID(0, cityID, brandID);
        }

        /// <summary>
        /// 某省 (小于等于 0 为所有省)、某市 (小于等于 0 为省内所有市)、某品牌 (空为所有品牌) 未关闭的店铺 (缓存)
        /// </summary>
        /// <param name="provID">省ID</param>
        /// <param name="cityID">市ID</param>
        /// <param name="brandID">品牌</param>
        public ShopDS GetDSByProvCityIDAndBrandID(int provID, int cityID, string brandID)
        {
            brandID = brandID ?? string.Empty;
            // Each province, city and brand combination gets its own entry. For example, province
            // 0, city 21 and an empty brand give a key ending ".Area.0.21.".
            string k = ClassKey + ".Area." + provID + "." + cityID + "." + brandID;
            ShopDS ds = (ShopDS)LoadObjFromCache(k);
            if (ds == null)
            {
                ds = new ShopDS();
                new ShopTableAdapter().FillByProvCityIDAndBrandID(ds.Shop, provID, cityID, brandID);
                SaveObjToCache(k, ds);
            }
            return ds;
        }

        /// <summary>
        /// 店铺及其状态, 不论是否关闭 (不缓存)
        /// </summary>
        /// <param name="shopID">店铺ID</param>
        public ShopDS.ShopDataTable GetDTShopStateNomatterIsRunning(string shopID)
        {
            // Not cached, so a shop's running or closed state is read fresh on every call.
            ShopDS.ShopDataTable dt = new ShopDS().Shop;
            new ShopTableAdapter().FillByShopIDNomatterIsRunning(dt, shopID);
            return dt;
        }

        /// <summary>
        /// 某市有该货品库存的未关闭店铺, 库存多的在前 (库存会变, 不缓存)
        /// </summary>
        /// <param name="itemID">货品 (SKU)</param>
        /// <param name="cityID">市ID</param>
        public ShopDS.ShopDataTable GetDTShopInventoryByCity(string itemID, int cityID)
        {
            // A fresh query on each call, since stock levels change between requests.
            ShopDS.ShopDataTable dt = new ShopDS().Shop;
            new ShopTableAdapter().FillInventoryByCity(dt, itemID, cityID);
            return dt;
        }

        /// <summary>
        /// 店铺及其地图位置; shopID 为空时为所有未关闭的店铺
        /// </summary>
        /// <param name="shopID">店铺ID</param>
        public ShopDS GetShopMap(string shopID)
        {
            // Same null-to-empty rule as GetDSByShopID. This method reads the database on every
            // call and fills both tables with the same id.
            shopID = shopID ?? string.Empty;
            ShopDS ds = new ShopDS();
            new ShopTableAdapter().FillByShopID(ds.Shop, shopID);
            new ShopMapTableAdapter().FillByShopID(ds.ShopMap, shopID);
            return ds;
        }

        /// <summary>
        /// 经纬度范围内某品牌 (空为所有品牌) 未关闭店铺的地图位置
        /// </summary>
        /// <param name="maxlat">最大纬度</param>
        /// <param name="maxlng">最大经度</param>
        /// <param name="minlat">最小纬度</param>
        /// <param name="minlng">最小经度</param>
        /// <param name="zoom">地图的缩放级别 (范围已由经纬度给出)</param>
        /// <param name="brand">品牌</param>
        public ShopDS.ShopMapDataTable GetShopMapByLatLng(decimal maxlat, decimal maxlng, decimal minlat, decimal minlng, int zoom, string brand)
        {
            ShopDS.ShopMapDataTable dt = new ShopDS().ShopMap;
            // Not cached. Each bounding box goes to the database.
            new ShopMapTableAdapter().FillByLatLng(dt, maxlat, maxlng, minlat, minlng, brand);
            return dt;
        }

        /// <summary>
        /// 保存店铺的地图位置 (没有则新增)
        /// </summary>
        /// <param name="shopID">店铺ID</param>
        /// <param name="longitude">经度</param>
        /// <param name="latitude">纬度</param>
        public void SaveShopLocation(string shopID, decimal longitude, decimal latitude)
        {
            new ShopMapTableAdapter().Save(shopID, longitude, latitude);
        }

        /// <summary>
        /// 某类某对象 (空为该类所有对象) 的属性 (缓存)
        /// </summary>
        /// <param name="className">类名</param>
        /// <param name="objName">对象名</param>
        public ShopDS.PropertiesDataTable GetPropertiesDT(string className, string objName)
        {
            // A null name concatenates as empty text, so null and "" share one cache entry. The
            // adapter still receives the original value.
            string k = ClassKey + ".Properties." + className + "." + objName;
            ShopDS.PropertiesDataTable dt = (ShopDS.PropertiesDataTable)LoadObjFromCache(k);
            if (dt == null)
            {
                dt = new ShopDS().Properties;
                new PropertiesTableAdapter().Fill(dt, className, objName);
                SaveObjToCache(k, dt);
            }
            return dt;
        }

        /// <summary>
        /// 某类型的带 GPS 位置的对象 (缓存)
        /// </summary>
        /// <param name="type">对象类型</param>
        public ShopDS.ObjectGPSDataTable GetDTObjGPSbyType(string type)
        {
            string k = ClassKey + ".ObjectGPS." + type;
            ShopDS.ObjectGPSDataTable dt = (ShopDS.ObjectGPSDataTable)LoadObjFromCache(k);
            if (dt == null)
            {
                dt = new ShopDS().ObjectGPS;
                new ObjectGPSTableAdapter().FillByType(dt, type);
                SaveObjToCache(k, dt);
            }
            return dt;
        }

        /// <summary>
        /// 经纬度范围内某类型的带 GPS 位置的对象
        /// </summary>
        public ShopDS.ObjectGPSDataTable GetDTObjGPSbyLatLng(decimal maxlat, decimal maxlng, decimal minlat, decimal minlng, string type)
        {
            ShopDS.ObjectGPSDataTable dt = new ShopDS().ObjectGPS;
            new ObjectGPSTableAdapter().FillByLatLng(dt, maxlat, maxlng, minlat, minlng, type);
            return dt;
        }
    }
}
