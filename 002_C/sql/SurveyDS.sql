-- SurveyDS: 调查与其问卷结果的对应.

CREATE TABLE OnlineReceptionSurvey (
    QuestionnaireResultGUID CHAR(36) NOT NULL PRIMARY KEY,
    CommunicationGUID CHAR(36),
    OperatorID INT,
    Choice INT,
    Date DATETIME
);

CREATE TABLE OrderCheckOutSurvey (
    QuestionnaireResultGUID CHAR(36) NOT NULL PRIMARY KEY,
    OrderID VARCHAR(30),
    CustomerGUID CHAR(36)
);

CREATE TABLE OrderInvoice (
    OrderID VARCHAR(30) NOT NULL,
    TransactionDate DATETIME NOT NULL,
    Shop VARCHAR(10) NOT NULL,
    Crid VARCHAR(10) NOT NULL,
    Invoice INT NOT NULL,
    PRIMARY KEY (OrderID, TransactionDate, Shop, Crid, Invoice)
);

CREATE TABLE ProductQualitySurvey (
    Shop VARCHAR(10) NOT NULL,
    TransactionDate DATETIME NOT NULL,
    Crid VARCHAR(10) NOT NULL,
    Invoice INT NOT NULL,
    Style VARCHAR(20) NOT NULL,
    QuestionnaireResultGUID CHAR(36),
    CustomerGUID CHAR(36),
    PRIMARY KEY (Shop, TransactionDate, Crid, Invoice, Style)
);

CREATE TABLE QuestionnairePurpose (
    QuestionnairePurposeID VARCHAR(20) NOT NULL,
    MarketID VARCHAR(10) NOT NULL,
    QuestionnaireFormID CHAR(36) NOT NULL,
    BonusValue DECIMAL(18,2),
    PRIMARY KEY (QuestionnairePurposeID, MarketID, QuestionnaireFormID)
);

CREATE TABLE ShoppingExperienceSurvey (
    TransactionDate DATETIME NOT NULL,
    Shop VARCHAR(10) NOT NULL,
    Crid VARCHAR(10) NOT NULL,
    Invoice INT NOT NULL,
    QuestionnaireResultGUID CHAR(36),
    CustomerGUID CHAR(36),
    PRIMARY KEY (TransactionDate, Shop, Crid, Invoice)
);

-- Open surveys: questionnaires that a customer filled in outside a transaction or order (SurveyLogicManager.SaveOpenSurvey).
CREATE TABLE OpenSurvey (
    QuestionnaireResultGUID CHAR(36) NOT NULL PRIMARY KEY,
    QuestionnaireGUID CHAR(36),
    CustomerGUID CHAR(36),
    Date DATETIME
);
