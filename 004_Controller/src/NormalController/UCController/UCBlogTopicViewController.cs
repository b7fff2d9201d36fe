/*
 * Fetches a blog topic as a dataset by passing its GUID straight to TDesignManager.
 */
using System;

using Tiger.EShop.BusinessLogic;
using Tiger.EShop.Entity;

namespace Tiger.EShop.Controller.NormalController.UCController
{
    public class UCBlogTopicViewController:BaseNormalController
    {
        public TDesignDS GetBlogTopic(Guid topicID)
        {
            TDesignDS result = TDesignManager.Instance.GetBlogListByTopic(topicID);

            return result;
        }

    }
}
