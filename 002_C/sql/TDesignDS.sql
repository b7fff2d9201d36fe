-- TDesignDS: the design column and community (topics, designs/critiques and their rates, slogans, watches,
-- life photos, shop photos, comments, audits, sort indexes, the ME tee post).
-- An object is published when its Status is not X and its ObjectAudit row has Passed = 'Y'.
-- TopicProperty holds key/value properties of any object: CMAKT = its market, TAB = the tab (column) it shows in.

CREATE TABLE AuditRejectOption (
    OptionID INT NOT NULL PRIMARY KEY,
    Description VARCHAR(200)
);

CREATE TABLE DesignCampaign (
    ID INT NOT NULL PRIMARY KEY,
    MarketID VARCHAR(10),
    CampaignType VARCHAR(1),          -- B design, O slogan
    Description VARCHAR(200),
    StartDate DATETIME,
    EndDate DATETIME,
    ScoreDate INT                     -- days of rating after a design passes its audit
);

CREATE TABLE Design (
    DesignGuid CHAR(36) NOT NULL PRIMARY KEY,
    DesignNumber VARCHAR(30),
    ParentDesgin CHAR(36),
    Title VARCHAR(200),
    Description TEXT,
    AuthorGUID CHAR(36),
    AgentGuid CHAR(36),
    CritiqueOrDesign VARCHAR(1),      -- C critique, D design
    CreateDate DATETIME,
    DesignCampaignID INT,
    Sort INT,
    Status VARCHAR(1),                -- A new, B submitted, X deleted
    MarketID VARCHAR(10),
    KEY IX_Design_Number (DesignNumber)
);

CREATE TABLE DesignWinner (
    ID INT NOT NULL,                  -- the campaign
    ObjectID CHAR(36) NOT NULL,       -- the design
    AutherID CHAR(36),
    Date DATETIME,
    IsWinner VARCHAR(1),
    Prize VARCHAR(100),
    PRIMARY KEY (ID, ObjectID)
);

CREATE TABLE MEPostIP (
    ObjectID CHAR(36) NOT NULL PRIMARY KEY,
    TypeID VARCHAR(10),
    CustID CHAR(36),
    MachineID CHAR(36),
    IP VARCHAR(50),
    CityID INT,
    MarketID VARCHAR(10),
    CreateDate DATETIME
);

CREATE TABLE METeeStyleCode (
    DesignID CHAR(36) NOT NULL,
    Style VARCHAR(20) NOT NULL,
    Color VARCHAR(10) NOT NULL,
    StyleCode VARCHAR(50),
    PRIMARY KEY (DesignID, Style, Color)
);

CREATE TABLE ObjectAudit (
    ReferenceObjectGuid CHAR(36) NOT NULL PRIMARY KEY,
    ReferenceObjectType VARCHAR(1),   -- A critique, B design, C topic, D comment, G life photo, H portrait, O slogan, P page survey, S shop photo
    CreateDate DATETIME,
    Passed VARCHAR(1),
    Operator VARCHAR(50),
    RejectOptionID INT,
    AuditDate DATETIME
);

CREATE TABLE ObjectComment (
    CommentGuid CHAR(36) NOT NULL PRIMARY KEY,
    ReferenceObjectGuid CHAR(36),
    ReferenceObjectType VARCHAR(1),
    Content TEXT,
    Author CHAR(36),
    CreateDate DATETIME,
    Cancel VARCHAR(1),
    KEY IX_ObjectComment_Object (ReferenceObjectGuid)
);

CREATE TABLE ObjectRate (
    RateGuid CHAR(36) NOT NULL PRIMARY KEY,
    ReferenceObjectGuid CHAR(36),
    ReferenceObjectType VARCHAR(1),
    ReferenceStyleID VARCHAR(20),
    CustomerGuid CHAR(36),
    MachineGuid CHAR(36),
    CreateDate DATETIME,
    Rate INT,                         -- the bits (RateOption.RateBit) of the chosen options
    KEY IX_ObjectRate_Object (ReferenceObjectGuid)
);

CREATE TABLE ObjectSortIndex (
    ObjectID CHAR(36) NOT NULL PRIMARY KEY,
    `Index` INT,
    Value INT,
    AddDate INT                       -- days added to the object's sort date
);

CREATE TABLE ObjectSeries (           -- the series of an item of the everything list
    ObjectID CHAR(36) NOT NULL PRIMARY KEY,
    SeriesID CHAR(36) NOT NULL
);

CREATE TABLE RateOption (
    OptionID INT NOT NULL PRIMARY KEY,
    ObjectType VARCHAR(1),
    NameLKey VARCHAR(100),
    RateBit INT,
    ScoreValue INT,
    SingleOrMulti VARCHAR(1)          -- S single (a score), M multi
);

CREATE TABLE TDesignDS_Shop (
    MarketID VARCHAR(10) NOT NULL,
    ShopID VARCHAR(20) NOT NULL,
    ShopGuid CHAR(36),
    ShopName VARCHAR(100),
    PRIMARY KEY (MarketID, ShopID)
);

CREATE TABLE ShopPhoto (
    ShopPhotoGuid CHAR(36) NOT NULL PRIMARY KEY,
    ShopID VARCHAR(20),
    AuthorGUID CHAR(36),
    CreateDate DATETIME,
    Status VARCHAR(1),
    Selected VARCHAR(1),
    Title VARCHAR(200),
    Description TEXT
);

CREATE TABLE Slogan (
    SloganID CHAR(36) NOT NULL PRIMARY KEY,
    Description VARCHAR(500),
    DescDetail TEXT,
    Author CHAR(36),
    CampaignID INT,
    State VARCHAR(1),
    CreateDate DATETIME
);

CREATE TABLE StyleLifePhoto (
    LifePhotoGuid CHAR(36) NOT NULL PRIMARY KEY,
    StyleID VARCHAR(20),
    ColorID VARCHAR(10),
    NewStyleID VARCHAR(20),
    AuthorGUID CHAR(36),
    CreateDate DATETIME,
    Status VARCHAR(1),
    Selected VARCHAR(1),
    Title VARCHAR(200),
    Description TEXT,
    StyleGroupID CHAR(36)
);

CREATE TABLE StyleWatchRef (
    ReferenceObjectGuid CHAR(36) NOT NULL PRIMARY KEY,
    Style VARCHAR(20),
    Color VARCHAR(10),
    KEY IX_StyleWatchRef_Style (Style, Color)
);

CREATE TABLE TopicCategory (
    TopicCategoryID INT NOT NULL PRIMARY KEY,
    Name VARCHAR(100)
);

CREATE TABLE TopicPost (
    TopicPostGuid CHAR(36) NOT NULL PRIMARY KEY,
    Subject VARCHAR(200),
    Content TEXT,
    TopicCategoryID INT,
    ReferenceStyle VARCHAR(20),
    Author CHAR(36),
    CreateDate DATETIME,
    Status VARCHAR(1),
    Selected VARCHAR(1)
);

CREATE TABLE TopicProperty (
    TopicGuid CHAR(36) NOT NULL,
    `Key` VARCHAR(20) NOT NULL,
    Value VARCHAR(200),
    PRIMARY KEY (TopicGuid, `Key`)
);

CREATE TABLE Watch (
    ReferenceObjectGuid CHAR(36) NOT NULL,
    CustomerGuid CHAR(36) NOT NULL,
    ReferenceObjectType VARCHAR(1),
    CreateDate DATETIME,
    Cancel VARCHAR(1),
    PRIMARY KEY (ReferenceObjectGuid, CustomerGuid),
    KEY IX_Watch_Customer (CustomerGuid)
);
