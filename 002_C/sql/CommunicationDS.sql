-- CommunicationDS: 客户沟通与在线接待.

CREATE TABLE Communication (
    CommunicationGuid CHAR(36) NOT NULL PRIMARY KEY,
    StatementGuid CHAR(36),
    Status VARCHAR(1),
    InReference VARCHAR(200),
    CreateTime DATETIME,
    Email VARCHAR(100),
    EmailStatus VARCHAR(10)
);

CREATE TABLE OnlineReception (
    CommunicationGuid CHAR(36) NOT NULL PRIMARY KEY,
    MachineGuid CHAR(36),
    CustomerIP VARCHAR(50),
    CustomerGuid CHAR(36),
    ResponseOperatorID SMALLINT,
    Date DATETIME,
    EnterTime DATETIME(3),
    ResponseTime DATETIME(3)
);

CREATE TABLE PurposeTag (
    CommunicationGuid CHAR(36) NOT NULL,
    TagID INT NOT NULL,
    PRIMARY KEY (CommunicationGuid, TagID)
);

CREATE TABLE StatmentChat (
    StatementGuid CHAR(36) NOT NULL,
    Time DATETIME(3) NOT NULL,
    `InOut` VARCHAR(1),
    OperatorID SMALLINT,
    Words TEXT,
    TransactionID CHAR(36) NOT NULL,
    PRIMARY KEY (StatementGuid, Time, TransactionID)
);

-- The communication that a statement belongs to (UCStatementController reads its InReference through DBClient).
CREATE PROCEDURE Entiyt_CommunicationDS_GetCommunicationByStatmentGuid(IN pStatementGuid CHAR(36))
    SELECT * FROM Communication WHERE StatementGuid = pStatementGuid;
