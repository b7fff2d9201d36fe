using System;
using System.IO;
using System.Linq;
using Tiger.EShop.BusinessLogic;
using Tiger.EShop.Entity;

namespace Tiger.EShop.Controller.NormalController.UCController
{
    /// <summary>
    /// UCPortrait Controller
    /// </summary>
    public class UCPortraitController : BaseNormalController
    {
        public bool UploadPortrait(Guid CustomerID)
        {
            return TDesignManager.Instance.UploadPortrait(CustomerID, CurrentMarketID);
        }

        /// <summary>
        /// Uploads the file through ImageEditor, then writes two previews in the same directory:
        /// 80x60 named "1" and 160x120 named "2". Extensions other than JPG and GIF get no
        /// previews.
        /// </summary>
        public void GenPreviewPortrait(string sourcePortraitFileName)
        {
            ImageEditor ie = new ImageEditor();
            sourcePortraitFileName = ImageEditor.UploadFile(sourcePortraitFileName);

            // The extension is everything after the last dot, so "photo.jpg" gives "jpg", and the
            // switch compares it in upper case.
            string extension = sourcePortraitFileName.Substring(sourcePortraitFileName.LastIndexOf(".") + 1);

            switch (extension.ToUpper())
            {
                //only for JPG OR GIF
                case "JPG":
                    ie.Edit(sourcePortraitFileName, Path.Combine(Path.GetDirectoryName(sourcePortraitFileName), "1.jpg"), 80, 60, false);
                    ie.Edit(sourcePortraitFileName, Path.Combine(Path.GetDirectoryName(sourcePortraitFileName), "2.jpg"), 160, 120, false);
                    break;
                case "GIF":
                    ie.Edit(sourcePortraitFileName, Path.Combine(Path.GetDirectoryName(sourcePortraitFileName), "1.gif"), 80, 60, false);
                    ie.Edit(sourcePortraitFileName, Path.Combine(Path.GetDirectoryName(sourcePortraitFileName), "2.gif"), 160, 120, false);
                    break;
            }
        }

        /// <summary>
        /// True when any audit row for this customer has Passed = 'Y'. No rows means not approved.
        /// </summary>
        public bool Approved(Guid CustomerID)
        {
            bool approved = false;

            TDesignDS.ObjectAuditDataTable dt = TDesignManager.Instance.GetDTObjectAudit(CustomerID);
            if (dt.Select("Passed='Y'").Length > 0)
                approved = true;

            return approved;
        }
    }
}
