-- MemberADDS: member advertising, the members' bills and the bill statuses

CREATE TABLE AD (
    ADID INT NOT NULL,
    BrandID VARCHAR(20) NOT NULL,
    MarketID VARCHAR(10) NOT NULL,
    Title VARCHAR(200),
    ImageURL VARCHAR(300),
    LinkURL VARCHAR(300),
    Sequence INT,
    PRIMARY KEY (ADID)
);

CREATE TABLE BillStatus (
    BrandID VARCHAR(20) NOT NULL,
    MarketID VARCHAR(10) NOT NULL,
    StatusID VARCHAR(1) NOT NULL,
    Name VARCHAR(100),
    PRIMARY KEY (BrandID, MarketID, StatusID)
);

CREATE TABLE MemberADBill (
    BillID INT NOT NULL AUTO_INCREMENT,
    BrandID VARCHAR(20),
    MarketID VARCHAR(10),
    CustomerGUID CHAR(36),
    Date DATETIME,
    Amount DECIMAL(18,2),
    ReceiverGUID CHAR(36),
    BillNo VARCHAR(50),
    Remark VARCHAR(500),
    StatusID VARCHAR(1),
    PRIMARY KEY (BillID),
    KEY IX_MemberADBill_Customer (CustomerGUID)
);
