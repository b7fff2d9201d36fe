/*
 * Serves as a singleton business layer for warehouse transfer-outs, e-shop transfer-ins, order
 * picking, consolidation requests and picking dumps, with every database call going through typed
 * table adapters of EShopOfficeDS. Many read methods follow one pattern: build a key from ClassKey
 * plus the method name and arguments, try the inherited cache, and on a null result query the
 * adapter and save the table under that key. Update methods write a dataset's changes through the
 * adapters and then call the matching Refresh method, which removes the same keys so the next read
 * goes to the database. Keys are built by hand in both places, so a Get method and its Refresh
 * must produce identical strings. Other methods pass straight through to an adapter, with no
 * caching.
 */
using System;
using System.Data;
using Tiger.EShop.Entity;
using EShopOfficeDSTableAdapters = Tiger.EShop.Entity.EShopOfficeDSTableAdapters;
namespace Tiger.EShop.BusinessLogic
{
    public class PocketEShopOfficeManager : BusinessLogicManager
    {
        #region Constructor

        /// <summary>
        /// Lazily creates the single manager and returns it. Every access takes the padlock lock,
        /// so two threads can never both see null and construct separate instances.
        /// </summary>
        public static PocketEShopOfficeManager Instance
        {
            get
            {
                lock (padlock)
                {
                    if (instance == null)
                    {
                        instance = new PocketEShopOfficeManager();
                    }
                    return instance;
                }
            }
        }

        #endregion
        #region ConnectionString
        /// <summary>
        /// Holds the one shared instance; it stays null until Instance is first read.
        /// </summary>
        private static PocketEShopOfficeManager instance = null;
        /// <summary>
        /// Guards only the creation check in Instance.
        /// </summary>
        private static readonly object padlock = new object();
        /// <summary>
        /// Separate lock used only by the parameterless GetDTOrderPickingStatus, so its cache check
        /// and load do not contend with singleton access.
        /// </summary>
        private static readonly object padlockOrderStatus = new object();

        // Customize default values
        protected override int CachexpireMinutes
        {
            // Overrides the inherited value with 2 for every cache entry this class saves.
            get { return 2; }
        }
        private const string _classid = "PocketEShopOfficeManager";
        /// <summary>
        /// Prefixes every cache key in this class: the base key followed by
        /// ".PocketEShopOfficeManager". Changing it changes all keys at once, so Get and Refresh
        /// pairs stay in step.
        /// </summary>
        protected override string ClassKey
        {
            get
            {
                return base.ClassKey + "." + _classid;
            }
        }
        #endregion

  
        /// <summary>
        /// GetDSWareHouseTransferOutInfo
        /// </summary>
        public EShopOfficeDS GetDSWareHouseTransferOutByTransferID(string warehouseID, string transferID)
        {
            // Merge copies the rows of the master and detail tables, which may be cached, into a
            // new dataset, so the caller edits copies rather than the tables held in the cache.
            EShopOfficeDS myDataset = new EShopOfficeDS();
            //fill master (WareHouseTransferOut) dataset
            myDataset.WareHouseTransferOut.Merge(GetDTWareHouseTransferOut(warehouseID, transferID));
            //fill detail (WareHouseTransferOutDetails) dataset
            myDataset.WareHouseTransferOutDetails.Merge(GetDTWareHouseTransferOutDetails(warehouseID, transferID));

            return myDataset;
        }

        /// <summary>
        /// GetDSEShopTransferInInfo
        /// </summary>
        public EShopOfficeDS GetDSEShopTransferInByTransferID(string eshopID, string transferID)
        {
            // Built like the warehouse version: a new dataset gets merged copies of the header and
            // detail rows for one e-shop and transfer, both read through the cached getters.
            EShopOfficeDS eshopTransferInDS = new EShopOfficeDS();
            //fill master (EShopTransferIn) dataset
            eshopTransferInDS.EShopTransferIn.Merge(GetDTEShopTransferIn(eshopID, transferID));
            //fill detail (EShopTransferInDetails) dataset
            eshopTransferInDS.EShopTransferInDetails.Merge(GetDTEShopTransferInDetails(eshopID, transferID));

            return eshopTransferInDS;
        }
        public EShopOfficeDS GetConShop()
        {
            // Reads the whole InventoryConsolidationShop table on each call, with no cache.
            EShopOfficeDS eshopTransferInDS = new EShopOfficeDS();
            EShopOfficeDSTableAdapters.InventoryConsolidationShopTableAdapter ad = new Tiger.EShop.Entity.EShopOfficeDSTableAdapters.InventoryConsolidationShopTableAdapter();
            ad.Fill(eshopTransferInDS.InventoryConsolidationShop);
 
         
            return eshopTransferInDS;
        }

        public EShopOfficeDS GetOrderReuestByShop(string shop, string sku, string txnt)
        {
            // Runs two uncached queries and merges them into one new dataset: order requests by
            // shop, SKU and transaction, and the EShopCon rows for the shop alone.
            EShopOfficeDS eshopTransferInDS = new EShopOfficeDS();
            EShopOfficeDSTableAdapters.EShopOrderReuestTableAdapter ad = new Tiger.EShop.Entity.EShopOfficeDSTableAdapters.EShopOrderReuestTableAdapter();
            EShopOfficeDS.EShopOrderReuestDataTable dt = new EShopOfficeDS.EShopOrderReuestDataTable();
            // The table created just above is replaced by the adapter's result. Only this returned
            // table is merged.
            dt = ad.GetData(shop, sku,txnt);

            EShopOfficeDSTableAdapters.EShopConTableAdapter al = new Tiger.EShop.Entity.EShopOfficeDSTableAdapters.EShopConTableAdapter();
            EShopOfficeDS.EShopConDataTable conshop = new EShopOfficeDS.EShopConDataTable();
            conshop = al.GetData(shop);


            eshopTransferInDS.EShopOrderReuest.Merge(dt);
            eshopTransferInDS.EShopCon.Merge(conshop);
            return eshopTransferInDS;
        }
        public void updateEshopConRequest(string shop, string txnt, string skun, int quty, string type)
        {
            EShopOfficeDSTableAdapters.EShopOrderReuestTableAdapter al = new Tiger.EShop.Entity.EShopOfficeDSTableAdapters.EShopOrderReuestTableAdapter();
            // The adapter takes its arguments in a different order from this method: type moves
            // ahead of skun, so callers keep this method's order and the call reorders them.
            al.updateEshopConRequest(shop, txnt, type, skun, quty);
        }

         public void ConStartWork(string shop)
        {
            EShopOfficeDSTableAdapters.EShopOrderReuestTableAdapter al = new Tiger.EShop.Entity.EShopOfficeDSTableAdapters.EShopOrderReuestTableAdapter();
            // Passes the shop straight to the adapter. No cache entry is removed.
            al.ConStartWork(shop);
        }

         public string GenNewTransferOut(string shop, string toshop)
        {
            EShopOfficeDSTableAdapters.EShopTransferOutTableAdapter ad = new Tiger.EShop.Entity.EShopOfficeDSTableAdapters.EShopTransferOutTableAdapter();
            // Passes string.Empty as the third argument and turns the adapter's scalar result into
            // the returned transaction string.
            string txnt = ad.GetNewskotxnt(shop, toshop, string.Empty).ToString();
            return txnt;
        }
        public void InsertTransferOut(string shop, string txnt, string cart, string skun, int oqty, int iqty, decimal cost)
        {
            EShopOfficeDSTableAdapters.EShopTransferOutDetailsTableAdapter ad = new Tiger.EShop.Entity.EShopOfficeDSTableAdapters.EShopTransferOutDetailsTableAdapter();
            // Inserts one transfer-out detail row through the adapter. No cache is touched, so
            // cached transfer tables are not refreshed here.
            ad.InsertTransferOut(shop, txnt, cart, skun, oqty, iqty, cost);
        }

        /// <summary>
        /// GetDSRecentTransfers
        /// </summary>
        public EShopOfficeDS GetDSRecentTransfers(string warehouseID, string eshopID)
        {
            // Both tables are filled with the same warehouse and e-shop pair, uncached, so each
            // call reflects the current database.
            EShopOfficeDS recentTransfersDS = new EShopOfficeDS();

            //fill eshop transfer in
            EShopOfficeDSTableAdapters.EShopTransferInTableAdapter eshopTransferInAdapter = new EShopOfficeDSTableAdapters.EShopTransferInTableAdapter();
            eshopTransferInAdapter.FillRecentTransfers(recentTransfersDS.EShopTransferIn, warehouseID, eshopID);

            //fill warehouse transfer out
            EShopOfficeDSTableAdapters.WareHouseTransferOutTableAdapter warehouseTransferOutAdapter = new EShopOfficeDSTableAdapters.WareHouseTransferOutTableAdapter();
            warehouseTransferOutAdapter.FillRecentTransfers(recentTransfersDS.WareHouseTransferOut, warehouseID, eshopID);

            return recentTransfersDS;

        }

        /// <summary>
        /// GetDTProductLocation
        /// </summary>
        public EShopOfficeDS.ProductLocationDataTable GetDTProductLocation(string shopID, string transferID)
        {
            // Created only to be replaced by the adapter's result. Product locations are read
            // uncached on every call.
            EShopOfficeDS.ProductLocationDataTable productLocationDT = new EShopOfficeDS.ProductLocationDataTable();
            EShopOfficeDSTableAdapters.ProductLocationTableAdapter adapter = new Tiger.EShop.Entity.EShopOfficeDSTableAdapters.ProductLocationTableAdapter();
            productLocationDT = adapter.GetDataByTransferID(shopID, transferID);
            return productLocationDT;
        }
        /// <summary>
        /// UpdateWareHouseTransferOut
        /// </summary>
        public void UpdateWareHouseTransferOut(EShopOfficeDS warehouseTransferOutDS)
        {
            // Changes are saved only when the dataset holds exactly one header row; with zero or
            // several, nothing is written and no cache is cleared.
            if (warehouseTransferOutDS.WareHouseTransferOut.Count == 1)
            {
                //update WareHouseTransferOutDetails
                EShopOfficeDSTableAdapters.WareHouseTransferOutDetailsTableAdapter transferOutDetailsAdapter
                    = new EShopOfficeDSTableAdapters.WareHouseTransferOutDetailsTableAdapter();
                // Detail rows are written before the header row.
                transferOutDetailsAdapter.Update(warehouseTransferOutDS.WareHouseTransferOutDetails);

                //update WareHouseTransferOut
                EShopOfficeDSTableAdapters.WareHouseTransferOutTableAdapter transferOutAdapter
                    = new EShopOfficeDSTableAdapters.WareHouseTransferOutTableAdapter();
                transferOutAdapter.Update(warehouseTransferOutDS.WareHouseTransferOut);

                // The key values come from the single header row after both writes, and the
                // refresh clears the cached header and details for that pair.
                string warehouseID = warehouseTransferOutDS.WareHouseTransferOut[0].WareHouseID;
                string transferID = warehouseTransferOutDS.WareHouseTransferOut[0].TransferID;

                RefreshWareHouseTransferOut(warehouseID, transferID);
            }
        }
        /// <summary>
        /// UpdateEShopTransferIn
        /// </summary>
        public void UpdateEShopTransferIn(EShopOfficeDS eshopTransferInDS)
        {
            // Same exactly-one-header rule as the warehouse update. Here too the details are saved
            // before the header.
            if (eshopTransferInDS.EShopTransferIn.Count == 1)
            {
                //update EShopTransferIn
                EShopOfficeDSTableAdapters.EShopTransferInTableAdapter transferInAdapter
                    = new EShopOfficeDSTableAdapters.EShopTransferInTableAdapter();

                //update EShopTransferInDetails
                EShopOfficeDSTableAdapters.EShopTransferInDetailsTableAdapter transferInDetailsAdapter
                    = new EShopOfficeDSTableAdapters.EShopTransferInDetailsTableAdapter();
                transferInDetailsAdapter.Update(eshopTransferInDS.EShopTransferInDetails);
                transferInAdapter.Update(eshopTransferInDS.EShopTransferIn);

                string eshopID = eshopTransferInDS.EShopTransferIn[0].EShopID;
                string transferID = eshopTransferInDS.EShopTransferIn[0].TransferID;

                // Clears both the header and detail cache entries for this e-shop and transfer, so
                // the next GetDSEShopTransferInByTransferID reads fresh rows.
                RefreshEShopTransferIn(eshopID, transferID);
            }
        }
        /// <summary>
        /// UpdateEShopOrderPicking
        /// </summary>
        public void UpdateEShopOrderPicking(EShopOfficeDS eshopOrderPickingLogDS)
        {
            // Handles up to three independent sections of one dataset: picking log rows,
            // transfer-in rows and a single warehouse transfer-out. Each section runs only when
            // its table has rows, so a dataset holding only one kind is handled normally.
            if (eshopOrderPickingLogDS.EShopOrderPickingLog.Count > 0)
            {
                //update EShopOrderPickingLog
                EShopOfficeDSTableAdapters.EShopOrderPickingLogTableAdapter orderPickingLogAdapter
                    = new EShopOfficeDSTableAdapters.EShopOrderPickingLogTableAdapter();
                orderPickingLogAdapter.Update(eshopOrderPickingLogDS.EShopOrderPickingLog);

                // Only the first row's OrderID is refreshed. Log rows for other orders in the same
                // batch keep their cached entries.
                string orderID = eshopOrderPickingLogDS.EShopOrderPickingLog[0].OrderID;
                RefreshEShopOrderPickingLog(orderID);
                // Clears the cached all-status table, then the per-product key for each log row. A
                // product listed twice is simply removed twice.
                RefreshOrderPickingStatus();
                foreach (EShopOfficeDS.EShopOrderPickingLogRow pickingLogRow in eshopOrderPickingLogDS.EShopOrderPickingLog)
                {
                    RefreshOrderPickingStatus(pickingLogRow.ProductID);
                }
            }
            // Unlike UpdateEShopTransferIn, this runs for one or more header rows, writes the
            // header before the details, and refreshes only the first header's e-shop and
            // transfer.
            if (eshopOrderPickingLogDS.EShopTransferIn.Count > 0)
            {
                //update EShopTransferIn
                EShopOfficeDSTableAdapters.EShopTransferInTableAdapter transferInAdapter
                    = new EShopOfficeDSTableAdapters.EShopTransferInTableAdapter();

                //update EShopTransferInDetails
                EShopOfficeDSTableAdapters.EShopTransferInDetailsTableAdapter transferInDetailsAdapter
                    = new EShopOfficeDSTableAdapters.EShopTransferInDetailsTableAdapter();

                transferInAdapter.Update(eshopOrderPickingLogDS.EShopTransferIn);
                transferInDetailsAdapter.Update(eshopOrderPickingLogDS.EShopTransferInDetails);

                string eshopID = eshopOrderPickingLogDS.EShopTransferIn[0].EShopID;
                string transferID = eshopOrderPickingLogDS.EShopTransferIn[0].TransferID;
                RefreshEShopTransferIn(eshopID, transferID);
            }

            // This section keeps the exactly-one-header rule, and the details are written before
            // the header as in UpdateWareHouseTransferOut.
            if (eshopOrderPickingLogDS.WareHouseTransferOut.Count == 1)
            {
                //update WareHouseTransferOutDetails
                EShopOfficeDSTableAdapters.WareHouseTransferOutDetailsTableAdapter transferOutDetailsAdapter
                    = new EShopOfficeDSTableAdapters.WareHouseTransferOutDetailsTableAdapter();
                transferOutDetailsAdapter.Update(eshopOrderPickingLogDS.WareHouseTransferOutDetails);

                //update WareHouseTransferOut
                EShopOfficeDSTableAdapters.WareHouseTransferOutTableAdapter transferOutAdapter
                    = new EShopOfficeDSTableAdapters.WareHouseTransferOutTableAdapter();
                transferOutAdapter.Update(eshopOrderPickingLogDS.WareHouseTransferOut);

                string warehouseID = eshopOrderPickingLogDS.WareHouseTransferOut[0].WareHouseID;
                string transferID = eshopOrderPickingLogDS.WareHouseTransferOut[0].TransferID;

                RefreshWareHouseTransferOut(warehouseID, transferID);
            }
        }
        /// <summary>
        /// GetDTWareHouseTransferOut
        /// </summary>
        public EShopOfficeDS.WareHouseTransferOutDataTable GetDTWareHouseTransferOut(string warehouseID, string transferID)
        {
            // Example key: ClassKey + ".GetDTWareHouseTransferOut__W1__T100" for warehouse W1 and
            // transfer T100. The warehouse ID is used as passed, with no remapping, and
            // RefreshWareHouseTransferOut builds key1 the same way.
            string key = ClassKey + ".GetDTWareHouseTransferOut__" + warehouseID + "__" + transferID;

            EShopOfficeDS.WareHouseTransferOutDataTable wareHouseTransferOutDT
                = (EShopOfficeDS.WareHouseTransferOutDataTable)LoadObjFromCache(key);

            // A null from the cache counts as a miss. An empty result table is still an object, so
            // empty results are cached too.
            if (wareHouseTransferOutDT == null)
            {
                EShopOfficeDSTableAdapters.WareHouseTransferOutTableAdapter wareHouseTransferOutAdapter =
                    new EShopOfficeDSTableAdapters.WareHouseTransferOutTableAdapter();

                wareHouseTransferOutDT =
                    wareHouseTransferOutAdapter.GetDataByWareHouseIDAndTransferID(warehouseID, transferID);

                SaveObjToCache(key, wareHouseTransferOutDT);
            }
            return wareHouseTransferOutDT;
        }
        /// <summary>
        /// GetDTWareHouseTransferOutDetails
        /// </summary>
        public EShopOfficeDS.WareHouseTransferOutDetailsDataTable GetDTWareHouseTransferOutDetails(string warehouseID, string transferID)
        {
            // Transfer IDs starting with A199 or Q199, in any case, replace the warehouse ID
            // before both the key and the query. Example: warehouse "W1" and transfer "a199x" give
            // the key suffix "__CA199__a199x". A transfer ID shorter than four characters makes
            // Substring throw.
            if (transferID.Substring(0, 4).ToUpper() == "A199")
                warehouseID = "CA199";
            if (transferID.Substring(0, 4).ToUpper() == "Q199")
                warehouseID = "TQ199";
            // The key uses the remapped warehouse ID, so RefreshWareHouseTransferOut must repeat
            // the same remapping to hit this entry.
            string key = ClassKey + ".GetDTWareHouseTransferOutDetails__" + warehouseID + "__" + transferID;

            EShopOfficeDS.WareHouseTransferOutDetailsDataTable wareHouseTransferOutDetailsDT
                = (EShopOfficeDS.WareHouseTransferOutDetailsDataTable)LoadObjFromCache(key);

            if (wareHouseTransferOutDetailsDT == null)
            {
                EShopOfficeDSTableAdapters.WareHouseTransferOutDetailsTableAdapter wareHouseTransferOutDetailsAdapter =
                    new EShopOfficeDSTableAdapters.WareHouseTransferOutDetailsTableAdapter();

                wareHouseTransferOutDetailsDT =
                    wareHouseTransferOutDetailsAdapter.GetDataByWareHouseIDAndTransferID(warehouseID, transferID);

                SaveObjToCache(key, wareHouseTransferOutDetailsDT);
            }
            return wareHouseTransferOutDetailsDT;
        }
        /// <summary>
        /// RefreshWareHouseTransferOut
        /// </summary>
        public void RefreshWareHouseTransferOut(string warehouseID, string transferID)
        {
            // key1 is built before the remapping, matching GetDTWareHouseTransferOut, which never
            // remaps. key2 is built after it, matching the details getter.
            string key1 = ClassKey + ".GetDTWareHouseTransferOut__" + warehouseID + "__" + transferID;
            // StartsWith matches the Substring test for IDs of four or more characters. For
            // shorter IDs it returns false instead of throwing.
            if (transferID.ToUpper().StartsWith("A199"))
                warehouseID = "CA199";
            if (transferID.ToUpper().StartsWith("Q199"))
                warehouseID = "TQ199";
            string key2 = ClassKey + ".GetDTWareHouseTransferOutDetails__" + warehouseID + "__" + transferID;

            RemoveObjFromCache(key1);
            RemoveObjFromCache(key2);
        }
        /// <summary>
        /// GetDTEShopTransferIn
        /// </summary>
        public EShopOfficeDS.EShopTransferInDataTable GetDTEShopTransferIn(string eshopID, string transferID)
        {
            // Example key: ClassKey + ".GetDTEShopTransferIn__S5__T9". RefreshEShopTransferIn
            // removes exactly this string.
            string key = ClassKey + ".GetDTEShopTransferIn__" + eshopID + "__" + transferID;

            EShopOfficeDS.EShopTransferInDataTable eshopTransferInDT
                = (EShopOfficeDS.EShopTransferInDataTable)LoadObjFromCache(key);

            if (eshopTransferInDT == null)
            {
                EShopOfficeDSTableAdapters.EShopTransferInTableAdapter eshopTransferInAdapter =
                    new EShopOfficeDSTableAdapters.EShopTransferInTableAdapter();

                eshopTransferInDT = eshopTransferInAdapter.GetDataByEShopIDAndTransferID(eshopID, transferID);

                SaveObjToCache(key, eshopTransferInDT);
            }
            return eshopTransferInDT;
        }
        /// <summary>
        /// GetDTEShopTransferInDetails
        /// </summary>
        public EShopOfficeDS.EShopTransferInDetailsDataTable GetDTEShopTransferInDetails(string eshopID, string transferID)
        {
            // No prefix remapping here, unlike the warehouse details, so the key and the query
            // both use the e-shop ID as passed.
            string key = ClassKey + ".GetDTEShopTransferInDetails__" + eshopID + "__" + transferID;

            EShopOfficeDS.EShopTransferInDetailsDataTable eshopTransferInDetailsDT
                = (EShopOfficeDS.EShopTransferInDetailsDataTable)LoadObjFromCache(key);

            if (eshopTransferInDetailsDT == null)
            {
                EShopOfficeDSTableAdapters.EShopTransferInDetailsTableAdapter eshopTransferInDetailsAdapter =
                    new EShopOfficeDSTableAdapters.EShopTransferInDetailsTableAdapter();

                eshopTransferInDetailsDT =
                    eshopTransferInDetailsAdapter.GetDataByEShopIDAndTransferID(eshopID, transferID);

                SaveObjToCache(key, eshopTransferInDetailsDT);
            }
            return eshopTransferInDetailsDT;
        }
        /// <summary>
        /// RefreshEShopTransferIn
        /// </summary>
        public void RefreshEShopTransferIn(string eshopID, string transferID)
        {
            // Both keys must stay identical to those in GetDTEShopTransferIn and
            // GetDTEShopTransferInDetails, or stale rows would keep being served.
            string key1 = ClassKey + ".GetDTEShopTransferIn__" + eshopID + "__" + transferID;
            string key2 = ClassKey + ".GetDTEShopTransferInDetails__" + eshopID + "__" + transferID;

            RemoveObjFromCache(key1);
            RemoveObjFromCache(key2);
        }
        /// <summary>
        /// GetDTConsolidateRequest
        /// </summary>
        public EShopOfficeDS.ConsolidateRequestDataTable GetDTConsolidateRequest(string transferID, string productID)
        {
            // Filters the cached full table for one transfer instead of querying by product.
            EShopOfficeDS.ConsolidateRequestRow[] consolidateRequestRows = null;
            EShopOfficeDS.ConsolidateRequestDataTable consolidateRequestDT = null;
            try
            {
                // A null productID becomes an empty string, and single quotes are doubled for the
                // filter syntax. Example: "O'K" gives the filter ProductID='O''K'.
                consolidateRequestRows =
                    (EShopOfficeDS.ConsolidateRequestRow[])GetDTConsolidateRequest(transferID).Select("ProductID='" + (productID ?? string.Empty).Replace("'", "''") + "'");
            }
            catch
            {
            }
            // Any exception from the lookup, the filter or the array cast was swallowed above, so
            // the result is then an empty table rather than an error.
            consolidateRequestDT = new EShopOfficeDS.ConsolidateRequestDataTable();
            if (consolidateRequestRows != null && consolidateRequestRows.Length > 0)
            {
                foreach (EShopOfficeDS.ConsolidateRequestRow consolidateRequestRow in consolidateRequestRows)
                {
                    // ImportRow copies each matched row into the new table, so changes the caller
                    // makes do not reach the cached table.
                    consolidateRequestDT.ImportRow(consolidateRequestRow);
                }
            }


            return consolidateRequestDT;
        }
        public EShopOfficeDS.ConsolidateRequestDataTable GetDTConsolidateRequest(string transferID)
        {
            // The key depends only on transferID. Every productID filter reuses this one cached
            // table.
            string key = ClassKey + ".GetDTConsolidateRequest__" + transferID;

            EShopOfficeDS.ConsolidateRequestDataTable consolidateRequestDT
                = (EShopOfficeDS.ConsolidateRequestDataTable)LoadObjFromCache(key);

            if (consolidateRequestDT == null)
            {
                EShopOfficeDSTableAdapters.ConsolidateRequestTableAdapter consolidateRequestAdapter =
                    new EShopOfficeDSTableAdapters.ConsolidateRequestTableAdapter();

                // The adapter method is called by its spelling, GetDataByTransaferID.
                consolidateRequestDT =
                    consolidateRequestAdapter.GetDataByTransaferID(transferID);

                SaveObjToCache(key, consolidateRequestDT);
            }
            return consolidateRequestDT;
        }
        /// <summary>
        /// GetDTLocationStatus
        /// </summary>
        public EShopOfficeDS.LocationStatusDataTable GetDTLocationStatus()
        {
            // A single fixed key with no arguments: every caller shares one cached copy of all
            // location status rows.
            string key = ClassKey + ".GetDTLocationStatus";

            EShopOfficeDS.LocationStatusDataTable productFeaturedDT
                = (EShopOfficeDS.LocationStatusDataTable)LoadObjFromCache(key);

            if (productFeaturedDT == null)
            {
                EShopOfficeDSTableAdapters.LocationStatusTableAdapter adapter =
                    new EShopOfficeDSTableAdapters.LocationStatusTableAdapter();

                productFeaturedDT = adapter.GetALLData();

                SaveObjToCache(key, productFeaturedDT);
            }
            return productFeaturedDT;
        }
        public EShopOfficeDS.LocationStatusDataTable GetOrderCancelLoaction()
        {
            // Unlike GetDTLocationStatus, this query runs uncached on every call.
            EShopOfficeDSTableAdapters.LocationStatusTableAdapter adapter =
                    new EShopOfficeDSTableAdapters.LocationStatusTableAdapter();

            EShopOfficeDS.LocationStatusDataTable productFeaturedDT = adapter.GetOrderCancelLoaction();
            return productFeaturedDT;
        }
        /// <summary>
        /// GetDTEShopOrderPickingLog
        /// </summary>
        public EShopOfficeDS.EShopOrderPickingLogDataTable GetDTEShopOrderPickingLog(string orderID)
        {
            // The entry is removed by RefreshEShopOrderPickingLog, which UpdateEShopOrderPicking
            // calls with the first log row's OrderID.
            string key = ClassKey + ".GetDTEShopOrderPickingLog__" + orderID;

            EShopOfficeDS.EShopOrderPickingLogDataTable orderPickingLogDT
                = (EShopOfficeDS.EShopOrderPickingLogDataTable)LoadObjFromCache(key);

            if (orderPickingLogDT == null)
            {
                EShopOfficeDSTableAdapters.EShopOrderPickingLogTableAdapter orderPickingLogAdapter =
                    new EShopOfficeDSTableAdapters.EShopOrderPickingLogTableAdapter();

                orderPickingLogDT =
                    orderPickingLogAdapter.GetDataByOrderID(orderID);

                SaveObjToCache(key, orderPickingLogDT);
            }
            return orderPickingLogDT;
        }
        /// <summary>
        /// get transfer shop
        /// </summary>
        public EShopOfficeDS.TransferShopDataTable GetTransferShop(string style, string color, string size)
        {
            // Example key: ClassKey + ".GetInventoryBySku__S1__RED__M" for style S1, colour RED
            // and size M. No method in this class removes this key.
            string key = ClassKey + ".GetInventoryBySku__" + style + "__" + color + "__" + size;

            EShopOfficeDS.TransferShopDataTable inventory = (EShopOfficeDS.TransferShopDataTable)LoadObjFromCache(key);
            if (inventory == null)
            {
                EShopOfficeDSTableAdapters.TransferShopTableAdapter adapter = new EShopOfficeDSTableAdapters.TransferShopTableAdapter();
                inventory = adapter.GetData(style, color, size);

                SaveObjToCache(key, inventory);
            }
            return inventory;

        }
        /// <summary>
        /// return scan order
        /// </summary>
        public EShopOfficeDS.EShopOrderPickingLogDataTable GetDTEShopOrderPickingLog(string transferFromShopID, string transferID)
        {

            // This overload queries by source shop and transfer and is uncached, unlike the
            // order-ID overload.
            EShopOfficeDSTableAdapters.EShopOrderPickingLogTableAdapter ad = new EShopOfficeDSTableAdapters.EShopOrderPickingLogTableAdapter();
            EShopOfficeDS.EShopOrderPickingLogDataTable dt = ad.GetDataByTransfer(transferFromShopID, transferID);
            return dt;

        }

        public void RefreshEShopOrderPickingLog(string orderID)
        {
            // Must match the key built in GetDTEShopOrderPickingLog(orderID).
            string key = ClassKey + ".GetDTEShopOrderPickingLog__" + orderID;
            RemoveObjFromCache(key);
        }
        /// <summary>
        /// GetDTOrderPickingStatus
        /// </summary>
        public EShopOfficeDS.OrderPickingStatusDataTable GetDTOrderPickingStatus(string productID)
        {
            // Uncached. The productID is passed to the adapter's GetDataByLocation query as given.
            EShopOfficeDSTableAdapters.OrderPickingStatusTableAdapter orderPickingStatusTA =
                new EShopOfficeDSTableAdapters.OrderPickingStatusTableAdapter();

            EShopOfficeDS.OrderPickingStatusDataTable orderPickingStatusDT =
                orderPickingStatusTA.GetDataByLocation(productID);

            // Falls back when the first query gives null, no rows, or no row still needing picking
            // (RequestQty greater than PickedQty). Example: P1 returns only rows with RequestQty
            // equal to PickedQty; GetMergeCode(P1) finds one mapping to P2, so the rows for P2 are
            // returned instead.
            if (orderPickingStatusDT == null || orderPickingStatusDT.Rows.Count == 0
                || orderPickingStatusDT.Select("RequestQty>PickedQty").Length == 0)
            {
                string merge509ID = GetMergeCode(productID);
                // When no different merge code exists, the first, possibly empty, result is
                // returned unchanged.
                if (merge509ID != productID)
                {
                    orderPickingStatusDT = orderPickingStatusTA.GetDataByProductID(merge509ID);
                }
            }
            return orderPickingStatusDT;
        }
        private string GetMergeCode(string productID)
        {
            // Goes through Instance, which is this same singleton, so the lookup uses the cached
            // GetDTMergeCode.
            EShopOfficeDS.MergeCodeDataTable mergeCodeDT = PocketEShopOfficeManager.Instance.GetDTMergeCode(productID);
            // Only a single mapping row counts. Zero or several rows return the input ID, so the
            // caller skips the fallback query.
            if (mergeCodeDT.Count == 1)
            {
                return mergeCodeDT[0].NewProductID;
            }
            else
            {
                return productID;
            }
        }
        /// <summary>
        /// GetDTOrderPickingStatus
        /// </summary>
        public EShopOfficeDS.OrderPickingStatusDataTable GetDTOrderPickingStatus1(string locationID)
        {
            EShopOfficeDSTableAdapters.OrderPickingStatusTableAdapter orderPickingStatusTA =
                new EShopOfficeDSTableAdapters.OrderPickingStatusTableAdapter();

            // Uncached query by location ID.
            EShopOfficeDS.OrderPickingStatusDataTable orderPickingStatusDT =
                orderPickingStatusTA.GetDataByLocationID(locationID);

            return orderPickingStatusDT;
        }
        /// <summary>
        /// GetDTOrderPickingStatus
        /// </summary>
        public EShopOfficeDS.OrderPickingStatusDataTable GetDTOrderPickingStatusByCurrentRequest(string transferID)
        {
          
                // Uncached query for the status rows of the given transfer's current request.
                EShopOfficeDSTableAdapters.OrderPickingStatusTableAdapter orderPickingStatusTA =
                new EShopOfficeDSTableAdapters.OrderPickingStatusTableAdapter();

            EShopOfficeDS.OrderPickingStatusDataTable orderPickingStatusDT =
                orderPickingStatusTA.GetDataByCurrentRequest(transferID);

            return orderPickingStatusDT;
        }
        /// <summary>
        /// GetDTOrderPickingStatus
        /// </summary>
        public EShopOfficeDS.OrderPickingStatusDataTable GetDTOrderPickingStatus()
        {
            // The lock makes concurrent callers check and fill the cache one at a time, so a miss
            // loads the full table once while others wait. RefreshOrderPickingStatus removes this
            // key without taking the lock.
            lock (padlockOrderStatus)
            {

            string key = ClassKey + ".GetDTOrderPickingStatus";

            EShopOfficeDS.OrderPickingStatusDataTable orderPickingStatusDT
                = (EShopOfficeDS.OrderPickingStatusDataTable)LoadObjFromCache(key);

            if (orderPickingStatusDT == null)
            {
                EShopOfficeDSTableAdapters.OrderPickingStatusTableAdapter orderPickingStatusAdapter =
                    new EShopOfficeDSTableAdapters.OrderPickingStatusTableAdapter();

                orderPickingStatusDT = orderPickingStatusAdapter.GetAllData();

                // Unlike the other getters in this class, this save passes an extra true argument.
                SaveObjToCache(key, orderPickingStatusDT,true);
            }

            return orderPickingStatusDT;
                
            }
        }

        /// <summary>
        /// GetDTMergeCode
        /// </summary>
        public EShopOfficeDS.MergeCodeDataTable GetDTMergeCode(string productID)
        {
            // Cached per product ID. GetMergeCode relies on this cache.
            string key = ClassKey + ".GetDTMergeCode__" + productID;

            EShopOfficeDS.MergeCodeDataTable mergeCodeDT
                = (EShopOfficeDS.MergeCodeDataTable)LoadObjFromCache(key);

            if (mergeCodeDT == null)
            {
                EShopOfficeDSTableAdapters.MergeCodeTableAdapter mergeCodeAdapter =
                    new EShopOfficeDSTableAdapters.MergeCodeTableAdapter();

                mergeCodeDT = mergeCodeAdapter.GetMergecodeByProductID(productID);

                SaveObjToCache(key, mergeCodeDT);
            }

            return mergeCodeDT;
        }
        /// <summary>
        /// RefreshOrderPickingStatus
        /// </summary>
        public void RefreshOrderPickingStatus(string productID)
        {
            // Removes the entry stored under ".GetDTOrderPickingStatus__" plus the product ID.
            // UpdateEShopOrderPicking calls this once per picking log row.
            string key1 = ClassKey + ".GetDTOrderPickingStatus__" + productID;

            RemoveObjFromCache(key1);
        }
        /// <summary>
        /// RefreshOrderPickingStatus
        /// </summary>
        public void RefreshOrderPickingStatus()
        {
            // Removes the key used by the parameterless GetDTOrderPickingStatus, so its next call
            // reloads all rows under padlockOrderStatus.
            string key1 = ClassKey + ".GetDTOrderPickingStatus";

            RemoveObjFromCache(key1);
        }

        public int AddLockProduct(string productID, string holdReference,  int holdQty, DateTime orderTime)
        {
            int i= 0;
            Tiger.EShop.Entity.EShopOfficeDSTableAdapters.WareHouseHoldTableAdapter ad = new EShopOfficeDSTableAdapters.WareHouseHoldTableAdapter();

            try
            {
                // Always passes warehouse "CA199" and the value 1 ahead of the caller's values.
                // The scalar result is unboxed to int.
                i = (int)ad.LoadProduct("CA199", 1, holdReference, productID, holdQty, orderTime);
            }
            catch
            {
                // Any failure returns -1, including a database error or a null scalar that cannot
                // be unboxed, so callers cannot tell these cases apart.
                i = -1;
            }
            return i;
        }
        /// <summary>
        /// Add Shop Picking ProductRemian
        /// </summary>
        public Guid AddRemain(string machineName, string transferFromShop, string transferID, string productID, int qty)
        {
            // The new GUID becomes the row's Sequence and is the handle the caller later passes to
            // DeleteRemain.
            Guid remainGuid= Guid.NewGuid(); 
            EShopOfficeDS.PickingDumpDataTable dt = new EShopOfficeDS.PickingDumpDataTable();
            EShopOfficeDS.PickingDumpRow dr = dt.NewPickingDumpRow();
            dr.MachineName = machineName;
            dr.TransferFromShop = transferFromShop;
            dr.TransferID = transferID;
            dr.ProductID = productID;
            dr.Sequence = remainGuid;
            dr.Qty = qty;
            // ScanTime is taken from the local clock of the process making the call.
            dr.ScanTime = DateTime.Now;
            dt.AddPickingDumpRow(dr);

            EShopOfficeDSTableAdapters.PickingDumpTableAdapter ad = new EShopOfficeDSTableAdapters.PickingDumpTableAdapter();

            // The row is added to a detached table so the adapter inserts it. If no row is
            // affected, Guid.Empty is returned to signal failure.
            if (ad.Update(dr)<=0)
            {
                remainGuid = Guid.Empty;
            }
            return remainGuid;
        }
        /// <summary>
        /// DeleteRemain
        /// </summary>
        public int DeleteRemain(Guid  remainGuid)
        {
            EShopOfficeDSTableAdapters.PickingDumpTableAdapter ad = new EShopOfficeDSTableAdapters.PickingDumpTableAdapter();

            // Returns the adapter's result, which the caller can check to see whether the dump row
            // was removed.
            return ad.DeleteRemain(remainGuid);
        }

        public EShopOfficeDS.PickingDumpDataTable GetDTRemain(string transferID)
        {
            EShopOfficeDSTableAdapters.PickingDumpTableAdapter ad = new EShopOfficeDSTableAdapters.PickingDumpTableAdapter();

            // Uncached, so rows just added by AddRemain or removed by DeleteRemain show up at
            // once.
            return ad.GetDataByTransferID(transferID);
        }
        public void DeletePick(string orderID, string productID, string transferID)
        {
            EShopOfficeDSTableAdapters.OrderPickingStatusTableAdapter ad = new EShopOfficeDSTableAdapters.OrderPickingStatusTableAdapter();
            // Removes the pick through the adapter only. No cached picking-status or picking-log
            // entry is cleared here.
            ad.DeletePick(orderID, productID, transferID);
        }

    }
}
