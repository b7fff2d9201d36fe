using System;
using System.Data;
using System.IO;
using System.Configuration;
using System.Net;
using System.Text;
using System.Threading.Tasks;
using Tiger.EShop.BusinessLogic;
using Tiger.EShop.Entity;
using Tiger.EShop.Web;
using Xunit;
using static Tiger.EShop.Tests.TestDb;

namespace Tiger.EShop.Tests
{
    /// <summary>The jobs of the order and checkout controllers (issue 16), through EShop.ashx.</summary>
    public class CheckoutControllerTests
    {
        private static (int Status, string Text) Get(string controller, string query)
        {
            return EShopHandlerTests.Get("controller=" + controller + "&" + query);
        }

        private static string Id(string prefix, int length = 12)
        {
            return prefix + Guid.NewGuid().ToString("N").Substring(0, length);
        }

        /// <summary>A DataSet as the page holds it (read rows unchanged, then changed) for a query: a DiffGram keeps the row states.</summary>
        private static string Diff(DataSet ds)
        {
            StringWriter writer = new StringWriter();
            ds.WriteXml(writer, XmlWriteMode.DiffGram);
            return Uri.EscapeDataString(writer.ToString());
        }

        /// <summary>Serves the payment services' stand-in (stubs/PaymentServices) on the loopback address that the settings name, until disposed.</summary>
        private static HttpListener PaymentStandIn()
        {
            HttpListener listener = new HttpListener();
            listener.Prefixes.Add(new Uri(ConfigurationManager.AppSettings["pingan.com.cn.HttpRequestT"]).GetLeftPart(UriPartial.Authority) + "/");
            listener.Start();
            Task.Run(() =>
            {
                while (listener.IsListening)
                {
                    HttpListenerContext c = listener.GetContext();
                    string type, answer = PaymentServicesStandIn.Answer(c.Request.QueryString["service"], new StreamReader(c.Request.InputStream).ReadToEnd(), out type);
                    byte[] bytes = Encoding.UTF8.GetBytes(answer);
                    c.Response.ContentType = type;
                    c.Response.OutputStream.Write(bytes, 0, bytes.Length);
                    c.Response.Close();
                }
            });
            return listener;
        }

        /// <summary>A new market with its level 000 (retail, 10 % off) and its settings (e-money: 20 per 100, points: 50 per 100, 10 points a unit); returns it.</summary>
        private static string NewMarket()
        {
            string market = Id("M", 6);
            Sql("INSERT INTO Level (LevelID, MarketID, BrandID, LocalDescription, RetailOrWholeSale, DiscontInEShop, WWSDiscontInEShop, BirthdayDiscontInEShop, OutletDiscount, BackOrderExtraDiscount, DefaultPayment, ShowDefaultPayment, Payments) VALUES ('000', @p0, 'GIO', '普通', 'R', 10, 0, 0, 0, 0, 0, 0, 3)", market);
            Sql("INSERT INTO BrandMarketConfig (BrandID, Market, WWSLinkEnable, WWSAmountCondition, EMoneyAmountAtLeast, EMoneyCanUse, PointsAmountAtLeast, PointsCanUse, PointExchangeRate) VALUES ('GIO', @p0, 'N', 1000, 100, 20, 100, 50, 10)", market);
            Evict("ConfiguationManager");
            return market;
        }

        /// <summary>A product (a new style, color 01, size MM) at a price (and points) in a market, with some on hand; returns its id.</summary>
        private static string NewProduct(string market, decimal price, int onhand, int points = 0)
        {
            string style = Id("S", 10);
            Sql("INSERT INTO Price (StyleID, MarketID, UserLevelID, OriPrice, CurPrice, AlipayPrice, Point, Promotion, NoDiscount, NoTransferCost) VALUES (@p0, @p1, '', @p2, @p2, @p2, @p3, 0, 'N', 'N')", style, market, price, points);
            Sql("INSERT INTO ProductOnhand VALUES (@p1, @p0, '01', 'MM', @p2)", style, market, onhand);
            return style + "01MM";
        }

        private static void CartLine(Guid machine, string market, int sequence, string product, string type, int qty)
        {
            Sql("INSERT INTO ShoppingCart (MachineGUID, MarketID, BrandID, Sequence, ProductID, Type, Qty, ShipTo, PromationID) VALUES (@p0, @p1, 'GIO', @p2, @p3, @p4, @p5, 'ME', '')", machine, market, sequence, product, type, qty);
        }

        /// <summary>An order of market CN; each line "ProductID Type SaleOrReturn SubTotalAmount SubTotalPoint [MemberDiscountEnable]".</summary>
        private static string NewOrder(Guid customer, string status, string payMethod, decimal total, params string[] lines)
        {
            string id = Id("GIOCNT");
            Sql("INSERT INTO OrderHeader (OrderID, CustomerGUID, Status, CreateDateTime, GoodsReceiverGUID) VALUES (@p0, @p1, @p2, NOW(), @p3)", id, customer, status, Guid.Empty);
            Sql("INSERT INTO Bill (OrderID, PayMethodID, BillTotalAmount, BillTotalPoints, ShippingCost, BoxCost, CardCost, OtherCost, CouponAmount, CouponPointValue, CouponPointAmount) VALUES (@p0, @p1, @p2, 0, 0, 0, 0, 0, 0, 0, 0)", id, payMethod, total);
            foreach (string line in lines)
            {
                string[] f = line.Split(' ');
                Sql("INSERT INTO OrderDetail (OrderID, ProductID, Type, SaleOrReturn, Qty, SubTotalAmount, AlipayAmount, SubTotalPoint, MemberDiscountEnable) VALUES (@p0, @p1, @p2, @p3, 1, @p4, @p4, @p5, @p6)",
                    id, f[0], f[1], f[2], decimal.Parse(f[3]), decimal.Parse(f[4]), f.Length > 5 ? "\u0002" : "1");
            }
            return id;
        }

        /// <summary>A receiver in a new city (of a new province and country) and district, with a contact; returns its GUID.</summary>
        private static Guid NewReceiver(string detailAddress, string mobile)
        {
            Guid receiver = Guid.NewGuid(), address = Guid.NewGuid(), contact = Guid.NewGuid();
            int city = new Random().Next(1000000, int.MaxValue);
            Sql("INSERT INTO Country VALUES (@p0, '中国', '86')", "C" + city);
            Sql("INSERT INTO Province VALUES (@p0, @p1, '上海')", city, "C" + city);
            Sql("INSERT INTO City VALUES (@p0, @p0, '上海市')", city);
            Sql("INSERT INTO District VALUES (@p0, @p0, '黄浦区', 1)", city);
            Sql("INSERT INTO Address VALUES (@p0, @p1, '200001', @p2)", address, city, detailAddress);
            Sql("INSERT INTO AddressDistrict VALUES (@p0, @p1)", address, city);
            Sql("INSERT INTO Contact (ContactGUID, MobileCountryPerfix, Mobile) VALUES (@p0, '86', @p1)", contact, mobile);
            Sql("INSERT INTO Receiver (ReceiverGUID, AddressGUID, ContactGUID, FirstName, MiddleName, LastName) VALUES (@p0, @p1, @p2, '张', '', '三')", receiver, address, contact);
            return receiver;
        }

        [Fact]
        public void SCOrder_OrderAndItsTotals()
        {
            string order = NewOrder(Guid.NewGuid(), "B", "PAY", 170, "P0000000001 G S 100 0", "P0000000002 T S 0 30", "P0000000003 G R 40 5");

            OrderDS ds = EShopHandlerTests.Xml<OrderDS>(Get("SCOrderController", "method=GetDSOrder&orderID=" + order).Text);
            Assert.Equal(3, ds.OrderDetail.Count);
            Assert.Equal(3, EShopHandlerTests.Xml<OrderDS>(Get("SCOrderController", "method=GetDSModifyOrder&orderID=" + order).Text).OrderDetail.Count);
            Assert.Equal((200, "140.00"), Get("SCOrderController", "method=GetAmountTotalOfOrderDetails&orderID=" + order));
            Assert.Equal((200, "5.00"), Get("SCOrderController", "method=GetPointsTotalOfOrderDetails&orderID=" + order));
            Assert.Equal((200, "30.00"), Get("SCOrderController", "method=GetPantsStickerTotalOfOrderDetails&orderDS=" + Uri.EscapeDataString(ds.GetXml())));
            Assert.Equal((200, "\nnewProductPrice=100.00\nreturnProductPrice=40.00"), Get("SCOrderController", "method=GetAnalyzeOrderPrice&newProductPrice=0&returnProductPrice=0&orderID=" + order));
            Assert.Equal((200, "0"), Get("SCOrderController", "method=GetAmountTotalOfOrderDetails&orderID=NOSUCHORDER"));
        }

        [Fact]
        public void SCOrder_HistoryOfTheCustomer()
        {
            Guid customer = Guid.NewGuid(), receiver = NewReceiver("示例路 1 号", "13800000000");
            string older = NewOrder(customer, "P", "PAY", 10, "P0000000001 G S 10 0"), newer = NewOrder(customer, "B", "PAY", 20, "P0000000001 G S 20 0");
            NewOrder(customer, "N", "PAY", 30, "P0000000001 G S 30 0");
            Sql("UPDATE OrderHeader SET CreateDateTime = NOW() - INTERVAL 1 DAY, GoodsReceiverGUID = @p1 WHERE OrderID = @p0", older, receiver);

            OrderDS ds = EShopHandlerTests.Xml<OrderDS>(Get("SCOrderController", "market=CN&method=GetDSHistoryOrders&customer=" + customer).Text);
            Assert.Equal(new[] { newer, older }, new[] { ds.OrderHeader[0].OrderID, ds.OrderHeader[1].OrderID });
            Assert.Equal((200, receiver.ToString()), Get("SCOrderController", "market=CN&method=GetLastReceiverGUID&customer=" + customer));
            Assert.Equal((200, Guid.Empty.ToString()), Get("SCOrderController", "market=CN&method=GetLastReceiverGUID&customer=" + Guid.NewGuid()));
            Assert.Equal((200, "True"), Get("SCOrderController", "method=IsFirstOrder&customer=" + customer));
        }

        [Fact]
        public void SCOrder_SaveCancelAndLogAnOrder()
        {
            Guid customer = Guid.NewGuid();
            string order = NewOrder(customer, "B", "PAY", 10, "P0000000001 G S 10 0");
            OrderDS ds = EShopHandlerTests.Xml<OrderDS>(Get("SCOrderController", "method=GetDSOrder&orderID=" + order).Text);
            ds.AcceptChanges();
            ds.OrderHeader[0].GiftMessage = "生日快乐";
            Assert.Equal(200, Get("SCOrderController", "method=Save&order=" + Diff(ds)).Status);
            Assert.Equal("生日快乐", Sql("SELECT GiftMessage FROM OrderHeader WHERE OrderID = @p0", order));
            Assert.Equal(200, Get("SCOrderController", "method=SaveOrderProperty&orderID=" + order + "&propertyKey=CFROM&value=WEB").Status);
            Assert.Equal("WEB", Sql("SELECT Value FROM OrderProperty WHERE OrderID = @p0 AND `Key` = 'CFROM'", order));
            Assert.Equal(200, Get("SCOrderController", "market=CN&method=CancelOrder&customer=" + customer + "&order=" + Diff(ds)).Status);
            Assert.Equal("X", Sql("SELECT Status FROM OrderHeader WHERE OrderID = @p0", order));
            Assert.Equal(200, Get("SCOrderController", "method=RemoveCache&order=" + Uri.EscapeDataString(ds.GetXml())).Status);
            Assert.Equal(200, Get("SCOrderController", "market=CN&method=OrderProcessLog&orderID=" + order + "&content=取消").Status);
            Assert.Equal(1L, Sql("SELECT COUNT(*) FROM ProcessLog WHERE OrderID = @p0", order));
        }

        [Fact]
        public void SCOrder_PayMethodsAndNames()
        {
            string pay = Id("Z", 6), lang = Id("L", 6);
            Sql("INSERT INTO PayMethod (PayMethodID, Name, Sort, Cancel, PaymentBit) VALUES (@p0, '货到付款', 1, 'N', 1)", pay);
            Sql("INSERT INTO LanguageResources (LanguageID, ResourceKey, Value) VALUES (@p0, 'CheckOut_PreSaleOption1024', '预售'), (@p0, 'CheckOut_UseBirthDayDiscount', '用生日折扣')", lang);
            Evict("OrderManager"); Evict("LanguageResourceManager");

            Assert.Contains(EShopHandlerTests.Xml<OrderDS>(Get("SCOrderController", "market=CN&method=GetOptions").Text).PayMethod, r => r.PayMethodID == pay);
            Assert.Equal((200, "货到付款"), Get("SCOrderController", "market=CN&method=GetPayMethodName&payMethod=" + pay));
            Assert.Equal((200, "预售"), Get("SCOrderController", "lang=" + lang + "&method=GetBackOrderTypeName&backOrderType=1024"));
            Assert.Equal((200, ""), Get("SCOrderController", "lang=" + lang + "&method=GetBackOrderTypeName&backOrderType=9"));
            Assert.Equal((200, "用生日折扣"), Get("SCOrderController", "lang=" + lang + "&method=GetUseBirthDayDiscountName&use=true"));
            Assert.Equal((200, "GAL"), Get("SCOrderController", "market=CN&method=GetDefaultPayMethodID&customer=" + Guid.NewGuid()));
            Assert.Equal((200, "PAY"), Get("SCOrderController", "market=HK&method=GetLastPaymethodID"));
        }

        [Fact]
        public void SCOrder_MaxPointsAndEMoneyOfAnOrder()
        {
            string market = NewMarket();
            string order = NewOrder(Guid.NewGuid(), "B", "PAY", 250, "P0000000001 G S 150 0", "P0000000002 G S 170 0 E");
            string gift = NewOrder(Guid.NewGuid(), "B", "PAY", 250, "P0000000001 X S 150 0");

            Assert.Equal((200, "1500.000000"), Get("SCOrderController", "market=" + market + "&method=MaxPointsCanBeUse&orderID=" + order));
            Assert.Equal((200, "20.00"), Get("SCOrderController", "market=" + market + "&method=MaxEMoneyCanBeUse&orderID=" + order));
            Assert.Equal((200, "0.00"), Get("SCOrderController", "market=" + market + "&method=MaxEMoneyCanBeUse&orderID=" + gift));
            Assert.Equal((200, "10.0000"), Get("SCOrderController", "market=" + market + "&method=PointsToMoneyExchangeRate"));
        }

        [Fact]
        public void SCOrder_ReceiverOfAnOrder()
        {
            Guid receiver = NewReceiver("示例路 1 号", "13800000000");
            Evict("AddressLogicManager");

            var answer = Get("SCOrderController", "market=CN&method=GetReceiverName&receiverGuid=" + receiver);
            Assert.Equal((200, "上海 上海市 黄浦区 张  三 示例路 1 号 13800000000"), answer);
            answer = Get("SCOrderController", "method=FillReceiverInfo&receiverGuid=" + receiver + "&receiverName=&receiverMobile=&receiverCountry=&receiverProvince=&receiverCity=&address=&zipCode=");
            Assert.Contains("receiverMobile=13800000000\nreceiverCountry=中国\nreceiverProvince=上海\nreceiverCity=上海市\naddress=示例路 1 号\nzipCode=200001", answer.Text);
            Assert.EndsWith("示例路 1 号", Get("SCOrderController", "method=GetReceiverAddress&receiverGuid=" + receiver).Text);
            Assert.Equal((200, ""), Get("SCOrderController", "method=GetReceiverName&receiverGuid=" + Guid.NewGuid()));
        }

        [Fact]
        public void SCOrder_OnlinePaymentScript()
        {
            string order = NewOrder(Guid.NewGuid(), "B", "PAY", 99, "P0000000001 G S 99 0"), free = NewOrder(Guid.NewGuid(), "B", "PAY", 0);
            Assert.Equal((200, "\nonClickScript=window.location.href = '../Paypal/expresscheckout.aspx?OrderID=" + order + "';"),
                Get("SCOrderController", "method=GetOnlinePaymentGateWayScript&onClickScript=&orderID=" + order));
            Assert.Equal((200, "\nonClickScript="), Get("SCOrderController", "method=GetOnlinePaymentGateWayScript&onClickScript=x&orderID=" + free));
            OrderDS ds = EShopHandlerTests.Xml<OrderDS>(Get("SCOrderController", "method=GetDSOrder&orderID=" + order).Text);
            Assert.Equal((200, "\nonClickScript=window.location.href = '../JETCO/JetcoOrder.aspx?OrderID=" + order + "';"),
                Get("SCOrderController", "method=Jetco&onClickScript=&orderDS=" + Uri.EscapeDataString(ds.GetXml())));
        }

        [Fact]
        public void SCOrder_PaymentServicesRefuse()
        {
            using (PaymentStandIn())
            {
                Assert.Equal((200, "-1\nresult="), Get("SCOrderController", "method=DecryptMsg&encodeMsg=E&signMsg=S&result="));
                var answer = Get("SCOrderController", "method=PingAnPointsQuery&pingAnMemberID=PA1&pointsLeft=0&amountLeft=0&errorCode=&errorMessage=");
                Assert.Equal((200, "\npointsLeft=0\namountLeft=0\nerrorCode=REFUSED\nerrorMessage=stand-in: no points, payment refused"), answer);
            }
        }

        [Fact]
        public void SCOrder_LinkedOrdersAndMerchantsPrice()
        {
            Guid customer = Guid.NewGuid();
            int simpleID = new Random().Next(1000000, int.MaxValue);
            string style = Id("S", 10);
            Sql("INSERT INTO CustomerInEshop (CustomerGUID, SimplyID) VALUES (@p0, @p1)", customer, simpleID);
            string linked = NewOrder(Guid.NewGuid(), "B", "PAY", 10, "P0000000001 G S 10 0");
            Sql("UPDATE OrderHeader SET OrderCameForm = @p1 WHERE OrderID = @p0", linked, "PROMO" + simpleID);
            Sql("INSERT INTO Price (StyleID, MarketID, UserLevelID, CurPrice, Promotion) VALUES (@p0, 'CN', '', 100, 1)", style);
            Sql("INSERT INTO ProductOnhand VALUES ('CN', @p0, 'C1', 'S1', 3)", style);
            Evict("CustomerLogicManager"); ProductManager.RefreshAllProductCategory();

            OrderDS ds = EShopHandlerTests.Xml<OrderDS>(Get("SCOrderController", "market=CN&method=GetLinkFromOrders&customer=" + customer).Text);
            Assert.Equal(linked, ds.OrderHeader[0].OrderID);
            Assert.Equal(1, ds.OrderHeader.Count);
            Assert.Equal((200, "True"), Get("SCOrderController", "market=CN&method=IsMerchants&styleID=" + style));
        }

        [Fact]
        public void SCOrder_HexOfBytes()
        {
            Assert.Equal((200, "01FF"), Get("SCOrderController", "method=byte2hex&b=1,255"));
            Assert.Equal((200, "1\n255"), Get("SCOrderController", "method=Hex2byte&hex=01FF"));
            Assert.Equal(500, Get("SCOrderController", "method=Hex2byte&hex=1").Status);
        }

        [Fact]
        public void SCShoppingCart_CartAndItsAmounts()
        {
            string market = NewMarket(), shirt = NewProduct(market, 100, 5), cap = NewProduct(market, 30, 5);
            Guid machine = Guid.NewGuid(), other = Guid.NewGuid();
            CartLine(machine, market, 1, shirt, "G", 2);
            CartLine(machine, market, 2, cap, "P", 1);
            CartLine(other, market, 1, cap, "G", 1);
            string order = NewOrder(Guid.NewGuid(), "P", "PAY", 0, shirt + " G S 160 0");
            Sql("UPDATE OrderDetail SET FinialPrice = 80 WHERE OrderID = @p0", order);
            string cart = "controller=SCShoppingCartController&market=" + market + "&init.machineGUID=" + machine + "&method=";

            Assert.Equal(2, EShopHandlerTests.Xml<ShoppingCartDS>(EShopHandlerTests.Get(cart + "ShoppingCart").Text).ShoppingCart.Count);
            Assert.Equal(2, EShopHandlerTests.Xml<ShoppingCartDS>(EShopHandlerTests.Get(cart + "GetShoppingCartWithBirthDayDiscount&useBirthDayDiscount=false").Text).ShoppingCart.Count);
            Assert.Equal((200, "3"), EShopHandlerTests.Get(cart + "GetQtyInShoppingCart"));
            Assert.Equal((200, "200.00"), EShopHandlerTests.Get(cart + "GetAmountInShoppingCart"));
            Assert.Equal((200, "30.00"), EShopHandlerTests.Get(cart + "GetAmountInShoppingCart&TempShoppingCartGuid=" + other));
            Assert.Equal((200, "160.00"), EShopHandlerTests.Get(cart + "GetAmountInShoppingCart&TempShoppingCartGuid=" + machine + "&exchangeOrderID=" + order));
            Assert.Equal((200, "0"), EShopHandlerTests.Get(cart + "GetAmountInShoppingCart&paymethodID=PAY"));
            Assert.Equal((200, "230.00"), EShopHandlerTests.Get(cart + "AmountSubTotal"));
            Assert.Equal((200, "200.00"), EShopHandlerTests.Get(cart + "GetFinialAmountSubTotal&customerGuid=" + Guid.Empty + "&useBirthDayDiscount=true&payMethodID=GAL"));
            Assert.Equal((200, "200.00"), EShopHandlerTests.Get(cart + "GetFinialAmountSubTotal&customerGuid=" + Guid.Empty));
        }

        [Fact]
        public void SCShoppingCart_PointsAndPremiums()
        {
            string market = NewMarket(), sticker = NewProduct(market, 0, 5, 40), wws = NewProduct(market, 0, 5, 25), gift = NewProduct(market, 50, 5);
            Guid machine = Guid.NewGuid();
            CartLine(machine, market, 1, sticker, "T", 2);
            CartLine(machine, market, 2, wws, "C", 1);
            CartLine(machine, market, 3, gift, "P", 1);
            string cart = "controller=SCShoppingCartController&market=" + market + "&init.machineGUID=" + machine + "&method=";

            Assert.Equal((200, "105"), EShopHandlerTests.Get(cart + "PointsSubTotal"));
            Assert.Equal((200, "80"), EShopHandlerTests.Get(cart + "PantsStickerSubTotal"));
            Assert.Equal((200, "25"), EShopHandlerTests.Get(cart + "WWSPointsSubTotal"));
            Assert.Contains("ProductID=" + gift, EShopHandlerTests.Get(cart + "GetPremiumsInShoppingCart&TempShoppingCartGuid=" + Guid.Empty).Text);
        }

        [Fact]
        public void SCShoppingCart_AddSwitchAndRemoveItems()
        {
            string market = NewMarket(), shirt = NewProduct(market, 100, 5), cap = NewProduct(market, 30, 5);
            Guid machine = Guid.NewGuid();
            string cart = "controller=SCShoppingCartController&market=" + market + "&init.machineGUID=" + machine + "&method=";
            Func<string> lines = () => string.Join(",", Sql("SELECT GROUP_CONCAT(CONCAT(Sequence, ' ', ProductID, ' ', Type, ' ', Qty, ' ', IFNULL(PromationID, '')) ORDER BY Sequence) FROM ShoppingCart WHERE MachineGUID = @p0", machine));

            EShopHandlerTests.Get(cart + "AddSaleItem&productID=" + shirt + "&qty=1&type=G");
            EShopHandlerTests.Get(cart + "AddSaleItem&productID=" + shirt + "&qty=2&type=G&shipTo=ME");
            EShopHandlerTests.Get(cart + "AddSaleItem&productID=&qty=2&type=G");
            EShopHandlerTests.Get(cart + "AddTogetherItem&productID=" + cap + "&refstyl=" + shirt.Substring(0, 11) + "&qty=1&type=G");
            Assert.Equal("1 " + shirt + " G 3 ,2 " + cap + " G 1 T-" + shirt.Substring(0, 11), lines());
            EShopHandlerTests.Get(cart + "SwitchItem&NewSKU=" + cap + "&OldSKU=" + shirt + "&type=G&sequence=1&qty=2");
            EShopHandlerTests.Get(cart + "RemoveItem&sequence=2&productID=" + cap + "&type=G");
            EShopHandlerTests.Get(cart + "SubmitShoppingCartChange");
            Assert.Equal("1 " + cap + " G 2 ", lines());
            EShopHandlerTests.Get(cart + "RemoveAll");
            Assert.Equal("", lines());
        }

        [Fact]
        public void SCShoppingCart_StockCheckAndFreeShipping()
        {
            string market = NewMarket(), shirt = NewProduct("CN", 100, 1);
            Guid machine = Guid.NewGuid();
            int province = new Random().Next(1000000, int.MaxValue);
            Sql("INSERT INTO City VALUES (@p0, @p0, '示例市')", province);
            Sql("INSERT INTO ShippingCost (ProvinceID, ProviderID, RetailOrWholeSale, BelowAmount) VALUES (@p0, 1, 'R', 199), (@p0, 2, 'R', 299)", province);
            CartLine(machine, "CN", 1, shirt, "G", 1);
            Assert.Equal((200, "0"), Get("SCShoppingCartController", "market=CN&init.machineGUID=" + machine + "&method=GetShoppingCartCheckResult&customerGuid=" + Guid.Empty));
            Sql("UPDATE ShoppingCart SET Qty = 2 WHERE MachineGUID = @p0", machine);
            Assert.Equal((200, "1"), Get("SCShoppingCartController", "market=CN&init.machineGUID=" + machine + "&method=GetShoppingCartCheckResult&customerGuid=" + Guid.Empty));

            Assert.Equal((200, "199.00"), Get("SCShoppingCartController", "market=" + market + "&init.machineGUID=" + machine + "&method=GetFreeShippingAmount&browsingCityID=" + province));
            Assert.Equal((200, "238"), Get("SCShoppingCartController", "market=" + market + "&init.machineGUID=" + machine + "&method=GetFreeShippingAmount&browsingCityID=-1"));
        }

        [Fact]
        public void FormShoppingBag_SubTotalLastProductAndPromotionCode()
        {
            string market = NewMarket(), shirt = NewProduct(market, 100, 5), cap = NewProduct(market, 30, 5);
            Guid machine = Guid.NewGuid();
            CartLine(machine, market, 1, shirt, "G", 2);
            CartLine(machine, market, 2, cap, "P", 1);
            Sql("INSERT INTO PromotionCodeInShoppingCart VALUES (@p0, @p1, 'GIO', 'CODE1', NOW())", machine, market);
            string bag = "controller=FormShoppingBagController&market=" + market + "&init.machineGUID=" + machine + "&method=";

            var row = EShopHandlerTests.Xml<Tiger.EShop.Controller.NormalController.FormShoppingBagSubTotalDS>(EShopHandlerTests.Get(bag + "GetSubTotal").Text).ShoppingBagSubTotal[0];
            Assert.Equal(("000", "普通", 10), (row.Level, row.LevelDescription, row.Discont));
            Assert.Equal((200m, 200m, 20m, 180m), (row.SubTotalAmount, row.NormalAmount, row.CanSave, row.FinalAmount));
            string cart = EShopHandlerTests.Get("controller=SCShoppingCartController&market=" + market + "&init.machineGUID=" + machine + "&method=ShoppingCart").Text;
            ProductDS product = EShopHandlerTests.Xml<ProductDS>(EShopHandlerTests.Get(bag + "GetLastProduct&shoppingCart=" + Uri.EscapeDataString(cart)).Text);
            Assert.Equal(shirt, product.ProductSkun[0].ProductID);
            Assert.Equal((200, "CODE1"), EShopHandlerTests.Get(bag + "GetSCExtentedProperty&machineID=" + machine));
            Assert.Equal((200, ""), EShopHandlerTests.Get(bag + "GetSCExtentedProperty&machineID=" + Guid.NewGuid()));
        }

        /// <summary>A checkout in a new market: a customer's cart (a shirt at 100, twice), a pay method (5 below 500) that the level suggests and allows, a provider (10 + 5 %) to province 1.</summary>
        private static (string Market, Guid Customer, Guid Machine, string Pay, string Shirt) NewCheckout()
        {
            string market = NewMarket(), shirt = NewProduct(market, 100, 5), pay = Id("Q", 6);
            Guid machine = Guid.NewGuid(), customer = Guid.NewGuid();
            int provider = new Random().Next(1000000, int.MaxValue);
            CartLine(machine, market, 1, shirt, "G", 2);
            int bit = new Random().Next(1 << 20, 1 << 29) * 2;
            Sql("INSERT INTO PayMethod (PayMethodID, Name, Sort, Cancel, PaymentBit, ChargeCost, RetailCharge) VALUES (@p0, '支付', 1, 'N', @p1, 5, 500)", pay, bit);
            Sql("UPDATE Level SET DefaultPayment = @p1, Payments = @p1 WHERE MarketID = @p0", market, bit);
            Sql("INSERT INTO ExpressProvider VALUES (@p0, @p1, '快递', 1)", provider, market);
            Sql("INSERT INTO ShippingCost VALUES (1, @p0, 'R', 10, 0.05, 0, 0, @p1, '')", provider, market);
            Evict("OrderManager");
            return (market, customer, machine, pay, shirt);
        }

        /// <summary>The value of one "name=value" line of an answer.</summary>
        private static string Line(string text, string name)
        {
            return Array.Find(text.Split('\n'), l => l.StartsWith(name + "=")).Substring(name.Length + 1);
        }

        [Fact]
        public void FormCheckOut_SuggestedNewOrder()
        {
            var c = NewCheckout();
            string co = "controller=FormCheckOutController&market=" + c.Market + "&customer=" + c.Customer + "&init.machineGUID=" + c.Machine + "&method=";
            string option = EShopHandlerTests.Get(co + "GetDefaultOrderFormOption").Text;
            Assert.Equal((c.Pay, "2048", "False"), (Line(option, "SuggestPaymethoID"), Line(option, "SuggestBackOrderType"), Line(option, "SuggestUseCashBalance")));

            option = EShopHandlerTests.Get(co + "GenNewSuggestOrder").Text;
            string order = Line(option, "InputingOrderID");
            Assert.Equal(("180.00", "20.0000", c.Pay), (Line(option, "InputingGoodsAmount"), Line(option, "InputingShippingCost"), Line(option, "InputingPaymethodID")));
            Assert.Equal((200, "180.00"), EShopHandlerTests.Get(co + "GetGoodsAmount&orderID=" + order));
            Assert.Equal((200, "205.00"), EShopHandlerTests.Get(co + "GetTotalBillAmount&orderID=" + order));
            Assert.Equal((200, "0"), EShopHandlerTests.Get(co + "GetTotalBillAmount&orderID=NOSUCHORDER"));
        }

        [Fact]
        public void FormCheckOut_InputOptionsAndConfirmTheOrder()
        {
            var c = NewCheckout();
            string co = "controller=FormCheckOutController&market=" + c.Market + "&customer=" + c.Customer + "&init.machineGUID=" + c.Machine + "&method=";
            string order = Line(EShopHandlerTests.Get(co + "GenNewSuggestOrder").Text, "InputingOrderID");
            string input = "&orderID=" + order + "&discount=10&useCashBalance=false&useBirthDayDiscount=false&payMethodID=" + c.Pay + "&backOrderType=1024&expressProviderID=-1&receiverGUID=" + Guid.Empty
                + "&remark=请包装&useEmoney=50&usePoints=0&usePointsForShippingFee=false&wwsApplicationForm=" + Guid.Empty + "&cameFrom=WEB&option=";

            string option = EShopHandlerTests.Get(co + "InputOrderOption" + input).Text;
            Assert.Equal(("0.00", "1024", "请包装"), (Line(option, "EMoneyCanBeUseInThisOrder"), Line(option, "InputingBackOrderType"), Line(option, "InputingRemark")));
            Assert.Equal("请包装 205.00 0.00", Sql("SELECT CONCAT(GiftMessage, ' ', BillTotalAmount, ' ', CouponAmount) FROM OrderHeader JOIN Bill USING (OrderID) WHERE OrderID = @p0", order));
            Assert.Equal(order, Line(EShopHandlerTests.Get(co + "InputWholeSaleOrderOption" + input).Text, "InputingOrderID"));
            Assert.Equal((200, "False"), EShopHandlerTests.Get(co + "ShowWWSApplicationForm&orderID=" + order));
            EShopHandlerTests.Get(co + "SetOrderCameForm&orderID=" + order + "&value=MAIL");
            Assert.Equal("MAIL", Sql("SELECT OrderCameForm FROM OrderHeader WHERE OrderID = @p0", order));

            Assert.Equal(200, EShopHandlerTests.Get(co + "ConfirmOrder&orderID=" + order + "&linkForm=LINK&userEmailAddress=a@store.example&paymenttype=" + c.Pay + "&useBirthDayDiscount=false").Status);
            Assert.Equal("B a@store.example LINK", Sql("SELECT CONCAT(Status, ' ', UserEMail, ' ', OrderCameForm) FROM OrderHeader WHERE OrderID = @p0", order));
            Assert.Equal(0L, Sql("SELECT COUNT(*) FROM ShoppingCart WHERE MachineGUID = @p0", c.Machine));
        }

        [Fact]
        public void FormCheckOut_PayMethodsFeesAndLimits()
        {
            var c = NewCheckout();
            string co = "controller=FormCheckOutController&market=" + c.Market + "&customer=" + c.Customer + "&init.machineGUID=" + c.Machine + "&method=";
            string order = NewOrder(c.Customer, "N", c.Pay, 200, c.Shirt + " G S 200 0");
            string other = Id("Q", 6);
            Sql("INSERT INTO PayMethod (PayMethodID, Name, Sort, Cancel, PaymentBit) VALUES (@p0, '别的', 1, 'N', 1)", other);

            Assert.Contains("PayMethodID=" + c.Pay, EShopHandlerTests.Get(co + "GetPayMethods").Text);
            Assert.Contains("PayMethodID=" + c.Pay, EShopHandlerTests.Get(co + "GetPayMethods&ismodifyPayMethod=true&orderID=" + order).Text);
            Assert.DoesNotContain("PayMethodID=" + other, EShopHandlerTests.Get(co + "GetWholesalePayMethods").Text);
            Assert.Contains("PayMethodID=" + c.Pay, EShopHandlerTests.Get(co + "GetWholesalePayMethods").Text);
            Assert.Equal((200, "5.00"), EShopHandlerTests.Get(co + "GetPaymentFee&payMethodID=" + c.Pay + "&useBirthDayDiscount=false"));
            Assert.Equal((200, "0"), EShopHandlerTests.Get(co + "GetPaymentFee&payMethodID=" + c.Pay + "&customerGuid=" + c.Customer + "&goodsFinialAmount=600&customerType=Retail"));
            Assert.Equal((200, "0.00"), EShopHandlerTests.Get(co + "GetMaximumEMoney&orderID=" + order));
            Assert.Equal((200, "0.00"), EShopHandlerTests.Get(co + "GetMaximumPoints&orderID=" + order));
            Assert.Equal((200, "0.00"), EShopHandlerTests.Get(co + "AvailablePoints&orderID=" + order));
        }

        [Fact]
        public void FormCheckOut_ProvincesAndDefaults()
        {
            var c = NewCheckout();
            Guid receiver = NewReceiver("示例路 2 号", "13900000000");
            Sql("INSERT INTO AddressBook VALUES (@p0, @p1, '家', NOW(), NOW()), (@p0, @p2, '旧', NOW(), NOW() - INTERVAL 1 DAY)", c.Customer, receiver, Guid.NewGuid());
            Evict("AddressLogicManager");
            string co = "controller=FormCheckOutController&market=" + c.Market + "&customer=" + c.Customer + "&init.machineGUID=" + c.Machine + "&method=";

            Assert.Equal((200, receiver.ToString()), EShopHandlerTests.Get(co + "GetLastAddressbook"));
            Assert.Equal((200, Sql("SELECT CityID FROM Address JOIN Receiver ON AddressGUID = AddressID WHERE ReceiverGUID = @p0", receiver).ToString()), EShopHandlerTests.Get(co + "GetProvinceIDByReceiver&receiverGuid=" + receiver));
            Assert.Equal((200, "0"), EShopHandlerTests.Get(co + "GetProvinceIDByReceiver&receiverGuid=" + Guid.NewGuid()));
            Assert.Equal((200, "39"), EShopHandlerTests.Get(co + "GetDefaultProvince&shiptoCountry=AU"));
            Assert.Equal((200, "32"), EShopHandlerTests.Get("controller=FormCheckOutController&market=HK&method=DefaultProvince"));
            Assert.Equal((200, "GAL"), EShopHandlerTests.Get(co + "DefaultPaymentType"));
            Assert.Equal((200, "-1"), EShopHandlerTests.Get(co + "GetDefaultExpressProvider"));
        }

        [Fact]
        public void FromTigerPos_PricesSkusAndOrderForm()
        {
            string shirt = NewProduct("CN", 100, 4), present = NewProduct("CN", 80, 0);
            Sql("INSERT INTO ProductWegtcost VALUES ('CN', @p0, 1, 60)", shirt.Substring(0, 11));
            Sql("INSERT INTO ProductOnhand VALUES ('199', @p0, '01', 'MM', 7)", shirt.Substring(0, 11));
            Sql("INSERT INTO SplitedProduct VALUES (@p0, @p1, @p2, @p3)", shirt, present, shirt.Substring(0, 11), present.Substring(0, 11));
            string pos = "controller=FromTigerPosCrm01Controller&market=CN&method=";

            Assert.Equal((200, "{\"Price\":\"80.00\"}"), EShopHandlerTests.Get(pos + "GetPriceForm&shopcode=NOSHOP&sku=" + shirt + "&bitn=0"));
            Assert.Equal((200, present), EShopHandlerTests.Get(pos + "convertToSplitedSkun&originalSkun=" + shirt));
            Assert.Equal((200, "{\"UIDUser\":\"\",\"OrderItems\":[{\"ProductID\":\"" + shirt + "\",\"Name\":\"//\", \"OrderQty\":2, \"Onhand\":7}],\"ReceiverLists\":[]}"),
                EShopHandlerTests.Get(pos + "GetOrderForm&orderItemList=" + shirt + ",2,200&wwsCardNo=&shopID=NOSHOP"));
            Assert.Equal((200, "张三"), EShopHandlerTests.Get(pos + "DecodeBase64&code=" + Uri.EscapeDataString(Convert.ToBase64String(Encoding.Default.GetBytes("张三")))));
            Assert.Equal((200, ""), EShopHandlerTests.Get(pos + "GetReceiverForm&skunList=" + shirt + "&wwsID=W1"));
        }

        [Fact]
        public void FromTigerPos_GenConfirmAndCancelAnOrder()
        {
            string shirt = NewProduct("CN", 100, 4), invoice = new Random().Next(1, int.MaxValue).ToString(), name = Uri.EscapeDataString(Convert.ToBase64String(Encoding.Default.GetBytes("张")));
            string pos = "controller=FromTigerPosCrm01Controller&market=CN&method=";
            string deal = "&productList=" + shirt + ",2,200&freight=10&payType=COD&provinceID=1&cityID=2&districtID=3&receiverTel=021&mobile=13600000000&postcode=200001";

            string shop = EShopHandlerTests.Get(pos + "GetOrderShop&wwsid=&eshopUser=&dealID=D1&receiverName=张三&detailaddress=示例路&remark=r" + deal).Text;
            Assert.Equal(("210", "42.0", "13600000000@shop-buyer.example"), (Line(shop, "totalCash"), Line(shop, "cuponfee"), Line(shop, "buyer_uin")));
            string gen = EShopHandlerTests.Get(pos + "GenOrderFromTigerpos&wwsid=&eshopUser=&shop=SH01&txdt=20261210&shift=1&crid=2&invoice=" + invoice + "&firstName=" + name + "&lastName=" + name + "&detailaddress=" + name + "&remark=" + name + deal).Text;
            string order = gen.Split(new[] { "\"orderID\":\"" }, StringSplitOptions.None)[1].Substring(0, 16);
            Assert.Equal("{\"status\":\"B\",canBeVoid:\"Y\",\"processInfo\":[]}", EShopHandlerTests.Get(pos + "GetJsonOrderStatus&orderID=" + order).Text);

            EShopHandlerTests.Get(pos + "ConfirmOrder&orderID=" + order + "&txdt=20261210&shop=SH01&shift=1&crid=2&invoice=" + invoice + "&catalogID=CAT1&coupon=0");
            Assert.Equal("P CAT1", Sql("SELECT CONCAT(Status, ' ', Value) FROM OrderHeader JOIN OrderProperty USING (OrderID) WHERE OrderID = @p0 AND `Key` = 'CATID'", order));
            Assert.Equal((200, "{\"sucess\":\"Y\"}"), EShopHandlerTests.Get(pos + "CancelOrder&orderID=" + order));
            Assert.Equal((200, "{\"sucess\":\"N\"}"), EShopHandlerTests.Get(pos + "CancelOrder&orderID=NOSUCHORDER"));
        }

        [Fact]
        public void FromTigerPos_ReceiversRegionsAndCatalogs()
        {
            Guid receiver = NewReceiver("示例路 3 号", "13700000000"), customer = Guid.NewGuid(), purchase = Guid.NewGuid();
            string mobile = "15" + new Random().Next(100000000, 999999999), shop = Id("SH", 6);
            object contact = Sql("SELECT ContactGUID FROM Receiver WHERE ReceiverGUID = @p0", receiver), address = Sql("SELECT AddressGUID FROM Receiver WHERE ReceiverGUID = @p0", receiver);
            Sql("UPDATE Contact SET Mobile = @p1 WHERE ContactGUID = @p0", contact, mobile);
            Sql("INSERT INTO Customer (CustomerGUID, AddressID, ContactID, FirstName, LastName) VALUES (@p0, @p1, @p2, '李', '四')", customer, address, contact);
            Sql("INSERT INTO TigerposCatalogCart VALUES (@p0, @p1, @p2, NOW(), 2, 180, 200, '袜子')", purchase, shop, receiver);
            Sql("INSERT INTO TigerposCatalogCartData VALUES (@p0, 'P1', 2, 90, 100)", purchase);
            Evict("AddressLogicManager");
            string pos = "controller=FromTigerPosCrm01Controller&market=CN&method=", country = Sql("SELECT CountryID FROM Province JOIN Address ON CityID = ProvinceID WHERE AddressID = @p0", address).ToString();

            Assert.Contains("\"ReceiverName\":\"张  三\",\"Region\":\"上海 上海市 黄浦区\"", EShopHandlerTests.Get(pos + "GetReceiverByDeliveryID&deliveryID=" + receiver).Text);
            Assert.Equal((200, "{\"ReceiverLists\":[]}"), EShopHandlerTests.Get(pos + "GetReceiverByDeliveryID&deliveryID=" + Guid.Empty));
            Assert.Contains("示例路 3 号", EShopHandlerTests.Get(pos + "GetReceiverByPhone&mobile=" + mobile).Text);
            Assert.Contains("\"city\":[{\"cityID\":" + country.Substring(1) + ",\"cityName\":\"上海市\"}],\"dist\":[{\"distID\":" + country.Substring(1), EShopHandlerTests.Get(pos + "GetJsonEntireCountriesProvincesAndCities&marketID=" + country + "&provinceID=" + country.Substring(1) + "&cityID=-1").Text);
            Assert.Contains("\"CatalogGift\":\"袜子\",\"CatalogProduct\":[{\"ProductID\":\"P1\",\"Qty\":2,\"Pric\":90.00,\"OPric\":100.00}]", EShopHandlerTests.Get(pos + "GetCatalogData&shopCode=" + shop).Text);
        }
    }
}
