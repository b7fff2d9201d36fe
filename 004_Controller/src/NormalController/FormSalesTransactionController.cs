using System;
using Tiger.EShop.Controller.NormalController.ServiceController;
using Tiger.EShop.Entity;
using Tiger.EShop.BusinessLogic;

namespace Tiger.EShop.Controller.NormalController
{
    /// <summary>
    /// Builds a display dataset for one sale: one header row plus one item row for each detail row.
    /// </summary>
    public class FormSalesTransactionController : BaseNormalController
    {
        /// <summary>
        /// 獲得Config的Controller
        /// </summary>
        public SCConfigurationController ConfigController
        {
            get
            {
                return NormalControllerFactory<SCConfigurationController>.CreateController(CurrentMarketID, CustomerGuid, PromotionCode);
            }
        }

        /// <summary>
        /// 獲得銷售記錄
        /// </summary>
        public FormSalesTransactionControllerDS GetDSFormSalesTransactionController(DateTime transactionDate, string shopID, string crid, int invoice)
        {
            SurveyDS sds = new SurveyDS();
            // The empty SurveyDS is replaced by the surveys the current customer has already
            // completed.
            sds = SurveyLogicManager.Instance.GetDSDoneSurvey(this.CustomerGuid);
            SalesTransactionDS std = SalesTransactionLogicManager.Instance.GetDSBySalesTransactionIdentity(transactionDate, shopID, crid, invoice);
            FormSalesTransactionControllerDS ds = new FormSalesTransactionControllerDS();

            FormSalesTransactionControllerDS.HeaderSalesTransactionRow headerRow = ds.HeaderSalesTransaction.NewHeaderSalesTransactionRow();
            // Header values come from the first SalesTransaction row returned for the identity.
            ShopDS shopDS = ShopLogicManager.Instance.GetDSByShopID(std.SalesTransaction[0].Shop);
            // When the shop is not found, the header shows the shop ID as the name and leaves
            // address and employee empty.
            if (shopDS.Shop.Rows.Count > 0)
            {
                headerRow.ShopName = shopDS.Shop[0].LocalName;
                headerRow.ShopAddress = shopDS.Shop[0].Address;
                headerRow.Employee = std.SalesTransaction[0].ShopAssistantEmployeeID;
            }
            else
            {
                headerRow.ShopName = shopID;
                headerRow.ShopAddress = "";
                headerRow.Employee = "";
            }
            headerRow.TotalQty = std.SalesTransaction[0].TotalQty;
            headerRow.TotalAmount = std.SalesTransaction[0].Amount;
            // "Y" means no survey exists yet for this sale, so one can still be taken. "N" means
            // it is already done.
            if (sds.ShoppingExperienceSurvey.FindByTransactionDateShopCridInvoice(transactionDate, shopID, crid, invoice) == null)
            {
                headerRow.Survey = "Y";
            }
            else
            {
                headerRow.Survey = "N";
            }
            ds.HeaderSalesTransaction.AddHeaderSalesTransactionRow(headerRow);

            // Every detail row in the returned dataset becomes an item row.
            foreach (SalesTransactionDS.SalesTransactionDetailsRow dr in std.SalesTransactionDetails)
            {
                FormSalesTransactionControllerDS.ItmesInSalesTransactionRow itemsRow = ds.ItmesInSalesTransaction.NewItmesInSalesTransactionRow();
                itemsRow.ProductID = dr.ProductID;
                itemsRow.Qty = dr.Qty;
                itemsRow.SubTotalAmount = dr.SubTotal;
                itemsRow.SaleOrReturn = dr.SaleOrReturn;
                itemsRow.SalePrice = dr.SalePric;

                // Style, colour and size come from the first ProductSkun row of the lookup.
                ProductDS pds = ProductManager.Instance.GetDSBySkun(dr.ProductID, CurrentMarketID, CurrentLanguage, CustomerLevelID, false);
                itemsRow.StyleID = pds.ProductSkun[0].StyleID;
                itemsRow.ColorID = pds.ProductSkun[0].ColorID;
                itemsRow.SizeID = pds.ProductSkun[0].SizeID;

                string productName;
                string colorName;
                string sizeName;
                // In the eShop, names come from eShop rows, and a missing colour or size falls
                // back to its ID. Otherwise system names are used when a description exists, and
                // raw IDs when none does.
                if (pds.ProductSkun.ExistsInEshop == true)
                {
                    productName = pds.ProductSkun[0].StyleInEshopRow.Name;
                    if (pds.ProductSkun[0].ColorsInEshopRowParent != null)
                        colorName = pds.ProductSkun[0].ColorsInEshopRowParent.Name;
                    else
                        colorName = itemsRow.ColorID;
                    if (pds.ProductSkun[0].SizesInEshopRowParent != null)
                        sizeName = pds.ProductSkun[0].SizesInEshopRowParent.Name;
                    else
                        sizeName = itemsRow.SizeID;

                    itemsRow.ExistsInEshop = "Y";
                }
                else
                {
                    if (pds.StyleDescripstionInTigerSystem.Rows.Count > 0)
                    {
                        productName = pds.ProductSkun[0].StyleDescripstionInTigerSystemRow.LocalName;
                        colorName = pds.ProductSkun[0].ColorsInTigerSystemRowParent.LocalName;
                        sizeName = pds.ProductSkun[0].SizesInTigerSystemRowParent.Name;
                    }
                    else
                    {
                        productName = pds.ProductSkun[0].StyleID;
                        colorName = pds.ProductSkun[0].ColorID;
                        sizeName = pds.ProductSkun[0].SizeID;
                    }

                    itemsRow.ExistsInEshop = "N";
                }
                // The parts are joined with slashes, such as "Tee/Red/M".
                itemsRow.ProductName = productName + "/" + colorName + "/" + sizeName;

                // Same Y/N rule as the header, checked per style. Lines of the same style share
                // one survey state.
                if (sds.ProductQualitySurvey.FindByShopTransactionDateCridInvoiceStyle(shopID, transactionDate, crid, invoice, pds.ProductSkun[0].StyleID) == null)
                {
                    itemsRow.Survey = "Y";
                }
                else
                {
                    itemsRow.Survey = "N";
                }

                ds.ItmesInSalesTransaction.AddItmesInSalesTransactionRow(itemsRow);
            }
            return ds;
        }
    }
}
