-- SCProductColorListViewerController.GetViewByCategory: 某类别的款色列表, 一次读出 SCProductColorListViewerDS 的八个表
-- (ViewByStyle, ViewByStyleColor, PackagePrice, AllowSize, Allow, ViewByGroup, AllowGroup, SecondaryCategory)
-- 类别的款色取自 DefaultCategory (给了父类别时只取其下的); 价格取会员级别的, 无则取基本价; 库存为各尺码之和;
-- 给了尺码时只取该尺码有库存的款色; 会员价、预订价按会员级别 (无则 000) 的折扣由原价算, 折数为现价/最高原价 (不足十折时; 原价时为 100)
DELIMITER //
CREATE PROCEDURE Entity_ProductDS_GetProductColorLIstViewerDS(IN marketID VARCHAR(20), IN langID VARCHAR(20), IN parentCategoryID VARCHAR(20),
    IN categoryID VARCHAR(20), IN levelID VARCHAR(20), IN sizeFilter VARCHAR(20))
BEGIN
    DECLARE vDiscount DECIMAL(18,2) DEFAULT 0;
    DECLARE vBackOrderExtra DECIMAL(18,2) DEFAULT 0;
    SELECT IFNULL(MIN(l.DiscontInEShop), 0), IFNULL(MIN(l.BackOrderExtraDiscount), 0) INTO vDiscount, vBackOrderExtra
    FROM `Level` l WHERE l.MarketID = marketID AND l.LevelID = IFNULL(NULLIF(levelID, ''), '000');
    DROP TEMPORARY TABLE IF EXISTS tmpViewerSC;
    CREATE TEMPORARY TABLE tmpViewerSC AS
    SELECT d.CategoryID, d.CategoryName, d.CategorySequence AS CategorySort, a.Brand,
           CASE a.Brand WHEN 'BLS' THEN 'B S X' WHEN 'GIC' THEN 'SELBEVO Concepts' WHEN 'GIM' THEN 'SELBEVO | MEN' WHEN 'GIO' THEN 'SELBEVO'
               WHEN 'GIR' THEN 'SELBEVO | girls' WHEN 'KID' THEN 'SELBEVO Junior' WHEN 'LAD' THEN 'selbevo/ladies' WHEN 'TOB' THEN 'SELBEVO WOMEN' ELSE '' END AS BrandName,
           CASE UPPER(a.Gender) WHEN 'WOMEN' THEN 0 WHEN 'MEN' THEN 1 ELSE NULL END AS Gender,
           d.StyleSequence AS Sequence, d.StyleColorSequence AS ColorSequence, s.StyleID, s.`Name` AS StyleName, s.Description,
           IFNULL(d.DefaultColor, s.DefaultColor) AS DefaultColor, c.ColorID, c.`Name` AS ColorName, c.ColorSeri AS ColorSeriesID,
           c.IsNew, CAST(a.Place AS CHAR) AS Place, s.CreateDate AS StyleCreateDate, c.CreateDate AS ColorCreateDate, s.`Display`,
           c.FittingRoom AS FittingPhoto, c.MouseOver AS MourseOver,
           IFNULL(lp.OriPrice, bp.OriPrice) AS OrignalPrice, IFNULL(lp.CurPrice, bp.CurPrice) AS CurrentPrice,
           IFNULL(lp.OriPrice, bp.OriPrice) * (100 - vDiscount) / 100 AS MemberPrice,
           IFNULL(lp.OriPrice, bp.OriPrice) * (100 - vDiscount) / 100 - IFNULL(lp.OriPrice, bp.OriPrice) * vBackOrderExtra / 100 AS BackOrderPrice,
           IFNULL(lp.AlipayPrice, bp.AlipayPrice) AS AlipayPrice, IFNULL(lp.WWSPrice, bp.WWSPrice) AS WWSPrice,
           IFNULL(lp.Point, bp.Point) AS Points, IFNULL(lp.NoTransferCost, bp.NoTransferCost) AS NoTransferCost,
           IFNULL(lp.NoDiscount, bp.NoDiscount) AS NoDiscount,
           (SELECT IFNULL(SUM(o.Onhand), 0) FROM ProductOnhand o WHERE o.MarketID = marketID AND o.StyleID = s.StyleID AND o.ColorID = c.ColorID) AS Onhand
    FROM DefaultCategory d
    JOIN StyleInEshop s ON s.StyleID = d.StyleID
    JOIN ColorsInEshop c ON c.MarketID = d.MarketID AND c.StyleID = d.StyleID AND c.ColorID = d.ColorID
    LEFT JOIN StyleAttribute a ON a.StyleID = s.StyleID
    LEFT JOIN Price bp ON bp.StyleID = s.StyleID AND bp.MarketID = d.MarketID AND bp.UserLevelID = ''
    LEFT JOIN Price lp ON lp.StyleID = s.StyleID AND lp.MarketID = d.MarketID AND lp.UserLevelID = IFNULL(levelID, '') AND IFNULL(levelID, '') <> ''
    WHERE d.MarketID = marketID AND d.CategoryID = categoryID AND (IFNULL(parentCategoryID, '') = '' OR d.NodeCategoryID = parentCategoryID)
      AND (IFNULL(sizeFilter, '') = '' OR EXISTS (SELECT 1 FROM ProductOnhand o WHERE o.MarketID = marketID AND o.StyleID = s.StyleID
                                                  AND o.ColorID = c.ColorID AND o.SizeID = sizeFilter AND o.Onhand > 0));

    -- ViewByStyle: 每款一行, 价格为其颜色的最低/最高价, 库存为其颜色之和
    SELECT MIN(t.CategoryID) AS CategoryID, MIN(CategoryName) AS CategoryName, MIN(CategorySort) AS CategorySort, MIN(Brand) AS Brand,
           MIN(BrandName) AS BrandName, MIN(Gender) AS Gender, MIN(Sequence) AS Sequence, StyleID, MIN(StyleName) AS StyleName,
           MIN(Description) AS Description, MIN(DefaultColor) AS DefaultColor, MAX(IsNew) AS IsNew, MIN(Place) AS Place, 'N' AS IsBackOrder,
           MIN(StyleCreateDate) AS StyleCreateDate, MIN(OrignalPrice) AS OriginalPrice, MIN(CurrentPrice) AS CurrentPrice,
           MIN(MemberPrice) AS MemberPrice, MIN(BackOrderPrice) AS BackOrderPrice, MIN(AlipayPrice) AS AlipayPrice, MIN(WWSPrice) AS WWSPrice,
           MIN(Points) AS Points, MIN(NoTransferCost) AS NoTransferCost, MIN(`Display`) AS `Display`, SUM(Onhand) AS Onhand,
           CASE WHEN ROUND(MIN(CurrentPrice) / MAX(OrignalPrice) * 10, 1) < 10 THEN ROUND(MIN(CurrentPrice) / MAX(OrignalPrice) * 10, 1) ELSE 100 END AS Discount,
           MIN(NoDiscount) AS NoDiscount, MAX(OrignalPrice) AS OriginalMaxPrice, MAX(CurrentPrice) AS CurrentMaxPrice,
           MAX(MemberPrice) AS MemberMaxPrice, MAX(AlipayPrice) AS AlipayMaxPrice, MAX(BackOrderPrice) AS BackOrderMaxPrice, MAX(WWSPrice) AS WWSMaxPrice
    FROM tmpViewerSC t GROUP BY StyleID ORDER BY MIN(Sequence), StyleID;

    -- ViewByStyleColor
    SELECT t.CategoryID, CategoryName, CategorySort, Brand, BrandName, Gender, Sequence, StyleID, StyleName, Description, ColorID, ColorName,
           ColorSequence, ColorSeriesID, CASE WHEN ColorID = DefaultColor THEN 'Y' ELSE 'N' END AS IsDefaultColor, IsNew, Place, 'N' AS IsBackOrder,
           StyleCreateDate, ColorCreateDate, OrignalPrice AS OriginalPrice, CurrentPrice, MemberPrice, BackOrderPrice, AlipayPrice, WWSPrice,
           Points, NoTransferCost, `Display`, FittingPhoto, Onhand, NoDiscount, MourseOver AS MouseOver,
           CASE WHEN ROUND(CurrentPrice / OrignalPrice * 10, 1) < 10 THEN ROUND(CurrentPrice / OrignalPrice * 10, 1) ELSE 100 END AS Discount,
           OrignalPrice AS OriginalMaxPrice, CurrentPrice AS CurrentMaxPrice, MemberPrice AS MemberMaxPrice, AlipayPrice AS AlipayMaxPrice,
           BackOrderPrice AS BackOrderMaxPrice, WWSPrice AS WWSMaxPrice
    FROM tmpViewerSC t ORDER BY Sequence, StyleID, ColorSequence, ColorID;

    -- PackagePrice: 款所在的套装
    SELECT DISTINCT t.StyleID, t.ColorID, parentCategoryID AS ParentCategoryID, p.Description AS PriceName, p.PackageID AS PriceID, p.`Type` AS PackageType
    FROM tmpViewerSC t JOIN ProductPackageDetail pd ON pd.StyleID = t.StyleID JOIN ProductPackage p ON p.PackageID = pd.PackageID;

    -- AllowSize: 列表中有库存的尺码
    SELECT DISTINCT o.SizeID, o.SizeID AS SizeName
    FROM ProductOnhand o JOIN tmpViewerSC t ON o.StyleID = t.StyleID AND o.ColorID = t.ColorID
    WHERE o.MarketID = marketID AND o.Onhand > 0 ORDER BY o.SizeID;

    -- Allow: 品牌数, 促销 (有折扣价的款色数), 有试衣照的款色数
    SELECT COUNT(DISTINCT Brand) AS AllowBrands, SUM(CASE WHEN CurrentPrice < OrignalPrice THEN 1 ELSE 0 END) AS AllowPromotion,
           SUM(CASE WHEN IFNULL(FittingPhoto, '') <> '' THEN 1 ELSE 0 END) AS AllowPhoto
    FROM tmpViewerSC t;

    -- ViewByGroup / AllowGroup: 按类别分组
    SELECT 'CATEGORY' AS GroupBy, t.CategoryID AS GroupID, StyleID, StyleCreateDate, ColorID, ColorCreateDate AS ColorCreateDAte,
           CategorySort AS GroupSort, Sequence AS StyleSort, ColorSequence AS ColorSort, parentCategoryID AS GroupParentRef
    FROM tmpViewerSC t;
    SELECT DISTINCT 'CATEGORY' AS GroupBy, t.CategoryID AS GroupID, CategorySort AS GroupSort FROM tmpViewerSC t;

    -- SecondaryCategory: 款色所在的其他类别
    SELECT t.StyleID, t.ColorID, d.CategoryID, d.CategoryName, d.CategorySequence AS CategorySort, d.StyleSequence AS StyleSort, d.StyleColorSequence AS ColorSort
    FROM tmpViewerSC t JOIN DefaultCategory d ON d.MarketID = marketID AND d.StyleID = t.StyleID AND d.ColorID = t.ColorID AND d.CategoryID <> t.CategoryID;

    DROP TEMPORARY TABLE tmpViewerSC;
END //
DELIMITER ;
