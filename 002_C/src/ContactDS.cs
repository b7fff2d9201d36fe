/*
 * Defines a typed data set holding one Contact table and an adapter that fills it by contact GUID
 * or by customer, and writes it back. The Contact table stores telephone, mobile, email and IM
 * columns. The schema string lists the columns separated by spaces, and names without a type
 * suffix are read as strings by the row properties. Each row property reads and writes its column
 * by name, so a column renamed in the schema must be renamed in its property as well.
 */
using System;
using System.Data;

namespace Tiger.EShop.Entity
{
    /// <summary>
    /// 联系方式
    /// </summary>
    public partial class ContactDS : EntityDataSet
    {
        /// <summary>
        /// The Contact property finds this table by the name "Contact", which the table passes to
        /// its base constructor, so that string is the lookup key rather than the class name.
        /// </summary>
        public ContactDS() : base("ContactDS", new ContactDataTable())
        {
        }

        public ContactDataTable Contact { get { return (ContactDataTable)Tables["Contact"]; } }

        /// <summary>联系方式: 电话、手机、电邮</summary>
        public class ContactDataTable : EntityTable<ContactRow>
        {
            /// <summary>
            /// The last argument names the column that FindByContactGUID takes. The Perfix spelling
            /// is part of the column names and of the property names that read them.
            /// </summary>
            public ContactDataTable() : base("Contact", "ContactGUID:Guid PrimaryTelephoneCountryPerfix PrimaryTelephoneAreaPerfix PrimaryTelephone SecondaryTelephoneCountryPerfix SecondaryTelephoneAreaPerfix SecondaryTelephone MobileCountryPerfix MobileAreaPerfix Mobile EmailAddress IM", "ContactGUID")
            {
            }
            /// <summary>
            /// Returns a detached row that is not in the table until AddContactRow adds it.
            /// </summary>
            public ContactRow NewContactRow() { return (ContactRow)NewRow(); }
            public void AddContactRow(ContactRow row) { Rows.Add(row); }
            public ContactRow FindByContactGUID(Guid contactGUID) { return FindRow(contactGUID); }
        }

        public class ContactRow : EntityRow
        {
            /// <summary>
            /// Only the table creates rows, through NewRow, because this constructor is internal to
            /// the assembly.
            /// </summary>
            internal ContactRow(DataRowBuilder builder) : base(builder)
            {
            }

            public Guid ContactGUID { get { return Get<Guid>("ContactGUID"); } set { this["ContactGUID"] = value; } }
            public string PrimaryTelephoneCountryPerfix { get { return Get<string>("PrimaryTelephoneCountryPerfix"); } set { this["PrimaryTelephoneCountryPerfix"] = value; } }
            public string PrimaryTelephoneAreaPerfix { get { return Get<string>("PrimaryTelephoneAreaPerfix"); } set { this["PrimaryTelephoneAreaPerfix"] = value; } }
            public string PrimaryTelephone { get { return Get<string>("PrimaryTelephone"); } set { this["PrimaryTelephone"] = value; } }
            public string SecondaryTelephoneCountryPerfix { get { return Get<string>("SecondaryTelephoneCountryPerfix"); } set { this["SecondaryTelephoneCountryPerfix"] = value; } }
            public string SecondaryTelephoneAreaPerfix { get { return Get<string>("SecondaryTelephoneAreaPerfix"); } set { this["SecondaryTelephoneAreaPerfix"] = value; } }
            public string SecondaryTelephone { get { return Get<string>("SecondaryTelephone"); } set { this["SecondaryTelephone"] = value; } }
            public string MobileCountryPerfix { get { return Get<string>("MobileCountryPerfix"); } set { this["MobileCountryPerfix"] = value; } }
            public string MobileAreaPerfix { get { return Get<string>("MobileAreaPerfix"); } set { this["MobileAreaPerfix"] = value; } }
            public string Mobile { get { return Get<string>("Mobile"); } set { this["Mobile"] = value; } }
            public string EmailAddress { get { return Get<string>("EmailAddress"); } set { this["EmailAddress"] = value; } }
            public string IM { get { return Get<string>("IM"); } set { this["IM"] = value; } }
            /// <summary>
            /// Null checks exist only for the nine telephone and mobile columns. ContactGUID,
            /// EmailAddress and IM have none here.
            /// </summary>
            public bool IsPrimaryTelephoneCountryPerfixNull() { return IsNull("PrimaryTelephoneCountryPerfix"); }
            public bool IsPrimaryTelephoneAreaPerfixNull() { return IsNull("PrimaryTelephoneAreaPerfix"); }
            public bool IsPrimaryTelephoneNull() { return IsNull("PrimaryTelephone"); }
            public bool IsSecondaryTelephoneCountryPerfixNull() { return IsNull("SecondaryTelephoneCountryPerfix"); }
            public bool IsSecondaryTelephoneAreaPerfixNull() { return IsNull("SecondaryTelephoneAreaPerfix"); }
            public bool IsSecondaryTelephoneNull() { return IsNull("SecondaryTelephone"); }
            public bool IsMobileCountryPerfixNull() { return IsNull("MobileCountryPerfix"); }
            public bool IsMobileAreaPerfixNull() { return IsNull("MobileAreaPerfix"); }
            public bool IsMobileNull() { return IsNull("Mobile"); }
        }
    }
}

namespace Tiger.EShop.Entity.ContactDSTableAdapters
{
    /// <summary>
    /// 联系方式: 按联系方式、按会员读出, 写回
    /// </summary>
    public class ContactTableAdapter : EntityTableAdapter
    {
        public int FillByContactGUID(ContactDS.ContactDataTable table, Guid contactGUID)
        {
            return FillTable(table, "SELECT * FROM Contact WHERE ContactGUID = @p0", contactGUID);
        }

        /// <summary>会员的所有联系方式: 档案上的联系方式及其收件人的联系方式</summary>
        public int FillByCustomerGUID(ContactDS.ContactDataTable table, Guid customerGUID)
        {
            // Collects two sets of contacts: the customer's own contact, reached through
            // Customer.ContactID, and the contacts of the receivers picked by the subquery text in
            // ReceiverTableAdapter.CustomerReceiverGUIDs. That text is spliced into the SQL as it
            // stands. Only customerGUID is bound, as @p0, so that text can refer to no other
            // parameter. Because of IN, a contact reached by both paths is loaded once.
            return FillTable(table, "SELECT * FROM Contact WHERE ContactGUID IN (SELECT ContactID FROM Customer WHERE CustomerGUID = @p0 "
                + "UNION SELECT ContactGUID FROM Receiver WHERE ReceiverGUID IN (" + ReceiverDSTableAdapters.ReceiverTableAdapter.CustomerReceiverGUIDs + "))", customerGUID);
        }

        public int Update(ContactDS.ContactDataTable table) { return UpdateTable(table); }
    }
}
