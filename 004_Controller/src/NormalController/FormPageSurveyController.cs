using System;
using System.Web;
using System.Web.SessionState;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Web.UI.HtmlControls;
using System.Web.Security;

using Tiger.EShop.Entity;
using Tiger.EShop.BusinessLogic;
using Tiger.EShop.Controller.NormalController.UCController;

namespace Tiger.EShop.Controller.NormalController
{
    /// <summary>
    /// 说明：FormPageSurveyController 的摘要说明
    /// </summary>
    public class FormPageSurveyController : BaseNormalController
    {
        #region 常量
        private const int QUESTION_RATE = 11;
        private const int QUESTION_COMMENT = 12;
        #endregion

        #region 属性
        // 评分用户控件
        public UCRateController RateController
        {
            get
            {
                // Each read of this property creates a new controller through the factory.
                UCRateController RateController = NormalControllerFactory<UCRateController>.CreateController();
                return RateController;
            }
        }

        // IP 用户控件
        protected UCMEPostIPController MEPostIPController
        {
            get
            {
                // Each read creates a new controller, just as RateController does.
                UCMEPostIPController MEPostIPController = NormalControllerFactory<UCMEPostIPController>.CreateController();                
                return MEPostIPController;
            }
        }


        #endregion

        /// <summary>
        /// 获取评分和点评信息
        /// </summary>
        public void FillRateAndComment(Guid pagesurveyGuid, out int rate, out string comment, out string title, out Guid authID, out DateTime subtmittime)
        {
            // These defaults remain when no post exists, and authID stays Guid.Empty in that case.
            authID = Guid.Empty;
            subtmittime = Common.SystemFunction.InitDate ();

            TDesignDS.TopicPostDataTable dt = TDesignManager.Instance.GetDTTopicPostByTopic(pagesurveyGuid);
            if (dt.Count > 0)
            {
                // Only the first post for the survey is read.
                comment = dt[0].Content;
                title = dt[0].Subject;
                authID = dt[0].Author;
                subtmittime = dt[0].CreateDate;
            }
            else
            {
                comment = string.Empty;
                title = string.Empty;
            }

            Guid machineID = Guid.Empty;

            // 非会员的得分
            if (authID == Guid.Empty)
            {
                TDesignDS.MEPostIPRow MePostIP = MEPostIPController.GetMEPostIPItem(pagesurveyGuid);
                if (MePostIP != null)
                { 
                    machineID = MePostIP.MachineID;
                }
            }

            TDesignDS DS = RateController.GetRateResult(pagesurveyGuid, string.Empty, authID, machineID);
            // The first rate row is used, and 0 means no rating was found.
            if (DS.ObjectRate.Count > 0)
            {
                TDesignDS.ObjectRateRow r = DS.ObjectRate[0];
                rate = r.Rate;
            }
            else
            {
                rate = 0;
            }
        }

        public void FillRateAndComment(Guid pagesurveyGuid, out int rate, out string comment, out string title, out Guid authID)
        {
            // This initial value is overwritten by the out call, and the date is discarded.
            DateTime subtmittime = Common.SystemFunction.InitDate();
            FillRateAndComment(pagesurveyGuid, out rate, out comment, out title, out authID, out subtmittime); 
        }
        
        public void FillRateAndComment(Guid pagesurveyGuid, out int rate, out string comment)
        {
            Guid authID = Guid.Empty;
            string title = string.Empty;
            // The title and author are discarded.
            FillRateAndComment(pagesurveyGuid,out rate,out comment,out title,out authID);
        }

        public Guid PostPageSuvey(string subject, string content, Guid author)
        {
            TDesignDS.TopicPostDataTable TopicPost = new TDesignDS.TopicPostDataTable();
            TDesignDS.TopicPostRow TopicPostRow = TopicPost.NewTopicPostRow();
            TopicPostRow.TopicPostGuid = Guid.NewGuid();
            TopicPostRow.Subject = subject;
            TopicPostRow.Content = content;
            TopicPostRow.TopicCategoryID = 2; //私有静态网页
            TopicPostRow.ReferenceStyle = string.Empty; //静态网页名称为空
            TopicPostRow.Author = author;
            TopicPostRow.CreateDate = DateTime.Now;
            // The post is created with status "Y".
            TopicPostRow.Status = "Y";
            TopicPost.AddTopicPostRow(TopicPostRow);
            // The new key is returned only when the post is stored, otherwise Guid.Empty.
            if (PostPageSuvey(TopicPost))
                return TopicPostRow.TopicPostGuid;
            else
                return Guid.Empty;
        }

        public bool PostPageSuvey(TDesignDS.TopicPostDataTable TopicPost)
        {
            // The post is stored with style "P".
            return TDesignManager.Instance.PostStyleTopic(TopicPost, "P");
        }
    }
}
