/*
 * Builds product data for one package and hands out shopping-cart controllers bound to a machine
 * GUID. Init must run before ShoppingCartController is read, or the getter throws, and the GUID
 * stored by Init goes to every cart controller created. GetProducts loads the package, collects a
 * StyleID+ColorID key per detail row, loads those items, and merges the package tables into the
 * item data set.
 */
using System;
using System.Collections.Generic;
using Tiger.EShop.Controller.NormalController.ServiceController;
using Tiger.EShop.Entity;
using Tiger.EShop.BusinessLogic;

namespace Tiger.EShop.Controller.NormalController.UCController
{
    public class UCPackagePurchaseController : BaseNormalController
    {
        protected Guid _machineGUID;
        public void Init(Guid machineGUID)
        {
            this._machineGUID = machineGUID;
            _isInit = true;
        }
        protected bool _isInit = false;
        public SCShoppingCartController ShoppingCartController
        {
            get
            {
                if (!this._isInit)
                { throw new Exception("The controller is not initialized"); }

                // Each read builds a new controller from the current market, language, customer
                // and promotion code; nothing is cached between reads.
                SCShoppingCartController res = NormalControllerFactory<SCShoppingCartController>.CreateController(this.CurrentMarketID, this.CurrentLanguage, this.CustomerGuid, this.PromotionCode);
                res.Init(this._machineGUID);
                return res;
            }
        }

        public ProductDS GetProducts(string packageID)
        {
            ProductDS dsPackage = ProductManager.Instance.GetDSByStylePackage(packageID, this.CurrentMarketID, this.CustomerLevelID, this.CurrentLanguage);
            ProductDS.ProductPackageDetailDataTable dtPackageDetail = dsPackage.ProductPackageDetail;
            ProductDS.ProductPackageDataTable dtProductPackage = dsPackage.ProductPackage;
            List<string> lstAllItems = new List<string>();

            // Sorting fixes the order in which keys are collected; style "A1" with color "02"
            // yields key "A102".
            dtPackageDetail.DefaultView.Sort = "StyleID, ColorID";
            for (int i = 0; i < dtPackageDetail.DefaultView.Count; i++)
            {
                ProductDS.ProductPackageDetailRow drPD = (ProductDS.ProductPackageDetailRow)dtPackageDetail.DefaultView[i].Row;
                lstAllItems.Add(drPD.StyleID + drPD.ColorID);
            }

            ProductDS dsProduct = ProductManager.Instance.GetDSByItems(lstAllItems, this.CurrentMarketID, this.CurrentLanguage, this.CustomerLevelID);
            // Merging both package tables lets the caller get item rows and package rows from one
            // data set.
            dsProduct.ProductPackageDetail.Merge(dtPackageDetail);
            dsProduct.ProductPackage.Merge(dtProductPackage);

            return dsProduct;
        }
    }
}
