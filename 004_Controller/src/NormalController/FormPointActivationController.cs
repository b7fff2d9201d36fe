using System;
using System.Data;
using System.Linq;
using System.Web;
using System.Web.SessionState;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Web.UI.HtmlControls;

using Tiger.EShop.Entity;
using Tiger.EShop.BusinessLogic;
using Tiger.EShop.Controller.NormalController.ServiceController;

namespace Tiger.EShop.Controller.NormalController
{
    /// <summary>
    /// 说明：FormPointActivationController 的摘要说明
    /// </summary>
    public class FormPointActivationController : BaseNormalController
    {
        #region 初始化
        /// <summary>
        /// Init must be called before either Get method, and both throw until it has been.
        /// </summary>
        private bool _bInit = false;
        private Guid _machineGUID;

        public void Init(Guid machineGUID)
        {
            _machineGUID = machineGUID;

            _bInit = true;
        }
        #endregion

        /// <summary>
        /// 取得未激活积分的
        /// 与FormAccountStatus 的取法相似
        /// 先取得该客户的积分列表,再将没有激活标记的积分分类合并
        /// </summary>
        /// <returns></returns>
        public FormPointActivationControllerDS GetDSNotActivePoint()
        {
            if (!_bInit)
            {
                throw new Exception("The controller is not initialized");
            }

            CustomerDS DS = CustomerLogicManager.Instance.GetDSStatus(CustomerGuid, PromotionCode, CurrentMarketID);


            FormPointActivationControllerDS visibleDS = new FormPointActivationControllerDS();
            int sequence = 0;
            // Rows already activated ("Y") are skipped, so only unactivated points are listed.
            foreach (CustomerDS.PointsActivationRow dr in DS.PointsActivation)
            {
                //只显示未激活的数据
                if (dr.Activation == "Y") continue;
                bool found = false;
                foreach (FormPointActivationControllerDS.BalanceRow dr1 in visibleDS.Balance)
                {
                    // A row merges into an existing one only when the reference and market match
                    // and its type is the negation of that row's type. E.g. type -3 merges into a
                    // row of type 3 with the same Txnt. Two rows of the same type never merge.
                    if (dr1.Txnt == dr.Reference && dr1.Type == (0 - dr.Type) && dr1.OriginMarket == dr.Market)
                    {
                        // Update the information
                        dr1.OriginPoints += dr.Value;

                        if (dr1.OriginMarket == CurrentMarketID)
                        {
                            dr1.CurrentPoints += dr.Value;
                        }
                        else
                        {
                            // The most recent rate dated on or before today, from the origin
                            // market to the current one, is used. The converted value is value ×
                            // ExchangeRate × Multiply, e.g. 100 × 0.5 × 2 = 100.
                            CustomerDS.PointsExchangeRateRow[] rates = (CustomerDS.PointsExchangeRateRow[])DS.PointsExchangeRate.Select("FromMarket='" + dr.Market + "' And ToMarket='" + CurrentMarketID + "' And TransactionDate <='" + DateTime.Now.ToShortDateString() + "'", "TransactionDate desc");
                            // With no rate, CurrentPoints gains nothing while OriginPoints still
                            // grows.
                            if (rates.Length > 0)
                                dr1.CurrentPoints += dr.Value * Convert.ToDecimal(rates[0].ExchangeRate) * Convert.ToDecimal(rates[0].Multiply);
                        }
                        found = true;
                    }
                }
                if (!found)
                {
                    // Sequence numbers the visible rows 1, 2, 3… in order of first appearance, not
                    // per source row.
                    sequence++;
                    FormPointActivationControllerDS.BalanceRow r = visibleDS.Balance.NewBalanceRow();
                    r.Sequence = sequence;
                    r.Date = dr.TransactionDate;
                    r.DateString = dr.TransactionDate.ToShortDateString();
                    r.Type = dr.Type;
                    // The resource text is used when present, and the type number is the fallback
                    // when it is blank.
                    r.TypeDesc = GetLangResource("WWSBalance" + dr.Type.ToString());
                    if (r.TypeDesc.Trim() == "") r.TypeDesc = dr.Type.ToString();
                    r.OriginPoints = dr.Value;
                    r.OriginMarket = dr.Market;
                    r.Txnt = dr.Reference;
                    r.CurrentMarket = CurrentMarketID;
                    // Market names fall back to the market code the same way.
                    r.OriginMarketDesc = GetLangResource("Market" + dr.Market);
                    if (r.OriginMarketDesc.Trim() == "") r.OriginMarketDesc = dr.Market;
                    r.CurrentMarketDesc = GetLangResource("Market" + CurrentMarketID);
                    if (r.CurrentMarketDesc.Trim() == "") r.CurrentMarketDesc = CurrentMarketID;
                    if (r.OriginMarket == CurrentMarketID)
                    {
                        r.CurrentPoints = dr.Value;
                    }
                    else
                    {
                        CustomerDS.PointsExchangeRateRow[] rates = (CustomerDS.PointsExchangeRateRow[])DS.PointsExchangeRate.Select("FromMarket='" + dr.Market + "' And ToMarket='" + CurrentMarketID + "' And TransactionDate <='" + DateTime.Now.ToShortDateString() + "'", "TransactionDate desc");
                        // Without any rate the converted points are 0.
                        r.CurrentPoints = rates.Length > 0 ? dr.Value * Convert.ToDecimal(rates[0].ExchangeRate) * Convert.ToDecimal(rates[0].Multiply) : 0;
                    }
                    // The source row's identifying fields are copied so each visible row can be
                    // traced back to its activation record.
                    r.CustomerGUID = dr.CustomerGUID;
                    r.TransactionDate = dr.TransactionDate;
                    r.Market = dr.Market;
                    r.Kind = dr.Kind;
                    r.Reference = dr.Reference;                    
                    visibleDS.Balance.AddBalanceRow(r);
                }
            }
            // Rows are left Unchanged so the returned set carries no pending additions.
            visibleDS.Balance.AcceptChanges();
            return visibleDS;
        }

        //激活某些效的网络积分
        public FormPotsBalanceControllerDS GetDSActivePoint(Guid activeKey)
        {
            if (!_bInit)
            {
                throw new Exception("The controller is not initialized");
            }
      
            // Activation for the key happens first, and its rows are read back afterwards.
            bool result = CustomerLogicManager.Instance.ActivePoints(activeKey,CurrentMarketID);
        
            //取出激活积分表的数据
            CustomerDS DS = CustomerLogicManager.Instance.GetDSActivePoints(activeKey);

            FormPotsBalanceControllerDS visibleDS = new FormPotsBalanceControllerDS();
            int sequence = 0;


            // Null, not an empty set, is returned when nothing is found for the key, so callers
            // must check for null.
            if (DS.PointsActivation == null || DS.PointsActivation.Count < 1) return null;


                // Only the first activation row is shown.
                CustomerDS.PointsActivationRow dr = DS.PointsActivation[0];

                bool found = false;
                // Balance is still empty here, so this loop finds no match and the row below is
                // always added with Sequence 1.
                foreach (FormPotsBalanceControllerDS.BalanceRow dr1 in visibleDS.Balance)
                {
                    if (dr1.Txnt == dr.Reference && dr1.Type == (0 - dr.Type) && dr1.OriginMarket == dr.Market)
                    {
                        // Update the information
                        dr1.OriginPoints += dr.Value;

                        if (dr1.OriginMarket == CurrentMarketID)
                        {
                            dr1.CurrentPoints += dr.Value;
                        }
                        else
                        {
                            CustomerDS.PointsExchangeRateRow[] rates = (CustomerDS.PointsExchangeRateRow[])DS.PointsExchangeRate.Select("FromMarket='" + dr.Market + "' And ToMarket='" + CurrentMarketID + "' And TransactionDate <='" + DateTime.Now.ToShortDateString() + "'", "TransactionDate desc");
                            if (rates.Length > 0)
                                dr1.CurrentPoints += dr.Value * Convert.ToDecimal(rates[0].ExchangeRate) * Convert.ToDecimal(rates[0].Multiply);
                        }
                        found = true;
                    }
                }
                //注意,这表中只有一个数据
                if (!found)
                {
                    sequence++;
                    FormPotsBalanceControllerDS.BalanceRow r = visibleDS.Balance.NewBalanceRow();
                    r.Sequence = sequence;
                    r.Date = dr.TransactionDate;
                    r.DateString = dr.TransactionDate.ToShortDateString();
                    r.Type = dr.Type;
                    r.TypeDesc = GetLangResource("WWSBalance" + dr.Type.ToString());
                    if (r.TypeDesc.Trim() == "") r.TypeDesc = dr.Type.ToString();
                    r.OriginPoints = dr.Value;
                    r.OriginMarket = dr.Market;
                    r.Txnt = dr.Reference;
                    r.CurrentMarket = CurrentMarketID;
                    r.OriginMarketDesc = GetLangResource("Market" + dr.Market);
                    if (r.OriginMarketDesc.Trim() == "") r.OriginMarketDesc = dr.Market;
                    r.CurrentMarketDesc = GetLangResource("Market" + CurrentMarketID);
                    if (r.CurrentMarketDesc.Trim() == "") r.CurrentMarketDesc = CurrentMarketID;
                    if (r.OriginMarket == CurrentMarketID)
                    {
                        r.CurrentPoints = dr.Value;
                    }
                    else
                    {
                        CustomerDS.PointsExchangeRateRow[] rates = (CustomerDS.PointsExchangeRateRow[])DS.PointsExchangeRate.Select("FromMarket='" + dr.Market + "' And ToMarket='" + CurrentMarketID + "' And TransactionDate <='" + DateTime.Now.ToShortDateString() + "'", "TransactionDate desc");
                        r.CurrentPoints = rates.Length > 0 ? dr.Value * Convert.ToDecimal(rates[0].ExchangeRate) * Convert.ToDecimal(rates[0].Multiply) : 0;
                    }
                    // Unlike the unactivated list, no source-row fields are set, because
                    // FormPotsBalanceControllerDS has no such columns.
                    visibleDS.Balance.AddBalanceRow(r);
                }

                visibleDS.Balance.AcceptChanges();
          
       
            
            return visibleDS;
        }
    }
}
