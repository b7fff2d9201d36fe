-- ShoppingCartDS: the shopping cart of a browsing machine, its promotion codes, and the Tigerpos catalog carts.
CREATE TABLE ShoppingCart (
    MachineGUID CHAR(36) NOT NULL,
    MarketID VARCHAR(10) NOT NULL,
    BrandID VARCHAR(10) NULL,
    Sequence INT NOT NULL,
    ProductID VARCHAR(20) NULL,
    Type VARCHAR(1) NULL,
    Qty INT NULL,
    ShipTo VARCHAR(50) NULL,
    OriginPrice DECIMAL(18,2) NULL,
    NewPrice DECIMAL(18,2) NULL,
    SubTotalAmount DECIMAL(18,2) NULL,
    AlipaySubTotalAmount DECIMAL(18,2) NULL,
    SubTotalPoint DECIMAL(18,2) NULL,
    PromationID VARCHAR(50) NULL,
    SoldOut VARCHAR(1) NULL,
    Cancel VARCHAR(1) NULL,
    PRIMARY KEY (MachineGUID, MarketID, Sequence)
);

CREATE TABLE PromotionCodeInShoppingCart (
    MachineGUID CHAR(36) NOT NULL,
    MarketID VARCHAR(10) NOT NULL,
    BrandID VARCHAR(10) NULL,
    PromotionCode VARCHAR(50) NOT NULL,
    CreateDate DATETIME NULL,
    PRIMARY KEY (MachineGUID, MarketID, PromotionCode)
);

CREATE TABLE TigerposCatalogCart (
    PurchaseGuid CHAR(36) NOT NULL PRIMARY KEY,
    ShopCode VARCHAR(20) NULL,
    DeliveryGuid CHAR(36) NULL,
    Time DATETIME NULL,
    Qty INT NULL,
    Amount DECIMAL(18,2) NULL,
    OrignAmount DECIMAL(18,2) NULL,
    Gift VARCHAR(256) NULL
);

CREATE TABLE TigerposCatalogCartData (
    PurchaseGuid CHAR(36) NOT NULL,
    ProductID VARCHAR(20) NOT NULL,
    Qty INT NULL,
    Price DECIMAL(18,2) NULL,
    OPrice DECIMAL(18,2) NULL,
    PRIMARY KEY (PurchaseGuid, ProductID)
);
