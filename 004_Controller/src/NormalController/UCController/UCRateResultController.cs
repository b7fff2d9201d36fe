/*
 * Builds rating summaries from TDesignManager data and caches each result under a key made from
 * ClassKey, the method name and its arguments. Every public method first tries the cache. Only on
 * a miss does it load the rate rows and rate options, fold each row's Rate bitmask against the
 * options' RateBit values, fill one UCRateResultDS table and save it back. An option matches a
 * rate when all of its bits are set in that rate. Cached results are returned as they are, so
 * newer rates show only once the cached entry is gone.
 */
#region System NameSpaces
using System;
#endregion

#region User NameSpaces
using Tiger.EShop.Entity;
using Tiger.EShop.BusinessLogic;
#endregion

namespace Tiger.EShop.Controller.NormalController.UCController
{
    public class UCRateResultController : BaseNormalController
    {
        /// <summary>
        /// Shared prefix of every cache ID built here; changing it means entries saved under the
        /// old prefix are no longer looked up.
        /// </summary>
        protected string ClassKey
        {
            get
            {
                return "TDesignManager__DS__";
            }
        }
        
        /// <summary>
        /// 获取文件评分
        /// </summary>
        /// <param name="objectGuid">文件ID</param>
        /// <param name="type">文件类型</param>
        /// <returns>UCRateResultDS结果</returns>
        public UCRateResultDS GetDSRateResult(Guid objectGuid, string type)
        {
            // For example, type "B" gives an ID of the form
            // TDesignManager__DS__.GetDSRateResult__{objectGuid}__B, so each object and type pair
            // is cached separately.
            string cacheID = ClassKey + ".GetDSRateResult__" + objectGuid.ToString() + "__" + type;
            CacheEntity cache = new CacheEntity();
            // A null result means a cache miss; the summary is then rebuilt and saved below.
            UCRateResultDS rds = (UCRateResultDS)cache.LoadObjFromCache(cacheID);
            if (rds == null)
            {
                rds = new UCRateResultDS();
                TDesignDS tds = TDesignManager.Instance.GetDSRateResult(objectGuid);
                // Options are chosen by the type argument, while rate rows are chosen by the
                // object GUID alone.
                TDesignDS.RateOptionDataTable dtRateOption = TDesignManager.Instance.GetDSRateOptions(type).RateOption;
                foreach (TDesignDS.ObjectRateRow row in tds.ObjectRate)
                {
                    int iRate = row.Rate;
                    foreach (TDesignDS.RateOptionRow optionRow in dtRateOption)
                    {
                        // Worked example: with options of RateBit 1, 2 and 4, a Rate of 5 matches
                        // 1 and 4 (5&1=1, 5&4=4) but not 2 (5&2=0). An option with RateBit 0
                        // matches every rate.
                        if ((optionRow.RateBit & iRate) == optionRow.RateBit)
                        {
                            // Rows are looked up by OptionID, so each option gets one row whose
                            // RateCount counts the rate rows that matched it; the first match
                            // creates the row with a count of 1.
                            UCRateResultDS.ResultRow drRow = rds.Result.FindByOptionID(optionRow.OptionID);
                            if (drRow == null)
                            {
                                drRow = rds.Result.NewResultRow();
                                drRow.OptionID = optionRow.OptionID;
                                drRow.RateCount = 1;
                                drRow.OptionName = optionRow.NameLKey;
                                rds.Result.AddResultRow(drRow);
                            }
                            else
                                drRow.RateCount += 1;
                        }
                    }
                }
                cache.SaveObjToCache(cacheID, rds, false);
            }
            return rds;
        }
        /// <summary>
        /// 获取用户评分
        /// </summary>
        /// <param name="customID">用户ID</param>
        /// <returns>UCRateResultDS结果</returns>
        public UCRateResultDS GetUserRateResult(Guid customID)
        {
            string cacheID = ClassKey + ".GetUserRateResult__" + customID.ToString();
            CacheEntity cache = new CacheEntity();
            UCRateResultDS rds = (UCRateResultDS)cache.LoadObjFromCache(cacheID);
            if (rds == null)
            {
                rds = new UCRateResultDS();
                int sum = 0;
                int count = 0;
                decimal avg = 0;
                TDesignDS tds = TDesignManager.Instance.GetDSRateResultByCustomer(customID);
                TDesignDS.RateOptionDataTable dtRateOption = TDesignManager.Instance.GetDSRateOptions("B").RateOption;
                foreach (TDesignDS.ObjectRateRow row in tds.ObjectRate)
                {
                    // Only box rates are summed, in line with the "B" options loaded above.
                    if (row.ReferenceObjectType != "B") continue;
                    int iRate = row.Rate;
                    foreach (TDesignDS.RateOptionRow optionRow in dtRateOption)
                    {
                        // Options marked "m", in any letter case, are left out of the score; only
                        // the other options add their ScoreValue.
                        if (optionRow.SingleOrMulti.ToLower() != "m")
                        {
                            if ((optionRow.RateBit & iRate) == optionRow.RateBit)
                            {
                                sum += optionRow.ScoreValue;
                                // count counts matched options, not rate rows, so one row matching
                                // two scored options adds 2.
                                count += 1;
                            }
                        }
                    }
                }
                // The average is rounded to two decimals and is 0 when nothing matched; for
                // example, a sum of 13 over a count of 3 gives 4.33.
                avg = count != 0 ? Math.Round(Convert.ToDecimal(sum) / Convert.ToDecimal(count), 2) : 0;
                UCRateResultDS.UserRateRow urRow = rds.UserRate.NewUserRateRow();
                urRow.Count = count;
                urRow.Sum = sum;
                urRow.Average = avg;
                rds.UserRate.AddUserRateRow(urRow);
                cache.SaveObjToCache(cacheID, rds, false);
            }
            return rds;
        }
        /// <summary>
        /// 获取Design评论
        /// </summary>
        /// <param name="objectGuid">DesignID</param>
        /// <returns>Design评论</returns>
        public UCRateResultDS GetDSDesignRateResult(Guid objectGuid)
        {
            string cacheID = ClassKey + ".GetDSDesignRateResult__" + objectGuid.ToString();
            CacheEntity cache = new CacheEntity();
            UCRateResultDS rds = (UCRateResultDS)cache.LoadObjFromCache(cacheID);
            if (rds == null)
            {
                rds = new UCRateResultDS();
                TDesignDS tds = TDesignManager.Instance.GetDSRateResult(objectGuid);
                TDesignDS.RateOptionDataTable dtRateOption = TDesignManager.Instance.GetDSRateOptions("B").RateOption;
                int sum = 0;
                int count = 0;
                decimal avg = 0;
                // Both dates start at DateTime.MaxValue. dateFrom drops to the earliest rate
                // CreateDate, and dateTo stays MaxValue unless the audit branch below sets it.
                DateTime dateFrom = DateTime.MaxValue;
                DateTime dateTo = DateTime.MaxValue;
                int comments = 0;
                // Unlike GetUserRateResult, rate rows are not filtered by ReferenceObjectType
                // here, though they are still matched against the "B" options.
                foreach (TDesignDS.ObjectRateRow row in tds.ObjectRate)
                {
                    int iRate = row.Rate;
                    foreach (TDesignDS.RateOptionRow optionRow in dtRateOption)
                    {
                        if (optionRow.SingleOrMulti.ToLower() != "m")
                        {
                            if ((optionRow.RateBit & iRate) == optionRow.RateBit)
                            {
                                sum += optionRow.ScoreValue;
                                count += 1;
                            }
                        }
                    }
                    if (row.CreateDate < dateFrom)
                        dateFrom = row.CreateDate;
                }

                TDesignDS dsDesings = TDesignManager.Instance.GetDSPublishedDesigns(objectGuid);
                TDesignDS.ObjectAuditDataTable dtAudit = TDesignManager.Instance.GetDTObjectAudit(objectGuid);

                // When a published design and an audit row both exist, the audit sets the scoring
                // window instead: it starts at AuditDate and lasts ScoreDate days. For example, an
                // audit on day 1 with ScoreDate 7 ends on day 8.
                if (dsDesings != null && dsDesings.Design.Count > 0 && dtAudit != null && dtAudit.Count > 0)
                {
                    dateFrom = dtAudit[0].AuditDate;
                    dateTo = dateFrom.AddDays(Convert.ToDouble(dsDesings.Design[0].ScoreDate));
                }

                avg = count != 0 ? Math.Round(Convert.ToDecimal(sum) / Convert.ToDecimal(count), 2) : 0;
                // The comment count is the number of ObjectComment rows returned for the object.
                comments = TDesignManager.Instance.GetObjectComments(objectGuid).ObjectComment.Count;
                UCRateResultDS.DesignResultRow drRow = rds.DesignResult.NewDesignResultRow();
                drRow.AvgScore = avg;
                drRow.RateCount = count;
                drRow.ScoreFromDate = dateFrom;
                drRow.ScoreToDate = dateTo;
                drRow.Comments = comments;
                if (dsDesings != null && dsDesings.Design.Count > 0)
                {
                    TDesignDS.DesignResultDataTable dtDesignResult = TDesignManager.Instance.GetDTDesignResult();
                    TDesignDS.DesignResultRow designResultRow = dtDesignResult.FindByCampIDDesignID(dsDesings.Design[0].DesignCampaignID, dsDesings.Design[0].DesignGuid);
                    if (designResultRow != null)
                    {
                        // A stored design result overrides the computed average and count field by
                        // field; -1 in either field leaves the computed value in place.
                        if (designResultRow.AverageScroe != -1)
                        {
                            drRow.AvgScore = designResultRow.AverageScroe;
                        }
                        if (designResultRow.RateCount != -1)
                        {
                            drRow.RateCount = designResultRow.RateCount;
                        }
                    }
                }

                rds.DesignResult.AddDesignResultRow(drRow);
                cache.SaveObjToCache(cacheID, rds, false);
            }
            return rds;
        }
        /// <summary>
        /// 最近评论
        /// </summary>
        /// <param name="customID">用户ID</param>
        /// <returns>评论结果</returns>
        public UCRateResultDS GutUserRates(Guid customID, Guid machineID)
        {
            // Keyed by both customer and machine, so rates looked up by machine are cached per
            // machine as well as per customer.
            string cacheID = ClassKey + ".GutUserRates__" + customID.ToString() + "__" + machineID.ToString();
            CacheEntity cache = new CacheEntity();
            UCRateResultDS rds = (UCRateResultDS)cache.LoadObjFromCache(cacheID);
            if (rds == null)
            {
                rds = new UCRateResultDS();
                TDesignDS tds = null;
                // A customer GUID takes precedence; only an empty one falls back to the machine's
                // rates.
                if (customID != Guid.Empty)
                    tds = TDesignManager.Instance.GetDSRateResultByCustomer(customID);
                else
                    tds = TDesignManager.Instance.GetDSRateResultByMachID(machineID);

                TDesignDS.RateOptionDataTable dtRateOption = TDesignManager.Instance.GetDSRateOptions("B").RateOption;
                foreach (TDesignDS.ObjectRateRow row in tds.ObjectRate)
                {
                    if (row.ReferenceObjectType != "B") continue;
                    int iRate = row.Rate;
                    UCRateResultDS.DesignsRateRow drRow =
                        rds.DesignsRate.FindByDesignID(row.ReferenceObjectGuid);
                    // Only the first rate row per design is kept; later rows for the same DesignID
                    // are skipped.
                    if (drRow != null) continue;
                    drRow = rds.DesignsRate.NewDesignsRateRow();
                    drRow.DesignID = row.ReferenceObjectGuid;
                    foreach (TDesignDS.RateOptionRow optionRow in dtRateOption)
                    {
                        if (optionRow.SingleOrMulti.ToLower() != "m")
                        {
                            // If several scored options match, the one last in option order sets
                            // Score.
                            if ((optionRow.RateBit & iRate) == optionRow.RateBit)
                                drRow.Score = optionRow.ScoreValue;
                        }
                        else
                        {
                            // Any matching "m" option sets WillBuy; nothing here sets it back to
                            // false.
                            if ((optionRow.RateBit & iRate) == optionRow.RateBit)
                                drRow.WillBuy = true;
                        }
                    }
                    rds.DesignsRate.AddDesignsRateRow(drRow);
                }
                cache.SaveObjToCache(cacheID, rds, false);
            }
            return rds;
        }
    }
}
