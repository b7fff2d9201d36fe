using System;
using System.Text.RegularExpressions;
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

        // ---- UCOrderProductsController

        private const string Products = "controller=UCOrderProductsController&method=";

        [Fact]
        public void UCOrderProducts_DescriptionOfASku()
        {
            string style = Id("ST", 11);
            Sql("INSERT INTO StyleDescripstionInTigerSystem VALUES (@p0, 'CN', '衬衫'); INSERT INTO ColorsInTigerSystem VALUES (@p0, '01', 1, '红'); INSERT INTO SizesInTigerSystem VALUES (@p0, 'M0', 1, '中')", style);
            Assert.Equal((200, "\nproductName=衬衫\ncolorName=红\nsizeName=中"), Get(Products + "GetDescription&productID=" + style + "01M0&productName=&colorName=&sizeName="));
            style = Id("ST", 11);   // 无系统资料: 款/色/码
            Assert.Equal((200, style + "/01/M0"), Get(Products + "GetDescription&productID=" + style + "01M0"));
        }

        [Fact]
        public void UCOrderProducts_InventoryOfASkuInThisMarket()
        {
            string sku = Id("SK", 15);
            Sql("INSERT INTO TigerSystemInventory VALUES (@p0, 'CN', 'A', 10, 2), (@p0, 'CN', 'B', 5, 0), (@p0, 'HK', 'A', 7, 0)", sku);
            Evict("InventoryManager");
            var row = EShopHandlerTests.Xml<InventoryDS>("<InventoryDS>" + Get(Products + "GetDTTigerSystemInventory&sku=" + sku).Text + "</InventoryDS>").TigerSystemInventory;
            Assert.Equal(13, Assert.Single(row)["Available"]);
        }

        [Fact]
        public void UCOrderProducts_ControllingInventory()
        {
            string sku = Id("SK", 15);
            Sql("INSERT INTO TigerSystemInventory VALUES (@p0, 'CN', 'A', 10, 2); INSERT INTO KeepInventory VALUES (@p0, 1, 3)", sku);
            Assert.Contains("<Available>5</Available>", Get(Products + "GetDTControlling&sku=" + sku).Text);
            Sql("INSERT INTO InventoryDS_factCenterReferencedInventory VALUES (@p0, 'SH', 4), (@p0, 'BJ', 6)", sku);
            Assert.Matches("BJ(.|\n)*SH", Get(Products + "GetDTControllingInvy&sku=" + sku).Text);
        }

        [Fact]
        public void UCOrderProducts_PickingBatchAndConsolidationOfAnOrder()
        {
            string order = Id("GIOCN", 15);
            Sql("INSERT INTO OrderPicking VALUES (@p0, 'P1', 'L1', 2, 1); INSERT INTO OrderBatch VALUES (@p0, 'B7'); INSERT INTO es_office_order_conShow1 VALUES (@p0, 'C9', 'L2', 'Y')", order);
            Assert.Contains("<PickedQty>1</PickedQty>", Get(Products + "GetDTOrderPicking&orderID=" + order).Text);
            Assert.Contains("<BatchID>B7</BatchID>", Get(Products + "GetDtOrderBatch&orderID=" + order).Text);
            Assert.Contains("<ConsolidateID>C9</ConsolidateID>", Get(Products + "GetDTConInfo&orderID=" + order).Text);
        }

        [Fact]
        public void UCOrderProducts_DetailOfAnOrder()
        {
            string order = NewOrder("Y", Guid.Empty);
            Sql("INSERT INTO OrderDetail (OrderID, ProductID, Type, SaleOrReturn, Qty) VALUES (@p0, 'P1', 'G', 'S', 2), (@p0, 'P2', 'G', 'S', 1)", order);
            Assert.Equal(2, Regex.Matches(Get(Products + "GetDTOrderDetailByOrderIDWithoutMergeOrder&orderID=" + order).Text, "<OrderDetail>").Count);
        }

        [Fact]
        public void UCOrderProducts_ReasonOfADiscount()
        {
            long reason = Math.Abs(Guid.NewGuid().GetHashCode());
            string promotion = Id("PR", 10);
            Sql("INSERT INTO Promotion VALUES ('GIO', 'CN', @p0, '春季特惠201203'); INSERT INTO OrderReason (ReasonID, Promotion, Member, PromotionID) VALUES (@p1, 'Y', ' ', @p0)", promotion, reason);
            Evict("PromotionManager");
            Assert.Equal((200, "春季特惠"), Get(Products + "GetOrderReasonByID&reasonID=" + reason));
            Assert.Equal((200, ""), Get(Products + "GetOrderReasonByID&reasonID=0"));
        }

        [Fact]
        public void UCOrderProducts_ReceiveTimeOfAProduct()
        {
            string style = Id("ST", 11);
            Sql("INSERT INTO ProductReceiveTime VALUES (@p0, '上海', 2), (@p0, '西藏', 9)", style);
            Assert.Equal(2, Regex.Matches(Get(Products + "GetDTProductReceiveTime&productID=" + style + "0101").Text, "<Days>").Count);
        }

        [Fact]
        public void UCOrderProducts_UpdateOrderDetailChangesTheSku()
        {
            string order = NewOrder("N", Guid.NewGuid()), style = Id("ST", 11);
            Sql("INSERT INTO OrderDetail (OrderID, ProductID, Type, SaleOrReturn, Qty, FinialPrice, SubTotalAmount) VALUES (@p0, @p1, 'G', 'S', 1, 50, 50)", order, style + "01S0");
            Assert.Equal((200, "1"), Get(Products + "UpdateOrderDetail&orderID=" + order + "&oldSku=" + style + "01S0&newSku=" + style + "01M0"));
            Assert.Equal(style + "01M0", Sql("SELECT ProductID FROM OrderDetail WHERE OrderID = @p0", order));
            Assert.Equal((200, "0"), Get(Products + "UpdateOrderDetail&orderID=" + order + "&oldSku=NONE&newSku=" + style + "01L0"));
        }

        [Fact]
        public void UCOrderProducts_ReturnedProductOfACashBalance()
        {
            string txnt = Id("T", 15);
            Sql("INSERT INTO CashBalanceDetail (TxntID, Type, ProductID, Amount, Remark) VALUES (@p0, 'ORD', 'P1', 88, '尺码不合'), (@p0, 'PAY', 'P2', 10, '')", txnt);
            string query = Products + "GetReturnProductInfo&returnTxntID=" + txnt + "&isReturnProduct=false&returnMoney=&returnRemark=&productID=";
            Assert.Matches("isReturnProduct=True\nreturnMoney=.*88.*\nreturnRemark=尺码不合", Get(query + "P1").Text);
            Assert.Contains("isReturnProduct=False", Get(query + "P2").Text);
        }
    }
}
