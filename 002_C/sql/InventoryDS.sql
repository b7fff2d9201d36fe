-- InventoryDS: the system inventory by location, quantities kept back per SKU, shop and distribution-center stock.
CREATE TABLE TigerSystemInventory (
    SKU VARCHAR(20) NOT NULL,
    MarketID VARCHAR(10) NOT NULL,
    Location VARCHAR(20) NOT NULL,
    OnHand INT NULL,
    Reserved INT NULL,
    PRIMARY KEY (SKU, MarketID, Location)
);

CREATE TABLE KeepInventory (
    Sku VARCHAR(20) NOT NULL,
    Type INT NOT NULL,
    Value INT NULL,
    PRIMARY KEY (Sku, Type)
);

CREATE TABLE ShopInventory (
    ShopID VARCHAR(20) NOT NULL,
    ShopName VARCHAR(100) NULL,
    CityID INT NULL,
    Skun VARCHAR(20) NOT NULL,
    Qty INT NULL,
    PRIMARY KEY (ShopID, Skun)
);

CREATE TABLE InventoryDS_factCenterReferencedInventory (
    SKU VARCHAR(20) NOT NULL,
    CenterID VARCHAR(20) NOT NULL,
    Qty INT NULL,
    PRIMARY KEY (SKU, CenterID)
);
