using System;
using Ixdenex.EShop.BusinessLogic;
using ESUtilities;
using Ixdenex.EShop.Entity;
namespace Ixdenex.EShop.Controller.NormalController.UCController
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
