using System;
using Tiger.EShop.Entity;
using Tiger.EShop.Entity.AddressDSTableAdapters;
using Tiger.EShop.Entity.ContactDSTableAdapters;
using Tiger.EShop.Entity.ReceiverDSTableAdapters;
using Xunit;

using static Tiger.EShop.Tests.TestDb;

namespace Tiger.EShop.Tests
{
    /// <summary>The receiver of an order written through the adapters' Update, as UCOrderController saves it.</summary>
    public class CustomerDataTests
    {

        /// <summary>
        /// The address and contact are written before the receiver row that holds their AddressGUID
        /// and ContactGUID, and the district after the address whose AddressID it carries.
        /// </summary>
        [Fact]
        public void Update_InsertsThenChangesReceiverAddressAndContact()
        {
            // Fresh Guids keep these rows apart from every other run sharing the database.
            Guid addressID = Guid.NewGuid(), contactID = Guid.NewGuid(), receiverID = Guid.NewGuid();

            AddressDS.AddressDataTable address = new AddressDS.AddressDataTable();
            AddressDS.AddressRow a = address.NewAddressRow();
            a.AddressID = addressID;
            a.CityID = 21;
            a.PostCode = "200000";
            a.DetailAddress = "南京路 1 号";
            address.Rows.Add(a);
            // Each Update returns the number of rows written, so 1 means the new row was inserted
            // once.
            Assert.Equal(1, new AddressTableAdapter().Update(address));

            AddressDS.AddressDistrictDataTable district = new AddressDS.AddressDistrictDataTable();
            AddressDS.AddressDistrictRow d = district.NewAddressDistrictRow();
            d.AddressID = addressID;
            d.DistrictID = 7;
            district.Rows.Add(d);
            Assert.Equal(1, new AddressDistrictTableAdapter().Update(district));

            ContactDS.ContactDataTable contact = new ContactDS.ContactDataTable();
            ContactDS.ContactRow c = contact.NewContactRow();
            c.ContactGUID = contactID;
            c.Mobile = "13800000000";
            c.EmailAddress = "a@b.c";
            contact.Rows.Add(c);
            Assert.Equal(1, new ContactTableAdapter().Update(contact));

            ReceiverDS.ReceiverDataTable receiver = new ReceiverDS.ReceiverDataTable();
            ReceiverDS.ReceiverRow r = receiver.NewReceiverRow();
            r.ReceiverGUID = receiverID;
            r.AddressGUID = addressID;
            r.ContactGUID = contactID;
            r.LastName = "张";
            receiver.Rows.Add(r);
            ReceiverTableAdapter receivers = new ReceiverTableAdapter();
            Assert.Equal(1, receivers.Update(receiver));

            // a second Update writes only the change, found by the Guid key
            r.Remark = "下午送";
            // After the insert the row is unchanged again, so only the Remark edit counts as
            // pending.
            Assert.Equal(1, receivers.Update(receiver));
            // The adapter accepts the row's changes after a successful Update, so nothing is left
            // to write.
            Assert.Equal(0, receivers.Update(receiver));

            // Reading back through SQL checks the database, not the in-memory table.
            Assert.Equal("下午送", Sql("SELECT Remark FROM Receiver WHERE ReceiverGUID = @p0", receiverID));
            Assert.Equal(contactID, Sql("SELECT ContactGUID FROM Receiver WHERE ReceiverGUID = @p0", receiverID));
            Assert.Equal(21, Sql("SELECT CityID FROM Address WHERE AddressID = @p0", addressID));
            Assert.Equal(7, Sql("SELECT DistrictID FROM AddressDistrict WHERE AddressID = @p0", addressID));
            Assert.Equal("13800000000", Sql("SELECT Mobile FROM Contact WHERE ContactGUID = @p0", contactID));
        }
    }
}
