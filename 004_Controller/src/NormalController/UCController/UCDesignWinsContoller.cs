/*
 * Builds and caches a two-column ID/Name list of design campaigns taken from the winner rows, and
 * passes winner-by-date queries to TDesignManager. The list is cached under the key
 * TDesign.GetCampaign, so once built, later calls return the cached table without querying the
 * manager.
 */
using System;
using System.Data;
using Tiger.EShop.BusinessLogic;
using Tiger.EShop.Entity;
namespace Tiger.EShop.Controller.NormalController.UCController
{
    /// <summary>
    /// UCDesignWinsContoller 的摘要說明。
    /// </summary>
    public class UCDesignWins : BaseNormalController
    {

        private String  _classKey = "TDesign";
        public UCDesignWins()
        {
        }



        /// <summary>
        /// 創建數據集
        /// </summary>
        /// <returns></returns> 
        private DataTable GetCampaignDT()
        {
            DataTable dt = new DataTable();
            dt.Columns.Add("ID" ,   typeof(int));
            dt.Columns.Add("Name" , typeof(string));
            return dt;
        }


        public DataTable GetCampaign()
        {
            string cacheKey = this._classKey + ".GetCampaign";
            // A null result from the cache counts as a miss and triggers a rebuild from the winner
            // data.
            DataTable dt = (DataTable)Cache.LoadObjFromCache(cacheKey);
            if (dt == null)
            {
                dt = GetCampaignDT();
                TDesignDS ds = TDesignManager.Instance.GetDesignWinner();
                int NowID = 0;
                for (int i = 0; i < ds.DesignWinner.Count; i++)
                {
                        // A row is added only when the ID differs from the previous row's, so runs
                        // of adjacent rows with one campaign ID collapse into one entry named by
                        // the first row's Description; e.g. IDs 3,3,5,3 give 3,5,3.
                        if (NowID != ds.DesignWinner[i].ID)
                        {
                            DataRow dr = dt.NewRow();
                            dr["ID"] = ds.DesignWinner[i].ID;
                            dr["Name"] = ds.DesignWinner[i].Description;
                            dt.Rows.Add(dr);
                            NowID = ds.DesignWinner[i].ID;
                        }
                }
                Cache.SaveObjToCache(cacheKey, dt, false);
            }
            return dt;
        }
        public TDesignDS GetWinnerByDate(int type)
        {
            return TDesignManager.Instance.GetWinnerByDate(type);
        }
        public TDesignDS GetWinnerByDate2(int type)
        {
            return TDesignManager.Instance.GetWinnerByDate2(type);
        }
    }
}
