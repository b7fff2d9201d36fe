/*
 * Turns a customer's loyalty points into a charitable donation by debiting the points from the
 * current customer's account balance. It also exposes the market's points-to-money rate, read from
 * the market configuration. Helper controllers are built from the base controller's market,
 * language, customer and promotion values.
 */
using System;
using System.Web;
using System.Web.Services;
using Tiger.EShop.BusinessLogic;
using Tiger.EShop.Controller.NormalController.ServiceController;
using Tiger.EShop.Entity;
namespace Tiger.EShop.Controller.NormalController
{
    /// <summary>
    /// A single entry point for all logic behind the FormDonation.aspx facade.
    /// </summary>
    public class FormDonationController : BaseNormalController
    {  
        /// <summary>
        /// 慈善捐款（积分换钱到慈善账户,参考积分转帐模式）
        /// </summary>
        public void AddDonation(short donationType, decimal points)
        {
            // Zero or negative amounts are rejected before any balance change is made.
            if (points <= 0)
            {
                throw new ArgumentOutOfRangeException("points");
            }
            // The points are negated so that the call deducts them (100 points are passed as
            // -100), and the current time, formatted down to the minute, is passed alongside the
            // market.
            CustomerLogicManager.Instance.AccountBalanceAddPoints(CustomerGuid, "02", donationType, 0 - points, DateTime.Now.ToString("yyyyMMddhhmm"), CurrentMarketID);
        }
        public SCCustomerController CustomerController
        {
            get
            {
                // Each read asks the factory afresh, using the current market, customer and
                // promotion code.
                SCCustomerController customerController = NormalControllerFactory<SCCustomerController>.CreateController(CurrentMarketID, CustomerGuid, PromotionCode);
                return customerController;
            }
        }
        public SCConfigurationController ConfigurationController
        {
            get
            {
                return NormalControllerFactory<SCConfigurationController>.CreateController(CurrentMarketID, CurrentLanguage, CustomerGuid, PromotionCode);
            }
        }
        /// <summary>
        /// 积分兑换人民币的比率
        /// </summary>
        public decimal PointsToMoneyExchangeRate
        {
            get
            {
                // The configured rate is cast to decimal for use in money calculations.
                return (decimal)ConfigurationController.FindMarketConfig().PointExchangeRate;
            }
        }
    }
}
