/*
 * Buffers shopper activity (page visits, logins, product and campaign clicks, page views, survey
 * pages) and answers "also viewed" recommendations from it, as a process-wide singleton reached
 * through Instance. Most Log methods build an '@'-separated text record and hand it to SaveToMSMQ,
 * which sends it to a private message queue only in the CN market. Product clicks, campaign clicks
 * and page views are also added to static DataTables under a lock and written through table
 * adapters in batches. Per-machine click tables kept in the base cache feed GetAlsoViewProducts
 * and GetAlsoViewCampaign, which rank stored co-click rows by Count.
 */
using System;
using System.Collections.Generic;
using System.Text;
using Tiger.EShop.Entity;
using Tiger.EShop.Entity.BrowserEventLogDSTableAdapters;
using BrowserEventLogDSTableAdapters = Tiger.EShop.Entity.BrowserEventLogDSTableAdapters;
using System.Web;
using System.Data;
using System.Messaging;
using Tiger.Common;
using System.Text.RegularExpressions;

namespace Tiger.EShop.BusinessLogic
{
    /// <summary>
    /// 浏览日志管理器  
    /// </summary>  
    public class EventLogManager : BusinessLogicManager
    {
        /// <summary>
        /// Created on the first read of Instance, under padlock.
        /// </summary>
        private static EventLogManager instance = null;
        private static readonly Object padlock = new Object();

        private static string _classid = "EventLogManager";

        private static BrowserEventLogDS.EventLogDetailDataTable _logDetail = new BrowserEventLogDS.EventLogDetailDataTable();
        /// <summary>
        /// These static buffers are shared by every request; each is locked on itself while rows
        /// are added or flushed.
        /// </summary>
        private static BrowserEventLogDS.ClickProductLogDataTable _clickProduct = new BrowserEventLogDS.ClickProductLogDataTable();
        private static BrowserEventLogDS.ClickCampaignLogDataTable _clickCampaign = new BrowserEventLogDS.ClickCampaignLogDataTable();
        private static BrowserEventLogDS.CustomerLoginDataTable _customerLogin = new BrowserEventLogDS.CustomerLoginDataTable();
        /// <summary>
        /// Stays null until the first read of Instance or a call to RefreshSearchEngineData fills
        /// it.
        /// </summary>
        private static BrowserEventLogDS.SearchEngineDataTable _searchEngine = null;
        private static BrowserEventLogDS.ViewPageLogDataTable _viewPage = new BrowserEventLogDS.ViewPageLogDataTable();
        /// <summary>
        /// Batch size: the product-click and page-view buffers flush once they hold more than 10
        /// rows, and the campaign-click buffer at each multiple of 10.
        /// </summary>
        private const int LOGITEMSLITMIT = 10;
        /// <summary>
        /// Each octet alternative accepts 0-255. The pattern has no ^ or $ anchors, so any string
        /// that contains a dotted quad passes.
        /// </summary>
        private static string ippat = @"(\d{1,2}|1\d\d|2[0-4]\d|25[0-5])\.(\d{1,2}|1\d\d|2[0-4]\d|25[0-5])\.(\d{1,2}|1\d\d|2[0-4]\d|25[0-5])\.(\d{1,2}|1\d\d|2[0-4]\d|25[0-5])";
              
        public static EventLogManager Instance
        {
            get
            {
                // One lock guards creating the instance and loading the search-engine table, so
                // two first requests cannot both run the fill.
                lock (padlock)
                {
                    if (instance == null)
                    {
                        instance = new EventLogManager();
                    }
                    if (_searchEngine == null)
                    {
                        FillSearchEngineData();
                    }
                    return instance;
                }
            }
        }

        /// <summary>
        /// Does no locking of its own; both callers already hold padlock.
        /// </summary>
        private static void FillSearchEngineData()
        {
            BrowserEventLogDSTableAdapters.SearchEngineTableAdapter ta = new SearchEngineTableAdapter();
            if (_searchEngine == null)
                _searchEngine = new BrowserEventLogDS.SearchEngineDataTable();
            ta.FillSearchEngine(_searchEngine);
        }

        /// <summary>
        /// Reloads the search-engine table in place. Other threads keep using the same table
        /// object.
        /// </summary>
        public static void RefreshSearchEngineData()
        {
            lock (padlock)
            {
                if (_searchEngine != null)
                {
                    foreach (BrowserEventLogDS.SearchEngineRow row in _searchEngine)
                    {
                        row.Delete();
                    }
                    // Delete only marks the rows; AcceptChanges removes them, so the refill starts
                    // from an empty table instead of merging with the old rows.
                    _searchEngine.AcceptChanges();
                }
                FillSearchEngineData();
            }
        }

        protected override int CachexpireMinutes
        {
            get { return 100; }
        }
               
        /// <summary>
        /// Prefix for every cache key built in this class, so these keys do not collide with other
        /// managers' keys.
        /// </summary>
        protected  override String ClassKey
        {
            get
            {
                return base.ClassKey + "." + _classid;
            }
        }        

        #region 引用

        //---------------------------------START 关于客户端浏览的日志记录 START---

        private int GetRequestType()
        {
            // 0 is returned when no Key matches, when the table is not loaded, or when anything
            // below throws (for example, no current HttpContext).
            int type = 0;
            try
            {                
                HttpRequest Request = HttpContext.Current.Request;
                string[] tmpKeyArray = Request.ServerVariables.AllKeys;
                string strServerKey = string.Empty;
                StringBuilder SBServerKey = new StringBuilder();
                // Every server variable value is joined with no separator, so a Key can match text
                // that spans two adjacent values.
                for (int i = 0; i < tmpKeyArray.Length; i++)
                {                  
                    string tmpServerValue = Request.ServerVariables.Get(i);                 
                    SBServerKey.Append(tmpServerValue);                    
                }
                strServerKey = SBServerKey.ToString();
                if (_searchEngine != null)
                {
                    // Matches rows whose Key occurs anywhere in the joined text; doubling single
                    // quotes keeps the text a valid expression literal. Sorting by ID makes the
                    // lowest matching ID win when several Keys match.
                    BrowserEventLogDS.SearchEngineRow[] SearchEnginerows = (BrowserEventLogDS.SearchEngineRow[])_searchEngine.Select("'" + strServerKey.Replace("'", "''") + "' like '%' + Key + '%'", "ID asc");
                    if ((SearchEnginerows != null) && (SearchEnginerows.Length > 0))
                    {
                        type = SearchEnginerows[0].ID;
                    }
                }
            }
            catch
            {
            }          
            return type;
        }

        private void SaveToMSMQ(string body)
        {
            // Nothing is sent unless RunningMarket is exactly "CN" and MSMQServer is set.
            // Otherwise the record is silently dropped.
            string RunningMarket = Properties.Settings.Default.RunningMarket;
            if (!RunningMarket.Equals("CN"))
                return;
            string MSMQServer = Properties.Settings.Default.MSMQServer;
            if (string.IsNullOrEmpty(MSMQServer))
                return;
                        
            if (!body.Contains("@@@"))
            {
                body = body + "@" + GetRequestType().ToString();
            }
            MessageQueue msgQueue = new MessageQueue();
            // Direct format name for the private queue "Eshop" on the configured server, e.g.
            // server "mq01" gives "FormatName:DIRECT=mq01\private$\Eshop".
            string path = "FormatName:DIRECT=" + MSMQServer + "\\private$\\Eshop";
            msgQueue = new MessageQueue(path, QueueAccessMode.Send);
            Message m = new Message();
            m.Body = body;
            try
            {               
                // A failed send is swallowed, so logging never interrupts the page. The queue is
                // closed in every case.
                msgQueue.Send(m);
            }
            catch 
            { 
            }
            finally
            {
                msgQueue.Close();
            }
        }

                
        /// <summary>
        /// 记录页面访问日志
        /// </summary>
        /// <param name="marketID"></param>
        /// <param name="brandID"></param>
        /// <param name="customerGUID"></param>
        /// <param name="machineGUID"></param>
        /// <param name="visitTime"></param>
        /// <param name="from"></param>
        /// <param name="ipAddress"></param>
        public void LogVister(string marketID, string brandID, System.Guid customerGUID, System.Guid machineGUID, System.DateTime visitTime, string from,string ipAddress)
        {
            //记录访问日志
            if (!Regex.IsMatch(ipAddress,ippat))
            {
                // An IP value that fails the pattern is blanked, not rejected, and the record is
                // still sent.
                ipAddress = string.Empty;
            }
            string sVistor = string.Empty;
            // Field order: customer@machine@market-brand@1@from@0@time@ip. The 1 in the fourth
            // field marks a visit record; the login, product-click and campaign-click records
            // below put 3, the toref value and 6 there.
            sVistor = customerGUID.ToString() + "@" + machineGUID.ToString() + "@" + marketID.Trim() + "-" + brandID.Trim() + "@1@" + from.Trim() + "@0@";
            sVistor += visitTime.ToString() + "@" + ipAddress.Trim();
            // After the visit record, a separate login record is also sent when the customer GUID
            // is not empty.
            SaveToMSMQ(sVistor);
            //记录客户登录日志
            if (customerGUID != System.Guid.Empty) LogCustomerLogin(customerGUID, machineGUID, ipAddress);

        }


        /// <summary>
        /// 记录客户登录日志
        /// </summary>
        /// <param name="customerGUID"></param>
        /// <param name="machineGUID"></param>
        public void LogCustomerLogin(System.Guid customerGUID, System.Guid machineGUID)
        {
            // An empty IP never matches the pattern, so the login record carries an empty IP
            // field.
            LogCustomerLogin(customerGUID, machineGUID, string.Empty);
        }

        public void LogCustomerLogin(System.Guid customerGUID,System.Guid machineGUID,string ip)
        {
            // Both GUIDs are required; an anonymous visit or an unknown machine sends nothing.
            if (customerGUID == System.Guid.Empty || machineGUID == System.Guid.Empty)
                return;
            if (!Regex.IsMatch(ip,ippat))
            {
                ip = string.Empty;
            }
            // Reads the session, so this needs a current HttpContext with session state enabled;
            // the login type becomes the fifth field.
            string LoginType = HttpContext.Current.Session["UserLoginType"] != null ? HttpContext.Current.Session["UserLoginType"].ToString() : string.Empty ;
            string sVistor = customerGUID.ToString() + "@" + machineGUID.ToString() + "@" + customerGUID.ToString() + "@3@" + LoginType.Trim() + "@0@" + System.DateTime.Now.ToString() + "@" + ip;
            SaveToMSMQ(sVistor);
        }
        /// <summary>
        /// 记录产品点击日志
        /// </summary>
        /// <param name="machineGUID"></param>
        /// <param name="styleID"></param>
        /// <param name="colorID"></param>
        public void LogBrows(System.Guid machineGUID, string styleID, string colorID)
        {          
            // Adds the click to this machine's cached table as well, which GetAlsoViewProducts
            // later reads. For an empty GUID that table is a fresh uncached one, so the row is
            // lost.
            BrowserEventLogDS.ClickProductLogDataTable clickproductcache = GetDTClickProductLog(machineGUID);
            clickproductcache.AddClickProductLogRow(machineGUID,  styleID, colorID, System.DateTime.Now);

            lock (_clickProduct)
            {
                DateTime DateNow = System.DateTime.Now;
                // The lookup uses the current time as part of the key, so it only finds a
                // duplicate recorded at the same clock instant.
                BrowserEventLogDS.ClickProductLogRow existRow = _clickProduct.FindByBrowserGUIDStyleIDColorIDClickDate(machineGUID, styleID, colorID, DateNow);
                if (existRow != null) return;
                existRow = _clickProduct.NewClickProductLogRow();
                existRow.BrowserGUID = machineGUID;
                existRow.StyleID = styleID;
                existRow.ColorID = colorID;
                existRow.ClickDate = DateNow;
                _clickProduct.AddClickProductLogRow(existRow);
                // The row that takes the count to 11 triggers the write.
                if (_clickProduct.Count > LOGITEMSLITMIT)
                {
                    try
                    {
                        BrowserEventLogDSTableAdapters.ClickProductLogTableAdapter _clickProductTableAdapter = new ClickProductLogTableAdapter();
                        _clickProductTableAdapter.Update(_clickProduct);
                    }
                    catch
                    {
                    }
                    // The buffer is cleared whether or not Update succeeded, so rows from a failed
                    // write are not retried.
                    _clickProduct.Clear();
                }
            }
        }


        /// <summary>
        /// 记录引导产品项点击ToRef:1-TopCount 2-多点单款推荐 3-点击缩图 4-细分搜索,11-同款异色推荐列表项点击 12-购物车△ 13: UPPE移动商品浏览列表
        /// </summary>
        /// <param name="customer"></param>
        /// <param name="machineGUID"></param>
        /// <param name="toobj"></param>
        /// <param name="toref"></param>
        /// <param name="fromobj"></param>
        /// <param name="ip"></param>
        /// <param name="fromref"></param>
        public void LogClickProduct(System.Guid customer, System.Guid machineGUID,string toobj,int toref,string fromobj,string ip,int fromref)
        {
            // Unlike LogCustomerLogin, an empty customer GUID is allowed here; only the machine
            // GUID is required.
            if (machineGUID == System.Guid.Empty)
                return;
            if (!Regex.IsMatch(ip,ippat))
            {
                ip = string.Empty;
            }
            // The fourth field is toref and the sixth is fromref, e.g.
            // customer@machine@A1-05@13@home@2@time@ip.
            string sClick = customer.ToString() + "@" + machineGUID.ToString() + "@" + toobj + "@" + toref + "@" + fromobj + "@";
            sClick += fromref + "@" + System.DateTime.Now.ToString() + "@" + ip;
            SaveToMSMQ(sClick);
            if (toref.Equals(13) || toref.Equals(11))
            {
                // For list types 11 and 13, toobj is read as style-color: "A123-05" records style
                // A123 and color 05. Text after a second '-' is ignored.
                if(toobj.Contains("-"))
                    LogBrows(machineGUID, toobj.Split(new char[] { '-' })[0], toobj.Split(new char[] { '-' })[1]);
            }
        }

        /// <summary>
        /// 记录活动点击日志
        /// </summary>
        /// <param name="machineGUID"></param>
        /// <param name="campaignID"></param>
        /// <param name="ip"></param>
        public void LogClickCampaign(System.Guid machineGUID, int campaignID,string ip)
        {
            if (machineGUID == System.Guid.Empty )
                return;
            if (!Regex.IsMatch(ip,ippat))
            {
                ip = string.Empty;
            }
            // The customer field is always the empty GUID and the fifth field is empty; 6 marks a
            // campaign click.
            string sClick = System.Guid.Empty.ToString() + "@" + machineGUID.ToString() + "@" + campaignID + "@6@@0@" + System.DateTime.Now.ToString() + "@" + ip;
            SaveToMSMQ(sClick);

            // The click is first recorded in the machine's cached table, which GetAlsoViewCampaign
            // reads, then in the shared buffer below.
            BrowserEventLogDS.ClickCampaignLogDataTable clickCampaignCache = GetDTClickCampaignLog(machineGUID);
            clickCampaignCache.AddClickCampaignLogRow(machineGUID, campaignID,DateTime.Now);

            lock (_clickCampaign)
            {
                DateTime DateNow = System.DateTime.Now;
                BrowserEventLogDS.ClickCampaignLogRow existRow = _clickCampaign.FindByBrowserGUIDCampaignIDClickDate(machineGUID, campaignID, DateNow);
                if (existRow != null) return;
                existRow = _clickCampaign.NewClickCampaignLogRow();
                existRow.BrowserGUID = machineGUID;
                existRow.CampaignID = campaignID;
                existRow.ClickDate = DateNow;
                _clickCampaign.AddClickCampaignLogRow(existRow);
                // The write runs when the count reaches 10, 20, 30 and so on. The buffer is not
                // cleared afterwards, so Update only sends rows added since the last successful
                // write.
                if (_clickCampaign.Count > 0 && _clickCampaign.Count % LOGITEMSLITMIT == 0)
                {
                    try
                    {
                        BrowserEventLogDSTableAdapters.ClickCampaignLogTableAdapter _clickCampaignTableAdapter = new ClickCampaignLogTableAdapter();
                        _clickCampaignTableAdapter.Update(_clickCampaign);
                        // At 30 rows the 10 oldest are dropped after the write, leaving 20. The
                        // buffer therefore cycles between 20 and 29 rows, e.g. 29, then 30 (write
                        // and trim to 20), then 21. RemoveAt takes rows out of the collection
                        // without marking them deleted, so nothing is deleted in the database.
                        if (_clickCampaign.Count > 0 && _clickCampaign.Count >= 30)
                        {
                            for (int i = 0; i < LOGITEMSLITMIT; i++)
                            {
                                _clickCampaign.Rows.RemoveAt(0);
                            }
                        }
                    }
                    catch 
                    { 
                    }
                }
                
            }
        }

        /// <summary>
        /// 记录调查数据
        /// </summary>
        /// <param name="questionnaireSurvey"></param>
        /// <param name="pageHtml"></param>
        public void LogPageSurvey(Guid questionnaireSurvey, string pageHtml)
        {
            // The "@@@" separator is what makes SaveToMSMQ leave this record without a
            // request-type suffix.
            string sSurvey = questionnaireSurvey.ToString() + @"@@@" + pageHtml;
            SaveToMSMQ(sSurvey);
        }

        /// <summary>
        /// The local variable hides the static _clickProduct buffer; this is the per-machine cached
        /// table, and callers add rows to the instance it returns.
        /// </summary>
        public BrowserEventLogDS.ClickProductLogDataTable GetDTClickProductLog(System.Guid machineGUID)
        {
            // An empty GUID gets a new table that is never cached, so rows added to it are
            // discarded.
            if (machineGUID == Guid.Empty) return new BrowserEventLogDS.ClickProductLogDataTable();
            string key = ClassKey + ".GetDTClickProductLog_" + machineGUID.ToString();
            BrowserEventLogDS.ClickProductLogDataTable _clickProduct = (BrowserEventLogDS.ClickProductLogDataTable)LoadObjFromCache(key);
            if (_clickProduct == null)
            {
                _clickProduct = new BrowserEventLogDS.ClickProductLogDataTable();
                SaveObjToCache(key, _clickProduct);
            }
            return _clickProduct;
        }
         /// <summary>
        /// 取得活动点击日志
        /// </summary>
        /// <param name="machineGUID"></param>
        /// <returns></returns>
        public BrowserEventLogDS.ClickCampaignLogDataTable GetDTClickCampaignLog(System.Guid machineGUID)
        {
            // Same get-or-create pattern as GetDTClickProductLog, keyed per machine.
            if (machineGUID == Guid.Empty) return new BrowserEventLogDS.ClickCampaignLogDataTable();
            string key = ClassKey + ".GetDTClickCampaignLog_" + machineGUID.ToString();
            BrowserEventLogDS.ClickCampaignLogDataTable _clickCampaign = (BrowserEventLogDS.ClickCampaignLogDataTable)LoadObjFromCache(key);
            if (_clickCampaign == null)
            {
                _clickCampaign = new BrowserEventLogDS.ClickCampaignLogDataTable();
                SaveObjToCache(key, _clickCampaign);
            }
            return _clickCampaign;
        }

        /// <summary>
        /// 取得用户访问日志
        /// </summary>
        /// <param name="machineGUID"></param>
        /// <returns></returns>       
        public BrowserEventLogDS.CustomerLoginDataTable GetDTCustomerLogin(System.Guid machineGUID)
        {
            // Same get-or-create pattern, with its own key prefix.
            if (machineGUID == Guid.Empty) return new BrowserEventLogDS.CustomerLoginDataTable();
            String key = ClassKey + ".GetDTCustomerLogin__" + machineGUID.ToString();
            BrowserEventLogDS.CustomerLoginDataTable _customerLogin = (BrowserEventLogDS.CustomerLoginDataTable)LoadObjFromCache(key);
            if (_customerLogin == null)
            {
                _customerLogin = new BrowserEventLogDS.CustomerLoginDataTable();
                SaveObjToCache(key, _customerLogin);
            }
            return _customerLogin;
        }

        //---------------------------------END 关于客户端浏览的日志记录 END---

        //---------------------------------START 最近访问的商品 START━━━
        
        public List<string> GetAlsoViewProducts(System.Guid machineGUID,string marketID)
        {
            // Returns up to 5 style+color strings, e.g. "A12305", ranked by co-click Count.
            // Products this machine has already clicked are left out. With no recorded clicks the
            // result is empty.
            List<string> retList = new List<string>();
            BrowserEventLogDS.ClickProductLogDataTable ClickProductDT = GetDTClickProductLog(machineGUID);
            if (ClickProductDT.Count <= 0)
            {
                return retList;
            }
            BrowserEventLogDS.AlsoClickProductDataTable AlsoClickProductDT = GetDTAlsoClickProduct(marketID);
            BrowserEventLogDS.AlsoClickProductDataTable tempAlsoClickProductUnitDT = new EShop.Entity.BrowserEventLogDS.AlsoClickProductDataTable();
            foreach (BrowserEventLogDS.ClickProductLogRow clickRow in ClickProductDT)
            {               
                try
                {                    
                    // Finds stored co-click rows whose source product matches this click; a
                    // failure on one click is swallowed, and the loop goes on with the next.
                    BrowserEventLogDS.AlsoClickProductRow[] rows = (BrowserEventLogDS.AlsoClickProductRow[])(AlsoClickProductDT.Select("ClickStyleID='" + clickRow.StyleID.Replace("'", "''") + "' and ClickColorID='" + clickRow.ColorID.Replace("'", "''") + "'"));
                    foreach (BrowserEventLogDS.AlsoClickProductRow row in rows)
                    {
                        // The Find guard keeps ImportRow from adding a second copy of the same
                        // four-part key when two clicks lead to the same row.
                        if (tempAlsoClickProductUnitDT.FindByAlsoClickColorIDAlsoClickStyleIDClickColorIDClickStyleID(row.AlsoClickColorID, row.AlsoClickStyleID, row.ClickColorID, row.ClickStyleID) == null)
                            tempAlsoClickProductUnitDT.ImportRow(row);
                    }
                }
                catch 
                {
                }
            }
            // Sorting the DefaultView, not the table, is what makes the index loop below walk rows
            // from highest Count to lowest.
            tempAlsoClickProductUnitDT.DefaultView.Sort = "Count desc";
            for (int i = 0; i < tempAlsoClickProductUnitDT.Count; i++)
            {
                BrowserEventLogDS.AlsoClickProductRow row = (BrowserEventLogDS.AlsoClickProductRow)tempAlsoClickProductUnitDT.DefaultView[i].Row;
                // The same target can come from several source clicks, so it is added only once.
                if (!retList.Contains(row.AlsoClickStyleID + row.AlsoClickColorID))
                {
                    // Skips products that appear among this machine's own clicks.
                    if (ClickProductDT.Select("StyleID='" + row.AlsoClickStyleID.Replace("'", "''") + "' And ColorID='" + row.AlsoClickColorID.Replace("'", "''") + "'").Length == 0)
                        retList.Add(row.AlsoClickStyleID + row.AlsoClickColorID);
                }
                if (retList.Count >= 5) break;
            }
            return retList;
        }

        public List<int> GetAlsoViewCampaign(System.Guid machineGUID)
        {
            // Same ranking as GetAlsoViewProducts, for campaign IDs. An empty machine GUID gives
            // an empty click table, so the result is an empty list.
            List<int> retList = new List<int>();
            BrowserEventLogDS.ClickCampaignLogDataTable ClickCampaignDT= GetDTClickCampaignLog(machineGUID);

            BrowserEventLogDS.AlsoClickCampaignDataTable AlsoClickCampaignDT = GetDTAlsoClickCampaign();
            BrowserEventLogDS.AlsoClickCampaignDataTable tempAlsoClickCampaignUnitDT = new EShop.Entity.BrowserEventLogDS.AlsoClickCampaignDataTable ();
            foreach (BrowserEventLogDS.ClickCampaignLogRow clickRow in ClickCampaignDT)
            {               
                // CampaignID is an int, so it goes into the filter without quotes.
                BrowserEventLogDS.AlsoClickCampaignRow[] rows = (BrowserEventLogDS.AlsoClickCampaignRow[])(AlsoClickCampaignDT.Select("ClickCampaignID="+clickRow.CampaignID.ToString()));
                foreach (BrowserEventLogDS.AlsoClickCampaignRow row in rows)
                {
                    if (tempAlsoClickCampaignUnitDT.FindByClickCampaignIDAlsoClickCampaignID(row.ClickCampaignID, row.AlsoClickCampaignID) == null) tempAlsoClickCampaignUnitDT.ImportRow(row);
                }
            }
            tempAlsoClickCampaignUnitDT.DefaultView.Sort = "Count desc";
            for (int i = 0; i < tempAlsoClickCampaignUnitDT.Count; i++)
            {
                BrowserEventLogDS.AlsoClickCampaignRow row = (BrowserEventLogDS.AlsoClickCampaignRow)tempAlsoClickCampaignUnitDT.DefaultView[i].Row;
                if (!retList.Contains(row.AlsoClickCampaignID))
                {
                    // Campaigns this machine already clicked are not recommended.
                    if (ClickCampaignDT.Select("CampaignID=" + row.AlsoClickCampaignID.ToString()).Length == 0)
                        retList.Add(row.AlsoClickCampaignID);
                }
                if (retList.Count >= 5) break;
            }
            return retList;
        }

        //---------------------------------START 关于点击统计▲ START―――
      
        /// <summary>
        /// 记录页面浏览日志
        /// </summary>
        /// <param name="machineGUID"></param>
        /// <param name="sessionID"></param>
        /// <param name="pageURL"></param>
        /// <param name="viewDate"></param>
        public void LogViewPage(System.Guid machineGUID, string sessionID, string pageURL,System.DateTime viewDate)
        {
            // Builds rows straight into the shared buffer; no queue record is sent for page views.
            lock (_viewPage)
            {
                BrowserEventLogDS.ViewPageLogRow row = _viewPage.NewViewPageLogRow();
                row.BrowserGUID = machineGUID;
                row.SessionID = sessionID;
                // A URL longer than 300 characters after trimming is stored as its first 299
                // characters. One of 300 or fewer is stored untrimmed.
                if (pageURL.Trim().Length > 300)
                {
                    row.PageURL = pageURL.Trim().Substring(0, 299);
                }
                else
                {
                    row.PageURL = pageURL;
                }
                row.ViewDate = viewDate;
                row.ViewGUID = System.Guid.NewGuid();
                _viewPage.AddViewPageLogRow(row);
                // Unlike the click buffers, a failing Update is not caught here. The exception
                // reaches the caller and the rows stay buffered until a later flush succeeds.
                if (_viewPage.Count > LOGITEMSLITMIT)
                {
                    BrowserEventLogDSTableAdapters.ViewPageLogTableAdapter _viewPageTableAdapter = new ViewPageLogTableAdapter();
                    _viewPageTableAdapter.Update(_viewPage);
                    _viewPage.Clear();
                }
            }
        }

        //---------------------------------END 关于点击统计▲ END―――

        #region  客户评级统计
        public int GradeCountVistors(string brandID, string marketID, string customerSimpleID)
        {
            int iRetN = 0;

            BrowserEventLogDSTableAdapters.EventLogSummerTableAdapter eventLogSummerTA = new EventLogSummerTableAdapter();
            Object obj = eventLogSummerTA.GradeCountVisitors(brandID, marketID, customerSimpleID);
            // A null or non-numeric scalar yields 0.
            if(SystemFunction.IsNumeric(obj))
            {
                iRetN = Convert.ToInt32(obj);
            }
            return iRetN;
        }

        #endregion

        #endregion

        #region Get
        //取得客户访问统计日志
        protected BrowserEventLogDS.EventLogSummerDataTable GetBrowserEventLogSummer(string brandID,string marketID, System.Guid browserGUID)
        {
            // Cached per brand, market and browser. The adapter call takes market before brand.
            String key = ClassKey + ".GetBrowserEventLogSummer__" + brandID + "__" + marketID + "__" + browserGUID.ToString();
            BrowserEventLogDS.EventLogSummerDataTable _eventLogSummer = (BrowserEventLogDS.EventLogSummerDataTable)LoadObjFromCache(key);
            if (_eventLogSummer == null)
            {
                BrowserEventLogDSTableAdapters.EventLogSummerTableAdapter _eventLogSummerTableAdapter = new EventLogSummerTableAdapter();
                _eventLogSummer = _eventLogSummerTableAdapter.GetDataByBrowser(marketID, brandID, browserGUID);
                SaveObjToCache(key, _eventLogSummer);
            }
            return _eventLogSummer;
        }

        protected BrowserEventLogDS.AlsoClickCampaignDataTable  GetDTAlsoClickCampaign()
        {
            // One cached table holds every co-click row for campaigns, shared by all machines.
            String key = ClassKey + ".GetDTAlsoClickCampaign";
            BrowserEventLogDS.AlsoClickCampaignDataTable _alsoClickCampaign = (BrowserEventLogDS.AlsoClickCampaignDataTable)LoadObjFromCache(key);
            if (_alsoClickCampaign == null)
            {
                BrowserEventLogDSTableAdapters.AlsoClickCampaignTableAdapter _alsoClickCampaignTableAdapter = new AlsoClickCampaignTableAdapter();
                _alsoClickCampaign = _alsoClickCampaignTableAdapter.GetData();
                SaveObjToCache(key, _alsoClickCampaign);
            }
            return _alsoClickCampaign;
        }

        /// <summary>
        /// Loads every co-click product row from the adapter on each call; marketID does not reach
        /// the query.
        /// </summary>
        protected BrowserEventLogDS.AlsoClickProductDataTable GetDTAlsoClickProduct(String marketID)
        {
            String key = ClassKey + ".GetDTAlsoClickProduct__" + marketID;
            //这里取消Cache，因为用户可能反复在同一款式中查看不同的颜色单品，那么显示的其他商品就应该是动态的。
          
            BrowserEventLogDS.AlsoClickProductDataTable _alsoClickProduct = new AlsoClickProductTableAdapter().GetData();
            return _alsoClickProduct;
        }

        public BrowserEventLogDS.AlsoClickProductDataTable GetDTAlsoClickProduct(String styleID,String marketID)
        {
            String key = ClassKey + ".GetDTAlsoClickProduct__" + styleID + "__" + marketID;
            BrowserEventLogDS.AlsoClickProductDataTable _alsoClickProduct = (BrowserEventLogDS.AlsoClickProductDataTable)LoadObjFromCache(key);
            if (_alsoClickProduct == null)
            {
                BrowserEventLogDS.AlsoClickProductDataTable AlsoClickProductDT = GetDTAlsoClickProduct(marketID);
                // A null styleID ends up as an empty literal, ClickStyleID='', so the result is
                // cached under that style key.
                BrowserEventLogDS.AlsoClickProductRow[] rows = (BrowserEventLogDS.AlsoClickProductRow[])(AlsoClickProductDT.Select("ClickStyleID='" + (styleID == null ? null : styleID.Replace("'", "''")) + "'"));
                _alsoClickProduct = new EShop.Entity.BrowserEventLogDS.AlsoClickProductDataTable();
                foreach (BrowserEventLogDS.AlsoClickProductRow row in rows)
                {
                    _alsoClickProduct.ImportRow(row);
                }
                SaveObjToCache(key, _alsoClickProduct);
            }
            return _alsoClickProduct;
        }

        #endregion

        #region 属性定义


        #endregion

        #region 属性

        
        #endregion
    }

    /// <summary>
    /// Named integer codes 1 to 9. EventLogManager does not refer to them; GetRequestType returns
    /// IDs read from the search-engine table instead.
    /// </summary>
    public class SearchEngine
    {
        public const int Baiduspider = 1;
        public const int Googlebot = 2;
        public const int iaskspider = 3;
        public const int YodaoBot = 4;
        public const int msnbot = 5;
        public const int Sogou = 6;
        public const int Sosospider = 7;
        public const int Slurp = 8;
        public const int unknow = 9;


    }
}
