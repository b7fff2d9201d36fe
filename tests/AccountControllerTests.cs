using System;
using Tiger.EShop.Entity;
using Xunit;
using static Tiger.EShop.Tests.TestDb;

namespace Tiger.EShop.Tests
{
    /// <summary>The jobs of the account controllers (issue 15, part two), through EShop.ashx.</summary>
    public class AccountControllerTests
    {
        private static string NewID(string prefix) { return prefix + Guid.NewGuid().ToString("N").Substring(0, 8); }

        private static (int Status, string Text) Get(string query) { return EShopHandlerTests.Get(query); }

        /// <summary>A row of the customer's points (AccountBalance)</summary>
        private static void Points(Guid customer, string kind, int type, decimal value, string reference, string market, string date = "2020-01-01")
        {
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
            Assert.Equal((200, ""), Get(q + "&method=GetUnReadMessage"));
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
            Assert.Equal((200, "新品到货"), Get(q + "&method=GetTitle&titleKey=" + key));
            Assert.Equal((200, "新品到货"), Get(q + "&method=GetShortDesc&shortKey=" + key));
            Assert.Equal((200, "新品到货"), Get(q + "&method=GetContent&contentKey=" + key));
            Assert.Equal((200, ""), Get(q + "&method=GetContent&contentKey=NONE"));
        }

        [Fact]
        public void UCCustomerRemark_RemarksOfTheCustomerNewestFirst()
        {
            Guid cust = Guid.NewGuid();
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
            Sql("INSERT INTO WWSStudentCardAuditState VALUES (@p0, 'N', 'Y', 'blurred', 'amy', '2030-01-01', '2020-05-01', 'Y')", refused);
            Get("controller=UCWWSStudentCardPost&method=SubmitAuditData&wwscardid=" + fresh);
            Get("controller=UCWWSStudentCardPost&method=SubmitAuditData&wwscardid=" + refused);
            Assert.Equal("S S", Sql("SELECT CONCAT(IsIDCardValid, ' ', IsStudentCardValid) FROM WWSStudentCardAuditState WHERE WWSCardID = @p0", fresh));
            Assert.Equal("R Y blurred", Sql("SELECT CONCAT(IsIDCardValid, ' ', IsStudentCardValid, ' ', Comment) FROM WWSStudentCardAuditState WHERE WWSCardID = @p0", refused));
        }

        [Fact]
        public void UCWWSStudentCardPost_UploadIDCardAndStudentCard()
        {
            Guid card = Guid.NewGuid();
            Sql("INSERT INTO WWSStudentCardAuditState VALUES (@p0, 'N', 'N', '', 'amy', '2030-01-01', '2020-05-01', '')", card);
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
            Assert.Equal((200, "True"), Get("controller=UCWWSStudentCardPost&method=IsExistsIDCard&customID=" + Guid.NewGuid() + "&IDCardNO=" + id));
            Assert.Equal((200, "False"), Get("controller=UCWWSStudentCardPost&method=IsExistsIDCard&customID=" + owner + "&IDCardNO=" + id));
        }

        [Fact]
        public void UCWWSStudentCardPost_AddEMoney_FiveForTheCard()
        {
            Guid cust = Guid.NewGuid();
            Get("controller=UCWWSStudentCardPost&method=AddEMoney&customID=" + cust + "&wwscardno=CNU1");
            Assert.Equal("GIO CN 5.00 CNU1", Sql("SELECT CONCAT(BrandID, ' ', MarketID, ' ', Amount, ' ', Reference) FROM CustomerEMoneyHistory WHERE CustomerGUID = @p0", cust));
        }
    }
}
