using System;
using Tiger.EShop.Entity;
using Tiger.EShop.BusinessLogic;
using Tiger.Common;

namespace Tiger.EShop.Controller.NormalController.UCController
{
    /// <summary>
    /// 显示标语列表用户控制器
    /// </summary>
    public class UCSlogansListController:BaseNormalController
    {

        /// <summary>
        /// 取得已经发布的标语
        /// </summary>
        /// <returns>标语业象</returns>
        public TDesignDS GetPublishedSlogans()
        {
            return TDesignManager.Instance.GetPublishedSlogans();
        }
        /// <summary>
        /// 取得已经发布的标语
        /// </summary>
        /// <returns>标语业象</returns>
        public TDesignDS GetPublishedSlogans(Guid author)
        {
            return TDesignManager.Instance.GetPublishedSlogansByAuthor(author);
        }
        /// <summary>
        /// 取得已经投票的所有标语
        /// </summary>
        /// <returns></returns>
        public TDesignDS GetAllSlogansVote()
        {
            return TDesignManager.Instance.GetSlogansVote();
        }

        /// <summary>
        /// 取得用户已经投票的标语
        /// </summary>
        /// <param name="userID">用户ID</param>
        /// <param name="machID">机器ID</param>
        /// <returns>已经投票的标语</returns>
        public TDesignDS GetSlogansVoteByUser(Guid userID, Guid machID)
        {
            return TDesignManager.Instance.GetSlogansVoteByUser(userID, machID);
        }
        
        /// <summary>
        /// 存储标语
        /// </summary>
        /// <param name="slognID">标语ID</param>
        /// <param name="desc">标语描述</param>
        /// <param name="author">创建人</param>
        /// <param name="campID">活动ID</param>
        /// <param name="descDetail">详细描述</param>
        /// <returns>标语ID</returns>
        public Guid SubmitSlogan(Guid slognID, string desc, Guid author, int campID,string descDetail)
        {
            // slognID of Guid.Empty means a new slogan. Any other value edits the existing one.
            // Both tables must hold at least one row, because row 0 is the only one written.
            TDesignDS.SloganDataTable dtslogan = null;
            if (slognID == Guid.Empty)
            {
                dtslogan = TDesignManager.Instance.GetDTSloganNew();
            }
            else
            {
              dtslogan = TDesignManager.Instance.GetSlogans(slognID).Slogan;
            }
            // Single quotes are doubled before storing. A null desc or descDetail throws here.
            desc = desc.Replace("'", "''");
            descDetail = descDetail.Replace("'", "''");
            dtslogan[0].Description = desc;
            dtslogan[0].DescDetail = descDetail;
            dtslogan[0].Author = author;
            dtslogan[0].CampaignID = campID;
            TDesignManager.Instance.SaveDTSlogan(dtslogan);
            // For a new slogan this returns whatever ID row 0 holds after the save.
            return dtslogan[0].SloganID;
        }

        /// <summary>
        /// 用户确认提交标语
        /// </summary>
        /// <param name="slognID">标语ID</param>
        public void ConfirmSloganSubmit(Guid slognID)
        {
            TDesignManager.Instance.ConfirmSloganSubmit(slognID);
        }

        /// <summary>
        /// 取得相似描述的标语
        /// </summary>
        /// <param name="desc">标语描述</param>
        /// <returns>标语</returns>
        public TDesignDS GetSloganBySimily(string desc)
        {
            // Quotes are doubled here, but GetSloganByDesc passes desc unchanged.
            desc = desc.Replace("'", "''");
            return TDesignManager.Instance.GetSlogansBySimily(desc);
        }

        /// <summary>
        /// 获取标语
        /// </summary>
        /// <param name="sloganID">标语ID</param>
        /// <returns>标语</returns>
        public TDesignDS GetSloganByID(Guid sloganID)
        {
            return TDesignManager.Instance.GetSlogans(sloganID);
        }

        /// <summary>
        /// 获取完全相同描述的标语
        /// </summary>
        /// <param name="desc">描述</param>
        /// <returns>标语</returns>
        public TDesignDS GetSloganByDesc(string desc)
        {
            // desc is passed as given, without the quote doubling done in the other slogan
            // methods.
            return TDesignManager.Instance.GetSlogansByDesc(desc);
        }

        /// <summary>
        /// 根据标语提交取得活动信息
        /// </summary>
        /// <returns>活动</returns>
        public TDesignDS.DesignCampaignDataTable GetDTDesignCampaignBySlogan()
        {
            // Campaigns are limited to the current market.
            return TDesignManager.Instance.GetDTDesignCampaignBySlogan(CurrentMarketID);
        }

        /// <summary>
        /// 取得标语投票信息
        /// </summary>
        /// <param name="sloganID">标语ID</param>
        /// <returns>标语投票信息</returns>
        public TDesignDS.SlogansVoteDataTable GetDTSloganVoteByID(Guid sloganID)
        {
            return TDesignManager.Instance.GetSloganVoteByID(sloganID).SlogansVote;
        }

    }
}
