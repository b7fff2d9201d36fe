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

-- The office's cached data: serialized DataSets or tables under a key, read by EShopOffice_LoadCacheData
-- (ProductManager.GetPreviewDataFromDB / GetPreviewCategory, through DBClient as "EShopOffice_LoadCacheData @key").
CREATE TABLE EShopOfficeCacheData (
    CacheKey VARCHAR(200) NOT NULL PRIMARY KEY,
    Data LONGBLOB,
    UpdateTime DATETIME
);

-- 取办公室缓存的数据 (一个值: 序列化后的数据; 没有时无行)
CREATE PROCEDURE EShopOffice_LoadCacheData(IN pKey VARCHAR(200))
    SELECT Data FROM EShopOfficeCacheData WHERE CacheKey = pKey;

-- 款式所在的网店类别 (ProductManager.searchGapCatgByStyle, "eo_GetGAPCatg 'style'")
CREATE PROCEDURE eo_GetGAPCatg(IN pStyle VARCHAR(20))
    SELECT p.CategoryID, c.`Name`, c.ParentCategoryID, p.MarketID, p.Sequence
    FROM ProductCategoryInEshop p LEFT JOIN Category c ON c.CategoryID = p.CategoryID
    WHERE p.StyleID = pStyle
    ORDER BY p.CategoryID;

-- 款式查询: 条码 (商品编号或条码) 所属款式在所有门店的库存, 查询的门店排在最前
-- (FormReceiveTransferController.StyleEnquiry, "es_StyleEnquiry" with @pcshop, @pcskun)
CREATE PROCEDURE es_StyleEnquiry(IN pcshop VARCHAR(20), IN pcskun VARCHAR(200))
    SELECT i.ShopID, i.ShopName, k.StyleID, k.ColorID, k.SizeID, i.Skun, i.Qty
    FROM ShopInventory i
    JOIN ProductSkun k ON k.ProductID = i.Skun
    WHERE k.StyleID = (SELECT s.StyleID FROM ProductSkun s WHERE s.ProductID = TRIM(pcskun) OR s.Barcode = TRIM(pcskun) LIMIT 1)
      AND IFNULL(i.Qty, 0) <> 0
    ORDER BY i.ShopID <> TRIM(pcshop), i.ShopID, k.ColorID, k.SizeID;

-- 调整单的店铺: 中国市场未撤销的门店 (FormReceiveTransferController.GetCNTGRShop, "es_GetCNTGRShop")
CREATE PROCEDURE es_GetCNTGRShop()
    SELECT ShopID, LocalName FROM ShopDS_Shop
    WHERE MarketID = 'CN' AND IFNULL(IsCancel, 0) = 0
    ORDER BY ShopID;
