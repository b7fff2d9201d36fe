-- PromotionDS: campaigns, promotions (detail, scope), promotion codes and their use.
CREATE TABLE Campaign (
    MarketID VARCHAR(10) NOT NULL,
    ID INT NOT NULL,
    URL VARCHAR(512) NULL,
    Filter VARCHAR(100) NULL,
    Sort INT NULL,
    CreateDate DATETIME NULL,
    PRIMARY KEY (MarketID, ID)
);

CREATE TABLE Promotion (
    BrandID VARCHAR(10) NOT NULL,
    MarketID VARCHAR(10) NOT NULL,
    PromotionID VARCHAR(50) NOT NULL,
    Description VARCHAR(256) NULL,
    PRIMARY KEY (BrandID, MarketID, PromotionID)
);

CREATE TABLE PromotionDetail (
    BrandID VARCHAR(10) NOT NULL,
    MarketID VARCHAR(10) NOT NULL,
    PromotionID VARCHAR(50) NOT NULL,
    ProductID VARCHAR(20) NOT NULL,
    DiscountPrice DECIMAL(18,2) NULL,
    PRIMARY KEY (BrandID, MarketID, PromotionID, ProductID)
);

CREATE TABLE Scope (
    ScopeID VARCHAR(50) NOT NULL PRIMARY KEY,
    PromotionID VARCHAR(50) NULL,
    ScopeType VARCHAR(20) NULL,
    ScopeValue VARCHAR(100) NULL
);

CREATE TABLE PromotionCodeLib (
    BrandID VARCHAR(10) NOT NULL,
    MarketID VARCHAR(10) NOT NULL,
    PromotionCode VARCHAR(50) NOT NULL,
    Password VARCHAR(50) NULL,
    PromotionName VARCHAR(256) NULL,
    PromoteRef VARCHAR(100) NULL,
    FromDate DATETIME NULL,
    ToDate DATETIME NULL,
    AvailableRegisterCount INT NULL,
    PRIMARY KEY (BrandID, MarketID, PromotionCode)
);

CREATE TABLE UsedPromotionCodeLog (
    CustomerGUID CHAR(36) NOT NULL,
    PromotionCode VARCHAR(50) NOT NULL,
    OrderID VARCHAR(20) NOT NULL,
    UsedDate DATETIME NULL,
    PRIMARY KEY (CustomerGUID, PromotionCode, OrderID)
);
