using System;
using Tiger.EShop.Controller.NormalController.ServiceController;
using Tiger.EShop.Entity;
using Tiger.EShop.BusinessLogic;

namespace Tiger.EShop.Controller.NormalController
{
    /// <summary>
    /// FormRegisterInvoiceController 的摘要描述
    /// </summary>
    public class FormRegisterInvoiceController : BaseNormalController
    {
        /// <summary>
        /// 獲得Form的Controller
        /// </summary>
        public SCQuestionnaireController QuestionnaireController
        {
            get
            {
                SCQuestionnaireController result = NormalControllerFactory<SCQuestionnaireController>.CreateController(CurrentMarketID, CurrentLanguage, CustomerGuid, PromotionCode);
                return result;
            }
        }

        /// <summary>
        /// 獲得Member的Controller
        /// </summary>
        public SCCustomerController CustomerController
        {
            get
            {
                SCCustomerController result = NormalControllerFactory<SCCustomerController>.CreateController(CurrentMarketID, CurrentLanguage, CustomerGuid, PromotionCode);
                return result;
            }
        }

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
        /// 獲得積分共享的Controller
        /// </summary>
        public SCWWSController WWSController
        {
            get
            {
                SCWWSController result = NormalControllerFactory<SCWWSController>.CreateController(CurrentMarketID, CurrentLanguage, CustomerGuid, PromotionCode);
                return result;
            }
        }
        /// <summary>
        /// 獲得MailController的Controller
        /// </summary>
        public SCMailController MailController
        {
            get
            {
                SCMailController result = NormalControllerFactory<SCMailController>.CreateController(CurrentMarketID, CurrentLanguage, CustomerGuid, PromotionCode);
                return result;
            }
        }

        /// <summary>
        /// 向積分共享系統註冊會員資料
        /// </summary>
        /// <param name="transactionDate">銷售交易日期</param>
        /// <param name="shopID">櫃別</param>
        /// <param name="iden">發票號碼</param>
        /// <param name="mobile">手機</param>
        /// <param name="password">密碼</param>
        /// <param name="wwsCardNo">會員卡號</param>
        /// <returns>0：成功，-11：沒有這個銷售記錄，-2：已經註冊成功共享積分</returns>
        public int EnrollWWSMember(DateTime transactionDate, string shopID, string iden, string mobile, string password, ref string wwsCardNo)
        {
            // "ESHOP" in any letter case is searched under the market's PostShop. Any other shop
            // ID is searched as given.
            string ODSShopID = "";

            if (shopID.ToUpper() == "ESHOP")
            {
                ODSShopID = ConfigController.FindMarketConfig().PostShop;
            }
            else
            {
                ODSShopID = shopID;
            }

            SalesTransactionDS ds = SalesTransactionLogicManager.Instance.GetDSByWebRegisterIden(transactionDate, ODSShopID, iden);
            // No matching sale gives -11 before anything is sent to the enrolment.
            if (ds.SalesTransaction.Rows.Count <= 0)
                return -11;

            // Only the first matching transaction is used.
            SalesTransactionDS.SalesTransactionRow row = ds.SalesTransaction[0];

            // Enrolment uses the date, shop, crid and invoice from the stored record rather than
            // the caller's input. The password is encrypted before it is passed on, and the result
            // is returned unchanged.
            int result = WWSController.EnrollWWSMember(row.TransactionDate, row.Shop, row.Crid, row.Invoice, mobile, CustomerController.Born, CustomerController.EnCryptPassword(password)
                , ref wwsCardNo);
            return result;
        }

        /// <summary>
        /// 为网上购物留念记录发票
        /// </summary>
        /// <param name="transactionDate">交易日期</param>
        /// <param name="shopID">櫃別</param>
        /// <param name="iden">發票號碼</param>
        /// <param name="amount">交易金额</param>
        /// <param name="userName">发送邮件人的用户名</param>
        /// <param name="domain">发送邮件人的公司域名</param>
        public int RegisterInvoice(DateTime transactionDate, string shopID, string iden, decimal amount, string userName, string domain)
        {
			#region 快递单櫃別轉換
			/*判断一个交易记录是否快递单，快递单的櫃別記錄的是公司代碼，
			 * 所以ESHOP要轉換為設定的PostShop來搜索交易記錄
			 */
			string ODSShopID = "";
			
			if (shopID.ToUpper() == "ESHOP")
			{
				ODSShopID = ConfigController.FindMarketConfig().PostShop;
			}
			else
			{
				ODSShopID = shopID;
			}
			#endregion
           
            // Return codes: -5 locked account, -6 card already registered for a non-eShop shop, -1
            // no sale, -2 card used on the sale, -3 amount mismatch, -7 already registered by this
            // customer, -4 registered by someone else, 0 registered.
            CustomerDS customerDS = CustomerLogicManager.Instance.GetDSStatus(CustomerGuid, this.PromotionCode, CurrentMarketID);

            // Only the first CustomerInEshop row is checked, and only "Y" locks.
            if (customerDS.CustomerInEshop.Rows.Count > 0 && customerDS.CustomerInEshop[0].Lock == "Y")
            {
                return -5;
            }

            // "ESHOP" is compared without regard to case, but the PostShop comparison is
            // case-sensitive.
            if (CustomerController.WWSCardNO.Trim() != "" && shopID.ToUpper() != "ESHOP" && shopID != ConfigController.FindMarketConfig().PostShop)
            {
                //会员已经注册CRM会员卡，且不是快递
                return -6;
            }

            SalesTransactionDS ds = SalesTransactionLogicManager.Instance.GetDSByWebRegisterIden(transactionDate, ODSShopID, iden);
            // This check comes after the lock and card checks, so those codes take precedence over
            // -1.
            if (!(ds.SalesTransaction.Rows.Count > 0))
                return -1;

            SalesTransactionDS.SalesTransactionRow row = ds.SalesTransaction[0];
            SalesTransactionDS.SalesTransactionPropertyRow[] rowPros = row.GetSalesTransactionPropertyRows();
			
            // A sale made with a card is rejected outside CN. In CN it passes only when a
            // NOWWSPOINT property equals "Y".
            if (!string.IsNullOrEmpty(row.WWSCardID.Trim()))
            {
                //本次購物使用了CRM會員卡，只有免積分的會員卡可以使用網上購物留念
                if (CurrentMarketID != "CN")
                {
                    return -2;
                }
                bool isNoWWSPoint = false;
                foreach(SalesTransactionDS.SalesTransactionPropertyRow rowPro in rowPros)
                {
                    // Keys and values are trimmed and compared without regard to case.
                    if (rowPro.Key.Trim().ToUpper() == "NOWWSPOINT" && rowPro.Value.Trim().ToUpper() == "Y")
                    {
                        isNoWWSPoint = true;
                        break;
                    }
                }
                if (!isNoWWSPoint)
                    return -2;
            }
            // For HK shop CA138 the amount is scaled by moneyC before comparing. At 1.00 the
            // scaled value equals amount.
            if (CurrentMarketID == "HK" && ODSShopID == "CA138")
            {
               decimal moneyC = 1.00m;
               decimal CountMoneyC = amount * moneyC;
                // Rejects only when all three tests differ: the whole-number rounding, exact
                // equality, and the integer part of the two-decimal text. For example, a record of
                // 100.60 against an input of 100.00 rounds to 101 and 100, but both truncate to
                // "100", so it is accepted.
                if (
                    (row.Amount.ToString("0") != CountMoneyC.ToString("0"))
                    && (row.Amount != CountMoneyC)
                    && (row.Amount.ToString("0.00").Remove((row.Amount.ToString("0.00").Length - 3)) != CountMoneyC.ToString("0.00").Remove((CountMoneyC.ToString("0.00").Length - 3)))
                   )
                   return -3;
            }
            else
            {
                // Same three-way test as above, without scaling. A record of 101.00 against an
                // input of 100.00 fails all three and returns -3.
                if ((row.Amount.ToString("0") != amount.ToString("0"))
                   && (row.Amount != amount)
                   && (row.Amount.ToString("0.00").Remove((row.Amount.ToString("0.00").Length - 3)) != amount.ToString("0.00").Remove((amount.ToString("0.00").Length - 3))))
                   return -3;
            }

            // Previous registrations are looked up by invoice number alone, not by shop or date.
            CustomerDS resultDs = CustomerLogicManager.Instance.GetDSShoppingHistory(iden);

            // Any existing row blocks a new registration. The code is -7 when it belongs to the
            // current customer and -4 otherwise.
            if (resultDs.ShoppingHistoryAtWebRegister.Count > 0)
            {
                if (resultDs.ShoppingHistoryAtWebRegister[0].CustomerGUID == CustomerGuid)
                    return -7;
                else
                    return -4;
            }
            else
            {
                // The invoice is recorded before any points or mail. Nothing below runs if this
                // call throws.
                CustomerLogicManager.Instance.RegisterInvoice(row.TransactionDate, row.Shop, row.Crid, row.Invoice, iden, CustomerGuid, CurrentMarketID);
                CustomerLogicManager.Instance.CheckCustomerLock(CustomerGuid, CurrentMarketID);

                string noHist = string.Empty;
                foreach (SalesTransactionDS.SalesTransactionPropertyRow rowPro in rowPros)
                {
                    // Only a trimmed value longer than one character counts. Its text is later
                    // searched for promotion IDs.
                    if (rowPro.Key.Trim().ToUpper() == "NOSTORHIST" && rowPro.Value.Trim().Length > 1)
                    {
                        noHist = rowPro.Value.Trim();
                        break;
                    }
                }
                if (!string.IsNullOrEmpty(noHist))
                {
                    SalesTransactionDS.SalesTransactionDetailsRow[] rowDtls = row.GetSalesTransactionDetailsRows();
                    decimal finalAmount = 0.0m;
                    // Net amount of the detail lines. "S" lines add SubTotal minus Discount, and
                    // every other line subtracts it. A line is skipped only when its promotion ID
                    // occurs within the NOSTORHIST text. For example, S 100 with discount 10 plus
                    // a return of 30 gives 60.
                    foreach (SalesTransactionDS.SalesTransactionDetailsRow rowDtl in rowDtls)
                    {
                        string promotionId = rowDtl.PromotionID.Trim();
                        if (!string.IsNullOrEmpty(promotionId))
                        {
                            if (noHist.IndexOf(promotionId) < 0)
                            {
                                if (rowDtl.SaleOrReturn.ToUpper() == "S")
                                    finalAmount += rowDtl.SubTotal - rowDtl.Discount;
                                else
                                    finalAmount -= rowDtl.SubTotal - rowDtl.Discount;
                            }
                        }
                        else
                        {
                            if (rowDtl.SaleOrReturn.ToUpper() == "S")
                                finalAmount += rowDtl.SubTotal - rowDtl.Discount;
                            else
                                finalAmount -= rowDtl.SubTotal - rowDtl.Discount;
                        }
                    }
                    // The amount can only be lowered to this net, never raised.
                    if (amount > finalAmount)
                        amount = finalAmount;
                }

                bool isNewUser = false;
                foreach (SalesTransactionDS.SalesTransactionPropertyRow rowPro in rowPros)
                {
                    // Unlike the other property checks, this key and value are compared exactly,
                    // case-sensitive and untrimmed.
                    if (rowPro.Key == "ISNEWUSER" && rowPro.Value == "Y")
                    {
                        isNewUser = true;
                        break;
                    }
                }

                // A CN customer with a card, on an ESHOP or PostShop sale, gets codes 18 and 20.
                // The reference is the yyyyMMdd date, two spaces, the shop, crid padded to 3 and
                // invoice padded to 5. Shop S1, crid 7 and invoice 42 give the date plus "
                // S100700042".
                if (CurrentMarketID == "CN" && CustomerController.WWSCardNO.Trim() != "" && (shopID.ToUpper() == "ESHOP" || shopID == ConfigController.FindMarketConfig().PostShop))
                {
                    CustomerController.AddPoints("02", 18, amount, row.TransactionDate.ToString("yyyyMMdd") + "  " + row.Shop + row.Crid.PadLeft(3, Convert.ToChar("0")) + row.Invoice.ToString().PadLeft(5, Convert.ToChar("0")));
                    // Points are added for any amount, including zero or negative, but mail goes
                    // out only when amount is positive.
                    if (amount > 0.0M)
                    {
                        SCMailController.ActiveMailItem[] actItems = { new SCMailController.ActiveMailItem(CustomerGuid, DateTime.Today, "02", 18
                                                                                   , row.Crid.PadLeft(3, Convert.ToChar("0")) + row.Invoice.ToString().PadLeft(5, Convert.ToChar("0")), CurrentMarketID, amount) };
                        MailController.SendActiveMail(domain, userName, actItems);
                    }

                    if (isNewUser)
                    {
                        CustomerController.AddPoints("02", 20, amount, row.TransactionDate.ToString("yyyyMMdd") + "  " + row.Shop + row.Crid.PadLeft(3, Convert.ToChar("0")) + row.Invoice.ToString().PadLeft(5, Convert.ToChar("0")));
                        if (amount > 0.0M)
                        {
                            SCMailController.ActiveMailItem[] actItems = { new SCMailController.ActiveMailItem(CustomerGuid, DateTime.Today, "02", 20
                                                                                       , row.Crid.PadLeft(3, Convert.ToChar("0")) + row.Invoice.ToString().PadLeft(5, Convert.ToChar("0")), CurrentMarketID, amount) };
                            MailController.SendActiveMail(domain, userName, actItems);
                        }			
                    }
                }
                else
                {
                    // All other cases use codes 52 and 76 with the reference shop_iden_date.
                    // Exactly one shop row supplies the market used for both points and mail.
                    ShopDS sds = ShopLogicManager.Instance.GetDSByShopID(row.Shop);
                    if (sds.Shop.Count == 1)
                    {
                        // ToShortDateString follows the current culture, so the reference text
                        // depends on it.
                        CustomerController.AddPoints("02", 52, amount, row.Shop + "_" + iden + "_" + row.TransactionDate.ToShortDateString(), sds.Shop[0].MarketID);
                        if (isNewUser)
                            CustomerController.AddPoints("02", 76, amount, row.Shop + "_" + iden + "_" + row.TransactionDate.ToShortDateString(), sds.Shop[0].MarketID);

                        if (sds.Shop[0].MarketID == "CN")
                        {
                            if (amount > 0.0M)
                            {
                                SCMailController.ActiveMailItem[] actItems = { new SCMailController.ActiveMailItem(CustomerGuid, DateTime.Today, "02", 52
                                                                                           , row.Shop + "_" + iden + "_" + row.TransactionDate.ToShortDateString(), sds.Shop[0].MarketID, amount) };
                                MailController.SendActiveMail(domain, userName, actItems);
                            }

                            if (isNewUser)
                            {
                                if (amount > 0.0M)
                                {
                                    SCMailController.ActiveMailItem[] actItems = { new SCMailController.ActiveMailItem(CustomerGuid, DateTime.Today, "02", 76
                                                                                               , row.Shop + "_" + iden + "_" + row.TransactionDate.ToShortDateString(), sds.Shop[0].MarketID, amount) };
                                    MailController.SendActiveMail(domain, userName, actItems);
                                }
                            }
                        }

                    }
                    else
                    {
                        // Without exactly one shop row, points use the overload without a market,
                        // and the mail decision falls back to the current market.
                        CustomerController.AddPoints("02", 52, amount, row.Shop + "_" + iden + "_" + row.TransactionDate.ToShortDateString());
                        if (isNewUser)
                            CustomerController.AddPoints("02", 76, amount, row.Shop + "_" + iden + "_" + row.TransactionDate.ToShortDateString());

                        if (CurrentMarketID == "CN")
                        {
                            if (amount > 0.0M)
                            {
                                SCMailController.ActiveMailItem[] actItems = { new SCMailController.ActiveMailItem(CustomerGuid, DateTime.Today, "02", 52
                                                                                           , row.Shop + "_" + iden + "_" + row.TransactionDate.ToShortDateString(), CurrentMarketID, amount) };
                                MailController.SendActiveMail(domain, userName, actItems);
                            }

                            if (isNewUser)
                            {
                                if (amount > 0.0M)
                                {
                                    SCMailController.ActiveMailItem[] actItems = { new SCMailController.ActiveMailItem(CustomerGuid, DateTime.Today, "02", 76
                                                                                               , row.Shop + "_" + iden + "_" + row.TransactionDate.ToShortDateString(), CurrentMarketID, amount) };
                                    MailController.SendActiveMail(domain, userName, actItems);
                                }
                            }
                        }
                    }
                }

                // Returns 0 once the invoice is registered, whether or not any points or mail were
                // produced.
                return 0;
            }
        }

        /// <summary>
        /// 雷子版滿意度調查
        /// </summary>
        /// <param name="shopID">櫃別</param>
        /// <returns>雷子版滿意度調查</returns>
        public QuestionnaireDS ShoppingExprienceSurveyDS(string shopID)
        {
            // Both sides are trimmed and upper-cased. The PostShop or ESHOP gets the "ESHOP" form,
            // and every other shop gets "SHOP".
            if (shopID.Trim().ToUpper() == ConfigController.FindMarketConfig().PostShop.Trim().ToUpper()
                || shopID.Trim().ToUpper() == "ESHOP")
                return QuestionnaireController.GetDSQuestionnaireForm("ESHOP");
            else
                return QuestionnaireController.GetDSQuestionnaireForm("SHOP");
        }

        /// <summary>
        /// 進行銷售滿意度調查
        /// </summary>
        /// <param name="transactionDate">交易日期</param>
        /// <param name="shopID">櫃號</param>
        /// <param name="iden">發票號碼</param>
        /// <param name="questionResultDS">滿意度調查結果</param>
        /// <returns>-1:沒有這個銷售記錄，0：成功</returns>
        public int DoShoppingExperienceSurvey(DateTime transactionDate, string shopID, string iden, QuestionnaireDS questionResultDS)
        {
            // Here the PostShop replacement is trimmed and upper-cased, unlike in the two methods
            // above.
            string ODSShopID = shopID;
            if (shopID.Trim().ToUpper() == "ESHOP")
                ODSShopID = ConfigController.FindMarketConfig().PostShop.Trim().ToUpper();

            SalesTransactionDS ds = SalesTransactionLogicManager.Instance.GetDSByWebRegisterIden(transactionDate, ODSShopID, iden);
            if (!(ds.SalesTransaction.Rows.Count > 0))
                return -1;

            SalesTransactionDS.SalesTransactionRow row = ds.SalesTransaction[0];
            // The result is saved against the stored transaction identity, and its status is
            // returned unchanged.
            return QuestionnaireController.SaveShoppingExperienceSurveyResult(row.TransactionDate, row.Shop, row.Crid, row.Invoice, questionResultDS);
        }

        /// <summary>
        /// 取得顧客最後一筆網上購物填寫過的銷售記錄
        /// </summary>
        public SalesTransactionDS.SalesTransactionRow GetLastSalesTransaction()
        {
            // Returns null when the customer has no history in this market.
            CustomerDS resultDs = CustomerLogicManager.Instance.GetDSShoppingHistory(CustomerGuid, CurrentMarketID);

            SalesTransactionDS.SalesTransactionRow result = null;
            foreach (CustomerDS.ShoppingHistoryAtWebRegisterRow dr in resultDs.ShoppingHistoryAtWebRegister)
            {
                SalesTransactionDS salesTransDs = SalesTransactionLogicManager.Instance.GetDSBySalesTransactionIdentity(
                    dr.TransactionDate, dr.Shop, dr.Crid, dr.Invoice);

                // Null lookups are skipped. The latest TransactionTime wins, and on a tie the row
                // seen first is kept.
                if (null != salesTransDs)
                {
                    if (null == result)
                    {
                        result = salesTransDs.SalesTransaction[0];
                    }
                    else
                    {
                        if (salesTransDs.SalesTransaction[0].TransactionTime > result.TransactionTime)
                        {
                            result = salesTransDs.SalesTransaction[0];
                        }
                    }
                }
            }
            return result;
        }
    }
}
