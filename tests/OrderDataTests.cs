using System;
using System.Linq;
using Tiger.EShop.Entity;
using Tiger.EShop.Entity.FittingRoomDSTableAdapters;
using Tiger.EShop.Entity.InventoryDSTableAdapters;
using Tiger.EShop.Entity.OrderDSTableAdapters;
using Tiger.EShop.Entity.PromotionDSTableAdapters;
using Xunit;

using static Tiger.EShop.Tests.TestDb;

namespace Tiger.EShop.Tests
{
    /// <summary>The query rules of OrderDS, PromotionDS, InventoryDS and FittingRoomDS on MariaDB (loaded by setup-db.sh).</summary>
    public class OrderDataTests
    {
        /// <summary>
        /// A fresh GUID suffix keeps each run's rows apart from rows left in the shared database.
        /// The result is the prefix plus 12 hex characters.
        /// </summary>
        private static string NewID(string prefix)
        {
            return prefix + Guid.NewGuid().ToString("N").Substring(0, 12);
        }


        [Fact]
        public void SystemInventory_SumsLocations_AndControllingTakesOffTheKeptQuantity()
        {
            string sku = NewID("S");
            // These rows sum per market. CN gives OnHand 10 + 5 = 15 and Reserved 2 + 1 = 3. HK
            // keeps its single row of 3 and 0.
            Sql("INSERT INTO TigerSystemInventory (SKU, MarketID, Location, OnHand, Reserved) VALUES (@p0, 'CN', 'A', 10, 2), (@p0, 'CN', 'B', 5, 1), (@p0, 'HK', 'A', 3, 0)", sku);
            InventoryDS.KeepInventoryDataTable keep = new InventoryDS.KeepInventoryDataTable();
            // Both kept types hold 4 for the same SKU. GetControlling takes off their sum, 8, as
            // the later asserts show.
            foreach (int type in new[] { 1, 2 })
            {
                InventoryDS.KeepInventoryRow row = keep.NewKeepInventoryRow();
                row.Sku = sku; row.Type = type; row.Value = 4;
                keep.AddKeepInventoryRow(row);
            }
            KeepInventoryTableAdapter keepAdapter = new KeepInventoryTableAdapter();
            // Update returns the number of rows written, here the two inserts.
            Assert.Equal(2, keepAdapter.Update(keep));
            Assert.Equal(4, keepAdapter.GetDataBySkuType(sku, 2)[0].Value);

            InventoryDS.TigerSystemInventoryRow cn = new TigerSystemInventoryTableAdapter().GetData().Single(r => r.SKU == sku && r.MarketID == "CN");
            // Available is OnHand minus Reserved, so 15 - 3 = 12.
            Assert.Equal(new[] { 15, 3, 12 }, new[] { cn.OnHand, cn.Reserved, cn.Available });

            InventoryDS.TigerSystemInventoryDataTable controlling = new TigerSystemInventoryTableAdapter().GetControlling(sku);
            // The result has one row per market, not per location.
            Assert.Equal(2, controlling.Count);
            Assert.Equal(4, controlling.Single(r => r.MarketID == "CN").Available);   // 12 - 8 kept
            Assert.Equal(0, controlling.Single(r => r.MarketID == "HK").Available);   // 3 - 8, not below 0
        }

        [Fact]
        public void ShopInventory_InTheCityWithStock_MostFirst()
        {
            string skun = NewID("K");
            // S3 has no stock and S4 is in city 22, so both drop out. S2 (5) comes before S1 (1).
            Sql("INSERT INTO ShopInventory (ShopID, ShopName, CityID, Skun, Qty) VALUES ('S1', 'one', 21, @p0, 1), ('S2', 'two', 21, @p0, 5), ('S3', 'three', 21, @p0, 0), ('S4', 'four', 22, @p0, 9)", skun);
            InventoryDS.ShopInventoryDataTable table = new InventoryDS.ShopInventoryDataTable();
            new ShopInventoryTableAdapter().Fill(table, 21, skun);
            Assert.Equal(new[] { "S2", "S1" }, table.Select(r => r.ShopID).ToArray());
        }

        [Fact]
        public void PromotionCode_IsFoundWithoutCase_AndCheckedForPasswordAndDates()
        {
            // This window is set around CURDATE so the code is current on any day. The second code
            // expired in 2000.
            string code = NewID("p"), old = NewID("o");
            Sql("INSERT INTO PromotionCodeLib (BrandID, MarketID, PromotionCode, Password, PromotionName, FromDate, ToDate, AvailableRegisterCount) VALUES " +
                "('GIO', 'CN', @p0, 'pw', 'spring', CURDATE() - INTERVAL 1 DAY, CURDATE() + INTERVAL 1 DAY, 5), ('GIO', 'CN', @p1, NULL, 'past', '2000-01-01', '2000-02-01', 5)", code, old);
            PromotionCodeLibTableAdapter adapter = new PromotionCodeLibTableAdapter();

            // A leading space and upper case still find the code, so the lookup trims and ignores
            // case.
            Assert.Equal("spring", adapter.GetDataByPromotionCode("GIO", "CN", " " + code.ToUpper())[0].PromotionName);
            Assert.Equal(0, adapter.GetDataByPromotionCode("GIO", "HK", code).Count);
            // The check answers 0 for a match and 1 for a wrong password. It answers 2 for an
            // unknown code and 3 for a code outside its dates. The result is compared as text.
            Assert.Equal("0", adapter.CheckPromotionCode("GIO", "CN", code, "pw").ToString());
            Assert.Equal("1", adapter.CheckPromotionCode("GIO", "CN", code, "bad").ToString());
            Assert.Equal("2", adapter.CheckPromotionCode("GIO", "CN", NewID("x"), "pw").ToString());
            Assert.Equal("3", adapter.CheckPromotionCode("GIO", "CN", old, null).ToString());
        }

        [Fact]
        public void SavedOrder_AfterGenOrder_WaitsForConfirmation_AndGetsAnAccountOnce()
        {
            string orderID = NewID("T"), wws = NewID("W");
            OrderDS ds = new OrderDS();
            OrderDS.OrderHeaderRow header = ds.OrderHeader.NewRow() as OrderDS.OrderHeaderRow;
            header.OrderID = orderID;
            header.UserEMail = "buyer@example.com";
            ds.OrderHeader.Rows.Add(header);
            Assert.Equal(1, new OrderHeaderTableAdapter().Update(ds.OrderHeader));
            foreach (string type in new[] { "G", "B" })
            {
                OrderDS.OrderDetailRow detail = ds.OrderDetail.NewOrderDetailRow();
                detail.OrderID = orderID; detail.ProductID = "P1"; detail.Type = type; detail.SaleOrReturn = "S"; detail.Qty = 1;
                ds.OrderDetail.Rows.Add(detail);
            }
            Assert.Equal(2, new OrderDetailTableAdapter().Update(ds.OrderDetail));
            // The typed relation links both detail rows to the header in memory.
            Assert.Equal(2, header.GetOrderDetailRows().Length);

            OrderHeaderTableAdapter adapter = new OrderHeaderTableAdapter();
            // The result has the form "account&password". The first call creates the account with
            // a 6-character password.
            string[] first = adapter.AfterGenOrder(orderID, wws, string.Empty).ToString().Split('&');
            Assert.Equal(wws, first[0]);
            Assert.Equal(6, first[1].Length);
            // A second call gives an empty password, so the account is made only once.
            Assert.Equal(wws + "&", adapter.AfterGenOrder(orderID, wws, "CN").ToString());
            // The password from the first call logs in.
            Assert.True(new Tiger.UIDLogin.LocalUserManager().CheckUser(wws, first[1]));
            // An unknown order gives an empty string.
            Assert.Equal("", adapter.AfterGenOrder(NewID("none"), wws, "").ToString());
        }

        [Fact]
        public void FittingOn_UpdateWritesAddsAndDeletes_ForTheCustomerAndMachine()
        {
            Guid customer = Guid.NewGuid(), machine = Guid.NewGuid();
            FittingOnTableAdapter adapter = new FittingOnTableAdapter();
            // The GUIDs are fresh, so this starts empty and the added rows become inserts.
            FittingRoomDS.FittingOnDataTable table = adapter.GetDataCustomerGuidAndMachineGuidAndMarket(customer, machine, "CN");
            foreach (string style in new[] { "A", "B" })
            {
                FittingRoomDS.FittingOnRow row = table.NewFittingOnRow();
                row.CustomerGuid = customer; row.MachineGuid = machine; row.Model = "1"; row.StyleID = style; row.ColorID = "01"; row.Place = 30; row.CreateDate = DateTime.Now;
                table.AddFittingOnRow(row);
            }
            adapter.Update(table);
            table = adapter.GetDataCustomerGuidAndMachineGuidAndMarket(customer, machine, "CN");
            Assert.Equal(2, ((FittingRoomDS.FittingOnRow[])table.Select("Place = '30'")).Length);

            // The key is customer, machine, model, style and colour. Delete only marks the row,
            // and Update sends the delete.
            table.FindByCustomerGuidMachineGuidModelStyleIDColorID(customer, machine, "1", "A", "01").Delete();
            adapter.Update(table);
            Assert.Equal("B", adapter.GetDataCustomerGuidAndMachineGuidAndMarket(customer, machine, "CN").Single().StyleID);
            // Rows of another customer are never returned.
            Assert.Equal(0, adapter.GetDataCustomerGuidAndMachineGuidAndMarket(Guid.NewGuid(), machine, "CN").Count);
        }
    }
}
