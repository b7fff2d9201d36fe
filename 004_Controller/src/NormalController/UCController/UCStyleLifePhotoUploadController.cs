using System;
using Tiger.EShop.BusinessLogic;
using Tiger.EShop.Entity;

namespace Tiger.EShop.Controller.NormalController.UCController
{
    /// <summary>
    /// Controller for uploading, confirming and editing life photos linked to a style and color.
    /// </summary>
    public class UCStyleLifePhotoUploadController:BaseNormalController
    {
        /// <summary>
        /// 上传lifephoto的信息
        /// </summary>
        /// <param name="lifePhotoGuid">lifephoto图片的guid</param>
        /// <param name="styleID">样式编号</param>
        /// <param name="colorID">颜色编号</param>
        /// <param name="authorGuid">作者</param>
        public void SubmitStyleLifePhoto(Guid lifePhotoGuid, string styleID, string colorID, Guid authorGuid)
        {
            // Each call without a group ID gets a new group, so photos sent through this overload
            // never share a group with one another.
            Guid groupID = System.Guid.NewGuid();
            SubmitStyleLifePhoto(lifePhotoGuid, styleID, colorID, authorGuid, groupID);
        }

        /// <summary>
        /// 上传lifephoto的信息
        /// </summary>
        /// <param name="lifePhotoGuid">lifephoto图片的guid</param>
        /// <param name="styleID">样式编号</param>
        /// <param name="colorID">颜色编号</param>
        /// <param name="authorGuid">作者</param>
        public void SubmitStyleLifePhoto(Guid lifePhotoGuid, string styleID, string colorID, Guid authorGuid,Guid styleGroupID)
        {
            TDesignDS.StyleLifePhotoDataTable stylePhotoDT = new TDesignDS.StyleLifePhotoDataTable();
            TDesignDS.StyleLifePhotoRow stylePhotoRow = stylePhotoDT.NewStyleLifePhotoRow();
            stylePhotoRow.StyleID = styleID;
            stylePhotoRow.ColorID = colorID;
            stylePhotoRow.LifePhotoGuid = lifePhotoGuid;
            stylePhotoRow.AuthorGUID = authorGuid;
            stylePhotoRow.CreateDate = DateTime.Now;
            // Title and description start empty; ConfirmSubmitStyleLifePhoto fills them in later.
            stylePhotoRow.Title = "";
            stylePhotoRow.Description = "";
            stylePhotoRow.StyleGroupID = styleGroupID;

            stylePhotoDT.AddStyleLifePhotoRow(stylePhotoRow);

            TDesignManager.Instance.PostLifePhoto(stylePhotoDT, CurrentMarketID);
        }

        /// <summary>
        /// 生成预览所需的各种图
        /// </summary>
        /// <param name="sourceLifePhotofileName">文件名</param>
        public void GenPreviewPhotos(string sourceLifePhotofileName)
        {

            ImageEditor editor = new ImageEditor();   
            // The previews are built from the name returned by UploadFile, not from the name
            // passed in.
            sourceLifePhotofileName = ImageEditor.UploadFile(sourceLifePhotofileName);
            // Each preview name puts a suffix before ".jpg", e.g. "a.jpg" at 40x30 becomes
            // "a_0.jpg". Replace matches ".jpg" case-sensitively and at every place it occurs.
            // Every size is 4:3 except _B5 at 417x313.
            editor.Edit(sourceLifePhotofileName, sourceLifePhotofileName.Replace(".jpg", "_0.jpg"), 40, 30, false);
            editor.Edit(sourceLifePhotofileName, sourceLifePhotofileName.Replace(".jpg", "_1.jpg"), 80, 60, false);
            editor.Edit(sourceLifePhotofileName, sourceLifePhotofileName.Replace(".jpg", "_2.jpg"), 100, 75, false);
            editor.Edit(sourceLifePhotofileName, sourceLifePhotofileName.Replace(".jpg", "_3.jpg"), 120, 90, false);
            editor.Edit(sourceLifePhotofileName, sourceLifePhotofileName.Replace(".jpg", "_4.jpg"), 192, 144, false);
            editor.Edit(sourceLifePhotofileName, sourceLifePhotofileName.Replace(".jpg", "_5.jpg"), 400, 300, false);
            editor.Edit(sourceLifePhotofileName, sourceLifePhotofileName.Replace(".jpg", "_B5.jpg"), 417, 313, false);
            editor.Edit(sourceLifePhotofileName, sourceLifePhotofileName.Replace(".jpg", "_6.jpg"), 640, 480, false);
        }

        /// <summary>
        /// 提交LIFEPHOTO
        /// </summary>
        /// <param name="lifePhotoGuid">GUID</param>
        /// <param name="title">标题</param>
        /// <param name="desc">描述</param>
        public void ConfirmSubmitStyleLifePhoto(Guid lifePhotoGuid, string title, string desc)
        {
            TDesignDS.StyleLifePhotoDataTable dt = TDesignManager.Instance.GetDTStyleLifePhoto(lifePhotoGuid, CurrentMarketID);
            // Only an exact single match is updated; with zero or several rows, nothing is changed
            // and no error is raised.
            if (dt.Count == 1)
            {
                TDesignDS.StyleLifePhotoRow row = dt[0];
                // Confirming sets Status to "B"; ModifyStyleLifePhoto changes only the title and
                // description.
                row.Status = "B";
                row.Title = title;
                row.Description = desc;
                TDesignManager.Instance.PostLifePhoto(dt, CurrentMarketID);
            }
        }

        /// <summary>
        /// 修改LIFEPHOTO
        /// </summary>
        /// <param name="lifePhotoGuid">GUID</param>
        /// <param name="title">标题</param>
        /// <param name="desc">描述</param>
        public void ModifyStyleLifePhoto(Guid lifePhotoGuid, string title, string desc)
        {
            TDesignDS.StyleLifePhotoDataTable dt = TDesignManager.Instance.GetDTStyleLifePhoto(lifePhotoGuid, CurrentMarketID);
            if (dt.Count == 1)
            {
                TDesignDS.StyleLifePhotoRow row = dt[0];
                row.Title = title;
                row.Description = desc;
                TDesignManager.Instance.PostLifePhoto(dt);
            }
        }
    }
}
