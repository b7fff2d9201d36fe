/*
 * Reads and writes a customer's receiver address book through CustomerLogicManager, always for the
 * controller's own CustomerGuid. It can also ask three managers to reload that customer's contact,
 * address and receiver data.
 */
using System;
using System.Collections.Generic;

using Tiger.EShop.Entity;
using Tiger.EShop.BusinessLogic;

namespace Tiger.EShop.Controller.NormalController.UCController
{
    public class UCAddressBookController: BaseNormalController
    {
        /// <summary>
        /// Keys are receiver GUIDs, so the dictionary is ordered by Guid comparison, not by name.
        /// Add throws if two rows carry the same ReceiverGUID.
        /// </summary>
        public SortedDictionary<Guid, string> GetAddressBookNames()
        {
            CustomerDS.AddressBookDataTable dt = CustomerLogicManager.Instance.GetReceiverAddressBook(this.CustomerGuid);
            SortedDictionary<Guid, string> result = new SortedDictionary<Guid, string>();
            foreach (CustomerDS.AddressBookRow row in dt)
            {
                result.Add(row.ReceiverGUID, row.AddressBookName);
            }

            return result;
        }

        /// <summary>
        /// Works as insert-or-update. The whole address book is loaded, the row for this customer
        /// and receiver is added or renamed in memory, and then the full table is saved back.
        /// </summary>
        public void AddToAddressBook(string addressBookName, Guid receiverGuid)
        {
            CustomerDS.AddressBookDataTable dt = CustomerLogicManager.Instance.GetReceiverAddressBook(this.CustomerGuid);
            CustomerDS.AddressBookRow row = dt.FindByCustomerGuidReceiverGUID(this.CustomerGuid, receiverGuid);

            if (row == null)
            {
                row = dt.NewAddressBookRow();
                row.AddressBookName = addressBookName;
                row.CreateDate = DateTime.Now;
                row.ReceiverGUID = receiverGuid;
                row.LastModifyDate = DateTime.Now;
                row.CustomerGuid = this.CustomerGuid;
                dt.AddAddressBookRow(row);
            }
            else
            {
                // An existing row keeps its CreateDate; only the name and the modify time change.
                row.AddressBookName = addressBookName;
                row.LastModifyDate = DateTime.Now;
            }

            CustomerLogicManager.Instance.SaveReceiverAddressBook(CustomerGuid, dt);
        }

        public void Refresh()
        {
            ContactLogicManager.Instance.Refresh(this.CustomerGuid);
            AddressLogicManager.Instance.Refresh(this.CustomerGuid);
            ReceiverManager.Instance.Refresh(this.CustomerGuid);
        }
    }
}
