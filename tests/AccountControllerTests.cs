using System;
using Tiger.EShop.Controller.NormalController;
using Tiger.EShop.Entity;
using Xunit;
using static Tiger.EShop.Tests.TestDb;

namespace Tiger.EShop.Tests
{
    /// <summary>The jobs of the account controllers, through EShop.ashx.</summary>
    public class AccountControllerTests
    {
        /// <summary>
        /// A prefix plus 8 hex characters, such as "M1a2b3c4d", keeps rows from different runs
        /// apart in the shared database.
        /// </summary>
        private static string NewID(string prefix) { return prefix + Guid.NewGuid().ToString("N").Substring(0, 8); }

        /// <summary>
        /// Status code and body of one EShop.ashx call.
        /// </summary>
        private static (int Status, string Text) Get(string query) { return EShopHandlerTests.Get(query); }

        /// <summary>A row of the customer's points (AccountBalance)</summary>
        private static void Points(Guid customer, string kind, int type, decimal value, string reference, string market, string date = "2020-01-01")
        {
            // Values in AccountBalance column order: customer, kind, type, value, reference,
            // market, date.
            Sql("INSERT INTO AccountBalance VALUES (@p0, @p1, @p2, @p3, @p4, @p5, @p6)", customer, kind, type, value, reference, market, date);
        }

        [Fact]
        public void UCCustMessage_MessagesUnreadAndMarkRead()
        {
            Guid cust = Guid.NewGuid(), unread = Guid.NewGuid(), read = Guid.NewGuid();
            Sql("INSERT INTO MessageBox2 VALUES (@p0, @p1, 'A', 'T1', 'S1', 'C1', '2020-01-01', '1980-01-01', ''), (@p0, @p2, 'A', 'T2', 'S2', 'C2', '2020-01-02', '2020-01-03', 'Y')", cust, unread, read);
            string q = "controller=UCCustMessage&cust=" + cust;
            Assert.Equal(2, EShopHandlerTests.Xml<CustomerDS>(Get(q + "&method=GetCustMessage").Text).MessageBox2.Count);
            Assert.Contains("MsgID=" + unread, Get(q + "&method=GetUnReadMessage").Text);
            Assert.DoesNotContain("MsgID=" + read, Get(q + "&method=GetUnReadMessage").Text);

            Assert.Equal(200, Get(q + "&method=UpdateCustMessage&msgid=" + unread).Status);
            Assert.Equal("Y", Sql("SELECT State FROM MessageBox2 WHERE MsgID = @p0", unread));
            // Once its only unread message is marked, the customer has no unread messages, so the
            // body is empty.
            Assert.Equal((200, ""), Get(q + "&method=GetUnReadMessage"));
            // Marking an unknown message fails inside the controller, so the status is 500.
            Assert.Equal(500, Get(q + "&method=UpdateCustMessage&msgid=" + Guid.NewGuid()).Status);
        }

        [Fact]
        public void UCCustMessage_WelcomeMessages()
        {
            Guid cust = Guid.NewGuid();
            CustomerDS ds = EShopHandlerTests.Xml<CustomerDS>(Get("controller=UCCustMessage&method=GetCustMessageEmptyProfile&cust=" + cust).Text);
            Assert.Equal(cust, ds.MessageBox2[0].CustomerGUID);
            Assert.Equal("CUST_MSG_NEWCNT", ds.MessageBox2[0].Content);
            ds = EShopHandlerTests.Xml<CustomerDS>(Get("controller=UCCustMessage&method=GetCustMessageByCity&cust=" + cust).Text);
            Assert.Equal("CUST_MSG_1397TTL", ds.MessageBox2[0].Title);
        }

        [Fact]
        public void UCCustMessage_TitleShortDescAndContentOfTheMarket()
        {
            string market = NewID("M"), key = NewID("K");
            Sql("INSERT INTO HtmlContent (BrandID, MarketID, `Key`, Content) VALUES ('GIO', @p0, @p1, '新品到货')", market, key);
            string q = "controller=UCCustMessage&market=" + market;
            // The one HtmlContent key serves as title, short description and content alike.
            Assert.Equal((200, "新品到货"), Get(q + "&method=GetTitle&titleKey=" + key));
            Assert.Equal((200, "新品到货"), Get(q + "&method=GetShortDesc&shortKey=" + key));
            Assert.Equal((200, "新品到货"), Get(q + "&method=GetContent&contentKey=" + key));
            // An unknown key gives an empty body.
            Assert.Equal((200, ""), Get(q + "&method=GetContent&contentKey=NONE"));
        }

        [Fact]
        public void UCCustomerRemark_RemarksOfTheCustomerNewestFirst()
        {
            Guid cust = Guid.NewGuid();
            // The other customer's remark is excluded. The newer remark comes first.
            Sql("INSERT INTO CustomerRemark VALUES (@p0, 'old', '2020-01-01'), (@p0, 'new', '2021-01-01'), (@p1, 'other', '2021-01-01')", cust, Guid.NewGuid());
            CustomerDS ds = EShopHandlerTests.Xml<CustomerDS>(Get("controller=UCCustmoerRemarkController&method=GetCustomerRemark&CustomerGuid=" + cust).Text);
            Assert.Equal(2, ds.CustomerRemark.Count);
            Assert.Equal("new", ds.CustomerRemark[0].Remark);
        }

        [Fact]
        public void UCEMoneyHistory_HistoryOfTheBrandAndMarket()
        {
            Guid cust = Guid.NewGuid();
            string market = NewID("M");
            // The rows of brand XX and of market CN are excluded. The newest of the remaining two,
            // R2, comes first.
            Sql("INSERT INTO CustomerEMoneyHistory VALUES (@p0, 'GIO', @p1, '2020-01-01', 50, 'R1'), (@p0, 'GIO', @p1, '2020-02-01', -20, 'R2'), (@p0, 'XX', @p1, '2020-01-01', 9, 'R3'), (@p0, 'GIO', 'CN', '2020-01-01', 9, 'R4')", cust, market);
            CustomerDS ds = EShopHandlerTests.Xml<CustomerDS>(Get("controller=UCEMoneyHistoryController&method=GetEMoneyHistory&market=" + market + "&customer=" + cust).Text);
            Assert.Equal(2, ds.CustomerEMoneyHistory.Count);
            Assert.Equal("R2", ds.CustomerEMoneyHistory[0].Reference);
        }

        [Fact]
        public void UCWWSStudentCardPost_AuditStatePassAndUserRead()
        {
            Guid card = Guid.NewGuid();
            Sql("INSERT INTO WWSStudentCardAuditState VALUES (@p0, 'Y', 'Y', 'ok', 'amy', '2030-01-01', '2020-05-01', 'Y')", card);
            string q = "controller=UCWWSStudentCardPost&wwscardid=" + card;
            Assert.Equal("amy", EShopHandlerTests.Xml<CustomerDS>(Get(q + "&method=GetDSWWSStudentCardAuditState").Text).WWSStudentCardAuditState[0].Auditor);
            Assert.Equal((200, "True"), Get(q + "&method=IsWWSStudentCardPass"));
            Assert.Equal((200, "True"), Get(q + "&method=IsCustomUnRead"));
            Assert.Equal(200, Get(q + "&method=UpdateCustomReadState").Status);
            Assert.Equal((200, "False"), Get(q + "&method=IsCustomUnRead"));
            Assert.Equal("ok", Sql("SELECT Comment FROM WWSStudentCardAuditState WHERE WWSCardID = @p0", card));
            Assert.Equal((200, "False"), Get("controller=UCWWSStudentCardPost&method=IsWWSStudentCardPass&wwscardid=" + Guid.NewGuid()));
        }

        [Fact]
        public void UCWWSStudentCardPost_SubmitAuditData_RefusedCardsAreResubmitted()
        {
            Guid fresh = Guid.NewGuid(), refused = Guid.NewGuid();
            // The refused card already has a state row. The fresh card has none.
            Sql("INSERT INTO WWSStudentCardAuditState VALUES (@p0, 'N', 'Y', 'blurred', 'amy', '2030-01-01', '2020-05-01', 'Y')", refused);
            Get("controller=UCWWSStudentCardPost&method=SubmitAuditData&wwscardid=" + fresh);
            Get("controller=UCWWSStudentCardPost&method=SubmitAuditData&wwscardid=" + refused);
            Assert.Equal("S S", Sql("SELECT CONCAT(IsIDCardValid, ' ', IsStudentCardValid) FROM WWSStudentCardAuditState WHERE WWSCardID = @p0", fresh));
            // Only the refused ID card flag changes, from N to R. The valid student card flag and
            // the comment stay.
            Assert.Equal("R Y blurred", Sql("SELECT CONCAT(IsIDCardValid, ' ', IsStudentCardValid, ' ', Comment) FROM WWSStudentCardAuditState WHERE WWSCardID = @p0", refused));
        }

        [Fact]
        public void UCWWSStudentCardPost_UploadIDCardAndStudentCard()
        {
            Guid card = Guid.NewGuid();
            Sql("INSERT INTO WWSStudentCardAuditState VALUES (@p0, 'N', 'N', '', 'amy', '2030-01-01', '2020-05-01', '')", card);
            // Each upload sets only its own column to R.
            Get("controller=UCWWSStudentCardPost&method=UploadIDCard&wwscardid=" + card);
            Assert.Equal("R N", Sql("SELECT CONCAT(IsIDCardValid, ' ', IsStudentCardValid) FROM WWSStudentCardAuditState WHERE WWSCardID = @p0", card));
            Get("controller=UCWWSStudentCardPost&method=UploadStudentCard&wwscardid=" + card);
            Assert.Equal("R R", Sql("SELECT CONCAT(IsIDCardValid, ' ', IsStudentCardValid) FROM WWSStudentCardAuditState WHERE WWSCardID = @p0", card));
        }

        [Fact]
        public void UCWWSStudentCardPost_Schools()
        {
            int school = new Random().Next(100000, 999999);
            Sql("INSERT INTO SchoolMaster VALUES (@p0, '复旦大学')", school);
            Evict("CustomerLogicManager");
            Assert.Contains("<SchoolName>复旦大学</SchoolName>", Get("controller=UCWWSStudentCardPost&method=GetSchoolMaster").Text);
        }

        [Fact]
        public void UCWWSStudentCardPost_StudentCardInfoSavedReadAndIsStudent()
        {
            Guid cust = Guid.NewGuid(), wws = Guid.NewGuid();
            Sql("INSERT INTO CustomerWWS VALUES (@p0, 'CN', @p1, NOW())", cust, wws);
            // IsWWSStudentCardID stays False until card info is saved for the WWS card.
            Assert.Equal((200, wws.ToString()), Get("controller=UCWWSStudentCardPost&method=GetWWSStudentCardID&customID=" + cust));
            Assert.Equal((200, "False"), Get("controller=UCWWSStudentCardPost&method=IsWWSStudentCardID&customID=" + cust));
            Get("controller=UCWWSStudentCardPost&method=SaveWWSStudentCardInfo&wwscard=" + wws + "&schoolID=7&studentCardID=S-1&gradeDate=2027-07-01");
            CustomerDS ds = EShopHandlerTests.Xml<CustomerDS>(Get("controller=UCWWSStudentCardPost&method=GetDSWWSStudentCardInfo&wwscardid=" + wws).Text);
            Assert.Equal("S-1", ds.WWSStudentCardInfo[0].StudentCardID);
            Assert.Equal((200, "True"), Get("controller=UCWWSStudentCardPost&method=IsWWSStudentCardID&customID=" + cust));
            Assert.Equal((200, "False"), Get("controller=UCWWSStudentCardPost&method=IsWWSStudentCardID&customID=" + Guid.NewGuid()));
        }

        [Fact]
        public void UCWWSStudentCardPost_IsExistsIDCard_OnlyOtherCustomersCount()
        {
            Guid owner = Guid.NewGuid();
            string id = NewID("ID");
            Sql("INSERT INTO Customer (CustomerGUID, IdentityCard) VALUES (@p0, @p1)", owner, id);
            // True only when another customer holds the ID card number. The owner gets False.
            Assert.Equal((200, "True"), Get("controller=UCWWSStudentCardPost&method=IsExistsIDCard&customID=" + Guid.NewGuid() + "&IDCardNO=" + id));
            Assert.Equal((200, "False"), Get("controller=UCWWSStudentCardPost&method=IsExistsIDCard&customID=" + owner + "&IDCardNO=" + id));
        }

        [Fact]
        public void UCWWSStudentCardPost_AddEMoney_FiveForTheCard()
        {
            Guid cust = Guid.NewGuid();
            Get("controller=UCWWSStudentCardPost&method=AddEMoney&customID=" + cust + "&wwscardno=CNU1");
            // 5.00 in GIO and CN, with the card number as reference.
            Assert.Equal("GIO CN 5.00 CNU1", Sql("SELECT CONCAT(BrandID, ' ', MarketID, ' ', Amount, ' ', Reference) FROM CustomerEMoneyHistory WHERE CustomerGUID = @p0", cust));
        }

        [Fact]
        public void FormGotACard_VerifyWWSCard_ByNameAndPhone_ByPassword_ByLinkNumber()
        {
            Guid wws = Guid.NewGuid(), contact = Guid.NewGuid(), bound = Guid.NewGuid();
            // The password is encrypted through the handler, so the stored value matches what
            // VerifyWWSCard compares.
            string card = NewID("CN"), other = NewID("CN"), mobile = NewID("139"), pwd = Get("controller=SCCustomerController&method=EnCryptPassword&newPassword=123456").Text;
            Sql("INSERT INTO WWSCard (WWSCardNo, CustomerGUID) VALUES (@p0, @p1), (@p2, @p3)", card, wws, other, bound);
            Sql("INSERT INTO CustomerWWS VALUES (@p0, 'CN', @p1, NOW())", Guid.NewGuid(), bound);
            Sql("INSERT INTO Customer (CustomerGUID, ContactID, FirstName, MiddleName, LastName, BirthDay) VALUES (@p0, @p1, 'Wei', '', 'Zhang', '1990-03-08')", wws, contact);
            Sql("INSERT INTO Contact (ContactGUID, Mobile, PrimaryTelephone) VALUES (@p0, @p1, '021-555')", contact, mobile);
            Sql("INSERT INTO Individuation VALUES (@p0, @p1); INSERT INTO CustomerWWSCardLinks VALUES (@p0, 1, @p2)", card, pwd, mobile);
            string q = "controller=FormGotACardController&method=VerifyWWSCard&wwsCardNo=";
            // Stored names are Wei and Zhang. "zhang wei" with the mobile gives 0, "WeiZhang" with
            // a wrong phone gives -4, and "Li" with the right telephone in HK gives -3. A card
            // bound to another customer gives -2, and an unknown card gives -1.
            Assert.Equal((200, "0"), Get(q + card + "&customerName=zhang wei&customerTelephone=" + mobile));
            Assert.Equal((200, "-4"), Get(q + card + "&customerName=WeiZhang&customerTelephone=1"));
            Assert.Equal((200, "-3"), Get(q + card + "&customerName=Li&customerTelephone=021-555&market=HK"));
            Assert.Equal((200, "-2"), Get(q + other + "&customerName=Li&customerTelephone=1"));
            Assert.Equal((200, "-1"), Get(q + "NONE&customerName=Li&customerTelephone=1"));
            // By password alone: the right one gives 0, a wrong one gives -3.
            Assert.Equal((200, "0"), Get(q + card + "&wwsPassword=123456"));
            Assert.Equal((200, "-3"), Get(q + card + "&wwsPassword=654321"));
            q = "controller=FormGotACardController&method=VerifyWWSCard&linkType=1&password=123456&linkNumber=" + mobile;
            // By link number, the out parameter wwsCardNo comes back on a second line. Birthday
            // 0308 matches 1990-03-08; 0309 gives -1 with an empty card number.
            Assert.Equal((200, "0\nwwsCardNo=" + card), Get(q + "&birthday=0308&wwsCardNo="));
            Assert.Equal((200, "-1\nwwsCardNo="), Get(q + "&birthday=0309&wwsCardNo="));
        }

        [Fact]
        public void FormGotACard_AttachAndCustomerHasWWSCard()
        {
            Guid cust = Guid.NewGuid(), wws = Guid.NewGuid();
            string card = NewID("CN"), q = "controller=FormGotACardController&customer=" + cust;
            Sql("INSERT INTO WWSCard (WWSCardNo, CustomerGUID) VALUES (@p0, @p1)", card, wws);
            Assert.Equal((200, "False"), Get(q + "&method=CustomerHasWWSCard"));
            // Attaching an unknown card leaves the customer without one. A known card links the
            // customer to that card's customer GUID.
            Get(q + "&method=Attach&enrollCondition=0&wwsCardNo=NONE");
            Assert.Equal((200, "False"), Get(q + "&method=CustomerHasWWSCard"));
            Get(q + "&method=Attach&enrollCondition=0&wwsCardNo=" + card);
            Assert.Equal((200, "True"), Get(q + "&method=CustomerHasWWSCard"));
            Assert.Equal(wws.ToString(), Sql("SELECT WWSCustomerGUID FROM CustomerWWS WHERE CustomerGUID = @p0", cust).ToString());
        }

        [Fact]
        public void FormMessageBox_ListReadAndDelete()
        {
            Guid cust = Guid.NewGuid(), m1 = Guid.NewGuid(), m2 = Guid.NewGuid();
            // The message with status X is left out of the list.
            Sql("INSERT INTO MessageBox VALUES (@p0, @p1, 'N', '2020-01-02'), (@p0, @p2, 'N', '2020-01-01'), (@p0, @p3, 'X', '2020-01-03')", cust, m1, m2, Guid.NewGuid());
            string q = "controller=FormMessageBoxController&customer=" + cust;
            string list = Get(q + "&method=MessageBox").Text;
            Assert.Equal(2, list.Split(new[] { "MessageSequenceGUID=" }, StringSplitOptions.None).Length - 1);
            // m2 is dated 2020-01-01 and m1 2020-01-02, so the list runs oldest first.
            Assert.True(list.IndexOf(m2.ToString()) < list.IndexOf(m1.ToString()));
            Get(q + "&method=ReadMessage&messageSequenceGUID=" + m1);
            Assert.Contains("Status=Y", Get(q + "&method=MessageBox").Text);
            Get(q + "&method=DeleteMessage&messageSequenceGUID=" + m2);
            Assert.DoesNotContain(m2.ToString(), Get(q + "&method=MessageBox").Text);
        }

        [Fact]
        public void FormDonation_PointsGoOutAndTheRate()
        {
            Guid cust = Guid.NewGuid();
            string market = NewID("M"), q = "controller=FormDonationController&market=" + market + "&customer=" + cust;
            Sql("INSERT INTO BrandMarketConfig (BrandID, Market, PointExchangeRate) VALUES ('GIO', @p0, 0.05)", market);
            Evict("ConfiguationManager");
            // The rate comes back with four decimals, as stored.
            Assert.Equal((200, "0.0500"), Get(q + "&method=PointsToMoneyExchangeRate"));
            Assert.Equal(200, Get(q + "&method=AddDonation&donationType=7&points=120").Status);
            // 120 donated points are stored as kind 02 with the donation type as type and value
            // -120.
            Assert.Equal("02 7 -120.00", Sql("SELECT CONCAT(Kind, ' ', Type, ' ', Value) FROM AccountBalance WHERE CustomerGUID = @p0 AND Market = @p1", cust, market));
            // Donating 0 points fails inside the controller.
            Assert.Equal(500, Get(q + "&method=AddDonation&donationType=7&points=0").Status);
        }

        [Fact]
        public void FormPotsBalance_PointsMergedAndConvertedFromOtherMarkets()
        {
            Guid cust = Guid.NewGuid();
            // init.machineGUID is passed to Init before the method runs.
            string market = NewID("M"), other = NewID("O"), q = "controller=FormPotsBalanceController&init.machineGUID=" + Guid.NewGuid() + "&market=" + market + "&customer=" + cust;
            Points(cust, "02", 1, 100, "R1", market);
            Points(cust, "02", -1, -30, "R1", market);
            Points(cust, "02", 1, 40, "R2", other);
            Points(cust, "03", 1, 9, "R3", market);
            // Rates from the other market into this market. The asserted balance uses 0.5.
            Sql("INSERT INTO PointsExchangeRate VALUES (@p0, @p1, '2019-01-01', 0.5, 1), (@p0, @p1, '2019-06-01', 0.25, 2)", other, market);
            FormPotsBalanceControllerDS ds = EShopHandlerTests.Xml<FormPotsBalanceControllerDS>(Get(q + "&method=GetDSPostsBalance").Text);
            Assert.Equal(2, ds.Balance.Count);
            // Both R1 rows of this market are merged: 100 - 30 = 70. The kind 03 row does not
            // count.
            Assert.Equal(70m, ds.Balance[0].CurrentPoints);
            // The other market's 40 points appear as 40 × 0.5 = 20, with the 40 kept as
            // OriginPoints.
            Assert.Equal(20m, ds.Balance[1].CurrentPoints);
            Assert.Equal(40m, ds.Balance[1].OriginPoints);
            // Without Init and market the call fails with 500.
            Assert.Equal(500, Get("controller=FormPotsBalanceController&method=GetDSPostsBalance&customer=" + cust).Status);
        }

        [Fact]
        public void FormPotsBalance_PantsStickersOfTheCustomerAndWWSCard()
        {
            Guid cust = Guid.NewGuid(), wws = Guid.NewGuid();
            string market = NewID("M");
            // The customer and the linked WWS card sum to 3 + 2 = 5. The kind 02 row and the CN
            // row do not count.
            Sql("INSERT INTO CustomerWWS VALUES (@p0, @p1, @p2, NOW())", cust, market, wws);
            Points(cust, "03", 1, 3, "R1", market);
            Points(wws, "03", 1, 2, "R2", market);
            Points(cust, "02", 1, 50, "R3", market);
            Points(cust, "03", 1, 8, "R4", "CN");
            Assert.Equal((200, "5.00"), Get("controller=FormPotsBalanceController&method=GetKind03Sum&market=" + market + "&customer=" + cust));
        }

        [Fact]
        public void FormPantsSticker_StickersWithoutTheirReversals()
        {
            Guid cust = Guid.NewGuid();
            string market = NewID("M");
            Points(cust, "03", 1, 5, "R1", market, "2020-01-01");
            Points(cust, "03", -1, -5, "R1", market, "2020-01-02");
            Points(cust, "03", 2, 3, "R2", market, "2020-01-03");
            Points(cust, "02", 1, 50, "R3", market);
            string text = Get("controller=FormPantsStickerController&method=GetPantsSticker&init.machineGUID=" + Guid.NewGuid() + "&market=" + market + "&customer=" + cust).Text;
            // Three kind 03 rows come back as two PantsSticker elements, one with reference R2.
            // The kind 02 row does not count.
            Assert.Equal(2, text.Split(new[] { "<PantsSticker>" }, StringSplitOptions.None).Length - 1);
            Assert.Contains("<Txnt>R2</Txnt>", text);
            Assert.Equal(500, Get("controller=FormPantsStickerController&method=GetPantsSticker&customer=" + cust).Status);
        }

        [Fact]
        public void FormPointActivation_NotActivePointsAndActivate()
        {
            Guid cust = Guid.NewGuid(), key = Guid.NewGuid();
            string market = NewID("M"), q = "controller=FormPointActivationController&init.machineGUID=" + Guid.NewGuid() + "&market=" + market + "&customer=" + cust;
            // Only the row with Activation N counts as not active.
            Sql("INSERT INTO PointsActivation VALUES (@p0, @p1, '02', 1, 80, 'R1', @p2, '2020-01-01', 'N'), (@p3, @p1, '02', 1, 10, 'R2', @p2, '2020-01-01', 'Y')", key, cust, market, Guid.NewGuid());
            FormPointActivationControllerDS ds = EShopHandlerTests.Xml<FormPointActivationControllerDS>(Get(q + "&method=GetDSNotActivePoint").Text);
            Assert.Equal(1, ds.Balance.Count);
            Assert.Equal(80m, ds.Balance[0].CurrentPoints);
            FormPotsBalanceControllerDS active = EShopHandlerTests.Xml<FormPotsBalanceControllerDS>(Get(q + "&method=GetDSActivePoint&activeKey=" + key).Text);
            Assert.Equal("R1", active.Balance[0].Txnt);
            Assert.Equal("Y", Sql("SELECT Activation FROM PointsActivation WHERE ActiveKey = @p0", key));
            Assert.Equal(0, EShopHandlerTests.Xml<FormPointActivationControllerDS>(Get(q + "&method=GetDSNotActivePoint").Text).Balance.Count);
            // An unknown key returns nothing, so the body is empty.
            Assert.Equal((200, ""), Get(q + "&method=GetDSActivePoint&activeKey=" + Guid.NewGuid()));
        }

        [Fact]
        public void UCReceiverSelect_LastAddressBookReceiver()
        {
            Guid cust = Guid.NewGuid(), old = Guid.NewGuid(), last = Guid.NewGuid();
            // The last entry goes by the second date, 2021 for office, though office was created
            // earlier.
            Sql("INSERT INTO AddressBook VALUES (@p0, @p1, 'home', '2020-01-01', '2020-01-01'), (@p0, @p2, 'office', '2019-01-01', '2021-01-01')", cust, old, last);
            Assert.Equal((200, last.ToString()), Get("controller=UCReceiverSelectController&method=GetLastAddressbook&customer=" + cust));
            Assert.Equal((200, Guid.Empty.ToString()), Get("controller=UCReceiverSelectController&method=GetLastAddressbook&customer=" + Guid.NewGuid()));
        }

        [Fact]
        public void UCReceiverSelect_ReceiverOfTheLastOrderInTheMarket()
        {
            Guid cust = Guid.NewGuid(), last = Guid.NewGuid();
            string id = NewID("ORD");
            // The market is taken from the order ID. Of the two CN orders the 2021 one is newest.
            // The 2022 order is HK.
            Sql("INSERT INTO OrderHeader (OrderID, CustomerGUID, Status, CreateDateTime, GoodsReceiverGUID) VALUES (@p0, @p1, 'P', '2020-01-01', @p2), (@p3, @p1, 'P', '2021-01-01', @p4), (@p5, @p1, 'P', '2022-01-01', @p2)",
                "ABCCN" + id, cust, Guid.NewGuid(), "ABCCN" + id + "X", last, "ABCHK" + id);
            Assert.Equal((200, last.ToString()), Get("controller=UCReceiverSelectController&method=GetLastReceiverGUID&market=CN&customer=" + cust));
            // No order in TW gives Guid.Empty.
            Assert.Equal((200, Guid.Empty.ToString()), Get("controller=UCReceiverSelectController&method=GetLastReceiverGUID&market=TW&customer=" + cust));
        }

        [Fact]
        public void UCReceiverSelect_ProvinceOfTheReceiversCity()
        {
            Guid receiver = Guid.NewGuid(), address = Guid.NewGuid();
            int city = new Random().Next(100000, 999999);
            // The province comes from the receiver's address city.
            Sql("INSERT INTO Receiver (ReceiverGUID, AddressGUID) VALUES (@p0, @p1); INSERT INTO Address (AddressID, CityID) VALUES (@p1, @p2); INSERT INTO City VALUES (@p2, 31, '上海')", receiver, address, city);
            Evict("AddressLogicManager");
            Assert.Equal((200, "31"), Get("controller=UCReceiverSelectController&method=GetProvinceIDByReceiver&receiverGuid=" + receiver));
            // An unknown receiver gives 0.
            Assert.Equal((200, "0"), Get("controller=UCReceiverSelectController&method=GetProvinceIDByReceiver&receiverGuid=" + Guid.NewGuid()));
        }

        [Fact]
        public void UCCreditCardAndShopAddress_CountriesProvincesAndCities()
        {
            int province = new Random().Next(100000, 999999);
            Sql("INSERT INTO Province VALUES (@p0, 'CN', '浙江'); INSERT INTO City VALUES (@p1, @p0, '杭州')", province, province + 1);
            Evict("AddressLogicManager");
            // Both controllers return the same countries, provinces and cities.
            foreach (string controller in new[] { "UCCreditCardController", "FromShopAddressController" })
            {
                AddressDS ds = EShopHandlerTests.Xml<AddressDS>(Get("controller=" + controller + "&method=EntireCountriesProvincesAndCities").Text);
                Assert.Equal("杭州", ds.City.FindByCityID(province + 1).LocalName);
                Assert.Equal("浙江", ds.Province.FindByProvinceID(province).LocalName);
            }
        }

        /// <summary>Shops in a new city of a new province: returns (province, city)</summary>
        private static (int, int) Shops(string brand, params string[] shops)
        {
            // City is province + 1. The shop at index 1 gets brand OTHER, and the one at index 2
            // is cancelled.
            int province = new Random().Next(100000, 999999), city = province + 1;
            Sql("INSERT INTO City VALUES (@p0, @p1, 'c')", city, province);
            for (int i = 0; i < shops.Length; i++)
                Sql("INSERT INTO ShopDS_Shop (ShopID, BrandID, CityID, LocalName, IsCancel) VALUES (@p0, @p1, @p2, @p0, @p3)", shops[i], i == 1 ? "OTHER" : brand, city, i == 2 ? 1 : 0);
            Evict("ShopLogicManager");
            return (province, city);
        }

        [Fact]
        public void FromShopAddress_RunningShopsOfCityProvinceAndBrand()
        {
            string brand = NewID("B"), s1 = NewID("S"), s2 = NewID("S"), closed = NewID("S"), q = "controller=FromShopAddressController";
            (int province, int city) = Shops(brand, s1, s2, closed);
            // Only s1 matches the city and brand. s2 has another brand and closed is cancelled.
            Assert.Equal(new[] { s1 }, Ids(Get(q + "&method=GetShops&cityID=" + city + "&brandID=" + brand).Text));
            // cityID 0 searches the whole province.
            Assert.Equal(new[] { s1 }, Ids(Get(q + "&method=GetShops&provID=" + province + "&cityID=0&brandID=" + brand).Text));
            // An empty brand matches any brand, giving s1 and s2 but not the cancelled shop.
            Assert.Equal(2, Ids(Get(q + "&method=GetShops&provID=" + province + "&cityID=" + city + "&brandID=").Text).Length);
            Assert.Equal(2, Ids(Get(q + "&method=GetShopsByCityID&cityID=" + city).Text).Length);
            Assert.Empty(Ids(Get(q + "&method=GetShops&cityID=" + city + "&brandID=NONE").Text));
        }

        private static string[] Ids(string shopDS)
        {
            ShopDS ds = EShopHandlerTests.Xml<ShopDS>(shopDS);
            // Shop IDs sorted by ShopID.
            return Array.ConvertAll(ds.Shop.Select("", "ShopID"), r => (string)r["ShopID"]);
        }

        [Fact]
        public void FromShopAddress_AllShopsAndOneShop()
        {
            string brand = NewID("B"), s1 = NewID("S"), s2 = NewID("S"), closed = NewID("S"), q = "controller=FromShopAddressController";
            Shops(brand, s1, s2, closed);
            string[] all = Ids(Get(q + "&method=GetAllShops").Text);
            Assert.Contains(s1, all);
            Assert.Contains(s2, all);
            Assert.DoesNotContain(closed, all);
            Assert.Equal(new[] { s2 }, Ids(Get(q + "&method=GetShop&shopID=" + s2).Text));
            // A cancelled shop is not found by its ID.
            Assert.Empty(Ids(Get(q + "&method=GetShop&shopID=" + closed).Text));
        }

        [Fact]
        public void FromShopAddress_ShopLocationsSavedAndFoundOnTheMap()
        {
            string brand = NewID("B"), s1 = NewID("S"), s2 = NewID("S"), q = "controller=FromShopAddressController";
            Shops(brand, s1, s2);
            // A random latitude keeps the box clear of other runs' shops.
            decimal lat = new Random().Next(1000, 9000) / 100m;
            Get(q + "&method=SaveShopLocation&shopID=" + s1 + "&longitude=121.5&latitude=" + lat);
            Get(q + "&method=SaveShopLocation&shopID=" + s2 + "&longitude=121.5&latitude=" + lat);
            // Saving s1 again replaces its location, so its longitude is 121.4.
            Get(q + "&method=SaveShopLocation&shopID=" + s1 + "&longitude=121.4&latitude=" + lat);
            ShopDS map = EShopHandlerTests.Xml<ShopDS>(Get(q + "&method=GetShopMap&shopID=" + s1).Text);
            Assert.Equal(121.4m, map.ShopMap[0].Longitude);
            Assert.Equal(s1, map.Shop[0].ShopID);
            // The box holds s1 at 121.4 but not s2 at 121.5.
            string box = "&maxlat=" + (lat + 0.001m) + "&minlat=" + (lat - 0.001m) + "&maxlng=121.45&minlng=121.3&zoom=12";
            Assert.Equal(1, EShopHandlerTests.Xml<ShopDS>(Get(q + "&method=GetShopMapByLatLng" + box).Text).ShopMap.Count);
            // s2 has brand OTHER and lies outside the box, so nothing matches.
            Assert.Equal(0, EShopHandlerTests.Xml<ShopDS>(Get(q + "&method=GetShopMapByLatLng" + box + "&brand=OTHER").Text).ShopMap.Count);
        }

        [Fact]
        public void FromShopAddress_PropertiesOfAClassOrObject()
        {
            string cls = NewID("C");
            Sql("INSERT INTO Properties VALUES (@p0, 'o1', 'color', 'red'), (@p0, 'o1', 'size', 'L'), (@p0, 'o2', 'color', 'blue')", cls);
            Assert.Equal(2, EShopHandlerTests.Xml<ShopDS>(Get("controller=FromShopAddressController&method=GetProperties&className=" + cls + "&objName=o1").Text).Properties.Count);
            // An empty objName returns every property of the class.
            Assert.Equal(3, EShopHandlerTests.Xml<ShopDS>(Get("controller=FromShopAddressController&method=GetProperties&className=" + cls + "&objName=").Text).Properties.Count);
        }

        [Fact]
        public void FromShopAddress_ObjectsByTypeAndInTheBox()
        {
            string type = NewID("T"), q = "controller=FromShopAddressController";
            // The third row has another type. The box 30–32 by 120–122 leaves out b at 39.9,
            // 116.4.
            Sql("INSERT INTO ObjectGPS VALUES ('a', @p0, 31.2, 121.4), ('b', @p0, 39.9, 116.4), ('a', @p1, 31.2, 121.4)", type, NewID("T"));
            Assert.Equal(2, EShopHandlerTests.Xml<ShopDS>(Get(q + "&method=GetObjectGPSByType&type=" + type).Text).ObjectGPS.Count);
            ShopDS ds = EShopHandlerTests.Xml<ShopDS>(Get(q + "&method=GetObjectGPSByLatLng&maxlat=32&maxlng=122&minlat=30&minlng=120&type=" + type).Text);
            Assert.Equal("a", ds.ObjectGPS[0]["ObjectID"]);
            Assert.Equal(1, ds.ObjectGPS.Count);
        }

        [Fact]
        public void FromShopAddress_Brands()
        {
            string brand = NewID("B");
            Sql("INSERT INTO Brand VALUES (@p0, 9)", brand);
            Evict("BrandManager");
            Assert.NotNull(EShopHandlerTests.Xml<BrandDS>(Get("controller=FromShopAddressController&method=GetBrands").Text).Brand.FindByBrandID(brand));
        }

        [Fact]
        public void UCQQDiamond_AvailableAndFreeDiamonds()
        {
            int d = new Random().Next(100000, 999999), type = d;
            // The fourth value is 0 for d and 1 for the others. d + 2 ends in 2021, and d + 3 gets
            // a record below.
            Sql("INSERT INTO DiamondMaster VALUES (@p0, 'open', @p1, 0, '2020-01-01', '2099-01-01', NULL), (@p0 + 1, 'free', @p1, 1, '2020-01-01', '2099-01-01', 5), " +
                "(@p0 + 2, 'over', @p1, 1, '2020-01-01', '2021-01-01', 5), (@p0 + 3, 'gone', @p1, 1, '2020-01-01', '2099-01-01', 1)", d, type);
            Sql("INSERT INTO GetDiamondRecord (KeyID, DiamondID, RefType, RefKey, SubmitDate) VALUES (UUID(), @p0 + 3, 0, 'k', NOW())", d);
            string text = Get("controller=UCQQDiamondController&method=GetAvaileDiamonds").Text;
            Assert.Contains("<DiamondID>" + d + "</DiamondID>", text);
            // d + 3 already has a record, so it is not available.
            Assert.DoesNotContain("<DiamondID>" + (d + 3) + "</DiamondID>", text);
            QQDaimondDS free = EShopHandlerTests.Xml<QQDaimondDS>(Get("controller=UCQQDiamondController&method=GetFreeAvaileDiamonds&typeID=" + type).Text);
            Assert.Equal(1, free.Tables["DiamondMaster"].Rows.Count);
            // Only d + 1 is free and available. d + 2 is past its end date.
            Assert.Equal(d + 1, free.Tables["DiamondMaster"].Rows[0]["DiamondID"]);
        }

        [Fact]
        public void UCQQDiamond_GenKeyGetByKeySubmitAndFreeGetOnce()
        {
            int d = new Random().Next(100000, 999999);
            Guid user = Guid.NewGuid(), machine = Guid.NewGuid();
            Sql("INSERT INTO DiamondMaster VALUES (@p0, 'free', 1, 1, '2020-01-01', '2099-01-01', NULL)", d);
            string q = "controller=UCQQDiamondController&method=";
            string key = Get(q + "GenKey&type=0&diamondID=" + d + "&refKey=" + machine).Text;
            Assert.Equal(key, Get(q + "GenKey&type=0&diamondID=" + d + "&refKey=" + machine).Text);   // the same key again
            QQDaimondDS ds = EShopHandlerTests.Xml<QQDaimondDS>(key);
            var record = (QQDaimondDS.GetDiamondRecordRow)ds.Tables["GetDiamondRecord"].Rows[0];
            Guid keyID = record.KeyID;
            Assert.Equal(1, EShopHandlerTests.Xml<QQDaimondDS>(Get(q + "GetByKey&keyID=" + keyID).Text).Tables["GetDiamondRecord"].Rows.Count);
            // Before submitting, neither the user nor the new machine counts as having a free get.
            Assert.Equal((200, "False"), Get(q + "IsFullFreeGet&userID=" + user + "&machId=" + Guid.NewGuid() + "&ipAddress=10.9.8.7"));

            // The record read from the key XML is filled in and sent back whole as the dt
            // argument.
            record.QQID = "10001";
            record.EShopID = user;
            record.IPAddress = "";
            Assert.Equal(200, Get(q + "Submit&dt=" + Uri.EscapeDataString(ds.GetXml())).Status);
            Assert.Equal("10001", Sql("SELECT QQID FROM GetDiamondRecord WHERE KeyID = @p0", keyID));
            Assert.Equal((200, "True"), Get(q + "IsFullFreeGet&userID=" + user + "&machId=" + Guid.NewGuid() + "&ipAddress=10.9.8.7"));
            // refKey was the machine, so that machine counts even for another user.
            Assert.Equal((200, "True"), Get(q + "IsFullFreeGet&userID=" + Guid.NewGuid() + "&machId=" + machine + "&ipAddress="));
            Assert.Equal((200, "<DocumentElement />"), Get(q + "GenKey&type=0&diamondID=-1&refKey=x"));   // no such diamond: no key
        }

        [Fact]
        public void UCQQDiamond_GameSearchWords()
        {
            string word = NewID("W");
            Sql("INSERT INTO QQDiamondSearch VALUES (@p0, '魔兽', 'http://g', -5)", word);
            // The search word is inserted before Evict and the read.
            Evict("QQDaimondManager");
            QQDaimondDS ds = EShopHandlerTests.Xml<QQDaimondDS>(Get("controller=UCQQDiamondController&method=GetSearchKey").Text);
            Assert.Equal(word, ds.Tables["QQDiamondSearch"].Select("SearchKey = '" + word + "'")[0]["SearchKey"]);
        }
    }
}
