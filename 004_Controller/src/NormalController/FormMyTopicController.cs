/*
 * Returns the blog list written by one author in the current market. Init must store the author
 * first, because GetBlogList throws while the initialised flag is still false.
 */
using System;

using Tiger.EShop.Entity;
using Tiger.EShop.BusinessLogic;

namespace Tiger.EShop.Controller.NormalController
{
    public class FormMyTopicController : BaseNormalController
    {
        private bool _bInit = false;
        private Guid _authorGUID;

        /// <summary>
        /// Stores the author for GetBlogList and sets the flag it checks. Calling Init again
        /// replaces the author.
        /// </summary>
        public void Init(Guid authorID)
        {
            _authorGUID = authorID;
            _bInit = true;
        }

        public TDesignDS GetBlogList()
        {
            if (!_bInit)
            {
                throw new Exception("The controller is not initialized");
            }

            TDesignDS result = TDesignManager.Instance.GetBlogListByAuthor(CurrentMarketID, _authorGUID);

            return result;
        }
    }
}
