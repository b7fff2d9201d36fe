using System;
using System.Text.RegularExpressions;
using Tiger.EShop.Controller.NormalController;
using Tiger.EShop.Controller.NormalController.PocketEShopOfficeController;
using Tiger.EShop.Entity;
using Xunit;
using static Tiger.EShop.Tests.TestDb;

namespace Tiger.EShop.Tests
{
    /// <summary>The jobs of the order, comparing cart, cash balance, invoice and shop office controllers, through EShop.ashx.</summary>
    public class OrderControllerTests
    {
        /// <summary>
        /// Returns the status code and body that EShop.ashx gives for the query string.
        /// </summary>
        private static (int Status, string Text) Get(string query) { return EShopHandlerTests.Get(query); }
        /// <summary>
        /// The prefix counts toward length: Id("GIOCN", 15) is "GIOCN" plus 10 hex digits.
        /// Substring throws for a length over the prefix plus 32.
        /// </summary>
        private static string Id(string prefix, int length = 12) { return (prefix + Guid.NewGuid().ToString("N")).Substring(0, length); }

        /// <summary>An order head (status, box, card, customer) with its bill, for the order controllers.</summary>
        private static string NewOrder(string status, Guid customer)
        {
            string order = Id("GIOCN", 15);
            // Every order gets a Bill row, which the box and card costs are written to.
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
            // S1/C1 is kept once, and the add of S2 without a colour leaves the count at 1.
            Assert.Equal((200, "1"), Get(cart + "&method=GetQtyInComparingCart"));
            Assert.Equal("S1", EShopHandlerTests.Xml<ComparingCartDS>(Get(cart + "&method=ComparingCart").Text).ComparingCart[0].StyleID);
            // Without init.machineGUID the controller cannot be built, so the handler answers 500.
            Assert.Equal(500, Get("controller=SCComparingCartController&method=GetQtyInComparingCart").Status);
        }

        [Fact]
        public void SCComparingCart_RemoveItem()
        {
            string cart = "controller=SCComparingCartController&init.machineGUID=" + Guid.NewGuid();
            Get(cart + "&method=AddCompareItem&styleID=S1&colorID=C1");
            Get(cart + "&method=AddCompareItem&styleID=S2&colorID=C2");
            Get(cart + "&method=RemoveItem&styleID=S1&colorID=C1");
            // Removing an item that is not in the cart changes nothing.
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
            // Methods that return a controller answer with its type name.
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
            // The answer starts with the buyer_uin and "&".
            Assert.StartsWith(mail + "&", answer.Text);
            // Saving moves the order from status N to B.
            Assert.Equal("B", Sql("SELECT Status FROM OrderHeader WHERE OrderID = @p0", order));
            // SubTotalAmount is 2 × 99.5 = 199. Adding OriginPrice * 0 yields NULL if OriginPrice
            // was left empty, so this also checks that it was filled.
            Assert.Equal(199m, Sql("SELECT SubTotalAmount + OriginPrice * 0 FROM OrderDetail WHERE OrderID = @p0 AND ProductID = @p1", order, style + "0001"));
            // The bill total is the order's totalCash of 169.
            Assert.Equal(169m, Sql("SELECT BillTotalAmount FROM Bill WHERE OrderID = @p0", order));
            // The deal_code is kept as order property CREFE.
            Assert.Equal("D1", Sql("SELECT Value FROM OrderProperty WHERE OrderID = @p0 AND `Key` = 'CREFE'", order));
            // The unknown skun BAD is not saved as an item. It is logged in ProcessLog as a line
            // that starts with "skun" and ends with the code.
            Assert.Equal(1L, Sql("SELECT COUNT(*) FROM ProcessLog WHERE OrderID = @p0 AND Content LIKE '%BAD' AND Content LIKE 'skun%'", order));
        }

        [Fact]
        public void UCOrder_AfterGenOrderGivesTheBuyerAnAccount()
        {
            string order = NewOrder("N", Guid.Empty), card = Id("W", 10);
            // The answer starts with the card number and "&", and the card number is stored on the
            // order.
            Assert.StartsWith(card + "&", Get("controller=UCOrderController&method=AfterGenOrder&orderID=" + order + "&wwsID=" + card + "&market=CN").Text);
            Assert.Equal(card, Sql("SELECT WWSCardNo FROM OrderHeader WHERE OrderID = @p0", order));
            // An unknown order gives status 200 with an empty answer, not an error.
            Assert.Equal((200, ""), Get("controller=UCOrderController&method=AfterGenOrder&orderID=NONE&wwsID=NO"));
        }

        // ---- UCOrderBoxandCardController, UCOrderRemarkController

        [Fact]
        public void UCOrderBoxandCard_SaveChosenBoxAndCard()
        {
            string order = NewOrder("N", Guid.Empty), box = Id("BX", 10), card = Id("CD", 10), uc = "controller=UCOrderBoxandCardController&init.orderID=" + order;
            Sql("INSERT INTO Boxes VALUES (@p0, '红盒', 12.5); INSERT INTO Cards VALUES (@p1, '贺卡', 3)", box, card);
            // The boxes and cards were inserted after OrderManager may have loaded them. Evicting
            // it makes the controller read them.
            Evict("OrderManager");
            // With the unknown card NONE nothing is saved, so SelectBoxID stays empty.
            Get(uc + "&method=Save&boxID=" + box + "&cardID=NONE&gifMessage=x");
            Assert.Equal((200, ""), Get(uc + "&method=SelectBoxID"));
            Get(uc + "&method=Save&boxID=" + box + "&cardID=" + card + "&gifMessage=生日快乐");
            // Box 12.5 plus card 3 gives 15.5 on the bill.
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
            // An unknown order gives status 200 with empty values, not 500.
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
            // The remark list comes back rooted at DocumentElement. It is renamed and wrapped so
            // it reads as an OrderDS. Only the row of brand GIO is returned.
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
            // A productID is the 11-character style, then a 2-character colour, then a 2-character
            // size. The first line is the method's result (empty here), followed by each out
            // parameter as name=value.
            Assert.Equal((200, "\nproductName=衬衫\ncolorName=红\nsizeName=中"), Get(Products + "GetDescription&productID=" + style + "01M0&productName=&colorName=&sizeName="));
            style = Id("ST", 11);   // 无系统资料: 款/色/码
            // Without system names, the description is style/colour/size.
            Assert.Equal((200, style + "/01/M0"), Get(Products + "GetDescription&productID=" + style + "01M0"));
        }

        [Fact]
        public void UCOrderProducts_InventoryOfASkuInThisMarket()
        {
            string sku = Id("SK", 15);
            Sql("INSERT INTO TigerSystemInventory VALUES (@p0, 'CN', 'A', 10, 2), (@p0, 'CN', 'B', 5, 0), (@p0, 'HK', 'A', 7, 0)", sku);
            Evict("InventoryManager");
            var row = EShopHandlerTests.Xml<InventoryDS>("<InventoryDS>" + Get(Products + "GetDTTigerSystemInventory&sku=" + sku).Text + "</InventoryDS>").TigerSystemInventory;
            // 13 = (10 - 2) + (5 - 0), from the two CN rows; the HK row is not counted.
            Assert.Equal(13, Assert.Single(row)["Available"]);
        }

        [Fact]
        public void UCOrderProducts_ControllingInventory()
        {
            string sku = Id("SK", 15);
            Sql("INSERT INTO TigerSystemInventory VALUES (@p0, 'CN', 'A', 10, 2); INSERT INTO KeepInventory VALUES (@p0, 1, 3)", sku);
            // 10 - 2 less the 3 held in KeepInventory leaves 5 available.
            Assert.Contains("<Available>5</Available>", Get(Products + "GetDTControlling&sku=" + sku).Text);
            Sql("INSERT INTO InventoryDS_factCenterReferencedInventory VALUES (@p0, 'SH', 4), (@p0, 'BJ', 6)", sku);
            // The BJ centre is listed before SH.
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
            // The promotion name comes back without its trailing digits.
            Assert.Equal((200, "春季特惠"), Get(Products + "GetOrderReasonByID&reasonID=" + reason));
            // An unknown reason id gives empty text.
            Assert.Equal((200, ""), Get(Products + "GetOrderReasonByID&reasonID=0"));
        }

        [Fact]
        public void UCOrderProducts_ReceiveTimeOfAProduct()
        {
            string style = Id("ST", 11);
            Sql("INSERT INTO ProductReceiveTime VALUES (@p0, '上海', 2), (@p0, '西藏', 9)", style);
            // The lookup uses the style part of the productID; both regions come back.
            Assert.Equal(2, Regex.Matches(Get(Products + "GetDTProductReceiveTime&productID=" + style + "0101").Text, "<Days>").Count);
        }

        [Fact]
        public void UCOrderProducts_UpdateOrderDetailChangesTheSku()
        {
            string order = NewOrder("N", Guid.NewGuid()), style = Id("ST", 11);
            Sql("INSERT INTO OrderDetail (OrderID, ProductID, Type, SaleOrReturn, Qty, FinialPrice, SubTotalAmount) VALUES (@p0, @p1, 'G', 'S', 1, 50, 50)", order, style + "01S0");
            // The answer is the number of detail rows changed: 1 here, and 0 for an unknown old
            // SKU.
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
            // The ORD line counts as a returned product, with its amount and remark. The PAY line
            // does not.
            Assert.Matches("isReturnProduct=True\nreturnMoney=.*88.*\nreturnRemark=尺码不合", Get(query + "P1").Text);
            Assert.Contains("isReturnProduct=False", Get(query + "P2").Text);
        }

        // ---- UCInputPromotionCodeController

        [Fact]
        public void UCInputPromotionCode_InputCheckedAndKeptInTheCart()
        {
            string code = Id("PC"), uc = "controller=UCInputPromotionCodeController&init.machineGUID=" + Guid.NewGuid();
            // The plain code is valid around now with 5 issued. The code with an X appended
            // expired long ago.
            Sql("INSERT INTO PromotionCodeLib VALUES ('GIO', 'CN', @p0, '', '春季', '', NOW() - INTERVAL 1 DAY, NOW() + INTERVAL 1 DAY, 5), ('GIO', 'CN', CONCAT(@p0, 'X'), '', '旧', '', '2020-01-01', '2020-02-01', 5)", code);
            // -1 is an unknown code, -3 a code outside its dates, 0 an accepted one.
            Assert.Equal((200, "-1"), Get(uc + "&method=InputPromotionCode&promotionCode=NONE"));
            Assert.Equal((200, "-3"), Get(uc + "&method=InputPromotionCode&promotionCode=" + code + "X"));
            Assert.Equal((200, "0"), Get(uc + "&method=InputPromotionCode&promotionCode=" + code));
            Assert.Equal((200, code), Get(uc + "&method=GetUsingPromotionCode"));

            Guid customer = Guid.NewGuid();   // another code takes the cart's place; one used as often as issued is refused
            Sql("INSERT INTO PromotionCodeLib VALUES ('GIO', 'CN', CONCAT(@p0, 'N'), '', '夏季', '', NOW() - INTERVAL 1 DAY, NOW() + INTERVAL 1 DAY, 1); INSERT INTO UsedPromotionCodeLog VALUES (@p1, CONCAT(@p0, 'N'), 'O1', NOW())", code, customer);
            Assert.Equal((200, "0"), Get(uc + "&method=InputPromotionCode&promotionCode=" + code + "N"));
            Assert.Equal((200, code + "N"), Get(uc + "&method=GetUsingPromotionCode"));
            // Accepted for the anonymous cart, but refused with -2 for the customer whose one use
            // is logged.
            Assert.Equal((200, "-2"), Get(uc + "&customer=" + customer + "&method=InputPromotionCode&promotionCode=" + code + "N"));
        }

        [Fact]
        public void UCInputPromotionCode_DeletePromotionCode()
        {
            string code = Id("PC"), machine = Guid.NewGuid().ToString(), uc = "controller=UCInputPromotionCodeController&init.machineGUID=" + machine;
            Sql("INSERT INTO PromotionCodeInShoppingCart VALUES (@p0, 'CN', 'GIO', @p1, NOW())", machine, code);
            // The code is removed though given in lower case.
            Get(uc + "&method=DeletePromotionCode&promotionCode=" + code.ToLower());
            Assert.Equal((200, ""), Get(uc + "&method=GetUsingPromotionCode"));
        }

        [Fact]
        public void UCInputPromotionCode_NameOfACode()
        {
            string code = Id("PC");
            Sql("INSERT INTO PromotionCodeLib (BrandID, MarketID, PromotionCode, PromotionName) VALUES ('GIO', 'CN', @p0, '春季')", code);
            Assert.Equal((200, "春季"), Get("controller=UCInputPromotionCodeController&method=GetPromotionCodeName&promotionCode=" + code));
            Assert.Equal((200, ""), Get("controller=UCInputPromotionCodeController&method=GetPromotionCodeName&promotionCode=NONE"));
        }

        // ---- UCPremiumController

        /// <summary>A premium group (amount 300) with a free gift and a 50-point gift; a temporary cart of 400 holding the free gift.</summary>
        private static (Guid Group, Guid Cart, string Gift) NewPremium()
        {
            Guid group = Guid.NewGuid(), cart = Guid.NewGuid();
            string gift = Id("GF", 11), style = Id("ST", 11);
            // Gift 0101 costs 0 points and gift 0202 costs 50. The cart holds 2 of a 200 style
            // (400) plus gift 0101 as line type P.
            Sql("INSERT INTO Price (StyleID, MarketID, UserLevelID, OriPrice, CurPrice) VALUES (@p3, 'CN', '', 200, 200); INSERT INTO PremiumHeader VALUES (@p0, 'CN', '满300送', 300, 0, NOW() - INTERVAL 1 DAY, NOW() + INTERVAL 1 DAY, 0); INSERT INTO PremiumDetail VALUES (@p0, CONCAT(@p2, '0101'), @p2, '01', '01', 0), (@p0, CONCAT(@p2, '0202'), @p2, '02', '02', 50);"
                + "INSERT INTO ShoppingCart (MachineGUID, MarketID, BrandID, Sequence, ProductID, Type, Qty, SubTotalAmount, SubTotalPoint) VALUES (@p1, 'CN', 'GIO', 1, CONCAT(@p3, '0101'), 'G', 2, 400, 0), (@p1, 'CN', 'GIO', 2, CONCAT(@p2, '0101'), 'P', 1, 0, 0)", group, cart, gift, style);
            Evict("ProductManager");
            return (group, cart, gift);
        }

        /// <summary>
        /// The init machine is fixed; each call picks its cart through TempShoppingCartGuid.
        /// </summary>
        private const string Premium = "controller=UCPremiumController&init.machineGUID=00000000-0000-0000-0000-000000000001&init.customerGUID=00000000-0000-0000-0000-000000000000&init.promotionCode=&method=";

        [Fact]
        public void UCPremium_ItemsOfAGroup()
        {
            var p = NewPremium();
            Assert.Equal(2, EShopHandlerTests.Xml<ProductDS>(Get(Premium + "GetPremiumGroupItems&PremiumGroupID=" + p.Group).Text).PremiumDetail.Count);
            Assert.Contains("Points=50", Get(Premium + "GetPremiumItem&PremiumGroupID=" + p.Group + "&ProductID=" + p.Gift + "0202").Text);
        }

        [Fact]
        public void UCPremium_GiftOfTheGroupAlreadyInTheCart()
        {
            var p = NewPremium();
            // When the group's gift is already in the cart, the answer is True with that gift as
            // premium.
            Assert.Equal((200, "True\npremium=" + p.Gift + "0101"), Get(Premium + "IsExistsPremiumInGroup&premium=&PremiumGroupID=" + p.Group + "&TempShoppingCartGuid=" + p.Cart));
            Assert.Equal((200, "False\npremium="), Get(Premium + "IsExistsPremiumInGroup&premium=&PremiumGroupID=" + p.Group + "&TempShoppingCartGuid=" + Guid.NewGuid()));
        }

        [Fact]
        public void UCPremium_CartAmountOverTheGroupsAmount()
        {
            var p = NewPremium();
            // A cart of 400 is over the group's 300. An unknown cart or an unknown group gives
            // False.
            Assert.Equal((200, "True"), Get(Premium + "IsShoppingCartAmountOver&PremiumGroupID=" + p.Group + "&TempShoppingCartGuid=" + p.Cart));
            Assert.Equal((200, "False"), Get(Premium + "IsShoppingCartAmountOver&orderID=&PremiumGroupID=" + p.Group + "&TempShoppingCartGuid=" + Guid.NewGuid()));
            Assert.Equal((200, "False"), Get(Premium + "IsShoppingCartAmountOver&PremiumGroupID=" + Guid.NewGuid() + "&TempShoppingCartGuid=" + p.Cart));
        }

        [Fact]
        public void UCPremium_EnoughPointsForAGift()
        {
            var p = NewPremium();
            Assert.Equal((200, "True"), Get(Premium + "IsEnoughPoints&PremiumGroupID=" + p.Group + "&ProductID=" + p.Gift + "0101"));
            // The 0-point gift is enough, but the 50-point one is not. An unknown product gives
            // False.
            Assert.Equal((200, "False"), Get(Premium + "IsEnoughPoints&PremiumGroupID=" + p.Group + "&ProductID=" + p.Gift + "0202"));
            Assert.Equal((200, "False"), Get(Premium + "IsEnoughPoints&PremiumGroupID=" + p.Group + "&ProductID=NONE"));
        }

        // ---- UCCashBalanceListController

        /// <summary>Three cash balance transactions of a new customer: T1 (Y, +100), T2 (Y, -30 -20), T3 (N, +5).</summary>
        private static (string Query, string T1, string T2) NewCashBalance()
        {
            Guid customer = Guid.NewGuid();
            string t = Id("T", 10);
            Sql("INSERT INTO CashBalanceHead VALUES (CONCAT(@p0, '1'), @p1, 'Y', 'O1', '', '2026-01-01'), (CONCAT(@p0, '2'), @p1, 'Y', 'O2', 'O3', '2026-02-01'), (CONCAT(@p0, '3'), @p1, 'N', 'O4', '', '2026-03-01');"
                + "INSERT INTO CashBalanceDetail (TxntID, Type, OrderID, ProductID, Qty, TtlAmount) VALUES (CONCAT(@p0, '1'), 'ORD', 'O1', 'P1', -1, 100), (CONCAT(@p0, '2'), 'OSD', 'O2', 'P2', 1, -30), (CONCAT(@p0, '2'), 'CAH', 'O2', '', 1, -20), (CONCAT(@p0, '3'), 'FIL', 'O4', '', 0, 5)", t, customer);
            return ("controller=UCCashBalanceListController&init.customerGuid=" + customer + "&method=", t + "1", t + "2");
        }

        [Fact]
        public void UCCashBalanceList_TotalBalanceOfValidTransactions()
        {
            // Only heads with status Y count: 100 - 30 - 20 = 50.00, and T3's 5 is left out.
            Assert.Equal((200, "50.00"), Get(NewCashBalance().Query + "GetTotalBalance"));
            // Without init.customerGuid the handler answers 500.
            Assert.Equal(500, Get("controller=UCCashBalanceListController&method=GetTotalBalance").Status);
        }

        [Fact]
        public void UCCashBalanceList_HeadsByFilter()
        {
            var c = NewCashBalance();
            // Status='Y' keeps T1 and T2, in that order, and drops T3 with its order O4.
            Assert.Matches("TxntID=" + c.T1 + "(.|\n)*TxntID=" + c.T2, Get(c.Query + "GetDTCashBalanceListHead&filter=" + Uri.EscapeDataString("Status='Y'")).Text);
            Assert.DoesNotContain("O4", Get(c.Query + "GetDTCashBalanceListHead&filter=" + Uri.EscapeDataString("Status='Y'")).Text);
        }

        [Fact]
        public void UCCashBalanceList_DetailOfATransaction()
        {
            var c = NewCashBalance();
            string text = Get(c.Query + "FillCashBalanceDetail&txntID=" + c.T2).Text;
            // Both detail lines of T2 belong to order O2.
            Assert.Equal(2, Regex.Matches(text, "<order>O2</order>").Count);
            // The subtotal is -30 - 20 = -50.00 and the orders go from O2 to O3. The balance is
            // the customer's total of 50.00.
            Assert.Matches("subTotal=-50.00\noldOrderID=O2\nnewOrderID=O3\nbalance=50.00", text);
            // An unknown transaction gives a zero subtotal and empty orders.
            Assert.Contains("subTotal=0\noldOrderID=\n", Get(c.Query + "FillCashBalanceDetail&txntID=NONE").Text);
        }

        // ---- UCExpressProviderController

        /// <summary>Two providers of CN with retail, wholesale and promotion costs in a new province.</summary>
        private static (string Query, int P1, int P2) NewProvince()
        {
            // A random province id of 100 or more. The provider ids are province × 10 + 1 and + 2,
            // so each province gets its own.
            int province = Math.Abs(Guid.NewGuid().GetHashCode() % 1000000) + 100, p1 = province * 10 + 1;
            Sql("INSERT INTO ExpressProvider VALUES (@p1, 'CN', '顺丰', 1), (@p1 + 1, 'CN', 'EMS', 2);"
                + "INSERT INTO ShippingCost VALUES (@p0, @p1, 'R', 5, 0.01, 200, 15, '', ''), (@p0, @p1 + 1, 'R', 0, 0, 100, 10, '', ''), (@p0, @p1, 'W', 5, 0.02, 0, 0, '', ''), (@p0, @p1, 'P', 0, 0, 300, 20, '', '')", province, p1);
            Evict("ExpressProviderManager");
            return ("controller=UCExpressProviderController&init.provinceID=" + province + "&init.type=R&method=", p1, p1 + 1);
        }

        [Fact]
        public void UCExpressProvider_ProvidersOfTheProvince()
        {
            var e = NewProvince();
            Assert.Matches("顺丰(.|\n)*EMS", Get(e.Query + "GetProviderByProvince&shiptoCountry=CN").Text);
            Assert.Contains("<ProviderID>" + e.P1 + "</ProviderID>", Get(e.Query + "ExpressProvider").Text);
            Assert.Equal(500, Get("controller=UCExpressProviderController&method=GetProviderByProvince&shiptoCountry=CN").Status);
        }

        [Fact]
        public void UCExpressProvider_RetailCostFreeAboveTheAmount()
        {
            var e = NewProvince();
            // An amount of 150 pays 15.00, and 250 pays nothing.
            Assert.Equal((200, "15.00"), Get(e.Query + "CalcRetailCostByAmount&providerID=" + e.P1 + "&amount=150"));
            Assert.Equal((200, "0"), Get(e.Query + "CalcRetailCostByAmount&providerID=" + e.P1 + "&amount=250"));
            // An unknown provider still gets 15.00.
            Assert.Equal((200, "15.00"), Get(e.Query + "CalcRetailCostByAmount&providerID=999&amount=100"));
        }

        [Fact]
        public void UCExpressProvider_WholeSaleCostByAmount()
        {
            var e = NewProvince();
            // 5 + 0.02 × 1000 = 25.00.
            Assert.Equal((200, "25.00"), Get(e.Query + "CalcWholeSaleCostByAmount&providerID=" + e.P1 + "&amount=1000"));
            // P2 has no wholesale row, so the handler answers 500.
            Assert.Equal(500, Get(e.Query + "CalcWholeSaleCostByAmount&providerID=" + e.P2 + "&amount=1000").Status);
        }

        [Fact]
        public void UCExpressProvider_PromotionCostByAmount()
        {
            var e = NewProvince();
            Assert.Equal((200, "20.00"), Get(e.Query + "CalcPromotionCostByAmount&providerID=" + e.P1 + "&amount=100"));
            // P2 has no promotion row and gets 15.00.
            Assert.Equal((200, "15.00"), Get(e.Query + "CalcPromotionCostByAmount&providerID=" + e.P2 + "&amount=100"));
        }

        [Fact]
        public void UCExpressProvider_NoTransferCostForListedCustomers()
        {
            // The styles are comma-separated SKUs, and the first of them has no Price row.
            string style = Id("NT", 11), customer = Guid.NewGuid().ToString(), query = "controller=UCExpressProviderController&method=IsNoTransferCost&styles=ST000000001S0," + style + "0101&customerid=";
            Sql("INSERT INTO Price (StyleID, MarketID, UserLevelID, OriPrice, NoTransferCost) VALUES (@p0, 'CN', '', 10, 'Y'); INSERT INTO NoTransferList VALUES (@p1)", style, customer);
            Evict("ProductManager");
            // The answer is True only for the listed customer; the style's flag alone gives False.
            Assert.Equal((200, "True"), Get(query + customer));
            Assert.Equal((200, "False"), Get(query + Guid.NewGuid()));
        }

        // ---- UCBlogInfoController, FormSaleController

        [Fact]
        public void UCBlogInfo_QuantityBoughtInPaidOrders()
        {
            Guid customer = Guid.NewGuid();
            foreach (string status in new[] { "Y", "P", "X" })
                Sql("INSERT INTO OrderDetail (OrderID, ProductID, Type, SaleOrReturn, Qty) VALUES (@p0, 'P1', 'G', 'S', 2), (@p0, 'P2', 'G', 'S', 1)", NewOrder(status, customer));
            // Orders in status Y and P count, and X does not: 2 orders × (2 + 1) = 6.
            Assert.Equal((200, "6"), Get("controller=UCBlogInfoController&method=GetShoppingQty&init.customerGuid=" + customer));
            Assert.Equal(500, Get("controller=UCBlogInfoController&method=GetShoppingQty").Status);
        }

        [Fact]
        public void FormSale_ControllersOfThePage()
        {
            Assert.EndsWith(".SCShoppingCartController", Get("controller=FormSaleController&method=ShoppingCartController&init.machineGUID=" + Guid.NewGuid()).Text);
            Assert.EndsWith(".SCCustomerController", Get("controller=FormSaleController&method=CustomerController").Text);
            // ShoppingCartController needs init.machineGUID, but CustomerController does not.
            Assert.Equal(500, Get("controller=FormSaleController&method=ShoppingCartController").Status);
        }

        // ---- FormRegisterInvoiceController, FormSalesTransactionController, FormShoppingHistoryController

        /// <summary>A sale of 300 (two lines of a new style) in a new shop on 2026-11-05; a new market whose post shop it is, with the ESHOP and SHOP questionnaires; returns the invoice.</summary>
        private static (string Market, string Shop, int Invoice, string Style, Guid EShopForm) NewSale()
        {
            string market = Id("M", 8), shop = Id("S", 8), style = Id("ST", 11);
            // A random invoice from 1000 to 90000999.
            int invoice = Math.Abs(Guid.NewGuid().GetHashCode() % 90000000) + 1000;
            Guid form = Guid.NewGuid();
            // The sale is 2 × 100 + 1 × 100 = 300. The shop is the market's post shop, and only
            // the ESHOP form has an answer.
            Sql("INSERT INTO SalesTransaction VALUES ('2026-11-05', @p1, '000001', @p2, '2026-11-05 14:00', 'E1', 3, 300, ''); INSERT INTO ShopDS_Shop (ShopID, MarketID, LocalName, Address) VALUES (@p1, 'CN', '南京路店', '南京路1号');"
                + "INSERT INTO SalesTransactionDetails VALUES ('2026-11-05', @p1, '000001', @p2, 1, CONCAT(@p3, '01M0'), 2, 100, 200, 0, 'S', ''), ('2026-11-05', @p1, '000001', @p2, 2, CONCAT(@p3, '02L0'), 1, 100, 100, 0, 'S', '');"
                + "INSERT INTO BrandMarketConfig (BrandID, Market, PostShop) VALUES ('GIO', @p0, @p1); INSERT INTO QuestionnairePurpose VALUES ('ESHOP', @p0, @p4, 0), ('SHOP', @p0, UUID(), 0); INSERT INTO Answers VALUES (@p4, 1, 1, '满意')", market, shop, invoice, style, form);
            // Evicting ConfiguationManager makes the new post shop and questionnaires visible.
            Evict("ConfiguationManager");
            return (market, shop, invoice, style, form);
        }

        [Fact]
        public void FormRegisterInvoice_RegisterInvoiceOnce()
        {
            var sale = NewSale();
            Guid customer = Guid.NewGuid();
            string query = "controller=FormRegisterInvoiceController&method=RegisterInvoice&transactionDate=2026-11-05&shopID=" + sale.Shop + "&iden=" + sale.Invoice + "&userName=a@b.cn&domain=shop.example&customer=" + customer + "&amount=";
            // -3: an amount of 299 does not match the sale's 300.
            Assert.Equal((200, "-3"), Get(query + "299"));
            // 300.4 is accepted for the sale of 300.
            Assert.Equal((200, "0"), Get(query + "300.4"));
            Assert.Equal(customer.ToString(), Sql("SELECT CustomerGUID FROM ShoppingHistoryAtWebRegister WHERE Shop = @p0", sale.Shop).ToString());
            // -7: the same customer registers the invoice again.
            Assert.Equal((200, "-7"), Get(query + "300"));
            // -4: another customer tries an invoice that is already registered.
            Assert.Equal((200, "-4"), Get(query.Replace(customer.ToString(), Guid.NewGuid().ToString()) + "300"));
            // -1: no sale has that invoice.
            Assert.Equal((200, "-1"), Get(query.Replace("iden=", "iden=9") + "300"));
        }

        [Fact]
        public void FormRegisterInvoice_RegisterInvoice_PointsOfAWWSMemberAtTheCNPostShopAreSavedForActivation()
        {
            var sale = NewSale();
            Guid customer = Guid.NewGuid(), wws = Guid.NewGuid();
            // Adds a GIO post shop for market CN, which every test shares. The finally block
            // removes it and evicts again.
            Sql("INSERT INTO CustomerWWS VALUES (@p0, 'CN', @p1, NOW()); INSERT INTO WWSCard (WWSCardNo, CustomerGUID) VALUES (@p2, @p1); INSERT INTO BrandMarketConfig (BrandID, Market, PostShop) VALUES ('GIO', 'CN', @p3)", customer, wws, Id("W", 10), sale.Shop);
            Evict("ConfiguationManager");
            try
            {
                Assert.Equal((200, "0"), Get("controller=FormRegisterInvoiceController&method=RegisterInvoice&transactionDate=2026-11-05&shopID=" + sale.Shop + "&iden=" + sale.Invoice + "&userName=a@b.cn&domain=shop.example&customer=" + customer + "&amount=300"));
                object points = Sql("SELECT Value FROM AccountBalance WHERE CustomerGUID = @p0 AND Type = 18", wws);
                Assert.NotEqual(0m, points);
                Assert.Equal(points, Sql("SELECT Value FROM PointsActivation WHERE CustomerGUID = @p0 AND Type = 18", customer));   // the mail's activation holds the points saved
            }
            finally
            {
                Sql("DELETE FROM BrandMarketConfig WHERE BrandID = 'GIO' AND Market = 'CN'");
                Evict("ConfiguationManager");
            }
        }

        [Fact]
        public void FormRegisterInvoice_EnrollWWSMemberFromASale()
        {
            var sale = NewSale();
            Guid customer = Guid.NewGuid();
            Sql("INSERT INTO Customer (CustomerGUID, BirthDay) VALUES (@p0, '1990-03-15')", customer);
            // D8 pads the invoice to at least 8 digits, and the first 8 follow 139 in the mobile
            // number.
            string query = "controller=FormRegisterInvoiceController&method=EnrollWWSMember&transactionDate=2026-11-05&shopID=ESHOP&mobile=139" + sale.Invoice.ToString("D8").Substring(0, 8) + "&password=pw1234&wwsCardNo=&market=" + sale.Market + "&customer=" + customer + "&iden=";
            // ESHOP resolves to the market's post shop. The card number is W, then the sale date
            // as yyMMdd, then that shop, then the invoice.
            Assert.Equal((200, "0\nwwsCardNo=W261105" + sale.Shop + sale.Invoice), Get(query + sale.Invoice));
            // A second enrolment from the same sale gets 13 and no card.
            Assert.Equal((200, "13\nwwsCardNo="), Get(query + sale.Invoice));
            // -11: invoice 1 is not a sale.
            Assert.Equal((200, "-11\nwwsCardNo="), Get(query + "1"));
        }

        [Fact]
        public void FormRegisterInvoice_SurveyFormOfEShopOrShop()
        {
            var sale = NewSale();
            string query = "controller=FormRegisterInvoiceController&method=ShoppingExprienceSurveyDS&market=" + sale.Market + "&shopID=";
            // The post shop and ESHOP both get the ESHOP form. Another shop gets the SHOP form,
            // which has no answers.
            Assert.Contains("满意", Get(query + "ESHOP").Text);
            Assert.Contains("满意", Get(query + sale.Shop).Text);
            Assert.DoesNotContain("满意", Get(query + "OTHER").Text);
        }

        [Fact]
        public void FormRegisterInvoice_DoShoppingExperienceSurvey()
        {
            var sale = NewSale();
            Guid customer = Guid.NewGuid(), result = Guid.NewGuid();
            string answers = Uri.EscapeDataString("<QuestionnaireDS><QuestionnaireResult><QuestionnaireResultGUID>" + result + "</QuestionnaireResultGUID><QuestionnaireGUID>" + sale.EShopForm + "</QuestionnaireGUID></QuestionnaireResult>"
                + "<QuestionnaireResultDetails><QuestionnaireResultGUID>" + result + "</QuestionnaireResultGUID><QuestionID>1</QuestionID><Choice>1</Choice></QuestionnaireResultDetails></QuestionnaireDS>");
            string query = "controller=FormRegisterInvoiceController&method=DoShoppingExperienceSurvey&transactionDate=2026-11-05&shopID=ESHOP&market=" + sale.Market + "&customer=" + customer + "&questionResultDS=" + answers + "&iden=";
            // -1: invoice 1 is not a sale.
            Assert.Equal((200, "-1"), Get(query + "1"));
            Assert.Equal((200, "0"), Get(query + sale.Invoice));
            // The survey is stored under the post shop, not under ESHOP.
            Assert.Equal(result.ToString(), Sql("SELECT QuestionnaireResultGUID FROM ShoppingExperienceSurvey WHERE Shop = @p0 AND CustomerGUID = @p1", sale.Shop, customer).ToString());
        }

        [Fact]
        public void FormRegisterInvoice_LastRegisteredSale()
        {
            var sale = NewSale();
            Guid customer = Guid.NewGuid();
            // The customer has two registrations, and the later one is the new sale.
            Sql("INSERT INTO SalesTransaction VALUES ('2026-10-01', @p0, '000001', 1, '2026-10-01 09:00', 'E1', 1, 50, ''); INSERT INTO ShoppingHistoryAtWebRegister VALUES ('2026-10-01', @p0, '000001', 1, @p1, '1', 'CN', NOW()), ('2026-11-05', @p0, '000001', @p2, @p1, @p2, 'CN', NOW())", sale.Shop, customer, sale.Invoice);
            Assert.Contains("Invoice=" + sale.Invoice + "\n", Get("controller=FormRegisterInvoiceController&method=GetLastSalesTransaction&customer=" + customer).Text);
            // A customer with no registration gets an empty answer.
            Assert.Equal((200, ""), Get("controller=FormRegisterInvoiceController&method=GetLastSalesTransaction&customer=" + Guid.NewGuid()));
        }

        [Fact]
        public void FormSalesTransaction_SaleWithItsShopItemsAndSurveys()
        {
            var sale = NewSale();
            Guid customer = Guid.NewGuid();
            Sql("INSERT INTO ProductQualitySurvey VALUES (@p0, '2026-11-05', '000001', @p1, @p2, UUID(), @p3)", sale.Shop, sale.Invoice, sale.Style, customer);
            var ds = EShopHandlerTests.Xml<FormSalesTransactionControllerDS>(Get("controller=FormSalesTransactionController&method=GetDSFormSalesTransactionController&transactionDate=2026-11-05&crid=000001&shopID=" + sale.Shop + "&invoice=" + sale.Invoice + "&customer=" + customer).Text);
            Assert.Equal("南京路店", ds.HeaderSalesTransaction[0].ShopName);
            Assert.Equal("Y", ds.HeaderSalesTransaction[0].Survey);
            Assert.Equal(2, ds.ItmesInSalesTransaction.Count);
            // Without system names, the item name falls back to style/colour/size.
            Assert.Equal(sale.Style + "/01/M0", ds.ItmesInSalesTransaction[0].ProductName);
            Assert.Equal("N", ds.ItmesInSalesTransaction[0].Survey);
        }

        [Fact]
        public void FormShoppingHistory_RegisteredAndCardSales()
        {
            var sale = NewSale();
            Guid customer = Guid.NewGuid();
            Sql("INSERT INTO ShoppingHistoryAtWebRegister VALUES ('2026-11-05', @p0, '000001', @p1, @p2, @p1, 'CN', NOW()); INSERT INTO ShoppingExperienceSurvey VALUES ('2026-11-05', @p0, '000001', @p1, UUID(), @p2)", sale.Shop, sale.Invoice, customer);
            var history = EShopHandlerTests.Xml<FormShoppingHistoryControllerDS>(Get("controller=FormShoppingHistoryController&method=GetDSShoppingHistory&customerGUID=" + customer).Text).ShoppingHistory;
            Assert.Equal("南京路店", Assert.Single(history).ShopName);
            // A logged experience survey turns DoSurvey to N.
            Assert.Equal("N", history[0].DoSurvey);
            // InvoiceName is the Crid followed by the invoice.
            Assert.Equal("000001" + sale.Invoice, history[0].InvoiceName);
        }

        [Fact]
        public void FormShoppingHistory_SalesOfAWWSCardHolder()
        {
            var sale = NewSale();
            Guid holder = Guid.NewGuid();
            Sql("INSERT INTO ShoppingHistoryAtWWSCard VALUES ('2026-11-05', @p0, '000001', @p1, @p2)", sale.Shop, sale.Invoice, holder);
            var history = EShopHandlerTests.Xml<FormShoppingHistoryControllerDS>(Get("controller=FormShoppingHistoryController&method=GetDSShoppingHistoryFromNotEshopMember&WWSCustGuid=" + holder).Text).ShoppingHistory;
            Assert.Equal(300m, Assert.Single(history).TotalAmount);
            // With no survey logged, DoSurvey is Y.
            Assert.Equal("Y", history[0].DoSurvey);
        }

        // ---- FormReceiveTransferController (warehouse CN001, e-shop CN888)

        private const string Office = "controller=FormReceiveTransferController&init.warehouseID=CN001&init.eshopID=CN888&method=";

        /// <summary>A product (barcode = its first 8 + last 4 characters), an order of 3 of it waiting at a location, a transfer out of the warehouse (T1: 5 of it, consolidating the order) and one into the e-shop (T2: 4 sent, 1 received).</summary>
        private static (string N, string Product, string Barcode, string Order, string Location, string T1, string T2) NewTransferScene()
        {
            // The product is "CN" + n + "001" (style), then colour 01 and size M0. Its barcode is
            // the product's first 8 and last 4 characters. T1 goes from CN001 to 888; T2 goes from
            // N005 to 888.
            string n = (Math.Abs(Guid.NewGuid().GetHashCode()) % 1000000).ToString("D6"), product = "CN" + n + "00101M0", order = "GIOCNR" + n + "1", t1 = "CN001888" + n + "01", t2 = "N005N888" + n + "02";
            Sql("INSERT INTO ProductSkun VALUES (@p0, CONCAT('CN', @p1, '001'), '01', 'M0', CONCAT('CN', @p1, '01M0')); INSERT INTO OrderHeader (OrderID, Status, CreateDateTime) VALUES (@p2, 'P', NOW());"
                + "INSERT INTO OrderDetail (OrderID, ProductID, Type, SaleOrReturn, Qty) VALUES (@p2, @p0, 'G', 'S', 3); INSERT INTO LocationStatus VALUES (CONCAT('L', @p1), @p2, 'Y', NOW());"
                + "INSERT INTO WareHouseTransferOut VALUES ('CN001', @p3, 'CN888', 'Y', 'N', NULL, NULL); INSERT INTO WareHouseTransferOutDetails VALUES ('CN001', @p3, 'C1', @p0, 5, 0, 0);"
                + "INSERT INTO EShopTransferIn VALUES ('CN888', @p4, 'CN005', 'Y', 'N', NULL, NULL); INSERT INTO EShopTransferInDetails VALUES ('CN888', @p4, 'C1', @p0, 4, 1, 0, 0); INSERT INTO ConsolidateRequest VALUES (@p3, @p0, @p2)", product, n, order, t1, t2);
            Evict("PocketEShopOfficeManager");
            return (n, product, "CN" + n + "01M0", order, "L" + n, t1, t2);
        }

        [Fact]
        public void FormReceiveTransfer_TypeOfATransfer()
        {
            // The type is read from the 16-character id: 1 when the sender is CN001 or N001 and 2
            // for another sender, both with receiver 888. A different receiver gives 0.
            Assert.Equal((200, "1"), Get(Office + "CheckTransferType&transferID=CN00188812345601"));
            Assert.Equal((200, "2"), Get(Office + "CheckTransferType&transferID=CN00288812345601"));
            Assert.Equal((200, "1"), Get(Office + "CheckTransferType&transferID=N001N88812345601"));
            Assert.Equal((200, "2"), Get(Office + "CheckTransferType&transferID=N005N88812345601"));
            Assert.Equal((200, "0"), Get(Office + "CheckTransferType&transferID=CN00177712345601"));
            // A short id gives -1.
            Assert.Equal((200, "-1"), Get(Office + "CheckTransferType&transferID=CN001"));
            // Without init the handler answers 500.
            Assert.Equal(500, Get("controller=FormReceiveTransferController&method=CheckTransferType&transferID=CN00188812345601").Status);
        }

        [Fact]
        public void FormReceiveTransfer_ProductOfABarcode()
        {
            var t = NewTransferScene();
            Assert.Equal((200, t.Product), Get(Office + "CheckBarcode&barcode=" + t.Barcode));
            // A barcode without its CN prefix is found too.
            Assert.Equal((200, t.Product), Get(Office + "CheckBarcode&barcode=" + t.Barcode.Substring(2)));
            Assert.Equal((200, ""), Get(Office + "CheckBarcode&barcode=123"));
        }

        [Fact]
        public void FormReceiveTransfer_UnpickedQuantityInOrders()
        {
            var t = NewTransferScene();
            Sql("INSERT INTO EShopOrderPickingLog VALUES (@p0, 1, @p1, 1, '', '', NOW())", t.Order, t.Product);
            Evict("PocketEShopOfficeManager");
            // The order needs 3 and the log holds 1, so 2 are left, with or without the order
            // given.
            Assert.Equal((200, "2"), Get(Office + "GetRequestProductQtyInOrders&productID=" + t.Product));
            Assert.Equal((200, "2"), Get(Office + "GetRequestProductQtyInOrders&productID=" + t.Product + "&orderID=" + t.Order));
            // -1: the order named is not waiting for the product.
            Assert.Equal((200, "-1"), Get(Office + "GetRequestProductQtyInOrders&productID=" + t.Product + "&orderID=NONE"));
        }

        [Fact]
        public void FormReceiveTransfer_ProductStatusInATransfer()
        {
            var t = NewTransferScene();
            Assert.Equal((200, "0"), Get(Office + "CheckProdcutStatusInTransfer&transferID=" + t.T1 + "&productID=" + t.Product));
            Assert.Equal((200, "0"), Get(Office + "GetProductStatusInTransfer&barcode=" + t.Product + "&transferID=" + t.T2));
            Sql("INSERT INTO EShopOrderPickingLog VALUES (@p0, 1, @p1, 3, 'CN888', @p2, NOW())", t.Order, t.Product, t.T2);
            // -4 once the log holds 3 picked through T2.
            Assert.Equal((200, "-4"), Get(Office + "CheckProdcutStatusInTransfer&transferID=" + t.T2 + "&productID=" + t.Product + "&newProductID="));
            // -2: the transfer is unknown.
            Assert.Equal((200, "-2"), Get(Office + "CheckProdcutStatusInTransfer&transferID=CN001888" + t.N + "99&productID=" + t.Product));
            // -10: the barcode is empty.
            Assert.Equal((200, "-10"), Get(Office + "GetProductStatusInTransfer&barcode=&transferID=" + t.T1));
        }

        [Fact]
        public void FormReceiveTransfer_LocationsWaitingForAProduct()
        {
            var t = NewTransferScene();
            // The product is looked up by its barcode.
            var free = EShopHandlerTests.Xml<FormReceiveTransferDS>(Get(Office + "GetOrderPickingStatus&productID=" + t.Barcode).Text);
            Assert.Equal(t.Location, Assert.Single(free.LocationList).LocationID);
            var inTransfer = EShopHandlerTests.Xml<FormReceiveTransferDS>(Get(Office + "GetRequestProductUnitLocations&barcode=" + t.Barcode + "&transaferID=" + t.T1).Text);
            // In these rows TransferList[0] holds "0", and TransferConfirm's Barcode column
            // carries the order id.
            Assert.Equal("0", inTransfer.TransferList[0].TransferID);
            Assert.Equal(t.Order, inTransfer.TransferConfirm[0].Barcode);
            Assert.Equal(3, inTransfer.LocationList[0].RequestQty);
        }

        [Fact]
        public void FormReceiveTransfer_DeadAndFinishedLocations()
        {
            var t = NewTransferScene();
            Sql("INSERT INTO LocationStatus VALUES (CONCAT('X', @p0), 'GIOCNX1', 'X', NOW()); INSERT INTO EShopOrderPickingLog VALUES (@p1, 1, @p2, 3, '', '', NOW())", t.N, t.Order, t.Product);
            Evict("PocketEShopOfficeManager");
            // A location with status X is dead. A location whose order has all 3 picked is
            // finished.
            Assert.Contains("X" + t.N + " GIOCNX1 ", Get(Office + "GetDeadLocation").Text);
            Assert.Contains(t.Location + " " + t.Order + " ", Get(Office + "GetFinishedLocation").Text);
        }

        [Fact]
        public void FormReceiveTransfer_OrderAtALocation()
        {
            var t = NewTransferScene();
            // INSERT IGNORE leaves the row alone if it is already there.
            Sql("INSERT IGNORE INTO OrderStatus VALUES ('P', '配货中')");
            Evict("OrderManager");
            Assert.Matches("订单号码:" + t.Order + "(.|\\s)*CN" + t.N + "01M0     3     0", Get(Office + "GetLocationStatus&locationID=" + t.Location).Text);
            // An unknown location gets a message, not an empty answer.
            Assert.Equal((200, "位置：NONE未有使用"), Get(Office + "GetLocationStatus&locationID=NONE"));
            // The URL ends with an MD5 of 32 lowercase hex digits.
            Assert.Matches("orderid=" + t.Order + ".*&MD5=[0-9a-f]{32}$", Get(Office + "GetLocationOrderURL&locationID=" + t.Location).Text);
            Assert.Equal((200, ""), Get(Office + "GetLocationOrderURL&locationID=NONE"));
        }

        [Fact]
        public void FormReceiveTransfer_RecentTransfersAndTheirNotes()
        {
            var t = NewTransferScene();
            string recent = Get(Office + "GetRecentTransfers").Text;
            Assert.Contains(t.T1, recent);
            Assert.Contains(t.T2, recent);
            Assert.Contains("<OutQty>5</OutQty>", Get(Office + "GetTransferNote&transferID=" + t.T1).Text);
            var note = EShopHandlerTests.Xml<FormReceiveTransferDS>(Get(Office + "GetTransferNote&transferID=" + t.T2).Text).TransferDetail;
            Assert.Equal(t.Barcode, Assert.Single(note).Barcode);
            // T2's detail shows the product as its barcode, with the 1 confirmed.
            Assert.Equal(1, note[0].ConfirmQty);
        }

        [Fact]
        public void FormReceiveTransfer_ConsolidationRequestsOfAShop()
        {
            // The shop is C plus 4 hex digits, and the transfer is W plus all 6.
            string n = Id("", 6), shop = "C" + n.Substring(0, 4);
            Sql("INSERT INTO InventoryConsolidationShop VALUES (@p0); INSERT INTO EShopCon VALUES (@p0, @p1); INSERT INTO EShopOrderReuest VALUES (@p0, 'SK1', 'B1', 5, 0, 2, 1, 100, 90, 3, 'op', @p1)", shop, "W" + n);
            Assert.Contains("<TransferID>" + shop + "</TransferID>", Get(Office + "GetConShop").Text);
            // "S" sets tsconf to 2, then "A" adds 1: 3.
            Get(Office + "updateEshopConRequest&shop=" + shop + "&txnt=W" + n + "&skun=SK1&quty=2&type=S");
            Get(Office + "updateEshopConRequest&shop=" + shop + "&txnt=W" + n + "&skun=SK1&quty=1&type=A");
            var requests = EShopHandlerTests.Xml<FormReceiveTransferDS>(Get(Office + "GetOrderReuestByShop&shop=" + shop + "&sku=&txnt=").Text);
            Assert.Equal(3, requests.TransferOrderRequest[0].tsconf);
            Assert.Equal("W" + n, requests.TransferList[0].TransferID);
            Get(Office + "ConStartWork&shop=" + shop);
            // ConStartWork sets tsconf back to 0.
            Assert.Equal(0, Sql("SELECT tsconf FROM EShopOrderReuest WHERE tsshop = @p0", shop));
        }

        [Fact]
        public void FormReceiveTransfer_ShopsHoldingAStyle()
        {
            var t = NewTransferScene();
            Sql("INSERT INTO TransferShop VALUES (CONCAT('S', @p0), CONCAT('CN', @p0), '01', 'M0', 7); INSERT INTO ShopInventory (ShopID, ShopName, Skun, Qty) VALUES (CONCAT('S', @p0), '南京路', @p1, 7);"
                + "INSERT INTO ShopDS_Shop (ShopID, MarketID, LocalName) VALUES (CONCAT('T', @p0), 'CN', '淮海路')", t.N, t.Product);
            // The shop is found by barcode; an unknown barcode gives an empty answer.
            Assert.Equal((200, "S" + t.N), Get(Office + "GetTransferShop&skun=" + t.Barcode));
            Assert.Equal((200, ""), Get(Office + "GetTransferShop&skun=123"));
            Assert.Contains("<Qty>7</Qty>", Get(Office + "StyleEnquiry&shop=S" + t.N + "&skun=" + t.Product).Text);
            Assert.Contains("<ShopID>T" + t.N + "</ShopID>", Get(Office + "GetCNTGRShop").Text);
        }

        [Fact]
        public void FormReceiveTransfer_ConfirmPreviewOfWhatIsLeft()
        {
            var t = NewTransferScene();
            Sql("INSERT INTO EShopOrderPickingLog VALUES (@p0, 1, @p1, 2, 'CN001', @p2, NOW())", t.Order, t.Product, t.T1);
            var row = Assert.Single(EShopHandlerTests.Xml<FormReceiveTransferDS>(Get(Office + "GetConfirmPreview&transferID=" + t.T1).Text).TransferConfirm);
            // Out 5, filled 2 from the log, and the current request is 3 - 2 = 1.
            Assert.Equal((t.Barcode, 5, 2, 1), (row.Barcode, row.OutQty, row.FillQty, row.CurrentRequest));
        }

        [Fact]
        public void FormReceiveTransfer_NewTransferOutByLocation()
        {
            string ds = Uri.EscapeDataString("<FormReceiveTransferDS><LocationList><LocationID>CN777</LocationID></LocationList><TransferConfirm><Barcode>CN12345601M0</Barcode><OutQty>2</OutQty><Location>CN777</Location></TransferConfirm>"
                + "<TransferConfirm><Barcode>CN12345602M0</Barcode><OutQty>1</OutQty><Location>CN666</Location></TransferConfirm></FormReceiveTransferDS>");
            // The new id is N888 plus today as yyMMdd. Only the line at a listed location (CN777)
            // is taken, and the CN666 line is dropped.
            string transfer = Get(Office + "NewTransferOut&transferConfirmDS=" + ds).Text;
            Assert.StartsWith("N888" + DateTime.Now.ToString("yyMMdd"), transfer);
            Assert.Equal("CN12345601M0", Sql("SELECT GROUP_CONCAT(ProductID) FROM EShopTransferOutDetails WHERE Shop = 'CN888' AND TransferID = @p0", transfer));
        }

        [Fact]
        public void FormReceiveTransfer_ConfirmTransfer()
        {
            var t = NewTransferScene();
            Sql("INSERT INTO EShopOrderPickingLog VALUES (@p0, 1, @p1, 2, 'CN001', @p2, NOW())", t.Order, t.Product, t.T1);
            string remain = Uri.EscapeDataString("<FormReceiveTransferDS><TransferConfirm><Barcode>" + t.Barcode + "</Barcode><RemainQty>1</RemainQty></TransferConfirm></FormReceiveTransferDS>");
            // The confirmed quantity is 2 filled plus 1 remaining = 3.
            Assert.Equal((200, "0"), Get(Office + "ConfirmTransfer&transferID=" + t.T1 + "&transferConfirmDS=" + remain));
            Assert.Equal(3, Sql("SELECT ConfirmQty FROM WareHouseTransferOutDetails WHERE TransferID = @p0", t.T1));
            Assert.Equal("Y", Sql("SELECT ConfirmUpdate FROM WareHouseTransferOut WHERE TransferID = @p0", t.T1));
            // -2: the transfer is already confirmed.
            Assert.Equal((200, "-2"), Get(Office + "ConfirmTransfer&transferID=" + t.T1 + "&transferConfirmDS=" + remain));
            // -1: the transfer is unknown.
            Assert.Equal((200, "-1"), Get(Office + "ConfirmTransfer&transferID=CN001888" + t.N + "99&transferConfirmDS=" + remain));
        }

        [Fact]
        public void FormReceiveTransfer_ScanAndFillToLocation()
        {
            var t = NewTransferScene();
            Assert.Equal((200, "0"), Get(Office + "ScanAndFillToLocation&barcode=" + t.Barcode + "&qty=2&locationID=" + t.Location));
            Assert.Equal(2m, Sql("SELECT SUM(Qty) FROM EShopOrderPickingLog WHERE OrderID = @p0 AND ProductID = @p1", t.Order, t.Product));
            Assert.Equal((200, "-3"), Get(Office + "ScanAndFillToLocation&barcode=" + t.Barcode + "&qty=2&locationID=" + t.Location + "&transferID=" + t.T1));
            // -1: the barcode is unknown.
            Assert.Equal((200, "-1"), Get(Office + "ScanAndFillToLocation&barcode=123&qty=1&locationID=" + t.Location));
            Sql("INSERT INTO ProductSkun VALUES (CONCAT('CN', @p0, '00102L0'), CONCAT('CN', @p0, '001'), '02', 'L0', CONCAT('CN', @p0, '02L0'))", t.N);
            // -2: the product is known, but the order at the location does not want it.
            Assert.Equal((200, "-2"), Get(Office + "ScanAndFillToLocation&barcode=CN" + t.N + "02L0&qty=1&locationID=" + t.Location));
        }

        [Fact]
        public void FormReceiveTransfer_RemainsOfATransfer()
        {
            var t = NewTransferScene();
            // ScanRemain returns the new remain's guid. After two scans and one delete, one remain
            // is left.
            string first = Get(Office + "ScanRemain&machineName=PDA1&transferID=" + t.T1 + "&Barcode=" + t.Barcode).Text;
            Get(Office + "ScanRemain&machineName=PDA1&transferID=" + t.T1 + "&Barcode=" + t.Barcode);
            Assert.Equal((200, "1"), Get(Office + "DeleteRemain&remainGuid=" + first));
            var remains = EShopHandlerTests.Xml<EShopOfficeDS>("<EShopOfficeDS>" + Get(Office + "GetRemain&transferID=" + t.T1).Text + "</EShopOfficeDS>").PickingDump;
            Assert.Equal(t.Product, Assert.Single(remains).ProductID);
        }

        [Fact]
        public void FormReceiveTransfer_DeletePackOfATransfer()
        {
            var t = NewTransferScene();
            Sql("INSERT INTO EShopOrderPickingLog VALUES (@p0, 1, @p1, 1, 'CN001', @p2, NOW()), (@p0, 2, @p1, 1, '', '', NOW())", t.Order, t.Product, t.T1);
            Get(Office + "DeletePack&barcode=" + t.Barcode + "&orderID=" + t.Order + "&transferID=" + t.T1);
            // Only the pack row under T1 is deleted; the row without a transfer stays.
            Assert.Equal((short)2, Sql("SELECT Sequence FROM EShopOrderPickingLog WHERE OrderID = @p0", t.Order));
        }
    }
}
