/*
 * Reports a customer's cash balance transactions from an OrderDS of CashBalanceHead rows and
 * CashBalanceDetail rows linked by TxntID. Init must be called with the customer GUID first; the
 * dataset is then loaded on first use and reused by every method. Balances sum detail TtlAmount
 * over heads whose Status is 'Y'. FillCashBalanceDetail turns one transaction into display rows
 * with localized type labels.
 */
using System.Data;
using Tiger.EShop.Entity;
using Tiger.EShop.BusinessLogic;

namespace Tiger.EShop.Controller.NormalController.UCController
{
	public class UCCashBalanceListController : BaseNormalController
	{
		private System.Guid customerGuid;
		private bool isInit;
		private OrderDS customerOrderDS;

		public void Init(System.Guid customerGuid)
		{
			this.customerGuid = customerGuid;
			this.isInit = true;
		}

		/// <summary>
		/// Throws if Init was not called. It loads from OrderManager on first access and keeps the
		/// result for the controller's lifetime.
		/// </summary>
		private OrderDS CustomerOrderDS
		{
			get
			{
				if (!this.isInit)
					throw (new System.Exception("The UCCashBalanceListController is not initialized"));
				if (this.customerOrderDS == null)
					this.customerOrderDS = OrderManager.Instance.GetDSCashBalanceByCustomerID(this.customerGuid);
				return this.customerOrderDS;
			}
		}

		/// <summary>
		/// filter is a DataTable.Select expression, and the results are ordered by CreateDate
		/// ascending.
		/// </summary>
		public OrderDS.CashBalanceHeadRow[] GetDTCashBalanceListHead(string filter)
		{
			return (OrderDS.CashBalanceHeadRow[])CustomerOrderDS.CashBalanceHead.Select(filter, "CreateDate asc");
		}

		/// <summary>
		/// Adds up every detail amount under heads with Status 'Y', across all of the customer's
		/// transactions.
		/// </summary>
		public decimal GetTotalBalance()
		{
			decimal totalBalance = 0;

			foreach (OrderDS.CashBalanceHeadRow chRow in CustomerOrderDS.CashBalanceHead.Select("Status='Y'"))
			{
				foreach (OrderDS.CashBalanceDetailRow cdRow in CustomerOrderDS.CashBalanceDetail.Select("TxntID ='" + chRow.TxntID + "'"))
				{
					totalBalance += cdRow.TtlAmount;
				}
			}
			return totalBalance;
		}

		/// <summary>
		/// The order IDs and date come from the first head with this txntID. Without such a head,
		/// the order IDs are empty and the date is 1980-01-01, which also stands in for a null
		/// CreateDate.
		/// </summary>
		public void FillCashBalanceDetail(string txntID, out DataTable dataSource, out System.DateTime date, out decimal subTotal, out string oldOrderID, out string newOrderID, out decimal balance)
		{
			DataTable dt = new DataTable();
			dt.Columns.Add("order");
			dt.Columns.Add("type");
			dt.Columns.Add("style");
			dt.Columns.Add("quantity");
			dt.Columns.Add("amount");
			dt.Columns.Add("remark");

			decimal sum = 0;//计算小计
			decimal total = 0;//计算总计
			string old = string.Empty;
			string newOrder = string.Empty;
			System.DateTime createDate = System.DateTime.Parse("1980-01-01");
			OrderDS.CashBalanceHeadRow[] headRows = (OrderDS.CashBalanceHeadRow[])CustomerOrderDS.CashBalanceHead.Select("TxntID='" + txntID + "'");
			if (headRows.Length != 0)
			{
				old = headRows[0].IsOrderIDNull() ? string.Empty : headRows[0].OrderID;
				newOrder = headRows[0].IsNewOrderIDNull() ? string.Empty : headRows[0].NewOrderID;
				createDate = headRows[0].IsCreateDateNull() ? System.DateTime.Parse("1980-01-01") : headRows[0].CreateDate;
			}
			foreach (OrderDS.CashBalanceDetailRow row_detail_info in CustomerOrderDS.CashBalanceDetail.Select("TxntID='" + txntID + "'", "OrderID asc"))
			{
				DataRow dr = dt.NewRow();
				dr["order"] = row_detail_info.OrderID;
				// Shows the quantity as its absolute value, so -3 is displayed as 3.
				dr["quantity"] = row_detail_info.Qty > 0 ? row_detail_info.Qty.ToString() : (-row_detail_info.Qty).ToString();
				// A type code with no matching branch leaves the type cell unset.
				if (row_detail_info.Type == "OSD")
				{
					dr["type"] = GetLangResource("SCMailController_ExchangeProduct");
				}

				if (row_detail_info.Type == "PAY")
				{
					dr["type"] = GetLangResource("SCMailController_Pay");
				}

				if (row_detail_info.Type == "ORD")
				{
					dr["type"] = GetLangResource("SCMailController_ReturnProduct");
				}

				if (row_detail_info.Type == "FIL")
				{
					dr["type"] = GetLangResource("SCMailController_Save");
					// Deposit-style entries show no quantity.
					dr["quantity"] = string.Empty;
				}

				if (row_detail_info.Type == "RJT")
				{
					dr["type"] = GetLangResource("SCMailController_Reinject");
					dr["quantity"] = string.Empty;
				}

				if (row_detail_info.Type == "CAH")
				{
					dr["type"] = GetLangResource("SCMailController_DrawnBalance");
				}

				dr["style"] = row_detail_info.ProductID;
				
				// Formatted as currency in the current culture.
				dr["amount"] = string.Format("{0:C}", row_detail_info.TtlAmount);
				dr["remark"] = row_detail_info.IsRemarkNull() ? string.Empty : row_detail_info.Remark;
				dt.Rows.Add(dr);
				// subTotal covers this transaction's detail rows whatever the head's status is.
				sum += row_detail_info.TtlAmount;
			}

			// Running balance over heads with Status 'Y' whose TxntID compares as a string less
			// than or equal to this one. For example, for T002 it adds T001 and T002 but not T003.
			foreach (OrderDS.CashBalanceHeadRow chRow in CustomerOrderDS.CashBalanceHead.Select("TxntID<='" + txntID + "' and Status='Y'"))
			{
				foreach (OrderDS.CashBalanceDetailRow cdRow in CustomerOrderDS.CashBalanceDetail.Select("TxntID ='" + chRow.TxntID + "'"))
				{
					total += cdRow.TtlAmount;
				}
			}

			dataSource = dt;
			oldOrderID = old;
			newOrderID = newOrder;
			date = createDate;
			subTotal = sum;
			balance = total;
		}
	}
}
