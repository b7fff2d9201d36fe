/*
 * Defines a typed DataSet of shops, shop map positions, GPS positions of other objects and
 * name/value properties, along with adapters that fill those tables from MySQL. Only the Shop
 * table declares a key, and FindByShopID uses it. Most shop and map queries keep only shops that
 * are not cancelled, treating a null IsCancel as not cancelled; FillByShopIDNomatterIsRunning
 * skips that condition. For the optional string filters, null is turned into empty before binding
 * and empty means no filter; province and city ids at or below zero mean no filter.
 */
using System;
using System.Data;

namespace Tiger.EShop.Entity
{
    /// <summary>
    /// 店铺及其位置
    /// </summary>
    public partial class ShopDS : EntityDataSet
    {
        public ShopDS() : base("ShopDS",
            new ObjectGPSDataTable(),
            new PropertiesDataTable(),
            new ShopDataTable(),
            new ShopMapDataTable())
        {
        }

        public ObjectGPSDataTable ObjectGPS { get { return (ObjectGPSDataTable)Tables["ObjectGPS"]; } }
        public PropertiesDataTable Properties { get { return (PropertiesDataTable)Tables["Properties"]; } }
        public ShopDataTable Shop { get { return (ShopDataTable)Tables["Shop"]; } }
        public ShopMapDataTable ShopMap { get { return (ShopMapDataTable)Tables["ShopMap"]; } }

        /// <summary>带 GPS 位置的对象 (按类型)</summary>
        public class ObjectGPSDataTable : EntityTable<ObjectGPSRow>
        {
            public ObjectGPSDataTable() : base("ObjectGPS", "ObjectID ObjectType Latitude:decimal Longitude:decimal")
            {
            }
        }

        public class ObjectGPSRow : EntityRow
        {
            internal ObjectGPSRow(DataRowBuilder builder) : base(builder)
            {
            }

            public string ObjectID { get { return Get<string>("ObjectID"); } set { this["ObjectID"] = value; } }
            public string ObjectType { get { return Get<string>("ObjectType"); } set { this["ObjectType"] = value; } }
            public decimal Latitude { get { return Get<decimal>("Latitude"); } set { this["Latitude"] = value; } }
            public decimal Longitude { get { return Get<decimal>("Longitude"); } set { this["Longitude"] = value; } }
        }

        /// <summary>对象的属性 (类名、对象名)</summary>
        public class PropertiesDataTable : EntityTable<PropertiesRow>
        {
            public PropertiesDataTable() : base("Properties", "ClassName ObjectName PropertyName PropertyValue")
            {
            }
        }

        public class PropertiesRow : EntityRow
        {
            internal PropertiesRow(DataRowBuilder builder) : base(builder)
            {
            }

            public string ClassName { get { return Get<string>("ClassName"); } set { this["ClassName"] = value; } }
            public string ObjectName { get { return Get<string>("ObjectName"); } set { this["ObjectName"] = value; } }
            public string PropertyName { get { return Get<string>("PropertyName"); } set { this["PropertyName"] = value; } }
            public string PropertyValue { get { return Get<string>("PropertyValue"); } set { this["PropertyValue"] = value; } }
        }

        /// <summary>店铺</summary>
        public class ShopDataTable : EntityTable<ShopRow>
        {
            /// <summary>
            /// ShopID is the key, so each shop has at most one row and FindByShopID looks it up
            /// directly.
            /// </summary>
            public ShopDataTable() : base("Shop", "ShopID MarketID BrandID CityID:int LocalName Address IsCancel:bool", "ShopID")
            {
            }
            public ShopRow FindByShopID(string shopID) { return FindRow(shopID); }
        }

        public class ShopRow : EntityRow
        {
            internal ShopRow(DataRowBuilder builder) : base(builder)
            {
            }

            public string ShopID { get { return Get<string>("ShopID"); } set { this["ShopID"] = value; } }
            public string MarketID { get { return Get<string>("MarketID"); } set { this["MarketID"] = value; } }
            public string BrandID { get { return Get<string>("BrandID"); } set { this["BrandID"] = value; } }
            public int CityID { get { return Get<int>("CityID"); } set { this["CityID"] = value; } }
            public string LocalName { get { return Get<string>("LocalName"); } set { this["LocalName"] = value; } }
            public string Address { get { return Get<string>("Address"); } set { this["Address"] = value; } }
            public bool IsCancel { get { return Get<bool>("IsCancel"); } set { this["IsCancel"] = value; } }
        }

        /// <summary>店铺的地图位置</summary>
        public class ShopMapDataTable : EntityTable<ShopMapRow>
        {
            public ShopMapDataTable() : base("ShopMap", "ShopID Latitude:decimal Longitude:decimal")
            {
            }
        }

        public class ShopMapRow : EntityRow
        {
            internal ShopMapRow(DataRowBuilder builder) : base(builder)
            {
            }

            public string ShopID { get { return Get<string>("ShopID"); } set { this["ShopID"] = value; } }
            public decimal Latitude { get { return Get<decimal>("Latitude"); } set { this["Latitude"] = value; } }
            public decimal Longitude { get { return Get<decimal>("Longitude"); } set { this["Longitude"] = value; } }
        }
    }
}

namespace Tiger.EShop.Entity.ShopDSTableAdapters
{
    /// <summary>
    /// 店铺 (表 ShopDS_Shop): 未关闭的店铺按店铺、市、省和品牌读出; 店铺状态不论是否关闭
    /// </summary>
    public class ShopTableAdapter : EntityTableAdapter
    {
        /// <summary>
        /// IFNULL makes a shop whose IsCancel is null count as running. The fragment relies on the
        /// shop table being aliased as s in every query that uses it.
        /// </summary>
        private const string Running = "IFNULL(s.IsCancel, 0) = 0";

        /// <summary>未关闭的店铺 (shopID 为空时为所有未关闭的店铺)</summary>
        public int FillByShopID(ShopDS.ShopDataTable table, string shopID)
        {
            // A null or empty shopID becomes '', which makes the ShopID test always true, so every
            // running shop is returned.
            return FillTable(table, "SELECT s.* FROM ShopDS_Shop s WHERE " + Running + " AND (@p0 = '' OR s.ShopID = @p0) ORDER BY s.ShopID", shopID ?? string.Empty);
        }

        /// <summary>店铺, 不论是否关闭</summary>
        public int FillByShopIDNomatterIsRunning(ShopDS.ShopDataTable table, string shopID)
        {
            // There is no null-to-empty conversion and no cancelled check here, so a cancelled
            // shop is still returned when its id matches exactly.
            return FillTable(table, "SELECT * FROM ShopDS_Shop WHERE ShopID = @p0", shopID);
        }

        /// <summary>某省 (小于等于 0 为所有省)、某市 (小于等于 0 为省内所有市)、某品牌 (空为所有品牌) 未关闭的店铺</summary>
        public int FillByProvCityIDAndBrandID(ShopDS.ShopDataTable table, int provinceID, int cityID, string brandID)
        {
            // The LEFT JOIN keeps shops that have no City row when provinceID is at or below zero.
            // When a province is given, c.ProvinceID is null for those shops, so they drop out.
            // For example, (0, 5, "") returns every running shop in city 5, of any brand.
            return FillTable(table, "SELECT s.* FROM ShopDS_Shop s LEFT JOIN City c ON c.CityID = s.CityID WHERE " + Running
                + " AND (@p0 <= 0 OR c.ProvinceID = @p0) AND (@p1 <= 0 OR s.CityID = @p1) AND (@p2 = '' OR s.BrandID = @p2) ORDER BY s.ShopID",
                provinceID, cityID, brandID ?? string.Empty);
        }

        /// <summary>某市有该货品库存 (数量大于 0) 的未关闭店铺, 库存多的在前</summary>
        public int FillInventoryByCity(ShopDS.ShopDataTable table, string itemID, int cityID)
        {
            // The inner join keeps only shops that have an inventory row for this Skun with a Qty
            // above zero. Shops with the larger quantity come first, and ShopID breaks ties.
            return FillTable(table, "SELECT s.* FROM ShopDS_Shop s JOIN ShopInventory i ON i.ShopID = s.ShopID AND i.Skun = @p0 AND i.Qty > 0 WHERE "
                + Running + " AND s.CityID = @p1 ORDER BY i.Qty DESC, s.ShopID", itemID, cityID);
        }
    }

    /// <summary>
    /// 店铺的地图位置: 按店铺、按经纬度范围读出, 保存位置
    /// </summary>
    public class ShopMapTableAdapter : EntityTableAdapter
    {
        /// <summary>未关闭店铺的位置 (shopID 为空时为所有未关闭店铺)</summary>
        public int FillByShopID(ShopDS.ShopMapDataTable table, string shopID)
        {
            // This repeats the Running condition inline because the shop table is joined here as
            // s; only positions of running shops are returned.
            return FillTable(table, "SELECT m.* FROM ShopMap m JOIN ShopDS_Shop s ON s.ShopID = m.ShopID WHERE IFNULL(s.IsCancel, 0) = 0 AND (@p0 = '' OR m.ShopID = @p0) ORDER BY m.ShopID",
                shopID ?? string.Empty);
        }

        /// <summary>经纬度范围内某品牌 (空为所有品牌) 未关闭店铺的位置</summary>
        public int FillByLatLng(ShopDS.ShopMapDataTable table, decimal maxLat, decimal maxLng, decimal minLat, decimal minLng, string brandID)
        {
            // The arguments map to @p0 for maxLat, @p1 for maxLng, @p2 for minLat, @p3 for minLng
            // and @p4 for brandID. BETWEEN includes both ends, so a position exactly on the box
            // edge is kept, and a minimum above its maximum returns nothing.
            return FillTable(table, "SELECT m.* FROM ShopMap m JOIN ShopDS_Shop s ON s.ShopID = m.ShopID WHERE IFNULL(s.IsCancel, 0) = 0 "
                + "AND m.Latitude BETWEEN @p2 AND @p0 AND m.Longitude BETWEEN @p3 AND @p1 AND (@p4 = '' OR s.BrandID = @p4) ORDER BY m.ShopID",
                maxLat, maxLng, minLat, minLng, brandID ?? string.Empty);
        }

        /// <summary>保存店铺的位置 (没有则新增)</summary>
        public int Save(string shopID, decimal longitude, decimal latitude)
        {
            // The arguments map to @p0 for shopID, @p1 for longitude and @p2 for latitude, which
            // is why @p2 goes into Latitude. In MySQL, ON DUPLICATE KEY UPDATE turns the insert
            // into an update only when the row collides with a unique or primary key on ShopMap.
            return Execute("INSERT INTO ShopMap (ShopID, Latitude, Longitude) VALUES (@p0, @p2, @p1) ON DUPLICATE KEY UPDATE Latitude = @p2, Longitude = @p1", shopID, longitude, latitude);
        }
    }

    /// <summary>
    /// 对象的属性: 按类名和对象名
    /// </summary>
    public class PropertiesTableAdapter : EntityTableAdapter
    {
        /// <summary>某类某对象 (空为该类所有对象) 的属性</summary>
        public int Fill(ShopDS.PropertiesDataTable table, string className, string objectName)
        {
            // className must match exactly. A null or empty objectName returns every object of
            // that class, sorted by object and then by property name.
            return FillTable(table, "SELECT * FROM Properties WHERE ClassName = @p0 AND (@p1 = '' OR ObjectName = @p1) ORDER BY ObjectName, PropertyName", className, objectName ?? string.Empty);
        }
    }

    /// <summary>
    /// 带 GPS 位置的对象: 按类型、按经纬度范围
    /// </summary>
    public class ObjectGPSTableAdapter : EntityTableAdapter
    {
        public int FillByType(ShopDS.ObjectGPSDataTable table, string objectType)
        {
            // Only rows whose ObjectType matches objectType exactly are returned, sorted by
            // ObjectID.
            return FillTable(table, "SELECT * FROM ObjectGPS WHERE ObjectType = @p0 ORDER BY ObjectID", objectType);
        }

        public int FillByLatLng(ShopDS.ObjectGPSDataTable table, decimal maxLat, decimal maxLng, decimal minLat, decimal minLng, string objectType)
        {
            // The bounds use the same argument order as ShopMapTableAdapter.FillByLatLng, with
            // objectType as @p4 and always required.
            return FillTable(table, "SELECT * FROM ObjectGPS WHERE ObjectType = @p4 AND Latitude BETWEEN @p2 AND @p0 AND Longitude BETWEEN @p3 AND @p1 ORDER BY ObjectID",
                maxLat, maxLng, minLat, minLng, objectType);
        }
    }
}
