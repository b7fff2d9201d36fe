using System;
using System.Linq;
using Tiger.EShop.Entity;
using Tiger.EShop.Entity.TDesignDSTableAdapters;
using Xunit;

using static Tiger.EShop.Tests.TestDb;

namespace Tiger.EShop.Tests
{
    /// <summary>TDesignDS queries that compute: vote counts and results, winners, the activity list and its sort, watches.</summary>
    public class TDesignDataTests
    {
        /// <summary>
        /// Guid.Empty stands for an anonymous voter, an unset filter or an empty series.
        /// </summary>
        private static readonly Guid Empty = Guid.Empty;


        /// <summary>
        /// Adds one vote on an object of type 'B' with an empty style. The date lets a test put the
        /// vote before or after a campaign's end.
        /// </summary>
        private static void Rate(Guid obj, Guid customer, Guid machine, int rate, DateTime date)
        {
            Sql("INSERT INTO ObjectRate (RateGuid, ReferenceObjectGuid, ReferenceObjectType, ReferenceStyleID, CustomerGuid, MachineGuid, CreateDate, Rate) VALUES (@p0, @p1, 'B', '', @p2, @p3, @p4, @p5)",
                Guid.NewGuid(), obj, customer, machine, date, rate);
        }

        private static void Audit(Guid obj, string passed)
        {
            Sql("INSERT INTO ObjectAudit (ReferenceObjectGuid, ReferenceObjectType, CreateDate, Passed, RejectOptionID, AuditDate) VALUES (@p0, 'B', NOW(), @p1, 0, NOW())", obj, passed);
        }

        /// <summary>
        /// A design of type 'D' with status 'B' in the given campaign. Number and title are the
        /// same for every design, so tests tell designs apart by their guids.
        /// </summary>
        private static Guid NewDesign(int campaign, Guid author)
        {
            Guid id = Guid.NewGuid();
            Sql("INSERT INTO Design (DesignGuid, DesignNumber, Title, AuthorGUID, CritiqueOrDesign, CreateDate, DesignCampaignID, Sort, Status) VALUES (@p0, 'T', 'design', @p1, 'D', NOW(), @p2, 1, 'B')", id, author, campaign);
            return id;
        }

        /// <summary>
        /// A random ID from 100000 up keeps this campaign apart from those of earlier runs. It
        /// began 30 days ago and ends endInDays from now, so a negative value gives a campaign that
        /// has ended. The description "camp" + id is what the winner test looks for.
        /// </summary>
        private static int NewCampaign(int endInDays)
        {
            int id = new Random().Next(100000, int.MaxValue);
            Sql("INSERT INTO DesignCampaign (ID, MarketID, CampaignType, Description, StartDate, EndDate, ScoreDate) VALUES (@p0, 'CN', 'B', @p1, NOW() - INTERVAL 30 DAY, NOW() + INTERVAL @p2 DAY, 7)",
                id, "camp" + id, endInDays);
            return id;
        }

        [Fact]
        public void SloganVotes_AreCountedPerSloganAndPerVoter()
        {
            Guid slogan = Guid.NewGuid(), unvoted = Guid.NewGuid(), customer = Guid.NewGuid(), machine = Guid.NewGuid();
            Sql("INSERT INTO Slogan (SloganID, Description, State, CreateDate) VALUES (@p0, 'go', 'B', NOW()), (@p1, 'none', 'B', NOW())", slogan, unvoted);
            Rate(slogan, customer, machine, 1, DateTime.Now);
            Rate(slogan, Empty, machine, 2, DateTime.Now);
            Rate(slogan, Guid.NewGuid(), Guid.NewGuid(), 4, DateTime.Now);

            SlogansVoteTableAdapter adapter = new SlogansVoteTableAdapter();
            TDesignDS.SlogansVoteRow all = adapter.GetSloganVoteData().Single(r => (Guid)r["SloganID"] == slogan);
            // Three votes with rates 1, 2 and 4 give VoteCount 3 and RateSum 1 + 2 + 4 = 7.
            Assert.Equal(3, (int)all["VoteCount"]);
            Assert.Equal(7, (int)all["RateSum"]);
            // A slogan without votes is left out of the full list, but FillByID still returns a
            // row for it, with a count of 0.
            Assert.DoesNotContain(adapter.GetSloganVoteData(), r => (Guid)r["SloganID"] == unvoted);

            // The member's vote and the anonymous vote share a machine, yet each query finds only
            // its own, so the anonymous sum is 2, not 3.
            Assert.Equal(1, (int)adapter.GetDataByUser(customer, machine).Single()["VoteCount"]);
            Assert.Equal(2, (int)adapter.GetDataByUser(Empty, machine).Single()["RateSum"]);

            TDesignDS ds = new TDesignDS();
            adapter.FillByID(ds.SlogansVote, unvoted);
            Assert.Equal(0, (int)ds.SlogansVote.Single()["VoteCount"]);
        }

        [Fact]
        public void DesignResult_ScoresEndedCampaignsFromVotesBeforeTheEnd()
        {
            int ended = NewCampaign(-1), running = NewCampaign(5);
            // These are high bits, and each OptionID equals its bit. REPLACE lets the test run
            // again over the rows an earlier run left.
            const int bit1 = 1 << 20, bit2 = 1 << 21, multi = 1 << 22;
            Sql("REPLACE INTO RateOption (OptionID, ObjectType, NameLKey, RateBit, ScoreValue, SingleOrMulti) VALUES (@p0, 'B', 'a', @p0, 3, 'S'), (@p1, 'B', 'b', @p1, 5, 'S'), (@p2, 'B', 'buy', @p2, 100, 'M')",
                bit1, bit2, multi);
            Guid scored = NewDesign(ended, Guid.NewGuid()), unrated = NewDesign(ended, Guid.NewGuid()), live = NewDesign(running, Guid.NewGuid());
            // Only votes before the end count. The votes of 3 and 2 days ago give (3 + 5) / 2 = 4,
            // and the multi option's 100 adds nothing. The vote made now, after the end, is left
            // out.
            Rate(scored, Guid.NewGuid(), Empty, bit1 | multi, DateTime.Now.AddDays(-3));
            Rate(scored, Guid.NewGuid(), Empty, bit2, DateTime.Now.AddDays(-2));
            Rate(scored, Guid.NewGuid(), Empty, bit2, DateTime.Now);
            Rate(live, Guid.NewGuid(), Empty, bit1, DateTime.Now.AddDays(-1));

            TDesignDS.DesignResultDataTable results = new DesignResultTableAdapter().GetData();
            TDesignDS.DesignResultRow row = results.FindByCampIDDesignID(ended, scored);
            Assert.Equal(4m, row.AverageScroe);
            Assert.Equal(2, row.RateCount);
            // A design without votes in an ended campaign gets -1 for both the average and the
            // count.
            Assert.Equal(-1m, results.FindByCampIDDesignID(ended, unrated).AverageScroe);
            Assert.Equal(-1, results.FindByCampIDDesignID(ended, unrated).RateCount);
            // Designs of a running campaign are not scored.
            Assert.Null(results.FindByCampIDDesignID(running, live));
        }

        [Fact]
        public void Winners_ByAuthorAndByDay()
        {
            int campaign = NewCampaign(-1);
            Guid author = Guid.NewGuid();
            Guid today = NewDesign(campaign, author), earlier = NewDesign(campaign, author), nominee = NewDesign(campaign, author);
            // Two winners, one today and one 400 days ago, and a nominee with IsWinner 'N'.
            Sql("INSERT INTO DesignWinner (ID, ObjectID, AutherID, Date, IsWinner) VALUES (@p0, @p1, @p4, NOW(), 'Y'), (@p0, @p2, @p4, NOW() - INTERVAL 400 DAY, 'Y'), (@p0, @p3, @p4, NOW(), 'N')",
                campaign, today, earlier, nominee, author);

            DesignTableAdapter designs = new DesignTableAdapter();
            // Only rows with IsWinner 'Y' count as the author's wins.
            Assert.Equal(new[] { earlier, today }.OrderBy(g => g), designs.GetDataByWinner(author).Select(r => r.DesignGuid).OrderBy(g => g));

            TDesignDS ds = new TDesignDS();
            // Day 0 is today: it finds today's winner but neither the older winner nor the
            // nominee.
            designs.FillByWinDay(ds.Design, 0);
            Assert.Contains(ds.Design, r => r.DesignGuid == today);
            Assert.DoesNotContain(ds.Design, r => r.DesignGuid == nominee || r.DesignGuid == earlier);

            ds = new TDesignDS();
            designs.FillByWinDay2(ds.Design, 399);   // no winner on that day: the latest day before it
            Assert.Contains(ds.Design, r => r.DesignGuid == earlier);

            TDesignDS.DesignWinnerRow winner = new DesignWinnerTableAdapter().GetData().First(r => (Guid)r["ObjectID"] == today);
            Assert.Equal("camp" + campaign, winner.Description);
        }

        [Fact]
        public void NewDesign_IsNumberedPerTypeAndDay_AndPublishedAfterItsAudit()
        {
            DesignTableAdapter adapter = new DesignTableAdapter();
            // Each call makes a new design numbered "C", then the date as yyMMdd, then a running
            // number. Substring(7) skips those 1 + 6 characters, and the second number is one more
            // than the first.
            TDesignDS.DesignDataTable first = adapter.GetDataByNew("C", "CN"), second = adapter.GetDataByNew("C", "CN");
            string prefix = "C" + DateTime.Now.ToString("yyMMdd");
            Assert.StartsWith(prefix, first[0].DesignNumber);
            Assert.Equal(int.Parse(first[0].DesignNumber.Substring(7)) + 1, int.Parse(second[0].DesignNumber.Substring(7)));

            TDesignDS.DesignRow row = first[0];
            row.Title = "t" + Guid.NewGuid().ToString("N");
            row.AuthorGUID = Guid.NewGuid();
            Assert.Equal(1, adapter.Update(first));
            // The design is not published until its audit passes.
            Assert.Empty(adapter.GetDataByPublishedAndDesignGuid(row.DesignGuid));
            Audit(row.DesignGuid, "Y");
            // The first argument filters by type and the second matches part of the title. The 'C'
            // row is found under "CD" by a piece of its title, but not under "D", even by the
            // whole title.
            Assert.Single(adapter.GetDataByPublished("CD", row.Title.Substring(3)));
            Assert.Empty(adapter.GetDataByPublished("D", row.Title));
        }

        [Fact]
        public void EverythingList_PublishedItems_WithSortValuesWatchesAndFilters()
        {
            Guid author = Guid.NewGuid(), commenter = Guid.NewGuid(), topic = Guid.NewGuid(), photo = Guid.NewGuid(), hidden = Guid.NewGuid();
            string word = "w" + Guid.NewGuid().ToString("N").Substring(0, 10);
            // The second post is audited as not passed, so no list may show it.
            Sql("INSERT INTO TopicPost (TopicPostGuid, Subject, Content, TopicCategoryID, ReferenceStyle, Author, CreateDate, Status) VALUES (@p0, @p3, 'c', 2, 'S1', @p2, NOW() - INTERVAL 2 DAY, 'Y'), (@p1, 'x', 'c', 2, '', @p2, NOW(), 'Y')",
                topic, hidden, author, word);
            Sql("INSERT INTO StyleLifePhoto (LifePhotoGuid, StyleID, ColorID, AuthorGUID, CreateDate, Status, Title, Description) VALUES (@p0, 'S2', '01', @p1, NOW() - INTERVAL 1 DAY, 'Y', 'p', 'd')", photo, author);
            Audit(topic, "Y");
            Audit(photo, "Y");
            Audit(hidden, "N");
            // A market property on the photo: the list filtered to "CN" leaves it out.
            Sql("INSERT INTO TopicProperty (TopicGuid, `Key`, Value) VALUES (@p0, 'CMAKT', 'HK')", photo);
            // Of the three watches one is cancelled, so the topic's WatchCount is 2.
            Sql("INSERT INTO Watch (ReferenceObjectGuid, CustomerGuid, CreateDate, Cancel) VALUES (@p0, @p1, NOW(), 'N'), (@p0, @p2, NOW(), 'N'), (@p0, @p3, NOW(), 'Y')", topic, Guid.NewGuid(), Guid.NewGuid(), Guid.NewGuid());
            // This comment is how the list finds the topic by its commenter.
            Sql("INSERT INTO ObjectComment (CommentGuid, ReferenceObjectGuid, Content, Author, CreateDate, Cancel) VALUES (@p0, @p1, 'nice', @p2, NOW(), '')", Guid.NewGuid(), topic, commenter);

            TDesignDS.ObjectSortIndexDataTable sort = new TDesignDS.ObjectSortIndexDataTable();
            TDesignDS.ObjectSortIndexRow index = sort.NewObjectSortIndexRow();
            index.ObjectID = topic; index.Index = 5; index.Value = 9; index.AddDate = 3;
            sort.AddObjectSortIndexRow(index);
            Assert.Equal(1, new ObjectSortIndexTableAdapter().Update(index));

            EverythingListTableAdapter adapter = new EverythingListTableAdapter();
            // The arguments are market, author, commenter and search word. An empty string or
            // Guid.Empty leaves that filter off.
            TDesignDS.EverythingListDataTable mine = adapter.GetData("", author, Empty, "");
            Assert.Equal(new[] { topic, photo }, mine.Select(r => r.ItemID));   // the topic's sort date moved 3 days on
            TDesignDS.EverythingListRow t = mine[0];
            Assert.Equal("B", t["ItemType"]);
            // Created 2 days ago and moved 3 days on, the sort date is tomorrow, with no time of
            // day. That is later than the photo's, so the topic comes first.
            Assert.Equal(DateTime.Today.AddDays(1), (DateTime)t["SortDate"]);
            Assert.Equal(5, (int)t["SortIndex"]);
            Assert.Equal(2, (int)t["WatchCount"]);
            Assert.Equal(Empty, t.SeriesID);
            Assert.Equal("P", mine[1]["ItemType"]);

            Assert.Equal(new[] { topic }, adapter.GetData("CN", author, Empty, "").Select(r => r.ItemID));
            Assert.Equal(new[] { topic }, adapter.GetData("CN", Empty, commenter, "").Select(r => r.ItemID));
            Assert.Equal(new[] { topic }, adapter.GetData("", Empty, Empty, word).Select(r => r.ItemID));
        }

        [Fact]
        public void StyleWatch_NewRefIsReused_AndOthersAlsoWatchedAreRanked()
        {
            // The names are unique to this run, so rows from earlier runs do not count.
            string style = "S" + Guid.NewGuid().ToString("N").Substring(0, 10), a = style + "A", b = style + "B";
            StyleWatchRefTableAdapter adapter = new StyleWatchRefTableAdapter();
            // A second call for the same style and colour returns the reference the first call
            // made.
            Guid mine = adapter.GetDataByNewStyleWatch(style, "01")[0].ReferenceObjectGuid;
            Assert.Equal(mine, adapter.GetDataByNewStyleWatch(style, "01")[0].ReferenceObjectGuid);
            Guid refA = adapter.GetDataByNewStyleWatch(a, "02")[0].ReferenceObjectGuid, refB = adapter.GetDataByNewStyleWatch(b, "03")[0].ReferenceObjectGuid;

            Guid c1 = Guid.NewGuid(), c2 = Guid.NewGuid();
            // mine is watched by c1 and c2, refB by both, and refA by c1 only.
            Sql("INSERT INTO Watch (ReferenceObjectGuid, CustomerGuid, ReferenceObjectType, CreateDate, Cancel) VALUES " +
                "(@p0, @p3, 'X', NOW(), 'N'), (@p0, @p4, 'X', NOW(), 'N'), (@p1, @p3, 'X', NOW(), 'N'), (@p2, @p3, 'X', NOW(), 'N'), (@p2, @p4, 'X', NOW(), 'N')", mine, refA, refB, c1, c2);

            // These are other styles watched by those who watch this one, most shared watchers
            // first: b has two, a has one.
            Assert.Equal(new[] { b, a }, adapter.GetDataByOtherStyle(style, "").Select(r => r.Style));
            Assert.Equal(new[] { mine, refA, refB }.OrderBy(g => g), adapter.GetDataByCust(c1).Select(r => r.ReferenceObjectGuid).OrderBy(g => g));
        }
    }
}
