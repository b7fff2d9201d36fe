using System;
using System.Linq;
using Tiger.EShop.BusinessLogic;
using Tiger.EShop.Entity;
using Xunit;
using static Tiger.EShop.Tests.TestDb;

namespace Tiger.EShop.Tests
{
    /// <summary>The jobs of the catalogue's controllers (issue 13, second half), through EShop.ashx.</summary>
    public class CatalogueControllerTests
    {
        /// <summary>A unique id: the prefix, then hex digits up to the length (11 for a style).</summary>
        private static string Id(string prefix, int length = 11)
        {
            return (prefix + Guid.NewGuid().ToString("N")).Substring(0, length).ToUpper();
        }

        private static (int Status, string Text) Get(string query)
        {
            return EShopHandlerTests.Get(query);
        }

        [Fact]
        public void UCBillBoard_BillBoardAndCategoryOfAStyle()
        {
            string market = Id("M", 8), style = Id("S"), cat = Id("C", 10);
            Sql("INSERT INTO BillBoard VALUES (@p0,'HOME','T1',@p1,'02',2), (@p0,'HOME','T1',@p1,'01',1), (@p0,'OTHER','T1',@p1,'03',1)", market, style);
            Sql("INSERT INTO ProductCategoryInEshop VALUES (@p0,@p1,'CN',1)", cat, style);
            Sql("INSERT INTO ProductOnhand VALUES ('CN',@p0,'01','S1',1)", style);
            Evict("ProductManager");
            ProductManager.RefreshAllProductCategory();

            ProductDS ds = EShopHandlerTests.Xml<ProductDS>(Get("controller=UCBillBoardController&method=GetBillBoard&billBoardKey=HOME&market=" + market).Text);
            Assert.Equal(new[] { "01", "02" }, new[] { ds.BillBoard[0].ColorID, ds.BillBoard[1].ColorID });
            Assert.Equal((200, cat), Get("controller=UCBillBoardController&method=GetProductCate&styleid=" + style + "&marketid=CN"));
            Assert.Equal((200, ""), Get("controller=UCBillBoardController&method=GetProductCate&styleid=NONE&marketid=CN"));
        }

        [Fact]
        public void UCLeftNavBar_CategoriesWithProductsAndHotCategories()
        {
            string market = Id("M", 8), style = Id("S"), root = Id("R", 10), mid = Id("X", 10), a = Id("A", 10), b = Id("B", 10), empty = Id("E", 10);
            Sql("INSERT INTO Category (CategoryID, ParentCategoryID, MarketID, Name, NameLKey, Type, OrderBy) VALUES (@p0,NULL,@p5,'Root','Root',NULL,1), " +
                "(@p1,@p0,@p5,'Men','Men',NULL,1), (@p2,@p1,@p5,'Shirts','Shirts',0,2), (@p3,@p1,@p5,'Pants','Pants',0,1), (@p4,@p1,@p5,'None','None',0,3)", root, mid, a, b, empty, market);
            Sql("INSERT INTO ProductCategoryInEshop VALUES (@p0,@p2,'CN',1), (@p1,@p2,'CN',1)", a, b, style);
            Sql("INSERT INTO ProductOnhand VALUES ('CN',@p0,'01','S1',1)", style);
            ProductManager.RefreshAllProductCategory();

            ProductDS ds = EShopHandlerTests.Xml<ProductDS>(Get("controller=UCLeftNavBarController&method=GetCategorys&market=" + market).Text);
            Assert.Equal(4, ds.Category.Count);                                  // the leaf without products is left out
            Assert.Null(ds.Category.FindByCategoryID(empty));
            var hot = Get("controller=UCLeftNavBarController&method=GetHotCategory&rootCategory=" + root.ToLower() + "&market=" + market);
            Assert.Equal("[" + b + ", Men>Pants]\n[" + a + ", Men>Shirts]", hot.Text);
            Assert.Equal((200, ""), Get("controller=UCLeftNavBarController&method=GetHotCategory&rootCategory=NONE&brandID=GIO&market=" + market));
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
            Assert.Equal(new[] { "/b?x=1&CampaignID=2", "/a?x=1&CampaignID=1" }, new[] { ds.Campaign[0].URL, ds.Campaign[1].URL });  // none of the leaf's own: from its root down
            ds = EShopHandlerTests.Xml<PromotionDS>(Get("controller=UCCampaignListController&method=GetCampaign&market=" + market).Text);
            Assert.Equal(3, ds.Campaign.Count);
            Assert.Equal(3, ds.Campaign[0].ID);
            Assert.Equal("<PromotionDS />", Get("controller=UCCampaignListController&method=GetCampaign&categoryID=NONE&brandID=GIO&market=" + market).Text);
            int id = new Random().Next(100000, int.MaxValue - 10);                  // campaigns that others who clicked this one also clicked
            Sql("INSERT INTO Campaign VALUES (@p0,@p1,'/d',NULL,0,NOW()), (@p0,@p1+1,'/e',NULL,0,NOW())", market, id);
            Sql("INSERT INTO ClickCampaignLog VALUES (@p0,@p2,NOW()), (@p0,@p2+1,NOW()), (@p1,@p2,NOW())", Guid.NewGuid(), Guid.NewGuid(), id);
            Evict("PromotionManager");
            Evict("EventLogManager");
            EventLogManager.Instance.LogClickCampaign(machine, id, "127.0.0.1");   // this browser's click, as its page logs it
            ds = EShopHandlerTests.Xml<PromotionDS>(Get("controller=UCCampaignListController&method=GetCampaign&machineGUID=" + machine + "&market=" + market).Text);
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
            Sql("INSERT INTO Price (StyleID, MarketID, UserLevelID, OriPrice, CurPrice, WWSPrice, AlipayPrice, BackOrderPrice, Point) VALUES (@p1,@p0,'',@p2,@p2*0.8,@p2*0.9,@p2,@p2,10)", market, style, price);
            Sql("INSERT INTO ProductOnhand VALUES (@p0,@p1,'01','S1',3)", market, style);
        }

        [Fact]
        public void UCBoardList_ProductsOfTheBoard()
        {
            string market = Id("M", 8), a = Id("A"), b = Id("B");
            Style(market, a);
            Style(market, b, 50m);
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
            Assert.Equal("<ProductDS />", Get("controller=UCPackagePurchaseController&method=GetProducts&packageID=NONE&market=" + market).Text);
        }

        [Fact]
        public void UCCleanSale_AnEmptyViewAndNothingAddedToTheBag()
        {
            Assert.Equal((200, "<UCCleanSaleDS />"), Get("controller=UCCleanSaleController&method=GetView&CleanSaleID=" + Guid.NewGuid()));
            Assert.Equal((200, ""), Get("controller=UCCleanSaleController&method=AddToShoppingBag&productID=X"));
        }

        [Fact]
        public void FormProductMaintenanceReport_NewColorsCategoriesAndActiveStyles()
        {
            string market = Id("M", 8), a = Id("A"), b = Id("B"), cat = Id("C", 10);
            Style(market, a);
            Sql("INSERT INTO StyleInEshop (StyleID, MarketID, NameLKey, DescriptionLKey, Display) VALUES (@p0,@p1,'','',2)", b, market);
            Sql("INSERT INTO ProductCategoryInEshop VALUES (@p0,@p1,@p2,1)", cat, a, market);
            Sql("INSERT INTO Category (CategoryID, MarketID, Name, NameLKey, Type, OrderBy) VALUES (@p0,@p1,'男装','男装',0,1)", cat, market);
            Evict("ProductManager");

            var colors = EShopHandlerTests.Xml<ProductDS>("<ProductDS>" + Get("controller=FormProductMaintenanceReportController&method=GetProductMaintenanceByCreateDate&fromDate=2024-03-15&toDate=2024-03-20&market=" + market).Text.Replace("DocumentElement", "x") + "</ProductDS>");
            Assert.Equal("02", colors.ColorsInEshop.Single().ColorID);
            Assert.Contains("<CategoryID>" + cat + "</CategoryID>", Get("controller=FormProductMaintenanceReportController&method=GetProductCategoryInEshop&styleID=" + a).Text);
            Assert.Equal("<DocumentElement />", Get("controller=FormProductMaintenanceReportController&method=GetProductCategoryInEshop&styleID=NONE").Text);
            Assert.Contains("<Name>男装</Name>", Get("controller=FormProductMaintenanceReportController&method=GetCategory&market=" + market).Text);
            Assert.Equal((200, "True"), Get("controller=FormProductMaintenanceReportController&method=IsActiveStyle&styleID=" + a));
            Assert.Equal((200, "False"), Get("controller=FormProductMaintenanceReportController&method=IsActiveStyle&styleID=" + b));
        }
    }
}
