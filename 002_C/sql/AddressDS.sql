-- AddressDS: 地址

-- 地址
CREATE TABLE Address (
    AddressID CHAR(36) NOT NULL,
    CityID INT,
    PostCode VARCHAR(50),
    DetailAddress VARCHAR(500),
    PRIMARY KEY (AddressID)
);

-- 地址所在的区
CREATE TABLE AddressDistrict (
    AddressID CHAR(36) NOT NULL,
    DistrictID INT,
    PRIMARY KEY (AddressID)
);

-- 市
CREATE TABLE City (
    CityID INT NOT NULL,
    ProvinceID INT,
    LocalName VARCHAR(50),
    PRIMARY KEY (CityID)
);

-- 国家
CREATE TABLE Country (
    CountryID VARCHAR(50) NOT NULL,
    LocalName VARCHAR(50),
    TelephonePerfix VARCHAR(50),
    PRIMARY KEY (CountryID)
);

-- 区
CREATE TABLE District (
    DistrictID INT NOT NULL,
    CityID INT,
    LocalName VARCHAR(50),
    Sequence INT,
    PRIMARY KEY (DistrictID)
);

-- 省
CREATE TABLE Province (
    ProvinceID INT NOT NULL,
    CountryID VARCHAR(50),
    LocalName VARCHAR(50),
    PRIMARY KEY (ProvinceID)
);

-- 有店铺的市 (ShopCity) 不是表: 由 ShopDS_Shop 中未关闭店铺的市算出
