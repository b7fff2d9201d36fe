using System;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Web.UI.HtmlControls;

using System.Collections.Generic;
using Tiger.EShop.BusinessLogic;
using Tiger.EShop.Entity;

namespace Tiger.EShop.Controller.NormalController.UCController
{
    public class UCProductMenuController : BaseNormalController
    {
        public string CacheKey
        {
            get
            {
                return "PRODUCTMENU";
            }
        }

        public ProductDS GetTagMenu(string tagid)
        {
            // Defaults to respecting inventory.
            return GetTagMenu(tagid, false);
        }

        public ProductDS GetTagMenu(string tagid, bool ignoreInventory)
        {
            return ProductManager.Instance.GetTagMenu(this.CurrentBrandID, this.CurrentMarketID, tagid, this.CustomerLevelID, ignoreInventory, CurrentLanguage);
        }

        /// <summary>
        /// Asks the factory on every access instead of keeping a field.
        /// </summary>
        private UCEverythingListController EverythingController
        {
            get
            {
                UCEverythingListController everythingControl = NormalControllerFactory<UCEverythingListController>.CreateController();
                return everythingControl;
            }
        }
        public TDesignDS.EverythingListRow[] GetGuidRead(string type, int nRecords)
        {
            return GetGuidRead(type, nRecords, string.Empty);
        }

        public TDesignDS.EverythingListRow[] GetGuidRead(string type, int nRecords, string brand)
        {
            List<TDesignDS.EverythingListRow> listGuidRead = new List<TDesignDS.EverythingListRow>();

            TDesignDS.EverythingListRow[] rows = this.EverythingController.GetEverythingList(type, false, true, brand);
            int count = 0;
            // Rows with blank titles are skipped without counting toward nRecords, so this may
            // scan past nRecords rows. For example, with nRecords 2 and titles "A", " ", "B", it
            // returns A and B after three rows. A zero or negative nRecords gives an empty array.
            for (int number = 0; number < nRecords; )
            {
                // Running out of rows ends the loop early, so fewer than nRecords rows can come
                // back.
                if (count >= rows.Length)
                {
                    break;
                }
                else
                {
                    if (rows[count].Title.Trim().Length > 0)
                    {
                        listGuidRead.Add(rows[count]);
                        number++;
                    }
                    count++;
                }
            }

            return listGuidRead.ToArray();
        }

        public bool IsJuniorGender(string selectedBrand, string tabID)
        {
            // Stays false when the market and brand have no tab menu or the tab is not found.
            bool flag = false;
            ConfiguationDS.TabMenuDataTable tabMenu = ConfiguationManager.Instance.GetDTTabMenu(CurrentMarketID, selectedBrand);

            if (tabMenu != null)
            {
                ConfiguationDS.TabMenuRow tab = tabMenu.FindByMarketIDBrandIDTabID(CurrentMarketID, selectedBrand, tabID);
                if (tab != null)
                {
                    // Only the lowest bit of Attribute is tested; other bits are ignored.
                    if ((tab.Attribute & 1) == 1)
                        flag = true;
                }
            }

            return flag;
        }


    }
}
