/*
 * Query wrapper over TDesignManager for lists of published critiques and designs; each method
 * passes its arguments straight to a manager call and returns the TDesignDS it gets back. The
 * critiqueOrDesign argument picks the type, C for critiques and D for designs. The methods differ
 * in how the list is narrowed: by a text filter, an author GUID, a comment flag, a rating user or
 * a watching customer.
 */
using System;
using Tiger.EShop.BusinessLogic;
using Tiger.EShop.Entity;
namespace Tiger.EShop.Controller.NormalController.UCController
{
    /// <summary>
    /// UCCritiquesAndDesignListController 的摘要描述
    /// </summary>
    public class UCCritiquesAndDesignListController : BaseNormalController
    {
        public UCCritiquesAndDesignListController()
        {
        }


        /// <summary>
        /// 查詢已發表的【評論】與【設計】列表
        /// </summary>
        /// <param name="critiqueOrDesign">設計類型(C:評論,D:設計)</param>
        public TDesignDS GetDesigns(string critiqueOrDesign, string filter)
        {
            return TDesignManager.Instance.GetDSPublishedDesigns(critiqueOrDesign, filter);
        }
        public TDesignDS GetDesigns(string critiqueOrDesign, Guid authorGuid)
        {
            // Same manager method as the overload above, but its Guid form, so the list is
            // narrowed by author instead of by a filter string.
            return TDesignManager.Instance.GetDSPublishedDesigns(critiqueOrDesign, authorGuid);
        }

        public TDesignDS GetDesignsWithComment(string critiqueOrDesign)
        {
            // Passes true as the second argument, which selects the manager overload taking a bool
            // rather than a filter or author.
            return TDesignManager.Instance.GetDSPublishedDesigns(critiqueOrDesign, true);
        }

        /// <summary>
        /// 查詢使用者參與評論的列表
        /// </summary>
        public TDesignDS GetUserRateDesigns(string critiqueOrDesign, Guid userID)
        {
            return TDesignManager.Instance.GetDSUserRateDesigns(critiqueOrDesign, userID);
        }

        /// <summary>
        /// 查詢客戶關注的設計列表
        /// </summary>
        /// <param name="critiqueOrDesign"></param>
        /// <returns></returns>
        public TDesignDS GetDesignsByWatch(string critiqueOrDesign, Guid custID)
        {
            return TDesignManager.Instance.GetDSDesignsByWatch(critiqueOrDesign, custID);
        }
    }
}
