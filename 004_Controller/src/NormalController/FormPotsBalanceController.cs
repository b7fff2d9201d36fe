namespace Tiger.EShop.Controller.NormalController
{
    using System;
    using Tiger.EShop.BusinessLogic;
    using Tiger.EShop.Entity;
    using Tiger.EShop.Controller.NormalController.ServiceController;

    public class FormPotsBalanceController : BaseNormalController
    {
        private Guid _machineGUID;

        public void Init(Guid machineGUID)
        {
            this._machineGUID = machineGUID;
            this._bInit = true;
        }

        public SCCustomerController CustomerController
        {
            get
            {
                SCCustomerController controller = NormalControllerFactory<SCCustomerController>.CreateController(base.CurrentMarketID, base.CurrentLanguage, base.CustomerGuid, base.PromotionCode);
                return controller;
            }
        }

        public SCShoppingCartController ShoppingCartController
        {
            get
            {
                // Every read builds a new controller and initializes it with this controller's
                // machine GUID.
                SCShoppingCartController controller = NormalControllerFactory<SCShoppingCartController>.CreateController(base.CurrentMarketID, base.CurrentLanguage, base.CustomerGuid, base.PromotionCode);
                controller.Init(this._machineGUID);
                return controller;
            }
        }

        public FormPotsBalanceControllerDS GetDSPostsBalance()
        {
            // Init must be called first so the machine GUID is set.
            if (!this._bInit)
            {
                throw new Exception("The controller is not initialized");
            }
            CustomerDS customerStatus = CustomerLogicManager.Instance.GetDSStatus(base.CustomerGuid, base.PromotionCode, base.CurrentMarketID);
            FormPotsBalanceControllerDS balanceDS = new FormPotsBalanceControllerDS();
            int sequence = 0;
            foreach (CustomerDS.AccountBalanceRow accountRow in customerStatus.AccountBalance)
            {
                bool found = false;
                foreach (FormPotsBalanceControllerDS.BalanceRow existingRow in balanceDS.Balance)
                {
                    // A row merges into an earlier one only when it has the same reference and
                    // origin market and the negated type, so an entry and its reversal share one
                    // line. Repeats of the same type stay separate. The merged line keeps the
                    // first row's type, date and sequence.
                    if ((existingRow.Txnt == accountRow.Reference) && ((existingRow.Type == (0 - accountRow.Type)) && (existingRow.OriginMarket == accountRow.Market)))
                    {
                        existingRow.OriginPoints += accountRow.Value;
                        if (existingRow.OriginMarket == base.CurrentMarketID)
                        {
                            existingRow.CurrentPoints += accountRow.Value;
                        }
                        else
                        {
                            // Uses the latest rate from the origin market to the current market
                            // dated today or earlier. If there is none, this row adds nothing to
                            // CurrentPoints, though OriginPoints still grows.
                            CustomerDS.PointsExchangeRateRow[] rates = (CustomerDS.PointsExchangeRateRow[]) customerStatus.PointsExchangeRate.Select("FromMarket='" + accountRow.Market + "' And ToMarket='" + base.CurrentMarketID + "' And TransactionDate <='" + DateTime.Now.ToShortDateString() + "'", "TransactionDate desc");
                            if (rates.Length > 0)
                            {
                                existingRow.CurrentPoints += accountRow.Value * Convert.ToDecimal(rates[0].ExchangeRate) * Convert.ToDecimal(rates[0].Multiply);
                            }
                        }
                        found = true;
                    }
                }
                if (!found)
                {
                    // Sequence counts only new lines, from 1 in order of first appearance.
                    sequence++;
                    FormPotsBalanceControllerDS.BalanceRow newRow = balanceDS.Balance.NewBalanceRow();
                    newRow.Sequence = sequence;
                    newRow.Date = accountRow.TransactionDate;
                    newRow.DateString = accountRow.TransactionDate.ToShortDateString();
                    newRow.Type = accountRow.Type;
                    newRow.TypeDesc = base.GetLangResource("WWSBalance" + accountRow.Type.ToString());
                    // Falls back to the raw type number when no language resource exists.
                    if (newRow.TypeDesc.Trim() == "")
                    {
                        newRow.TypeDesc = accountRow.Type.ToString();
                    }
                    newRow.OriginPoints = accountRow.Value;
                    newRow.OriginMarket = accountRow.Market;
                    newRow.Txnt = accountRow.Reference;
                    newRow.CurrentMarket = base.CurrentMarketID;
                    newRow.OriginMarketDesc = base.GetLangResource("Market" + accountRow.Market);
                    if (newRow.OriginMarketDesc.Trim() == "")
                    {
                        newRow.OriginMarketDesc = accountRow.Market;
                    }
                    newRow.CurrentMarketDesc = base.GetLangResource("Market" + base.CurrentMarketID);
                    if (newRow.CurrentMarketDesc.Trim() == "")
                    {
                        newRow.CurrentMarketDesc = base.CurrentMarketID;
                    }
                    if (newRow.OriginMarket == base.CurrentMarketID)
                    {
                        newRow.CurrentPoints = accountRow.Value;
                    }
                    else
                    {
                        CustomerDS.PointsExchangeRateRow[] newRowRates = (CustomerDS.PointsExchangeRateRow[]) customerStatus.PointsExchangeRate.Select("FromMarket='" + accountRow.Market + "' And ToMarket='" + base.CurrentMarketID + "' And TransactionDate <='" + DateTime.Now.ToShortDateString() + "'", "TransactionDate desc");
                        // Converted points are value × ExchangeRate × Multiply, so 100 points at
                        // rate 0.5 with Multiply 2 give 100. With no matching rate the row shows 0
                        // current points.
                        newRow.CurrentPoints = newRowRates.Length > 0 ? accountRow.Value * Convert.ToDecimal(newRowRates[0].ExchangeRate) * Convert.ToDecimal(newRowRates[0].Multiply) : 0m;
                    }
                    balanceDS.Balance.AddBalanceRow(newRow);
                }
            }
            // Marks the added rows as unchanged, so callers get the dataset with no pending
            // insertions.
            balanceDS.Balance.AcceptChanges();
            return balanceDS;
        }

        public decimal GetKind03Sum()
        {
            return CustomerLogicManager.Instance.GetKind03Sum(base.CustomerGuid, base.CurrentMarketID);
        }

        private bool _bInit = false;
    }
}
