-- ProductDS: the product tables (styles, colors, sizes, prices, on hand, packages, categories ...).
-- A SKU (ProductID, Skun) is StyleID (11) + ColorID (2) + SizeID (2).

-- 缺货商品及回货日期
CREATE TABLE BackOrderProduct (
    MarketID VARCHAR(20) NOT NULL,
    Skun VARCHAR(20) NOT NULL,
    StyleID VARCHAR(20),
    ColorID VARCHAR(20),
    ColorBackDate DATETIME,
    StyleBackDate DATETIME,
    PRIMARY KEY (MarketID, Skun)
);

-- 特价款式
CREATE TABLE BargainStyle (
    StyleID VARCHAR(20) NOT NULL,
    PRIMARY KEY (StyleID)
);

-- 套装前后搭配
CREATE TABLE BeforeAfterPackage (
    PackageID VARCHAR(20) NOT NULL,
    StyleID VARCHAR(20) NOT NULL,
    ColorID VARCHAR(20),
    Sequence INT,
    TopicID CHAR(36),
    PRIMARY KEY (PackageID, StyleID)
);

-- 排行榜 (Key 为榜单编号)
CREATE TABLE BillBoard (
    Market VARCHAR(20) NOT NULL,
    `Key` VARCHAR(200) NOT NULL,
    TabID VARCHAR(20),
    StyleID VARCHAR(20) NOT NULL,
    ColorID VARCHAR(20) NOT NULL,
    `Sort` INT,
    PRIMARY KEY (Market, `Key`, StyleID, ColorID)
);

-- 校园促销款式
CREATE TABLE CampusWWSPromotion (
    BrandID VARCHAR(20) NOT NULL,
    MarketID VARCHAR(20) NOT NULL,
    PromotionKey VARCHAR(200) NOT NULL,
    StyleID VARCHAR(20) NOT NULL,
    ColorID VARCHAR(20),
    Price DECIMAL(18,2),
    PRIMARY KEY (BrandID, MarketID, PromotionKey, StyleID)
);

-- 商品类别
CREATE TABLE Category (
    CategoryID VARCHAR(20) NOT NULL,
    ParentCategoryID VARCHAR(20),
    MarketID VARCHAR(20),
    `Name` VARCHAR(200),
    NameLKey VARCHAR(200),
    `Type` INT,
    OrderBy INT,
    Sequence INT,
    UserLevel INT,
    MenuGroupID VARCHAR(20),
    PRIMARY KEY (CategoryID)
);

-- 类别组
CREATE TABLE CategoryGroup (
    GroupID VARCHAR(20) NOT NULL,
    CategoryID VARCHAR(20) NOT NULL,
    `Name` VARCHAR(200),
    Sequence INT,
    PRIMARY KEY (GroupID, CategoryID)
);

-- 颜色所属类别
CREATE TABLE ColorCategoryInEshop (
    CategoryID VARCHAR(20) NOT NULL,
    StyleID VARCHAR(20) NOT NULL,
    ColorID VARCHAR(20) NOT NULL,
    MarketID VARCHAR(20),
    Sequence INT,
    PRIMARY KEY (CategoryID, StyleID, ColorID)
);

-- 色系
CREATE TABLE ColorSeries (
    SeriesID INT NOT NULL,
    Description TEXT,
    SortIndex INT,
    PRIMARY KEY (SeriesID)
);

-- 网店的款式颜色
CREATE TABLE ColorsInEshop (
    MarketID VARCHAR(20) NOT NULL,
    StyleID VARCHAR(20) NOT NULL,
    ColorID VARCHAR(20) NOT NULL,
    `Name` VARCHAR(200),
    NameLKey VARCHAR(200),
    ColorSeri INT,
    CreateDate DATETIME,
    FittingRoom TEXT,
    MouseOver TEXT,
    IsNew VARCHAR(20) DEFAULT 'N',
    PRIMARY KEY (MarketID, StyleID, ColorID)
);

-- 系统中的颜色 (各语言)
CREATE TABLE ColorsInTigerSystem (
    StyleID VARCHAR(20) NOT NULL,
    ColorID VARCHAR(20) NOT NULL,
    LangID INT NOT NULL,
    LocalName VARCHAR(200),
    PRIMARY KEY (StyleID, ColorID, LangID)
);

-- 款式颜色的缺省类别
CREATE TABLE DefaultCategory (
    MarketID VARCHAR(20) NOT NULL,
    NodeCategoryID VARCHAR(20) NOT NULL,
    CategoryID VARCHAR(20) NOT NULL,
    CategoryName VARCHAR(200),
    CategorySequence INT,
    StyleID VARCHAR(20) NOT NULL,
    ColorID VARCHAR(20) NOT NULL,
    DefaultColor VARCHAR(200),
    StyleSequence INT,
    StyleColorSequence INT,
    `Type` INT,
    PRIMARY KEY (MarketID, NodeCategoryID, CategoryID, StyleID, ColorID)
);

-- 推荐商品 (按客户资料排名)
CREATE TABLE Favor (
    MarketID VARCHAR(20) NOT NULL,
    StyleID VARCHAR(20) NOT NULL,
    ColorID VARCHAR(20) NOT NULL,
    Place SMALLINT,
    `Rank` INT,
    Sex VARCHAR(20) NOT NULL DEFAULT '',
    CityID INT NOT NULL DEFAULT 0,
    PRIMARY KEY (MarketID, StyleID, ColorID, Sex, CityID)
);

-- 版型明细
CREATE TABLE FitDetail (
    ID INT NOT NULL,
    FitID INT,
    `Key` VARCHAR(200),
    SizeID VARCHAR(20),
    `Value` TEXT,
    DetailKey INT,
    PRIMARY KEY (ID)
);

-- 版型明细项目
CREATE TABLE FitDetailItemMaster (
    DetailKey INT NOT NULL,
    `Name` VARCHAR(200),
    PRIMARY KEY (DetailKey)
);

-- 版型
CREATE TABLE FitMaster (
    ID INT NOT NULL AUTO_INCREMENT,
    `Name` VARCHAR(200),
    PRIMARY KEY (ID)
);

-- 保留库存
CREATE TABLE HoldingInventory (
    MarketID VARCHAR(20) NOT NULL,
    Skun VARCHAR(20) NOT NULL,
    Qty INT,
    PRIMARY KEY (MarketID, Skun)
);

-- 热卖款式
CREATE TABLE HotSaleStyle (
    Channel INT NOT NULL,
    StyleID VARCHAR(20) NOT NULL,
    ColorID VARCHAR(20) NOT NULL,
    `Level` VARCHAR(20) NOT NULL DEFAULT '',
    Sequence INT,
    PRIMARY KEY (Channel, StyleID, ColorID, `Level`)
);

-- 系统各城市库存
CREATE TABLE InventoryInTigerSystem (
    ItemID VARCHAR(20) NOT NULL,
    CityID INT NOT NULL,
    Qty INT,
    Price DECIMAL(18,2),
    PRIMARY KEY (ItemID, CityID)
);

-- 知识库
CREATE TABLE KnowledgeMaster (
    KnowledgeID INT NOT NULL,
    Title VARCHAR(200),
    Content TEXT,
    PRIMARY KEY (KnowledgeID)
);

-- 搭配购买
CREATE TABLE LoadAllBetterTogether (
    MarketID VARCHAR(20) NOT NULL,
    Style1 VARCHAR(20) NOT NULL,
    Color1 VARCHAR(20) NOT NULL,
    Style2 VARCHAR(20) NOT NULL,
    Color2 VARCHAR(20) NOT NULL,
    Sequence INT,
    PRIMARY KEY (MarketID, Style1, Color1, Style2, Color2)
);

-- 免运费客户
CREATE TABLE NoTransferList (
    UserID VARCHAR(40) NOT NULL,
    PRIMARY KEY (UserID)
);

-- 旧尺码表
CREATE TABLE OldSizeChart (
    StyleID VARCHAR(20) NOT NULL,
    `Size` VARCHAR(20) NOT NULL,
    `Type` VARCHAR(50) NOT NULL,
    MetricValue VARCHAR(200),
    BritishValue VARCHAR(200),
    PRIMARY KEY (StyleID, `Size`, `Type`)
);

-- 套装折扣
CREATE TABLE PackageDiscount (
    BrandID VARCHAR(20) NOT NULL,
    MarketID VARCHAR(20) NOT NULL,
    PackageID VARCHAR(20) NOT NULL,
    LevelID VARCHAR(20) NOT NULL,
    StyleID1 VARCHAR(200),
    Price1 DECIMAL(18,2),
    Discount1 SMALLINT,
    StyleID2 VARCHAR(200),
    Price2 DECIMAL(18,2),
    Discount2 SMALLINT,
    StyleID3 VARCHAR(200),
    Price3 DECIMAL(18,2),
    Discount3 SMALLINT,
    StyleID4 VARCHAR(200),
    Price4 DECIMAL(18,2),
    Discount4 SMALLINT,
    PRIMARY KEY (BrandID, MarketID, PackageID, LevelID)
);

-- 套装图片
CREATE TABLE PackagePhoto (
    PhotoID CHAR(36) NOT NULL,
    PackageID VARCHAR(20),
    Url TEXT,
    PRIMARY KEY (PhotoID)
);

-- 套装商品
CREATE TABLE PackageProduct (
    PackageID VARCHAR(20) NOT NULL,
    StyleID VARCHAR(20) NOT NULL,
    ColorID VARCHAR(20) NOT NULL,
    PRIMARY KEY (PackageID, StyleID, ColorID)
);

-- 套装组引用
CREATE TABLE PackageRefrence (
    PackageGroupID VARCHAR(20) NOT NULL,
    PackageID VARCHAR(20) NOT NULL,
    PRIMARY KEY (PackageGroupID, PackageID)
);

-- 裤贴
CREATE TABLE PantSticker (
    MarketID VARCHAR(20) NOT NULL,
    StyleID VARCHAR(20) NOT NULL,
    Sticker VARCHAR(200),
    PRIMARY KEY (MarketID, StyleID)
);

-- 赠品明细
CREATE TABLE PremiumDetail (
    PremiumID CHAR(36) NOT NULL,
    ProductID VARCHAR(20) NOT NULL,
    StyleID VARCHAR(20),
    ColorID VARCHAR(20),
    SizeID VARCHAR(20),
    Points INT,
    PRIMARY KEY (PremiumID, ProductID)
);

-- 赠品
CREATE TABLE PremiumHeader (
    PremiumID CHAR(36) NOT NULL,
    MarketID VARCHAR(20),
    Description TEXT,
    Amount DECIMAL(18,2),
    `Level` INT,
    StartDate DATETIME,
    EndDate DATETIME,
    CleanSale TINYINT(1),
    PRIMARY KEY (PremiumID)
);

-- 价格
CREATE TABLE Price (
    StyleID VARCHAR(20) NOT NULL,
    MarketID VARCHAR(20) NOT NULL,
    UserLevelID VARCHAR(20) NOT NULL DEFAULT '',
    OriPrice DECIMAL(18,2),
    CurPrice DECIMAL(18,2),
    WWSPrice DECIMAL(18,2),
    AlipayPrice DECIMAL(18,2),
    BackOrderPrice DECIMAL(18,2),
    Point INT,
    Promotion INT,
    NoDiscount VARCHAR(20),
    NoTransferCost VARCHAR(20),
    PRIMARY KEY (StyleID, MarketID, UserLevelID)
);

-- 买了还买
CREATE TABLE ProductAlsoLike (
    BrandID VARCHAR(20) NOT NULL,
    MarketID VARCHAR(20) NOT NULL,
    StyleID VARCHAR(20) NOT NULL,
    ColorID VARCHAR(20) NOT NULL DEFAULT '',
    CategoryID VARCHAR(20) NOT NULL DEFAULT '',
    AlsoStyleID VARCHAR(20) NOT NULL,
    AlsoColorID VARCHAR(20) NOT NULL,
    Sequence INT,
    PRIMARY KEY (BrandID, MarketID, StyleID, ColorID, CategoryID, AlsoStyleID, AlsoColorID)
);

-- 商品属性
CREATE TABLE ProductAttribute (
    MarketID VARCHAR(20) NOT NULL,
    StyleID VARCHAR(20) NOT NULL,
    Attribute INT,
    PRIMARY KEY (MarketID, StyleID)
);

-- 商品属性定义
CREATE TABLE ProductAttributeMaster (
    Attribute INT NOT NULL,
    `Name` VARCHAR(200),
    PRIMARY KEY (Attribute)
);

-- 款式所属类别
CREATE TABLE ProductCategoryInEshop (
    CategoryID VARCHAR(20) NOT NULL,
    StyleID VARCHAR(20) NOT NULL,
    MarketID VARCHAR(20),
    Sequence INT,
    PRIMARY KEY (CategoryID, StyleID)
);

-- 类别的商品组
CREATE TABLE ProductGroupInEshop (
    MarketID VARCHAR(20) NOT NULL,
    CategoryID VARCHAR(20) NOT NULL,
    ProductGroupID VARCHAR(20) NOT NULL,
    PRIMARY KEY (MarketID, CategoryID, ProductGroupID)
);

-- 商品图片
CREATE TABLE ProductImageKey (
    MarketID VARCHAR(20),
    StyleID VARCHAR(20) NOT NULL,
    ColorID VARCHAR(20) NOT NULL,
    `View` VARCHAR(200) NOT NULL,
    ImageKey VARCHAR(200),
    FittingPhoto VARCHAR(200),
    PRIMARY KEY (StyleID, ColorID, `View`)
);

-- 菜单组
CREATE TABLE ProductMenuGroup (
    MarketID VARCHAR(20) NOT NULL,
    TagID VARCHAR(20) NOT NULL,
    GroupID VARCHAR(20) NOT NULL,
    ColIndex INT,
    RowIndex INT,
    `Name` VARCHAR(200),
    PRIMARY KEY (MarketID, TagID, GroupID)
);

-- 商品库存
CREATE TABLE ProductOnhand (
    MarketID VARCHAR(20) NOT NULL,
    StyleID VARCHAR(20) NOT NULL,
    ColorID VARCHAR(20) NOT NULL,
    SizeID VARCHAR(20) NOT NULL,
    Onhand INT DEFAULT 0,
    PRIMARY KEY (MarketID, StyleID, ColorID, SizeID)
);

-- 套装
CREATE TABLE ProductPackage (
    PackageID VARCHAR(20) NOT NULL,
    MarketID VARCHAR(20),
    ProductPackageGroup VARCHAR(200),
    Description TEXT,
    PackagePrice TEXT,
    `Level` VARCHAR(20) DEFAULT '',
    `Type` INT,
    CreateDate DATETIME,
    PRIMARY KEY (PackageID)
);

-- 套装明细
CREATE TABLE ProductPackageDetail (
    PackageID VARCHAR(20) NOT NULL,
    StyleID VARCHAR(20) NOT NULL,
    ColorID VARCHAR(20) NOT NULL,
    Qty INT,
    PRIMARY KEY (PackageID, StyleID, ColorID)
);

-- 套装组
CREATE TABLE ProductPackageGroup (
    ProductPackageGroup VARCHAR(200) NOT NULL,
    MarketID VARCHAR(20),
    `Filter` TEXT,
    `Type` INT,
    CreateDate DATETIME,
    PRIMARY KEY (ProductPackageGroup)
);

-- 各地区收货时间
CREATE TABLE ProductReceiveTime (
    StyleID VARCHAR(20) NOT NULL,
    Region VARCHAR(200) NOT NULL,
    Days INT,
    PRIMARY KEY (StyleID, Region)
);

-- 商品 SKU
CREATE TABLE ProductSkun (
    ProductID VARCHAR(20) NOT NULL,
    StyleID VARCHAR(20),
    ColorID VARCHAR(20),
    SizeID VARCHAR(20),
    Barcode VARCHAR(200),
    PRIMARY KEY (ProductID)
);

-- 商品重量运费
CREATE TABLE ProductWegtcost (
    MarketID VARCHAR(20) NOT NULL,
    StyleID VARCHAR(20) NOT NULL,
    Weight DECIMAL(18,2),
    Cost DECIMAL(18,2),
    PRIMARY KEY (MarketID, StyleID)
);

-- 搜索关键字
CREATE TABLE SearchResult (
    Keyword VARCHAR(200) NOT NULL,
    ResultCount INT,
    PRIMARY KEY (Keyword)
);

-- 货架库存
CREATE TABLE ShelfProductOnhand (
    StyleID VARCHAR(20) NOT NULL,
    ColorID VARCHAR(20) NOT NULL,
    SizeID VARCHAR(20) NOT NULL,
    Onhand INT DEFAULT 0,
    PRIMARY KEY (StyleID, ColorID, SizeID)
);

-- 相似款式
CREATE TABLE SimilarStyle (
    MarketID VARCHAR(20) NOT NULL,
    Style1 VARCHAR(20) NOT NULL,
    Style2 VARCHAR(20) NOT NULL,
    Color2 VARCHAR(20) NOT NULL,
    `Order` INT,
    PRIMARY KEY (MarketID, Style1, Style2, Color2)
);

-- 尺码表
CREATE TABLE SizeChart (
    StyleID VARCHAR(20) NOT NULL,
    `Size` VARCHAR(20) NOT NULL,
    `Type` VARCHAR(50) NOT NULL,
    MetricValue DECIMAL(18,2),
    BritishValue DECIMAL(18,2),
    Sequence INT,
    PRIMARY KEY (StyleID, `Size`, `Type`)
);

-- 网店的款式尺码
CREATE TABLE SizesInEshop (
    StyleID VARCHAR(20) NOT NULL,
    SizeID VARCHAR(20) NOT NULL,
    `Name` VARCHAR(200),
    NameLKey VARCHAR(200),
    Sequence INT,
    PRIMARY KEY (StyleID, SizeID)
);

-- 系统中的尺码 (各语言)
CREATE TABLE SizesInTigerSystem (
    StyleID VARCHAR(20) NOT NULL,
    SizeID VARCHAR(20) NOT NULL,
    LangID INT NOT NULL,
    `Name` VARCHAR(200),
    PRIMARY KEY (StyleID, SizeID, LangID)
);

-- 拆分的商品
CREATE TABLE SplitedProduct (
    OriginalSku VARCHAR(20) NOT NULL,
    PresentSku VARCHAR(20),
    StyleID VARCHAR(20),
    SplitedStyleID VARCHAR(20),
    PRIMARY KEY (OriginalSku)
);

-- 款式
CREATE TABLE Style (
    StyleID VARCHAR(20) NOT NULL,
    MarketID VARCHAR(20),
    `Name` VARCHAR(200),
    PRIMARY KEY (StyleID)
);

-- 款式属性
CREATE TABLE StyleAttribute (
    StyleID VARCHAR(20) NOT NULL,
    Brand VARCHAR(200),
    Category VARCHAR(200),
    Gender VARCHAR(20),
    Place SMALLINT,
    PRIMARY KEY (StyleID)
);

-- 款式颜色信息
CREATE TABLE StyleColorInfo (
    MarketID VARCHAR(20) NOT NULL,
    CategoryID VARCHAR(20) NOT NULL,
    StyleID VARCHAR(20) NOT NULL,
    ColorID VARCHAR(20) NOT NULL,
    `Name` VARCHAR(200),
    Price DECIMAL(18,2),
    Onhand INT DEFAULT 0,
    PRIMARY KEY (MarketID, CategoryID, StyleID, ColorID)
);

-- 系统中的款式描述
CREATE TABLE StyleDescripstionInTigerSystem (
    StyleID VARCHAR(20) NOT NULL,
    MarketID VARCHAR(20),
    LocalName VARCHAR(200),
    PRIMARY KEY (StyleID)
);

-- 款式版型
CREATE TABLE StyleFit (
    StyleID VARCHAR(20) NOT NULL,
    FitID INT,
    PRIMARY KEY (StyleID)
);

-- 网店的款式
CREATE TABLE StyleInEshop (
    StyleID VARCHAR(20) NOT NULL,
    MarketID VARCHAR(20),
    DBStyle VARCHAR(200),
    `Name` VARCHAR(200),
    NameLKey VARCHAR(200),
    Description TEXT,
    DescriptionLKey VARCHAR(200),
    DefaultColor VARCHAR(200),
    `Display` INT,
    CreateDate DATETIME,
    PRIMARY KEY (StyleID)
);

-- 款式知识
CREATE TABLE StyleKnowledgeBase (
    StyleID VARCHAR(20) NOT NULL,
    KnowledgeID INT NOT NULL,
    PRIMARY KEY (StyleID, KnowledgeID)
);

-- 款式所属套装
CREATE TABLE StylePackageRelation (
    MarketID VARCHAR(20) NOT NULL,
    StyleID VARCHAR(20) NOT NULL,
    PackageID VARCHAR(20) NOT NULL,
    PRIMARY KEY (MarketID, StyleID, PackageID)
);

-- 款式厚度
CREATE TABLE StyleThickness (
    Style VARCHAR(20) NOT NULL,
    ThicknessID INT,
    PRIMARY KEY (Style)
);

-- 建议搭配款式
CREATE TABLE SuggestStyle (
    Channel INT NOT NULL,
    StyleID VARCHAR(20) NOT NULL,
    SuggestStyleID VARCHAR(20) NOT NULL,
    ColorID VARCHAR(20) NOT NULL DEFAULT '',
    `Level` VARCHAR(20) NOT NULL DEFAULT '',
    Sequence INT,
    PRIMARY KEY (Channel, StyleID, SuggestStyleID, ColorID, `Level`)
);

-- 厚度
CREATE TABLE ThicknessMaster (
    ThicknessID INT NOT NULL,
    `Name` VARCHAR(200),
    PRIMARY KEY (ThicknessID)
);

-- 搭配价
CREATE TABLE TogetherPrice (
    BrandID VARCHAR(20),
    MarketID VARCHAR(20),
    `Level` VARCHAR(20) DEFAULT '',
    PrimaryStyle VARCHAR(20) NOT NULL,
    TogetherStyle VARCHAR(20) NOT NULL,
    UpdatePrice DECIMAL(18,2),
    UpdateDiscount DECIMAL(18,2),
    PRIMARY KEY (PrimaryStyle, TogetherStyle)
);

DELIMITER //

-- 能否把款式颜色 (pcOldStyl, pcOldColr) 拆分为新款式颜色 (pcStyle, pcColor): 'Y' 可以, 'N' 不可以.
-- 不可以: 新旧相同; 原款式颜色没有 SKU; 原 SKU 已拆分过; 新款式颜色已是商品或已是拆分的目标.
CREATE PROCEDURE EshopOffice_Check_SplitProduct(pcStyle VARCHAR(20), pcColor VARCHAR(20), pcOldStyl VARCHAR(20), pcOldColr VARCHAR(20))
BEGIN
    SELECT CASE
        WHEN CONCAT(TRIM(pcStyle), TRIM(pcColor)) = CONCAT(TRIM(pcOldStyl), TRIM(pcOldColr)) THEN 'N'
        WHEN NOT EXISTS (SELECT 1 FROM ProductSkun WHERE StyleID = TRIM(pcOldStyl) AND ColorID = TRIM(pcOldColr)) THEN 'N'
        WHEN EXISTS (SELECT 1 FROM ProductSkun k JOIN SplitedProduct sp ON sp.OriginalSku = k.ProductID WHERE k.StyleID = TRIM(pcOldStyl) AND k.ColorID = TRIM(pcOldColr)) THEN 'N'
        WHEN EXISTS (SELECT 1 FROM ProductSkun WHERE StyleID = TRIM(pcStyle) AND ColorID = TRIM(pcColor)) THEN 'N'
        WHEN EXISTS (SELECT 1 FROM SplitedProduct WHERE PresentSku LIKE CONCAT(TRIM(pcStyle), TRIM(pcColor), '%')) THEN 'N'
        ELSE 'Y' END AS Result;
END //

-- 把款式颜色 (pcStyle, pcColor) 的每个 SKU 拆分为新款式颜色 (pcNewStyle, pcNewColor) 的同尺码 SKU;
-- 记录在 SplitedProduct (原 SKU -> 现 SKU), 返回这次拆分的记录
CREATE PROCEDURE EShopOffice_SplitProduct(pcStyle VARCHAR(20), pcColor VARCHAR(20), pcNewStyle VARCHAR(20), pcNewColor VARCHAR(20))
BEGIN
    INSERT INTO SplitedProduct (OriginalSku, PresentSku, StyleID, SplitedStyleID)
    SELECT k.ProductID, CONCAT(pcNewStyle, pcNewColor, IFNULL(k.SizeID, SUBSTRING(k.ProductID, 14))), pcStyle, pcNewStyle
    FROM ProductSkun k WHERE k.StyleID = pcStyle AND k.ColorID = pcColor
    ON DUPLICATE KEY UPDATE PresentSku = VALUES(PresentSku), StyleID = VALUES(StyleID), SplitedStyleID = VALUES(SplitedStyleID);
    SELECT sp.* FROM SplitedProduct sp JOIN ProductSkun k ON k.ProductID = sp.OriginalSku WHERE k.StyleID = pcStyle AND k.ColorID = pcColor;
END //

-- POS CRM: 款式在门店的售价: 门店所在市场 (ShopDS_Shop) 的基本价 (UserLevelID ''), piBitn 非 0 时取会员价 (WWSPrice, 没有时取现价); 没有价格时 0
CREATE PROCEDURE es_tigerpos_crm01_GetPrcie(pcShop VARCHAR(50), pcStyle VARCHAR(20), piBitn INT)
BEGIN
    SELECT IFNULL((SELECT IF(IFNULL(piBitn, 0) <> 0, IFNULL(p.WWSPrice, p.CurPrice), p.CurPrice)
        FROM Price p LEFT JOIN ShopDS_Shop s ON s.ShopID = TRIM(pcShop)
        WHERE p.StyleID = LEFT(TRIM(pcStyle), 11) AND p.UserLevelID = '' AND (s.MarketID IS NULL OR p.MarketID = s.MarketID)
        ORDER BY p.MarketID = s.MarketID DESC LIMIT 1), 0) AS Price;
END //

-- POS CRM: SKU 能否快递 (网店仓库有现货, 拆分出的 SKU 按其原 SKU): 'Y' / 'N'
CREATE PROCEDURE es_tigerpos_crm01_ChkExpressSku(pcSkun VARCHAR(20))
BEGIN
    SELECT IF(EXISTS (SELECT 1 FROM ProductOnhand o
        WHERE CONCAT(o.StyleID, o.ColorID, o.SizeID) = IFNULL((SELECT OriginalSku FROM SplitedProduct WHERE PresentSku = TRIM(pcSkun)), TRIM(pcSkun)) AND o.Onhand > 0), 'Y', 'N') AS Express;
END //

-- POS CRM: 按售价 pnPrice 卖出款式的毛利率 (%): (售价 - 成本) / 售价 * 100, 成本为门店所在市场的 ProductWegtcost.Cost; 没有成本或售价时 0
CREATE PROCEDURE es_tigerpos_crm01_GetStyleGPP(pcStyle VARCHAR(20), pnPrice DECIMAL(18,2), piQty INT, pcShop VARCHAR(50))
BEGIN
    SELECT IFNULL((SELECT IF(pnPrice > 0, ROUND((pnPrice - w.Cost) / pnPrice * 100, 2), 0)
        FROM ProductWegtcost w LEFT JOIN ShopDS_Shop s ON s.ShopID = TRIM(pcShop)
        WHERE w.StyleID = LEFT(TRIM(pcStyle), 11) AND w.Cost IS NOT NULL AND (s.MarketID IS NULL OR w.MarketID = s.MarketID)
        ORDER BY w.MarketID = s.MarketID DESC LIMIT 1), 0) AS GPPercent;
END //

DELIMITER ;
