/*
 * Looks up list entries by keyword. The keyword is first cleaned with the search controller's
 * FormatSearchParam, then only the remaining text is passed to TDesignManager, and the rows that
 * come back are returned newest first.
 */
namespace Tiger.EShop.Controller.NormalController.ServiceController
{
    using System.Data;
    using System.Linq;
    using System.Web;
    using System.Web.Services;
    using Tiger.EShop.Controller;
    using Tiger.EShop.Entity;
    using Tiger.EShop.BusinessLogic;

    /// <summary>
    /// 查看T-design搜索服务
    /// </summary>
    public class SCSearchTDesignController : BaseNormalController
    {
        private SCSearchProductController _searchController;

        /// <summary>
        /// 搜索产品控制器
        /// </summary>
        public SCSearchProductController SearchProductController
        {
            get
            {
                if (this._searchController == null)
                {
                    // The search controller is created on first use with this controller's market,
                    // language, customer and promotion code, and that same instance is reused for
                    // later calls.
                    this._searchController = NormalControllerFactory<SCSearchProductController>.CreateController(this.CurrentMarketID, this.CurrentLanguage, this.CustomerGuid, this.PromotionCode);
                }
                return _searchController;
            }
        }

        /// <summary>
        /// 根据搜索关键字获得返回结果集
        /// </summary>
        /// <param name="keyword"></param>
        /// <returns></returns>
        public TDesignDS.EverythingListRow[] GetEverythingListBySearchKey(string keyword)
        {
            string formatedKeyWord = "";
            decimal formatedKeyWordFromPrice = 0M;
            decimal formatedKeyWordToPrice = 0M;
            string formatedKeyWordProductID = "";
            // Price bounds and product IDs are stripped out of the raw input; only formatedKeyWord
            // is used in the query below.
            this.SearchProductController.FormatSearchParam(keyword, ref formatedKeyWord, ref formatedKeyWordFromPrice, ref formatedKeyWordToPrice, ref formatedKeyWordProductID);


            Tiger.EShop.Entity.TDesignDS.EverythingListDataTable dt = Tiger.EShop.BusinessLogic.TDesignManager.Instance.GetDTEverythingListBySearchKey(this.CurrentMarketID, formatedKeyWord);
            Tiger.EShop.Entity.TDesignDS.EverythingListRow[] rows = new Tiger.EShop.Entity.TDesignDS.EverythingListRow[0];
            // Rows are sorted by SortDate, then SortIndex, SortValue and SortTime, all descending;
            // when there are no rows, the empty array from above is returned.
            if (dt.Count > 0) rows = (Tiger.EShop.Entity.TDesignDS.EverythingListRow[])dt.Select("", "SortDate desc, SortIndex desc, SortValue desc, SortTime desc");

            return rows;
        }
    }
}
