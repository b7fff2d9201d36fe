-- ConfiguationDS: site configuration (markets, languages, menus, HTML content, page titles, exchange rates, system settings)

CREATE TABLE BrandMarketConfig (
    BrandID VARCHAR(20) NOT NULL,
    Market VARCHAR(10) NOT NULL,
    LangID VARCHAR(10),
    Currency VARCHAR(10),
    PostShop VARCHAR(20),
    WWSLinkEnable VARCHAR(1),
    WWSAmountCondition DECIMAL(18,2),
    LifePhotoUpload DECIMAL(18,2),
    LifePhotoSelected DECIMAL(18,2),
    EMoneyAmountAtLeast DECIMAL(18,2),
    EMoneyCanUse DECIMAL(18,2),
    PointsAmountAtLeast DECIMAL(18,2),
    PointsCanUse DECIMAL(18,2),
    PointExchangeRate DECIMAL(18,4),
    PRIMARY KEY (BrandID, Market)
);

CREATE TABLE BrandMenu (
    MarketID VARCHAR(10) NOT NULL,
    BrandID VARCHAR(20) NOT NULL,
    MenuID VARCHAR(50) NOT NULL,
    Name VARCHAR(200),
    URL VARCHAR(500),
    Sequence INT,
    PRIMARY KEY (MarketID, BrandID, MenuID)
);

CREATE TABLE BrowserCulture (
    Browser VARCHAR(20) NOT NULL,
    Culture VARCHAR(20),
    MarketID VARCHAR(10),
    IsDefault VARCHAR(1),
    PRIMARY KEY (Browser)
);

CREATE TABLE CountryInputRule (
    CountryID VARCHAR(10) NOT NULL,
    ZipCodeRule VARCHAR(200),
    PhoneRule VARCHAR(200),
    PRIMARY KEY (CountryID)
);

CREATE TABLE DomainFilterInfo (
    DomainID INT NOT NULL,
    FilterID VARCHAR(50) NOT NULL,
    FilterName VARCHAR(200),
    Sequence INT,
    PRIMARY KEY (DomainID, FilterID)
);

CREATE TABLE DomainReference (
    DomainID INT NOT NULL,
    MarketID VARCHAR(10) NOT NULL,
    CategoryID VARCHAR(50) NOT NULL DEFAULT '',
    OrderID VARCHAR(50),
    Preload VARCHAR(1),
    PRIMARY KEY (DomainID, MarketID)
);

CREATE TABLE DomainTitleRef (
    MarketID VARCHAR(10) NOT NULL,
    StyleID VARCHAR(50) NOT NULL,
    DomainID INT NOT NULL,
    Title VARCHAR(500),
    PRIMARY KEY (MarketID, StyleID, DomainID)
);

CREATE TABLE ExchangeRate (
    FromCurrency VARCHAR(10) NOT NULL,
    ToCurrency VARCHAR(10) NOT NULL,
    Rate DECIMAL(18,4),
    EffectiveDate DATETIME NOT NULL DEFAULT '2000-01-01',
    PRIMARY KEY (FromCurrency, ToCurrency, EffectiveDate)
);

CREATE TABLE HtmlContent (
    BrandID VARCHAR(20) NOT NULL,
    MarketID VARCHAR(10) NOT NULL,
    `Key` VARCHAR(200) NOT NULL,
    `Level` VARCHAR(50) NOT NULL DEFAULT '',
    Title VARCHAR(500) NOT NULL DEFAULT '',
    Content MEDIUMTEXT NOT NULL DEFAULT '',
    `Right` INT NOT NULL DEFAULT 0,
    CreateDate DATETIME NOT NULL DEFAULT CURRENT_TIMESTAMP,
    PRIMARY KEY (BrandID, MarketID, `Key`, `Level`)
);

CREATE TABLE HtmlSearchKey (
    BrandID VARCHAR(20) NOT NULL,
    MarketID VARCHAR(10) NOT NULL,
    SearchKey VARCHAR(200) NOT NULL,
    HtmlKey VARCHAR(200) NOT NULL,
    `Level` VARCHAR(50) NOT NULL DEFAULT '',
    Title VARCHAR(500),
    PRIMARY KEY (BrandID, MarketID, SearchKey, HtmlKey, `Level`)
);

CREATE TABLE LanguageList (
    LanguageID VARCHAR(10) NOT NULL,
    Name VARCHAR(100),
    Sequence INT,
    PRIMARY KEY (LanguageID)
);

CREATE TABLE Market (
    MarketID VARCHAR(10) NOT NULL,
    Name VARCHAR(100),
    Currency VARCHAR(10),
    PRIMARY KEY (MarketID)
);

CREATE TABLE PageTitle (
    MarketID VARCHAR(10) NOT NULL,
    URL VARCHAR(300) NOT NULL,
    LangID VARCHAR(10) NOT NULL,
    Title VARCHAR(500),
    Keywords VARCHAR(1000),
    Description VARCHAR(2000),
    PRIMARY KEY (MarketID, URL, LangID)
);

CREATE TABLE ShipToDestination (
    DestinationID VARCHAR(20) NOT NULL,
    Name VARCHAR(200),
    Sequence INT,
    PRIMARY KEY (DestinationID)
);

CREATE TABLE StyleSort (
    bbmakt VARCHAR(10) NOT NULL,
    bbbkey VARCHAR(50) NOT NULL,
    bbstyl VARCHAR(50) NOT NULL,
    bbcolr VARCHAR(20) NOT NULL DEFAULT '',
    bbordr INT,
    PRIMARY KEY (bbmakt, bbbkey, bbstyl, bbcolr)
);

CREATE TABLE SyConfig (
    ShopID VARCHAR(20) NOT NULL,
    Property VARCHAR(50) NOT NULL,
    Value VARCHAR(500),
    PRIMARY KEY (ShopID, Property)
);

CREATE TABLE TabMenu (
    MarketID VARCHAR(10) NOT NULL,
    BrandID VARCHAR(20) NOT NULL,
    TabID VARCHAR(50) NOT NULL,
    Name VARCHAR(200),
    Type VARCHAR(20),
    Attribute INT,
    Sequence INT,
    PRIMARY KEY (MarketID, BrandID, TabID)
);

CREATE TABLE WebsiteCurrency (
    MarketID VARCHAR(10) NOT NULL,
    Currency VARCHAR(10) NOT NULL,
    Symbol VARCHAR(10),
    Sequence INT,
    PRIMARY KEY (MarketID, Currency)
);

-- the system log that ConfiguationManager and LoadEntityManager write with SQL Server's
-- "insert syilog(func,hostname,cdate)values('...',HOST_NAME(),GETDATE())": the table, and the two functions for MariaDB
CREATE TABLE syilog (
    id BIGINT NOT NULL AUTO_INCREMENT,
    func VARCHAR(2000),
    hostname VARCHAR(255),
    cdate DATETIME,
    PRIMARY KEY (id)
);

DELIMITER //

-- SQL Server's HOST_NAME(): the host the client connects from
CREATE FUNCTION HOST_NAME() RETURNS VARCHAR(255) NOT DETERMINISTIC NO SQL
BEGIN
    RETURN SUBSTRING_INDEX(USER(), '@', -1);
END //

-- SQL Server's GETDATE(): the current date and time
CREATE FUNCTION GETDATE() RETURNS DATETIME NOT DETERMINISTIC NO SQL
BEGIN
    RETURN NOW();
END //

DELIMITER ;
