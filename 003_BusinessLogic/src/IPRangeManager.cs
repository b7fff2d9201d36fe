/*
 * Resolves an IPv4 string to an Address from WebSiteMaster. It turns the IP into a number, finds
 * an IPRang row whose FromValue–ToValue range contains it, takes that row's Type, and looks up the
 * WebSiteMaster row with the same Type. Both tables sit in one static dataset, filled on first
 * Instance access and refilled by RefreshAllData. padlock guards creation, reload and lookup, so a
 * lookup never reads tables while they are being refilled.
 */
using System;
using Tiger.EShop.Entity;
using IPRangDSTableAdapters = Tiger.EShop.Entity.IPRangDSTableAdapters;

namespace Tiger.EShop.BusinessLogic
{
    public class IPRangeManager: BusinessLogicManager
    {        
        private static IPRangeManager instance = null;
        private static readonly object padlock = new object();
        private static string _classid = "IPRangeManager";
        private static IPRangDS _ds = null;

        public static IPRangeManager Instance
        {
            get
            {
                lock (padlock)
                {
                    if (instance == null)
                    {
                        instance = new IPRangeManager();
                        // _ds must exist before LoadIPData, which fills its tables directly.
                        _ds = new IPRangDS();
                        LoadIPData();
                    }
                    return instance;
                }
            }
        }

        protected static void LoadIPData()
        {
            IPRangDSTableAdapters.IPRangTableAdapter ad = new IPRangDSTableAdapters.IPRangTableAdapter();
            ad.Fill(_ds.IPRang, string.Empty);

            IPRangDSTableAdapters.WebSiteMasterTableAdapter ad2 = new IPRangDSTableAdapters.WebSiteMasterTableAdapter();
            ad2.Fill(_ds.WebSiteMaster);
        }

        /// <summary>
        /// Can run before Instance was ever read; it then creates the dataset itself, otherwise it
        /// clears both tables and refills them.
        /// </summary>
        public static void RefreshAllData()
        {
            lock (padlock)
            {
                if (_ds != null)
                {
                    _ds.WebSiteMaster.Clear();
                    _ds.IPRang.Clear();
                }
                else
                {
                    _ds = new IPRangDS();
                }
                LoadIPData();
            }
        }


        /// <summary>
        /// Returns an empty string when no range or no site matches; with several matches the first
        /// row of each Select is used.
        /// </summary>
        public string  GetIPWebSiteRef(string ip)
        { 
            string strsub = string.Empty;

            long ipv = ConvertIP2Int(ip);

            lock (padlock)
            {
                IPRangDS.IPRangRow[] rows = (IPRangDS.IPRangRow[]) _ds.IPRang.Select("FromValue<=" + ipv.ToString() + " and ToValue>=" + ipv.ToString());

                if (rows != null && rows.Length != 0)
                {
                    int t = rows[0].Type;

                    IPRangDS.WebSiteMasterRow[] rows2 = (IPRangDS.WebSiteMasterRow[])_ds.WebSiteMaster.Select("Type=" + t.ToString());
                    if (rows2 != null && rows2.Length != 0)
                    {
                        strsub = rows2[0].Address;
                    }
                }
            }

            return strsub;
        }

        protected override string ClassKey
        {
            get
            {
                return base.ClassKey + '.' + _classid;
            }
        }

        public static long ConvertIP2Int(string ip)
        {
            long iret = 0;
            string[] ips = ip.Split(".".ToCharArray());
            if (ips != null && ips.Length == 4)
            {
                iret = Convert.ToInt64(ips[0]) * 16777216 + Convert.ToInt64(ips[1]) * 65536 + Convert.ToInt64(ips[2]) * 256 + Convert.ToInt64(ips[3]);
            }
            return iret;
        }
    }
}
