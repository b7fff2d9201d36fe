-- OrderDS: orders (header, detail, bill, properties), their options (pay methods, boxes, cards, statuses), cash balance and logs.
CREATE TABLE OrderHeader (
    OrderID VARCHAR(20) NOT NULL PRIMARY KEY,
    CustomerGUID CHAR(36) NULL,
    UserEMail VARCHAR(256) NULL,
    Status VARCHAR(1) NULL,
    CreateDateTime DATETIME NULL,
    PaymentDateTime DATETIME NULL,
    GoodsReceiverGUID CHAR(36) NULL,
    BillReceiverGUID CHAR(36) NULL,
    ExpressProviderID INT NULL,
    BoxID VARCHAR(20) NULL,
    CardID VARCHAR(20) NULL,
    GiftMessage TEXT NULL,
    StockOutOperation VARCHAR(10) NULL,
    OrderCameForm VARCHAR(256) NULL,
    WWSCardNo VARCHAR(50) NULL,
    WWSApplicationFormGUID CHAR(36) NULL
);

-- one line per product, type (G goods, B ...) and sale or return
CREATE TABLE OrderDetail (
    OrderID VARCHAR(20) NOT NULL,
    ProductID VARCHAR(20) NOT NULL,
    Type VARCHAR(1) NOT NULL,
    SaleOrReturn VARCHAR(1) NOT NULL,
    Qty INT NULL,
    OriginPrice DECIMAL(18,2) NULL,
    NewPrice DECIMAL(18,2) NULL,
    FinialPrice DECIMAL(18,2) NULL,
    PackagePrice DECIMAL(18,2) NULL,
    SubTotalAmount DECIMAL(18,2) NULL,
    AlipayAmount DECIMAL(18,2) NULL,
    UnitPoint DECIMAL(18,2) NULL,
    SubTotalPoint DECIMAL(18,2) NULL,
    PromotionID VARCHAR(50) NULL,
    MemberDiscountEnable VARCHAR(1) NULL,
    ShipID VARCHAR(10) NULL,
    Brand VARCHAR(10) NULL,
    Market VARCHAR(10) NULL,
    PRIMARY KEY (OrderID, ProductID, Type, SaleOrReturn)
);

CREATE TABLE Bill (
    OrderID VARCHAR(20) NOT NULL PRIMARY KEY,
    PayMethodID VARCHAR(10) NULL,
    BillTotalAmount DECIMAL(18,2) NULL,
    BillTotalPoints DECIMAL(18,2) NULL,
    ShippingCost DECIMAL(18,2) NULL,
    BoxCost DECIMAL(18,2) NULL,
    CardCost DECIMAL(18,2) NULL,
    OtherCost DECIMAL(18,2) NULL,
    CouponAmount DECIMAL(18,2) NULL,
    CouponPointValue DECIMAL(18,2) NULL,
    CouponPointAmount DECIMAL(18,2) NULL
);

-- the order's properties by key (CFROM, PROMO, USBRT, BIRTH ...)
CREATE TABLE OrderProperty (
    OrderID VARCHAR(20) NOT NULL,
    `Key` VARCHAR(10) NOT NULL,
    Value VARCHAR(256) NULL,
    PRIMARY KEY (OrderID, `Key`)
);

CREATE TABLE OrderStatus (
    Status VARCHAR(1) NOT NULL PRIMARY KEY,
    Description VARCHAR(100) NULL
);

CREATE TABLE PayMethod (
    PayMethodID VARCHAR(10) NOT NULL PRIMARY KEY,
    Name VARCHAR(100) NULL,
    Sort INT NULL,
    Cancel VARCHAR(1) NULL,
    PaymentBit INT NULL,
    ChargeCost DECIMAL(18,2) NULL,
    RetailCharge DECIMAL(18,2) NULL,
    WholeSaleCharge DECIMAL(18,2) NULL,
    PromotionCharge DECIMAL(18,2) NULL
);

CREATE TABLE Boxes (
    BoxID VARCHAR(20) NOT NULL PRIMARY KEY,
    Name VARCHAR(100) NULL,
    Price DECIMAL(18,2) NULL
);

CREATE TABLE Cards (
    CardID VARCHAR(20) NOT NULL PRIMARY KEY,
    Name VARCHAR(100) NULL,
    Price DECIMAL(18,2) NULL
);

-- the cash balance: one head per transaction, its lines (Type ORD, PAY, OSD, CAH, RJT, FIL)
CREATE TABLE CashBalanceHead (
    TxntID VARCHAR(20) NOT NULL PRIMARY KEY,
    CustomerGUID CHAR(36) NULL,
    Status VARCHAR(1) NULL,
    OrderID VARCHAR(20) NULL,
    NewOrderID VARCHAR(20) NULL,
    CreateDate DATETIME NULL
);

CREATE TABLE CashBalanceDetail (
    TxntID VARCHAR(20) NOT NULL,
    Type VARCHAR(3) NULL,
    OrderID VARCHAR(20) NULL,
    ProductID VARCHAR(20) NULL,
    Qty INT NULL,
    Amount DECIMAL(18,2) NULL,
    TtlAmount DECIMAL(18,2) NULL,
    Remark VARCHAR(256) NULL,
    KEY (TxntID)
);

CREATE TABLE OrderReason (
    ReasonID BIGINT NOT NULL PRIMARY KEY,
    Premium VARCHAR(1) NULL,
    Promotion VARCHAR(1) NULL,
    Member VARCHAR(1) NULL,
    Birthday VARCHAR(1) NULL,
    Package VARCHAR(1) NULL,
    PremiumGuid CHAR(36) NULL,
    PromotionID VARCHAR(50) NULL
);

CREATE TABLE ProcessLog (
    MarketID VARCHAR(10) NULL,
    BrandID VARCHAR(10) NULL,
    OrderID VARCHAR(20) NULL,
    Content TEXT NULL,
    Operator VARCHAR(50) NULL,
    IsShow VARCHAR(1) NULL,
    CreateDate DATETIME NULL,
    KEY (OrderID)
);

CREATE TABLE OrderProcessInfo (
    OrderID VARCHAR(20) NULL,
    step INT NULL,
    info VARCHAR(256) NULL,
    date DATETIME NULL,
    KEY (OrderID)
);

CREATE TABLE OrderPicking (
    OrderID VARCHAR(20) NULL,
    ProductID VARCHAR(20) NULL,
    Location VARCHAR(20) NULL,
    Qty INT NULL,
    PickedQty INT NULL
);

CREATE TABLE OrderBatch (
    OrderID VARCHAR(20) NULL,
    BatchID VARCHAR(20) NULL
);

CREATE TABLE es_office_order_conShow1 (
    OrderID VARCHAR(20) NULL,
    ConsolidateID VARCHAR(20) NULL,
    Location VARCHAR(20) NULL,
    Status VARCHAR(1) NULL
);

-- orders that used the birthday discount (property BIRTH = Y), cancelled ones (X) left out
CREATE VIEW BirthDayOrders AS
    SELECT h.OrderID, h.CustomerGUID, h.CreateDateTime
    FROM OrderHeader h JOIN OrderProperty p ON p.OrderID = h.OrderID AND p.`Key` = 'BIRTH' AND p.Value = 'Y'
    WHERE IFNULL(h.Status, '') <> 'X';

DELIMITER //

-- after an order is generated: it waits for confirmation (status B) and keeps the WWS card number;
-- an order without an account gets one (login: the WWS card, else the e-mail, else the order id; a 6-digit password).
-- returns 'login&password' (the password is empty for an account that was there), '' for an unknown order; the market is not used
CREATE PROCEDURE es_order_AfterGenOrder(psOrderID VARCHAR(20), psWWSID VARCHAR(50), psMarket VARCHAR(10))
BEGIN
    DECLARE sCustomer VARCHAR(40) DEFAULT NULL;
    DECLARE sEmail VARCHAR(256) DEFAULT NULL;
    DECLARE sUser VARCHAR(256) DEFAULT NULL;
    DECLARE sPassword VARCHAR(10) DEFAULT '';
    DECLARE sWWS VARCHAR(50) DEFAULT IF(UPPER(IFNULL(psWWSID, '')) IN ('', 'NO'), '', psWWSID);
    IF NOT EXISTS (SELECT 1 FROM OrderHeader WHERE OrderID = psOrderID) THEN
        SELECT '';
    ELSE
    UPDATE OrderHeader SET Status = 'B', WWSCardNo = IF(sWWS = '', WWSCardNo, sWWS) WHERE OrderID = psOrderID;
    SELECT CAST(CustomerGUID AS CHAR(40)), UserEMail INTO sCustomer, sEmail FROM OrderHeader WHERE OrderID = psOrderID;
    SELECT UserName INTO sUser FROM uid_user WHERE UIDGuid = sCustomer;
    IF sUser IS NULL THEN
        SET sUser = COALESCE(NULLIF(sWWS, ''), NULLIF(sEmail, ''), psOrderID);
        IF EXISTS (SELECT 1 FROM uid_user WHERE UserName = sUser) THEN
            SELECT CAST(UIDGuid AS CHAR(40)) INTO sCustomer FROM uid_user WHERE UserName = sUser;
        ELSE
            SET sCustomer = UUID(), sPassword = LPAD(FLOOR(RAND() * 1000000), 6, '0');
            INSERT INTO uid_user (UIDGuid, UserName, Password, CreateDate) VALUES (sCustomer, sUser, sPassword, NOW());
        END IF;
        UPDATE OrderHeader SET CustomerGUID = sCustomer WHERE OrderID = psOrderID;
    END IF;
    SELECT CONCAT(sUser, '&', sPassword);
    END IF;
END //

DELIMITER ;

-- the last order number given out per order-id prefix (brand + market + kind)
CREATE TABLE OrderIDSequence (
    Prefix VARCHAR(10) NOT NULL PRIMARY KEY,
    LastNo BIGINT NOT NULL
);
