using System;
using System.Collections;
using System.Linq;
using Tiger.EShop.BusinessLogic;
using Tiger.EShop.Entity;
using Tiger.EShop.Entity.TDesignDSTableAdapters;
using Xunit;

using static Tiger.EShop.Tests.TestDb;

namespace Tiger.EShop.Tests
{
    /// <summary>The rules of TDesignManager: votes and their counts, winners, points for the authors of life photos, audits, watches, sort indexes.
    /// Points go through CustomerLogicManager.AccountBalanceAddPoints, expected to write one AccountBalance row per call.</summary>
    public class TDesignManagerTests
    {
        private static readonly Guid Empty = Guid.Empty;
        private static TDesignManager M { get { return TDesignManager.Instance; } }

        private static TDesignDS.ObjectAuditRow Audit(Guid id) { return new ObjectAuditTableAdapter().GetDataByObjectID(id).SingleOrDefault(); }

        [Fact]
        public void Votes_OnePerVoterReplacedOnRevote_CountedAfterEachVote()
        {
            Guid design = Guid.NewGuid(), slogan = Guid.NewGuid(), c1 = Guid.NewGuid(), m1 = Guid.NewGuid(), m2 = Guid.NewGuid();
            string style = "S" + Guid.NewGuid().ToString("N").Substring(0, 12);
            Sql("INSERT INTO Slogan (SloganID, Description, State, CreateDate) VALUES (@p0, 'go', 'B', NOW())", slogan);
            Evict("TDesignManager");
            Assert.Empty(M.GetDSRateResult(design).ObjectRate);   // cached empty, refreshed by the votes below
            Assert.DoesNotContain(M.GetSlogansVote().SlogansVote, r => (Guid)r["SloganID"] == slogan);

            M.RateObject(design, "B", "", c1, m1, 3);
            M.RateObject(design, "B", "", Empty, m2, 5);             // anonymous: by machine
            M.RateObject(design, "B", "", c1, m2, 6);                // the member votes again: replaces his vote
            M.RateObject(Empty, "B", "", c1, m1, 9);                 // neither object nor style: ignored
            Assert.Equal(new[] { 5, 6 }, M.GetDSRateResult(design).ObjectRate.Select(r => r.Rate).OrderBy(r => r));
            Assert.Equal(6, M.GetDSRateResult(design, "", c1, m1).ObjectRate.Single().Rate);
            Assert.Equal(5, M.GetDSRateResult(design, "", Empty, m2).ObjectRate.Single().Rate);
            Assert.Single(M.GetDSRateResultByCustomer(c1).ObjectRate);
            Assert.Single(M.GetDSRateResultByMachID(m2).ObjectRate);  // only the anonymous vote of that machine

            M.RateObject(Empty, "S", style, Empty, m1, 2);           // a style without an object
            M.RateObject(Empty, "S", style, Empty, m1, 4);
            Assert.Equal(4, M.GetDSRateResult(Empty, style, Empty, m1).ObjectRate.Single().Rate);

            M.RateObject(slogan, "O", "", c1, m1, 1);
            M.RateObject(slogan, "O", "", Empty, m1, 2);
            TDesignDS.SlogansVoteRow votes = M.GetSlogansVote().SlogansVote.Single(r => (Guid)r["SloganID"] == slogan);
            Assert.Equal(2, (int)votes["VoteCount"]);
            Assert.Equal(3, (int)votes["RateSum"]);
            Assert.Equal(1, (int)M.GetSlogansVoteByUser(c1, m1).SlogansVote.Single()["RateSum"]);

            M.SaveMePOstIp(design, "B", c1, m1, "10.0.0.1", 7, "CN");
            M.SaveMePOstIp(design, "B", c1, m1, "10.0.0.2", 8, "CN");   // one IP record per object
            Assert.Equal("10.0.0.2", (string)M.GetMePostIP(design).MEPostIP.Single()["IP"]);
        }

        [Fact]
        public void Winners_ByAuthorAndByDesign()
        {
            int campaign = new Random().Next(100000, int.MaxValue);
            Guid author = Guid.NewGuid(), won = Guid.NewGuid(), nominated = Guid.NewGuid();
            Sql("INSERT INTO Design (DesignGuid, DesignNumber, AuthorGUID, CritiqueOrDesign, CreateDate, DesignCampaignID, Status) VALUES (@p0, 'W', @p2, 'D', NOW(), @p3, 'B'), (@p1, 'N', @p2, 'D', NOW(), @p3, 'B')",
                won, nominated, author, campaign);
            Sql("INSERT INTO DesignWinner (ID, ObjectID, AutherID, Date, IsWinner) VALUES (@p0, @p1, @p3, NOW(), 'Y'), (@p0, @p2, @p3, NOW(), 'N')", campaign, won, nominated, author);
            Evict("TDesignManager");

            Assert.True(M.IsWinner(author));
            Assert.False(M.IsWinner(Guid.NewGuid()));
            Assert.True(M.IsWinDesign(won));
            Assert.False(M.IsWinDesign(nominated));
            Assert.Equal(2, M.GetDesignWinner().DesignWinner.Count(r => (Guid)r["AutherID"] == author));
            Assert.Contains(M.GetDesignByWinner(author).Design, r => r.DesignGuid == won);
        }

        [Fact]
        public void LifePhoto_PointsForTheAuthor_OnUploadAndStaffPick_TakenBackWhenWithdrawn()
        {
            string market = "M" + Guid.NewGuid().ToString("N").Substring(0, 8);
            Sql("INSERT INTO BrandMarketConfig (BrandID, Market, LifePhotoUpload, LifePhotoSelected) VALUES ('GIO', @p0, 10, 20)", market);
            Evict("ConfiguationManager");
            Guid author = Guid.NewGuid();
            TDesignDS.StyleLifePhotoDataTable photos = new TDesignDS.StyleLifePhotoDataTable();
            TDesignDS.StyleLifePhotoRow photo = photos.NewStyleLifePhotoRow();
            photo.LifePhotoGuid = Guid.NewGuid(); photo.AuthorGUID = author; photo.StyleID = "S1"; photo.CreateDate = DateTime.Now; photo.Status = "Y"; photo.Selected = "Y";
            photos.AddStyleLifePhotoRow(photo);
            Func<string> points = () => string.Join(" ", new AccountBalancePoints().Of(author, photo.LifePhotoGuid.ToString()));

            Assert.True(M.SaveDTStyleLifePhoto(photos, market));
            Assert.Equal("70:10.00 72:20.00", points());                          // uploaded and picked
            photo.Status = "N"; photo.Selected = "N";
            Assert.True(M.SaveDTStyleLifePhoto(photos, market));
            Assert.Equal("-70:-10.00 -72:-20.00 70:10.00 72:20.00", points());    // withdrawn: taken back
            photo.Status = "Y"; photo["Selected"] = DBNull.Value;
            Assert.True(M.SaveDTStyleLifePhoto(photos, market, true));            // diploid: 300 for the upload, the pick doubled
            Assert.Equal("-70:-10.00 -72:-20.00 -72:-40.00 70:10.00 72:20.00 74:300.00", points());
            Assert.Equal(0L, Convert.ToInt64(Sql("SELECT COUNT(*) FROM AccountBalance WHERE CustomerGUID = @p0 AND (Market <> @p1 OR Kind <> '02')", author, market)));

            photo.Title = "t";
            Assert.True(M.SaveDTStyleLifePhoto(photos, "NOCONFIG"));             // a market without points: none
            Assert.Equal(6, points().Split(' ').Length);
        }

        [Fact]
        public void Audits_ByKindOfObject_CancelledWithTheTopic()
        {
            Guid customer = Guid.NewGuid(), design = Guid.NewGuid(), slogan = Guid.NewGuid();
            string number = "D" + Guid.NewGuid().ToString("N").Substring(0, 12);
            Sql("INSERT INTO Design (DesignGuid, DesignNumber, AuthorGUID, CritiqueOrDesign, CreateDate, Status) VALUES (@p0, @p1, @p2, 'D', NOW(), 'A')", design, number, customer);
            Sql("INSERT INTO Slogan (SloganID, Description, State, CreateDate) VALUES (@p0, 'new', 'A', NOW())", slogan);

            Assert.True(M.ConfirmDesignSubmit(number));                          // submitted design: waits for the audit
            Assert.Equal("B", new DesignTableAdapter().GetDataByGuid(design)[0].Status);
            Assert.Equal("B/N", Audit(design).ReferenceObjectType + "/" + Audit(design).Passed);
            Assert.False(M.ConfirmDesignSubmit("nosuchnumber"));
            Assert.True(M.ConfirmSloganSubmit(slogan));
            Assert.Equal("B", new SloganTableAdapter().GetDataByID(slogan)[0].State);
            Assert.Equal("O/N", Audit(slogan).ReferenceObjectType + "/" + Audit(slogan).Passed);
            Assert.Contains(M.GetDTObjectAuditHasNotPassed(), r => r.ReferenceObjectGuid == slogan);

            Assert.True(M.UploadPortrait(customer, "HK"));                        // portrait: passed at once, market noted
            Assert.Equal("H/Y", Audit(customer).ReferenceObjectType + "/" + Audit(customer).Passed);
            Assert.Equal("HK", M.FindPhotoMarketByGuid(customer));

            TDesignDS.ObjectCommentDataTable comments = new TDesignDS.ObjectCommentDataTable();
            TDesignDS.ObjectCommentRow comment = comments.NewObjectCommentRow();
            comment.CommentGuid = Guid.NewGuid(); comment.ReferenceObjectGuid = design; comment.Content = "nice"; comment.Author = customer; comment.CreateDate = DateTime.Now;
            comments.AddObjectCommentRow(comment);
            Assert.True(M.PostComment(comments));                                 // comment: passed at once
            Assert.Equal("D/Y", Audit(comment.CommentGuid).ReferenceObjectType + "/" + Audit(comment.CommentGuid).Passed);

            Guid group = Guid.NewGuid(), groupPhoto = Guid.NewGuid();
            Sql("INSERT INTO StyleLifePhoto (LifePhotoGuid, AuthorGUID, CreateDate, Status, StyleGroupID) VALUES (@p0, @p1, NOW(), 'Y', @p2)", groupPhoto, customer, group);
            TDesignDS.StyleLifePhotoDataTable photos = new TDesignDS.StyleLifePhotoDataTable();
            TDesignDS.StyleLifePhotoRow photo = photos.NewStyleLifePhotoRow();
            photo.LifePhotoGuid = Guid.NewGuid(); photo.AuthorGUID = customer; photo.CreateDate = DateTime.Now; photo.Status = "Y"; photo.StyleGroupID = group;
            photos.AddStyleLifePhotoRow(photo);
            Assert.True(M.PostLifePhoto(photos, "NOCONFIG"));                     // life photo: it and the photos of its style group wait for the audit
            Assert.Equal("G/N G/N", string.Join(" ", new[] { photo.LifePhotoGuid, groupPhoto }.Select(g => Audit(g).ReferenceObjectType + "/" + Audit(g).Passed)));

            TDesignDS.TopicPostDataTable topics = new TDesignDS.TopicPostDataTable();
            TDesignDS.TopicPostRow topic = topics.NewTopicPostRow();
            topic.TopicPostGuid = Guid.NewGuid(); topic.Subject = "s"; topic.Content = "please <b>"; topic.Author = customer; topic.CreateDate = DateTime.Now; topic.Status = "Y";
            topics.AddTopicPostRow(topic);
            Assert.False(M.PostStyleTopic(topics));                               // markup refused
            Assert.Null(Audit(topic.TopicPostGuid));
            topic.Content = "please select drop this selection";
            Assert.True(M.PostStyleTopic(topics));                                // the words go where they stand alone, the case stays
            Assert.Equal("please   this selection", new TopicPostTableAdapter().GetDataPublishedByTopicID(topic.TopicPostGuid).Single().Content);
            Assert.Equal("C/Y", Audit(topic.TopicPostGuid).ReferenceObjectType + "/" + Audit(topic.TopicPostGuid).Passed);
            topic.Status = "X";
            Assert.True(M.PostStyleTopic(topics));                                // deleted topic: its audit cancelled
            Assert.Equal("N", Audit(topic.TopicPostGuid).Passed);
            Assert.Empty(new TopicPostTableAdapter().GetDataPublishedByTopicID(topic.TopicPostGuid));
        }

        [Fact]
        public void Watches_OnOffAndOnAgain_OnePerMemberAndObject()
        {
            Guid topic = Guid.NewGuid(), design = Guid.NewGuid(), member = Guid.NewGuid();
            Sql("INSERT INTO TopicPost (TopicPostGuid, Subject, Content, Author, CreateDate, Status) VALUES (@p0, 's', 'c', @p1, NOW(), 'Y')", topic, Guid.NewGuid());
            Assert.True(M.WatchObject(topic, "C", member, true));
            Assert.True(M.WatchObject(topic, "C", member, true));                 // again: still one watch
            Assert.Single(M.GetDTWatch(topic, member));
            Assert.True(M.WatchObject(topic, "C", member, false));
            Assert.Empty(M.GetDTWatch(topic, member));
            Assert.True(M.WatchObject(topic, "C", member, true));
            Assert.True(M.WatchObject(design, "B", member, true));
            Assert.True(M.WatchObject(design, "B", member, true));
            Assert.Equal(new[] { topic, design }.OrderBy(g => g), M.GetWatchByCustomer(member).Watch.Select(r => r.ReferenceObjectGuid).OrderBy(g => g));
        }

        [Fact]
        public void SortIndex_SavedPerObject_NegativeDaysDetachTheTopicFromItsStyle()
        {
            Guid topic = Guid.NewGuid();
            Sql("INSERT INTO TopicPost (TopicPostGuid, Subject, Content, ReferenceStyle, Author, CreateDate, Status) VALUES (@p0, 's', 'c', 'S9', @p1, NOW(), 'Y')", topic, Guid.NewGuid());
            Sql("INSERT INTO ObjectAudit (ReferenceObjectGuid, ReferenceObjectType, CreateDate, Passed) VALUES (@p0, 'C', NOW(), 'Y')", topic);

            Assert.Empty(M.GetSortValue(topic).ObjectSortIndex);
            Assert.True(M.UpdateObjectSortIndex(topic, 5, 9, 3));
            Assert.Equal(9, M.GetSortValue(topic).ObjectSortIndex.Single().Value);
            Assert.Equal("S9", Sql("SELECT ReferenceStyle FROM TopicPost WHERE TopicPostGuid = @p0", topic));
            Assert.True(M.UpdateObjectSortIndex(topic, 4, 1, -2));                // updated, not added
            TDesignDS.ObjectSortIndexRow index = M.GetSortValue(topic).ObjectSortIndex.Single();
            Assert.Equal(new[] { 4, 1, -2 }, new[] { index.Index, index.Value, index.AddDate });
            Assert.Equal("", Sql("SELECT ReferenceStyle FROM TopicPost WHERE TopicPostGuid = @p0", topic));
        }
    }

    /// <summary>The AccountBalance rows of one member and object, as "type:value", sorted.</summary>
    internal class AccountBalancePoints : EntityTableAdapter
    {
        public string[] Of(Guid customer, string reference)
        {
            return Query<CustomerDS.AccountBalanceDataTable>("SELECT * FROM AccountBalance WHERE CustomerGUID = @p0 AND Reference = @p1", customer, reference)
                .Select(r => r["Type"] + ":" + ((decimal)r["Value"]).ToString("0.00")).OrderBy(x => x, StringComparer.Ordinal).ToArray();
        }
    }
}
