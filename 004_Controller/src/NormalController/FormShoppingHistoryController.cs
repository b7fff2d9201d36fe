/*
 * Builds a customer's shopping history for a form by resolving transaction identities held in a
 * CustomerDS into sales transaction data. Each transaction becomes one display row with a shop
 * name and a flag saying whether a shopping experience survey exists for it. The two public
 * methods load the CustomerDS in different ways: one from a WWS customer guid, the other from a
 * customer guid and the current market. Both then hand the data to one private builder. Every
 * logic manager is reached through its static Instance.
 */
#region

using System;
using Tiger.EShop.BusinessLogic;
using Tiger.EShop.Controller.NormalController.ServiceController;
using Tiger.EShop.Entity;

#endregion

namespace Tiger.EShop.Controller.NormalController
{
    public class FormShoppingHistoryController : BaseNormalController
    {
        /// <summary>
        /// A factory call is made on every get, using the current market, customer guid and
        /// promotion code.
        /// </summary>
        public SCConfigurationController ConfigController
        {
            get
            {
                return NormalControllerFactory<SCConfigurationController>.CreateController(CurrentMarketID,
                                                                                           CustomerGuid,
                                                                                           PromotionCode);
            }
        }

        /// <summary>
        /// Guid.Empty is passed as the eshop customer guid, and the builder uses that guid for its
        /// done-survey lookup.
        /// </summary>
        public FormShoppingHistoryControllerDS GetDSShoppingHistoryFromNotEshopMember(Guid WWSCustGuid)
        {
            CustomerDS customerDS =
                CustomerLogicManager.Instance.GetDSShoppingHistoryFromNotEshopMember(
                    WWSCustGuid);
            return GetDSShopingHistory(customerDS, Guid.Empty);
        }

        /// <summary>
        /// The same guid loads the history and is later used for the done-survey lookup.
        /// </summary>
        public FormShoppingHistoryControllerDS GetDSShoppingHistory(Guid customerGUID)
        {
            CustomerDS customerDS =
                CustomerLogicManager.Instance.GetDSShoppingHistory(
                    customerGUID, CurrentMarketID);
            return GetDSShopingHistory(customerDS, customerGUID);
        }

        /// <summary>
        /// Merges three CustomerDS sources into one SalesTransactionDS, projects its rows into
        /// display rows, then sets the survey flags; the survey step must run after every row has
        /// been added.
        /// </summary>
        private FormShoppingHistoryControllerDS GetDSShopingHistory(CustomerDS customerInfoDS, Guid EshopCustomerGUID)
        {
            // Collect transaction data
            var transactionDS = new SalesTransactionDS();
            // Transactions from WWS card history are fetched and merged for every row, with no
            // existence check.
            foreach (CustomerDS.ShoppingHistoryAtWWSCardRow shoppingHistoryAtWWSCard in
                customerInfoDS.ShoppingHistoryAtWWSCard)
            {
                transactionDS.Merge(
                    SalesTransactionLogicManager.Instance.GetDSBySalesTransactionIdentity(
                        shoppingHistoryAtWWSCard.TransactionDate,
                        shoppingHistoryAtWWSCard.Shop, shoppingHistoryAtWWSCard.Crid,
                        shoppingHistoryAtWWSCard.Invoice));
            }


            // A web-register transaction is fetched only when no row with the same date, shop,
            // Crid and invoice is already merged, which skips a repeated lookup.
            foreach (CustomerDS.ShoppingHistoryAtWebRegisterRow row in customerInfoDS.ShoppingHistoryAtWebRegister)
            {
                if (transactionDS.SalesTransaction.FindByTransactionDateShopCridInvoice(
                    row.TransactionDate,
                    row.Shop,
                    row.Crid,
                    row.Invoice) == null)
                {
                    transactionDS.Merge(
                        SalesTransactionLogicManager.Instance.GetDSBySalesTransactionIdentity(row.TransactionDate,
                                                                                              row.Shop, row.Crid,
                                                                                              row.Invoice), true);
                }
            }

            // First-invoice rows are fetched without a presence check; the four-column Find method
            // implies a key on those columns, so Merge updates matching rows instead of adding
            // duplicates.
            foreach (CustomerDS.FirstInvoiceRow row in customerInfoDS.FirstInvoice)
            {
                transactionDS.Merge(
                    SalesTransactionLogicManager.Instance.GetDSBySalesTransactionIdentity(row.TransactionDate,
                                                                                          row.Shop, row.Crid,
                                                                                          row.Invoice), true);
            }

            // Prepare for data	
            var customerInvoiceDS = new FormShoppingHistoryControllerDS();

            foreach (SalesTransactionDS.SalesTransactionRow row in transactionDS.SalesTransaction)
            {
                FormShoppingHistoryControllerDS.ShoppingHistoryRow newRow = customerInvoiceDS.ShoppingHistory.
                                                                                NewShoppingHistoryRow();
                newRow.TransactionDate = row.TransactionDate;
                newRow.ShopID = row.Shop;
                newRow.Crid = row.Crid;
                newRow.Invoice = row.Invoice;
                newRow.InvoiceName = row.Crid + row.Invoice;
                newRow.TotalQty = row.TotalQty;
                newRow.TotalAmount = row.Amount;

                // One shop lookup is made for each transaction row.
                ShopDS shopInfo = ShopLogicManager.Instance.GetDSByShopID(row.Shop);
                // When the shop is unknown, the shop ID is shown as its name.
                if (shopInfo.Shop.Rows.Count > 0)
                {
                    newRow.ShopName = shopInfo.Shop[0].LocalName;
                }
                else
                {
                    newRow.ShopName = row.Shop;
                }

                customerInvoiceDS.ShoppingHistory.AddShoppingHistoryRow(newRow);
            }

            // Done surveys are loaded once, then matched to each row by the four-part transaction
            // key.
            SurveyDS doneSurveyDS = SurveyLogicManager.Instance.GetDSDoneSurvey(EshopCustomerGUID);
            foreach (FormShoppingHistoryControllerDS.ShoppingHistoryRow row in customerInvoiceDS.ShoppingHistory)
            {
                SurveyDS.ShoppingExperienceSurveyRow foundRow = doneSurveyDS.ShoppingExperienceSurvey.
                                                                    FindByTransactionDateShopCridInvoice
                                                                    (row.TransactionDate,
                                                                     row.ShopID,
                                                                     row.Crid,
                                                                     row.Invoice);

                // "Y" marks a transaction with no recorded survey; "N" marks one that already has
                // one.
                if (foundRow == null)
                {
                    row.DoSurvey = "Y";
                }
                else
                {
                    row.DoSurvey = "N";
                }
            }

            return customerInvoiceDS;
        }
    }
}
