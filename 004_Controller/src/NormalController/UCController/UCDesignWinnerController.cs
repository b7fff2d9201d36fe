/*
 * Queries design-contest winners through TDesignManager. It offers yes/no checks by author or
 * design, an author's winning designs, the full winner list, one design's winner row, and tee
 * style code tables. Most methods pass straight through; GetDesignWinner and GetWinnerDesign
 * filter the manager's DesignWinner table in memory.
 */
using System;
using System.Data;
using Tiger.EShop.BusinessLogic;
using Tiger.EShop.Entity;
namespace Tiger.EShop.Controller.NormalController.UCController
{
    /// <summary>
    /// UCDesignWinnerController 的摘要描述
    /// </summary>
    public class UCDesignWinnerController : BaseNormalController
    {
        public UCDesignWinnerController()
        {
        }


  

        /// <summary>
        /// 判斷指定的使用者是不是大赛獲獎用戶
        /// </summary>
        /// <returns></returns>
        public bool IsWinner(Guid authID)
        {
            return TDesignManager.Instance.IsWinner(authID);
        }


        public bool IsWinDesign(Guid designID)
        {
            return TDesignManager.Instance.IsWinDesign(designID);
        }

        /// <summary>
        /// 根據作者ID查詢是否有中獎
        /// </summary>
        /// <param name="authID"></param>
        /// <returns></returns>
        public TDesignDS GetDesignByWinner(Guid authID)
        {
            return TDesignManager.Instance.GetDesignByWinner(authID);
        }


        /// <summary>
        /// 獲取大賽獲獎列表
        /// </summary>
        /// <returns></returns>
        public TDesignDS GetDesignWinner()
        {
            TDesignDS desDs = new TDesignDS();
            TDesignDS.DesignWinnerDataTable destDt = desDs.DesignWinner;
            TDesignDS tempDds = TDesignManager.Instance.GetDesignWinner();
            foreach (TDesignDS.DesignWinnerRow dRow in tempDds.DesignWinner)
            {
                // Builds the result in a new, empty data set and copies a source row only if no
                // row with the same Date text and AutherID was copied yet, so each author appears
                // once per date even when the manager returns several rows for that pair.
                DataRow[] drs = destDt.Select("Date='" + dRow.Date.ToString() + "' and AutherID='" + dRow.AutherID.ToString() + "'");
                if (drs == null || drs.Length == 0)
                {
                    destDt.ImportRow(dRow);
                }
            }
            return desDs;
        }

        /// <summary>
        /// 根據設計ID登入獲獎名單
        /// </summary>
        /// <param name="design"></param>
        /// <returns></returns>
        public TDesignDS.DesignWinnerRow GetWinnerDesign(Guid design)
        {
            TDesignDS ds = TDesignManager.Instance.GetDesignWinner();
            // Filters the full winner list by ObjectID; when several rows match only the first is
            // returned, and null means the design has no winner row.
            TDesignDS.DesignWinnerRow[] rs = (TDesignDS.DesignWinnerRow[])ds.DesignWinner.Select("ObjectID='" + design.ToString() + "'");
            if (rs != null && rs.Length > 0)
                return rs[0];
            return null;
        }


        public TDesignDS.METeeStyleCodeDataTable GetMETeeStyleCode(Guid design)
        {
            TDesignDS ds = TDesignManager.Instance.GetMETeeStyleCodeByID(design);
            // Both style-code methods return only the METeeStyleCode table of the manager's data
            // set, one looked up by design GUID and the other by style and color.
            return ds.METeeStyleCode;
        }

        public TDesignDS.METeeStyleCodeDataTable GetMETeeByStyleColor(string style, string color)
        {
            TDesignDS ds = TDesignManager.Instance.GetMETeeByStyleCode(style, color);
            return ds.METeeStyleCode;
        }
    }
}
