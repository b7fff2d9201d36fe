/*
 * Reads and saves an object's sort value through TDesignManager.
 */
using System;
using Tiger.EShop.Entity;
using Tiger.EShop.BusinessLogic;

namespace Tiger.EShop.Controller.NormalController.UCController
{
    public class UCObjectSortIndexValueController : BaseNormalController
    {
        /// <summary>
        /// 获取对象的排序值
        /// </summary>
        /// <param name="objectID"></param>
        /// <returns></returns>
        public int GetObjectSortValue(Guid objectID)
        {
            // An object with no sort row reads as 0, and only the first row counts.
            int sortValue = 0;
            TDesignDS sortDS = TDesignManager.Instance.GetSortValue(objectID);
            if (sortDS.ObjectSortIndex.Count > 0)
            {
                sortValue = sortDS.ObjectSortIndex[0].Value;
            }
            return sortValue;
        }

        /// <summary>
        /// 保存配置好的排序值，用来更新或添加排序队列中的排序集合。
        /// </summary>
        /// <param name="objectID"></param>
        /// <param name="sortValue"></param>
        public bool SaveObjectSortValue(Guid objectID,int sortindex, int sortValue,int adddate)
        {
            // Returns the manager's success flag unchanged.
            return TDesignManager.Instance.UpdateObjectSortIndex(objectID, sortindex, sortValue,adddate);
        }
    }
}
