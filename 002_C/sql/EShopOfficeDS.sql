-- EShopOfficeDS: 网店办公室 (调拨单的收发、订单拣货、拣货位置、合并码、集货请求).
-- OrderPickingStatus has no table: its adapter computes it from LocationStatus, OrderDetail (OrderDS) and EShopOrderPickingLog.

CREATE TABLE ConsolidateRequest (
    TransferID VARCHAR(20) NOT NULL,
    ProductID VARCHAR(20) NOT NULL,
    Reference VARCHAR(30) NOT NULL,
    PRIMARY KEY (TransferID, ProductID, Reference)
);

CREATE TABLE EShopCon (
    esshop VARCHAR(10) NOT NULL,
    estwot VARCHAR(20) NOT NULL,
    PRIMARY KEY (esshop, estwot)
);

CREATE TABLE EShopOrderPickingLog (
    OrderID VARCHAR(30) NOT NULL,
    Sequence SMALLINT NOT NULL,
    ProductID VARCHAR(20),
    Qty INT,
    TransferFromShop VARCHAR(10),
    TransferID VARCHAR(20),
    CreateDate DATETIME,
    PRIMARY KEY (OrderID, Sequence),
    KEY IX_EShopOrderPickingLog_Transfer (TransferFromShop, TransferID)
);

CREATE TABLE EShopOrderReuest (
    tsshop VARCHAR(10) NOT NULL,
    tsskun VARCHAR(20) NOT NULL,
    tsssku VARCHAR(20),
    tsrequ INT,
    tsconf INT,
    tsonhd INT,
    tsintr INT,
    tspric DECIMAL(18,2),
    tsnpri DECIMAL(18,2),
    tstsal INT,
    tsoper VARCHAR(20),
    tstxnt VARCHAR(20) NOT NULL,
    PRIMARY KEY (tsshop, tstxnt, tsskun)
);

CREATE TABLE EShopTransferIn (
    EShopID VARCHAR(10) NOT NULL,
    TransferID VARCHAR(20) NOT NULL,
    FromShop VARCHAR(10),
    OutUpdate VARCHAR(1),
    ConfirmUpdate VARCHAR(1),
    OutDate DATETIME,
    ConfirmDate DATETIME,
    PRIMARY KEY (EShopID, TransferID)
);

CREATE TABLE EShopTransferInDetails (
    EShopID VARCHAR(10) NOT NULL,
    TransferID VARCHAR(20) NOT NULL,
    Carton VARCHAR(20) NOT NULL,
    ProductID VARCHAR(20) NOT NULL,
    OutQty INT,
    ConfirmQty INT,
    Cost DECIMAL(18,2),
    Discount DECIMAL(18,2),
    PRIMARY KEY (EShopID, TransferID, Carton, ProductID)
);

CREATE TABLE EShopTransferOut (
    Shop VARCHAR(10) NOT NULL,
    TransferID VARCHAR(20) NOT NULL,
    ToShop VARCHAR(20),
    Reference VARCHAR(50),
    CreateDate DATETIME,
    PRIMARY KEY (Shop, TransferID)
);

CREATE TABLE EShopTransferOutDetails (
    Shop VARCHAR(10) NOT NULL,
    TransferID VARCHAR(20) NOT NULL,
    Carton VARCHAR(20) NOT NULL,
    ProductID VARCHAR(20) NOT NULL,
    OutQty INT,
    InQty INT,
    Cost DECIMAL(18,2),
    PRIMARY KEY (Shop, TransferID, Carton, ProductID)
);

CREATE TABLE InventoryConsolidationShop (
    shop VARCHAR(10) NOT NULL PRIMARY KEY
);

CREATE TABLE LocationStatus (
    Location VARCHAR(20) NOT NULL PRIMARY KEY,
    OrderID VARCHAR(30),
    Status VARCHAR(1),
    CreateDate DATETIME
);

CREATE TABLE MergeCode (
    ProductID VARCHAR(20) NOT NULL PRIMARY KEY,
    NewProductID VARCHAR(20)
);

CREATE TABLE PickingDump (
    Sequence CHAR(36) NOT NULL PRIMARY KEY,
    MachineName VARCHAR(50),
    TransferFromShop VARCHAR(10),
    TransferID VARCHAR(20),
    ProductID VARCHAR(20),
    Qty INT,
    ScanTime DATETIME
);

CREATE TABLE ProductLocation (
    Shop VARCHAR(10) NOT NULL,
    ProductID VARCHAR(20) NOT NULL,
    Location VARCHAR(20) NOT NULL,
    PRIMARY KEY (Shop, ProductID, Location)
);

CREATE TABLE TransferShop (
    shop VARCHAR(10) NOT NULL,
    StyleID VARCHAR(20) NOT NULL,
    ColorID VARCHAR(10) NOT NULL,
    SizeID VARCHAR(10) NOT NULL,
    Qty INT,
    PRIMARY KEY (shop, StyleID, ColorID, SizeID)
);

CREATE TABLE WareHouseHold (
    WareHouseID VARCHAR(10) NOT NULL,
    HoldType INT,
    HoldReference VARCHAR(30) NOT NULL,
    ProductID VARCHAR(20) NOT NULL,
    HoldQty INT,
    OrderTime DATETIME,
    PRIMARY KEY (WareHouseID, HoldReference, ProductID)
);

CREATE TABLE WareHouseTransferOut (
    WareHouseID VARCHAR(10) NOT NULL,
    TransferID VARCHAR(20) NOT NULL,
    ToShop VARCHAR(10),
    OutUpdate VARCHAR(1),
    ConfirmUpdate VARCHAR(1),
    OutDate DATETIME,
    ConfirmDate DATETIME,
    PRIMARY KEY (WareHouseID, TransferID)
);

CREATE TABLE WareHouseTransferOutDetails (
    WareHouseID VARCHAR(10) NOT NULL,
    TransferID VARCHAR(20) NOT NULL,
    Carton VARCHAR(20) NOT NULL,
    ProductID VARCHAR(20) NOT NULL,
    OutQty INT,
    ConfirmQty INT,
    Cost DECIMAL(18,2),
    PRIMARY KEY (WareHouseID, TransferID, Carton, ProductID)
);
