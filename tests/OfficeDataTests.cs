using System;
using System.Linq;
using Tiger.EShop.Entity;
using Tiger.EShop.Entity.EShopOfficeDSTableAdapters;
using Tiger.EShop.Entity.ReportDSTableAdapters;
using Xunit;

using static Tiger.EShop.Tests.TestDb;

namespace Tiger.EShop.Tests
{
    /// <summary>EShopOfficeDS (transfers, picking, consolidation) and ReportDS (reports by date range) queries.</summary>
    public class OfficeDataTests
    {
        /// <summary>
        /// Returns the prefix padded with GUID hex to exactly length characters, so Id("T", 16) is
        /// "T" plus 15 hex digits. Substring throws if the prefix is longer than length.
        /// </summary>
        private static string Id(string prefix, int length = 8)
        {
            return prefix + Guid.NewGuid().ToString("N").Substring(0, length - prefix.Length);
        }


        [Fact]
        public void RecentTransfers_ArePendingRecentOnesToTheEShop_UntilConfirmed()
        {
            // Of the four transfers out, only t1 is unconfirmed, recent and bound for es. Of the
            // three transfers in, only i1 qualifies.
            string wh = Id("W"), es = Id("E"), t1 = Id("T", 16);
            const string outSql = "INSERT INTO WareHouseTransferOut (WareHouseID, TransferID, ToShop, OutUpdate, ConfirmUpdate, OutDate) VALUES (@p0, @p1, @p2, 'Y', @p3, @p4)";
            Sql(outSql, wh, t1, es, "N", DateTime.Today);
            Sql(outSql, wh, Id("T", 16), es, "Y", DateTime.Today);              // confirmed
            // 40 days back falls outside what FillRecentTransfers counts as recent.
            Sql(outSql, wh, Id("T", 16), es, "N", DateTime.Today.AddDays(-40)); // old
            Sql(outSql, wh, Id("T", 16), Id("E"), "N", DateTime.Today);         // to another shop
            const string inSql = "INSERT INTO EShopTransferIn (EShopID, TransferID, FromShop, ConfirmUpdate, OutDate) VALUES (@p0, @p1, @p2, @p3, NOW())";
            string i1 = Id("I", 16);
            // A transfer from CA199 is listed as a transfer in, unlike the one sent from wh.
            Sql(inSql, es, i1, "CA199", "N");
            Sql(inSql, es, Id("I", 16), wh, "N");     // from the warehouse: listed as its transfer out
            Sql(inSql, es, Id("I", 16), "CA199", "Y"); // confirmed

            var ds = new EShopOfficeDS();
            new WareHouseTransferOutTableAdapter().FillRecentTransfers(ds.WareHouseTransferOut, wh, es);
            new EShopTransferInTableAdapter().FillRecentTransfers(ds.EShopTransferIn, wh, es);
            Assert.Equal(new[] { t1 }, ds.WareHouseTransferOut.Select(r => r.TransferID));
            Assert.Equal(new[] { i1 }, ds.EShopTransferIn.Select(r => r.TransferID));

            var adapter = new WareHouseTransferOutTableAdapter();
            var transfer = adapter.GetDataByWareHouseIDAndTransferID(wh, t1);
            // Confirming the header through the adapter takes t1 out of the recent list.
            transfer[0].ConfirmUpdate = "Y";
            transfer[0].ConfirmDate = DateTime.Today;
            adapter.Update(transfer);
            var details = new EShopOfficeDS.WareHouseTransferOutDetailsDataTable();
            var row = details.NewWareHouseTransferOutDetailsRow();
            row.WareHouseID = wh; row.TransferID = t1; row.Carton = ""; row.ProductID = "P1"; row.OutQty = 2; row.ConfirmQty = 2; row.Cost = 0m;
            details.AddWareHouseTransferOutDetailsRow(row);
            new WareHouseTransferOutDetailsTableAdapter().Update(details);

            var after = new EShopOfficeDS.WareHouseTransferOutDataTable();
            adapter.FillRecentTransfers(after, wh, es);
            Assert.Equal(0, after.Count);
            // The details row saved through its adapter reads back with its ConfirmQty of 2.
            Assert.Equal(2, new WareHouseTransferOutDetailsTableAdapter().GetDataByWareHouseIDAndTransferID(wh, t1)[0].ConfirmQty);
        }

        [Fact]
        public void PickingStatus_RequestFromOrdersPickedFromLog_OnLiveLocations()
        {
            // Order ids are 20 characters and the product id 15, which fits OrderDetail's
            // VARCHAR(30) and VARCHAR(20) columns.
            string p = Id("P", 15), a = Id("OA", 20), b = Id("OB", 20), c = Id("OC", 20), d = Id("OD", 20), t = Id("T", 16);
            string la = Id("L"), lb = Id("L"), lc = Id("L"), ld = Id("L");
            // The table is created only when absent, so the test also runs on a database that
            // lacks it.
            Sql("CREATE TABLE IF NOT EXISTS OrderDetail (OrderID VARCHAR(30), ProductID VARCHAR(20), Qty INT, SaleOrReturn VARCHAR(1))");
            // Order c sits at a location with status "X", and order d is a return ("R"). Neither
            // shows in the picking status of p.
            foreach (var o in new[] { Tuple.Create(a, la, 3, "S", ""), Tuple.Create(b, lb, 1, "S", ""), Tuple.Create(c, lc, 5, "S", "X"), Tuple.Create(d, ld, 1, "R", "") })
            {
                Sql("INSERT INTO OrderDetail SET OrderID = @p0, ProductID = @p1, Qty = @p2, SaleOrReturn = @p3", o.Item1, p, o.Item3, o.Item4);
                Sql("INSERT INTO LocationStatus (Location, OrderID, Status, CreateDate) VALUES (@p0, @p1, @p2, NOW())", o.Item2, o.Item1, o.Item5);
            }
            // Two log rows of 1 each for order a under t make 2 picked of the 3 requested.
            Sql("INSERT INTO EShopOrderPickingLog VALUES (@p0, 1, @p1, 1, 'W1', @p2, NOW()), (@p0, 2, @p1, 1, 'W1', @p2, NOW())", a, p, t);
            // Order b is the one named in t's consolidation request, which GetDataByCurrentRequest
            // reads.
            Sql("INSERT INTO ConsolidateRequest VALUES (@p0, @p1, @p2)", t, p, b);

            var adapter = new OrderPickingStatusTableAdapter();
            var status = adapter.GetDataByLocation(p);
            // Both sides are sorted because the query's row order is not fixed. Location la shows
            // 3 requested and 2 picked; lb shows 1 and 0.
            Assert.Equal(new[] { la + " 3 2", lb + " 1 0" }.OrderBy(s => s), status.Select(r => r.Location + " " + r.RequestQty + " " + r.PickedQty).OrderBy(s => s));
            Assert.Equal(new[] { a }, adapter.GetDataByLocationID(la).Select(r => r.OrderID));
            Assert.Equal(new[] { b }, adapter.GetDataByCurrentRequest(t).Select(r => r.OrderID));
            // Location lc, with status X, is left out of picking and listed as cancelled instead.
            Assert.Empty(adapter.GetDataByLocationID(lc));
            Assert.Equal(new[] { lc }, new LocationStatusTableAdapter().GetOrderCancelLoaction().Where(r => r.OrderID == c).Select(r => r.Location));

            // DeletePick removes both log rows of a under t (2 rows), so PickedQty falls back to
            // 0.
            Assert.Equal(2, adapter.DeletePick(a, p, t));
            Assert.Equal(0, adapter.GetDataByLocationID(la)[0].PickedQty);
        }

        [Fact]
        public void Consolidation_NumbersTransfersOutAndCountsConfirmations()
        {
            string shop = Id("C", 6), sku = Id("K", 12);
            var transfers = new EShopTransferOutTableAdapter();
            // Each id is 16 characters: characters 1 to 4 of the shop, then today as yyMMdd, then
            // a running number. Consecutive calls for the same shop differ by 1 in that number.
            string first = transfers.GetNewskotxnt(shop, "L01", "").ToString();
            string second = transfers.GetNewskotxnt(shop, "L02", "").ToString();
            Assert.Equal(16, first.Length);
            Assert.StartsWith(shop.Substring(1, 4) + DateTime.Now.ToString("yyMMdd"), first);
            Assert.Equal(long.Parse(first.Substring(10)) + 1, long.Parse(second.Substring(10)));

            Sql("INSERT INTO EShopOrderReuest (tsshop, tsskun, tsrequ, tsconf, tstxnt) VALUES (@p0, @p1, 5, 4, @p2)", shop, sku, first);
            var requests = new EShopOrderReuestTableAdapter();
            // ConStartWork sets tsconf to 0, so the two "A" updates add from zero: 2 + 1 = 3.
            requests.ConStartWork(shop);
            requests.updateEshopConRequest(shop, first, "A", sku, 2);
            requests.updateEshopConRequest(shop, first, "A", sku, 1);
            // Empty sku and txnt match every row of the shop.
            Assert.Equal(3, requests.GetData(shop, "", "")[0].tsconf);
            // Type "S" sets tsconf to the quantity instead of adding: 3 becomes 1.
            requests.updateEshopConRequest(shop, first, "S", sku, 1);
            Assert.Equal(1, requests.GetData(shop, sku, first)[0].tsconf);
        }

        [Fact]
        public void Reports_TotalSalesOverWholeDaysOfTheRange()
        {
            string style = Id("S"), reason = Id("R"), shop = Id("H");
            DateTime day = new DateTime(2026, 3, 10);
            const string sale = "INSERT INTO EShopSales (TranDate, OrderID, ProductID, StyleID, ColorID, GoodsType, CustomerType, SalesReason, Qty, Amount) VALUES (@p0, @p1, @p2, @p3, @p4, 'G', @p5, @p6, @p7, @p8)";
            Sql(sale, day.AddHours(9), Id("O"), style + "01", style, "01", 1, reason, 2, 100m);
            Sql(sale, day.AddDays(1).AddHours(23), Id("O"), style + "02", style, "02", 1, reason, 1, 60m);  // last day, late: in
            Sql(sale, day.AddDays(1).AddHours(10), Id("O"), style + "01", style, "01", 2, reason, 1, 50m);
            Sql(sale, day.AddDays(2), Id("O"), style + "01", style, "01", 1, reason, 7, 700m);              // after the range
            // The range ends on the day named by to, taken as a whole day. The 23:00 sale on that
            // day is counted, and midnight of the day after is not.
            DateTime to = day.AddDays(1);

            var byStyle = new EShopSalesTableAdapter().GetData(day, to, style, "", 0, "");
            // Rows are grouped by CustomerType. Type 1 gets 2 + 1 = 3 items for 100 + 60 = 160.00;
            // type 2 gets 1 item for 50.00.
            Assert.Equal(new[] { "1 3 160.00", "2 1 50.00" }, byStyle.Select(r => r["CustomerType"] + " " + r["Qty"] + " " + r["Amount"]));
            // Filtering on goods type G, customer type 2 and the reason leaves the single type-2
            // sale.
            Assert.Single(new EShopSalesTableAdapter().GetData(day, to, style, "G", 2, reason));
            var byColor = new EShopSalesByColorTableAdapter().GetData(day, to, style, "01", "", "1", "");
            // Colour 01 with customer type "1" leaves only the first sale: 2 items for 100.00.
            Assert.Equal(new[] { "2 100.00" }, byColor.Select(r => r["Qty"] + " " + r["Amount"]));
            var bySku = new EShopSalesBySkuTableAdapter().GetDataByTranDate(day, to).Where(r => (string)r["StyleID"] == style);
            // Style 01 totals 2 + 1 = 3 for 100 + 50 = 150.00. Style 02 totals 1 for 60.00.
            Assert.Equal(new[] { "3 150.00", "1 60.00" }, bySku.Select(r => r["Qty"] + " " + r["Amount"]));
            var byReason = new FactSalesReasonTableAdapter().GetDataByTranDate(day, to).Where(r => (string)r["SalesReason"] == reason);
            // One row per day, carrying the date without the time of day.
            Assert.Equal(new[] { day, to }, byReason.Select(r => (DateTime)r["TranDate"]));

            const string line = "INSERT INTO SalesTransactionDetails (TransactionDate, Shop, Crid, Invoice, Sequence, ProductID, Qty, SubTotal, Discount, SaleOrReturn) VALUES (@p0, @p1, '01', 1, @p2, 'P1', @p3, @p4, @p5, @p6)";
            Sql(line, day, shop, 1, 3, 300m, 30m, "S");
            Sql(line, day, shop, 2, 1, 100m, 10m, "R");
            var retail = new RetailSalesTableAdapter().GetDataByTranDate(day, day).Where(r => (string)r["Shop"] == shop).ToArray();
            // A sale of 3 less a return of 1 leaves 2. The amount is (300 - 30) - (100 - 10) =
            // 180.00, so discounts are taken off each line.
            Assert.Equal("2 180.00", retail.Single()["Qty"] + " " + retail.Single()["Amount"]);
        }
    }
}
