using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Text.RegularExpressions;
using System.Threading.Tasks;
using Tiger.EShop.Entity;
using Xunit;
using static Tiger.EShop.Tests.TestDb;

namespace Tiger.EShop.Tests
{
    /// <summary>The jobs of the member's account controllers, through EShop.ashx.</summary>
    public class CustomerControllerTests
    {
        private static string Uid(int length = 8) { return Guid.NewGuid().ToString("N").Substring(0, length).ToUpper(); }

        /// <summary>Calls a controller's method through the handler; the job must answer 200.</summary>
        private static string Call(string controller, string method, Guid customer, string args = "", string market = "CN")
        {
            var answer = EShopHandlerTests.Get("controller=" + controller + "&method=" + method + "&market=" + market + "&customer=" + customer + args);
            Assert.True(answer.Status == 200, method + ": " + answer.Text);
            return answer.Text;
        }

        private static string Customer(string method, Guid customer, string args = "", string market = "CN")
        {
            return Call("SCCustomerController", method, customer, args, market);
        }

        /// <summary>A member with a profile, its address (in a city) and contact, and its shop state.</summary>
        private static Guid Member(string first = "San", string last = "Zhang", string mobile = "13800000000", int cityID = 0, string birthDay = "1990-03-04", int simplyID = -1)
        {
            Guid c = Guid.NewGuid(), a = Guid.NewGuid(), k = Guid.NewGuid();
            Sql("INSERT INTO Address (AddressID, CityID, PostCode, DetailAddress) VALUES (@p0, @p1, '100000', 'Road 1')", a, cityID);
            Sql("INSERT INTO Contact (ContactGUID, MobileCountryPerfix, MobileAreaPerfix, Mobile, PrimaryTelephone, EmailAddress) VALUES (@p0, '86', '', @p1, '010-1234', 'a@b.cn')", k, mobile);
            Sql("INSERT INTO Customer (CustomerGUID, AddressID, ContactID, FirstName, MiddleName, LastName, BirthDay, IsValid) VALUES (@p0, @p1, @p2, @p3, '', @p4, @p5, 'Y')", c, a, k, first, last, birthDay);
            Sql("INSERT INTO CustomerInEshop VALUES (@p0, @p1, 'N', 'Y')", c, simplyID);
            return c;
        }

        /// <summary>A WWS member with a card, attached to the member in the market; returns the card number.</summary>
        private static string Card(Guid customer, string region = "", string level = "", string prefix = "CN", string market = "CN", Guid? wws = null)
        {
            string cardNo = prefix + Uid();
            Guid w = wws ?? Guid.NewGuid();
            Sql("INSERT INTO WWSCard VALUES (@p0, @p1, @p2, @p3, 'S01', '2020-01-01')", cardNo, w, region, level);
            if (customer != Guid.Empty)
                Sql("INSERT INTO CustomerWWS VALUES (@p0, @p1, @p2, NOW())", customer, market, w);
            return cardNo;
        }

        private static void Level(string market, string levelID, string type, int discount, string region = "", string wwsLevel = "")
        {
            Sql("INSERT INTO Level (LevelID, MarketID, BrandID, RetailOrWholeSale, WWSRegion, WWSLevel, DiscontInEShop, WWSDiscontInEShop, BirthdayDiscontInEShop, OutletDiscount, BackOrderExtraDiscount, DefaultPayment, ShowDefaultPayment, Payments) " +
                "VALUES (@p0, @p1, 'GIO', @p2, @p3, @p4, @p5, @p5 + 1, 50, @p5 + 2, 3.6, 4, 2, 7)", levelID, market, type, region, wwsLevel, discount);
        }

        #region SCCustomerController

        [Fact]
        public void SCCustomer_Points_SumsMarketsAtTheirExchangeRate()
        {
            Guid c = Member();
            Card(c);
            string from = "H" + Uid(6);
            Sql("INSERT INTO AccountBalance (CustomerGUID, Kind, Type, Value, Market) VALUES (@p0, '02', 1, 100, 'CN'), (@p0, '02', 60, -150, 'CN'), (@p0, '02', 1, 10, @p1), (@p0, '03', 1, 7, 'CN')", c, from);
            Sql("INSERT INTO PointsExchangeRate VALUES (@p0, 'CN', '2020-01-01', 2, 1.5), (@p0, 'CN', '2019-01-01', 9, 9)", from);
            Assert.Equal(-20m, decimal.Parse(Customer("Points", c)));            // 100 - 150 + 10 * 2 * 1.5; stickers not counted
            Assert.Equal(-20m, decimal.Parse(Customer("AvailablePoints", c)));
            Assert.Equal(-20m, decimal.Parse(Customer("WWSPoints", c)));          // 130 + (-150) when the other points are negative
            Assert.Equal(0m, decimal.Parse(Customer("Points", Guid.Empty)));
        }

        [Fact]
        public void SCCustomer_PantStamps_LessThoseOfOpenOrders()
        {
            Guid c = Member();
            Sql("INSERT INTO AccountBalance (CustomerGUID, Kind, Type, Value, Market) VALUES (@p0, '03', 1, 7, 'CN'), (@p0, '03', 1, 5, 'CN'), (@p0, '02', 1, 100, 'CN')", c);
            string o1 = "W01CN" + Uid(), o2 = "W01CN" + Uid();
            Sql("INSERT INTO OrderHeader (OrderID, CustomerGUID, Status, CreateDateTime) VALUES (@p0, @p2, 'A', NOW()), (@p1, @p2, 'X', NOW())", o1, o2, c);
            Sql("INSERT INTO OrderDetail (OrderID, ProductID, Type, SaleOrReturn, SubTotalPoint) VALUES (@p0, 'P1', 'T', 'S', 3), (@p0, 'P2', 'N', 'S', 4), (@p1, 'P1', 'T', 'S', 6)", o1, o2);
            Assert.Equal(12m, decimal.Parse(Customer("PantStamps", c)));
            Assert.Equal(9m, decimal.Parse(Customer("AvailablePantStamps", c)));
        }

        [Fact]
        public void SCCustomer_WWSCard_NumberJoinExpiryAndLink()
        {
            Guid c = Member();
            string region = "R" + Uid(6);
            string card = Card(c, region, "L1", "CNU");
            Sql("INSERT INTO WWSCardKind VALUES (@p0, -365)", region);
            Sql("INSERT INTO CustomerWWSCardLinks VALUES (@p0, 1, '13900000000'), (@p0, 2, 'x')", card);
            Assert.Equal(card, Customer("WWSCardNO", c));
            Assert.Equal("S01", Customer("JoinShop", c));
            Assert.Equal(new DateTime(2020, 1, 1), DateTime.Parse(Customer("JoinDate", c)));
            DateTime expire = DateTime.Parse(Customer("ExpireDate", c));    // 2020-01-01 + n * 365 days, the first not past
            Assert.True(expire >= DateTime.Today && expire < DateTime.Today.AddDays(366) && (expire - new DateTime(2020, 1, 1)).Days % 365 == 0);
            Assert.Equal("13900000000", Customer("WWSCardLink1", c));
            Assert.Equal("True", Customer("IsCampusWWS", c));
            Assert.Equal("", Customer("JoinShop", Guid.Empty));
        }

        [Fact]
        public void SCCustomer_GetWWSCustomerGUID_ByMemberOrCard()
        {
            Guid c = Member(), w = Guid.NewGuid();
            string card = Card(c, wws: w);
            Assert.Equal(w.ToString(), Customer("GetWWSCustomerGUID", c, "&customerGUID=" + c));
            Assert.Equal(w.ToString(), Customer("GetWWSCustomerGUID", c, "&WWSCardNO=" + card));
            Assert.Equal(Guid.Empty.ToString(), Customer("GetWWSCustomerGUID", c, "&WWSCardNO=NONE"));
        }

        [Fact]
        public void SCCustomer_Level_BetterOfCardAndCrmLevel()
        {
            string m = "M" + Uid(6);
            Level(m, "000", "R", 90);
            Level(m, "010", "W", 95, "R1", "GOLD");
            Level(m, "020", "P", 80);
            Guid c = Member();
            Card(c, "R1", "GOLD", "CNX", m);
            Sql("INSERT INTO UserLevel VALUES ('GIO', @p0, @p1, '020')", m, c);
            Assert.Contains("LevelID=010", Customer("CustomerLevel", c, "", m));
            Assert.Equal("WholeSales", Customer("Type", c, "", m));
            Assert.Equal("WholeSales", Customer("GetCustomerType", c, "&useBirthDayDiscount=false", m));
            Assert.Equal("W", Customer("GetCustomerTypeString", c, "&useBirthDayDiscount=true", m));
            Assert.Equal("96", Customer("Discount", c, "", m));                  // WWS discount of the level
            Assert.Equal("97", Customer("OutletDiscount", c, "", m));
            Assert.Equal("4", Customer("BackOrderExtraDiscount", c, "", m));
            Assert.Equal("True", Customer("InCampusCard", c, "", m));
            Guid plain = Member();
            Assert.Contains("LevelID=000", Customer("CustomerLevel", plain, "", m));
            Assert.Equal("Retail", Customer("Type", plain, "", m));
            Assert.Equal("False", Customer("InCampusCard", plain, "", m));
        }

        [Fact]
        public void SCCustomer_PaymentsByLevel()
        {
            string m = "M" + Uid(6);
            Level(m, "000", "R", 90);
            Guid c = Member();
            Assert.Equal("4", Customer("GetDefaultPaymentByLevel", c, "", m));
            Assert.Equal("True", Customer("ShowDefaultPaymentByLevel", c, "", m));
            Assert.Equal("7", Customer("GetPaymentsByLevel", c, "", m));
            Assert.Equal("-1", Customer("GetPaymentsByLevel", c, "", "M" + Uid(6)));
        }

        [Fact]
        public void SCCustomer_EMoney_BalanceOfTheMarket()
        {
            Guid c = Member();
            Sql("INSERT INTO CustomerEMoneyHistory VALUES (@p0, 'GIO', 'CN', NOW(), 50, 'a'), (@p0, 'GIO', 'CN', NOW(), -20, 'b'), (@p0, 'GIO', 'HK', NOW(), 9, 'c')", c);
            Assert.Equal(30m, decimal.Parse(Customer("EMoney", c)));
            Assert.Equal("0", Customer("EMoney", Guid.Empty));
        }

        [Fact]
        public void SCCustomer_Profile_NameMobileBornIdAndValidity()
        {
            Guid c = Member("San", "Zhang", "13811112222", simplyID: 4711);
            Assert.Equal("San Zhang", Customer("FullName", c));
            Assert.Equal("13811112222", Customer("Mobile", c));
            Assert.Equal("0304", Customer("Born", c));
            Assert.Equal("4711", Customer("SimpleID", c));
            Assert.Equal("True", Customer("IsProfileVaild", c));
            Guid none = Guid.NewGuid();
            Assert.Equal("", Customer("Mobile", none));
            Assert.Equal("False", Customer("IsProfileVaild", none));
        }

        [Fact]
        public void SCCustomer_Residence_CityAndProvince()
        {
            int city = new Random().Next(100000, 999999);
            Sql("INSERT INTO Province VALUES (@p0, 'CN', 'P'); INSERT INTO City VALUES (@p1, @p0, 'C')", city + 1, city);
            Guid c = Member(cityID: city);
            Evict("AddressLogicManager");
            Assert.Equal(city.ToString(), Customer("ResidenceCityID", c));
            Assert.Equal((city + 1).ToString(), Customer("ResidenceProvinceID", c));
            Assert.Equal("0", Customer("ResidenceCityID", Guid.NewGuid()));
        }

        [Fact]
        public void SCCustomer_Birthday_TodayAndDiscountOnce()
        {
            Guid c = Member(birthDay: DateTime.Today.AddYears(-20).ToString("yyyy-MM-dd"));
            Assert.Equal("True", Customer("IsMemberBirthdayToday", c));
            Assert.Equal("True", Customer("BirthDayDiscountAvailable", c));
            string o = "W01CN" + Uid();
            Sql("INSERT INTO OrderHeader (OrderID, CustomerGUID, Status, CreateDateTime) VALUES (@p0, @p1, 'A', NOW()); INSERT INTO OrderProperty VALUES (@p0, 'BIRTH', 'Y')", o, c);
            Assert.Equal("False", Customer("BirthDayDiscountAvailable", c));
            Assert.Equal("False", Customer("IsMemberBirthdayToday", Member()));
        }

        [Fact]
        public void SCCustomer_CreateCustomerEmptyProfile()
        {
            Guid c = Guid.NewGuid(), c2 = Guid.NewGuid();
            Assert.Equal("True", Customer("CreateCustomerEmptyProfile", Guid.Empty, "&customerGuid=" + c + "&detailAddress=Road 2&email=x@y.cn&mobile=13700000000&name=Li"));
            Assert.Equal("Li", Sql("SELECT LastName FROM Customer WHERE CustomerGUID = @p0", c));
            Assert.Equal("13700000000", Sql("SELECT k.Mobile FROM Customer c JOIN Contact k ON k.ContactGUID = c.ContactID WHERE c.CustomerGUID = @p0", c));
            Assert.Equal("Road 2", Sql("SELECT a.DetailAddress FROM Customer c JOIN Address a ON a.AddressID = c.AddressID WHERE c.CustomerGUID = @p0", c));
            Assert.Equal("True", Customer("CreateCustomerEmptyProfile", Guid.Empty, "&customerGuid=" + c2 + "&detailAddress=&email=z@y.cn"));
            Assert.Equal("N", Sql("SELECT `Lock` FROM CustomerInEshop WHERE CustomerGUID = @p0", c2));
        }

        [Fact]
        public void SCCustomer_PasswordQuestion_ReadAndSaveToUid()
        {
            Guid c = Member();
            Sql("INSERT INTO PasswordQuestion VALUES (@p0, 'Pet?', 'Cat'); INSERT INTO uid_user (UIDGuid, UserName, Password, CreateDate) VALUES (@p0, @p1, 'x', NOW())", c, "u" + Uid());
            Assert.Equal("Pet?", Customer("PasswordQuestion", c));
            Assert.Equal("Cat", Customer("PasswordAnswer", c));
            Customer("SavePasswordQuestion", c);
            Assert.Equal("Cat", Sql("SELECT PasswordAnswer FROM uid_user WHERE UIDGuid = @p0", c));
            Assert.Equal("", Customer("PasswordQuestion", Guid.NewGuid()));
        }

        [Fact]
        public void SCCustomer_WWSCardPassword_EncryptedAndOnlyOnce()
        {
            Guid c = Member();
            string card = Card(c), card2 = Card(Guid.Empty);
            Sql("INSERT INTO Individuation VALUES (@p0, NULL), (@p1, '')", card, card2);
            string encrypted = Customer("EnCryptPassword", c, "&newPassword=123456");
            Assert.Equal(24, encrypted.Length);
            Assert.Equal("True", Customer("SaveWWSCardPassword", c, "&newPassword=123456"));
            Assert.Equal(encrypted, Sql("SELECT Password FROM Individuation WHERE WWSCardNo = @p0", card));
            Assert.Equal("False", Customer("SaveWWSCardPassword", c, "&newPassword=654321"));
            Assert.Equal("True", Customer("SaveWWSCardPassword", c, "&cardNO=" + card2 + "&newPassword=654321"));
            Assert.Equal(500, EShopHandlerTests.Get("controller=SCCustomerController&method=EnCryptPassword&newPassword=123").Status);
        }

        [Fact]
        public void SCCustomer_AddPoints_ToTheCardHolder()
        {
            Guid c = Member(), w = Guid.NewGuid();
            Card(c, wws: w);
            Customer("AddPoints", c, "&kind=02&type=5&points=12.5&reference=R1");
            string m = "M" + Uid(6);
            Customer("AddPoints", c, "&kind=02&type=5&points=3&reference=R2&marketID=" + m);
            Assert.Equal(12.5m, Sql("SELECT Value FROM AccountBalance WHERE CustomerGUID = @p0 AND Market = 'CN'", w));
            Assert.Equal(3m, Sql("SELECT Value FROM AccountBalance WHERE CustomerGUID = @p0 AND Market = @p1", c, m));   // no card in that market
        }

        [Fact]
        public void SCCustomer_MailList_RegistAndUnregist()
        {
            string mail = Uid() + "@x.cn";
            Customer("RegistEMail", Guid.Empty, "&emailAddress=" + mail);
            Customer("RegistEMail", Guid.Empty, "&emailAddress=" + mail);
            Assert.Equal(1L, Sql("SELECT COUNT(*) FROM MailList WHERE MarketID = 'CN' AND EmailAddress = @p0", mail));
            Customer("UnRegistEmail", Guid.Empty, "&emailAddress=" + mail);
            Assert.Equal(0L, Sql("SELECT COUNT(*) FROM MailList WHERE EmailAddress = @p0", mail));
        }

        [Fact]
        public void SCCustomer_UnReadMessagesCount()
        {
            Guid c = Member();
            Sql("INSERT INTO MessageBox VALUES (@p0, UUID(), '', NOW()), (@p0, UUID(), '', NOW()), (@p0, UUID(), 'Y', NOW())", c);
            Assert.Equal("2", Customer("UnReadMessagesCount", c));
        }

        [Fact]
        public void SCCustomer_UpdateEmailAddress()
        {
            Guid c = Member();
            Customer("UpdateEmailAddress", c, "&newEmailAddress=new@x.cn");
            Assert.Equal("new@x.cn", Sql("SELECT k.EmailAddress FROM Customer c JOIN Contact k ON k.ContactGUID = c.ContactID WHERE c.CustomerGUID = @p0", c));
        }

        [Fact]
        public void SCCustomer_fillSepcialPrice_PriceOfTheLevel()
        {
            string m = "M" + Uid(6), style = "S" + Uid(10);
            Level(m, "000", "R", 90);
            Sql("INSERT INTO Price (StyleID, MarketID, UserLevelID, CurPrice) VALUES (@p0, @p1, '', 280), (@p0, @p1, '000', 88); INSERT INTO ProductOnhand VALUES (@p1, @p0, 'C1', 'S1', 3)", style, m);
            Guid c = Member();
            Assert.Equal("\nnewPrice=88.00", Customer("fillSepcialPrice", c, "&styleID=" + style + "&newPrice=100", m));
            Assert.Equal("\nnewPrice=100", Customer("fillSepcialPrice", c, "&styleID=NONE0000000&newPrice=100", m));
        }

        #endregion

        #region SCWWSController, SCMailController, SCMemberADController

        [Fact]
        public void SCWWS_EnrollWWSMember_CardFromASalesInvoice()
        {
            string shop = "S" + Uid(7), mobile = "13" + new Random().Next(100000000, 999999999);
            int invoice = new Random().Next(1000, 99999);
            Sql("INSERT INTO ShopDS_Shop (ShopID, MarketID, BrandID) VALUES (@p0, 'CN', 'GIO'); INSERT INTO SalesTransaction (TransactionDate, Shop, Crid, Invoice) VALUES ('2026-11-02', @p0, 'CR0001', @p1)", shop, invoice);
            string args = "&transactionDate=2026-11-02&shop=" + shop + "&crid=CR0001&invoiceNumber=" + invoice + "&mobile=" + mobile + "&born=19900304&password=123456&WWSCardNo=";
            string card = "W261102" + shop + invoice;
            Assert.Equal("0\nWWSCardNo=" + card, Call("SCWWSController", "EnrollWWSMember", Guid.Empty, args));
            Assert.Equal(mobile, Sql("SELECT LinkNumber FROM CustomerWWSCardLinks WHERE WWSCardNo = @p0 AND LinkType = 1", card));
            Assert.Equal("13\nWWSCardNo=", Call("SCWWSController", "EnrollWWSMember", Guid.Empty, args));      // the invoice is used
            Assert.Equal("1\nWWSCardNo=", Call("SCWWSController", "EnrollWWSMember", Guid.Empty, args.Replace("shop=" + shop, "shop=S1")));

            // another cashier's sale with the same invoice number gives the same card number: nothing of that enrolment stays
            Sql("INSERT INTO SalesTransaction (TransactionDate, Shop, Crid, Invoice) VALUES ('2026-11-02', @p0, 'CR0002', @p1)", shop, invoice);
            object customers = Sql("SELECT COUNT(*) FROM Customer");
            Assert.Equal(500, EShopHandlerTests.Get("controller=SCWWSController&method=EnrollWWSMember&market=CN" + args.Replace("CR0001", "CR0002").Replace(mobile, "15" + mobile.Substring(2))).Status);
            Assert.Equal(customers, Sql("SELECT COUNT(*) FROM Customer"));
        }

        [Fact]
        public void SCWWS_Attach_CardToTheMember()
        {
            Guid c = Member(), w = Guid.NewGuid();
            string card = Card(Guid.Empty, wws: w);
            Call("SCWWSController", "Attach", c, "&wwsCardNo=" + card + "&enrollCondition=0");
            Assert.Equal(w, Sql("SELECT WWSCustomerGUID FROM CustomerWWS WHERE CustomerGUID = @p0 AND MarketID = 'CN'", c));
            Assert.Equal(card, Customer("WWSCardNO", c));
            Guid other = Member();
            Call("SCWWSController", "Attach", other, "&wwsCardNo=" + card + "&enrollCondition=0");   // the card has its member
            Call("SCWWSController", "Attach", other, "&wwsCardNo=NONE&enrollCondition=0");
            Assert.Null(Sql("SELECT WWSCustomerGUID FROM CustomerWWS WHERE CustomerGUID = @p0", other));
        }

        /// <summary>The mails that the SMTP stand-in (stubs/Smtp; tests/App.config: 127.0.0.1:2525) got while <paramref name="send"/> ran.</summary>
        private static List<string> Smtp(Action send)
        {
            Tiger.EShop.Stubs.SmtpStandIn smtp = new Tiger.EShop.Stubs.SmtpStandIn(2525);
            try { send(); }
            finally { smtp.Stop(); }
            return smtp.Mails;
        }

        [Fact]
        public void SCMail_SendActiveMail_KeysForThePointsAndAMail()
        {
            string m = "M" + Uid(6), to = Uid() + "@x.cn", to2 = Uid() + "@x.cn";
            Guid c = Member();
            Sql("INSERT INTO AccountBalance (CustomerGUID, Kind, Type, Value, Reference, Market) VALUES (@p0, '02', 5, 12, 'R1', @p1), (@p0, '02', 5, 3, 'R1', @p1)", c, m);
            Sql("INSERT INTO HtmlContent (BrandID, MarketID, `Key`, Content) VALUES ('GIO', @p0, 'MAIL_POINT_ACTIVATION', '<b>PARAMETER_TITLE</b>PARAMETER_CONTENT')", m);
            Evict("ConfiguationManager");
            string items = c + "|2026-12-01|02|5|R1|" + m + "|15," + c + "|2026-12-01|02|6|R2|" + m + "|0";
            List<string> mails = Smtp(() =>
            {
                Assert.Equal("True", Call("SCMailController", "SendActiveMail", c, "&domain=shop.example&to=" + to + "&items=" + items + "&register=true", m));
                Assert.Equal("True", Call("SCMailController", "SendActiveMail", c, "&domain=shop.example&to=" + to2 + "&items=" + items, m));
            });
            Assert.Equal(15m, Sql("SELECT Value FROM PointsActivation WHERE CustomerGUID = @p0 AND Type = 5 LIMIT 1", c));
            Assert.Equal(4L, Sql("SELECT COUNT(*) FROM PointsActivation WHERE CustomerGUID = @p0", c));
            object key = Sql("SELECT ActiveKey FROM PointsActivation WHERE CustomerGUID = @p0 AND Type = 5 LIMIT 1", c);
            string mail = mails.Single(x => x.Contains("To: " + to));
            Assert.Contains("http://shop.example/Member/PointActivation.aspx?key=" + key, string.Concat(mails));
            Assert.Single(Regex.Matches(mail, "PointActivation.aspx"));       // none for the item without points
            Assert.Contains("PointActivation.aspx", mails.Single(x => x.Contains("To: " + to2)));
        }

        [Fact]
        public void SCMail_Send()
        {
            string to = Uid() + "@x.cn";
            List<string> mails = Smtp(() => Call("SCMailController", "Send", Guid.Empty, "&to=" + to + "&subject=Hello&body=Body"));
            Assert.Contains("From: noreply@shop.example", mails.Single(x => x.Contains("To: " + to)));
            Assert.EndsWith("\n\nBody", mails.Single());
        }

        /// <summary>An order brought by a member (its source ends with the member's simple id), with its details and bill.</summary>
        private static string LinkedOrder(int simpleID, decimal bill, string status = "A")
        {
            string o = "W01CN" + Uid();
            Sql("INSERT INTO OrderHeader (OrderID, CustomerGUID, Status, CreateDateTime, OrderCameForm) VALUES (@p0, UUID(), @p1, NOW(), CONCAT('http://x/?from=', @p2))", o, status, simpleID);
            Sql("INSERT INTO OrderDetail (OrderID, ProductID, Type, SaleOrReturn, Qty, SubTotalAmount) VALUES (@p0, 'P1', 'N', 'S', 2, 100), (@p0, 'P2', 'N', 'S', 1, 30.5)", o);
            Sql("INSERT INTO Bill (OrderID, BillTotalAmount) VALUES (@p0, @p1)", o, bill);
            return o;
        }

        [Fact]
        public void SCMemberAD_LinkedOrders_AmountsQtyAndShare()
        {
            int simple = new Random().Next(10000000, 99999999);
            Guid c = Member(simplyID: simple);
            string o = LinkedOrder(simple, 200);
            LinkedOrder(simple, 100);
            LinkedOrder(simple, 1000, "X");
            Assert.Equal(2, EShopHandlerTests.Xml<OrderDS>(Call("SCMemberADController", "LinkFromOrders", c)).OrderHeader.Count);
            Assert.Equal(130.5m, decimal.Parse(Call("SCMemberADController", "GetOrderAmount", c, "&orderID=" + o)));
            Assert.Equal("3", Call("SCMemberADController", "GetOrderQty", c, "&orderID=" + o));
            Assert.Equal(6m, decimal.Parse(Call("SCMemberADController", "GetUniAmount", c, "&orderID=" + o)));
            Assert.Equal(9m, decimal.Parse(Call("SCMemberADController", "UniGradeSubTotal", c)));
            Assert.Equal("0", Call("SCMemberADController", "GetOrderQty", c, "&orderID=NONE"));
        }

        [Fact]
        public void SCMemberAD_UniBill_SubTotalsByStatus()
        {
            int simple = new Random().Next(10000000, 99999999);
            Guid c = Member(simplyID: simple);
            LinkedOrder(simple, 1000);
            Sql("INSERT INTO MemberADBill (BrandID, MarketID, CustomerGUID, Date, Amount, StatusID) VALUES ('GIO', 'CN', @p0, NOW(), 1, 'Y'), ('GIO', 'CN', @p0, NOW(), 2, 'B'), ('GIO', 'CN', @p0, NOW(), 4, 'I'), ('GIO', 'CN', @p0, NOW(), 8, 'X'), ('GIO', 'CN', @p0, NOW(), 16, 'N')", c);
            Assert.Equal(5, EShopHandlerTests.Xml<MemberADDS>(Call("SCMemberADController", "UniBill", c)).MemberADBill.Count);
            Assert.Equal(1m, decimal.Parse(Call("SCMemberADController", "UniHaveBilledSubTotal", c)));
            Assert.Equal(2m, decimal.Parse(Call("SCMemberADController", "UniBillingSubTotal", c)));
            Assert.Equal(19m, decimal.Parse(Call("SCMemberADController", "UniProcceedBillSubTotal", c)));
            Assert.Equal(11m, decimal.Parse(Call("SCMemberADController", "UniWillBillSubTotal", c)));
        }

        [Fact]
        public void SCMemberAD_GetNewUniBill_OncePerDayWithinTheShare()
        {
            int simple = new Random().Next(10000000, 99999999);
            Guid c = Member(simplyID: simple), receiver = Guid.NewGuid();
            Assert.Equal("1", Call("SCMemberADController", "GetNewUniBill", c, "&gradeAmount=10&receiverGUID=" + receiver));   // nothing to share
            LinkedOrder(simple, 1000);
            Assert.Equal("2", Call("SCMemberADController", "GetNewUniBill", c, "&gradeAmount=50&receiverGUID=" + receiver));
            Assert.Equal("0", Call("SCMemberADController", "GetNewUniBill", c, "&gradeAmount=10&receiverGUID=" + receiver));
            Assert.Equal(10m, Sql("SELECT Amount FROM MemberADBill WHERE CustomerGUID = @p0 AND StatusID = 'B' AND ReceiverGUID = @p1", c, receiver));
            Assert.Equal("3", Call("SCMemberADController", "GetNewUniBill", c, "&gradeAmount=10&receiverGUID=" + receiver));
        }

        [Fact]
        public void SCMemberAD_GetMemberAD_AdsOfTheMarket()
        {
            string m = "M" + Uid(6);
            Sql("INSERT INTO AD (ADID, BrandID, MarketID, Title, Sequence) VALUES (@p1, 'GIO', @p0, 'B', 2), (@p2, 'GIO', @p0, 'A', 1), (@p3, 'XXX', @p0, 'C', 1)", m, N(), N(), N());
            MemberADDS ds = EShopHandlerTests.Xml<MemberADDS>(Call("SCMemberADController", "GetMemberAD", Guid.Empty, "", m));
            Assert.Equal(2, ds.AD.Count);
            Assert.Equal("A", ds.AD[0]["Title"]);
        }

        [Fact]
        public void SCMemberAD_GetGradeVisitorCount_BrowsersBrought()
        {
            int simple = new Random().Next(10000000, 99999999);
            Guid c = Member(simplyID: simple), b = Guid.NewGuid();
            Sql("INSERT INTO EventLogDetail (EventGUID, BrowserGUID, ToObject, ToRef, FromObject) VALUES (UUID(), @p0, 'CN-GIO', 1, @p1), (UUID(), @p0, 'CN-GIO', 1, @p1), (UUID(), UUID(), 'CN-GIO', 1, @p1), (UUID(), UUID(), 'CN-GIO', 2, @p1)", b, simple.ToString());
            Assert.Equal("2", Call("SCMemberADController", "GetGradeVisitorCount", c));
        }

        #endregion

        #region Log-in and registration

        /// <summary>A WWS card holder (with profile and contact) not attached to any member; its card has a mobile link and a password.</summary>
        private static string Holder(out Guid holder, string mobile, string password)
        {
            holder = Member("San", "Zhang", mobile);
            string card = Card(Guid.Empty, wws: holder);
            Sql("INSERT INTO CustomerWWSCardLinks VALUES (@p0, 1, @p1); INSERT INTO Individuation VALUES (@p0, @p2)", card, mobile, password);
            return card;
        }

        [Fact]
        public void UCUIDLogin_GetWWSCard_ByMobileAndPassword()
        {
            string mobile = "139" + new Random().Next(10000000, 99999999);
            string encrypted = Customer("EnCryptPassword", Guid.Empty, "&newPassword=123456");
            string card = Holder(out Guid holder, mobile, encrypted);
            Assert.Equal(card, Call("UCUIDLoginController", "GetWWSCard", Guid.Empty, "&linkType=1&linkNumber=" + mobile + "&password=123456"));
            Assert.Equal(card, Call("UCUIDLoginController", "GetWWSCard", Guid.Empty, "&linkType=1&linkNumber=" + mobile + "&password=123456&born=0304"));
            Assert.Equal("", Call("UCUIDLoginController", "GetWWSCard", Guid.Empty, "&linkType=1&linkNumber=" + mobile + "&password=123456&born=0305"));
            Assert.Equal("", Call("UCUIDLoginController", "GetWWSCard", Guid.Empty, "&linkType=1&linkNumber=" + mobile + "&password=654321"));
            Assert.Equal("", Call("UCUIDLoginController", "GetWWSCard", Guid.Empty, "&linkType=1&linkNumber=" + mobile + "&password=123"));
        }

        [Fact]
        public void UCUIDLogin_VerifyWWSCard_NameAndPhoneOfTheHolder()
        {
            string mobile = "139" + new Random().Next(10000000, 99999999);
            string card = Holder(out Guid holder, mobile, "");
            Assert.Equal("0", Call("UCUIDLoginController", "VerifyWWSCard", Guid.Empty, "&wwsCardNo=" + card + "&customerName=Zhang San&customerTelephone=" + mobile));
            Assert.Equal("-4", Call("UCUIDLoginController", "VerifyWWSCard", Guid.Empty, "&wwsCardNo=" + card + "&customerName=SanZhang&customerTelephone=1"));
            Assert.Equal("-3", Call("UCUIDLoginController", "VerifyWWSCard", Guid.Empty, "&wwsCardNo=" + card + "&customerName=Li Si&customerTelephone=" + mobile));
            Assert.Equal("-1", Call("UCUIDLoginController", "VerifyWWSCard", Guid.Empty, "&wwsCardNo=NONE&customerName=Li&customerTelephone=1"));
            Sql("INSERT INTO CustomerWWS VALUES (@p0, 'CN', @p1, NOW())", Guid.NewGuid(), holder);
            Assert.Equal("-2", Call("UCUIDLoginController", "VerifyWWSCard", Guid.Empty, "&wwsCardNo=" + card + "&customerName=Zhang San&customerTelephone=010-1234"));
        }

        [Fact]
        public void UCUIDLogin_VerifyStudent_ByCardPassword()
        {
            string card = Holder(out Guid holder, "13900000001", "pw1");
            Assert.Equal("0", Call("UCUIDLoginController", "VerifyStudent", Guid.Empty, "&wwsCardNo=" + card + "&password=pw1"));
            Assert.Equal("-10", Call("UCUIDLoginController", "VerifyStudent", Guid.Empty, "&wwsCardNo=" + card + "&password=pw2"));
            Assert.Equal("-10", Call("UCUIDLoginController", "VerifyStudent", Guid.Empty, "&wwsCardNo=NONE&password=pw1"));
        }

        [Fact]
        public void UCUIDLogin_GetCustomerGUID_MemberOfACard()
        {
            Guid c = Member();
            string card = Card(c);
            Assert.Equal(c.ToString(), Call("UCUIDLoginController", "GetCustomerGUID", Guid.Empty, "&wwsCardNo=" + card));
            Assert.Equal(Guid.Empty.ToString(), Call("UCUIDLoginController", "GetCustomerGUID", Guid.Empty, "&wwsCardNo=NONE"));
        }

        [Fact]
        public void VerifyPromotionCode_UCUIDLoginAndFormRegister()
        {
            string code = "P" + Uid();
            Sql("INSERT INTO PromotionCodeLib (BrandID, MarketID, PromotionCode, PromoteRef) VALUES ('GIO', 'CN', @p0, 'REF1'), ('XXX', 'CN', @p1, 'REF2')", code, code + "X");
            foreach (string controller in new[] { "UCUIDLoginController", "FormRegisterController" })
            {
                Assert.Equal("1\npromotionRef=REF1", Call(controller, "VerifyPromotionCode", Guid.Empty, "&promotionCode=" + code.ToLower() + "&promotionRef="));
                Assert.Equal("0\npromotionRef=", Call(controller, "VerifyPromotionCode", Guid.Empty, "&promotionCode=" + code + "X&promotionRef="));
            }
        }

        [Fact]
        public void FormUnionLogin_FillUnionTypeCustomerInfo_CreatesTheUserOnce()
        {
            string id = "u" + Uid();
            string answer = Call("FormUnionLoginController", "FillUnionTypeCustomerInfo", Guid.Empty, "&unionType=weibo&unionMemberID=" + id + "&membername=Wang&UIDGuid=" + Guid.Empty + "&UIDUser=");
            Guid uid = (Guid)Sql("SELECT UIDGuid FROM uid_user WHERE UserName = @p0", id);
            Assert.Equal("0\nUIDGuid=" + uid + "\nUIDUser=" + id, answer);
            Assert.Equal("<WEIBO_DEFAULT_PASSWORD>", Sql("SELECT Password FROM uid_user WHERE UserName = @p0", id));
            Assert.Equal("Wang", Sql("SELECT LastName FROM Customer WHERE CustomerGUID = @p0", uid));
            Assert.Equal(answer, Call("FormUnionLoginController", "FillUnionTypeCustomerInfo", Guid.Empty, "&unionType=WEIBO&unionMemberID=" + id + "&UIDGuid=" + Guid.Empty + "&UIDUser="));
            Assert.Equal(1L, Sql("SELECT COUNT(*) FROM uid_user WHERE UserName = @p0", id));
        }

        [Fact]
        public void FormRegisterMobile_RegisterMobile_Once()
        {
            string mobile = "13" + new Random().Next(100000000, 999999999);
            Guid machine = Guid.NewGuid();
            Assert.Equal("True", Call("FormRegisterMobileController", "RegisterMobile", Guid.Empty, "&mobile=" + mobile + "&machineID=" + machine + "&ip=127.0.0.1"));
            Assert.Equal(machine, Sql("SELECT MachineID FROM RegisterMobile WHERE Mobile = @p0", mobile));
            Assert.Equal("False", Call("FormRegisterMobileController", "RegisterMobile", Guid.Empty, "&mobile=" + mobile + "&machineID=" + machine + "&ip=127.0.0.1"));
        }

        [Fact]
        public void FormRegEMoney_RegisterEMoneyCard_IntoTheMembersEMoney()
        {
            string serial = "E" + Uid();
            Sql("INSERT INTO EMoneyCard (EMoneySerial, BrandID, MarketID, Amount) VALUES (@p0, 'GIO', 'CN', 88)", serial);
            Guid c = Member();
            Assert.Equal("0", Call("FormRegEMoneyController", "RegisterEMoneyCard", c, "&eMoneySerial=" + serial));
            Assert.Equal(88m, decimal.Parse(Customer("EMoney", c)));
            Assert.Equal("-2", Call("FormRegEMoneyController", "RegisterEMoneyCard", Member(), "&eMoneySerial=" + serial));
            Assert.Equal("-1", Call("FormRegEMoneyController", "RegisterEMoneyCard", c, "&eMoneySerial=NONE"));
            Assert.Equal("-3", Call("FormRegEMoneyController", "RegisterEMoneyCard", Guid.Empty, "&eMoneySerial=" + serial));
        }

        #endregion

        #region Profile, address book and receivers

        private static int N() { return new Random(Guid.NewGuid().GetHashCode()).Next(100000, 2000000000); }

        /// <summary>A country (its id may be the market), a province and a city with a district; a second city without districts.</summary>
        private static (string Country, int Province, int City, int District, int City2) Region()
        {
            string country = "K" + Uid(6);
            int p = N(), c = N(), d = N(), c2 = N();
            Sql("INSERT INTO Country VALUES (@p0, 'China', '86'); INSERT INTO Province VALUES (@p1, @p0, 'Jiangsu'); INSERT INTO City VALUES (@p2, @p1, 'Nanjing'), (@p4, @p1, 'Suzhou'); INSERT INTO District VALUES (@p3, @p2, 'Gulou', 1)", country, p, c, d, c2);
            Evict("AddressLogicManager");
            return (country, p, c, d, c2);
        }

        /// <summary>A receiver with its address (in a city and district) and contact.</summary>
        private static Guid Receiver(int city, int district, string last = "Li")
        {
            Guid r = Guid.NewGuid(), a = Guid.NewGuid(), k = Guid.NewGuid();
            Sql("INSERT INTO Receiver VALUES (@p0, @p1, @p2, 'Si', '', @p3, 'C', '3', 'ring twice')", r, a, k, last);
            Sql("INSERT INTO Address VALUES (@p0, @p1, '210000', 'Road 9'); INSERT INTO AddressDistrict VALUES (@p0, @p2)", a, city, district);
            Sql("INSERT INTO Contact (ContactGUID, PrimaryTelephoneCountryPerfix, PrimaryTelephoneAreaPerfix, PrimaryTelephone, SecondaryTelephoneCountryPerfix, SecondaryTelephoneAreaPerfix, SecondaryTelephone, MobileCountryPerfix, MobileAreaPerfix, Mobile, EmailAddress, IM) " +
                "VALUES (@p0, '86', '025', '5555', '', '', '6666', '86', '', '13900001111', '', '')", k);
            return r;
        }

        private static string Receiving(string method, Guid receiver, string args = "", Guid? customer = null, string market = "CN")
        {
            return Call("UCReceiverController", method, customer ?? Guid.Empty, "&init.receiverGUID=" + receiver + args, market);
        }

        [Fact]
        public void UCReceiver_ReceiverAndContact()
        {
            var region = Region();
            Guid r = Receiver(region.City, region.District);
            Assert.Equal(1, EShopHandlerTests.Xml<ReceiverDS>(Receiving("Receiver", r)).Receiver.Count);
            Assert.Equal("Si|||Li|C|3|ring twice", string.Join("|", new[] { "FirstNameofReceiver", "MiddleNameofReceiver", "", "LastNameofReceiver", "ReceiverLocationType", "BestPostTime", "Remark" }.Select(x => x == "" ? "" : Receiving(x, r))));
            Assert.Equal("86|025|5555|||6666|86||13900001111", string.Join("|", new[] { "TelCountry", "TelAreaPerfix", "Tel", "TelCounry2", "TelAreaPerfix2", "Tel2", "MobileCountry", "MobileArea", "Mobile" }.Select(x => Receiving(x, r))));
            Assert.Equal("13900001111", EShopHandlerTests.Xml<ContactDS>(Receiving("Contact", r)).Contact[0].Mobile);
            Guid none = Guid.NewGuid();
            Assert.Equal("A|7|", Receiving("ReceiverLocationType", none) + "|" + Receiving("BestPostTime", none) + "|" + Receiving("Tel", none));
            Assert.Equal(500, EShopHandlerTests.Get("controller=UCReceiverController&method=Remark").Status);    // not initialized
        }

        [Fact]
        public void UCReceiver_AddressAndItsRegion()
        {
            var region = Region();
            Guid r = Receiver(region.City, region.District);
            Sql("INSERT INTO District VALUES (@p0, @p1, 'Xuanwu', 0)", N(), region.City);   // the city's first district, not the receiver's
            Evict("AddressLogicManager");
            Assert.Equal("210000", EShopHandlerTests.Xml<AddressDS>(Receiving("Address", r)).Address[0].PostCode);
            string[] fields = { "PostCode", "AddressDetail", "SelectCountryID", "SelCountryValue", "SelectProvinceID", "SelProvinceValue", "SelectCityID", "SelCityValue", "SelDistrictID", "SelDistrictValue" };
            Assert.Equal("210000|Road 9|" + region.Country + "|China|" + region.Province + "|Jiangsu|" + region.City + "|Nanjing|" + region.District + "|Gulou",
                string.Join("|", fields.Select(x => Receiving(x, r))));
            Guid none = Guid.NewGuid();
            Assert.Equal("||-1|-1|-1", string.Join("|", new[] { "PostCode", "SelectCountryID", "SelectProvinceID", "SelectCityID", "SelDistrictID" }.Select(x => Receiving(x, none))));
        }

        [Fact]
        public void UCReceiver_RegionLists()
        {
            var region = Region();
            Guid r = Guid.NewGuid();
            Assert.Contains("LocalName=Jiangsu", Receiving("GetProvinces", r, "&countryID=" + region.Country));
            Assert.Equal("CityID=" + region.City + "\nProvinceID=" + region.Province + "\nLocalName=Nanjing", Receiving("GetCities", r, "&provinceID=" + region.Province));   // the cities with districts
            Assert.Contains("LocalName=Suzhou", Receiving("GetCity", r, "&cityID=" + region.City2));
            Assert.Contains("LocalName=Gulou", Receiving("GetDistricts", r, "&cityID=" + region.City));
            Assert.Equal("", Receiving("GetDistricts", r, "&cityID=" + region.City2));
            Assert.Single(EShopHandlerTests.Xml<AddressDS>(Receiving("EntireCountriesProvincesAndCities", r)).City.Select("ProvinceID = " + region.Province + " AND LocalName = 'Suzhou'"));
        }

        [Fact]
        public void UCReceiver_GetCityandDistrict_ByNames()
        {
            var region = Region();
            Guid r = Guid.NewGuid();
            Assert.Equal("\ncity=" + region.City + "\ndistrict=" + region.District + "\nprovID=" + region.Province,
                Receiving("GetCityandDistrict", r, "&provName=Jiangsu&cityName=Nanjing&districtName=Gulou&city=&district=&provID=", market: region.Country));
            Assert.Equal("\ncity=\ndistrict=\nprovID=-1", Receiving("GetCityandDistrict", r, "&provName=Nowhere&cityName=Nanjing&districtName=Gulou&city=&district=&provID=", market: region.Country));
        }

        [Fact]
        public void UCReceiver_GetCountry_ShippingCountriesOfTheMarket()
        {
            string m = "M" + Uid(6);
            Sql("INSERT INTO EshopShippingCountry VALUES ('GIO', @p0, 'HK'), ('GIO', @p0, 'CN'), ('XXX', @p0, 'US')", m);
            Assert.Equal(new[] { "CN", "HK" }, EShopHandlerTests.Xml<ReceiverDS>("<ReceiverDS>" + Receiving("GetCountry", Guid.NewGuid(), market: m).Replace("<DocumentElement>", "").Replace("</DocumentElement>", "") + "</ReceiverDS>").EshopShippingCountry.Select(x => x.CountryID));
        }

        [Fact]
        public void UCReceiver_SaveForAnOrder()
        {
            var region = Region();
            Guid c = Member(), r = Receiver(region.City, region.District);
            string o = "W01CN" + Uid();
            Sql("INSERT INTO OrderHeader (OrderID, CustomerGUID, Status, CreateDateTime) VALUES (@p0, @p1, 'A', NOW())", o, c);
            Receiving("Save", r, "&orderID=" + o + "&remark=at the door", c);
            Assert.Equal(r, Sql("SELECT GoodsReceiverGUID FROM OrderHeader WHERE OrderID = @p0 AND BillReceiverGUID = @p1", o, r));
            Assert.Equal("at the door", Sql("SELECT Remark FROM Receiver WHERE ReceiverGUID = @p0", r));
            Receiving("Save", r, "&orderID=NONE&remark=x", c);
            Assert.Equal("at the door", Sql("SELECT Remark FROM Receiver WHERE ReceiverGUID = @p0", r));
        }

        [Fact]
        public void UCReceiver_Save_NewAndChangedReceiver()
        {
            var region = Region();
            Guid r = Guid.NewGuid();
            string args = "&firstName=Wu&midName=&lastName=Zhao&receiverLocationType=H&bestPostTime=1&remark=&telCountry=86&telArea=010&tel=1234&tel2Country=&tel2Area=&tel2=" +
                "&mobiCountry=86&mobiArea=&mobi=13600000000&countryID=" + region.Country + "&postCode=100000&cityID=" + region.City + "&districtID=" + region.District + "&addressDetail=Street 5";
            Receiving("Save", r, args);
            Assert.Equal("Zhao|13600000000|Street 5|" + region.District, string.Join("|", new[] { "LastNameofReceiver", "Mobile", "AddressDetail", "SelDistrictID" }.Select(x => Receiving(x, r))));
            Receiving("Save", r, args.Replace("lastName=Zhao", "lastName=Qian").Replace("mobi=13600000000", "mobi=13611111111").Replace("cityID=" + region.City, "cityID=-1").Replace("districtID=" + region.District, "districtID="));
            Assert.Equal("Qian|13611111111|" + region.City, string.Join("|", new[] { "LastNameofReceiver", "Mobile", "SelectCityID" }.Select(x => Receiving(x, r))));
            Assert.Equal(1L, Sql("SELECT COUNT(*) FROM Receiver WHERE ReceiverGUID = @p0", r));
        }

        [Fact]
        public void UCReceiver_GetLastReceiverGUID_OfTheLatestOrder()
        {
            Guid c = Member(), r1 = Guid.NewGuid(), r2 = Guid.NewGuid();
            Sql("INSERT INTO OrderHeader (OrderID, CustomerGUID, Status, CreateDateTime, GoodsReceiverGUID) VALUES (@p0, @p2, 'A', '2026-01-02', @p3), (@p1, @p2, 'A', '2026-01-01', @p4)", "W01CN" + Uid(), "W01CN" + Uid(), c, r1, r2);
            Assert.Equal(r1.ToString(), Receiving("GetLastReceiverGUID", Guid.Empty, "&customerGUID=" + c));
            Assert.Equal(Guid.Empty.ToString(), Receiving("GetLastReceiverGUID", Guid.Empty, "&customerGUID=" + Guid.NewGuid()));
        }

        [Fact]
        public void UCReceiver_ReplicateReceiverGUID_ACopyWithItsAddressAndContact()
        {
            var region = Region();
            Guid r = Receiver(region.City, region.District);
            Guid copy = Guid.Parse(Receiving("ReplicateReceiverGUID", Guid.Empty, "&sourceGuid=" + r));
            Assert.NotEqual(r, copy);
            Assert.Equal("Li|13900001111|Road 9|" + region.District, string.Join("|", new[] { "LastNameofReceiver", "Mobile", "AddressDetail", "SelDistrictID" }.Select(x => Receiving(x, copy))));
            Assert.NotEqual(Sql("SELECT AddressGUID FROM Receiver WHERE ReceiverGUID = @p0", r), Sql("SELECT AddressGUID FROM Receiver WHERE ReceiverGUID = @p0", copy));
            Assert.Equal(Guid.Empty.ToString(), Receiving("ReplicateReceiverGUID", Guid.Empty, "&sourceGuid=" + Guid.NewGuid()));
        }

        [Fact]
        public void UCReceiverList_GetReceiversByCustomer()
        {
            var region = Region();
            Guid c = Member(), r = Receiver(region.City, region.District, "Li"), r2 = Receiver(region.City, region.District, "Ma");
            string o = "W01CN" + Uid();
            Sql("INSERT INTO AddressBook VALUES (@p0, @p1, 'home', NOW(), NOW()); INSERT INTO OrderHeader (OrderID, CustomerGUID, Status, CreateDateTime, GoodsReceiverGUID) VALUES (@p2, @p0, 'A', NOW(), @p3)", c, r, o, r2);
            Sql("INSERT INTO OrderDetail (OrderID, ProductID, Type, SaleOrReturn, Market) VALUES (@p0, 'P1', 'N', 'S', 'CN')", o);
            var rows = EShopHandlerTests.Xml<System.Data.DataSet>(Call("UCReceiverListController", "GetReceiversByCustomer", Guid.Empty, "&customerGUID=" + c)).Tables[0].Rows;
            Assert.Equal(2, rows.Count);
            Assert.Equal(r.ToString() + "|Si  Li|Jiangsu Nanjing Gulou|025 5555 6666 13900001111|公司|Y", string.Join("|", new[] { "ID", "Name", "Region", "Tel", "Type", "IsAddressbook" }.Select(x => rows[0][x])));
            Assert.Equal("N", rows[1]["IsAddressbook"]);
            Assert.Single(EShopHandlerTests.Xml<System.Data.DataSet>(Call("UCReceiverListController", "GetReceiversByCustomer", Guid.Empty, "&customerGUID=" + c + "&ordernumber=" + o, "HK")).Tables[0].Rows.Cast<System.Data.DataRow>(), x => (string)x["ID"] == r2.ToString());
            Assert.Equal("<DocumentElement />", Call("UCReceiverListController", "GetReceiversByCustomer", Guid.Empty, "&customerGUID=" + Guid.Empty));
            Sql("UPDATE Country SET LocalName = NULL WHERE CountryID = @p0", region.Country);
            Evict("AddressLogicManager");
            Assert.Equal(500, EShopHandlerTests.Get("controller=UCReceiverListController&method=GetReceiversByCustomer&market=CN&customerGUID=" + c).Status);   // a receiver that can't be shown: an error, not a shorter list
        }

        [Fact]
        public void UCAddressBook_AddRenameAndList()
        {
            Guid c = Member(), r = Guid.NewGuid();
            Call("UCAddressBookController", "AddToAddressBook", c, "&addressBookName=home&receiverGuid=" + r);
            Assert.Equal("[" + r + ", home]", Call("UCAddressBookController", "GetAddressBookNames", c));
            Call("UCAddressBookController", "AddToAddressBook", c, "&addressBookName=office&receiverGuid=" + r);
            Assert.Equal("[" + r + ", office]", Call("UCAddressBookController", "GetAddressBookNames", c));
            Assert.Equal("", Call("UCAddressBookController", "GetAddressBookNames", Guid.NewGuid()));
        }

        [Fact]
        public void UCAddressBook_Refresh_ShowsNewReceivers()
        {
            var region = Region();
            Guid c = Member(), r = Receiver(region.City, region.District), r2 = Receiver(region.City, region.District, "Ma");
            Sql("INSERT INTO AddressBook VALUES (@p0, @p1, 'a', NOW(), NOW())", c, r);
            Func<int> count = () => EShopHandlerTests.Xml<System.Data.DataSet>(Call("UCReceiverListController", "GetReceiversByCustomer", Guid.Empty, "&customerGUID=" + c)).Tables[0].Rows.Count;
            Assert.Equal(1, count());
            Sql("INSERT INTO AddressBook VALUES (@p0, @p1, 'b', NOW(), NOW())", c, r2);
            Assert.Equal(1, count());            // cached
            Call("UCAddressBookController", "Refresh", c);
            Assert.Equal(2, count());
        }

        private static string Profile(string method, Guid customer, string args = "")
        {
            return Call("UCProfileController", method, Guid.Empty, "&init.customerGUID=" + customer + args);
        }

        [Fact]
        public void UCProfile_ProfileContactAndAddress()
        {
            var region = Region();
            Guid c = Member("Wu", "Liu", "13500000000", region.City);
            Assert.Contains("<FirstName>Wu</FirstName>", Profile("CustomerDataTable", c));
            Assert.Equal("Liu", EShopHandlerTests.Xml<CustomerDS>(Profile("CustomerProfile", c)).Customer[0].LastName);
            Assert.Equal("13500000000", EShopHandlerTests.Xml<ContactDS>(Profile("CustomerContact", c)).Contact[0].Mobile);
            Assert.Equal(region.City, EShopHandlerTests.Xml<AddressDS>(Profile("CustomerAddress", c)).Address[0].CityID);
            Assert.Equal(0, EShopHandlerTests.Xml<ContactDS>(Profile("CustomerContact", Guid.NewGuid())).Contact.Count);
            Assert.Equal(500, EShopHandlerTests.Get("controller=UCProfileController&method=CustomerProfile").Status);    // not initialized
        }

        [Fact]
        public void UCProfile_EntireCountriesProvincesAndCities()
        {
            var region = Region();
            AddressDS ds = EShopHandlerTests.Xml<AddressDS>(Profile("EntireCountriesProvincesAndCities", Guid.Empty));
            Assert.Equal("Jiangsu", ds.Province.Select("ProvinceID = " + region.Province)[0]["LocalName"]);
            Assert.Equal(2, ds.City.Select("ProvinceID = " + region.Province).Length);
        }

        [Fact]
        public void UCProfile_GetDSEntireCustomerProperties_OfACountry()
        {
            string country = "K" + Uid(6);
            Sql("INSERT INTO CustomerProperties VALUES (@p0, 'Title', '1', 'Mr', 1), (@p0, 'Title', '2', 'Ms', 2), (@p1, 'Title', '1', 'x', 1)", country, country + "X");
            CustomerDS ds = EShopHandlerTests.Xml<CustomerDS>(Profile("GetDSEntireCustomerProperties", Guid.Empty, "&countryID=" + country));
            Assert.Equal(2, ds.CustomerProperties.Count);
        }

        [Fact]
        public void UCProfile_SaveCustomerProflie_NewProfile()
        {
            Guid c = Guid.NewGuid(), a = Guid.NewGuid(), k = Guid.NewGuid();
            string customer = "<CustomerDS><Customer><CustomerGUID>" + c + "</CustomerGUID><AddressID>" + a + "</AddressID><ContactID>" + k + "</ContactID><FirstName>Wu</FirstName><LastName>Liu</LastName><IsValid>Y</IsValid></Customer></CustomerDS>";
            string contact = "<ContactDS><Contact><ContactGUID>" + k + "</ContactGUID><Mobile>13500000001</Mobile></Contact></ContactDS>";
            string address = "<AddressDS><Address><AddressID>" + a + "</AddressID><PostCode>200000</PostCode><DetailAddress>Lane 3</DetailAddress></Address></AddressDS>";
            Profile("SaveCustomerProflie", c, "&customerInformation=" + Uri.EscapeDataString(customer) + "&customerContact=" + Uri.EscapeDataString(contact) + "&costomerAddress=" + Uri.EscapeDataString(address));
            Assert.Equal("Liu|13500000001|Lane 3", Sql("SELECT CONCAT(c.LastName, '|', k.Mobile, '|', a.DetailAddress) FROM Customer c JOIN Contact k ON k.ContactGUID = c.ContactID JOIN Address a ON a.AddressID = c.AddressID WHERE c.CustomerGUID = @p0", c));
        }

        [Fact]
        public void UCProfile_GetCustomerByNickName_OthersOnly()
        {
            Guid c = Member(), other = Member();
            string nick = "n" + Uid();
            Sql("UPDATE Customer SET NickName = @p0 WHERE CustomerGUID IN (@p1, @p2)", nick, c, other);
            Assert.Contains(other.ToString(), Profile("GetCustomerByNickName", c, "&nickName=" + nick + "&customerGUID=" + c));
            Assert.DoesNotContain(c.ToString(), Profile("GetCustomerByNickName", c, "&nickName=" + nick + "&customerGUID=" + c));
            Assert.DoesNotContain("<Customer>", Profile("GetCustomerByNickName", c, "&nickName=none&customerGUID=" + c));
        }

        [Fact]
        public void UCProfileBuiler_SaveAndGetProfileExtension()
        {
            Guid c = Member();
            Assert.Equal("True", Call("UCProfileBuilerController", "SaveProfileExtension", Guid.Empty, "&init.customerGUID=" + c + "&values=Height=180,Shoe=43"));
            Call("UCProfileBuilerController", "SaveProfileExtension", Guid.Empty, "&init.customerGUID=" + c + "&values=Shoe=44");
            CustomerDS ds = EShopHandlerTests.Xml<CustomerDS>(Call("UCProfileBuilerController", "GetProfileExtension", Guid.Empty, "&init.customerGUID=" + c));
            Assert.Equal("Height=180,Shoe=44", string.Join(",", ds.CustomerProfileExtension.Select(x => x["PropertyKey"] + "=" + x["PropertyValue"]).OrderBy(x => x)));
            Assert.Equal("False", Call("UCProfileBuilerController", "SaveProfileExtension", Guid.Empty, "&init.customerGUID=" + Guid.Empty + "&values=a=b"));
        }

        [Fact]
        public void FormProfile_GetDSCustomerLevel_CardAndLevels()
        {
            string m = "M" + Uid(6);
            Level(m, "000", "R", 90);
            Guid c = Member();
            string card = Card(c, "R1", "L1", "CN", m);
            CustomerDS ds = EShopHandlerTests.Xml<CustomerDS>(Call("FormProfileController", "GetDSCustomerLevel", c, "", m));
            Assert.Equal(card, ds.WWSCard[0].WWSCardNo);
            Assert.Equal("000", ds.Level[0].LevelID);
            Assert.Equal(0, EShopHandlerTests.Xml<CustomerDS>(Call("FormProfileController", "GetDSCustomerLevel", Guid.NewGuid(), "", m)).WWSCard.Count);
        }

        [Fact]
        public void FormProfile_ShopNameAndStateEvenIfClosed()
        {
            string shop = "S" + Uid(7);
            Sql("INSERT INTO ShopDS_Shop (ShopID, MarketID, BrandID, LocalName, IsCancel) VALUES (@p0, 'CN', 'GIO', 'Xidan', 1)", shop);
            Assert.Equal("Xidan", Call("FormProfileController", "GetShopNameNomatterIsRunning", Guid.Empty, "&shopID=" + shop));
            Assert.Equal("1", Call("FormProfileController", "GetShopIsCanceledNomatterIsRunning", Guid.Empty, "&shopID=" + shop));
        }

        #endregion
    }
}
