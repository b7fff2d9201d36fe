using System;
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;
using System.Linq;
using Tiger.EShop.BusinessLogic;
using Tiger.EShop.Controller.NormalController.ServiceController;
using Tiger.EShop.Entity;
using Xunit;
using static Tiger.EShop.Tests.TestDb;

namespace Tiger.EShop.Tests
{
    /// <summary>The catalogue's jobs: products, search, colour lists, favourites, the fitting room; through EShop.ashx.</summary>
    public class ProductControllerTests
    {
        private static string NewID(int length)
        {
            // Guid format "N" is 32 hex digits without hyphens, so length must be at most 32 or
            // Substring throws. The fresh GUID keeps each test's keys apart from other tests' rows
            // in the shared database.
            return Guid.NewGuid().ToString("N").Substring(0, length).ToUpper();
        }

        /// <summary>A new market (base level 000) with one style (brand GIO, men) in two colours: 01 red (3 in S), 02 blue (2 in M), at 100 / 80 / WWS 70.</summary>
        private static (string Market, string Style) Style(string market = null)
        {
            market = market ?? "M" + NewID(6);
            // The style ID is 11 characters, like 01NONEXXXXX below. A product ID of style +
            // colour + size ("02M1") is read at fixed positions after it.
            string style = "01" + NewID(9);
            Sql("INSERT INTO StyleInEshop (StyleID, MarketID, `Name`, NameLKey, Description, DescriptionLKey, DefaultColor, `Display`, CreateDate) VALUES (@p0, @p1, 'Shirt', 'Shirt', 'A shirt', 'A shirt', '01', 3, NOW())", style, market);
            Sql("INSERT INTO ColorsInEshop VALUES (@p1, @p0, '01', 'Red', 'Red', 1, NOW(), '', '', 'Y'), (@p1, @p0, '02', 'Blue', 'Blue', 2, NOW(), '', '', 'N')", style, market);
            Sql("INSERT INTO Price VALUES (@p0, @p1, '', 100, 80, 70, 78, 75, 8, 0, 'N', 'N')", style, market);
            // Totals the tests rely on: 5 for the style, 3 for colour 01 in S, 2 for colour 02 in
            // M, and none for any other size.
            Sql("INSERT INTO ProductOnhand VALUES (@p1, @p0, '01', 'S', 3), (@p1, @p0, '02', 'M', 2)", style, market);
            Sql("INSERT INTO StyleAttribute VALUES (@p0, 'GIO', 'Shirt', 'MEN', 1)", style);
            // Style(market) and Style("CN") reuse a market. IGNORE lets a second call skip the
            // level row instead of failing on the duplicate.
            Sql("INSERT IGNORE INTO Level (LevelID, MarketID, BrandID, DiscontInEShop, WWSDiscontInEShop, BirthdayDiscontInEShop, BackOrderExtraDiscount, PermitID, DefaultPayment) VALUES ('000', @p0, 'GIO', 0, 0, 0, 0, 1, 0)", market);     // the market's base level
            return (market, style);
        }

        /// <summary>Reloads the catalogue of the running market (CN) and drops ProductManager's cached tables, after a test's rows went in.</summary>
        private static void Reload()
        {
            // Rows of the running market (default categories, packages, better-together rows) are
            // only seen after the catalogue is reloaded, so this must run after the inserts.
            ProductManager.RefreshAllProductCategory();
            // Drops cached tables so the next request reads the rows a test just inserted.
            Evict("ProductManager");
            Evict("CustomerLogicManager");   // the market's levels, maybe cached before the market's level went in
        }

        private static (int Status, string Text) Get(string market, string query)
        {
            // The market parameter comes first, so query must not start with '&'.
            return EShopHandlerTests.Get("market=" + market + "&" + query);
        }

        /// <summary>A list answer without its pageCountOut line</summary>
        private static SCProductColorListViewerDS View(string text)
        {
            // The list answer is the XML followed by a "\npageCountOut=N" line, which is cut off
            // before parsing. If that line is absent, LastIndexOf returns -1 and Substring throws.
            return EShopHandlerTests.Xml<SCProductColorListViewerDS>(text.Substring(0, text.LastIndexOf("\npageCountOut=")));
        }

        /// <summary>
        /// Appended to every list-viewer query: one page of 20, page 0. Tests replace TIMED to
        /// group another way.
        /// </summary>
        private const string Page = "&groupBy=TIMED&brandFilter=0&promotionFilter=0&photoFilter=0&viewMode=0&repeatColumn=4&pageSize=20&currentPageIndex=0&allowPage=true";

        // ---- SCProductController

        [Fact]
        public void SCProduct_GetPreviewData_TheOfficesCachedDataSet()
        {
            // The cached data set is stored as UTF-8 bytes of its XML.
            string key = "K" + NewID(10);
            Sql("INSERT INTO EShopOfficeCacheData VALUES (@p0, @p1, NOW())", key, System.Text.Encoding.UTF8.GetBytes("<ProductDS><StyleInEshop><StyleID>01PREVIEW01</StyleID></StyleInEshop></ProductDS>"));
            ProductDS ds = EShopHandlerTests.Xml<ProductDS>(EShopHandlerTests.Get("controller=SCProductController&method=GetPreviewData&categoryID=" + key).Text);
            Assert.Equal("01PREVIEW01", ds.StyleInEshop.Single().StyleID);
            // An unknown key answers 200 with an empty body.
            Assert.Equal((200, ""), EShopHandlerTests.Get("controller=SCProductController&method=GetPreviewData&categoryID=NONE"));
        }

        [Fact]
        public void SCProduct_GetProductByStyle_ColoursPricesAndStock()
        {
            var (market, style) = Style();
            ProductDS ds = EShopHandlerTests.Xml<ProductDS>(Get(market, "controller=SCProductController&method=GetProductByStyle&styleID=" + style).Text);
            Assert.Equal(new[] { "01", "02" }, ds.ColorsInEshop.Select(c => c.ColorID).OrderBy(c => c));
            Assert.Equal(80m, ds.Price.Single().CurPrice);
            Assert.Equal(5, ds.ProductOnhand.Sum(o => o.Onhand));
            Assert.Empty(EShopHandlerTests.Xml<ProductDS>(Get(market, "controller=SCProductController&method=GetProductByStyle&styleID=01NONE").Text).StyleInEshop);
        }

        [Fact]
        public void SCProduct_GetProductByStyleSimple_TheStyleOnly()
        {
            var (market, style) = Style();
            ProductDS ds = EShopHandlerTests.Xml<ProductDS>(Get(market, "controller=SCProductController&method=GetProductByStyleSimple&styleID=" + style).Text);
            Assert.Equal("Shirt", ds.StyleInEshop.Single().Name);
            Assert.Empty(ds.Price);
        }

        [Fact]
        public void SCProduct_GetProductByItems_StylesOfTheStyleColours()
        {
            var (market, style) = Style();
            // Items are style + colour, comma separated. Two colours of one style give a single
            // style row.
            ProductDS ds = EShopHandlerTests.Xml<ProductDS>(Get(market, "controller=SCProductController&method=GetProductByItems&items=" + style + "01," + style + "02").Text);
            Assert.Equal(style, ds.StyleInEshop.Single().StyleID);
            // With packages included, a single colour still gives just its style.
            ds = EShopHandlerTests.Xml<ProductDS>(Get(market, "controller=SCProductController&method=GetProductByItems&includepackage=true&items=" + style + "02").Text);
            Assert.Equal(style, ds.StyleInEshop.Single().StyleID);
        }

        [Fact]
        public void SCProduct_GetInventory_OfStyleColourOrSize()
        {
            var (market, style) = Style();
            string q = "controller=SCProductController&method=GetInventory&styleID=" + style;
            // 5 is the whole style (3 + 2), then colour 02 alone, then colour 01 in S. Colour 01
            // has nothing in M.
            Assert.Equal((200, "5"), Get(market, q));
            Assert.Equal((200, "2"), Get(market, q + "&colorID=02"));
            Assert.Equal((200, "3"), Get(market, q + "&colorID=01&sizeID=S"));
            Assert.Equal((200, "0"), Get(market, q + "&colorID=01&sizeID=M"));
        }

        [Fact]
        public void SCProduct_GetInventoryBySize_AllColoursOfASize()
        {
            var (market, style) = Style();
            // Only colour 02 has stock in M. An unknown size gives 0.
            Assert.Equal((200, "2"), Get(market, "controller=SCProductController&method=GetInventoryBySize&styleID=" + style + "&sizeID=M"));
            Assert.Equal((200, "0"), Get(market, "controller=SCProductController&method=GetInventoryBySize&styleID=" + style + "&sizeID=XL"));
        }

        [Fact]
        public void SCProduct_GetProductStyleColor_SelectedOrFirstColour()
        {
            var (market, style) = Style();
            // A selected colour is returned as is.
            Assert.Equal((200, "02"), Get(market, "controller=SCProductController&method=GetProductStyleColor&styleID=" + style + "&groupID=&selectColor=02"));
            // With none selected the answer is 01, which is both the style's default colour and
            // its first.
            Assert.Equal((200, "01"), Get(market, "controller=SCProductController&method=GetProductStyleColor&styleID=" + style + "&groupID=&selectColor="));
            Assert.Equal((200, ""), Get(market, "controller=SCProductController&method=GetProductStyleColor&styleID=01NONE&groupID=&selectColor="));
        }

        [Fact]
        public void SCProduct_GetBrandDescription_AndSimplyBrandName()
        {
            // GIM is not inserted here; the answer relies on brand rows already in the test
            // database.
            Assert.Equal((200, "SELBEVO | MEN"), EShopHandlerTests.Get("controller=SCProductController&method=GetBrandDescription&brandID=GIM"));
            Assert.Equal((200, ""), EShopHandlerTests.Get("controller=SCProductController&method=GetBrandDescription&brandID=XX"));
        }

        [Fact]
        public void SCProduct_GetSimplyBrandName_ByTheStylesFirstDigits()
        {
            Assert.Equal((200, "selbevo/ladies"), EShopHandlerTests.Get("controller=SCProductController&method=GetSimplyBrandName&styleID=0212345"));
            // The three style IDs differ only in their first two digits. 99 maps to no brand.
            Assert.Equal((200, "BSX"), EShopHandlerTests.Get("controller=SCProductController&method=GetSimplyBrandName&styleID=0412345"));
            Assert.Equal((200, ""), EShopHandlerTests.Get("controller=SCProductController&method=GetSimplyBrandName&styleID=9912345"));
        }

        [Fact]
        public void SCProduct_LogClickProduct_ABrowsedStyleColourIsRemembered()
        {
            Guid machine = Guid.NewGuid();
            // q ends with "ip=" so each call appends its own address. The style ID is the part of
            // toobjid before the hyphen.
            string q = "controller=SCProductController&method=LogClickProduct&customer=" + Guid.Empty + "&machineGUID=" + machine + "&toobjid=01ABC-02&torefid=13&fromobjid=x&fromrefid=1&ip=";
            Assert.Equal(200, EShopHandlerTests.Get(q + "1.2.3.4").Status);
            Assert.Equal("01ABC", EventLogManager.Instance.GetDTClickProductLog(machine).Single().StyleID);
            // Eleven more clicks after the first make twelve, enough for at least one batch of ten
            // to reach the table.
            for (int i = 10; i <= 20; i++)   // the clicks are written to ClickProductLog ten at a time
                EShopHandlerTests.Get(q.Replace("-02", "-" + i) + "1.2.3.4");
            Assert.NotEqual(0L, Sql("SELECT COUNT(*) FROM ClickProductLog WHERE BrowserGUID = @p0", machine.ToString()));
            // An empty machine GUID and an unreadable IP still answer 200.
            Assert.Equal(200, EShopHandlerTests.Get(q.Replace(machine.ToString(), Guid.Empty.ToString()) + "bad").Status);
        }

        [Fact]
        public void SCProduct_GetDefaultCateRow_TheStyleColoursCategoryUnderAParent()
        {
            string market = "CN", style = "01" + NewID(9);     // the default categories of the running market, loaded with the catalogue
            Sql("INSERT INTO DefaultCategory (MarketID, NodeCategoryID, CategoryID, CategoryName, CategorySequence, StyleID, ColorID, DefaultColor, StyleSequence, StyleColorSequence, `Type`) VALUES (@p0, 'P1', 'C1', 'Shirts', 1, @p1, '02', '01', 1, 1, 0)", market, style);
            Reload();
            var answer = Get(market, "controller=SCProductController&method=GetDefaultCateRow&parentCategory=P1&styleID=" + style + "&colorID=02");
            Assert.Contains("CategoryName=Shirts", answer.Text);
            // The default category row holds colour 02 only, so asking for 01 gives nothing.
            Assert.Equal((200, ""), Get(market, "controller=SCProductController&method=GetDefaultCateRow&parentCategory=P1&styleID=" + style + "&colorID=01"));
        }

        [Fact]
        public void SCProduct_GetCategoryTable_OneCategoryOfTheMarket()
        {
            string market = "M" + NewID(6), category = "C" + NewID(6);
            // The second category's ID is the first's plus "X", so it must not show up when the
            // first is asked for. usecache=false reads the rows just inserted.
            Sql("INSERT INTO Category (CategoryID, ParentCategoryID, MarketID, `Name`, NameLKey, Sequence) VALUES (@p0, 'ROOT', @p1, 'Shirts', 'Shirts', 1), (CONCAT(@p0, 'X'), 'ROOT', @p1, 'Other', 'Other', 2)", category, market);
            string text = Get(market, "controller=SCProductController&method=GetCategoryTable&usecache=false&categoryID=" + category).Text;
            Assert.Contains("<CategoryID>" + category + "</CategoryID>", text);
            Assert.DoesNotContain(category + "X", text);
            Assert.DoesNotContain("<CategoryID>", Get(market, "controller=SCProductController&method=GetCategoryTable&categoryID=NONE").Text);
        }

        [Fact]
        public void SCProduct_Search_StylesByNameWithColoursAndPrices()
        {
            var (market, style) = Style();
            ProductDS ds = EShopHandlerTests.Xml<ProductDS>(Get(market, "controller=SCProductController&method=Search&keyWord=Shirt").Text);
            Assert.Equal(style, ds.StyleInEshop.Single().StyleID);
            Assert.Equal(2, ds.ColorsInEshop.Count);
            Assert.Equal(80m, ds.Price.Single().CurPrice);
            Assert.Empty(EShopHandlerTests.Xml<ProductDS>(Get(market, "controller=SCProductController&method=Search&keyWord=Trousers").Text).StyleInEshop);
        }

        [Fact]
        public void SCProduct_GetDSProductInformation_TheSkusStyle()
        {
            var (market, style) = Style();
            // Style + colour 02 + size M1. Colour and size are cut from the ID after the
            // 11-character style.
            ProductDS ds = EShopHandlerTests.Xml<ProductDS>(Get(market, "controller=SCProductController&method=GetDSProductInformation&productID=" + style + "02M1").Text);
            Assert.Equal(("02", "M1"), (ds.ProductSkun.Single().ColorID, ds.ProductSkun[0].SizeID));
            Assert.Equal(style, ds.StyleInEshop.Single().StyleID);
            // An unknown style still splits into colour and size but finds no style row.
            ds = EShopHandlerTests.Xml<ProductDS>(Get(market, "controller=SCProductController&method=GetDSProductInformation&ignoreTigerInfo=true&productID=01NONEXXXXX02M1").Text);
            Assert.Empty(ds.StyleInEshop);
        }

        [Fact]
        public void SCProduct_GetTogetherPriceByStyleLevel_PriceAndDiscountTogether()
        {
            string market = "M" + NewID(6), primary = "01" + NewID(9);
            // The first row has level '' and the second level VIP; primary style, partner style,
            // price, then discount.
            Sql("INSERT INTO TogetherPrice VALUES ('GIO', @p0, '', @p1, '01AAA', 50, 10), ('GIO', @p0, 'VIP', @p1, '01BBB', 40, 0)", market, primary);
            string q = "controller=SCProductController&method=GetTogetherPriceByStyleLevel&brand=GIO&market=" + market + "&level=&PrimaryStyle=" + primary + "&discount=0&isexist=false&style=";
            // Price and discount come back with two decimals; the untouched values in the next
            // call do not.
            Assert.Equal((200, "50.00\ndiscount=10.00\nisexist=True"), EShopHandlerTests.Get(q + "01AAA"));
            // Level '' matches only the first row. For 01BBB the price and discount stay at the 0
            // passed in, while isexist is still True.
            Assert.Equal((200, "0\ndiscount=0\nisexist=True"), EShopHandlerTests.Get(q + "01BBB"));
        }

        [Fact]
        public void SCProduct_GetProductReceiveTimeByStyle_DaysByRegion()
        {
            string style = "01" + NewID(9);
            Sql("INSERT INTO ProductReceiveTime VALUES (@p0, 'North', 3), (@p0, 'South', 5)", style);
            // The style parameter is a full product ID (style + 01 + S1). Only the asked region's
            // days come back.
            string text = EShopHandlerTests.Get("controller=SCProductController&method=GetProductReceiveTimeByStyle&style=" + style + "01S1&region=South").Text;
            Assert.Contains("<Days>5</Days>", text);
            Assert.DoesNotContain("<Days>3</Days>", text);
        }

        [Fact]
        public void SCProduct_SizeWizad_StylesOfAV2Fit()
        {
            var (market, style) = Style();
            var (_, other) = Style();
            // LAST_INSERT_ID gives each new fit's key for the StyleFit rows. Only the style on the
            // "V2" fit answers True.
            object v2 = Sql("INSERT INTO FitMaster (`Name`) VALUES ('Slim V2'); SELECT LAST_INSERT_ID()");
            object v1 = Sql("INSERT INTO FitMaster (`Name`) VALUES ('Slim'); SELECT LAST_INSERT_ID()");
            Sql("INSERT INTO StyleFit VALUES (@p0, @p1), (@p2, @p3)", style, v2, other, v1);
            Evict("ProductManager");
            Assert.Equal((200, "True"), Get(market, "controller=SCProductController&method=SizeWizad&styleID=" + style));
            Assert.Equal((200, "False"), Get(market, "controller=SCProductController&method=SizeWizad&styleID=" + other));
        }

        [Fact]
        public void SCProduct_GetThicknessMaster_TheThicknesses()
        {
            // A random ID keeps clear of thickness rows already there.
            int id = new Random().Next(100000, 999999);
            Sql("INSERT INTO ThicknessMaster VALUES (@p0, 'Thick')", id);
            Evict("ProductManager");
            ProductDS ds = EShopHandlerTests.Xml<ProductDS>(EShopHandlerTests.Get("controller=SCProductController&method=GetThicknessMaster").Text);
            Assert.Equal("Thick", ds.ThicknessMaster.Single(t => (int)t["ThicknessID"] == id)["Name"]);
        }

        [Fact]
        public void SCProduct_GetStyleColorReport_TheReportsLines()
        {
            string from = "F" + NewID(8), style = "01" + NewID(9);
            Sql("INSERT INTO StyleColorReport VALUES (@p0, 2, @p1, '01', 'a;b;c')", from, style);
            // The stored text is split on ';' into lines. Another colour has no report.
            Assert.Equal((200, "a\nb\nc"), EShopHandlerTests.Get("controller=SCProductController&method=GetStyleColorReport&styleID=" + style + "&colorID=01&fromobj=" + from + "&frommaster=2"));
            Assert.Equal((200, ""), EShopHandlerTests.Get("controller=SCProductController&method=GetStyleColorReport&styleID=" + style + "&colorID=02&fromobj=" + from + "&frommaster=2"));
        }

        /// <summary>A package of the style's colours 01, 02 (both on hand) and 03 (none), in a package group of its own with filter F.</summary>
        private static (string Package, string Group) Package(string market, string style)
        {
            string package = "K" + NewID(8), group = "G" + NewID(8);
            // The group's filter is 'F' + group ID, which the filter tests look up.
            Sql("INSERT INTO ProductPackageGroup VALUES (@p0, @p1, CONCAT('F', @p0), 1, NOW())", group, market);
            Sql("INSERT INTO ProductPackage VALUES (@p0, @p1, @p2, 'Set', 'Set price', '', 1, NOW())", package, market, group);
            // Style() puts stock only under colours 01 and 02, so colour 03 is never on hand.
            Sql("INSERT INTO ProductPackageDetail VALUES (@p0, @p1, '01', 1), (@p0, @p1, '02', 1), (@p0, @p1, '03', 1)", package, style);
            return (package, group);
        }

        [Fact]
        public void SCProduct_GetPackage_TheColoursOnHandOfOneOrAll()
        {
            var (market, style) = Style("CN");      // all packages: those of the running market, loaded with the catalogue
            var (package, _) = Package(market, style);
            Reload();
            ProductDS ds = EShopHandlerTests.Xml<ProductDS>(Get(market, "controller=SCProductController&method=GetPackage&packageID=" + package).Text);
            Assert.Equal("Set", ds.ProductPackage.Single().Description);
            Assert.Equal(new[] { "01", "02" }, ds.ProductPackageDetail.Select(d => d.ColorID).OrderBy(c => c));
            Assert.Empty(EShopHandlerTests.Xml<ProductDS>(Get(market, "controller=SCProductController&method=GetPackage&packageID=NONE").Text).ProductPackage);
            // Without a package ID all packages come back. Only this package's two on-hand colours
            // are counted.
            ds = EShopHandlerTests.Xml<ProductDS>(Get(market, "controller=SCProductController&method=GetPackage").Text);
            Assert.Equal(2, ds.ProductPackageDetail.Count(d => d.PackageID == package));
        }

        [Fact]
        public void SCProduct_GetPackageIgnoreInventory_AllItsColours()
        {
            var (market, style) = Style();
            var (package, _) = Package(market, style);
            ProductDS ds = EShopHandlerTests.Xml<ProductDS>(Get(market, "controller=SCProductController&method=GetPackageIgnoreInventory&packageID=" + package).Text);
            // Ignoring inventory keeps colour 03 too, giving three.
            Assert.Equal(3, ds.ProductPackageDetail.Count);
        }

        [Fact]
        public void SCProduct_GetPackageGroupID_ThePackagesGroup()
        {
            var (market, style) = Style();
            var (package, group) = Package(market, style);
            Assert.Equal((200, group), Get(market, "controller=SCProductController&method=GetPackageGroupID&packageID=" + package));
            Assert.Equal((200, ""), Get(market, "controller=SCProductController&method=GetPackageGroupID&packageID=NONE"));
        }

        [Fact]
        public void SCProduct_GetPackageParentFilter_TheFilterOfThePackagesGroup()
        {
            var (market, style) = ("CN", "01" + NewID(9));      // package groups of the running market, loaded with the catalogue
            var (package, group) = Package(market, style);
            Reload();
            Assert.Equal((200, "F" + group), Get(market, "controller=SCProductController&method=GetPackageParentFilter&packageID=" + package));
            Assert.Equal((200, ""), Get(market, "controller=SCProductController&method=GetPackageParentFilter&packageID=NONE"));
        }

        [Fact]
        public void SCProduct_GetPackageGroup_TheGroupsRow()
        {
            var (package, group) = Package("CN", "01" + NewID(9));
            Reload();
            Assert.Contains("Filter=F" + group, EShopHandlerTests.Get("controller=SCProductController&method=GetPackageGroup&groupID=" + group).Text);
            Assert.Equal((200, ""), EShopHandlerTests.Get("controller=SCProductController&method=GetPackageGroup&groupID=NONE"));
        }

        [Fact]
        public void SCProduct_GetPackageDTByFilter_PackagesOfTheGroupsWithAFilter()
        {
            var (package, group) = Package("CN", "01" + NewID(9));
            Reload();
            Assert.Contains("<PackageID>" + package + "</PackageID>", Get("CN", "controller=SCProductController&method=GetPackageDTByFilter&filter=F" + group + "&packagegroup=").Text);
            Assert.Contains("<PackageID>" + package + "</PackageID>", Get("CN", "controller=SCProductController&method=GetPackageDTByFilter&filter=&packagegroup=" + group).Text);
            Assert.DoesNotContain("<PackageID>", Get("CN", "controller=SCProductController&method=GetPackageDTByFilter&filter=NONE&packagegroup=").Text);
        }

        [Fact]
        public void SCProduct_GetKeyLooksByStyle_PackagesHoldingTheStyle()
        {
            var (market, style) = Style();
            var (package, _) = Package(market, style);
            Package(market, style);                                                 // a package, not a key look
            // Only this package is marked type 4, so the second package of the same style must not
            // come back.
            Sql("UPDATE ProductPackage SET `Type` = 4 WHERE PackageID = @p0", package);
            ProductDS ds = EShopHandlerTests.Xml<ProductDS>(Get(market, "controller=SCProductController&method=GetKeyLooksByStyle&styleID=" + style).Text);
            Assert.Equal(package, ds.ProductPackage.Single().PackageID);
            // Colours 01 and 02 are on hand. 03 has no stock row and is left out.
            Assert.Equal(2, ds.ProductPackageDetail.Count);
        }

        [Fact]
        public void SCProduct_GetBeforeAfterPackageByTopic_ThePackagesOfATopic()
        {
            var (package, _) = Package("CN", "01" + NewID(9));
            Guid topic = Guid.NewGuid();
            Sql("INSERT INTO BeforeAfterPackage VALUES (@p0, '01AAA', '01', 1, @p1), (@p0, '01BBB', '01', 2, @p2)", package, topic.ToString(), Guid.NewGuid().ToString());
            Reload();
            string text = EShopHandlerTests.Get("controller=SCProductController&method=GetBeforeAfterPackageByTopic&topicid=" + topic).Text;
            Assert.Contains("01AAA", text);
            Assert.DoesNotContain("01BBB", text);
        }

        [Fact]
        public void SCProduct_GetPackagePhotoByPhotoID_ThePhoto()
        {
            Guid photo = Guid.NewGuid();
            Sql("INSERT INTO PackagePhoto VALUES (@p0, 'K1', '/p/1.jpg')", photo.ToString());
            Reload();
            Assert.Contains("<Url>/p/1.jpg</Url>", EShopHandlerTests.Get("controller=SCProductController&method=GetPackagePhotoByPhotoID&photoid=" + photo).Text);
        }

        [Fact]
        public void SCProduct_GetPremium_CurrentPremiumsWithTheirProducts()
        {
            var (market, style) = Style();
            Guid premium = Guid.NewGuid(), past = Guid.NewGuid();
            // The first premium runs from yesterday to tomorrow. The second ended long ago, so it
            // is missing from the current list but still found by its GUID.
            Sql("INSERT INTO PremiumHeader VALUES (@p0, @p1, 'Gift', 100, 0, NOW() - INTERVAL 1 DAY, NOW() + INTERVAL 1 DAY, 0), (@p2, @p1, 'Old', 100, 0, '2020-01-01', '2020-02-01', 0)", premium.ToString(), market, past.ToString());
            // The product ID is style + colour 01 + size S.
            Sql("INSERT INTO PremiumDetail VALUES (@p0, CONCAT(@p1, '01S'), @p1, '01', 'S', 10)", premium.ToString(), style);
            ProductDS ds = EShopHandlerTests.Xml<ProductDS>(Get(market, "controller=SCProductController&method=GetPremium").Text);
            Assert.Equal("Gift", ds.PremiumHeader.Single().Description);
            Assert.Equal(style, ds.StyleInEshop.Single().StyleID);
            Assert.Equal("Old", EShopHandlerTests.Xml<ProductDS>(Get(market, "controller=SCProductController&method=GetPremium&premiumGUID=" + past).Text).PremiumHeader.Single().Description);
        }

        /// <summary>A style of the running market in a new category C under a new parent P.</summary>
        private static (string Style, string Category, string Parent) Categorized()
        {
            var (_, style) = Style("CN");
            string category = "C" + NewID(6), parent = "P" + NewID(6);
            // The category sits under the new parent, which has no parent of its own.
            Sql("INSERT INTO Category (CategoryID, ParentCategoryID, MarketID, `Name`, NameLKey, `Type`, Sequence) VALUES (@p0, @p1, 'CN', 'Shirts', 'Shirts', 0, 1), (@p1, '', 'CN', 'Men', 'Men', 0, 1)", category, parent);
            Sql("INSERT INTO ProductCategoryInEshop VALUES (@p0, @p1, 'CN', 1)", category, style);
            Reload();
            return (style, category, parent);
        }

        [Fact]
        public void SCProduct_GetProductsInCategory_StylesOfTheCategoryOnHand()
        {
            var (style, category, _) = Categorized();
            ProductDS ds = EShopHandlerTests.Xml<ProductDS>(Get("CN", "controller=SCProductController&method=GetProductsInCategory&categoryID=" + category + "&brandID=&usecache=false").Text);
            Assert.Equal(style, ds.StyleInEshop.Single().StyleID);
            Assert.Equal(5, ds.ProductOnhand.Sum(o => o.Onhand));
            // An unknown category gives no styles, with or without the cache.
            Assert.Empty(EShopHandlerTests.Xml<ProductDS>(Get("CN", "controller=SCProductController&method=GetProductsInCategory&categoryID=NONE&brandID=").Text).StyleInEshop);
        }

        [Fact]
        public void SCProduct_GetDefaultCategory_TheStylesCategoryUnderTheParent()
        {
            var (style, category, parent) = Categorized();
            ProductDS ds = EShopHandlerTests.Xml<ProductDS>(Get("CN", "controller=SCProductController&method=GetDefaultCategory&parentCategory=" + parent + "&styleID=" + style + "&colorID=01").Text);
            Assert.Equal(category, ds.Category.Single().CategoryID);
            Assert.Empty(EShopHandlerTests.Xml<ProductDS>(Get("CN", "controller=SCProductController&method=GetDefaultCategory&parentCategory=NONE&styleID=" + style + "&colorID=01").Text).Category);
        }

        [Fact]
        public void SCProduct_GetSizeMeasurement_TheSizeChartOfTheStylesGender()
        {
            var (market, men) = Style();
            var (_, women) = Style();
            Sql("UPDATE StyleAttribute SET Gender = 'WOMEN' WHERE StyleID = @p0", women);
            // The answer is the HtmlContent key, not its content. Only the men's style has a key
            // inserted.
            Sql("INSERT INTO HtmlContent (BrandID, MarketID, `Key`, Content) VALUES ('GIO', @p0, CONCAT('SIZE_MEASURE_', LEFT(@p1, 4), '_1'), 'chart')", market, men);
            Assert.Equal((200, "SIZE_MEASURE_" + men.Substring(0, 4) + "_1"), Get(market, "controller=SCProductController&method=GetSizeMeasurement&styleID=" + men));
            Assert.Equal((200, ""), Get(market, "controller=SCProductController&method=GetSizeMeasurement&styleID=" + women));
        }

        [Fact]
        public void SCProduct_GetRelaPackages_OtherPackagesOfTheGroup()
        {
            var (package, group) = Package("CN", "01" + NewID(9));
            string other = "K" + NewID(8);
            Sql("INSERT INTO ProductPackage VALUES (@p0, 'CN', @p1, 'Set 2', '', '', 1, NOW())", other, group);
            Reload();
            string text = Get("CN", "controller=SCProductController&method=GetRelaPackages&packageID=" + package).Text;
            Assert.Contains("PackageID=" + other, text);
            // The asked package is itself left out of its group's related packages.
            Assert.DoesNotContain(package, text);
            Assert.Equal((200, ""), Get("CN", "controller=SCProductController&method=GetRelaPackages&packageID=NONE"));
        }

        // ---- SCSearchProductController, UCSearchController

        [Fact]
        public void SCSearchProduct_SearchStyles_SimilarStyleColoursBestFirst()
        {
            string market = "M" + NewID(6), style = "01" + NewID(9);
            // Rows of another style are left out. The rest come back by the last column, highest
            // first: 01BBB02 (5) before 01AAA01 (1).
            Sql("INSERT INTO SimilarStyle VALUES (@p0, @p1, '01AAA', '01', 1), (@p0, @p1, '01BBB', '02', 5), (@p0, 'OTHER', '01CCC', '01', 9)", market, style);
            Assert.Equal((200, "01BBB02\n01AAA01"), Get(market, "controller=SCSearchProductController&method=SearchStyles&similarStyleID=" + style));
            Assert.Equal((200, ""), Get(market, "controller=SCSearchProductController&method=SearchStyles&similarStyleID=01NONE"));
        }

        [Fact]
        public void SCSearchProduct_GetCompletionList_KeywordsHoldingTheTextWithTheirCounts()
        {
            string word = "W" + NewID(8);
            // Keyword and search count per row. The middle keyword holds the text only after a
            // prefix.
            Sql("INSERT INTO SearchResult VALUES (@p0, 3), (CONCAT('pre ', @p0, 'x'), 5), (CONCAT(@p0, 'y'), 7)", word);
            Evict("ProductManager");
            var answer = EShopHandlerTests.Get("controller=SCSearchProductController&method=GetCompletionList&prefixText=" + word + "&count=2");
            // Three keywords hold the text, so count=2 is what limits the lines to two.
            Assert.Equal(2, answer.Text.Split('\n').Count(line => line.Contains(word)));     // at most count
            // The completion is the keyword without the "pre " context, followed directly by its
            // count: word + "x" and 5.
            Assert.Equal((200, word + "x5"), EShopHandlerTests.Get("controller=SCSearchProductController&method=GetCompletionList&prefixText=" + word + "x&count=5&contextKey=pre "));
            Assert.Equal((200, ""), EShopHandlerTests.Get("controller=SCSearchProductController&method=GetCompletionList&prefixText=" + word + "zz&count=5"));
        }

        [Fact]
        public void SCSearchProduct_FormatSearchParam_KeywordPriceRangeAndProductID()
        {
            string q = "controller=SCSearchProductController&method=FormatSearchParam&formatedKeyWord=&formatedFromPrice=0&formatedToPrice=0&productIDKeyword=&freeTextKeyWord=";
            // "X元至Y元" sets both bounds and leaves X as the keyword. The answer starts with an
            // empty line.
            Assert.Equal((200, "\nformatedKeyWord=衬衫\nformatedFromPrice=100\nformatedToPrice=200\nproductIDKeyword="), EShopHandlerTests.Get(q + Uri.EscapeDataString("衬衫 100元至200元")));
            // An 8-digit number is taken as the product ID, and "小于Y元" gives 0 to Y.
            Assert.Equal((200, "\nformatedKeyWord=裤\nformatedFromPrice=0\nformatedToPrice=300\nproductIDKeyword=01234567"), EShopHandlerTests.Get(q + Uri.EscapeDataString("裤 01234567 小于300元")));
            // With no text the bounds become -1 and 99999, which match any price.
            Assert.Equal((200, "\nformatedKeyWord=\nformatedFromPrice=-1\nformatedToPrice=99999\nproductIDKeyword="), EShopHandlerTests.Get(q));
        }

        [Fact]
        public void UCSearch_SearchProductController_ASearchControllerOfTheSameSettings()
        {
            Assert.Equal((200, typeof(SCSearchProductController).FullName), EShopHandlerTests.Get("controller=UCSearchController&method=SearchProductController"));
        }

        // ---- SCYourFavorController and the pages on it

        /// <summary>The style of Style() as a favourite (colour 01, place 2, rank 1) for a sex and city of its own; its category C (under P) holds it. Another style of the market is a favourite of market XX.</summary>
        private static (string Market, string Style, string Sex, int City, string Category, string Parent) Favor()
        {
            var (market, style) = Style();
            string sex = NewID(6), category = "C" + NewID(6), parent = "P" + NewID(6);
            // A 7-digit random city keeps the favourite from matching rows of other tests.
            int city = new Random().Next(1000000, 9999999);
            // Market, style, colour 01, place 2, rank 1, then the random sex and city that select
            // this row.
            Sql("INSERT INTO Favor VALUES (@p0, @p1, '01', 2, 1, @p2, @p3)", market, style, sex, city);
            Sql("INSERT INTO Category (CategoryID, ParentCategoryID, MarketID, `Name`, NameLKey) VALUES (@p0, @p1, @p2, 'Shirts', 'Shirts')", category, parent, market);
            Sql("INSERT INTO ProductCategoryInEshop VALUES (@p0, @p1, @p2, 1)", category, style, market);
            var (_, other) = Style(market);
            Sql("INSERT INTO Favor VALUES ('XX', @p0, '01', 1, 1, @p1, @p2)", other, sex, city);   // a favourite of another market, in stock here too
            return (market, style, sex, city, category, parent);
        }

        private static SCYourFavorControllerDS.ProductRow FavorRow(string text)
        {
            return EShopHandlerTests.Xml<SCYourFavorControllerDS>(text).Product.Single();
        }

        [Fact]
        public void SCYourFavor_GetDSFavor_ByProfileWithPrices()
        {
            var f = Favor();
            string q = "controller=SCYourFavorController&method=GetDSFavor&sex=" + f.Sex + "&title=&nation=" + f.Market + "&monthInCome=0&marry=&education=&birthDay=1980-01-01&cityID=" + f.City;
            SCYourFavorControllerDS.ProductRow row = FavorRow(Get(f.Market, q).Text);
            Assert.Equal((f.Style, "01", "Shirt"), (row.ProductID, row.ColorID, row.ProductName));
            // Prices come from Style(): 100 original, 80 current, 70 WWS. Place 2 comes from the
            // Favor row.
            Assert.Equal((100m, 80m, 70m, (short)2, "N"), (row.OriginPrice, row.NewPrice, row.WWSPrice, row.Place, row.IsNew));
            // The style colour passed in is left out of its own favourites, leaving none.
            Assert.Empty(EShopHandlerTests.Xml<SCYourFavorControllerDS>(Get(f.Market, q + "&styleID=" + f.Style + "&colorID=01").Text).Product);
        }

        [Fact]
        public void SCYourFavor_GetDSFavorNew_NewColoursUnderAParentCategory()
        {
            var f = Favor();
            SCYourFavorControllerDS.ProductRow row = FavorRow(Get(f.Market, "controller=SCYourFavorController&method=GetDSFavor&parentCategoryID=" + f.Parent + "&brandID=").Text);
            // Listed under the parent category, the same colour is marked new (Y).
            Assert.Equal((f.Style, "Y"), (row.ProductID, row.IsNew));
            Assert.Empty(EShopHandlerTests.Xml<SCYourFavorControllerDS>(Get(f.Market, "controller=SCYourFavorController&method=GetDSFavor&parentCategoryID=NONE&brandID=").Text).Product);
        }

        [Fact]
        public void SCYourFavor_GetDSFavorBackOrder_BackOrderedColoursUnderAParentCategory()
        {
            var f = Favor();
            // Market, product ID (style + colour 01 + size S), style and colour.
            Sql("INSERT INTO BackOrderProduct VALUES (@p0, @p1, @p2, '01', NOW(), NOW())", f.Market, f.Style + "01S", f.Style);
            SCYourFavorControllerDS.ProductRow row = FavorRow(Get(f.Market, "controller=SCYourFavorController&method=GetDSFavorBackOrder&parentCategoryID=" + f.Parent + "&brandID=").Text);
            Assert.Equal((f.Style, "01", 80m), (row.ProductID, row.ColorID, row.NewPrice));
        }

        [Fact]
        public void SCYourFavor_GetDSFavor1_FavouritesOfACategory()
        {
            var f = Favor();
            SCYourFavorControllerDS.ProductRow row = FavorRow(Get(f.Market, "controller=SCYourFavorController&method=GetDSFavor1&productCategoryID=" + f.Category).Text);
            Assert.Equal((f.Style, "Y"), (row.ProductID, row.IsNew));
            Assert.Empty(EShopHandlerTests.Xml<SCYourFavorControllerDS>(Get(f.Market, "controller=SCYourFavorController&method=GetDSFavor1&productCategoryID=NONE").Text).Product);
        }

        [Fact]
        public void SCYourFavor_GetDSFavorOfItems_TheGivenStyleColours()
        {
            var (market, style) = Style();
            var rows = EShopHandlerTests.Xml<SCYourFavorControllerDS>(Get(market, "controller=SCYourFavorController&method=GetDSFavor&styleColorItems=" + style + "02," + style + "09").Text).Product;
            // Colour 09 does not exist, so only 02 comes back, at place 1.
            Assert.Equal(("02", 80m, (short)1), (rows.Single().ColorID, rows[0].NewPrice, rows[0].Place));
        }

        [Fact]
        public void FormYourFavor_GetDSYourFavor_ByTheVisitorsSexAndCity()
        {
            var f = Favor();
            Assert.Equal(f.Style, FavorRow(Get(f.Market, "controller=FormYourFavorController&method=GetDSYourFavor&city=" + f.City + "&gender=" + f.Sex).Text).ProductID);
            Assert.Empty(EShopHandlerTests.Xml<SCYourFavorControllerDS>(Get(f.Market, "controller=FormYourFavorController&method=GetDSYourFavor&city=" + f.City).Text).Product.Where(p => p.ProductID == f.Style));   // no sex: not for this sex's favourites
            Assert.Equal(f.Style, FavorRow(Get(f.Market, "controller=FormYourFavorController&method=GetDSYourFavor&city=" + f.City + "&gender=" + f.Sex + "&birthYear=1990").Text).ProductID);
            // Asking from the favourite's own style colour leaves it out.
            Assert.Empty(EShopHandlerTests.Xml<SCYourFavorControllerDS>(Get(f.Market, "controller=FormYourFavorController&method=GetDSYourFavor&city=" + f.City + "&gender=" + f.Sex + "&productID=" + f.Style + "&colorID=01").Text).Product);
        }

        [Fact]
        public void FormNewArrival_GetDSYourFavor_NewColoursUnderAParentCategory()
        {
            var f = Favor();
            Assert.Equal(f.Style, FavorRow(Get(f.Market, "controller=FormNewArrivalController&method=GetDSYourFavor&parentCategoryID=" + f.Parent + "&brandID=").Text).ProductID);
        }

        [Fact]
        public void FormProductCategory2_GetDSYourFavor_FavouritesOfACategory()
        {
            var f = Favor();
            Assert.Equal(f.Style, FavorRow(Get(f.Market, "controller=FormProductCategory2Controller&method=GetDSYourFavor&productCategoryID=" + f.Category).Text).ProductID);
        }

        // ---- SCFittingRoomController, UCFittingRoomController

        private static (int Status, string Text) Room(Guid machine, string query)
        {
            return EShopHandlerTests.Get("controller=SCFittingRoomController&init.machineGUID=" + machine + "&" + query);
        }

        [Fact]
        public void SCFittingRoom_AddToFittingRoom_AndTheRoomAndItsCount()
        {
            Guid machine = Guid.NewGuid();
            Room(machine, "method=AddToFittingRoom&styleID=01AAA&colorID=01");
            Room(machine, "method=AddToFittingRoom&styleID=01AAA&colorID=02");
            // An empty style ID is not added, yet the call still answers 200. The count stays at
            // two.
            Assert.Equal(200, Room(machine, "method=AddToFittingRoom&styleID=&colorID=03").Status);
            Assert.Equal((200, "2"), Room(machine, "method=GetQtyInFittingRoom"));
            FittingRoomDS ds = EShopHandlerTests.Xml<FittingRoomDS>(Room(machine, "method=FittingRoom").Text);
            Assert.Equal(new[] { "01", "02" }, ds.StyleColorInFittingRoom.Where(r => r.Cancel == "N").Select(r => r.ColorID).OrderBy(c => c));
            // Without init.machineGUID the controller cannot start and the handler answers 500.
            Assert.Equal(500, EShopHandlerTests.Get("controller=SCFittingRoomController&method=GetQtyInFittingRoom").Status);    // not initialized
        }

        [Fact]
        public void SCFittingRoom_RemoveItem_CancelsOneStyleColour()
        {
            Guid machine = Guid.NewGuid();
            Room(machine, "method=AddToFittingRoom&styleID=01AAA&colorID=01");
            Room(machine, "method=AddToFittingRoom&styleID=01AAA&colorID=02");
            Room(machine, "method=RemoveItem&styleID=01AAA&colorID=02");
            // RemoveItem keeps the row and sets Cancel to 'Y', so both colours are still listed,
            // 01 as N and 02 as Y.
            Assert.Equal("N,Y", string.Join(",", EShopHandlerTests.Xml<FittingRoomDS>(Room(machine, "method=FittingRoom").Text).StyleColorInFittingRoom.OrderBy(r => r.ColorID).Select(r => r.Cancel)));
            Assert.Equal("Y", Sql("SELECT Cancel FROM StyleColorInFittingRoom WHERE MachineGuid = @p0 AND ColorID = '02'", machine.ToString()));

            // The customer parameter goes before method, so this prefix ends with "method=".
            string customer = "customer=" + Guid.NewGuid() + "&method=";   // a logged-in customer's item too
            Room(machine, customer + "AddToFittingRoom&styleID=01AAA&colorID=03");
            Room(machine, customer + "RemoveItem&styleID=01AAA&colorID=03");
            Assert.Equal("Y", EShopHandlerTests.Xml<FittingRoomDS>(Room(machine, customer + "FittingRoom").Text).StyleColorInFittingRoom.Single(r => r.ColorID == "03").Cancel);
        }

        [Fact]
        public void SCFittingRoom_RemoveAll_CancelsEverything()
        {
            Guid machine = Guid.NewGuid();
            Room(machine, "method=AddToFittingRoom&styleID=01AAA&colorID=01");
            Room(machine, "method=AddToFittingRoom&styleID=01BBB&colorID=02");
            Room(machine, "method=RemoveAll");
            Assert.Equal(2L, Convert.ToInt64(Sql("SELECT COUNT(*) FROM StyleColorInFittingRoom WHERE MachineGuid = @p0 AND Cancel = 'Y'", machine.ToString())));
        }

        [Fact]
        public void SCFittingRoom_AddFittingOn_OneOfACategoryOnTheModelAddingAgainTakesItOff()
        {
            var (market, style) = Style();
            var (_, other) = Style();
            Guid machine = Guid.NewGuid();
            string q = "market=" + market + "&method=AddFittingOn&model=1&colorID=01&styleID=";
            Room(machine, q + style);
            // Splitting on the tag gives one more piece than there are FittingOn elements.
            Assert.Equal(1, Room(machine, "market=" + market + "&method=FittingRoom").Text.Split(new[] { "<FittingOn>" }, StringSplitOptions.None).Length - 1);
            // Both styles are 'Shirt' in StyleAttribute, so the second takes the first one's place
            // on the model.
            Room(machine, q + other);       // same category (Shirt): replaces the first
            Assert.Equal(other, Sql("SELECT GROUP_CONCAT(StyleID) FROM FittingOn WHERE MachineGuid = @p0", machine.ToString()));
            // Putting on the style already worn takes it off, leaving no row for the machine.
            Room(machine, q + other);
            Assert.Null(Sql("SELECT StyleID FROM FittingOn WHERE MachineGuid = @p0", machine.ToString()));
        }

        [Fact]
        public void SCFittingRoom_RemoveFittingOn_TakesOneOff()
        {
            Guid machine = Guid.NewGuid();
            // Customer, machine, model, style, colour and place. Two rows on model 1, at places 20
            // and 30.
            Sql("INSERT INTO FittingOn VALUES (@p0, @p1, '1', '01AAA', '01', 20, NOW()), (@p0, @p1, '1', '01BBB', '01', 30, NOW())", Guid.Empty.ToString(), machine.ToString());
            Room(machine, "method=RemoveFittingOn&model=1&styleID=01AAA&colorID=01");
            // A style that is not worn changes nothing.
            Room(machine, "method=RemoveFittingOn&model=1&styleID=01XXX&colorID=01");
            Assert.Equal("01BBB", Sql("SELECT GROUP_CONCAT(StyleID) FROM FittingOn WHERE MachineGuid = @p0", machine.ToString()));
        }

        [Fact]
        public void SCFittingRoom_ResetFittingOn_UndressesOneModel()
        {
            Guid machine = Guid.NewGuid();
            Sql("INSERT INTO FittingOn VALUES (@p0, @p1, '1', '01AAA', '01', 20, NOW()), (@p0, @p1, '0', '01BBB', '01', 30, NOW())", Guid.Empty.ToString(), machine.ToString());
            // Only model 1's rows go. The model 0 row stays.
            Room(machine, "method=ResetFittingOn&model=1");
            Assert.Equal("0", Sql("SELECT GROUP_CONCAT(Model) FROM FittingOn WHERE MachineGuid = @p0", machine.ToString()));
        }

        /// <summary>A fitting room page on new folders of photos: the room's (models, backgrounds) and the products' (style 01 on model 1 only).</summary>
        private static (Guid Machine, string Market, string Style, string RoomFolder, string Query) Fitting()
        {
            var (market, style) = Style();
            Guid machine = Guid.NewGuid();
            // A new folder per call keeps the tests' photos and composed images apart.
            string root = Path.Combine(Path.GetTempPath(), "fitting-" + NewID(8)), room = root + "/room/", product = root + "/product/";
            Directory.CreateDirectory(room + "mt");
            Directory.CreateDirectory(product + style);
            foreach (string name in new[] { "mt/modelbackground.png", "mt/model11.png", "mt/ModelBackGround1.jpg", "mt/SimplyFittongRoomBG.jpg", "mt/model1_1A.png", "mt/model1_1B.png" })
                Picture(room + name, Color.White);
            foreach (string name in new[] { "afit0111.png", "01_5_1_1_0240_0800.png" })
                Picture(product + style + "/" + name, Color.Red);
            return (machine, market, style, room, "controller=UCFittingRoomController&market=" + market + "&init.machineGuid=" + machine + "&init.fittingRoomPhotoPathLoacl=" + room + "&init.productPhotoPathLocal=" + product + "&method=");
        }

        private static void Picture(string path, Color color)
        {
            // 240 by 800 pixels. The Graphics is disposed before Save, so the fill is finished
            // when the file is written.
            using (Bitmap bitmap = new Bitmap(240, 800))
            {
                using (Graphics g = Graphics.FromImage(bitmap))
                    g.Clear(color);
                // The format follows the extension: JPEG for ".jpg", PNG otherwise.
                bitmap.Save(path, path.EndsWith(".jpg") ? ImageFormat.Jpeg : ImageFormat.Png);
            }
        }

        /// <summary>The style colours 01 and 02 of the fitting room's style in the room, 02 added last.</summary>
        private static void InRoom((Guid Machine, string Market, string Style, string RoomFolder, string Query) f)
        {
            // Colour 01 an hour ago and 02 now, so 02 is the last added.
            Sql("INSERT INTO StyleColorInFittingRoom VALUES (@p0, @p1, @p2, '01', 'N', NOW() - INTERVAL 1 HOUR), (@p0, @p1, @p2, '02', 'N', NOW())", Guid.Empty.ToString(), f.Machine.ToString(), f.Style);
        }

        [Fact]
        public void UCFittingRoom_FittingRoom_AndInFittingRoomCountOfThoseWithAModelPhoto()
        {
            var f = Fitting();
            InRoom(f);
            Assert.Equal(2, EShopHandlerTests.Xml<FittingRoomDS>(EShopHandlerTests.Get(f.Query + "FittingRoom").Text).StyleColorInFittingRoom.Count);
            // Of the two style colours in the room, only 01 has a model photo in the product
            // folder.
            Assert.Equal((200, "1"), EShopHandlerTests.Get(f.Query + "InFittingRoomCount"));
        }

        [Fact]
        public void UCFittingRoom_FlushFittingRoom_CancelsAllAndUndresses()
        {
            var f = Fitting();
            InRoom(f);
            Sql("INSERT INTO FittingOn VALUES (@p0, @p1, '1', @p2, '01', 20, NOW())", Guid.Empty.ToString(), f.Machine.ToString(), f.Style);
            EShopHandlerTests.Get(f.Query + "FlushFittingRoom");
            Assert.Equal(2L, Convert.ToInt64(Sql("SELECT COUNT(*) FROM StyleColorInFittingRoom WHERE MachineGuid = @p0 AND Cancel = 'Y'", f.Machine.ToString())));
            Assert.Null(Sql("SELECT StyleID FROM FittingOn WHERE MachineGuid = @p0", f.Machine.ToString()));
        }

        [Fact]
        public void UCFittingRoom_FlushFittingOn_TakesOffAPlace()
        {
            var f = Fitting();
            Sql("INSERT INTO FittingOn VALUES (@p0, @p1, '1', '01AAA', '01', 20, NOW()), (@p0, @p1, '1', '01BBB', '01', 30, NOW())", Guid.Empty.ToString(), f.Machine.ToString());
            // Only the row at place 20 is taken off.
            EShopHandlerTests.Get(f.Query + "FlushFittingOn&Place=20");
            Assert.Equal("01BBB", Sql("SELECT GROUP_CONCAT(StyleID) FROM FittingOn WHERE MachineGuid = @p0", f.Machine.ToString()));
        }

        [Fact]
        public void UCFittingRoom_GetLastAddInStyleColorModel_TheModelOfTheLastAdded()
        {
            var f = Fitting();
            Assert.Equal((200, ""), EShopHandlerTests.Get(f.Query + "GetLastAddInStyleColorModel"));
            InRoom(f);
            // The empty answer above may be cached. Dropping the cache lets the next call see the
            // rows just inserted.
            Evict("FittingRoomManager");
            // The "02" here is the style colour added last in InRoom, not a model number.
            Assert.Equal((200, "1"), EShopHandlerTests.Get(f.Query + "GetLastAddInStyleColorModel"));     // 02, the last, has no photo: model 1
            Picture(f.RoomFolder.Replace("/room/", "/product/") + f.Style + "/afit0201.png", Color.Blue);
            // Once colour 02 has its own photo, the last added no longer falls back to model 1.
            Assert.Equal((200, "0"), EShopHandlerTests.Get(f.Query + "GetLastAddInStyleColorModel"));
        }

        [Fact]
        public void UCFittingRoom_GetFavorDSByFittingRoom_StyleColoursWithAPhotoOfTheModel()
        {
            var f = Fitting();
            InRoom(f);
            var rows = EShopHandlerTests.Xml<SCYourFavorControllerDS>(EShopHandlerTests.Get(f.Query + "GetFavorDSByFittingRoom&model=1").Text).Product;
            Assert.Equal((f.Style, "01", (short)1), (rows.Single().ProductID, rows[0].ColorID, rows[0].Place));
            // No product photo exists for model 0. Without a model the single colour 01 still
            // comes back.
            Assert.Empty(EShopHandlerTests.Xml<SCYourFavorControllerDS>(EShopHandlerTests.Get(f.Query + "GetFavorDSByFittingRoom&model=0").Text).Product);
            Assert.Single(EShopHandlerTests.Xml<SCYourFavorControllerDS>(EShopHandlerTests.Get(f.Query + "GetFavorDSByFittingRoom").Text).Product);
        }

        [Fact]
        public void UCFittingRoom_GetFittingImageFile_ComposedIntoTheRoomFolder()
        {
            var f = Fitting();
            var answer = EShopHandlerTests.Get(f.Query + "GetFittingImageFile&model=1&direction=1&outerStyle=&outerColor=&topStyle=" + f.Style + "&topColor=01&bottomStyle=&bottomColor=&accessoriesStyle=&accessoriesColor=&photosize=2");
            // The file name is the model and direction ("11"), then the outer, top, bottom and
            // accessories style colours joined by '$', then the photo size; with only a top given
            // that gives "11$" + style + "01$$2.jpg".
            Assert.Equal((200, "11$" + f.Style + "01$$2.jpg"), answer);
            using (Image image = Image.FromFile(f.RoomFolder + answer.Text))
                Assert.Equal(115, image.Width);

            Sql("INSERT INTO FittingOn VALUES (@p0, @p1, '1', @p2, '01', 20, NOW())", Guid.Empty.ToString(), f.Machine.ToString(), f.Style);
            answer = EShopHandlerTests.Get(f.Query + "GetFittingImageFile&customerGuid=" + Guid.Empty + "&machineGuid=" + f.Machine + "&model=1&direction=1&photoSize=-1&simplyFittingRoom=false");
            // Built from the FittingOn rows rather than the query's style colours, this name has
            // no '$' separators and no size: "11" + style + "01.jpg".
            Assert.Equal((200, "11" + f.Style + "01.jpg"), answer);
            Assert.True(File.Exists(f.RoomFolder + answer.Text));
        }

        [Fact]
        public void UCFittingRoom_TakePhoto_RemembersTheOutfitOnce()
        {
            var f = Fitting();
            string q = f.Query + "TakePhoto&model=1&direction=1&outerStyle=&outerColor=&topStyle=" + f.Style + "&topColor=01&bottomStyle=&bottomColor=&accessoriesStyle=&accessoriesColor=";
            EShopHandlerTests.Get(q);
            // Taking the same outfit twice leaves one history row.
            EShopHandlerTests.Get(q);
            Assert.Equal(f.Style, Sql("SELECT GROUP_CONCAT(TopStyleID) FROM FittingHistory WHERE MachineGuid = @p0", f.Machine.ToString()));
        }

        [Fact]
        public void UCFittingRoom_GetHistoryfittingHistory_PhotoNamesNewestFirst()
        {
            var f = Fitting();
            Sql("INSERT INTO FittingHistory VALUES (UUID(), @p0, @p1, '1', '', '', '01AAA', '01', '', '', '', '', NOW() - INTERVAL 1 DAY), (UUID(), @p0, @p1, '0', '01BBB', '02', '', '', '', '', '', '', NOW())", Guid.Empty.ToString(), f.Machine.ToString());
            // History names follow the same model, direction, outer$top$bottom$accessories pattern
            // with no size: the outer-only row gives "0101BBB02$$$.jpg", the top-only row
            // "11$01AAA01$$.jpg", and the newer row comes first.
            Assert.Equal((200, "0101BBB02$$$.jpg\n11$01AAA01$$.jpg"), EShopHandlerTests.Get(f.Query + "GetHistoryfittingHistory&customerGuid=" + Guid.Empty + "&machineGuid=" + f.Machine));
        }

        [Fact]
        public void UCFittingRoom_GetTakenPhotos_TakenPhotosOfAModelThatExist()
        {
            var f = Fitting();
            Sql("INSERT INTO FittingHistory VALUES (UUID(), @p0, @p1, '1', '', '', '01AAA', '01', '', '', '', '', NOW()), (UUID(), @p0, @p1, '1', '', '', '01BBB', '01', '', '', '', '', NOW())", Guid.Empty.ToString(), f.Machine.ToString());
            // Only photos present in the room folder are listed. 01BBB has no file and is left
            // out.
            File.WriteAllText(f.RoomFolder + "11$01AAA01$$.jpg", "");
            Assert.Equal((200, "[0, 11$01AAA01$$.jpg]"), EShopHandlerTests.Get(f.Query + "GetTakenPhotos&currentModel=1"));
        }

        [Fact]
        public void UCFittingRoom_GetProductName_StyleAndColourNames()
        {
            var f = Fitting();
            Assert.Equal((200, "Shirt(01色)"), EShopHandlerTests.Get(f.Query + "GetProductName&styleID=" + f.Style + "&colorID=01"));
            // An unknown colour makes the handler fail with 500 instead of answering empty.
            Assert.Equal(500, EShopHandlerTests.Get(f.Query + "GetProductName&styleID=" + f.Style + "&colorID=09").Status);
        }

        // ---- SCProductColorListViewerController

        private static SCProductColorListViewerDS Viewer(string market, string query)
        {
            var answer = Get(market, "controller=SCProductColorListViewerController&" + query + Page);
            // The tuple compare puts the answer text in the failure message only when the status
            // is not 200. On success both sides are (200, "").
            Assert.Equal((200, ""), (answer.Status, answer.Status == 200 ? "" : answer.Text));
            return View(answer.Text);
        }

        [Fact]
        public void SCProductColorListViewer_GetViewByNew_NewColoursUnderAParent()
        {
            var f = Favor();
            SCProductColorListViewerDS ds = Viewer(f.Market, "method=GetViewByNew&parentCategoryID=" + f.Parent);
            // Only colour 01 is a favourite, with 3 on hand (colour 01 in S) and the current price
            // 80.
            Assert.Equal(("01", 80m, 3), (ds.ViewByStyleColor.Single().ColorID, ds.ViewByStyleColor[0].CurrentPrice, ds.ViewByStyleColor[0].Onhand));
            Assert.Equal(f.Style, ds.ViewByStyle.Single().StyleID);
            Assert.Empty(Viewer(f.Market, "method=GetViewByNew&parentCategoryID=NONE").ViewByStyleColor);
        }

        [Fact]
        public void SCProductColorListViewer_GetViewBySimilar_TheSimilarStyleColours()
        {
            var (market, style) = Style();
            string similar = "01" + NewID(9);
            Sql("INSERT INTO SimilarStyle VALUES (@p0, @p1, @p2, '02', 1)", market, similar, style);
            Assert.Equal("02", Viewer(market, "method=GetViewBySimilar&parentCategoryID=&styleID=" + similar).ViewByStyleColor.Single().ColorID);
        }

        [Fact]
        public void SCProductColorListViewer_GetViewBySimplySearch_ColoursOfTheStylesFound()
        {
            var (market, style) = Style();
            Sql("UPDATE StyleInEshop SET `Name` = CONCAT('Coat ', @p0), NameLKey = CONCAT('Coat ', @p0) WHERE StyleID = @p0", style);
            var ds = Viewer(market, "method=GetViewBySimplySearch&searchKeyword=Coat " + style);
            Assert.Equal(new[] { "01", "02" }, ds.ViewByStyleColor.Select(c => c.ColorID).OrderBy(c => c));
            Assert.Empty(Viewer(market, "method=GetViewBySimplySearch&groupByFilter=&searchKeyword=NONE" + style).ViewByStyleColor);
        }

        [Fact]
        public void SCProductColorListViewer_GetViewByTag_TheMarketsNewFavouritesOfTheBrandAndTag()
        {
            var f = Favor();
            // defaultType 1 lists men's new products and 2 women's. Style() makes the style a
            // men's style of brand GIO.
            Func<int, SCProductColorListViewerDS> byTag = type => Viewer(f.Market, "method=GetViewByTag&machineGuid=" + Guid.NewGuid() + "&customerGuid=" + Guid.Empty + "&defaultType=" + type);
            Assert.Equal((f.Style, "01"), byTag(1).ViewByStyleColor.Select(c => (c.StyleID, c.ColorID)).Single());   // men's new products
            Assert.Empty(byTag(2).ViewByStyleColor);   // women's
            // Under another brand the same style no longer qualifies.
            Sql("UPDATE StyleAttribute SET Brand = 'KID' WHERE StyleID = @p0", f.Style);
            Assert.Empty(byTag(1).ViewByStyleColor);   // another brand's
        }

        [Fact]
        public void SCProductColorListViewer_GetByTopBoardList_TheTabsBoard()
        {
            var (market, style) = Style();
            string tab = "T" + NewID(6);
            Sql("INSERT INTO BillBoard VALUES (@p0, 'TOP_ESHOP_X', @p1, @p2, '02', 1)", market, tab, style);
            Assert.Equal("02", Viewer(market, "method=GetByTopBoardList&parentCategoryID=&tabID=" + tab).ViewByStyleColor.Single().ColorID);
            Assert.Empty(Viewer(market, "method=GetByTopBoardList&parentCategoryID=&tabID=NONE").ViewByStyleColor);
        }

        [Fact]
        public void SCProductColorListViewer_GetViewByBillBoard_TheBoardsStyleColoursInOrder()
        {
            var (market, style) = Style();
            string key = "BOARD_" + NewID(8);
            // The board lists 02 with sequence 1 and 01 with sequence 2, so the answer is 02 then
            // 01.
            Sql("INSERT INTO BillBoard VALUES (@p0, @p1, '', @p2, '02', 1), (@p0, @p1, '', @p2, '01', 2)", market, key, style);
            Evict("ProductManager");
            Assert.Equal(new[] { "02", "01" }, Viewer(market, "method=GetViewByBillBoard&parentCategoryID=&billBoardKey=" + key).ViewByStyleColor.Select(c => c.ColorID));
        }

        [Fact]
        public void SCProductColorListViewer_GetViewByHotSale_OtherHotStylesOfTheChannel()
        {
            int channel = new Random().Next(100000, 999999);
            // Level '' leaves out the VIP row, and the style asked about is left out of its own
            // list.
            Sql("INSERT INTO HotSaleStyle VALUES (@p0, '01AAA', '01', '', 1), (@p0, '01BBB', '01', 'VIP', 2), (@p0, '01CCC', '01', '', 3)", channel);
            string text = EShopHandlerTests.Get("controller=SCProductColorListViewerController&method=GetViewByHotSale&channel=" + channel + "&style=01CCC&level=").Text;
            Assert.Contains("01AAA", text);
            Assert.DoesNotContain("01BBB", text);
            Assert.DoesNotContain("01CCC", text);
        }

        [Fact]
        public void SCProductColorListViewer_GetViewBySuggestStyle_HotStylesSuggestedForAStyleColour()
        {
            string style = "01" + NewID(9), hot = "01" + NewID(9);
            // The hot style is suggested only for colour 02 of the style.
            Sql("INSERT INTO SuggestStyle VALUES (1, @p0, @p1, '02', '', 1)", style, hot);
            Sql("INSERT INTO HotSaleStyle VALUES (1, @p0, '05', '', 1)", hot);
            Assert.Contains(hot, EShopHandlerTests.Get("controller=SCProductColorListViewerController&method=GetViewBySuggestStyle&style=" + style + "&color=02&level=").Text);
            Assert.DoesNotContain(hot, EShopHandlerTests.Get("controller=SCProductColorListViewerController&method=GetViewBySuggestStyle&style=" + style + "&color=01&level=").Text);
        }

        [Fact]
        public void SCProductColorListViewer_GetViewBySuggest_TheStylesSuggestionsOfTheChannel()
        {
            string style = "01" + NewID(9);
            // Suggestions of channel 8 must not show for channel 7.
            Sql("INSERT INTO SuggestStyle VALUES (7, @p0, '01AAA', '', '', 1), (8, @p0, '01BBB', '', '', 1)", style);
            string text = EShopHandlerTests.Get("controller=SCProductColorListViewerController&method=GetViewBySuggest&channel=7&styleID=" + style + "&level=").Text;
            Assert.Contains("01AAA", text);
            Assert.DoesNotContain("01BBB", text);
        }

        [Fact]
        public void SCProductColorListViewer_GetViewByBetterTogether_StyleColoursThatGoWithIt()
        {
            var (_, style) = Style("CN");
            string first = "01" + NewID(9);
            // Colour 01 of the first style goes with 02 (sequence 2) and 01 (sequence 1), so the
            // answer is 01, 02 by sequence. Without a colour, the colour 03 row adds 01 again, and
            // the two distinct style colours remain.
            Sql("INSERT INTO LoadAllBetterTogether VALUES ('CN', @p0, '01', @p1, '02', 2), ('CN', @p0, '01', @p1, '01', 1), ('CN', @p0, '03', @p1, '01', 1)", first, style);
            Reload();
            var ds = EShopHandlerTests.Xml<SCProductColorListViewerDS>(Get("CN", "controller=SCProductColorListViewerController&method=GetViewByBetterTogether&styleID=" + first + "&colorID=01&parentCategoryID=").Text);
            Assert.Equal(new[] { "01", "02" }, ds.ViewByStyleColor.Select(c => c.ColorID));
            // No colorID: the rows of colours 01 and 03 together give style colours 01 and 02 once
            // each.
            Assert.Equal(2, EShopHandlerTests.Xml<SCProductColorListViewerDS>(Get("CN", "controller=SCProductColorListViewerController&method=GetViewByBetterTogether&styleID=" + first + "&parentCategoryID=").Text).ViewByStyleColor.Count);
        }

        [Fact]
        public void SCProductColorListViewer_GetViewByAlsoBuy_FavouritesOfTheSexAndCityButTheStyleColour()
        {
            var f = Favor();
            string q = "method=GetViewByAlsoBuy&city=" + f.City + "&gender=" + f.Sex + "&styleID=" + f.Style + "&colorID=";
            // The favourite is colour 01. It comes back when the visitor is on colour 02 and is
            // left out when on 01.
            Assert.Equal(f.Style, Viewer(f.Market, q + "02").ViewByStyleColor.Single().StyleID);
            Assert.Empty(Viewer(f.Market, q + "01").ViewByStyleColor);
        }

        [Fact]
        public void SCProductColorListViewer_GetViewByWatch_WatchedWithTheStyleOrByTheCustomer()
        {
            var (market, style) = Style();
            var (_, other) = Style(market);
            Guid customer = Guid.NewGuid(), r1 = Guid.NewGuid(), r2 = Guid.NewGuid();
            // r1 points at other/01 and r2 at style/02. One customer watches both.
            Sql("INSERT INTO StyleWatchRef VALUES (@p0, @p1, '01'), (@p2, @p3, '02')", r1.ToString(), other, r2.ToString(), style);
            Sql("INSERT INTO Watch VALUES (@p0, @p2, 'S', NOW(), 'N'), (@p1, @p2, 'S', NOW(), 'N')", r1.ToString(), r2.ToString(), customer.ToString());
            // Asked about "other", the answer is the other style colour watched by the same
            // customer, style/02.
            Assert.Equal("02", Viewer(market, "method=GetViewByWatch&parentCategoryID=&styleID=" + other).ViewByStyleColor.Single().ColorID);
            // By customer both watched style colours come back. An unknown customer gets none.
            Assert.Equal(2, Viewer(market, "method=GetViewByWatch&reload=true&custid=" + customer).ViewByStyleColor.Count);
            Assert.Empty(Viewer(market, "method=GetViewByWatch&reload=true&custid=" + Guid.NewGuid()).ViewByStyleColor);
        }

        [Fact]
        public void SCProductColorListViewer_GetViewByFitID_FavouritesOfTheFits()
        {
            var f = Favor();
            int fit = new Random().Next(100000, 999999);
            Sql("INSERT INTO StyleFit VALUES (@p0, @p1)", f.Style, fit);
            // fitIDString is a comma-separated list of fit IDs; one matching fit is enough.
            Assert.Equal(f.Style, Viewer(f.Market, "method=GetViewByFitID&groupByFilter=&fitIDString=1," + fit).ViewByStyleColor.Single().StyleID);
        }

        [Fact]
        public void SCProductColorListViewer_GetViewBySearchKeyWord_ByNameAndPriceRange()
        {
            var (market, style) = Style();
            // Each digit maps to a letter from 'g' on, so '0' becomes 'g' and '3' becomes 'j'.
            string name = "Vest" + string.Concat(NewID(8).Select(c => char.IsDigit(c) ? (char)('g' + c - '0') : c));    // no digits: they would be read as a product id
            Sql("UPDATE StyleInEshop SET `Name` = @p1 WHERE StyleID = @p0", style, name);
            // 50 to 90 holds the current price 80, so both colours come back. 10 to 20 holds
            // neither.
            Assert.Equal(2, Viewer(market, "method=GetViewBySearchKeyWord&groupByFilter=&keyword=" + Uri.EscapeDataString(name + " 50元至90元")).ViewByStyleColor.Count);
            Assert.Empty(Viewer(market, "method=GetViewBySearchKeyWord&groupByFilter=&keyword=" + Uri.EscapeDataString(name + " 10元至20元")).ViewByStyleColor);
        }

        [Fact]
        public void SCProductColorListViewer_FillViewName_TitleOfASearch()
        {
            // A keyword longer than ten characters is cut to ten and "..." is added: 13 letters
            // become "abcdefghij...".
            Assert.EndsWith("\nsubName=abcdefghij...", EShopHandlerTests.Get("controller=SCProductColorListViewerController&method=FillViewName&searchType=KEYWORDSEARCH&searchKeyWord=abcdefghijklm").Text);
            string market = "M" + NewID(6), category = "C" + NewID(6);
            Sql("INSERT INTO Category (CategoryID, ParentCategoryID, MarketID, `Name`, NameLKey) VALUES (@p0, '', @p1, 'Shirts', 'Shirts')", category, market);
            Assert.EndsWith("\nsubName=Shirts", Get(market, "controller=SCProductColorListViewerController&method=FillViewName&searchType=CATEGORY&searchKeyWord=" + category).Text);
            // An unknown search type leaves both names empty.
            Assert.Equal((200, "\nmainName=\nsubName="), EShopHandlerTests.Get("controller=SCProductColorListViewerController&method=FillViewName&searchType=X&searchKeyWord=x"));
        }

        [Fact]
        public void SCProductColorListViewer_GetProductCategory_TheMarketsCategoriesHoldingProducts()
        {
            var (style, category, parent) = Categorized();
            // A category with no products must not be listed.
            Sql("INSERT INTO Category (CategoryID, ParentCategoryID, MarketID, `Name`, NameLKey, `Type`) VALUES (CONCAT(@p0, 'E'), '', 'CN', 'Empty', 'Empty', 0)", category);
            Evict("ProductManager");
            ProductDS ds = EShopHandlerTests.Xml<ProductDS>(Get("CN", "controller=SCProductColorListViewerController&method=GetProductCategory").Text);
            Assert.NotNull(ds.Category.FindByCategoryID(category));
            Assert.Null(ds.Category.FindByCategoryID(category + "E"));
        }

        [Fact]
        public void SCProductColorListViewer_GetViewByCategory_StylesColoursPricesAndSizes()
        {
            var (market, style) = Style();
            Sql("INSERT INTO DefaultCategory (MarketID, NodeCategoryID, CategoryID, CategoryName, CategorySequence, StyleID, ColorID, DefaultColor, StyleSequence, StyleColorSequence, `Type`) VALUES (@p0, 'P1', 'C1', 'Shirts', 1, @p1, '01', '01', 1, 1, 0), (@p0, 'P1', 'C1', 'Shirts', 1, @p1, '02', '01', 1, 2, 0)", market, style);
            var answer = Get(market, "controller=SCProductColorListViewerController&method=GetViewByCategory&CategoryID=C1" + Page);
            SCProductColorListViewerDS ds = View(answer.Text);
            Assert.Equal(5, ds.ViewByStyle.Single().Onhand);
            Assert.Equal(80m, ds.ViewByStyle[0].CurrentPrice);
            Assert.Equal(new[] { "01", "02" }, ds.ViewByStyleColor.Select(c => c.ColorID));
            // Sizes come from stock: M (colour 02) and S (colour 01).
            Assert.Equal(new[] { "M", "S" }, ds.AllowSize.Select(s => s.SizeID));
            // One style fits on a page of 20.
            Assert.EndsWith("pageCountOut=1", answer.Text);
            // Filtering by size M keeps only colour 02, the one with stock in M.
            ds = View(Get(market, "controller=SCProductColorListViewerController&method=GetViewByCategory&parentCategoryID=P1&categoryID=C1&gender=-1&sizes=M" + Page).Text);
            Assert.Equal("02", ds.ViewByStyleColor.Single().ColorID);

            var (_, plain) = Style(market);
            Sql("UPDATE Price SET CurPrice = OriPrice WHERE StyleID = @p0", plain);   // not reduced
            Sql("INSERT INTO DefaultCategory (MarketID, NodeCategoryID, CategoryID, CategoryName, CategorySequence, StyleID, ColorID, DefaultColor, StyleSequence, StyleColorSequence, `Type`) VALUES (@p0, 'P1', 'C2', 'Shirts', 1, @p1, '01', '01', 1, 1, 0)", market, plain);
            ds = View(Get(market, "controller=SCProductColorListViewerController&method=GetViewByCategory&CategoryID=C2" + Page.Replace("TIMED", "DISCOUNT")).Text);
            Assert.Equal(100m, ds.ViewByStyle.Single().Discount);   // grouped as the normal price
        }
    }
}
