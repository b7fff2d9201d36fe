-- SalesTransactionDS: 门店的销售交易.

CREATE TABLE SalesTransaction (
    TransactionDate DATETIME NOT NULL,
    Shop VARCHAR(10) NOT NULL,
    Crid VARCHAR(10) NOT NULL,
    Invoice INT NOT NULL,
    TransactionTime DATETIME,
    ShopAssistantEmployeeID VARCHAR(20),
    TotalQty INT,
    Amount DECIMAL(18,2),
    WWSCardID VARCHAR(30),
    PRIMARY KEY (TransactionDate, Shop, Crid, Invoice)
);

CREATE TABLE SalesTransactionDetails (
    TransactionDate DATETIME NOT NULL,
    Shop VARCHAR(10) NOT NULL,
    Crid VARCHAR(10) NOT NULL,
    Invoice INT NOT NULL,
    Sequence INT NOT NULL,
    ProductID VARCHAR(20),
    Qty INT,
    SalePric DECIMAL(18,2),
    SubTotal DECIMAL(18,2),
    Discount DECIMAL(18,2),
    SaleOrReturn VARCHAR(1),
    PromotionID VARCHAR(20),
    PRIMARY KEY (TransactionDate, Shop, Crid, Invoice, Sequence)
);

CREATE TABLE SalesTransactionProperty (
    TransactionDate DATETIME NOT NULL,
    Shop VARCHAR(10) NOT NULL,
    Crid VARCHAR(10) NOT NULL,
    Invoice INT NOT NULL,
    `Key` VARCHAR(20) NOT NULL,
    Value VARCHAR(200),
    PRIMARY KEY (TransactionDate, Shop, Crid, Invoice, `Key`)
);
