/*
 * Prepares and finalises a checkout order. It builds or reloads an order data set and applies
 * e-money, points, payment fee, shipping fee and cash balance to its bill row. It stores the
 * chosen options as order property rows, saves, and reports the result back through an
 * OrderFormOption. One of the Init overloads must run before anything that reads
 * CustomerController or OrderController, because both properties throw until then. Every
 * controller property asks the factory for a new controller on each access, using the base class's
 * market, language, customer and promotion code. GetDefaultOrderFormOption and GenNewSuggestOrder
 * produce suggested inputs, InputOrderOption or InputWholeSaleOrderOption recalculate and save
 * them, and ConfirmOrder finalises the order and refreshes cached customer, product and cart data.
 */
using System;
using System.Collections.Generic;
using System.Data;
using Tiger.EShop.Controller.NormalController.ServiceController;
using Tiger.EShop.Controller.NormalController.UCController;
using Tiger.EShop.Entity;
using Tiger.EShop.BusinessLogic;
using System.Text.RegularExpressions;

namespace Tiger.EShop.Controller.NormalController {
	public class FormCheckOutController : BaseNormalController {
		/// <summary>
		/// Set only by Init. It is passed to the shopping cart controller and to the order detail
		/// builders, and GetPayMethods compares it with one fixed GUID to narrow the payment
		/// methods offered. It stays Guid.Empty until Init runs.
		/// </summary>
		private Guid _machineGUID;
		/// <summary>
		/// True when a signed-in customer has a non-blank WWSCardNO after trimming. It stays false
		/// when CustomerGuid is Guid.Empty, because the check is skipped then.
		/// </summary>
		private bool _isWWS;
        /// <summary>
        /// Only the two-argument Init changes this. When it is true, InputOrderOption rebuilds
        /// stored orders whose STAFF property is not "Y" and applies the office-address shipping
        /// rule.
        /// </summary>
        private bool _isStaff = false;//区分员工还是一般用户

		/// <summary>
		/// Guards CustomerController and OrderController, which throw while this is false.
		/// </summary>
		private bool _bInit = false;
		/// <summary>
		/// _bInit is set before the WWS check, and the order matters: the check reads
		/// CustomerController, which would throw if the flag were still false.
		/// </summary>
		public void Init(Guid machineGUID) {
			this._machineGUID = machineGUID;
			this._bInit = true;
			if (this.CustomerGuid != Guid.Empty) {
				this._isWWS = !CustomerController.WWSCardNO.Trim().Equals("");
			}
		}

        /// <summary>
        /// Same as the one-argument overload and also records whether the buyer is staff. Calling
        /// the other overload afterwards leaves the staff flag as it was.
        /// </summary>
        public void Init(Guid machineGUID, bool isStaff) 
        {
            this._machineGUID = machineGUID;
            this._bInit = true;
            if (this.CustomerGuid != Guid.Empty)
            {
                this._isWWS = !CustomerController.WWSCardNO.Trim().Equals("");
            }
            this._isStaff = isStaff;
        }

		/// <summary>
		/// A new controller is built on every read, so a method that reads this several times makes
		/// several factory calls.
		/// </summary>
		public SCCustomerController CustomerController {
			get {
				if (!_bInit) {
					throw new Exception("The controller is not initialized");
				}

				// The customer controller is built with market, customer and promotion code but no
				// language, unlike the order controller below.
				SCCustomerController controller = NormalControllerFactory<SCCustomerController>.CreateController(CurrentMarketID, CustomerGuid, PromotionCode);

				return controller;
			}
		}

		/// <summary>
		/// Like CustomerController, but the factory call also gets the current language. Nothing is
		/// cached between reads.
		/// </summary>
		public SCOrderController OrderController {
			get {
				if (!_bInit) {
					throw new Exception("The controller is not initialized");
				}

				SCOrderController controller = NormalControllerFactory<SCOrderController>.CreateController(CurrentMarketID, CurrentLanguage, CustomerGuid, PromotionCode);

				return controller;
			}
		}

		/// <summary>
		/// Has no init guard, so it works before Init. InputOrderOption and
		/// GetDefaultOrderFormOption use it to read the customer's cash balance.
		/// </summary>
		public FormOrderHistoryController OrderHistoryController {
			get {
				FormOrderHistoryController controller = NormalControllerFactory<FormOrderHistoryController>.CreateController(CurrentMarketID, CustomerGuid, PromotionCode);
				return controller;
			}
		}

		/// <summary>
		/// Each read builds a cart controller and initialises it with the stored machine GUID, so
		/// reading this before Init gives a cart keyed by Guid.Empty.
		/// </summary>
		public SCShoppingCartController ShoppingChatController {
			get {
				SCShoppingCartController controller = NormalControllerFactory<SCShoppingCartController>.CreateController(CurrentMarketID, CurrentLanguage, CustomerGuid, PromotionCode);
                controller.Init(_machineGUID);
				return controller;
			}
		}

        /// <summary>
        /// Used for market configuration: the WWS threshold, the WWS link switch and the global
        /// free-shipping switch.
        /// </summary>
        public SCConfigurationController ConfigController {
            get {
                SCConfigurationController controller = NormalControllerFactory<SCConfigurationController>.CreateController(CurrentMarketID, CustomerGuid, PromotionCode);
                return controller;
            }
        }

		/// <summary>
		/// Maps the customer type to the one-letter rate class "R", "W" or "P" for the given
		/// province. A type outside these three cases leaves the returned controller without Init.
		/// </summary>
		public UCExpressProviderController ExpressProviderController(int shipToProvinceID) {
            UCExpressProviderController controller = NormalControllerFactory<UCExpressProviderController>.CreateController(CurrentMarketID, CurrentLanguage, CustomerGuid, PromotionCode);
			switch (CustomerController.Type) {
                case SCCustomerController.CustomerType.Retail:
                    controller.Init(shipToProvinceID, "R");
					break;
                case SCCustomerController.CustomerType.WholeSales:
                    controller.Init(shipToProvinceID, "W");
					break;
                case SCCustomerController.CustomerType.Promotion:
                    controller.Init(shipToProvinceID, "P");
					break;
			}
			return controller;
		}
		/// <summary>
		/// Built with no market or customer arguments. GetPayMethods uses it only to ask whether
		/// the current customer holds a WWS student card.
		/// </summary>
		protected UCWWSStudentCardPost WWSStdcController{
            get
            {
                UCWWSStudentCardPost controller = NormalControllerFactory<UCWWSStudentCardPost>.CreateController();
                return controller;
			}
		}

		/// <summary>
		/// Fixed province ID for the current market. Unlisted markets fall back to the same value
		/// as CN. GetShippingFee and GetDefaultProvider use it when no receiver province is known.
		/// </summary>
		public int DefaultProvince {
			get {
				int result = 1;
				switch (CurrentMarketID) {
					case "CN":
						result = 1;
						break;
					case "AU":
						result = 39;
						break;
					case "GB":
						result = 109;
						break;
                    case "HK":
                        result = 32;
                        break;
                    case "TW":
                        result = 34;
                        break;
				}
				return result;
			}
		}

        /// <summary>
        /// 获取对方的省份ID
        /// </summary>
        /// <param name="shiptoCountry"></param>
        /// <returns></returns>
        public int GetDefaultProvince(string shiptoCountry)
        {
            // The lookup is exact and case-sensitive. Any code not listed, including null, which
            // matches no case, returns 1. For example, "de" returns 1 while "DE" returns 53.
            int result = 1;
            switch (shiptoCountry)
            {
                case "CN":
                    result = 1;
                    break;
                case "HK":
                    result = 32;
                    break;
                case "TW":
                    result = 34;
                    break;
                case "SG":
                    result = 35;
                    break;
                case "AT":
                    result = 38;
                    break;
                case "AU":
                    result = 39;
                    break;
                case "BE":
                    result = 42;
                    break;
                case "BN":
                    result = 44;
                    break;
                case "CA":
                    result = 47;
                    break;              
                case "CH":
                    result = 48;
                    break;
                case "CZ":
                    result = 52;
                    break;               
                case "DE":
                    result = 53;
                    break;
                case "DK":
                    result = 55;
                    break;        
                case "ES":
                    result = 57;
                    break;              
                case "FI":
                    result = 58;
                    break;        
                case "FR":
                    result = 59;
                    break;              
                case "GR":
                    result = 60;
                    break;
                case "HU":
                    result = 63;
                    break;                
                case "ID":
                    result = 64;
                    break;             
                case "IE":
                    result = 65;
                    break;              
                case "IT":
                    result = 69;
                    break;               
                case "JP":
                    result = 71;
                    break;               
                case "LU":
                    result = 79;
                    break;             
                case "MT":
                    result = 84;
                    break;
                case "MY":
                    result = 86;
                    break;
                case "NO":
                    result = 87;
                    break;
                case "NZ":
                    result = 89;
                    break;
                case "PL":
                    result = 96;
                    break;
                case "PT":
                    result = 97;
                    break;
                case "SE":
                    result = 102;
                    break;
                case "UK":
                    result = 109;
                    break;
                case "US":
                    result = 110;
                    break;
                case "VN":
                    result = 111;
                    break;
                case "NL":
                    result = 113;
                    break;
                case "LI":
                    result = 120;
                    break;
                case "MC":
                    result = 129;
                    break;
            }
            return result;
        }

		/// <summary>
		/// Always "GAL". It does not consult the customer, market or order.
		/// </summary>
		public string DefaultPaymentType {
			get {
                string result = "GAL";
				return result;
			}
		}

		/// <summary>
		/// Caps e-money at the smaller of the order's own limit and the customer's balance. For
		/// example, a limit of 80 and a balance of 50 give 50; a limit of 30 and a balance of 50
		/// give 30.
		/// </summary>
		public decimal GetMaximumEMoney(string orderID) {
			decimal maxEnableEMoney = this.OrderController.MaxEMoneyCanBeUse(orderID);
			decimal emoney = CustomerController.EMoney;
			return maxEnableEMoney > emoney ? emoney : maxEnableEMoney;
		}

		/// <summary>
		/// Same rule as the overload above, but works on an in-memory data set, so it also reflects
		/// changes that have not been saved yet.
		/// </summary>
		public decimal GetMaximumEMoney(OrderDS orderDS) {
			decimal maxEnableEMoney = this.OrderController.MaxEMoneyCanBeUse(orderDS);
			decimal emoney = CustomerController.EMoney;
			return maxEnableEMoney > emoney ? emoney : maxEnableEMoney;
		}

		/// <summary>
		/// Caps points at the smaller of the order's limit and AvailablePoints. AvailablePoints
		/// already subtracts the points that the detail lines themselves cost.
		/// </summary>
		public decimal GetMaximumPoints(string orderID) {
			decimal maxEnablePoints = this.OrderController.MaxPointsCanBeUse(orderID);
			decimal availablePoints = this.AvailablePoints(orderID);
			return maxEnablePoints > availablePoints ? availablePoints : maxEnablePoints;
		}

		/// <summary>
		/// In-memory variant used by both Input methods after the data set has been built or
		/// rebuilt.
		/// </summary>
		public decimal GetMaximumPoints(OrderDS orderDS) {
			decimal maxEnablePoints = this.OrderController.MaxPointsCanBeUse(orderDS);
			decimal availablePoints = this.AvailablePoints(orderDS);
			return maxEnablePoints > availablePoints ? availablePoints : maxEnablePoints;
		}

		/// <summary>
		/// Customer points left after the detail lines' point prices, floored at zero. For example,
		/// a balance of 1200 with lines costing 300 gives 900; lines costing 1500 give 0 rather
		/// than -300.
		/// </summary>
		public decimal AvailablePoints(string orderID) {
			decimal totalpoints = this.OrderController.GetPointsTotalOfOrderDetails(orderID);
			return totalpoints > CustomerController.AvailablePoints ? 0 : CustomerController.AvailablePoints - totalpoints;
		}

		/// <summary>
		/// Same floor-at-zero rule against an in-memory data set. Each call reads
		/// CustomerController twice, and each read goes through the factory.
		/// </summary>
		public decimal AvailablePoints(OrderDS orderDS) {
			decimal totalpoints = this.OrderController.GetPointsTotalOfOrderDetails(orderDS);
            return totalpoints > CustomerController.AvailablePoints ? 0 : CustomerController.AvailablePoints - totalpoints;
		}

		#region
        /// <summary>
        /// Mutable carrier between the form and this controller. GetDefaultOrderFormOption fills
        /// the display and Suggest fields, and the Input methods fill the Inputing fields after
        /// saving. It is a nested class, so callers refer to it as
        /// FormCheckOutController.OrderFormOption.
        /// </summary>
        public class OrderFormOption
        {
			#region 界面输出属性
			public bool ExpandUseBirthDayDiscountPanel;
			public bool ExpandSelectedPaymethodPanel;
			public bool ExpandBackOrderPanel;
			public bool ExpandReceiverPanel;
            public bool ExpandWWSApplicationPanel;
			public bool IsMemberBirthday;
			public bool UsedBirthdayDiscountThisYear;
			public bool VisibleUseBirthDayDiscountPanel;
			public bool VisibleUseCashBalancePanel;
			public bool VisibleBackOrderPanel;
			public bool VisibleReceiverPanel;
            public bool VisibleWWSApplicationPanel;
			public string UseLevelDefaultPaymethodID;
			public string LastPaymethodID;
			public decimal YourAvailableEMoney;
			public decimal YourAvailablePoints;
			public decimal EMoneyCanBeUseInThisOrder;
			public decimal PointsCanBeUseInThisOrder;
            /// <summary>
            /// Guid.Empty on a customer's first order. Otherwise it holds the receiver of the last
            /// order, which becomes SuggestReceiverGuid.
            /// </summary>
            public Guid lastReceiverGuid;
			#endregion
			#region 下单输入属性
			public Guid InputingReceiverGuid;
            public Guid InputingWWSApplicationGuid;
			public bool InputingUseBirthDiscount;
			public bool InputingUseCashBalance;
			public string InputingPaymethodID;
			public decimal InputingUseEmoney;
			public decimal InputingUsePoints;
			public bool InputingUsePointsForShippingFee;
			/// <summary>
			/// True when the points already chosen plus a fixed 500 still fit within
			/// AvailablePoints. That 500-point margin is the same amount the Input methods charge
			/// when points pay the shipping.
			/// </summary>
			public bool InputingCanUsePointsForShippingFee;
			public bool InputingIsBackOrder;
			public string InputingRemark;
			public decimal InputingShippingCost;
			public string InputingBackOrderType;
			public bool InputingIsAlipayGoods;
			/// <summary>
			/// Set to the bill row of the data set that was just saved. Because DataRow is a
			/// reference type, later edits to that row show through this field.
			/// </summary>
			public OrderDS.BillRow InputingBill;
			#endregion
            #region 其它
			public decimal InputingGoodsAmount;
			public decimal InputingGoodsPoints;
			/// <summary>
			/// The order ID that was actually saved. When the input ID was blank, this is how the
			/// caller learns the ID of the newly created order.
			/// </summary>
			public string InputingOrderID;
            #endregion
            #region 建议属性
            /// <summary>
            /// Suggest fields are what GenNewSuggestOrder feeds back into InputOrderOption.
            /// SuggestBackOrderType is always set to "2048" by GetDefaultOrderFormOption.
            /// </summary>
            public string SuggestPaymethoID;
            public bool SuggestUseBirthDayDiscount;
            public bool SuggestUseCashBalance;
            public string SuggestBackOrderType;
            public Guid SuggestReceiverGuid;
            #endregion

        }

        /// <summary>
        /// Builds the default suggestions, then runs InputOrderOption with a blank order ID so that
        /// a new order is built and saved. The -1 provider means the default provider is used; the
        /// call also passes no e-money or points, no points for shipping, no remark and an empty
        /// came-from value. The same object carries the suggestions in and receives the Inputing
        /// results.
        /// </summary>
        public OrderFormOption GenNewSuggestOrder()
        {
            OrderFormOption suggestOption = GetDefaultOrderFormOption();
            // The local is passed by ref, but InputOrderOption only mutates the object and never
            // reassigns it, so the returned instance is the one built by
            // GetDefaultOrderFormOption.
            InputOrderOption(
                    ""
                    , this.CustomerController.Discount
                    , suggestOption.SuggestUseCashBalance
                    , suggestOption.SuggestUseBirthDayDiscount
                    , suggestOption.SuggestPaymethoID
                    , suggestOption.SuggestBackOrderType
                    , -1
                    , suggestOption.SuggestReceiverGuid
                    , ""
                    , 0
                    , 0
                    , false
                    , Guid.Empty
                    , ""
                    , ref suggestOption
                );
            return suggestOption;
        }
        #endregion
		/// <summary>
		/// 根据下单输入条件，收集数据并且重新计算产品进货价格，运费，折扣
		/// </summary>
		/// <param name="option"></param>
		public void InputOrderOption(
			string orderID
			, int discount
			, bool useCashBalance
			, bool useBirthDayDiscount
			, string payMethodID
			, string backOrderType
			, int expressProviderID
			, Guid receiverGUID
			, string remark
			, decimal useEmoney
			, decimal usePoints
			, bool usePointsForShippingFee
            , Guid wwsApplicationForm
            , string cameFrom
			, ref OrderFormOption option
		) {

			// A blank ID builds a new order. An ID with no stored header is built anew under that
			// same ID. A stored order is rebuilt under its ID when its payment method, its USBRT
			// property or its staff marking no longer match the inputs, and is reused unchanged
			// otherwise. A null orderID throws at Trim.
			OrderDS orderDS = null;

			if (orderID.Trim().Equals("")) {
				orderDS = OrderManager.Instance.GetDSNewOrderDetail(_machineGUID
					, CustomerGuid
					, discount
					, CurrentMarketID
					, PromotionCode
					, payMethodID
					, useBirthDayDiscount
					, ""
				);
			} else {
				orderDS = OrderManager.Instance.GetDSOrder(orderID, CustomerGuid, PromotionCode);
				if (orderDS.OrderHeader.Count == 0) {
					orderDS = OrderManager.Instance.GetDSNewOrderDetail(_machineGUID
						, CustomerGuid
						, discount
						, CurrentMarketID
						, PromotionCode
						, payMethodID
						, useBirthDayDiscount
						, orderID
					);
				} else {
					// The detail builder takes the payment method as an argument, so a changed
					// method makes the code discard the stored data set and rebuild the lines.
					if (orderDS.Bill[0].PayMethodID != payMethodID) {
						orderDS = OrderManager.Instance.GetDSNewOrderDetail(_machineGUID
							, CustomerGuid
							, discount
							, CurrentMarketID
							, PromotionCode
							, payMethodID
							, useBirthDayDiscount
							, orderID
						);
					} else {
						// A missing USBRT property counts as a mismatch, so an order saved before
						// that property existed is always rebuilt. The property is written further
						// down on every call, which makes the next call's comparison meaningful.
						if (orderDS.OrderProperty.FindByOrderIDKey(orderID, "USBRT") == null || orderDS.OrderProperty.FindByOrderIDKey(orderID, "USBRT").Value != (useBirthDayDiscount ? "Y" : "N")) {
							orderDS = OrderManager.Instance.GetDSNewOrderDetail(_machineGUID
								, CustomerGuid
								, discount
								, CurrentMarketID
								, PromotionCode
								, payMethodID
								, useBirthDayDiscount
								, orderID
							);
						} else if ((orderDS.OrderProperty.FindByOrderIDKey(orderID, "STAFF") == null || !orderDS.OrderProperty.FindByOrderIDKey(orderID, "STAFF").Value.Equals("Y")) && this._isStaff)
						{
                            // A staff buyer whose stored order is not marked STAFF = "Y" gets the
                            // lines rebuilt under the same order ID.
                            orderDS = OrderManager.Instance.GetDSNewOrderDetail(_machineGUID
                                , CustomerGuid
                                , discount
                                , CurrentMarketID
                                , PromotionCode
                                , payMethodID
                                , useBirthDayDiscount
                                , orderID
                                );
                        }
                        else if ((null != orderDS.OrderProperty.FindByOrderIDKey(orderID, "STAFF") && orderDS.OrderProperty.FindByOrderIDKey(orderID, "STAFF").Value.Equals("Y")) && this._isStaff == false)
                        {
                            // The reverse case: the order is marked STAFF = "Y" but the current
                            // buyer is not staff, so the lines are rebuilt as well.
                            orderDS = OrderManager.Instance.GetDSNewOrderDetail(_machineGUID
                                , CustomerGuid
                                , discount
                                , CurrentMarketID
                                , PromotionCode
                                , payMethodID
                                , useBirthDayDiscount
                                , orderID
                                );
                        }
                    }
				}
			}

			//重新计算指定provider的运费

			if (expressProviderID == -1) {
				// -1 means no provider was chosen. GetDefaultProvider can itself return -1 when no
				// shipping cost row fits the default province, and that value is then stored on
				// the header.
				expressProviderID = GetDefaultProvider(useBirthDayDiscount);
			}

			// Assumes the builder or loader produced at least one header row and one bill row; an
			// empty table throws here.
			OrderDS.OrderHeaderRow headerRow = orderDS.OrderHeader[0];
			OrderDS.BillRow billRow = orderDS.Bill[0];
			OrderDS.OrderPropertyRow propertyRow = null;
			OrderDS.OrderPropertyRow propertyRow2 = null;
			// These header fields are overwritten from the inputs on every call. The goods and
			// bill receivers both take receiverGUID.
			headerRow.ExpressProviderID = expressProviderID;
			headerRow.GoodsReceiverGUID = receiverGUID;
			headerRow.BillReceiverGUID = receiverGUID;
			headerRow.StockOutOperation = backOrderType;
			headerRow.GiftMessage = remark.Trim();
			headerRow.OrderCameForm = cameFrom;

			// The bill total is built up step by step: goods amount, minus e-money, minus the
			// money value of points, plus the payment fee, plus shipping unless points pay for it,
			// plus the cash-balance offset, plus the card cost. For example: goods 300, e-money
			// 50, 1000 points at rate 100 (worth 10), fee 0, shipping 20 gives 260, and a cash
			// balance of 500 then brings it to 0.
			decimal pointsTotal = OrderController.GetPointsTotalOfOrderDetails(orderDS);
			decimal amountTotal = OrderController.GetAmountTotalOfOrderDetails(orderDS);

			decimal maximumEmoney = GetMaximumEMoney(orderDS);
			decimal maximumPoints = GetMaximumPoints(orderDS);

			// Requested e-money above the cap is cut to the cap. For example, a request of 70 with
			// a cap of 50 stores 50.
			billRow.CouponAmount = useEmoney > maximumEmoney ? maximumEmoney : useEmoney;
			amountTotal -= billRow.CouponAmount;

			// Points are capped the same way and then turned into money by dividing by the
			// exchange rate. For example, 1000 points at a rate of 100 come to 10. A rate of zero
			// would throw a DivideByZeroException.
			billRow.CouponPointValue = usePoints > maximumPoints ? maximumPoints : usePoints;
			billRow.CouponPointAmount = billRow.CouponPointValue / OrderController.PointsToMoneyExchangeRate;
			amountTotal -= billRow.CouponPointAmount;

			// The bill's point total counts both the detail lines' point prices and the coupon
			// points spent against the amount.
			pointsTotal += billRow.CouponPointValue;
			// The payment fee is recalculated on every call from the live cart subtotal, so a
			// changed cart changes the fee even when the stored order is reused.
			billRow.OtherCost = GetPaymentFee(payMethodID, useBirthDayDiscount);
			amountTotal += billRow.OtherCost;
			// AvailablePoints does not subtract coupon points, so they are added here. For
			// example, with 1600 available and 1000 used as coupon, 1000 + 500 = 1500 ≤ 1600,
			// which offers points for shipping. option must not be null, because this line writes
			// to it unconditionally.
			if (billRow.CouponPointValue + 500M <= AvailablePoints(orderDS)) {
				option.InputingCanUsePointsForShippingFee = true;
			} else {
				option.InputingCanUsePointsForShippingFee = false;
			}

			// Provider fee for the receiver's province. This already returns 0 when
			// IsNoShippingFeeOrder holds; the overrides below can only lower it further to 0.
			decimal shippingFee = GetShippingFee(orderDS, expressProviderID, useBirthDayDiscount);

			// Birthday discount orders ship free only in the CN market here. The wholesale variant
			// zeroes shipping for birthday orders in every market.
			if (useBirthDayDiscount && CurrentMarketID == "CN") {
				shippingFee = 0;
				billRow.ShippingCost = 0;
			}

            //员工下单且收件人地址与办公地址匹配时免运费，否则运费为15
            if (_isStaff)
            {
                // Staff rule. The receiver data must come back as city ID, district ID and address
                // text, in that order. When it is null, the provider fee from above stays
                // unchanged.
                bool isFreeShipping = false;
                List<string> addressList = OrderController.GetReceiverAddress(receiverGUID);
                if (addressList != null)
                {
                    // The lookup table is rebuilt on every staff call. It holds one row with a
                    // city ID, a district ID and a regular expression for the address text.
                    _officeAddressdt = new DataTable();
                    DataColumn[] cols = new DataColumn[3];
                    cols[0] = new DataColumn("cityid");
                    cols[1] = new DataColumn("distid");
                    cols[2] = new DataColumn("addreg");
                    _officeAddressdt.Columns.AddRange(cols);

                    _officeAddressdt.Rows.Add(new object[] { "1397", "1657", "^\\w*示例大道\\W*100号\\w*$" });

                    string cityID = addressList[0];//市ID
                    string distID = addressList[1];//区ID
                    string address = addressList[2];//收件人地址
                    // The city and district IDs are matched as strings against the row. When
                    // neither matches, the fee is set to 15 without testing any pattern.
                    DataRow[] rows = _officeAddressdt.Select("cityid='" + cityID + "' and distid='" + distID + "'");
                    if (rows.Length > 0)
                    {
                        foreach (DataRow row in rows)
                        {
                            string r = row["addreg"].ToString();
                            // Each pattern is compiled per call. The first pattern that matches
                            // the address makes shipping free and stops the loop; a row that does
                            // not match sets the fee to 15 before the next row is tried.
                            Regex objAlphaPattern = new Regex(r);
                            if (objAlphaPattern.IsMatch(address))//当匹配通过时；
                            {
                                isFreeShipping = true;
                                break;
                            }
                            else
                                shippingFee = 15;
                        }
                    }
                    else
                        shippingFee = 15;
                }

                // Only a match clears the stored ShippingCost too. The fee of 15 reaches the bill
                // through the shipping branch further down.
                if (isFreeShipping)
                {
                    shippingFee = 0;
                    billRow.ShippingCost = 0;
                }
            }

            // A GFSHP property of "Y" forces free shipping. It is applied after the staff rule, so
            // it wins over the fee of 15.
            OrderDS.OrderPropertyRow orderNotGetShippingFeeRow = orderDS.OrderProperty.FindByOrderIDKey(headerRow.OrderID, "GFSHP");
            if (orderNotGetShippingFeeRow != null)
            {
                if (orderNotGetShippingFeeRow.Value.Equals("Y"))
                {
                    shippingFee = 0;
                    billRow.ShippingCost = 0;
                }
	        }

			// Points replace the fee only when there is a fee, the buyer asked for it, and coupon
			// points plus 500 still fit. In that case the shipping cost becomes 0 and 500 points
			// are added to the bill. Otherwise the fee is stored and added to the amount.
			if (shippingFee > 0 && usePointsForShippingFee && billRow.CouponPointValue + 500M <= AvailablePoints(orderDS)) {
				shippingFee = 0;
				billRow.ShippingCost = 0;
				pointsTotal += 500;

				if (option != null) {
					option.InputingUsePointsForShippingFee = true;
				}
			} else {
				billRow.ShippingCost = shippingFee;
				amountTotal += billRow.ShippingCost;

				if (option != null) {
					option.InputingUsePointsForShippingFee = false;
				}
			}

			// Upserts UPFSF from the outcome rather than from the request, so it reads "N"
			// whenever the points could not cover shipping. PrepareOrder reads this property back.
			propertyRow = orderDS.OrderProperty.FindByOrderIDKey(headerRow.OrderID, "UPFSF");
			if (propertyRow == null) {
				propertyRow = orderDS.OrderProperty.NewOrderPropertyRow();
				propertyRow.OrderID = headerRow.OrderID;
				propertyRow.Key = "UPFSF";
				propertyRow.Value = option.InputingUsePointsForShippingFee ? "Y" : "N";
				orderDS.OrderProperty.AddOrderPropertyRow(propertyRow);
			} else {
				propertyRow.Value = option.InputingUsePointsForShippingFee ? "Y" : "N";
			}

			// Writing USBRT on every call is what the birthday comparison at the top relies on the
			// next time this order is loaded.
			propertyRow = orderDS.OrderProperty.FindByOrderIDKey(headerRow.OrderID, "USBRT");
			if (propertyRow == null) {
				propertyRow = orderDS.OrderProperty.NewOrderPropertyRow();
				propertyRow.OrderID = headerRow.OrderID;
				propertyRow.Key = "USBRT";
				propertyRow.Value = useBirthDayDiscount ? "Y" : "N";
				orderDS.OrderProperty.AddOrderPropertyRow(propertyRow);
			} else {
				propertyRow.Value = useBirthDayDiscount ? "Y" : "N";
			}


			// USCBL first records the request. The cash-balance block below corrects it to "N"
			// when the customer has no positive balance.
			propertyRow2 = orderDS.OrderProperty.FindByOrderIDKey(headerRow.OrderID, "USCBL");
			if (propertyRow2 == null) {
				propertyRow2 = orderDS.OrderProperty.NewOrderPropertyRow();
				propertyRow2.OrderID = headerRow.OrderID;
				propertyRow2.Key = "USCBL";
				propertyRow2.Value = useCashBalance ? "Y" : "N";
				orderDS.OrderProperty.AddOrderPropertyRow(propertyRow2);
			} else {
				propertyRow2.Value = useCashBalance ? "Y" : "N";
			}

			// The cash balance is applied last, after fees and shipping, so it can cover the whole
			// amount due. It is stored as a negative BoxCost that never exceeds the total. For
			// example, a balance of 500 against 260 due gives -260; a balance of 100 gives -100.
			if (useCashBalance) {
				decimal moneyBandBalance = this.OrderHistoryController.GetCashBalanceByCustomerID(CustomerGuid);
				if (moneyBandBalance > 0) {
					propertyRow2.Value = "Y";
					option.InputingUseCashBalance = true;
					if (moneyBandBalance > amountTotal) {
						billRow.BoxCost = -1 * amountTotal;
					} else {
						billRow.BoxCost = -1 * moneyBandBalance;
					}
				} else {
					propertyRow2.Value = "N";
					option.InputingUseCashBalance = false;
				}
			} else {
				billRow.BoxCost = 0;
				propertyRow2.Value = "N";
				option.InputingUseCashBalance = false;
			}

			// BoxCost is zero or negative, so adding it lowers the total; CardCost is taken as
			// already stored on the bill.
			amountTotal += billRow.BoxCost;
			amountTotal += billRow.CardCost;
            // Both receivers were already set to receiverGUID above, so this only acts if
            // something in between changed one of them.
            if (orderDS.OrderHeader[0].BillReceiverGUID != orderDS.OrderHeader[0].GoodsReceiverGUID)
                orderDS.OrderHeader[0].BillReceiverGUID = orderDS.OrderHeader[0].GoodsReceiverGUID;

			// The totals are written only now, after every adjustment, so the saved bill matches
			// the sum traced above.
			billRow.BillTotalPoints = pointsTotal;
			billRow.BillTotalAmount = amountTotal;
            // When the application form applies, the header gets a new GUID once. Later calls keep
            // the existing GUID instead of replacing it.
            bool isSWWApplicationForm = ShowWWSApplicationForm(orderDS);
            if (isSWWApplicationForm)
            {
                if (headerRow.IsWWSApplicationFormGUIDNull() || headerRow.WWSApplicationFormGUID == Guid.Empty)
                {
                    headerRow.WWSApplicationFormGUID = Guid.NewGuid();
                }
            }

			// The order is saved before the option is filled, so InputingOrderID and InputingBill
			// describe the stored state.
			OrderController.Save(orderDS);
			if (option != null) {
				option.InputingOrderID = headerRow.OrderID;
				option.InputingReceiverGuid = receiverGUID;
				option.InputingUseBirthDiscount = useBirthDayDiscount;
				option.InputingPaymethodID = payMethodID;
                option.InputingWWSApplicationGuid = headerRow.IsWWSApplicationFormGUIDNull() ? Guid.Empty : headerRow.WWSApplicationFormGUID;
                option.VisibleWWSApplicationPanel = isSWWApplicationForm;

				// Fills the same InputingOrderID value as the first assignment in this block.
				option.InputingOrderID = headerRow.OrderID;
				option.InputingIsBackOrder = IsBackOrder();
				option.InputingRemark = remark;
				// This calls GetShippingFee again, so it holds the provider's fee before the
				// birthday, staff, GFSHP and points-for-shipping overrides, not the stored
				// ShippingCost.
				option.InputingShippingCost = GetShippingFee(orderDS, expressProviderID, useBirthDayDiscount);
				option.InputingBackOrderType = backOrderType;
				option.InputingIsAlipayGoods = IsAlipayPrice(orderDS);
				option.EMoneyCanBeUseInThisOrder = maximumEmoney;
				option.PointsCanBeUseInThisOrder = maximumPoints;
				option.YourAvailableEMoney = CustomerController.EMoney;
				// Customer points minus the detail lines' point prices; coupon points chosen for
				// this order are not subtracted here.
				option.YourAvailablePoints = AvailablePoints(orderDS);
				// Goods amount and goods points before any coupon, fee or shipping, recomputed
				// from the detail lines.
				option.InputingGoodsAmount = OrderController.GetAmountTotalOfOrderDetails(orderDS);
				option.InputingGoodsPoints = OrderController.GetPointsTotalOfOrderDetails(orderDS);
				option.InputingBill = billRow;
                option.VisibleWWSApplicationPanel = ShowWWSApplicationForm(orderDS);
			}
		}

		/// <summary>
		/// Follows the same flow as InputOrderOption with four differences. Lines are built by
		/// GetDSWholeSaleOrderDetail, and rebuilding ignores staff status. The payment method is
		/// written onto the bill row, and a birthday discount zeroes shipping in every market. The
		/// staff and GFSHP shipping rules are not applied.
		/// </summary>
		public void InputWholeSaleOrderOption(
			string orderID
			, int discount
			, bool useCashBalance
			, bool useBirthDayDiscount
			, string payMethodID
			, string backOrderType
			, int expressProviderID
			, Guid receiverGUID
			, string remark
			, decimal useEmoney
			, decimal usePoints
			, bool usePointsForShippingFee
            , Guid wwsApplicationForm
            , string cameFrom
			, ref OrderFormOption option
		) {

			OrderDS orderDS = null;

			// A blank ID builds a new wholesale order. Otherwise the stored order is reused unless
			// its header is missing, its payment method differs, or its USBRT property is missing
			// or differs. A null orderID throws at Trim.
			if (orderID.Trim().Equals("")) {
                orderDS = OrderManager.Instance.GetDSWholeSaleOrderDetail(_machineGUID
					, CustomerGuid
					, discount
					, CurrentMarketID
					, PromotionCode
					, payMethodID
					, useBirthDayDiscount
					, ""
				);
			} else {
				// The stored order is loaded the same way as for retail orders; only the rebuild
				// goes through the wholesale builder.
				orderDS = OrderManager.Instance.GetDSOrder(orderID, CustomerGuid, PromotionCode);
				if (orderDS.OrderHeader.Count == 0) {
                    orderDS = OrderManager.Instance.GetDSWholeSaleOrderDetail(_machineGUID
						, CustomerGuid
						, discount
						, CurrentMarketID
						, PromotionCode
						, payMethodID
						, useBirthDayDiscount
						, orderID
					);
				} else {
					if (orderDS.Bill[0].PayMethodID != payMethodID) {
                        orderDS = OrderManager.Instance.GetDSWholeSaleOrderDetail(_machineGUID
							, CustomerGuid
							, discount
							, CurrentMarketID
							, PromotionCode
							, payMethodID
							, useBirthDayDiscount
							, orderID
						);
					} else {
						// A missing USBRT property counts as a mismatch, so such orders are
						// rebuilt here too.
						if (orderDS.OrderProperty.FindByOrderIDKey(orderID, "USBRT") == null || orderDS.OrderProperty.FindByOrderIDKey(orderID, "USBRT").Value != (useBirthDayDiscount ? "Y" : "N")) {
                            orderDS = OrderManager.Instance.GetDSWholeSaleOrderDetail(_machineGUID
								, CustomerGuid
								, discount
								, CurrentMarketID
								, PromotionCode
								, payMethodID
								, useBirthDayDiscount
								, orderID
							);
						}
					}
				}
			}

			//重新计算指定provider的运费

			if (expressProviderID == -1) {
				// Same -1 convention as InputOrderOption: no chosen provider means the default
				// one, which may itself be -1.
				expressProviderID = GetDefaultProvider(useBirthDayDiscount);
			}

			OrderDS.OrderHeaderRow headerRow = orderDS.OrderHeader[0];
			OrderDS.BillRow billRow = orderDS.Bill[0];
			OrderDS.OrderPropertyRow propertyRow = null;
			OrderDS.OrderPropertyRow propertyRow2 = null;
			headerRow.ExpressProviderID = expressProviderID;
			headerRow.GoodsReceiverGUID = receiverGUID;
			headerRow.BillReceiverGUID = receiverGUID;
			headerRow.StockOutOperation = backOrderType;
			headerRow.GiftMessage = remark.Trim();
			headerRow.OrderCameForm = cameFrom;

			decimal pointsTotal = OrderController.GetPointsTotalOfOrderDetails(orderDS);
			decimal amountTotal = OrderController.GetAmountTotalOfOrderDetails(orderDS);

			decimal maximumEmoney = GetMaximumEMoney(orderDS);
			decimal maximumPoints = GetMaximumPoints(orderDS);

			// E-money and points are capped and converted exactly as in InputOrderOption.
			billRow.CouponAmount = useEmoney > maximumEmoney ? maximumEmoney : useEmoney;
			amountTotal -= billRow.CouponAmount;

			billRow.CouponPointValue = usePoints > maximumPoints ? maximumPoints : usePoints;
			billRow.CouponPointAmount = billRow.CouponPointValue / OrderController.PointsToMoneyExchangeRate;
			amountTotal -= billRow.CouponPointAmount;

			pointsTotal += billRow.CouponPointValue;
			
			// Unlike the retail method, the chosen method is written onto the bill explicitly
			// before the fee is calculated.
			billRow.PayMethodID = payMethodID;
			billRow.OtherCost = GetPaymentFee(payMethodID, useBirthDayDiscount);
			amountTotal += billRow.OtherCost;
			// Same 500-point eligibility check as the retail method. option must not be null here
			// either.
			if (billRow.CouponPointValue + 500M <= AvailablePoints(orderDS)) {
				option.InputingCanUsePointsForShippingFee = true;
			} else {
				option.InputingCanUsePointsForShippingFee = false;
			}
			decimal shippingFee = GetShippingFee(orderDS, expressProviderID, useBirthDayDiscount);

			// No market check: any wholesale birthday order ships free.
			if (useBirthDayDiscount) {
				shippingFee = 0;
				billRow.ShippingCost = 0;
			}

			// Same points-for-shipping rule, 500 extra points, as the retail method.
			if (shippingFee > 0 && usePointsForShippingFee && billRow.CouponPointValue + 500M <= AvailablePoints(orderDS)) {
				shippingFee = 0;
				billRow.ShippingCost = 0;
				pointsTotal += 500;

				if (option != null) {
					option.InputingUsePointsForShippingFee = true;
				}
			} else {
				billRow.ShippingCost = shippingFee;
				amountTotal += billRow.ShippingCost;

				if (option != null) {
					option.InputingUsePointsForShippingFee = false;
				}
			}

			// The UPFSF, USBRT and USCBL property upserts mirror the retail method, so
			// PrepareOrder and later rebuild checks read both kinds of order the same way.
			propertyRow = orderDS.OrderProperty.FindByOrderIDKey(headerRow.OrderID, "UPFSF");
			if (propertyRow == null) {
				propertyRow = orderDS.OrderProperty.NewOrderPropertyRow();
				propertyRow.OrderID = headerRow.OrderID;
				propertyRow.Key = "UPFSF";
				propertyRow.Value = option.InputingUsePointsForShippingFee ? "Y" : "N";
				orderDS.OrderProperty.AddOrderPropertyRow(propertyRow);
			} else {
				propertyRow.Value = option.InputingUsePointsForShippingFee ? "Y" : "N";
			}

			propertyRow = orderDS.OrderProperty.FindByOrderIDKey(headerRow.OrderID, "USBRT");
			if (propertyRow == null) {
				propertyRow = orderDS.OrderProperty.NewOrderPropertyRow();
				propertyRow.OrderID = headerRow.OrderID;
				propertyRow.Key = "USBRT";
				propertyRow.Value = useBirthDayDiscount ? "Y" : "N";
				orderDS.OrderProperty.AddOrderPropertyRow(propertyRow);
			} else {
				propertyRow.Value = useBirthDayDiscount ? "Y" : "N";
			}


			propertyRow2 = orderDS.OrderProperty.FindByOrderIDKey(headerRow.OrderID, "USCBL");
			if (propertyRow2 == null) {
				propertyRow2 = orderDS.OrderProperty.NewOrderPropertyRow();
				propertyRow2.OrderID = headerRow.OrderID;
				propertyRow2.Key = "USCBL";
				propertyRow2.Value = useCashBalance ? "Y" : "N";
				orderDS.OrderProperty.AddOrderPropertyRow(propertyRow2);
			} else {
				propertyRow2.Value = useCashBalance ? "Y" : "N";
			}

			// Same cash-balance offset rule: a negative BoxCost capped at the total due.
			if (useCashBalance) {
				decimal moneyBandBalance = this.OrderHistoryController.GetCashBalanceByCustomerID(CustomerGuid);
				if (moneyBandBalance > 0) {
					propertyRow2.Value = "Y";
					option.InputingUseCashBalance = true;
					if (moneyBandBalance > amountTotal) {
						billRow.BoxCost = -1 * amountTotal;
					} else {
						billRow.BoxCost = -1 * moneyBandBalance;
					}
				} else {
					propertyRow2.Value = "N";
					option.InputingUseCashBalance = false;
				}
			} else {
				billRow.BoxCost = 0;
				propertyRow2.Value = "N";
				option.InputingUseCashBalance = false;
			}

			amountTotal += billRow.BoxCost;
			amountTotal += billRow.CardCost;
			if (orderDS.OrderHeader[0].BillReceiverGUID != orderDS.OrderHeader[0].GoodsReceiverGUID)
				orderDS.OrderHeader[0].BillReceiverGUID = orderDS.OrderHeader[0].GoodsReceiverGUID;

			// Totals are written after all adjustments and the WWS GUID is handled as in the
			// retail method, before saving.
			billRow.BillTotalPoints = pointsTotal;
			billRow.BillTotalAmount = amountTotal;
			bool isSWWApplicationForm = ShowWWSApplicationForm(orderDS);
            if (isSWWApplicationForm)
            {
                if (headerRow.IsWWSApplicationFormGUIDNull() || headerRow.WWSApplicationFormGUID == Guid.Empty)
                {
                    headerRow.WWSApplicationFormGUID = Guid.NewGuid();
                }
            }

			// Saved before the option is filled, so the option reflects what was stored.
			OrderController.Save(orderDS);
			if (option != null) {
				option.InputingOrderID = headerRow.OrderID;
				option.InputingReceiverGuid = receiverGUID;
				option.InputingUseBirthDiscount = useBirthDayDiscount;
				option.InputingPaymethodID = payMethodID;
                option.InputingWWSApplicationGuid = headerRow.IsWWSApplicationFormGUIDNull() ? Guid.Empty : headerRow.WWSApplicationFormGUID;
                option.VisibleWWSApplicationPanel = isSWWApplicationForm;
				option.InputingOrderID = headerRow.OrderID;
				option.InputingIsBackOrder = IsBackOrder();
				option.InputingRemark = remark;
				// Like the retail method, this reports the provider fee before the birthday and
				// points overrides.
				option.InputingShippingCost = GetShippingFee(orderDS, expressProviderID, useBirthDayDiscount);
				option.InputingBackOrderType = backOrderType;
				option.InputingIsAlipayGoods = IsAlipayPrice(orderDS);
				option.EMoneyCanBeUseInThisOrder = maximumEmoney;
				option.PointsCanBeUseInThisOrder = maximumPoints;
				option.YourAvailableEMoney = CustomerController.EMoney;
				option.YourAvailablePoints = AvailablePoints(orderDS);
				option.InputingGoodsAmount = OrderController.GetAmountTotalOfOrderDetails(orderDS);
				option.InputingGoodsPoints = OrderController.GetPointsTotalOfOrderDetails(orderDS);
				option.InputingBill = billRow;
                option.VisibleWWSApplicationPanel = ShowWWSApplicationForm(orderDS);
			}
		}

		#region PayMethod
		/// <summary>
		/// The overloads chain down to the three-argument form with ismodifyPayMethod false and no
		/// order ID.
		/// </summary>
		public DataRow[] GetPayMethods() {
			return GetPayMethods(false);
		}

		public DataRow[] GetPayMethods(bool ismodifyPayMethod) {
			return GetPayMethods(ismodifyPayMethod, string.Empty);
		}

		/// <summary>
		/// First narrows the methods by a filter chosen from the situation, then keeps only the
		/// rows that the customer level's bitmask allows. Rows are sorted by their Sort column.
		/// </summary>
		public DataRow[] GetPayMethods(bool ismodifyPayMethod, string orderID) {
			DataRow[] rows;
			OrderDS.PayMethodDataTable payMethods = OrderController.GetOptions().PayMethod;

			bool Alcod = false;
			// An order whose ALCOD property is "N" sets Alcod. That puts the order in the group
			// that excludes both GPP and COD.
			if (!string.IsNullOrEmpty(orderID))
			{
				OrderDS orderDS = OrderManager.Instance.GetDSOrder(orderID, CustomerGuid, PromotionCode);
				OrderDS.OrderPropertyRow propertyRow = orderDS.OrderProperty.FindByOrderIDKey(orderID, "ALCOD");

				if (propertyRow != null && propertyRow.Value == "N")
				{
					Alcod = true;
				}
			}


			// The first match wins. A zero-value cart, a back-ordered item, a WWS student card or
			// Alcod all exclude GPP, COD and cancelled rows. The fixed machine GUID offers only
			// KQF and GAL, without a Cancel filter. Everything else excludes GPP and cancelled
			// rows.
			if (!ismodifyPayMethod) {
				if (IsGPP()) {
					rows = payMethods.Select("PayMethodID<>'GPP' And PayMethodID<>'COD' AND Cancel <> 'Y'", "Sort asc");
				}
				else if (IsBackOrder()) {
					rows = payMethods.Select("PayMethodID<>'GPP' And PayMethodID<>'COD' AND Cancel <> 'Y'", "Sort asc");
				}
				else if (WWSStdcController.IsWWSStudentCardID(CustomerGuid)) {
					rows = payMethods.Select("PayMethodID<>'GPP' And PayMethodID<>'COD' AND Cancel <> 'Y'", "Sort asc");
				}
				else if (Alcod) {
					rows = payMethods.Select("PayMethodID<>'GPP' And PayMethodID<>'COD' AND Cancel <> 'Y'", "Sort asc");
				}
                else if (_machineGUID == new Guid("46940071-5a83-40d6-a6f0-55d274c8db89"))
                {
                    rows = payMethods.Select("PayMethodID='KQF' or PayMethodID='GAL' ", "Sort asc");
                }
				else {
					rows = payMethods.Select("PayMethodID<>'GPP' AND Cancel <> 'Y'", "Sort asc");
				}
			} else {
                // When the method is being modified, only the machine GUID check and the default
                // filter apply, so COD stays available.
                if (_machineGUID == new Guid("46940071-5a83-40d6-a6f0-55d274c8db89"))
                {
                    rows = payMethods.Select("PayMethodID='KQF' or PayMethodID='GAL' ", "Sort asc");
                }
                else
                {
				    rows = payMethods.Select("PayMethodID<>'GPP' AND Cancel <> 'Y'", "Sort asc");
                }
			}

			// A row is kept only when every bit in its PaymentBit is set in the level mask. For
			// example, mask 11 (1011b) keeps a row with bits 2 (0010b) and drops one with 4
			// (0100b). A PaymentBit of 0 always passes, and a non-numeric one throws in int.Parse.
			int availablePayments = CustomerController.GetPaymentsByLevel();
			List<DataRow> rowList = new List<DataRow>();
			foreach (DataRow row in rows) {
				int paymentBits = int.Parse(row["PaymentBit"].ToString());
				if ((paymentBits & availablePayments) == paymentBits) {
					rowList.Add(row);
				}
			}
			rows = rowList.ToArray();
			return rows;
		}

		/// <summary>
		/// The wholesale list only drops GPP and KQP and does not filter on Cancel; the level
		/// bitmask rule is the same as above.
		/// </summary>
		public DataRow[] GetWholesalePayMethods() {
			DataRow[] rows;
			OrderDS.PayMethodDataTable payMethods = OrderController.GetOptions().PayMethod;
			rows = payMethods.Select("PayMethodID not in('GPP','KQP')", "Sort asc");

			int availablePayments = CustomerController.GetPaymentsByLevel();
			List<DataRow> rowList = new List<DataRow>();
			foreach (DataRow row in rows) {
				int paymentBits = int.Parse(row["PaymentBit"].ToString());
				if ((paymentBits & availablePayments) == paymentBits) {
					rowList.Add(row);
				}
			}
			rows = rowList.ToArray();
			return rows;
		}


		/// <summary>
		/// The fee is based on the live cart subtotal priced for this payment method and birthday
		/// choice, not on the saved order's bill.
		/// </summary>
		public decimal GetPaymentFee(string payMethodID, bool useBirthDayDiscount) {
			decimal amount = ShoppingChatController.GetFinialAmountSubTotal(CustomerGuid, useBirthDayDiscount, payMethodID);
			SCCustomerController.CustomerType customerType = CustomerController.GetCustomerType(useBirthDayDiscount);
			return GetPaymentFee(payMethodID, CustomerGuid, amount, customerType);
		}

		/// <summary>
		/// The fee is waived when the amount reaches the threshold for the customer type; otherwise
		/// the method's ChargeCost applies. For example, with RetailCharge 200 and ChargeCost 10,
		/// 199.99 gives 10 and 200 gives 0. A type outside the three cases returns the initial 999,
		/// and an unknown method ID throws when the row is used.
		/// </summary>
		public decimal GetPaymentFee(string payMethodID, Guid customerGuid, decimal goodsFinialAmount, SCCustomerController.CustomerType customerType) {
			OrderDS.PayMethodRow payMethodRow = this.OrderController.GetOptions().PayMethod.FindByPayMethodID(payMethodID);
			decimal finalAmount = goodsFinialAmount;
			decimal result = 999M;
            switch (customerType) {
                case SCCustomerController.CustomerType.Retail:
					if (finalAmount >= payMethodRow.RetailCharge) {
						result = 0;
					} else {
						result = payMethodRow.ChargeCost;
					}
					break;
                case SCCustomerController.CustomerType.WholeSales:
					if (finalAmount >= payMethodRow.WholeSaleCharge) {
						result = 0;
					} else {
						result = payMethodRow.ChargeCost;
					}
					break;
                case SCCustomerController.CustomerType.Promotion:
					if (finalAmount >= payMethodRow.PromotionCharge) {
						result = 0;
					} else {
						result = payMethodRow.ChargeCost;
					}
					break;
			}
			return result;
		}
		#endregion

		#region 计算运输费
		/// <summary>
		/// Loads the stored order and delegates to the data-set overload.
		/// </summary>
		private decimal GetShippingFee(string orderID, int expressProividerID, bool useBirthDayDiscount) {
			OrderDS orderDS = OrderManager.Instance.GetDSOrder(orderID, CustomerGuid, PromotionCode);
			return GetShippingFee(orderDS, expressProividerID, useBirthDayDiscount);
		}

		/// <summary>
		/// The rate is driven by the cart subtotal for the bill's payment method. The province
		/// comes from the goods receiver's address city and falls back to DefaultProvince. No fee
		/// is charged when IsNoShippingFeeOrder holds.
		/// </summary>
		private decimal GetShippingFee(OrderDS orderDS, int expressProviderID, bool useBirthDayDiscount) {
			decimal freightOriginalAmount = ShoppingChatController.GetFinialAmountSubTotal(CustomerGuid, useBirthDayDiscount, orderDS.Bill[0].PayMethodID);

			int ShipToProvinceID = DefaultProvince;
			if (orderDS.OrderHeader[0].GoodsReceiverGUID != Guid.Empty) {
				ReceiverDS receiverDS;
				receiverDS = BusinessLogic.ReceiverManager.Instance.GetDSByReceiver(orderDS.OrderHeader[0].GoodsReceiverGUID);
				// Exactly one receiver row is required; zero or several leave DefaultProvince in
				// place.
				if (receiverDS.Receiver.Count == 1) {
					ReceiverDS.ReceiverRow receiverRow = receiverDS.Receiver[0];
					AddressDS addressDS = BusinessLogic.AddressLogicManager.Instance.GetAddressDSByAddressGUID(receiverRow.AddressGUID);
					AddressDS.AddressRow addressRow = addressDS.Address.FindByAddressID(receiverRow.AddressGUID);
					// A missing address row or city row throws inside the try, and the catch falls
					// back to the market's default province.
					try {
						ShipToProvinceID = addressRow.CityRow.ProvinceID;
					} catch {
						ShipToProvinceID = DefaultProvince;
					}
				}
			}
			decimal result = 0;
			if (!IsNoShippingFeeOrder(orderDS)) {
				// The birthday flag can change the customer type, which changes which rate table
				// the provider controller uses.
				switch (CustomerController.GetCustomerType(useBirthDayDiscount)) {
                    case SCCustomerController.CustomerType.Retail:
						result = ExpressProviderController(ShipToProvinceID).CalcRetailCostByAmount(expressProviderID, freightOriginalAmount);
						break;
                    case SCCustomerController.CustomerType.WholeSales:
						result = ExpressProviderController(ShipToProvinceID).CalcWholeSaleCostByAmount(expressProviderID, freightOriginalAmount);
						break;
                    case SCCustomerController.CustomerType.Promotion:
						result = ExpressProviderController(ShipToProvinceID).CalcPromotionCostByAmount(expressProviderID, freightOriginalAmount);
						break;
				}
			} else {
				result = 0;
			}
			return result;
		}
		#endregion

		/// <summary>
		/// Sums the detail lines' SubTotalAmount with no coupon, fee or shipping. An order with no
		/// lines gives 0.
		/// </summary>
		public decimal GetGoodsAmount(string orderID) {
			OrderDS orderDS = OrderManager.Instance.GetDSOrder(orderID, CustomerGuid, PromotionCode);
			decimal amount;
			amount = 0;
			foreach (OrderDS.OrderDetailRow detailRow in orderDS.OrderDetail) {
				amount += detailRow.SubTotalAmount;
			}
			return amount;
		}

		/// <summary>
		/// Returns the stored BillTotalAmount only when there is exactly one bill row, and 0
		/// otherwise.
		/// </summary>
		public decimal GetTotalBillAmount(string orderID) {
			OrderDS orderDS = OrderManager.Instance.GetDSOrder(orderID, CustomerGuid, PromotionCode);
			if (orderDS.Bill.Count == 1) {
				return orderDS.Bill[0].BillTotalAmount;
			} else {
				return 0;
			}
		}

		#region
		/// <summary>
		/// Recomputes the bill totals from the stored bill fields. It fills in a shipping fee only
		/// when none is stored, applies the UPFSF and GFSHP properties, and recalculates the fee
		/// for COD. When nothing is left to pay in money but points are used, the payment switches
		/// to GPP.
		/// </summary>
		private void PrepareOrder(OrderDS orderDS, bool useBirthDayDiscount) {
			string OrderID = orderDS.OrderHeader[0].OrderID;
			decimal pointsTotal = OrderController.GetPointsTotalOfOrderDetails(orderDS);
			decimal amountTotal = OrderController.GetAmountTotalOfOrderDetails(orderDS);

			OrderDS.BillRow billRow = orderDS.Bill[0];

			pointsTotal += billRow.CouponPointValue;
			amountTotal -= billRow.CouponAmount;
			amountTotal -= billRow.CouponPointAmount;
			// A nonzero ShippingCost that is already stored is kept as it is; only zero triggers a
			// provider lookup.
			if (billRow.ShippingCost == 0) {
				decimal ShippingFee;
				ShippingFee = 0;
				int expressProviderID;
				System.Guid receiverGUID = orderDS.OrderHeader[0].GoodsReceiverGUID;
				if (receiverGUID != System.Guid.Empty) {
					AddressDS.AddressDataTable dtAddress = AddressLogicManager.Instance.GetAddressDSByAddressGUID(receiverGUID).Address;
					if (dtAddress.Count > 0) {
						AddressDS.AddressRow drAddress = dtAddress[0];
						if (drAddress.CityRow != null) {
							int provinceID = drAddress.CityRow.ProvinceID;
							ExpressProvider expressProvider = BusinessLogic.ExpressProviderManager.Instance.GetDSExpressProviderByMarket(CurrentMarketID);
							ExpressProvider.ShippingCostRow[] shippingCostRows;
							switch (CustomerController.Type) {
                                case SCCustomerController.CustomerType.Retail:
									// The provider is taken from the first cost row for the
									// province after sorting by BaseCostByAmount ascending, so it
									// is the cheapest base cost. No matching row throws at index
									// 0.
									shippingCostRows = (ExpressProvider.ShippingCostRow[])expressProvider.ShippingCost.Select("ProvinceID=" + provinceID + " and RetailOrWholeSale='W'", "BaseCostByAmount");
									expressProviderID = shippingCostRows[0].ProviderID;
									ShippingFee = ExpressProviderController(provinceID).CalcRetailCostByAmount(expressProviderID, this.ShoppingChatController.AmountSubTotal);
									break;
                                case SCCustomerController.CustomerType.WholeSales:
									shippingCostRows = (ExpressProvider.ShippingCostRow[])expressProvider.ShippingCost.Select("ProvinceID=" + provinceID + " and RetailOrWholeSale='W'", "BaseCostByAmount");
									expressProviderID = shippingCostRows[0].ProviderID;
									ShippingFee = ExpressProviderController(provinceID).CalcWholeSaleCostByAmount(expressProviderID, this.ShoppingChatController.AmountSubTotal);
									break;
                                case SCCustomerController.CustomerType.Promotion:
									shippingCostRows = (ExpressProvider.ShippingCostRow[])expressProvider.ShippingCost.Select("ProvinceID=" + provinceID + " and RetailOrWholeSale='P'", "BaseCostByAmount");
									expressProviderID = shippingCostRows[0].ProviderID;
									ShippingFee = ExpressProviderController(provinceID).CalcPromotionCostByAmount(expressProviderID, this.ShoppingChatController.AmountSubTotal);
									break;
							}
							billRow.ShippingCost = ShippingFee;
						}
					}
				}
			}

			OrderDS.OrderPropertyRow propertyRow = orderDS.OrderProperty.FindByOrderIDKey(OrderID, "UPFSF");
			// UPFSF = "Y" still needs coupon points plus 500 to fit the available points; when
			// they do, shipping becomes 0 and 500 points are added.
			if (propertyRow != null && propertyRow.Value == "Y") {
				if (billRow.CouponPointValue + 500M <= AvailablePoints(OrderID)) {
					billRow.ShippingCost = 0;
					pointsTotal += 500;
				}
			}

            // GFSHP = "Y" zeroes shipping even when points were not charged for it.
            OrderDS.OrderPropertyRow shippingFlagRow = orderDS.OrderProperty.FindByOrderIDKey(OrderID, "GFSHP");
            if (shippingFlagRow != null && shippingFlagRow.Value == "Y")
            {
                    billRow.ShippingCost = 0;
            }

			// Only COD has its fee recalculated here; other methods keep the OtherCost already
			// stored.
			if (billRow.PayMethodID == "COD") {
				billRow.OtherCost = GetPaymentFee(billRow.PayMethodID, useBirthDayDiscount);
			}
			amountTotal += billRow.ShippingCost;
			amountTotal += billRow.BoxCost;
			amountTotal += billRow.CardCost;
			amountTotal += billRow.OtherCost;

            if (orderDS.OrderHeader[0].BillReceiverGUID != orderDS.OrderHeader[0].GoodsReceiverGUID)
                orderDS.OrderHeader[0].BillReceiverGUID = orderDS.OrderHeader[0].GoodsReceiverGUID;

			billRow.BillTotalPoints = pointsTotal;
			billRow.BillTotalAmount = amountTotal;

			// When the money total is exactly 0 and points are used, the current method is saved
			// under PAYBK and the bill switches to GPP. For example, a bill of 0 money and 500
			// points under GAL ends with PAYBK = "GAL" and the method GPP.
			if (amountTotal == 0 && pointsTotal > 0) {
				if (billRow.PayMethodID != "GPP") {
					OrderDS.OrderPropertyRow propertyRow2 = orderDS.OrderProperty.FindByOrderIDKey(OrderID, "PAYBK");
					if (propertyRow2 == null) {
						propertyRow2 = orderDS.OrderProperty.NewOrderPropertyRow();
						propertyRow2.OrderID = OrderID;
						propertyRow2.Key = "PAYBK";
						propertyRow2.Value = billRow.PayMethodID;
						orderDS.OrderProperty.AddOrderPropertyRow(propertyRow2);
					} else {
						propertyRow2.Value = propertyRow2.Value = billRow.PayMethodID;
					}

					billRow.PayMethodID = "GPP";
				}
			}

			OrderController.Save(orderDS);
		}

		/// <summary>
		/// Marks the order with status "B" and records the email, the WWS card number and the
		/// came-from value (promotion code followed by linkForm). It upserts the Level, CType,
		/// PROMO and BIRTH properties and hands the order to ConfirmNewOrder. Afterwards it
		/// refreshes cached product, receiver, address and contact data and empties the cart.
		/// </summary>
		public void ConfirmOrder(string orderID, string linkForm, string userEmailAddress, string paymenttype, bool useBirthDayDiscount) {
			OrderDS orderDS = OrderController.GetDSOrder(orderID);
			orderDS.OrderHeader[0].Status = "B";
			orderDS.OrderHeader[0].UserEMail = userEmailAddress;
			string wwsCardNo = CustomerController.WWSCardNO;
			orderDS.OrderHeader[0].WWSCardNo = wwsCardNo;
			orderDS.OrderHeader[0].OrderCameForm = this.PromotionCode + linkForm;
			int discount = CustomerController.Discount;
			// Level and CType capture the customer's level at confirmation time, so later level
			// changes do not alter this order's record.
			OrderDS.OrderPropertyRow propertyRowL = orderDS.OrderProperty.FindByOrderIDKey(orderID, "Level");
			if (propertyRowL == null) {
				propertyRowL = orderDS.OrderProperty.NewOrderPropertyRow();
				propertyRowL.OrderID = orderID;
				propertyRowL.Key = "Level";
				propertyRowL.Value = CustomerController.CustomerLevel.LevelID;
				orderDS.OrderProperty.AddOrderPropertyRow(propertyRowL);
			} else {
				propertyRowL.Value = CustomerController.CustomerLevel.LevelID;
			}

			OrderDS.OrderPropertyRow propertyRowL2 = orderDS.OrderProperty.FindByOrderIDKey(orderID, "CType");
			if (propertyRowL2 == null) {
				propertyRowL2 = orderDS.OrderProperty.NewOrderPropertyRow();
				propertyRowL2.OrderID = orderID;
				propertyRowL2.Key = "CType";
				propertyRowL2.Value = CustomerController.CustomerLevel.RetailOrWholeSale;
				orderDS.OrderProperty.AddOrderPropertyRow(propertyRowL2);
			} else {
				propertyRowL2.Value = CustomerController.CustomerLevel.RetailOrWholeSale;
			}
			OrderDS.OrderPropertyRow propertyRow = orderDS.OrderProperty.FindByOrderIDKey(orderID, "PROMO");
			if (propertyRow == null) {
				propertyRow = orderDS.OrderProperty.NewOrderPropertyRow();
				propertyRow.OrderID = orderID;
				propertyRow.Key = "PROMO";
				propertyRow.Value = this.PromotionCode;
				orderDS.OrderProperty.AddOrderPropertyRow(propertyRow);
			} else {
				propertyRow.Value = this.PromotionCode;
			}
			OrderDS.OrderPropertyRow propertyRowBirth = orderDS.OrderProperty.FindByOrderIDKey(orderID, "BIRTH");
			if (propertyRowBirth == null) {
				propertyRowBirth = orderDS.OrderProperty.NewOrderPropertyRow();
				propertyRowBirth.OrderID = orderID;
				propertyRowBirth.Key = "BIRTH";
				propertyRowBirth.Value = useBirthDayDiscount ? "Y" : "N";
				orderDS.OrderProperty.AddOrderPropertyRow(propertyRowBirth);
			} else {
				propertyRowBirth.Value = useBirthDayDiscount ? "Y" : "N";
			}
			// The properties must be added before this call so that they go in with the confirmed
			// order.
			OrderManager.Instance.ConfirmNewOrder(orderDS, CurrentMarketID, this._machineGUID, discount, this.PromotionCode, paymenttype, useBirthDayDiscount);

			ProductManager.Instance.RefreshProductOnhand();
			ReceiverManager.Instance.Refresh(CustomerGuid);
			AddressLogicManager.Instance.Refresh(CustomerGuid);
			ContactLogicManager.Instance.Refresh(CustomerGuid);

			// The cart is emptied only after confirmation; an exception in ConfirmNewOrder leaves
			// the cart intact.
			ShoppingChatController.RemoveAll();
			OrderDS.BillRow billRow = orderDS.Bill[0];
			// Points balance and cash balance are refreshed only when this bill actually used
			// them; the nonzero BoxCost means a cash-balance offset was applied.
			if (billRow.BillTotalPoints > 0) {
				CustomerLogicManager.Instance.RefreshPointsBalance(CustomerGuid, CurrentMarketID);
			}
			if (billRow.BoxCost != 0) {
				OrderManager.Instance.RefreshCashBalance(orderID);
			}
			ConfiguationManager.Instance.RefreshDomainData(orderID);
		}

        /// <summary>
        /// Updates only the came-from value and saves. An order without a header row is left
        /// unchanged.
        /// </summary>
        public void SetOrderCameForm(string orderID,string value)
        {
            OrderDS orderDS = OrderController.GetDSOrder(orderID);
            if (orderDS.OrderHeader != null && orderDS.OrderHeader.Count > 0)
            {
                orderDS.OrderHeader[0].OrderCameForm = value;
                this.OrderController.Save(orderDS);
            }
        }
		#endregion

		/// <summary>
		/// An order that already has a non-empty application GUID and a status other than "I" never
		/// shows the form again. Otherwise the goods amount minus e-money and points money must
		/// reach the market's WWS threshold. For example, a threshold of 500 with 600 goods, 50
		/// e-money and 20 points money gives 530, which shows the form. A missing market row, an
		/// existing card number or an enabled WWS link all give false.
		/// </summary>
		private bool ShowWWSApplicationForm(OrderDS orderDS) {
            if (orderDS.OrderHeader.Rows.Count > 0 && !orderDS.OrderHeader[0].IsWWSApplicationFormGUIDNull() && !orderDS.OrderHeader[0].WWSApplicationFormGUID.Equals(System.Guid.Empty) && orderDS.OrderHeader[0].Status != "I") return false;
			decimal amountTotal = OrderController.GetAmountTotalOfOrderDetails(orderDS); ;
			if (orderDS.Bill.Count > 0) {
				amountTotal = amountTotal - orderDS.Bill[0].CouponAmount - orderDS.Bill[0].CouponPointAmount;
			}

			ConfiguationDS.BrandMarketConfigRow marketRow = ConfigController.FindMarketConfig();
			bool flag;
			if (marketRow != null) {
				flag = amountTotal >= marketRow.WWSAmountCondition;
			} else {
				flag = false;
			}
			if (!string.IsNullOrEmpty(CustomerController.WWSCardNO))
				flag = false;
			if (ConfigController.WWSLinkEnable)
				flag = false;
			return flag;
		}

		/// <summary>
		/// Loads the order through the order controller and applies the same rule.
		/// </summary>
		public bool ShowWWSApplicationForm(string orderID) {
			OrderDS orderDS = OrderController.GetDSOrder(orderID);
            return ShowWWSApplicationForm(orderDS);
		}

		/// <summary>
		/// True as soon as any line's AlipayAmount is below its SubTotalAmount; an order with no
		/// lines gives false.
		/// </summary>
		private bool IsAlipayPrice(OrderDS orderDS) {
			bool result = false;
			foreach (OrderDS.OrderDetailRow detailRow in orderDS.OrderDetail) {
				if (detailRow.AlipayAmount < detailRow.SubTotalAmount) {
					result = true;
					break;
				}
			}
			return result;
		}

        /// <summary>
        /// 根据用户的运费折扣返回当前的订单是否不需要运费
        /// </summary>
        private bool IsNoShippingFeeOrder(OrderDS orderDS)
        {
            // Checked in order: the global free-shipping switch, a back-ordered item in the cart,
            // then the customer's presence in the no-transfer list. Any of these returns true at
            // once.
            if (this.ConfigController.IsFreeShipping())
            {
                return true;
            }
            if (IsBackOrder())
                return true;
            bool result = false;
            //判断当前用户是否指定不需要支付运费
            ProductDS.NoTransferListDataTable noTransDataTable = BusinessLogic.ProductManager.Instance.GetNoTransferList();
            if (noTransDataTable.Count != 0)
            {
                ProductDS.NoTransferListRow[] drNTService = (ProductDS.NoTransferListRow[])noTransDataTable.Select("UserID='" + CustomerGuid + "'");
                if (drNTService.Length != 0)
                {
                    return true;
                }
            }

            // Only lines of type "G" or "B" are examined. A "B" line in CN or HK makes the order
            // free. Other such lines look up the price by the first 11 characters of the product
            // ID, and a product ID shorter than that throws in Substring.
            foreach (OrderDS.OrderDetailRow detailRow in orderDS.OrderDetail)
            {
                if (detailRow.Type == "G" || detailRow.Type == "B")
                {
                    if (detailRow.Type.ToUpper() == "B" && (CurrentMarketID == "CN" || CurrentMarketID == "HK"))
                    {
                        result = true;
                        break;
                    }
                    //产品ID得到
                    string productBaseID = detailRow.ProductID.Substring(0, 11);
                    ProductDS.PriceDataTable priceTable = BusinessLogic.ProductManager.Instance.GetDTPriceByUserLevel(productBaseID, CurrentMarketID, CustomerLevelID);
                    // A product with no price row for this level does not affect the result.
                    if (priceTable.Count == 0)
                    {
                        continue;
                    }

                    if (priceTable[0].NoTransferCost.ToUpper() == "Y")
                    {
                        result = true;
                        break;
                    }
                }
            }

            return result;
        }

		/// <summary>
		/// Reads the live cart, not a saved order: any line that is not sold out, not cancelled and
		/// of type "B" counts as a back order.
		/// </summary>
		protected bool IsBackOrder() {
            DataRow[] rows = this.ShoppingChatController.ShoppingCart.ShoppingCart.Select("SoldOut <> 'Y' and Cancel <> 'Y' and Type = 'B'");
			
			if (rows != null && rows.Length > 0)
				return true;
			return false;
		}


		/// <summary>
		/// Sums the subtotal of the active cart lines. An empty cart gives DBNull, which is treated
		/// as 0, so an empty cart also counts as zero-value.
		/// </summary>
		private bool IsGPP() {
			object all = this.ShoppingChatController.ShoppingCart.ShoppingCart.Compute("SUM(SubTotalAmount)", "SoldOut <> 'Y' and Cancel <> 'Y'");
			decimal sum;
			sum = 0;
			if (all != System.DBNull.Value)
				sum = (decimal)all;
			return sum == 0;
		}

		/// <summary>
		/// Returns the receiver from the address book entry with the latest LastModifyDate, or
		/// Guid.Empty when the book is empty.
		/// </summary>
		public System.Guid GetLastAddressbook() {
			CustomerDS.AddressBookDataTable dataTable = CustomerLogicManager.Instance.GetReceiverAddressBook(CustomerGuid);
			if (dataTable.Count == 0) {
				return System.Guid.Empty;
			} else {
				CustomerDS.AddressBookRow[] rows = (CustomerDS.AddressBookRow[])dataTable.Select("", "LastModifyDate desc");
				return rows[0].ReceiverGUID;
			}
		}

		/// <summary>
		/// Looks for shipping cost rows for the market's default province, the customer type and
		/// this level. When none exist, it falls back to rows with an empty LevelID. It returns the
		/// provider ID of the first distinct provider found, or -1 when there is none.
		/// </summary>
		private int GetDefaultProvider(bool useBirthDayDiscount) {
			ExpressProvider allProviders = ExpressProviderManager.Instance.GetDSExpressProviderByMarket(CurrentMarketID);
			ExpressProvider.ExpressProviderDataTable providers = new ExpressProvider.ExpressProviderDataTable();
			ExpressProvider.ShippingCostRow[] costRows = (ExpressProvider.ShippingCostRow[])allProviders.ShippingCost.Select("[ProvinceID]=" + this.DefaultProvince.ToString() + " And [RetailOrWholeSale]='" + CustomerController.GetCustomerTypeString(useBirthDayDiscount) + "' And [MarketID]='" + CurrentMarketID + "' And [LevelID]='" + CustomerLevelID + "'");
			if (costRows.Length == 0) {
				costRows = (ExpressProvider.ShippingCostRow[])allProviders.ShippingCost.Select("[ProvinceID]=" + this.DefaultProvince.ToString() + " And [RetailOrWholeSale]='" + CustomerController.GetCustomerTypeString(useBirthDayDiscount) + "' And [MarketID]='" + CurrentMarketID + "' And [LevelID]=''");
			}
			if (costRows != null) {
				foreach (ExpressProvider.ShippingCostRow costRow in costRows) {
					// The local provider table removes duplicates, since several cost rows can
					// name the same provider. A provider ID missing from the market's provider
					// table throws when its ItemArray is read.
					ExpressProvider.ExpressProviderRow providerRow = providers.FindByProviderID(costRow.ProviderID);
					if (providerRow == null) {
						//加入自身制定的数据行
						providers.Rows.Add(allProviders._ExpressProvider.FindByProviderID(costRow.ProviderID).ItemArray);
					}
				}
			}
			if (providers.Count > 0) {
				return providers[0].ProviderID;
			} else {
				return -1;
			}
		}

        /// <summary>
        /// 返回区域默认的快递服务提供商
        /// </summary>
        public int GetDefaultExpressProvider
        {
            get
            {
                // Each case listed here, and every other market, returns -1. That is the same
                // value the Input methods treat as a request for GetDefaultProvider.
                int result = -1;
                switch (this.CurrentMarketID.ToUpper())
                {
                    case "CN":
                        result = -1;
                        break;
                    case "AU":
                        break;

                }
                return result;
            }
        }

        #region
        /// <summary>
        /// Rebuilt with one row on each staff call in InputOrderOption; only that method reads it.
        /// </summary>
        private DataTable _officeAddressdt;
        #endregion

		/// <summary>
		/// Birthday status is checked only for customers with a WWS card, so others never get the
		/// birthday panel. The level's default payment method is the suggestion unless the last
		/// method is not COD and still appears in GetPayMethods. A first order expands every panel
		/// and has no last receiver.
		/// </summary>
		public OrderFormOption GetDefaultOrderFormOption() {
			OrderFormOption result = new OrderFormOption();
            //如果是会员请求,判断订单是不是会员生日需要的
            if (!string.IsNullOrEmpty(CustomerController.WWSCardNO))
            {
                result.IsMemberBirthday = CustomerController.IsMemberBirthdayToday();
            }

			// This is the inverse of BirthDayDiscountAvailable, so an unavailable discount reads
			// as already used this year.
			result.UsedBirthdayDiscountThisYear = !CustomerController.BirthDayDiscountAvailable;
			result.VisibleUseBirthDayDiscountPanel = result.IsMemberBirthday;
			result.ExpandWWSApplicationPanel = result.IsMemberBirthday;
			result.LastPaymethodID = this.OrderController.GetLastPaymethodID();
			result.UseLevelDefaultPaymethodID = this.OrderController.GetDefaultPayMethodID();
			result.YourAvailableEMoney = CustomerController.EMoney;
			result.YourAvailablePoints = CustomerController.AvailablePoints;
			result.SuggestPaymethoID = result.UseLevelDefaultPaymethodID;

            if (OrderController.IsFirstOrder())
            {
                result.ExpandBackOrderPanel = true;
                result.ExpandReceiverPanel = true;
                result.ExpandSelectedPaymethodPanel = true;
                result.ExpandUseBirthDayDiscountPanel = true;
                result.ExpandWWSApplicationPanel = true;
                result.lastReceiverGuid = System.Guid.Empty;
            }
            else
            {
                result.lastReceiverGuid = this.OrderController.GetLastReceiverGUID();

                // After a COD order the level default is suggested and the payment panel is
                // expanded.
                if (result.LastPaymethodID == "COD")
                {
                    result.SuggestPaymethoID = result.UseLevelDefaultPaymethodID;
                    result.ExpandSelectedPaymethodPanel = true;
                }
                else
                {
                    bool isSuggestLastPaymentType = false;
                   // Each row can be cast to PayMethodRow because GetPayMethods selects from the
                   // typed PayMethod table.
                   System.Data.DataRow[] paymethods = this.GetPayMethods();
                   foreach (System.Data.DataRow row in paymethods)
                   {
                       Tiger.EShop.Entity.OrderDS.PayMethodRow r = (Tiger.EShop.Entity.OrderDS.PayMethodRow)row;
                       if (r.PayMethodID == result.LastPaymethodID)
                       {
                           isSuggestLastPaymentType = true;
                           break;
                       }
                   }
                   if (isSuggestLastPaymentType)
                       result.SuggestPaymethoID = result.LastPaymethodID;
                }
            }

			result.VisibleUseBirthDayDiscountPanel = result.IsMemberBirthday;
            
			//判断订单中是否应该出现生日折扣面板
			if (!result.UsedBirthdayDiscountThisYear && result.IsMemberBirthday) {
				result.SuggestUseBirthDayDiscount = true;
			}

            if (result.lastReceiverGuid != System.Guid.Empty)
            {
                result.SuggestReceiverGuid = result.lastReceiverGuid;
            }
            else
            {
            }

            //如果用户余额大于0,那么我们建议他使用
            if (this.CurrentMarketID == "CN" && 0 < this.OrderHistoryController.GetCashBalanceByCustomerID(this.CustomerGuid))
            {
                result.SuggestUseCashBalance = true;
                result.VisibleUseCashBalancePanel = true;
            }
            else
            {
                result.SuggestUseCashBalance = false;
                result.VisibleUseCashBalancePanel = false;
            }

			// Every default option suggests this back-order type value.
			result.SuggestBackOrderType = "2048";

			return result;
		}

		/// <summary>
		/// Resolves a receiver to the province of its address's city. It returns 0 when the
		/// receiver or address is not found exactly once, or when the city lookup throws.
		/// </summary>
		public int GetProvinceIDByReceiver(System.Guid receiverGuid) {
			int provinceID = 0;
			ReceiverDS receiverDS = BusinessLogic.ReceiverManager.Instance.GetDSByReceiver(receiverGuid);
			if (receiverDS.Receiver.Count == 1) {
				System.Guid addressGuid = receiverDS.Receiver[0].AddressGUID;
				AddressDS addressDS = BusinessLogic.AddressLogicManager.Instance.GetAddressDSByAddressGUID(addressGuid);
				if (addressDS.Address.Count == 1) {
					try {
						provinceID = addressDS.Address[0].CityRow.ProvinceID;
					} catch {
						provinceID = 0;
					}

				}
			}
			return provinceID;
		}
	}
}
