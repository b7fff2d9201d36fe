-- CustomerDS: 会员

-- 会员积分账户的交易 (种类、类型、数值)
CREATE TABLE AccountBalance (
    CustomerGUID CHAR(36),
    Kind VARCHAR(50),
    Type SMALLINT,
    Value DECIMAL(18,2),
    Reference VARCHAR(50),
    Market VARCHAR(50),
    TransactionDate DATETIME
);

-- 会员的收件簿: 收件人及其名称
CREATE TABLE AddressBook (
    CustomerGuid CHAR(36) NOT NULL,
    ReceiverGUID CHAR(36) NOT NULL,
    AddressBookName VARCHAR(50),
    CreateDate DATETIME,
    LastModifyDate DATETIME,
    PRIMARY KEY (CustomerGuid, ReceiverGUID)
);

-- 会员档案
CREATE TABLE Customer (
    CustomerGUID CHAR(36) NOT NULL,
    AddressID CHAR(36),
    ContactID CHAR(36),
    FirstName VARCHAR(50),
    MiddleName VARCHAR(50),
    LastName VARCHAR(50),
    NickName VARCHAR(50),
    Sex VARCHAR(50),
    TitleID VARCHAR(50),
    BirthDay DATETIME,
    CountryID VARCHAR(50),
    MarriageStateID VARCHAR(50),
    OccupationID VARCHAR(50),
    EducationID VARCHAR(50),
    MonthIncome INT,
    NumberOfChildren INT,
    Distance INT,
    IdentityCard VARCHAR(50),
    RefuseContact INT,
    Hobby INT,
    IsValid VARCHAR(50),
    PRIMARY KEY (CustomerGUID)
);

-- 会员电子币的使用记录
CREATE TABLE CustomerEMoneyHistory (
    CustomerGUID CHAR(36),
    BrandID VARCHAR(50),
    MarketID VARCHAR(50),
    TransactionDate DATETIME,
    Amount DECIMAL(18,2),
    Reference VARCHAR(50)
);

-- 会员在网店的状态 (锁定、支付宝)
CREATE TABLE CustomerInEshop (
    CustomerGUID CHAR(36) NOT NULL,
    SimplyID INT,
    `Lock` VARCHAR(50),
    IsAlipay VARCHAR(50),
    PRIMARY KEY (CustomerGUID)
);

-- 会员备忘录
CREATE TABLE CustomerRemark (
    CustomerGUID CHAR(36),
    Remark VARCHAR(500),
    CreateDate DATETIME
);

-- WWS 卡的关联号码
CREATE TABLE CustomerWWSCardLinks (
    WWSCardNo VARCHAR(50) NOT NULL,
    LinkType INT NOT NULL,
    LinkNumber VARCHAR(50),
    PRIMARY KEY (WWSCardNo, LinkType)
);

-- 会员的首张发票
CREATE TABLE FirstInvoice (
    CustomerGUID CHAR(36) NOT NULL,
    TransactionDate DATETIME,
    Shop VARCHAR(50),
    Crid VARCHAR(50),
    Invoice INT,
    PRIMARY KEY (CustomerGUID)
);

-- WWS 卡的个人密码
CREATE TABLE Individuation (
    WWSCardNo VARCHAR(50) NOT NULL,
    Password VARCHAR(50),
    PRIMARY KEY (WWSCardNo)
);

-- 会员级别: 折扣、付款方式、菜单级别
CREATE TABLE Level (
    LevelID VARCHAR(50) NOT NULL,
    MarketID VARCHAR(50) NOT NULL,
    BrandID VARCHAR(50) NOT NULL,
    LocalDescription VARCHAR(50),
    RetailOrWholeSale VARCHAR(50),
    WWSRegion VARCHAR(50),
    WWSLevel VARCHAR(50),
    DiscontInEShop INT,
    WWSDiscontInEShop INT,
    BirthdayDiscontInEShop INT,
    OutletDiscount INT,
    BackOrderExtraDiscount DECIMAL(18,2),
    MenuLevel INT,
    DefaultPayment INT,
    ShowDefaultPayment INT,
    Payments INT,
    PermitID INT,
    PRIMARY KEY (LevelID, MarketID, BrandID)
);

-- 会员站内信
CREATE TABLE MessageBox (
    CustomerGUID CHAR(36) NOT NULL,
    MessageSequenceGUID CHAR(36) NOT NULL,
    Status VARCHAR(50),
    CreateDate DATETIME,
    PRIMARY KEY (CustomerGUID, MessageSequenceGUID)
);

-- 联盟会员讯息 (标题、简述、内容的资源键)
CREATE TABLE MessageBox2 (
    CustomerGUID CHAR(36) NOT NULL,
    MsgID CHAR(36) NOT NULL,
    MsgType VARCHAR(50),
    Title VARCHAR(50),
    ShortDesc VARCHAR(50),
    Content VARCHAR(200),
    CreateDate DATETIME,
    ReadDate DATETIME,
    State VARCHAR(50),
    PRIMARY KEY (CustomerGUID, MsgID)
);

-- 会员的密码提示问题
CREATE TABLE PasswordQuestion (
    CustomerGUID CHAR(36) NOT NULL,
    Question VARCHAR(50),
    Answer VARCHAR(50),
    PRIMARY KEY (CustomerGUID)
);

-- 待激活的积分
CREATE TABLE PointsActivation (
    ActiveKey CHAR(36) NOT NULL,
    CustomerGUID CHAR(36),
    Kind VARCHAR(50),
    Type SMALLINT,
    Value DECIMAL(18,2),
    Reference VARCHAR(50),
    Market VARCHAR(50),
    TransactionDate DATETIME,
    Activation VARCHAR(50),
    PRIMARY KEY (ActiveKey)
);

-- 市场间积分的汇率
CREATE TABLE PointsExchangeRate (
    FromMarket VARCHAR(50) NOT NULL,
    ToMarket VARCHAR(50) NOT NULL,
    TransactionDate DATETIME NOT NULL,
    ExchangeRate DECIMAL(18,4),
    Multiply DECIMAL(18,4),
    PRIMARY KEY (FromMarket, ToMarket, TransactionDate)
);

-- 学校
CREATE TABLE SchoolMaster (
    SchoolID INT NOT NULL,
    SchoolName VARCHAR(50),
    PRIMARY KEY (SchoolID)
);

-- WWS 卡的购物记录
CREATE TABLE ShoppingHistoryAtWWSCard (
    TransactionDate DATETIME NOT NULL,
    Shop VARCHAR(50) NOT NULL,
    Crid VARCHAR(50) NOT NULL,
    Invoice INT NOT NULL,
    CustomerGUID CHAR(36),
    PRIMARY KEY (TransactionDate, Shop, Crid, Invoice)
);

-- 在网上登记的发票
CREATE TABLE ShoppingHistoryAtWebRegister (
    TransactionDate DATETIME NOT NULL,
    Shop VARCHAR(50) NOT NULL,
    Crid VARCHAR(50) NOT NULL,
    Invoice INT NOT NULL,
    CustomerGUID CHAR(36),
    Iden VARCHAR(50),
    MarketID VARCHAR(50),
    RegisterDate DATETIME,
    PRIMARY KEY (TransactionDate, Shop, Crid, Invoice)
);

-- 会员在 CRM 中的级别
CREATE TABLE UserLevel (
    BrandID VARCHAR(50) NOT NULL,
    MarketID VARCHAR(50) NOT NULL,
    CustomerGuid CHAR(36) NOT NULL,
    LevelID VARCHAR(50),
    PRIMARY KEY (BrandID, MarketID, CustomerGuid)
);

-- 会员的 WWS 卡
CREATE TABLE WWSCard (
    WWSCardNo VARCHAR(50) NOT NULL,
    CustomerGUID CHAR(36),
    WWSRegion VARCHAR(50),
    WWSLevel VARCHAR(50),
    WWSJoinShop VARCHAR(50),
    WWSJoinDate DATETIME,
    PRIMARY KEY (WWSCardNo)
);

-- WWS 卡的种类 (按地区的有效天数)
CREATE TABLE WWSCardKind (
    WWSRegion VARCHAR(50) NOT NULL,
    WWSPeriod INT,
    PRIMARY KEY (WWSRegion)
);

-- WWS 学生卡的审核状态
CREATE TABLE WWSStudentCardAuditState (
    WWSCardID CHAR(36) NOT NULL,
    IsIDCardValid VARCHAR(50),
    IsStudentCardValid VARCHAR(50),
    Comment VARCHAR(500),
    Auditor VARCHAR(50),
    EffectDate DATETIME,
    AuditDate DATETIME,
    IsUserRead VARCHAR(50),
    PRIMARY KEY (WWSCardID)
);

-- WWS 学生卡信息
CREATE TABLE WWSStudentCardInfo (
    WWSCardID CHAR(36) NOT NULL,
    SchoolID INT,
    StudentCardID VARCHAR(50),
    GradeDate DATETIME,
    PRIMARY KEY (WWSCardID)
);

-- 网店会员所绑定的 WWS 会员 (每市场一个)
CREATE TABLE CustomerWWS (
    CustomerGUID CHAR(36) NOT NULL,
    MarketID VARCHAR(50) NOT NULL,
    WWSCustomerGUID CHAR(36) NOT NULL,
    AttachDate DATETIME,
    PRIMARY KEY (CustomerGUID, MarketID)
);

-- 电子币卡: 会员以序号登记后其金额记入电子币
CREATE TABLE EMoneyCard (
    EMoneySerial VARCHAR(50) NOT NULL,
    BrandID VARCHAR(50),
    MarketID VARCHAR(50),
    Amount DECIMAL(18,2),
    CustomerGUID CHAR(36),
    RegisterDate DATETIME,
    PRIMARY KEY (EMoneySerial)
);

-- 邮件列表的登记
CREATE TABLE MailList (
    MarketID VARCHAR(50) NOT NULL,
    EmailAddress VARCHAR(100) NOT NULL,
    RegistDate DATETIME,
    PRIMARY KEY (MarketID, EmailAddress)
);

-- 推广码所给的会员级别
CREATE TABLE PromotionUserLevel (
    BrandID VARCHAR(50) NOT NULL,
    MarketID VARCHAR(50) NOT NULL,
    PromotionCode VARCHAR(50) NOT NULL,
    LevelID VARCHAR(50),
    PRIMARY KEY (BrandID, MarketID, PromotionCode)
);

-- 会员档案的扩展项 (键值)
CREATE TABLE CustomerProfileExtension (
    CustomerGUID CHAR(36) NOT NULL,
    PropertyKey VARCHAR(50) NOT NULL,
    PropertyValue VARCHAR(500),
    PRIMARY KEY (CustomerGUID, PropertyKey)
);

-- 会员档案的可选项 (称谓、婚姻、职业、教育程度 ...), 按国家
CREATE TABLE CustomerProperties (
    CountryID VARCHAR(50) NOT NULL,
    PropertyType VARCHAR(50) NOT NULL,
    PropertyID VARCHAR(50) NOT NULL,
    Description VARCHAR(200),
    Sort INT,
    PRIMARY KEY (CountryID, PropertyType, PropertyID)
);
