-- QQDaimondDS: QQ diamonds that can be got, the records of getting them (keys), game search words, mobile registration

CREATE TABLE DiamondMaster (
    DiamondID INT NOT NULL,
    Name VARCHAR(200),
    TypeID INT,
    IsFree TINYINT(1),
    StartDate DATETIME,
    EndDate DATETIME,
    Qty INT,
    PRIMARY KEY (DiamondID)
);

CREATE TABLE GetDiamondRecord (
    KeyID CHAR(36) NOT NULL,
    DiamondID INT NOT NULL,
    RefType INT NOT NULL,
    RefKey VARCHAR(100) NOT NULL,
    QQID VARCHAR(20),
    EShopID CHAR(36),
    IPAddress VARCHAR(50),
    CreateDate DATETIME,
    SubmitDate DATETIME,
    PRIMARY KEY (KeyID),
    UNIQUE KEY UX_GetDiamondRecord_Ref (DiamondID, RefType, RefKey)
);

CREATE TABLE QQDiamondSearch (
    SearchKey VARCHAR(100) NOT NULL,
    Title VARCHAR(200),
    URL VARCHAR(300),
    Sequence INT,
    PRIMARY KEY (SearchKey)
);

CREATE TABLE RegisterMobile (
    Mobile VARCHAR(20) NOT NULL,
    MachineID CHAR(36),
    IPAddress VARCHAR(50),
    RegisterDate DATETIME,
    PRIMARY KEY (Mobile)
);
