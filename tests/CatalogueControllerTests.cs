using System;
using System.Linq;
using System.Text.RegularExpressions;
using Tiger.EShop.BusinessLogic;
using Tiger.EShop.Controller.NormalController;
using Tiger.EShop.Entity;
using Xunit;
using static Tiger.EShop.Tests.TestDb;

namespace Tiger.EShop.Tests
{
    /// <summary>The jobs of the catalogue's controllers, through EShop.ashx.</summary>
    public class CatalogueControllerTests
    {
        /// <summary>A unique id: the prefix, then hex digits up to the length (11 for a style).</summary>
        private static string Id(string prefix, int length = 11)
        {
            // ToString("N") gives 32 lowercase hex digits, and the result is upper-cased. The
            // length must not exceed the prefix length plus 32, or Substring throws. Id("M", 8)
            // keeps "M" and 7 random hex digits, so ids are unlikely to collide across tests
            // sharing the database, but they can.
            return (prefix + Guid.NewGuid().ToString("N")).Substring(0, length).ToUpper();
        }

        private static (int Status, string Text) Get(string query)
        {
            return EShopHandlerTests.Get(query);
        }

        [Fact]
        public void UCBillBoard_BillBoardOfAKey()
        {
            string market = Id("M", 8), style = Id("S");
            // The HOME rows are inserted out of order, so the assertion proves they are sorted by
            // the last column, not by insertion. The OTHER key row must not appear.
            Sql("INSERT INTO BillBoard VALUES (@p0,'HOME','T1',@p1,'02',2), (@p0,'HOME','T1',@p1,'01',1), (@p0,'OTHER','T1',@p1,'03',1)", market, style);
            Evict("ProductManager");
            ProductDS ds = EShopHandlerTests.Xml<ProductDS>(Get("controller=UCBillBoardController&method=GetBillBoard&billBoardKey=HOME&market=" + market).Text);
            Assert.Equal(new[] { "01", "02" }, ds.BillBoard.Select(r => r.ColorID));
            // An unknown key gives the empty dataset, not an error.
            Assert.Equal("<ProductDS />", Get("controller=UCBillBoardController&method=GetBillBoard&billBoardKey=NONE&market=" + market).Text);
        }

        [Fact]
        public void UCBillBoard_CategoryOfAStyle()
        {
            string style = Id("S"), cat = Id("C", 10);
            Sql("INSERT INTO ProductCategoryInEshop VALUES (@p0,@p1,'CN',1)", cat, style);
            Sql("INSERT INTO ProductOnhand VALUES ('CN',@p0,'01','S1',1)", style);
            // The refresh runs after both inserts so it sees the mapping and the stock.
            ProductManager.RefreshAllProductCategory();
            Assert.Equal((200, cat), Get("controller=UCBillBoardController&method=GetProductCate&styleid=" + style + "&marketid=CN"));
            // An unknown style gives 200 with an empty body.
            Assert.Equal((200, ""), Get("controller=UCBillBoardController&method=GetProductCate&styleid=NONE&marketid=CN"));
        }

        /// <summary>A category tree in a market: root, its child Men, and Men's leaves Shirts (2nd), Pants (1st) with a style of the brand in stock, and one without products; returned in that order.</summary>
        private static string[] Categories(string market, string brand)
        {
            string style = Id("S"), root = Id("R", 10), mid = Id("X", 10), a = Id("A", 10), b = Id("B", 10), empty = Id("E", 10);
            // @p5 is the market. Shirts has OrderBy 2 and Pants 1, so any ordering by OrderBy puts
            // Pants first. Only the leaves have Type 0.
            Sql("INSERT INTO Category (CategoryID, ParentCategoryID, MarketID, Name, NameLKey, Type, OrderBy) VALUES (@p0,NULL,@p5,'Root','Root',NULL,1), " +
                "(@p1,@p0,@p5,'Men','Men',NULL,1), (@p2,@p1,@p5,'Shirts','Shirts',0,2), (@p3,@p1,@p5,'Pants','Pants',0,1), (@p4,@p1,@p5,'None','None',0,3)", root, mid, a, b, empty, market);
            // Parameters are a, b, style, so @p2 is the style. Both leaves hold it, in market
            // 'CN', matching the stock row below.
            Sql("INSERT INTO ProductCategoryInEshop VALUES (@p0,@p2,'CN',1), (@p1,@p2,'CN',1)", a, b, style);
            Sql("INSERT INTO ProductOnhand VALUES ('CN',@p0,'01','S1',1)", style);
            Sql("INSERT INTO StyleAttribute (StyleID, Brand) VALUES (@p0,@p1)", style, brand);
            ProductManager.RefreshAllProductCategory();
            return new[] { root, mid, a, b, empty };
        }

        [Fact]
        public void UCLeftNavBar_CategoriesWithProducts()
        {
            string market = Id("M", 8);
            string[] c = Categories(market, "ESP");
            ProductDS ds = EShopHandlerTests.Xml<ProductDS>(Get("controller=UCLeftNavBarController&method=GetCategorys&market=" + market).Text);
            Assert.Equal(c.Take(4).OrderBy(x => x), ds.Category.Select(r => r.CategoryID).OrderBy(x => x));    // the leaf without products is left out
            ds = EShopHandlerTests.Xml<ProductDS>(Get("controller=UCLeftNavBarController&method=GetCategorys&brandID=GIO&market=" + market).Text);
            // The brand filter leaves out the leaves, but the root and Men are still returned
            // although they have no products of the brand.
            Assert.Equal(c.Take(2).OrderBy(x => x), ds.Category.Select(r => r.CategoryID).OrderBy(x => x));    // no products of the brand
        }

        [Fact]
        public void UCLeftNavBar_HotCategoriesUnderARoot()
        {
            string market = Id("M", 8);
            string[] c = Categories(market, "GIO");
            // The root id is sent lower-case, which is why Id upper-cases. A match still being
            // found shows the lookup ignores case. Pants comes before Shirts because its OrderBy
            // is 1 against 2. The path starts below the root, and lines are joined with '\n'.
            Assert.Equal("[" + c[3] + ", Men>Pants]\n[" + c[2] + ", Men>Shirts]", Get("controller=UCLeftNavBarController&method=GetHotCategory&rootCategory=" + c[0].ToLower() + "&market=" + market).Text);
            Assert.Equal("[" + c[3] + ", Men>Pants]\n[" + c[2] + ", Men>Shirts]", Get("controller=UCLeftNavBarController&method=GetHotCategory&brandID=GIO&rootCategory=" + c[0] + "&market=" + market).Text);
            Assert.Equal((200, ""), Get("controller=UCLeftNavBarController&method=GetHotCategory&rootCategory=NONE&market=" + market));
        }

        [Fact]
        public void UCCampaignList_CampaignsOfACategoryTreeAndOfAllAndOfClicks()
        {
            string market = Id("M", 8), root = Id("R", 10), leaf = Id("L", 10), other = Id("O", 10);
            Guid machine = Guid.NewGuid();
            Sql("INSERT INTO Category (CategoryID, ParentCategoryID, MarketID, Name, NameLKey, Type, OrderBy) VALUES (@p0,NULL,@p3,'R','R',NULL,1), (@p1,@p0,@p3,'L','L',1,1), (@p2,@p0,@p3,'O','O',1,2)", root, leaf, other, market);
            Sql("INSERT INTO Campaign VALUES (@p0,1,'/a?x=1',CONCAT(@p1,'_GIO'),2,NOW()), (@p0,2,'/b?x=1',CONCAT(@p2,'_XXX'),1,NOW()), (@p0,3,'/c?x=1',CONCAT(@p2,'_ESP'),0,NOW())", market, root, other);
            Evict("PromotionManager");
            Evict("ProductManager");

            PromotionDS ds = EShopHandlerTests.Xml<PromotionDS>(Get("controller=UCCampaignListController&method=GetCampaign&categoryID=" + leaf + "&brandID=GIO&market=" + market).Text);
            // The XXX campaign is returned for brand GIO and the ESP one is not. The remaining
            // ones come in ascending order of the last Campaign column (1, then 2), and
            // "&CampaignID=<id>" is appended to each URL.
            Assert.Equal(new[] { "/b?x=1&CampaignID=2", "/a?x=1&CampaignID=1" }, new[] { ds.Campaign[0].URL, ds.Campaign[1].URL });  // none of the leaf's own: from its root down
            ds = EShopHandlerTests.Xml<PromotionDS>(Get("controller=UCCampaignListController&method=GetCampaign&market=" + market).Text);
            Assert.Equal(3, ds.Campaign.Count);
            // Without a category all three are returned, and campaign 3, whose last column is 0,
            // comes first.
            Assert.Equal(3, ds.Campaign[0].ID);
            Assert.Equal("<PromotionDS />", Get("controller=UCCampaignListController&method=GetCampaign&categoryID=NONE&brandID=GIO&market=" + market).Text);
            // The id is kept well above the 1 to 3 used by other campaign rows, and below
            // int.MaxValue - 10 so that id + 1 cannot overflow.
            int id = new Random().Next(100000, int.MaxValue - 10);                  // campaigns that others who clicked this one also clicked
            Sql("INSERT INTO Campaign VALUES (@p0,@p1,'/d',NULL,0,NOW()), (@p0,@p1+1,'/e',NULL,0,NOW())", market, id);
            // @p2 is the campaign id. Another browser clicked both id and id+1, and a third
            // clicked only id. After this browser's click on id, only id+1 is left to recommend,
            // because the campaign it clicked itself is not returned.
            Sql("INSERT INTO ClickCampaignLog VALUES (@p0,@p2,NOW()), (@p0,@p2+1,NOW()), (@p1,@p2,NOW())", Guid.NewGuid(), Guid.NewGuid(), id);
            Evict("PromotionManager");
            Evict("EventLogManager");
            EventLogManager.Instance.LogClickCampaign(machine, id, "127.0.0.1");   // this browser's click, as its page logs it
            ds = EShopHandlerTests.Xml<PromotionDS>(Get("controller=UCCampaignListController&method=GetCampaign&machineGUID=" + machine + "&market=" + market).Text);
            // A URL without '?' still gets "&CampaignID=" appended as it is.
            Assert.Equal("/e&CampaignID=" + (id + 1), ds.Campaign.Single().URL);
        }

        [Fact]
        public void UCCampaignList_CampaignsOfAFilter()
        {
            string market = Id("M", 8), f = Id("F", 10);
            Sql("INSERT INTO Campaign VALUES (@p0,1,'/a',CONCAT(@p1,'_GIO'),2,NOW()), (@p0,2,'/b',CONCAT(@p1,'_XXX'),1,NOW()), (@p0,3,'/c',CONCAT(@p1,'_ESP'),0,NOW())", market, f);
            Evict("PromotionManager");

            PromotionDS ds = EShopHandlerTests.Xml<PromotionDS>(Get("controller=UCCampaignListController&method=GetCampaign1&filter=" + f + "&brandID=GIO&market=" + market).Text);
            Assert.Equal(new[] { "/b&CampaignID=2", "/a&CampaignID=1" }, new[] { ds.Campaign[0].URL, ds.Campaign[1].URL });
            ds = EShopHandlerTests.Xml<PromotionDS>(Get("controller=UCCampaignListController&method=GetCampaign1&filter=" + f + "&brandID=XXX&market=" + market).Text);
            Assert.Equal(3, ds.Campaign.Count);
        }

        [Fact]
        public void UCBrowseHistory_LastFiveProductsOfABrowser()
        {
            Guid machine = Guid.NewGuid();
            // There are seven clicks with A01 twice, so six distinct products. Only five lines
            // come back and all differ, so the repeat is shown once and one product drops out.
            // "A01" becomes style "STYLEA", colour "01".
            foreach (string item in new[] { "A01", "B01", "A01", "C02", "D01", "E01", "F01" })   // the clicks of this browser, as its pages log them
                EventLogManager.Instance.LogBrows(machine, "STYLE" + item.Substring(0, 1), item.Substring(1));
            string text = Get("controller=UCBrowseHistoryController&method=GetBrowsHistory&machineGUID=" + machine).Text;
            Assert.Equal(5, text.Split('\n').Distinct().Count());              // five, each product once
            Assert.StartsWith("[1, STYLE", text);
            Assert.Equal((200, ""), Get("controller=UCBrowseHistoryController&method=GetBrowsHistory&machineGUID=" + Guid.Empty));
        }

        /// <summary>A style on sale in a market: its row, colour 01 and 02 (02 without stock), a size, a price and stock of 01.</summary>
        private static void Style(string market, string style, decimal price = 100m)
        {
            Sql("INSERT INTO StyleInEshop (StyleID, MarketID, Name, NameLKey, Description, DescriptionLKey, Display, CreateDate) VALUES (@p1,@p0,'T恤','T','d','d',1,NOW())", market, style);
            Sql("INSERT INTO ColorsInEshop (MarketID, StyleID, ColorID, Name, CreateDate) VALUES (@p0,@p1,'01','红','2024-03-01'), (@p0,@p1,'02','蓝','2024-03-20')", market, style);
            Sql("INSERT INTO SizesInEshop (StyleID, SizeID, Name, NameLKey, Sequence) VALUES (@p0,'S1','S','S',1)", style);
            // CurPrice is 0.8 x price, so a price of 50 gives the 40 checked for the board list.
            // UserLevelID '' is the row without a level.
            Sql("INSERT INTO Price (StyleID, MarketID, UserLevelID, OriPrice, CurPrice, WWSPrice, AlipayPrice, BackOrderPrice, Point) VALUES (@p1,@p0,'',@p2,@p2*0.8,@p2*0.9,@p2,@p2,10)", market, style, price);
            // Only colour 01 in size S1 has stock; colour 02 has none.
            Sql("INSERT INTO ProductOnhand VALUES (@p0,@p1,'01','S1',3)", market, style);
        }

        [Fact]
        public void UCBoardList_ProductsOfTheBoard()
        {
            string market = Id("M", 8), a = Id("A"), b = Id("B");
            Style(market, a);
            Style(market, b, 50m);
            // Items are style + colour. The unknown style is dropped without error.
            ProductDS ds = EShopHandlerTests.Xml<ProductDS>(Get("controller=UCBoardListController&method=GetProducts&styleIDList=" + a + "01," + b + "02,NOSUCHSTYLE01&market=" + market).Text);
            Assert.Equal(2, ds.StyleInEshop.Count);
            Assert.Equal(2, ds.ColorsInEshop.Count);                            // the colours in stock
            Assert.Equal(40m, ds.Price.FindByStyleIDMarketID(b, market).CurPrice);
            Assert.Equal(2, ds.ProductOnhand.Count);
        }

        [Fact]
        public void UCPackagePurchase_ProductsOfAPackage()
        {
            string market = Id("M", 8), package = Id("P", 10), a = Id("A"), b = Id("B");
            Style(market, a);
            Style(market, b);
            Sql("INSERT INTO ProductPackage (PackageID, MarketID, Description, PackagePrice, `Level`) VALUES (@p0,@p1,'套装','199','')", package, market);
            Sql("INSERT INTO ProductPackageDetail VALUES (@p0,@p1,'01',1), (@p0,@p2,'01',1)", package, b, a);
            ProductDS ds = EShopHandlerTests.Xml<ProductDS>(Get("controller=UCPackagePurchaseController&method=GetProducts&packageID=" + package + "&market=" + market).Text);
            Assert.Equal("套装", ds.ProductPackage.Single()["Description"]);
            Assert.Equal(2, ds.ProductPackageDetail.Count);
            Assert.Equal(2, ds.StyleInEshop.Count);
            Assert.Equal(2, ds.Price.Count);
            // An unknown package still gives a ProductDS, only without package rows.
            Assert.Empty(EShopHandlerTests.Xml<ProductDS>(Get("controller=UCPackagePurchaseController&method=GetProducts&packageID=NONE&market=" + market).Text).ProductPackage);
        }

        private static string Report(string query)
        {
            return Get("controller=FormProductMaintenanceReportController&method=" + query).Text;
        }

        [Fact]
        public void FormProductMaintenanceReport_ColorsCreatedInADateRange()
        {
            string market = Id("M", 8), a = Id("A");
            Style(market, a);                                                   // colour 01 of March 1st, 02 of March 20th
            // toDate is inclusive: colour 02, created on the 20th, is found.
            Assert.Equal(new[] { "02 蓝" }, Rows(Report("GetProductMaintenanceByCreateDate&fromDate=2024-03-15&toDate=2024-03-20&market=" + market), "ColorID", "Name"));
            // A reversed range gives no rows, not an error.
            Assert.Empty(Rows(Report("GetProductMaintenanceByCreateDate&fromDate=2024-03-21&toDate=2024-03-15&market=" + market), "ColorID"));
        }

        [Fact]
        public void FormProductMaintenanceReport_CategoriesOfAStyle()
        {
            string a = Id("A"), cat = Id("C", 10);
            // Expected in insertion order, which is also the order of the last column.
            Sql("INSERT INTO ProductCategoryInEshop VALUES (@p0,@p1,'XX',1), ('OTHER',@p1,'XX',2)", cat, a);
            Evict("ProductManager");
            Assert.Equal(new[] { cat, "OTHER" }, Rows(Report("GetProductCategoryInEshop&styleID=" + a), "CategoryID"));
            Assert.Equal("<DocumentElement />", Report("GetProductCategoryInEshop&styleID=NONE"));
        }

        [Fact]
        public void FormProductMaintenanceReport_CategoriesOfTheMarket()
        {
            string market = Id("M", 8), cat = Id("C", 10);
            Sql("INSERT INTO Category (CategoryID, MarketID, Name, NameLKey, Type, OrderBy) VALUES (@p0,@p1,'男装','男装',0,1)", cat, market);
            Assert.Equal(new[] { cat + " 男装" }, Rows(Report("GetCategory&market=" + market), "CategoryID", "Name"));
        }

        [Fact]
        public void FormProductMaintenanceReport_IsAStyleActive()
        {
            string market = Id("M", 8), a = Id("A"), b = Id("B");
            Sql("INSERT INTO StyleInEshop (StyleID, MarketID, NameLKey, DescriptionLKey, Display) VALUES (@p0,@p2,'','',3), (@p1,@p2,'','',2)", a, b, market);
            Assert.Equal(new[] { "True", "False", "False" }, new[] { a, b, "NONE" }.Select(s => Report("IsActiveStyle&styleID=" + s)));
        }

        /// <summary>A published item of the everything list in a market (CMAKT): a life photo (P) of a style, or a topic (B) on a style or none.</summary>
        private static Guid Item(string market, string type, string style, string selected = "N", int daysAgo = 0, string title = "t")
        {
            Guid id = Guid.NewGuid();
            // daysAgo moves CreateDate back. The list assertions rely on the newest item coming
            // first, so days 0, 1, 2, 3 read "bacd" in the test that follows.
            if (type == "P")
                Sql("INSERT INTO StyleLifePhoto (LifePhotoGuid, StyleID, ColorID, CreateDate, Status, Selected, Title, Description) VALUES (@p0,@p1,'01',NOW() - INTERVAL @p2 DAY,'Y',@p3,@p4,'d')", id, style, daysAgo, selected, title);
            else
                Sql("INSERT INTO TopicPost (TopicPostGuid, Subject, Content, TopicCategoryID, ReferenceStyle, CreateDate, Status, Selected) VALUES (@p0,@p4,'c',1,@p1,NOW() - INTERVAL @p2 DAY,'Y',@p3)", id, style, daysAgo, selected, title);
            Sql("INSERT INTO ObjectAudit (ReferenceObjectGuid, ReferenceObjectType, CreateDate, Passed, RejectOptionID, AuditDate) VALUES (@p0,@p1,NOW(),'Y',0,NOW())", id, type);
            // The 'CMAKT' property ties the item to the market. Tab tests add a 'TAB' row for the
            // item separately.
            Sql("INSERT INTO TopicProperty VALUES (@p0,'CMAKT',@p1)", id, market);
            return id;
        }

        /// <summary>The given items in the order in which the answer lists them, as letters (a: the first given ...).</summary>
        private static string Order(string text, params Guid[] items)
        {
            // Each "ItemID=" value runs up to the next whitespace and must parse as a Guid, or new
            // Guid throws. Items not passed in, such as rows left by other tests in the shared
            // tables, map to -1 and are dropped. The rest become letters by position, so an answer
            // listing the second item and then the first gives "ba".
            return string.Concat(Regex.Matches(text, "ItemID=(\\S+)").Cast<Match>().Select(m => Array.IndexOf(items, new Guid(m.Groups[1].Value))).Where(i => i >= 0).Select(i => (char)('a' + i)));
        }

        private static string Everything(string market, string query)
        {
            // Evicted before every call so items inserted since the last call are read.
            Evict("TDesignManager");
            return Get("controller=UCEverythingListController&market=" + market + "&method=" + query).Text;
        }

        [Fact]
        public void UCEverythingList_ItemsByTypeStyleSelectionAndBrand()
        {
            string market = Id("M", 8), gio = Id("G"), esp = Id("E");
            Sql("INSERT INTO StyleAttribute (StyleID, Brand) VALUES (@p0,'GIO'), (@p1,'ESP')", gio, esp);
            // a is a selected GIO photo, b an ESP photo, c a topic on no style, and d a selected
            // GIO topic. The ages are 1, 0, 2 and 3 days.
            Guid a = Item(market, "P", gio, "Y", 1), b = Item(market, "P", esp, "N", 0), c = Item(market, "B", "", "N", 2), d = Item(market, "B", gio, "Y", 3);
            Assert.Equal("bacd", Order(Everything(market, "GetEverythingList"), a, b, c, d));
            Assert.Equal("a", Order(Everything(market, "GetEverythingList&type=P&isstyle=true&isselect=true"), a, b, c, d));
            Assert.Equal("c", Order(Everything(market, "GetEverythingList&type=B&isstyle=false&isselect=false"), a, b, c, d));
            // With isselect=false, selection is not required: both GIO items, photo and topic, are
            // returned.
            Assert.Equal("ad", Order(Everything(market, "GetEverythingList&type=&isstyle=true&isselect=false&brand=GIO"), a, b, c, d));
        }

        [Fact]
        public void UCEverythingList_ItemsOfATabByType()
        {
            string tab = Id("T", 10);
            // Market "" because these items are found through their tab, not their market.
            Guid a = Item("", "P", "S1", "N", 1), b = Item("", "B", "", "N", 0), c = Item("", "P", "S2", "N", 0);
            Sql("INSERT INTO TopicProperty VALUES (@p0,'TAB',@p3), (@p1,'TAB',@p3), (@p2,'TAB','OTHER')", a, b, c, tab);
            Assert.Equal("ba", Order(Everything("CN", "GetEverythingListByTab&types=&tabid=" + tab), a, b, c));
            // The types list keeps only photo a, while topic b on the same tab drops out.
            Assert.Equal("a", Order(Everything("CN", "GetEverythingListByTab&types=P,S&tabid=" + tab), a, b, c));
        }

        [Fact]
        public void UCEverythingList_LifePhotosOfStyles()
        {
            string market = Id("M", 8), s1 = Id("A"), s2 = Id("B");
            Guid a = Item(market, "P", s1, "Y", 2), b = Item(market, "P", s2, "N", 1), c = Item(market, "B", s1, "Y", 0), d = Item(market, "P", "OTHER", "Y", 0);
            // c is a topic on s1 and d a photo of another style, so neither counts. With
            // isselect=false both photos come back, newest first.
            Assert.Equal("ba", Order(Everything(market, "GetLifePhotoByStyleList&isselect=false&items=" + s1 + "," + s2), a, b, c, d));
            Assert.Equal("a", Order(Everything(market, "GetLifePhotoByStyleList&isselect=true&items=" + s1 + "," + s2), a, b, c, d));
        }

        [Fact]
        public void UCEverythingList_ItemsWatchedByACustomer()
        {
            string market = Id("M", 8), gio = Id("G"), esp = Id("E");
            Guid me = Guid.NewGuid();
            Sql("INSERT INTO StyleAttribute (StyleID, Brand) VALUES (@p0,'GIO'), (@p1,'ESP')", gio, esp);
            Guid a = Item(market, "P", gio, "Y", 1), b = Item(market, "P", esp, "N", 0), c = Item(market, "B", "", "N", 2), d = Item(market, "P", gio, "N", 0);
            Sql("INSERT INTO Watch (ReferenceObjectGuid, CustomerGuid, CreateDate, Cancel) VALUES (@p0,@p3,NOW(),'N'), (@p1,@p3,NOW(),'N'), (@p2,@p3,NOW(),'N')", a, b, c, me);
            // c is watched but is a topic, and d is a photo nobody watches.
            Assert.Equal("ba", Order(Everything(market, "GetEverythingListWithMyWatch&type=P&isstyle=true&isselect=false&custormGUID=" + me), a, b, c, d));
            Assert.Equal("a", Order(Everything(market, "GetEverythingListWithMyWatch&type=P&isstyle=false&isselect=false&brand=GIO&custormGUID=" + me), a, b, c, d));
            Assert.Equal("", Order(Everything(market, "GetEverythingListWithMyWatch&type=&isstyle=false&isselect=false&custormGUID=" + Guid.NewGuid()), a, b, c, d));
        }

        [Fact]
        public void UCEverythingList_PopularItemsFirst()
        {
            string market = Id("M", 8), gio = Id("G");
            Sql("INSERT INTO StyleAttribute (StyleID, Brand) VALUES (@p0,'GIO')", gio);
            Guid a = Item(market, "P", gio, "Y", 1), b = Item(market, "P", "OTHER", "Y", 0), c = Item(market, "B", "", "Y", 2);
            // @p0 is c and @p1 is a. c has two live watches, a has one live and one cancelled
            // ('Y'), and b has none. If the cancelled watch counted, a would tie c, so "cab"
            // depends on it being ignored.
            Sql("INSERT INTO Watch (ReferenceObjectGuid, CustomerGuid, CreateDate, Cancel) VALUES (@p0,@p2,NOW(),'N'), (@p0,@p3,NOW(),'N'), (@p1,@p2,NOW(),'N'), (@p1,@p3,NOW(),'Y')", c, a, Guid.NewGuid(), Guid.NewGuid());
            Assert.Equal("cab", Order(Everything(market, "GetEverythingListWithPopular&type=&isstyle=false&isselect=true"), a, b, c));
            Assert.Equal("a", Order(Everything(market, "GetEverythingListWithPopular&type=P&isstyle=true&isselect=false&brand=GIO"), a, b, c));
        }

        [Fact]
        public void UCEverythingList_ItemsOfASeries_TheHiddenSeriesOnlySelected_TheGioSeriesOnlyForGio()
        {
            string market = Id("M", 8);
            Guid series = Guid.NewGuid(), hidden = new Guid("53067D71-EDE2-46F2-96C1-6B543FAD3D46"), gio = new Guid("4D2F5CC2-E35C-476A-9C83-F6A435DD95DF");
            Guid a = Item(market, "P", "S1", "Y", 1), b = Item(market, "B", "", "N", 0), c = Item(market, "B", "", "N", 2), d = Item(market, "B", "", "N", 3);
            // a is in a fresh series, c in hidden, d in gio, and b in none.
            Sql("INSERT INTO ObjectSeries VALUES (@p0, @p1), (@p2, @p3), (@p4, @p5)", a, series, c, hidden, d, gio);
            Assert.Equal("a", Order(Everything(market, "GetEverythingListBySeries&type=&isstyle=false&isselect=false&seriesID=" + series), a, b, c, d));
            Assert.Equal("b", Order(Everything(market, "GetEverythingListBySeries&type=&isstyle=false&isselect=false&seriesID=" + Guid.Empty), a, b, c, d));   // of no series
            Assert.Equal("bd", Order(Everything(market, "GetEverythingList&type=&isstyle=false&isselect=false&brand=GIO"), a, b, c, d));   // the hidden series' unselected item left out
            // d of the gio series is shown for GIO but not for ESP.
            Assert.Equal("b", Order(Everything(market, "GetEverythingList&type=&isstyle=false&isselect=false&brand=ESP"), a, b, c, d));
        }

        [Fact]
        public void UCEverythingList_WatchedItemsOfTypes()
        {
            string market = Id("M", 8);
            Guid me = Guid.NewGuid(), a = Item(market, "P", "S1", "N", 1), b = Item(market, "B", "", "N", 0), c = Item(market, "P", "S2", "N", 0);
            Sql("INSERT INTO Watch (ReferenceObjectGuid, CustomerGuid, CreateDate, Cancel) VALUES (@p0,@p2,NOW(),'N'), (@p1,@p2,NOW(),'N')", a, b, me);
            // isIn=false returns the watched items whose type is not in the list. c is never
            // watched, so it appears in neither.
            Assert.Equal("a", Order(Everything(market, "GetCustWatch&types=P,S&isIn=true&cust=" + me), a, b, c));
            Assert.Equal("b", Order(Everything(market, "GetCustWatch&types=P,S&isIn=false&cust=" + me), a, b, c));
            Assert.Equal("", Order(Everything(market, "GetCustWatch&types=P&isIn=true&cust=" + Guid.NewGuid()), a, b, c));
        }

        [Fact]
        public void UCEverythingList_ItemsCommentedByAMember()
        {
            string market = Id("M", 8);
            Guid me = Guid.NewGuid(), a = Item(market, "P", "S1", "N", 1), b = Item(market, "B", "", "N", 0), c = Item(market, "P", "S2", "N", 0);
            Sql("INSERT INTO ObjectComment (CommentGuid, ReferenceObjectGuid, Content, Author, CreateDate, Cancel) VALUES (@p0,@p2,'x',@p4,NOW(),''), (@p1,@p3,'y',@p4,NOW(),'')", Guid.NewGuid(), Guid.NewGuid(), a, b, me);
            Assert.Equal("ba", Order(Everything(market, "GetCustComm&auth=" + me), a, b, c));
        }

        [Fact]
        public void UCEverythingList_ReportLinesOfACase()
        {
            string from = Id("F", 10);
            Guid obj = Guid.NewGuid();
            // Report content is split on ';' into lines.
            Sql("INSERT INTO MEReport VALUES (@p0,1,@p1,'D','得票 12;排名 3'), (@p0,2,@p1,'D','x')", from, obj);
            Assert.Equal("得票 12\n排名 3", Everything("CN", "GetMEReport&type=D&fromobj=" + from + "&frommaster=1&objid=" + obj));
            Assert.Equal("", Everything("CN", "GetMEReport&type=C&fromobj=" + from + "&frommaster=1&objid=" + obj));
        }

        private static string Inventory(string query)
        {
            return Get("controller=UCInventorySearchController&method=" + query).Text;
        }

        /// <summary>The rows of a DataTable answer, as "column=value ..." of the given columns.</summary>
        private static string[] Rows(string text, params string[] columns)
        {
            System.Data.DataSet ds = EShopHandlerTests.Xml<System.Data.DataSet>(text);
            return ds.Tables.Cast<System.Data.DataTable>().SelectMany(t => t.Rows.Cast<System.Data.DataRow>())
                .Select(r => string.Join(" ", columns.Select(c => r.Table.Columns.Contains(c) ? r[c].ToString() : ""))).ToArray();   // XML leaves out empty columns
        }

        /// <summary>A language of its own (its id) and a style's sizes and colours in Tiger in it and in the default language (1).</summary>
        private static string TigerStyle(string style)
        {
            string lang = Id("L", 8);
            // The id starts at 1000, so it never equals the default language 1.
            int id = new Random().Next(1000, int.MaxValue);
            Sql("INSERT INTO Language VALUES (@p0,@p1,'x')", lang, id);
            // M1 has no row in language 1, so it has no default name.
            Sql("INSERT INTO SizesInTigerSystem VALUES (@p0,'S1',@p1,'小'), (@p0,'M1',@p1,'中'), (@p0,'S1',1,'Small')", style, id);
            Sql("INSERT INTO ColorsInTigerSystem VALUES (@p0,'01',@p1,'红'), (@p0,'01',1,'Red')", style, id);
            Evict("LanguageResourceManager");
            return lang;
        }

        [Fact]
        public void UCInventorySearch_SizesInTigerByLanguage()
        {
            string style = Id("S"), lang = TigerStyle(style);
            Assert.Equal(new[] { "小", "中" }, Rows(Inventory("GetDTSizesInTiger&StyleID=" + style + "&LangID=" + lang), "Name").OrderBy(n => n).Reverse());
            // Only S1 has a default-language name, so M1 drops out.
            Assert.Equal(new[] { "Small" }, Rows(Inventory("GetDTSizesInTiger&StyleID=" + style + "&LangID=NONE"), "Name"));   // an unknown language: the default
        }

        [Fact]
        public void UCInventorySearch_ColorsInTigerByLanguage()
        {
            string style = Id("S"), lang = TigerStyle(style);
            Assert.Equal(new[] { "红" }, Rows(Inventory("GetDTColorsInTiger&StyleID=" + style + "&LangID=" + lang), "LocalName"));
            Assert.Equal(new[] { "Red" }, Rows(Inventory("GetDTColorsInTiger&StyleID=" + style + "&LangID=NONE"), "LocalName"));
        }

        [Fact]
        public void UCInventorySearch_StockAndPriceInTigerOfACity()
        {
            string style = Id("S");
            // The item id is style + colour + size. City 6's row is left out, and the price is
            // shown with two decimals.
            Sql("INSERT INTO InventoryInTigerSystem VALUES (CONCAT(@p0,'01S1'),5,2,99), (CONCAT(@p0,'01M1'),5,3,99), (CONCAT(@p0,'01S1'),6,7,99)", style);
            Assert.Equal(new[] { style + "01M1 3 99.00", style + "01S1 2 99.00" }, Rows(Inventory("GetDTInventoryPriceInTiger&StyleID=" + style + "&CityID=5"), "ItemID", "Qty", "Price").OrderBy(x => x));
        }

        [Fact]
        public void UCInventorySearch_ProvincesOfChina()
        {
            int p = new Random().Next(100000, int.MaxValue - 10);
            // p+1's name 'ZZ 1' sorts before p's 'ZZ 2', the reverse of their ids. The HK province
            // must be absent.
            Sql("INSERT INTO Province VALUES (@p0,'CN','ZZ 2'), (@p0+1,'CN','ZZ 1'), (@p0+2,'HK','ZZ 0')", p);
            Evict("AddressLogicManager");
            string text = Inventory("GetProvinces");
            Assert.True(text.IndexOf("ProvinceID=" + (p + 1)) < text.IndexOf("ProvinceID=" + p));   // by name
            Assert.DoesNotContain("ProvinceID=" + (p + 2), text);
        }

        [Fact]
        public void UCInventorySearch_CitiesOfAProvince()
        {
            int p = new Random().Next(100000, int.MaxValue - 10);
            Sql("INSERT INTO Province VALUES (@p0,'CN','P')", p);
            // p+2 belongs to province p+1. Within p, 'A' at p+1 comes before 'B' at p.
            Sql("INSERT INTO City VALUES (@p0,@p0,'B'), (@p0+1,@p0,'A'), (@p0+2,@p0+1,'C')", p);
            Evict("AddressLogicManager");
            Assert.Equal(new[] { "CityID=" + (p + 1), "CityID=" + p }, Inventory("GetCitysByProvinceID&ProvinceID=" + p).Split('\n').Where(l => l.StartsWith("CityID")));
        }

        [Fact]
        public void UCInventorySearch_ProvinceOfACity()
        {
            int p = new Random().Next(100000, int.MaxValue - 10);
            Sql("INSERT INTO Province VALUES (@p0,'CN','P')", p);
            Sql("INSERT INTO City VALUES (@p0+1,@p0,'A')", p);
            Evict("AddressLogicManager");
            Assert.Equal(p.ToString(), Inventory("GetProvinceIDByCity&CityID=" + (p + 1)));
            Assert.Equal("20", Inventory("GetProvinceIDByCity&CityID=-1"));   // an unknown city: Shanghai
        }

        [Fact]
        public void UCInventorySearch_OnHandOfASkuInEshop()
        {
            string market = Id("M", 8), style = Id("S");
            Sql("INSERT INTO ProductOnhand VALUES (@p0,@p1,'01','S1',4), (@p0,@p1,'01','M1',2), (@p0,@p1,'02','S1',1)", market, style);
            Assert.Equal("2", Inventory("GetOnHandInEshop&style=" + style + "&color=01&size=M1&marketID=" + market));
            Assert.Equal("0", Inventory("GetOnHandInEshop&style=" + style + "&color=03&size=M1&marketID=" + market));
        }

        [Fact]
        public void UCInventorySearch_OnHandOfAColorInEshop()
        {
            string market = Id("M", 8), style = Id("S");
            Sql("INSERT INTO ProductOnhand VALUES (@p0,@p1,'01','S1',4), (@p0,@p1,'01','M1',2), (@p0,@p1,'02','S1',1)", market, style);
            // Colour 01's sizes sum: 4 + 2 = 6.
            Assert.Equal("6", Inventory("GetOnHandGroupByColor&style=" + style + "&color=01&marketID=" + market));
            Assert.Equal("0", Inventory("GetOnHandGroupByColor&style=" + style + "&color=03&marketID=" + market));
        }

        [Fact]
        public void UCInventorySearch_ShelfStockOfEverySku()
        {
            string style = Id("S");
            Sql("INSERT INTO ShelfProductOnhand VALUES (@p0,'01','S1',3), (@p0,'01','M1',0)", style);
            Evict("ProductManager");
            // The M1 row with zero stock is left out.
            Assert.Equal(new[] { style + " S1 3" }, Rows(Inventory("GetDTShelProductOnhand"), "StyleID", "SizeID", "Onhand").Where(r => r.StartsWith(style)));
        }

        [Fact]
        public void UCInventorySearch_ShelfStockOfASplitStyle()
        {
            string original = Id("O"), split = Id("P");
            // Only colour 01's SKUs are mapped, so the original's 02S1 stock of 9 is not reported.
            // The rows that are reported come back under the split style.
            Sql("INSERT INTO SplitedProduct VALUES (CONCAT(@p0,'01S1'),CONCAT(@p1,'01S1'),@p0,@p1), (CONCAT(@p0,'01M1'),CONCAT(@p1,'01M1'),@p0,@p1)", original, split);
            Sql("INSERT INTO ShelfProductOnhand VALUES (@p0,'01','S1',3), (@p0,'01','M1',2), (@p0,'02','S1',9)", original);
            Assert.Equal(new[] { split + " M1 2", split + " S1 3" }, Rows(Inventory("GetDTShelProductOnhandBySplitStyle&styleCode=" + split), "StyleID", "SizeID", "Onhand").OrderBy(x => x));
        }

        [Fact]
        public void UCInventorySearch_ColorsInEshop()
        {
            string market = Id("M", 8), style = Id("S");
            Style(market, style);
            Assert.Equal(new[] { "01 红" }, Rows(Inventory("GetDTColorsInEshop&styleID=" + style + "&marketID=" + market + "&LangID=zh-CN"), "ColorID", "Name"));   // the colours in stock
        }

        [Fact]
        public void UCInventorySearch_SizesInEshop()
        {
            string market = Id("M", 8), style = Id("S");
            Style(market, style);
            // The name comes back as the size id followed by 码, not as the 'S' stored in
            // SizesInEshop.
            Assert.Equal(new[] { "S1 S1码" }, Rows(Inventory("GetDTSizesInEshop&styleID=" + style + "&marketID=" + market + "&LangID=zh-CN"), "SizeID", "Name"));
        }

        [Fact]
        public void UCInventorySearch_IsABackOrderSku()
        {
            string market = Id("M", 8), style = Id("S");
            Sql("INSERT INTO BackOrderProduct (MarketID, Skun, StyleID, ColorID) VALUES (@p0,CONCAT(@p1,'01S1'),@p1,'01')", market, style);
            Assert.Equal("True", Inventory("IsBackOrder&skunID=" + style + "01S1&marketID=" + market));
            Assert.Equal("False", Inventory("IsBackOrder&skunID=" + style + "01M1&marketID=" + market));
        }

        [Fact]
        public void UCInventorySearch_PickingStatusOfASku()
        {
            string order = Id("O", 12), sku = Id("S", 15), old = Id("X", 15), loc = Id("L", 10);
            Sql("INSERT INTO LocationStatus VALUES (@p0,@p1,'',NOW())", loc, order);
            Sql("INSERT INTO OrderDetail (OrderID, ProductID, Type, SaleOrReturn, Qty) VALUES (@p0,@p1,'P','S',3)", order, sku);
            Sql("INSERT INTO EShopOrderPickingLog (OrderID, Sequence, ProductID, Qty) VALUES (@p0,1,@p1,1)", order, sku);
            // @p0 is the old code and @p1 the current SKU. The expected 3 is the ordered quantity
            // and 1 the picked quantity.
            Sql("INSERT INTO MergeCode VALUES (@p0,@p1)", old, sku);
            Assert.Equal(new[] { loc + " 3 1" }, Rows(Inventory("GetDTOrderPickingStatus&skunID=" + sku), "Location", "RequestQty", "PickedQty"));
            Assert.Equal(new[] { loc + " 3 1" }, Rows(Inventory("GetDTOrderPickingStatus&skunID=" + old), "Location", "RequestQty", "PickedQty"));  // by its merged code
        }

        [Fact]
        public void UCInventorySearch_ShopsWithStockInACity()
        {
            string sku = Id("S", 15), a = Id("A", 10), b = Id("B", 10);
            // C has no stock and D is in city 22. The others come by quantity, largest first.
            Sql("INSERT INTO ShopInventory VALUES (@p1,'A',21,@p0,1), (@p2,'B',21,@p0,5), (@p3,'C',21,@p0,0), (@p4,'D',22,@p0,9)", sku, a, b, Id("C", 10), Id("D", 10));
            Assert.Equal(new[] { "B 5", "A 1" }, Rows(Inventory("GetShopInvyByCitySku&city=21&skun=" + sku), "ShopName", "Qty"));
        }

        [Fact]
        public void UCProductMenu_MenuGroupsAndCategoriesOfATag()
        {
            string market = Id("M", 8), tag = Id("T", 10), g1 = Id("G", 12), g2 = Id("H", 12), c1 = Id("A", 10), c2 = Id("B", 10), c3 = Id("C", 10);
            Sql("INSERT INTO ProductMenuGroup VALUES ('CN',@p0,@p1,1,1,'上装'), ('CN',@p0,@p2,0,1,'下装'), ('CN','OTHER',@p1,0,0,'x')", tag, g1, g2);
            // c1 is in g1 at user level 0. c2 needs user level 4. c3 is in g2 and has no stock.
            Sql("INSERT INTO Category (CategoryID, MarketID, Name, NameLKey, Type, Sequence, UserLevel, MenuGroupID) VALUES (@p0,@p3,'a','a',1,1,0,@p4), (@p1,@p3,'b','b',1,2,4,@p4), (@p2,@p3,'c','c',0,1,0,@p5)", c1, c2, c3, market, g1, g2);
            ProductManager.RefreshAllProductCategory();

            ProductDS ds = EShopHandlerTests.Xml<ProductDS>(Get("controller=UCProductMenuController&method=GetTagMenu&tagid=" + tag + "&market=" + market).Text);
            Assert.Equal(new[] { g2, g1 }, ds.ProductMenuGroup.Select(r => r["GroupID"]));
            Assert.Equal(new[] { c1 }, ds.Category.Select(r => r.CategoryID));    // b needs a member level, c has no products
            ds = EShopHandlerTests.Xml<ProductDS>(Get("controller=UCProductMenuController&method=GetTagMenu&ignoreInventory=true&tagid=" + tag + "&market=" + market).Text);
            // Ignoring inventory brings in c3, listed first as g2 is. c2 is still left out by its
            // level.
            Assert.Equal(new[] { c3, c1 }, ds.Category.Select(r => r.CategoryID));
        }

        [Fact]
        public void UCProductMenu_FirstSelectedItemsWithATitle()
        {
            string brand = Id("B", 10), mine = Id("G"), other = Id("E");
            Sql("INSERT INTO StyleAttribute (StyleID, Brand) VALUES (@p0,@p1), (@p2,'ESP')", mine, brand, other);
            // b's title is only a space, and c is of another brand.
            Guid a = Item("CN", "P", mine, "Y", 1, "a"), b = Item("CN", "P", mine, "Y", 2, " "), c = Item("CN", "P", other, "Y", 3, "c"), d = Item("CN", "P", mine, "Y", 4, "d");
            Evict("TDesignManager");
            // b is skipped, so d fills the second of the two records.
            Assert.Equal("ad", Order(Get("controller=UCProductMenuController&method=GetGuidRead&type=P&nRecords=2&brand=" + brand).Text, a, b, c, d));   // b has no title
            string text = Get("controller=UCProductMenuController&method=GetGuidRead&type=P&nRecords=3").Text;           // of any brand, in the default market
            Assert.Equal(3, Regex.Matches(text, "ItemID=").Count);
            Assert.DoesNotContain("Title= \n", text);
        }

        [Fact]
        public void UCProductMenu_IsAJuniorTab()
        {
            string market = Id("M", 8);
            Sql("INSERT INTO TabMenu VALUES (@p0,'GIO','T1','童装','HOME',3,1), (@p0,'GIO','T2','男装','HOME',2,2)", market);
            // T1 answers True and T2 False. An unknown tab answers False, not an error.
            Evict("ConfiguationManager");
            Assert.Equal("True", Get("controller=UCProductMenuController&method=IsJuniorGender&selectedBrand=GIO&tabID=T1&market=" + market).Text);
            Assert.Equal("False", Get("controller=UCProductMenuController&method=IsJuniorGender&selectedBrand=GIO&tabID=T2&market=" + market).Text);
            Assert.Equal("False", Get("controller=UCProductMenuController&method=IsJuniorGender&selectedBrand=GIO&tabID=NONE&market=" + market).Text);
        }

        [Fact]
        public void UCProductSimilarProperty_CategoryTreeOfStyles()
        {
            string style = Id("S"), main = Id("M", 10), cat = Id("C", 10), sub = Id("A", 10), sibling = Id("B", 10);
            Sql("INSERT INTO Category (CategoryID, ParentCategoryID, MarketID, Name, NameLKey, Type, OrderBy) VALUES (@p0,'ROOT','CN','m','男装',1,1), (@p1,@p0,'CN','c','上装',1,2), " +
                "(@p2,@p1,'CN','s','T恤',0,3), (@p3,@p1,'CN','b','衬衫',0,4)", main, cat, sub, sibling);
            Sql("INSERT INTO ProductCategoryInEshop VALUES (@p0,@p1,'CN',1)", sub, style);
            Sql("INSERT INTO ProductOnhand VALUES ('CN',@p0,'01','S1',1)", style);
            ProductManager.RefreshAllProductCategory();
            Evict("ProductManager");
            Evict("UCProductSimilarPropertyController");

            var ds = EShopHandlerTests.Xml<Tiger.EShop.Controller.NormalController.UCController.UCProductSimilarPropertyDS>(
                Get("controller=UCProductSimilarPropertyController&method=GetStyleSimilarProperty&items=" + style + "01," + style + "02,NOSUCHSTYLE01").Text);
            Assert.Equal(new[] { style + "01", style + "02" }, ds.CategoryProduct.Select(r => r.StyleID + r.ColorID));
            Assert.Equal("T恤 " + cat, ds.SubCategory.Single().LocalName + " " + ds.SubCategory.Single().ParentCategory);
            Assert.Equal("上装 " + main, ds.Category.Single().LocalName + " " + ds.Category.Single().ParentCategory);
            // The ids are random, so they are sorted by their prefix letter, A for sub and B for
            // sibling, to make the expected order fixed.
            Assert.Equal(new[] { sub, sibling }, ds.CategoryChildren.Select(r => r.CategoryID).OrderBy(c => c.Substring(0, 1)));
            Assert.Equal("男装", ds.MainCategory.Single().LocalName);
        }

        /// <summary>Two visible properties of its own (returned; the second first by priority) with an option each, and their values on the style.</summary>
        private static int[] Properties(string style)
        {
            int p = new Random().Next(100, 32000);
            // p has priority 2 and p+1 priority 1, so p+1 is listed first.
            Sql("INSERT INTO Property (PropertyID, NameLKey, Type, Priority, Visible) VALUES (@p0,'领型','S',2,'Y'), (@p0+1,'袖长','S',1,'Y')", p);
            Sql("INSERT INTO PropertyOption (PropertyID, OptionID, NameLKey, LinkTo, Visible) VALUES (@p0,1,'圆领','/a','Y'), (@p0+1,3,'短袖','/b','Y')", p);
            // The style has option 1 of p and option 3 of p+1.
            Sql("INSERT INTO ExtensionProperty VALUES (@p0,@p1,1,'v'), (@p0,@p1+1,3,'w'), (@p0,1,1,'x')", style, p);
            Evict("ProductExtensionManager");
            return new[] { p, p + 1 };
        }

        private static FormStylePropertyDS Property(string query)
        {
            return EShopHandlerTests.Xml<FormStylePropertyDS>(Get("controller=FormStyleProperty&method=" + query).Text);
        }

        [Fact]
        public void FormStyleProperty_FilterPropertiesOfItems()
        {
            string market = Id("M", 8), style = Id("S");
            int[] p = Properties(style);
            Sql("INSERT INTO ProductOnhand VALUES (@p0,@p1,'01','S1',1)", market, style);
            // Sql returns the scalar of LAST_INSERT_ID(), the new FitMaster row's id.
            int fit = Convert.ToInt32(Sql("INSERT INTO FitMaster (Name) VALUES ('修身'); SELECT LAST_INSERT_ID()"));
            Sql("INSERT INTO StyleFit VALUES (@p0,@p1)", style, fit);
            Evict("ProductManager");

            // The malformed "bad" entry in selectedList does not fail the request.
            FormStylePropertyDS ds = Property("GetPropertyByItems&items=" + style + "01," + style + "02&selectedList=" + p[0] + ":1,bad&market=" + market);
            Assert.Equal(2, ds.StyleColor.Count);
            Assert.Equal(new[] { p[0] + " True", p[1] + " False" }, ds.Property.Where(r => p.Contains(r.PropertyID)).Select(r => r.PropertyID + " " + r.Selected).OrderBy(x => x));
            // ColorID.Substring(1) turns "01" into "1" and "02" into "2", so each entry reads
            // property/colour digit/selected.
            Assert.Equal(new[] { "7/1/0", "7/2/0", p[0] + "/1/1", p[0] + "/2/1", p[1] + "/1/1", p[1] + "/2/1" }.OrderBy(x => x),   // each row of the chosen style counts it; each colour gets its style's fit after
                ds.StyleProperty.Select(r => r.PropertyID + "/" + r.ColorID.Substring(1) + "/" + r.Selected).OrderBy(x => x));
            Assert.Equal(new[] { p[0] + ":1 True", p[1] + ":3 False", "7:0 False" }.OrderBy(x => x), ds.PropertyOption.Select(r => r.PropertyID + ":" + r.OptionID + " " + r.Selected).OrderBy(x => x));
        }

        [Fact]
        public void FormStyleProperty_FilterPropertiesOfACategory()
        {
            string style = Id("S"), cat = Id("C", 10);
            int[] p = Properties(style);
            Sql("INSERT INTO Category (CategoryID, MarketID, Name, NameLKey, Type) VALUES (@p0,'CN','c','c',0)", cat);
            Sql("INSERT INTO ProductCategoryInEshop VALUES (@p0,@p1,'CN',1)", cat, style);
            Sql("INSERT INTO ColorsInEshop (MarketID, StyleID, ColorID, Name) VALUES ('CN',@p0,'01','红'), ('CN',@p0,'02','蓝')", style);
            Sql("INSERT INTO ProductOnhand VALUES ('CN',@p0,'01','S1',1), ('CN',@p0,'02','S1',1)", style);
            ProductManager.RefreshAllProductCategory();

            FormStylePropertyDS ds = Property("GetPropertyByCategory&market=CN&cateID=" + cat);
            Assert.Equal(new[] { "01", "02" }, ds.StyleColor.Select(r => r.ColorID).OrderBy(c => c));
            Assert.Equal(4, ds.StyleProperty.Count);
            Assert.Empty(Property("GetPropertyByCategory&market=CN&cateID=NONE").StyleProperty);
        }

        [Fact]
        public void FormStyleProperty_OptionsOfItemsByPriority()
        {
            string market = Id("M", 8), style = Id("S");
            int[] p = Properties(style);
            Sql("INSERT INTO ProductOnhand VALUES (@p0,@p1,'01','S1',1)", market, style);
            string text = Get("controller=FormStyleProperty&method=GetPropertyOptionDT&_style=" + style + "01&market=" + market).Text;
            Assert.Equal(new[] { p[1] + " 短袖 /b", p[0] + " 圆领 /a" }, Rows(text, "PropertyID", "NameLKey", "LinkTo"));
        }

        /// <summary>A style with sizes 01 "S(165/84A)" and 02 "M(170/88A)" in stock in the market, and its size chart (type, British values of 01 and 02, metric = 2.54 x).</summary>
        private static string SizeChart(string market, params object[] chart)
        {
            string style = Id("Z");
            // The sizes are inserted 02 first, so the 01-then-02 order of answers follows
            // Sequence.
            Sql("INSERT INTO SizesInEshop (StyleID, SizeID, Name, NameLKey, Sequence) VALUES (@p0,'02','M(170/88A)','x',2), (@p0,'01','S(165/84A)','x',1)", style);
            // Columns are market, style, colour, size and quantity: colour 01 in sizes 01 and 02.
            Sql("INSERT INTO ProductOnhand VALUES (@p0,@p1,'01','01',1), (@p0,@p1,'01','02',1)", market, style);
            // Each triple is (type, British value of 01, British value of 02). Metric is stored as
            // 2.54 x, and i (0, 3, 6 ...) is the last column. 40 inches is 101.6 cm, shown rounded
            // as 102, and 42 is 106.68, shown as 107.
            for (int i = 0; i < chart.Length; i += 3)
                Sql("INSERT INTO SizeChart VALUES (@p0,'01',@p1,@p2*2.54,@p2,@p4), (@p0,'02',@p1,@p3*2.54,@p3,@p4)", style, chart[i], chart[i + 1], chart[i + 2], i);
            return style;
        }

        private static string Size(string query)
        {
            return Get("controller=UCSizeChartController&lang=SC&method=" + query).Text;     // a Chinese page
        }

        [Fact]
        public void UCSizeChart_MeasurementsTable()
        {
            string market = Id("M", 8), style = SizeChart(market, "ES_SIZECHART_CHEST", 40, 42, "ES_SIZECHART_WAIST", 0, 32);
            Assert.Equal(new[] { " 商品手工测量尺寸(CM) ", "尺码 小码 中码", "型号 165/84A 170/88A", " 102 107", "  " },        // the waist is left out: not measured in every size
                Rows(Size("GetSizeChartDataSource&styleID=" + style + "&market=" + market), "DataColumn0", "DataColumn1", "DataColumn2").Select(r => r.Replace("ES_SIZECHART_CHEST", "")));
            Assert.Equal("型号 01码 02码", Rows(Size("GetSizeChartDataSource&showAll=true&styleID=" + style + "&market=" + market), "DataColumn0", "DataColumn1", "DataColumn2")[2]);
            Assert.Contains("<DataColumn0>02码</DataColumn0>", Size("GetSizeChartDataSourceOld&showAll=true&styleID=" + style + "&market=" + market));
            Assert.Equal("", Size("GetSizeChartDataSource&styleID=NONE&market=" + market));
        }

        [Fact]
        public void UCSizeChart_IsAStyleOfTheV2SizeWizard()
        {
            string market = Id("M", 8), a = Id("A"), b = Id("B");
            int v2 = Convert.ToInt32(Sql("INSERT INTO FitMaster (Name) VALUES ('修身V2'); SELECT LAST_INSERT_ID()"));
            int old = Convert.ToInt32(Sql("INSERT INTO FitMaster (Name) VALUES ('修身'); SELECT LAST_INSERT_ID()"));
            Sql("INSERT INTO StyleFit VALUES (@p0,@p2), (@p1,@p3)", a, b, v2, old);
            Evict("ProductManager");
            Assert.Equal("True", Size("SizeWizad&styleID=" + a + "&market=" + market));
            Assert.Equal("False", Size("SizeWizad&styleID=" + b + "&market=" + market));
            Assert.Equal("False", Size("SizeWizad&styleID=NONE&market=" + market));
        }

        [Fact]
        public void UCSizeChart_GenderOfAStyle()
        {
            string a = Id("A"), b = Id("B");
            Sql("INSERT INTO StyleAttribute (StyleID, Gender, Place) VALUES (@p0,'women',1), (@p1,'MEN',2)", a, b);
            Assert.Equal(new[] { "0", "1", "1" }, new[] { a, b, "NONE" }.Select(s => Size("Gender&styleID=" + s)));
        }

        [Fact]
        public void UCSizeChart_PlaceOfAStyle()
        {
            string a = Id("A");
            Sql("INSERT INTO StyleAttribute (StyleID, Gender, Place) VALUES (@p0,'women',3)", a);
            Assert.Equal(new[] { "3", "" }, new[] { a, "NONE" }.Select(s => Size("Place&styleID=" + s)));
        }

        [Fact]
        public void UCSizeChart_BottomSizeForWaistAndHip()
        {
            string market = Id("M", 8), style = SizeChart(market, "ES_SIZECHART_WAIST", 28, 30, "ES_SIZECHART_THIGH", 20, 21, "ES_FIT_SIZECHART_ITEM_19", 30, 32,
                "ES_FIT_SIZECHART_ITEM_20", 34, 36, "ES_FIT_SIZECHART_ITEM_21", 36, 38);
            string q = "&styleID=" + style + "&market=" + market;
            // 76 cm falls within 01's 30 inches (76.2 cm). 02's 32 inches is 81.28, shown as 81.3.
            Assert.Equal(new[] { "01 76.2 Y", "02 81.3 " }, Rows(Size("SelectBottomSize&waist=76&hip=88" + q), "SizeID", "ES_FIT_SIZECHART_ITEM_19", "Select"));  // waist in cm
            Assert.Equal(new[] { "01 ", "02 Y" }, Rows(Size("SelectBottomSize&waist=80&hip=92&showAll=true" + q), "SizeID", "Select"));
            Assert.Equal(new[] { "01 ", "02 " }, Rows(Size("SelectBottomSize&showAll=true" + q), "SizeID", "Select"));
            // 34 to 36 inches times 2.54 is 86.36 to 91.44, shown to one decimal. The first size
            // has only an upper bound.
            Assert.Contains("<TD><=76.2</TD><TD>86.4 - 91.4</TD>", Size("GetSelectBottomSizeHtmlTable" + q));
            Assert.Contains("background-color:#f66f0d;color:#ffffff;'><TD style='background-color:#f66f0d;'>02", Size("GetSelectBottomSizeHtmlTable&waist=80&hip=92" + q));
        }

        [Fact]
        public void UCSizeChart_TopSizeForChest()
        {
            string market = Id("M", 8), style = SizeChart(market, "ES_SIZECHART_LENGTH", 26, 27, "ES_FIT_SIZECHART_ITEM_23", 33, 36, "ES_FIT_SIZECHART_ITEM_24", 36, 39);
            string q = "&styleID=" + style + "&market=" + market;
            // 93 cm lies within 36 to 39 inches, which is 91.44 to 99.06 cm.
            Assert.Equal(new[] { "01 ", "02 Y" }, Rows(Size("SelectTopSize&chest=93" + q), "SizeID", "Select"));    // 36 to 39 inches
            Assert.Equal(new[] { "01 ", "02 " }, Rows(Size("SelectTopSize" + q), "SizeID", "Select"));
            // 33 and 36 inches give 83.8 and 91.4.
            Assert.Contains("<TD>83.8 - 91.4</TD>", Size("GetSelectTopSizeHtmlTable" + q));
            // 80 cm is below 01's lower bound of 83.8, yet 01 is still highlighted.
            Assert.Contains("#ffffff;'><TD style='background-color:#f66f0d;'>01", Size("GetSelectTopSizeHtmlTable&chest=80" + q));
        }

        private static string Detail(string query)
        {
            // Every call comes from a new browser, so none has a history.
            return Get("controller=UCProductDetailController&init.machineGUID=" + Guid.NewGuid() + "&method=" + query).Text;
        }

        [Fact]
        public void UCProductDetail_IsABargainStyle()
        {
            string style = Id("S");
            Sql("INSERT INTO BargainStyle VALUES (@p0)", style);
            Evict("ProductManager");
            Assert.Equal(new[] { "True", "False" }, new[] { style, "NONE" }.Select(s => Detail("IsBargainStyle&styleID=" + s)));
        }

        [Fact]
        public void UCProductDetail_MemberPriceOfAColor()
        {
            string market = Id("M", 8), style = Id("S");
            Style(market, style, 200m);
            Sql("INSERT INTO Price (StyleID, MarketID, UserLevelID, OriPrice, CurPrice, WWSPrice, AlipayPrice, BackOrderPrice) VALUES (CONCAT(@p1,'01'),@p0,'',100,100,90,100,95)", market, style);
            Sql("INSERT INTO Level (LevelID, MarketID, BrandID, RetailOrWholeSale, DiscontInEShop, WWSDiscontInEShop, BirthdayDiscontInEShop, OutletDiscount, BackOrderExtraDiscount) VALUES ('000',@p0,'GIO','R',10,15,20,5,3)", market);
            string q = "GetMemberPrice&groupID=G&memMax=0&market=" + market + "&styleID=";
            Assert.Equal("90.00\nmemMax=90.00", Detail(q + style + "&colorID=01"));                      // a visitor's 10% off the colour's price
            // The extra back-order discount adds to the rate instead of compounding: 100 less 13%
            // is 87.00, while 90 less 3% would be 87.30.
            Assert.Equal("87.00\nmemMax=87.00", Detail(q + style + "&colorID=01&isBackOrder=true"));     // and 3% more on back order
            // The style price is 200 and its CurPrice is 160. 10% off 200 gives 180, and 5% off
            // 160 gives 152, so the lower 152 wins.
            Assert.Equal("152.00\nmemMax=152.00", Detail(q + style + "&colorID=02"));                    // no colour price: the style's, its outlet price (160 less 5%) lower
            Assert.Equal("0\nmemMax=0", Detail(q + "NONE&colorID=01"));
        }

        [Fact]
        public void UCProductDetail_AreThePointsEnough()
        {
            string market = Id("M", 8), free = Id("F"), paid = Id("P");
            Style(market, free);
            Style(market, paid);
            // Only the free style needs no points.
            Sql("UPDATE Price SET Point = 0 WHERE StyleID = @p0", free);
            string q = "IsEnoughPoints&productGroup=G&qty=2&market=" + market + "&styleID=";
            Assert.Equal(new[] { "True", "False", "False" }, new[] { free, paid, "NONE" }.Select(s => Detail(q + s)));   // a visitor has no points
        }

        [Fact]
        public void UCProductDetail_CampusPromotionOfAStyle()
        {
            string market = Id("M", 8), style = Id("S"), code = Id("C", 10);
            // Only the first row matches both the code and the style: the second has another
            // style, the third another code.
            Sql("INSERT INTO CampusWWSPromotion VALUES ('GIO',@p0,@p1,@p2,'01',99), ('GIO',@p0,@p1,'OTHER','01',9), ('GIO',@p0,'X',@p2,'01',8)", market, code, style);
            string text = Detail("GetCampusWWSPromotion&promotion=" + code + "&market=" + market + "&styleID=" + style);
            Assert.Contains("Price=99.00", text);
            Assert.DoesNotContain("Price=8", text);
            Assert.Equal("", Detail("GetCampusWWSPromotion&market=" + market + "&styleID=" + style));
        }

        [Fact]
        public void UCProductDetail_OnHandInTheECatalogue()
        {
            string style = Id("S");
            // Only the '199' row counts: 4, not 4 + 2.
            Sql("INSERT INTO ProductOnhand VALUES ('199',@p0,'01','S1',4), ('CN',@p0,'01','M1',2)", style);
            Assert.Equal(new[] { "4", "0" }, new[] { style, "NONE" }.Select(s => Detail("CheckECatalogueOnhand&sku=" + s)));
        }

        [Fact]
        public void UCAlsoViewProduct_OtherProductsOfTheBrowsersThatClickedThisOne_MostClickedFirst()
        {
            string a = Id("A"), b = Id("B"), c = Id("C");
            Guid machine = Guid.NewGuid(), one = Guid.NewGuid(), two = Guid.NewGuid(), three = Guid.NewGuid();
            // Three other browsers clicked a. c was clicked with it twice and b once, so c comes
            // first.
            Sql("INSERT INTO ClickProductLog VALUES (@p0,@p3,'01',NOW()), (@p0,@p4,'02',NOW()), (@p1,@p3,'01',NOW()), (@p1,@p5,'03',NOW()), (@p2,@p3,'01',NOW()), (@p2,@p5,'03',NOW())", one, two, three, a, b, c);
            // The clicked product is sent as style-colour; the answer gives style and colour
            // without the dash.
            Get("controller=SCProductController&method=LogClickProduct&customer=" + Guid.Empty + "&machineGUID=" + machine + "&toobjid=" + a + "-01&torefid=11&fromobjid=&fromrefid=0&ip=127.0.0.1");   // this browser's click, as its page logs it
            Assert.Equal((200, c + "03\n" + b + "02"), Get("controller=UCAlsoViewProductController&method=GetAlsoViewProducts&machineGUID=" + machine));
        }
    }
}
