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
    }
}
