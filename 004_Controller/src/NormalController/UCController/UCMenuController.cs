/*
 * Supplies menu data for a market. It combines the tab and brand menus for a market and brand into
 * one dataset, and finds the tab ID of the forum tab.
 */
using System;

using Tiger.EShop.Entity;
using Tiger.EShop.BusinessLogic;

namespace Tiger.EShop.Controller.NormalController.UCController
{
    public class UCMenuController : BaseNormalController
    {
        public ConfiguationDS GetDSMenu(string marketID, string brandID)
        {
            ConfiguationDS ucMenuDS = new ConfiguationDS();
            // Merging into a fresh dataset gives callers one object that holds both tables.
            ucMenuDS.TabMenu.Merge(ConfiguationManager.Instance.GetDTTabMenu(marketID, brandID));
            ucMenuDS.BrandMenu.Merge(ConfiguationManager.Instance.GetDTBrandMenu(marketID, brandID));

            return ucMenuDS;
        }

        public string GetForumTabID(string marketID)
        {
            // Takes the first tab whose Type is exactly 'FORUM'. Returns an empty string when the
            // market has none.
            ConfiguationDS.TabMenuRow[] rows = (ConfiguationDS.TabMenuRow[])ConfiguationManager.Instance.GetDTTabMenu(marketID).Select("Type='FORUM'");
            string result = string.Empty;

            if (rows.Length > 0)
            {
                result = rows[0].TabID;
            }

            return result;
        }
    }
}
