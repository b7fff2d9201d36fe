using System;
using Tiger.EShop.Entity;
using Tiger.EShop.BusinessLogic;
using System.Data;

namespace Tiger.EShop.Controller.NormalController.UCController
{
    /// <summary>
    /// Looks up published life photos scoped to the current market, except FindPhotoMarketByGuid.
    /// </summary>
    public class UCStyleLifePhotoListController:BaseNormalController
    {
        /// <summary>
        /// 根据款和颜色取得LIFEPHOTO
        /// </summary>
        /// <param name="styleID">款式</param>
        /// <param name="colorID">颜色</param>
        /// <returns>图片记录</returns>
        public TDesignDS GetDSLifePhotos(string styleID, string colorID)
        {
            return TDesignManager.Instance.GetDSPublishedLifePhoto(styleID, colorID, CurrentMarketID);
        }

        /// <summary>
        /// 根据款取得LIFEPHOTO
        /// </summary>
        /// <param name="styleID"></param>
        /// <returns></returns>
        public TDesignDS GetDSLifePhotos(string styleID)
        {
            return TDesignManager.Instance.GetDSPublishedLifePhoto(styleID, CurrentMarketID);
        }

        /// <summary>
        /// 根据authorID取得LIFEPHOTO
        /// </summary>
        /// <param name="authorID"></param>
        /// <returns></returns>
        public TDesignDS GetDSLifePhotos(Guid authorID)
        {
            return TDesignManager.Instance.GetDSPublishedLifePhoto(authorID, CurrentMarketID);
        }

        /// <summary>
        /// 根据tabID取得LIFEPHOTO
        /// </summary>
        /// <param name="tabID">TabID</param>
        /// <returns></returns>
        public TDesignDS GetDSLifePhotos1(string tabID)
        {
            // The tab lookup returns only a table. Merging it into a fresh dataset gives callers
            // the same TDesignDS shape as the other overloads.
            TDesignDS ds = new TDesignDS();
            ((DataTable)ds.StyleLifePhoto).Merge(TDesignManager.Instance.GetDTStyleLifePhotobyTab(tabID,this.CurrentMarketID));
            return ds;
        }

        /// <summary>
        /// 根据GUID取得LIFEPHOTO
        /// </summary>
        /// <param name="photoID">图片GUID</param>
        /// <returns></returns>
        public TDesignDS.StyleLifePhotoDataTable GetDSLifePhotosByID(Guid photoID)
        {
            return TDesignManager.Instance.GetDTStyleLifePhoto(photoID, CurrentMarketID);
        }

        /// <summary>
        /// 根据图片记录查找所属市场
        /// </summary>
        /// <param name="guid">记录</param>
        /// <returns>市场</returns>
        public string FindPhotoMarketByGuid(Guid guid)
        {
            // No market filter here, because the market is what this call finds.
            return TDesignManager.Instance.FindPhotoMarketByGuid(guid);
        }
    }
}
