using System;
using System.Configuration;
using System.Linq;
using MySqlConnector;
using Tiger.EShop.BusinessLogic;
using Tiger.EShop.Entity;
using Xunit;

using static Tiger.EShop.Tests.TestDb;

namespace Tiger.EShop.Tests
{
    /// <summary>The office and service managers' rules: transfers and picking, surveys, questionnaires, online reception, sales transactions, e-catalogue.</summary>
    public class OfficeManagerTests
    {
        /// <summary>
        /// Returns the prefix padded with GUID hex to length characters, so Id("", 12) is 12 hex
        /// digits.
        /// </summary>
        private static string Id(string prefix, int length = 8)
        {
            return prefix + Guid.NewGuid().ToString("N").Substring(0, length - prefix.Length);
        }


        // PocketEShopOfficeManager

        [Fact]
        public void Office_TransferConfirmationShowsAfterUpdate_A199DetailsComeFromCA199()
        {
            var office = PocketEShopOfficeManager.Instance;
            // An id starting with A199 is one whose details are stored under shop CA199 rather
            // than under the warehouse id.
            string es = Id("E"), t = Id("T", 16), a199 = "A199" + Id("", 12);
            Sql("INSERT INTO EShopTransferIn (EShopID, TransferID, FromShop, ConfirmUpdate, OutDate) VALUES (@p0, @p1, 'CA199', 'N', NOW())", es, t);
            Sql("INSERT INTO EShopTransferInDetails VALUES (@p0, @p1, 'C1', 'P1', 3, 0, 1, 0)", es, t);
            var ds = office.GetDSEShopTransferInByTransferID(es, t);
            Assert.Equal("N", ds.EShopTransferIn[0].ConfirmUpdate);
            ds.EShopTransferIn[0].ConfirmUpdate = "Y";
            ds.EShopTransferInDetails[0].ConfirmQty = 3;
            // One update writes both the header and its details. The read-back shows both changes.
            office.UpdateEShopTransferIn(ds);
            var after = office.GetDSEShopTransferInByTransferID(es, t);
            Assert.Equal("Y", after.EShopTransferIn[0].ConfirmUpdate);
            Assert.Equal(3, after.EShopTransferInDetails[0].ConfirmQty);

            Sql("INSERT INTO WareHouseTransferOut (WareHouseID, TransferID, ToShop, ConfirmUpdate) VALUES ('W9', @p0, @p1, 'N')", a199, es);
            // The header belongs to W9 but the details are stored under CA199. Looking the
            // transfer up by W9 must still bring back P2.
            Sql("INSERT INTO WareHouseTransferOutDetails VALUES ('CA199', @p0, 'C1', 'P2', 4, 0, 1)", a199);
            var warehouse = office.GetDSWareHouseTransferOutByTransferID("W9", a199);
            Assert.Equal(1, warehouse.WareHouseTransferOut.Count);
            Assert.Equal(new[] { "P2" }, warehouse.WareHouseTransferOutDetails.Select(r => r.ProductID));
        }

        [Fact]
        public void Office_PickingFallsBackToMergedCode_AndPickedQtyFollowsTheLog()
        {
            var office = PocketEShopOfficeManager.Instance;
            string oldP = Id("P", 15), newP = Id("N", 15), order = Id("O", 20), loc = Id("L");
            // MergeCode maps the old product code to the new one.
            Sql("INSERT INTO MergeCode VALUES (@p0, @p1)", oldP, newP);
            Sql("INSERT INTO OrderDetail SET OrderID = @p0, ProductID = @p1, Qty = 2, SaleOrReturn = 'S'", order, newP);
            Sql("INSERT INTO LocationStatus (Location, OrderID, Status, CreateDate) VALUES (@p0, @p1, '', NOW())", loc, order);

            var status = office.GetDTOrderPickingStatus(oldP);   // nothing to pick under the old code: the merged one
            Assert.Equal(new[] { loc + " 2 0" }, status.Select(r => r.Location + " " + r.RequestQty + " " + r.PickedQty));

            var ds = new EShopOfficeDS();
            var log = ds.EShopOrderPickingLog.NewEShopOrderPickingLogRow();
            log.OrderID = order; log.Sequence = 1; log.ProductID = newP; log.Qty = 2; log.TransferFromShop = "W1"; log.TransferID = "T1"; log.CreateDate = DateTime.Now;
            ds.EShopOrderPickingLog.AddEShopOrderPickingLogRow(log);
            // A saved log row raises PickedQty at the order's location by its Qty.
            office.UpdateEShopOrderPicking(ds);
            Assert.Equal(2, office.GetDTOrderPickingStatus1(loc)[0].PickedQty);
            Assert.Equal(2, office.GetDTEShopOrderPickingLog(order)[0].Qty);

            string t = Id("T", 16);
            // AddRemain returns the new row's Sequence, which GetDTRemain lists and DeleteRemain
            // takes.
            Guid remain = office.AddRemain("M1", "W1", t, newP, 1);
            Assert.Equal(new[] { remain }, office.GetDTRemain(t).Select(r => r.Sequence));
            Assert.Equal(1, office.DeleteRemain(remain));
            Assert.Empty(office.GetDTRemain(t));
        }

        [Fact]
        public void Office_StyleEnquiryListsTheStyleInEveryShop_AskingShopFirst()
        {
            string style = Id("Y", 12), p1 = Id("P", 15), p2 = Id("P", 15), other = Id("P", 15);
            // p1 and p2 share the style; other belongs to a different style.
            Sql("INSERT INTO ProductSkun (ProductID, StyleID, ColorID, SizeID, Barcode) VALUES (@p0, @p3, 'C1', 'S', @p4), (@p1, @p3, 'C2', 'M', ''), (@p2, @p5, 'C1', 'S', '')",
                p1, p2, other, style, "BC" + p1, Id("Z", 12));
            Sql("INSERT INTO ShopInventory (ShopID, Skun, Qty) VALUES ('A01', @p0, 2), ('Z99', @p1, 1), ('A01', @p2, 5), ('B02', @p1, 0)", p1, p2, other);
            var parameters = new[] { new System.Data.SqlClient.SqlParameter("@pcshop", "Z99"), new System.Data.SqlClient.SqlParameter("@pcskun", "BC" + p1) };
            var rows = Tiger.Common.DBClient.GetDBData("es_StyleEnquiry", parameters).Tables[0].Rows.Cast<System.Data.DataRow>();
            // The enquiry is made with p1's barcode yet lists every SKU of its style. The asking
            // shop Z99 comes first, B02 with a quantity of 0 is left out, and other's style is not
            // shown.
            Assert.Equal(new[] { "Z99 " + p2, "A01 " + p1 }, rows.Select(r => r["ShopID"] + " " + r["Skun"]));
        }

        // SurveyLogicManager

        [Fact]
        public void Survey_ReceptionSurveysByOperatorAndDate_CustomerOnceManagerAlways()
        {
            var survey = SurveyLogicManager.Instance;
            // A random operator id between 20000 and 29999 keeps other runs' surveys out of the
            // counts.
            int op = new Random().Next(20000, 30000);
            Guid c1 = Guid.NewGuid(), c2 = Guid.NewGuid(), form = Guid.NewGuid();
            DateTime day = new DateTime(2020, 3, 10);
            // Reception c1 is on day and c2 twenty days earlier; both belong to operator op.
            Sql("INSERT INTO OnlineReception (CommunicationGuid, ResponseOperatorID, Date) VALUES (@p0, @p1, @p2), (@p3, @p1, @p4)", c1, op, day, c2, day.AddDays(-20));
            // Each call saves a result whose question 2 answers 1 and whose question 1 answers
            // choice. The survey's Choice below is question 1's.
            Func<int, Guid> result = choice =>
            {
                var q = new QuestionnaireDS();
                Guid g = Guid.NewGuid();
                q.QuestionnaireResult.Rows.Add(g, form);
                q.QuestionnaireResultDetails.Rows.Add(g, 2, 1, null);
                q.QuestionnaireResultDetails.Rows.Add(g, 1, choice, null);
                QuestionnaireLogicManager.Instance.SaveQuestionnaireResult(q);
                return g;
            };
            Assert.Empty(survey.GetDTOnlineReceptionSurveyByOperatorID(op));   // cached now

            Assert.True(survey.SaveOnlineReceptionSurvey(result(1), c1));
            Assert.False(survey.SaveOnlineReceptionSurvey(result(4), c1));     // the customer rates once
            Assert.True(survey.SaveOnlineReceptionManagerResult(result(4), c1));
            Assert.True(survey.SaveOnlineReceptionSurvey(result(2), c2));

            var all = survey.GetDTOnlineReceptionSurveyByOperatorID(op);       // the saves cleared the cache
            Assert.Equal(new[] { 1, 2, 4 }, all.Select(r => r.Choice).OrderBy(x => x));
            // Survey rows carry the date they were saved, not the reception's date.
            Assert.True(all.All(r => r.OperatorID == op && r.Date.Date == DateTime.Today));
            Assert.Equal(3, survey.GetDTOnlineReceptionSurveyByOperatorIDAndDate(op, DateTime.Today, DateTime.Today.AddDays(1)).Count);
            Assert.Empty(survey.GetDTOnlineReceptionSurveyByOperatorIDAndDate(op + 1, DateTime.Today, DateTime.Today.AddDays(1)));
            // The range from the day before to day covers only c1, and both the customer's and the
            // manager's results count. c2's reception, 20 days earlier, is out.
            var byReception = survey.GetDTOnlineReceptionSurveyByOperatorIDAndDate1(op, day.AddDays(-1), day);   // by the reception's date
            Assert.Equal(new[] { c1, c1 }, byReception.Select(r => r.CommunicationGUID));
        }

        [Fact]
        public void Survey_DoneSurveysAreLoggedPerCustomer()
        {
            var survey = SurveyLogicManager.Instance;
            Guid customer = Guid.NewGuid();
            string shop = Id("S", 10);
            DateTime day = new DateTime(2021, 5, 1);
            // The caller adds rows to the DataSet of done surveys and hands it to
            // LogShoppingExperienceSurvey.
            var ds = survey.GetDSDoneSurvey(customer);
            var row = ds.ShoppingExperienceSurvey.NewShoppingExperienceSurveyRow();
            row.TransactionDate = day; row.Shop = shop; row.Crid = "01"; row.Invoice = 7; row.QuestionnaireResultGUID = Guid.NewGuid(); row.CustomerGUID = customer;
            ds.ShoppingExperienceSurvey.AddShoppingExperienceSurveyRow(row);
            survey.LogShoppingExperienceSurvey(ds);
            survey.LogOrderCheckOutSurvey(Guid.NewGuid(), Id("O", 20), customer);

            var done = survey.GetDSDoneSurvey(customer);
            // Logged surveys are found by TransactionDate, Shop, Crid and Invoice.
            Assert.NotNull(done.ShoppingExperienceSurvey.FindByTransactionDateShopCridInvoice(day, shop, "01", 7));
            Assert.Equal(1, done.OrderCheckOutSurvey.Count);
            Assert.Empty(survey.GetDSDoneSurvey(Guid.NewGuid()).ShoppingExperienceSurvey);
        }

        // QuestionnaireLogicManager

        [Fact]
        public void Questionnaire_SavingAgainReplacesTheAnswers_FormAndResultTogether()
        {
            var manager = QuestionnaireLogicManager.Instance;
            Guid form = Guid.NewGuid(), g = Guid.NewGuid();
            Sql("INSERT INTO Answers VALUES (@p0, 1, 1, 'Good'), (@p0, 1, 2, 'Fair'), (@p0, 1, 4, 'Bad')", form);
            var q = new QuestionnaireDS();
            q.QuestionnaireResult.Rows.Add(g, form);
            q.QuestionnaireResultDetails.Rows.Add(g, 1, 2, null);
            q.QuestionnaireResultDetails.Rows.Add(g, 2, null, "slow");
            manager.SaveQuestionnaireResult(q);

            var again = new QuestionnaireDS();
            again.QuestionnaireResult.Rows.Add(g, form);
            again.QuestionnaireResultDetails.Rows.Add(g, 1, 1, null);
            // Saving the same result guid again replaces all of its details. The text answer to
            // question 2 goes as well.
            manager.SaveQuestionnaireResult(again);

            var ds = manager.GetDSQuestionFormAndResult(form, g);
            Assert.Equal(new[] { 1, 2, 4 }, ds.Answers.Select(a => a.Bit));
            Assert.Equal(new[] { 1 }, ds.QuestionnaireResultDetails.Select(d => d.Choice));
            manager.GetDSQuestionForm(form).Answers.Rows.Add(form, 0, 0, "none");   // callers add rows to their copy
            // The added row stays in the caller's copy, so the next GetDSQuestionForm still has 3
            // answers.
            Assert.Equal(3, manager.GetDSQuestionForm(form).Answers.Count);

            var failing = new QuestionnaireDS();   // a saving that fails part way keeps the answers saved before
            failing.QuestionnaireResult.Rows.Add(g, form);
            failing.QuestionnaireResultDetails.Rows.Add(g, 1, 2, null);
            // The 70000-character text makes this save throw after the first detail.
            failing.QuestionnaireResultDetails.Rows.Add(g, 2, null, new string('x', 70000));
            Assert.ThrowsAny<Exception>(() => manager.SaveQuestionnaireResult(failing));
            Assert.Equal(new[] { 1 }, manager.GetDSQuestionFormAndResult(form, g).QuestionnaireResultDetails.Select(d => d.Choice));
        }

        // CommunicationManager

        [Fact]
        public void Communication_ReceptionAskAnswerAndExit()
        {
            var manager = CommunicationManager.Instance;
            Guid machine = Guid.NewGuid(), ask = Guid.NewGuid();
            // Reaching again from the same machine with no reception guid returns the reception
            // already open.
            Guid comm = manager.GetDTReachOnlineReception(machine, "10.0.0.1", Guid.Empty)[0].CommunicationGuid;
            Assert.Equal(comm, manager.GetDTReachOnlineReception(machine, "10.0.0.1", Guid.Empty)[0].CommunicationGuid);

            manager.OnlineAsk(machine, comm, "hello", ask);
            manager.OnlineAsk(machine, comm, "hello", ask);                  // sent again: kept once
            // 0 means accepted. The first operator to answer becomes the reception's responder.
            Assert.Equal(0, manager.OnlineAnswer(machine, comm, "hi", 31, Guid.NewGuid(), false));
            // -2: operator 32 may not answer a reception that operator 31 holds.
            Assert.Equal(-2, manager.OnlineAnswer(machine, comm, "me too", 32, Guid.NewGuid(), false));
            // An answer marked as from a manager (last argument true) is accepted from another
            // operator.
            Assert.Equal(0, manager.OnlineAnswer(machine, comm, "manager", 32, Guid.NewGuid(), true));
            // -1: the communication guid is unknown.
            Assert.Equal(-1, manager.OnlineAnswer(machine, Guid.NewGuid(), "nobody", 31, Guid.NewGuid(), true));

            var chat = manager.GetDTStatementChat(comm);
            // The login is logged as CMD_LOGIN. The repeated ask and the refused answer do not
            // appear.
            Assert.Equal(new[] { "CMD_LOGIN", "hello", "hi", "manager" }, chat.Select(r => r.Words));
            // "I" marks the customer's words and "O" the operators'.
            Assert.Equal(new[] { "I", "I", "O", "O" }, chat.Select(r => r.InOut));
            // ResponseOperatorID stays 31, the first answerer, even after the manager's answer.
            var reception = manager.GetDTOnlineReception1(DateTime.Today, DateTime.Today).Single(r => r.CommunicationGuid == comm);
            Assert.Equal(31, reception.ResponseOperatorID);
            Assert.Equal("manager", manager.GetDTLastStatementChatByTime(DateTime.Today, DateTime.Today).Single(r => r.StatementGuid == chat[0].StatementGuid).Words);

            manager.ExitOnlineReception(machine, comm);
            Assert.Equal("CMD_END", manager.GetDTStatementChat(comm).Last().Words);
            // After an exit, the same machine is given a new reception.
            Assert.NotEqual(comm, manager.GetDTReachOnlineReception(machine, "10.0.0.1", Guid.Empty)[0].CommunicationGuid);
        }

        // SalesTransactionLogicManager

        [Fact]
        public void SalesTransaction_WebRegisterIdenIsTheInvoiceOrRegisterAndInvoice()
        {
            var manager = SalesTransactionLogicManager.Instance;
            string shop = Id("S", 10);
            DateTime day = new DateTime(2022, 7, 1);
            Sql("INSERT INTO SalesTransaction (TransactionDate, Shop, Crid, Invoice, TotalQty) VALUES (@p0, @p1, '02', 345, 2)", day, shop);
            Sql("INSERT INTO SalesTransactionDetails (TransactionDate, Shop, Crid, Invoice, Sequence, ProductID, Qty) VALUES (@p0, @p1, '02', 345, 1, 'P1', 2)", day, shop);

            // The transaction date is matched by day, so the 15:00 time is ignored.
            Assert.Equal(1, manager.GetDSByWebRegisterIden(day.AddHours(15), shop, "345").SalesTransaction.Count);
            // Iden may be the invoice alone, the invoice padded to 6 digits, or a 2-digit register
            // followed by the 6-digit invoice: "02000345" is Crid 02, invoice 345.
            Assert.Equal(1, manager.GetDSByWebRegisterIden(day, shop, "000345").SalesTransaction.Count);
            var ds = manager.GetDSByWebRegisterIden(day, shop, "02000345");
            Assert.Equal(new[] { "P1" }, ds.SalesTransaction[0].GetSalesTransactionDetailsRows().Select(r => r.ProductID));
            Assert.Equal(0, manager.GetDSByWebRegisterIden(day.AddDays(1), shop, "345").SalesTransaction.Count);
            Assert.Equal(2, manager.GetDSBySalesTransactionIdentity(day, shop, "02", 345).SalesTransaction[0].TotalQty);
            // An unknown identity gives null, not an empty DataSet.
            Assert.Null(manager.GetDSBySalesTransactionIdentity(day, shop, "02", 346));
        }

        // ECatalogueManager

        [Fact]
        public void ECatalogue_ExchangeTurnsTheCartIntoTheShopsCatalogCart()
        {
            Guid machine = Guid.NewGuid(), address = Guid.NewGuid();
            // The style is 11 characters; a product id is the style, then colour 01 or 02, then
            // size S1.
            string style = Guid.NewGuid().ToString("N").Substring(0, 11), p1 = style + "01S1", p2 = style + "02S1";
            Sql("INSERT INTO Price (StyleID, MarketID, UserLevelID, OriPrice, CurPrice) VALUES (@p0, 'CN', '', 100, 80)", style);
            Sql("INSERT INTO ProductOnhand VALUES ('CN', @p0, '01', 'S1', 5), ('CN', @p0, '02', 'S1', 5)", style);
            const string cart = "INSERT INTO ShoppingCart (MachineGUID, MarketID, BrandID, Sequence, ProductID, Type, Qty, Cancel) VALUES ";
            Sql(cart + "(@p0, 'CN', 'B1', 1, @p1, 'G', 1, ''), (@p0, 'CN', 'B1', 2, @p1, 'G', 2, ''), " +
                "(@p0, 'CN', 'B1', 3, @p2, 'G', 1, 'X'), (@p0, 'CN', 'B1', 4, 'GIFT1', 'P', 1, '')", machine, p1, p2);

            Guid purchase = ECatalogueManager.Instance.Exchange(machine, address, "CN", "B1", "S01");
            Assert.NotEqual(Guid.Empty, purchase);
            var header = new MySqlConnector.MySqlConnection(ConfigurationManager.ConnectionStrings["Tiger.EShop.Entity.Properties.Settings.EshopDBConnectionString"].ConnectionString);
            header.Open();
            using (var r = new MySqlCommand("SELECT CONCAT(ShopCode, ' ', DeliveryGuid, ' ', Qty, ' ', Amount, ' ', OrignAmount, ' ', Gift, ' ', " +
                "(SELECT GROUP_CONCAT(ProductID, ':', Qty) FROM TigerposCatalogCartData d WHERE d.PurchaseGuid = c.PurchaseGuid)) FROM TigerposCatalogCart c WHERE PurchaseGuid = '" + purchase + "'", header).ExecuteReader())
            {
                Assert.True(r.Read());
                // Qty 3 gives Amount 3 × 80 = 240.00 and OrignAmount 3 × 100 = 300.00. The gift
                // goes to the Gift column, and only p1:3 is in the cart data.
                Assert.Equal("S01 " + address + " 3 240.00 300.00 GIFT1 " + p1 + ":3", r.GetString(0));
            }
            header.Close();
            // A machine with no cart gives Guid.Empty.
            Assert.Equal(Guid.Empty, ECatalogueManager.Instance.Exchange(Guid.NewGuid(), address, "CN", "B1", "S01"));
        }
    }
}
