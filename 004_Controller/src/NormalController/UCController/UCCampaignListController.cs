/*
 * Collects advertising campaign rows for the current market into a new PromotionDS. Rows are
 * chosen by product category, by a filter prefix, by campaign IDs logged for a machine, or all of
 * them are taken. Each public method loads the market's campaign table from PromotionManager and
 * picks rows by the Filter column or by key. It then appends "&CampaignID=" plus the row ID to
 * each chosen row's URL in that loaded table and imports the row into the result. The category
 * path walks ProductManager's category tree through the recursive FillCampaign.
 */
using System.Data;
using System.Collections.Generic;
using Tiger.EShop.Entity;
using Tiger.EShop.BusinessLogic;

namespace Tiger.EShop.Controller.NormalController.UCController
{
	public class UCCampaignListController : BaseNormalController
	{
		/// <summary>
		/// Returns campaigns of the category and all its descendants, ordered by Sort. If none
		/// match, it retries from the root of the category's tree. An unknown categoryID yields an
		/// empty dataset.
		/// </summary>
		public PromotionDS GetCampaign(string categoryID, string brandID)
		{
			PromotionDS dspCampaign = new PromotionDS();

			ProductDS dsCategory = ProductManager.Instance.GetDSCategory(this.CurrentMarketID, this.CurrentLanguage);
			PromotionDS.CampaignDataTable dtpCampaign = PromotionManager.Instance.GetDTCampaign(this.CurrentMarketID);

			ProductDS.CategoryRow drCategory = dsCategory.Category.FindByCategoryID(categoryID);
			if (drCategory != null)
			{
				PromotionDS.CampaignDataTable drpCampaignSelected = new PromotionDS.CampaignDataTable();
				FillCampaign(brandID, ref drpCampaignSelected, ref drCategory, ref dtpCampaign);
				// The fallback pass runs only when the first pass imported nothing, so no row gets
				// the CampaignID suffix twice within one call.
				if (drpCampaignSelected.Count == 0)
				{
					// Follows parent links until reaching a category with no parent, which is the
					// root of this tree.
					while (drCategory.CategoryRowParent != null)
						drCategory = dsCategory.Category.FindByCategoryID(drCategory.ParentCategoryID);
					FillCampaign(brandID, ref drpCampaignSelected, ref drCategory, ref dtpCampaign);
				}
				// Each Select sorted rows only within one category, so the merged rows are sorted
				// again before being copied out.
				drpCampaignSelected.DefaultView.Sort = "Sort";
				for (int i = 0; i < drpCampaignSelected.DefaultView.Count; i++)
				{
					dspCampaign.Campaign.ImportRow(drpCampaignSelected.DefaultView[i].Row);
				}
			}

			return dspCampaign;
		}
		
		public PromotionDS GetCampaign()
		{
			PromotionDS dspCampaign = new PromotionDS();

			PromotionDS.CampaignDataTable dtpCampaign = PromotionManager.Instance.GetDTCampaign(this.CurrentMarketID);
			dtpCampaign.DefaultView.Sort = "Sort";
			for (int i = 0; i < dtpCampaign.DefaultView.Count; i++)
			{
                PromotionDS.CampaignRow row = (PromotionDS.CampaignRow)dtpCampaign.DefaultView[i].Row;
                row.URL = row.URL + "&CampaignID=" + row.ID.ToString();
                dspCampaign.Campaign.ImportRow(row);
			}

			return dspCampaign;
		}

        /// <summary>
        /// Uses the same Filter matching as FillCampaign, but against a caller-given prefix instead
        /// of a category ID. filter must not be null because it is trimmed.
        /// </summary>
        public PromotionDS GetCampaign1(string filter, string brandID)
        {
            PromotionDS dspCampaign = new PromotionDS();

            PromotionDS.CampaignDataTable dtpCampaign = PromotionManager.Instance.GetDTCampaign(this.CurrentMarketID);
            PromotionDS.CampaignRow[] selectedRows;
            if (brandID == "XXX" || string.IsNullOrEmpty(brandID))
            {
                selectedRows = (PromotionDS.CampaignRow[])dtpCampaign.Select("Filter like '" + filter.Trim() + "%'", "sort");
            }
            else
            {
                selectedRows = (PromotionDS.CampaignRow[])dtpCampaign.Select("Filter='" + filter.Trim() + "_" + brandID + "' or Filter='" + filter.Trim() + "_XXX'", "sort");
            }

            foreach (PromotionDS.CampaignRow row in selectedRows)
            {
                row.URL = row.URL + "&CampaignID=" + row.ID.ToString();
                dspCampaign.Campaign.ImportRow(row);
            }
            return dspCampaign;
        }

        /// <summary>
        /// Keeps the order of the IDs returned by EventLogManager. IDs with no campaign in the
        /// current market are skipped.
        /// </summary>
        public PromotionDS GetCampaign(System.Guid machineGUID)
        {
            PromotionDS dspCampaign = new PromotionDS();

            PromotionDS.CampaignDataTable dtpCampaign = PromotionManager.Instance.GetDTCampaign(this.CurrentMarketID);
            List<int> campaignIDs = EventLogManager.Instance.GetAlsoViewCampaign(machineGUID);
            foreach (int campaignID in campaignIDs)
            {
                PromotionDS.CampaignRow drpcampaign = dtpCampaign.FindByMarketIDID(CurrentMarketID, campaignID);
                if (drpcampaign != null)
                {
                    drpcampaign.URL = drpcampaign.URL + "&CampaignID=" + drpcampaign.ID.ToString();
                    dspCampaign.Campaign.ImportRow(drpcampaign);
                }
            }
            return dspCampaign;
        }

		/// <summary>
		/// Works depth-first: it adds the category's own matches, then recurses into each child
		/// category, appending everything to selectedCampaigns.
		/// </summary>
		private void FillCampaign(string brandID, ref PromotionDS.CampaignDataTable selectedCampaigns, ref ProductDS.CategoryRow category, ref PromotionDS.CampaignDataTable allCampaigns)
		{
			// 添加当前产品分类的广告Banner
			PromotionDS.CampaignRow[] drpCampaign;
			// With no brand or the "XXX" brand, every Filter starting with the category ID
			// matches. Otherwise only "<categoryID>_<brandID>" or "<categoryID>_XXX" match; for
			// example, category A01 with brand B7 selects Filter A01_B7 or A01_XXX.
			if (brandID == "XXX" || string.IsNullOrEmpty(brandID))
				drpCampaign = (PromotionDS.CampaignRow[])allCampaigns.Select("Filter like '" + category.CategoryID.Trim() + "%'", "Sort");
			else
				drpCampaign = (PromotionDS.CampaignRow[])allCampaigns.Select("Filter='" + category.CategoryID.Trim() + "_" + brandID + "' or Filter='" + category.CategoryID.Trim() + "_XXX'", "Sort");

			foreach (PromotionDS.CampaignRow row in drpCampaign)
			{
				row.URL = row.URL + "&CampaignID=" + row.ID.ToString();
				selectedCampaigns.ImportRow(row);
			}

			// 遍历每一个子产品目录
			for (int counter = 0; counter < category.GetCategoryRows().Length; counter++)
			{
				ProductDS.CategoryRow childCategory = (ProductDS.CategoryRow)category.GetCategoryRows()[counter];
				FillCampaign(brandID, ref selectedCampaigns, ref childCategory, ref allCampaigns);
			}
        }
	}
}
