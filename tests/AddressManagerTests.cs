using System;
using System.Linq;
using Tiger.EShop.BusinessLogic;
using Tiger.EShop.Entity;
using Xunit;

using static Tiger.EShop.Tests.TestDb;

namespace Tiger.EShop.Tests
{
    /// <summary>The rules of AddressLogicManager, ContactLogicManager, ReceiverManager and ShopLogicManager that jobs rest on.</summary>
    public class AddressManagerTests
    {
        private static readonly Random random = new Random();



        /// <summary>A new country, province, city and district; returns the city and district ids.</summary>
        private static int[] NewPlace()
        {
            // One random number serves as the province, city and district id, so runs are unlikely
            // to collide with earlier rows and tests can compare a city id with its province id.
            int n = random.Next(100000000, 2000000000);
            string country = "T" + n;
            Sql("INSERT INTO Country VALUES (@p0, '测试国', '99')", country);
            Sql("INSERT INTO Province VALUES (@p0, @p1, '测试省')", n, country);
            Sql("INSERT INTO City VALUES (@p0, @p0, '测试市')", n);
            Sql("INSERT INTO District VALUES (@p0, @p0, '测试区', 1)", n);
            // The manager caches places, so the new rows are only seen after this eviction.
            Evict("AddressLogicManager");
            // The city and the district share the id n.
            return new[] { n, n };
        }

        private static Guid NewReceiver(int cityID)
        {
            Guid receiver = Guid.NewGuid(), address = Guid.NewGuid(), contact = Guid.NewGuid();
            Sql("INSERT INTO Address (AddressID, CityID, DetailAddress) VALUES (@p0, @p1, '路 1 号')", address, cityID);
            // The city id also serves as the district id, because NewPlace gives both the same
            // value.
            Sql("INSERT INTO AddressDistrict VALUES (@p0, @p1)", address, cityID);
            Sql("INSERT INTO Contact (ContactGUID, Mobile) VALUES (@p0, '13800000000')", contact);
            Sql("INSERT INTO Receiver (ReceiverGUID, AddressGUID, ContactGUID, LastName) VALUES (@p0, @p1, @p2, '张')", receiver, address, contact);
            return receiver;
        }

        private static void NewOrder(Guid customer, Guid receiver, string orderID, string market)
        {
            Sql("INSERT INTO OrderHeader (OrderID, CustomerGUID, GoodsReceiverGUID) VALUES (@p0, @p1, @p2)", orderID, customer, receiver);
            Sql("INSERT INTO OrderDetail (OrderID, ProductID, Type, SaleOrReturn, Market) VALUES (@p0, 'P1', 'G', 'S', @p1)", orderID, market);
        }

        [Fact]
        public void AddressLogicManager_SaveAddressDS_InsertsThenUpdatesAndReadsWithItsPlaces()
        {
            int[] place = NewPlace();
            Guid id = Guid.NewGuid();
            AddressDS ds = new AddressDS();
            AddressDS.AddressRow a = ds.Address.NewAddressRow();
            a.AddressID = id;
            a.CityID = place[0];
            a.PostCode = "200000";
            a.DetailAddress = "南京路 1 号";
            ds.Address.AddAddressRow(a);
            AddressDS.AddressDistrictRow d = ds.AddressDistrict.NewAddressDistrictRow();
            d.AddressID = id;
            d.DistrictID = place[1];
            ds.AddressDistrict.AddAddressDistrictRow(d);
            AddressLogicManager.Instance.SaveAddressDS(ds);

            // the same address handed in again as new rows (as a page's DataSet from XML): changed, not inserted twice
            AddressDS again = new AddressDS();
            // Rows read from XML are in the Added state, so SaveAddressDS must treat an existing
            // AddressID as an update.
            again.ReadXml(new System.IO.StringReader(ds.GetXml()));
            again.Address[0].DetailAddress = "南京路 2 号";
            AddressLogicManager.Instance.SaveAddressDS(again);
            Assert.Equal(1L, Convert.ToInt64(Sql("SELECT COUNT(*) FROM Address WHERE AddressID = @p0", id)));

            AddressDS read = AddressLogicManager.Instance.GetAddressDSByAddressGUID(id);
            AddressDS.AddressRow row = read.Address.FindByAddressID(id);
            Assert.Equal("南京路 2 号", row.DetailAddress);
            Assert.Equal(place[0], row.CityRow.ProvinceID);
            Assert.Equal("99", row.CityRow.ProvinceRow.CountryRow.TelephonePerfix);
            Assert.Equal("测试区", row.GetAddressDistrictRows()[0].DistrictRow.LocalName);
            Assert.Equal(place[0], AddressLogicManager.Instance.GetProvinceIDByCityID(place[0]));
            // A city id that does not exist yields 0, not an exception.
            Assert.Equal(0, AddressLogicManager.Instance.GetProvinceIDByCityID(-place[0]));
        }

        [Fact]
        public void ReceiverManager_ReceiversOfACustomer_AddressBookAndOrdersOfTheMarket_WithTheirAddressesAndContacts()
        {
            int city = NewPlace()[0];
            Guid customer = Guid.NewGuid(), ownAddress = Guid.NewGuid(), ownContact = Guid.NewGuid();
            Sql("INSERT INTO Customer (CustomerGUID, AddressID, ContactID) VALUES (@p0, @p1, @p2)", customer, ownAddress, ownContact);
            Sql("INSERT INTO Address (AddressID, CityID) VALUES (@p0, @p1)", ownAddress, city);
            Sql("INSERT INTO Contact (ContactGUID) VALUES (@p0)", ownContact);
            // The receiver named other is on another customer's order, so it must never appear for
            // this customer.
            Guid inBook = NewReceiver(city), onCN = NewReceiver(city), onHK = NewReceiver(city), other = NewReceiver(city);
            Sql("INSERT INTO AddressBook (CustomerGuid, ReceiverGUID, AddressBookName) VALUES (@p0, @p1, '家')", customer, inBook);
            string cnOrder = Guid.NewGuid().ToString("N").Substring(0, 20), hkOrder = Guid.NewGuid().ToString("N").Substring(0, 20);
            NewOrder(customer, onCN, cnOrder, "CN");
            NewOrder(customer, onHK, hkOrder, "HK");
            NewOrder(Guid.NewGuid(), other, Guid.NewGuid().ToString("N").Substring(0, 20), "CN");

            // With an empty order id, the result is the address book plus receivers of this
            // customer's orders in market CN only.
            ReceiverDS cn = ReceiverManager.Instance.GetDSByCustomerGuid(customer, string.Empty, "CN");
            Assert.Equal(new[] { inBook, onCN }.OrderBy(g => g), cn.Receiver.Select(r => r.ReceiverGUID).OrderBy(g => g));
            // Naming the HK order adds its receiver even though the market is CN: 2 + 1 = 3.
            ReceiverDS withOrder = ReceiverManager.Instance.GetDSByCustomerGuid(customer, hkOrder, "CN");
            Assert.Equal(3, withOrder.Receiver.Count);

            AddressDS addresses = AddressLogicManager.Instance.GetAddressDSByCustomerGuid(customer);
            ContactDS contacts = ContactLogicManager.Instance.GetContactDSByCustomerGuid(customer);
            Assert.Equal(4, addresses.Address.Count);   // own + 3 receivers
            Assert.Equal(4, contacts.Contact.Count);
            foreach (ReceiverDS.ReceiverRow r in withOrder.Receiver)
            {
                Assert.Equal(city, addresses.Address.FindByAddressID(r.AddressGUID).CityRow.ProvinceRow.ProvinceID);
                Assert.NotNull(contacts.Contact.FindByContactGUID(r.ContactGUID));
            }

            // cached by customer until Refresh
            Guid added = NewReceiver(city);
            Sql("INSERT INTO AddressBook (CustomerGuid, ReceiverGUID) VALUES (@p0, @p1)", customer, added);
            // Still 2 because the receivers are served from the cache for this customer.
            Assert.Equal(2, ReceiverManager.Instance.GetDSByCustomerGuid(customer, string.Empty, "CN").Receiver.Count);
            // Each manager keeps its own cache per customer, so all three must be refreshed.
            ReceiverManager.Instance.Refresh(customer);
            AddressLogicManager.Instance.Refresh(customer);
            ContactLogicManager.Instance.Refresh(customer);
            Assert.Equal(3, ReceiverManager.Instance.GetDSByCustomerGuid(customer, string.Empty, "CN").Receiver.Count);
            // 4 earlier addresses plus the added receiver's address.
            Assert.Equal(5, AddressLogicManager.Instance.GetAddressDSByCustomerGuid(customer).Address.Count);
            Assert.Equal(5, ContactLogicManager.Instance.GetContactDSByCustomerGuid(customer).Contact.Count);
        }

        [Fact]
        public void ReceiverManager_ReplicateReceiverID_CopiesReceiverAddressDistrictAndContactUnderNewIds()
        {
            int city = NewPlace()[0];
            Guid source = NewReceiver(city);
            Guid copy = ReceiverManager.Instance.ReplicateReceiverID(source);
            Assert.NotEqual(Guid.Empty, copy);
            Assert.NotEqual(source, copy);

            ReceiverDS.ReceiverRow from = ReceiverManager.Instance.GetDSByReceiver(source).Receiver[0];
            ReceiverDS.ReceiverRow to = ReceiverManager.Instance.GetDSByReceiver(copy).Receiver[0];
            Assert.Equal("张", to.LastName);
            Assert.NotEqual(from.AddressGUID, to.AddressGUID);
            Assert.NotEqual(from.ContactGUID, to.ContactGUID);
            AddressDS address = AddressLogicManager.Instance.GetAddressDSByAddressGUID(to.AddressGUID);
            Assert.Equal("路 1 号", address.Address[0].DetailAddress);
            Assert.Equal(city, address.AddressDistrict[0].DistrictID);
            Assert.Equal("13800000000", ContactLogicManager.Instance.GetContactDSByContactGUID(to.ContactGUID).Contact[0].Mobile);
            // A receiver that does not exist yields Guid.Empty.
            Assert.Equal(Guid.Empty, ReceiverManager.Instance.ReplicateReceiverID(Guid.NewGuid()));
        }

        [Fact]
        public void ShopLogicManager_ShopsByAreaBrandAndInventory_RunningOnly_AndTheirMap()
        {
            int city = NewPlace()[0], city2 = NewPlace()[0];
            // The prefix is used both as the Skun and as the shop id stem.
            string p = "S" + random.Next(1000000, 9999999);
            Sql("INSERT INTO ShopDS_Shop (ShopID, MarketID, BrandID, CityID, LocalName, IsCancel) VALUES (@p0, 'CN', 'B1', @p1, '一店', 0), (@p2, 'CN', 'B2', @p1, '二店', 0), "
                + "(@p3, 'CN', 'B1', @p1, '关闭', 1), (@p4, 'CN', 'B1', @p5, '别市', 0)", p + "A", city, p + "B", p + "C", p + "D", city2);
            // C is cancelled and D is in the other city with nothing on hand.
            Sql("INSERT INTO ShopInventory (ShopID, Skun, Qty) VALUES (@p0, @p4, 1), (@p1, @p4, 5), (@p2, @p4, 9), (@p3, @p4, 0)", p + "A", p + "B", p + "C", p + "D", p);

            // B is another brand, C is cancelled and D is in city2.
            Assert.Equal(new[] { p + "A" }, ShopLogicManager.Instance.GetDSByCityIDAndBrandID(city, "B1").Shop.Select(s => s.ShopID));
            // An empty brand means any brand, which gives A and B.
            Assert.Equal(2, ShopLogicManager.Instance.GetDSByCityIDAndBrandID(city, string.Empty).Shop.Count);
            Assert.Equal(new[] { p + "D" }, ShopLogicManager.Instance.GetDSByProvCityIDAndBrandID(city2, 0, "B1").Shop.Select(s => s.ShopID));
            // A cancelled shop is not returned here, but the state query below still finds it.
            Assert.Empty(ShopLogicManager.Instance.GetDSByShopID(p + "C").Shop);
            Assert.True(ShopLogicManager.Instance.GetDTShopStateNomatterIsRunning(p + "C").FindByShopID(p + "C").IsCancel);
            // running shops of the city with the item on hand, most first
            Assert.Equal(new[] { p + "B", p + "A" }, ShopLogicManager.Instance.GetDTShopInventoryByCity(p, city).Select(s => s.ShopID));
            // The only running shop in city2 has a quantity of 0.
            Assert.Empty(ShopLogicManager.Instance.GetDTShopInventoryByCity(p, city2));
            // Shop cities are cached, so the cache is evicted before reading them again.
            Evict("AddressLogicManager");
            Assert.Contains(AddressLogicManager.Instance.GetDTShopCity(), c => c.CityID == city2 || c.CityID == city);

            ShopLogicManager.Instance.SaveShopLocation(p + "A", 121.5m, 31.2m);
            // The second save replaces the first. The first point, 31.2/121.5, lies outside the
            // box used below.
            ShopLogicManager.Instance.SaveShopLocation(p + "A", 121.6m, 31.3m);
            // C has a location but is cancelled, so it must stay off the map.
            ShopLogicManager.Instance.SaveShopLocation(p + "C", 121.6m, 31.3m);
            ShopDS.ShopMapDataTable map = ShopLogicManager.Instance.GetShopMapByLatLng(31.31m, 121.61m, 31.29m, 121.59m, 12, "B1");
            // Other shops may lie in the same box, so only this test's ids are compared.
            Assert.Equal(new[] { p + "A" }, map.Select(m => m.ShopID).Where(s => s.StartsWith(p)));
            Assert.Equal(31.3m, map.First(m => m.ShopID == p + "A").Latitude);
            Assert.Empty(ShopLogicManager.Instance.GetShopMapByLatLng(31.31m, 121.61m, 31.29m, 121.59m, 12, "B2").Where(m => m.ShopID.StartsWith(p)));
        }
    }
}
