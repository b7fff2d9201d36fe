using System;
using Tiger.EShop.BusinessLogic;
using Tiger.EShop.Entity;

namespace Tiger.EShop.Controller.NormalController.UCController
{
    /// <summary>
    /// 帖子相关样式控制器
    /// </summary>
    public class UCTopicStyleController : BaseNormalController
    {
        /// <summary>
        /// 根据样式获取话题贴
        /// </summary>
        /// <param name="styleID">款号</param>
        /// <returns>供显示的话题数据</returns>
        public TDesignDS GetBlogListByStyle(string styleID)
        {
            // Topics are limited to the current market.
            return TDesignManager.Instance.GetBlogListByStyle(styleID,CurrentMarketID);
        }

        /// <summary>
        /// 根据话题GUID获取话题详细数据
        /// </summary>
        /// <param name="topicID">话题GUID</param>
        /// <returns>话题详细数据</returns>
        public TDesignDS GetTopicDetail(Guid topicID)
        {
            // Not scoped to the current market; any topic GUID resolves.
            return TDesignManager.Instance.GetTopicDetail(topicID);
        }

        /// <summary>
        /// 获取在职样式的话题相关性自然度配置
        /// </summary>
        /// <param name="market">市场</param>
        /// <returns></returns>
        public TDesignDS.OnHandStyleTopicDataTable GetOnHandStyleTopic(string market)
        {
            // The market comes from the caller, not CurrentMarketID.
            return TDesignManager.Instance.GetOnhandStyleTopicProperty(market);
        }
    }
}
