/*
 * Read-only helper for viewing published designs: GetDesignVersions asks TDesignManager for the
 * published versions linked to a design GUID, GetDSPublishedDesign for a single published design
 * by ID, and both return the manager's TDesignDS unchanged.
 */
using System;
using Tiger.EShop.BusinessLogic;
using Tiger.EShop.Entity;
namespace Tiger.EShop.Controller.NormalController.UCController
{
    /// <summary>
    /// UCCritiquesAndDesignViewController 的摘要描述
    /// </summary>
    public class UCCritiquesAndDesignViewController : BaseNormalController
    {
        public UCCritiquesAndDesignViewController()
        {
        }


        public TDesignDS GetDesignVersions(Guid lastDesignGuid)
        {
            return TDesignManager.Instance.GetDSPublishedDesignsVersions(lastDesignGuid);
        }

        public TDesignDS GetDSPublishedDesign(Guid designID)
        {
            return TDesignManager.Instance.GetDSPublishedDesigns(designID);
        }
    }
}
