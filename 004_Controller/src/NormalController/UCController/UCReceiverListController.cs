/*
 * Builds a flat table of a customer's saved receivers from four data sets: the receiver address
 * book, the receivers for the current market, their addresses and their contacts. Each receiver
 * row is joined to its address and contact by GUID. Rows with missing links are skipped. Location
 * names and phone numbers are formatted into display strings. Rows whose visible content repeats
 * an earlier row are dropped. The result always has the column layout from GetDataTable, even when
 * it is empty.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Web;
using System.Text;

using Tiger.EShop.Entity;
using Tiger.EShop.BusinessLogic;
using Tiger.UIDLogin;

namespace Tiger.EShop.Controller.NormalController.UCController
{
    /// <summary>
    /// Controller that turns receiver, address and contact data sets into one display-ready
    /// DataTable per customer.
    /// </summary>
    public class UCReceiverListController:BaseNormalController
    {
        /// <summary>
        /// Gets the receivers by customer's guid.
        /// </summary>
        /// <param name="customerGUID">The customer GUID.</param>
        public DataTable GetReceiversByCustomer(Guid customerGUID)
        {
            // Delegates to the two-argument overload with an empty order number, so both overloads
            // share one code path.
            return this.GetReceiversByCustomer(customerGUID, string.Empty);
        }

        /// <summary>
        /// Gets the receivers by customer.
        /// </summary>
        /// <param name="customerGUID">The customer GUID.</param>
        /// <param name="ordernumber">The ordernumber.</param>
        public DataTable GetReceiversByCustomer(Guid customerGUID,string ordernumber)
        {
            // The schema is created first, so every early exit still returns a table with all
            // columns and zero rows.
            DataTable dt = GetDataTable();

            // An empty GUID gives an empty table without calling any manager.
            if (customerGUID == Guid.Empty) return dt;

            try
            {
                // The four loads run in sequence. If any of the last three returns null, the
                // method returns the empty table.
                CustomerDS.AddressBookDataTable tableAddressBook = CustomerLogicManager.Instance.GetReceiverAddressBook(customerGUID);
                ReceiverDS dsReceiver = ReceiverManager.Instance.GetDSByCustomerGuid(customerGUID, ordernumber, CurrentMarketID);
                AddressDS dsAddress = AddressLogicManager.Instance.GetAddressDSByCustomerGuid(customerGUID);
                ContactDS dsContact = ContactLogicManager.Instance.GetContactDSByCustomerGuid(customerGUID);

                if (dsReceiver != null && dsAddress != null && dsContact != null)
                {
                    // Holds the concatenated content of each row already added, used for the
                    // duplicate check at the end of the loop.
                    List<string> addressStr = new List<string>();
                    foreach (ReceiverDS.ReceiverRow row in dsReceiver.Receiver)
                    {
                        DataRow dr = dt.NewRow();
                        AddressDS.AddressRow addressRow = dsAddress.Address.FindByAddressID(row.AddressGUID);
                        ContactDS.ContactRow contactRow = dsContact.Contact.FindByContactGUID(row.ContactGUID);
                        // When IsCampusWWS is set, only receivers that also appear in the
                        // customer's address book are listed.
                        if (IsCampusWWS && tableAddressBook.FindByCustomerGuidReceiverGUID(customerGUID, row.ReceiverGUID) == null)
                        {
                            continue;
                        }
                        // A receiver is only listed if its address and contact rows exist. The
                        // address must also reach a city and a province, because the fields below
                        // dereference them without further checks.
                        if (addressRow == null || contactRow == null)
                        {
                            continue;
                        }
                        if(addressRow.CityRow==null||addressRow.CityRow.ProvinceRow==null)
                        {
                            continue;
                        }
                        dr["ID"] = row.ReceiverGUID.ToString();
                        // Null name parts become empty but keep their separating spaces. First
                        // name "A", no middle name and last name "B" gives "A  B".
                        dr["Name"] = (row.IsFirstNameNull() ? string.Empty : row.FirstName) + " " + (row.IsMiddleNameNull() ? string.Empty : row.MiddleName) + " " + (row.IsLastNameNull() ? string.Empty : row.LastName);
                        // The region joins province, city and only the first district linked to
                        // the address. With no district it ends in a trailing space.
                        dr["Region"] = (addressRow.CityRow.ProvinceRow.IsLocalNameNull() ? string.Empty : addressRow.CityRow.ProvinceRow.LocalName) + " " + (addressRow.CityRow.IsLocalNameNull() ? string.Empty : addressRow.CityRow.LocalName) + " " + (addressRow.GetAddressDistrictRows().Length > 0 ? addressRow.GetAddressDistrictRows()[0].DistrictRow.LocalName : string.Empty);
                        dr["FirstName"] = row.IsFirstNameNull() ? string.Empty : row.FirstName;
                        dr["LastName"] = row.IsLastNameNull() ? string.Empty : row.LastName;

                        dr["CountryID"] = addressRow.CityRow.ProvinceRow.CountryRow.CountryID.ToString();
                        dr["CountryName"] = addressRow.CityRow.ProvinceRow.CountryRow.LocalName.Trim();
                        dr["ProvinceID"] = addressRow.CityRow.ProvinceRow.ProvinceID.ToString();
                        dr["ProvinceName"] = addressRow.CityRow.ProvinceRow.LocalName.Trim();
                        dr["CityID"] = addressRow.CityRow.CityID.ToString();
                        dr["CityName"] = addressRow.CityRow.LocalName.ToString();
                        dr["DistID"] = addressRow.GetAddressDistrictRows().Length > 0 ? addressRow.GetAddressDistrictRows()[0].DistrictRow.DistrictID.ToString() : string.Empty;
                        dr["DistName"] = addressRow.GetAddressDistrictRows().Length > 0 ? addressRow.GetAddressDistrictRows()[0].DistrictRow.LocalName : string.Empty;

                        string mobile = string.Empty;
                        // A country prefix of "86" is left out. Other prefixes are kept. Prefix
                        // "852", area "21" and number "1234" give "852 21 1234", while prefix "86"
                        // gives " 21 1234". A blank or whitespace-only number leaves the string
                        // empty.
                        if (!contactRow.IsMobileNull() && contactRow.Mobile.Trim().Length > 0) mobile = (contactRow.IsMobileCountryPerfixNull() ? string.Empty : (contactRow.MobileCountryPerfix.Equals("86") ? string.Empty : contactRow.MobileCountryPerfix))
                                             + " " + (contactRow.IsMobileAreaPerfixNull() ? string.Empty : contactRow.MobileAreaPerfix)
                                             + " " + contactRow.Mobile;

                        // Unlike the formatted mobile string used for Tel, this column holds the
                        // raw number without prefixes.
                        dr["Mobile"] = contactRow.IsMobileNull() ? string.Empty : contactRow.Mobile;

                        string primary = string.Empty;
                        if (!contactRow.IsPrimaryTelephoneNull() && contactRow.PrimaryTelephone.Trim().Length>0) primary = (contactRow.IsPrimaryTelephoneCountryPerfixNull() ? string.Empty : (contactRow.PrimaryTelephoneCountryPerfix.Equals("86") ? string.Empty : contactRow.PrimaryTelephoneCountryPerfix))
                                             + " " + (contactRow.IsPrimaryTelephoneAreaPerfixNull() ? string.Empty : contactRow.PrimaryTelephoneAreaPerfix)
                                             + " " + contactRow.PrimaryTelephone;

                        string secondary = string.Empty;
                        if (!contactRow.IsSecondaryTelephoneNull() && contactRow.SecondaryTelephone.Trim().Length > 0) secondary = (contactRow.IsSecondaryTelephoneCountryPerfixNull() ? string.Empty : (contactRow.SecondaryTelephoneCountryPerfix.Equals("86") ? string.Empty : contactRow.SecondaryTelephoneCountryPerfix))
                                             + " " + (contactRow.IsSecondaryTelephoneAreaPerfixNull() ? string.Empty : contactRow.SecondaryTelephoneAreaPerfix)
                                             + " " + contactRow.SecondaryTelephone;

                        // Tel lists primary, secondary and mobile in that order, each trimmed and
                        // separated by a single space. Empty parts are omitted entirely.
                        string tel = (primary.Length > 0 ? primary.Trim() + " " : string.Empty) + (secondary.Length > 0 ? secondary.Trim() + " " : string.Empty) + (mobile.Length > 0 ? mobile.Trim() : string.Empty);

                        dr["Tel"] = tel;
                        dr["PostCode"] = addressRow.IsPostCodeNull() ? string.Empty : addressRow.PostCode;
                        dr["Address"] = addressRow.IsDetailAddressNull() ? string.Empty : addressRow.DetailAddress;

                        // A null location type is treated like "H" and gets the first label. Any
                        // other value gets the second label.
                        if (row.IsReceiverLocationTypeNull() || row.ReceiverLocationType == "H")
                            dr["Type"] = "住宅";
                        else
                            dr["Type"] = "公司";

                        dr["Remark"] = row.IsRemarkNull() ? string.Empty : row.Remark;

                        // Marks whether this receiver is in the customer's address book. It is
                        // looked up independently of the IsCampusWWS filter above.
                        if(tableAddressBook.FindByCustomerGuidReceiverGUID(customerGUID, row.ReceiverGUID) != null)
                            dr["IsAddressbook"] = "Y";
                        else
                            dr["IsAddressbook"] = "N";


                        // The duplicate key joins the displayed fields with no separator. ID and
                        // IsAddressbook are left out, so two receivers with different GUIDs but
                        // identical content collapse into the first one met.
                        StringBuilder receiver = new StringBuilder();
                        receiver.Append(dr["Name"].ToString());
                        receiver.Append(dr["Region"].ToString());
                        receiver.Append(dr["Tel"].ToString());
                        receiver.Append(dr["PostCode"].ToString());
                        receiver.Append(dr["Address"].ToString());
                        receiver.Append(dr["Type"].ToString());
                        receiver.Append(dr["Remark"].ToString());
                        receiver.Append(dr["CountryID"].ToString());
                        receiver.Append(dr["CountryName"].ToString());
                        receiver.Append(dr["ProvinceID"].ToString());
                        receiver.Append(dr["ProvinceName"].ToString());
                        receiver.Append(dr["CityID"].ToString());
                        receiver.Append(dr["CityName"].ToString());
                        receiver.Append(dr["DistID"].ToString());
                        receiver.Append(dr["DistName"].ToString());
                        receiver.Append(dr["FirstName"].ToString());
                        receiver.Append(dr["LastName"].ToString());
                        receiver.Append(dr["Mobile"].ToString());

                        string str = receiver.ToString();
                        // Only the first row with a given key is added to the table. Later rows
                        // with the same content are discarded.
                        if (!addressStr.Contains(str))
                        {
                            addressStr.Add(str);
                            dt.Rows.Add(dr);
                        }
                    }

                }
            }
            catch
            {
                throw;
            }

            return dt;
        }
        
        /// <summary>
        /// Defines the output schema. Every column is created from a name only, which makes it a
        /// string column. Any column written in GetReceiversByCustomer must be listed here, or the
        /// assignment to that column fails.
        /// </summary>
        private DataTable GetDataTable()
        {
            DataTable dt = new DataTable();
            DataColumn[] columns = new DataColumn[] {
                new DataColumn("ID"),
                new DataColumn("Name"),
                new DataColumn("Region"),
                new DataColumn("Tel"),
                new DataColumn("PostCode"),
                new DataColumn("Address"),
                new DataColumn("Type"),
                new DataColumn("Remark"),
                new DataColumn("IsAddressbook"),
                new DataColumn("CountryID"),
                new DataColumn("CountryName"),
                new DataColumn("ProvinceID"),
                new DataColumn("ProvinceName"),
                new DataColumn("CityID"),
                new DataColumn("CityName"),
                new DataColumn("DistID"),
                new DataColumn("DistName"),
                new DataColumn("FirstName"),
                new DataColumn("LastName"),
                new DataColumn("Mobile")
            };
            dt.Columns.AddRange(columns);

            return dt;
        }
    }
}
