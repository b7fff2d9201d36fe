using System;
using System.Configuration;
using System.Drawing;
using System.IO;
using System.Linq;
using Tiger.EShop.Controller.NormalController.UCController;
using Tiger.EShop.Entity;
using Xunit;
using static Tiger.EShop.Tests.TestDb;

namespace Tiger.EShop.Tests
{
    /// <summary>The jobs of the community controllers, through EShop.ashx.</summary>
    public class CommunityControllerTests
    {
        private static Guid G() => Guid.NewGuid();
        private static string U() => Guid.NewGuid().ToString("N").Substring(0, 10);
        private static string W() => new string(Guid.NewGuid().ToString("N").Take(10).Select(c => (char)('a' + c % 26)).ToArray());
        private static int N() => new Random(Guid.NewGuid().GetHashCode()).Next(100000, int.MaxValue);

        private static string Ok(string q)
        {
            var a = EShopHandlerTests.Get(q);
            Assert.True(a.Status == 200, a.Text);
            return a.Text;
        }

        private static TDesignDS Ds(string q) => EShopHandlerTests.Xml<TDesignDS>(Ok(q));
        private static object Db(string sql, params object[] v) => Sql(sql, v);

        /// <summary>Drops TDesignManager's cached tables.</summary>
        private static void Fresh() { Evict("TDesignManager"); Evict("TDesignManagerDS__"); }

        /// <summary>The site's start (Global.asax and its preload), on the rows the test put in: the lists that only read the cache answer from them.</summary>
        private static void SiteStart() { Fresh(); new Tiger.EShop.Web.Global().Application_Start(null, EventArgs.Empty); }

        private static void Pass(Guid id, string type = "C", string passed = "Y") =>
            Sql("INSERT INTO ObjectAudit (ReferenceObjectGuid, ReferenceObjectType, CreateDate, Passed, AuditDate) VALUES (@p0, @p1, NOW(), @p2, NOW())", id, type, passed);

        private static void Topic(Guid id, Guid author, string subject, string style = "", bool pass = true)
        {
            Sql("INSERT INTO TopicPost (TopicPostGuid, Subject, Content, TopicCategoryID, ReferenceStyle, Author, CreateDate, Status) VALUES (@p0, @p1, 'c', 1, @p2, @p3, NOW(), 'Y')", id, subject, style, author);
            if (pass) Pass(id);
        }

        private static Guid Comment(Guid obj, bool pass = true)
        {
            Guid c = G();
            Sql("INSERT INTO ObjectComment (CommentGuid, ReferenceObjectGuid, ReferenceObjectType, Content, Author, CreateDate, Cancel) VALUES (@p0, @p1, 'C', 'nice', @p2, NOW(), '')", c, obj, G());
            if (pass) Pass(c, "D");
            return c;
        }

        private static void Design(Guid id, Guid author, string title, string cod = "D", Guid parent = default(Guid), int camp = 0, bool pass = true)
        {
            Sql("INSERT INTO Design (DesignGuid, DesignNumber, ParentDesgin, Title, Description, AuthorGUID, CritiqueOrDesign, CreateDate, DesignCampaignID, Sort, Status) VALUES (@p0, @p1, @p2, @p3, 'd', @p4, @p5, NOW(), @p6, 1, 'B')",
                id, U(), parent, title, author, cod, camp);
            if (pass) Pass(id, "B");
        }

        private static void Campaign(int id, string market, string type, string desc, int endDays = 30) =>
            Sql("INSERT INTO DesignCampaign (ID, MarketID, CampaignType, Description, StartDate, EndDate, ScoreDate) VALUES (@p0, @p1, @p2, @p3, NOW() - INTERVAL 60 DAY, NOW() + INTERVAL @p4 DAY, 7)", id, market, type, desc, endDays);

        private static void Rate(Guid obj, Guid cust, Guid mach, int rate, string type = "B") =>
            Sql("INSERT INTO ObjectRate (RateGuid, ReferenceObjectGuid, ReferenceObjectType, ReferenceStyleID, CustomerGuid, MachineGuid, CreateDate, Rate) VALUES (@p0, @p1, @p2, '', @p3, @p4, NOW(), @p5)", G(), obj, type, cust, mach, rate);

        /// <summary>Rate options of designs (B): 1&lt;&lt;28 scores 5, 1&lt;&lt;29 scores 3, 1&lt;&lt;27 "will buy" (multi).</summary>
        private const int Five = 1 << 28, Three = 1 << 29, Buy = 1 << 27;
        private static void Options() =>
            Sql("INSERT IGNORE INTO RateOption VALUES (914001, 'B', 'five', @p0, 5, 'S'), (914002, 'B', 'three', @p1, 3, 'S'), (914003, 'B', 'buy', @p2, 0, 'M')", Five, Three, Buy);

        private static void LifePhoto(Guid id, string style, string color, Guid author, Guid group = default(Guid), string status = "Y") =>
            Sql("INSERT INTO StyleLifePhoto (LifePhotoGuid, StyleID, ColorID, AuthorGUID, CreateDate, Status, Title, Description, StyleGroupID) VALUES (@p0, @p1, @p2, @p3, NOW(), @p4, 't', 'd', @p5)", id, style, color, author, status, group);

        private static void ShopPhoto(Guid id, string shop, string selected, bool pass = true)
        {
            Sql("INSERT INTO ShopPhoto (ShopPhotoGuid, ShopID, AuthorGUID, CreateDate, Status, Selected) VALUES (@p0, @p1, @p2, NOW(), 'Y', @p3)", id, shop, G(), selected);
            if (pass) Pass(id, "S");
        }

        /// <summary>A 200x100 jpg at a new path in the upload folder; returns that path relative to the folder.</summary>
        private static string Upload(string name)
        {
            string folder = ConfigurationManager.AppSettings["UploadFolder"], relative = U() + "/" + name;
            Directory.CreateDirectory(Path.Combine(folder, Path.GetDirectoryName(relative)));
            using (Bitmap b = new Bitmap(200, 100))
                b.Save(Path.Combine(folder, relative), System.Drawing.Imaging.ImageFormat.Jpeg);
            return relative;
        }

        private static Size SizeOf(string relative)
        {
            using (Image i = Image.FromFile(Path.Combine(ConfigurationManager.AppSettings["UploadFolder"], relative)))
                return i.Size;
        }

        // ---- SCSearchTDesignController, FormMyTopicController, FormPageSurveyController ----

        [Fact]
        public void SCSearchTDesign_GetEverythingListBySearchKey()
        {
            string word = W();
            Guid topic = G(), hidden = G();
            Topic(topic, G(), "about " + word);
            Topic(hidden, G(), "about " + word, pass: false);
            string text = Ok("controller=SCSearchTDesignController&method=GetEverythingListBySearchKey&keyword=" + word);
            Assert.Contains("ItemID=" + topic, text);
            Assert.DoesNotContain(hidden.ToString(), text);
            Assert.Equal("", Ok("controller=SCSearchTDesignController&method=GetEverythingListBySearchKey&keyword=" + W()));
        }

        [Fact]
        public void FormMyTopic_GetBlogList()
        {
            Guid author = G(), topic = G();
            Topic(topic, author, "mine");
            Comment(topic);
            SiteStart();
            TDesignDS ds = Ds("controller=FormMyTopicController&method=GetBlogList&init.authorID=" + author);
            Assert.Equal(topic, ds.TopicPost.Single().TopicPostGuid);
            Assert.Single(ds.ObjectComment);
            var notInit = EShopHandlerTests.Get("controller=FormMyTopicController&method=GetBlogList");
            Assert.Equal((500, "The controller is not initialized"), notInit);
        }

        [Fact]
        public void FormPageSurvey_FillRateAndComment()
        {
            Guid survey = G(), author = G();
            Topic(survey, author, "page");
            Rate(survey, author, Guid.Empty, 4, "P");
            string text = Ok("controller=FormPageSurveyController&method=FillRateAndComment&pagesurveyGuid=" + survey);
            Assert.Contains("rate=4", text);
            Assert.Contains("comment=c\n", text);
            string none = Ok("controller=FormPageSurveyController&method=FillRateAndComment&pagesurveyGuid=" + G());
            Assert.Contains("rate=0", none);
        }

        [Fact]
        public void FormPageSurvey_PostPageSuvey()
        {
            Guid author = G();
            Guid id = new Guid(Ok("controller=FormPageSurveyController&method=PostPageSuvey&subject=s&content=good page&author=" + author));
            Assert.Equal(2, Convert.ToInt32(Db("SELECT TopicCategoryID FROM TopicPost WHERE TopicPostGuid = @p0 AND Author = @p1", id, author)));
            Assert.Equal("P", Db("SELECT ReferenceObjectType FROM ObjectAudit WHERE ReferenceObjectGuid = @p0", id));
            Assert.Equal(Guid.Empty.ToString(), Ok("controller=FormPageSurveyController&method=PostPageSuvey&subject=s&content=a>b&author=" + author));
        }

        // ---- UCBlogPostController, UCBlogTopicViewController, UCCommentListController, UCCommentPostController ----

        [Fact]
        public void UCBlogPost_TopicCategoryList()
        {
            int id = N();
            Sql("INSERT INTO TopicCategory VALUES (@p0, 'cat')", id);
            Fresh();
            Assert.Contains(Ds("controller=UCBlogPostController&method=TopicCategoryList").TopicCategory, r => (int)r["TopicCategoryID"] == id);
        }

        [Fact]
        public void UCBlogPost_PostStyleTopic()
        {
            Guid author = G(), style = G();
            Guid id = new Guid(Ok("controller=UCBlogPostController&method=PostStyleTopic&subject=s&content=fits well&category=3&styleID=S1&author=" + author));
            Assert.Equal("S1", Db("SELECT ReferenceStyle FROM TopicPost WHERE TopicPostGuid = @p0 AND Content = 'fits well'", id));
            Assert.Equal("C", Db("SELECT ReferenceObjectType FROM ObjectAudit WHERE ReferenceObjectGuid = @p0", id));
            Assert.Equal(Guid.Empty.ToString(), Ok("controller=UCBlogPostController&method=PostStyleTopic&subject=s&content=a>b&category=3&styleID=S1&author=" + author));
        }

        [Fact]
        public void UCBlogPost_GetTopicPost()
        {
            Guid topic = G(), hidden = G();
            Topic(topic, G(), "shown");
            Topic(hidden, G(), "hidden", pass: false);
            Assert.Equal("shown", Ds("controller=UCBlogPostController&method=GetTopicPost&topicID=" + topic).TopicPost.Single().Subject);
            Assert.Empty(Ds("controller=UCBlogPostController&method=GetTopicPost&topicID=" + hidden).TopicPost);
        }

        [Fact]
        public void UCBlogTopicView_GetBlogTopic()
        {
            Guid topic = G();
            Topic(topic, G(), "t");
            Comment(topic);
            Comment(topic, pass: false);
            Sql("INSERT INTO Watch (ReferenceObjectGuid, CustomerGuid, CreateDate, Cancel) VALUES (@p0, @p1, NOW(), 'N')", topic, G());
            TDesignDS ds = Ds("controller=UCBlogTopicViewController&method=GetBlogTopic&topicID=" + topic);
            Assert.Equal((1, 1, 1), (ds.TopicPost.Count, ds.ObjectComment.Count, ds.Watch.Count));
        }

        [Fact]
        public void UCCommentList_GetCommentList()
        {
            Guid obj = G();
            Guid shown = Comment(obj);
            Comment(obj, pass: false);
            Assert.Equal(shown, Ds("controller=UCCommentListController&method=GetCommentList&objectID=" + obj).ObjectComment.Single().CommentGuid);
        }

        [Fact]
        public void UCCommentPost_PostComment()
        {
            Guid obj = G(), author = G();
            Guid id = new Guid(Ok("controller=UCCommentPostController&method=PostComment&objectID=" + obj + "&objectType=B&content=drop it&author=" + author));
            Assert.Equal(" it", Db("SELECT Content FROM ObjectComment WHERE CommentGuid = @p0 AND ReferenceObjectGuid = @p1", id, obj));
            Assert.Equal("D", Db("SELECT ReferenceObjectType FROM ObjectAudit WHERE ReferenceObjectGuid = @p0", id));
            Assert.Equal(Guid.Empty.ToString(), Ok("controller=UCCommentPostController&method=PostComment&objectID=" + obj + "&objectType=B&content=a>b&author=" + author));
        }

        // ---- UCCritiquesAndDesignListController, UCCritiquesAndDesignUploadController, UCCritiquesAndDesignViewController ----

        [Fact]
        public void UCCritiquesAndDesignList_GetDesigns()
        {
            string word = W();
            Guid author = G(), design = G();
            Design(design, author, "tee " + word);
            Design(G(), author, "tee " + word, pass: false);
            Design(G(), G(), "tee " + word, "C");
            Fresh();
            Assert.Equal(design, Ds("controller=UCCritiquesAndDesignListController&method=GetDesigns&critiqueOrDesign=D&filter=" + word).Design.Single().DesignGuid);
            Assert.Equal(design, Ds("controller=UCCritiquesAndDesignListController&method=GetDesigns&critiqueOrDesign=D&authorGuid=" + author).Design.Single().DesignGuid);
        }

        [Fact]
        public void UCCritiquesAndDesignList_GetDesignsWithComment()
        {
            Guid design = G();
            Design(design, G(), "with comment");
            Guid comment = Comment(design);
            Fresh();
            TDesignDS ds = Ds("controller=UCCritiquesAndDesignListController&method=GetDesignsWithComment&critiqueOrDesign=D");
            Assert.Contains(ds.Design, r => r.DesignGuid == design);
            Assert.Contains(ds.ObjectComment, r => r.CommentGuid == comment);
        }

        [Fact]
        public void UCCritiquesAndDesignList_GetUserRateDesigns()
        {
            Guid user = G(), rated = G();
            Design(rated, G(), "rated");
            Design(G(), G(), "other");
            Rate(rated, user, G(), Five);
            Assert.Equal(rated, Ds("controller=UCCritiquesAndDesignListController&method=GetUserRateDesigns&critiqueOrDesign=D&userID=" + user).Design.Single().DesignGuid);
        }

        [Fact]
        public void UCCritiquesAndDesignList_GetDesignsByWatch()
        {
            Guid cust = G(), watched = G(), cancelled = G();
            Design(watched, G(), "w");
            Design(cancelled, G(), "c");
            Sql("INSERT INTO Watch (ReferenceObjectGuid, CustomerGuid, ReferenceObjectType, CreateDate, Cancel) VALUES (@p0, @p2, 'B', NOW(), 'N'), (@p1, @p2, 'B', NOW(), 'Y')", watched, cancelled, cust);
            Assert.Equal(watched, Ds("controller=UCCritiquesAndDesignListController&method=GetDesignsByWatch&critiqueOrDesign=D&custID=" + cust).Design.Single().DesignGuid);
        }

        [Fact]
        public void UCCritiquesAndDesignUpload_SubmitDesign()
        {
            Guid parent = G(), cust = G();
            Design(parent, cust, "v1", "C");
            string number = Ok("controller=UCCritiquesAndDesignUploadController&method=SubmitDesign&parentDesignGuid=" + parent + "&title=v2&description=d&customerGuid=" + cust +
                "&designCampaignID=0&CritiqueOrDesign=C&agentGuid=" + cust);
            Assert.StartsWith("C", number);
            Assert.Equal("v2|2|A|" + Guid.Empty, Db("SELECT CONCAT(Title, '|', Sort, '|', Status, '|', AgentGuid) FROM Design WHERE DesignNumber = @p0 AND ParentDesgin = @p1", number, parent));
        }

        [Fact]
        public void UCCritiquesAndDesignUpload_GenPreviewPhotos()
        {
            string file = Upload("50.jpg");
            Ok("controller=UCCritiquesAndDesignUploadController&method=GenPreviewPhotos&isThumbFile=false&sourceLifePhotofileName=" + file);
            Assert.Equal(new Size(192, 144), SizeOf(file.Replace("50.jpg", "50_4.jpg")));
            Assert.Equal(new Size(640, 480), SizeOf(file.Replace("50.jpg", "50_6.jpg")));
            Assert.Equal(500, EShopHandlerTests.Get("controller=UCCritiquesAndDesignUploadController&method=GenPreviewPhotos&isThumbFile=false&sourceLifePhotofileName=nosuch/50.jpg").Status);
        }

        [Fact]
        public void UCCritiquesAndDesignUpload_DesignCampaigns()
        {
            string market = "M" + U().Substring(0, 6);
            int id = N();
            Campaign(id, market, "B", "tee contest");
            Campaign(N(), market, "O", "slogans");
            Assert.Equal(id, Ds("controller=UCCritiquesAndDesignUploadController&method=DesignCampaigns&market=" + market).DesignCampaign.Single()["ID"]);
        }

        [Fact]
        public void UCCritiquesAndDesignUpload_ConfirmSubmitDesign()
        {
            Guid design = G();
            string number = U();
            Sql("INSERT INTO Design (DesignGuid, DesignNumber, CritiqueOrDesign, CreateDate, Status) VALUES (@p0, @p1, 'D', NOW(), 'A')", design, number);
            Assert.Equal("True", Ok("controller=UCCritiquesAndDesignUploadController&method=ConfirmSubmitDesign&designNumber=" + number));
            Assert.Equal("B", Db("SELECT Status FROM Design WHERE DesignGuid = @p0", design));
            Assert.Equal("B", Db("SELECT ReferenceObjectType FROM ObjectAudit WHERE ReferenceObjectGuid = @p0", design));
            Assert.Equal("False", Ok("controller=UCCritiquesAndDesignUploadController&method=ConfirmSubmitDesign&designNumber=" + U()));
        }

        [Fact]
        public void UCCritiquesAndDesignView_GetDesignVersions()
        {
            Guid v1 = G(), v2 = G(), v3 = G();
            Design(v1, G(), "v1", "C");
            Design(v2, G(), "v2", "C", v1);
            Design(v3, G(), "v3", "C", v2);
            Assert.Equal(3, Ds("controller=UCCritiquesAndDesignViewController&method=GetDesignVersions&lastDesignGuid=" + v3).Design.Count);
            Assert.Equal(2, Ds("controller=UCCritiquesAndDesignViewController&method=GetDesignVersions&lastDesignGuid=" + v2).Design.Count);
        }

        [Fact]
        public void UCCritiquesAndDesignView_GetDSPublishedDesign()
        {
            Guid shown = G(), hidden = G();
            Design(shown, G(), "shown");
            Design(hidden, G(), "hidden", pass: false);
            Assert.Equal("shown", Ds("controller=UCCritiquesAndDesignViewController&method=GetDSPublishedDesign&designID=" + shown).Design.Single().Title);
            Assert.Empty(Ds("controller=UCCritiquesAndDesignViewController&method=GetDSPublishedDesign&designID=" + hidden).Design);
        }

        // ---- UCDesignWinnerController, UCDesignWins ----

        private static void Winner(int camp, Guid design, Guid author, string isWinner, int daysAgo = 0) =>
            Sql("INSERT INTO DesignWinner (ID, ObjectID, AutherID, Date, IsWinner) VALUES (@p0, @p1, @p2, CURDATE() - INTERVAL @p4 DAY, @p3)", camp, design, author, isWinner, daysAgo);

        [Fact]
        public void UCDesignWinner_IsWinner()
        {
            Guid author = G();
            Winner(N(), G(), author, "Y");
            Fresh();
            Assert.Equal("True", Ok("controller=UCDesignWinnerController&method=IsWinner&authID=" + author));
            Assert.Equal("False", Ok("controller=UCDesignWinnerController&method=IsWinner&authID=" + G()));
        }

        [Fact]
        public void UCDesignWinner_IsWinDesign()
        {
            Guid won = G(), nominated = G();
            Winner(N(), won, G(), "Y");
            Winner(N(), nominated, G(), "N");
            Fresh();
            Assert.Equal("True", Ok("controller=UCDesignWinnerController&method=IsWinDesign&designID=" + won));
            Assert.Equal("False", Ok("controller=UCDesignWinnerController&method=IsWinDesign&designID=" + nominated));
        }

        [Fact]
        public void UCDesignWinner_GetDesignByWinner()
        {
            Guid author = G(), won = G(), nominated = G();
            Design(won, author, "won");
            Design(nominated, author, "nominated");
            Winner(N(), won, author, "Y");
            Winner(N(), nominated, author, "N");
            Assert.Equal(won, Ds("controller=UCDesignWinnerController&method=GetDesignByWinner&authID=" + author).Design.Single().DesignGuid);
        }

        [Fact]
        public void UCDesignWinner_GetDesignWinner()
        {
            Guid author = G();
            int camp = N();
            Winner(camp, G(), author, "Y");
            Winner(camp, G(), author, "Y");
            Winner(camp, G(), author, "N", 1);
            Fresh();
            TDesignDS ds = Ds("controller=UCDesignWinnerController&method=GetDesignWinner");
            Assert.Equal(2, ds.DesignWinner.Count(r => r.AutherID == author));
        }

        [Fact]
        public void UCDesignWinner_GetWinnerDesign()
        {
            Guid design = G(), author = G();
            Winner(N(), design, author, "Y");
            Fresh();
            string text = Ok("controller=UCDesignWinnerController&method=GetWinnerDesign&design=" + design);
            Assert.Contains("AutherID=" + author, text);
            Assert.Equal("", Ok("controller=UCDesignWinnerController&method=GetWinnerDesign&design=" + G()));
        }

        [Fact]
        public void UCDesignWinner_GetMETeeStyleCode()
        {
            Guid design = G();
            Sql("INSERT INTO METeeStyleCode VALUES (@p0, 'ME1', '01', 'ME1-01'), (@p0, 'ME1', '02', 'ME1-02')", design);
            Assert.Equal(2, Ds("controller=UCDesignWinnerController&method=GetMETeeStyleCode&design=" + design).METeeStyleCode.Count);
        }

        [Fact]
        public void UCDesignWinner_GetMETeeByStyleColor()
        {
            string style = U();
            Sql("INSERT INTO METeeStyleCode VALUES (@p0, @p1, '01', 'a'), (@p2, @p1, '02', 'b')", G(), style, G());
            Fresh();
            Assert.Equal("b", Ds("controller=UCDesignWinnerController&method=GetMETeeByStyleColor&style=" + style + "&color=02").METeeStyleCode.Single()["StyleCode"]);
        }

        [Fact]
        public void UCDesignWins_GetCampaign()
        {
            int camp = N();
            Campaign(camp, "CN", "B", "contest " + camp);
            Winner(camp, G(), G(), "Y");
            Winner(camp, G(), G(), "Y");
            Fresh();
            string text = Ok("controller=UCDesignWins&method=GetCampaign");
            Assert.Contains("<ID>" + camp + "</ID>", text);
            Assert.Single(text.Split(new[] { "contest " + camp }, StringSplitOptions.None).Skip(1));
        }

        [Fact]
        public void UCDesignWins_GetWinnerByDate()
        {
            Guid design = G();
            Design(design, G(), "old win");
            Winner(N(), design, G(), "Y", 5001);
            Fresh();
            Assert.DoesNotContain(Ds("controller=UCDesignWins&method=GetWinnerByDate&type=5000").Design, r => r.DesignGuid == design);
            Assert.Contains(Ds("controller=UCDesignWins&method=GetWinnerByDate&type=5001").Design, r => r.DesignGuid == design);
            Assert.Contains(Ds("controller=UCDesignWins&method=GetWinnerByDate2&type=5000").Design, r => r.DesignGuid == design);
        }

        // ---- UCMEPostIPController, UCObjectSortIndexValueController, UCPageSurveyListController, UCPortraitController ----

        [Fact]
        public void UCMEPostIP_GetMEPostIP()
        {
            Guid obj = G();
            Sql("INSERT INTO MEPostIP (ObjectID, TypeID, IP, CityID) VALUES (@p0, 'P', '10.1.2.3', 20)", obj);
            Assert.Equal("10.1.2.3", Ds("controller=UCMEPostIPController&method=GetMEPostIP&objectID=" + obj).MEPostIP.Single().IP);
            Assert.Contains("IP=10.1.2.3", Ok("controller=UCMEPostIPController&method=GetMEPostIPItem&objectID=" + obj));
            Assert.Equal("", Ok("controller=UCMEPostIPController&method=GetMEPostIPItem&objectID=" + G()));
        }

        [Fact]
        public void UCMEPostIP_SaveMEPostIP()
        {
            Guid obj = G(), mach = G();
            Ok("controller=UCMEPostIPController&method=SaveMEPostIP&market=CN&objectID=" + obj + "&typeID=P&custID=" + Guid.Empty + "&machineID=" + mach + "&ipAddress=10.9.9.9&cityID=7");
            Assert.Equal("10.9.9.9|7|CN|" + mach, Db("SELECT CONCAT(IP, '|', CityID, '|', MarketID, '|', MachineID) FROM MEPostIP WHERE ObjectID = @p0", obj));
        }

        [Fact]
        public void UCMEPostIP_GetLocation()
        {
            Guid obj = G(), bare = G(), mach = G();
            int city = new Random().Next(100000000, int.MaxValue);
            Sql("INSERT INTO Province VALUES (@p0, 'CN', '广东'); INSERT INTO City VALUES (@p0, @p0, '深圳')", city);
            Ok("controller=UCMEPostIPController&method=SaveMEPostIP&market=CN&objectID=" + obj + "&typeID=P&custID=" + Guid.Empty + "&machineID=" + mach + "&ipAddress=10.1.1.1&cityID=" + city);
            Sql("INSERT INTO MEPostIP (ObjectID, IP) VALUES (@p0, '10.2.2.2')", bare);
            Assert.Equal("广东 深圳\nip=10.1.1.1", Ok("controller=UCMEPostIPController&method=GetLocation&ip=&objectID=" + obj));
            Assert.Equal("\nip=10.2.2.2", Ok("controller=UCMEPostIPController&method=GetLocation&ip=&objectID=" + bare));
        }

        [Fact]
        public void UCObjectSortIndexValue_GetObjectSortValue()
        {
            Guid obj = G();
            Sql("INSERT INTO ObjectSortIndex VALUES (@p0, 1, 7, 0)", obj);
            Assert.Equal("7", Ok("controller=UCObjectSortIndexValueController&method=GetObjectSortValue&objectID=" + obj));
            Assert.Equal("0", Ok("controller=UCObjectSortIndexValueController&method=GetObjectSortValue&objectID=" + G()));
        }

        [Fact]
        public void UCObjectSortIndexValue_SaveObjectSortValue()
        {
            Guid topic = G();
            Topic(topic, G(), "t", "S1");
            string q = "controller=UCObjectSortIndexValueController&method=SaveObjectSortValue&objectID=" + topic + "&sortindex=2&sortValue=";
            Assert.Equal("True", Ok(q + "5&adddate=3"));
            Assert.Equal("True", Ok(q + "9&adddate=-1"));
            Assert.Equal("2|9|-1", Db("SELECT CONCAT(`Index`, '|', Value, '|', AddDate) FROM ObjectSortIndex WHERE ObjectID = @p0", topic));
            Assert.Equal("", Db("SELECT ReferenceStyle FROM TopicPost WHERE TopicPostGuid = @p0", topic));
        }

        [Fact]
        public void UCPageSurveyList_GetPageSurvey()
        {
            Guid form = G(), rated = G(), blank = G();
            string said = W();
            Sql("INSERT INTO QuestionnairePurpose VALUES ('PAGE', 'CN', @p0, 0)", form);
            Sql("INSERT INTO QuestionnaireResult VALUES (@p0, @p2), (@p1, @p2)", rated, blank, form);
            Sql("INSERT INTO QuestionnaireResultDetails VALUES (@p0, 11, 4, NULL), (@p0, 12, NULL, @p1), (@p2, 11, 0, NULL)", rated, " " + said + " ", blank);
            Pass(rated, "P");
            Pass(blank, "P");
            Fresh();
            var rows = EShopHandlerTests.Xml<UCPageSurveyListDS>(Ok("controller=UCPageSurveyListController&method=GetPageSurvey")).PageSurvey;
            Assert.Equal(4, rows.Single(r => r.Comment == said).Rate);
        }

        [Fact]
        public void UCPortrait_UploadPortrait()
        {
            Guid cust = G();
            Assert.Equal("True", Ok("controller=UCPortraitController&method=UploadPortrait&market=HK&CustomerID=" + cust));
            Assert.Equal("HK", Db("SELECT Value FROM TopicProperty WHERE TopicGuid = @p0 AND `Key` = 'CMAKT'", cust));
            Assert.Equal("H", Db("SELECT ReferenceObjectType FROM ObjectAudit WHERE ReferenceObjectGuid = @p0", cust));
        }

        [Fact]
        public void UCPortrait_GenPreviewPortrait()
        {
            string file = Upload("p.jpg");
            Ok("controller=UCPortraitController&method=GenPreviewPortrait&sourcePortraitFileName=" + file);
            Assert.Equal(new Size(80, 60), SizeOf(file.Replace("p.jpg", "1.jpg")));
            Assert.Equal(new Size(160, 120), SizeOf(file.Replace("p.jpg", "2.jpg")));
        }

        [Fact]
        public void UCPortrait_Approved()
        {
            Guid passed = G(), waiting = G();
            Pass(passed, "H");
            Pass(waiting, "H", "N");
            Assert.Equal("True", Ok("controller=UCPortraitController&method=Approved&CustomerID=" + passed));
            Assert.Equal("False", Ok("controller=UCPortraitController&method=Approved&CustomerID=" + waiting));
        }

        // ---- UCRateController, UCRateResultController ----

        [Fact]
        public void UCRate_GetRateOptions()
        {
            Options();
            Fresh();
            var options = Ds("controller=UCRateController&method=GetRateOptions&objectType=B").RateOption;
            Assert.Contains(options, r => r.OptionID == 914001 && r.ScoreValue == 5);
            Assert.All(options, r => Assert.Equal("B", r["ObjectType"]));
        }

        [Fact]
        public void UCRate_GetRateResult()
        {
            Guid design = G(), cust = G(), mach = G();
            Rate(design, cust, G(), Five);
            Rate(design, Guid.Empty, mach, Three);
            string q = "controller=UCRateController&method=GetRateResult&referenceObjectGuid=" + design + "&referenceStyleID=&customerGUID=";
            Assert.Equal(Five, Ds(q + cust + "&machineGuid=" + mach).ObjectRate.Single().Rate);
            Assert.Equal(Three, Ds(q + Guid.Empty + "&machineGuid=" + mach).ObjectRate.Single().Rate);
        }

        [Fact]
        public void UCRate_IsCompleteScoreing()
        {
            Guid done = G(), rating = G();
            int camp = N();
            Campaign(camp, "CN", "B", "c");
            Sql("INSERT INTO Design (DesignGuid, CritiqueOrDesign, CreateDate, DesignCampaignID, Status) VALUES (@p0, 'D', NOW(), @p2, 'B'), (@p1, 'D', NOW(), @p2, 'B')", done, rating, camp);
            Sql("INSERT INTO ObjectAudit (ReferenceObjectGuid, ReferenceObjectType, Passed, AuditDate) VALUES (@p0, 'B', 'Y', NOW() - INTERVAL 8 DAY), (@p1, 'B', 'Y', NOW() - INTERVAL 6 DAY)", done, rating);
            Assert.Equal("True", Ok("controller=UCRateController&method=IsCompleteScoreing&objectGuid=" + done));
            Assert.Equal("False", Ok("controller=UCRateController&method=IsCompleteScoreing&objectGuid=" + rating));
            Assert.Equal("False", Ok("controller=UCRateController&method=IsCompleteScoreing&objectGuid=" + G()));
        }

        [Fact]
        public void UCRate_GetRateResultByObjectID()
        {
            Guid design = G();
            Rate(design, G(), G(), Five);
            Rate(design, G(), G(), Three);
            Rate(G(), G(), G(), Three);
            Assert.Equal(2, Ds("controller=UCRateController&method=GetRateResultByObjectID&ObjectID=" + design).ObjectRate.Count);
        }

        [Fact]
        public void UCRate_RateObject()
        {
            Guid design = G(), cust = G();
            string q = "controller=UCRateController&method=RateObject&objectGuid=" + design + "&objectType=B&customerGuid=" + cust + "&machineGuid=" + G() + "&selectedRate=";
            Ok(q + Five);
            Ok(q + Three);
            Assert.Equal(Three.ToString(), Db("SELECT GROUP_CONCAT(Rate) FROM ObjectRate WHERE ReferenceObjectGuid = @p0 AND CustomerGuid = @p1", design, cust));
            Ok("controller=UCRateController&method=RateObject&objectGuid=" + Guid.Empty + "&objectType=X&styleID=ST9&customerGuid=" + cust + "&machineGuid=" + G() + "&selectedRate=2");
            Assert.Equal("X|2", Db("SELECT CONCAT(ReferenceObjectType, '|', Rate) FROM ObjectRate WHERE ReferenceStyleID = 'ST9' AND CustomerGuid = @p0", cust));
        }

        [Fact]
        public void UCRateResult_GetDSRateResult()
        {
            Guid design = G();
            Options();
            Rate(design, G(), G(), Five | Buy);
            Rate(design, G(), G(), Five);
            Fresh();
            var result = EShopHandlerTests.Xml<UCRateResultDS>(Ok("controller=UCRateResultController&method=GetDSRateResult&type=B&objectGuid=" + design)).Result;
            Assert.Equal(2, result.FindByOptionID(914001).RateCount);
            Assert.Equal(1, result.FindByOptionID(914003).RateCount);
            Assert.Null(result.FindByOptionID(914002));
        }

        [Fact]
        public void UCRateResult_GetUserRateResult()
        {
            Guid cust = G();
            Options();
            Rate(G(), cust, G(), Five | Buy);
            Rate(G(), cust, G(), Three);
            Rate(G(), cust, G(), Five, "X");
            Fresh();
            var row = EShopHandlerTests.Xml<UCRateResultDS>(Ok("controller=UCRateResultController&method=GetUserRateResult&customID=" + cust)).UserRate.Single();
            Assert.Equal((2, 8, 4m), (row.Count, row.Sum, row.Average));
        }

        [Fact]
        public void UCRateResult_GetDSDesignRateResult()
        {
            Guid design = G();
            int camp = N();
            Options();
            Campaign(camp, "CN", "B", "c");
            Design(design, G(), "d", camp: camp);
            Rate(design, G(), G(), Five);
            Rate(design, G(), G(), Three | Buy);
            Comment(design);
            Fresh();
            var row = EShopHandlerTests.Xml<UCRateResultDS>(Ok("controller=UCRateResultController&method=GetDSDesignRateResult&objectGuid=" + design)).DesignResult.Single();
            Assert.Equal((4m, 2, 1), (row.AvgScore, row.RateCount, row.Comments));
            Assert.Equal(7, (row.ScoreToDate - row.ScoreFromDate).TotalDays);
        }

        [Fact]
        public void UCRateResult_GutUserRates()
        {
            Guid cust = G(), mach = G(), d1 = G(), d2 = G();
            Options();
            Rate(d1, cust, G(), Five | Buy);
            Rate(d2, cust, G(), Three);
            Rate(d2, Guid.Empty, mach, Five);
            Fresh();
            var rates = EShopHandlerTests.Xml<UCRateResultDS>(Ok("controller=UCRateResultController&method=GutUserRates&customID=" + cust + "&machineID=" + mach)).DesignsRate;
            Assert.Equal((5, true), (rates.FindByDesignID(d1).Score, rates.FindByDesignID(d1).WillBuy));
            Assert.Equal(3, rates.FindByDesignID(d2).Score);
            rates = EShopHandlerTests.Xml<UCRateResultDS>(Ok("controller=UCRateResultController&method=GutUserRates&customID=" + Guid.Empty + "&machineID=" + mach)).DesignsRate;
            Assert.Equal(5, rates.Single().Score);
        }

        // ---- UCShopDetailController, UCShopPhotoUploadController, UCAlsoCanBuyAtController ----

        private static void Shop(string shop, int city, bool cancelled = false) =>
            Sql("INSERT INTO ShopDS_Shop (ShopID, MarketID, BrandID, CityID, LocalName, IsCancel) VALUES (@p0, 'CN', 'GIO', @p1, 'shop', @p2)", shop, city, cancelled);

        [Fact]
        public void UCShopDetail_GetShopGuid()
        {
            string shop = U();
            Guid guid = G();
            Shop(shop, N());
            Sql("INSERT INTO TDesignDS_Shop VALUES ('CN', @p0, @p1, 'shop')", shop, guid);
            Assert.Equal(guid, Ds("controller=UCShopDetailController&method=GetShopGuid&shopid=" + shop).Shop.Single()["ShopGuid"]);
            Assert.Empty(Ds("controller=UCShopDetailController&method=GetShopGuid&shopid=" + U()).Shop);
        }

        [Fact]
        public void UCShopPhotoUpload_SubmitShopPhoto()
        {
            Guid photo = G(), author = G();
            Ok("controller=UCShopPhotoUploadController&method=SubmitShopPhoto&shopPhotoGuid=" + photo + "&shopID=S77&authorGuid=" + author);
            Assert.Equal("S77|" + author, Db("SELECT CONCAT(ShopID, '|', AuthorGUID) FROM ShopPhoto WHERE ShopPhotoGuid = @p0", photo));
            Assert.Equal("S", Db("SELECT ReferenceObjectType FROM ObjectAudit WHERE ReferenceObjectGuid = @p0", photo));
        }

        [Fact]
        public void UCShopPhotoUpload_GenPreviewPhotos()
        {
            string file = Upload("shop.jpg");
            Ok("controller=UCShopPhotoUploadController&method=GenPreviewPhotos&sourceLifePhotofileName=" + file);
            Assert.Equal(new Size(192, 144), SizeOf(file.Replace(".jpg", "_4.jpg")));
            Assert.Equal(new Size(80, 60), SizeOf(file.Replace(".jpg", "_1.jpg")));
        }

        [Fact]
        public void UCShopPhotoUpload_ConfirmSubmitShopPhoto()
        {
            Guid photo = G();
            Sql("INSERT INTO ShopPhoto (ShopPhotoGuid, ShopID, AuthorGUID, CreateDate, Status) VALUES (@p0, 'S1', @p1, NOW(), 'A')", photo, G());
            Ok("controller=UCShopPhotoUploadController&method=ConfirmSubmitShopPhoto&shopPhotoGuid=" + photo);
            Assert.Equal("B", Db("SELECT Status FROM ShopPhoto WHERE ShopPhotoGuid = @p0", photo));
            Assert.Equal("", Ok("controller=UCShopPhotoUploadController&method=ConfirmSubmitShopPhoto&shopPhotoGuid=" + G()));
        }

        [Fact]
        public void UCAlsoCanBuyAt_AlsoCanBuyAt()
        {
            string item = U(), has = U(), none = U();
            int city = N();
            Shop(has, city);
            Shop(none, city);
            Sql("INSERT INTO ShopInventory (ShopID, CityID, Skun, Qty) VALUES (@p0, @p2, @p3, 2), (@p1, @p2, @p3, 0)", has, none, city, item);
            Evict("AddressLogicManager");
            Assert.Equal(has, Ds("controller=UCAlsoCanBuyAtController&method=AlsoCanBuyAt&itemID=" + item + "&cityID=" + city).Tables["Shop"].Rows.Cast<System.Data.DataRow>().Single()["ShopID"]);
            Assert.Equal("<DocumentElement />", Ok("controller=UCAlsoCanBuyAtController&method=AlsoCanBuyAt&itemID=" + item + "&cityID=" + N()));
        }

        [Fact]
        public void UCAlsoCanBuyAt_GetDTShopPhoto()
        {
            string shop = U();
            Guid shown = G(), other = G();
            ShopPhoto(shown, shop, "N");
            ShopPhoto(G(), shop, "N", false);
            ShopPhoto(other, U(), "N");
            Fresh();
            Assert.Equal(shown, Ds("controller=UCAlsoCanBuyAtController&method=GetDTShopPhoto&shopID=" + shop).ShopPhoto.Single().ShopPhotoGuid);
            Assert.Contains(Ds("controller=UCAlsoCanBuyAtController&method=GetDTShopPhoto&shopID=").ShopPhoto, r => r.ShopPhotoGuid == other);
        }

        [Fact]
        public void UCAlsoCanBuyAt_GetShopPhotoSelected()
        {
            string shop = U(), plain = U();
            Guid selected = G(), first = G();
            ShopPhoto(G(), shop, "N");
            ShopPhoto(selected, shop, "Y");
            ShopPhoto(first, plain, null);
            Fresh();
            Assert.Equal(selected, Ds("controller=UCAlsoCanBuyAtController&method=GetShopPhotoSelected&shopID=" + shop).ShopPhoto.Single().ShopPhotoGuid);
            Assert.Equal(first, Ds("controller=UCAlsoCanBuyAtController&method=GetShopPhotoSelected&shopID=" + plain).ShopPhoto.Single().ShopPhotoGuid);
            Assert.Equal("", Ok("controller=UCAlsoCanBuyAtController&method=GetShopPhotoSelected&shopID=" + U()));
        }

        [Fact]
        public void UCAlsoCanBuyAt_GetShopInfo()
        {
            string shop = U(), closed = U();
            Shop(shop, 1);
            Shop(closed, 1, true);
            Assert.Contains("<ShopID>" + shop + "</ShopID>", Ok("controller=UCAlsoCanBuyAtController&method=GetShopInfo&shopID=" + shop));
            Assert.DoesNotContain("<ShopID>", Ok("controller=UCAlsoCanBuyAtController&method=GetShopInfo&shopID=" + closed));
        }

        // ---- UCSlogansListController ----

        private static void Slogan(Guid id, string desc, Guid author, bool pass = true)
        {
            Sql("INSERT INTO Slogan (SloganID, Description, Author, State, CreateDate) VALUES (@p0, @p1, @p2, 'B', NOW())", id, desc, author);
            if (pass) Pass(id, "O");
        }

        [Fact]
        public void UCSlogansList_GetPublishedSlogans()
        {
            Guid author = G(), shown = G(), hidden = G();
            Slogan(shown, "go", author);
            Slogan(hidden, "no", author, false);
            Fresh();
            var all = Ds("controller=UCSlogansListController&method=GetPublishedSlogans").Slogan;
            Assert.Contains(all, r => r.SloganID == shown);
            Assert.DoesNotContain(all, r => r.SloganID == hidden);
            Assert.Equal(shown, Ds("controller=UCSlogansListController&method=GetPublishedSlogans&author=" + author).Slogan.Single().SloganID);
        }

        [Fact]
        public void UCSlogansList_GetAllSlogansVote()
        {
            Guid slogan = G();
            Slogan(slogan, "vote me", G());
            Rate(slogan, G(), G(), 1, "O");
            Rate(slogan, G(), G(), 2, "O");
            Fresh();
            var row = Ds("controller=UCSlogansListController&method=GetAllSlogansVote").SlogansVote.Single(r => (Guid)r["SloganID"] == slogan);
            Assert.Equal((2, 3), ((int)row["VoteCount"], (int)row["RateSum"]));
        }

        [Fact]
        public void UCSlogansList_GetSlogansVoteByUser()
        {
            Guid slogan = G(), user = G(), mach = G();
            Slogan(slogan, "mine", G());
            Slogan(G(), "other", G());
            Rate(slogan, user, G(), 1, "O");
            Rate(slogan, Guid.Empty, mach, 1, "O");
            Assert.Equal(slogan, Ds("controller=UCSlogansListController&method=GetSlogansVoteByUser&userID=" + user + "&machID=" + G()).SlogansVote.Single()["SloganID"]);
            Assert.Equal(slogan, Ds("controller=UCSlogansListController&method=GetSlogansVoteByUser&userID=" + Guid.Empty + "&machID=" + mach).SlogansVote.Single()["SloganID"]);
        }

        [Fact]
        public void UCSlogansList_SubmitSlogan()
        {
            Guid author = G();
            string q = "&desc=just go&author=" + author + "&campID=5&descDetail=it's me";
            Guid id = new Guid(Ok("controller=UCSlogansListController&method=SubmitSlogan&slognID=" + Guid.Empty + q));
            Assert.Equal("just go|it''s me|5|A", Db("SELECT CONCAT(Description, '|', DescDetail, '|', CampaignID, '|', State) FROM Slogan WHERE SloganID = @p0 AND Author = @p1", id, author));
            Assert.Equal(id.ToString(), Ok("controller=UCSlogansListController&method=SubmitSlogan&slognID=" + id + q.Replace("just go", "go on")));
            Assert.Equal("go on", Db("SELECT Description FROM Slogan WHERE SloganID = @p0", id));
        }

        [Fact]
        public void UCSlogansList_ConfirmSloganSubmit()
        {
            Guid slogan = G();
            Sql("INSERT INTO Slogan (SloganID, Description, State, CreateDate) VALUES (@p0, 'new', 'A', NOW())", slogan);
            Ok("controller=UCSlogansListController&method=ConfirmSloganSubmit&slognID=" + slogan);
            Assert.Equal("B", Db("SELECT State FROM Slogan WHERE SloganID = @p0", slogan));
            Assert.Equal("O", Db("SELECT ReferenceObjectType FROM ObjectAudit WHERE ReferenceObjectGuid = @p0", slogan));
        }

        [Fact]
        public void UCSlogansList_GetSloganBySimily()
        {
            string word = W();
            Slogan(G(), "run " + word + " run", G());
            Slogan(G(), word, G(), false);
            Assert.Equal(2, Ds("controller=UCSlogansListController&method=GetSloganBySimily&desc=" + word).Slogan.Count);
        }

        [Fact]
        public void UCSlogansList_GetSloganByID()
        {
            Guid slogan = G();
            Slogan(slogan, "by id", G(), false);
            Assert.Equal("by id", Ds("controller=UCSlogansListController&method=GetSloganByID&sloganID=" + slogan).Slogan.Single().Description);
            Assert.Empty(Ds("controller=UCSlogansListController&method=GetSloganByID&sloganID=" + G()).Slogan);
        }

        [Fact]
        public void UCSlogansList_GetSloganByDesc()
        {
            string word = W();
            Guid exact = G();
            Slogan(exact, word, G());
            Slogan(G(), word + " more", G());
            Assert.Equal(exact, Ds("controller=UCSlogansListController&method=GetSloganByDesc&desc=" + word).Slogan.Single().SloganID);
        }

        [Fact]
        public void UCSlogansList_GetDTDesignCampaignBySlogan()
        {
            string market = "M" + U().Substring(0, 6);
            int id = N();
            Campaign(id, market, "O", "slogans");
            Campaign(N(), market, "B", "tees");
            Assert.Equal(id, Ds("controller=UCSlogansListController&method=GetDTDesignCampaignBySlogan&market=" + market).DesignCampaign.Single()["ID"]);
        }

        [Fact]
        public void UCSlogansList_GetDTSloganVoteByID()
        {
            Guid voted = G(), unvoted = G();
            Slogan(voted, "v", G());
            Slogan(unvoted, "u", G());
            Rate(voted, G(), G(), 3, "O");
            Assert.Equal(1, Ds("controller=UCSlogansListController&method=GetDTSloganVoteByID&sloganID=" + voted).SlogansVote.Single()["VoteCount"]);
            Assert.Equal(0, Ds("controller=UCSlogansListController&method=GetDTSloganVoteByID&sloganID=" + unvoted).SlogansVote.Single()["VoteCount"]);
        }

        // ---- UCStyleLifePhotoListController, UCStyleLifePhotoUploadController ----

        [Fact]
        public void UCStyleLifePhotoList_GetDSLifePhotos()
        {
            string style = U();
            Guid author = G(), red = G(), blue = G();
            LifePhoto(red, style, "01", author);
            LifePhoto(blue, style, "02", G());
            LifePhoto(G(), style, "01", author, status: "X");
            Pass(red, "G");
            Pass(blue, "G");
            SiteStart();
            string q = "controller=UCStyleLifePhotoListController&method=GetDSLifePhotos&";
            Assert.Equal(2, Ds(q + "styleID=" + style).StyleLifePhoto.Count);
            Assert.Equal(blue, Ds(q + "styleID=" + style + "&colorID=02").StyleLifePhoto.Single().LifePhotoGuid);
            Assert.Equal(red, Ds(q + "authorID=" + author).StyleLifePhoto.Single().LifePhotoGuid);
        }

        [Fact]
        public void UCStyleLifePhotoList_GetDSLifePhotos1()
        {
            string tab = U();
            Guid shown = G(), hidden = G();
            LifePhoto(shown, "S1", "01", G());
            LifePhoto(hidden, "S1", "01", G());
            Pass(shown, "G");
            Sql("INSERT INTO TopicProperty VALUES (@p0, 'TAB', @p2), (@p1, 'TAB', @p2)", shown, hidden, tab);
            Assert.Equal(shown, Ds("controller=UCStyleLifePhotoListController&method=GetDSLifePhotos1&tabID=" + tab).StyleLifePhoto.Single().LifePhotoGuid);
        }

        [Fact]
        public void UCStyleLifePhotoList_GetDSLifePhotosByID()
        {
            Guid photo = G();
            LifePhoto(photo, "S5", "03", G());
            Assert.Equal("S5", Ds("controller=UCStyleLifePhotoListController&method=GetDSLifePhotosByID&photoID=" + photo).StyleLifePhoto.Single().StyleID);
        }

        [Fact]
        public void UCStyleLifePhotoList_FindPhotoMarketByGuid()
        {
            Guid photo = G();
            LifePhoto(photo, "S1", "01", G());
            Sql("INSERT INTO TopicProperty VALUES (@p0, 'CMAKT', 'HK')", photo);
            Assert.Equal("HK", Ok("controller=UCStyleLifePhotoListController&method=FindPhotoMarketByGuid&guid=" + photo));
            Assert.Equal("", Ok("controller=UCStyleLifePhotoListController&method=FindPhotoMarketByGuid&guid=" + G()));
        }

        [Fact]
        public void UCStyleLifePhotoUpload_SubmitStyleLifePhoto()
        {
            Guid author = G(), group = G(), p1 = G(), p2 = G(), single = G();
            string q = "controller=UCStyleLifePhotoUploadController&method=SubmitStyleLifePhoto&styleID=S1&colorID=01&authorGuid=" + author + "&lifePhotoGuid=";
            Ok(q + p1 + "&styleGroupID=" + group);
            Ok(q + p2 + "&styleGroupID=" + group);
            Ok(q + single);
            Assert.Equal(2, Convert.ToInt32(Db("SELECT COUNT(*) FROM StyleLifePhoto WHERE StyleGroupID = @p0", group)));
            Assert.Equal(3, Convert.ToInt32(Db("SELECT COUNT(*) FROM ObjectAudit WHERE ReferenceObjectType = 'G' AND ReferenceObjectGuid IN (@p0, @p1, @p2)", p1, p2, single)));
        }

        [Fact]
        public void UCStyleLifePhotoUpload_GenPreviewPhotos()
        {
            string file = Upload("life.jpg");
            Ok("controller=UCStyleLifePhotoUploadController&method=GenPreviewPhotos&sourceLifePhotofileName=" + file);
            Assert.Equal(new Size(40, 30), SizeOf(file.Replace(".jpg", "_0.jpg")));
            Assert.Equal(new Size(417, 313), SizeOf(file.Replace(".jpg", "_B5.jpg")));
        }

        [Fact]
        public void UCStyleLifePhotoUpload_ConfirmSubmitStyleLifePhoto()
        {
            Guid photo = G();
            LifePhoto(photo, "S1", "01", G(), status: "A");
            Ok("controller=UCStyleLifePhotoUploadController&method=ConfirmSubmitStyleLifePhoto&lifePhotoGuid=" + photo + "&title=red day&desc=worn");
            Assert.Equal("B|red day|worn", Db("SELECT CONCAT(Status, '|', Title, '|', Description) FROM StyleLifePhoto WHERE LifePhotoGuid = @p0", photo));
        }

        [Fact]
        public void UCStyleLifePhotoUpload_ModifyStyleLifePhoto()
        {
            Guid photo = G();
            LifePhoto(photo, "S1", "01", G());
            Ok("controller=UCStyleLifePhotoUploadController&method=ModifyStyleLifePhoto&lifePhotoGuid=" + photo + "&title=new&desc=select more");
            Assert.Equal("Y|new| more", Db("SELECT CONCAT(Status, '|', Title, '|', Description) FROM StyleLifePhoto WHERE LifePhotoGuid = @p0", photo));
        }

        // ---- UCTopicStyleController, UCWatchController ----

        [Fact]
        public void UCTopicStyle_GetBlogListByStyle()
        {
            string style = U();
            Guid topic = G();
            Topic(topic, G(), "on style", style);
            Topic(G(), G(), "hidden", style, false);
            Comment(topic);
            Fresh();
            TDesignDS ds = Ds("controller=UCTopicStyleController&method=GetBlogListByStyle&styleID=" + style);
            Assert.Equal(topic, ds.TopicPost.Single().TopicPostGuid);
            Assert.Single(ds.ObjectComment);
        }

        [Fact]
        public void UCTopicStyle_GetTopicDetail()
        {
            Guid topic = G();
            Topic(topic, G(), "detail");
            Comment(topic);
            Comment(topic);
            TDesignDS ds = Ds("controller=UCTopicStyleController&method=GetTopicDetail&topicID=" + topic);
            Assert.Equal(("detail", 2), (ds.TopicPost.Single().Subject, ds.ObjectComment.Count));
        }

        [Fact]
        public void UCTopicStyle_GetOnHandStyleTopic()
        {
            string style = U(), market = "M" + U().Substring(0, 6);
            Guid elsewhere = G();
            Topic(G(), G(), "a", style);
            Topic(G(), G(), "b", style);
            Topic(elsewhere, G(), "c", style);
            Sql("INSERT INTO TopicProperty VALUES (@p0, 'CMAKT', 'HK')", elsewhere);
            var row = Ds("controller=UCTopicStyleController&method=GetOnHandStyleTopic&market=" + market).OnHandStyleTopic.Single(r => (string)r["StyleID"] == style);
            Assert.Equal(2, row["TopicCount"]);
        }

        [Fact]
        public void UCWatch_WatchObject()
        {
            Guid topic = G(), cust = G();
            Topic(topic, G(), "t");
            string q = "controller=UCWatchController&method=WatchObject&objectID=" + topic + "&objectType=C&customerID=" + cust + "&watch=";
            Assert.Equal("True", Ok(q + "true"));
            Assert.Equal("N", Db("SELECT Cancel FROM Watch WHERE ReferenceObjectGuid = @p0 AND CustomerGuid = @p1", topic, cust));
            Assert.Equal("True", Ok(q + "false"));
            Assert.Null(Db("SELECT Cancel FROM Watch WHERE ReferenceObjectGuid = @p0 AND CustomerGuid = @p1", topic, cust));
        }

        [Fact]
        public void UCWatch_IsWatch()
        {
            Guid topic = G(), cust = G(), other = G(), styleRef = G();
            string style = U();
            Topic(topic, G(), "t");
            Sql("INSERT INTO StyleWatchRef VALUES (@p0, @p1, '01')", styleRef, style);
            Sql("INSERT INTO Watch (ReferenceObjectGuid, CustomerGuid, CreateDate, Cancel) VALUES (@p0, @p2, NOW(), 'N'), (@p0, @p3, NOW(), 'Y'), (@p1, @p2, NOW(), 'N')", topic, styleRef, cust, other);
            Fresh();
            Assert.Equal("True", Ok("controller=UCWatchController&method=IsWatch&objectID=" + topic + "&customerID=" + cust));
            Assert.Equal("False", Ok("controller=UCWatchController&method=IsWatch&objectID=" + topic + "&customerID=" + other));
            Assert.Equal("True", Ok("controller=UCWatchController&method=IsWatch&style=" + style + "&color=01&cust=" + cust));
            Assert.Equal("False", Ok("controller=UCWatchController&method=IsWatch&style=" + style + "&color=01&cust=" + Guid.Empty));
        }

        [Fact]
        public void UCWatch_UpdateStyleWatch()
        {
            string style = U();
            Guid cust = G();
            Assert.Equal("True", Ok("controller=UCWatchController&method=UpdateStyleWatch&style=" + style + "&color=02&cust=" + cust + "&watch=true"));
            Assert.Equal("X|N", Db("SELECT CONCAT(w.ReferenceObjectType, '|', w.Cancel) FROM Watch w JOIN StyleWatchRef r ON r.ReferenceObjectGuid = w.ReferenceObjectGuid WHERE r.Style = @p0 AND r.Color = '02' AND w.CustomerGuid = @p1", style, cust));
            Ok("controller=UCWatchController&method=UpdateStyleWatch&style=" + style + "&color=02&cust=" + cust + "&watch=false");
            Assert.Equal(1, Convert.ToInt32(Db("SELECT COUNT(*) FROM StyleWatchRef WHERE Style = @p0", style)));
            Assert.Null(Db("SELECT w.Cancel FROM Watch w JOIN StyleWatchRef r ON r.ReferenceObjectGuid = w.ReferenceObjectGuid WHERE r.Style = @p0", style));
        }

        [Fact]
        public void UCWatch_AddStyleListWatch()
        {
            string s1 = "A" + U(), s2 = "B" + U();
            Guid cust = G();
            Ok("controller=UCWatchController&method=AddStyleListWatch&stylecolorlst=" + s1 + "01," + s2 + "02&cust=" + cust);
            Assert.Equal(s1 + "01," + s2 + "02", Db("SELECT GROUP_CONCAT(CONCAT(r.Style, r.Color) ORDER BY r.Style) FROM Watch w JOIN StyleWatchRef r ON r.ReferenceObjectGuid = w.ReferenceObjectGuid WHERE w.CustomerGuid = @p0", cust));
        }
    }
}
