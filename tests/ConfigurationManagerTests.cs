using System;
using System.Collections;
using System.Configuration;
using System.Linq;
using Tiger.EShop.BusinessLogic;
using Tiger.EShop.Entity;
using Xunit;

using static Tiger.EShop.Tests.TestDb;

namespace Tiger.EShop.Tests
{
    /// <summary>The rules of the configuration and logging managers (ConfiguationManager, IPRangeManager, LanguageResourceManager,
    /// EventLogManager, MemberADManager, QQDaimondManager). Needs the appSettings RuningMakt/RuningBrand (the running market and brand).</summary>
    public class ConfigurationManagerTests
    {
        private static readonly Random Rnd = new Random();

        private static string NewID(string prefix) { return prefix + Guid.NewGuid().ToString("N").Substring(0, 8); }

        // ---- ConfiguationManager

        [Fact]
        public void Configuation_HtmlContentByLevelAndRight_IncludesAndLogsTheLoad()
        {
            string market = ConfigurationManager.AppSettings["RuningMakt"], brand = ConfigurationManager.AppSettings["RuningBrand"];
            string other = NewID("M"), key = NewID("K_"), inner = key + "_IN";
            string insert = "INSERT INTO HtmlContent (BrandID, MarketID, `Key`, `Level`, Title, Content, `Right`) VALUES (@p0, @p1, @p2, @p3, @p4, @p5, @p6)";
            Sql(insert, brand, market, key, "", "base", "<div>\r\n  <!-- c --><b>x</b></div> <HtmlKey>" + inner + "</HtmlKey>", 0);
            Sql(insert, brand, market, inner, "", "", "<i>in</i>", 0);
            Sql(insert, brand, market, key, "VIP", "vip", "vip content", 4 | 16);
            Sql(insert, brand, other, key, "", "o", "other market", 8);

            ConfiguationManager manager = ConfiguationManager.Instance;
            ConfiguationManager.RefreshAllHtmlResource();   // the running market's resources are loaded into memory
            Assert.Equal("<div><b>x</b></div><i>in</i>", manager.GetHtmlContent(brand, market, key));   // included, spaces and comments dropped
            Assert.Equal("vip content", manager.GetHtmlContent(brand, market, key, "VIP", 4));
            Assert.Equal("vip content", manager.GetHtmlContent(brand, market, key, "VIP", 0));
            Assert.Equal("", manager.GetHtmlContent(brand, market, key, "VIP", 32));              // right not granted
            Assert.Equal("<div><b>x</b></div><i>in</i>", manager.GetHtmlContent(brand, market, key, "GOLD", 32));   // no such level: the common one
            Assert.Equal("vip", manager.GetHtmlTitle(brand, market, key, "VIP", 16));
            Assert.Equal("other market", manager.GetHtmlContent(brand, other, key, "VIP", 8));   // another market: from the database
            Assert.Equal("", manager.GetHtmlContent(brand, other, key, "", 1));
            Assert.Equal("", manager.GetHtmlContent(brand, market, NewID("K_")));
            Sql(insert, "Z" + brand, market, key, "", "z", "another brand", 0);
            Assert.Equal("base", manager.GetDTHtmlContentByKeywords(key).FindByMarketIDKeyLevel(market, key, "").Title);   // keyword search: the running brand's

            Assert.True(Convert.ToInt32(Sql("SELECT COUNT(*) FROM syilog WHERE func = 'End Load Domain' AND hostname <> '' AND cdate >= NOW() - INTERVAL 5 MINUTE")) > 0);
        }

        [Fact]
        public void Configuation_PageTitleSysConfigAndExchangeRate_GoThroughTheMarket()
        {
            string market = NewID("M"), shop = NewID("S"), currency = NewID("C");
            Sql("INSERT INTO PageTitle VALUES (@p0, '/default.aspx', 'SC', 'Shop', 'k', 'd'), (@p0, '/item.aspx', 'SC', 'Item', 'ik', 'id')", market);
            Sql("INSERT INTO BrandMarketConfig (BrandID, Market, LangID, Currency, PostShop) VALUES ('GIO', @p0, 'SC', @p1, @p2)", market, currency, shop);
            Sql("INSERT INTO SyConfig VALUES (@p0, 'MAXQTY', ' 9 ')", shop);
            Sql("INSERT INTO ExchangeRate VALUES (@p0, 'USD', 0.25, '2020-01-01')", currency);
            Evict("ConfiguationManager");

            ConfiguationManager manager = ConfiguationManager.Instance;
            string title = null, keywords = null, desc = null;
            Assert.Equal("Item | Shop@ik | k@id | d", manager.GetPageTitle("GIO", market, " /item.aspx ", "SC", ref title, ref keywords, ref desc));
            Assert.Equal("Item | Shop", title);
            manager.GetPageTitle("GIO", market, "/none.aspx", "SC", ref title, ref keywords, ref desc);
            Assert.Equal("Shop", title);
            Assert.Equal("9", manager.GetSysConfigValue(market, "MAXQTY"));   // the market's post shop's setting
            Assert.Equal("", manager.GetSysConfigValue(market, "NONE"));
            Assert.Equal(0.25m, manager.GetExchangeRateByMarket(market, "USD"));
            Assert.Equal(1m, manager.GetExchangeRateByMarket(market, "EUR"));
            Assert.Equal("SC", manager.GetLangurageID("GIO", market));
        }

        // ---- IPRangeManager

        [Fact]
        public void IPRange_AddressGoesToTheSiteOfItsRangeType()
        {
            int b = Rnd.Next(0, 256), c = Rnd.Next(0, 255), type = Rnd.Next(1000000, int.MaxValue), bare = type - 1;
            long from = 252L * 16777216 + b * 65536L + c * 256L;   // 252.b.c.0
            Sql("DELETE FROM IPRang WHERE FromValue <= @p0 AND ToValue >= @p1", from + 511, from);
            Sql("INSERT INTO IPRang VALUES (@p0, @p1, @p2), (@p3, @p4, @p5)", from, from + 255, type, from + 256, from + 383, bare);
            Sql("INSERT INTO WebSiteMaster VALUES (@p0, 'http://site.example/')", type);

            IPRangeManager manager = IPRangeManager.Instance;
            IPRangeManager.RefreshAllData();
            Assert.Equal("http://site.example/", manager.GetIPWebSiteRef("252." + b + "." + c + ".9"));
            Assert.Equal("", manager.GetIPWebSiteRef("252." + b + "." + (c + 1) + ".5"));     // its type has no site
            Assert.Equal("", manager.GetIPWebSiteRef("252." + b + "." + (c + 1) + ".200"));   // in no range
            Assert.Equal("", manager.GetIPWebSiteRef("not an ip"));
        }

        // ---- LanguageResourceManager

        [Fact]
        public void LanguageResource_NoLanguageMeansTheMarketsDefault_KeptInMemoryUntilRefresh()
        {
            string key = NewID("R_"), detail = "Detail_" + key;
            Sql("INSERT INTO LanguageResources (LanguageID, ResourceKey, Value) VALUES ('SC', @p0, '<ul><li>a</li></ul>'), ('SC', @p1, 'd')", key, detail);

            LanguageResourceManager manager = LanguageResourceManager.Instance;
            string styled = manager.GetString("SC", key);
            Assert.StartsWith("<ul style=", styled);
            Assert.Contains("<li style=", styled);
            Assert.Equal(styled, manager.GetString("", key));   // running market CN: SC
            Assert.Equal(styled, manager.GetString(null, key));
            Assert.Equal("", manager.GetString("EN", key));     // no other language stands in
            Assert.Equal("", manager.GetString("SC", detail));  // Detail_ resources are not read one by one

            Sql("UPDATE LanguageResources SET Value = 'new' WHERE ResourceKey = @p0", key);
            Assert.Equal(styled, manager.GetString("SC", key));
            LanguageResourceManager.RefreshAllLangResource();
            Assert.Equal("new", manager.GetString("SC", key));
        }

        // ---- EventLogManager

        [Fact]
        public void EventLog_ReferredVisitorsAndCampaignsAlsoClicked()
        {
            string referrer = NewID("R");
            string insert = "INSERT INTO EventLogDetail (EventGUID, BrowserGUID, ToObject, ToRef, FromObject, EventDate) VALUES (UUID(), @p0, @p1, 1, @p2, NOW())";
            Guid b1 = Guid.NewGuid(), b2 = Guid.NewGuid(), b3 = Guid.NewGuid(), machine = Guid.NewGuid();
            Sql(insert, b1, "CN-GIO", referrer);
            Sql(insert, b1, "CN-GIO", referrer);
            Sql(insert, b2, "CN-GIO", referrer);
            Sql(insert, b3, "HK-GIO", referrer);
            EventLogManager manager = EventLogManager.Instance;
            Assert.Equal(2, manager.GradeCountVistors("GIO", "CN", referrer));
            Assert.Equal(0, manager.GradeCountVistors("GIO", "CN", NewID("R")));

            int c1 = Rnd.Next(1000000, 2000000000), c2 = c1 + 1, c3 = c1 + 2, c4 = c1 + 3;
            string click = "INSERT INTO ClickCampaignLog VALUES (@p0, @p1, NOW())";
            foreach (int c in new[] { c1, c2, c3 }) Sql(click, b1, c);
            foreach (int c in new[] { c1, c2 }) Sql(click, b2, c);
            foreach (int c in new[] { c1, c4 }) Sql(click, b3, c);
            Evict("EventLogManager");

            Assert.Empty(manager.GetAlsoViewCampaign(machine));
            manager.LogClickCampaign(machine, c1, "10.0.0.1");
            int[] also = manager.GetAlsoViewCampaign(machine).ToArray();
            Assert.Equal(c2, also[0]);   // clicked by most of those who clicked c1
            Assert.Equal(new[] { c2, c3, c4 }, also.OrderBy(c => c).ToArray());
            manager.LogClickCampaign(machine, c2, "x");
            Assert.Equal(new[] { c3, c4 }, manager.GetAlsoViewCampaign(machine).OrderBy(c => c).ToArray());   // not those clicked already
        }

        // ---- MemberADManager

        [Fact]
        public void MemberAD_NewBillShowsInTheCustomersBills()
        {
            string market = NewID("M");
            Guid customer = Guid.NewGuid(), receiver = Guid.NewGuid();
            Sql("INSERT INTO BillStatus VALUES ('GIO', @p0, 'B', 'booked')", market);
            MemberADManager manager = MemberADManager.Instance;
            Assert.Equal(0, manager.GetMemberADBill(market, "GIO", customer).MemberADBill.Count);

            manager.NewUniBill("GIO", market, customer, 88.5m, receiver, new DateTime(2026, 5, 1));
            MemberADDS ds = manager.GetMemberADBill(market, "GIO", customer);
            Assert.Equal(1, ds.MemberADBill.Count);
            Assert.Equal(88.5m, (decimal)ds.MemberADBill[0]["Amount"]);
            Assert.Equal("B", ds.MemberADBill[0]["StatusID"]);
            Assert.Equal(receiver, ds.MemberADBill[0]["ReceiverGUID"]);
            Assert.Equal("booked", ds.BillStatus[0]["Name"]);
        }

        // ---- QQDaimondManager

        [Fact]
        public void QQDaimond_KeyIsSubmittedOnceAndMarksTheFreeGet()
        {
            int diamond = Rnd.Next(1000000, 2000000000), type = diamond;
            Sql("INSERT INTO DiamondMaster VALUES (@p0, 'free', @p1, 1, NOW() - INTERVAL 1 DAY, NOW() + INTERVAL 1 DAY, 1)", diamond, type);
            QQDaimondManager manager = QQDaimondManager.Instance;
            Assert.Single(manager.GetFreeAvaileDiamonds(type));
            Assert.Contains(manager.GetAvaileDiamonds(), r => (int)r["DiamondID"] == diamond);

            Guid machine = Guid.NewGuid(), user = Guid.NewGuid();
            string ip = "10." + Rnd.Next(256) + "." + Rnd.Next(256) + "." + Rnd.Next(256);
            QQDaimondGetObjectRefType refType = (QQDaimondGetObjectRefType)0;
            QQDaimondDS.GetDiamondRecordDataTable key = manager.GenKey(diamond, refType, machine.ToString());
            Assert.Equal(key[0].KeyID, manager.GenKey(diamond, refType, machine.ToString())[0].KeyID);   // same ref, same key
            Assert.False(manager.IsFullFreeGet(user, machine, ip));

            QQDaimondDS.GetDiamondRecordDataTable record = manager.GetByKey(key[0].KeyID);
            record[0].QQID = "12345";
            record[0].EShopID = user;
            record[0].IPAddress = ip;
            manager.Submit(record);
            Assert.Equal("12345", manager.GetByKey(key[0].KeyID)[0].QQID);
            Assert.True(manager.IsFullFreeGet(user, Guid.NewGuid(), ""));
            Assert.True(manager.IsFullFreeGet(Guid.NewGuid(), Guid.NewGuid(), ip));
            Assert.Empty(manager.GetFreeAvaileDiamonds(type));   // its only diamond is taken
            Assert.Empty(manager.GenKey(diamond, refType, Guid.NewGuid().ToString()));
        }
    }
}
