using System;
using Tiger.EShop.Entity;
using Xunit;
using static Tiger.EShop.Tests.TestDb;

namespace Tiger.EShop.Tests
{
    /// <summary>The jobs of the order, comparing cart, cash balance, invoice and shop office controllers (issue 16), through EShop.ashx.</summary>
    public class OrderControllerTests
    {
        private static (int Status, string Text) Get(string query) { return EShopHandlerTests.Get(query); }
        private static string Id(string prefix, int length = 12) { return (prefix + Guid.NewGuid().ToString("N")).Substring(0, length); }

        /// <summary>An order head (status, box, card, customer) with its bill, for the order controllers.</summary>
        private static string NewOrder(string status, Guid customer)
        {
            string order = Id("GIOCN", 15);
            Sql("INSERT INTO OrderHeader (OrderID, CustomerGUID, Status, BoxID, CardID, GiftMessage, CreateDateTime) VALUES (@p0, @p1, @p2, '', '', '', NOW()); INSERT INTO Bill (OrderID) VALUES (@p0)", order, customer, status);
            return order;
        }

        // ---- SCComparingCartController / UCComparingCartController

        [Fact]
        public void SCComparingCart_AddShowsItemsAndCount()
        {
            string cart = "controller=SCComparingCartController&init.machineGUID=" + Guid.NewGuid();
            Get(cart + "&method=AddCompareItem&styleID=S1&colorID=C1");
            Get(cart + "&method=AddCompareItem&styleID=S1&colorID=C1");
            Get(cart + "&method=AddCompareItem&styleID=S2&colorID=");
            Assert.Equal((200, "1"), Get(cart + "&method=GetQtyInComparingCart"));
            Assert.Equal("S1", EShopHandlerTests.Xml<ComparingCartDS>(Get(cart + "&method=ComparingCart").Text).ComparingCart[0].StyleID);
            Assert.Equal(500, Get("controller=SCComparingCartController&method=GetQtyInComparingCart").Status);
        }

        [Fact]
        public void SCComparingCart_RemoveItem()
        {
            string cart = "controller=SCComparingCartController&init.machineGUID=" + Guid.NewGuid();
            Get(cart + "&method=AddCompareItem&styleID=S1&colorID=C1");
            Get(cart + "&method=AddCompareItem&styleID=S2&colorID=C2");
            Get(cart + "&method=RemoveItem&styleID=S1&colorID=C1");
            Get(cart + "&method=RemoveItem&styleID=S9&colorID=C9");
            var left = EShopHandlerTests.Xml<ComparingCartDS>(Get(cart + "&method=ComparingCart").Text).ComparingCart;
            Assert.Equal("S2", Assert.Single(left).StyleID);
        }

        [Fact]
        public void SCComparingCart_RemoveAll()
        {
            string cart = "controller=SCComparingCartController&init.machineGUID=" + Guid.NewGuid();
            Get(cart + "&method=AddCompareItem&styleID=S1&colorID=C1");
            Get(cart + "&method=AddCompareItem&styleID=S2&colorID=C2");
            Assert.Equal(200, Get(cart + "&method=RemoveAll").Status);
            Assert.Equal((200, "0"), Get(cart + "&method=GetQtyInComparingCart"));
        }

        [Fact]
        public void UCComparingCart_CartOfItsMachineAndItsControllers()
        {
            string uc = "controller=UCComparingCartController&init.customerGUID=" + Guid.NewGuid() + "&init.machineGUID=" + Guid.NewGuid() + "&init.promotionCode=";
            Get(uc + "&method=AddCompareItem&styleID=S1&colorID=C1");
            Assert.Equal((200, "1"), Get(uc + "&method=GetQtyInComparingCart"));
            Assert.EndsWith(".SCCustomerController", Get(uc + "&method=CustomerController").Text);
            Assert.EndsWith(".SCProductController", Get(uc + "&method=ProductController").Text);
            Assert.Equal(500, Get("controller=UCComparingCartController&method=CustomerController").Status);
        }

        // ---- UCOrderController

        [Fact]
        public void UCOrder_SaveOrderFromAnotherSite()
        {
            string order = NewOrder("N", Guid.Empty), style = Id("ST", 11), mail = Id("m") + "@x.cn";
            Sql("INSERT INTO Price (StyleID, MarketID, UserLevelID, OriPrice) VALUES (@p0, 'CN', '', 199)", style);
            string xml = "<Order><buyer_uin>" + mail + "</buyer_uin><create_time>2026-12-01 10:00</create_time><pay_time>2026-12-01 11:00</pay_time><buyerRemark>快</buyerRemark><deal_code>D1</deal_code>"
                + "<receive_name>李</receive_name><receive_mobile>139</receive_mobile><receive_tel>021-555</receive_tel><receive_postcode>200000</receive_postcode><cityID>1</cityID><receive_addr>路1</receive_addr>"
                + "<freight>10</freight><totalCash>169</totalCash><cuponfee>30</cuponfee><districtID>5</districtID><item_list><OrderItem><skun>" + style + "0001</skun><item_RetailPrice>99.5</item_RetailPrice><item_Count>2</item_Count></OrderItem>"
                + "<OrderItem><skun>BAD</skun><item_RetailPrice>1</item_RetailPrice><item_Count>1</item_Count></OrderItem></item_list><wwsid>NO</wwsid></Order>";
            var answer = Get("controller=UCOrderController&method=SaveOrder&site=PAIPAI&orderID=" + order + "&order=" + Uri.EscapeDataString(xml));
            Assert.StartsWith(mail + "&", answer.Text);
            Assert.Equal("B", Sql("SELECT Status FROM OrderHeader WHERE OrderID = @p0", order));
            Assert.Equal(199m, Sql("SELECT SubTotalAmount + OriginPrice * 0 FROM OrderDetail WHERE OrderID = @p0 AND ProductID = @p1", order, style + "0001"));
            Assert.Equal(169m, Sql("SELECT BillTotalAmount FROM Bill WHERE OrderID = @p0", order));
            Assert.Equal("D1", Sql("SELECT Value FROM OrderProperty WHERE OrderID = @p0 AND `Key` = 'CREFE'", order));
            Assert.Equal(1L, Sql("SELECT COUNT(*) FROM ProcessLog WHERE OrderID = @p0 AND Content LIKE '%BAD' AND Content LIKE 'skun%'", order));
        }

        [Fact]
        public void UCOrder_AfterGenOrderGivesTheBuyerAnAccount()
        {
            string order = NewOrder("N", Guid.Empty), card = Id("W", 10);
            Assert.StartsWith(card + "&", Get("controller=UCOrderController&method=AfterGenOrder&orderID=" + order + "&wwsID=" + card + "&market=CN").Text);
            Assert.Equal(card, Sql("SELECT WWSCardNo FROM OrderHeader WHERE OrderID = @p0", order));
            Assert.Equal((200, ""), Get("controller=UCOrderController&method=AfterGenOrder&orderID=NONE&wwsID=NO"));
        }

        // ---- UCOrderBoxandCardController, UCOrderRemarkController

        [Fact]
        public void UCOrderBoxandCard_SaveChosenBoxAndCard()
        {
            string order = NewOrder("N", Guid.Empty), box = Id("BX", 10), card = Id("CD", 10), uc = "controller=UCOrderBoxandCardController&init.orderID=" + order;
            Sql("INSERT INTO Boxes VALUES (@p0, '红盒', 12.5); INSERT INTO Cards VALUES (@p1, '贺卡', 3)", box, card);
            Evict("OrderManager");
            Get(uc + "&method=Save&boxID=" + box + "&cardID=NONE&gifMessage=x");
            Assert.Equal((200, ""), Get(uc + "&method=SelectBoxID"));
            Get(uc + "&method=Save&boxID=" + box + "&cardID=" + card + "&gifMessage=生日快乐");
            Assert.Equal(15.5m, Sql("SELECT BoxCost + CardCost FROM Bill WHERE OrderID = @p0", order));
        }

        [Fact]
        public void UCOrderBoxandCard_ChosenBoxCardAndMessage()
        {
            string order = NewOrder("N", Guid.Empty), box = Id("BX", 10), card = Id("CD", 10), uc = "controller=UCOrderBoxandCardController&init.orderID=" + order;
            Sql("INSERT INTO Boxes VALUES (@p0, '红盒', 12.5); INSERT INTO Cards VALUES (@p1, '贺卡', 3); UPDATE OrderHeader SET BoxID = @p0, CardID = @p1, GiftMessage = 'hi' WHERE OrderID = @p2", box, card, order);
            Evict("OrderManager");
            Assert.Equal((200, box), Get(uc + "&method=SelectBoxID"));
            Assert.Equal((200, "红盒"), Get(uc + "&method=SelectBoxValue"));
            Assert.Equal((200, card), Get(uc + "&method=SelectCardID"));
            Assert.Equal((200, "贺卡"), Get(uc + "&method=SelectCardValue"));
            Assert.Equal((200, "hi"), Get(uc + "&method=GifMessage"));
            Assert.Equal(order, EShopHandlerTests.Xml<OrderDS>(Get(uc + "&method=Order").Text).OrderHeader[0].OrderID);
            Assert.Equal((200, ""), Get("controller=UCOrderBoxandCardController&init.orderID=NONE&method=SelectCardValue"));
        }

        [Fact]
        public void UCOrderBoxandCard_BoxesAndCardsToChoose()
        {
            string box = Id("BX", 10), card = Id("CD", 10);
            Sql("INSERT INTO Boxes VALUES (@p0, '红盒', 12.5); INSERT INTO Cards VALUES (@p1, '贺卡', 3)", box, card);
            Evict("OrderManager");
            Assert.Contains("<BoxID>" + box + "</BoxID>", Get("controller=UCOrderBoxandCardController&method=Boxes").Text);
            Assert.Contains("<CardID>" + card + "</CardID>", Get("controller=UCOrderBoxandCardController&method=Cards").Text);
        }

        [Fact]
        public void UCOrderRemark_LogOfTheOrderInThisMarketAndBrand()
        {
            string order = Id("GIOCN", 15);
            Sql("INSERT INTO ProcessLog (MarketID, BrandID, OrderID, Content, CreateDate) VALUES ('CN', 'GIO', @p0, '已发货', NOW()), ('CN', 'XXX', @p0, 'x', NOW())", order);
            var log = EShopHandlerTests.Xml<OrderDS>("<OrderDS>" + Get("controller=UCOrderRemarkController&method=GetOrderRemark&orderID=" + order).Text.Replace("DocumentElement", "x") + "</OrderDS>");
            Assert.Equal("已发货", Assert.Single(log.ProcessLog).Content);
        }
    }
}
