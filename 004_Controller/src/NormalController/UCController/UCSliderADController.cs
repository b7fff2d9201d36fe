using System;
using System.Linq;
using Tiger.EShop.BusinessLogic;
using Tiger.EShop.Entity;
using System.Data;
using Tiger.Common;

namespace Tiger.EShop.Controller.NormalController.UCController
{
    /// <summary>
    /// 首页滚动广告
    /// </summary>
    public class UCSliderADController : BaseNormalController
    {
        /// <summary>
        /// 取得广告信息
        /// </summary>
        /// <param name="key">广告主键</param>
        /// <returns>广告信息</returns>
        public DataTable GetADItem(string key)
        {
            // Keys containing key are read as key + "_<id>_<part>". For key "AD", "AD_3_head"
            // becomes "_3_head" and splits to ["", "3", "head"].
            ConfiguationDS.HtmlContentRow[] items = ConfiguationManager.Instance.GetKeysContain(CurrentMarketID,key);
            // The table always has the columns ID, HeaderKey and ContentKey, so the caller gets an
            // empty table rather than null when nothing matches.
            DataTable dt = GenDataStrct();
            if (items != null && items.Length > 0)
            {
                foreach (ConfiguationDS.HtmlContentRow ds in items)
                { 
                    // The bare base key holds no ad id and is skipped.
                    if (ds.Key != key)
                    {
                        // Replace removes every occurrence of key, not only the leading one. Each
                        // remaining key must then have at least three '_'-separated segments.
                        string newKey = ds.Key.Replace(key, "");
                        string[] aKeys = newKey.Split("_".ToCharArray());
                        // A non-numeric id segment drops that key, so the Select filter below only
                        // ever sees digits.
                        if (!SystemFunction.IsNumeric(aKeys[1]))
                        { 
                            continue;                        
                        }
                        int AD_ID = Convert.ToInt32(aKeys[1]);
                        // Head and cont keys for the same id are merged into one row. The later
                        // key of the same part overwrites the earlier one.
                        DataRow[] rows = dt.Select("ID=" + aKeys[1]);
                        if (rows != null && rows.Length > 0)
                        {
                            if (aKeys[2].ToLower() == "head")
                            {
                                rows[0]["HeaderKey"] = ds.Key;
                            }
                            else if (aKeys[2].ToLower() == "cont")
                            {
                                rows[0]["ContentKey"] = ds.Key;
                            }
                        }
                        else
                        {
                            // Suffixes other than head or cont still create the row, with both
                            // keys left empty.
                            DataRow newRow = dt.NewRow();
                            newRow["ID"] = AD_ID;
                            newRow["HeaderKey"] = "";
                            newRow["ContentKey"] = "";

                            if (aKeys[2].ToLower() == "head")
                            {
                                newRow["HeaderKey"] = ds.Key;
                            }
                            else if (aKeys[2].ToLower() == "cont")
                            {
                                newRow["ContentKey"] = ds.Key;
                            }
                            dt.Rows.Add(newRow);
                        }
                    }
                }
            }
            return dt;
        }

        /// <summary>
        /// 生成广告数据结构
        /// </summary>
        /// <returns></returns>
        private DataTable GenDataStrct()
        {
            // Column names here must match the names that GetADItem reads and writes.
            DataTable rtn = new DataTable();
            rtn.Columns.Add("ID", typeof(int));
            rtn.Columns.Add("HeaderKey", typeof(string));
            rtn.Columns.Add("ContentKey", typeof(string));
            return rtn;
        }
    }
}
