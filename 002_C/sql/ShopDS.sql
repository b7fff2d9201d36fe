-- ShopDS: 店铺

-- 带 GPS 位置的对象 (按类型)
CREATE TABLE ObjectGPS (
    ObjectID VARCHAR(50) NOT NULL,
    ObjectType VARCHAR(50) NOT NULL,
    Latitude DECIMAL(18,6),
    Longitude DECIMAL(18,6),
    PRIMARY KEY (ObjectID, ObjectType)
);

-- 对象的属性 (类名、对象名)
CREATE TABLE Properties (
    ClassName VARCHAR(50) NOT NULL,
    ObjectName VARCHAR(50) NOT NULL,
    PropertyName VARCHAR(50) NOT NULL,
    PropertyValue TEXT,
    PRIMARY KEY (ClassName, ObjectName, PropertyName)
);

-- 店铺
CREATE TABLE ShopDS_Shop (
    ShopID VARCHAR(50) NOT NULL,
    MarketID VARCHAR(50),
    BrandID VARCHAR(50),
    CityID INT,
    LocalName VARCHAR(50),
    Address VARCHAR(500),
    IsCancel TINYINT(1),
    PRIMARY KEY (ShopID)
);

-- 店铺的地图位置
CREATE TABLE ShopMap (
    ShopID VARCHAR(50) NOT NULL,
    Latitude DECIMAL(18,6),
    Longitude DECIMAL(18,6),
    PRIMARY KEY (ShopID)
);
