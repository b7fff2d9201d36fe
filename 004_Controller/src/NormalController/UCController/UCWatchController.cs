using System;
using System.Collections.Generic;
using Tiger.EShop.Entity;
using Tiger.EShop.BusinessLogic;
using Tiger.Common;

namespace Tiger.EShop.Controller.NormalController.UCController
{
    /// <summary>
    /// 关注功能用户控制器(打星)
    /// </summary>
    public class UCWatchController:BaseNormalController
    {
        /// <summary>
        /// 关注对象
        /// </summary>
        /// <param name="objectID">对象ID</param>
        /// <param name="objectType">对象类型</param>
        /// <param name="customerID">顾客ID</param>
        /// <param name="watch">是否关注</param>
        /// <returns>执行成功至否</returns>
        public bool WatchObject(Guid objectID, string objectType, Guid customerID, bool watch)
        {
            return TDesignManager.Instance.WatchObject(objectID, objectType, customerID, watch);
        }

        /// <summary>
        /// 是否关注
        /// </summary>
        /// <param name="objectID">对象ID</param>
        /// <param name="customerID">顾客ID</param>
        /// <returns>是否关注</returns>
        public bool IsWatch(Guid objectID, Guid customerID)
        {
            TDesignDS.WatchDataTable wdt = TDesignManager.Instance.GetDTWatch(objectID, customerID);
            bool isWatch = false;
            // Any number of matching watch rows counts as watched.
            if (wdt.Rows.Count > 0)
                isWatch = true;
            return isWatch;
        }

        /// <summary>
        /// 是否关注
        /// </summary>
        /// <param name="style">款</param>
        /// <param name="color">颜色</param>
        /// <param name="cust">顾客</param>
        /// <returns>是否关注</returns>
        public bool IsWatch(string style, string color, Guid cust)
        {
            bool retIsWatch = false;
            // An empty customer GUID returns false without a database lookup.
            if (cust == System.Guid.Empty)//用户未登陆，无关注
                return false;

            //先取得对象guid
            TDesignDS.StyleWatchRefDataTable dt = TDesignManager.Instance.GetStyleWatchRefByStyle(style, color);
            if (dt.Count != 0)
            {
                // Only the first reference row is used when several match the style and color.
                Guid swRefGuid = dt[0].ReferenceObjectGuid;
                retIsWatch = this.IsWatch(swRefGuid, cust);     //是否在对象集合中
            }
            return retIsWatch;
        }

        /// <summary>
        /// 改变关注状态
        /// </summary>
        /// <param name="style">样式</param>
        /// <param name="color">颜色</param>
        /// <param name="cust">客户</param>
        /// <param name="watch">是否关注</param>
        /// <returns>成功与否</returns>
        public bool UpdateStyleWatch(string style, string color, Guid cust, bool watch)
        {
            TDesignDS.StyleWatchRefDataTable dt = TDesignManager.Instance.GetStyleWatchRefByStyle(style, color);

            Guid swRefGuid = Guid.Empty;
            // A reference object is created when none exists yet, so the watch has an object to
            // attach to; this also happens when watch is false.
            if (dt.Count == 0)
            {
                TDesignDS.StyleWatchRefDataTable swRefDt = TDesignManager.Instance.NewStyleWatchRef(style, color);
                swRefGuid = swRefDt[0].ReferenceObjectGuid;
            }
            else
            {
                swRefGuid = dt[0].ReferenceObjectGuid;
            }

            //关注某款

            this.WatchObject(swRefGuid, "X", cust, watch);
            // Runs after the watch change is written.
            TDesignManager.Instance.StyleWatchRefCache(style, color, cust);


            // Returns true no matter what WatchObject returned.
            return true;
        }

        /// <summary>
        /// 关注商品
        /// </summary>
        /// <param name="stylecolorlst">商品列表</param>
        /// <param name="cust">顾客</param>
        public void AddStyleListWatch(List<string> stylecolorlst, Guid cust)
        {
            foreach (string stylecolor in stylecolorlst)
            {
                // Each entry is split into the first 11 characters as the style and the last 2 as
                // the color. For example, a 13-character entry gives an 11-character style and a
                // 2-character color.
                string style = SystemFunction.Left(stylecolor, 11);
                string colorid = SystemFunction.Right(stylecolor, 2);
                // Every entry is set to watched; an empty list does nothing.
                this.UpdateStyleWatch(style, colorid, cust, true);
            }

        }
    }
}
