using System;
using System.Data;

namespace Tiger.EShop.Entity
{
    /// <summary>
    /// 设计专栏与社区: 讨论、设计/评论及其评分、标语、关注、实穿照片、门店照片、审核、排序
    /// </summary>
    public partial class TDesignDS : EntityDataSet
    {
        /// <summary>
        /// Each table is handed to the base data set under the name its own constructor passes to
        /// EntityTable. The getters below look tables up by that name, not by position, so the
        /// order of this list does not matter to them.
        /// </summary>
        public TDesignDS() : base("TDesignDS",
            new AuditRejectOptionDataTable(),
            new DesignDataTable(),
            new DesignCampaignDataTable(),
            new DesignResultDataTable(),
            new DesignWinnerDataTable(),
            new EverythingListDataTable(),
            new MEPostIPDataTable(),
            new METeeStyleCodeDataTable(),
            new ObjectAuditDataTable(),
            new ObjectCommentDataTable(),
            new ObjectRateDataTable(),
            new ObjectSortIndexDataTable(),
            new OnHandStyleTopicDataTable(),
            new RateOptionDataTable(),
            new ShopDataTable(),
            new ShopPhotoDataTable(),
            new SloganDataTable(),
            new SlogansVoteDataTable(),
            new StyleLifePhotoDataTable(),
            new StyleWatchRefDataTable(),
            new TopicCategoryDataTable(),
            new TopicPostDataTable(),
            new TopicPropertyDataTable(),
            new WatchDataTable())
        {
        }

        /// <summary>
        /// Every getter indexes Tables by name and casts to the typed class. The string here must
        /// stay identical to the first argument of that table's constructor.
        /// </summary>
        public AuditRejectOptionDataTable AuditRejectOption { get { return (AuditRejectOptionDataTable)Tables["AuditRejectOption"]; } }
        public DesignDataTable Design { get { return (DesignDataTable)Tables["Design"]; } }
        public DesignCampaignDataTable DesignCampaign { get { return (DesignCampaignDataTable)Tables["DesignCampaign"]; } }
        public DesignResultDataTable DesignResult { get { return (DesignResultDataTable)Tables["DesignResult"]; } }
        public DesignWinnerDataTable DesignWinner { get { return (DesignWinnerDataTable)Tables["DesignWinner"]; } }
        public EverythingListDataTable EverythingList { get { return (EverythingListDataTable)Tables["EverythingList"]; } }
        public MEPostIPDataTable MEPostIP { get { return (MEPostIPDataTable)Tables["MEPostIP"]; } }
        public METeeStyleCodeDataTable METeeStyleCode { get { return (METeeStyleCodeDataTable)Tables["METeeStyleCode"]; } }
        public ObjectAuditDataTable ObjectAudit { get { return (ObjectAuditDataTable)Tables["ObjectAudit"]; } }
        public ObjectCommentDataTable ObjectComment { get { return (ObjectCommentDataTable)Tables["ObjectComment"]; } }
        public ObjectRateDataTable ObjectRate { get { return (ObjectRateDataTable)Tables["ObjectRate"]; } }
        public ObjectSortIndexDataTable ObjectSortIndex { get { return (ObjectSortIndexDataTable)Tables["ObjectSortIndex"]; } }
        public OnHandStyleTopicDataTable OnHandStyleTopic { get { return (OnHandStyleTopicDataTable)Tables["OnHandStyleTopic"]; } }
        public RateOptionDataTable RateOption { get { return (RateOptionDataTable)Tables["RateOption"]; } }
        public ShopDataTable Shop { get { return (ShopDataTable)Tables["Shop"]; } }
        public ShopPhotoDataTable ShopPhoto { get { return (ShopPhotoDataTable)Tables["ShopPhoto"]; } }
        public SloganDataTable Slogan { get { return (SloganDataTable)Tables["Slogan"]; } }
        public SlogansVoteDataTable SlogansVote { get { return (SlogansVoteDataTable)Tables["SlogansVote"]; } }
        public StyleLifePhotoDataTable StyleLifePhoto { get { return (StyleLifePhotoDataTable)Tables["StyleLifePhoto"]; } }
        public StyleWatchRefDataTable StyleWatchRef { get { return (StyleWatchRefDataTable)Tables["StyleWatchRef"]; } }
        public TopicCategoryDataTable TopicCategory { get { return (TopicCategoryDataTable)Tables["TopicCategory"]; } }
        public TopicPostDataTable TopicPost { get { return (TopicPostDataTable)Tables["TopicPost"]; } }
        public TopicPropertyDataTable TopicProperty { get { return (TopicPropertyDataTable)Tables["TopicProperty"]; } }
        public WatchDataTable Watch { get { return (WatchDataTable)Tables["Watch"]; } }

        /// <summary>审核拒绝理由</summary>
        public class AuditRejectOptionDataTable : EntityTable<AuditRejectOptionRow>
        {
            /// <summary>
            /// The schema string lists columns separated by spaces, as Name or Name:type. The last
            /// argument lists the primary-key column or columns the same way, here the int
            /// OptionID.
            /// </summary>
            public AuditRejectOptionDataTable() : base("AuditRejectOption", "OptionID:int Description", "OptionID")
            {
            }
        }

        public class AuditRejectOptionRow : EntityRow
        {
            /// <summary>
            /// DataRowBuilder instances come only from ADO.NET's own row creation, so rows of this
            /// and the other typed classes are made through their table, for example with
            /// NewObjectAuditRow, and never with new.
            /// </summary>
            internal AuditRejectOptionRow(DataRowBuilder builder) : base(builder)
            {
            }
        }

        /// <summary>设计/评论 (ScoreDate 为活动的评分天数)</summary>
        public class DesignDataTable : EntityTable<DesignRow>
        {
            /// <summary>
            /// ScoreDate is filled by DesignTableAdapter's shared Select from the joined
            /// DesignCampaign row. It is null when the design has no matching campaign, which is
            /// why IsCompleteScoring tests it before reading.
            /// </summary>
            public DesignDataTable() : base("Design", "DesignGuid:Guid DesignNumber ParentDesgin:Guid Title Description AuthorGUID:Guid AgentGuid:Guid CritiqueOrDesign CreateDate:DateTime DesignCampaignID:int Sort:int Status MarketID ScoreDate:int", "DesignGuid")
            {
            }
        }

        public class DesignRow : EntityRow
        {
            internal DesignRow(DataRowBuilder builder) : base(builder)
            {
            }

            /// <summary>
            /// Getters go through the base Get&lt;T&gt; with the column name, and setters assign
            /// through the indexer. A new column needs a matching entry in the table's schema
            /// string, or the name lookup has nothing to hit.
            /// </summary>
            public Guid AgentGuid { get { return Get<Guid>("AgentGuid"); } set { this["AgentGuid"] = value; } }
            public Guid AuthorGUID { get { return Get<Guid>("AuthorGUID"); } set { this["AuthorGUID"] = value; } }
            public DateTime CreateDate { get { return Get<DateTime>("CreateDate"); } set { this["CreateDate"] = value; } }
            /// <summary>
            /// CritiqueOrDesign holds the single-letter kind that DesignTableAdapter's Type filter
            /// searches for in its parameter, and it also becomes the ItemType of a design in
            /// EverythingList.
            /// </summary>
            public string CritiqueOrDesign { get { return Get<string>("CritiqueOrDesign"); } set { this["CritiqueOrDesign"] = value; } }
            public string Description { get { return Get<string>("Description"); } set { this["Description"] = value; } }
            public int DesignCampaignID { get { return Get<int>("DesignCampaignID"); } set { this["DesignCampaignID"] = value; } }
            public Guid DesignGuid { get { return Get<Guid>("DesignGuid"); } set { this["DesignGuid"] = value; } }
            public string DesignNumber { get { return Get<string>("DesignNumber"); } set { this["DesignNumber"] = value; } }
            public Guid ParentDesgin { get { return Get<Guid>("ParentDesgin"); } set { this["ParentDesgin"] = value; } }
            public int ScoreDate { get { return Get<int>("ScoreDate"); } set { this["ScoreDate"] = value; } }
            public int Sort { get { return Get<int>("Sort"); } set { this["Sort"] = value; } }
            public string Status { get { return Get<string>("Status"); } set { this["Status"] = value; } }
            public string Title { get { return Get<string>("Title"); } set { this["Title"] = value; } }
            /// <summary>
            /// Tests ParentDesgin through the base IsNull, so callers can tell whether a parent
            /// Guid has been set before they use the typed getter.
            /// </summary>
            public bool IsParentDesginNull() { return IsNull("ParentDesgin"); }
        }

        /// <summary>设计/标语活动</summary>
        public class DesignCampaignDataTable : EntityTable<DesignCampaignRow>
        {
            /// <summary>
            /// CampaignType separates the two adapter queries (B and O). EndDate marks the point
            /// after which ratings are no longer counted in DesignResult.
            /// </summary>
            public DesignCampaignDataTable() : base("DesignCampaign", "ID:int MarketID CampaignType Description StartDate:DateTime EndDate:DateTime ScoreDate:int", "ID")
            {
            }
        }

        public class DesignCampaignRow : EntityRow
        {
            internal DesignCampaignRow(DataRowBuilder builder) : base(builder)
            {
            }
        }

        /// <summary>活动结束后的评分结果</summary>
        public class DesignResultDataTable : EntityTable<DesignResultRow>
        {
            /// <summary>
            /// Keyed on the pair CampID and DesignID, so a design appears once per campaign. The
            /// rows come only from the grouped query in DesignResultTableAdapter, where -1 in both
            /// value columns marks a design with nothing counted.
            /// </summary>
            public DesignResultDataTable() : base("DesignResult", "CampID:int DesignID:Guid AverageScroe:decimal RateCount:int", "CampID DesignID")
            {
            }
            /// <summary>
            /// Arguments follow the declared key order: campaign id first, then design Guid. The
            /// search covers only rows already loaded into this table.
            /// </summary>
            public DesignResultRow FindByCampIDDesignID(int campID, Guid designID) { return FindRow(campID, designID); }
        }

        public class DesignResultRow : EntityRow
        {
            internal DesignResultRow(DataRowBuilder builder) : base(builder)
            {
            }

            public decimal AverageScroe { get { return Get<decimal>("AverageScroe"); } set { this["AverageScroe"] = value; } }
            public int RateCount { get { return Get<int>("RateCount"); } set { this["RateCount"] = value; } }
        }

        /// <summary>活动获奖名单 (Description 为活动说明)</summary>
        public class DesignWinnerDataTable : EntityTable<DesignWinnerRow>
        {
            /// <summary>
            /// Keyed on ID plus ObjectID, so one design can appear under several IDs.
            /// DesignWinnerTableAdapter fills Description from the campaign whose ID equals this
            /// row's ID.
            /// </summary>
            public DesignWinnerDataTable() : base("DesignWinner", "ID:int ObjectID:Guid AutherID:Guid Date:DateTime IsWinner Prize Description", "ID ObjectID")
            {
            }
        }

        public class DesignWinnerRow : EntityRow
        {
            internal DesignWinnerRow(DataRowBuilder builder) : base(builder)
            {
            }

            public Guid AutherID { get { return Get<Guid>("AutherID"); } set { this["AutherID"] = value; } }
            public DateTime Date { get { return Get<DateTime>("Date"); } set { this["Date"] = value; } }
            public string Description { get { return Get<string>("Description"); } set { this["Description"] = value; } }
            public int ID { get { return Get<int>("ID"); } set { this["ID"] = value; } }
        }

        /// <summary>最新动态: 讨论(B)、实穿照片(P)、设计(D)/评论(C)、门店照片(S)</summary>
        public class EverythingListDataTable : EntityTable<EverythingListRow>
        {
            /// <summary>
            /// No key is declared because rows are a union of four source tables built by
            /// EverythingListTableAdapter. ItemType is B, P or S, or the design's own
            /// CritiqueOrDesign. The Sort columns hold the ordering values that query computes.
            /// </summary>
            public EverythingListDataTable() : base("EverythingList", "ItemID:Guid ItemType StyleID NewStyleID Color Title Content AuthorGUID:Guid CreateDate:DateTime Status Selected SeriesID:Guid TopicCategoryID:int SortDate:DateTime SortIndex:int SortValue:int SortTime WatchCount:int")
            {
            }
        }

        public class EverythingListRow : EntityRow
        {
            internal EverythingListRow(DataRowBuilder builder) : base(builder)
            {
            }

            public Guid AuthorGUID { get { return Get<Guid>("AuthorGUID"); } set { this["AuthorGUID"] = value; } }
            public string Color { get { return Get<string>("Color"); } set { this["Color"] = value; } }
            public string Content { get { return Get<string>("Content"); } set { this["Content"] = value; } }
            public DateTime CreateDate { get { return Get<DateTime>("CreateDate"); } set { this["CreateDate"] = value; } }
            public Guid ItemID { get { return Get<Guid>("ItemID"); } set { this["ItemID"] = value; } }
            public string NewStyleID { get { return Get<string>("NewStyleID"); } set { this["NewStyleID"] = value; } }
            /// <summary>
            /// Selected comes back as N for designs and for any source row where it was null, so in
            /// this table it always has a value.
            /// </summary>
            public string Selected { get { return Get<string>("Selected"); } set { this["Selected"] = value; } }
            public Guid SeriesID { get { return Get<Guid>("SeriesID"); } set { this["SeriesID"] = value; } }
            public string Status { get { return Get<string>("Status"); } set { this["Status"] = value; } }
            public string StyleID { get { return Get<string>("StyleID"); } set { this["StyleID"] = value; } }
            public string Title { get { return Get<string>("Title"); } set { this["Title"] = value; } }
            public int TopicCategoryID { get { return Get<int>("TopicCategoryID"); } set { this["TopicCategoryID"] = value; } }
        }

        /// <summary>投票的 IP</summary>
        public class MEPostIPDataTable : EntityTable<MEPostIPRow>
        {
            /// <summary>
            /// Keyed on ObjectID alone, so the table expects one row per object. ProveName and
            /// CityName are not stored on MEPostIP; the adapter's joins to City and Province supply
            /// them.
            /// </summary>
            public MEPostIPDataTable() : base("MEPostIP", "ObjectID:Guid TypeID CustID:Guid MachineID:Guid IP CityID:int MarketID CreateDate:DateTime ProveName CityName", "ObjectID")
            {
            }
        }

        public class MEPostIPRow : EntityRow
        {
            internal MEPostIPRow(DataRowBuilder builder) : base(builder)
            {
            }

            public string CityName { get { return Get<string>("CityName"); } set { this["CityName"] = value; } }
            public string IP { get { return Get<string>("IP"); } set { this["IP"] = value; } }
            public Guid MachineID { get { return Get<Guid>("MachineID"); } set { this["MachineID"] = value; } }
            public string ProveName { get { return Get<string>("ProveName"); } set { this["ProveName"] = value; } }
        }

        /// <summary>ME Tee 设计的下载货品编号</summary>
        public class METeeStyleCodeDataTable : EntityTable<METeeStyleCodeRow>
        {
            /// <summary>
            /// Keyed on design, style and color together, so one design can map to several style
            /// codes, one for each style and color pair.
            /// </summary>
            public METeeStyleCodeDataTable() : base("METeeStyleCode", "DesignID:Guid Style Color StyleCode", "DesignID Style Color")
            {
            }
        }

        public class METeeStyleCodeRow : EntityRow
        {
            internal METeeStyleCodeRow(DataRowBuilder builder) : base(builder)
            {
            }
        }

        /// <summary>对象的审核</summary>
        public class ObjectAuditDataTable : EntityTable<ObjectAuditRow>
        {
            /// <summary>
            /// Keyed on ReferenceObjectGuid, so an object has one audit row in this table. Passed =
            /// Y is the value that Sql.Published and the comment Live filter look for.
            /// </summary>
            public ObjectAuditDataTable() : base("ObjectAudit", "ReferenceObjectGuid:Guid ReferenceObjectType CreateDate:DateTime Passed Operator RejectOptionID:int AuditDate:DateTime", "ReferenceObjectGuid")
            {
            }

            /// <summary>
            /// Creates a detached row with this table's schema. The row joins the table only
            /// through AddObjectAuditRow, and reaches the database only through a later
            /// ObjectAuditTableAdapter.Update.
            /// </summary>
            public ObjectAuditRow NewObjectAuditRow() { return (ObjectAuditRow)NewRow(); }
            public void AddObjectAuditRow(ObjectAuditRow row) { Rows.Add(row); }
        }

        public class ObjectAuditRow : EntityRow
        {
            internal ObjectAuditRow(DataRowBuilder builder) : base(builder)
            {
            }

            public DateTime AuditDate { get { return Get<DateTime>("AuditDate"); } set { this["AuditDate"] = value; } }
            public DateTime CreateDate { get { return Get<DateTime>("CreateDate"); } set { this["CreateDate"] = value; } }
            public string Operator { get { return Get<string>("Operator"); } set { this["Operator"] = value; } }
            public string Passed { get { return Get<string>("Passed"); } set { this["Passed"] = value; } }
            public Guid ReferenceObjectGuid { get { return Get<Guid>("ReferenceObjectGuid"); } set { this["ReferenceObjectGuid"] = value; } }
            public string ReferenceObjectType { get { return Get<string>("ReferenceObjectType"); } set { this["ReferenceObjectType"] = value; } }
            public int RejectOptionID { get { return Get<int>("RejectOptionID"); } set { this["RejectOptionID"] = value; } }
        }

        /// <summary>对象的意见/评论</summary>
        public class ObjectCommentDataTable : EntityTable<ObjectCommentRow>
        {
            public ObjectCommentDataTable() : base("ObjectComment", "CommentGuid:Guid ReferenceObjectGuid:Guid ReferenceObjectType Content Author:Guid CreateDate:DateTime Cancel", "CommentGuid")
            {
            }

            public ObjectCommentRow NewObjectCommentRow() { return (ObjectCommentRow)NewRow(); }
            public void AddObjectCommentRow(ObjectCommentRow row) { Rows.Add(row); }
        }

        public class ObjectCommentRow : EntityRow
        {
            internal ObjectCommentRow(DataRowBuilder builder) : base(builder)
            {
            }

            public Guid Author { get { return Get<Guid>("Author"); } set { this["Author"] = value; } }
            public string Cancel { get { return Get<string>("Cancel"); } set { this["Cancel"] = value; } }
            public Guid CommentGuid { get { return Get<Guid>("CommentGuid"); } set { this["CommentGuid"] = value; } }
            public string Content { get { return Get<string>("Content"); } set { this["Content"] = value; } }
            public DateTime CreateDate { get { return Get<DateTime>("CreateDate"); } set { this["CreateDate"] = value; } }
            public Guid ReferenceObjectGuid { get { return Get<Guid>("ReferenceObjectGuid"); } set { this["ReferenceObjectGuid"] = value; } }
            public string ReferenceObjectType { get { return Get<string>("ReferenceObjectType"); } set { this["ReferenceObjectType"] = value; } }
        }

        /// <summary>对象的评分 (Rate 为所选评分项的位)</summary>
        public class ObjectRateDataTable : EntityTable<ObjectRateRow>
        {
            /// <summary>
            /// Rate packs the chosen options as bits. DesignResultTableAdapter counts an option
            /// when (RateBit &amp; Rate) = RateBit. For example, Rate 5 matches options with
            /// RateBit 1 and 4 but not 2. SlogansVoteTableAdapter instead adds the raw Rate values.
            /// </summary>
            public ObjectRateDataTable() : base("ObjectRate", "RateGuid:Guid ReferenceObjectGuid:Guid ReferenceObjectType ReferenceStyleID CustomerGuid:Guid MachineGuid:Guid CreateDate:DateTime Rate:int", "RateGuid")
            {
            }

            public ObjectRateRow NewObjectRateRow() { return (ObjectRateRow)NewRow(); }
            public void AddObjectRateRow(ObjectRateRow row) { Rows.Add(row); }
        }

        public class ObjectRateRow : EntityRow
        {
            internal ObjectRateRow(DataRowBuilder builder) : base(builder)
            {
            }

            public DateTime CreateDate { get { return Get<DateTime>("CreateDate"); } set { this["CreateDate"] = value; } }
            public Guid CustomerGuid { get { return Get<Guid>("CustomerGuid"); } set { this["CustomerGuid"] = value; } }
            public Guid MachineGuid { get { return Get<Guid>("MachineGuid"); } set { this["MachineGuid"] = value; } }
            /// <summary>
            /// Rate is a bit set, not a score. Reading it as a number only makes sense for the
            /// plain sum that the slogan vote totals use.
            /// </summary>
            public int Rate { get { return Get<int>("Rate"); } set { this["Rate"] = value; } }
            public Guid RateGuid { get { return Get<Guid>("RateGuid"); } set { this["RateGuid"] = value; } }
            public Guid ReferenceObjectGuid { get { return Get<Guid>("ReferenceObjectGuid"); } set { this["ReferenceObjectGuid"] = value; } }
            public string ReferenceObjectType { get { return Get<string>("ReferenceObjectType"); } set { this["ReferenceObjectType"] = value; } }
            public string ReferenceStyleID { get { return Get<string>("ReferenceStyleID"); } set { this["ReferenceStyleID"] = value; } }
        }

        /// <summary>对象的排序值 (AddDate: 排序日期推移的天数)</summary>
        public class ObjectSortIndexDataTable : EntityTable<ObjectSortIndexRow>
        {
            /// <summary>
            /// Index and Value are tie-breakers, and AddDate moves an item's sort day forward. In
            /// EverythingList, an item created at any time on a day with AddDate 3 sorts as if made
            /// at midnight three days later.
            /// </summary>
            public ObjectSortIndexDataTable() : base("ObjectSortIndex", "ObjectID:Guid Index:int Value:int AddDate:int", "ObjectID")
            {
            }

            public ObjectSortIndexRow NewObjectSortIndexRow() { return (ObjectSortIndexRow)NewRow(); }
            public void AddObjectSortIndexRow(ObjectSortIndexRow row) { Rows.Add(row); }
            /// <summary>
            /// Searches only rows already loaded into this table, using the single key column.
            /// </summary>
            public ObjectSortIndexRow FindByObjectID(Guid objectID) { return FindRow(objectID); }
        }

        public class ObjectSortIndexRow : EntityRow
        {
            internal ObjectSortIndexRow(DataRowBuilder builder) : base(builder)
            {
            }

            /// <summary>
            /// AddDate counts whole days, and EverythingList adds it to the creation date after
            /// dropping the time of day.
            /// </summary>
            public int AddDate { get { return Get<int>("AddDate"); } set { this["AddDate"] = value; } }
            public int Index { get { return Get<int>("Index"); } set { this["Index"] = value; } }
            public Guid ObjectID { get { return Get<Guid>("ObjectID"); } set { this["ObjectID"] = value; } }
            public int Value { get { return Get<int>("Value"); } set { this["Value"] = value; } }
        }

        /// <summary>各货品的讨论数</summary>
        public class OnHandStyleTopicDataTable : EntityTable<OnHandStyleTopicRow>
        {
            /// <summary>
            /// No key is declared. OnhandStyleTopicPropertyTableAdapter groups rows one per style,
            /// and MarketID just repeats the requested market.
            /// </summary>
            public OnHandStyleTopicDataTable() : base("OnHandStyleTopic", "StyleID MarketID TopicCount:int LastPostDate:DateTime")
            {
            }
        }

        public class OnHandStyleTopicRow : EntityRow
        {
            internal OnHandStyleTopicRow(DataRowBuilder builder) : base(builder)
            {
            }
        }

        /// <summary>评分项</summary>
        public class RateOptionDataTable : EntityTable<RateOptionRow>
        {
            /// <summary>
            /// RateBit is the bit a chosen option sets in ObjectRate.Rate, and ScoreValue is what
            /// that option adds to a design's average. ObjectType and SingleOrMulti decide which
            /// options DesignResultTableAdapter counts: type B only, and not those marked m in any
            /// case.
            /// </summary>
            public RateOptionDataTable() : base("RateOption", "OptionID:int ObjectType NameLKey RateBit:int ScoreValue:int SingleOrMulti", "OptionID")
            {
            }
        }

        public class RateOptionRow : EntityRow
        {
            internal RateOptionRow(DataRowBuilder builder) : base(builder)
            {
            }

            public string NameLKey { get { return Get<string>("NameLKey"); } set { this["NameLKey"] = value; } }
            public int OptionID { get { return Get<int>("OptionID"); } set { this["OptionID"] = value; } }
            /// <summary>
            /// Each option should own its own bit for the AND test in DesignResult to pick it out
            /// alone. Two options sharing a bit would both match the same ratings.
            /// </summary>
            public int RateBit { get { return Get<int>("RateBit"); } set { this["RateBit"] = value; } }
            public int ScoreValue { get { return Get<int>("ScoreValue"); } set { this["ScoreValue"] = value; } }
            public string SingleOrMulti { get { return Get<string>("SingleOrMulti"); } set { this["SingleOrMulti"] = value; } }
        }

        /// <summary>门店</summary>
        public class ShopDataTable : EntityTable<ShopRow>
        {
            /// <summary>
            /// Keyed on the pair MarketID and ShopID, the same two values ShopTableAdapter filters
            /// on.
            /// </summary>
            public ShopDataTable() : base("Shop", "MarketID ShopID ShopGuid:Guid ShopName", "MarketID ShopID")
            {
            }
        }

        public class ShopRow : EntityRow
        {
            internal ShopRow(DataRowBuilder builder) : base(builder)
            {
            }
        }

        /// <summary>门店照片</summary>
        public class ShopPhotoDataTable : EntityTable<ShopPhotoRow>
        {
            /// <summary>
            /// Status X hides a photo in Sql.Published. The published query fills a missing
            /// Selected with N.
            /// </summary>
            public ShopPhotoDataTable() : base("ShopPhoto", "ShopPhotoGuid:Guid ShopID AuthorGUID:Guid CreateDate:DateTime Status Selected Title Description", "ShopPhotoGuid")
            {
            }

            public ShopPhotoRow NewShopPhotoRow() { return (ShopPhotoRow)NewRow(); }
            public void AddShopPhotoRow(ShopPhotoRow row) { Rows.Add(row); }
        }

        public class ShopPhotoRow : EntityRow
        {
            internal ShopPhotoRow(DataRowBuilder builder) : base(builder)
            {
            }

            public Guid AuthorGUID { get { return Get<Guid>("AuthorGUID"); } set { this["AuthorGUID"] = value; } }
            public DateTime CreateDate { get { return Get<DateTime>("CreateDate"); } set { this["CreateDate"] = value; } }
            public string Selected { get { return Get<string>("Selected"); } set { this["Selected"] = value; } }
            public string ShopID { get { return Get<string>("ShopID"); } set { this["ShopID"] = value; } }
            public Guid ShopPhotoGuid { get { return Get<Guid>("ShopPhotoGuid"); } set { this["ShopPhotoGuid"] = value; } }
            public string Status { get { return Get<string>("Status"); } set { this["Status"] = value; } }
        }

        /// <summary>标语</summary>
        public class SloganDataTable : EntityTable<SloganRow>
        {
            /// <summary>
            /// State plays the part of Status for slogans, because the adapter passes s.State to
            /// Sql.Published. New slogans start with State A.
            /// </summary>
            public SloganDataTable() : base("Slogan", "SloganID:Guid Description DescDetail Author:Guid CampaignID:int State CreateDate:DateTime", "SloganID")
            {
            }
        }

        public class SloganRow : EntityRow
        {
            internal SloganRow(DataRowBuilder builder) : base(builder)
            {
            }

            public Guid Author { get { return Get<Guid>("Author"); } set { this["Author"] = value; } }
            public int CampaignID { get { return Get<int>("CampaignID"); } set { this["CampaignID"] = value; } }
            public string DescDetail { get { return Get<string>("DescDetail"); } set { this["DescDetail"] = value; } }
            public string Description { get { return Get<string>("Description"); } set { this["Description"] = value; } }
            public Guid SloganID { get { return Get<Guid>("SloganID"); } set { this["SloganID"] = value; } }
            public string State { get { return Get<string>("State"); } set { this["State"] = value; } }
        }

        /// <summary>标语的得票</summary>
        public class SlogansVoteDataTable : EntityTable<SlogansVoteRow>
        {
            /// <summary>
            /// No key is declared. The rows are grouped vote totals, one per slogan, built by
            /// SlogansVoteTableAdapter.
            /// </summary>
            public SlogansVoteDataTable() : base("SlogansVote", "SloganID:Guid Description VoteCount:int RateSum:int LastVoteDate:DateTime")
            {
            }
        }

        public class SlogansVoteRow : EntityRow
        {
            internal SlogansVoteRow(DataRowBuilder builder) : base(builder)
            {
            }
        }

        /// <summary>货品实穿照片</summary>
        public class StyleLifePhotoDataTable : EntityTable<StyleLifePhotoRow>
        {
            /// <summary>
            /// StyleGroupID ties photos of one group together, and GetDataByUpdateStyleGroup reads
            /// every photo sharing a set group.
            /// </summary>
            public StyleLifePhotoDataTable() : base("StyleLifePhoto", "LifePhotoGuid:Guid StyleID ColorID NewStyleID AuthorGUID:Guid CreateDate:DateTime Status Selected Title Description StyleGroupID:Guid", "LifePhotoGuid")
            {
            }

            public StyleLifePhotoRow NewStyleLifePhotoRow() { return (StyleLifePhotoRow)NewRow(); }
            public void AddStyleLifePhotoRow(StyleLifePhotoRow row) { Rows.Add(row); }
        }

        public class StyleLifePhotoRow : EntityRow
        {
            internal StyleLifePhotoRow(DataRowBuilder builder) : base(builder)
            {
            }

            public Guid AuthorGUID { get { return Get<Guid>("AuthorGUID"); } set { this["AuthorGUID"] = value; } }
            public string ColorID { get { return Get<string>("ColorID"); } set { this["ColorID"] = value; } }
            public DateTime CreateDate { get { return Get<DateTime>("CreateDate"); } set { this["CreateDate"] = value; } }
            public string Description { get { return Get<string>("Description"); } set { this["Description"] = value; } }
            public Guid LifePhotoGuid { get { return Get<Guid>("LifePhotoGuid"); } set { this["LifePhotoGuid"] = value; } }
            public string NewStyleID { get { return Get<string>("NewStyleID"); } set { this["NewStyleID"] = value; } }
            public string Selected { get { return Get<string>("Selected"); } set { this["Selected"] = value; } }
            public string Status { get { return Get<string>("Status"); } set { this["Status"] = value; } }
            public Guid StyleGroupID { get { return Get<Guid>("StyleGroupID"); } set { this["StyleGroupID"] = value; } }
            public string StyleID { get { return Get<string>("StyleID"); } set { this["StyleID"] = value; } }
            public string Title { get { return Get<string>("Title"); } set { this["Title"] = value; } }
            /// <summary>
            /// These report DBNull for the two columns that stored photos may leave unset, without
            /// going through the typed getters.
            /// </summary>
            public bool IsSelectedNull() { return IsNull("Selected"); }
            public bool IsStyleGroupIDNull() { return IsNull("StyleGroupID"); }
        }

        /// <summary>被关注的款色 (关注对象)</summary>
        public class StyleWatchRefDataTable : EntityTable<StyleWatchRefRow>
        {
            /// <summary>
            /// Each style and color pair is a watch target. Watch rows point at its
            /// ReferenceObjectGuid, and GetDataByNewStyleWatch inserts a pair only when it is
            /// absent.
            /// </summary>
            public StyleWatchRefDataTable() : base("StyleWatchRef", "ReferenceObjectGuid:Guid Style Color", "ReferenceObjectGuid")
            {
            }
        }

        public class StyleWatchRefRow : EntityRow
        {
            internal StyleWatchRefRow(DataRowBuilder builder) : base(builder)
            {
            }

            public Guid ReferenceObjectGuid { get { return Get<Guid>("ReferenceObjectGuid"); } set { this["ReferenceObjectGuid"] = value; } }
            public string Style { get { return Get<string>("Style"); } set { this["Style"] = value; } }
            public string Color { get { return Get<string>("Color"); } set { this["Color"] = value; } }
        }

        /// <summary>讨论分类</summary>
        public class TopicCategoryDataTable : EntityTable<TopicCategoryRow>
        {
            public TopicCategoryDataTable() : base("TopicCategory", "TopicCategoryID:int Name", "TopicCategoryID")
            {
            }
        }

        public class TopicCategoryRow : EntityRow
        {
            internal TopicCategoryRow(DataRowBuilder builder) : base(builder)
            {
            }
        }

        /// <summary>讨论/帖子</summary>
        public class TopicPostDataTable : EntityTable<TopicPostRow>
        {
            public TopicPostDataTable() : base("TopicPost", "TopicPostGuid:Guid Subject Content TopicCategoryID:int ReferenceStyle Author:Guid CreateDate:DateTime Status Selected", "TopicPostGuid")
            {
            }

            public TopicPostRow NewTopicPostRow() { return (TopicPostRow)NewRow(); }
            public void AddTopicPostRow(TopicPostRow row) { Rows.Add(row); }
        }

        public class TopicPostRow : EntityRow
        {
            internal TopicPostRow(DataRowBuilder builder) : base(builder)
            {
            }

            public Guid Author { get { return Get<Guid>("Author"); } set { this["Author"] = value; } }
            public string Content { get { return Get<string>("Content"); } set { this["Content"] = value; } }
            public DateTime CreateDate { get { return Get<DateTime>("CreateDate"); } set { this["CreateDate"] = value; } }
            public string ReferenceStyle { get { return Get<string>("ReferenceStyle"); } set { this["ReferenceStyle"] = value; } }
            public string Selected { get { return Get<string>("Selected"); } set { this["Selected"] = value; } }
            public string Status { get { return Get<string>("Status"); } set { this["Status"] = value; } }
            public string Subject { get { return Get<string>("Subject"); } set { this["Subject"] = value; } }
            public int TopicCategoryID { get { return Get<int>("TopicCategoryID"); } set { this["TopicCategoryID"] = value; } }
            public Guid TopicPostGuid { get { return Get<Guid>("TopicPostGuid"); } set { this["TopicPostGuid"] = value; } }
        }

        /// <summary>对象的属性 (如 CMAKT: 市场, TAB: 栏目)</summary>
        public class TopicPropertyDataTable : EntityTable<TopicPropertyRow>
        {
            /// <summary>
            /// Key-value properties attach to any object Guid and are keyed on the Guid and the key
            /// together. The shared Sql fragments read key CMAKT for market and key TAB for column.
            /// </summary>
            public TopicPropertyDataTable() : base("TopicProperty", "TopicGuid:Guid Key Value", "TopicGuid Key")
            {
            }
            /// <summary>
            /// Arguments follow the declared key order, object Guid then key text, and only loaded
            /// rows are searched.
            /// </summary>
            public TopicPropertyRow FindByTopicGuidKey(Guid topicGuid, string key) { return FindRow(topicGuid, key); }
        }

        public class TopicPropertyRow : EntityRow
        {
            internal TopicPropertyRow(DataRowBuilder builder) : base(builder)
            {
            }

            public string Value { get { return Get<string>("Value"); } set { this["Value"] = value; } }
        }

        /// <summary>关注</summary>
        public class WatchDataTable : EntityTable<WatchRow>
        {
            /// <summary>
            /// Keyed on object and customer together, so a customer has one watch per object. A
            /// cancelled watch keeps its row with Cancel = Y, which the live queries filter out;
            /// DeleteCustomerWatch removes the row instead.
            /// </summary>
            public WatchDataTable() : base("Watch", "ReferenceObjectGuid:Guid CustomerGuid:Guid ReferenceObjectType CreateDate:DateTime Cancel", "ReferenceObjectGuid CustomerGuid")
            {
            }

            public WatchRow NewWatchRow() { return (WatchRow)NewRow(); }
            public void AddWatchRow(WatchRow row) { Rows.Add(row); }
            /// <summary>
            /// Searches only rows already loaded. Pass the object Guid first, then the customer.
            /// </summary>
            public WatchRow FindByReferenceObjectGuidCustomerGuid(Guid referenceObjectGuid, Guid customerGuid) { return FindRow(referenceObjectGuid, customerGuid); }
        }

        public class WatchRow : EntityRow
        {
            internal WatchRow(DataRowBuilder builder) : base(builder)
            {
            }

            public string Cancel { get { return Get<string>("Cancel"); } set { this["Cancel"] = value; } }
            public DateTime CreateDate { get { return Get<DateTime>("CreateDate"); } set { this["CreateDate"] = value; } }
            public Guid CustomerGuid { get { return Get<Guid>("CustomerGuid"); } set { this["CustomerGuid"] = value; } }
            public Guid ReferenceObjectGuid { get { return Get<Guid>("ReferenceObjectGuid"); } set { this["ReferenceObjectGuid"] = value; } }
            public string ReferenceObjectType { get { return Get<string>("ReferenceObjectType"); } set { this["ReferenceObjectType"] = value; } }
        }

        /// <summary>
        /// 作品的评分期是否已结束: 审核通过后已过活动的评分天数 (ScoreDate)
        /// </summary>
        public static bool IsCompleteScoring(DesignRow design, ObjectAuditRow audit)
        {
            // Scoring counts as not finished unless the audit passed and both the audit date and
            // the scoring-day count are present. Any null returns false before the typed getters
            // read those columns.
            if (audit.Passed != "Y" || audit.IsNull("AuditDate") || design.IsNull("ScoreDate"))
                return false;
            // The window ends ScoreDate days after approval, in local time. Approved at 10:00 with
            // ScoreDate 7 gives true from 10:00 seven days later. ScoreDate 0 gives true at once.
            return audit.AuditDate.AddDays(design.ScoreDate) <= DateTime.Now;
        }
    }
}

namespace Tiger.EShop.Entity.TDesignDSTableAdapters
{
    /// <summary>
    /// TDesignDS 的查询共用的 SQL 片段
    /// </summary>
    internal static class Sql
    {
        /// <summary>已发布: 未删除 (Status 不为 X) 且审核通过; {0} 为对象的 Guid 列, {1} 为 Status 列</summary>
        public static string Published(string id, string status)
        {
            // Both arguments are column expressions spliced into the text, not values. IFNULL lets
            // a null Status count as not deleted. At least one ObjectAudit row for the object must
            // have Passed = Y. Each fragment uses its own alias (pa, pm, aa, pt), so several can
            // share one WHERE.
            return "IFNULL(" + status + ", '') <> 'X' AND EXISTS (SELECT 1 FROM ObjectAudit pa WHERE pa.ReferenceObjectGuid = " + id + " AND pa.Passed = 'Y')";
        }

        /// <summary>属于某市场: 没有 CMAKT 属性, 或其为该市场 (空市场为全部)</summary>
        public static string InMarket(string id, string marketParam)
        {
            // An object is left out only when it has a CMAKT property with a different value, so
            // objects with no CMAKT row match every market. marketParam is a placeholder such as
            // @p0 and appears twice in the text.
            return "(" + marketParam + " = '' OR NOT EXISTS (SELECT 1 FROM TopicProperty pm WHERE pm.TopicGuid = " + id + " AND pm.`Key` = 'CMAKT' AND pm.Value <> " + marketParam + "))";
        }

        /// <summary>审核记录在最近 7 天内 (参数为 Y) 或全部</summary>
        public static string Audited(string id, string only7Param)
        {
            // An audit row is required. When the flag placeholder holds Y, that row must also have
            // been created in the last seven days of database server time; any other flag value
            // accepts audits of any age.
            return "EXISTS (SELECT 1 FROM ObjectAudit aa WHERE aa.ReferenceObjectGuid = " + id + " AND (" + only7Param + " <> 'Y' OR aa.CreateDate >= NOW() - INTERVAL 7 DAY))";
        }

        /// <summary>审核记录的日期在两个参数之间</summary>
        public static string AuditedBetween(string id, string from, string to)
        {
            // BETWEEN includes both ends, so a to value at midnight leaves out audits made later
            // that same day.
            return "EXISTS (SELECT 1 FROM ObjectAudit aa WHERE aa.ReferenceObjectGuid = " + id + " AND aa.CreateDate BETWEEN " + from + " AND " + to + ")";
        }

        /// <summary>对象在某栏目 (TAB 属性)</summary>
        public static string InTab(string id, string tabParam)
        {
            // Unlike InMarket, this needs a matching TAB row, so an object with no TAB property
            // never matches any tab.
            return "EXISTS (SELECT 1 FROM TopicProperty pt WHERE pt.TopicGuid = " + id + " AND pt.`Key` = 'TAB' AND pt.Value = " + tabParam + ")";
        }
    }

    /// <summary>审核拒绝理由</summary>
    public class AuditRejectOptionTableAdapter : EntityTableAdapter
    {
        /// <summary>
        /// Query runs the SQL and returns a new typed table. Sorting by OptionID keeps the reject
        /// reasons in a steady order.
        /// </summary>
        public TDesignDS.AuditRejectOptionDataTable GetData() { return Query<TDesignDS.AuditRejectOptionDataTable>("SELECT * FROM AuditRejectOption ORDER BY OptionID"); }
    }

    /// <summary>设计/评论; 查询带出活动的评分天数</summary>
    public class DesignTableAdapter : EntityTableAdapter
    {
        /// <summary>
        /// Every Design query starts here. The left join fills ScoreDate from the campaign, or
        /// leaves it null when no campaign matches. The trailing space lets callers append WHERE,
        /// JOIN or ORDER BY directly.
        /// </summary>
        private const string Select = "SELECT d.*, c.ScoreDate FROM Design d LEFT JOIN DesignCampaign c ON c.ID = d.DesignCampaignID ";
        private const string Type = "LOCATE(d.CritiqueOrDesign, @p0) > 0";

        public TDesignDS.DesignDataTable GetData() { return Query<TDesignDS.DesignDataTable>(Select + "ORDER BY d.CreateDate DESC"); }
        public TDesignDS.DesignDataTable GetDataByDesignNumber(string designNumber) { return Query<TDesignDS.DesignDataTable>(Select + "WHERE d.DesignNumber = @p0", designNumber); }
        public TDesignDS.DesignDataTable GetDataByGuid(Guid designGuid) { return Query<TDesignDS.DesignDataTable>(Select + "WHERE d.DesignGuid = @p0", designGuid); }

        /// <summary>新建一份设计/评论 (状态 A, 编号为类型 + 日期 + 当天序号) 并返回它</summary>
        public TDesignDS.DesignDataTable GetDataByNew(string critiqueOrDesign, string marketID)
        {
            // The Guid is generated here so the row inserted by SQL can be read back by key
            // afterwards.
            Guid guid = Guid.NewGuid();
            // The number is the kind, then a yyMMdd date, then today's count of that kind plus
            // one, padded to four digits; the third D design of a day ends in 0003. COUNT(*)
            // without GROUP BY always returns one row, so exactly one row is inserted even on the
            // day's first design.
            Execute("INSERT INTO Design (DesignGuid, DesignNumber, CritiqueOrDesign, MarketID, Status, CreateDate, Sort) " +
                "SELECT @p0, CONCAT(@p1, DATE_FORMAT(NOW(), '%y%m%d'), LPAD(COUNT(*) + 1, 4, '0')), @p1, @p2, 'A', NOW(), 1 FROM Design " +
                "WHERE CritiqueOrDesign = @p1 AND DesignNumber LIKE CONCAT(@p1, DATE_FORMAT(NOW(), '%y%m%d'), '%')", guid, critiqueOrDesign, marketID);
            // Reads the new row back through the shared Select, so ScoreDate and any database-side
            // values arrive with it.
            return GetDataByGuid(guid);
        }

        /// <summary>已发布的设计/评论 (critiqueOrDesign: C、D 或 CD), filter 为标题/描述中的文字</summary>
        public TDesignDS.DesignDataTable GetDataByPublished(string critiqueOrDesign, string filter)
        {
            // Published designs of the given kinds, optionally narrowed by text anywhere in Title
            // or Description, newest first. A null filter is sent as empty text rather than SQL
            // NULL, which would make both LIKE tests and the comparison unknown and drop every
            // row.
            return Query<TDesignDS.DesignDataTable>(Select + "WHERE " + Type + " AND " + Sql.Published("d.DesignGuid", "d.Status") +
                " AND (@p1 = '' OR d.Title LIKE CONCAT('%', @p1, '%') OR d.Description LIKE CONCAT('%', @p1, '%')) ORDER BY d.CreateDate DESC", critiqueOrDesign, filter ?? "");
        }

        /// <summary>
        /// An unpublished or deleted design gives an empty table here, not an error, so callers
        /// should check the row count.
        /// </summary>
        public TDesignDS.DesignDataTable GetDataByPublishedAndDesignGuid(Guid designGuid)
        {
            return Query<TDesignDS.DesignDataTable>(Select + "WHERE d.DesignGuid = @p0 AND " + Sql.Published("d.DesignGuid", "d.Status"), designGuid);
        }

        /// <summary>用户评过分的已发布设计/评论</summary>
        public TDesignDS.DesignDataTable GetDataByRateUser(string critiqueOrDesign, Guid userID)
        {
            // EXISTS keeps one row per design however many times the user rated it, where a join
            // would repeat the design once per rating.
            return Query<TDesignDS.DesignDataTable>(Select + "WHERE " + Type + " AND " + Sql.Published("d.DesignGuid", "d.Status") +
                " AND EXISTS (SELECT 1 FROM ObjectRate r WHERE r.ReferenceObjectGuid = d.DesignGuid AND r.CustomerGuid = @p1) ORDER BY d.CreateDate DESC", critiqueOrDesign, userID);
        }

        /// <summary>用户关注 (未取消) 的设计/评论</summary>
        public int FillByWatch(TDesignDS.DesignDataTable table, Guid customerGuid, string critiqueOrDesign)
        {
            // No publish filter is applied, so watched designs that were later deleted or never
            // approved still appear. Only the Cancel flag of the watch is checked.
            return FillTable(table, Select + "WHERE " + Type + " AND EXISTS (SELECT 1 FROM Watch w WHERE w.ReferenceObjectGuid = d.DesignGuid AND w.CustomerGuid = @p1 AND IFNULL(w.Cancel, '') <> 'Y') ORDER BY d.CreateDate DESC",
                critiqueOrDesign, customerGuid);
        }

        /// <summary>某会员获奖的设计</summary>
        public TDesignDS.DesignDataTable GetDataByWinner(Guid authorID)
        {
            // Only winner rows with IsWinner = Y count, and EXISTS lists each design once even
            // with several winning entries.
            return Query<TDesignDS.DesignDataTable>(Select + "WHERE EXISTS (SELECT 1 FROM DesignWinner w WHERE w.ObjectID = d.DesignGuid AND w.AutherID = @p0 AND w.IsWinner = 'Y') ORDER BY d.CreateDate DESC", authorID);
        }

        /// <summary>type 天前 (0 为当天) 获奖的设计</summary>
        public int FillByWinDay(TDesignDS.DesignDataTable table, int type)
        {
            // This JOIN yields one row per winning entry, so a design with two wins that day would
            // appear twice. Type 1 reads yesterday's winners, newest winner ID first.
            return FillTable(table, Select + "JOIN DesignWinner w ON w.ObjectID = d.DesignGuid AND w.IsWinner = 'Y' WHERE DATE(w.Date) = CURDATE() - INTERVAL @p0 DAY ORDER BY w.ID DESC", type);
        }

        /// <summary>type 天前或更早的最近一个获奖日的获奖设计</summary>
        public int FillByWinDay2(TDesignDS.DesignDataTable table, int type)
        {
            // The subquery finds the latest win day on or before today minus type days, and the
            // outer query lists that day's winners. With type 0 and the last wins three days ago,
            // those are returned. With no wins at all, MAX is NULL and nothing matches.
            return FillTable(table, Select + "JOIN DesignWinner w ON w.ObjectID = d.DesignGuid AND w.IsWinner = 'Y' WHERE DATE(w.Date) = " +
                "(SELECT MAX(DATE(x.Date)) FROM DesignWinner x WHERE x.IsWinner = 'Y' AND DATE(x.Date) <= CURDATE() - INTERVAL @p0 DAY) ORDER BY w.ID DESC", type);
        }

        /// <summary>
        /// Y keeps designs whose audit row was created in the past seven days; any other value
        /// takes every audited design.
        /// </summary>
        public int FillByAuditData(TDesignDS.DesignDataTable table, string only7days) { return FillTable(table, Select + "WHERE " + Sql.Audited("d.DesignGuid", "@p0"), only7days); }
        /// <summary>
        /// The range applies to ObjectAudit.CreateDate and includes both ends, not to the design's
        /// own dates.
        /// </summary>
        public int FillByAuditByDate(TDesignDS.DesignDataTable table, DateTime from, DateTime to) { return FillTable(table, Select + "WHERE " + Sql.AuditedBetween("d.DesignGuid", "@p0", "@p1"), from, to); }
        /// <summary>
        /// The whole table goes to the base UpdateTable for write-back. Rows loaded with the shared
        /// Select also carry the joined ScoreDate column.
        /// </summary>
        public int Update(TDesignDS.DesignDataTable table) { return UpdateTable(table); }
    }

    /// <summary>设计/标语活动 (CampaignType: B 设计, O 标语)</summary>
    public class DesignCampaignTableAdapter : EntityTableAdapter
    {
        /// <summary>
        /// The two methods differ only in CampaignType, B for design campaigns and O for slogan
        /// ones, and both list the newest start first.
        /// </summary>
        public TDesignDS.DesignCampaignDataTable GetDataByMarketID(string marketID) { return Query<TDesignDS.DesignCampaignDataTable>("SELECT * FROM DesignCampaign WHERE MarketID = @p0 AND CampaignType = 'B' ORDER BY StartDate DESC", marketID); }
        public TDesignDS.DesignCampaignDataTable GetDataBySlogan(string marketID) { return Query<TDesignDS.DesignCampaignDataTable>("SELECT * FROM DesignCampaign WHERE MarketID = @p0 AND CampaignType = 'O' ORDER BY StartDate DESC", marketID); }
    }

    /// <summary>
    /// 已结束活动中各设计的评分结果: 活动结束前的评分里, 所选的单选评分项 (RateOption B) 的平均分与个数; 无评分为 -1
    /// </summary>
    public class DesignResultTableAdapter : EntityTableAdapter
    {
        public TDesignDS.DesignResultDataTable GetData()
        {
            // For each D design in a campaign whose EndDate has passed, ratings made up to EndDate
            // are expanded into every type-B option not marked m whose RateBit is fully set in
            // Rate. AverageScroe is the sum of ScoreValue over the matches divided by their count,
            // to two decimals; two matches worth 4 and 5 give 4.50. With no match, the division by
            // zero yields NULL and both columns become -1.
            return Query<TDesignDS.DesignResultDataTable>(
                "SELECT d.DesignCampaignID AS CampID, d.DesignGuid AS DesignID, IFNULL(ROUND(SUM(o.ScoreValue) / COUNT(o.OptionID), 2), -1) AS AverageScroe, " +
                "IF(COUNT(o.OptionID) = 0, -1, COUNT(o.OptionID)) AS RateCount FROM Design d JOIN DesignCampaign c ON c.ID = d.DesignCampaignID " +
                "LEFT JOIN ObjectRate r ON r.ReferenceObjectGuid = d.DesignGuid AND r.CreateDate <= c.EndDate " +
                "LEFT JOIN RateOption o ON o.ObjectType = 'B' AND LOWER(IFNULL(o.SingleOrMulti, '')) <> 'm' AND (o.RateBit & r.Rate) = o.RateBit " +
                "WHERE d.CritiqueOrDesign = 'D' AND c.EndDate < NOW() GROUP BY d.DesignCampaignID, d.DesignGuid");
        }
    }

    /// <summary>获奖名单, 带活动说明</summary>
    public class DesignWinnerTableAdapter : EntityTableAdapter
    {
        public TDesignDS.DesignWinnerDataTable GetData()
        {
            // The join treats DesignWinner.ID as the campaign id. A missing campaign gives an
            // empty Description rather than null.
            return Query<TDesignDS.DesignWinnerDataTable>("SELECT w.*, IFNULL(c.Description, '') AS Description FROM DesignWinner w LEFT JOIN DesignCampaign c ON c.ID = w.ID ORDER BY w.ID DESC, w.Date DESC");
        }
    }

    /// <summary>
    /// 最新动态: 已发布的讨论、实穿照片、设计/评论、门店照片, 带排序值 (SortDate = 日期 + AddDate 天) 与关注数
    /// </summary>
    public class EverythingListTableAdapter : EntityTableAdapter
    {
        /// <summary>
        /// UNION ALL merges posts (B), life photos (P), designs (their own kind) and shop photos
        /// (S) into one shape, filling nulls so every column has a value. Sort values come from
        /// ObjectSortIndex, or 0 when absent, SeriesID comes from ObjectSeries, and WatchCount
        /// counts uncancelled watches. SortDate drops the time and adds AddDate days, while
        /// SortTime keeps the clock time as text. The text ends in WHERE, so a condition must
        /// always follow.
        /// </summary>
        private const string Select =
            "SELECT i.*, IFNULL(r.SeriesID, '00000000-0000-0000-0000-000000000000') AS SeriesID, CAST(DATE(i.CreateDate) + INTERVAL IFNULL(s.AddDate, 0) DAY AS DATETIME) AS SortDate, IFNULL(s.`Index`, 0) AS SortIndex, IFNULL(s.Value, 0) AS SortValue, " +
            "DATE_FORMAT(i.CreateDate, '%H:%i:%s') AS SortTime, (SELECT COUNT(*) FROM Watch w WHERE w.ReferenceObjectGuid = i.ItemID AND IFNULL(w.Cancel, '') <> 'Y') AS WatchCount FROM (" +
            "SELECT t.TopicPostGuid AS ItemID, 'B' AS ItemType, IFNULL(t.ReferenceStyle, '') AS StyleID, '' AS NewStyleID, '' AS Color, IFNULL(t.Subject, '') AS Title, IFNULL(t.Content, '') AS Content, IFNULL(t.Author, '00000000-0000-0000-0000-000000000000') AS AuthorGUID, t.CreateDate, IFNULL(t.Status, '') AS Status, IFNULL(t.Selected, 'N') AS Selected, IFNULL(t.TopicCategoryID, 0) AS TopicCategoryID FROM TopicPost t " +
            "UNION ALL SELECT p.LifePhotoGuid, 'P', IFNULL(p.StyleID, ''), IFNULL(p.NewStyleID, ''), IFNULL(p.ColorID, ''), IFNULL(p.Title, ''), IFNULL(p.Description, ''), IFNULL(p.AuthorGUID, '00000000-0000-0000-0000-000000000000'), p.CreateDate, IFNULL(p.Status, ''), IFNULL(p.Selected, 'N'), 0 FROM StyleLifePhoto p " +
            "UNION ALL SELECT d.DesignGuid, d.CritiqueOrDesign, '', '', '', IFNULL(d.Title, ''), IFNULL(d.Description, ''), IFNULL(d.AuthorGUID, '00000000-0000-0000-0000-000000000000'), d.CreateDate, IFNULL(d.Status, ''), 'N', 0 FROM Design d " +
            "UNION ALL SELECT h.ShopPhotoGuid, 'S', '', '', '', IFNULL(h.Title, ''), IFNULL(h.Description, ''), IFNULL(h.AuthorGUID, '00000000-0000-0000-0000-000000000000'), h.CreateDate, IFNULL(h.Status, ''), IFNULL(h.Selected, 'N'), 0 FROM ShopPhoto h" +
            ") i LEFT JOIN ObjectSortIndex s ON s.ObjectID = i.ItemID LEFT JOIN ObjectSeries r ON r.ObjectID = i.ItemID WHERE ";

        private static string Where()
        {
            // Publish and market filters are always on. Author, commenter (uncancelled comments
            // only) and the Title or Content search each switch off when their parameter equals
            // the default compared first. Placeholders run market @p0, author @p1, commenter @p2,
            // search @p3, so Fill's arguments must keep that order.
            return Sql.Published("i.ItemID", "i.Status") + " AND " + Sql.InMarket("i.ItemID", "@p0") +
                " AND (@p1 = '00000000-0000-0000-0000-000000000000' OR i.AuthorGUID = @p1)" +
                " AND (@p2 = '00000000-0000-0000-0000-000000000000' OR EXISTS (SELECT 1 FROM ObjectComment oc WHERE oc.ReferenceObjectGuid = i.ItemID AND oc.Author = @p2 AND IFNULL(oc.Cancel, '') <> 'Y'))" +
                " AND (@p3 = '' OR i.Title LIKE CONCAT('%', @p3, '%') OR i.Content LIKE CONCAT('%', @p3, '%'))";
        }

        /// <summary>某市场的动态; authorGuid: 该会员发布的, commentAuthorGuid: 该会员评论过的, searchKey: 标题/内容中的文字 (Guid.Empty / 空为不限)</summary>
        public TDesignDS.EverythingListDataTable GetData(string marketID, Guid authorGuid, Guid commentAuthorGuid, string searchKey)
        {
            // Builds a fresh table and fills it through Fill, so both entry points share one query
            // and ordering.
            TDesignDS.EverythingListDataTable table = new TDesignDS.EverythingListDataTable();
            Fill(table, marketID, authorGuid, commentAuthorGuid, searchKey);
            return table;
        }

        public int Fill(TDesignDS.EverythingListDataTable table, string marketID, Guid authorGuid, Guid commentAuthorGuid, string searchKey)
        {
            // Null market and search are sent as empty text so the comparisons never meet NULL,
            // and the search is trimmed so stray spaces do not narrow the LIKE. Items sort by day,
            // then Index, then Value, then time, each highest first.
            return FillTable(table, Select + Where() + " ORDER BY SortDate DESC, SortIndex DESC, SortValue DESC, SortTime DESC", marketID ?? "", authorGuid, commentAuthorGuid, (searchKey ?? "").Trim());
        }

        /// <summary>某栏目 (TAB 属性) 的动态, 可限市场 (空为全部)</summary>
        public int FillByTab(TDesignDS.EverythingListDataTable table, string tabID, string marketID)
        {
            // @p0 is the tab and @p1 the market. SortIndex sorts ascending here, unlike Fill, so
            // low Index values lead within a tab before the date order applies.
            return FillTable(table, Select + Sql.Published("i.ItemID", "i.Status") + " AND " + Sql.InMarket("i.ItemID", "@p1") + " AND " + Sql.InTab("i.ItemID", "@p0") +
                " ORDER BY SortIndex, SortDate DESC, SortTime DESC", tabID, marketID ?? "");
        }
    }

    /// <summary>投票的 IP</summary>
    public class MEPostIPTableAdapter : EntityTableAdapter
    {
        /// <summary>投票 IP, 省名和市名取自所记的市</summary>
        private const string Select = "SELECT * FROM (SELECT m.*, IFNULL(p.LocalName, '') AS ProveName, IFNULL(c.LocalName, '') AS CityName FROM MEPostIP m " +
            "LEFT JOIN City c ON c.CityID = m.CityID LEFT JOIN Province p ON p.ProvinceID = c.ProvinceID) MEPostIP ";

        /// <summary>
        /// The shared Select wraps the joins in a derived table also named MEPostIP, so conditions,
        /// including the ones GetDataByScript receives, can name plain columns such as ObjectID,
        /// ProveName or CityName.
        /// </summary>
        public TDesignDS.MEPostIPDataTable GetData(Guid objectID) { return Query<TDesignDS.MEPostIPDataTable>(Select + "WHERE ObjectID = @p0", objectID); }

        /// <summary>按条件 (MEPostIP 上的 WHERE 条件, 由后台给出) 查询</summary>
        public TDesignDS.MEPostIPDataTable GetDataByScript(string condition) { return Query<TDesignDS.MEPostIPDataTable>(Select + "WHERE " + condition); }

        /// <summary>记下对象的投票 IP (每对象一条, 再投则替换)</summary>
        public int SaveMEIP(Guid objectID, string typeID, Guid custID, Guid machineID, string ip, int cityID, string marketID)
        {
            // REPLACE removes any row with a clashing key and inserts a new one, so CreateDate
            // moves to the latest vote. MySQL reports 1 affected row for a plain insert and 2 when
            // an old row was replaced.
            return Execute("REPLACE INTO MEPostIP (ObjectID, TypeID, CustID, MachineID, IP, CityID, MarketID, CreateDate) VALUES (@p0, @p1, @p2, @p3, @p4, @p5, @p6, NOW())",
                objectID, typeID, custID, machineID, ip, cityID, marketID);
        }
    }

    /// <summary>ME Tee 的下载货品编号</summary>
    public class METeeStyleCodeTableAdapter : EntityTableAdapter
    {
        public TDesignDS.METeeStyleCodeDataTable GetData() { return Query<TDesignDS.METeeStyleCodeDataTable>("SELECT * FROM METeeStyleCode"); }
        /// <summary>
        /// Filters on DesignID alone, so every style and color code of the design is returned.
        /// </summary>
        public TDesignDS.METeeStyleCodeDataTable GetDataByID(Guid designID) { return Query<TDesignDS.METeeStyleCodeDataTable>("SELECT * FROM METeeStyleCode WHERE DesignID = @p0", designID); }
    }

    /// <summary>审核</summary>
    public class ObjectAuditTableAdapter : EntityTableAdapter
    {
        public TDesignDS.ObjectAuditDataTable GetData() { return Query<TDesignDS.ObjectAuditDataTable>("SELECT * FROM ObjectAudit ORDER BY CreateDate DESC"); }
        public TDesignDS.ObjectAuditDataTable GetDataByObjectID(Guid objectID) { return Query<TDesignDS.ObjectAuditDataTable>("SELECT * FROM ObjectAudit WHERE ReferenceObjectGuid = @p0", objectID); }
        /// <summary>
        /// A null Passed counts as not passed, so pending audits are listed oldest first.
        /// </summary>
        public TDesignDS.ObjectAuditDataTable GetDataByHasNotPassed() { return Query<TDesignDS.ObjectAuditDataTable>("SELECT * FROM ObjectAudit WHERE IFNULL(Passed, 'N') <> 'Y' ORDER BY CreateDate"); }
        public TDesignDS.ObjectAuditDataTable GetDataByReferenceObjectType(string type) { return Query<TDesignDS.ObjectAuditDataTable>("SELECT * FROM ObjectAudit WHERE ReferenceObjectType = @p0 ORDER BY CreateDate DESC", type); }
        /// <summary>
        /// Y keeps audits created in the past seven days; any other value returns every audit.
        /// </summary>
        public int FillByAuditData(TDesignDS.ObjectAuditDataTable table, string only7days) { return FillTable(table, "SELECT * FROM ObjectAudit WHERE @p0 <> 'Y' OR CreateDate >= NOW() - INTERVAL 7 DAY", only7days); }
        public int FillByAuditByDate(TDesignDS.ObjectAuditDataTable table, DateTime from, DateTime to) { return FillTable(table, "SELECT * FROM ObjectAudit WHERE CreateDate BETWEEN @p0 AND @p1", from, to); }
        public int Update(TDesignDS.ObjectAuditDataTable table) { return UpdateTable(table); }
    }

    /// <summary>意见/评论</summary>
    public class ObjectCommentTableAdapter : EntityTableAdapter
    {
        /// <summary>
        /// A comment is live when it is not cancelled and has its own passed audit row, looked up
        /// by CommentGuid.
        /// </summary>
        private const string Live = "IFNULL(c.Cancel, '') <> 'Y' AND EXISTS (SELECT 1 FROM ObjectAudit pa WHERE pa.ReferenceObjectGuid = c.CommentGuid AND pa.Passed = 'Y')";

        public TDesignDS.ObjectCommentDataTable GetData() { return Query<TDesignDS.ObjectCommentDataTable>("SELECT * FROM ObjectComment ORDER BY CreateDate DESC"); }
        public TDesignDS.ObjectCommentDataTable GetDataByReferenceGuid(Guid objectID) { return Query<TDesignDS.ObjectCommentDataTable>("SELECT * FROM ObjectComment WHERE ReferenceObjectGuid = @p0 ORDER BY CreateDate", objectID); }

        /// <summary>某对象已发布 (未取消、审核通过) 的评论</summary>
        public TDesignDS.ObjectCommentDataTable GetDataPublishedByObjectID(Guid objectID)
        {
            // Live comments only, oldest first, so a thread reads in posting order.
            return Query<TDesignDS.ObjectCommentDataTable>("SELECT c.* FROM ObjectComment c WHERE c.ReferenceObjectGuid = @p0 AND " + Live + " ORDER BY c.CreateDate", objectID);
        }

        /// <summary>某市场中讨论某货品的已发布帖子上的已发布评论</summary>
        public TDesignDS.ObjectCommentDataTable GetDataByPublishedByStyleIDAndMarketID(string styleID, string marketID)
        {
            // Three filters stack: the post must be about the style, published and in the market,
            // and the comment must be live. A null market is sent as empty text so the market test
            // does not become NULL.
            return Query<TDesignDS.ObjectCommentDataTable>("SELECT c.* FROM ObjectComment c JOIN TopicPost t ON t.TopicPostGuid = c.ReferenceObjectGuid WHERE t.ReferenceStyle = @p0 AND " +
                Sql.Published("t.TopicPostGuid", "t.Status") + " AND " + Sql.InMarket("t.TopicPostGuid", "@p1") + " AND " + Live + " ORDER BY c.CreateDate", styleID, marketID ?? "");
        }

        public int FillByAuditData(TDesignDS.ObjectCommentDataTable table, string only7days) { return FillTable(table, "SELECT * FROM ObjectComment c WHERE " + Sql.Audited("c.CommentGuid", "@p0"), only7days); }
        public int FillByAuditByDate(TDesignDS.ObjectCommentDataTable table, DateTime from, DateTime to) { return FillTable(table, "SELECT * FROM ObjectComment c WHERE " + Sql.AuditedBetween("c.CommentGuid", "@p0", "@p1"), from, to); }
        public int Update(TDesignDS.ObjectCommentDataTable table) { return UpdateTable(table); }
    }

    /// <summary>评分</summary>
    public class ObjectRateTableAdapter : EntityTableAdapter
    {
        /// <summary>
        /// Shared helper: callers pass only the condition and its values, and every result comes
        /// newest first.
        /// </summary>
        private TDesignDS.ObjectRateDataTable Where(string condition, params object[] values) { return Query<TDesignDS.ObjectRateDataTable>("SELECT * FROM ObjectRate WHERE " + condition + " ORDER BY CreateDate DESC", values); }

        public TDesignDS.ObjectRateDataTable GetData() { return Query<TDesignDS.ObjectRateDataTable>("SELECT * FROM ObjectRate ORDER BY CreateDate DESC"); }
        public TDesignDS.ObjectRateDataTable GetDataByReferenceObjectGuid(Guid referenceObjectGuid) { return Where("ReferenceObjectGuid = @p0", referenceObjectGuid); }
        public TDesignDS.ObjectRateDataTable GetDataByReferenceStyleID(string referenceStyleID) { return Where("ReferenceStyleID = @p0", referenceStyleID); }
        public TDesignDS.ObjectRateDataTable GetDataByCustomer(Guid customerGuid) { return Where("CustomerGuid = @p0", customerGuid); }

        /// <summary>某机器 (以某会员身份, 匿名为 Guid.Empty) 的评分</summary>
        public TDesignDS.ObjectRateDataTable GetDataByMachID(Guid machineGuid, Guid customerGuid) { return Where("MachineGuid = @p0 AND CustomerGuid = @p1", machineGuid, customerGuid); }
        public TDesignDS.ObjectRateDataTable GetDataByReferenceObjectGuidAndCustomerGuid(Guid referenceObjectGuid, Guid customerGuid) { return Where("ReferenceObjectGuid = @p0 AND CustomerGuid = @p1", referenceObjectGuid, customerGuid); }
        public TDesignDS.ObjectRateDataTable GetDataByReferenceStyleIDAndCustomerGuid(string referenceStyleID, Guid customerGuid) { return Where("ReferenceStyleID = @p0 AND CustomerGuid = @p1", referenceStyleID, customerGuid); }
        /// <summary>
        /// Matching all three Guids separates ratings made on one machine under different customer
        /// values.
        /// </summary>
        public TDesignDS.ObjectRateDataTable GetDataByReferenceObjectGuidAndMachineGuid(Guid referenceObjectGuid, Guid machineGuid, Guid customerGuid) { return Where("ReferenceObjectGuid = @p0 AND MachineGuid = @p1 AND CustomerGuid = @p2", referenceObjectGuid, machineGuid, customerGuid); }
        public TDesignDS.ObjectRateDataTable GetDataByReferenceStyleIDAndMachineGuid(string referenceStyleID, Guid machineGuid, Guid customerGuid) { return Where("ReferenceStyleID = @p0 AND MachineGuid = @p1 AND CustomerGuid = @p2", referenceStyleID, machineGuid, customerGuid); }
        public int Update(TDesignDS.ObjectRateDataTable table) { return UpdateTable(table); }
    }

    /// <summary>排序值</summary>
    public class ObjectSortIndexTableAdapter : EntityTableAdapter
    {
        public TDesignDS.ObjectSortIndexDataTable GetDataByObject(Guid objectID) { return Query<TDesignDS.ObjectSortIndexDataTable>("SELECT * FROM ObjectSortIndex WHERE ObjectID = @p0", objectID); }
        /// <summary>
        /// Writes back only this row through UpdateRows and leaves other pending rows of its table
        /// alone.
        /// </summary>
        public int Update(DataRow row) { return UpdateRows(new[] { row }); }
    }

    /// <summary>各货品在某市场已发布的讨论数</summary>
    public class OnhandStyleTopicPropertyTableAdapter : EntityTableAdapter
    {
        public TDesignDS.OnHandStyleTopicDataTable GetData(string marketID)
        {
            // Counts published posts per non-empty ReferenceStyle in the market, with each style's
            // latest post time, most discussed first. @p0 is both the market filter and the echoed
            // MarketID column.
            return Query<TDesignDS.OnHandStyleTopicDataTable>("SELECT t.ReferenceStyle AS StyleID, @p0 AS MarketID, COUNT(*) AS TopicCount, MAX(t.CreateDate) AS LastPostDate FROM TopicPost t " +
                "WHERE IFNULL(t.ReferenceStyle, '') <> '' AND " + Sql.Published("t.TopicPostGuid", "t.Status") + " AND " + Sql.InMarket("t.TopicPostGuid", "@p0") + " GROUP BY t.ReferenceStyle ORDER BY TopicCount DESC", marketID ?? "");
        }
    }

    /// <summary>评分项</summary>
    public class RateOptionTableAdapter : EntityTableAdapter
    {
        /// <summary>
        /// Ordered by object type, then bit, so each type's options come out in bit order.
        /// </summary>
        public TDesignDS.RateOptionDataTable GetData() { return Query<TDesignDS.RateOptionDataTable>("SELECT * FROM RateOption ORDER BY ObjectType, RateBit"); }
    }

    /// <summary>门店 (表 TDesignDS_Shop)</summary>
    public class ShopTableAdapter : EntityTableAdapter
    {
        /// <summary>
        /// Reads the TDesignDS_Shop table with market and shop in key order.
        /// </summary>
        public TDesignDS.ShopDataTable GetDataByShopID(string marketID, string shopID) { return Query<TDesignDS.ShopDataTable>("SELECT * FROM TDesignDS_Shop WHERE MarketID = @p0 AND ShopID = @p1", marketID, shopID); }
    }

    /// <summary>门店照片</summary>
    public class ShopPhotoTableAdapter : EntityTableAdapter
    {
        /// <summary>已发布的门店照片, 新近的在前; 未标记 Selected 的为 N</summary>
        public TDesignDS.ShopPhotoDataTable GetDataByPublished() { return Query<TDesignDS.ShopPhotoDataTable>("SELECT s.ShopPhotoGuid, s.ShopID, s.AuthorGUID, s.CreateDate, s.Status, IFNULL(s.Selected, 'N') AS Selected, s.Title, s.Description FROM ShopPhoto s WHERE " + Sql.Published("s.ShopPhotoGuid", "s.Status") + " ORDER BY s.CreateDate DESC"); }
        /// <summary>
        /// Unlike the published query, this returns the raw row whatever its Status or audit state,
        /// with Selected left as stored.
        /// </summary>
        public TDesignDS.ShopPhotoDataTable GetDataByShopPhotoGuid(Guid shopPhotoGuid) { return Query<TDesignDS.ShopPhotoDataTable>("SELECT * FROM ShopPhoto WHERE ShopPhotoGuid = @p0", shopPhotoGuid); }
        public int FillByAuditData(TDesignDS.ShopPhotoDataTable table, string only7days) { return FillTable(table, "SELECT * FROM ShopPhoto s WHERE " + Sql.Audited("s.ShopPhotoGuid", "@p0"), only7days); }
        public int FillByAuditByDate(TDesignDS.ShopPhotoDataTable table, DateTime from, DateTime to) { return FillTable(table, "SELECT * FROM ShopPhoto s WHERE " + Sql.AuditedBetween("s.ShopPhotoGuid", "@p0", "@p1"), from, to); }
        public int Update(TDesignDS.ShopPhotoDataTable table) { return UpdateTable(table); }
    }

    /// <summary>标语</summary>
    public class SloganTableAdapter : EntityTableAdapter
    {
        public TDesignDS.SloganDataTable GetDataByPublished() { return Query<TDesignDS.SloganDataTable>("SELECT * FROM Slogan s WHERE " + Sql.Published("s.SloganID", "s.State") + " ORDER BY s.CreateDate DESC"); }
        public TDesignDS.SloganDataTable GetDataByID(Guid sloganID) { return Query<TDesignDS.SloganDataTable>("SELECT * FROM Slogan WHERE SloganID = @p0", sloganID); }

        /// <summary>新建一条标语 (状态 A) 并返回它</summary>
        public TDesignDS.SloganDataTable GetDataByNewSlogan()
        {
            // Only the key, State A and CreateDate are set. The caller fills Description and the
            // rest on the returned row and writes it back with Update.
            Guid id = Guid.NewGuid();
            Execute("INSERT INTO Slogan (SloganID, State, CreateDate) VALUES (@p0, 'A', NOW())", id);
            return GetDataByID(id);
        }

        /// <summary>描述相似 (包含该文字) 的标语</summary>
        public int FillBySimily(TDesignDS.SloganDataTable table, string desc) { return FillTable(table, "SELECT * FROM Slogan WHERE Description LIKE CONCAT('%', @p0, '%') ORDER BY CreateDate DESC", desc); }
        /// <summary>
        /// Exact match on Description, where FillBySimily matches any slogan containing the text.
        /// </summary>
        public int FillByDesc(TDesignDS.SloganDataTable table, string desc) { return FillTable(table, "SELECT * FROM Slogan WHERE Description = @p0", desc); }
        /// <summary>
        /// Y keeps slogans audited in the past seven days; any other value takes every audited
        /// slogan.
        /// </summary>
        public int FillByAuditData(TDesignDS.SloganDataTable table, string only7days) { return FillTable(table, "SELECT * FROM Slogan s WHERE " + Sql.Audited("s.SloganID", "@p0"), only7days); }
        public int FillByAuditByDate(TDesignDS.SloganDataTable table, DateTime from, DateTime to) { return FillTable(table, "SELECT * FROM Slogan s WHERE " + Sql.AuditedBetween("s.SloganID", "@p0", "@p1"), from, to); }
        public int Update(TDesignDS.SloganDataTable table) { return UpdateTable(table); }
    }

    /// <summary>标语的得票: 标语上的评分 (ObjectRate) 的票数、评分之和与最后投票时间</summary>
    public class SlogansVoteTableAdapter : EntityTableAdapter
    {
        /// <summary>
        /// Grouping by SloganID and Description gives one row per slogan. COUNT of RateGuid counts
        /// only joined ratings, so a slogan with none gives VoteCount 0, RateSum 0 through IFNULL,
        /// and a null LastVoteDate. Sorting puts the most votes first and breaks ties on the sum.
        /// </summary>
        private const string Select = "SELECT s.SloganID, s.Description, COUNT(r.RateGuid) AS VoteCount, IFNULL(SUM(r.Rate), 0) AS RateSum, MAX(r.CreateDate) AS LastVoteDate FROM Slogan s ";
        private const string Group = " GROUP BY s.SloganID, s.Description ORDER BY VoteCount DESC, RateSum DESC";

        /// <summary>所有得过票的标语</summary>
        public TDesignDS.SlogansVoteDataTable GetSloganVoteData() { return Query<TDesignDS.SlogansVoteDataTable>(Select + "JOIN ObjectRate r ON r.ReferenceObjectGuid = s.SloganID" + Group); }

        /// <summary>某会员 (未登录时为某机器上的匿名投票) 投过的标语及其投的票</summary>
        public TDesignDS.SlogansVoteDataTable GetDataByUser(Guid customerGuid, Guid machineGuid)
        {
            // The OR chooses between two modes. When @p0 differs from the fixed Guid text, all of
            // that customer's ratings match on any machine. When it equals it, only ratings from
            // machine @p1 under that same customer value match.
            return Query<TDesignDS.SlogansVoteDataTable>(Select + "JOIN ObjectRate r ON r.ReferenceObjectGuid = s.SloganID AND " +
                "(r.CustomerGuid = @p0 AND @p0 <> '00000000-0000-0000-0000-000000000000' OR @p0 = '00000000-0000-0000-0000-000000000000' AND r.CustomerGuid = @p0 AND r.MachineGuid = @p1)" + Group, customerGuid, machineGuid);
        }

        /// <summary>某标语的得票 (没有票时为 0)</summary>
        public int FillByID(TDesignDS.SlogansVoteDataTable table, Guid sloganID) { return FillTable(table, Select + "LEFT JOIN ObjectRate r ON r.ReferenceObjectGuid = s.SloganID WHERE s.SloganID = @p0" + Group, sloganID); }
    }

    /// <summary>货品实穿照片</summary>
    public class StyleLifePhotoTableAdapter : EntityTableAdapter
    {
        /// <summary>
        /// Raw read by key with no publish filter, used for edits and audits rather than display.
        /// </summary>
        public TDesignDS.StyleLifePhotoDataTable GetDataByLifePhotoGuid(Guid lifePhotoGuid) { return Query<TDesignDS.StyleLifePhotoDataTable>("SELECT * FROM StyleLifePhoto WHERE LifePhotoGuid = @p0", lifePhotoGuid); }
        public int FillByStyleGroupID(TDesignDS.StyleLifePhotoDataTable table, Guid styleGroupID) { return FillTable(table, "SELECT * FROM StyleLifePhoto WHERE StyleGroupID = @p0 ORDER BY CreateDate DESC", styleGroupID); }

        /// <summary>与该照片同一货品组的照片 (不在组中时只有它自己)</summary>
        public TDesignDS.StyleLifePhotoDataTable GetDataByUpdateStyleGroup(Guid lifePhotoGuid)
        {
            // Self-join: x is the given photo, and p is x itself or any photo sharing x's group. A
            // null or fixed-Guid group counts as no group, so a lone photo returns only itself and
            // a photo in a group of three returns all three.
            return Query<TDesignDS.StyleLifePhotoDataTable>("SELECT p.* FROM StyleLifePhoto x JOIN StyleLifePhoto p ON p.LifePhotoGuid = x.LifePhotoGuid OR " +
                "(x.StyleGroupID IS NOT NULL AND x.StyleGroupID <> '00000000-0000-0000-0000-000000000000' AND p.StyleGroupID = x.StyleGroupID) WHERE x.LifePhotoGuid = @p0", lifePhotoGuid);
        }

        /// <summary>某栏目 (TAB 属性) 在某市场已发布的照片</summary>
        public TDesignDS.StyleLifePhotoDataTable GetDataByTab(string tabID, string marketID)
        {
            // Published photos carrying the TAB value; objects without a CMAKT property pass the
            // market filter for any market.
            return Query<TDesignDS.StyleLifePhotoDataTable>("SELECT * FROM StyleLifePhoto p WHERE " + Sql.Published("p.LifePhotoGuid", "p.Status") + " AND " + Sql.InTab("p.LifePhotoGuid", "@p0") +
                " AND " + Sql.InMarket("p.LifePhotoGuid", "@p1") + " ORDER BY p.CreateDate DESC", tabID, marketID ?? "");
        }

        /// <summary>改照片的颜色, style 不为空时也把它记作新款 (NewStyleID)</summary>
        public int ChangeLifePhotoColor(Guid lifePhotoGuid, string colorID, string styleID)
        {
            // A null styleID is sent as empty text, and the IF then keeps the old NewStyleID, so
            // only the color changes. StyleID itself is never updated.
            return Execute("UPDATE StyleLifePhoto SET ColorID = @p1, NewStyleID = IF(@p2 = '', NewStyleID, @p2) WHERE LifePhotoGuid = @p0", lifePhotoGuid, colorID, styleID ?? "");
        }

        public int FillByAuditData(TDesignDS.StyleLifePhotoDataTable table, string only7days) { return FillTable(table, "SELECT * FROM StyleLifePhoto p WHERE " + Sql.Audited("p.LifePhotoGuid", "@p0"), only7days); }
        public int FillByAuditByDate(TDesignDS.StyleLifePhotoDataTable table, DateTime from, DateTime to) { return FillTable(table, "SELECT * FROM StyleLifePhoto p WHERE " + Sql.AuditedBetween("p.LifePhotoGuid", "@p0", "@p1"), from, to); }
        public int Update(TDesignDS.StyleLifePhotoDataTable table) { return UpdateTable(table); }
    }

    /// <summary>被关注的款色</summary>
    public class StyleWatchRefTableAdapter : EntityTableAdapter
    {
        private const string Watched = "IFNULL(w.Cancel, '') <> 'Y'";

        /// <summary>某款 (color 为空时任意颜色) 的关注对象</summary>
        public TDesignDS.StyleWatchRefDataTable GetDataByStyle(string style, string color) { return Query<TDesignDS.StyleWatchRefDataTable>("SELECT * FROM StyleWatchRef WHERE Style = @p0 AND (@p1 = '' OR Color = @p1)", style, color ?? ""); }

        /// <summary>某会员关注的款色</summary>
        public TDesignDS.StyleWatchRefDataTable GetDataByCust(Guid customerGuid)
        {
            // The join through Watch keeps only targets this customer watches without cancelling,
            // most recently watched first.
            return Query<TDesignDS.StyleWatchRefDataTable>("SELECT r.* FROM StyleWatchRef r JOIN Watch w ON w.ReferenceObjectGuid = r.ReferenceObjectGuid WHERE w.CustomerGuid = @p0 AND " + Watched + " ORDER BY w.CreateDate DESC", customerGuid);
        }

        /// <summary>关注该款的会员也关注的其他款色, 关注人数多的在前</summary>
        public TDesignDS.StyleWatchRefDataTable GetDataByOtherStyle(string style, string color)
        {
            // Walks from the style's targets to their watchers, then to everything else those
            // watchers watch, dropping targets of the same style, and ranks by the number of
            // distinct watchers. If three customers watch style A and two also watch B, B ranks
            // with 2.
            return Query<TDesignDS.StyleWatchRefDataTable>("SELECT o.ReferenceObjectGuid, o.Style, o.Color FROM StyleWatchRef r JOIN Watch w ON w.ReferenceObjectGuid = r.ReferenceObjectGuid AND " + Watched +
                " JOIN Watch x ON x.CustomerGuid = w.CustomerGuid AND IFNULL(x.Cancel, '') <> 'Y' JOIN StyleWatchRef o ON o.ReferenceObjectGuid = x.ReferenceObjectGuid AND o.Style <> r.Style " +
                "WHERE r.Style = @p0 AND (@p1 = '' OR r.Color = @p1) GROUP BY o.ReferenceObjectGuid, o.Style, o.Color ORDER BY COUNT(DISTINCT x.CustomerGuid) DESC, o.Style, o.Color", style, color ?? "");
        }

        /// <summary>为款色建关注对象 (已有则沿用) 并返回它</summary>
        public TDesignDS.StyleWatchRefDataTable GetDataByNewStyleWatch(string style, string color)
        {
            // INSERT…SELECT FROM DUAL with NOT EXISTS adds the pair only when it is new. A fresh
            // Guid is made even when nothing is inserted, and a null color is stored as empty
            // text.
            Execute("INSERT INTO StyleWatchRef (ReferenceObjectGuid, Style, Color) SELECT @p0, @p1, @p2 FROM DUAL WHERE NOT EXISTS (SELECT 1 FROM StyleWatchRef WHERE Style = @p1 AND Color = @p2)",
                Guid.NewGuid(), style, color ?? "");
            // Reads the pair back whether it was just added or already there. LIMIT 1 returns a
            // single row even if several share the pair.
            return Query<TDesignDS.StyleWatchRefDataTable>("SELECT * FROM StyleWatchRef WHERE Style = @p0 AND Color = @p1 LIMIT 1", style, color ?? "");
        }
    }

    /// <summary>讨论分类</summary>
    public class TopicCategoryTableAdapter : EntityTableAdapter
    {
        public TDesignDS.TopicCategoryDataTable GetData() { return Query<TDesignDS.TopicCategoryDataTable>("SELECT * FROM TopicCategory ORDER BY TopicCategoryID"); }
    }

    /// <summary>讨论/帖子</summary>
    public class TopicPostTableAdapter : EntityTableAdapter
    {
        public TDesignDS.TopicPostDataTable GetData() { return Query<TDesignDS.TopicPostDataTable>("SELECT * FROM TopicPost ORDER BY CreateDate DESC"); }
        /// <summary>
        /// Returns the post only while it is published, so a deleted or unapproved post gives an
        /// empty table.
        /// </summary>
        public TDesignDS.TopicPostDataTable GetDataPublishedByTopicID(Guid topicID) { return Query<TDesignDS.TopicPostDataTable>("SELECT * FROM TopicPost t WHERE t.TopicPostGuid = @p0 AND " + Sql.Published("t.TopicPostGuid", "t.Status"), topicID); }
        /// <summary>
        /// Y keeps posts audited in the past seven days; any other value takes every audited post.
        /// </summary>
        public int FillByAuditData(TDesignDS.TopicPostDataTable table, string only7days) { return FillTable(table, "SELECT * FROM TopicPost t WHERE " + Sql.Audited("t.TopicPostGuid", "@p0"), only7days); }
        public int FillByAuditByDate(TDesignDS.TopicPostDataTable table, DateTime from, DateTime to) { return FillTable(table, "SELECT * FROM TopicPost t WHERE " + Sql.AuditedBetween("t.TopicPostGuid", "@p0", "@p1"), from, to); }
        public int Update(TDesignDS.TopicPostDataTable table) { return UpdateTable(table); }
        /// <summary>
        /// Single-row write-back, leaving other pending rows of the table unsent.
        /// </summary>
        public int Update(DataRow row) { return UpdateRows(new[] { row }); }
    }

    /// <summary>对象的属性</summary>
    public class TopicPropertyTableAdapter : EntityTableAdapter
    {
        public TDesignDS.TopicPropertyDataTable GetDataByTopicGuid(Guid topicGuid) { return Query<TDesignDS.TopicPropertyDataTable>("SELECT * FROM TopicProperty WHERE TopicGuid = @p0", topicGuid); }

        /// <summary>实穿照片的属性</summary>
        public TDesignDS.TopicPropertyDataTable GetDataByPhotos() { return Query<TDesignDS.TopicPropertyDataTable>("SELECT p.* FROM TopicProperty p JOIN StyleLifePhoto l ON l.LifePhotoGuid = p.TopicGuid"); }

        public int SaveTopicProperty(Guid topicGuid, string key, string value)
        {
            // If the insert meets a duplicate key, only Value is overwritten. Calling it twice
            // with the same Guid and key leaves one row holding the latest value.
            return Execute("INSERT INTO TopicProperty (TopicGuid, `Key`, Value) VALUES (@p0, @p1, @p2) ON DUPLICATE KEY UPDATE Value = @p2", topicGuid, key, value);
        }
    }

    /// <summary>关注</summary>
    public class WatchTableAdapter : EntityTableAdapter
    {
        private const string Live = "IFNULL(Cancel, '') <> 'Y'";

        public TDesignDS.WatchDataTable GetData() { return Query<TDesignDS.WatchDataTable>("SELECT * FROM Watch"); }
        /// <summary>
        /// Uncancelled watches on one object. GetData, by contrast, includes cancelled ones.
        /// </summary>
        public TDesignDS.WatchDataTable GetDataByObjectID(Guid objectID) { return Query<TDesignDS.WatchDataTable>("SELECT * FROM Watch WHERE ReferenceObjectGuid = @p0 AND " + Live, objectID); }
        public TDesignDS.WatchDataTable GetDataByCustomerID(Guid customerGuid) { return Query<TDesignDS.WatchDataTable>("SELECT * FROM Watch WHERE CustomerGuid = @p0 AND " + Live + " ORDER BY CreateDate DESC", customerGuid); }

        /// <summary>对讨论 (论坛)、实穿照片与款色 (in-silky) 的关注</summary>
        public TDesignDS.WatchDataTable GetDataByForumAndStyleOnHand()
        {
            // No Cancel filter is applied, so cancelled watches are included. The three EXISTS
            // tests pick watches whose target is a post, a life photo or a style and color target.
            return Query<TDesignDS.WatchDataTable>("SELECT w.* FROM Watch w WHERE EXISTS (SELECT 1 FROM TopicPost t WHERE t.TopicPostGuid = w.ReferenceObjectGuid) " +
                "OR EXISTS (SELECT 1 FROM StyleLifePhoto p WHERE p.LifePhotoGuid = w.ReferenceObjectGuid) OR EXISTS (SELECT 1 FROM StyleWatchRef r WHERE r.ReferenceObjectGuid = w.ReferenceObjectGuid)");
        }

        /// <summary>
        /// Removes the row outright instead of setting Cancel to Y. The arguments run customer
        /// first, then object, which is the reverse of the table key order.
        /// </summary>
        public int DeleteCustomerWatch(Guid customerGuid, Guid objectGuid) { return Execute("DELETE FROM Watch WHERE CustomerGuid = @p0 AND ReferenceObjectGuid = @p1", customerGuid, objectGuid); }
        /// <summary>写回关注; 新的关注若已有 (再次关注) 则改写那一条</summary>
        public int Update(TDesignDS.WatchDataTable table)
        {
            int count = 0;
            // Added rows are written here first, because a plain insert could collide with an
            // earlier watch on the same object by the same customer. Select with
            // DataViewRowState.Added returns only rows in the Added state.
            foreach (DataRow row in table.Select(null, null, DataViewRowState.Added))
            {
                // Inserts, or rewrites the existing watch with the new type, time and Cancel flag.
                // Math.Sign turns MySQL's 1 for an insert or 2 for an update into a count of 1,
                // and stays 0 when nothing changed.
                count += Math.Sign(Execute("INSERT INTO Watch (ReferenceObjectGuid, CustomerGuid, ReferenceObjectType, CreateDate, Cancel) VALUES (@p0, @p1, @p2, @p3, @p4) " +
                    "ON DUPLICATE KEY UPDATE ReferenceObjectType = @p2, CreateDate = @p3, Cancel = @p4", row["ReferenceObjectGuid"], row["CustomerGuid"], row["ReferenceObjectType"], row["CreateDate"], row["Cancel"]));
                // Marks the row Unchanged so the UpdateTable call below does not try to insert it
                // again.
                row.AcceptChanges();
            }
            // UpdateTable then writes the remaining changed rows, and its count is added to the
            // upserts counted above.
            return count + UpdateTable(table);
        }

        /// <summary>
        /// Sends one row through UpdateRows. An added row here skips the upsert path that the table
        /// Update uses.
        /// </summary>
        public int Update(DataRow row) { return UpdateRows(new[] { row }); }
    }
}
