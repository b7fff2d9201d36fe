using System;
using System.Linq;
using Tiger.EShop.BusinessLogic;
using Tiger.EShop.Entity;
using Xunit;

using static Tiger.EShop.Tests.TestDb;

namespace Tiger.EShop.Tests
{
    /// <summary>CustomerLogicManager: points and e-money with their balances, locking, WWS cards and the student card audit states, levels.</summary>
    public class CustomerManagerTests
    {
        /// <summary>
        /// Every test goes through the one shared instance.
        /// </summary>
        private static CustomerLogicManager Manager { get { return CustomerLogicManager.Instance; } }


        /// <summary>
        /// Each test gets its own market, for example "M3f2a9c1b", so sums and counts never take in
        /// rows left by other tests.
        /// </summary>
        private static string NewMarket() { return "M" + Guid.NewGuid().ToString("N").Substring(0, 8); }

        /// <summary>A WWS card no. held by a new WWS customer.</summary>
        private static Guid NewWWSCard(string cardNo, string region, string level)
        {
            // The WWS customer is a Guid of its own, separate from the e-shop customer the card is
            // later attached to.
            Guid wws = Guid.NewGuid();
            Sql("INSERT INTO WWSCard (WWSCardNo, CustomerGUID, WWSRegion, WWSLevel, WWSJoinShop, WWSJoinDate) VALUES (@p0, @p1, @p2, @p3, 'S1', '2020-01-01')", cardNo, wws, region, level);
            return wws;
        }

        /// <summary>
        /// Adds every balance row, whichever customer Guid it is stored under.
        /// </summary>
        private static decimal Points(CustomerDS ds) { return ds.AccountBalance.Sum(r => r.Value); }

        [Fact]
        public void AccountBalanceAddPoints_GoToTheAttachedWWSAccountAndBothCount()
        {
            Guid customer = Guid.NewGuid();
            string market = NewMarket(), card = "C" + Guid.NewGuid().ToString("N").Substring(0, 10);

            // A customer with no rows sums to 0.
            Assert.Equal(0m, Points(Manager.GetDSStatus(customer, "", market)));
            Manager.AccountBalanceAddPoints(customer, "02", 18, 100m, "INV1", market);
            Assert.Equal(100m, Points(Manager.GetDSStatus(customer, "", market)));

            Guid wws = NewWWSCard(card, "R1", "L1");
            Assert.True(Manager.AttachWWSCard(card, 0m, customer, market));
            Assert.Equal(wws, Manager.GetWWSCustomerGUID(customer, market));
            Assert.Equal(customer, Manager.GetCustomerGUID(wws));
            Assert.Equal(card, Manager.GetWWSCardNo(customer, market));
            Assert.False(Manager.AttachWWSCard(card, 0m, Guid.NewGuid(), market));   // a card binds one customer

            // Points booked after the attach go under the WWS customer's Guid but still show in
            // the e-shop customer's status.
            Manager.AccountBalanceAddPoints(customer, "02", 52, -30m, "INV2", market);
            Manager.AccountBalanceAddPoints(customer, "03", 1, 2m, "PANTS", market);
            CustomerDS status = Manager.GetDSStatus(customer, "", market);
            // 100 - 30 = 70; the kind "03" row of 2 is left out.
            Assert.Equal(70m, Points(status));                                          // pants stickers are not points
            Assert.Equal(wws, status.AccountBalance.Single(r => r.Reference == "INV2").CustomerGUID);
            Assert.Equal(card, status.WWSCard.Single().WWSCardNo);
            Assert.Equal(2m, Manager.GetKind03Sum(customer, market));
            Assert.Single(Manager.GetPantsStickerByWWSCustomerGUID(customer, market));

            // The activation covers the INV1 booking, so its value is that booking's 100.
            Guid key = Manager.SendActiveMail(customer, DateTime.Today, "02", 18, "INV1", market);
            Assert.Equal(100m, Manager.GetDSStatus(customer, "", market).PointsActivation.Single().Value);
            Assert.True(Manager.ActivePoints(key, market));
            Assert.False(Manager.ActivePoints(key, market));                               // only once
            Assert.Equal("Y", Manager.GetDSActivePoints(key).PointsActivation[0].Activation);
        }

        [Fact]
        public void CustomerEMoney_BalanceIsTheSumOfTheHistoryAndACardRegistersOnce()
        {
            Guid customer = Guid.NewGuid();
            string market = NewMarket(), serial = Guid.NewGuid().ToString("N");

            // Even with no history there is a row at index 0, holding 0.
            Assert.Equal(0m, Manager.GetCustomerEmoney(customer, market)[0].Money);
            Manager.AddCustomerEMoney(customer, "GIO", market, 5m, "WWS1");
            Manager.AddCustomerEMoney(customer, "GIO", market, -2m, "ORDER1");
            Manager.AddCustomerEMoney(customer, "GIO", NewMarket(), 100m, "OTHER");
            // 5 - 2 = 3; the 100 in another market is not counted.
            Assert.Equal(3m, Manager.GetCustomerEmoney(customer, market)[0].Money);

            Sql("INSERT INTO EMoneyCard (EMoneySerial, BrandID, MarketID, Amount) VALUES (@p0, 'GIO', @p1, 20)", serial, market);
            // -1 means no such serial, 0 registered, and -2 a card already registered to someone.
            Assert.Equal(-1, Manager.RegisterEMoneyCard("NO" + serial, customer, market));
            Assert.Equal(0, Manager.RegisterEMoneyCard(serial, customer, market));
            Assert.Equal(-2, Manager.RegisterEMoneyCard(serial, Guid.NewGuid(), market));
            // 3 from the history plus the card's 20 gives 23.
            Assert.Equal(23m, Manager.GetCustomerEmoney(customer, market)[0].Money);
            // The two bookings and the card make 3 entries in this market.
            Assert.Equal(3, Manager.GetEMoneyHistory("GIO", market, customer).Count);
        }

        [Fact]
        public void CheckCustomerLock_LocksAfterTooManyInvoicesInADay()
        {
            Guid customer = Guid.NewGuid();
            string market = NewMarket(), iden = Guid.NewGuid().ToString("N").Substring(0, 12), shop = "S" + iden;

            // Five invoices on one day leave the customer unlocked, and the sixth locks.
            for (int i = 1; i <= 5; i++)
            {
                // Invoice number and identity differ each time, so every call is a separate
                // invoice.
                Manager.RegisterInvoice(DateTime.Today, shop, "001", i, iden + i, customer, market);
                Assert.False(Manager.CheckCustomerLock(customer, market));
            }
            // No CustomerInEshop row exists until the lock is set.
            Assert.Equal(0, Manager.GetDSStatus(customer, "", market).CustomerInEshop.Count);
            Manager.RegisterInvoice(DateTime.Today, shop, "001", 6, iden + 6, customer, market);
            Assert.True(Manager.CheckCustomerLock(customer, market));
            Assert.Equal("Y", Manager.GetDSStatus(customer, "", market).CustomerInEshop[0].Lock);

            // One identity finds its single invoice, while the customer finds all six.
            Assert.Equal(customer, Manager.GetDSShoppingHistory(iden + 3).ShoppingHistoryAtWebRegister.Single().CustomerGUID);
            Assert.Equal(6, Manager.GetDSShoppingHistory(customer, market).ShoppingHistoryAtWebRegister.Count);
        }

        [Fact]
        public void WWSStudentCardAuditState_IsSavedOverAndRead()
        {
            Guid wwsCard = Guid.NewGuid();
            Assert.Equal(0, Manager.GetDSWWSStudentCardAuditState(wwsCard).WWSStudentCardAuditState.Count);

            // Saving again overwrites, and Single below proves one row per card.
            Manager.SaveWWSStudentCardAuditState(wwsCard, "S", "S", "", "", DateTime.Today, new DateTime(1980, 1, 1), "");
            Manager.SaveWWSStudentCardAuditState(wwsCard, "Y", "N", "unclear", "auditor1", DateTime.Today.AddYears(1), DateTime.Today, "Y");
            CustomerDS.WWSStudentCardAuditStateRow audited = Manager.GetDSWWSStudentCardAuditState(wwsCard).WWSStudentCardAuditState.Single();
            Assert.Equal("Y", audited.IsIDCardValid);
            Assert.Equal("N", audited.IsStudentCardValid);
            Assert.Equal("auditor1", audited.Auditor);

            // resubmitted after a refusal (UCWWSStudentCardPost.UploadStudentCard: N -> R), the customer has read it
            Manager.SaveWWSStudentCardAuditState(wwsCard, audited.IsIDCardValid, "R", audited.Comment, audited.Auditor, audited.EffectDate, audited.AuditDate, "");
            CustomerDS.WWSStudentCardAuditStateRow resubmitted = Manager.GetDSWWSStudentCardAuditState(wwsCard).WWSStudentCardAuditState.Single();
            Assert.Equal("R", resubmitted.IsStudentCardValid);
            Assert.Equal("", resubmitted.IsUserRead);

            Manager.SaveWWSStudentCardInfo(wwsCard, 12, "ST-1", new DateTime(2030, 7, 1));
            Assert.Equal("ST-1", Manager.GetDSWWSStudentCardInfo(wwsCard).WWSStudentCardInfo.Single().StudentCardID);
        }

        [Fact]
        public void GetCustomerLevelID_TakesTheLargerDiscountOfWWSCardAndCRMLevel()
        {
            string market = NewMarket(), card = "C" + Guid.NewGuid().ToString("N").Substring(0, 10), promotion = "P" + market;
            const string levels = "INSERT INTO Level (LevelID, MarketID, BrandID, RetailOrWholeSale, WWSRegion, WWSLevel, DiscontInEShop, PermitID) VALUES (@p0, @p1, 'GIO', @p2, @p3, @p4, @p5, @p6)";
            // Level rows: "000" is retail at 0%, "001" wholesale at 10%, "005" the R1/L1 WWS level
            // at 5%, and "009" the promotion's at 30%.
            Sql(levels, "000", market, "R", "", "", 0, 1);
            Sql(levels, "001", market, "W", "", "", 10, 2);
            Sql(levels, "005", market, "R", "R1", "L1", 5, 4);
            Sql(levels, "009", market, "P", "", "", 30, 8);
            Sql("INSERT INTO PromotionUserLevel (BrandID, MarketID, PromotionCode, LevelID) VALUES ('GIO', @p0, @p1, '009')", market, promotion);

            Guid plain = Guid.NewGuid(), crm = Guid.NewGuid(), holder = Guid.NewGuid();
            // With no card, CRM level or promotion, the default "000" applies.
            Assert.Equal("000", Manager.GetCustomerLevelID(plain, market));
            Assert.Equal("009", Manager.GetCustomerLevelID(plain, market, promotion));

            NewWWSCard(card, "R1", "L1");
            Manager.AttachWWSCard(card, 0m, holder, market);
            Assert.Equal("005", Manager.GetCustomerLevelID(holder, market, ""));          // 5% over the default 0%

            Sql("INSERT INTO UserLevel (BrandID, MarketID, CustomerGuid, LevelID) VALUES ('GIO', @p0, @p1, '001')", market, crm);
            Assert.Equal("001", Manager.GetCustomerLevelID(crm, market, promotion));      // the CRM level before the promotion's
            Assert.Equal("W", Manager.GetCustomerType("001", market));
            Assert.Equal(2, Manager.GetCustomerPermitID("001", market));
            // A level that does not exist gives retail.
            Assert.Equal("R", Manager.GetCustomerType("999", market));
        }

        [Fact]
        public void SavePasswordQuestion_GoesThroughTheUIDAccountWithTheOriginalAnswer()
        {
            // The UID account's Guid serves as the customer Guid.
            Guid customer = new Tiger.UIDLogin.LocalUserManager().CreateUser("u" + Guid.NewGuid().ToString("N").Substring(0, 12), "pw");
            Sql("INSERT INTO PasswordQuestion (CustomerGUID, Question, Answer) VALUES (@p0, 'q0', 'a0')", customer);

            // The edit is made on the row GetDSProfile returned; SavePasswordQuestion takes only
            // the customer and saves what was loaded.
            CustomerDS.PasswordQuestionRow row = Manager.GetDSProfile(customer, "CN").PasswordQuestion[0];
            row.Question = "q1";
            row.Answer = "a1";
            Assert.True(Manager.SavePasswordQuestion(customer));                           // UID had no answer yet
            row = Manager.GetDSProfile(customer, "CN").PasswordQuestion[0];
            row.Answer = "a2";
            Assert.True(Manager.SavePasswordQuestion(customer));                           // original a1 matches UID's
            // Once UID holds another answer, the original a2 no longer matches, so the save is
            // refused and a2 stays.
            Sql("UPDATE uid_user SET PasswordAnswer = 'other' WHERE UIDGuid = @p0", customer);
            row.Answer = "a3";
            Assert.False(Manager.SavePasswordQuestion(customer));
            Assert.Equal("a2", Manager.GetDSProfile(customer, "CN").PasswordQuestion[0].Answer);
        }

        [Fact]
        public void WWSCardNo_IsFoundByLinkNumberPasswordAndBirthdayAndThePasswordIsSetOnce()
        {
            // The mobile is "139" plus eight characters of the card, e.g. card "C3f2a9c1b7d" gives
            // "1393f2a9c1b".
            string card = "C" + Guid.NewGuid().ToString("N").Substring(0, 10), mobile = "139" + card.Substring(1, 8);
            Guid wws = NewWWSCard(card, "R1", "L1");
            // The birthday 1990-03-07 matches both "0307" and "19900307", but not "0308".
            Sql("INSERT INTO Customer (CustomerGUID, FirstName, LastName, BirthDay) VALUES (@p0, 'A', 'B', '1990-03-07')", wws);
            Sql("INSERT INTO CustomerWWSCardLinks (WWSCardNo, LinkType, LinkNumber) VALUES (@p0, 1, @p1)", card, mobile);

            Assert.Equal("", Manager.GetWWSCardNo(1, mobile, "pw1"));                     // no password yet
            Assert.True(Manager.SaveWWSPassword(card, "pw1"));
            Assert.False(Manager.SaveWWSPassword(card, "pw2"));                           // only a card without one
            Assert.True(Manager.VerifyWWSPassword(card, "CN", "pw1"));
            Assert.Equal(card, Manager.GetWWSCardNo(1, mobile, "pw1"));
            // The link is stored as type 1, so type 2 finds nothing.
            Assert.Equal("", Manager.GetWWSCardNo(2, mobile, "pw1"));
            Assert.Equal(card, Manager.GetWWSCardNo(1, mobile, "0307", "pw1"));
            Assert.Equal(card, Manager.GetWWSCardNo(1, mobile, "19900307", "pw1"));
            Assert.Equal("", Manager.GetWWSCardNo(1, mobile, "0308", "pw1"));

            Guid customer = Guid.NewGuid();
            Manager.AttachWWSCard(card, 0m, customer, "CN");
            Assert.Equal(mobile, Manager.GetDSStatus(customer, "", "CN").CustomerWWSCardLinks.Single().LinkNumber);
        }
    }
}
