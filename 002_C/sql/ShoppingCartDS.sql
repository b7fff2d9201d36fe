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

-- the cart's check before checkout (SCShoppingCartController.GetShoppingCartCheckResult): 1 when a goods line
-- (G, X) of the browser's cart is short of stock (on hand below its quantity), else 0; the customer is not used
DELIMITER //
CREATE PROCEDURE Entity_ShoppingCartDS_Check(psBrandID VARCHAR(10), psMarketID VARCHAR(10), psMachineGUID VARCHAR(40), psCustomerGUID VARCHAR(40))
BEGIN
    DECLARE nShort INT DEFAULT 0;
    SELECT COUNT(*) INTO nShort FROM ShoppingCart c
        LEFT JOIN ProductOnhand o ON o.MarketID = c.MarketID AND CONCAT(o.StyleID, o.ColorID, o.SizeID) = c.ProductID
        WHERE c.MachineGUID = psMachineGUID AND c.MarketID = psMarketID AND c.Type IN ('G', 'X') AND IFNULL(c.Cancel, '') <> 'X' AND IFNULL(o.Onhand, 0) < c.Qty;
    SELECT IF(nShort > 0, 1, 0);
END //
DELIMITER ;
