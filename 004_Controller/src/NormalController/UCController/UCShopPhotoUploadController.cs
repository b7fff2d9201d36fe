/*
 * Handles shop photos in three steps. SubmitShopPhoto posts a new one-row ShopPhoto table for the
 * current market. GenPreviewPhotos writes six resized copies of the uploaded image.
 * ConfirmSubmitShopPhoto reloads the row by GUID, sets Status to "B" and posts it again, so it
 * expects a row already stored, such as one posted by SubmitShopPhoto.
 */
using System;
using Tiger.EShop.Controller.NormalController.ServiceController;
using Tiger.EShop.BusinessLogic;
using Tiger.EShop.Entity;
using System.Drawing.Imaging;

namespace Tiger.EShop.Controller.NormalController.UCController
{
    public class UCShopPhotoUploadController : BaseNormalController
    {
        public void SubmitShopPhoto(Guid shopPhotoGuid,string shopID, Guid authorGuid)
        {
            TDesignDS.ShopPhotoDataTable shopPhotoDataTable = new TDesignDS.ShopPhotoDataTable();
            // The new row has the table's schema but is detached until AddShopPhotoRow. Status is
            // left unset here and is only assigned on confirmation.
            TDesignDS.ShopPhotoRow shopPhotoRow = shopPhotoDataTable.NewShopPhotoRow();
            shopPhotoRow.ShopPhotoGuid = shopPhotoGuid;
            shopPhotoRow.ShopID = shopID;
            shopPhotoRow.AuthorGUID = authorGuid;
            // The creation time is the local time of the server running this code.
            shopPhotoRow.CreateDate = System.DateTime.Now;
            shopPhotoDataTable.AddShopPhotoRow(shopPhotoRow);

            TDesignManager.Instance.PostShopPhoto(shopPhotoDataTable,this.CurrentMarketID);
        }

        /// <summary>
        /// 压缩预览图片
        /// </summary>
        /// <param name="sourceLifePhotofileName">原始地址+文件名;</param>
        public void GenPreviewPhotos(string sourceLifePhotofileName)
        {
            ImageEditor ie = new ImageEditor();
            // All source reads and derived output names use the path returned by UploadFile, not
            // the path passed in.
            sourceLifePhotofileName = ImageEditor.UploadFile(sourceLifePhotofileName);
            
            //SHOP_THUMBNAIL_BIG_WIDTH：192；SHOP_THUMBNAIL_BIG_HEIGHT：144
            ie.Edit(sourceLifePhotofileName, sourceLifePhotofileName.Replace(".jpg", "_1.jpg"),  80,  60, false);
            ie.Edit(sourceLifePhotofileName, sourceLifePhotofileName.Replace(".jpg", "_2.jpg"), 100,  75, false);
            ie.Edit(sourceLifePhotofileName, sourceLifePhotofileName.Replace(".jpg", "_3.jpg"), 120,  90, false);
            ie.Edit(sourceLifePhotofileName, sourceLifePhotofileName.Replace(".jpg", "_4.jpg"), 192, 144, false);//SHOP_THUMBNAIL_BIG
            ie.Edit(sourceLifePhotofileName, sourceLifePhotofileName.Replace(".jpg", "_5.jpg"), 400, 300, false);
            ie.Edit(sourceLifePhotofileName, sourceLifePhotofileName.Replace(".jpg", "_6.jpg"), 640, 480, false);

            return;
        }

        /// <summary>
        /// 确认提交门店照片
        /// </summary>
        /// <param name="shopPhotoGuid">门店照片编码</param>
        public void ConfirmSubmitShopPhoto(Guid shopPhotoGuid)
        {
            TDesignDS.ShopPhotoDataTable dtShopPhoto = TDesignManager.Instance.GetDTShopPhoto(shopPhotoGuid);
            // With zero or several matching rows nothing is changed or posted.
            if (dtShopPhoto.Count == 1)
            {
                TDesignDS.ShopPhotoRow shopPhotoRow = dtShopPhoto[0];
                shopPhotoRow.Status = "B";
                // The whole fetched table is posted back, carrying the single modified row.
                TDesignManager.Instance.PostShopPhoto(dtShopPhoto,this.CurrentMarketID);
            }
        }
    }
}
