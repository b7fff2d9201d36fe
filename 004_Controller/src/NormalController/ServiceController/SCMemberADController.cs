/*
 * Works out a customer's member reward amounts from two sources, each loaded once per controller
 * instance and then cached in a field. The first source is linked orders, taken from an
 * SCOrderController. Their bill totals, multiplied by UNIPRESENT, give the reward pool. The second
 * source is member bills from MemberADManager. Bills with processed statuses are subtracted from
 * the pool to give the amount left. GetNewUniBill checks the pool, the amount left and a
 * one-bill-per-day rule before asking the manager to create a bill. Related controllers are built
 * through NormalControllerFactory with this controller's market, customer and promotion code.
 */
using System;
using System.Web;
using Tiger.EShop.Entity;
using Tiger.EShop.BusinessLogic;

namespace Tiger.EShop.Controller.NormalController.ServiceController
{
    /// <summary>
    /// 会员福利Controller
    /// </summary>
    public class SCMemberADController : BaseNormalController
    {
        /// <summary>
        /// Filled on the first read of LinkFromOrders and never reloaded, so all reads on one
        /// instance see the same snapshot.
        /// </summary>
        private OrderDS _ds;

        /// <summary>
        /// Filled on the first read of UniBill and not reset after NewUniBill. A bill created
        /// through this instance therefore does not appear in its later sums or daily checks.
        /// </summary>
        private MemberADDS _dsUniBill;

        /// <summary>
        /// Multiplier on bill totals: a bill total of 200 gives a reward amount of 6.00.
        /// </summary>
        private const decimal UNIPRESENT = 0.03M;

        #region 属性


        public SCCustomerController CustomerController
        {
            get
            {
                // Each read builds a new controller; nothing is cached.
                return NormalControllerFactory<SCCustomerController>.CreateController(CurrentMarketID, CustomerGuid, PromotionCode);
            }
        }

        /// <summary>
        /// 收件人列表Controller
        /// </summary>
        public UCController.UCReceiverController GetReceiverController(Guid receiverGUID)
        {
            UCController.UCReceiverController ctrl = NormalControllerFactory<UCController.UCReceiverController>.CreateController(CurrentMarketID, CustomerGuid, PromotionCode);
            // The receiver controller is given its receiver id before it is returned.
            ctrl.Init(receiverGUID);
            return ctrl;
        }

        /// <summary>
        /// 预览时间Controller
        /// </summary>
        public SCEventLogManagerController VistorLogController
        {
            get
            {
                // Built anew on every read, including each read of GetGradeVisitorCount.
                SCEventLogManagerController controller = NormalControllerFactory<SCEventLogManagerController>.CreateController(CurrentMarketID, CustomerGuid, PromotionCode);             
                return controller;
            }

        }

        /// <summary>
        /// 众多订单，等级用，从这里出去Controller
        /// </summary>
        public SCOrderController LinkFromOrdersController
        {
            get
            {
                SCOrderController controller = NormalControllerFactory<SCOrderController>.CreateController(CurrentMarketID, CustomerGuid, PromotionCode);               
                return controller;
                
            }
        }

        /// <summary>
        /// 众多订单，等级用，从这里出去
        /// </summary>
        public EShop.Entity.OrderDS LinkFromOrders
        {
            get
            {
                if (this._ds == null)
                {
                    this._ds = this.LinkFromOrdersController.GetLinkFromOrders();
                }
                return this._ds;
            }
        }

        /// <summary>
        /// 众多账单
        /// </summary>
        public MemberADDS UniBill
        {
            get
            {
                if (this._dsUniBill == null)
                {
                    this._dsUniBill = MemberADManager.Instance.GetMemberADBill(CurrentMarketID, CurrentBrandID, this.CustomerGuid);
                }
                return this._dsUniBill;
            }
        }
        #endregion

        /// <summary>
        /// 获取每个订单在链接网站上买所得账单 目前非需求 
        /// </summary>
        /// <param name="orderID">订单编号</param>
        /// <returns>众多订单订单总额</returns>
        public decimal GetOrderAmount(string orderID)
        {
            decimal orderAmount = new decimal();
            // Sums SubTotalAmount over the detail rows for this order id. No matching rows yield
            // DBNull, so the result stays 0.
            object row = this.LinkFromOrders.OrderDetail.Compute("Sum(SubTotalAmount)", "[OrderID]='" + orderID + "'");
            if (!(row is System.DBNull))
            {
                orderAmount = Convert.ToDecimal(row);
            }
            return orderAmount;
        }

        /// <summary>
        /// 获取链接订单多少件
        /// </summary>
        /// <param name="orderID">订单编号</param>
        /// <returns>众多订单订单件数</returns>
        public int GetOrderQty(string orderID)
        {
            int qty = 0;
            object row = this.LinkFromOrders.OrderDetail.Compute("Sum(Qty)", "[OrderID]='" + orderID + "'");
            if (!(row is System.DBNull))
            {
                qty = Convert.ToInt32(row);
            }
            return qty;
        }

        /// <summary>
        /// 获取每个订单，在众多MemberAD账单里面，可以抽多少奖 
        /// </summary>
        /// <param name="orderID">订单编号</param>
        /// <returns>众多订单订单金额</returns>
        public decimal GetUniAmount(string orderID)
        {
            decimal uniAmount = new decimal();
            // Looks the bill up by order id. An order with no bill row returns 0; a bill total of
            // 500 returns 15.
            OrderDS.BillRow row = this.LinkFromOrders.Bill.FindByOrderID(orderID);
            if (row != null)
            {
                uniAmount = row.BillTotalAmount * UNIPRESENT;
            }
            return uniAmount;
        }

        /// <summary>
        /// 本众多订单账单 
        /// </summary>
        /// <returns>众多订单账单总金额</returns>
        public decimal UniGradeSubTotal
        {
            get
            {
                decimal uniAmount = new decimal();
                // An empty filter sums BillTotalAmount over the whole Bill table before applying
                // the multiplier.
                object row = this.LinkFromOrders.Bill.Compute("Sum(BillTotalAmount)", "");
                if (!(row is System.DBNull))
                {
                    uniAmount = Convert.ToDecimal(row) * UNIPRESENT;
                }
                return uniAmount;
            }
        }

        /// <summary>
        /// 本众多订单 所有账单里，已经可以明抽出账单（状态为"Y"）
        /// </summary>
        /// <returns>众多账单额</returns>
        public decimal UniHaveBilledSubTotal
        {
            get
            {
                decimal uniAmount = new decimal();
                // Only bills with StatusID 'Y' count. With no such rows the sum is DBNull and the
                // result is 0.
                object row = this.UniBill.MemberADBill.Compute("Sum(Amount)", "StatusID='Y'");
                if (!(row is System.DBNull))
                {
                    uniAmount = Convert.ToDecimal(row);
                }
                return uniAmount;
            }
        }

        /// <summary>
        /// 本众多订单 所有账单里，正在等待开出账单（状态为"B"）
        /// </summary>
        /// <returns>众多账单额</returns>
        public decimal UniBillingSubTotal
        {
            get
            {
                decimal uniAmount = new decimal();
                object row = this.UniBill.MemberADBill.Compute("Sum(Amount)", "StatusID='B'");
                if (!(row is System.DBNull))
                {
                    uniAmount = Convert.ToDecimal(row);
                }
                return uniAmount;
            }
        }

        /// <summary>
        /// 本众多订单 已经抽过或者在抽了，理论上已经扣掉的金额」（不包括拒绝，过期的）
        /// </summary>
        /// <returns>众多账单额</returns>
        public decimal UniProcceedBillSubTotal
        {
            get
            {
                decimal uniAmount = new decimal();
                // Every status except 'I' and 'X' counts here, so the 'Y' and 'B' bills summed
                // above are both included.
                object row = this.UniBill.MemberADBill.Compute("Sum(Amount)", "StatusID<>'I' and StatusID<>'X'");
                if (!(row is System.DBNull))
                {
                    uniAmount = Convert.ToDecimal(row);
                }
                return uniAmount;
            }
        }

        /// <summary>
        /// 本众多订单 还没抽的金额（总额-已经抽过和在抽的） 
        /// </summary>
        /// <returns>众多账单额</returns>
        public decimal UniWillBillSubTotal
        {
            get
            {
                // With a pool of 30 and 12 already processed, 18 is left. The result can be
                // negative if processed bills exceed the pool.
                return this.UniGradeSubTotal - this.UniProcceedBillSubTotal;
            }
        }


        #region 添加新Uni账单

        /// <summary>
        /// 得到新的账单
        /// </summary>
        /// <param name="gradeAmount">等级金额</param>
        /// <param name="receiverGUID"></param>
        /// <returns>返回int类型的值</returns>
        public int GetNewUniBill(decimal gradeAmount, Guid receiverGUID)
        {
            // Return codes: 1 means the pool is zero or less, 2 means the amount left is below
            // gradeAmount, 3 means a bill already exists today, and 0 means a bill was created.
            // For example, 18 left with a request of 20 returns 2.
            if (this.UniGradeSubTotal <= 0) return 1;
            else if (this.UniWillBillSubTotal < gradeAmount) return 2;
            else
            {
                // The same timestamp serves both the daily check and the new bill's date, so both
                // see the same day.
                DateTime now = DateTime.Now;
                if (this.ExistsBillToday(now)) return 3;
                else
                {
                    MemberADManager.Instance.NewUniBill(this.CurrentBrandID, this.CurrentMarketID, this.CustomerGuid, gradeAmount, receiverGUID, now);
                    return 0;
                }
            }
        }

        /// <summary>
        /// 今日是否已经出过账单了
        /// </summary>
        /// <param name="billTime">时间</param>
        /// <returns>判断值</returns>
        private bool ExistsBillToday(DateTime billTime)
        {
            bool b = false;
            foreach (MemberADDS.MemberADBillRow row in this.UniBill.MemberADBill)
            {
                // Compares short date strings in the current culture, so any bill on the same
                // calendar day counts, whatever its status or time.
                if (row.Date.ToShortDateString() == billTime.ToShortDateString())
                {
                    b = true;
                    break;
                }
            }
            return b;
        }
        #endregion

		public MemberADDS GetMemberAD()
		{
			// Read from the manager on every call by market and brand only; not cached.
			MemberADDS ds=MemberADManager.Instance.GetMemberAD(CurrentMarketID, CurrentBrandID);                                                    
			return ds;
		}

        #region 预览时间

        /// <summary>
        /// 得到会员预览时间
        /// </summary>
        public int GetGradeVisitorCount
        {
            get
            {
                int dt = 0;
                // Delegates to the event-log controller for the current customer.
                dt=this.VistorLogController.GradeCountVistors(CustomerGuid);
                return dt;
            }
        }
        #endregion
    }
}
