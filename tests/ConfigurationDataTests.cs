using System;
using System.Linq;
using Tiger.EShop.Entity;
using Tiger.EShop.Entity.BrowserEventLogDSTableAdapters;
using Tiger.EShop.Entity.ConfiguationDSTableAdapters;
using Tiger.EShop.Entity.IPRangDSTableAdapters;
using Tiger.EShop.Entity.QQDaimondDSTableAdapters;
using Xunit;

using static Tiger.EShop.Tests.TestDb;

namespace Tiger.EShop.Tests
{
    /// <summary>The configuration and logging DataSets' queries that compute (ConfiguationDS, IPRangDS, BrowserEventLogDS, QQDaimondDS).</summary>
    public class ConfigurationDataTests
    {
        /// <summary>
        /// Random ids and Guid-based names keep these rows apart from whatever else the shared test
        /// database holds.
        /// </summary>
        private static readonly Random Rnd = new Random();


        [Fact]
        public void IPRange_IsFoundByAddress_NarrowestFirst()
        {
            int a = Rnd.Next(1, 250);
            // 16777216 is 2^24 and 65536 is 2^16, so b is a.x.0.0 as an unsigned 32-bit number.
            // With a = 10 and x = 3, b = 167772160 + 196608 = 167968768.
            long b = a * 16777216L + Rnd.Next(0, 200) * 65536L;   // a.x.0.0
            // Type 1 covers all of a.x.*.*, type 2 covers a.x.1.0 to a.x.1.255 (b+256 to b+511),
            // and type 3 covers a.x.4.0 to a.x.7.255 (b+1024 to b+2047).
            Sql("INSERT INTO IPRang VALUES (@p0, @p1, 1), (@p2, @p3, 2), (@p4, @p5, 3)", b, b + 65535, b + 256, b + 511, b + 1024, b + 2047);
            // Shifting back by 16 and masking recovers x. The address a.x.1.7 is b + 263.
            string ip = a + "." + (b >> 16 & 255) + ".1.7";   // in the first two ranges only

            IPRangDS.IPRangDataTable table = new IPRangDS.IPRangDataTable();
            new IPRangTableAdapter().Fill(table, ip);

            // Type 2 spans 256 addresses and type 1 spans 65536, so the narrower range must come
            // first.
            Assert.Equal(new[] { 2, 1 }, table.Select(r => r.Type).ToArray());
            // An empty address is expected to return every range, so at least the three rows above
            // come back.
            new IPRangTableAdapter().Fill(table, string.Empty);
            Assert.True(table.Count >= 3);
        }

        [Fact]
        public void EventLog_SummaryAndReferredVisitors()
        {
            Guid browser = Guid.NewGuid(), other = Guid.NewGuid();
            // A fresh referrer keeps other tests' events out of the counts.
            string referrer = "R" + Guid.NewGuid().ToString("N").Substring(0, 10);
            string insert = "INSERT INTO EventLogDetail (EventGUID, BrowserGUID, ToObject, ToRef, FromObject, EventDate) VALUES (UUID(), @p0, @p1, @p2, @p3, @p4)";
            Sql(insert, browser, "CN-TG", 1, referrer, new DateTime(2026, 1, 2));
            Sql(insert, browser, "CN-TG", 1, referrer, new DateTime(2026, 1, 5));
            Sql(insert, browser, "ST-1", 13, "", new DateTime(2026, 1, 3));
            Sql(insert, other, "CN-TG", 1, referrer, new DateTime(2026, 1, 4));
            Sql(insert, other, "HK-TG", 1, referrer, new DateTime(2026, 1, 4));   // another market

            EventLogSummerTableAdapter adapter = new EventLogSummerTableAdapter();
            // Two distinct browsers came from the referrer to CN-TG, and browser's repeat visit
            // counts once. The HK-TG event and the ST-1 event without a referrer do not count.
            Assert.Equal(2, Convert.ToInt32(adapter.GradeCountVisitors("TG", "CN", referrer)));
            Assert.Equal(0, Convert.ToInt32(adapter.GradeCountVisitors("TG", "CN", referrer + "x")));

            BrowserEventLogDS.EventLogSummerDataTable summary = adapter.GetDataByBrowser("CN", "TG", browser);
            Assert.Equal(1, summary.Count);
            // VisitCount takes only the browser's two CN-TG events, while EventCount takes all
            // three, the ST-1 event included.
            Assert.Equal(2, summary[0].VisitCount);
            Assert.Equal(3, summary[0].EventCount);
            Assert.Equal(new DateTime(2026, 1, 2), summary[0].FirstDate);
            Assert.Equal(new DateTime(2026, 1, 5), summary[0].LastDate);
            Assert.Equal(0, adapter.GetDataByBrowser("CN", "TG", Guid.NewGuid()).Count);
        }

        [Fact]
        public void AlsoClickCampaign_CountsBrowsersThatClickedBoth()
        {
            int c1 = Rnd.Next(1000000, 2000000000), c2 = c1 + 1, c3 = c1 + 2;
            Guid b1 = Guid.NewGuid(), b2 = Guid.NewGuid();
            BrowserEventLogDS.ClickCampaignLogDataTable log = new BrowserEventLogDS.ClickCampaignLogDataTable();
            DateTime now = new DateTime(2026, 3, 1, 10, 0, 0);
            log.AddClickCampaignLogRow(b1, c1, now);
            // b1 clicks c1 twice. Pairs count browsers, not clicks, so (c1, c2) stays 2 rather
            // than 3.
            log.AddClickCampaignLogRow(b1, c1, now.AddMinutes(1));
            log.AddClickCampaignLogRow(b1, c2, now);
            log.AddClickCampaignLogRow(b2, c1, now);
            log.AddClickCampaignLogRow(b2, c2, now);
            log.AddClickCampaignLogRow(b2, c3, now);
            // Each added row is an insert, the repeated (b1, c1) included.
            Assert.Equal(6, new ClickCampaignLogTableAdapter().Update(log));

            BrowserEventLogDS.AlsoClickCampaignDataTable also = new AlsoClickCampaignTableAdapter().GetData();
            Assert.Equal(2, also.FindByClickCampaignIDAlsoClickCampaignID(c1, c2).Count);
            // Only b2 clicked c3. Pairs are looked up with the campaign first and the one also
            // clicked second.
            Assert.Equal(1, also.FindByClickCampaignIDAlsoClickCampaignID(c3, c1).Count);
            // No campaign is paired with itself, even for a browser that clicked it twice.
            Assert.Null(also.FindByClickCampaignIDAlsoClickCampaignID(c1, c1));
        }

        [Fact]
        public void Diamonds_AvailabilityKeysAndSubmit()
        {
            // Both diamonds share this random type, so the availability query sees only them.
            int open = Rnd.Next(1000000, 2000000000), expired = open + 1, typeID = open;
            Sql("INSERT INTO DiamondMaster VALUES (@p0, 'open', @p2, 1, NOW() - INTERVAL 1 DAY, NOW() + INTERVAL 1 DAY, 1), " +
                "(@p1, 'expired', @p2, 1, NOW() - INTERVAL 9 DAY, NOW() - INTERVAL 1 DAY, NULL)", open, expired, typeID);
            DiamondMasterTableAdapter master = new DiamondMasterTableAdapter();
            Assert.Equal(new[] { open }, master.GetDataByFreeAvailable(typeID).Select(r => (int)r["DiamondID"]).ToArray());

            GetDiamondRecordTableAdapter records = new GetDiamondRecordTableAdapter();
            Guid machine = Guid.NewGuid(), user = Guid.NewGuid();
            QQDaimondDS.GetDiamondRecordDataTable key = records.GetDataByGenKey(open, 0, machine.ToString());
            Assert.Equal(1, key.Count);
            Assert.Equal(key[0].KeyID, records.GetDataByGenKey(open, 0, machine.ToString())[0].KeyID);   // same ref, same key
            Assert.Equal(0, records.GetDataByGenKey(expired, 0, machine.ToString()).Count);
            // This stays "0" until a key has been submitted for this user or machine.
            Assert.Equal("0", records.CheckExistsFullFreeGet(user, machine, "").ToString());
            Guid second = records.GetDataByGenKey(open, 0, Guid.NewGuid().ToString())[0].KeyID;   // a second key before any is submitted

            Assert.Equal(1, records.Submit(key[0].KeyID, "12345", user, open, "10.0.0.1"));
            Assert.Equal(0, records.Submit(key[0].KeyID, "54321", user, open, "10.0.0.1"));   // only once
            Assert.Equal(0, records.Submit(second, "54321", Guid.NewGuid(), open, ""));   // its one diamond is taken
            Assert.Equal("12345", records.GetDataByGetByKey(key[0].KeyID)[0].QQID);
            // After the submit, the machine alone or the user alone is enough to report a free
            // get.
            Assert.Equal("1", records.CheckExistsFullFreeGet(Guid.NewGuid(), machine, "").ToString());
            Assert.Equal("1", records.CheckExistsFullFreeGet(user, Guid.NewGuid(), "").ToString());
            Assert.Empty(master.GetDataByFreeAvailable(typeID));   // its one diamond is taken
            Assert.Equal(0, records.GetDataByGenKey(open, 0, Guid.NewGuid().ToString()).Count);
        }

        [Fact]
        public void HtmlContent_UpdateHtmlUpsertsAndCancels_ExchangeRateIsLatestInEffect()
        {
            string market = "M" + Guid.NewGuid().ToString("N").Substring(0, 8);
            HtmlContentTableAdapter html = new HtmlContentTableAdapter();
            // With the same brand, market, key and level, the second call replaces the first
            // rather than adding a row.
            html.UpdateHTML("TG", market, "K1", "", "t1", "c1", "N");
            html.UpdateHTML("TG", market, "K1", "", "t2", "c2", "N");
            html.UpdateHTML("TG", market, "K1", "V", "t3", "c3", "N");
            ConfiguationDS.HtmlContentDataTable table = html.GetDataByKey("TG", market, "K1");
            Assert.Equal(2, table.Count);
            Assert.Equal("c2", table.FindByMarketIDKeyLevel(market, "K1", "").Content);
            // "Y" as the last argument removes the V level row, leaving the common one.
            html.UpdateHTML("TG", market, "K1", "V", "", "", "Y");
            Assert.Equal(1, html.GetDataByKey("TG", market, "K1").Count);

            Sql("INSERT INTO ExchangeRate VALUES (@p0, 'USD', 0.1, '2020-01-01'), (@p0, 'USD', 0.2, '2025-01-01'), (@p0, 'USD', 0.3, NOW() + INTERVAL 9 DAY)", market);
            ConfiguationDS.ExchangeRateDataTable rate = new ExchangeRateTableAdapter().GetData(market, "USD");
            // The row dated nine days ahead is not in effect yet. Of the two past rates, the later
            // one, 0.2, wins.
            Assert.Equal(0.2m, rate[0].Rate);
        }
    }
}
