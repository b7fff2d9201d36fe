-- ReceiverDS: 收件人

-- 网店可送货的国家
CREATE TABLE EshopShippingCountry (
    BrandID VARCHAR(50) NOT NULL,
    MarketID VARCHAR(50) NOT NULL,
    CountryID VARCHAR(50) NOT NULL,
    PRIMARY KEY (BrandID, MarketID, CountryID)
);

-- 收件人: 姓名、地址、联系方式
CREATE TABLE Receiver (
    ReceiverGUID CHAR(36) NOT NULL,
    AddressGUID CHAR(36),
    ContactGUID CHAR(36),
    FirstName VARCHAR(50),
    MiddleName VARCHAR(50),
    LastName VARCHAR(50),
    ReceiverLocationType VARCHAR(50),
    BestPostTime VARCHAR(50),
    Remark VARCHAR(500),
    PRIMARY KEY (ReceiverGUID)
);
