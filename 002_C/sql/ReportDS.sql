-- ReportDS: 报表.
-- EShopSales holds one row per e-shop sales line; the adapters of EShopSales, EShopSalesByColor, EShopSalesBySku and FactSalesReason
-- total it (so those three have no table). RetailSales has no table: its adapter totals SalesTransactionDetails (SalesTransactionDS).

CREATE TABLE ReportDS_CategoryGroup (
    CategoryID VARCHAR(20) NOT NULL PRIMARY KEY,
    GroupName VARCHAR(100)
);

CREATE TABLE Cost (
    ProductID VARCHAR(20) NOT NULL PRIMARY KEY,
    Cost DECIMAL(18,2)
);

CREATE TABLE DimGoodsType (
    GoodsType VARCHAR(10) NOT NULL PRIMARY KEY,
    Description VARCHAR(100)
);

CREATE TABLE DimSalesReason (
    SalesReason VARCHAR(10) NOT NULL PRIMARY KEY,
    Description VARCHAR(100)
);

CREATE TABLE dimSalesChannel (
    SalesChannel VARCHAR(20) NOT NULL PRIMARY KEY,
    Description VARCHAR(100)
);

CREATE TABLE EShopSales (
    TranDate DATETIME NOT NULL,
    OrderID VARCHAR(30) NOT NULL,
    ProductID VARCHAR(20) NOT NULL,
    StyleID VARCHAR(20),
    ColorID VARCHAR(10),
    GoodsType VARCHAR(10),
    CustomerType INT,
    SalesReason VARCHAR(10),
    SalesChannel VARCHAR(20),
    Qty INT,
    Amount DECIMAL(18,2),
    PRIMARY KEY (OrderID, ProductID),
    KEY IX_EShopSales_TranDate (TranDate)
);

CREATE TABLE FactCenterReferencedInventory (
    CenterID VARCHAR(10) NOT NULL,
    ProductID VARCHAR(20) NOT NULL,
    Qty INT,
    PRIMARY KEY (CenterID, ProductID)
);

CREATE TABLE MEReport (
    FromObj VARCHAR(20) NOT NULL,
    FromMaster INT NOT NULL,
    ObjID CHAR(36) NOT NULL,
    Type VARCHAR(10) NOT NULL,
    Imformations TEXT,
    PRIMARY KEY (FromObj, FromMaster, ObjID, Type)
);

CREATE TABLE ObjectReport (
    eofobj VARCHAR(20) NOT NULL,
    eofmst INT NOT NULL,
    eotobj VARCHAR(20) NOT NULL,
    eotref INT NOT NULL,
    eoinfo TEXT,
    PRIMARY KEY (eofobj, eofmst, eotobj, eotref)
);

CREATE TABLE OutletStyles (
    StyleID VARCHAR(20) NOT NULL PRIMARY KEY,
    StyleName VARCHAR(100)
);

CREATE TABLE PhoneReceptionReport (
    ReceptionDate DATETIME NOT NULL,
    OperatorID INT NOT NULL,
    Calls INT,
    Minutes INT,
    PRIMARY KEY (ReceptionDate, OperatorID)
);

CREATE TABLE ProductInfo (
    ProductID VARCHAR(20) NOT NULL PRIMARY KEY,
    StyleID VARCHAR(20),
    ColorID VARCHAR(10),
    SizeID VARCHAR(10),
    ProductName VARCHAR(100),
    InStockDate DATETIME
);

CREATE TABLE RetailPrice (
    StyleID VARCHAR(20) NOT NULL PRIMARY KEY,
    RetailPrice DECIMAL(18,2)
);

CREATE TABLE StyleColorReport (
    FromObj VARCHAR(20) NOT NULL,
    FromMaster INT NOT NULL,
    StyleID VARCHAR(20) NOT NULL,
    ColorID VARCHAR(10) NOT NULL,
    Informations TEXT,
    PRIMARY KEY (FromObj, FromMaster, StyleID, ColorID)
);
