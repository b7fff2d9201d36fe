/*
 * Reads and writes the data behind topics, comments, watches, ratings, life and shop photos,
 * designs, slogans, audit records and topic properties, using typed TDesignDS tables through
 * generated table adapters and an object cache inherited from BusinessLogicManager. Almost every
 * reader follows one pattern: build a key from ClassKey or ClassKeyDS plus its arguments, return
 * the cached object on a hit, otherwise query, store the result and return it. Writers call an
 * adapter's Update or a named command, then remove the exact keys they know about or hand whole
 * key stems to the RemoveAll helpers, and many also create or reset an ObjectAudit row through
 * SaveDTObjectAudit. Several list builders derive their rows from the cached EverythingList table
 * instead of querying their own table, so the order in which that list is loaded matters. Callers
 * reach one shared object through Instance, and LoadCache fills the most used entries ahead of
 * time.
 */
using System;
using System.Data;
using System.Text.RegularExpressions;
using System.Web;
using Tiger.EShop.BusinessLogic.Properties;
using Tiger.EShop.Entity;
using System.Messaging;
using Tiger.Common;
namespace Tiger.EShop.BusinessLogic
{
    /// <summary>
    /// Every cache key made here starts with the base key followed by .TDesignManager, because
    /// ClassKey appends that suffix and ClassKeyDS extends ClassKey. Table-level results sit under
    /// ClassKey and assembled TDesignDS data sets under ClassKeyDS, though a few single tables are
    /// stored under ClassKeyDS too.
    /// </summary>
    public class TDesignManager : BusinessLogicManager, ILoadCache
    {
        /// <summary>
        /// Lazily created shared object; assigned only inside the lock in Instance and never reset
        /// afterwards.
        /// </summary>
        private static TDesignManager instance = null;
        /// <summary>
        /// Lock object guarding the first creation of instance, so threads that find instance null
        /// at the same moment still end up with one object.
        /// </summary>
        private static readonly object padlock = new object();
        /// <summary>
        /// Suffix joined to the base class key; changing it changes every cache key this class
        /// builds and reads.
        /// </summary>
        private static string _classid = "TDesignManager";

        public TDesignManager()
        {
        }

        /// <summary>
        /// Double-checked lazy creation: the unlocked null test skips the lock once the object
        /// exists, and the second test inside the lock stops a thread that waited on the lock from
        /// replacing an object another thread just created.
        /// </summary>
        public static TDesignManager Instance
        {
            get
            {
                if (instance == null)
                {
                    lock (padlock)
                    {
                        if (instance == null)
                        {
                            instance = new TDesignManager();
                        }
                    }
                }
                return instance;
            }
        }
        protected override string ClassKey
        {
            get
            {
                // Example: if the base key were K, this returns K.TDesignManager, and table keys
                // such as K.TDesignManager.DTDesign__Get__ are built on top of it.
                return base.ClassKey + "." + _classid;
            }
        }
        /// <summary>
        /// Root for cached data sets. With base key K it is K.TDesignManagerDS__, so GetBlogList
        /// for market M and style S stores under K.TDesignManagerDS__.GetBlogList__M__S. Most
        /// RemoveAll helpers pass this root to RemoveObjAllFromCache together with their table
        /// stem.
        /// </summary>
        protected string ClassKeyDS
        {
            get
            {
                return ClassKey + "DS__";
            }
        }

        /// <summary>
        /// 获取某货品的帖子。返回的数据集中已包含跟帖内容
        /// </summary>
        /// <returns></returns>
        public TDesignDS GetBlogList(string marketID, string styleID)
        {
            // The key holds market then style, e.g. market M and style S give
            // ...GetBlogList__M__S. On a miss, topic rows come from GetDTTopicPost, which builds
            // them from the EverythingList, and each topic then adds its published comments and
            // its watch records before the whole set is cached as one object.
            string key = ClassKeyDS + ".GetBlogList__" + marketID + "__" + styleID;
            TDesignDS ds = (TDesignDS)LoadObjFromCache(key);
            if (ds == null)
            {
                ds = new TDesignDS();
                ds.TopicPost.Merge(GetDTTopicPost(marketID, styleID));
                // On a miss this runs one comment lookup and one watch lookup per topic; each
                // lookup is cached on its own per topic Guid, so later misses here reuse them.
                foreach (TDesignDS.TopicPostRow row in ds.TopicPost)
                {
                    ds.ObjectComment.Merge(GetDTObjectComment(row.TopicPostGuid));
                    ds.Watch.Merge(GetDTWatchByObject(row.TopicPostGuid));
                }
                SaveObjToCache(key, ds);
            }
            return ds;
        }

        /// <summary>
        /// 获取留言/跟帖的排序值
        /// </summary>
        /// <returns></returns>
        public TDesignDS GetSortValue(Guid objectID)
        {
            // Wraps GetDTSortValue in a data set. UpdateObjectSortIndex removes this exact key
            // (and the table key beneath it) after a successful update, so the next call reloads.
            string key = ClassKeyDS + ".GetSortValue__" + objectID.ToString();
            TDesignDS ds = (TDesignDS)LoadObjFromCache(key);
            if (ds == null)
            {
                ds = new TDesignDS();
                ds.ObjectSortIndex.Merge(GetDTSortValue(objectID));
                SaveObjToCache(key, ds);
            }
            return ds;
        }

        /// <summary>
        /// 获取某项货品的讨论记录。返回的数据集中已包含跟帖内容
        /// </summary>
        /// <param name="styleID"></param>
        /// <param name="marketID"></param>
        /// <returns></returns>
        public TDesignDS GetBlogListByStyle(string styleID, string marketID)
        {
            // The key puts style before market, the reverse of GetBlogList, so the two methods
            // never share an entry even for the same pair of ids.
            string key = ClassKeyDS + ".GetBlogListByStyle__" + styleID + "__" + marketID;
            TDesignDS ds = (TDesignDS)LoadObjFromCache(key);
            if (ds == null)
            {
                ds = new TDesignDS();
                ds.TopicPost.Merge(GetDTTopicPost(marketID, styleID));
                // Comments are fetched in a single query by style and market, and only when at
                // least one topic exists; with no topics the cached set holds just an empty
                // TopicPost table and no comment query runs.
                if (ds.TopicPost.Count > 0)
                {
                    ds.ObjectComment.Merge(GetDTObjectComment(styleID, marketID));
                }
                SaveObjToCache(key, ds);
            }
            return ds;
        }

        /// <summary>
        /// 获取讨论记录详细内容。返回的数据集中已包含跟帖内容
        /// </summary>
        /// <param name="topicID"></param>
        /// <returns></returns>
        public TDesignDS GetTopicDetail(Guid topicID)
        {
            // Topic rows come from the published-by-topic query rather than from EverythingList;
            // each returned topic then has its published comments merged, but no watch records are
            // added.
            string key = ClassKeyDS + ".GetTopicDetail__" + topicID.ToString();
            TDesignDS ds = (TDesignDS)LoadObjFromCache(key);
            if (ds == null)
            {
                ds = new TDesignDS();
                ds.TopicPost.Merge(GetDTTopicPostByTopic(topicID));
                foreach (TDesignDS.TopicPostRow row in ds.TopicPost)
                {
                    ds.ObjectComment.Merge(GetDTObjectComment(row.TopicPostGuid));
                }
                SaveObjToCache(key, ds);
            }
            return ds;
        }

        /// <summary>
        /// 获取某会员的讨论记录。返回的数据集中已包含跟帖内容
        /// </summary>
        /// <param name="marketID"></param>
        /// <param name="authorID"></param>
        /// <returns></returns>
        public TDesignDS GetBlogListByAuthor(string marketID, Guid authorID)
        {
            // The key holds only the author Guid, not the market, so calls for one author under
            // different markets return the set built by whichever market loaded it first.
            string key = ClassKeyDS + ".GetBlogListByAuthor__" + authorID.ToString();
            TDesignDS ds = (TDesignDS)LoadObjFromCache(key);
            if (ds == null)
            {
                ds = new TDesignDS();
                // GetDTTopicPostByAuthor reads the EverythingList only when it is already cached
                // for the market; on a cold list it returns an empty table and this set is cached
                // with no topics.
                ds.TopicPost.Merge(GetDTTopicPostByAuthor(marketID, authorID));
                foreach (TDesignDS.TopicPostRow row in ds.TopicPost)
                {
                    ds.ObjectComment.Merge(GetDTObjectComment(row.TopicPostGuid));
                }
                SaveObjToCache(key, ds);
            }
            return ds;
        }

        /// <summary>
        /// 获取最新动态
        /// </summary>
        /// <param name="tabid"></param>
        /// <returns></returns>
        public TDesignDS GetEverythingListByTab(string tabid)
        {
            // tabid is already a string, so ToString leaves it unchanged; tab T gives the key
            // ...GetEverythingList__ByTab__T.
            string key = ClassKeyDS + ".GetEverythingList__ByTab__" + tabid.ToString();
            TDesignDS ds = (TDesignDS)LoadObjFromCache(key);
            if (ds == null)
            {
                ds = new TDesignDS();
                Tiger.EShop.Entity.TDesignDSTableAdapters.EverythingListTableAdapter a = new Tiger.EShop.Entity.TDesignDSTableAdapters.EverythingListTableAdapter();
                // FillByTab writes straight into the new set's EverythingList table; the third
                // argument is always an empty string here.
                a.FillByTab(ds.EverythingList, tabid, string.Empty);
                SaveObjToCache(key, ds);
            }
            return ds;
        }

        /// <summary>
        /// 获取某主题的讨论记录。返回的数据集中已包含跟帖内容
        /// </summary>
        /// <param name="topicID"></param>
        /// <returns></returns>
        public TDesignDS GetBlogListByTopic(Guid topicID)
        {
            // Unlike GetTopicDetail, comments and watches are fetched once for the topic Guid
            // itself instead of once per returned topic row.
            string key = ClassKeyDS + ".GetBlogListByTopic__" + topicID.ToString();
            TDesignDS ds = (TDesignDS)LoadObjFromCache(key);
            if (ds == null)
            {
                ds = new TDesignDS();
                ds.TopicPost.Merge(GetDTTopicPostByTopic(topicID));
                ds.ObjectComment.Merge(GetDTObjectComment(topicID));
                ds.Watch.Merge(GetDTWatchByObject(topicID));
                SaveObjToCache(key, ds);
            }
            return ds;
        }

        /// <summary>
        /// 获取相应对象的意见/评论
        /// </summary>
        /// <param name="objectID"></param>
        /// <returns></returns>
        public TDesignDS GetObjectComments(Guid objectID)
        {
            string key = ClassKeyDS + ".GetObjectComments__" + objectID.ToString();
            TDesignDS ds = (TDesignDS)LoadObjFromCache(key);
            if (ds == null)
            {
                ds = new TDesignDS();
                // Published comments for one object Guid, served from the per-object table cache
                // that RemoveAllObjectComment's stem covers.
                ds.ObjectComment.Merge(GetDTObjectComment(objectID));
                SaveObjToCache(key, ds);
            }
            return ds;
        }

        /// <summary>
        /// 发帖
        /// </summary>
        /// <param name="TopicPost"></param>
        /// <returns></returns>
        public bool PostStyleTopic(TDesignDS.TopicPostDataTable TopicPost)
        {
            // Supplies audit type C, which no case in SaveDTObjectAudit names, so a new topic's
            // audit row is recorded with Passed Y.
            return PostStyleTopic(TopicPost, "C");
        }

        /// <summary>
        /// Expects at least one row: only row 0 is inspected, filtered and audited, while Update
        /// sends every changed row of the table to the database.
        /// </summary>
        public bool PostStyleTopic(TDesignDS.TopicPostDataTable TopicPost, String topicType)
        {
            bool flag = false;
            bool deleteTopic = false;
            // Status X marks a removal: the audit row is then set to Passed N through
            // CancelDTObjectAudit instead of being created or reset.
            if (TopicPost[0].Status == "X") deleteTopic = true;
            String desc = TopicPost[0].Content;
            // Removes whole-word SQL verbs in any letter case before the checks. The word
            // boundaries matter: "Select a size" becomes " a size", while "selection" stays as
            // typed because no boundary follows its first six letters.
            desc = Regex.Replace(desc, @"\b(UPDATE|DELETE|INSERT|SELECT|DROP|ALTER)\b", "", RegexOptions.IgnoreCase);
            // Any angle bracket rejects the post with false before anything is written or any
            // cache is touched.
            if (desc.IndexOf("<") >= 0 || desc.IndexOf(">") >= 0)
            {
                return flag;
            }
            // The limit applies to the stripped text: 499 characters pass and 500 fail. Example: a
            // 503-character text holding one DELETE shrinks to 497 and is accepted.
            if (desc.Length >= 500)
            {
                return flag;
            }
            // Writes the stripped text back into the row so the adapter stores the filtered
            // version, not the caller's original.
            TopicPost[0].Content = desc;
            Tiger.EShop.Entity.TDesignDSTableAdapters.TopicPostTableAdapter topicPostTableAdapter = new Tiger.EShop.Entity.TDesignDSTableAdapters.TopicPostTableAdapter();
            // Success means the adapter reported at least one affected row; zero affected rows
            // returns false with no audit and no cache removal.
            flag = topicPostTableAdapter.Update(TopicPost) > 0;
            if (flag)
            {
                // The audit result replaces flag, so a topic that was written can still make the
                // method return false when the audit write fails.
                if(!deleteTopic)
                  flag = SaveDTObjectAudit(TopicPost[0].TopicPostGuid, topicType);
                  else flag = CancelDTObjectAudit(TopicPost[0].TopicPostGuid, topicType);
                // Topic and EverythingList caches are cleared after the audit step whatever its
                // result, since the topic row itself was already written.
                RemvoeAllTopicPost();
                RemoveEverythingList();
            }
            return flag;
        }

        /// <summary>
        /// 保存讨论的数据
        /// </summary>
        /// <param name="dtTopicPost"></param>
        /// <returns></returns>
        public bool SaveDTTopicPost(TDesignDS.TopicPostDataTable dtTopicPost)
        {
            // Checks every row in order; the first row with an angle bracket or 500 or more
            // characters after stripping aborts the whole save with false, leaving earlier rows
            // stripped in memory but nothing written.
            bool flag = false;
            for (int i = 0; i < dtTopicPost.Rows.Count; i++)
            {
                String desc = dtTopicPost[i].Content;
                // Same stripping rule as PostStyleTopic, applied to each row's Content in turn.
                desc = Regex.Replace(desc, @"\b(UPDATE|DELETE|INSERT|SELECT|DROP|ALTER)\b", "", RegexOptions.IgnoreCase);
                if (desc.IndexOf("<") >= 0 || desc.IndexOf(">") >= 0)
                {
                    return flag;
                }
                if (desc.Length >= 500)
                {
                    return flag;
                }
                dtTopicPost[i].Content = desc;
            }

            Tiger.EShop.Entity.TDesignDSTableAdapters.TopicPostTableAdapter topicPostTableAdapter = new Tiger.EShop.Entity.TDesignDSTableAdapters.TopicPostTableAdapter();
            // Unlike PostStyleTopic no audit row is touched; only topic and EverythingList caches
            // are cleared, and only when Update affected at least one row.
            flag = topicPostTableAdapter.Update(dtTopicPost) > 0;
            if (flag)
            {
                RemvoeAllTopicPost();
                RemoveEverythingList();
            }
            return flag;
        }

        /// <summary>
        /// 更新排序值
        /// </summary>
        /// <param name="objcetID"></param>
        /// <param name="index"></param>
        /// <param name="value"></param>
        /// <param name="adddate"></param>
        /// <returns></returns>
        public bool UpdateObjectSortIndex(Guid objcetID, int index, int value, int adddate)
        {
            // Upserts the sort row for objcetID and, when adddate is negative, also blanks the
            // ReferenceStyle of the topic with the same Guid. The returned flag reflects only the
            // sort row write.
            bool flag = false;
            // GetDTSortValue returns the table from the cache on a hit, so the edits below are
            // made on that table before being written.
            TDesignDS.ObjectSortIndexDataTable dt = GetDTSortValue(objcetID);
            // FindByObjectID searches the table's primary key; null means no sort row exists yet
            // for this object, and one is added with the given values.
            TDesignDS.ObjectSortIndexRow row = dt.FindByObjectID(objcetID);
            if (row == null)
            {
                row = dt.NewObjectSortIndexRow();
                row.ObjectID = objcetID;
                row.Index = index;
                row.Value = value;
                row.AddDate = adddate;
                dt.AddObjectSortIndexRow(row);
            }
            else
            {
                row.Index = index;
                row.Value = value;
                row.AddDate = adddate;
            }
            Tiger.EShop.Entity.TDesignDSTableAdapters.ObjectSortIndexTableAdapter topicIndexTableAdapter = new Tiger.EShop.Entity.TDesignDSTableAdapters.ObjectSortIndexTableAdapter();
            // Update(row) writes this one row; more than zero affected rows counts as success.
            flag = topicIndexTableAdapter.Update(row) > 0? true:false;
            if (flag)
            {
                // AcceptChanges marks the row unchanged so a later Update over the same table does
                // not send it again; the table key and the GetSortValue data-set key for this
                // object are then removed.
                dt.AcceptChanges();
                String key = ClassKey + ".DTObjectSortIndex__Get__" + objcetID.ToString();
                RemoveObjFromCache(key);
                RemoveObjFromCache(ClassKeyDS + ".GetSortValue__" + objcetID.ToString());
            }
            // Runs whether or not the sort write succeeded and does not change the returned flag.
            // Example: adddate -1 for a topic whose ReferenceStyle is S blanks S, writes the topic
            // and removes its by-topic cache entry.
            if (adddate < 0)
    {
              // Only the first returned topic row is examined, and it is written only when its
              // ReferenceStyle is not already empty.
              TDesignDS.TopicPostDataTable tpoic=  Instance.GetDTTopicPostByTopic(objcetID);
              if (tpoic.Count > 0)
              {
                  if (!string.IsNullOrEmpty(tpoic[0].ReferenceStyle))
                  {
                      tpoic[0].ReferenceStyle = string.Empty;
                      Tiger.EShop.Entity.TDesignDSTableAdapters.TopicPostTableAdapter topik = new Tiger.EShop.Entity.TDesignDSTableAdapters.TopicPostTableAdapter();
                      // The result of this write is not checked; the cache entry is removed either
                      // way.
                      topik.Update(tpoic[0]);
                      String key = ClassKey + ".DTTopicPost__GetByTopic__" + objcetID.ToString();
                      RemoveObjFromCache(key);
                  }
              }
    }
            return flag;
        }

        /// <summary>
        /// 关注/取消关注
        /// </summary>
        /// <param name="objectID"></param>
        /// <param name="objectType"></param>
        /// <param name="customerID"></param>
        /// <param name="watch"></param>
        /// <returns></returns>
        public bool WatchObject(Guid objectID, String objectType, Guid customerID, bool watch)
        {
            // Watch true reactivates an existing watch row or inserts a new one; watch false
            // deletes the customer's watch through the adapter. Both paths end in the same cache
            // removals when flag is true.
            bool flag = false;
            if (watch)
            {
                TDesignDS.WatchDataTable w = GetDTWatchByForumAndStyleOnHand();
                // First checks whether any watch row exists for the object in the cached forum
                // table; only then looks up the exact pair by the table's two-column key of object
                // and customer.
                DataRow[] rows = w.Select("ReferenceObjectGuid='" + objectID.ToString() + "'");
                TDesignDS.WatchRow wrow = null;
                if (rows.Length != 0)
                {
                    // Both Guids are needed for this key lookup; a customer without a row for this
                    // object leaves wrow null and leads to an insert.
                    wrow = w.FindByReferenceObjectGuidCustomerGuid(objectID, customerID);
                }
                if (wrow != null)
                {
                    Tiger.EShop.Entity.TDesignDSTableAdapters.WatchTableAdapter wdapter = new Tiger.EShop.Entity.TDesignDSTableAdapters.WatchTableAdapter();
                    // An existing row is reactivated by setting Cancel to N rather than inserting
                    // a second row with the same key.
                    wrow.Cancel = "N";
                    flag = wdapter.Update(wrow) > 0;
                }
                else
                {
                    // The new row goes into a fresh table so that Update inserts just this row and
                    // nothing from the cached table.
                    TDesignDS.WatchDataTable w1 = new TDesignDS.WatchDataTable();
                    TDesignDS.WatchRow row = w1.NewWatchRow();
                    row.CustomerGuid = customerID;
                    row.ReferenceObjectType = objectType;
                    row.ReferenceObjectGuid = objectID;
                    // CreateDate uses local server time; Cancel starts at N so
                    // GetDTWatch(objectID, customerID) returns the row.
                    row.CreateDate = DateTime.Now;
                    row.Cancel = "N";
                    w1.AddWatchRow(row);
                    Tiger.EShop.Entity.TDesignDSTableAdapters.WatchTableAdapter wdapter = new Tiger.EShop.Entity.TDesignDSTableAdapters.WatchTableAdapter();
                    flag = wdapter.Update(w1) > 0;
                }
            }
            else
            {
                // The delete result is not checked, so the un-watch path reports success and
                // always runs the cache removals.
                DeleteCustomerWatch(customerID, objectID);
                flag = true;
            }
            if (flag)
            {
                // These keys match those built in GetDTWatchByObject, GetDTWatchByCustomer and
                // GetDTWatchByForumAndStyleOnHand, so all three lists reload on the next read.
                String key = ClassKey + ".DTWatch__Get__ByObject__" + objectID.ToString();
                RemoveObjFromCache(key);
                key = ClassKey + ".DTWatch__GetByCustomer__" + customerID.ToString();
                RemoveObjFromCache(key);
                RemoveObjFromCache(ClassKey + ".GetDTWatchByForumAndStyleOnHand");
                // Object type B removes the customer's GetDSDesignsByWatch entry for D, and type A
                // the one for C. Example: watching a B object as customer X removes
                // ...GetDSDesignsByWatch__D__X; any other type removes neither.
                if (objectType == "B")
                {
                    key = ClassKeyDS + ".GetDSDesignsByWatch__D__" + customerID.ToString();
                    RemoveObjFromCache(key);
                }
                if (objectType == "A")
                {
                    key = ClassKeyDS + ".GetDSDesignsByWatch__C__" + customerID.ToString();
                    RemoveObjFromCache(key);
                }
                // Also passes the ClassKeyDS root along with the EverythingList stem, covering
                // data-set entries not named above.
                RemoveEverythingList();
            }
            return flag;
        }

        protected void DeleteCustomerWatch(Guid customerGuid, Guid objectGuid)
        {
            // Deletes through the adapter's own command and touches no cache key, so any caller
            // must remove the watch keys itself as WatchObject does.
            Tiger.EShop.Entity.TDesignDSTableAdapters.WatchTableAdapter wdapter = new Tiger.EShop.Entity.TDesignDSTableAdapters.WatchTableAdapter();
            wdapter.DeleteCustomerWatch(customerGuid, objectGuid);
        }

        /// <summary>
        /// 发布评论/意见
        /// </summary>
        /// <param name="ObjectComment"></param>
        /// <returns></returns>
        public bool PostComment(TDesignDS.ObjectCommentDataTable ObjectComment)
        {
            // Expects at least one row: the audit row is keyed by row 0's CommentGuid with type D,
            // which no case in SaveDTObjectAudit names, so it is recorded as passed. The audit
            // result becomes the return value.
            bool flag = false;
            Tiger.EShop.Entity.TDesignDSTableAdapters.ObjectCommentTableAdapter objaudit = new Tiger.EShop.Entity.TDesignDSTableAdapters.ObjectCommentTableAdapter();
            flag = objaudit.Update(ObjectComment) > 0;
            if (flag)
            {
                // Comment caches go before the audit write, so a failed audit still leaves them
                // cleared for the rows already written.
                RemoveAllObjectComment();
                flag = SaveDTObjectAudit(ObjectComment[0].CommentGuid, "D");
            }
            return flag;
        }

        public bool SaveDTObjectComment(TDesignDS.ObjectCommentDataTable dtObjectComment)
        {
            bool flag = false;
            // Same write and cache clearing as PostComment, but without creating or resetting any
            // audit row.
            Tiger.EShop.Entity.TDesignDSTableAdapters.ObjectCommentTableAdapter objaudit = new Tiger.EShop.Entity.TDesignDSTableAdapters.ObjectCommentTableAdapter();
            flag = objaudit.Update(dtObjectComment) > 0;
            if (flag)
            {
                RemoveAllObjectComment();
            }
            return flag;
        }

        /// <summary>
        /// 帮设计师确认最终提交
        /// </summary>
        /// <param name="designNumber"></param>
        public bool ConfirmDesignSubmit(string designNumber)
        {
            // Loads the design by number from cache or database, sets Status B, writes it and
            // records an audit row whose type comes from CritiqueOrDesign: C maps to A and D to B,
            // both recorded as not passed.
            TDesignDS.DesignDataTable dtLifePhoto = GetDTDesign(designNumber);
            if (dtLifePhoto.Count > 0)
            {

                dtLifePhoto[0].Status = "B";
                string c=string.Empty;
                // Any other CritiqueOrDesign leaves c empty; an empty type reaches the default
                // branch of SaveDTObjectAudit and is recorded as passed.
                if (dtLifePhoto[0].CritiqueOrDesign == "C") c = "A";
                if (dtLifePhoto[0].CritiqueOrDesign == "D") c = "B";
            // Neither the design write nor the audit write is checked; true means only that the
            // design number returned at least one row.
            SaveDTDesign(dtLifePhoto);
            SaveDTObjectAudit(dtLifePhoto[0].DesignGuid, c);
            return true;
            }else return false;
        }

        public bool ConfirmPageSubmit(Guid questionnaireResultGuid)
        {
            try
            {
                // Audit type P reaches the default branch of SaveDTObjectAudit and is recorded as
                // passed.
                SaveDTObjectAudit(questionnaireResultGuid, "P");
                return true;
            }
            catch { return true; }
        }

        /// <summary>
        /// 發布貨品實穿
        /// </summary>
        /// <param name="lifePhoto"></param>
        /// <returns></returns>
        public bool PostLifePhoto(TDesignDS.StyleLifePhotoDataTable lifePhoto)
        {
            // Goes through the single-argument save, which strips and checks each Description but
            // posts no points; false from that check skips every cache removal.
            bool flag = SaveDTStyleLifePhoto(lifePhoto);
            if (flag)
            {
                // Expects at least one row, since the keys below come from row 0's style, author
                // and style group.
                string styleid = lifePhoto[0].StyleID;
                Guid authorGuid = lifePhoto[0].AuthorGUID;
                Guid stylegroup = Guid.Empty;
                // A null StyleGroupID leaves Guid.Empty, and then the style-group key is skipped
                // below.
                if(!lifePhoto[0].IsStyleGroupIDNull())stylegroup =lifePhoto[0].StyleGroupID;
                string keys = ClassKey + ".DTStyleLifePhoto__GetPublished__" + styleid;
                string key = ClassKey + ".DTStyleLifePhoto__Published__ByAuthor__" + authorGuid.ToString();
                string skey = ClassKey + ".DTStyleLifePhoto__GetDTPublishedStyleLifePhotobyStyleGroup__" + stylegroup.ToString();
                RemoveObjFromCache(keys);
                RemoveObjFromCache(key);
                if (stylegroup != Guid.Empty) RemoveObjFromCache(skey);
                RemoveEverythingList();
            }
            return flag;
        }

        /// <summary>
        /// 发布货品实穿
        /// </summary>
        /// <param name="lifePhoto"></param>
        /// <param name="marketID"></param>
        /// <returns></returns>
        public bool PostLifePhoto(TDesignDS.StyleLifePhotoDataTable lifePhoto, string marketID)
        {
            //存入貨品實穿
            bool flag = SaveDTStyleLifePhoto(lifePhoto, marketID);
            
            //存取貨品組實穿
            TDesignDS.StyleLifePhotoDataTable dt = SaveStyleLifePhotoByStyleGroup(lifePhoto[0].LifePhotoGuid);
            // The style-group rows are fetched even when the save failed, but audits run only
            // after a successful save. The save used here is the point-posting overload, which
            // runs no description filter.
            if (flag)
            {
                // Each returned row gets an audit row of type G, recorded as not passed. flag ends
                // as the last audit's result: three audits returning true, true, false give false.
                // With no rows flag keeps the save result.
                for (int i = 0; i < dt.Count;i++ )
                {
                    flag=SaveDTObjectAudit(dt[i].LifePhotoGuid, "G");
                }
            }
            return flag;
        }

        /// <summary>
        /// 存取款式组照片
        /// </summary>
        /// <param name="lifePhoto"></param>
        /// <returns></returns>
        private TDesignDS.StyleLifePhotoDataTable SaveStyleLifePhotoByStyleGroup(Guid lifePhoto)
        {
            // Runs the adapter's GetDataByUpdateStyleGroup query for one photo Guid and returns
            // its rows, which PostLifePhoto then audits one by one; no cache entry is read or
            // written.
            Tiger.EShop.Entity.TDesignDSTableAdapters.StyleLifePhotoTableAdapter adapRec = new Tiger.EShop.Entity.TDesignDSTableAdapters.StyleLifePhotoTableAdapter();
            TDesignDS.StyleLifePhotoDataTable dt = adapRec.GetDataByUpdateStyleGroup(lifePhoto);
            return dt;
        }

        /// <summary>
        /// 发布实体店实穿
        /// </summary>
        /// <param name="shopPhoto"></param>
        /// <param name="marketID"></param>
        /// <returns></returns>
        public bool PostShopPhoto(TDesignDS.ShopPhotoDataTable shopPhoto, string marketID)
        {
            // Expects at least one row, as row 0 supplies the Guid; type S reaches the default
            // branch of SaveDTObjectAudit and is recorded as passed, and the audit runs only after
            // a successful save.
            bool flag = SaveDTShopPhoto(shopPhoto, marketID);
            if (flag) flag = SaveDTObjectAudit(shopPhoto[0].ShopPhotoGuid, "S");
            return flag;
        }

        /// <summary>
        /// 头像上传记数
        /// </summary>
        /// <param name="CustomerID"></param>
        /// <param name="marketID"></param>
        /// <returns></returns>
        public bool UploadPortrait( Guid CustomerID, string marketID)
        {
            // Stores the customer's market under property key CMAKT, which FindPhotoMarketByGuid
            // reads, then records audit type H as passed. The property write has no result to
            // check; only the audit result is returned.
            SaveTopicProperty(CustomerID, "CMAKT", marketID);
            return SaveDTObjectAudit(CustomerID, "H");
        }
        /// <summary>
        /// 获取某货品已发布的图片
        /// </summary>
        /// <param name="styleID"></param>
        /// <returns></returns>
        public TDesignDS GetDSPublishedLifePhoto(string styleID, string marketID)
        {
            // Key order is market then style. The inner table is built only from an already cached
            // EverythingList, so on a cold list an empty set is still stored here under the
            // data-set key.
            string key = ClassKeyDS + ".GetDSPublishedLifePhoto__" + marketID + "__" + styleID;
            TDesignDS ds = (TDesignDS)LoadObjFromCache(key);
            if (ds == null)
            {
                ds = new TDesignDS();
                ds.StyleLifePhoto.Merge(GetDTPublishedStyleLifePhoto(styleID, marketID));
                SaveObjToCache(key, ds);
            }
            return ds;
        }

        /// <summary>
        ///  获取某货品已发布的图片
        /// </summary>
        /// <param name="style"></param>
        /// <param name="color"></param>
        /// <param name="marketID"></param>
        /// <returns></returns>
        public TDesignDS GetDSPublishedLifePhoto(string style, string color, string marketID)
        {
            // Adds color after style in the key; the inner filter also requires the EverythingList
            // Color to equal color.
            string key = ClassKeyDS + ".GetDSPublishedLifePhoto__" + marketID + "__" + style + "__" + color;
            TDesignDS ds = (TDesignDS)LoadObjFromCache(key);
            if (ds == null)
            {
                ds = new TDesignDS();
                ds.StyleLifePhoto.Merge(GetDTPublishedStyleLifePhoto(style, color, marketID));
                SaveObjToCache(key, ds);
            }
            return ds;
        }

        /// <summary>
        /// 获取某会员发布的图片
        /// </summary>
        /// <param name="authorID"></param>
        /// <param name="marketID"></param>
        /// <returns></returns>
        public TDesignDS GetDSPublishedLifePhoto(Guid authorID, string marketID)
        {
            // The key holds only the author Guid, so different markets for one author share the
            // entry filled first; the inner table key does include the market.
            string key = ClassKeyDS + ".GetDSPublishedLifePhoto__" + authorID.ToString();
            TDesignDS ds = (TDesignDS)LoadObjFromCache(key);
            if (ds == null)
            {
                ds = new TDesignDS();
                ds.StyleLifePhoto.Merge(GetDTPublishedStyleLifePhoto(authorID, marketID));
                SaveObjToCache(key, ds);
            }
            return ds;
        }

        /// <summary>
        /// 获取用户上传的貨品组照片
        /// </summary>
        /// <param name="styleGroupID"></param>
        /// <returns></returns>
        public TDesignDS GetStyleLifePhotobyStyleGroup(Guid styleGroupID)
        {
            // dt is the set's own StyleLifePhoto table, not a copy, so FillByStyleGroupID fills
            // the set that gets cached.
            string key = ClassKeyDS + ".GetStyleLifePhotobyStyleGroup__" + styleGroupID.ToString();
            TDesignDS ds = (TDesignDS)LoadObjFromCache(key);
            if (ds == null)
            {
                ds = new TDesignDS();
                TDesignDS.StyleLifePhotoDataTable dt = ds.StyleLifePhoto;
                Tiger.EShop.Entity.TDesignDSTableAdapters.StyleLifePhotoTableAdapter oStyleLifePhotoTableAdapter = new Tiger.EShop.Entity.TDesignDSTableAdapters.StyleLifePhotoTableAdapter();
                oStyleLifePhotoTableAdapter.FillByStyleGroupID(dt, styleGroupID);
                SaveObjToCache(key, ds);
            }
            return ds;
        }

        /// <summary>
        /// 获取某栏目已发布的图片
        /// </summary>
        /// <param name="tabID"></param>
        /// <param name="marketID"></param>
        /// <returns></returns>
        public TDesignDS.StyleLifePhotoDataTable GetDTStyleLifePhotobyTab(string tabID, string marketID)
        {
            // A single table stored under a ClassKeyDS-rooted key: tab T and market M give
            // ...DS__.DTStyleLifePhoto__T__M.
            string key = ClassKeyDS + ".DTStyleLifePhoto__" + tabID.ToString() + "__" + marketID;
            TDesignDS.StyleLifePhotoDataTable dt = (TDesignDS.StyleLifePhotoDataTable)LoadObjFromCache(key);
            if (dt == null)
            {
                Tiger.EShop.Entity.TDesignDSTableAdapters.StyleLifePhotoTableAdapter oStyleLifePhotoTableAdapter = new Tiger.EShop.Entity.TDesignDSTableAdapters.StyleLifePhotoTableAdapter();
                dt = oStyleLifePhotoTableAdapter.GetDataByTab(tabID, marketID);
                SaveObjToCache(key, dt);
            }
            return dt;
        }

        /// <summary>
        /// 获取最新上线的设计/评论
        /// </summary>
        /// <param name="critiqueOrDesign"></param>
        /// <param name="marketID"></param>
        /// <returns></returns>
        public TDesignDS.DesignDataTable GetDTDesignNew(string critiqueOrDesign, string marketID)
        {
            // Queries on every call; nothing is cached, so each call reflects the database.
            Tiger.EShop.Entity.TDesignDSTableAdapters.DesignTableAdapter adapter = new Tiger.EShop.Entity.TDesignDSTableAdapters.DesignTableAdapter();
            TDesignDS.DesignDataTable dt = adapter.GetDataByNew(critiqueOrDesign, marketID);
            return dt;
        }

        /// <summary>
        /// 获取已发布的设计/评论
        /// </summary>
        /// <param name="critiqueOrDesign"></param>
        /// <returns></returns>
        public TDesignDS GetDSPublishedDesigns(string critiqueOrDesign)
        {
            // Uses an empty filter, so it shares the inner table entry with
            // GetDSPublishedDesigns(critiqueOrDesign, string.Empty) while keeping its own data-set
            // key.
            string key = ClassKeyDS + ".GetDSPublishedDesigns__" + critiqueOrDesign;
            TDesignDS ds = (TDesignDS)LoadObjFromCache(key);
            if (ds == null)
            {
                ds = new TDesignDS();
                ds.Design.Merge(GetDTPublishedDesign(critiqueOrDesign, string.Empty));
                SaveObjToCache(key, ds);
            }
            return ds;
        }

        public TDesignDS GetDSPublishedDesigns(string critiqueOrDesign, string filter)
        {
            // The filter string is appended to both keys and passed to the query as given.
            string key = ClassKeyDS + ".GetDSPublishedDesigns__" + critiqueOrDesign + "__" + filter;
            TDesignDS ds = (TDesignDS)LoadObjFromCache(key);
            if (ds == null)
            {
                ds = new TDesignDS();
                ds.Design.Merge(GetDTPublishedDesign(critiqueOrDesign, filter));
                SaveObjToCache(key, ds);
            }
            return ds;
        }

        /// <summary>
        /// 获取用户评价过的文章
        /// </summary>
        /// <param name="critiqueOrDesign">D-DESIGN A-文章 所有文章为 CD</param>
        /// <returns></returns>
        public TDesignDS GetDSUserRateDesigns(string critiqueOrDesign,Guid userID)
        {
            // The value, for example D, A or CD per the parameter note, is passed through
            // unchanged and becomes part of both keys.
            string key = ClassKeyDS + ".GetDSUserRateDesigns__" + critiqueOrDesign + "__" + userID.ToString();
            TDesignDS ds = (TDesignDS)LoadObjFromCache(key);
            if (ds == null)
            {
                ds = new TDesignDS();
                ds.Design.Merge(GetDTRateDesignsByUser(critiqueOrDesign, userID));
                SaveObjToCache(key, ds);
            }
            return ds;
        }

        public TDesignDS GetDSPublishedDesigns(Guid designID)
        {
            // One design through the published-by-Guid query; the inner table key is the same one
            // GetDTDesign(Guid) uses.
            string key = ClassKeyDS + ".GetDSPublishedDesigns__" + designID.ToString();
            TDesignDS ds = (TDesignDS)LoadObjFromCache(key);
            if (ds == null)
            {
                ds = new TDesignDS();
                ds.Design.Merge(GetDTPublishedDesign(designID));
                SaveObjToCache(key,ds);
            }
            return ds;
        }
        /// <summary>
        /// 获取指定会员已发布的评论/设计
        /// </summary>
        /// <param name="critiqueOrDesign"></param>
        /// <returns></returns>
        public TDesignDS GetDSPublishedDesigns(string critiqueOrDesign, Guid customerGUID)
        {
            // Filters the category's cached published list in memory by author; the filtered table
            // itself is not cached, only this set.
            string key = ClassKeyDS + ".GetDSPublishedDesigns__" + critiqueOrDesign + "__" + customerGUID.ToString();
            TDesignDS ds = (TDesignDS)LoadObjFromCache(key);
            if (ds == null)
            {
                ds = new TDesignDS();
                ds.Design.Merge(GetDTPublishedDesign(critiqueOrDesign, customerGUID));
                SaveObjToCache(key, ds);
            }
            return ds;
        }

        public TDesignDS GetDSPublishedDesigns(string critiqueOrDesign, bool withComment)
        {
            // withComment only changes the key, to ...__D__True or ...__D__False; comments are
            // merged for every design either way.
            string key = ClassKeyDS + ".GetDSPublishedDesigns__" + critiqueOrDesign + "__" + withComment.ToString();
            TDesignDS ds = (TDesignDS)LoadObjFromCache(key);
            if (ds == null)
            {
                ds = new TDesignDS();
                ds.Design.Merge(GetDTPublishedDesign(critiqueOrDesign, string.Empty));
                foreach (TDesignDS.DesignRow row in ds.Design)
                {
                    // One comment lookup per design on a miss, each cached per design Guid.
                    ds.ObjectComment.Merge(GetDTObjectComment(row.DesignGuid));
                }
                SaveObjToCache(key, ds);
            }
            return ds;
        }

        /// <summary>
        /// 获取指定设计的所有版本
        /// </summary>
        /// <param name="designGuid"></param>
        /// <returns></returns>
        public TDesignDS GetDSPublishedDesignsVersions(Guid designGuid)
        {
            string key = ClassKeyDS + ".GetDSPublishedDesignsVersions__" + designGuid.ToString();
            TDesignDS ds = (TDesignDS)LoadObjFromCache(key);
            if (ds == null)
            {
                ds = new TDesignDS();
                TDesignDS.DesignDataTable dt = GetDTPublishedDesign(designGuid);
                // Walks from the given design up through ParentDesgin links, merging each ancestor
                // into the set. Example: C with parent B, B with parent A and A with no parent
                // gives a set holding C, B and A.
                if (dt.Count == 1)
                {
                    ds.Merge(dt);
                    TDesignDS.DesignRow row = dt[0];
                    // The walk stops at a null or empty parent, or when the parent does not come
                    // back as exactly one published row. A start Guid that does not return exactly
                    // one row caches an empty set.
                    while (!row.IsParentDesginNull() && row.ParentDesgin != Guid.Empty)
                    {
                        dt = GetDTPublishedDesign(row.ParentDesgin);
                        if (dt != null && dt.Count == 1)
                        {
                            ds.Merge(dt);
                            row = dt[0];
                        }
                        else { break; }
                    }
                }
                SaveObjToCache(key, ds);
            }
            return ds;
        }

        /// <summary>
        /// 获取用户关注的设计/评论
        /// </summary>
        /// <param name="critiqueOrDesign"></param>
        /// <param name="custid"></param>
        /// <returns></returns>
        public TDesignDS GetDSDesignsByWatch(string critiqueOrDesign, Guid custid)
        {
            // WatchObject removes this key for D and C when a watch on an object of type B or A
            // changes, so watched designs refresh for that customer.
            string key = ClassKeyDS + ".GetDSDesignsByWatch__" + critiqueOrDesign + "__" + custid.ToString();
            TDesignDS ds = (TDesignDS)LoadObjFromCache(key);
            if (ds == null)
            {
                ds = new TDesignDS();
                Tiger.EShop.Entity.TDesignDSTableAdapters.DesignTableAdapter adapter = new Tiger.EShop.Entity.TDesignDSTableAdapters.DesignTableAdapter();
                // FillByWatch fills the set's Design table in place; the customer comes first and
                // the category second.
                adapter.FillByWatch(ds.Design, custid, critiqueOrDesign);
                SaveObjToCache(key, ds);
            }
            return ds;
        }

        /// <summary>
        /// 获取评分项
        /// </summary>
        /// <param name="objectType"></param>
        /// <returns></returns>
        public TDesignDS GetDSRateOptions(string objectType)
        {
            string key = ClassKeyDS + ".GetDSRateOptions__" + objectType;
            TDesignDS ds = (TDesignDS)LoadObjFromCache(key);
            if (ds == null)
            {
                ds = new TDesignDS();
                // GetDTRateOption(objectType) returns a filtered copy, so this set is the only
                // cached form of the filtered options.
                ds.RateOption.Merge(GetDTRateOption(objectType));
                SaveObjToCache(key, ds);
            }
            return ds;
        }

        public TDesignDS GetWatchByCustomer(Guid customerID)
        {
            string key = ClassKeyDS + ".GetWatchByCustomer__" + customerID.ToString();
            TDesignDS ds = (TDesignDS)LoadObjFromCache(key);
            if (ds == null)
            {
                ds = new TDesignDS();
                // Built from the per-customer watch table that WatchObject removes; this set's own
                // key sits under the ClassKeyDS root passed by RemoveEverythingList.
                ds.Watch.Merge(GetDTWatchByCustomer(customerID));
                SaveObjToCache(key, ds);
            }
            return ds;
        }

        /// <summary>
        /// 获取评分数据
        /// </summary>
        /// <param name="objectGuid"></param>
        /// <returns></returns>
        public TDesignDS GetDSRateResult(Guid objectGuid)
        {
            string key = ClassKeyDS + ".GetDSRateResult__" + objectGuid.ToString();
            TDesignDS ds = (TDesignDS)LoadObjFromCache(key);
            if (ds == null)
            {
                ds = new TDesignDS();
                // SaveDTObjectRate removes this exact key for each saved rate's object Guid, along
                // with the table key beneath it.
                ds.ObjectRate.Merge(GetDTObjectRate(objectGuid));
                SaveObjToCache(key, ds);
            }
            return ds;
        }

        /// <summary>
        /// 获取客户投票
        /// </summary>
        /// <param name="customID"></param>
        /// <returns></returns>
        public TDesignDS GetDSRateResultByCustomer(Guid customID)
        {
            string key = ClassKeyDS + ".GetDSRateResultByCustomer__" + customID.ToString();
            TDesignDS ds = (TDesignDS)LoadObjFromCache(key);
            if (ds == null)
            {
                ds = new TDesignDS();
                // The inner table key is one SaveDTObjectRate removes for each saved row's
                // customer.
                ds.ObjectRate.Merge(GetDTObjectRateByCustomer(customID));
                SaveObjToCache(key, ds);
            }
            return ds;
        }

        /// <summary>
        /// 获取机器投票
        /// </summary>
        /// <param name="machID"></param>
        /// <returns></returns>
        public TDesignDS GetDSRateResultByMachID(Guid machID)
        {
            string key = ClassKeyDS + ".GetDSRateResultByMachID__" + machID.ToString();
            TDesignDS ds = (TDesignDS)LoadObjFromCache(key);
            if (ds == null)
            {
                ds = new TDesignDS();
                // The inner query passes Guid.Empty as its second argument; SaveDTObjectRate
                // removes the inner key for each saved row's machine.
                ds.ObjectRate.Merge(GetDTObjectRateByMachID(machID));
                SaveObjToCache(key, ds);
            }
            return ds;
        }

        /// <summary>
        /// 获取对象被用户的评分。参数 referenceObjectGuid 与 referenceStyleID 必须有一个被赋值
        /// </summary>
        /// <param name="referenceObjectGuid"></param>
        /// <param name="referenceStyleID"></param>
        /// <param name="customerGUID"></param>
        /// <param name="machineGuid"></param>
        /// <returns></returns>
        public TDesignDS GetDSRateResult(Guid referenceObjectGuid, string referenceStyleID, Guid customerGUID, Guid machineGuid)
        {
            // The key is built from object, style and customer; machineGuid is not part of it.
            // Rows come from GetObjectRate, which returns null when neither customer nor machine
            // is set, and the set then stays empty.
            string key = ClassKeyDS + ".GetDSRateResult__" + referenceObjectGuid.ToString() + "__" + referenceStyleID + "__" + customerGUID.ToString();
            TDesignDS ds = (TDesignDS)LoadObjFromCache(key);
            if (ds == null)
            {
                ds = new TDesignDS();
                // The ref arguments are never reassigned by GetObjectRate, so the local values are
                // unchanged after the call.
                Tiger.EShop.Entity.TDesignDS.ObjectRateDataTable tb = GetObjectRate(ref referenceObjectGuid, referenceStyleID, ref customerGUID, ref machineGuid);
                if(tb != null)ds.ObjectRate.Merge(tb);
                SaveObjToCache(key, ds);
            }
            return ds;
        }

        public void RateObject(Guid referenceObjectGuid, string referenceObjectType, string referenceStyleID, Guid customerGUID, Guid machineGuid, int selectedRate)
        {
            // Returns without writing when neither an object Guid nor a style id is given.
            if (referenceObjectGuid ==Guid.Empty  && string.IsNullOrEmpty(referenceStyleID))
            {
                return;
            }
            // Expects a non-empty customer or machine Guid; the lookup order is the one
            // GetObjectRate applies.
            TDesignDS.ObjectRateDataTable tb = GetObjectRate(ref referenceObjectGuid, referenceStyleID, ref customerGUID, ref machineGuid);
            TDesignDS.ObjectRateRow row = null;
            if (tb.Count == 0 || tb == null)
            {
                // With no prior rating a new row is created from the returned table and added
                // after its fields are set.
                row = tb.NewObjectRateRow();
            }
            else
            {
                row = tb[0];
            }
            row.ReferenceObjectGuid = referenceObjectGuid;
            row.ReferenceObjectType = referenceObjectType;
            row.ReferenceStyleID = referenceStyleID;
            // A fresh RateGuid is assigned on every call, including when an existing row is
            // overwritten.
            row.RateGuid = Guid.NewGuid();
            row.CustomerGuid = customerGUID;
            row.MachineGuid = machineGuid;
            row.CreateDate = DateTime.Now;
            // Example: rating 4 on object O as customer X, when X already rated O with 2, rewrites
            // that row with 4 and the current time; a first rating adds a new row instead.
            row.Rate = selectedRate;
            if (tb.Count == 0)
            {
                tb.AddObjectRateRow(row);
            }
            // The save result is not returned; SaveDTObjectRate removes the rate, rate-by-user and
            // slogan vote keys for the row.
            SaveDTObjectRate(tb);
        }


        /// <summary>
        /// 根据客户ID或者机器ID得到评分信息
        /// </summary>
        /// <param name="referenceObjectGuid"></param>
        /// <param name="referenceStyleID"></param>
        /// <param name="customerGUID"></param>
        /// <param name="machineGuid"></param>
        /// <returns></returns>
        private TDesignDS.ObjectRateDataTable GetObjectRate(ref Guid referenceObjectGuid, string referenceStyleID, ref Guid customerGUID, ref Guid machineGuid)
        {
            // Customer wins over machine: a non-empty customerGUID is used even when machineGuid
            // is set. Within each, the object Guid wins over the style id. Example: customer
            // empty, machine M, object empty, style S calls GetDTObjectRatebyMachine(S, M). Both
            // ids empty, or both targets empty, gives null.
            TDesignDS.ObjectRateDataTable tb = null;
            if (customerGUID != Guid.Empty)
            {
                if (referenceObjectGuid != Guid.Empty)
                {
                    tb = GetDTObjectRate(referenceObjectGuid, customerGUID);
                }
                else if (!string.IsNullOrEmpty(referenceStyleID))
                {
                    tb = GetDTObjectRate(referenceStyleID, customerGUID);
                }
            }
            else if (machineGuid != Guid.Empty)
            {
                if (referenceObjectGuid != Guid.Empty)
                {
                    tb = GetDTObjectRatebyMachine(referenceObjectGuid, machineGuid);
                }
                else if (!string.IsNullOrEmpty(referenceStyleID))
                {
                    tb = GetDTObjectRatebyMachine(referenceStyleID, machineGuid);;
                }
            }
            return tb;
        }

        /// <summary>
        /// 取得投过票的IP
        /// </summary>
        /// <param name="objectID"></param>
        /// <returns></returns>
        public TDesignDS GetMePostIP(Guid objectID)
        {
            // The set is built on each call, but its table comes from the per-object cache that
            // SaveMePOstIp removes.
            TDesignDS tds = new TDesignDS();
            tds.MEPostIP.Merge(GetDTMePostIP(objectID));
            return tds;
        }

        /// <summary>
        /// 保存用户投票的IP
        /// </summary>
        /// <param name="objectID"></param>
        /// <param name="typeID"></param>
        /// <param name="custID"></param>
        /// <param name="machineID"></param>
        /// <param name="ipAddress"></param>
        /// <param name="cityID"></param>
        /// <param name="marketID"></param>
        public void SaveMePOstIp(Guid objectID, string typeID, Guid custID, Guid machineID, string ipAddress, int cityID, string marketID)
        {
            // Same key as GetDTMePostIP; removed after the adapter call so the next read sees the
            // new record.
            String key = ClassKey + ".DTMEIP__Get__" + objectID.ToString();
            Tiger.EShop.Entity.TDesignDSTableAdapters.MEPostIPTableAdapter mie = new Tiger.EShop.Entity.TDesignDSTableAdapters.MEPostIPTableAdapter();
            mie.SaveMEIP(objectID, typeID, custID, machineID, ipAddress, cityID, marketID);
            RemoveObjFromCache(key);
        }

        /// <summary>
        /// 取得加盟商詢問
        /// </summary>
        /// <returns></returns>
        public TDesignDS GetPublishedSlogans()
        {
            // Two cache levels: this set under ClassKeyDS and the published table under ClassKey,
            // also used by GetPublishedSlogansByAuthor.
            string key = ClassKeyDS + ".GetPublishedSlogans";
            TDesignDS ds = (TDesignDS)LoadObjFromCache(key);
            if (ds == null)
            {
                ds = new TDesignDS();
                ds.Slogan.Merge(GetDTPublishedSlogans());
                SaveObjToCache(key, ds);
            }
            return ds;
        } 
        private TDesignDS.SloganDataTable GetDTPublishedSlogans()
        {
            // Shared source for the published slogan set and the per-author filter; SaveDTSlogan
            // does not remove this key.
            string key = ClassKey + ".DTSlogans_Published";
            TDesignDS.SloganDataTable dt = (TDesignDS.SloganDataTable)LoadObjFromCache(key);
            if (dt == null)
            {
                Tiger.EShop.Entity.TDesignDSTableAdapters.SloganTableAdapter a = new Tiger.EShop.Entity.TDesignDSTableAdapters.SloganTableAdapter();
                dt = a.GetDataByPublished();
                SaveObjToCache(key, dt);
            }
            return dt;
        }

        /// <summary>
        /// 獲取某人發表的Slogan
        /// </summary>
        /// <param name="authorID"></param>
        public TDesignDS GetPublishedSlogansByAuthor(Guid authorID)
        {
            // Not cached; filters the cached published list by Author, newest CreateDate first,
            // and copies the matches with ImportRow. Any error in the filter or cast is swallowed
            // and yields an empty set.
            TDesignDS ds = new TDesignDS();
            TDesignDS.SloganRow[] Rows = null;
            try
            {
                TDesignDS.SloganDataTable dt = GetDTPublishedSlogans();
                Rows =(TDesignDS.SloganRow[])dt.Select("Author='" + authorID.ToString() +"'" ,"CreateDate desc");
            }
            catch { }
            if (Rows != null && Rows.Length != 0)
            {
                foreach (TDesignDS.SloganRow r in Rows)
                {
                    ds.Slogan.ImportRow(r);
                }
            }
            return ds;
        }

        /// <summary>
        /// 取得加盟商詢問
        /// </summary>
        /// <returns></returns>
        public TDesignDS GetSlogans(Guid slogansID)
        {
            // The set is built on each call around the per-id cached table.
            TDesignDS ds = new TDesignDS();
            ds.Slogan.Merge(GetDTSlogan(slogansID));
            return ds;
        }
        private TDesignDS.SloganDataTable GetDTSlogan(Guid slogansID)
        {
            // The Guid is appended with no separator, e.g. ...DTSlogans_ByID plus the Guid text;
            // ConfirmSloganSubmit edits the table this returns.
            string key = ClassKey + ".DTSlogans_ByID" + slogansID.ToString();
            TDesignDS.SloganDataTable dt = (TDesignDS.SloganDataTable)LoadObjFromCache(key);
            if (dt == null)
            {
                Tiger.EShop.Entity.TDesignDSTableAdapters.SloganTableAdapter a = new Tiger.EShop.Entity.TDesignDSTableAdapters.SloganTableAdapter();
                dt = a.GetDataByID(slogansID);
                SaveObjToCache(key, dt);
            }
            return dt;
        }

        /// <summary>
        /// 取得加盟商的投票資料
        /// </summary>
        /// <returns></returns>
        public TDesignDS GetSlogansVote()
        {
            // The set is built on each call; the table underneath is the one SaveDTObjectRate
            // removes on every successful rate save.
            TDesignDS ds = new TDesignDS();
            ds.SlogansVote.Merge(GetDTSloganVote());
            return ds;
        }
        private TDesignDS.SlogansVoteDataTable GetDTSloganVote()
        {
            string key = ClassKey + ".DTSlogans_Vote";
            TDesignDS.SlogansVoteDataTable dt = (TDesignDS.SlogansVoteDataTable)LoadObjFromCache(key);
            if (dt == null)
            {
                Tiger.EShop.Entity.TDesignDSTableAdapters.SlogansVoteTableAdapter a = new Tiger.EShop.Entity.TDesignDSTableAdapters.SlogansVoteTableAdapter();
                dt = a.GetSloganVoteData();
                SaveObjToCache(key, dt);
            }
            return dt;
        }

        /// <summary>
        /// 取得加盟商的投票資料
        /// </summary>
        /// <returns></returns>
        public TDesignDS GetSlogansVoteByUser(Guid authID, Guid machID)
        {
            TDesignDS ds = new TDesignDS();
            ds.SlogansVote.Merge(GetDTSloganVoteByUser(authID, machID));
            return ds;
        }
        private TDesignDS.SlogansVoteDataTable GetDTSloganVoteByUser(Guid authID, Guid machID)
        {
            // SaveDTObjectRate removes this key for the customer and machine of each saved row,
            // matching this key's customer_machine order.
            string key = ClassKey + ".DTSlogans_Vote_ByUser_" + authID.ToString() + "_" + machID.ToString();
            TDesignDS.SlogansVoteDataTable dt = (TDesignDS.SlogansVoteDataTable)LoadObjFromCache(key);
            if (dt == null)
            {
                Tiger.EShop.Entity.TDesignDSTableAdapters.SlogansVoteTableAdapter a = new Tiger.EShop.Entity.TDesignDSTableAdapters.SlogansVoteTableAdapter();
                dt = a.GetDataByUser(authID, machID);
                SaveObjToCache(key, dt);
            }
            return dt;
        }

        /// <summary>
        /// 獲取新增的Slogan內容
        /// </summary>
        /// <returns></returns>
        public TDesignDS.SloganDataTable GetDTSloganNew()
        {
            // Queries on every call; nothing is cached.
            Tiger.EShop.Entity.TDesignDSTableAdapters.SloganTableAdapter adapter = new Tiger.EShop.Entity.TDesignDSTableAdapters.SloganTableAdapter();
            TDesignDS.SloganDataTable dt = adapter.GetDataByNewSlogan();
            return dt;
        }

        /// <summary>
        /// 保存Slogan
        /// </summary>
        /// <param name="slogan"></param>
        /// <returns></returns>
        public bool SaveDTSlogan(TDesignDS.SloganDataTable slogan)
        {
            Tiger.EShop.Entity.TDesignDSTableAdapters.SloganTableAdapter sloganTableAdapter = new Tiger.EShop.Entity.TDesignDSTableAdapters.SloganTableAdapter();
            // No cache key is removed here, so cached slogan tables keep their rows until removed
            // elsewhere.
            bool flag = sloganTableAdapter.Update(slogan) > 0;
            return flag;
        }

        /// <summary>
        /// 加盟商詢問的幫確認提交
        /// </summary>
        /// <param name="sloganID"></param>
        public bool ConfirmSloganSubmit(Guid sloganID)
        {
            // Sets State B, writes the slogan and records audit type O as not passed. Neither
            // result is checked; true means only that the id returned a row.
            TDesignDS.SloganDataTable dtSlogan = GetDTSlogan(sloganID);
            if (dtSlogan.Count > 0)
            {
                dtSlogan[0].State = "B";
                SaveDTSlogan(dtSlogan);
                SaveDTObjectAudit(dtSlogan[0].SloganID, "O");
                return true;
            }else return false;
        }
        /// <summary>
        ///  模糊查詢SLOGAN
        /// </summary>
        /// <param name="desc"></param>
        /// <returns></returns>
        public TDesignDS GetSlogansBySimily(string desc)
        {
            TDesignDS tds = new TDesignDS();
            Tiger.EShop.Entity.TDesignDSTableAdapters.SloganTableAdapter adapRec = new Tiger.EShop.Entity.TDesignDSTableAdapters.SloganTableAdapter();
            // The text is trimmed before the query; the result is not cached.
            adapRec.FillBySimily(tds.Slogan, desc.Trim());
            return tds;
        }

        /// <summary>
        /// 精確查詢SLOGAN
        /// </summary>
        /// <param name="desc"></param>
        /// <returns></returns>
        public TDesignDS GetSlogansByDesc(String desc)
        {
            TDesignDS tds = new TDesignDS();
            Tiger.EShop.Entity.TDesignDSTableAdapters.SloganTableAdapter adapter = new Tiger.EShop.Entity.TDesignDSTableAdapters.SloganTableAdapter();
            // Also trimmed and uncached; differs from GetSlogansBySimily only in the adapter query
            // it runs.
            adapter.FillByDesc(tds.Slogan, desc.Trim());
            return tds;
        }

        /// <summary>
        ///  獲取Slogan的投票記錄
        /// </summary>
        /// <param name="sloganID"></param>
        /// <returns></returns>
        public TDesignDS GetSloganVoteByID(Guid sloganID)
        {
            TDesignDS tds = new TDesignDS();
            Tiger.EShop.Entity.TDesignDSTableAdapters.SlogansVoteTableAdapter adapter = new Tiger.EShop.Entity.TDesignDSTableAdapters.SlogansVoteTableAdapter();
            // Fills the set's vote table in place for one slogan id; nothing is cached.
            adapter.FillByID(tds.SlogansVote, sloganID);
            return tds;
        }

        /// <summary>
        /// 获取专栏的获奖者数据
        /// </summary>
        /// <returns></returns>
        public TDesignDS GetDesignWinner()
        {
            string key = ClassKeyDS + ".GetDesignWinner";
            TDesignDS ds = (TDesignDS)LoadObjFromCache(key);
            if (ds == null)
            {
                ds = new TDesignDS();
                // Two cache levels: the winner table under ClassKey and this set under ClassKeyDS.
                ds.DesignWinner.Merge(GetDTDesignWinner());
                SaveObjToCache(key, ds);
            }
            return ds;

        }

        private TDesignDS.DesignWinnerDataTable GetDTDesignWinner()
        {
            // Also the source that IsWinner and IsWinDesign filter in memory.
            string key = ClassKey + ".DTDesignWinner";
            TDesignDS.DesignWinnerDataTable dt = (TDesignDS.DesignWinnerDataTable)LoadObjFromCache(key);
            if (dt == null)
            {
                Tiger.EShop.Entity.TDesignDSTableAdapters.DesignWinnerTableAdapter a = new Tiger.EShop.Entity.TDesignDSTableAdapters.DesignWinnerTableAdapter();
                dt = a.GetData();
                SaveObjToCache(key, dt);
            }
            return dt;
        }

        /// <summary>
        /// 獲取過去上線的頭article
        /// </summary>
        /// <param name="type">類型 0 是當天 1是上一天 2 是上上一天 以此類推</param>
        /// <returns></returns>
        public TDesignDS GetWinnerByDate(int type)
        {
            // Per the parameter note, 0 is the current day and each step goes one day back; each
            // value gets its own key.
            string key = ClassKeyDS + ".GetWinnerByDate__" + type.ToString();
            TDesignDS ds = (TDesignDS)LoadObjFromCache(key);
            if (ds == null)
            {
                ds = new TDesignDS();
                Tiger.EShop.Entity.TDesignDSTableAdapters.DesignTableAdapter a = new Tiger.EShop.Entity.TDesignDSTableAdapters.DesignTableAdapter();
                a.FillByWinDay(ds.Design, type);
                SaveObjToCache(key, ds);
            }
            return ds;
        }

        public TDesignDS GetWinnerByDate2(int type)
        {
            // Same caching as GetWinnerByDate under its own key stem, filled by FillByWinDay2.
            string key = ClassKeyDS + ".GetWinnerByDate2__" + type.ToString();
            TDesignDS ds = (TDesignDS)LoadObjFromCache(key);
            if (ds == null)
            {
                ds = new TDesignDS();
                Tiger.EShop.Entity.TDesignDSTableAdapters.DesignTableAdapter a = new Tiger.EShop.Entity.TDesignDSTableAdapters.DesignTableAdapter();
                a.FillByWinDay2(ds.Design, type);
                SaveObjToCache(key, ds);
            }
            return ds;
        }

        /// <summary>
        ///  當前會員是否獲獎
        /// </summary>
        /// <param name="authID"></param>
        /// <returns></returns>
        public bool IsWinner(Guid authID)
        {
            // Caches the boolean answer per author, so a change to the winner table is seen here
            // only after this key is removed. The filter column is spelled AutherID, as in the
            // table.
            string key = ClassKey + ".DTDesignWinner_IsWinner_" + authID.ToString();
            Object win = LoadObjFromCache(key);
            bool flag = false;
            if (win == null)
            {
                TDesignDS.DesignWinnerDataTable dt = GetDTDesignWinner();
                DataRow[] rows = dt.Select("AutherID='" + authID.ToString() + "'");
                // Any matching row, whatever its IsWinner value, counts as a win here.
                if (rows != null && rows.Length != 0) flag = true; else flag = false;
                SaveObjToCache(key, flag);
            }
            else
            {
                flag = (bool)win;
            }
            return flag;
        }

        public bool IsWinDesign(Guid designID)
        {
            // Stricter than IsWinner: the matching row must also carry IsWinner Y; the answer is
            // cached per design.
            string key = ClassKey + ".DTDesignWinner_IsWinDesign_" + designID.ToString();
            Object win = LoadObjFromCache(key);
            bool flag = false;
            if (win == null)
            {
                TDesignDS.DesignWinnerDataTable dt = GetDTDesignWinner();
                DataRow[] rows = dt.Select("ObjectID='" + designID.ToString() + "' and IsWinner='Y'");
                if (rows != null && rows.Length != 0) flag = true; else flag = false;
                SaveObjToCache(key, flag);
            }
            else
            {
                flag = (bool)win;
            }
            return flag;
        }


        /// <summary>
        /// 根據會員獲取獎項
        /// </summary>
        /// <param name="authID"></param>
        /// <returns></returns>
        public TDesignDS GetDesignByWinner(Guid authID)
        {
            string key = ClassKeyDS + "GetDesignByWinner__" + authID.ToString();
            TDesignDS ds = (TDesignDS)LoadObjFromCache(key);
            if (ds == null)
            {
                ds = new TDesignDS();
                // Two cache levels: the per-author design table under ClassKey and this set under
                // ClassKeyDS.
                ds.Design.Merge(GetDTDesignByWinner(authID));
                SaveObjToCache(key, ds);
            }
            return ds;
        }

        private TDesignDS.DesignDataTable GetDTDesignByWinner(Guid authID)
        {
            string key = ClassKey + ".DTDesign__DTDesignByWinner__" + authID.ToString();
            TDesignDS.DesignDataTable dt = (TDesignDS.DesignDataTable)LoadObjFromCache(key);
            if (dt == null)
            {
                Tiger.EShop.Entity.TDesignDSTableAdapters.DesignTableAdapter a = new Tiger.EShop.Entity.TDesignDSTableAdapters.DesignTableAdapter();
                dt = a.GetDataByWinner(authID);
                SaveObjToCache(key, dt);
            }
            return dt;
        }

        /// <summary>
        /// 下載貨品編號
        /// </summary>
        /// <returns></returns>
        public TDesignDS GetMETeeStyleCode()
        {
            string key = ClassKeyDS + ".GetMETeeStyleCode";
            TDesignDS ds = (TDesignDS)LoadObjFromCache(key);
            if (ds == null)
            {
                ds = new TDesignDS();
                // Wraps the whole code table that GetDTMETeeByStyleColor also filters.
                ds.METeeStyleCode.Merge(GetDTMETee());
                SaveObjToCache(key, ds);
            }
            return ds;
        }

        private TDesignDS.METeeStyleCodeDataTable GetDTMETee()
        {
            // Full table, also the source that GetDTMETeeByStyleColor filters in memory.
            string key = ClassKey + ".DTDesign__DTMETee";
            TDesignDS.METeeStyleCodeDataTable dt = (TDesignDS.METeeStyleCodeDataTable)LoadObjFromCache(key);
            if (dt == null)
            {
                Tiger.EShop.Entity.TDesignDSTableAdapters.METeeStyleCodeTableAdapter a = new Tiger.EShop.Entity.TDesignDSTableAdapters.METeeStyleCodeTableAdapter();
                dt = a.GetData();
                SaveObjToCache(key, dt);
            }
            return dt;
        }

        /// <summary>
        ///  根據指定的Guid獲取TE的下載編號
        /// </summary>
        /// <param name="designID"></param>
        /// <returns></returns>
        public TDesignDS GetMETeeStyleCodeByID(Guid designID)
        {
            string key = ClassKeyDS + ".GetMETeeStyleCodeByID__" + designID.ToString();
            TDesignDS ds = (TDesignDS)LoadObjFromCache(key);
            if (ds == null)
            {
                ds = new TDesignDS();
                ds.METeeStyleCode.Merge(GetDTMETeeByID(designID));
                SaveObjToCache(key, ds);
            }
            return ds;
        }
        private TDesignDS.METeeStyleCodeDataTable GetDTMETeeByID(Guid designID)
        {
            // Shares the ...DTDesign__DTMETee__ stem with the style and color key, and also begins
            // with the .DTDesign stem that RemoveAllDesign passes.
            string key = ClassKey + ".DTDesign__DTMETee__" + designID.ToString();
            TDesignDS.METeeStyleCodeDataTable dt = (TDesignDS.METeeStyleCodeDataTable)LoadObjFromCache(key);
            if (dt == null)
            {
                Tiger.EShop.Entity.TDesignDSTableAdapters.METeeStyleCodeTableAdapter a = new Tiger.EShop.Entity.TDesignDSTableAdapters.METeeStyleCodeTableAdapter();
                dt = a.GetDataByID(designID);
                SaveObjToCache(key, dt);
            }
            return dt;
        }

        /// <summary>
        /// 根據貨品拿取TE的下載編號
        /// </summary>
        /// <returns></returns>
        public TDesignDS GetMETeeByStyleCode(string style,string color)
        {
            string key = ClassKeyDS + ".GetMETeeByStyleCode__" + style + "__" + color ;
            TDesignDS ds = (TDesignDS)LoadObjFromCache(key);
            if (ds == null)
            {
                ds = new TDesignDS();
                ds.METeeStyleCode.Merge(GetDTMETeeByStyleColor(style, color));
                SaveObjToCache(key, ds);
            }
            return ds;
        }

        private TDesignDS.METeeStyleCodeDataTable GetDTMETeeByStyleColor(string style,string color)
        {
            // Key is style then color, e.g. style S and color C give ...DTDesign__DTMETee__S__C.
            string key = ClassKey + ".DTDesign__DTMETee__" + style + "__" + color;
            TDesignDS.METeeStyleCodeDataTable dt = (TDesignDS.METeeStyleCodeDataTable)LoadObjFromCache(key);
            if (dt == null)
            {
                dt = new TDesignDS.METeeStyleCodeDataTable();
                // Quotes in style or color are doubled before filtering, so O'K becomes O''K and
                // the filter stays valid; the filtered copy is cached even when empty.
                TDesignDS.METeeStyleCodeRow[] rows =(TDesignDS.METeeStyleCodeRow[])GetDTMETee().Select("Style='" + EscapeFilterValue(style) + "' And Color='" + EscapeFilterValue(color) + "'");
                if (rows != null && rows.Length != 0)
                {
                    foreach (TDesignDS.METeeStyleCodeRow r in rows)
                    {
                        dt.ImportRow(r);
                    }
                }
                SaveObjToCache(key, dt);
            }
            return dt;
        }

        /// <summary>
        /// 获取专栏的活动参数
        /// </summary>
        /// <returns></returns>
        public TDesignDS.DesignCampaignDataTable GetDTDesignCampaign(string marketID)
        {
            // Segment B separates this entry from the O entry of GetDTDesignCampaignBySlogan; both
            // begin with the .DTDesignCampaign stem passed by RemoveAllDesignCampaign.
            string key = ClassKey + ".DTDesignCampaign__Get__B__" + marketID;
            TDesignDS.DesignCampaignDataTable dt = (TDesignDS.DesignCampaignDataTable)LoadObjFromCache(key);
            if (dt == null)
            {
                Tiger.EShop.Entity.TDesignDSTableAdapters.DesignCampaignTableAdapter a = new Tiger.EShop.Entity.TDesignDSTableAdapters.DesignCampaignTableAdapter();
                dt = a.GetDataByMarketID(marketID);
                SaveObjToCache(key, dt);
            }
            return dt;
        }

        /// <summary>
        /// 獲取加盟商資訊提交結果  O
        /// </summary>
        /// <returns></returns>
        public TDesignDS.DesignCampaignDataTable GetDTDesignCampaignBySlogan(string marketID)
        {
            // Same stem as GetDTDesignCampaign with segment O, so one RemoveAllDesignCampaign call
            // covers both markets' entries.
            string key = ClassKey + ".DTDesignCampaign__Get__O__" + marketID;
            TDesignDS.DesignCampaignDataTable dt = (TDesignDS.DesignCampaignDataTable)LoadObjFromCache(key);
            if (dt == null)
            {
                Tiger.EShop.Entity.TDesignDSTableAdapters.DesignCampaignTableAdapter a = new Tiger.EShop.Entity.TDesignDSTableAdapters.DesignCampaignTableAdapter();
                dt = a.GetDataBySlogan(marketID);
                SaveObjToCache(key, dt);
            }
            return dt;
        }


        /// <summary>
        /// 获取专栏的评审条件
        /// </summary>
        /// <returns></returns>
        public TDesignDS.DesignResultDataTable GetDTDesignResult()
        {
            // One table for all callers; RemoveAllDesign's .DTDesign stem is not a prefix of this
            // .DTDesignResult key, since it differs at the letter after DTDesign.
            string key = ClassKey + ".DTDesignResult";
            TDesignDS.DesignResultDataTable dt = (TDesignDS.DesignResultDataTable)LoadObjFromCache(key);
            if (dt == null)
            {
                Tiger.EShop.Entity.TDesignDSTableAdapters.DesignResultTableAdapter a = new Tiger.EShop.Entity.TDesignDSTableAdapters.DesignResultTableAdapter();
                dt = a.GetData();
                SaveObjToCache(key, dt);
            }
            return dt;
        }

        /// <summary>
        /// 获取Design/Critique主数据集
        /// </summary>
        /// <returns></returns>
        protected TDesignDS.DesignDataTable GetDTDesign()
        {
            // Whole table under the bare ...DTDesign__Get__ key, which is also the start of the
            // per-number and per-Guid keys.
            string key = ClassKey + ".DTDesign__Get__";
            TDesignDS.DesignDataTable dt = (TDesignDS.DesignDataTable)LoadObjFromCache(key);
            if (dt == null)
            {
                Tiger.EShop.Entity.TDesignDSTableAdapters.DesignTableAdapter designAdapter = new Tiger.EShop.Entity.TDesignDSTableAdapters.DesignTableAdapter();
                dt = designAdapter.GetData();
                SaveObjToCache(key, dt);
            }
            return dt;
        }
        protected TDesignDS.DesignDataTable GetDTDesign(string designNumber)
        {
            // The number is appended directly, e.g. number N gives ...DTDesign__Get__N;
            // ConfirmDesignSubmit edits the table this returns.
            string key = ClassKey + ".DTDesign__Get__" + designNumber;
            TDesignDS.DesignDataTable dt = (TDesignDS.DesignDataTable)LoadObjFromCache(key);
            if (dt == null)
            {
                Tiger.EShop.Entity.TDesignDSTableAdapters.DesignTableAdapter designAdapter = new Tiger.EShop.Entity.TDesignDSTableAdapters.DesignTableAdapter();
                dt = designAdapter.GetDataByDesignNumber(designNumber);
                SaveObjToCache(key, dt);
            }
            return dt;
        }
        protected TDesignDS.DesignDataTable GetDTDesign(Guid guid)
        {
            // Same stem as the number overload, with the Guid's default text form appended.
            string key = ClassKey + ".DTDesign__Get__" + guid.ToString();
            TDesignDS.DesignDataTable dt = (TDesignDS.DesignDataTable)LoadObjFromCache(key);
            if (dt == null)
            {
                Tiger.EShop.Entity.TDesignDSTableAdapters.DesignTableAdapter designAdapter = new Tiger.EShop.Entity.TDesignDSTableAdapters.DesignTableAdapter();
                dt = designAdapter.GetDataByGuid(guid);
                SaveObjToCache(key, dt);
            }
            return dt;
        }

        /// <summary>
        /// 获取会员已发布的设计/评论
        /// </summary>
        /// <returns></returns>
        protected TDesignDS.DesignDataTable GetDTPublishedDesign(string critiqueOrDesign, Guid customerGUID)
        {
            // Filters the category's published list, loaded with an empty filter, by AuthorGUID in
            // memory; an error in the filter or cast is swallowed, and the copied table is not
            // cached.
            TDesignDS.DesignRow[] rows = null;
            try
            {
                rows = (TDesignDS.DesignRow[])GetDTPublishedDesign(critiqueOrDesign, string.Empty).Select("AuthorGUID='" + customerGUID + "'");
            }
            catch
            {
            }
            TDesignDS.DesignDataTable dt = new TDesignDS.DesignDataTable();
            foreach (TDesignDS.DesignRow row in rows)
            {
                dt.ImportRow(row);
            }
            return dt;
        }
        /// <summary>
        /// 获取指定设计/评论的已发布数据集
        /// </summary>
        /// <returns></returns>
        protected TDesignDS.DesignDataTable GetDTPublishedDesign(Guid designGuid)
        {
            // Same key as GetDTDesign(Guid): whichever of the two queries runs first fills the
            // entry that both return afterwards.
            string key = ClassKey + ".DTDesign__Get__" + designGuid.ToString();
            TDesignDS.DesignDataTable dt = (TDesignDS.DesignDataTable)LoadObjFromCache(key);
            if (dt == null)
            {
                Tiger.EShop.Entity.TDesignDSTableAdapters.DesignTableAdapter adapter = new Tiger.EShop.Entity.TDesignDSTableAdapters.DesignTableAdapter();
                dt = adapter.GetDataByPublishedAndDesignGuid(designGuid);
                SaveObjToCache(key, dt);
            }
            return dt;
        }
        /// <summary>
        /// 获取设计/评论的已发布数据集
        /// </summary>
        /// <returns></returns>
        protected TDesignDS.DesignDataTable GetDTPublishedDesign(string critiqueOrDesign, string filter)
        {
            // No separator after GetByCritiqueOrDesign: category D with an empty filter gives
            // ...DTDesign__GetByCritiqueOrDesignD__.
            string key = ClassKey + ".DTDesign__GetByCritiqueOrDesign" + critiqueOrDesign + "__" + filter;
            TDesignDS.DesignDataTable dt = (TDesignDS.DesignDataTable)LoadObjFromCache(key);
            if (dt == null)
            {
                Tiger.EShop.Entity.TDesignDSTableAdapters.DesignTableAdapter adapter = new Tiger.EShop.Entity.TDesignDSTableAdapters.DesignTableAdapter();
                dt = adapter.GetDataByPublished(critiqueOrDesign, filter);
                SaveObjToCache(key, dt);
            }
            return dt;
        }

        /// <summary>
        /// 获取用户评过分的设计/评论数据集
        /// </summary>
        /// <returns></returns>
        protected TDesignDS.DesignDataTable GetDTRateDesignsByUser(string critiqueOrDesign,Guid userID)
        {
            // Key puts the user before the category; SaveDTObjectRate passes
            // ...DTDesign__GetByRateUser__ plus the customer, which is the start of every such key
            // for that user.
            string key = ClassKey + ".DTDesign__GetByRateUser__" + userID + "__" + critiqueOrDesign;
            TDesignDS.DesignDataTable dt = (TDesignDS.DesignDataTable)LoadObjFromCache(key);
            if (dt == null)
            {
                Tiger.EShop.Entity.TDesignDSTableAdapters.DesignTableAdapter adapter = new Tiger.EShop.Entity.TDesignDSTableAdapters.DesignTableAdapter();
                dt = adapter.GetDataByRateUser(critiqueOrDesign,userID);
                SaveObjToCache(key, dt);
            }
            return dt;
        }


        /// <summary>
        /// 保存设计/评论数据集
        /// </summary>
        /// <param name="design">设计/评论数据表</param>
        /// <returns></returns>
        public bool SaveDTDesign(TDesignDS.DesignDataTable design)
        {
            Tiger.EShop.Entity.TDesignDSTableAdapters.DesignTableAdapter designAdapter = new Tiger.EShop.Entity.TDesignDSTableAdapters.DesignTableAdapter();
            // On success removes the EverythingList stem, the .DTDesign stem and the ClassKeyDS
            // root, the last one through both helpers.
            bool flag = designAdapter.Update(design) > 0;
            if (flag)
            {
                RemoveEverythingList();
                RemoveAllDesign();
            }
            return flag;
        }

        public TDesignDS.StyleLifePhotoDataTable GetDTStyleLifePhoto(Guid lifePhotoGuid, string marketID)
        {
            // Key ends with the photo Guid; ChangeLiftPhotoColor and ChangeLiftPhotoStyle remove
            // the same key after changing the photo.
            string key = ClassKey + ".DTStyleLiftPhoto__Get__" + lifePhotoGuid.ToString();
            TDesignDS.StyleLifePhotoDataTable dt = (TDesignDS.StyleLifePhotoDataTable)LoadObjFromCache(key);
            if (dt == null)
            {
                Tiger.EShop.Entity.TDesignDSTableAdapters.StyleLifePhotoTableAdapter adapter = new Tiger.EShop.Entity.TDesignDSTableAdapters.StyleLifePhotoTableAdapter();
                dt = adapter.GetDataByLifePhotoGuid(lifePhotoGuid);
                SaveObjToCache(key, dt);
            }
            return dt;
        }

        public void ChangeLiftPhotoColor(Guid lifePhotoGuid,string color)
        {
            string key = ClassKey + ".DTStyleLiftPhoto__Get__" + lifePhotoGuid.ToString();
            Tiger.EShop.Entity.TDesignDSTableAdapters.StyleLifePhotoTableAdapter adapter = new Tiger.EShop.Entity.TDesignDSTableAdapters.StyleLifePhotoTableAdapter();
            // Calls the same adapter command as ChangeLiftPhotoStyle with an empty string in the
            // style position.
            adapter.ChangeLifePhotoColor(lifePhotoGuid,color,string.Empty);
            RemoveObjAllFromCache(key);
        }

        public void ChangeLiftPhotoStyle(Guid lifePhotoGuid,string style, string color)
        {
            string key = ClassKey + ".DTStyleLiftPhoto__Get__" + lifePhotoGuid.ToString();
            Tiger.EShop.Entity.TDesignDSTableAdapters.StyleLifePhotoTableAdapter adapter = new Tiger.EShop.Entity.TDesignDSTableAdapters.StyleLifePhotoTableAdapter();
            // Passes both color and style to the adapter, then removes the photo's cached table.
            adapter.ChangeLifePhotoColor(lifePhotoGuid, color, style);
            RemoveObjAllFromCache(key);
        }

        /// <summary>
        /// 获取某货品已发布的图片数据集
        /// </summary>
        /// <returns></returns>
        protected TDesignDS.StyleLifePhotoDataTable GetDTPublishedStyleLifePhoto(string styleID, string marketID)
        {
            // Built only from an EverythingList already cached for the market, so no database
            // query runs here. Rows of ItemType P whose StyleID or NewStyleID equals styleID
            // become life photo rows.
            string key = ClassKey + ".DTStyleLiftPhoto__Get__" + marketID + "__" + styleID;
            TDesignDS.StyleLifePhotoDataTable dt = (TDesignDS.StyleLifePhotoDataTable)LoadObjFromCache(key);
            if (dt == null)
            {
                dt = new TDesignDS.StyleLifePhotoDataTable();
                TDesignDS.EverythingListDataTable list = GetDTEverythingList(marketID,true);
                if (list.Count > 0)
                {
                    // Quotes in styleID are doubled before filtering, e.g. a'b becomes a''b.
                    TDesignDS.EverythingListRow[] rows = (TDesignDS.EverythingListRow[])list.Select("ItemType = 'P' And (StyleID='" + EscapeFilterValue(styleID) + "' or NewStyleID='" + EscapeFilterValue(styleID) + "')");
                    foreach (TDesignDS.EverythingListRow row in rows)
                    {
                        TDesignDS.StyleLifePhotoRow plr = dt.NewStyleLifePhotoRow();
                        plr.LifePhotoGuid = row.ItemID;
                        plr.StyleID = row.StyleID;
                        plr.ColorID = row.Color;
                        plr.AuthorGUID = row.AuthorGUID;
                        plr.CreateDate = row.CreateDate;
                        plr.Status = row.Status;
                        plr.Selected = row.Selected;
                        plr.Title = row.Title;
                        plr.Description = row.Content;
                        // StyleGroupID and NewStyleID are set to fixed empty values rather than
                        // copied from the list row.
                        plr.StyleGroupID = Guid.Empty;
                        plr.NewStyleID = string.Empty;
                        dt.AddStyleLifePhotoRow(plr);
                    }
                    // Cached only when the list had rows, so a cold list returns an empty table
                    // that is rebuilt on the next call.
                    SaveObjToCache(key, dt);
                }
            }
            return dt;
        }
        protected TDesignDS.StyleLifePhotoDataTable GetDTPublishedStyleLifePhoto(string styleID, string colorID, string marketID)
        {
            // Key is market, style, then color; the filter adds the Color condition to the style
            // match.
            string key = ClassKey + ".DTStyleLiftPhoto__Get__" + marketID + "__" + styleID + "__" + colorID;
            TDesignDS.StyleLifePhotoDataTable dt = (TDesignDS.StyleLifePhotoDataTable)LoadObjFromCache(key);
            if (dt == null)
            {
                dt = new TDesignDS.StyleLifePhotoDataTable();
                TDesignDS.EverythingListDataTable list = GetDTEverythingList(marketID, true);
                if (list.Count > 0)
                {
                    TDesignDS.EverythingListRow[] rows = (TDesignDS.EverythingListRow[])list.Select("ItemType = 'P' And (StyleID='" + EscapeFilterValue(styleID) + "' or NewStyleID='" + EscapeFilterValue(styleID) + "') And Color='" + EscapeFilterValue(colorID) + "'");
                    foreach (TDesignDS.EverythingListRow row in rows)
                    {
                        TDesignDS.StyleLifePhotoRow plr = dt.NewStyleLifePhotoRow();
                        plr.LifePhotoGuid = row.ItemID;
                        plr.StyleID = row.StyleID;
                        plr.ColorID = row.Color;
                        plr.AuthorGUID = row.AuthorGUID;
                        plr.CreateDate = row.CreateDate;
                        plr.Status = row.Status;
                        plr.Selected = row.Selected;
                        plr.Title = row.Title;
                        plr.Description = row.Content;
                        plr.StyleGroupID = Guid.Empty;
                        plr.NewStyleID = string.Empty;
                        dt.AddStyleLifePhotoRow(plr);
                    }
                    SaveObjToCache(key, dt);
                }
            }
            return dt;
        }

        protected TDesignDS.StyleLifePhotoDataTable GetDTPublishedStyleLifePhoto(Guid authorID, string marketID)
        {
            // Filters by AuthorGUID only; the key is market then author, so one author has one
            // entry per market.
            string key = ClassKey + ".DTStyleLiftPhoto__Get__" + marketID + "__" + authorID.ToString();
            TDesignDS.StyleLifePhotoDataTable dt = (TDesignDS.StyleLifePhotoDataTable)LoadObjFromCache(key);
            if (dt == null)
            {
                dt = new TDesignDS.StyleLifePhotoDataTable();
                TDesignDS.EverythingListDataTable list = GetDTEverythingList(marketID, true);
                if (list.Count > 0)
                {
                    TDesignDS.EverythingListRow[] rows = (TDesignDS.EverythingListRow[])list.Select("ItemType = 'P' And AuthorGUID='" + authorID.ToString() +"'");
                    foreach (TDesignDS.EverythingListRow row in rows)
                    {
                        TDesignDS.StyleLifePhotoRow plr = dt.NewStyleLifePhotoRow();
                        plr.LifePhotoGuid = row.ItemID;
                        plr.StyleID = row.StyleID;
                        plr.ColorID = row.Color;
                        plr.AuthorGUID = row.AuthorGUID;
                        plr.CreateDate = row.CreateDate;
                        plr.Status = row.Status;
                        plr.Selected = row.Selected;
                        plr.Title = row.Title;
                        plr.Description = row.Content;
                        plr.StyleGroupID = Guid.Empty;
                        plr.NewStyleID = string.Empty;
                        dt.AddStyleLifePhotoRow(plr);
                    }
                    SaveObjToCache(key, dt);
                }
            }
            return dt;
        }


        public TDesignDS.ShopPhotoDataTable GetDTPublishedShopPhoto()
        {
            // All published shop photos in one table; also the source filtered by
            // GetDTPublishedShopPhoto(shopID).
            string key = ClassKey + ".DTShopPhoto__GetPublished";
            TDesignDS.ShopPhotoDataTable dt = (TDesignDS.ShopPhotoDataTable)LoadObjFromCache(key);
            if (dt == null)
            {
                Tiger.EShop.Entity.TDesignDSTableAdapters.ShopPhotoTableAdapter adapter = new Tiger.EShop.Entity.TDesignDSTableAdapters.ShopPhotoTableAdapter();
                dt = adapter.GetDataByPublished();
                SaveObjToCache(key, dt);
            }
            return dt;
        }

        public TDesignDS.ShopPhotoDataTable GetDTShopPhoto(Guid shopPhotoGuid)
        {
            // Per-photo query cached by Guid; SaveDTShopPhoto does not remove it.
            string key = ClassKey + ".DTShopPhoto__Get__" + shopPhotoGuid.ToString();
            TDesignDS.ShopPhotoDataTable dt = (TDesignDS.ShopPhotoDataTable)LoadObjFromCache(key);
            if (dt == null)
            {
                Tiger.EShop.Entity.TDesignDSTableAdapters.ShopPhotoTableAdapter adapter = new Tiger.EShop.Entity.TDesignDSTableAdapters.ShopPhotoTableAdapter();
                dt = adapter.GetDataByShopPhotoGuid(shopPhotoGuid);
                SaveObjToCache(key, dt);
            }
            return dt;
        }

        /// <summary>
        /// 获取某专柜已发布的图片数据集
        /// </summary>
        /// <returns></returns>
        public TDesignDS.ShopPhotoDataTable GetDTPublishedShopPhoto(string shopID)
        {
            // Filters the cached published table in memory; an error in the filter is swallowed,
            // and the copied table is cached even when empty.
            string key = ClassKey + ".DTShopPhoto__GetPublished__ByShopID__" + shopID;
            TDesignDS.ShopPhotoDataTable dt = (TDesignDS.ShopPhotoDataTable)LoadObjFromCache(key);
            if (dt == null)
            {
                TDesignDS.ShopPhotoRow[] rows = null;
                try
                {
                    rows = (TDesignDS.ShopPhotoRow[])GetDTPublishedShopPhoto().Select("ShopID='" + EscapeFilterValue(shopID) + "'");
                }
                catch
                {
                }
                dt = new TDesignDS.ShopPhotoDataTable();
                if (rows != null && rows.Length != 0)
                {
                    foreach (TDesignDS.ShopPhotoRow row in rows)
                    {
                        dt.ImportRow(row);
                    }
                }

                SaveObjToCache(key, dt);
            }
            return dt;
        }


        public bool SaveDTShopPhoto(TDesignDS.ShopPhotoDataTable shopPhoto, string marketID)
        {
            Tiger.EShop.Entity.TDesignDSTableAdapters.ShopPhotoTableAdapter adapter = new Tiger.EShop.Entity.TDesignDSTableAdapters.ShopPhotoTableAdapter();
            // Success means at least one row affected; no cache key is removed here.
            bool flag = adapter.Update(shopPhoto) > 0;
            return flag;
        }

        /// <summary>
        /// 保存货品实穿照片数据集
        /// </summary>
        /// <param name="lifePhoto">实穿照片数据表</param>
        /// <returns></returns>
        public bool SaveDTStyleLifePhoto(TDesignDS.StyleLifePhotoDataTable lifePhoto)
        {
            // Every row's Description is stripped and checked like topic content; the first row
            // with an angle bracket or 500 or more characters aborts the whole save with false
            // before anything is written. No cache is touched and no points are posted.
            Tiger.EShop.Entity.TDesignDSTableAdapters.StyleLifePhotoTableAdapter adapter = new Tiger.EShop.Entity.TDesignDSTableAdapters.StyleLifePhotoTableAdapter();
                for (int i = 0; i < lifePhoto.Rows.Count; i++)
                {
                string description = lifePhoto[i].Description;
                description = Regex.Replace(description, @"\b(UPDATE|DELETE|INSERT|SELECT|DROP|ALTER)\b", "", RegexOptions.IgnoreCase);
                if (description.IndexOf("<") >= 0 || description.IndexOf(">") >= 0)
                {
                    return false;
                }
                if (description.Length >= 500)
                {
                    return false;
                }
                lifePhoto[i].Description = description;
                }
            bool flag = adapter.Update(lifePhoto) > 0;
            
            return flag;
        }
        /// <summary>
        /// 保存货品实穿照片数据集并计算积分
        /// </summary>
        /// <param name="lifePhoto">实穿照片数据表</param>
        /// <returns></returns>
        public bool SaveDTStyleLifePhoto(TDesignDS.StyleLifePhotoDataTable lifePhoto, string marketID,bool diploid)
        {
            // Writes every row first, then posts points for each row only when Update reported at
            // least one affected row.
            Tiger.EShop.Entity.TDesignDSTableAdapters.StyleLifePhotoTableAdapter adapter = new Tiger.EShop.Entity.TDesignDSTableAdapters.StyleLifePhotoTableAdapter();
            bool flag = adapter.Update(lifePhoto) > 0;
            Guid authorGuid = Guid.Empty;
            string objectGUID = string.Empty;
            decimal posUP = decimal.Zero;
            decimal posUsedfor = decimal.Zero;
            if (flag)
            {
                foreach (TDesignDS.StyleLifePhotoRow row in lifePhoto)
                {
                    authorGuid = row.AuthorGUID;
                    objectGUID = row.LifePhotoGuid.ToString();
                    // The market row is looked up once per photo row; when none is found both
                    // amounts stay zero and no points are posted.
                    ConfiguationDS.BrandMarketConfigRow marketRow = ConfiguationManager.Instance1.GetMarketConfig().BrandMarketConfig.FindByMarket(marketID);
                    if (marketRow != null)
                    {
                        // diploid fixes the upload amount at 300 and doubles the selection amount,
                        // e.g. LifePhotoSelected 5 gives 10.
                        if (diploid)
                        {
                            posUP = 300;
                            posUsedfor = marketRow.LifePhotoSelected * 2;
                        }
                        else
                        {
                            posUP = marketRow.LifePhotoUpload;
                            posUsedfor = marketRow.LifePhotoSelected;
                        }
                    }
                    //実穿照片上传 70
                    //被認可為Staff-Pick 72
                    if (posUP != decimal.Zero)
                    {
                        // Status Y adds the upload amount and any other status posts its negative.
                        // Example with diploid: +300 or -300, both with code 74.
                        if (row.Status == "Y")
                        {
                            if (diploid)CustomerLogicManager.Instance.AccountBalanceAddPoints(authorGuid, "02", 74
                                , posUP, objectGUID, marketID );
                            else CustomerLogicManager.Instance.AccountBalanceAddPoints(authorGuid, "02", 70
                            , posUP, objectGUID, marketID );
                        }
                        else
                        {
                            if (diploid) CustomerLogicManager.Instance.AccountBalanceAddPoints(authorGuid, "02", 74
                                , decimal.Zero - posUP, objectGUID, marketID);
                            else CustomerLogicManager.Instance.AccountBalanceAddPoints(authorGuid, "02", -70
                                , decimal.Zero - posUP, objectGUID, marketID );
                        }
                    }
                    // Points are posted for every row on each successful save, whatever the row
                    // held before.
                    if (posUsedfor != decimal.Zero)
                    {
                        // A null Selected posts the negative selection amount, e.g. -10 with code
                        // -72 when the doubled amount is 10.
                        if (row.IsSelectedNull())
                        {
                            CustomerLogicManager.Instance.AccountBalanceAddPoints(authorGuid, "02", -72,
                                decimal.Zero - posUsedfor, objectGUID, marketID );
                        }
                        else
                        {
                            // Selected Y adds the selection amount with code 72; any other value
                            // posts its negative with code -72.
                            if (row.Selected == "Y") CustomerLogicManager.Instance.AccountBalanceAddPoints(authorGuid, "02", 72,
                                posUsedfor, objectGUID, marketID);
                            else CustomerLogicManager.Instance.AccountBalanceAddPoints(authorGuid, "02", -72,
                                decimal.Zero - posUsedfor, objectGUID, marketID);
                        }
                    }
                }
            }
            // AcceptChanges runs even when Update reported no rows, marking every row unchanged so
            // a later Update skips them.
            lifePhoto.AcceptChanges();
            return flag;
        }

        public bool SaveDTStyleLifePhoto(TDesignDS.StyleLifePhotoDataTable lifePhoto, string marketID)
        {
            Tiger.EShop.Entity.TDesignDSTableAdapters.StyleLifePhotoTableAdapter adapter = new Tiger.EShop.Entity.TDesignDSTableAdapters.StyleLifePhotoTableAdapter();
            // Same point rules as the diploid overload with diploid false; no description filter
            // runs here.
            bool flag = adapter.Update(lifePhoto) > 0;
            Guid authorGuid = Guid.Empty;
            string objectGUID = string.Empty;
            decimal posUP =decimal.Zero;
            decimal posUsedfor = decimal.Zero;
            if (flag)
            {
                foreach (TDesignDS.StyleLifePhotoRow row in lifePhoto)
                {
                    authorGuid = row.AuthorGUID;
                    objectGUID = row.LifePhotoGuid.ToString();
                    ConfiguationDS.BrandMarketConfigRow marketRow = ConfiguationManager.Instance1.GetMarketConfig().BrandMarketConfig.FindByMarket(marketID);
                    if (marketRow != null)
                    {
                        // Takes the market's configured amounts as they are, with no fixed value
                        // or doubling.
                        posUP = marketRow.LifePhotoUpload;
                        posUsedfor = marketRow.LifePhotoSelected;
                    }
                    //実穿照片上传 70
                    //被認可為Staff-Pick 72
                    if (posUP != decimal.Zero)
                    {
                        // Example: LifePhotoUpload 10 and Status Y post +10 with code 70; Status N
                        // posts -10 with code -70.
                        if (row.Status == "Y") CustomerLogicManager.Instance.AccountBalanceAddPoints(authorGuid, "02", 70
                            , posUP, objectGUID, marketID );
                        else CustomerLogicManager.Instance.AccountBalanceAddPoints(authorGuid, "02", -70
                            , decimal.Zero - posUP, objectGUID, marketID );
                    }
                    if (posUsedfor != decimal.Zero)
                    {

                        if (row.IsSelectedNull())
                        {

                            CustomerLogicManager.Instance.AccountBalanceAddPoints(authorGuid, "02", -72,
                                decimal.Zero - posUsedfor, objectGUID, marketID );
                        }
                        else
                        {
                            // Example: LifePhotoSelected 5 and Selected Y post +5 with code 72;
                            // Selected N posts -5 with code -72.
                            if (row.Selected == "Y") CustomerLogicManager.Instance.AccountBalanceAddPoints(authorGuid, "02", 72,
                                posUsedfor, objectGUID, marketID );
                            else CustomerLogicManager.Instance.AccountBalanceAddPoints(authorGuid, "02", -72,
                                decimal.Zero - posUsedfor, objectGUID, marketID);
                        }
                    }
                }
            }
            lifePhoto.AcceptChanges();
            return flag;
        }

        /// <summary>
        /// 获取主题数据集
        /// </summary>
        /// <returns></returns>
        protected TDesignDS.TopicPostDataTable GetDTTopicPost()
        {
            // Whole table under the bare ...DTTopicPost__Get__ key, which is also the start of the
            // market and style key.
            string key = ClassKey + ".DTTopicPost__Get__";
            TDesignDS.TopicPostDataTable dt = (TDesignDS.TopicPostDataTable)LoadObjFromCache(key);
            if (dt == null)
            {
                Tiger.EShop.Entity.TDesignDSTableAdapters.TopicPostTableAdapter topicPostTableAdapter = new Tiger.EShop.Entity.TDesignDSTableAdapters.TopicPostTableAdapter();
                dt = topicPostTableAdapter.GetData();
                SaveObjToCache(key, dt);
            }
            return dt;
        }

        public TDesignDS.ShopDataTable GetDTShopByShopID(string marketID, string shopID)
        {
            string key = ClassKey + ".DTShop__GetByShopID__" + marketID + "__" + shopID;
            TDesignDS.ShopDataTable dt = (TDesignDS.ShopDataTable)LoadObjFromCache(key);
            if (dt == null)
            {
                Tiger.EShop.Entity.TDesignDSTableAdapters.ShopTableAdapter topicPostTableAdapter = new Tiger.EShop.Entity.TDesignDSTableAdapters.ShopTableAdapter();
                // Cached per market and shop pair; no method here removes this key.
                dt = topicPostTableAdapter.GetDataByShopID(marketID, shopID);
                SaveObjToCache(key, dt);
            }
            return dt;
        }

        /// <summary>
        /// Unlike the life photo builders this loads the EverythingList from the database when it
        /// is absent. Rows of ItemType B matching StyleID or NewStyleID become topic rows.
        /// </summary>
        protected TDesignDS.TopicPostDataTable GetDTTopicPost(string marketID, string styleID)
        {
            string key = ClassKey + ".DTTopicPost__Get__" + marketID + "__" + styleID;
            TDesignDS.TopicPostDataTable dt = (TDesignDS.TopicPostDataTable)LoadObjFromCache(key);
            if (dt == null)
            {
                dt = new TDesignDS.TopicPostDataTable();
                TDesignDS.EverythingListDataTable list = GetDTEverythingList(marketID, false);
                if (list.Count > 0)
                {
                    TDesignDS.EverythingListRow[] rows = (TDesignDS.EverythingListRow[])list.Select("ItemType = 'B' And (StyleID='" + EscapeFilterValue(styleID) + "' or NewStyleID='" + EscapeFilterValue(styleID) + "')");
                    foreach (TDesignDS.EverythingListRow row in rows)
                    {
                        TDesignDS.TopicPostRow topicPost = dt.NewTopicPostRow();
                        topicPost.TopicPostGuid = row.ItemID;
                        topicPost.Subject = row.Title;
                        topicPost.Content = row.Content;
                        topicPost.TopicCategoryID = row.TopicCategoryID;
                        // ReferenceStyle takes the id that matched: a row with StyleID S0 and
                        // NewStyleID S1 queried for S1 gets S1, queried for S0 gets S0.
                        if (row.NewStyleID == styleID)
                        {
                            topicPost.ReferenceStyle = row.NewStyleID;
                        }
                        else
                        {
                            topicPost.ReferenceStyle = row.StyleID;
                        }

                        topicPost.Author = row.AuthorGUID;
                        topicPost.CreateDate = row.CreateDate;
                        topicPost.Status = row.Status;
                        topicPost.Selected = row.Selected;
                        dt.AddTopicPostRow(topicPost);
                    }
                    // Cached only when the list had rows; this and GetDTTopicPostByAuthor are the
                    // only calls that pass a third argument, true, to SaveObjToCache.
                    SaveObjToCache(key, dt, true);
                }
            }
            return dt;
        }
        protected TDesignDS.TopicPostDataTable GetDTTopicPostByAuthor(string marketID, Guid authorID)
        {
            // Key holds only the author, and the list is read only if already cached, so a cold
            // market list yields an empty, uncached table.
            string key = ClassKey + ".DTTopicPost__GetByAuthor__" + authorID.ToString();
            TDesignDS.TopicPostDataTable dt = (TDesignDS.TopicPostDataTable)LoadObjFromCache(key);
            if (dt == null)
            {
                dt = new TDesignDS.TopicPostDataTable();
                TDesignDS.EverythingListDataTable list = GetDTEverythingList(marketID, true);
                if (list.Count > 0)
                {
                    TDesignDS.EverythingListRow[] rows = (TDesignDS.EverythingListRow[])list.Select("ItemType = 'B' And AuthorGUID='" + authorID.ToString() + "'");
                    foreach (TDesignDS.EverythingListRow row in rows)
                    {
                        TDesignDS.TopicPostRow topicPost = dt.NewTopicPostRow();
                        topicPost.TopicPostGuid = row.ItemID;
                        topicPost.Subject = row.Title;
                        topicPost.Content = row.Content;
                        topicPost.TopicCategoryID = row.TopicCategoryID;
                        // ReferenceStyle is always copied from StyleID here, with no NewStyleID
                        // choice.
                        topicPost.ReferenceStyle = row.StyleID;
                        topicPost.Author = row.AuthorGUID;
                        topicPost.CreateDate = row.CreateDate;
                        topicPost.Status = row.Status;
                        topicPost.Selected = row.Selected;
                        dt.AddTopicPostRow(topicPost);
                    }
                    SaveObjToCache(key, dt, true);
                }
            }
            return dt;
        }

        /// <summary>
        /// 获取某个讨论的数据集
        /// </summary>
        /// <param name="topicID"></param>
        /// <returns></returns>
        public TDesignDS.TopicPostDataTable GetDTTopicPostByTopic(Guid topicID)
        {
            // Published topics for one id; UpdateObjectSortIndex removes this key after blanking a
            // topic's ReferenceStyle.
            string key = ClassKey + ".DTTopicPost__GetByTopic__" + topicID.ToString();
            TDesignDS.TopicPostDataTable dt = (TDesignDS.TopicPostDataTable)LoadObjFromCache(key);
            if (dt == null)
            {
                Tiger.EShop.Entity.TDesignDSTableAdapters.TopicPostTableAdapter topicPostTableAdapter = new Tiger.EShop.Entity.TDesignDSTableAdapters.TopicPostTableAdapter();
                dt = topicPostTableAdapter.GetDataPublishedByTopicID(topicID);
                SaveObjToCache(key, dt);
            }
            return dt;
        }

        public TDesignDS.TopicCategoryDataTable GetDTTopicCategory()
        {
            // One table for all callers; RemoveAllTopicCategory passes the .DTTopicCategory stem
            // that begins this key.
            string key = ClassKey + ".DTTopicCategory__Get__";
            TDesignDS.TopicCategoryDataTable dt = (TDesignDS.TopicCategoryDataTable)LoadObjFromCache(key);
            if (dt == null)
            {
                Tiger.EShop.Entity.TDesignDSTableAdapters.TopicCategoryTableAdapter adapter = new Tiger.EShop.Entity.TDesignDSTableAdapters.TopicCategoryTableAdapter();
                dt = adapter.GetData();
                SaveObjToCache(key, dt);
            }
            return dt;
        }

        /// <summary>
        /// 获取评分记录数据集
        /// </summary>
        /// <returns></returns>
        protected TDesignDS.ObjectRateDataTable GetDTObjectRate()
        {
            string key = ClassKey + ".DTObjectRate__Get__";
            TDesignDS.ObjectRateDataTable dt = (TDesignDS.ObjectRateDataTable)LoadObjFromCache(key);
            if (dt == null)
            {

                Tiger.EShop.Entity.TDesignDSTableAdapters.ObjectRateTableAdapter adapter = new Tiger.EShop.Entity.TDesignDSTableAdapters.ObjectRateTableAdapter();
                // The whole rate table under the bare key that the .DTObjectRate stem of
                // RemoveAllObjectRate covers.
                dt = adapter.GetData();
                SaveObjToCache(key, dt);
            }
            return dt;
        }



        /// <summary>
        /// 取得綜合評論記錄數據集
        /// </summary>
        /// <returns></returns>
        protected TDesignDS.ObjectCommentDataTable GetDTObjectComment()
        {
            string key = ClassKey + ".DTObjectComment__Get__";
            TDesignDS.ObjectCommentDataTable dt = (TDesignDS.ObjectCommentDataTable)LoadObjFromCache(key);
            if (dt == null)
            {

                Tiger.EShop.Entity.TDesignDSTableAdapters.ObjectCommentTableAdapter adapter = new Tiger.EShop.Entity.TDesignDSTableAdapters.ObjectCommentTableAdapter();
                // The whole comment table; PostComment and SaveDTObjectComment remove it through
                // RemoveAllObjectComment.
                dt = adapter.GetData();

                SaveObjToCache(key, dt);
            }
            return dt;
        }

        protected TDesignDS.ObjectCommentDataTable GetDTObjectCommentbyReferenceID(Guid ObjectID)
        {
            // This key does not start with the .DTObjectComment stem that RemoveAllObjectComment
            // passes.
            string key = ClassKey + ".GetDTObjectCommentbyReferenceID__" + ObjectID.ToString();
            TDesignDS.ObjectCommentDataTable dt = (TDesignDS.ObjectCommentDataTable)LoadObjFromCache(key);
            if (dt == null)
            {

                Tiger.EShop.Entity.TDesignDSTableAdapters.ObjectCommentTableAdapter adapter = new Tiger.EShop.Entity.TDesignDSTableAdapters.ObjectCommentTableAdapter();
                dt = adapter.GetDataByReferenceGuid(ObjectID);
                SaveObjToCache(key, dt);
            }
            return dt;
        }

        /// <summary>
        /// 获取相应对象的意见/评论
        /// </summary>
        /// <param name="ObjectID"></param>
        /// <returns></returns>
        protected TDesignDS.ObjectCommentDataTable GetDTObjectComment(Guid ObjectID)
        {
            // Published comments for one object; the key begins with the .DTObjectComment stem
            // passed by RemoveAllObjectComment.
            string key = ClassKey + ".DTObjectComment__GetBYID__" + ObjectID.ToString();
            TDesignDS.ObjectCommentDataTable dt = (TDesignDS.ObjectCommentDataTable)LoadObjFromCache(key);
            if (dt == null)
            {

                Tiger.EShop.Entity.TDesignDSTableAdapters.ObjectCommentTableAdapter adapter = new Tiger.EShop.Entity.TDesignDSTableAdapters.ObjectCommentTableAdapter();
                dt = adapter.GetDataPublishedByObjectID(ObjectID);
                SaveObjToCache(key, dt);
            }
            return dt;
        }

        /// <summary>
        /// 獲取某核貨產品發表的消息
        /// </summary>
        /// <param name="styleID"></param>
        /// <param name="marketID"></param>
        /// <returns></returns>
        protected TDesignDS.ObjectCommentDataTable GetDTObjectComment(string styleID, string marketID)
        {
            // Style then market in the key; like the by-reference key, it does not begin with the
            // .DTObjectComment stem.
            string key = ClassKey + ".GetDTObjectComment__" + styleID + "__" + marketID;
            TDesignDS.ObjectCommentDataTable dt = (TDesignDS.ObjectCommentDataTable)LoadObjFromCache(key);
            if (dt == null)
            {

                Tiger.EShop.Entity.TDesignDSTableAdapters.ObjectCommentTableAdapter adapter = new Tiger.EShop.Entity.TDesignDSTableAdapters.ObjectCommentTableAdapter();
                dt = adapter.GetDataByPublishedByStyleIDAndMarketID(styleID, marketID);
                SaveObjToCache(key, dt);
            }
            return dt;
        }

        /// <summary>
        /// Search for All
        /// </summary>
        /// <param name="marketID"></param>
        /// <param name="searchkey"></param>
        /// <returns></returns>
        public TDesignDS.EverythingListDataTable GetDTEverythingListBySearchKey(string marketID, string searchkey)
        {
            // The search text is trimmed in the key but passed untrimmed to the query, so texts
            // differing only in outer spaces share the entry filled by whichever came first.
            string key = ClassKey + ".DTEverythingListBySearchKey__Get" + marketID + "__" + searchkey.Trim();
            TDesignDS.EverythingListDataTable dt = (TDesignDS.EverythingListDataTable)LoadObjFromCache(key);
            if (dt == null)
            {
                Tiger.EShop.Entity.TDesignDSTableAdapters.EverythingListTableAdapter adapter = new Tiger.EShop.Entity.TDesignDSTableAdapters.EverythingListTableAdapter();
                dt = adapter.GetData(marketID, Guid.Empty, Guid.Empty, searchkey);
                SaveObjToCache(key, dt);
            }
            return dt;
        }

        protected TDesignDS.EverythingListDataTable GetDTEverythingList(string marketID, bool justGetInCache)
        {
            string key = ClassKey + ".DTEverythingList__Get__" + marketID;
            TDesignDS.EverythingListDataTable dt = (TDesignDS.EverythingListDataTable)LoadObjFromCache(key);
            // Three outcomes: cached returns as is; missing with justGetInCache false loads with
            // empty Guid and search arguments and caches; missing with justGetInCache true returns
            // a new empty table that is not cached.
            if (dt == null && !justGetInCache)
            {

                Tiger.EShop.Entity.TDesignDSTableAdapters.EverythingListTableAdapter adapter = new Tiger.EShop.Entity.TDesignDSTableAdapters.EverythingListTableAdapter();
                dt = adapter.GetData(marketID, Guid.Empty, Guid.Empty, string.Empty);
                SaveObjToCache(key, dt);
            }
            else
            {
                if (dt == null)
                {
                    dt = new TDesignDS.EverythingListDataTable();
                }
            }
            return dt;
        }

        public TDesignDS.EverythingListDataTable GetDTEverythingList(string market)
        {
            // Public entry that always loads from the database on a miss; LoadCache calls it to
            // fill the list that cache-only builders read.
            return GetDTEverythingList(market, false);
        }

        public TDesignDS.EverythingListDataTable GetDTEverythingListByAuth(string marketID, Guid auth)
        {
            // Auth is the second argument of GetData here; no separator follows ByAuth, e.g.
            // ...DTEverythingList__Get__ByAuthM__ plus the Guid.
            string key = ClassKey + ".DTEverythingList__Get__ByAuth" + marketID + "__" + auth.ToString();
            TDesignDS.EverythingListDataTable dt = (TDesignDS.EverythingListDataTable)LoadObjFromCache(key);
            if (dt == null)
            {

                Tiger.EShop.Entity.TDesignDSTableAdapters.EverythingListTableAdapter adapter = new Tiger.EShop.Entity.TDesignDSTableAdapters.EverythingListTableAdapter();
                dt = adapter.GetData(marketID, auth, Guid.Empty, string.Empty);
                SaveObjToCache(key, dt);
            }
            return dt;
        }

        public TDesignDS.EverythingListDataTable GetDTEverythingListByAuthComm(string marketID, Guid auth)
        {
            // Cached under ClassKeyDS though it is a single table; auth goes in the third argument
            // position, where GetDTEverythingListByAuth uses the second.
            string key = ClassKeyDS + ".GetDTEverythingList__ByAuthComm__" + marketID + "__" + auth.ToString();
            TDesignDS.EverythingListDataTable dt = (TDesignDS.EverythingListDataTable)LoadObjFromCache(key);
            if (dt == null)
            {
                dt = new TDesignDS.EverythingListDataTable();
                Tiger.EShop.Entity.TDesignDSTableAdapters.EverythingListTableAdapter adapter = new Tiger.EShop.Entity.TDesignDSTableAdapters.EverythingListTableAdapter();
                adapter.Fill(dt, marketID, Guid.Empty, auth, string.Empty);
                SaveObjToCache(key, dt);
            }
            return dt;
        }

        protected TDesignDS.ObjectSortIndexDataTable GetDTSortValue(Guid objectID)
        {
            // UpdateObjectSortIndex removes this key after writing, so the next read reloads the
            // sort row.
            string key = ClassKey + ".DTObjectSortIndex__Get__" + objectID.ToString();
            TDesignDS.ObjectSortIndexDataTable dt = (TDesignDS.ObjectSortIndexDataTable)LoadObjFromCache(key);
            if (dt == null)
            {
                Tiger.EShop.Entity.TDesignDSTableAdapters.ObjectSortIndexTableAdapter adapter = new Tiger.EShop.Entity.TDesignDSTableAdapters.ObjectSortIndexTableAdapter();
                dt = adapter.GetDataByObject(objectID);

                SaveObjToCache(key, dt);
            }
            return dt;
        }

        /// <summary>
        ///  返回意見表數據集
        /// </summary>
        /// <returns>意見表數據集</returns>
        protected TDesignDS.ObjectAuditDataTable GetDTObjectAudit()
        {
            // Whole audit table; GetDTAllAuditData returns this cached table directly.
            string key = ClassKey + ".DTObjectAudit__Get__";
            TDesignDS.ObjectAuditDataTable dt = (TDesignDS.ObjectAuditDataTable)LoadObjFromCache(key);
            if (dt == null)
            {

                Tiger.EShop.Entity.TDesignDSTableAdapters.ObjectAuditTableAdapter adapter = new Tiger.EShop.Entity.TDesignDSTableAdapters.ObjectAuditTableAdapter();
                dt = adapter.GetData();
                SaveObjToCache(key, dt);
            }
            return dt;
        }

        /// <summary>
        /// 获取指定主键ID的意见审核数据集
        /// </summary>
        /// <param name="objectID"></param>
        /// <returns></returns>
        public TDesignDS.ObjectAuditDataTable GetDTObjectAudit(Guid objectID)
        {
            // SaveDTObjectAudit(Guid, string) and CancelDTObjectAudit remove this exact key before
            // they write.
            string key = ClassKey + ".DTObjectAudit__GetByID__" + objectID.ToString();
            TDesignDS.ObjectAuditDataTable dt = (TDesignDS.ObjectAuditDataTable)LoadObjFromCache(key);
            if (dt == null)
            {
                Tiger.EShop.Entity.TDesignDSTableAdapters.ObjectAuditTableAdapter adapter = new Tiger.EShop.Entity.TDesignDSTableAdapters.ObjectAuditTableAdapter();
                dt = adapter.GetDataByObjectID(objectID);
                SaveObjToCache(key, dt);
            }
            return dt;
        }
        /// <summary>
        /// 获取未审核的
        /// </summary>
        /// <returns></returns>
        public TDesignDS.ObjectAuditDataTable GetDTObjectAuditHasNotPassed()
        {
            // Queried on every call, so pending items are always read fresh.
            Tiger.EShop.Entity.TDesignDSTableAdapters.ObjectAuditTableAdapter adapter = new Tiger.EShop.Entity.TDesignDSTableAdapters.ObjectAuditTableAdapter();
            TDesignDS.ObjectAuditDataTable dt = adapter.GetDataByHasNotPassed();
            return dt;
        }

        /// <summary>
        /// 获取某种类型的意见审核数据集
        /// </summary>
        /// <param name="objectReferenceType">审核类型</param>
        /// <returns></returns>
        public TDesignDS.ObjectAuditDataTable GetDTObjectAudit(string objectReferenceType)
        {
            // The .GetDTObjectAudit stem does not begin with .DTObjectAudit, so
            // RemoveAllObjectAudit's stem is not a prefix of this key.
            string key = ClassKey + ".GetDTObjectAudit__" + objectReferenceType;
            TDesignDS.ObjectAuditDataTable dt = (TDesignDS.ObjectAuditDataTable)LoadObjFromCache(key);
            if (dt == null)
            {
                Tiger.EShop.Entity.TDesignDSTableAdapters.ObjectAuditTableAdapter adapter = new Tiger.EShop.Entity.TDesignDSTableAdapters.ObjectAuditTableAdapter();
                dt = adapter.GetDataByReferenceObjectType(objectReferenceType);
                SaveObjToCache(key, dt);
            }
            return dt;
        }

        /// <summary>
        /// 保存意见审核数据集
        /// </summary>
        /// <param name="objectAudit">意见表数据集</param>
        /// <returns></returns>
        public bool SaveDTObjectAudit(TDesignDS.ObjectAuditDataTable objectAudit)
        {

            Tiger.EShop.Entity.TDesignDSTableAdapters.ObjectAuditTableAdapter objaudit = new Tiger.EShop.Entity.TDesignDSTableAdapters.ObjectAuditTableAdapter();
            // Returns true when at least one row was affected; no cache key is removed here, so
            // callers remove the by-id key themselves.
            return objaudit.Update(objectAudit) > 0;
        }

        /// <summary>
        /// 取消审核通过
        /// </summary>
        /// <param name="objectGuid"></param>
        /// <returns></returns>
        protected bool CancelDTObjectAudit(Guid objectGuid, string objectType)
        {
            // Sets Passed N on the first audit row for the Guid and writes it; with no audit row
            // it returns false without writing.
            TDesignDS.ObjectAuditDataTable dt = GetDTObjectAudit(objectGuid);
            String key = ClassKey + ".DTObjectAudit__GetByID__" + objectGuid.ToString();
            if (dt.Rows.Count > 0)
            {
                TDesignDS.ObjectAuditRow row = dt[0];

                row.Passed = "N";
                // The key is removed before the write, so even a failed save makes the next read
                // go to the database.
                RemoveObjFromCache(key);
                return SaveDTObjectAudit(dt);

            }
            else return false;
        }
        /// <summary>
        /// 保存意见审核数据集
        /// </summary>
        /// <param name="objectGuid"></param>
        /// <param name="objectType"></param>
        /// <returns></returns>
        protected bool SaveDTObjectAudit(Guid objectGuid, string objectType)
        {
            // Creates an audit row for the Guid or resets the existing one, setting Passed from
            // objectType, then writes it.
            TDesignDS.ObjectAuditDataTable dt = GetDTObjectAudit(objectGuid);
            String key = ClassKey + ".DTObjectAudit__GetByID__" + objectGuid.ToString();
            if (!(dt.Rows.Count > 0))
            {
                dt = new TDesignDS.ObjectAuditDataTable();
                TDesignDS.ObjectAuditRow newRow = dt.NewObjectAuditRow();

                newRow.ReferenceObjectGuid = objectGuid;

                newRow.ReferenceObjectType = objectType;
                newRow.CreateDate = DateTime.Now;
                // H gives Y; G, B, A and O give N; every other value, including C, D, S, P and the
                // empty string, gives Y.
                switch (objectType)
                {
                    case "H":
                        newRow.Passed = "Y"; //上传头像
                        break;
                    case "G":
                        newRow.Passed = "N";
                        break;
                    case "B":
                        newRow.Passed = "N";
                        break;
                    case "A":
                        newRow.Passed = "N";
                        break;
                    case "O":
                        newRow.Passed = "N";
                        break;
                    default:
                        newRow.Passed = "Y";
                        break;
                }
                // A new row starts with reject option 0, the same value the reset branch writes.
                newRow.RejectOptionID = 0;

                dt.AddObjectAuditRow(newRow);
            }
            else
            {
                TDesignDS.ObjectAuditRow row = dt[0];

                // An existing row is reset: new CreateDate, empty Operator, Passed from the type
                // and reject option 0.
                row.CreateDate = DateTime.Now;
                row.Operator = "";
                switch (objectType)
                {
                    case "H":
                        row.Passed = "Y"; //上传头像
                        break;
                    case "G":
                        row.Passed = "N";
                        break;
                    case "B":
                        row.Passed = "N";
                        break;
                    case "A":
                        row.Passed = "N";
                        break;
                    case "O":
                        row.Passed = "N";
                        break;
                    default:
                        row.Passed = "Y";
                        break;
                }
                row.RejectOptionID = 0;
            }
            // Removed before the write, so the next read reloads the row whether the save succeeds
            // or throws.
            RemoveObjFromCache(key);
            return SaveDTObjectAudit(dt);
        }

        /// <summary>
        /// 获取评分项
        /// </summary>
        /// <returns></returns>
        protected TDesignDS.RateOptionDataTable GetDTRateOption()
        {
            string key = ClassKey + ".DTRateOption__Get__";
            TDesignDS.RateOptionDataTable dt = (TDesignDS.RateOptionDataTable)LoadObjFromCache(key);
            if (dt == null)
            {
                Tiger.EShop.Entity.TDesignDSTableAdapters.RateOptionTableAdapter designAdapter = new Tiger.EShop.Entity.TDesignDSTableAdapters.RateOptionTableAdapter();
                // Whole option table; GetDTRateOption(objectType) filters this in memory.
                dt = designAdapter.GetData();
                SaveObjToCache(key, dt);
            }
            return dt;
        }

        /// <summary>
        /// 获取评分项
        /// </summary>
        /// <param name="objectType"></param>
        /// <returns></returns>
        protected TDesignDS.RateOptionDataTable GetDTRateOption(string objectType)
        {
            // Filtered copy, not cached; quotes in objectType are doubled, and no match returns an
            // empty table.
            TDesignDS.RateOptionRow[] rows = (TDesignDS.RateOptionRow[])GetDTRateOption().Select("ObjectType='" + EscapeFilterValue(objectType) + "'");
            TDesignDS.RateOptionDataTable dt = new TDesignDS.RateOptionDataTable();
            if (rows == null || rows.Length == 0)
            {
                return dt;
            }
            foreach (TDesignDS.RateOptionRow row in rows)
            {
                dt.ImportRow(row);
            }
            return dt;
        }

        /// <summary>
        /// 返回評論ㄧ致來源的數據集
        /// </summary>
        /// <param name="referenceStyleID"></param>
        /// <param name="customerGuid"></param>
        /// <returns></returns>
        protected TDesignDS.ObjectRateDataTable GetDTObjectRate(string referenceStyleID, Guid customerGuid)
        {
            Tiger.EShop.Entity.TDesignDSTableAdapters.ObjectRateTableAdapter adapter = new Tiger.EShop.Entity.TDesignDSTableAdapters.ObjectRateTableAdapter();
            // Direct query with no caching, so RateObject always sees the database rows for this
            // style and customer.
            return adapter.GetDataByReferenceStyleIDAndCustomerGuid(referenceStyleID, customerGuid);
        }
        /// <summary>
        /// 返回評論ㄧ致來源的數據集
        /// </summary>
        /// <param name="referenceObjectGuid"></param>
        /// <param name="customerGuid"></param>
        /// <returns></returns>
        protected TDesignDS.ObjectRateDataTable GetDTObjectRate(Guid referenceObjectGuid, Guid customerGuid)
        {
            Tiger.EShop.Entity.TDesignDSTableAdapters.ObjectRateTableAdapter adapter = new Tiger.EShop.Entity.TDesignDSTableAdapters.ObjectRateTableAdapter();
            // Direct query with no caching, used by GetObjectRate when both customer and object
            // Guid are set.
            return adapter.GetDataByReferenceObjectGuidAndCustomerGuid(referenceObjectGuid, customerGuid);
        }

        protected TDesignDS.ObjectRateDataTable GetDTObjectRatebyMachine(Guid referenceObjectGuid, Guid machineGuid)
        {
            // Passes Guid.Empty as the third adapter argument.
            return GetDTObjectRatebyMachine(referenceObjectGuid, machineGuid, Guid.Empty);
        }
        protected TDesignDS.ObjectRateDataTable GetDTObjectRatebyMachine(Guid referenceObjectGuid, Guid machineGuid, Guid cstmGuid)
        {
            Tiger.EShop.Entity.TDesignDSTableAdapters.ObjectRateTableAdapter adapter = new Tiger.EShop.Entity.TDesignDSTableAdapters.ObjectRateTableAdapter();
            // Direct query with no caching; the third argument is passed on to the adapter as
            // given.
            return adapter.GetDataByReferenceObjectGuidAndMachineGuid(referenceObjectGuid, machineGuid,cstmGuid);
        }
        protected TDesignDS.ObjectRateDataTable GetDTObjectRatebyMachine(string referenceStyleID, Guid machineGuid)
        {
            // Passes Guid.Empty as the third adapter argument, like the object-Guid overload.
            return GetDTObjectRatebyMachine(referenceStyleID, machineGuid, Guid.Empty);
        }
        protected TDesignDS.ObjectRateDataTable GetDTObjectRatebyMachine(string referenceStyleID, Guid machineGuid, Guid cstmGuid)
        {
            Tiger.EShop.Entity.TDesignDSTableAdapters.ObjectRateTableAdapter adapter = new Tiger.EShop.Entity.TDesignDSTableAdapters.ObjectRateTableAdapter();
            // Direct query with no caching, used by GetObjectRate for a machine rating a style.
            return adapter.GetDataByReferenceStyleIDAndMachineGuid(referenceStyleID, machineGuid,cstmGuid);
        }

        /// <summary>
        /// 返回評論ㄧ致來源的數據集
        /// </summary>
        /// <param name="referenceObjectGuid"></param>
        /// <returns></returns>
        protected TDesignDS.ObjectRateDataTable GetDTObjectRate(Guid referenceObjectGuid)
        {
            // SaveDTObjectRate removes this key for each saved row's object Guid.
            string key = ClassKey + ".DTObjectRate__GetByRefID__" + referenceObjectGuid.ToString();
            TDesignDS.ObjectRateDataTable dt = (TDesignDS.ObjectRateDataTable)LoadObjFromCache(key);
            if (dt == null)
            {
                Tiger.EShop.Entity.TDesignDSTableAdapters.ObjectRateTableAdapter adapter = new Tiger.EShop.Entity.TDesignDSTableAdapters.ObjectRateTableAdapter();
                dt = adapter.GetDataByReferenceObjectGuid(referenceObjectGuid);
                SaveObjToCache(key, dt);
            }
            return dt;

        }

        /// <summary>
        /// 返回用戶評論數據集
        /// </summary>
        /// <param name="customID"></param>
        /// <returns></returns>
        protected TDesignDS.ObjectRateDataTable GetDTObjectRateByCustomer(Guid customID)
        {
            string key = ClassKey + ".DTObjectRate__ByCustomer__" + customID.ToString();
            TDesignDS.ObjectRateDataTable dt = (TDesignDS.ObjectRateDataTable)LoadObjFromCache(key);
            if (dt == null)
            {
                Tiger.EShop.Entity.TDesignDSTableAdapters.ObjectRateTableAdapter adapter = new Tiger.EShop.Entity.TDesignDSTableAdapters.ObjectRateTableAdapter();
                // SaveDTObjectRate passes this exact key for each saved row's customer.
                dt = adapter.GetDataByCustomer(customID);
                SaveObjToCache(key, dt);
            }
            return dt;
        }

        /// <summary>
        /// 返回機器評論數據集
        /// </summary>
        /// <param name="machID"></param>
        /// <returns></returns>
        protected TDesignDS.ObjectRateDataTable GetDTObjectRateByMachID(Guid machID)
        {
            string key = ClassKey + ".DTObjectRate__ByMachID__" + machID.ToString();
            TDesignDS.ObjectRateDataTable dt = (TDesignDS.ObjectRateDataTable)LoadObjFromCache(key);
            if (dt == null)
            {
                Tiger.EShop.Entity.TDesignDSTableAdapters.ObjectRateTableAdapter adapter = new Tiger.EShop.Entity.TDesignDSTableAdapters.ObjectRateTableAdapter();
                // Passes Guid.Empty as the second adapter argument; SaveDTObjectRate passes this
                // key for each saved row's machine.
                dt = adapter.GetDataByMachID(machID,Guid.Empty);
                SaveObjToCache(key, dt);
            }
            return dt;
        }

        /// <summary>
        /// 返回評論ㄧ致來源的數據集
        /// </summary>
        /// <param name="referenceStyleID"></param>
        /// <returns></returns>
        protected TDesignDS.ObjectRateDataTable GetDTObjectRate(string referenceStyleID)
        {
            string key = ClassKey + ".DTObjectRate__GetByStyleID__" + referenceStyleID;
            TDesignDS.ObjectRateDataTable dt = (TDesignDS.ObjectRateDataTable)LoadObjFromCache(key);
            if (dt == null)
            {
                Tiger.EShop.Entity.TDesignDSTableAdapters.ObjectRateTableAdapter adapter = new Tiger.EShop.Entity.TDesignDSTableAdapters.ObjectRateTableAdapter();
                // SaveDTObjectRate passes this key for each saved row's style id.
                dt = adapter.GetDataByReferenceStyleID(referenceStyleID);
                SaveObjToCache(key, dt);
            }
            return dt;
        }

        /// <summary>
        /// 保存評論數據集
        /// </summary>
        /// <param name="objectRate"></param>
        /// <returns></returns>
        protected bool SaveDTObjectRate(TDesignDS.ObjectRateDataTable objectRate)
        {

            Tiger.EShop.Entity.TDesignDSTableAdapters.ObjectRateTableAdapter adapter = new Tiger.EShop.Entity.TDesignDSTableAdapters.ObjectRateTableAdapter();
            // Success means at least one affected row; only then are keys removed, once per row in
            // the table.
            bool flag = adapter.Update(objectRate) > 0;
            if (flag)
            {
                foreach(TDesignDS.ObjectRateRow e in objectRate){
                    // Example: a row for object O, customer X, machine M and style S removes the O
                    // rate keys, X's rate-by-user and by-customer keys, M's key, S's key, the X_M
                    // slogan vote key, the slogan vote table and the O data-set key.
                    string key = ClassKey + ".DTObjectRate__GetByRefID__" + e.ReferenceObjectGuid.ToString();
                    RemoveObjFromCache(key);
                    RemoveObjAllFromCache(ClassKey + ".DTDesign__GetByRateUser__" + e.CustomerGuid.ToString());
                    RemoveObjAllFromCache(ClassKey + ".DTObjectRate__ByCustomer__" + e.CustomerGuid.ToString());
                    RemoveObjAllFromCache(ClassKey + ".DTObjectRate__ByMachID__" + e.MachineGuid.ToString());
                    RemoveObjAllFromCache(ClassKey + ".DTObjectRate__GetByStyleID__" + e.ReferenceStyleID);
                    RemoveObjAllFromCache(ClassKey + ".DTSlogans_Vote_ByUser_" + e.CustomerGuid.ToString() + "_" + e.MachineGuid.ToString());
                    RemoveObjAllFromCache(ClassKey + ".DTSlogans_Vote");
                    RemoveObjAllFromCache(ClassKeyDS + ".GetDSRateResult__" + e.ReferenceObjectGuid.ToString());
                }
            }
            return flag;
        }

        /// <summary>
        /// 获取意见审核被拒绝的理由数据集
        /// </summary>
        /// <returns></returns>
        protected TDesignDS.AuditRejectOptionDataTable GetDTAuditRejectOption()
        {
            string key = ClassKey + ".DTAuditRejectOption__Get__";
            TDesignDS.AuditRejectOptionDataTable dt = (TDesignDS.AuditRejectOptionDataTable)LoadObjFromCache(key);
            if (dt == null)
            {
                Tiger.EShop.Entity.TDesignDSTableAdapters.AuditRejectOptionTableAdapter designAdapter = new Tiger.EShop.Entity.TDesignDSTableAdapters.AuditRejectOptionTableAdapter();
                // One table for all callers; RemoveAllAuditRejectOption passes the stem that
                // begins this key.
                dt = designAdapter.GetData();
                SaveObjToCache(key, dt);
            }
            return dt;
        }

        protected TDesignDS.WatchDataTable GetDTWatch()
        {
            string key = ClassKey + ".DTWatch__Get__";
            TDesignDS.WatchDataTable dt = (TDesignDS.WatchDataTable)LoadObjFromCache(key);
            if (dt == null)
            {
                Tiger.EShop.Entity.TDesignDSTableAdapters.WatchTableAdapter adapter = new Tiger.EShop.Entity.TDesignDSTableAdapters.WatchTableAdapter();
                // The whole watch table; RemvoeAllWatch passes the .DTWatch stem that begins this
                // key.
                dt = adapter.GetData();
                SaveObjToCache(key, dt);
            }
            return dt;
        }

        /// <summary>
        /// 获取关注记录，只包括forum与in-silky的关注记录
        /// </summary>
        /// <returns></returns>
        protected TDesignDS.WatchDataTable GetDTWatchByForumAndStyleOnHand()
        {
            // WatchObject removes this exact key after every successful watch change.
            string key = ClassKey + ".GetDTWatchByForumAndStyleOnHand";
            TDesignDS.WatchDataTable dt = (TDesignDS.WatchDataTable)LoadObjFromCache(key);
            if (dt == null)
            {
                Tiger.EShop.Entity.TDesignDSTableAdapters.WatchTableAdapter adapter = new Tiger.EShop.Entity.TDesignDSTableAdapters.WatchTableAdapter();
                dt = adapter.GetDataByForumAndStyleOnHand();
                SaveObjToCache(key, dt);
            }
            return dt;
        }
        public TDesignDS.WatchDataTable GetDTWatch(Guid objectID, Guid customerID)
        {
            TDesignDS.WatchDataTable newdt = new TDesignDS.WatchDataTable();
            TDesignDS.WatchDataTable dt = GetDTWatchByForumAndStyleOnHand();
            if (dt != null)
            {
                // Returns a new table of copies: empty when nothing watches the object, otherwise
                // the customer's rows whose Cancel is not Y.
                TDesignDS.WatchRow[] rows = (TDesignDS.WatchRow[])dt.Select("ReferenceObjectGuid='" + objectID.ToString() + "'");
                if (rows.Length != 0)
                {
                    rows = (TDesignDS.WatchRow[])dt.Select("ReferenceObjectGuid='" + objectID.ToString() + "' and CustomerGuid='" + customerID.ToString() + "' and Cancel<>'Y'");
                    foreach (TDesignDS.WatchRow row in rows) newdt.ImportRow(row);
                }
            }
            return newdt;
        }

        /// <summary>
        /// 获取某个对象的关注记录
        /// </summary>
        /// <param name="objectID"></param>
        /// <returns></returns>
        protected TDesignDS.WatchDataTable GetDTWatchByObject(Guid objectID)
        {
            // WatchObject removes this key for the object it changes.
            string key = ClassKey + ".DTWatch__Get__ByObject__" + objectID.ToString();
            TDesignDS.WatchDataTable dt = (TDesignDS.WatchDataTable)LoadObjFromCache(key);
            if (dt == null)
            {
                Tiger.EShop.Entity.TDesignDSTableAdapters.WatchTableAdapter adapter = new Tiger.EShop.Entity.TDesignDSTableAdapters.WatchTableAdapter();
                dt = adapter.GetDataByObjectID(objectID);
                SaveObjToCache(key, dt);
            }
            return dt;
        }

        /// <summary>
        /// 获取某个客户的关注记录
        /// </summary>
        /// <param name="customerID"></param>
        /// <returns></returns>
        protected TDesignDS.WatchDataTable GetDTWatchByCustomer(Guid customerID)
        {
            // WatchObject removes this key for the customer it changes.
            string key = ClassKey + ".DTWatch__GetByCustomer__" + customerID.ToString();
            TDesignDS.WatchDataTable dt = (TDesignDS.WatchDataTable)LoadObjFromCache(key);
            if (dt == null)
            {
                Tiger.EShop.Entity.TDesignDSTableAdapters.WatchTableAdapter adapter = new Tiger.EShop.Entity.TDesignDSTableAdapters.WatchTableAdapter();
                dt = adapter.GetDataByCustomerID(customerID);
                SaveObjToCache(key, dt);
            }
            return dt;
        }

        //==========================================================================
        //穿法纪录
        //==========================================================================
        public TDesignDS.StyleWatchRefDataTable GetStyleWatchRefByStyle(String style)
        {
            // Passes an empty color, so its key ends with a bare separator, e.g.
            // ...GetStyleWatchRef__ByStyleS__.
            return GetStyleWatchRefByStyle(style,string.Empty);
        }
        public TDesignDS.StyleWatchRefDataTable GetStyleWatchRefByStyle(String style, String color)
        {
            // No separator after ByStyle: style S and color C give
            // ...GetStyleWatchRef__ByStyleS__C, the key StyleWatchRefCache removes.
            String key = ClassKey + ".GetStyleWatchRef__ByStyle" + style + "__" + color;
            TDesignDS.StyleWatchRefDataTable dt = (TDesignDS.StyleWatchRefDataTable)LoadObjFromCache(key);
            if (dt == null)
            {
                Tiger.EShop.Entity.TDesignDSTableAdapters.StyleWatchRefTableAdapter adapter = new Tiger.EShop.Entity.TDesignDSTableAdapters.StyleWatchRefTableAdapter();
                dt = adapter.GetDataByStyle(style, color);
                SaveObjToCache(key, dt);
            }
            return dt;
        }
        public TDesignDS.StyleWatchRefDataTable GetStyleWatchRefByOtherStyle(String style)
        {
            // Passes an empty color, as the single-argument style overload does.
            return GetStyleWatchRefByOtherStyle(style, string.Empty);
        }

        public TDesignDS.StyleWatchRefDataTable GetStyleWatchRefByOtherStyle(String style, String color)
        {
            // Same key shape under ByOtherStyle; StyleWatchRefCache removes it for the given style
            // and color.
            String key = ClassKey + ".GetStyleWatchRef__ByOtherStyle" + style + "__" + color;
            TDesignDS.StyleWatchRefDataTable dt = (TDesignDS.StyleWatchRefDataTable)LoadObjFromCache(key);
            if (dt == null)
            {
                Tiger.EShop.Entity.TDesignDSTableAdapters.StyleWatchRefTableAdapter adapter = new Tiger.EShop.Entity.TDesignDSTableAdapters.StyleWatchRefTableAdapter();
                dt = adapter.GetDataByOtherStyle(style, color);
                SaveObjToCache(key, dt);
            }
            return dt;
        }

        public TDesignDS.StyleWatchRefDataTable GetStyleWatchRefByCust(Guid cust)
        {
            // The key has no separator after ByCust; StyleWatchRefCache removes the key for the
            // given customer.
            String key = ClassKey + ".GetStyleWatchRef__ByCust" + cust.ToString();
            TDesignDS.StyleWatchRefDataTable dt = (TDesignDS.StyleWatchRefDataTable)LoadObjFromCache(key);
            if (dt == null)
            {
                Tiger.EShop.Entity.TDesignDSTableAdapters.StyleWatchRefTableAdapter adapter = new Tiger.EShop.Entity.TDesignDSTableAdapters.StyleWatchRefTableAdapter();
                dt = adapter.GetDataByCust(cust);
            }
            return dt;
        }

        public TDesignDS.StyleWatchRefDataTable NewStyleWatchRef(String style, String color)
        {
            Tiger.EShop.Entity.TDesignDSTableAdapters.StyleWatchRefTableAdapter adapter = new Tiger.EShop.Entity.TDesignDSTableAdapters.StyleWatchRefTableAdapter();
            // Queried on every call; nothing is cached or removed.
            TDesignDS.StyleWatchRefDataTable dt = adapter.GetDataByNewStyleWatch(style, color);
            return dt;
        }

        public void StyleWatchRefCache(String style, String color, Guid cust)
        {
            // Expects non-null style and color; blank values after trimming skip every removal.
            // The keys use the untrimmed values, so they match only entries built from the same
            // text.
            if (!String.IsNullOrEmpty(style.Trim()) && !String.IsNullOrEmpty(color.Trim()))
            {
                String key = ClassKey + ".GetStyleWatchRef__ByStyle" + style + "__" + color;
                String key2 = ClassKey + ".GetStyleWatchRef__ByCust" + cust.ToString();
                String key3 = ClassKey + ".GetStyleWatchRef__ByOtherStyle" + style + "__" + color;
                RemoveObjAllFromCache(key);
                RemoveObjAllFromCache(key2);
                RemoveObjAllFromCache(key3);
            }
        }

        /// <summary>
        /// 获取投票IP记录数据集
        /// </summary>
        /// <param name="objectID"></param>
        /// <returns></returns>
        private TDesignDS.MEPostIPDataTable GetDTMePostIP(Guid objectID)
        {
            // Keyed per object Guid; SaveMePOstIp removes this exact key.
            string key = ClassKey + ".DTMEIP__Get__" + objectID.ToString();
            TDesignDS.MEPostIPDataTable dt = (TDesignDS.MEPostIPDataTable)LoadObjFromCache(key);
            if (dt == null)
            {
                Tiger.EShop.Entity.TDesignDSTableAdapters.MEPostIPTableAdapter adapter = new Tiger.EShop.Entity.TDesignDSTableAdapters.MEPostIPTableAdapter();
                dt = adapter.GetData(objectID);
                SaveObjToCache(key, dt);
            }
            return dt;
        }

        /// <summary>
        /// 只移除所有設計專欄的活動參數 cache
        /// </summary>
        protected void RemoveAllDesignCampaign()
        {
            // This and the RemoveAll helpers below pass a ClassKey stem and, in most cases, the
            // ClassKeyDS root to RemoveObjAllFromCache; the stem begins the keys of the matching
            // getters, e.g. .DTDesignCampaign begins ...DTDesignCampaign__Get__B__M.
            string Key = ClassKey + ".DTDesignCampaign";
            RemoveObjAllFromCache(Key);
            RemoveObjAllFromCache(ClassKeyDS);
        }

        /// <summary>
        /// 只移除所有主题分类的 cache
        /// </summary>
        protected void RemoveAllTopicCategory()
        {
            // The stem begins the key of GetDTTopicCategory.
            string Key = ClassKey + ".DTTopicCategory";
            RemoveObjAllFromCache(Key);
            RemoveObjAllFromCache(ClassKeyDS);
        }
        protected void RemvoeAllWatch()
        {
            // The stem begins the keys of GetDTWatch, GetDTWatchByObject and GetDTWatchByCustomer,
            // but not GetDTWatchByForumAndStyleOnHand's key.
            string Key = ClassKey + ".DTWatch";
            RemoveObjAllFromCache(Key);
            RemoveObjAllFromCache(ClassKeyDS);
        }

        protected void RemoveAllDesign()
        {
            // The stem begins every ...DTDesign__ key, including the METee code keys; SaveDTDesign
            // calls this after a successful write.
            string Key = ClassKey + ".DTDesign";
            RemoveObjAllFromCache(Key);
            RemoveObjAllFromCache(ClassKeyDS);
        }
        protected void RemvoeAllTopicPost()
        {
            // PostStyleTopic and SaveDTTopicPost call this after a successful write.
            string Key = ClassKey + ".DTTopicPost";
            RemoveObjAllFromCache(Key);
            RemoveObjAllFromCache(ClassKeyDS);
        }
        protected void RemvoeAllStyleLifePhoto()
        {
            // The stem passed here is spelled StyleLifePhoto, while the photo getters build keys
            // under DTStyleLiftPhoto.
            string Key = ClassKey + ".DTStyleLifePhoto";
            RemoveObjAllFromCache(Key);
            RemoveObjAllFromCache(ClassKeyDS);
        }
        protected void RemvoeAllShopPhoto()
        {
            // The stem begins the keys of the shop photo getters.
            string Key = ClassKey + ".DTShopPhoto";
            RemoveObjAllFromCache(Key);
            RemoveObjAllFromCache(ClassKeyDS);
        }

        protected void RemoveEverythingList()
        {
            // Called by nearly every write path here, so it also carries the ClassKeyDS root for
            // those paths.
            string Key = ClassKey + ".DTEverythingList";
            RemoveObjAllFromCache(Key);
            RemoveObjAllFromCache(ClassKeyDS);
        }
        protected void RemoveAllObjectComment()
        {
            // Reaches the ClassKeyDS root through RemoveEverythingList rather than passing it
            // directly, and also clears the EverythingList entries.
            string Key = ClassKey + ".DTObjectComment";
            RemoveObjAllFromCache(Key);
            RemoveEverythingList();
        }

        protected void RemoveAllAuditRejectOption()
        {
            // The stem begins the key of GetDTAuditRejectOption.
            string Key = ClassKey + ".DTAuditRejectOption";
            RemoveObjAllFromCache(Key);
            RemoveObjAllFromCache(ClassKeyDS);
        }

        protected void RemoveAllObjectAudit()
        {
            // The stem begins the whole-table and by-id audit keys.
            string Key = ClassKey + ".DTObjectAudit";
            RemoveObjAllFromCache(Key);
            RemoveObjAllFromCache(ClassKeyDS);
        }

        protected void RemoveRateOption()
        {
            // The stem begins the key of GetDTRateOption.
            string Key = ClassKey + ".DTRateOption";
            RemoveObjAllFromCache(Key);
            RemoveObjAllFromCache(ClassKeyDS);
        }

        protected void RemoveAllObjectRate()
        {
            // The stem begins the by-id, by-customer, by-machine and by-style rate keys.
            string Key = ClassKey + ".DTObjectRate";
            RemoveObjAllFromCache(Key);
            RemoveObjAllFromCache(ClassKeyDS);
        }

        /// <summary>
        /// 转义行筛选表达式中的字符串值
        /// </summary>
        /// <param name="value"></param>
        /// <returns></returns>
        private static string EscapeFilterValue(string value)
        {
            // Doubling single quotes is how DataTable filter expressions hold a quote inside a
            // quoted string, e.g. it's becomes it''s; null stays null.
            return value == null ? null : value.Replace("'", "''");
        }
        
        /// <summary>
        /// 根據時間範圍獲取上載記錄
        /// </summary>
        /// <param name="fromdate">開始時間</param>
        /// <param name="todate">結束時間</param>
        /// <returns>數據集</returns>
        public TDesignDS GetDSAuditDataByDate(DateTime fromdate,DateTime todate)
        {
            // ToShortDateString puts only the date part in the key, so two calls on the same days
            // but at different times build the same key.
            string key = ClassKey + ".GetDSAuditDataByDate__" + fromdate.ToShortDateString() + "__" + todate.ToShortDateString();
            TDesignDS ds = (TDesignDS)LoadObjFromCache(key);
            if (ds == null)
            {
                ds = new TDesignDS();
                TDesignDS.ObjectAuditDataTable dtObjectAudit = ds.ObjectAudit;
                TDesignDS.DesignDataTable dtDesign = ds.Design;
                TDesignDS.TopicPostDataTable dtTopicPost = ds.TopicPost;
                TDesignDS.StyleLifePhotoDataTable dtStyleLifePhoto = ds.StyleLifePhoto;
                TDesignDS.ObjectCommentDataTable dtObjectComment = ds.ObjectComment;
                TDesignDS.ShopPhotoDataTable dtShopPhoto = ds.ShopPhoto;
                TDesignDS.SloganDataTable slogan = ds.Slogan;
                Tiger.EShop.Entity.TDesignDSTableAdapters.ObjectAuditTableAdapter oObjectAuditTableAdapter = new
                    Tiger.EShop.Entity.TDesignDSTableAdapters.ObjectAuditTableAdapter();
                Tiger.EShop.Entity.TDesignDSTableAdapters.DesignTableAdapter designTableAdapter = new
                    Tiger.EShop.Entity.TDesignDSTableAdapters.DesignTableAdapter();
                Tiger.EShop.Entity.TDesignDSTableAdapters.TopicPostTableAdapter topicPostTableAdapter = new
                    Tiger.EShop.Entity.TDesignDSTableAdapters.TopicPostTableAdapter();
                Tiger.EShop.Entity.TDesignDSTableAdapters.StyleLifePhotoTableAdapter styleLifePhotoTableAdapter = new
                    Tiger.EShop.Entity.TDesignDSTableAdapters.StyleLifePhotoTableAdapter();
                Tiger.EShop.Entity.TDesignDSTableAdapters.ObjectCommentTableAdapter orderedDetailTableAdapter = new
                    Tiger.EShop.Entity.TDesignDSTableAdapters.ObjectCommentTableAdapter();
                Tiger.EShop.Entity.TDesignDSTableAdapters.ShopPhotoTableAdapter shopPhotoTableAdapter = new
                    Tiger.EShop.Entity.TDesignDSTableAdapters.ShopPhotoTableAdapter();
                Tiger.EShop.Entity.TDesignDSTableAdapters.SloganTableAdapter sloganTableAdapter = new
                    Tiger.EShop.Entity.TDesignDSTableAdapters.SloganTableAdapter();
                // Each adapter fills its own table of the same set with the same range, so the set
                // holds audits, designs, topics, photos, comments, shop photos and slogans side by
                // side.
                oObjectAuditTableAdapter.FillByAuditByDate(dtObjectAudit, fromdate, todate);
                designTableAdapter.FillByAuditByDate(dtDesign, fromdate, todate);
                topicPostTableAdapter.FillByAuditByDate(dtTopicPost, fromdate, todate);
                styleLifePhotoTableAdapter.FillByAuditByDate(dtStyleLifePhoto, fromdate, todate);
                orderedDetailTableAdapter.FillByAuditByDate(dtObjectComment, fromdate, todate);
                shopPhotoTableAdapter.FillByAuditByDate(dtShopPhoto, fromdate, todate);
                sloganTableAdapter.FillByAuditByDate(slogan, fromdate, todate);
            }
            return ds;
        }

        /// <summary>
        /// 获取后台搜索数据集
        /// </summary>
        /// <param name="only7days"></param>
        /// <returns></returns>
        public TDesignDS GetDSAuditData(bool only7days)
        {
            // Keyed by True or False; the flag reaches the adapters as Y or N.
            string key = ClassKey + ".GetDSAuditData__" + only7days.ToString();
            TDesignDS ds = (TDesignDS)LoadObjFromCache(key);
            if (ds == null)
            {
                string only7daysstring = only7days ? "Y" : "N";
                ds = new TDesignDS();
                TDesignDS.ObjectAuditDataTable dtObjectAudit = ds.ObjectAudit;
                TDesignDS.DesignDataTable dtDesign = ds.Design;
                TDesignDS.TopicPostDataTable dtTopicPost = ds.TopicPost;
                TDesignDS.StyleLifePhotoDataTable dtStyleLifePhoto = ds.StyleLifePhoto;
                TDesignDS.ObjectCommentDataTable dtObjectComment = ds.ObjectComment;
                TDesignDS.ShopPhotoDataTable dtShopPhoto = ds.ShopPhoto;
                TDesignDS.SloganDataTable dtSolgan = ds.Slogan;
                Tiger.EShop.Entity.TDesignDSTableAdapters.ObjectAuditTableAdapter oObjectAuditTableAdapter = new
                    Tiger.EShop.Entity.TDesignDSTableAdapters.ObjectAuditTableAdapter();
                Tiger.EShop.Entity.TDesignDSTableAdapters.DesignTableAdapter designTableAdapter = new
                    Tiger.EShop.Entity.TDesignDSTableAdapters.DesignTableAdapter();
                Tiger.EShop.Entity.TDesignDSTableAdapters.TopicPostTableAdapter topicPostTableAdapter = new
                    Tiger.EShop.Entity.TDesignDSTableAdapters.TopicPostTableAdapter();
                Tiger.EShop.Entity.TDesignDSTableAdapters.StyleLifePhotoTableAdapter styleLifePhotoTableAdapter = new
                    Tiger.EShop.Entity.TDesignDSTableAdapters.StyleLifePhotoTableAdapter();
                Tiger.EShop.Entity.TDesignDSTableAdapters.ObjectCommentTableAdapter orderedDetailTableAdapter = new
                    Tiger.EShop.Entity.TDesignDSTableAdapters.ObjectCommentTableAdapter();
                Tiger.EShop.Entity.TDesignDSTableAdapters.ShopPhotoTableAdapter shopPhotoTableAdapter = new
                    Tiger.EShop.Entity.TDesignDSTableAdapters.ShopPhotoTableAdapter();
                Tiger.EShop.Entity.TDesignDSTableAdapters.SloganTableAdapter sloganTableAdapter = new
                    Tiger.EShop.Entity.TDesignDSTableAdapters.SloganTableAdapter();
                // Every adapter receives the same Y or N value, filling the seven tables of one
                // set.
                oObjectAuditTableAdapter.FillByAuditData(dtObjectAudit, only7daysstring);
                designTableAdapter.FillByAuditData(dtDesign, only7daysstring);
                topicPostTableAdapter.FillByAuditData(dtTopicPost, only7daysstring);
                styleLifePhotoTableAdapter.FillByAuditData(dtStyleLifePhoto, only7daysstring);
                orderedDetailTableAdapter.FillByAuditData(dtObjectComment, only7daysstring);
                shopPhotoTableAdapter.FillByAuditData(dtShopPhoto, only7daysstring);
                sloganTableAdapter.FillByAuditData(dtSolgan, only7daysstring);
                SaveObjToCache(key, ds);
            }
            return ds;
        }

        /// <summary>
        /// 获取后台数据集
        /// </summary>
        /// <returns></returns>
        public TDesignDS.ObjectAuditDataTable GetDTAllAuditData()
        {
            // Returns the cached whole audit table, the same instance other callers of
            // GetDTObjectAudit receive on a hit.
            return GetDTObjectAudit();
        }



        /// <summary>
        /// 获取审核拒绝原因
        /// </summary>
        /// <returns></returns>
        public TDesignDS.AuditRejectOptionDataTable GetDTRejectOption()
        {
            // Returns the cached reject option table.
            return GetDTAuditRejectOption();
        }

        public TDesignDS.ObjectCommentDataTable GetDTCommentByReferenceGuid(Guid id)
        {
            // Returns the by-reference comment table, whose key RemoveAllObjectComment's stem does
            // not begin.
            return GetDTObjectCommentbyReferenceID(id);
        }

        public TDesignDS.MEPostIPDataTable GetDTMEPostIPByScript(string sql)
        {
            // The full SQL text is part of the key, so each distinct statement has its own entry;
            // the text goes to GetDataByScript as given.
            string key = ClassKey + ".GetDTMEPostIPByScript__" + sql;
            TDesignDS.MEPostIPDataTable dt = (TDesignDS.MEPostIPDataTable)LoadObjFromCache(key);
            if (dt == null)
            {
                Tiger.EShop.Entity.TDesignDSTableAdapters.MEPostIPTableAdapter adapter = new Tiger.EShop.Entity.TDesignDSTableAdapters.MEPostIPTableAdapter();
                dt = adapter.GetDataByScript(sql);
                SaveObjToCache(key, dt);
            }
            return dt;
        }

        public TDesignDS.TopicPropertyDataTable GetDTTopicPropertyByGuid(Guid topicGuid)
        {
            // SaveTopicProperty removes this exact key for the Guid it writes.
            string key = ClassKey + ".GetDTTopicPropertyByGuid__" + topicGuid;
            TDesignDS.TopicPropertyDataTable dt = (TDesignDS.TopicPropertyDataTable)LoadObjFromCache(key);
            if (dt == null)
            {
                Tiger.EShop.Entity.TDesignDSTableAdapters.TopicPropertyTableAdapter adapter = new Tiger.EShop.Entity.TDesignDSTableAdapters.TopicPropertyTableAdapter();
                dt = adapter.GetDataByTopicGuid(topicGuid);
                SaveObjToCache(key, dt);
            }

            return dt;
        }

        public TDesignDS.TopicPropertyDataTable GetDTTopicProperty()
        {
            // One cached table from GetDataByPhotos, shared by all callers and not removed by
            // SaveTopicProperty.
            string key = ClassKey + ".GetDTTopicProperty";
            TDesignDS.TopicPropertyDataTable dt = (TDesignDS.TopicPropertyDataTable)LoadObjFromCache(key);
            if (dt == null)
            {
                Tiger.EShop.Entity.TDesignDSTableAdapters.TopicPropertyTableAdapter adapter = new Tiger.EShop.Entity.TDesignDSTableAdapters.TopicPropertyTableAdapter();
                dt = adapter.GetDataByPhotos();
                SaveObjToCache(key, dt);
            }

            return dt;
        }

        public String FindPhotoMarketByGuid(Guid guid)
        {
            String s = String.Empty;
            TDesignDS.TopicPropertyDataTable dt = GetDTTopicProperty();
            // Looks up CMAKT first in the shared table, then in the per-Guid table; with neither
            // holding it the result is an empty string.
            if (dt.FindByTopicGuidKey(guid, "CMAKT") != null)
            {
                s = dt.FindByTopicGuidKey(guid, "CMAKT").Value;
            }
            else
            {
                // Example: a Guid saved by UploadPortrait with market M but absent from the shared
                // table is found in this step and returns M.
                dt = GetDTTopicPropertyByGuid(guid);
                if (dt.FindByTopicGuidKey(guid, "CMAKT") != null)
                {
                    s = dt.FindByTopicGuidKey(guid, "CMAKT").Value;
                }
            }
            return s;
        }

        public void SaveTopicProperty(Guid topicGuid, String key, String value)
        {
            // Only the per-Guid key is removed; the shared GetDTTopicProperty entry is not touched
            // here.
            String l = ClassKey + ".GetDTTopicPropertyByGuid__" + topicGuid;
            Tiger.EShop.Entity.TDesignDSTableAdapters.TopicPropertyTableAdapter adapter = new Tiger.EShop.Entity.TDesignDSTableAdapters.TopicPropertyTableAdapter();
            adapter.SaveTopicProperty(topicGuid, key, value);
            RemoveObjFromCache(l);
        }

        public TDesignDS.OnHandStyleTopicDataTable GetOnhandStyleTopicProperty(string market)
        {
            // Cached per market; no method here removes this key.
            string key = ClassKey + ".GetOnhandStyleTopicProperty__" + market;
            TDesignDS.OnHandStyleTopicDataTable dt = (TDesignDS.OnHandStyleTopicDataTable)LoadObjFromCache(key);
            if (dt == null)
            {
                Tiger.EShop.Entity.TDesignDSTableAdapters.OnhandStyleTopicPropertyTableAdapter adapter = new Tiger.EShop.Entity.TDesignDSTableAdapters.OnhandStyleTopicPropertyTableAdapter();
                dt = adapter.GetData(market);
                SaveObjToCache(key, dt);
            }
            return dt;
        }
        /// <summary>
        /// 将常常所存取的东西加载到缓存
        /// </summary>
        public void LoadCache()
        {
            // Skipped entirely when the Debug setting is on. Otherwise the EverythingList for CN
            // is loaded first, since the life photo builders and GetDTTopicPostByAuthor read it
            // only from cache.
            if (!Settings.Default.Debug)
            {
                GetDTEverythingList("CN");
                // Then tab lists, tab photos, published designs for D and C, slogans, votes,
                // winners, results, categories and the forum watch table are loaded, each into its
                // usual key.
                GetEverythingListByTab("000010");
                GetEverythingListByTab("000020");
                GetEverythingListByTab("000030");
                GetEverythingListByTab("000040");
                GetEverythingListByTab("000060");
                GetEverythingListByTab("000070");
                GetDTStyleLifePhotobyTab("000010", "CN");
                GetDTStyleLifePhotobyTab("000020", "CN");
                GetDTStyleLifePhotobyTab("000030", "CN");
                GetDTStyleLifePhotobyTab("000040", "CN");
                GetDSPublishedDesigns("D");
                GetDSPublishedDesigns("C");
                GetPublishedSlogans();
                GetSlogansVote();
                GetDesignWinner();
                GetDTDesignResult();
                GetDTTopicCategory();
                GetDTWatchByForumAndStyleOnHand();
            }
        }
    }
}
