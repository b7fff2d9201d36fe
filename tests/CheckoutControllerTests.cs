using System;
using System.Data;
using System.IO;
using System.Linq;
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
    /// <summary>The jobs of the order and checkout controllers, through EShop.ashx.</summary>
    public class CheckoutControllerTests
    {
        private static (int Status, string Text) Get(string controller, string query)
        {
            // Every call goes through the handler with the controller named first in the query.
            return EShopHandlerTests.Get("controller=" + controller + "&" + query);
        }

        private static string Id(string prefix, int length = 12)
        {
            // The "N" format gives 32 hex digits with no dashes, so the length can be at most 32.
            // For example, Id("S", 10) is 11 characters long.
            return prefix + Guid.NewGuid().ToString("N").Substring(0, length);
        }

        /// <summary>A DataSet as the page holds it (read rows unchanged, then changed) for a query: a DiffGram keeps the row states.</summary>
        private static string Diff(DataSet ds)
        {
            StringWriter writer = new StringWriter();
            ds.WriteXml(writer, XmlWriteMode.DiffGram);
            // The DiffGram goes in a query string, so it is escaped.
            return Uri.EscapeDataString(writer.ToString());
        }

        /// <summary>Serves the payment services' stand-in (stubs/PaymentServices) on the loopback address that the settings name, until disposed.</summary>
        private static HttpListener PaymentStandIn()
        {
            HttpListener listener = new HttpListener();
            // HttpListener prefixes must end with "/". Only the scheme, the host and the port of
            // the setting are kept, so every path on that authority is served.
            listener.Prefixes.Add(new Uri(ConfigurationManager.AppSettings["pingan.com.cn.HttpRequestT"]).GetLeftPart(UriPartial.Authority) + "/");
            listener.Start();
            Task.Run(() =>
            {
                while (listener.IsListening)
                {
                    // GetContext blocks until a request arrives. Disposing the listener makes the
                    // pending call throw, and that ends this loop.
                    HttpListenerContext c = listener.GetContext();
                    // The service name comes from the query and the request body is read in full.
                    // Answer picks both the body and the content type of the reply.
                    string type, answer = PaymentServicesStandIn.Answer(c.Request.QueryString["service"], new StreamReader(c.Request.InputStream).ReadToEnd(), out type);
                    byte[] bytes = Encoding.UTF8.GetBytes(answer);
                    c.Response.ContentType = type;
                    c.Response.OutputStream.Write(bytes, 0, bytes.Length);
                    // Close sends the reply. Until then the caller waits.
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
            // The configuration manager caches; without this eviction the new market's settings
            // are not seen. The name must be given exactly as it stands.
            Evict("ConfiguationManager");
            return market;
        }

        /// <summary>A product (a new style, color 01, size MM) at a price (and points) in a market, with some on hand; returns its id.</summary>
        private static string NewProduct(string market, decimal price, int onhand, int points = 0)
        {
            string style = Id("S", 10);
            Sql("INSERT INTO Price (StyleID, MarketID, UserLevelID, OriPrice, CurPrice, AlipayPrice, Point, Promotion, NoDiscount, NoTransferCost) VALUES (@p0, @p1, '', @p2, @p2, @p2, @p3, 0, 'N', 'N')", style, market, price, points);
            // This insert is positional: market, style, color, size, on hand, in the table's
            // column order.
            Sql("INSERT INTO ProductOnhand VALUES (@p1, @p0, '01', 'MM', @p2)", style, market, onhand);
            // The id is the 11-character style plus color "01" plus size "MM", 15 characters in
            // all. Tests take Substring(0, 11) to get the style back.
            return style + "01MM";
        }

        private static void CartLine(Guid machine, string market, int sequence, string product, string type, int qty)
        {
            Sql("INSERT INTO ShoppingCart (MachineGUID, MarketID, BrandID, Sequence, ProductID, Type, Qty, ShipTo, PromationID) VALUES (@p0, @p1, 'GIO', @p2, @p3, @p4, @p5, 'ME', '')", machine, market, sequence, product, type, qty);
        }

        /// <summary>An order of market CN; each line "ProductID Type SaleOrReturn SubTotalAmount SubTotalPoint [MemberDiscountEnable]".</summary>
        private static string NewOrder(Guid customer, string status, string payMethod, decimal total, params string[] lines)
        {
            // "GIOCNT" plus 12 hex digits: 18 characters.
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
            // One large random number serves as the id of the province, city and district, and
            // after a "C" as the country id, so each receiver has geography rows of its own. Tests
            // recover the province id with Substring(1) of the country id.
            int city = new Random().Next(1000000, int.MaxValue);
            Sql("INSERT INTO Country VALUES (@p0, '中国', '86')", "C" + city);
            Sql("INSERT INTO Province VALUES (@p0, @p1, '上海')", city, "C" + city);
            Sql("INSERT INTO City VALUES (@p0, @p0, '上海市')", city);
            Sql("INSERT INTO District VALUES (@p0, @p0, '黄浦区', 1)", city);
            Sql("INSERT INTO Address VALUES (@p0, @p1, '200001', @p2)", address, city, detailAddress);
            Sql("INSERT INTO AddressDistrict VALUES (@p0, @p1)", address, city);
            Sql("INSERT INTO Contact (ContactGUID, MobileCountryPerfix, Mobile) VALUES (@p0, '86', @p1)", contact, mobile);
            Sql("INSERT INTO Receiver (ReceiverGUID, AddressGUID, ContactGUID, FirstName, MiddleName, LastName) VALUES (@p0, @p1, @p2, '张', '', '三')", receiver, address, contact);
            // The address manager caches. It is evicted so the new receiver and its places are
            // read.
            Evict("AddressLogicManager");
            return receiver;
        }

        [Fact]
        public void SCOrder_GetDSOrder()
        {
            string order = NewOrder(Guid.NewGuid(), "B", "PAY", 170, "P0000000001 G S 100 0", "P0000000002 T S 0 30", "P0000000003 G R 40 5");
            Assert.Equal(3, EShopHandlerTests.Xml<OrderDS>(Get("SCOrderController", "method=GetDSOrder&orderID=" + order).Text).OrderDetail.Count);
        }

        [Fact]
        public void SCOrder_GetDSModifyOrder()
        {
            string order = NewOrder(Guid.NewGuid(), "B", "PAY", 170, "P0000000001 G S 100 0", "P0000000002 T S 0 30", "P0000000003 G R 40 5");
            Assert.Equal(3, EShopHandlerTests.Xml<OrderDS>(Get("SCOrderController", "method=GetDSModifyOrder&orderID=" + order).Text).OrderDetail.Count);
        }

        [Fact]
        public void SCOrder_GetAmountTotalOfOrderDetails()
        {
            string order = NewOrder(Guid.NewGuid(), "B", "PAY", 170, "P0000000001 G S 100 0", "P0000000002 T S 0 30", "P0000000003 G R 40 5");
            // 140.00 = 100 + 0 + 40: the return line's amount counts toward the total like a sale
            // line. An unknown order gives "0", with no decimals.
            Assert.Equal((200, "140.00"), Get("SCOrderController", "method=GetAmountTotalOfOrderDetails&orderID=" + order));
            Assert.Equal((200, "0"), Get("SCOrderController", "method=GetAmountTotalOfOrderDetails&orderID=NOSUCHORDER"));
        }

        [Fact]
        public void SCOrder_GetPointsTotalOfOrderDetails()
        {
            string order = NewOrder(Guid.NewGuid(), "B", "PAY", 170, "P0000000001 G S 100 0", "P0000000002 T S 0 30", "P0000000003 G R 40 5");
            // Of the 30 + 5 points on the lines, the T line's 30 go to the pants-sticker total,
            // which leaves 5.
            Assert.Equal((200, "5.00"), Get("SCOrderController", "method=GetPointsTotalOfOrderDetails&orderID=" + order));
        }

        [Fact]
        public void SCOrder_GetPantsStickerTotalOfOrderDetails()
        {
            string order = NewOrder(Guid.NewGuid(), "B", "PAY", 170, "P0000000001 G S 100 0", "P0000000002 T S 0 30", "P0000000003 G R 40 5");
            OrderDS ds = EShopHandlerTests.Xml<OrderDS>(Get("SCOrderController", "method=GetDSOrder&orderID=" + order).Text);
            // This takes the order's XML (not a DiffGram), and only the T line's 30 points count.
            Assert.Equal((200, "30.00"), Get("SCOrderController", "method=GetPantsStickerTotalOfOrderDetails&orderDS=" + Uri.EscapeDataString(ds.GetXml())));
        }

        [Fact]
        public void SCOrder_GetAnalyzeOrderPrice()
        {
            string order = NewOrder(Guid.NewGuid(), "B", "PAY", 170, "P0000000001 G S 100 0", "P0000000002 T S 0 30", "P0000000003 G R 40 5");
            // The answer rewrites both passed-in values: sale lines give 100 + 0, and the return
            // line gives 40.
            Assert.Equal((200, "\nnewProductPrice=100.00\nreturnProductPrice=40.00"), Get("SCOrderController", "method=GetAnalyzeOrderPrice&newProductPrice=0&returnProductPrice=0&orderID=" + order));
        }

        [Fact]
        public void SCOrder_GetDSHistoryOrders()
        {
            Guid customer = Guid.NewGuid();
            string older = NewOrder(customer, "P", "PAY", 10, "P0000000001 G S 10 0"), newer = NewOrder(customer, "B", "PAY", 20, "P0000000001 G S 20 0");
            NewOrder(customer, "N", "PAY", 30, "P0000000001 G S 30 0");
            Sql("UPDATE OrderHeader SET CreateDateTime = NOW() - INTERVAL 1 DAY WHERE OrderID = @p0", older);
            OrderDS ds = EShopHandlerTests.Xml<OrderDS>(Get("SCOrderController", "market=CN&method=GetDSHistoryOrders&customer=" + customer).Text);
            // Newest first. The order with status N, though created last, must not come ahead of
            // these two.
            Assert.Equal(new[] { newer, older }, new[] { ds.OrderHeader[0].OrderID, ds.OrderHeader[1].OrderID });
        }

        [Fact]
        public void SCOrder_GetLastReceiverGUID()
        {
            Guid customer = Guid.NewGuid(), receiver = NewReceiver("示例路 1 号", "13800000000");
            string older = NewOrder(customer, "P", "PAY", 10, "P0000000001 G S 10 0");
            NewOrder(customer, "B", "PAY", 20, "P0000000001 G S 20 0");
            Sql("UPDATE OrderHeader SET CreateDateTime = NOW() - INTERVAL 1 DAY, GoodsReceiverGUID = @p1 WHERE OrderID = @p0", older, receiver);
            // The older order's receiver is returned, because the newer order's receiver is
            // Guid.Empty. A customer with no orders gets Guid.Empty.
            Assert.Equal((200, receiver.ToString()), Get("SCOrderController", "market=CN&method=GetLastReceiverGUID&customer=" + customer));
            Assert.Equal((200, Guid.Empty.ToString()), Get("SCOrderController", "market=CN&method=GetLastReceiverGUID&customer=" + Guid.NewGuid()));
        }

        [Fact]
        public void SCOrder_IsFirstOrder()
        {
            Guid customer = Guid.NewGuid();
            NewOrder(customer, "B", "PAY", 20, "P0000000001 G S 20 0");
            // The customer has exactly one order.
            Assert.Equal((200, "True"), Get("SCOrderController", "method=IsFirstOrder&customer=" + customer));
        }

        [Fact]
        public void SCOrder_Save()
        {
            string order = NewOrder(Guid.NewGuid(), "B", "PAY", 10, "P0000000001 G S 10 0");
            OrderDS ds = EShopHandlerTests.Xml<OrderDS>(Get("SCOrderController", "method=GetDSOrder&orderID=" + order).Text);
            // This marks the rows read from the answer as unchanged, so the DiffGram carries only
            // the gift message as a modification. Without it, every row would go to Save as added.
            ds.AcceptChanges();
            ds.OrderHeader[0].GiftMessage = "生日快乐";
            Assert.Equal(200, Get("SCOrderController", "method=Save&order=" + Diff(ds)).Status);
            Assert.Equal("生日快乐", Sql("SELECT GiftMessage FROM OrderHeader WHERE OrderID = @p0", order));
        }

        [Fact]
        public void SCOrder_SaveOrderProperty()
        {
            string order = NewOrder(Guid.NewGuid(), "B", "PAY", 10, "P0000000001 G S 10 0");
            Assert.Equal(200, Get("SCOrderController", "method=SaveOrderProperty&orderID=" + order + "&propertyKey=CFROM&value=WEB").Status);
            Assert.Equal("WEB", Sql("SELECT Value FROM OrderProperty WHERE OrderID = @p0 AND `Key` = 'CFROM'", order));
        }

        [Fact]
        public void SCOrder_CancelOrder()
        {
            Guid customer = Guid.NewGuid();
            string order = NewOrder(customer, "B", "PAY", 10, "P0000000001 G S 10 0");
            OrderDS ds = EShopHandlerTests.Xml<OrderDS>(Get("SCOrderController", "method=GetDSOrder&orderID=" + order).Text);
            // This marks every row unchanged, so the DiffGram sends the order as it stands in the
            // database.
            ds.AcceptChanges();
            Assert.Equal(200, Get("SCOrderController", "market=CN&method=CancelOrder&customer=" + customer + "&order=" + Diff(ds)).Status);
            // A cancelled order has status X.
            Assert.Equal("X", Sql("SELECT Status FROM OrderHeader WHERE OrderID = @p0", order));
        }

        [Fact]
        public void SCOrder_RemoveCache()
        {
            string order = NewOrder(Guid.NewGuid(), "B", "PAY", 10, "P0000000001 G S 10 0");
            OrderDS ds = EShopHandlerTests.Xml<OrderDS>(Get("SCOrderController", "method=GetDSOrder&orderID=" + order).Text);
            Assert.Equal(200, Get("SCOrderController", "method=RemoveCache&order=" + Uri.EscapeDataString(ds.GetXml())).Status);
        }

        [Fact]
        public void SCOrder_OrderProcessLog()
        {
            string order = NewOrder(Guid.NewGuid(), "B", "PAY", 10, "P0000000001 G S 10 0");
            Assert.Equal(200, Get("SCOrderController", "market=CN&method=OrderProcessLog&orderID=" + order + "&content=取消").Status);
            // Exactly one log row is written for the call.
            Assert.Equal(1L, Sql("SELECT COUNT(*) FROM ProcessLog WHERE OrderID = @p0", order));
        }

        [Fact]
        public void SCOrder_GetOptions()
        {
            string pay = Id("Z", 6);
            Sql("INSERT INTO PayMethod (PayMethodID, Name, Sort, Cancel, PaymentBit) VALUES (@p0, '货到付款', 1, 'N', 1)", pay);
            // The order manager caches pay methods, so the new one needs this eviction to show.
            Evict("OrderManager");
            Assert.Contains(EShopHandlerTests.Xml<OrderDS>(Get("SCOrderController", "market=CN&method=GetOptions").Text).PayMethod, r => r.PayMethodID == pay);
        }

        [Fact]
        public void SCOrder_GetPayMethodName()
        {
            string pay = Id("Z", 6);
            Sql("INSERT INTO PayMethod (PayMethodID, Name, Sort, Cancel, PaymentBit) VALUES (@p0, '货到付款', 1, 'N', 1)", pay);
            Evict("OrderManager");
            Assert.Equal((200, "货到付款"), Get("SCOrderController", "market=CN&method=GetPayMethodName&payMethod=" + pay));
        }

        [Fact]
        public void SCOrder_GetBackOrderTypeName()
        {
            string lang = Id("L", 6);
            Sql("INSERT INTO LanguageResources (LanguageID, ResourceKey, Value) VALUES (@p0, 'CheckOut_PreSaleOption1024', '预售')", lang);
            // Language resources are cached, so this eviction lets the new key be read.
            Evict("LanguageResourceManager");
            Assert.Equal((200, "预售"), Get("SCOrderController", "lang=" + lang + "&method=GetBackOrderTypeName&backOrderType=1024"));
            // A back-order type with no resource gives an empty string, not an error.
            Assert.Equal((200, ""), Get("SCOrderController", "lang=" + lang + "&method=GetBackOrderTypeName&backOrderType=9"));
        }

        [Fact]
        public void SCOrder_GetUseBirthDayDiscountName()
        {
            string lang = Id("L", 6);
            Sql("INSERT INTO LanguageResources (LanguageID, ResourceKey, Value) VALUES (@p0, 'CheckOut_UseBirthDayDiscount', '用生日折扣')", lang);
            Evict("LanguageResourceManager");
            Assert.Equal((200, "用生日折扣"), Get("SCOrderController", "lang=" + lang + "&method=GetUseBirthDayDiscountName&use=true"));
        }

        [Fact]
        public void SCOrder_GetDefaultPayMethodID()
        {
            Assert.Equal((200, "GAL"), Get("SCOrderController", "market=CN&method=GetDefaultPayMethodID&customer=" + Guid.NewGuid()));
        }

        [Fact]
        public void SCOrder_GetLastPaymethodID()
        {
            Assert.Equal((200, "PAY"), Get("SCOrderController", "market=HK&method=GetLastPaymethodID"));
        }

        [Fact]
        public void SCOrder_MaxPointsCanBeUse()
        {
            string market = NewMarket(), order = NewOrder(Guid.NewGuid(), "B", "PAY", 250, "P0000000001 G S 150 0", "P0000000002 G S 170 0 E");
            // At the market's rate of 10 points a unit, 1500 points is 150, the amount of the
            // first line.
            Assert.Equal((200, "1500.000000"), Get("SCOrderController", "market=" + market + "&method=MaxPointsCanBeUse&orderID=" + order));
        }

        [Fact]
        public void SCOrder_MaxEMoneyCanBeUse()
        {
            string market = NewMarket(), order = NewOrder(Guid.NewGuid(), "B", "PAY", 250, "P0000000001 G S 150 0", "P0000000002 G S 170 0 E");
            string gift = NewOrder(Guid.NewGuid(), "B", "PAY", 250, "P0000000001 X S 150 0");
            // 20.00 is the market's EMoneyCanUse of 20 for an order of at least 100. An order
            // whose only line is of type X gets 0.00.
            Assert.Equal((200, "20.00"), Get("SCOrderController", "market=" + market + "&method=MaxEMoneyCanBeUse&orderID=" + order));
            Assert.Equal((200, "0.00"), Get("SCOrderController", "market=" + market + "&method=MaxEMoneyCanBeUse&orderID=" + gift));
        }

        [Fact]
        public void SCOrder_PointsToMoneyExchangeRate()
        {
            Assert.Equal((200, "10.0000"), Get("SCOrderController", "market=" + NewMarket() + "&method=PointsToMoneyExchangeRate"));
        }

        [Fact]
        public void SCOrder_GetReceiverName()
        {
            Guid receiver = NewReceiver("示例路 1 号", "13800000000");
            Evict("AddressLogicManager");
            // The empty MiddleName leaves two spaces between the first and the last name. An
            // unknown receiver gives an empty string.
            Assert.Equal((200, "上海 上海市 黄浦区 张  三 示例路 1 号 13800000000"), Get("SCOrderController", "market=CN&method=GetReceiverName&receiverGuid=" + receiver));
            Assert.Equal((200, ""), Get("SCOrderController", "method=GetReceiverName&receiverGuid=" + Guid.NewGuid()));
        }

        [Fact]
        public void SCOrder_FillReceiverInfo()
        {
            Guid receiver = NewReceiver("示例路 1 号", "13800000000");
            Evict("AddressLogicManager");
            var answer = Get("SCOrderController", "method=FillReceiverInfo&receiverGuid=" + receiver + "&receiverName=&receiverMobile=&receiverCountry=&receiverProvince=&receiverCity=&address=&zipCode=");
            // Empty out-values are filled from the receiver's contact, address and places.
            Assert.Contains("receiverMobile=13800000000\nreceiverCountry=中国\nreceiverProvince=上海\nreceiverCity=上海市\naddress=示例路 1 号\nzipCode=200001", answer.Text);
        }

        [Fact]
        public void SCOrder_GetReceiverAddress()
        {
            Guid receiver = NewReceiver("示例路 1 号", "13800000000");
            Evict("AddressLogicManager");
            Assert.EndsWith("示例路 1 号", Get("SCOrderController", "method=GetReceiverAddress&receiverGuid=" + receiver).Text);
        }

        [Fact]
        public void SCOrder_GetOnlinePaymentGateWayScript()
        {
            string order = NewOrder(Guid.NewGuid(), "B", "PAY", 99, "P0000000001 G S 99 0"), free = NewOrder(Guid.NewGuid(), "B", "PAY", 0);
            Assert.Equal((200, "\nonClickScript=window.location.href = '../Paypal/expresscheckout.aspx?OrderID=" + order + "';"),
                Get("SCOrderController", "method=GetOnlinePaymentGateWayScript&onClickScript=&orderID=" + order));
            // An order with a bill of 0 and no lines clears the script, even one that was passed
            // in.
            Assert.Equal((200, "\nonClickScript="), Get("SCOrderController", "method=GetOnlinePaymentGateWayScript&onClickScript=x&orderID=" + free));
        }

        [Fact]
        public void SCOrder_PingAnSign()
        {
            // signed with the stand-in certificate (stubs/PingAn/install-certificate.sh) that the code finds in the machine's CA store
            var store = new System.Security.Cryptography.X509Certificates.X509Store(System.Security.Cryptography.X509Certificates.StoreName.CertificateAuthority, System.Security.Cryptography.X509Certificates.StoreLocation.LocalMachine);
            // OpenExistingOnly throws if the machine has no such store, and the Find below throws
            // on [0] when no certificate matches. Either one means the certificate is not
            // installed.
            store.Open(System.Security.Cryptography.X509Certificates.OpenFlags.OpenExistingOnly);
            var key = (System.Security.Cryptography.RSA)store.Certificates.Find(System.Security.Cryptography.X509Certificates.X509FindType.FindBySubjectName, "EXV_GROUP_EAI_B2B_ZDL_100", false)[0].PublicKey.Key;
            var answer = Get("SCOrderController", "method=PingAnSign&str=OrderId=1");
            // The answer is a hex string, two characters per byte. An odd length would drop the
            // last character.
            byte[] signature = Enumerable.Range(0, answer.Text.Length / 2).Select(i => Convert.ToByte(answer.Text.Substring(i * 2, 2), 16)).ToArray();
            // The bytes are checked as Encoding.Default gives them, with SHA-1 and PKCS #1 v1.5
            // padding. The text must be encoded the same way it was signed.
            Assert.True(key.VerifyData(Encoding.Default.GetBytes("OrderId=1"), signature, System.Security.Cryptography.HashAlgorithmName.SHA1, System.Security.Cryptography.RSASignaturePadding.Pkcs1));
            string order = NewOrder(Guid.NewGuid(), "B", "PAN", 99, "P0000000001 G S 99 0");
            // An order paid by PAN gets the signature in its payment script as well.
            Assert.Contains("&paSignature=", Get("SCOrderController", "method=GetOnlinePaymentGateWayScript&onClickScript=&orderID=" + order).Text);
        }

        [Fact]
        public void SCOrder_Jetco()
        {
            string order = NewOrder(Guid.NewGuid(), "B", "PAY", 99, "P0000000001 G S 99 0");
            OrderDS ds = EShopHandlerTests.Xml<OrderDS>(Get("SCOrderController", "method=GetDSOrder&orderID=" + order).Text);
            Assert.Equal((200, "\nonClickScript=window.location.href = '../JETCO/JetcoOrder.aspx?OrderID=" + order + "';"),
                Get("SCOrderController", "method=Jetco&onClickScript=&orderDS=" + Uri.EscapeDataString(ds.GetXml())));
        }

        [Fact]
        public void SCOrder_DecryptMsg()
        {
            // The listener must run for the whole call, because the handler asks the service over
            // HTTP.
            using (PaymentStandIn())
                Assert.Equal((200, "-1\nresult="), Get("SCOrderController", "method=DecryptMsg&encodeMsg=E&signMsg=S&result="));
        }

        [Fact]
        public void SCOrder_PingAnPointsQuery()
        {
            using (PaymentStandIn())
            {
                var answer = Get("SCOrderController", "method=PingAnPointsQuery&pingAnMemberID=PA1&pointsLeft=0&amountLeft=0&errorCode=&errorMessage=");
                // The service refuses, so the points and amount stay 0 and its error code and
                // message are passed through.
                Assert.Equal((200, "\npointsLeft=0\namountLeft=0\nerrorCode=REFUSED\nerrorMessage=stand-in: no points, payment refused"), answer);
            }
        }

        [Fact]
        public void SCOrder_GetLinkFromOrders()
        {
            Guid customer = Guid.NewGuid();
            int simpleID = new Random().Next(1000000, int.MaxValue);
            Sql("INSERT INTO CustomerInEshop (CustomerGUID, SimplyID) VALUES (@p0, @p1)", customer, simpleID);
            string linked = NewOrder(Guid.NewGuid(), "B", "PAY", 10, "P0000000001 G S 10 0");
            // An order counts as linked from a customer when OrderCameForm is "PROMO" followed by
            // that customer's SimplyID.
            Sql("UPDATE OrderHeader SET OrderCameForm = @p1 WHERE OrderID = @p0", linked, "PROMO" + simpleID);
            Evict("CustomerLogicManager");
            OrderDS ds = EShopHandlerTests.Xml<OrderDS>(Get("SCOrderController", "market=CN&method=GetLinkFromOrders&customer=" + customer).Text);
            Assert.Equal(linked, ds.OrderHeader[0].OrderID);
            // Only the linked order is returned, not other customers' orders.
            Assert.Equal(1, ds.OrderHeader.Count);
        }

        [Fact]
        public void SCOrder_IsMerchants()
        {
            string style = Id("S", 10);
            Sql("INSERT INTO Price (StyleID, MarketID, UserLevelID, CurPrice, Promotion) VALUES (@p0, 'CN', '', 100, 1)", style);
            Sql("INSERT INTO ProductOnhand VALUES ('CN', @p0, 'C1', 'S1', 3)", style);
            // The product categories are rebuilt after the inserts, so the new style is included.
            ProductManager.RefreshAllProductCategory();
            Assert.Equal((200, "True"), Get("SCOrderController", "market=CN&method=IsMerchants&styleID=" + style));
        }

        [Fact]
        public void SCOrder_byte2hex()
        {
            // Each byte becomes two uppercase hex digits, and a leading zero is kept.
            Assert.Equal((200, "01FF"), Get("SCOrderController", "method=byte2hex&b=1,255"));
        }

        [Fact]
        public void SCOrder_Hex2byte()
        {
            Assert.Equal((200, "1\n255"), Get("SCOrderController", "method=Hex2byte&hex=01FF"));
            // A hex string of odd length fails with status 500.
            Assert.Equal(500, Get("SCOrderController", "method=Hex2byte&hex=1").Status);
        }

        /// <summary>A cart of 2 shirts (100) and a premium cap (30), beside another machine's cart in the same market.</summary>
        private static (string Market, Guid Machine) ShirtAndCapCart()
        {
            string market = NewMarket(), shirt = NewProduct(market, 100, 5), cap = NewProduct(market, 30, 5);
            Guid machine = Guid.NewGuid();
            CartLine(machine, market, 1, shirt, "G", 2);
            CartLine(machine, market, 2, cap, "P", 1);
            CartLine(Guid.NewGuid(), market, 1, cap, "G", 1);
            return (market, machine);
        }

        [Fact]
        public void SCShoppingCart_ShoppingCart()
        {
            var (market, machine) = ShirtAndCapCart();
            Assert.Equal(2, EShopHandlerTests.Xml<ShoppingCartDS>(Get("SCShoppingCartController", "market=" + market + "&init.machineGUID=" + machine + "&method=ShoppingCart").Text).ShoppingCart.Count);
        }

        [Fact]
        public void SCShoppingCart_GetShoppingCartWithBirthDayDiscount()
        {
            var (market, machine) = ShirtAndCapCart();
            Assert.Equal(2, EShopHandlerTests.Xml<ShoppingCartDS>(Get("SCShoppingCartController", "market=" + market + "&init.machineGUID=" + machine + "&method=GetShoppingCartWithBirthDayDiscount&useBirthDayDiscount=false").Text).ShoppingCart.Count);
        }

        [Fact]
        public void SCShoppingCart_GetQtyInShoppingCart()
        {
            var (market, machine) = ShirtAndCapCart();
            // The quantity counts the premium line too: 2 + 1 = 3.
            Assert.Equal((200, "3"), Get("SCShoppingCartController", "market=" + market + "&init.machineGUID=" + machine + "&method=GetQtyInShoppingCart"));
        }

        [Fact]
        public void SCShoppingCart_GetAmountInShoppingCart()
        {
            string market = NewMarket(), shirt = NewProduct(market, 100, 5), cap = NewProduct(market, 30, 5);
            Guid machine = Guid.NewGuid(), other = Guid.NewGuid();
            CartLine(machine, market, 1, shirt, "G", 2);
            CartLine(machine, market, 2, cap, "P", 1);
            CartLine(other, market, 1, cap, "G", 1);
            string order = NewOrder(Guid.NewGuid(), "P", "PAY", 0, shirt + " G S 160 0");
            Sql("UPDATE OrderDetail SET FinialPrice = 80 WHERE OrderID = @p0", order);
            string cart = "controller=SCShoppingCartController&market=" + market + "&init.machineGUID=" + machine + "&method=";

            // Only the G line counts (2 × 100). The premium cap at 30 is left out, as is the other
            // machine's cart.
            Assert.Equal((200, "200.00"), EShopHandlerTests.Get(cart + "GetAmountInShoppingCart"));
            // TempShoppingCartGuid switches to another machine's cart: its single cap comes to 30.
            Assert.Equal((200, "30.00"), EShopHandlerTests.Get(cart + "GetAmountInShoppingCart&TempShoppingCartGuid=" + other));
            // The exchange order's line has FinialPrice 80 for this shirt. The expected 160 is 2 ×
            // 80, not the cart's 2 × 100.
            Assert.Equal((200, "160.00"), EShopHandlerTests.Get(cart + "GetAmountInShoppingCart&TempShoppingCartGuid=" + machine + "&exchangeOrderID=" + order));
            Assert.Equal((200, "200.00"), EShopHandlerTests.Get(cart + "GetAmountInShoppingCart&paymethodID=PAY"));
        }

        [Fact]
        public void SCShoppingCart_AmountSubTotal()
        {
            var (market, machine) = ShirtAndCapCart();
            // Unlike GetAmountInShoppingCart, this includes the premium: 2 × 100 + 30 = 230.
            Assert.Equal((200, "230.00"), Get("SCShoppingCartController", "market=" + market + "&init.machineGUID=" + machine + "&method=AmountSubTotal"));
        }

        [Fact]
        public void SCShoppingCart_GetFinialAmountSubTotal()
        {
            var (market, machine) = ShirtAndCapCart();
            string cart = "controller=SCShoppingCartController&market=" + market + "&init.machineGUID=" + machine + "&method=";
            Assert.Equal((200, "200.00"), EShopHandlerTests.Get(cart + "GetFinialAmountSubTotal&customerGuid=" + Guid.Empty + "&useBirthDayDiscount=true&payMethodID=GAL"));
            Assert.Equal((200, "200.00"), EShopHandlerTests.Get(cart + "GetFinialAmountSubTotal&customerGuid=" + Guid.Empty));
        }

        /// <summary>A cart of 2 pants stickers (40 points each), a WWS-points product (25) and a premium; the gift is the premium.</summary>
        private static (string Market, Guid Machine, string Gift) PointsCart()
        {
            string market = NewMarket(), sticker = NewProduct(market, 0, 5, 40), wws = NewProduct(market, 0, 5, 25), gift = NewProduct(market, 50, 5);
            Guid machine = Guid.NewGuid();
            CartLine(machine, market, 1, sticker, "T", 2);
            CartLine(machine, market, 2, wws, "C", 1);
            CartLine(machine, market, 3, gift, "P", 1);
            return (market, machine, gift);
        }

        [Fact]
        public void SCShoppingCart_PointsSubTotal()
        {
            var (market, machine, gift) = PointsCart();
            // 2 stickers × 40 + 25 WWS points = 105. The premium has a money price and no points.
            Assert.Equal((200, "105"), Get("SCShoppingCartController", "market=" + market + "&init.machineGUID=" + machine + "&method=PointsSubTotal"));
        }

        [Fact]
        public void SCShoppingCart_PantsStickerSubTotal()
        {
            var (market, machine, gift) = PointsCart();
            Assert.Equal((200, "80"), Get("SCShoppingCartController", "market=" + market + "&init.machineGUID=" + machine + "&method=PantsStickerSubTotal"));
        }

        [Fact]
        public void SCShoppingCart_WWSPointsSubTotal()
        {
            var (market, machine, gift) = PointsCart();
            Assert.Equal((200, "25"), Get("SCShoppingCartController", "market=" + market + "&init.machineGUID=" + machine + "&method=WWSPointsSubTotal"));
        }

        [Fact]
        public void SCShoppingCart_GetPremiumsInShoppingCart()
        {
            var (market, machine, gift) = PointsCart();
            Assert.Contains("ProductID=" + gift, Get("SCShoppingCartController", "market=" + market + "&init.machineGUID=" + machine + "&method=GetPremiumsInShoppingCart&TempShoppingCartGuid=" + Guid.Empty).Text);
        }

        [Fact]
        public void SCShoppingCart_AddSaleItem()
        {
            string market = NewMarket(), shirt = NewProduct(market, 100, 5);
            Guid machine = Guid.NewGuid();
            string cart = "controller=SCShoppingCartController&market=" + market + "&init.machineGUID=" + machine + "&method=";
            EShopHandlerTests.Get(cart + "AddSaleItem&productID=" + shirt + "&qty=1&type=G");
            EShopHandlerTests.Get(cart + "AddSaleItem&productID=" + shirt + "&qty=2&type=G&shipTo=ME");
            EShopHandlerTests.Get(cart + "AddSaleItem&productID=&qty=2&type=G");
            // The two adds of the same product and type merge into sequence 1 with a quantity of 1
            // + 2 = 3. The add with an empty productID adds no row. The trailing space is the
            // empty PromationID.
            Assert.Equal("1 " + shirt + " G 3 ", string.Join(",", Sql("SELECT GROUP_CONCAT(CONCAT(Sequence, ' ', ProductID, ' ', Type, ' ', Qty, ' ', IFNULL(PromationID, '')) ORDER BY Sequence) FROM ShoppingCart WHERE MachineGUID = @p0", machine)));
        }

        [Fact]
        public void SCShoppingCart_AddTogetherItem()
        {
            string market = NewMarket(), shirt = NewProduct(market, 100, 5), cap = NewProduct(market, 30, 5);
            Guid machine = Guid.NewGuid();
            CartLine(machine, market, 1, shirt, "G", 3);
            // refstyl is the shirt's 11-character style.
            Get("SCShoppingCartController", "market=" + market + "&init.machineGUID=" + machine + "&method=AddTogetherItem&productID=" + cap + "&refstyl=" + shirt.Substring(0, 11) + "&qty=1&type=G");
            // The item added "together" gets the next sequence and a PromationID of "T-" plus the
            // 11-character style of the shirt it goes with.
            Assert.Equal("1 " + shirt + " G 3 ,2 " + cap + " G 1 T-" + shirt.Substring(0, 11), string.Join(",", Sql("SELECT GROUP_CONCAT(CONCAT(Sequence, ' ', ProductID, ' ', Type, ' ', Qty, ' ', IFNULL(PromationID, '')) ORDER BY Sequence) FROM ShoppingCart WHERE MachineGUID = @p0", machine)));
        }

        [Fact]
        public void SCShoppingCart_SwitchItem()
        {
            string market = NewMarket(), shirt = NewProduct(market, 100, 5), cap = NewProduct(market, 30, 5);
            Guid machine = Guid.NewGuid();
            CartLine(machine, market, 1, shirt, "G", 3);
            Get("SCShoppingCartController", "market=" + market + "&init.machineGUID=" + machine + "&method=SwitchItem&NewSKU=" + cap + "&OldSKU=" + shirt + "&type=G&sequence=1&qty=2");
            // The line keeps sequence 1, but it takes the new SKU and the new quantity.
            Assert.Equal("1 " + cap + " G 2 ", string.Join(",", Sql("SELECT GROUP_CONCAT(CONCAT(Sequence, ' ', ProductID, ' ', Type, ' ', Qty, ' ', IFNULL(PromationID, '')) ORDER BY Sequence) FROM ShoppingCart WHERE MachineGUID = @p0", machine)));
        }

        [Fact]
        public void SCShoppingCart_RemoveItem()
        {
            string market = NewMarket(), cap = NewProduct(market, 30, 5);
            Guid machine = Guid.NewGuid();
            CartLine(machine, market, 1, cap, "G", 2);
            CartLine(machine, market, 2, cap, "G", 1);
            Get("SCShoppingCartController", "market=" + market + "&init.machineGUID=" + machine + "&method=RemoveItem&sequence=2&productID=" + cap + "&type=G");
            // Only sequence 2 goes, though both lines share the product and the type.
            Assert.Equal("1 " + cap + " G 2 ", string.Join(",", Sql("SELECT GROUP_CONCAT(CONCAT(Sequence, ' ', ProductID, ' ', Type, ' ', Qty, ' ', IFNULL(PromationID, '')) ORDER BY Sequence) FROM ShoppingCart WHERE MachineGUID = @p0", machine)));
        }

        [Fact]
        public void SCShoppingCart_SubmitShoppingCartChange()
        {
            string market = NewMarket(), cap = NewProduct(market, 30, 5);
            Guid machine = Guid.NewGuid();
            CartLine(machine, market, 1, cap, "G", 2);
            Get("SCShoppingCartController", "market=" + market + "&init.machineGUID=" + machine + "&method=SubmitShoppingCartChange");
            Assert.Equal("1 " + cap + " G 2 ", string.Join(",", Sql("SELECT GROUP_CONCAT(CONCAT(Sequence, ' ', ProductID, ' ', Type, ' ', Qty, ' ', IFNULL(PromationID, '')) ORDER BY Sequence) FROM ShoppingCart WHERE MachineGUID = @p0", machine)));
        }

        [Fact]
        public void SCShoppingCart_RemoveAll()
        {
            string market = NewMarket(), cap = NewProduct(market, 30, 5);
            Guid machine = Guid.NewGuid();
            CartLine(machine, market, 1, cap, "G", 2);
            Get("SCShoppingCartController", "market=" + market + "&init.machineGUID=" + machine + "&method=RemoveAll");
            Assert.Equal("", string.Join(",", Sql("SELECT GROUP_CONCAT(CONCAT(Sequence, ' ', ProductID, ' ', Type, ' ', Qty, ' ', IFNULL(PromationID, '')) ORDER BY Sequence) FROM ShoppingCart WHERE MachineGUID = @p0", machine)));
        }

        [Fact]
        public void SCShoppingCart_GetShoppingCartCheckResult()
        {
            string shirt = NewProduct("CN", 100, 1);
            Guid machine = Guid.NewGuid();
            CartLine(machine, "CN", 1, shirt, "G", 1);
            Assert.Equal((200, "0"), Get("SCShoppingCartController", "market=CN&init.machineGUID=" + machine + "&method=GetShoppingCartCheckResult&customerGuid=" + Guid.Empty));
            Sql("UPDATE ShoppingCart SET Qty = 2 WHERE MachineGUID = @p0", machine);
            // On hand is 1, so a quantity of 1 checks as 0 and a quantity of 2 as 1.
            Assert.Equal((200, "1"), Get("SCShoppingCartController", "market=CN&init.machineGUID=" + machine + "&method=GetShoppingCartCheckResult&customerGuid=" + Guid.Empty));
        }

        [Fact]
        public void SCShoppingCart_GetFreeShippingAmount()
        {
            string market = NewMarket();
            Guid machine = Guid.NewGuid();
            int province = new Random().Next(1000000, int.MaxValue);
            Sql("INSERT INTO City VALUES (@p0, @p0, '示例市')", province);
            Sql("INSERT INTO ShippingCost (ProvinceID, ProviderID, RetailOrWholeSale, BelowAmount) VALUES (@p0, 1, 'R', 199), (@p0, 2, 'R', 299)", province);
            Evict("AddressLogicManager");
            // Of the two providers' free-shipping thresholds (199 and 299), the lower one is
            // returned. A city id of -1 gives 238, which is formatted without decimals.
            Assert.Equal((200, "199.00"), Get("SCShoppingCartController", "market=" + market + "&init.machineGUID=" + machine + "&method=GetFreeShippingAmount&browsingCityID=" + province));
            Assert.Equal((200, "238"), Get("SCShoppingCartController", "market=" + market + "&init.machineGUID=" + machine + "&method=GetFreeShippingAmount&browsingCityID=-1"));
        }

        [Fact]
        public void FormShoppingBag_GetSubTotal()
        {
            string market = NewMarket(), shirt = NewProduct(market, 100, 5), cap = NewProduct(market, 30, 5);
            Guid machine = Guid.NewGuid();
            CartLine(machine, market, 1, shirt, "G", 2);
            CartLine(machine, market, 2, cap, "P", 1);
            var row = EShopHandlerTests.Xml<Tiger.EShop.Controller.NormalController.FormShoppingBagSubTotalDS>(Get("FormShoppingBagController", "market=" + market + "&init.machineGUID=" + machine + "&method=GetSubTotal").Text).ShoppingBagSubTotal[0];
            Assert.Equal(("000", "普通", 10), (row.Level, row.LevelDescription, row.Discont));
            // 200 is the two shirts without the premium cap. The level's 10 % saves 20, which
            // leaves 180.
            Assert.Equal((200m, 200m, 20m, 180m), (row.SubTotalAmount, row.NormalAmount, row.CanSave, row.FinalAmount));
        }

        [Fact]
        public void FormShoppingBag_GetLastProduct()
        {
            string market = NewMarket(), shirt = NewProduct(market, 100, 5), cap = NewProduct(market, 30, 5);
            Guid machine = Guid.NewGuid();
            CartLine(machine, market, 1, shirt, "G", 2);
            CartLine(machine, market, 2, cap, "P", 1);
            string cart = Get("SCShoppingCartController", "market=" + market + "&init.machineGUID=" + machine + "&method=ShoppingCart").Text;
            ProductDS product = EShopHandlerTests.Xml<ProductDS>(Get("FormShoppingBagController", "market=" + market + "&init.machineGUID=" + machine + "&method=GetLastProduct&shoppingCart=" + Uri.EscapeDataString(cart)).Text);
            // The G shirt is returned, not the premium cap, though the cap has the later sequence.
            Assert.Equal(shirt, product.ProductSkun[0].ProductID);
        }

        [Fact]
        public void FormShoppingBag_GetSCExtentedProperty()
        {
            string market = NewMarket();
            Guid machine = Guid.NewGuid();
            Sql("INSERT INTO PromotionCodeInShoppingCart VALUES (@p0, @p1, 'GIO', 'CODE1', NOW())", machine, market);
            string bag = "controller=FormShoppingBagController&market=" + market + "&init.machineGUID=" + machine + "&method=";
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
            // The value is even, from 2^21 up to 2^30 − 2, so it fits an int and never shares the
            // value-1 bit that other pay methods here use as PaymentBit. Giving it to the level as
            // both DefaultPayment and Payments makes this pay method the only one the level
            // allows.
            int bit = new Random().Next(1 << 20, 1 << 29) * 2;
            // ChargeCost 5 applies only below RetailCharge 500, so GetPaymentFee gives 5.00 for
            // this cart and 0 once goodsFinialAmount is 600.
            Sql("INSERT INTO PayMethod (PayMethodID, Name, Sort, Cancel, PaymentBit, ChargeCost, RetailCharge) VALUES (@p0, '支付', 1, 'N', @p1, 5, 500)", pay, bit);
            Sql("UPDATE Level SET DefaultPayment = @p1, Payments = @p1 WHERE MarketID = @p0", market, bit);
            Sql("INSERT INTO ExpressProvider VALUES (@p0, @p1, '快递', 1)", provider, market);
            // The shipping is 10 plus 5 % of the goods before the level discount: 10 + 0.05 × 200
            // = 20, which GenNewSuggestOrder returns as InputingShippingCost 20.0000.
            Sql("INSERT INTO ShippingCost VALUES (1, @p0, 'R', 10, 0.05, 0, 0, @p1, '')", provider, market);
            Evict("OrderManager");
            return (market, customer, machine, pay, shirt);
        }

        /// <summary>The value of one "name=value" line of an answer.</summary>
        private static string Line(string text, string name)
        {
            // Array.Find returns null when no line starts with the name, and then Substring
            // throws. The name must be in the answer.
            return Array.Find(text.Split('\n'), l => l.StartsWith(name + "=")).Substring(name.Length + 1);
        }


        [Fact]
        public void FormCheckOut_GetDefaultOrderFormOption()
        {
            var c = NewCheckout();
            string option = Get("FormCheckOutController", "market=" + c.Market + "&customer=" + c.Customer + "&init.machineGUID=" + c.Machine + "&method=GetDefaultOrderFormOption").Text;
            // A customer with no history gets the level's pay method, back-order type 2048 and no
            // cash balance.
            Assert.Equal((c.Pay, "2048", "False"), (Line(option, "SuggestPaymethoID"), Line(option, "SuggestBackOrderType"), Line(option, "SuggestUseCashBalance")));
        }

        [Fact]
        public void FormCheckOut_GenNewSuggestOrder()
        {
            var c = NewCheckout();
            string option = Get("FormCheckOutController", "market=" + c.Market + "&customer=" + c.Customer + "&init.machineGUID=" + c.Machine + "&method=GenNewSuggestOrder").Text;
            // 180.00 is 2 × 100 less the level's 10 %.
            Assert.Equal(("180.00", "20.0000", c.Pay), (Line(option, "InputingGoodsAmount"), Line(option, "InputingShippingCost"), Line(option, "InputingPaymethodID")));
        }

        [Fact]
        public void FormCheckOut_GetGoodsAmount()
        {
            var c = NewCheckout();
            string co = "controller=FormCheckOutController&market=" + c.Market + "&customer=" + c.Customer + "&init.machineGUID=" + c.Machine + "&method=";
            string order = Line(EShopHandlerTests.Get(co + "GenNewSuggestOrder").Text, "InputingOrderID");
            Assert.Equal((200, "180.00"), EShopHandlerTests.Get(co + "GetGoodsAmount&orderID=" + order));
        }

        [Fact]
        public void FormCheckOut_GetTotalBillAmount()
        {
            var c = NewCheckout();
            string co = "controller=FormCheckOutController&market=" + c.Market + "&customer=" + c.Customer + "&init.machineGUID=" + c.Machine + "&method=";
            string order = Line(EShopHandlerTests.Get(co + "GenNewSuggestOrder").Text, "InputingOrderID");
            // 205.00 is the goods after the level's 10 % off (180), plus shipping 20, plus the
            // payment fee 5. An unknown order gives "0", with no decimals.
            Assert.Equal((200, "205.00"), EShopHandlerTests.Get(co + "GetTotalBillAmount&orderID=" + order));
            Assert.Equal((200, "0"), EShopHandlerTests.Get(co + "GetTotalBillAmount&orderID=NOSUCHORDER"));
        }

        [Fact]
        public void FormCheckOut_InputOrderOption()
        {
            var c = NewCheckout();
            string co = "controller=FormCheckOutController&market=" + c.Market + "&customer=" + c.Customer + "&init.machineGUID=" + c.Machine + "&method=";
            string order = Line(EShopHandlerTests.Get(co + "GenNewSuggestOrder").Text, "InputingOrderID");
            // Asking for 50 of e-money changes nothing: the answer allows 0.00 for this order, and
            // the bill stays at 205.00 with a CouponAmount of 0.00.
            string option = EShopHandlerTests.Get(co + "InputOrderOption&orderID=" + order + "&discount=10&useCashBalance=false&useBirthDayDiscount=false&payMethodID=" + c.Pay + "&backOrderType=1024&expressProviderID=-1&receiverGUID=" + Guid.Empty
                + "&remark=请包装&useEmoney=50&usePoints=0&usePointsForShippingFee=false&wwsApplicationForm=" + Guid.Empty + "&cameFrom=WEB&option=").Text;
            Assert.Equal(("0.00", "1024", "请包装"), (Line(option, "EMoneyCanBeUseInThisOrder"), Line(option, "InputingBackOrderType"), Line(option, "InputingRemark")));
            // The remark is stored as the GiftMessage.
            Assert.Equal("请包装 205.00 0.00", Sql("SELECT CONCAT(GiftMessage, ' ', BillTotalAmount, ' ', CouponAmount) FROM OrderHeader JOIN Bill USING (OrderID) WHERE OrderID = @p0", order));
        }

        [Fact]
        public void FormCheckOut_InputWholeSaleOrderOption()
        {
            var c = NewCheckout();
            string co = "controller=FormCheckOutController&market=" + c.Market + "&customer=" + c.Customer + "&init.machineGUID=" + c.Machine + "&method=";
            string order = Line(EShopHandlerTests.Get(co + "GenNewSuggestOrder").Text, "InputingOrderID");
            string option = EShopHandlerTests.Get(co + "InputWholeSaleOrderOption&orderID=" + order + "&discount=10&useCashBalance=false&useBirthDayDiscount=false&payMethodID=" + c.Pay + "&backOrderType=1024&expressProviderID=-1&receiverGUID=" + Guid.Empty
                + "&remark=请包装&useEmoney=50&usePoints=0&usePointsForShippingFee=false&wwsApplicationForm=" + Guid.Empty + "&cameFrom=WEB&option=").Text;
            Assert.Equal(order, Line(option, "InputingOrderID"));
        }

        [Fact]
        public void FormCheckOut_ShowWWSApplicationForm()
        {
            var c = NewCheckout();
            string co = "controller=FormCheckOutController&market=" + c.Market + "&customer=" + c.Customer + "&init.machineGUID=" + c.Machine + "&method=";
            string order = Line(EShopHandlerTests.Get(co + "GenNewSuggestOrder").Text, "InputingOrderID");
            Assert.Equal((200, "False"), EShopHandlerTests.Get(co + "ShowWWSApplicationForm&orderID=" + order));
        }

        [Fact]
        public void FormCheckOut_SetOrderCameForm()
        {
            var c = NewCheckout();
            string co = "controller=FormCheckOutController&market=" + c.Market + "&customer=" + c.Customer + "&init.machineGUID=" + c.Machine + "&method=";
            string order = Line(EShopHandlerTests.Get(co + "GenNewSuggestOrder").Text, "InputingOrderID");
            EShopHandlerTests.Get(co + "SetOrderCameForm&orderID=" + order + "&value=MAIL");
            Assert.Equal("MAIL", Sql("SELECT OrderCameForm FROM OrderHeader WHERE OrderID = @p0", order));
        }

        [Fact]
        public void FormCheckOut_ConfirmOrder()
        {
            var c = NewCheckout();
            string co = "controller=FormCheckOutController&market=" + c.Market + "&customer=" + c.Customer + "&init.machineGUID=" + c.Machine + "&method=";
            string order = Line(EShopHandlerTests.Get(co + "GenNewSuggestOrder").Text, "InputingOrderID");
            Assert.Equal(200, EShopHandlerTests.Get(co + "ConfirmOrder&orderID=" + order + "&linkForm=LINK&userEmailAddress=a@store.example&paymenttype=" + c.Pay + "&useBirthDayDiscount=false").Status);
            // Confirming sets status B, the e-mail address and the link form on the order.
            Assert.Equal("B a@store.example LINK", Sql("SELECT CONCAT(Status, ' ', UserEMail, ' ', OrderCameForm) FROM OrderHeader WHERE OrderID = @p0", order));
            // Confirming also empties the machine's cart.
            Assert.Equal(0L, Sql("SELECT COUNT(*) FROM ShoppingCart WHERE MachineGUID = @p0", c.Machine));
        }

        [Fact]
        public void FormCheckOut_GetPayMethods()
        {
            var c = NewCheckout();
            string co = "controller=FormCheckOutController&market=" + c.Market + "&customer=" + c.Customer + "&init.machineGUID=" + c.Machine + "&method=";
            string order = NewOrder(c.Customer, "N", c.Pay, 200, c.Shirt + " G S 200 0");
            Assert.Contains("PayMethodID=" + c.Pay, EShopHandlerTests.Get(co + "GetPayMethods").Text);
            Assert.Contains("PayMethodID=" + c.Pay, EShopHandlerTests.Get(co + "GetPayMethods&ismodifyPayMethod=true&orderID=" + order).Text);
        }

        [Fact]
        public void FormCheckOut_GetWholesalePayMethods()
        {
            var c = NewCheckout();
            string other = Id("Q", 6);
            Sql("INSERT INTO PayMethod (PayMethodID, Name, Sort, Cancel, PaymentBit) VALUES (@p0, '别的', 1, 'N', 1)", other);
            string text = Get("FormCheckOutController", "market=" + c.Market + "&customer=" + c.Customer + "&init.machineGUID=" + c.Machine + "&method=GetWholesalePayMethods").Text;
            // The other pay method has PaymentBit 1, which is not in this level's even Payments,
            // so it is left out.
            Assert.DoesNotContain("PayMethodID=" + other, text);
            Assert.Contains("PayMethodID=" + c.Pay, text);
        }

        [Fact]
        public void FormCheckOut_GetPaymentFee()
        {
            var c = NewCheckout();
            string co = "controller=FormCheckOutController&market=" + c.Market + "&customer=" + c.Customer + "&init.machineGUID=" + c.Machine + "&method=";
            Assert.Equal((200, "5.00"), EShopHandlerTests.Get(co + "GetPaymentFee&payMethodID=" + c.Pay + "&useBirthDayDiscount=false"));
            // At 600 of goods the fee is 0, because it applies only below 500.
            Assert.Equal((200, "0"), EShopHandlerTests.Get(co + "GetPaymentFee&payMethodID=" + c.Pay + "&customerGuid=" + c.Customer + "&goodsFinialAmount=600&customerType=Retail"));
        }

        [Fact]
        public void FormCheckOut_GetMaximumEMoney()
        {
            var c = NewCheckout();
            string order = NewOrder(c.Customer, "N", c.Pay, 200, c.Shirt + " G S 200 0");
            Assert.Equal((200, "0.00"), Get("FormCheckOutController", "market=" + c.Market + "&customer=" + c.Customer + "&init.machineGUID=" + c.Machine + "&method=GetMaximumEMoney&orderID=" + order));
        }

        [Fact]
        public void FormCheckOut_GetMaximumPoints()
        {
            var c = NewCheckout();
            string order = NewOrder(c.Customer, "N", c.Pay, 200, c.Shirt + " G S 200 0");
            Assert.Equal((200, "0.00"), Get("FormCheckOutController", "market=" + c.Market + "&customer=" + c.Customer + "&init.machineGUID=" + c.Machine + "&method=GetMaximumPoints&orderID=" + order));
        }

        [Fact]
        public void FormCheckOut_AvailablePoints()
        {
            var c = NewCheckout();
            string order = NewOrder(c.Customer, "N", c.Pay, 200, c.Shirt + " G S 200 0");
            Assert.Equal((200, "0.00"), Get("FormCheckOutController", "market=" + c.Market + "&customer=" + c.Customer + "&init.machineGUID=" + c.Machine + "&method=AvailablePoints&orderID=" + order));
        }

        [Fact]
        public void FormCheckOut_GetLastAddressbook()
        {
            var c = NewCheckout();
            Guid receiver = NewReceiver("示例路 2 号", "13900000000");
            // Of the two entries, the one changed now wins over the one changed a day ago. The
            // second entry's receiver GUID matches no receiver.
            Sql("INSERT INTO AddressBook VALUES (@p0, @p1, '家', NOW(), NOW()), (@p0, @p2, '旧', NOW(), NOW() - INTERVAL 1 DAY)", c.Customer, receiver, Guid.NewGuid());
            Evict("AddressLogicManager");
            Assert.Equal((200, receiver.ToString()), Get("FormCheckOutController", "market=" + c.Market + "&customer=" + c.Customer + "&init.machineGUID=" + c.Machine + "&method=GetLastAddressbook"));
        }

        [Fact]
        public void FormCheckOut_GetProvinceIDByReceiver()
        {
            var c = NewCheckout();
            Guid receiver = NewReceiver("示例路 2 号", "13900000000");
            Evict("AddressLogicManager");
            string co = "controller=FormCheckOutController&market=" + c.Market + "&customer=" + c.Customer + "&init.machineGUID=" + c.Machine + "&method=";
            Assert.Equal((200, Sql("SELECT CityID FROM Address JOIN Receiver ON AddressGUID = AddressID WHERE ReceiverGUID = @p0", receiver).ToString()), EShopHandlerTests.Get(co + "GetProvinceIDByReceiver&receiverGuid=" + receiver));
            // A receiver that does not exist gives "0".
            Assert.Equal((200, "0"), EShopHandlerTests.Get(co + "GetProvinceIDByReceiver&receiverGuid=" + Guid.NewGuid()));
        }

        [Fact]
        public void FormCheckOut_GetDefaultProvince()
        {
            Assert.Equal((200, "39"), Get("FormCheckOutController", "market=CN&method=GetDefaultProvince&shiptoCountry=AU"));
        }

        [Fact]
        public void FormCheckOut_DefaultProvince()
        {
            Assert.Equal((200, "32"), EShopHandlerTests.Get("controller=FormCheckOutController&market=HK&method=DefaultProvince"));
            Assert.Equal((200, "109"), EShopHandlerTests.Get("controller=FormCheckOutController&market=GB&method=DefaultProvince"));   // the UK's, as GetDefaultProvince gives it
        }

        [Fact]
        public void FormCheckOut_DefaultPaymentType()
        {
            var c = NewCheckout();
            // The answer is GAL even though the level's default payment is the new pay method.
            Assert.Equal((200, "GAL"), Get("FormCheckOutController", "market=" + c.Market + "&customer=" + c.Customer + "&init.machineGUID=" + c.Machine + "&method=DefaultPaymentType"));
        }

        [Fact]
        public void FormCheckOut_GetDefaultExpressProvider()
        {
            var c = NewCheckout();
            // No express provider is chosen by default: -1.
            Assert.Equal((200, "-1"), Get("FormCheckOutController", "market=" + c.Market + "&customer=" + c.Customer + "&init.machineGUID=" + c.Machine + "&method=GetDefaultExpressProvider"));
        }

        [Fact]
        public void FromTigerPosCrm01_GetPriceForm()
        {
            string shirt = NewProduct("CN", 100, 4), present = NewProduct("CN", 80, 0);
            Sql("INSERT INTO ProductWegtcost VALUES ('CN', @p0, 1, 60)", shirt.Substring(0, 11));
            Sql("INSERT INTO SplitedProduct VALUES (@p0, @p1, @p2, @p3)", shirt, present, shirt.Substring(0, 11), present.Substring(0, 11));
            // The shirt is split into the present, and the price returned is the present's 80, not
            // the shirt's 100.
            Assert.Equal((200, "{\"Price\":\"80.00\"}"), Get("FromTigerPosCrm01Controller", "market=CN&method=GetPriceForm&shopcode=NOSHOP&sku=" + shirt + "&bitn=0"));
        }

        [Fact]
        public void FromTigerPosCrm01_convertToSplitedSkun()
        {
            string shirt = NewProduct("CN", 100, 4), present = NewProduct("CN", 80, 0);
            Sql("INSERT INTO SplitedProduct VALUES (@p0, @p1, @p2, @p3)", shirt, present, shirt.Substring(0, 11), present.Substring(0, 11));
            Assert.Equal((200, present), Get("FromTigerPosCrm01Controller", "market=CN&method=convertToSplitedSkun&originalSkun=" + shirt));
        }

        [Fact]
        public void FromTigerPosCrm01_GetOrderForm()
        {
            string shirt = NewProduct("CN", 100, 4), present = NewProduct("CN", 80, 0);
            Sql("INSERT INTO ProductWegtcost VALUES ('CN', @p0, 1, 60)", shirt.Substring(0, 11));
            // The on-hand row for store "199" supplies the 7 reported as Onhand.
            Sql("INSERT INTO ProductOnhand VALUES ('199', @p0, '01', 'MM', 7)", shirt.Substring(0, 11));
            Sql("INSERT INTO SplitedProduct VALUES (@p0, @p1, @p2, @p3)", shirt, present, shirt.Substring(0, 11), present.Substring(0, 11));
            Assert.Equal((200, "{\"UIDUser\":\"\",\"OrderItems\":[{\"ProductID\":\"" + shirt + "\",\"Name\":\"//\", \"OrderQty\":2, \"Onhand\":7}],\"ReceiverLists\":[]}"),
                Get("FromTigerPosCrm01Controller", "market=CN&method=GetOrderForm&orderItemList=" + shirt + ",2,200&wwsCardNo=&shopID=NOSHOP"));
        }

        [Fact]
        public void FromTigerPosCrm01_DecodeBase64()
        {
            // Encoding.Default is used on both sides. A different encoding would change the bytes
            // and the decoded name.
            Assert.Equal((200, "张三"), Get("FromTigerPosCrm01Controller", "market=CN&method=DecodeBase64&code=" + Uri.EscapeDataString(Convert.ToBase64String(Encoding.Default.GetBytes("张三")))));
        }

        [Fact]
        public void FromTigerPosCrm01_GetOrderShop()
        {
            string shop = Get("FromTigerPosCrm01Controller", "market=CN&method=GetOrderShop&wwsid=&eshopUser=&dealID=D1&receiverName=张三&detailaddress=示例路&remark=r&productList=" + NewProduct("CN", 100, 4)
                + ",2,200&freight=10&payType=COD&provinceID=1&cityID=2&districtID=3&receiverTel=021&mobile=13600000000&postcode=200001").Text;
            // totalCash is 2 × 100 + freight 10 = 210, and cuponfee is 42.0, which equals 20 % of
            // 210. buyer_uin is built from the mobile.
            Assert.Equal(("210", "42.0", "13600000000@shop-buyer.example"), (Line(shop, "totalCash"), Line(shop, "cuponfee"), Line(shop, "buyer_uin")));
        }

        [Fact]
        public void FromTigerPosCrm01_GenOrderFromTigerpos()
        {
            string shirt = NewProduct("CN", 100, 4), name = Uri.EscapeDataString(Convert.ToBase64String(Encoding.Default.GetBytes("张")));
            // A random invoice makes each run a new deal. The query is then sent twice unchanged,
            // so the second call meets the same deal.
            string query = "market=CN&method=GenOrderFromTigerpos&wwsid=&eshopUser=&shop=SH01&txdt=20261210&shift=1&crid=2&invoice=" + new Random().Next(1, int.MaxValue) + "&firstName=" + name + "&lastName=" + name + "&detailaddress=" + name + "&remark=" + name
                + "&productList=" + shirt + ",2,200&freight=10&payType=COD&provinceID=1&cityID=2&districtID=3&receiverTel=021&mobile=13600000000&postcode=200001";
            // The order id is the 16 characters after "orderID":" in the answer.
            Func<string> gen = () => Get("FromTigerPosCrm01Controller", query).Text.Split(new[] { "\"orderID\":\"" }, StringSplitOptions.None)[1].Substring(0, 16);
            string order = gen();
            Assert.Equal("B", Sql("SELECT Status FROM OrderHeader WHERE OrderID = @p0", order));
            string again = gen();   // the same deal again: the unpaid order is cancelled for the new one
            Assert.Equal(("X", "B"), (Sql("SELECT Status FROM OrderHeader WHERE OrderID = @p0", order), Sql("SELECT Status FROM OrderHeader WHERE OrderID = @p0", again)));
        }

        [Fact]
        public void FromTigerPosCrm01_GetJsonOrderStatus()
        {
            string order = NewOrder(Guid.NewGuid(), "B", "PAY", 10, "P0000000001 G S 10 0");
            Assert.Equal("{\"status\":\"B\",canBeVoid:\"Y\",\"processInfo\":[]}", Get("FromTigerPosCrm01Controller", "market=CN&method=GetJsonOrderStatus&orderID=" + order).Text);
        }

        [Fact]
        public void FromTigerPosCrm01_ConfirmOrder()
        {
            string shirt = NewProduct("CN", 100, 4), invoice = new Random().Next(1, int.MaxValue).ToString(), name = Uri.EscapeDataString(Convert.ToBase64String(Encoding.Default.GetBytes("张")));
            string pos = "controller=FromTigerPosCrm01Controller&market=CN&method=";
            string gen = EShopHandlerTests.Get(pos + "GenOrderFromTigerpos&wwsid=&eshopUser=&shop=SH01&txdt=20261210&shift=1&crid=2&invoice=" + invoice + "&firstName=" + name + "&lastName=" + name + "&detailaddress=" + name + "&remark=" + name
                + "&productList=" + shirt + ",2,200&freight=10&payType=COD&provinceID=1&cityID=2&districtID=3&receiverTel=021&mobile=13600000000&postcode=200001").Text;
            string order = gen.Split(new[] { "\"orderID\":\"" }, StringSplitOptions.None)[1].Substring(0, 16);
            EShopHandlerTests.Get(pos + "ConfirmOrder&orderID=" + order + "&txdt=20261210&shop=SH01&shift=1&crid=2&invoice=" + invoice + "&catalogID=CAT1&coupon=0");
            // Confirming from the POS sets status P and stores the catalog id under the key CATID.
            Assert.Equal("P CAT1", Sql("SELECT CONCAT(Status, ' ', Value) FROM OrderHeader JOIN OrderProperty USING (OrderID) WHERE OrderID = @p0 AND `Key` = 'CATID'", order));
        }

        [Fact]
        public void FromTigerPosCrm01_CancelOrder()
        {
            string order = NewOrder(Guid.NewGuid(), "B", "PAY", 10, "P0000000001 G S 10 0");
            Assert.Equal((200, "{\"sucess\":\"Y\"}"), Get("FromTigerPosCrm01Controller", "market=CN&method=CancelOrder&orderID=" + order));
            // An unknown order gives "N". The spelling "sucess" is part of the answer and must
            // stay.
            Assert.Equal((200, "{\"sucess\":\"N\"}"), Get("FromTigerPosCrm01Controller", "market=CN&method=CancelOrder&orderID=NOSUCHORDER"));
        }

        [Fact]
        public void FromTigerPosCrm01_GetReceiverByDeliveryID()
        {
            Guid receiver = NewReceiver("示例路 3 号", "13700000000");
            Evict("AddressLogicManager");
            Assert.Contains("\"ReceiverName\":\"张  三\",\"Region\":\"上海 上海市 黄浦区\"", Get("FromTigerPosCrm01Controller", "market=CN&method=GetReceiverByDeliveryID&deliveryID=" + receiver).Text);
            // Guid.Empty gives an empty list, not an error.
            Assert.Equal((200, "{\"ReceiverLists\":[]}"), Get("FromTigerPosCrm01Controller", "market=CN&method=GetReceiverByDeliveryID&deliveryID=" + Guid.Empty));
        }

        [Fact]
        public void FromTigerPosCrm01_GetReceiverByPhone()
        {
            Guid receiver = NewReceiver("示例路 3 号", "13700000000"), customer = Guid.NewGuid();
            // A random mobile, so that only this contact matches the lookup.
            string mobile = "15" + new Random().Next(100000000, 999999999);
            object contact = Sql("SELECT ContactGUID FROM Receiver WHERE ReceiverGUID = @p0", receiver), address = Sql("SELECT AddressGUID FROM Receiver WHERE ReceiverGUID = @p0", receiver);
            Sql("UPDATE Contact SET Mobile = @p1 WHERE ContactGUID = @p0", contact, mobile);
            // The customer shares the receiver's address and contact, which is how the lookup by
            // phone reaches the address.
            Sql("INSERT INTO Customer (CustomerGUID, AddressID, ContactID, FirstName, LastName) VALUES (@p0, @p1, @p2, '李', '四')", customer, address, contact);
            Evict("AddressLogicManager");
            Assert.Contains("示例路 3 号", Get("FromTigerPosCrm01Controller", "market=CN&method=GetReceiverByPhone&mobile=" + mobile).Text);
        }

        [Fact]
        public void FromTigerPosCrm01_GetJsonEntireCountriesProvincesAndCities()
        {
            Guid receiver = NewReceiver("示例路 3 号", "13700000000");
            Evict("AddressLogicManager");
            string country = Sql("SELECT CountryID FROM Province JOIN Address ON CityID = ProvinceID JOIN Receiver ON AddressGUID = AddressID WHERE ReceiverGUID = @p0", receiver).ToString();
            // The country id without its "C" is the province, city and district id of this
            // receiver.
            Assert.Contains("\"city\":[{\"cityID\":" + country.Substring(1) + ",\"cityName\":\"上海市\"}],\"dist\":[{\"distID\":" + country.Substring(1),
                Get("FromTigerPosCrm01Controller", "market=CN&method=GetJsonEntireCountriesProvincesAndCities&marketID=" + country + "&provinceID=" + country.Substring(1) + "&cityID=-1").Text);
        }

        [Fact]
        public void FromTigerPosCrm01_GetCatalogData()
        {
            Guid receiver = NewReceiver("示例路 3 号", "13700000000"), purchase = Guid.NewGuid();
            string shop = Id("SH", 6);
            Sql("INSERT INTO TigerposCatalogCart VALUES (@p0, @p1, @p2, NOW(), 2, 180, 200, '袜子')", purchase, shop, receiver);
            Sql("INSERT INTO TigerposCatalogCartData VALUES (@p0, 'P1', 2, 90, 100)", purchase);
            // The catalog cart of the shop is found by the shop code, and its line prices come
            // back with two decimals.
            Assert.Contains("\"CatalogGift\":\"袜子\",\"CatalogProduct\":[{\"ProductID\":\"P1\",\"Qty\":2,\"Pric\":90.00,\"OPric\":100.00}]", Get("FromTigerPosCrm01Controller", "market=CN&method=GetCatalogData&shopCode=" + shop).Text);
        }
    }
}
