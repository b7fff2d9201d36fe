/*
 * Backs the design-upload user control. SubmitDesign fills the new row the manager supplies, works
 * out its version number and saves it, returning the design number or an empty string.
 * ConfirmSubmitDesign then finalises that submission by the same number, so the two are called in
 * that order. GenPreviewPhotos runs an uploaded picture through ImageEditor.UploadFile and writes
 * resized copies from the returned path, two for thumbnails and eight otherwise. DesignCampaigns
 * lists the campaigns for the current market.
 */
using System;
using Tiger.EShop.BusinessLogic;
using Tiger.EShop.Entity;
using System.Drawing.Drawing2D;
using System.Drawing.Imaging;
using System.IO;
namespace Tiger.EShop.Controller.NormalController.UCController
{
    /// <summary>
    /// UCCritiquesAndDesignUploadController 的摘要描述
    /// </summary>
    public class UCCritiquesAndDesignUploadController : BaseNormalController
    {
        public UCCritiquesAndDesignUploadController()
        {
        }


        /// <summary>
        /// 上传设计校验和保存功能
        /// </summary>
        /// <param name="parentDesignGuid"></param>
        /// <param name="title"></param>
        /// <param name="description"></param>
        /// <param name="customerGuid"></param>
        /// <param name="designCampaignID"></param>
        /// <param name="CritiqueOrDesign"></param>
        /// <returns></returns>
        public string SubmitDesign(Guid parentDesignGuid, string title, string description, Guid customerGuid, int designCampaignID, string CritiqueOrDesign, Guid agentGuid)
        {
            // The manager returns a table already holding a new row for this type and market;
            // dt[0] is that row, and all the assignments below write into it.
            TDesignDS.DesignDataTable dt = TDesignManager.Instance.GetDTDesignNew(CritiqueOrDesign, CurrentMarketID);
            TDesignDS.DesignRow dtRow = dt[0];
            dtRow.ParentDesgin = parentDesignGuid;
            dtRow.Title = title;
            dtRow.Description = description;
            dtRow.AuthorGUID = customerGuid;
            dtRow.CritiqueOrDesign = CritiqueOrDesign;
            dtRow.CreateDate = System.DateTime.Now;
            dtRow.DesignCampaignID = designCampaignID;
            // An agent is recorded only when someone other than the author submits; when agentGuid
            // equals customerGuid the field is set to Guid.Empty.
            if (agentGuid != customerGuid)
            {
                dtRow.AgentGuid = agentGuid;
            }
            else
            {
                dtRow.AgentGuid = Guid.Empty;
            }
            // Version defaults to 1 and is recomputed only for a critique (type "C") that has a
            // parent design.
            int version = 1;

            if (CritiqueOrDesign == "C")
            {
                if (parentDesignGuid != Guid.Empty)
                {
                    TDesignDS nds = TDesignManager.Instance.GetDSPublishedDesignsVersions(parentDesignGuid);
                    // The new critique takes the number after its existing published versions,
                    // e.g. three versions found gives version 4, which is stored in Sort.
                    version = nds.Design.Count + 1;
                }
            }
            dtRow.Sort = version;

            // On success the design number is read from the row after the save; on failure an
            // empty string is returned, so callers test for "" rather than null.
            if (TDesignManager.Instance.SaveDTDesign(dt))
            {
                return dtRow.DesignNumber;
            }
            else
            {
                return "";
            }
        }

        /// <summary>
        /// 圖片荏染
        /// </summary>
        /// <param name="sourceLifePhotofileName"></param>
        /// <param name="isThumbFile"></param>
        public void GenPreviewPhotos(string sourceLifePhotofileName, bool isThumbFile)
        {
            ImageEditor ie = new ImageEditor();
            // The path is replaced by whatever UploadFile returns, and every later edit reads from
            // that returned path.
            sourceLifePhotofileName = ImageEditor.UploadFile(sourceLifePhotofileName);
            if (isThumbFile)
            {
                // Thumbnails use a .gif path and get two copies, 40x30 and 80x60, named by
                // replacing "10.gif" with "10_0.gif" and "10_1.gif"; ChangeExtension alters only
                // the path string, not the file.
                sourceLifePhotofileName = System.IO.Path.ChangeExtension(sourceLifePhotofileName, ".gif");
                ie.Edit(sourceLifePhotofileName, sourceLifePhotofileName.Replace("10.gif", "10_0.gif"), 40, 30, false);//品牌用
                ie.Edit(sourceLifePhotofileName, sourceLifePhotofileName.Replace("10.gif", "10_1.gif"), 80, 60, false);//欧洲市场用

            }
            else
            {
                // Other pictures use a .jpg path and get eight sizes from 40x30 up to 640x480,
                // each named by replacing "50.jpg" with a suffix, e.g. "50_4.jpg" for 192x144.
                sourceLifePhotofileName = System.IO.Path.ChangeExtension(sourceLifePhotofileName, ".jpg");

                ie.Edit(sourceLifePhotofileName, sourceLifePhotofileName.Replace("50.jpg", "50_0.jpg"), 40, 30, false);//品牌用
                ie.Edit(sourceLifePhotofileName, sourceLifePhotofileName.Replace("50.jpg", "50_1.jpg"), 80, 60, false);//欧洲市场用
                ie.Edit(sourceLifePhotofileName, sourceLifePhotofileName.Replace("50.jpg", "50_2.jpg"), 100, 75, false);//自然人用
                ie.Edit(sourceLifePhotofileName, sourceLifePhotofileName.Replace("50.jpg", "50_3.jpg"), 120, 90, false);
                ie.Edit(sourceLifePhotofileName, sourceLifePhotofileName.Replace("50.jpg", "50_4.jpg"), 192, 144, false);//预览图
                ie.Edit(sourceLifePhotofileName, sourceLifePhotofileName.Replace("50.jpg", "50_5.jpg"), 400, 300, false);//欧洲市场用
                ie.Edit(sourceLifePhotofileName, sourceLifePhotofileName.Replace("50.jpg", "50_B5.jpg"), 417, 313, false);//欧洲市场用
                ie.Edit(sourceLifePhotofileName, sourceLifePhotofileName.Replace("50.jpg", "50_6.jpg"), 640, 480, false);
            }
        }


        /// <summary>
        /// 獲得設計活勳列表集合
        /// </summary>
        /// <returns></returns>
        public TDesignDS.DesignCampaignDataTable DesignCampaigns
        {
            get
            {
                // Fetched from the manager on every read, filtered by the current market ID.
                return TDesignManager.Instance.GetDTDesignCampaign(CurrentMarketID);
            }
        }

        /// <summary>
        /// 確認投稿
        /// </summary>
        public bool ConfirmSubmitDesign(string designNumber)
        {
            // Expects the number returned by SubmitDesign and passes back the manager's bool
            // result unchanged.
            return TDesignManager.Instance.ConfirmDesignSubmit(designNumber);
        }
    }
}
