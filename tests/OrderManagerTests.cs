using System;
using System.Linq;
using Tiger.EShop.BusinessLogic;
using Tiger.EShop.Entity;
using Xunit;

using static Tiger.EShop.Tests.TestDb;

namespace Tiger.EShop.Tests
{
    /// <summary>The rules of OrderManager, ShoppingCartManager, ComparingCartManager and ExpressProviderManager on MariaDB (loaded by setup-db.sh).</summary>
    public class OrderManagerTests
    {
        private static string NewID(string prefix, int length)
        {
            return (prefix + Guid.NewGuid().ToString("N").ToUpper()).Substring(0, length);
        }


        /// <summary>A product (SKU = style of 11 + size of 4) with a price in CN and stock in the system inventory.</summary>
        private static string Product(decimal oriPrice, decimal curPrice, int onHand)
        {
            string style = NewID("T", 11);
            Sql("INSERT INTO Price (StyleID, MarketID, UserLevelID, OriPrice, CurPrice, Point) VALUES (@p0, 'CN', '', @p1, @p2, 0)", style, oriPrice, curPrice);
            Sql("INSERT INTO TigerSystemInventory (SKU, MarketID, Location, OnHand, Reserved) VALUES (@p0, 'CN', 'A', @p1, 0)", style + "0001", onHand);
            return style + "0001";
        }

        private static void CartLine(Guid machine, int sequence, string productID, string type, int qty)
        {
            Sql("INSERT INTO ShoppingCart (MachineGUID, MarketID, BrandID, Sequence, ProductID, Type, Qty, ShipTo, Cancel) VALUES (@p0, 'CN', 'GIO', @p1, @p2, @p3, @p4, 'ME', '')", machine, sequence, productID, type, qty);
        }

        // ---- OrderManager ----

        [Fact]
        public void NewOrder_TakesCartPrices_PromotionCodePrice_AndMemberDiscountOnUnpromotedGoods()
        {
            string plain = Product(200, 200, 5), promoted = Product(300, 300, 5), gift = Product(50, 50, 5);
            string code = NewID("PC", 10), promotionID = NewID("PR", 10);
            Sql("INSERT INTO PromotionCodeLib (BrandID, MarketID, PromotionCode, PromoteRef, FromDate, ToDate) VALUES ('GIO', 'CN', @p0, @p1, '2000-01-01', '2999-01-01')", code, promotionID);
            Sql("INSERT INTO PromotionDetail (BrandID, MarketID, PromotionID, ProductID, DiscountPrice) VALUES ('GIO', 'CN', @p0, @p1, 240)", promotionID, promoted.Substring(0, 11));
            Guid machine = Guid.NewGuid();
            CartLine(machine, 1, plain, "G", 2);
            CartLine(machine, 2, promoted, "G", 1);
            CartLine(machine, 3, gift, "P", 1);

            OrderDS order = OrderManager.Instance.GetDSNewOrderDetail(machine, Guid.Empty, 10, "CN", code, "GAL", false, "");
            string orderID = order.OrderHeader[0].OrderID;
            Assert.StartsWith("GIOCNORD", orderID);
            OrderDS.OrderDetailRow p = order.OrderDetail.First(r => r.ProductID == plain), q = order.OrderDetail.First(r => r.ProductID == promoted);
            Assert.Equal(180m, p.FinialPrice);
            Assert.Equal(360m, p.SubTotalAmount);
            Assert.Equal("Y", p.MemberDiscountEnable);
            Assert.Equal(240m, q.FinialPrice);
            Assert.Equal(promotionID, q.PromotionID);
            Assert.Equal("N", q.MemberDiscountEnable);
            Assert.Equal(0m, order.OrderDetail.First(r => r.ProductID == gift).SubTotalAmount);
            Assert.Equal(600m, order.Bill[0].BillTotalAmount);
            OrderDS wholeSale = OrderManager.Instance.GetDSWholeSaleOrderDetail(machine, Guid.Empty, 10, "CN", code, "GAL", false, "");
            Assert.Equal(270m, wholeSale.OrderDetail.First(r => r.ProductID == promoted).FinialPrice);   // no promotion code, discount on all goods
            Assert.Equal(630m, wholeSale.Bill[0].BillTotalAmount);

            // saved as a draft, then worked out again for the same order (another pay method, no discount)
            OrderManager.Instance.UpdateOrderInformation(order, "CN");
            OrderDS again = OrderManager.Instance.GetDSNewOrderDetail(machine, Guid.Empty, 0, "CN", code, "COD", false, orderID);
            OrderManager.Instance.UpdateOrderInformation(again, "CN");
            OrderDS saved = OrderManager.Instance.GetDSOrder(orderID, Guid.Empty, code);
            Assert.Equal(3, saved.OrderDetail.Count);
            Assert.Equal("COD", saved.Bill[0].PayMethodID);
            Assert.Equal(640m, saved.Bill[0].BillTotalAmount);
            OrderManager.Instance.GetDSNewOrderDetail(machine, Guid.Empty, 0, "CN", code, "COD", false, orderID);
            Assert.Equal(new Tiger.EShop.Entity.OrderDSTableAdapters.OrderDetailTableAdapter().GetDataByOrderID(orderID).Count, OrderManager.Instance.GetDSOrder(orderID, Guid.Empty, code).OrderDetail.Count);   // not saved: the order read is the database's
        }

        [Fact]
        public void ConfirmedOrder_TotalsCosts_LogsCodeAndCashBalance_CancelGivesTheCashBalanceBack()
        {
            string sku = Product(100, 100, 10);
            Guid machine = Guid.NewGuid(), customer = Guid.NewGuid();
            CartLine(machine, 1, sku, "G", 3);
            OrderDS order = OrderManager.Instance.GetDSNewOrderDetail(machine, Guid.Empty, 0, "CN", "", "GAL", false, "");
            string orderID = order.OrderHeader[0].OrderID;
            order.OrderHeader[0].CustomerGUID = customer;
            order.Bill[0].ShippingCost = 15;
            order.Bill[0].CouponAmount = 20;
            order.Bill[0].BoxCost = -50;   // cash balance used

            OrderManager.Instance.ConfirmNewOrder(order, "CN", machine, 0, "CODE-" + orderID, "GAL", false);
            OrderDS saved = OrderManager.Instance.GetDSOrder(orderID, customer, "");
            Assert.Equal("B", saved.OrderHeader[0].Status);
            Assert.Equal(245m, saved.Bill[0].BillTotalAmount);   // 300 + 15 - 50 - 20
            Assert.Single(PromotionManager.Instance.GetPromotionDS("x", customer, "CN").UsedPromotionCodeLog.Select("OrderID = '" + orderID + "'"));
            OrderDS cash = OrderManager.Instance.GetDSCashBalanceByCustomerID(customer);
            Assert.Equal(-50m, cash.CashBalanceDetail.Where(r => r.OrderID == orderID).Sum(r => r.TtlAmount));

            // cancelling gives the cash balance payment back
            OrderManager.Instance.UpdateOrderStatus("GIO", "CN", orderID, "X");
            Assert.Equal("N", OrderManager.Instance.GetDSCashBalanceByCustomerID(customer).CashBalanceHead.First(r => r.NewOrderID == orderID).Status);
        }

        [Fact]
        public void Emoney_IsUsedOnceAndOnlyWithinTheOrderAmount_SizeSwapKeepsPrice()
        {
            string sku = Product(100, 100, 10), otherSize = sku.Substring(0, 11) + "0002";
            Sql("INSERT INTO TigerSystemInventory (SKU, MarketID, Location, OnHand, Reserved) VALUES (@p0, 'CN', 'A', 10, 0)", otherSize);
            Guid machine = Guid.NewGuid();
            CartLine(machine, 1, sku, "G", 2);
            OrderDS order = OrderManager.Instance.GetDSNewOrderDetail(machine, Guid.Empty, 0, "CN", "", "GAL", false, "");
            string orderID = order.OrderHeader[0].OrderID;
            OrderManager.Instance.ConfirmNewOrder(order, "CN", machine, 0, "", "GAL", false);

            Assert.False(OrderManager.Instance.UseEmoney(orderID, 500));
            Assert.True(OrderManager.Instance.UseEmoney(orderID, 30));
            Assert.False(OrderManager.Instance.UseEmoney(orderID, 30));
            Assert.Equal(170m, OrderManager.Instance.GetDTBillWithOutMergeOrder(orderID)[0].BillTotalAmount);

            Assert.Equal(1, OrderManager.Instance.UpdateOrderDetail("GIO", "CN", Guid.Empty, "", orderID, sku, otherSize));
            OrderDS.OrderDetailRow line = OrderManager.Instance.GetDSOrder(orderID, Guid.Empty, "").OrderDetail.Single();
            Assert.Equal(otherSize, line.ProductID);
            Assert.Equal(200m, line.SubTotalAmount);
        }

        [Fact]
        public void TigerPosOrderID_IsNewEachTime_AndFoundAgainByItsDeal()
        {
            string first = OrderManager.Instance.GenNewTigerPosOrderID(), second = OrderManager.Instance.GenNewTigerPosOrderID();
            Assert.StartsWith("GIOCNTPS", first);
            Assert.NotEqual(first, second);
            Assert.Single(OrderManager.Instance.GetDTOrderHeader(first));
            string deal = NewID("D", 20);
            Assert.Equal("", OrderManager.Instance.GetGenedOrderID("TIGERPOS", deal));
            OrderManager.Instance.SaveOrderPropertye(second, "CFROM", "TIGERPOS");
            OrderManager.Instance.SaveOrderPropertye(second, "CREFE", deal);
            Assert.Equal(second, OrderManager.Instance.GetGenedOrderID("TIGERPOS", deal));
            Assert.Equal("", OrderManager.Instance.GetGenedOrderID("JD", deal));
        }

        // ---- ShoppingCartManager ----

        [Fact]
        public void Cart_MergesTheSameProduct_KeepsTogetherItemsApart_AndDropsEmptyOrCancelledLines()
        {
            string sku = Product(100, 80, 10), other = Product(60, 60, 10);
            Guid machine = Guid.NewGuid();
            ShoppingCartManager.Instance.AddItem(1, sku, "G", 1, machine, "CN", false, Guid.Empty, "", true);
            ShoppingCartManager.Instance.AddItem(2, sku, "G", 2, machine, "CN", false, Guid.Empty, "", true);
            ShoppingCartManager.Instance.AddTogetherItem(3, sku, "STYLEX", "G", 1, machine, "CN", false, Guid.Empty, "", true);
            ShoppingCartDS ds = ShoppingCartManager.Instance.GetDSByBrowsingMachineGUID(machine, "CN", false, Guid.Empty, "", true);
            Assert.Equal(2, ds.ShoppingCart.Count);
            ShoppingCartDS.ShoppingCartRow merged = ds.ShoppingCart.First(r => r.PromationID == "");
            Assert.Equal(3, merged.Qty);
            Assert.Equal(100m, merged.OriginPrice);
            Assert.Equal(240m, merged.SubTotalAmount);

            // a second line of the same product merges on saving; a line set to 0 and a cancelled one go
            ShoppingCartDS.ShoppingCartRow row = ds.ShoppingCart.NewShoppingCartRow();
            row.MachineGUID = machine; row.MarketID = "CN"; row.BrandID = "GIO"; row.Sequence = 9; row.ProductID = sku; row.Type = "G"; row.Qty = 2; row.ShipTo = "ME"; row.PromationID = "";
            ds.ShoppingCart.AddShoppingCartRow(row);
            ds.ShoppingCart.First(r => r.PromationID != "").Qty = 0;
            ShoppingCartManager.Instance.AddItem(4, other, "G", 1, machine, "CN", false, Guid.Empty, "", true);
            ShoppingCartManager.Instance.UpdateShoppingCart(ds, machine, "CN");
            ds = ShoppingCartManager.Instance.GetDSByBrowsingMachineGUID(machine, "CN", false, Guid.Empty, "", true);
            Assert.Equal(2, ds.ShoppingCart.Count);
            Assert.Equal(5, ds.ShoppingCart.Single(r => r.ProductID == sku).Qty);

            ds.ShoppingCart.First(r => r.ProductID == other).Cancel = "X";
            ShoppingCartManager.Instance.UpdateShoppingCart(ds, machine, "CN");
            Assert.Single(ShoppingCartManager.Instance.GetDSByBrowsingMachineGUID(machine, "CN", false, Guid.Empty, "", true).ShoppingCart);
            ShoppingCartManager.Instance.RemoveAll(machine, "CN");
            Assert.Empty(ShoppingCartManager.Instance.GetDSByBrowsingMachineGUID(machine, "CN", false, Guid.Empty, "", true).ShoppingCart);
        }

        // ---- ComparingCartManager ----

        [Fact]
        public void ComparingCart_AddsAStyleColorOnce_AndRemovesCancelledOnes()
        {
            Guid machine = Guid.NewGuid();
            ComparingCartManager.Instance.AddToComparingCart("CN", machine, "S1", "C1");
            ComparingCartManager.Instance.AddToComparingCart("CN", machine, "S1", "C1");
            ComparingCartManager.Instance.AddToComparingCart("CN", machine, "S2", "C1");
            ComparingCartManager.Instance.Refresh("CN", machine);
            ComparingCartDS ds = ComparingCartManager.Instance.GetDSByMarketIDMachineGUID("CN", machine);
            Assert.Equal(2, ds.ComparingCart.Count);
            ds.ComparingCart.FindByMachineGUIDStyleIDColorID(machine, "S1", "C1").Cancel = "X";
            ComparingCartManager.Instance.UpdateComparingCart(ds, "CN", machine);
            Assert.Equal("S2", ComparingCartManager.Instance.GetDSByMarketIDMachineGUID("CN", machine).ComparingCart.Single().StyleID);
        }

        // ---- ExpressProviderManager ----

        [Fact]
        public void FreeShippingAmount_IsTheLowestThresholdOfTheProvinceAndCustomerType()
        {
            int province = new Random().Next(100000, 999999);
            Sql("INSERT INTO ShippingCost (ProvinceID, ProviderID, RetailOrWholeSale, BelowAmount, BelowAmountCost) VALUES (@p0, 1, 'R', 300, 10), (@p0, 2, 'R', 199, 12), (@p0, 3, 'R', 0, 8), (@p0, 1, 'W', 500, 10)", province);
            Assert.Equal(199m, ExpressProviderManager.Instance.GetFreeShippingAmount(province, "R"));
            Assert.Equal(500m, ExpressProviderManager.Instance.GetFreeShippingAmount(province, "W"));
            Assert.Equal(0m, ExpressProviderManager.Instance.GetFreeShippingAmount(province, "P"));
        }
    }
}
