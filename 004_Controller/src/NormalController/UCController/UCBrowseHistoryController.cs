/*
 * Builds a machine's recent browse history: at most five distinct keys, each made by joining
 * StyleID and ColorID, with the newest click first.
 */
using System;
using System.Collections.Generic;

using Tiger.EShop.Entity;
using Tiger.EShop.BusinessLogic;

namespace Tiger.EShop.Controller.NormalController.UCController
{
    public class UCBrowseHistoryController : BaseNormalController
    {
        public SortedList<int, string> GetBrowsHistory(Guid machineGUID)
        {
            SortedList<int, string> result = new SortedList<int, string>();
            BrowserEventLogDS.ClickProductLogDataTable dt = EventLogManager.Instance.GetDTClickProductLog(machineGUID);

            // Sorting the default view by ClickDate descending puts the newest clicks first; the
            // table's own row order stays unchanged.
            dt.DefaultView.Sort = "ClickDate desc";
            int recordCount = 0;
            int index = 0;
            while (index < dt.DefaultView.Count)
            {
                try
                {
                    BrowserEventLogDS.ClickProductLogRow row = (BrowserEventLogDS.ClickProductLogRow)dt.DefaultView[index].Row;
                    // Repeated keys are skipped, and the numbers 1, 2, 3 follow the order of first
                    // appearance. Example: clicks A1, B2, A1, C3 give {1:A1, 2:B2, 3:C3}.
                    if (!result.ContainsValue(row.StyleID + row.ColorID))
                    {
                        recordCount++;
                        result.Add(recordCount, row.StyleID + row.ColorID);
                    }
                }
                catch
                {
                }

                if (recordCount >= 5) break;

                index++;
            }
            
            return result;
        }
    }
}
