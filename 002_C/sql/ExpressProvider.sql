-- ExpressProvider: the express companies of a market and their shipping costs by province and customer type (R, W, P).
CREATE TABLE ExpressProvider (
    ProviderID INT NOT NULL PRIMARY KEY,
    MarketID VARCHAR(10) NULL,
    ProviderName VARCHAR(100) NULL,
    Sort INT NULL
);

CREATE TABLE ShippingCost (
    ProvinceID INT NOT NULL,
    ProviderID INT NOT NULL,
    RetailOrWholeSale VARCHAR(1) NOT NULL,
    BaseCostByAmount DECIMAL(18,2) NULL,
    AdditionCostByAmount DECIMAL(18,2) NULL,
    BelowAmount DECIMAL(18,2) NULL,
    BelowAmountCost DECIMAL(18,2) NULL,
    MarketID VARCHAR(10) NOT NULL DEFAULT '',
    LevelID VARCHAR(20) NOT NULL DEFAULT '',
    PRIMARY KEY (ProvinceID, ProviderID, RetailOrWholeSale)
);
