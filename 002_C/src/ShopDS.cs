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
