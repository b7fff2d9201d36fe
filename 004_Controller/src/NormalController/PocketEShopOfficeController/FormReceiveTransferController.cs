/*
 * Resolves scanned barcodes to product IDs and sorts 16-character transfer numbers into outgoing
 * (1) or incoming (2) notes. That type decides whether the warehouse transfer-out tables or the
 * shop transfer-in tables are read and written. A scan passes through CheckBarcode, then
 * GetRequestProductQtyInOrders, then the picking-status rows to find an order at a location with
 * room. FillToOrder then writes a picking-log row, and GetConfirmPreview and ConfirmTransfer later
 * add those logged quantities to the note's detail lines and mark it confirmed. GetMergeCode lets
 * a product ID and its replacement count as one product throughout. Init must run first, because
 * CheckTransferType, and every method that calls it, throws until the warehouse and shop IDs are
 * set.
 */
using System;
using System.Collections.Generic;
using System.Text;
using System.Data;
using System.Data.SqlClient;
using System.Collections;
using Tiger.EShop.Entity;
using Tiger.EShop.Entity.EShopOfficeDSTableAdapters;
using Tiger.EShop.BusinessLogic;
using Tiger.Common;

namespace Tiger.EShop.Controller.NormalController.PocketEShopOfficeController
{
  /// <summary>
  /// Reads and writes through PocketEShopOfficeManager, ProductManager, OrderManager and DBClient.
  /// Its only instance state is the pair of IDs set by Init, so every transfer check on an instance
  /// is made against that one warehouse and shop pair.
  /// </summary>
  public  class FormReceiveTransferController : BaseNormalController
    {
        /// <summary>
        /// Needs at least five characters. CheckTransferType compares its first five characters,
        /// and also characters 1–4, against transfer numbers. It is also the fallback source
        /// warehouse for outgoing notes.
        /// </summary>
        private string _warehouseID;
        /// <summary>
        /// Needs at least five characters. Characters 2–4 are matched against outgoing note numbers
        /// and characters 1–4 against incoming ones. It also keys every transfer-in and incoming
        /// picking-log query.
        /// </summary>
        private string _eshopID;

        /// <summary>
        /// Set only by Init. CheckTransferType throws while it is false, so the guard reaches every
        /// method that classifies a transfer.
        /// </summary>
        private bool _bInit = false;

        /// <summary>
        /// Stores the IDs used by all later transfer checks and queries; calling it again replaces
        /// them.
        /// </summary>
        public void Init(string warehouseID, string eshopID)
        {
            this._warehouseID = warehouseID;
            this._eshopID = eshopID;
            this._bInit = true;
        }

        /// <summary>
        ///     判断一个转移单的用途
        /// </summary>
        /// <param name="transferID">转移单ID</param>
        /// <returns>
        ///        0--非法的调整单/补货单
        ///        1--调整单
        ///        2--补货单
        ///      -1--调整单和补货单的条码格式识别失败
        /// </returns>
        public int CheckTransferType(string transferID)
        {
            // Without Init the shop ID is null and the Substring calls on it below would throw a
            // NullReferenceException; this guard gives a clear message instead.
            if (!this._bInit)
            {
                throw new Exception("The controller is not initialized");
            }
            int iType = 0;
            // Any length other than 16 gives -1 (format failure). A well-formed number that
            // matches neither shop pattern falls through and returns 0.
            if (transferID.Trim().Length != 16)
            {
                return -1;
            }
            // Numbers that start with the two-character market ID hold a warehouse in characters
            // 0–4 and a shop in 5–7. Example with warehouse W1234, shop E5678 and market W1:
            // W1234678xxxxxxxx has warehouse W1234 and shop 678, so it is 1. W9999678xxxxxxxx has
            // another warehouse and the same shop, so it is 2.
            if (transferID.Substring(0, 2) == this.CurrentMarketID) //调整单
            {
                // Both tests share the shop condition and have opposite warehouse conditions, so
                // at most one sets iType. A shop mismatch leaves 0.
                if ((transferID.Substring(0, 5) == _warehouseID || transferID.Substring(0, 5) == "CA199" || transferID.Substring(0, 5) == "TQ199")
                    && transferID.Substring(5, 3) == this._eshopID.Substring(2, 3))
                {
                    iType = 1;//调出
                }
                if (transferID.Substring(0, 5) != _warehouseID && transferID.Substring(0, 5) != "CA199" && transferID.Substring(0, 5) != "TQ199"
                    && transferID.Substring(5, 3) == this._eshopID.Substring(2, 3))
                {
                    iType = 2;//调入
                }
            }
            else //补货单
            {
                // Other numbers hold a four-character source in characters 0–3 and the shop in
                // 4–7, compared with characters 1–4 of the stored IDs. Example with warehouse
                // W1234 and shop E5678: 12345678xxxxxxxx has source 1234 and shop 5678, so it is
                // 1. 99995678xxxxxxxx gives 2.
                if (transferID.Substring(4, 4) == this._eshopID.Substring(1, 4)
                    && (transferID.Substring(0, 4) == _warehouseID.Substring(1, 4)
                        || transferID.Substring(0, 4) == "A199"
                        || transferID.Substring(0, 4) == "Q199"))
                {
                    iType = 1;//调出
                }
                // Complement of the source test above, so only one of the two branches can set a
                // value.
                if (transferID.Substring(4, 4) == this._eshopID.Substring(1, 4)
                    && transferID.Substring(0, 4) != _warehouseID.Substring(1, 4)
                    && transferID.Substring(0, 4) != "A199"
                    && transferID.Substring(0, 4) != "Q199")
                {
                    iType = 2;//调入
                }
            }
            return iType;
        }
        /// <summary>
        ///    检查条码格式
        /// </summary>
        /// <param name="barcode">检查的条码</param>
        /// <returns>
        ///      :""--为未知条码
        ///      :产品ID
        /// </returns>
        public string CheckBarcode(string barcode)
        {
            // Only 10- and 12-character barcodes are looked up. Anything else returns an empty
            // string, which callers treat as an unrecognised barcode.
            if (barcode.Trim().Length != 10 && barcode.Trim().Length != 12)
            {
                return "";
            }
            string productID;
            // A 10-character barcode lacks the market prefix, so the market ID is prepended before
            // lookup. A 12-character barcode is looked up exactly as scanned.
            if (barcode.Trim().Length == 10)
            {
                productID = ProductManager.Instance1.GetProductIDByBarcode(this.CurrentMarketID.Trim() + barcode, this.CurrentMarketID);
            }
            else
            {
                productID = ProductManager.Instance1.GetProductIDByBarcode(barcode, this.CurrentMarketID);
            }
            // When lookup finds nothing for a 10-character barcode, the open picking-status rows
            // are searched. Barcode characters 0–5 must equal product ID characters 2–7, and
            // characters 6–9 must equal characters 11–14; the first such row wins. Example:
            // 123456ABCD matches XX123456001ABCD.
            if (productID == "" && barcode.Trim().Length == 10)
            {
                Tiger.EShop.Entity.EShopOfficeDS.OrderPickingStatusDataTable dt =
                    PocketEShopOfficeManager.Instance.GetDTOrderPickingStatus();
                foreach (Tiger.EShop.Entity.EShopOfficeDS.OrderPickingStatusRow dr in dt)
                {
                    if (barcode.Substring(0, 6) == dr.ProductID.Substring(2, 6) &&
                        barcode.Substring(6, 4) == dr.ProductID.Substring(11, 4))
                    {
                        productID = dr.ProductID;
                        break;
                    }
                }

            }
            return productID;
        }
        /// <summary>
        ///     获取未拣货某产品的总数量
        /// </summary>
        /// <param name="productID">产品的唯一标识</param>
        /// <param name="orderID">
        ///       订单的号码,备用的参数,传入空字符串表示不针对特定的订单获取
        /// </param>
        /// <returns> -1为未找到
        ///            其他为未拣产品的数量
        /// </returns>
        public int GetRequestProductQtyInOrders(string productID, string orderID)
        {
            // Rows come from a query filtered by productID, but each row is still compared with
            // the ID and with its merge code, ignoring case and surrounding spaces.
            Tiger.EShop.Entity.EShopOfficeDS.OrderPickingStatusDataTable dt = 
                PocketEShopOfficeManager.Instance.GetDTOrderPickingStatus(productID);
            bool bFind = false;
            int iRequestPick = 0;
            int iPicked = 0;
            foreach (Tiger.EShop.Entity.EShopOfficeDS.OrderPickingStatusRow dr in dt)
            {
                // A blank orderID sums over every order. Otherwise only rows of that order count.
                if (orderID.Trim() == "")
                {
                    if (dr.ProductID.Trim().ToUpper() == productID.Trim().ToUpper())
                    {
                        iRequestPick += dr.RequestQty;
                        iPicked += dr.PickedQty;
                        bFind = true;
                    }
                    else
                    {
                        // The merge code is fetched again for each row that does not match
                        // directly. GetMergeCode returns its input when no single replacement
                        // exists, so this comparison then adds nothing.
                        string s = this.GetMergeCode(productID.Trim().ToUpper());
                        if (dr.ProductID.Trim().ToUpper() == s.ToUpper())
                        {
                            iRequestPick += dr.RequestQty;
                            iPicked += dr.PickedQty;
                            bFind = true;
                        }
                    }
                }
                else
                {
                    if (dr.ProductID.Trim().ToUpper() == productID.Trim().ToUpper()
                         && dr.OrderID.Trim().ToUpper() == orderID.Trim().ToUpper())
                    {
                        iRequestPick += dr.RequestQty;
                        iPicked += dr.PickedQty;
                        bFind = true;
                    }
                    else
                    {
                        string s = this.GetMergeCode(productID.Trim().ToUpper());
                        if (dr.ProductID.Trim().ToUpper() == s.ToUpper()
                             && dr.OrderID.Trim().ToUpper() == orderID.Trim().ToUpper())
                        {
                            iRequestPick += dr.RequestQty;
                            iPicked += dr.PickedQty;
                            bFind = true;
                        }
                    }
                }
            }
            // The result is the outstanding quantity, floored at zero. Example: rows of 5
            // requested/2 picked and 3 requested/3 picked give 8 − 5 = 3. Overpicking gives 0; -1
            // means only that no row matched.
            if (bFind)
            {
                int i = iRequestPick - iPicked;
                if (i < 0) i = 0;
                return i;
            }
            else
            {
                return -1;
            }
        }
        /// <summary>
        /// Covers all orders. ScanAndFillToLocation uses it to reject products that no order needs.
        /// </summary>
        public int GetRequestProductQtyInOrders(string productID)
        {
            return this.GetRequestProductQtyInOrders(productID, "");
        }
        /// <summary>
        /// Maps a product ID to its replacement. Exactly one MergeCode row yields its NewProductID;
        /// none or several return the input unchanged, so callers test result != input to learn
        /// whether a merge exists.
        /// </summary>
        private string GetMergeCode(string productID)
        {
            EShopOfficeDS.MergeCodeDataTable dtMergeCode = PocketEShopOfficeManager.Instance.GetDTMergeCode(productID);
            if (dtMergeCode.Count == 1)
            {
                return dtMergeCode[0].NewProductID;
            }
            else
            {
                return productID;
            }
        }

        /// <summary>
        ///     检查扫入的产品在在调整单/补货单内的状态
        /// </summary>
        /// <param name="transferID"></param>
        /// <param name="productID"></param>
        /// <returns>
        ///  -4--该单内已超量，手工补回验收数量
        ///  -3--该单被锁定
        ///  -2--该单不存在
        ///  -1--非法的调整单或补货单
        ///   0--已经将转移单内该产品收完
        /// </returns>
        public int CheckProdcutStatusInTransfer(string transferID, string productID, string newProductID)
        {
            // A bad format (-1) and no match for this warehouse and shop (0) are both reported as
            // -1. Types 1 and 2 are checked against different tables.
            int iChk = this.CheckTransferType(transferID);
            if (iChk == -1 || iChk == 0)
            {
                return -1;
            }
            EShopOfficeDS.EShopOrderPickingLogDataTable dtEShopOrderPickingLog = null;
            if (iChk == 1)
            {
                // The source warehouse comes from the number prefix, falling back to _warehouseID.
                string strWHID = GetWarehouseID(transferID);
                EShopOfficeDS.WareHouseTransferOutDataTable dt = 
                    PocketEShopOfficeManager.Instance.GetDTWareHouseTransferOut(strWHID, transferID);
                //检查调整单是否存在
                if (dt.Count == 0)
                {
                    return -2;
                }
                //检查当前的调整单是否已经被标记为输入完成,如果已经标记输入完成,则返回错误
                if (dt[0].OutUpdate.ToUpper() == "Y" && dt[0].ConfirmUpdate.ToUpper() == "Y")
                {
                    // Locked only when both flags are Y; one flag alone still allows scanning.
                    return -3;
                }
                int iOutQty = 0;
                int iConfirmQty = 0;

                //检查已经输入数量
                EShopOfficeDS.WareHouseTransferOutDetailsDataTable dtDetails = 
                    PocketEShopOfficeManager.Instance.GetDTWareHouseTransferOutDetails(strWHID, transferID);
                // OutQty is summed over every detail line for either ID, so several cartons of one
                // product add up. newProductID lets lines stored under a merged ID count too.
                foreach (Tiger.EShop.Entity.EShopOfficeDS.WareHouseTransferOutDetailsRow dr in dtDetails)
                {
                    if (dr.ProductID.ToUpper() == productID.ToUpper() || dr.ProductID.ToUpper() == newProductID.ToUpper())
                    {
                        iOutQty += dr.OutQty;
                    }
                }
                dtEShopOrderPickingLog = 
                    PocketEShopOfficeManager.Instance.GetDTEShopOrderPickingLog(strWHID, transferID);
                foreach (Tiger.EShop.Entity.EShopOfficeDS.EShopOrderPickingLogRow dr in dtEShopOrderPickingLog)
                {
                    if (dr.ProductID.ToUpper() == productID.ToUpper() || dr.ProductID.ToUpper() == newProductID.ToUpper())
                    {
                        iConfirmQty += dr.Qty;
                    }
                }

                // Example: 10 out across lines and 10 in the picking log gives -4. With 9 logged
                // the result is 0 and scanning may continue.
                if (iConfirmQty >= iOutQty)
                {
                    return -4;
                }
            }
            if (iChk == 2)
            {
                // Incoming notes are read for this shop (_eshopID), not for a warehouse.
                EShopOfficeDS.EShopTransferInDataTable dt = 
                    PocketEShopOfficeManager.Instance.GetDTEShopTransferIn(_eshopID, transferID);
                //检查补货单是否存在
                if (dt.Count == 0)
                {
                    return -2;
                }
                //检查当前的补货单是否已经被标记为输入完成,如果已经标记输入完成,则返回错误
                if (dt[0].OutUpdate.ToUpper() == "X" && dt[0].ConfirmUpdate.ToUpper() == "Y")
                {
                    // Here the lock needs OutUpdate X together with ConfirmUpdate Y, unlike the
                    // Y/Y test for outgoing notes.
                    return -3;
                }
                int iOutQty = 0;
                int iConfirmQty = 0;

                //检查已经输入数量
                EShopOfficeDS.EShopTransferInDetailsDataTable dtDetails = 
                    PocketEShopOfficeManager.Instance.GetDTEShopTransferInDetails(_eshopID, transferID);
                // Unlike the outgoing branch, ConfirmQty already stored on the lines is added to
                // the logged total. Example: 12 out, 4 confirmed on lines and 8 logged gives 12 ≥
                // 12, so -4.
                foreach (Tiger.EShop.Entity.EShopOfficeDS.EShopTransferInDetailsRow dr in dtDetails)
                {
                    if (dr.ProductID.ToUpper() == productID.ToUpper() || dr.ProductID.ToUpper() == newProductID.ToUpper())
                    {
                        iOutQty += dr.OutQty;
                        iConfirmQty += dr.ConfirmQty;
                    }
                }
                dtEShopOrderPickingLog = 
                    PocketEShopOfficeManager.Instance.GetDTEShopOrderPickingLog(_eshopID, transferID);
                foreach (Tiger.EShop.Entity.EShopOfficeDS.EShopOrderPickingLogRow dr in dtEShopOrderPickingLog)
                {
                    if (dr.ProductID.ToUpper() == productID.ToUpper() || dr.ProductID.ToUpper() == newProductID.ToUpper())
                    {
                        iConfirmQty += dr.Qty;
                    }
                }

                if (iConfirmQty >= iOutQty)
                {
                    return -4;
                }
            }
            // Room remains for this product on a type 1 or 2 note.
            return 0;
        }
        /// <summary>
        /// Passes an empty newProductID, so only productID itself is counted unless a caller
        /// retries with a merge code, as GetProductStatusInTransfer does.
        /// </summary>
        public int CheckProdcutStatusInTransfer(string transferID, string productID)
        {
            return CheckProdcutStatusInTransfer(transferID, productID, string.Empty);
        }
        /// <summary>
        ///     根据产品唯一号(容量精确到ML）获取需要拣货此款产品的详细位置和订单
        /// </summary>
        /// <param name="productID">产品的唯一编号</param>
        /// <returns>返回一个装备好的FormReceiveTransferDS</returns>
        public FormReceiveTransferDS GetOrderPickingStatus(string productID)
        {
            return GetOrderPickingStatus(productID, "");
        }
        /// <summary>
        ///     根据产品条码（容量精确到ML）获取需要拣货此款产品的详细位置和订单
        /// </summary>
        /// <param name="barcode">产品的条码</param>
        /// <param name="transferID">转仓单号</param>
        /// <returns>返回一个装备好的FormReceiveTransferDS</returns>
        public FormReceiveTransferDS GetOrderPickingStatus(string barcode, string transferID)
        {
            // dsShop is scratch space for all open locations. Only ds, holding the chosen
            // locations, the status row and the references, is returned.
            FormReceiveTransferDS dsShop = new FormReceiveTransferDS();
            FormReceiveTransferDS ds = new FormReceiveTransferDS();
            // An unrecognised barcode yields an empty productID. With a transfer number,
            // GetProductStatusInTransfer then gives -10 and the early return below stops before
            // any further queries.
            string productID = this.CheckBarcode(barcode);
            // 0-已经将转移单内该产品收完 :扫入的产品在订单内状态
            if (!string.IsNullOrEmpty(transferID))
            {
                // The status code travels back as text in TransferList.TransferID. Any non-zero
                // code returns at once with only that row, so callers read it before the location
                // list; on 0 the row stays in the result.
                int n = GetProductStatusInTransfer(productID, transferID);
                FormReceiveTransferDS.TransferListRow TransferListRow = ds.TransferList.NewTransferListRow();
                TransferListRow.TransferID = n.ToString();
                ds.TransferList.AddTransferListRow(TransferListRow);
                if (n != 0) return ds;
            }

            Tiger.EShop.Entity.EShopOfficeDS.OrderPickingStatusDataTable dtOrderPickingStatus 
                = PocketEShopOfficeManager.Instance.GetDTOrderPickingStatus(productID);
            Tiger.EShop.Entity.EShopOfficeDS.LocationStatusDataTable dtLocationStatus 
                = PocketEShopOfficeManager.Instance.GetDTLocationStatus();
            Tiger.EShop.Entity.EShopOfficeDS.ConsolidateRequestDataTable dtConRequest = null;
            // With no transfer number the consolidation table is empty, so every open location
            // will be listed. With one, rows for this product are used, and if there are none, all
            // rows of the transfer.
            if (transferID.Trim() == "")
            {
                dtConRequest = new EShopOfficeDS.ConsolidateRequestDataTable();
            }
            else
            {
                dtConRequest = PocketEShopOfficeManager.Instance.GetDTConsolidateRequest(transferID, productID);
                if (dtConRequest.Rows.Count == 0)
                {
                    dtConRequest = PocketEShopOfficeManager.Instance.GetDTConsolidateRequest(transferID);
                }
            }

            // Only rows with something still to pick become candidate locations, keeping location,
            // order and requested quantity.
            foreach (Tiger.EShop.Entity.EShopOfficeDS.OrderPickingStatusRow dr in dtOrderPickingStatus)
            {
                if (dr.RequestQty > dr.PickedQty)
                {
                    FormReceiveTransferDS.LocationListRow row = dsShop.LocationList.NewLocationListRow();
                    row.LocationID = dr.Location;
                    row.OrderID = dr.OrderID;
                    row.RequestQty = dr.RequestQty;
                    dsShop.LocationList.AddLocationListRow(row);
                }
            }

            // Sort keys are a prefix letter, then the location's CreateDate as yyMMdd HH:mm (the
            // current time when the location has no status row), then the location ID. Because the
            // digits run from year down to minute, older locations sort first.
            SortedList<string, string> slInventory = new SortedList<string, string>();
            bool bMergenotin46 = false;
            foreach (FormReceiveTransferDS.LocationListRow loc in dsShop.LocationList)
            {
                DateTime dt = DateTime.Now;
                if (dtLocationStatus.FindByLocation(loc.LocationID) != null)
                {
                    dt = dtLocationStatus.FindByLocation(loc.LocationID).CreateDate;
                }
                // Finds consolidation rows whose Reference equals this location's order ID.
                Tiger.EShop.Entity.EShopOfficeDS.ConsolidateRequestRow[] drs = (Tiger.EShop.Entity.EShopOfficeDS.ConsolidateRequestRow[])dtConRequest.Select("Reference='" + loc.OrderID + "'");
                // The first location whose order is referenced by a consolidation row is taken
                // alone. It gets an A key and the loop stops, so later locations are never
                // considered.
                if (drs.Length > 0)
                {
                    slInventory.Add("A" + dt.ToString("yyMMdd HH:mm") + loc.LocationID, loc.LocationID);
                    bMergenotin46 = true;
                    break;
                }
                // X keys are added only when no transfer number was given. With one, a location is
                // kept only through the consolidation match above, so the list may end up empty.
                if (string.IsNullOrEmpty(transferID))
                {
                    slInventory.Add("X" + dt.ToString("yyMMdd HH:mm") + loc.LocationID, loc.LocationID);
                }
            }
            // Copies locations in key order from the scratch table into the result, looking them
            // up by LocationID. After a consolidation match only the first is copied.
            for (int i = 0; i < slInventory.Count; i++)
            {
                FormReceiveTransferDS.LocationListRow dr =
                    dsShop.LocationList.FindByLocationID(slInventory.Values[i]);
                FormReceiveTransferDS.LocationListRow row = ds.LocationList.NewLocationListRow();
                row.LocationID = dr.LocationID;
                row.OrderID = dr.OrderID;
                row.RequestQty = dr.RequestQty;
                ds.LocationList.AddLocationListRow(row);
                if (bMergenotin46)
                {
                    break;
                }
            }

            // All consolidation references are joined with semicolons into
            // TransferConfirm.Barcode; for example, R1 and R2 give R1;R2, and no rows give an
            // empty string. One TransferConfirm row is added whenever this point is reached.
            string strTogether=string.Empty;
            
            foreach (EShopOfficeDS.ConsolidateRequestRow dr in dtConRequest)
            {
                if (string.IsNullOrEmpty(strTogether)) strTogether=dr.Reference.Trim();
                else strTogether = strTogether + ";" + dr.Reference.Trim();
            }
            FormReceiveTransferDS.TransferConfirmRow newDr = ds.TransferConfirm.NewTransferConfirmRow();
            newDr.Barcode = strTogether;
            ds.TransferConfirm.AddTransferConfirmRow(newDr);
            return ds;
        }
        /// <summary>
        ///     获取被取消订单的位置
        /// </summary>
        /// <returns></returns>
        public List<String> GetDeadLocation()
        {
            // Each entry is the location, order ID and CreateDate as MMdd hh:mm, joined by spaces.
            // Sorting the strings therefore orders by location text first.
            List<String> lst = new List<string>();
            EShopOfficeDS.LocationStatusDataTable dt = PocketEShopOfficeManager.Instance.GetOrderCancelLoaction();
            foreach (EShopOfficeDS.LocationStatusRow dr in dt)
            {
                lst.Add(dr.Location.Trim() + " " + dr.OrderID + " " + dr.CreateDate.ToString("MMdd hh:mm"));
            }
            lst.Sort();
            return lst;
        }

        /// <summary>
        ///  获取该shop已拣货完成的位置
        /// </summary>
        /// <returns></returns>
        public List<string> GetFinishedLocation()
        {
            // Locations with status X or with no order are skipped.
            List<string> lst = new List<string>();
            EShopOfficeDS.LocationStatusDataTable dt = PocketEShopOfficeManager.Instance.GetDTLocationStatus();
            EShopOfficeDS.OrderPickingStatusDataTable dtOrderPickingStatus = PocketEShopOfficeManager.Instance.GetDTOrderPickingStatus();
            foreach (EShopOfficeDS.LocationStatusRow dr in dt)
            {
                if (dr.Status.ToUpper() != "X" && dr.OrderID.Trim() != "")
                {
                    // The flag turns true when any picking row at the location still has request
                    // above picked. A location with no picking rows at all therefore counts as
                    // finished.
                    bool bEmpty = false;
                    EShopOfficeDS.OrderPickingStatusRow[] drs = (Tiger.EShop.Entity.EShopOfficeDS.OrderPickingStatusRow[])dtOrderPickingStatus.Select("Location='" + dr.Location + "'");
                    foreach (EShopOfficeDS.OrderPickingStatusRow dr1 in drs)
                    {
                        if (dr1.RequestQty > dr1.PickedQty)
                        {
                            bEmpty = true;
                            break;
                        }
                    }
                    if (!bEmpty)
                    {
                        lst.Add(dr.Location.Trim() + " " + dr.OrderID + " " + dr.CreateDate.ToString("MMdd hh:mm"));
                    }
                }
            }

            lst.Sort();
            return lst;
        }

        /// <summary>
        /// Despite the parameter name, the value is used directly as a product ID;
        /// GetOrderPickingStatus passes it the result of CheckBarcode. An empty value means an
        /// unrecognised barcode and gives -10.
        /// </summary>
        public int GetProductStatusInTransfer(string barcode, string transferID)
        {
            string productID = barcode;
            if (productID != "")
            {
                int n = CheckProdcutStatusInTransfer(transferID, productID);
                // On -4 the check is repeated with the merge code as the second ID, so quantities
                // stored under either ID are pooled. The second result replaces the first.
                if (n == -4)//数量超过
                {
                    string mergeCode = this.GetMergeCode(productID);
                    if (mergeCode != productID)//需要再到合并码里找单据
                    {
                        n = CheckProdcutStatusInTransfer(transferID, productID, mergeCode);
                    }
                }
                return n;
            }
            return -10; //未知条码
        }

        /// <summary>
        ///     根据扫入的条码获取需要拣货此款产品的详细位置和订单
        /// </summary>
        /// <param name="barcode">产品的条码</param>
        /// <returns>返回一个装备好的FormReceiveTransferDS</returns>
        public FormReceiveTransferDS GetRequestProductUnitLocations(string barcode)
        {
            // Same as calling GetOrderPickingStatus with no transfer number.
            return GetRequestProductUnitLocations(barcode, "");
        }
        /// <summary>
        ///     根据扫入的条码获取需要拣货此款产品的详细位置和订单
        /// </summary>
        /// <param name="barcode">产品的条码</param>
        /// <param name="transferID">转仓单号</param>
        /// <returns>返回一个装备好的FormReceiveTransferDS</returns>
        public FormReceiveTransferDS GetRequestProductUnitLocations(string barcode, string transaferID)
        {
            // Forwards the same arguments to GetOrderPickingStatus.
            return GetOrderPickingStatus(barcode, transaferID);
        }


        /// <summary>
        ///    获取最近的转移单列表
        /// </summary>
        /// <returns></returns>
        public FormReceiveTransferDS GetRecentTransfers()
        {
            // Collects recent transfer numbers for this warehouse and shop into TransferList.
            FormReceiveTransferDS formReceiveDS = new FormReceiveTransferDS();

            EShopOfficeDS dsEShopOfficeDS =
                PocketEShopOfficeManager.Instance.GetDSRecentTransfers(this._warehouseID, this._eshopID);
            foreach (EShopOfficeDS.EShopTransferInRow dr in dsEShopOfficeDS.EShopTransferIn)
            {
                FormReceiveTransferDS.TransferListRow row = formReceiveDS.TransferList.NewTransferListRow();
                // Incoming notes from CA199 or TQ199 are left out; the row created for them is
                // never added.
                if (dr.FromShop != "CA199" && dr.FromShop != "TQ199")
                {
                    row.TransferID = dr.TransferID;
                    formReceiveDS.TransferList.AddTransferListRow(row);
                }
            }
            // Every outgoing note returned by the query is listed.
            foreach (EShopOfficeDS.WareHouseTransferOutRow dr in dsEShopOfficeDS.WareHouseTransferOut)
            {
                FormReceiveTransferDS.TransferListRow row = formReceiveDS.TransferList.NewTransferListRow();
                row.TransferID = dr.TransferID;
                formReceiveDS.TransferList.AddTransferListRow(row);
            }
            return formReceiveDS;
        }
        /// <summary>
        ///     获取某调整单或补货单的内容
        ///  编号  SKU编码   拣货/数量
        ///  123   23432     100/150
        /// </summary>
        /// <param name="transferID"></param>
        /// <returns></returns>
        public FormReceiveTransferDS GetTransferNote(string transferID)
        {
            // Type 1 reads warehouse transfer-out lines and type 2 reads shop transfer-in lines.
            // -1 or 0 returns an empty dataset.
            int itype = this.CheckTransferType(transferID);
            FormReceiveTransferDS dstransfernote = new FormReceiveTransferDS();
            FormReceiveTransferDS.TransferDetailRow newDRtransfernote;

            switch (itype)
            {
                case 1://调出
                    EShopOfficeDS.WareHouseTransferOutDetailsDataTable dt = PocketEShopOfficeManager.Instance.GetDTWareHouseTransferOutDetails(GetWarehouseID(transferID), transferID);
                    foreach (EShopOfficeDS.WareHouseTransferOutDetailsRow dr in dt)
                    {
                        newDRtransfernote = dstransfernote.TransferDetail.NewTransferDetailRow();
                        newDRtransfernote.Carton = dr.Carton;
                        // The 12-character display barcode is product ID characters 0–7 followed
                        // by 11–14, dropping 8–10. Example: ABCDEFGH001IJKL becomes ABCDEFGHIJKL.
                        newDRtransfernote.Barcode = dr.ProductID.Substring(0, 8) + dr.ProductID.Substring(11, 4);
                        newDRtransfernote.OutQty = dr.OutQty;
                        newDRtransfernote.ConfirmQty = dr.ConfirmQty;
                        dstransfernote.TransferDetail.AddTransferDetailRow(newDRtransfernote);
                    }
                    break;
                case 2://调入
                    EShopOfficeDS.EShopTransferInDetailsDataTable dt1 = PocketEShopOfficeManager.Instance.GetDTEShopTransferInDetails(this._eshopID, transferID);
                    foreach (EShopOfficeDS.EShopTransferInDetailsRow dr in dt1)
                    {
                        newDRtransfernote = dstransfernote.TransferDetail.NewTransferDetailRow();
                        newDRtransfernote.Carton = dr.Carton;
                        newDRtransfernote.Barcode = dr.ProductID.Substring(0, 8) + dr.ProductID.Substring(11, 4);
                        newDRtransfernote.OutQty = dr.OutQty;
                        newDRtransfernote.ConfirmQty = dr.ConfirmQty;
                        dstransfernote.TransferDetail.AddTransferDetailRow(newDRtransfernote);
                    }
                    break;
            }
            return dstransfernote;
        }

        /// <summary>
        ///    获取某位置订单状态
        /// </summary>
        /// <param name="locationID"></param>
        public string GetLocationStatus(string locationID)
        {
            // The first row's order ID heads the text, and OrderHeader[0] of that order is read,
            // so the order must load.
            EShopOfficeDS.OrderPickingStatusDataTable dt =
                PocketEShopOfficeManager.Instance.GetDTOrderPickingStatus1(locationID);
            if (dt.Count > 0)
            {
                StringBuilder str = new StringBuilder();
                str.Append("位置:" + locationID + System.Environment.NewLine);
                str.Append("订单号码:" + dt[0].OrderID + System.Environment.NewLine);

                // CustomerGuid and PromotionCode come from the base controller.
                OrderDS dsorder = OrderManager.Instance.GetDSOrder(dt[0].OrderID, CustomerGuid, this.PromotionCode);
                str.Append("订购时间:" + dsorder.OrderHeader[0].CreateDateTime.ToString("MMdd hh:mm") + System.Environment.NewLine);
                str.Append("订单状态:" + dsorder.OrderHeader[0].OrderStatusRow.Description + System.Environment.NewLine);
                // The header columns match the row format below: a 12-character barcode, then the
                // request and picked quantities padded on the left to four characters.
                str.Append("产品          需求  拣货" + System.Environment.NewLine);
                str.Append("------------  ----  ----" + System.Environment.NewLine);
                foreach (EShopOfficeDS.OrderPickingStatusRow dr in dt)
                {
                    str.Append(dr.ProductID.Substring(0, 8) + dr.ProductID.Substring(11, 4) + "  " + dr.RequestQty.ToString().PadLeft(4, Convert.ToChar(" ")) + "  " + dr.PickedQty.ToString().PadLeft(4, Convert.ToChar(" ")) + System.Environment.NewLine);
                }
                return str.ToString();
            }
            else
            {
                // Text for a location with no picking rows.
                return "位置：" + locationID + "未有使用";
            }
        }

        /// <summary>
        /// Builds a link to the first order at the location, or returns an empty string when the
        /// location has no rows.
        /// </summary>
        public string GetLocationOrderURL(string locationID)
        {
            EShopOfficeDS.OrderPickingStatusDataTable dt =
                PocketEShopOfficeManager.Instance.GetDTOrderPickingStatus1(locationID);
            if (dt.Count > 0)
            {
                string orderid = dt[0].OrderID;
                string pageUrl = "";
                // The guid, key and wwsguid parameters are empty GUIDs and operatorid is 0; only
                // page and orderid carry values.
                string appPath = "http://eshopoffice.example/eshopoffice/entry.aspx?guid={0}&page={1}&orderid={2}&key={3}&wwsguid={4}&operatorid={5}";
                string page = "OrderDetail.aspx";
                Guid key = Guid.Empty;
                Guid wwsguid = Guid.Empty;
                string operatorid = "0";
                Guid guid = Guid.Empty;
                pageUrl = string.Format(appPath, guid, page, orderid, key, wwsguid, operatorid);
                // Appends an MD5 parameter computed from the query string.
                pageUrl = GetParameterValidatedPath(pageUrl);
                return pageUrl;
            }
            else
            {
                return "";
            }
        }
        //获取交错
        public FormReceiveTransferDS GetConShop()
        {
            // Shop codes are returned in TransferList.TransferID, with that column reused as a
            // list of strings.
            FormReceiveTransferDS dsShop = new FormReceiveTransferDS();
            EShopOfficeDS eDS = PocketEShopOfficeManager.Instance.GetConShop();
            foreach (EShopOfficeDS.InventoryConsolidationShopRow dr in eDS.InventoryConsolidationShop)
            {
                FormReceiveTransferDS.TransferListRow TransferListRow = dsShop.TransferList.NewTransferListRow();
                TransferListRow.TransferID = dr.shop;
                dsShop.TransferList.AddTransferListRow(TransferListRow);
            }
            return dsShop;
        }
        //按照请求店显示产品
        public FormReceiveTransferDS GetOrderReuestByShop(string shop, string sku, string txnt)
        {
            // Copies each EShopOrderReuest row field by field into TransferOrderRequest, then
            // lists each EShopCon row's estwot value in TransferList.TransferID.
            FormReceiveTransferDS dsShop = new FormReceiveTransferDS();
            EShopOfficeDS eDs = PocketEShopOfficeManager.Instance.GetOrderReuestByShop(shop, sku, txnt);
            foreach (EShopOfficeDS.EShopOrderReuestRow dr in eDs.EShopOrderReuest)
            {
                FormReceiveTransferDS.TransferOrderRequestRow TransferDr = dsShop.TransferOrderRequest.NewTransferOrderRequestRow();
                TransferDr.tsshop = dr.tsshop;
                TransferDr.tsskun = dr.tsskun;
                TransferDr.tsssku = dr.tsssku;
                TransferDr.tsrequ = dr.tsrequ;
                TransferDr.tsconf = dr.tsconf;
                TransferDr.tsonhd = dr.tsonhd;
                TransferDr.tsintr = dr.tsintr;
                TransferDr.tspric = dr.tspric;
                TransferDr.tsnpri = dr.tsnpri;
                TransferDr.tstsal = dr.tstsal;
                TransferDr.tsoper = dr.tsoper;
                TransferDr.tstxnt = dr.tstxnt;
                dsShop.TransferOrderRequest.AddTransferOrderRequestRow(TransferDr);
            }
            foreach (EShopOfficeDS.EShopConRow dr in eDs.EShopCon)
            {
                FormReceiveTransferDS.TransferListRow TransferListRow = dsShop.TransferList.NewTransferListRow();
                TransferListRow.TransferID = dr.estwot;
                dsShop.TransferList.AddTransferListRow(TransferListRow);
            }
            return dsShop;
        }
        /// <summary>
        /// Passes the arguments straight to the manager, with no checks here.
        /// </summary>
        public void updateEshopConRequest(string shop, string txnt, string skun, int quty, string type)
        {
            PocketEShopOfficeManager.Instance.updateEshopConRequest(shop, txnt, skun, quty, type);
        }
        /// <summary>
        /// Passes the shop straight to the manager.
        /// </summary>
        public void ConStartWork(string shop)
        {
            PocketEShopOfficeManager.Instance.ConStartWork(shop);
        }
        /// <summary>
        /// 款式查询所有门店的库存
        /// </summary>
        /// <param name="shop">门店</param>
        /// <param name="skun">条码</param>
        /// <returns></returns>
        public DataSet StyleEnquiry(string shop,string skun) {
            // es_StyleEnquiry receives the shop and barcode as fixed-width char parameters of 5
            // and 12 characters.
            SqlParameter[] par = new SqlParameter[] {new SqlParameter("@pcshop", SqlDbType.Char,5),
            new SqlParameter("@pcskun",SqlDbType.Char,12)};
            par[0].Value = shop;
            par[1].Value = skun;
            return DBClient.GetDBData("es_StyleEnquiry", par);
        }
        /// <summary>
        /// 获取调整单店铺
        /// </summary>
        /// <returns></returns>
        public DataSet GetCNTGRShop() {
            // Calls the stored procedure with no parameters and returns its DataSet.
            return DBClient.GetDBData("es_GetCNTGRShop");
        }
        /// <summary>
        /// Resolves the barcode, then queries by product ID characters 0–7, 11–12 and 13–14.
        /// Returns the first row's shop, or an empty string for an unknown barcode or when no rows
        /// come back.
        /// </summary>
        public String GetTransferShop(String skun)
        {
            string productID = this.CheckBarcode(skun);
            if (!String.IsNullOrEmpty(productID))
            {
                EShopOfficeDS.TransferShopDataTable tsDS = PocketEShopOfficeManager.Instance.GetTransferShop(productID.Substring(0, 8), productID.Substring(11, 2), productID.Substring(13, 2));
                if (tsDS.Count > 0)
                {
                    return tsDS[0].shop;
                }
                else
                {
                    return "";
                }
            }
            else
            {
                return "";
            }
        }

        /// <summary>
        /// Prefixes A199 and Q199, in any case, select CA199 and TQ199. Every other number uses
        /// _warehouseID.
        /// </summary>
        private string GetWarehouseID(string transferID)
        {
            string Warehouse = "";
            if (transferID.Substring(0, 4).ToUpper() == "A199")
            {
                Warehouse = "CA199";
            }
            else if (transferID.Substring(0, 4).ToUpper() == "Q199")
            {
                Warehouse = "TQ199";
            }
            else
            {
                Warehouse = this._warehouseID;
            }
            return Warehouse;
        }

        /// <summary>
        ///     获取某调整单/补货单的输入确认预览
        /// </summary>
        /// <param name="transferID">调整单/补货单的号码</param>
        /// <returns>
        ///      返回一个数据集,Barcode--产品的条码,OutQty--该单输出数量
        ///      FillQty--已经拣货数量,RemainQty转仓单剩余数量
        /// </returns>
        public FormReceiveTransferDS GetConfirmPreview(string transferID)
        {
            // Builds one TransferConfirm row per display barcode with OutQty, FillQty (logged
            // picks), CurrentRequest (still open in orders) and Location. Only rows not yet filled
            // are returned.
            bool bFind;
            int iType = this.CheckTransferType(transferID);
            FormReceiveTransferDS ds = new FormReceiveTransferDS();
            EShopOfficeDS.EShopOrderPickingLogDataTable dtEShopOrderPickingLog = new EShopOfficeDS.EShopOrderPickingLogDataTable();
            switch (iType)
            {
                case 1://调出
                    string strWHID = GetWarehouseID(transferID);
                    EShopOfficeDS.WareHouseTransferOutDetailsDataTable dt =
                        PocketEShopOfficeManager.Instance.GetDTWareHouseTransferOutDetails(strWHID, transferID);
                    // Detail lines with the same barcode, such as different cartons, collapse into
                    // one row whose OutQty is their sum. Example: lines of 10 and 5 give 15.
                    foreach (EShopOfficeDS.WareHouseTransferOutDetailsRow dr in dt)
                    {
                        bFind = false;
                        foreach (FormReceiveTransferDS.TransferConfirmRow row in ds.TransferConfirm)
                        {
                            if (row.Barcode == dr.ProductID.Substring(0, 8) + dr.ProductID.Substring(11, 4))
                            {
                                bFind = true;
                                row.OutQty = row.OutQty + dr.OutQty;
                            }
                        }
                        if (!bFind)
                        {
                            FormReceiveTransferDS.TransferConfirmRow row = ds.TransferConfirm.NewTransferConfirmRow();
                            row.Barcode = dr.ProductID.Substring(0, 8) + dr.ProductID.Substring(11, 4);
                            row.OutQty = dr.OutQty;
                            row.FillQty = 0;
                            row.RemainQty = 0;
                            ds.TransferConfirm.AddTransferConfirmRow(row);
                        }
                    }

                    // The log is read for the same warehouse or shop as the detail lines. For any
                    // other type the log stays empty, and so does the result.
                    dtEShopOrderPickingLog = PocketEShopOfficeManager.Instance.GetDTEShopOrderPickingLog(strWHID, transferID);
                    break;
                case 2://调入
                    EShopOfficeDS.EShopTransferInDetailsDataTable dt1 =
                        PocketEShopOfficeManager.Instance.GetDTEShopTransferInDetails(this._eshopID, transferID);
                    foreach (EShopOfficeDS.EShopTransferInDetailsRow dr in dt1)
                    {
                        bFind = false;
                        foreach (FormReceiveTransferDS.TransferConfirmRow row in ds.TransferConfirm)
                        {
                            if (row.Barcode == dr.ProductID.Substring(0, 8) + dr.ProductID.Substring(11, 4))
                            {
                                bFind = true;
                                row.OutQty = row.OutQty + dr.OutQty;
                            }
                        }
                        if (!bFind)
                        {
                            FormReceiveTransferDS.TransferConfirmRow row = ds.TransferConfirm.NewTransferConfirmRow();
                            row.Barcode = dr.ProductID.Substring(0, 8) + dr.ProductID.Substring(11, 4);
                            row.OutQty = dr.OutQty;
                            row.FillQty = 0;
                            row.RemainQty = 0;
                            ds.TransferConfirm.AddTransferConfirmRow(row);
                        }
                    }

                    dtEShopOrderPickingLog = PocketEShopOfficeManager.Instance.GetDTEShopOrderPickingLog(this._eshopID, transferID);
                    break;
            }
            List<string> failProduct = new List<string>();
            // A log quantity goes to the row with the same barcode, or to the row whose rebuilt
            // product ID has this log ID as its merge code. The rebuilt ID is the barcode with 001
            // inserted after eight characters, so ABCDEFGHIJKL becomes ABCDEFGH001IJKL.
            // FillToOrder stores merged IDs in the log.
            foreach (EShopOfficeDS.EShopOrderPickingLogRow pickRow in dtEShopOrderPickingLog)
            {
                bFind = false;
                foreach (FormReceiveTransferDS.TransferConfirmRow transferConfirmRow in ds.TransferConfirm)
                {
                    if (transferConfirmRow.Barcode == pickRow.ProductID.Substring(0, 8) + pickRow.ProductID.Substring(11, 4))
                    {
                        transferConfirmRow.FillQty = transferConfirmRow.FillQty + pickRow.Qty;
                        bFind = true;
                    }
                    else if (this.GetMergeCode(transferConfirmRow.Barcode.Substring(0, 8) + "001" + transferConfirmRow.Barcode.Substring(8, 4)) == pickRow.ProductID)
                    {
                        transferConfirmRow.FillQty = transferConfirmRow.FillQty + pickRow.Qty;
                        bFind = true;
                    }
                }
                if (!bFind)
                {
                    if (!failProduct.Contains(pickRow.ProductID))
                    {
                        failProduct.Add(pickRow.ProductID);
                    }
                }
            }
            // Emptied so that from here it holds only the request rows the next loop cannot place.
            failProduct.Clear();

            // Open requests for this transfer add RequestQty − PickedQty to CurrentRequest of the
            // row with the same barcode, or to the row whose merge code matches.
            EShopOfficeDS.OrderPickingStatusDataTable dt2 = PocketEShopOfficeManager.Instance.GetDTOrderPickingStatusByCurrentRequest(transferID);
            foreach (EShopOfficeDS.OrderPickingStatusRow reqRow in dt2)
            {
                bFind = false;
                foreach (FormReceiveTransferDS.TransferConfirmRow transferConfirmRow in ds.TransferConfirm)
                {
                    if (transferConfirmRow.Barcode == reqRow.ProductID.Substring(0, 8) + reqRow.ProductID.Substring(11, 4))
                    {
                        transferConfirmRow.CurrentRequest = transferConfirmRow.CurrentRequest + reqRow.RequestQty - reqRow.PickedQty;
                        bFind = true;
                    }
                    else if (this.GetMergeCode(transferConfirmRow.Barcode.Substring(0, 8) + "001" + transferConfirmRow.Barcode.Substring(8, 4)) == reqRow.ProductID)
                    {
                        transferConfirmRow.CurrentRequest = transferConfirmRow.CurrentRequest + reqRow.RequestQty - reqRow.PickedQty;
                        bFind = true;
                    }
                }
                if (!bFind)
                {
                    if (!failProduct.Contains(reqRow.ProductID))
                    {
                        failProduct.Add(reqRow.ProductID);
                    }
                }
            }

            // Request rows left unplaced get a second try through their own merge code, whose
            // display barcode is compared with each row.
            foreach (EShopOfficeDS.OrderPickingStatusRow reqRow in dt2)
            {
                if (failProduct.Contains(reqRow.ProductID))
                {
                    string sMergeCode = this.GetMergeCode(reqRow.ProductID);
                    foreach (FormReceiveTransferDS.TransferConfirmRow transferConfirmRow in ds.TransferConfirm)
                    {
                        if (transferConfirmRow.Barcode == sMergeCode.Substring(0, 8) + sMergeCode.Substring(11, 4))
                        {
                            transferConfirmRow.CurrentRequest = transferConfirmRow.CurrentRequest + reqRow.RequestQty - reqRow.PickedQty;
                        }
                    }
                }
            }

            // Filled rows are dropped. The loop runs backwards so RemoveAt does not shift rows not
            // yet visited. Example: OutQty 15 with FillQty 12 stays; FillQty 15 is removed.
            for (int i = ds.TransferConfirm.Count - 1; i >= 0; i--)
            {
                if (ds.TransferConfirm[i].FillQty >= ds.TransferConfirm[i].OutQty)
                {
                    ds.TransferConfirm.Rows.RemoveAt(i);
                }
            }
            // Location starts empty for each remaining row. It is filled only for outgoing notes
            // numbered A199 or Q199.
            foreach (FormReceiveTransferDS.TransferConfirmRow tr in ds.TransferConfirm)
            {
                tr.Location = string.Empty;
            }

            if (iType == 1 && ds.TransferConfirm.Count > 0)
            {
                if (transferID.Substring(0, 4) == "A199" || transferID.Substring(0, 4) == "Q199")
                {
                    string strWarehouse = "";
                    if (transferID.Substring(0, 4) == "A199")
                    {
                        strWarehouse = "CA199";
                    }
                    if (transferID.Substring(0, 4) == "Q199")
                    {
                        strWarehouse = "TQ199";
                    }
                    // When several location rows match one barcode, the last one wins.
                    EShopOfficeDS.ProductLocationDataTable dt3 = PocketEShopOfficeManager.Instance.GetDTProductLocation(strWarehouse, transferID);
                    foreach (EShopOfficeDS.ProductLocationRow dr in dt3)
                    {
                        foreach (FormReceiveTransferDS.TransferConfirmRow tr in ds.TransferConfirm)
                        {
                            if (dr.ProductID.Substring(0, 8) + dr.ProductID.Substring(11, 4) == tr.Barcode)
                            {
                                tr.Location = dr.Location;
                            }
                        }
                    }
                }
            }
            return ds;
        }
        /// <summary>
        ///     调整单输出确认后,按位置产生输出单号
        /// </summary>
        /// <param name="transferConfirmDS">
        ///        包含位置列表和输出数量的数据集
        /// </param>
        /// <returns>输出后的单号,多个单号以逗号分隔</returns>
        public string NewTransferOut(FormReceiveTransferDS transferConfirmDS)
        {
            // For each location row in the caller's dataset, a new transfer-out number is
            // generated and its lines inserted. The numbers are returned comma-separated, for
            // example T1,T2.
            string transferOut = string.Empty;
            foreach (DataRow drLocation in transferConfirmDS.LocationList.Rows)
            {
                string locationID = drLocation["LocationID"].ToString();
                //生成输出调整单
                string newTransferOut = PocketEShopOfficeManager.Instance.GenNewTransferOut(this._eshopID, locationID);
                if (string.IsNullOrEmpty(transferOut)) transferOut = newTransferOut;
                else transferOut = transferOut + "," + newTransferOut;
                // Only TransferConfirm rows whose Location equals this location become lines, each
                // with its barcode and OutQty and zeros for the remaining quantity and cost. Rows
                // whose location matches no LocationList row are not written.
                FormReceiveTransferDS.TransferConfirmRow[] dr =
                    (FormReceiveTransferDS.TransferConfirmRow[])transferConfirmDS.TransferConfirm.Select("Location='" + locationID + "'");
                foreach (FormReceiveTransferDS.TransferConfirmRow row in dr)
                {
                    PocketEShopOfficeManager.Instance.InsertTransferOut(this._eshopID, newTransferOut, string.Empty, row.Barcode, row.OutQty,
                        0, decimal.Zero);
                }
            }
            return transferOut;
        }
        public int ConfirmTransfer(string transferID, FormReceiveTransferDS transferConfirmDS)
        {
            // Returns -1 for an unusable number or a note with no header or no lines, -2 when the
            // note is already confirmed, and 0 after saving.
            int iType = this.CheckTransferType(transferID);
            if (iType != 1 && iType != 2)
            {
                return -1;
            }
            EShopOfficeDS.EShopOrderPickingLogDataTable dtEShopOrderPickingLog = null;
            EShopOfficeDS dsWareHouseTransferOut = null;
            EShopOfficeDS dsEShopTransferIn = null;
            if (iType == 1)//调出
            {
                // Same prefix rule as GetWarehouseID.
                string strWHID = "";
                if (transferID.Substring(0, 4).ToUpper() == "A199")
                {
                    strWHID = "CA199";
                }
                else if (transferID.Substring(0, 4).ToUpper() == "Q199")
                {
                    strWHID = "TQ199";
                }
                else
                {
                    strWHID = this._warehouseID;
                }
                dtEShopOrderPickingLog = PocketEShopOfficeManager.Instance.GetDTEShopOrderPickingLog(strWHID, transferID);
                dsWareHouseTransferOut = PocketEShopOfficeManager.Instance.GetDSWareHouseTransferOutByTransferID(strWHID, transferID);
                //检查单据的有效性
                if (dsWareHouseTransferOut.WareHouseTransferOut.Count == 0 
                          ||dsWareHouseTransferOut.WareHouseTransferOutDetails.Count==0)
                {
                    return -1;
                }
                //检查单据是否已经确认
                if (dsWareHouseTransferOut.WareHouseTransferOut[0].ConfirmUpdate == "Y")

                {
                    // This method sets ConfirmUpdate to Y, so this guard makes picking and
                    // remaining quantities reach ConfirmQty only once.
                    return -2;
                }
                // Each log quantity goes to the first detail line with the same product ID.
                // Failing that, the log ID is turned into a display barcode and resolved by
                // CheckBarcode, and the line for that ID receives it. A log row matching neither
                // is not counted.
                foreach (EShopOfficeDS.EShopOrderPickingLogRow dr in dtEShopOrderPickingLog)
                {
                    string ProductId=dr.ProductID;
                    
                    EShopOfficeDS.WareHouseTransferOutDetailsRow[] drs =(EShopOfficeDS.WareHouseTransferOutDetailsRow[])dsWareHouseTransferOut.WareHouseTransferOutDetails.Select("ProductID='" + ProductId + "'");
                    if (drs.Length > 0)
                    {
                        drs[0].ConfirmQty = drs[0].ConfirmQty + dr.Qty;
                    }
                    else
                    {
                        string merProductID=CheckBarcode(dr.ProductID.Substring(0, 8)+dr.ProductID.Substring(11,4));
                        EShopOfficeDS.WareHouseTransferOutDetailsRow[] drs1 =(EShopOfficeDS.WareHouseTransferOutDetailsRow[])dsWareHouseTransferOut.WareHouseTransferOutDetails.Select("ProductID='" + merProductID + "'");
                        if (drs1.Length > 0)
                        {
                            drs1[0].ConfirmQty = drs1[0].ConfirmQty + dr.Qty;
                        }
                    }
                   
                }
                // The caller's RemainQty is added on top. It goes to the line for the rebuilt
                // product ID, else to the line for CheckBarcode's result, else to a new line with
                // OutQty 0 and ConfirmQty equal to the remainder. Rows with RemainQty of zero or
                // less are ignored.
                foreach (FormReceiveTransferDS.TransferConfirmRow dr in transferConfirmDS.TransferConfirm)
                {
                    if (dr.RemainQty > 0)
                    {
                        var productId = dr.Barcode.Substring(0, 8) + "001" + dr.Barcode.Substring(8, 4);
                        var drs = dsWareHouseTransferOut.WareHouseTransferOutDetails.Select("ProductID='" + productId + "'");
                        if (drs.Length > 0)
                        {
                            ((EShopOfficeDS.WareHouseTransferOutDetailsRow)(drs[0])).ConfirmQty = ((EShopOfficeDS.WareHouseTransferOutDetailsRow)(drs[0])).ConfirmQty + dr.RemainQty;
                        }
                        else
                        {
                            string merProductID = CheckBarcode(dr.Barcode);
                            EShopOfficeDS.WareHouseTransferOutDetailsRow[] drs1 = (EShopOfficeDS.WareHouseTransferOutDetailsRow[])dsWareHouseTransferOut.WareHouseTransferOutDetails.Select("ProductID='" + merProductID + "'");
                            if (drs1.Length > 0)
                            {
                                drs1[0].ConfirmQty = drs1[0].ConfirmQty + dr.RemainQty;
                            }
                            else
                            {
                                // The new line gets an empty carton, zero cost and the warehouse
                                // and transfer of this note.
                                EShopOfficeDS.WareHouseTransferOutDetailsRow newDR = dsWareHouseTransferOut.WareHouseTransferOutDetails.NewWareHouseTransferOutDetailsRow();
                                newDR.Carton = "";
                                newDR.ProductID = merProductID;
                                newDR.OutQty = 0;
                                newDR.ConfirmQty = dr.RemainQty;
                                newDR.TransferID = transferID;
                                newDR.WareHouseID = strWHID;
                                newDR.Cost = decimal.Zero;
                                dsWareHouseTransferOut.WareHouseTransferOutDetails.AddWareHouseTransferOutDetailsRow(newDR);
                            }
                        }
                    }
                }
            }
            // Incoming notes follow the same steps against this shop's transfer-in tables.
            if (iType == 2)
            {
                dtEShopOrderPickingLog = PocketEShopOfficeManager.Instance.GetDTEShopOrderPickingLog(this._eshopID, transferID);
                dsEShopTransferIn = PocketEShopOfficeManager.Instance.GetDSEShopTransferInByTransferID(this._eshopID, transferID);
                if (dsEShopTransferIn.EShopTransferIn.Count == 0 
                    ||dsEShopTransferIn.EShopTransferInDetails.Count==0)
                {
                    return -1;
                }
                if (dsEShopTransferIn.EShopTransferIn[0].ConfirmUpdate == "Y")
                {
                    return -2;
                }
                foreach (EShopOfficeDS.EShopOrderPickingLogRow dr in dtEShopOrderPickingLog)
                {
                    string ProductId=dr.ProductID;
                    
                    EShopOfficeDS.EShopTransferInDetailsRow[] drs =(EShopOfficeDS.EShopTransferInDetailsRow[])dsEShopTransferIn.EShopTransferInDetails.Select("ProductID='" + ProductId + "'");
                    if (drs.Length > 0)
                    {
                        drs[0].ConfirmQty = drs[0].ConfirmQty + dr.Qty;
                    }
                    else
                    {
                        string merProductID=CheckBarcode(dr.ProductID.Substring(0, 8)+dr.ProductID.Substring(11,4));
                        EShopOfficeDS.EShopTransferInDetailsRow[] drs1 =(EShopOfficeDS.EShopTransferInDetailsRow[])dsEShopTransferIn.EShopTransferInDetails.Select("ProductID='" + merProductID + "'"); 
                        if (drs1.Length > 0)
                        {
                            drs1[0].ConfirmQty = drs1[0].ConfirmQty + dr.Qty;
                        }
                    }
                   
                }
                foreach (FormReceiveTransferDS.TransferConfirmRow dr in transferConfirmDS.TransferConfirm)
                {
                    if (dr.RemainQty > 0)
                    {
                        var productId = dr.Barcode.Substring(0, 8) + "001" + dr.Barcode.Substring(8, 4);
                        var drs = dsEShopTransferIn.EShopTransferInDetails.Select("ProductID='" + productId + "'");
                        if(drs.Length>0)
                        {
                            ((EShopOfficeDS.EShopTransferInDetailsRow)(drs[0])).ConfirmQty = ((EShopOfficeDS.EShopTransferInDetailsRow)(drs[0])).ConfirmQty + dr.RemainQty;
                        }
                        else
                        {
                            string merProductID = CheckBarcode(dr.Barcode);
                            EShopOfficeDS.EShopTransferInDetailsRow[] drs1 = (EShopOfficeDS.EShopTransferInDetailsRow[])dsEShopTransferIn.EShopTransferInDetails.Select("ProductID='" + merProductID + "'");
                            if (drs1.Length > 0)
                            {
                                drs1[0].ConfirmQty = drs1[0].ConfirmQty + dr.RemainQty;
                            }
                            else
                            {
                                // The new transfer-in line stores productId, the rebuilt ID, with
                                // zero cost and discount.
                                EShopOfficeDS.EShopTransferInDetailsRow newDR = dsEShopTransferIn.EShopTransferInDetails.NewEShopTransferInDetailsRow();
                                newDR.EShopID = this._eshopID;
                                newDR.TransferID = transferID;
                                newDR.Carton = "";
                                newDR.ProductID = productId;
                                newDR.OutQty = 0;
                                newDR.ConfirmQty = dr.RemainQty;
                                newDR.Cost = decimal.Zero;
                                newDR.Discount = decimal.Zero;
                                dsEShopTransferIn.EShopTransferInDetails.AddEShopTransferInDetailsRow(newDR);
                            }
                        }
                    }
                }
            }
            // Nothing is written before this point, so every earlier return leaves the stored note
            // unchanged. Each type is saved in one call.
            if (iType == 1)//调出
            {
                dsWareHouseTransferOut.WareHouseTransferOut[0].OutUpdate = "Y";
                dsWareHouseTransferOut.WareHouseTransferOut[0].ConfirmUpdate = "Y";
                // OutDate is set to today only when it is null or equals the fixed default date
                // tested here; any other date is kept.
                if (dsWareHouseTransferOut.WareHouseTransferOut[0].IsOutDateNull() 
                           || dsWareHouseTransferOut.WareHouseTransferOut[0].OutDate == new DateTime(1980, 1, 1))
                {
                    dsWareHouseTransferOut.WareHouseTransferOut[0].OutDate = DateTime.Today;
                }
                dsWareHouseTransferOut.WareHouseTransferOut[0].ConfirmDate = DateTime.Today;
                PocketEShopOfficeManager.Instance.UpdateWareHouseTransferOut(dsWareHouseTransferOut);
            }
            if (iType == 2)//补货单
            {
                // Incoming notes set only the confirm flag and date.
                dsEShopTransferIn.EShopTransferIn[0].ConfirmUpdate = "Y";
                dsEShopTransferIn.EShopTransferIn[0].ConfirmDate = DateTime.Today;
                PocketEShopOfficeManager.Instance.UpdateEShopTransferIn(dsEShopTransferIn);
            }
            return 0;
        }

        /// <summary>
        /// Logs qty of productID as picked for orderID. TransferFromShop is the warehouse for type
        /// 1 and the shop for any other type, including 0. It is empty with no transfer number, and
        /// CA199 or TQ199 for numbers starting A199 or Q199.
        /// </summary>
        private int FillToOrder(string productID, string orderID, int qty, string transferID)
        {
            string TransferFromshop = "";
            int iType = 0;
            if (transferID != "")
            {
                iType = this.CheckTransferType(transferID);
                if (iType == 1)//调出
                {
                    TransferFromshop = this._warehouseID;
                }
                else
                {
                    TransferFromshop = this._eshopID;
                }
            }
            if (transferID.Trim() != string.Empty && transferID.Substring(0, 4).ToUpper()=="A199")
            {
                TransferFromshop = "CA199";
            }
            else if (transferID.Trim() != string.Empty && transferID.Substring(0, 4).ToUpper() == "Q199")
            {
                TransferFromshop = "TQ199";
            }
            
            EShopOfficeDS dsEShopOfficeDS = new EShopOfficeDS();
            // The order's existing log rows are merged into a fresh dataset, so the new row is
            // appended and saved together with them.
            dsEShopOfficeDS.EShopOrderPickingLog.Merge(PocketEShopOfficeManager.Instance.GetDTEShopOrderPickingLog(orderID));
            OrderDS dsOrder = OrderManager.Instance.GetDSOrder(orderID, CustomerGuid, this.PromotionCode);
            int iRequestQty = 0;
            // Requested quantity sums sale lines (S) for productID or its merge code, and picked
            // quantity sums log rows the same way. Example: 5 requested, 3 picked and qty 3 gives
            // 6 > 5, so -1 is returned and nothing is saved.
            foreach (OrderDS.OrderDetailRow dr in dsOrder.OrderDetail)
            {
                if (dr.SaleOrReturn == "S" && dr.ProductID.Trim().ToUpper() == productID.Trim().ToUpper())
                {
                    iRequestQty += dr.Qty;
                }
                else if (dr.SaleOrReturn == "S" && dr.ProductID.Trim().ToUpper() == this.GetMergeCode(productID.Trim().ToUpper()))
                {
                    iRequestQty += dr.Qty;
                }
            }

            int iPickedQty = 0;
            foreach (EShopOfficeDS.EShopOrderPickingLogRow dr in dsEShopOfficeDS.EShopOrderPickingLog)
            {
                if (dr.ProductID.Trim().ToUpper() == productID.Trim().ToUpper())
                {
                    iPickedQty += dr.Qty;
                }
                else if (dr.ProductID.Trim().ToUpper() == this.GetMergeCode(productID.Trim().ToUpper()))
                {
                    iPickedQty += dr.Qty;
                }
            }
            if (iPickedQty + qty > iRequestQty) return -1;  //拣货量超过需求量
            EShopOfficeDS.EShopOrderPickingLogRow newdr = dsEShopOfficeDS.EShopOrderPickingLog.NewEShopOrderPickingLogRow();
            newdr.OrderID = orderID;
            // Sequence is the order's existing log row count plus one, stored as Int16.
            newdr.Sequence = Convert.ToInt16(dsEShopOfficeDS.EShopOrderPickingLog.Count + 1);
            // The stored ID is the GetMergeCode result: the replacement when exactly one exists,
            // otherwise the ID itself.
            newdr.ProductID = this.GetMergeCode(productID.Trim().ToUpper());
            newdr.Qty = qty;
            newdr.TransferFromShop = TransferFromshop;
            newdr.TransferID = transferID;
            newdr.CreateDate = DateTime.Now;
            dsEShopOfficeDS.EShopOrderPickingLog.AddEShopOrderPickingLogRow(newdr);
            PocketEShopOfficeManager.Instance.UpdateEShopOrderPicking(dsEShopOfficeDS);
            return 0;
        }

        /// <summary>
        /// Logs without a transfer number, so TransferFromShop stays empty.
        /// </summary>
        private int FillToOrder(string productID, string orderID, int qty)
        {
            return FillToOrder(productID, orderID, qty, "");
        }
        /// <summary>
        /// 扫条码到位置
        /// </summary>
        /// <param name="barcode"></param>
        /// <param name="qty"></param>
        /// <param name="locationID"></param>
        /// <param name="transferID"></param>
        /// <returns></returns>
        public int ScanAndFillToLocation(string barcode, int qty, string locationID, string transferID)
        {
            // Discards the order details that the full overload returns through out parameters.
            int orderTotalRequest = 0;
            int orderTotalPicked = 0;
            string orderCameFrom = string.Empty;
            string referenced = string.Empty;
            string orderID = string.Empty;
            return ScanAndFillToLocation(barcode, qty, locationID, transferID, out orderID, out orderTotalRequest, out orderTotalPicked, out orderCameFrom, out referenced);
        }
        /// <summary>
        /// Scans without a transfer number.
        /// </summary>
        public int ScanAndFillToLocation(string barcode, int qty, string locationID)
        {
            return ScanAndFillToLocation(barcode, qty, locationID, "");
        }

        /// <summary>
        /// Resolves the barcode, requires open quantity in some order, and finds an order at
        /// locationID with room for qty. It then logs the pick through FillToOrder and reports the
        /// location totals, the order origin and the reference. Out values are reset first, so
        /// failures return them empty or zero.
        /// </summary>
        public int ScanAndFillToLocation(string barcode, int qty, string locationID, string transferID, out string orderID, out int orderTotalRequest, out int orderTotalPicked, out string orderCameFrom, out string referenced)
        {
            string productID = this.CheckBarcode(barcode);

            orderID = "";
            orderTotalRequest = 0;
            orderTotalPicked = 0;
            orderCameFrom = "";
            referenced = string.Empty;

            //-1为条码识别失败
            if (productID == "")
            {
                return -1;
            }

            //未拣产品数量总和
            int iTotalRequest = GetRequestProductQtyInOrders(productID);

            //-2订单中没有这件产品
            if (iTotalRequest == -1)
            {
                return -2;
            }

            // The first row at the location, for the product or its merge code, whose picked plus
            // qty stays within the request decides the order. Example: with 4 requested and 3
            // picked, qty 1 fits, while qty 2 moves on to the next row.
            EShopOfficeDS.OrderPickingStatusDataTable dt = PocketEShopOfficeManager.Instance.GetDTOrderPickingStatus(productID);
            bool bFind = false;
            orderID = "";
            foreach (EShopOfficeDS.OrderPickingStatusRow dr in dt)
            {
                if (dr.ProductID.Trim().ToUpper() == productID.Trim().ToUpper()
                    && dr.Location.Trim().ToUpper() == locationID.Trim().ToUpper()
                    && dr.PickedQty + qty <= dr.RequestQty)
                {
                    bFind = true;
                    orderID = dr.OrderID;
                    break;
                }
                else
                {
                    string s = GetMergeCode(productID);
                    if (dr.ProductID.Trim().ToUpper() == s.Trim().ToUpper()
                       && dr.Location.Trim().ToUpper() == locationID.Trim().ToUpper()
                       && dr.PickedQty + qty <= dr.RequestQty)
                    {
                        bFind = true;
                        orderID = dr.OrderID;
                        break;
                    }

                }
            }
            //-3 此产品不是位置中未拣货的产品
            if (!bFind)
            {
                return -3;
            }

            //-4 拣货数量>需求数量
            int iFill = this.FillToOrder(productID, orderID, qty, transferID);

            // A negative result is retried once with the merge code, which only helps when a
            // replacement exists.
            if (iFill < 0)
            {
                string newid = GetMergeCode(productID);
                if (newid != productID) iFill = this.FillToOrder(newid, orderID, qty, transferID);
            }

            // FillToOrder returns only 0 or -1, so any other value means the pick was logged.
            if (iFill == -1)
            {
                return -4;
            }
            else
            {
                if (!string.IsNullOrEmpty(orderID))
                {
                    // Totals are summed over all picking rows at the location, not only this
                    // order's.
                    OrderDS ods = OrderManager.Instance.GetDSOrder(orderID, Guid.Empty, string.Empty);
                    EShopOfficeDS.OrderPickingStatusDataTable dtStatus = PocketEShopOfficeManager.Instance.GetDTOrderPickingStatus1(locationID);
                    orderTotalPicked = 0;
                    orderTotalRequest = 0;
                    foreach (EShopOfficeDS.OrderPickingStatusRow drStatus in dtStatus)
                    {
                        orderTotalPicked = orderTotalPicked + drStatus.PickedQty;
                        orderTotalRequest = orderTotalRequest + drStatus.RequestQty;
                    }
                    // The origin label comes from SFROM, then CFROM, then characters 3–4 of the
                    // order ID, with CN replaced by OFCL. The delivery code comes from SLEXP, or
                    // from SLEST when SLEXP is missing.
                    OrderDS.OrderPropertyRow drpCFrom = ods.OrderProperty.FindByOrderIDKey(orderID, "CFROM");
                    OrderDS.OrderPropertyRow drpSFrom = ods.OrderProperty.FindByOrderIDKey(orderID, "SFROM");
                    OrderDS.OrderPropertyRow drpCRefe = ods.OrderProperty.FindByOrderIDKey(orderID, "CREFE");
                    OrderDS.OrderPropertyRow drpSLExpress = ods.OrderProperty.FindByOrderIDKey(orderID, "SLEXP");
                    if (drpSLExpress == null)
                    {
                        drpSLExpress = ods.OrderProperty.FindByOrderIDKey(orderID, "SLEST");
                    }
                    if (drpSFrom != null)
                    {
                        orderCameFrom = drpSFrom.Value.ToString();
                    }
                    else
                    {
                        if (drpCFrom != null)
                        {
                            orderCameFrom = drpCFrom.Value.ToString();
                        }
                        else
                        {
                            if (orderID.Substring(3, 2) != "CN")
                            {
                                orderCameFrom = orderID.Substring(3, 2);
                            }
                            else
                            {
                                orderCameFrom = "OFCL";
                            }
                        }
                    }
                    string csLExpress = string.Empty;
                    // Known delivery codes map to a short label. Any other code, or no property,
                    // leaves the label empty.
                    if (drpSLExpress != null)
                    {
                        switch (drpSLExpress.Value.ToString().ToUpper())
                        {
                            case "COD":
                                csLExpress = "EMS";
                                break;
                            case "EMS":
                                csLExpress = "EMS";
                                break;
                            case "EYB":
                                csLExpress = "EMS";
                                break;
                            case "SFE":
                                csLExpress = "顺丰";
                                break;
                            case "SCE":
                                csLExpress = "顺丰";
                                break;
                            case "YDA":
                                csLExpress = "韵达";
                                break;
                            case "LPS":
                                csLExpress = "香港";
                                break;
                            case "OVE":
                                csLExpress = "海外";
                                break;
                        }
                    }
                    // Two origins are kept as they are and four get a fixed prefix plus the
                    // delivery label; any other origin becomes origin-label. Example: no SFROM or
                    // CFROM, order ID characters 3–4 XY and code EMS give XY-EMS; an unmapped code
                    // gives XY-.
                    switch (orderCameFrom.ToUpper())
                    {
                        case "JINGDONG":
                            orderCameFrom = orderCameFrom;
                            break;
                        case "JDWOMEN":
                            orderCameFrom = orderCameFrom;
                            break;
                        case "PAIPAI":
                            orderCameFrom = "PP-" + csLExpress;
                            break;
                        case "BUYQQ":
                            orderCameFrom = "QQ-" + csLExpress;
                            break;
                        case "TAOBAO":
                            orderCameFrom = "TB-" + csLExpress;
                            break;
                        case "TIGERPOS":
                            orderCameFrom = "POS-" + csLExpress;
                            break;
                        default:
                            orderCameFrom = orderCameFrom + "-" + csLExpress;
                            break;
                    }
                    // CREFE, when present, is returned as the reference.
                    if (drpCRefe != null)
                    {
                        referenced = drpCRefe.Value.ToString();
                    }
                }
                return 0;
            }
        }
        /// <summary>
        /// Takes everything after the first ?, splits it on &amp; and =, concatenates each name and
        /// value in order, and appends the MD5 of that text as an MD5 parameter. Example:
        /// a=1&amp;b=2 hashes a1b2, so reordering parameters changes the hash. Without a ?, the
        /// whole URL is hashed.
        /// </summary>
        private string GetParameterValidatedPath(string pageUrl)
        {
            string pathMD5 = string.Empty;
            string parMD5 = string.Empty;
            string keyStr = string.Empty;
            int i = pageUrl.IndexOf("?");
            parMD5 = pageUrl.Substring(i + 1, pageUrl.Length - i - 1);
            if (parMD5.Length > 0)
            {
                string[] pars = parMD5.Split("&".ToCharArray());
                if (pars != null)
                {
                    foreach (string par in pars)
                    {
                        string[] strpars = par.Split("=".ToCharArray());
                        if (strpars == null)
                        {
                            continue;
                        }
                        keyStr += strpars[0] + strpars[1];
                    }
                }
            }
            pathMD5 = pageUrl + "&MD5=" + MD5RFC1321.MDString(keyStr);
            return pathMD5;
        }


        /// <summary>
        ///    生成一个剩余箱配货条目
        /// </summary>
        /// <param name="machineName">机器名称</param>
        /// <param name="transferID">调整/补货单号</param>
        /// <param name="Barcode">产品条码</param>
        /// <returns> 配货条目的唯一标识 </returns>
        public Guid ScanRemain(string machineName,string transferID, String Barcode)
        {
            // Adds a remain entry with quantity 1 and an empty order ID. An unrecognised barcode
            // is passed on as an empty product ID.
            string productID = this.CheckBarcode(Barcode);
            string orderID = string.Empty;
            return PocketEShopOfficeManager.Instance.AddRemain(machineName, orderID, transferID, productID, 1);
        }
        /// <summary>
        ///     删除一个配货记录
        /// </summary>
        /// <param name="remainGuid">配货记录的唯一标识</param>
        public int DeleteRemain(Guid remainGuid)
        {
            // Returns whatever result the manager gives for the deletion.
            return PocketEShopOfficeManager.Instance.DeleteRemain(remainGuid);
        }

        public EShopOfficeDS.PickingDumpDataTable GetRemain(string transferID)
        {
            // Returns the remain entries recorded for the transfer.
            return PocketEShopOfficeManager.Instance.GetDTRemain(transferID);
        }
        public void DeletePack(string barcode, string orderID, string transferID)
        {
            // Resolves the barcode first. The manager receives an empty product ID when the
            // barcode is unrecognised.
            string productId = this.CheckBarcode(barcode);
            PocketEShopOfficeManager.Instance.DeletePick(orderID, productId, transferID);
        }
    }
}
