/*
 * Handles blog posts about product styles. It lists topic categories, builds and saves a topic
 * post, and reads the posts of a topic. It also hands out product and rating controllers built
 * with this controller's own market, language, customer and promotion code.
 */
using System;

using Tiger.EShop.Entity;
using Tiger.EShop.BusinessLogic;
using Tiger.EShop.Controller.NormalController.ServiceController;

namespace Tiger.EShop.Controller.NormalController.UCController
{
    public class UCBlogPostController : BaseNormalController
    {
        public SCProductController ProductController
        {
            get
            {
                // A new controller is created on every get. Callers that need a single instance
                // should keep the returned reference.
                SCProductController controller = NormalControllerFactory<SCProductController>
                    .CreateController(this.CurrentMarketID, this.CurrentLanguage, this.CustomerGuid, this.PromotionCode);
                return controller;
            }
        }

        public UCRateController RateController
        {
            get
            {
                UCRateController controller = NormalControllerFactory<UCRateController>
                    .CreateController(this.CurrentMarketID, this.CurrentLanguage, this.CustomerGuid, this.PromotionCode);
                return controller;
            }
        }

        public TDesignDS.TopicCategoryDataTable TopicCategoryList()
        {
            return TDesignManager.Instance.GetDTTopicCategory();
        }

        public bool PostStyleTopic(TDesignDS.TopicPostDataTable TopicPost)
        {
            return TDesignManager.Instance.PostStyleTopic(TopicPost);
        }

        /// <summary>
        /// Builds a one-row post table with a fresh GUID, the current time and status "Y", then
        /// saves it through the table overload. Returns the new post GUID on success and Guid.Empty
        /// when saving reports failure, so callers test for Guid.Empty.
        /// </summary>
        public Guid PostStyleTopic(string subject, string content, byte category, string styleID, Guid author)
        {
            TDesignDS.TopicPostDataTable TopicPostDT = new TDesignDS.TopicPostDataTable();
            TDesignDS.TopicPostRow TopicPostRow = TopicPostDT.NewTopicPostRow();
            TopicPostRow.TopicPostGuid = Guid.NewGuid();
            TopicPostRow.Subject = subject;
            TopicPostRow.Content = content;
            TopicPostRow.TopicCategoryID = category;
            TopicPostRow.ReferenceStyle = styleID;
            TopicPostRow.Author = author;
            TopicPostRow.CreateDate = DateTime.Now;
            TopicPostRow.Status = "Y";
            TopicPostDT.AddTopicPostRow(TopicPostRow);
            // The GUID returned is read back from the row built above, so it matches what was
            // handed to the manager.
            if (PostStyleTopic(TopicPostDT))
                return TopicPostRow.TopicPostGuid;
            else
                return Guid.Empty;
        }

        public  TDesignDS.TopicPostDataTable GetTopicPost(Guid topicID)
        {
            return TDesignManager.Instance.GetDTTopicPostByTopic(topicID);
        }

    }
}
