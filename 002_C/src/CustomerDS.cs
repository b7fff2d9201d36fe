/*
 * Defines the customer data set, which holds twenty-six typed tables and one adapter class per
 * group of queries against them. The tables cover the profile, levels, points, e-money, WWS cards,
 * messages and shopping records. Each table declares its columns in a schema string, sometimes
 * with a key list that its Find method mirrors, and each row class reads and writes its columns by
 * name. The adapters work in four ways: they fill a caller's table, return a new table from Query,
 * read one value through Scalar, or run a statement through Execute. Most points reads take two
 * GUIDs, the store customer and the WWS customer bound to it, so one query covers both accounts.
 * WWSCardTableAdapter reads and writes that binding.
 */
using System;
using System.Data;

namespace Tiger.EShop.Entity
{
    /// <summary>
    /// 会员: 档案、级别、积分、WWS 卡、讯息、购物记录
    /// </summary>
    public partial class CustomerDS : EntityDataSet
    {
        /// <summary>
        /// Every table the data set holds is created here. Each typed property below finds its
        /// table by name, so a table left out of this list makes its property return null instead
        /// of throwing.
        /// </summary>
        public CustomerDS() : base("CustomerDS",
            new AccountBalanceDataTable(),
            new AddressBookDataTable(),
            new CustomerDataTable(),
            new CustomerEMoneyDataTable(),
            new CustomerEMoneyHistoryDataTable(),
            new CustomerInEshopDataTable(),
            new CustomerProfileExtensionDataTable(),
            new CustomerPropertiesDataTable(),
            new CustomerRemarkDataTable(),
            new CustomerWWSCardLinksDataTable(),
            new FirstInvoiceDataTable(),
            new IndividuationDataTable(),
            new LevelDataTable(),
            new MessageBoxDataTable(),
            new MessageBox2DataTable(),
            new PasswordQuestionDataTable(),
            new PointsActivationDataTable(),
            new PointsExchangeRateDataTable(),
            new SchoolMasterDataTable(),
            new ShoppingHistoryAtWWSCardDataTable(),
            new ShoppingHistoryAtWebRegisterDataTable(),
            new UserLevelDataTable(),
            new WWSCardDataTable(),
            new WWSCardKindDataTable(),
            new WWSStudentCardAuditStateDataTable(),
            new WWSStudentCardInfoDataTable())
        {
            // Links each UserLevel row to the Level row with the same LevelID, MarketID and
            // BrandID, with the columns paired in the order written. UserLevelRow.LevelRowParent
            // reads through this relation by its name, so renaming the relation breaks that
            // property. Both tables must also be in the list above.
            Relation("FK_Level_UserLevel", "Level", "LevelID MarketID BrandID", "UserLevel", "LevelID MarketID BrandID");
        }

        /// <summary>
        /// Each property casts the table registered under this string. The string must equal the
        /// name the table gives its base constructor, not the property or class name.
        /// </summary>
        public AccountBalanceDataTable AccountBalance { get { return (AccountBalanceDataTable)Tables["AccountBalance"]; } }
        public AddressBookDataTable AddressBook { get { return (AddressBookDataTable)Tables["AddressBook"]; } }
        public CustomerDataTable Customer { get { return (CustomerDataTable)Tables["Customer"]; } }
        public CustomerEMoneyDataTable CustomerEMoney { get { return (CustomerEMoneyDataTable)Tables["CustomerEMoney"]; } }
        public CustomerEMoneyHistoryDataTable CustomerEMoneyHistory { get { return (CustomerEMoneyHistoryDataTable)Tables["CustomerEMoneyHistory"]; } }
        public CustomerInEshopDataTable CustomerInEshop { get { return (CustomerInEshopDataTable)Tables["CustomerInEshop"]; } }
        public CustomerProfileExtensionDataTable CustomerProfileExtension { get { return (CustomerProfileExtensionDataTable)Tables["CustomerProfileExtension"]; } }
        public CustomerPropertiesDataTable CustomerProperties { get { return (CustomerPropertiesDataTable)Tables["CustomerProperties"]; } }
        public CustomerRemarkDataTable CustomerRemark { get { return (CustomerRemarkDataTable)Tables["CustomerRemark"]; } }
        public CustomerWWSCardLinksDataTable CustomerWWSCardLinks { get { return (CustomerWWSCardLinksDataTable)Tables["CustomerWWSCardLinks"]; } }
        public FirstInvoiceDataTable FirstInvoice { get { return (FirstInvoiceDataTable)Tables["FirstInvoice"]; } }
        public IndividuationDataTable Individuation { get { return (IndividuationDataTable)Tables["Individuation"]; } }
        public LevelDataTable Level { get { return (LevelDataTable)Tables["Level"]; } }
        public MessageBoxDataTable MessageBox { get { return (MessageBoxDataTable)Tables["MessageBox"]; } }
        public MessageBox2DataTable MessageBox2 { get { return (MessageBox2DataTable)Tables["MessageBox2"]; } }
        public PasswordQuestionDataTable PasswordQuestion { get { return (PasswordQuestionDataTable)Tables["PasswordQuestion"]; } }
        public PointsActivationDataTable PointsActivation { get { return (PointsActivationDataTable)Tables["PointsActivation"]; } }
        public PointsExchangeRateDataTable PointsExchangeRate { get { return (PointsExchangeRateDataTable)Tables["PointsExchangeRate"]; } }
        public SchoolMasterDataTable SchoolMaster { get { return (SchoolMasterDataTable)Tables["SchoolMaster"]; } }
        public ShoppingHistoryAtWWSCardDataTable ShoppingHistoryAtWWSCard { get { return (ShoppingHistoryAtWWSCardDataTable)Tables["ShoppingHistoryAtWWSCard"]; } }
        public ShoppingHistoryAtWebRegisterDataTable ShoppingHistoryAtWebRegister { get { return (ShoppingHistoryAtWebRegisterDataTable)Tables["ShoppingHistoryAtWebRegister"]; } }
        public UserLevelDataTable UserLevel { get { return (UserLevelDataTable)Tables["UserLevel"]; } }
        public WWSCardDataTable WWSCard { get { return (WWSCardDataTable)Tables["WWSCard"]; } }
        public WWSCardKindDataTable WWSCardKind { get { return (WWSCardKindDataTable)Tables["WWSCardKind"]; } }
        public WWSStudentCardAuditStateDataTable WWSStudentCardAuditState { get { return (WWSStudentCardAuditStateDataTable)Tables["WWSStudentCardAuditState"]; } }
        public WWSStudentCardInfoDataTable WWSStudentCardInfo { get { return (WWSStudentCardInfoDataTable)Tables["WWSStudentCardInfo"]; } }

        /// <summary>会员积分账户的交易 (种类、类型、数值)</summary>
        public class AccountBalanceDataTable : EntityTable<AccountBalanceRow>
        {
            /// <summary>
            /// No key list is given, so this table has no Find method and a customer can have any
            /// number of transactions. Type is a short and Value is a decimal, matching what
            /// AccountBalanceTableAdapter.Insert writes.
            /// </summary>
            public AccountBalanceDataTable() : base("AccountBalance", "CustomerGUID:Guid Kind Type:short Value:decimal Reference Market TransactionDate:DateTime")
            {
            }
        }

        public class AccountBalanceRow : EntityRow
        {
            internal AccountBalanceRow(DataRowBuilder builder) : base(builder)
            {
            }

            public Guid CustomerGUID { get { return Get<Guid>("CustomerGUID"); } set { this["CustomerGUID"] = value; } }
            public string Kind { get { return Get<string>("Kind"); } set { this["Kind"] = value; } }
            public short Type { get { return Get<short>("Type"); } set { this["Type"] = value; } }
            public decimal Value { get { return Get<decimal>("Value"); } set { this["Value"] = value; } }
            public string Reference { get { return Get<string>("Reference"); } set { this["Reference"] = value; } }
            public string Market { get { return Get<string>("Market"); } set { this["Market"] = value; } }
            public DateTime TransactionDate { get { return Get<DateTime>("TransactionDate"); } set { this["TransactionDate"] = value; } }
        }

        /// <summary>会员的收件簿: 收件人及其名称</summary>
        public class AddressBookDataTable : EntityTable<AddressBookRow>
        {
            /// <summary>
            /// The key is the pair CustomerGuid and ReceiverGUID, and
            /// FindByCustomerGuidReceiverGUID takes them in that order. The mixed casing
            /// CustomerGuid is used the same way in the row property, the key list and the
            /// AddressBook query.
            /// </summary>
            public AddressBookDataTable() : base("AddressBook", "CustomerGuid:Guid ReceiverGUID:Guid AddressBookName CreateDate:DateTime LastModifyDate:DateTime", "CustomerGuid ReceiverGUID")
            {
            }
            public AddressBookRow NewAddressBookRow() { return (AddressBookRow)NewRow(); }
            public void AddAddressBookRow(AddressBookRow row) { Rows.Add(row); }
            public AddressBookRow FindByCustomerGuidReceiverGUID(Guid customerGuid, Guid receiverGUID) { return FindRow(customerGuid, receiverGUID); }
        }

        public class AddressBookRow : EntityRow
        {
            internal AddressBookRow(DataRowBuilder builder) : base(builder)
            {
            }

            public Guid CustomerGuid { get { return Get<Guid>("CustomerGuid"); } set { this["CustomerGuid"] = value; } }
            public Guid ReceiverGUID { get { return Get<Guid>("ReceiverGUID"); } set { this["ReceiverGUID"] = value; } }
            public string AddressBookName { get { return Get<string>("AddressBookName"); } set { this["AddressBookName"] = value; } }
            public DateTime CreateDate { get { return Get<DateTime>("CreateDate"); } set { this["CreateDate"] = value; } }
            public DateTime LastModifyDate { get { return Get<DateTime>("LastModifyDate"); } set { this["LastModifyDate"] = value; } }
        }

        /// <summary>会员档案</summary>
        public class CustomerDataTable : EntityTable<CustomerRow>
        {
            /// <summary>
            /// ContactID is the Guid that matches Contact.ContactGUID. GetDataByMobile and
            /// ContactTableAdapter.FillByCustomerGUID both join on it. No key list is given, so
            /// rows are reached only through the adapter's queries or by scanning. IsValid is kept
            /// as a string.
            /// </summary>
            public CustomerDataTable() : base("Customer", "CustomerGUID:Guid AddressID:Guid ContactID:Guid FirstName MiddleName LastName NickName Sex TitleID BirthDay:DateTime CountryID MarriageStateID OccupationID EducationID MonthIncome:int NumberOfChildren:int Distance:int IdentityCard RefuseContact:int Hobby:int IsValid")
            {
            }
            public CustomerRow NewCustomerRow() { return (CustomerRow)NewRow(); }
            public void AddCustomerRow(CustomerRow row) { Rows.Add(row); }
        }

        public class CustomerRow : EntityRow
        {
            internal CustomerRow(DataRowBuilder builder) : base(builder)
            {
            }

            public Guid CustomerGUID { get { return Get<Guid>("CustomerGUID"); } set { this["CustomerGUID"] = value; } }
            public Guid AddressID { get { return Get<Guid>("AddressID"); } set { this["AddressID"] = value; } }
            public Guid ContactID { get { return Get<Guid>("ContactID"); } set { this["ContactID"] = value; } }
            public string FirstName { get { return Get<string>("FirstName"); } set { this["FirstName"] = value; } }
            public string MiddleName { get { return Get<string>("MiddleName"); } set { this["MiddleName"] = value; } }
            public string LastName { get { return Get<string>("LastName"); } set { this["LastName"] = value; } }
            public string NickName { get { return Get<string>("NickName"); } set { this["NickName"] = value; } }
            public string Sex { get { return Get<string>("Sex"); } set { this["Sex"] = value; } }
            public string TitleID { get { return Get<string>("TitleID"); } set { this["TitleID"] = value; } }
            public DateTime BirthDay { get { return Get<DateTime>("BirthDay"); } set { this["BirthDay"] = value; } }
            public string CountryID { get { return Get<string>("CountryID"); } set { this["CountryID"] = value; } }
            public string MarriageStateID { get { return Get<string>("MarriageStateID"); } set { this["MarriageStateID"] = value; } }
            public string OccupationID { get { return Get<string>("OccupationID"); } set { this["OccupationID"] = value; } }
            public string EducationID { get { return Get<string>("EducationID"); } set { this["EducationID"] = value; } }
            public int MonthIncome { get { return Get<int>("MonthIncome"); } set { this["MonthIncome"] = value; } }
            public int NumberOfChildren { get { return Get<int>("NumberOfChildren"); } set { this["NumberOfChildren"] = value; } }
            public int Distance { get { return Get<int>("Distance"); } set { this["Distance"] = value; } }
            public string IdentityCard { get { return Get<string>("IdentityCard"); } set { this["IdentityCard"] = value; } }
            public int RefuseContact { get { return Get<int>("RefuseContact"); } set { this["RefuseContact"] = value; } }
            public int Hobby { get { return Get<int>("Hobby"); } set { this["Hobby"] = value; } }
            public string IsValid { get { return Get<string>("IsValid"); } set { this["IsValid"] = value; } }
            /// <summary>
            /// Null checks exist only for AddressID, ContactID and the three name parts. Check
            /// IsContactIDNull before following ContactID to a Contact row.
            /// </summary>
            public bool IsAddressIDNull() { return IsNull("AddressID"); }
            public bool IsContactIDNull() { return IsNull("ContactID"); }
            public bool IsFirstNameNull() { return IsNull("FirstName"); }
            public bool IsMiddleNameNull() { return IsNull("MiddleName"); }
            public bool IsLastNameNull() { return IsNull("LastName"); }
        }

        /// <summary>会员在某市场的电子币余额 (由使用记录合计)</summary>
        public class CustomerEMoneyDataTable : EntityTable<CustomerEMoneyRow>
        {
            /// <summary>
            /// No adapter here fills this table. Rows are added by value through
            /// AddCustomerEMoneyRow, one money figure per customer and market.
            /// </summary>
            public CustomerEMoneyDataTable() : base("CustomerEMoney", "CustomerGUID:Guid MarketID Money:decimal")
            {
            }
            /// <summary>
            /// The arguments go to AddRow in the schema's column order: CustomerGUID, MarketID,
            /// Money. Reordering the schema string requires reordering them here.
            /// </summary>
            public CustomerEMoneyRow AddCustomerEMoneyRow(Guid customerGUID, string marketID, decimal money) { return AddRow(customerGUID, marketID, money); }
        }

        public class CustomerEMoneyRow : EntityRow
        {
            internal CustomerEMoneyRow(DataRowBuilder builder) : base(builder)
            {
            }

            public Guid CustomerGUID { get { return Get<Guid>("CustomerGUID"); } set { this["CustomerGUID"] = value; } }
            public string MarketID { get { return Get<string>("MarketID"); } set { this["MarketID"] = value; } }
            public decimal Money { get { return Get<decimal>("Money"); } set { this["Money"] = value; } }
        }

        /// <summary>会员电子币的使用记录</summary>
        public class CustomerEMoneyHistoryDataTable : EntityTable<CustomerEMoneyHistoryRow>
        {
            /// <summary>
            /// Each row is one e-money movement. GetBalance sums Amount per customer and market
            /// across all brands, while GetDataByCustomerGUID also filters by BrandID.
            /// </summary>
            public CustomerEMoneyHistoryDataTable() : base("CustomerEMoneyHistory", "CustomerGUID:Guid BrandID MarketID TransactionDate:DateTime Amount:decimal Reference")
            {
            }
        }

        public class CustomerEMoneyHistoryRow : EntityRow
        {
            internal CustomerEMoneyHistoryRow(DataRowBuilder builder) : base(builder)
            {
            }

            public Guid CustomerGUID { get { return Get<Guid>("CustomerGUID"); } set { this["CustomerGUID"] = value; } }
            public string BrandID { get { return Get<string>("BrandID"); } set { this["BrandID"] = value; } }
            public string MarketID { get { return Get<string>("MarketID"); } set { this["MarketID"] = value; } }
            public DateTime TransactionDate { get { return Get<DateTime>("TransactionDate"); } set { this["TransactionDate"] = value; } }
            public decimal Amount { get { return Get<decimal>("Amount"); } set { this["Amount"] = value; } }
            public string Reference { get { return Get<string>("Reference"); } set { this["Reference"] = value; } }
        }

        /// <summary>会员在网店的状态 (锁定、支付宝)</summary>
        public class CustomerInEshopDataTable : EntityTable<CustomerInEshopRow>
        {
            /// <summary>
            /// SimplyID is an int, and Lock and IsAlipay are strings. A row created by
            /// CustomerInEshopTableAdapter.SetLock starts with SimplyID -1 and IsAlipay 'Y'.
            /// </summary>
            public CustomerInEshopDataTable() : base("CustomerInEshop", "CustomerGUID:Guid SimplyID:int Lock IsAlipay")
            {
            }
            public CustomerInEshopRow NewCustomerInEshopRow() { return (CustomerInEshopRow)NewRow(); }
            public void AddCustomerInEshopRow(CustomerInEshopRow row) { Rows.Add(row); }
        }

        public class CustomerInEshopRow : EntityRow
        {
            internal CustomerInEshopRow(DataRowBuilder builder) : base(builder)
            {
            }

            public Guid CustomerGUID { get { return Get<Guid>("CustomerGUID"); } set { this["CustomerGUID"] = value; } }
            public int SimplyID { get { return Get<int>("SimplyID"); } set { this["SimplyID"] = value; } }
            public string Lock { get { return Get<string>("Lock"); } set { this["Lock"] = value; } }
            public string IsAlipay { get { return Get<string>("IsAlipay"); } set { this["IsAlipay"] = value; } }
        }

        /// <summary>会员档案的扩展项 (键值)</summary>
        public class CustomerProfileExtensionDataTable : EntityTable<CustomerProfileExtensionRow>
        {
            /// <summary>
            /// Each extension is a string key and value per customer. FindByCustomerGUIDPropertyKey
            /// takes the key columns in the listed order. AddCustomerProfileExtensionRow passes all
            /// three columns to AddRow in schema order.
            /// </summary>
            public CustomerProfileExtensionDataTable() : base("CustomerProfileExtension", "CustomerGUID:Guid PropertyKey PropertyValue", "CustomerGUID PropertyKey")
            {
            }
            public CustomerProfileExtensionRow FindByCustomerGUIDPropertyKey(Guid customerGUID, string propertyKey) { return FindRow(customerGUID, propertyKey); }
            public CustomerProfileExtensionRow AddCustomerProfileExtensionRow(Guid customerGUID, string propertyKey, string propertyValue) { return AddRow(customerGUID, propertyKey, propertyValue); }
        }

        public class CustomerProfileExtensionRow : EntityRow
        {
            internal CustomerProfileExtensionRow(DataRowBuilder builder) : base(builder)
            {
            }

            public Guid CustomerGUID { get { return Get<Guid>("CustomerGUID"); } set { this["CustomerGUID"] = value; } }
            public string PropertyKey { get { return Get<string>("PropertyKey"); } set { this["PropertyKey"] = value; } }
            public string PropertyValue { get { return Get<string>("PropertyValue"); } set { this["PropertyValue"] = value; } }
        }

        /// <summary>会员档案的可选项 (称谓、婚姻、职业、教育程度 ...), 按国家</summary>
        public class CustomerPropertiesDataTable : EntityTable<CustomerPropertiesRow>
        {
            /// <summary>
            /// The options are keyed by country, property type and option ID, and Sort gives the
            /// display order. FillByCountryID loads them ordered by PropertyType and then Sort, so
            /// each type's options come back together and sorted.
            /// </summary>
            public CustomerPropertiesDataTable() : base("CustomerProperties", "CountryID PropertyType PropertyID Description Sort:int", "CountryID PropertyType PropertyID")
            {
            }
        }

        public class CustomerPropertiesRow : EntityRow
        {
            internal CustomerPropertiesRow(DataRowBuilder builder) : base(builder)
            {
            }

            public string CountryID { get { return Get<string>("CountryID"); } set { this["CountryID"] = value; } }
            public string PropertyType { get { return Get<string>("PropertyType"); } set { this["PropertyType"] = value; } }
            public string PropertyID { get { return Get<string>("PropertyID"); } set { this["PropertyID"] = value; } }
            public string Description { get { return Get<string>("Description"); } set { this["Description"] = value; } }
            public int Sort { get { return Get<int>("Sort"); } set { this["Sort"] = value; } }
        }

        /// <summary>会员备忘录</summary>
        public class CustomerRemarkDataTable : EntityTable<CustomerRemarkRow>
        {
            public CustomerRemarkDataTable() : base("CustomerRemark", "CustomerGUID:Guid Remark CreateDate:DateTime")
            {
            }
        }

        public class CustomerRemarkRow : EntityRow
        {
            internal CustomerRemarkRow(DataRowBuilder builder) : base(builder)
            {
            }

            public Guid CustomerGUID { get { return Get<Guid>("CustomerGUID"); } set { this["CustomerGUID"] = value; } }
            public string Remark { get { return Get<string>("Remark"); } set { this["Remark"] = value; } }
            public DateTime CreateDate { get { return Get<DateTime>("CreateDate"); } set { this["CreateDate"] = value; } }
        }

        /// <summary>WWS 卡的关联号码</summary>
        public class CustomerWWSCardLinksDataTable : EntityTable<CustomerWWSCardLinksRow>
        {
            /// <summary>
            /// LinkType is an int that GetWWSCardNo matches exactly. There is no key list, so a
            /// card can have several link rows of different types.
            /// </summary>
            public CustomerWWSCardLinksDataTable() : base("CustomerWWSCardLinks", "WWSCardNo LinkType:int LinkNumber")
            {
            }
        }

        public class CustomerWWSCardLinksRow : EntityRow
        {
            internal CustomerWWSCardLinksRow(DataRowBuilder builder) : base(builder)
            {
            }

            public string WWSCardNo { get { return Get<string>("WWSCardNo"); } set { this["WWSCardNo"] = value; } }
            public int LinkType { get { return Get<int>("LinkType"); } set { this["LinkType"] = value; } }
            public string LinkNumber { get { return Get<string>("LinkNumber"); } set { this["LinkNumber"] = value; } }
        }

        /// <summary>会员的首张发票</summary>
        public class FirstInvoiceDataTable : EntityTable<FirstInvoiceRow>
        {
            /// <summary>
            /// Uses the same TransactionDate, Shop, Crid and Invoice columns as the shopping
            /// history tables, tagged with the customer GUID. No key list is given.
            /// </summary>
            public FirstInvoiceDataTable() : base("FirstInvoice", "CustomerGUID:Guid TransactionDate:DateTime Shop Crid Invoice:int")
            {
            }
        }

        public class FirstInvoiceRow : EntityRow
        {
            internal FirstInvoiceRow(DataRowBuilder builder) : base(builder)
            {
            }

            public Guid CustomerGUID { get { return Get<Guid>("CustomerGUID"); } set { this["CustomerGUID"] = value; } }
            public DateTime TransactionDate { get { return Get<DateTime>("TransactionDate"); } set { this["TransactionDate"] = value; } }
            public string Shop { get { return Get<string>("Shop"); } set { this["Shop"] = value; } }
            public string Crid { get { return Get<string>("Crid"); } set { this["Crid"] = value; } }
            public int Invoice { get { return Get<int>("Invoice"); } set { this["Invoice"] = value; } }
        }

        /// <summary>WWS 卡的个人密码</summary>
        public class IndividuationDataTable : EntityTable<IndividuationRow>
        {
            /// <summary>
            /// The Password string is compared with plain equality in GetWWSCardNo.
            /// SetPasswordIfEmpty treats NULL and '' alike as no password.
            /// </summary>
            public IndividuationDataTable() : base("Individuation", "WWSCardNo Password")
            {
            }
        }

        public class IndividuationRow : EntityRow
        {
            internal IndividuationRow(DataRowBuilder builder) : base(builder)
            {
            }

            public string WWSCardNo { get { return Get<string>("WWSCardNo"); } set { this["WWSCardNo"] = value; } }
            public string Password { get { return Get<string>("Password"); } set { this["Password"] = value; } }
        }

        /// <summary>会员级别: 折扣、付款方式、菜单级别</summary>
        public class LevelDataTable : EntityTable<LevelRow>
        {
            /// <summary>
            /// The key is LevelID, MarketID and BrandID, the same three columns that
            /// FK_Level_UserLevel uses on the parent side. The discount and payment settings are
            /// ints, except BackOrderExtraDiscount, which is a decimal. The Discont spelling is
            /// part of the column names.
            /// </summary>
            public LevelDataTable() : base("Level", "LevelID MarketID BrandID LocalDescription RetailOrWholeSale WWSRegion WWSLevel DiscontInEShop:int WWSDiscontInEShop:int BirthdayDiscontInEShop:int OutletDiscount:int BackOrderExtraDiscount:decimal MenuLevel:int DefaultPayment:int ShowDefaultPayment:int Payments:int PermitID:int", "LevelID MarketID BrandID")
            {
            }
            public LevelRow NewLevelRow() { return (LevelRow)NewRow(); }
            /// <summary>
            /// Arguments come in key order: LevelID, MarketID, BrandID. UserLevel's own key starts
            /// with BrandID instead.
            /// </summary>
            public LevelRow FindByLevelIDMarketIDBrandID(string levelID, string marketID, string brandID) { return FindRow(levelID, marketID, brandID); }
        }

        public class LevelRow : EntityRow
        {
            internal LevelRow(DataRowBuilder builder) : base(builder)
            {
            }

            public string LevelID { get { return Get<string>("LevelID"); } set { this["LevelID"] = value; } }
            public string MarketID { get { return Get<string>("MarketID"); } set { this["MarketID"] = value; } }
            public string BrandID { get { return Get<string>("BrandID"); } set { this["BrandID"] = value; } }
            public string LocalDescription { get { return Get<string>("LocalDescription"); } set { this["LocalDescription"] = value; } }
            public string RetailOrWholeSale { get { return Get<string>("RetailOrWholeSale"); } set { this["RetailOrWholeSale"] = value; } }
            public string WWSRegion { get { return Get<string>("WWSRegion"); } set { this["WWSRegion"] = value; } }
            public string WWSLevel { get { return Get<string>("WWSLevel"); } set { this["WWSLevel"] = value; } }
            public int DiscontInEShop { get { return Get<int>("DiscontInEShop"); } set { this["DiscontInEShop"] = value; } }
            public int WWSDiscontInEShop { get { return Get<int>("WWSDiscontInEShop"); } set { this["WWSDiscontInEShop"] = value; } }
            public int BirthdayDiscontInEShop { get { return Get<int>("BirthdayDiscontInEShop"); } set { this["BirthdayDiscontInEShop"] = value; } }
            public int OutletDiscount { get { return Get<int>("OutletDiscount"); } set { this["OutletDiscount"] = value; } }
            public decimal BackOrderExtraDiscount { get { return Get<decimal>("BackOrderExtraDiscount"); } set { this["BackOrderExtraDiscount"] = value; } }
            public int MenuLevel { get { return Get<int>("MenuLevel"); } set { this["MenuLevel"] = value; } }
            public int DefaultPayment { get { return Get<int>("DefaultPayment"); } set { this["DefaultPayment"] = value; } }
            public int ShowDefaultPayment { get { return Get<int>("ShowDefaultPayment"); } set { this["ShowDefaultPayment"] = value; } }
            public int Payments { get { return Get<int>("Payments"); } set { this["Payments"] = value; } }
            public int PermitID { get { return Get<int>("PermitID"); } set { this["PermitID"] = value; } }
        }

        /// <summary>会员站内信</summary>
        public class MessageBoxDataTable : EntityTable<MessageBoxRow>
        {
            /// <summary>
            /// No key list is given. Rows are read per customer, and their Status is changed only
            /// through UpdateStatus, which matches on CustomerGUID plus MessageSequenceGUID.
            /// </summary>
            public MessageBoxDataTable() : base("MessageBox", "CustomerGUID:Guid MessageSequenceGUID:Guid Status CreateDate:DateTime")
            {
            }
        }

        public class MessageBoxRow : EntityRow
        {
            internal MessageBoxRow(DataRowBuilder builder) : base(builder)
            {
            }

            public Guid CustomerGUID { get { return Get<Guid>("CustomerGUID"); } set { this["CustomerGUID"] = value; } }
            public Guid MessageSequenceGUID { get { return Get<Guid>("MessageSequenceGUID"); } set { this["MessageSequenceGUID"] = value; } }
            public string Status { get { return Get<string>("Status"); } set { this["Status"] = value; } }
            public DateTime CreateDate { get { return Get<DateTime>("CreateDate"); } set { this["CreateDate"] = value; } }
        }

        /// <summary>联盟会员讯息 (标题、简述、内容的资源键)</summary>
        public class MessageBox2DataTable : EntityTable<MessageBox2Row>
        {
            /// <summary>
            /// The key is CustomerGUID and MsgID. AddMessageBox2Row passes all nine values in
            /// schema order. ReadDate is a non-nullable DateTime parameter, so a new message needs
            /// some ReadDate value even when it is unread.
            /// </summary>
            public MessageBox2DataTable() : base("MessageBox2", "CustomerGUID:Guid MsgID:Guid MsgType Title ShortDesc Content CreateDate:DateTime ReadDate:DateTime State", "CustomerGUID MsgID")
            {
            }
            public MessageBox2Row FindByCustomerGUIDMsgID(Guid customerGUID, Guid msgID) { return FindRow(customerGUID, msgID); }
            public MessageBox2Row AddMessageBox2Row(Guid customerGUID, Guid msgID, string msgType, string title, string shortDesc, string content, DateTime createDate, DateTime readDate, string state) { return AddRow(customerGUID, msgID, msgType, title, shortDesc, content, createDate, readDate, state); }
        }

        public class MessageBox2Row : EntityRow
        {
            internal MessageBox2Row(DataRowBuilder builder) : base(builder)
            {
            }

            public Guid CustomerGUID { get { return Get<Guid>("CustomerGUID"); } set { this["CustomerGUID"] = value; } }
            public Guid MsgID { get { return Get<Guid>("MsgID"); } set { this["MsgID"] = value; } }
            public string MsgType { get { return Get<string>("MsgType"); } set { this["MsgType"] = value; } }
            public string Title { get { return Get<string>("Title"); } set { this["Title"] = value; } }
            public string ShortDesc { get { return Get<string>("ShortDesc"); } set { this["ShortDesc"] = value; } }
            public string Content { get { return Get<string>("Content"); } set { this["Content"] = value; } }
            public DateTime CreateDate { get { return Get<DateTime>("CreateDate"); } set { this["CreateDate"] = value; } }
            public DateTime ReadDate { get { return Get<DateTime>("ReadDate"); } set { this["ReadDate"] = value; } }
            public string State { get { return Get<string>("State"); } set { this["State"] = value; } }
        }

        /// <summary>会员的密码提示问题</summary>
        public class PasswordQuestionDataTable : EntityTable<PasswordQuestionRow>
        {
            public PasswordQuestionDataTable() : base("PasswordQuestion", "CustomerGUID:Guid Question Answer")
            {
            }
        }

        public class PasswordQuestionRow : EntityRow
        {
            internal PasswordQuestionRow(DataRowBuilder builder) : base(builder)
            {
            }

            public Guid CustomerGUID { get { return Get<Guid>("CustomerGUID"); } set { this["CustomerGUID"] = value; } }
            public string Question { get { return Get<string>("Question"); } set { this["Question"] = value; } }
            public string Answer { get { return Get<string>("Answer"); } set { this["Answer"] = value; } }
        }

        /// <summary>待激活的积分</summary>
        public class PointsActivationDataTable : EntityTable<PointsActivationRow>
        {
            /// <summary>
            /// Mirrors AccountBalance's columns and adds ActiveKey, which groups pending entries
            /// for activation, and Activation, the flag that Insert sets to 'N' and Activate turns
            /// to 'Y'.
            /// </summary>
            public PointsActivationDataTable() : base("PointsActivation", "ActiveKey:Guid CustomerGUID:Guid Kind Type:short Value:decimal Reference Market TransactionDate:DateTime Activation")
            {
            }
        }

        public class PointsActivationRow : EntityRow
        {
            internal PointsActivationRow(DataRowBuilder builder) : base(builder)
            {
            }

            public Guid ActiveKey { get { return Get<Guid>("ActiveKey"); } set { this["ActiveKey"] = value; } }
            public Guid CustomerGUID { get { return Get<Guid>("CustomerGUID"); } set { this["CustomerGUID"] = value; } }
            public string Kind { get { return Get<string>("Kind"); } set { this["Kind"] = value; } }
            public short Type { get { return Get<short>("Type"); } set { this["Type"] = value; } }
            public decimal Value { get { return Get<decimal>("Value"); } set { this["Value"] = value; } }
            public string Reference { get { return Get<string>("Reference"); } set { this["Reference"] = value; } }
            public string Market { get { return Get<string>("Market"); } set { this["Market"] = value; } }
            public DateTime TransactionDate { get { return Get<DateTime>("TransactionDate"); } set { this["TransactionDate"] = value; } }
            public string Activation { get { return Get<string>("Activation"); } set { this["Activation"] = value; } }
        }

        /// <summary>市场间积分的汇率</summary>
        public class PointsExchangeRateDataTable : EntityTable<PointsExchangeRateRow>
        {
            /// <summary>
            /// No key list is given. The adapter loads either every rate or the rates into one
            /// ToMarket. Choosing among several TransactionDate values is left to whoever reads the
            /// rows.
            /// </summary>
            public PointsExchangeRateDataTable() : base("PointsExchangeRate", "FromMarket ToMarket TransactionDate:DateTime ExchangeRate:decimal Multiply:decimal")
            {
            }
        }

        public class PointsExchangeRateRow : EntityRow
        {
            internal PointsExchangeRateRow(DataRowBuilder builder) : base(builder)
            {
            }

            public string FromMarket { get { return Get<string>("FromMarket"); } set { this["FromMarket"] = value; } }
            public string ToMarket { get { return Get<string>("ToMarket"); } set { this["ToMarket"] = value; } }
            public DateTime TransactionDate { get { return Get<DateTime>("TransactionDate"); } set { this["TransactionDate"] = value; } }
            public decimal ExchangeRate { get { return Get<decimal>("ExchangeRate"); } set { this["ExchangeRate"] = value; } }
            public decimal Multiply { get { return Get<decimal>("Multiply"); } set { this["Multiply"] = value; } }
        }

        /// <summary>学校</summary>
        public class SchoolMasterDataTable : EntityTable<SchoolMasterRow>
        {
            public SchoolMasterDataTable() : base("SchoolMaster", "SchoolID:int SchoolName")
            {
            }
        }

        public class SchoolMasterRow : EntityRow
        {
            internal SchoolMasterRow(DataRowBuilder builder) : base(builder)
            {
            }

            public int SchoolID { get { return Get<int>("SchoolID"); } set { this["SchoolID"] = value; } }
            public string SchoolName { get { return Get<string>("SchoolName"); } set { this["SchoolName"] = value; } }
        }

        /// <summary>WWS 卡的购物记录</summary>
        public class ShoppingHistoryAtWWSCardDataTable : EntityTable<ShoppingHistoryAtWWSCardRow>
        {
            /// <summary>
            /// There is no key list. Rows belong to the WWS customer GUID that the adapter filters
            /// on.
            /// </summary>
            public ShoppingHistoryAtWWSCardDataTable() : base("ShoppingHistoryAtWWSCard", "TransactionDate:DateTime Shop Crid Invoice:int CustomerGUID:Guid")
            {
            }
        }

        public class ShoppingHistoryAtWWSCardRow : EntityRow
        {
            internal ShoppingHistoryAtWWSCardRow(DataRowBuilder builder) : base(builder)
            {
            }

            public DateTime TransactionDate { get { return Get<DateTime>("TransactionDate"); } set { this["TransactionDate"] = value; } }
            public string Shop { get { return Get<string>("Shop"); } set { this["Shop"] = value; } }
            public string Crid { get { return Get<string>("Crid"); } set { this["Crid"] = value; } }
            public int Invoice { get { return Get<int>("Invoice"); } set { this["Invoice"] = value; } }
            public Guid CustomerGUID { get { return Get<Guid>("CustomerGUID"); } set { this["CustomerGUID"] = value; } }
        }

        /// <summary>在网上登记的发票</summary>
        public class ShoppingHistoryAtWebRegisterDataTable : EntityTable<ShoppingHistoryAtWebRegisterRow>
        {
            /// <summary>
            /// Same invoice columns as ShoppingHistoryAtWWSCard, plus Iden, MarketID and
            /// RegisterDate. Insert stamps RegisterDate with the database's NOW(), and
            /// GetCountSince counts on that column.
            /// </summary>
            public ShoppingHistoryAtWebRegisterDataTable() : base("ShoppingHistoryAtWebRegister", "TransactionDate:DateTime Shop Crid Invoice:int CustomerGUID:Guid Iden MarketID RegisterDate:DateTime")
            {
            }
        }

        public class ShoppingHistoryAtWebRegisterRow : EntityRow
        {
            internal ShoppingHistoryAtWebRegisterRow(DataRowBuilder builder) : base(builder)
            {
            }

            public DateTime TransactionDate { get { return Get<DateTime>("TransactionDate"); } set { this["TransactionDate"] = value; } }
            public string Shop { get { return Get<string>("Shop"); } set { this["Shop"] = value; } }
            public string Crid { get { return Get<string>("Crid"); } set { this["Crid"] = value; } }
            public int Invoice { get { return Get<int>("Invoice"); } set { this["Invoice"] = value; } }
            public Guid CustomerGUID { get { return Get<Guid>("CustomerGUID"); } set { this["CustomerGUID"] = value; } }
            public string Iden { get { return Get<string>("Iden"); } set { this["Iden"] = value; } }
            public string MarketID { get { return Get<string>("MarketID"); } set { this["MarketID"] = value; } }
            public DateTime RegisterDate { get { return Get<DateTime>("RegisterDate"); } set { this["RegisterDate"] = value; } }
        }

        /// <summary>会员在 CRM 中的级别</summary>
        public class UserLevelDataTable : EntityTable<UserLevelRow>
        {
            /// <summary>
            /// The key order is BrandID, MarketID, CustomerGuid, and
            /// FindByBrandIDMarketIDCustomerGuid takes its arguments in that order.
            /// </summary>
            public UserLevelDataTable() : base("UserLevel", "BrandID MarketID CustomerGuid:Guid LevelID", "BrandID MarketID CustomerGuid")
            {
            }
            public UserLevelRow FindByBrandIDMarketIDCustomerGuid(string brandID, string marketID, Guid customerGuid) { return FindRow(brandID, marketID, customerGuid); }
        }

        public class UserLevelRow : EntityRow
        {
            internal UserLevelRow(DataRowBuilder builder) : base(builder)
            {
            }

            public string BrandID { get { return Get<string>("BrandID"); } set { this["BrandID"] = value; } }
            public string MarketID { get { return Get<string>("MarketID"); } set { this["MarketID"] = value; } }
            public Guid CustomerGuid { get { return Get<Guid>("CustomerGuid"); } set { this["CustomerGuid"] = value; } }
            public string LevelID { get { return Get<string>("LevelID"); } set { this["LevelID"] = value; } }
            /// <summary>
            /// Follows FK_Level_UserLevel to the Level row with the same LevelID, MarketID and
            /// BrandID. It yields null unless that Level row is loaded into the same data set.
            /// LevelTableAdapter.FillByMarketID loads every brand of a market for this purpose.
            /// </summary>
            public LevelRow LevelRowParent { get { return (LevelRow)GetParentRow("FK_Level_UserLevel"); } }
        }

        /// <summary>会员的 WWS 卡</summary>
        public class WWSCardDataTable : EntityTable<WWSCardRow>
        {
            public WWSCardDataTable() : base("WWSCard", "WWSCardNo CustomerGUID:Guid WWSRegion WWSLevel WWSJoinShop WWSJoinDate:DateTime")
            {
            }
        }

        public class WWSCardRow : EntityRow
        {
            internal WWSCardRow(DataRowBuilder builder) : base(builder)
            {
            }

            public string WWSCardNo { get { return Get<string>("WWSCardNo"); } set { this["WWSCardNo"] = value; } }
            public Guid CustomerGUID { get { return Get<Guid>("CustomerGUID"); } set { this["CustomerGUID"] = value; } }
            public string WWSRegion { get { return Get<string>("WWSRegion"); } set { this["WWSRegion"] = value; } }
            public string WWSLevel { get { return Get<string>("WWSLevel"); } set { this["WWSLevel"] = value; } }
            public string WWSJoinShop { get { return Get<string>("WWSJoinShop"); } set { this["WWSJoinShop"] = value; } }
            public DateTime WWSJoinDate { get { return Get<DateTime>("WWSJoinDate"); } set { this["WWSJoinDate"] = value; } }
        }

        /// <summary>WWS 卡的种类 (按地区的有效天数)</summary>
        public class WWSCardKindDataTable : EntityTable<WWSCardKindRow>
        {
            /// <summary>
            /// Keyed by WWSRegion alone, so once Fill has loaded all regions, FindByWWSRegion
            /// returns the one WWSPeriod for a region from memory.
            /// </summary>
            public WWSCardKindDataTable() : base("WWSCardKind", "WWSRegion WWSPeriod:int", "WWSRegion")
            {
            }
            public WWSCardKindRow FindByWWSRegion(string wWSRegion) { return FindRow(wWSRegion); }
        }

        public class WWSCardKindRow : EntityRow
        {
            internal WWSCardKindRow(DataRowBuilder builder) : base(builder)
            {
            }

            public string WWSRegion { get { return Get<string>("WWSRegion"); } set { this["WWSRegion"] = value; } }
            public int WWSPeriod { get { return Get<int>("WWSPeriod"); } set { this["WWSPeriod"] = value; } }
        }

        /// <summary>WWS 学生卡的审核状态</summary>
        public class WWSStudentCardAuditStateDataTable : EntityTable<WWSStudentCardAuditStateRow>
        {
            /// <summary>
            /// Rows are identified by the Guid WWSCardID, not by the string WWSCardNo used in
            /// WWSCard. The adapter loads and saves by that Guid.
            /// </summary>
            public WWSStudentCardAuditStateDataTable() : base("WWSStudentCardAuditState", "WWSCardID:Guid IsIDCardValid IsStudentCardValid Comment Auditor EffectDate:DateTime AuditDate:DateTime IsUserRead")
            {
            }
        }

        public class WWSStudentCardAuditStateRow : EntityRow
        {
            internal WWSStudentCardAuditStateRow(DataRowBuilder builder) : base(builder)
            {
            }

            public Guid WWSCardID { get { return Get<Guid>("WWSCardID"); } set { this["WWSCardID"] = value; } }
            public string IsIDCardValid { get { return Get<string>("IsIDCardValid"); } set { this["IsIDCardValid"] = value; } }
            public string IsStudentCardValid { get { return Get<string>("IsStudentCardValid"); } set { this["IsStudentCardValid"] = value; } }
            public string Comment { get { return Get<string>("Comment"); } set { this["Comment"] = value; } }
            public string Auditor { get { return Get<string>("Auditor"); } set { this["Auditor"] = value; } }
            public DateTime EffectDate { get { return Get<DateTime>("EffectDate"); } set { this["EffectDate"] = value; } }
            public DateTime AuditDate { get { return Get<DateTime>("AuditDate"); } set { this["AuditDate"] = value; } }
            public string IsUserRead { get { return Get<string>("IsUserRead"); } set { this["IsUserRead"] = value; } }
        }

        /// <summary>WWS 学生卡信息</summary>
        public class WWSStudentCardInfoDataTable : EntityTable<WWSStudentCardInfoRow>
        {
            /// <summary>
            /// SchoolID is an int that points into SchoolMaster's SchoolID. GradeDate is a
            /// DateTime.
            /// </summary>
            public WWSStudentCardInfoDataTable() : base("WWSStudentCardInfo", "WWSCardID:Guid SchoolID:int StudentCardID GradeDate:DateTime")
            {
            }
        }

        public class WWSStudentCardInfoRow : EntityRow
        {
            internal WWSStudentCardInfoRow(DataRowBuilder builder) : base(builder)
            {
            }

            public Guid WWSCardID { get { return Get<Guid>("WWSCardID"); } set { this["WWSCardID"] = value; } }
            public int SchoolID { get { return Get<int>("SchoolID"); } set { this["SchoolID"] = value; } }
            public string StudentCardID { get { return Get<string>("StudentCardID"); } set { this["StudentCardID"] = value; } }
            public DateTime GradeDate { get { return Get<DateTime>("GradeDate"); } set { this["GradeDate"] = value; } }
        }
    }
}

namespace Tiger.EShop.Entity.CustomerDSTableAdapters
{
    /// <summary>
    /// 会员档案
    /// </summary>
    public class CustomerTableAdapter : EntityTableAdapter
    {
        /// <summary>某会员的档案</summary>
        public CustomerDS.CustomerDataTable GetDataByCustomerGUID(Guid customerGUID)
        {
            // Query builds and returns a new table from the SELECT. FillByCustomerGUID below runs
            // the same statement into a table the caller supplies.
            return Query<CustomerDS.CustomerDataTable>("SELECT * FROM Customer WHERE CustomerGUID = @p0", customerGUID);
        }

        public int FillByCustomerGUID(CustomerDS.CustomerDataTable table, Guid customerGUID)
        {
            return FillTable(table, "SELECT * FROM Customer WHERE CustomerGUID = @p0", customerGUID);
        }

        /// <summary>手机号码为 mobile 的会员 (经由联络方式)</summary>
        public CustomerDS.CustomerDataTable GetDataByMobile(string mobile)
        {
            // Joins through Contact on ContactGUID = ContactID, so a customer with a NULL
            // ContactID or no Contact row is never found. Every customer whose contact has this
            // mobile number comes back.
            return Query<CustomerDS.CustomerDataTable>("SELECT c.* FROM Customer c JOIN Contact t ON t.ContactGUID = c.ContactID WHERE t.Mobile = @p0", mobile);
        }

        /// <summary>除某会员外, 昵称为 nickName 的会员</summary>
        public CustomerDS.CustomerDataTable GetDataByNickName(string nickName, Guid exceptCustomerGUID)
        {
            // Returns customers other than exceptCustomerGUID who have exactly this nickname. An
            // empty table means no other customer uses it.
            return Query<CustomerDS.CustomerDataTable>("SELECT * FROM Customer WHERE NickName = @p0 AND CustomerGUID <> @p1", nickName, exceptCustomerGUID);
        }

        /// <summary>除某会员外, 使用该身份证号码的会员数</summary>
        public int GetCountByIdentityCard(Guid exceptCustomerGUID, string identityCard)
        {
            // Parameters are bound by position, so @p0 is exceptCustomerGUID and @p1 is
            // identityCard, even though the SQL names @p1 first. Swapping the arguments would
            // compare the card number against CustomerGUID. COUNT(*) always yields one row.
            return Convert.ToInt32(Scalar("SELECT COUNT(*) FROM Customer WHERE IdentityCard = @p1 AND CustomerGUID <> @p0", exceptCustomerGUID, identityCard));
        }

        public int Update(CustomerDS.CustomerDataTable table) { return UpdateTable(table); }
    }

    /// <summary>
    /// 会员在网店的状态 (锁定、支付宝)
    /// </summary>
    public class CustomerInEshopTableAdapter : EntityTableAdapter
    {
        public int FillByCustomerGUID(CustomerDS.CustomerInEshopDataTable table, Guid customerGUID)
        {
            return FillTable(table, "SELECT * FROM CustomerInEshop WHERE CustomerGUID = @p0", customerGUID);
        }

        /// <summary>设定会员的锁定标记 (没有记录时新增)</summary>
        public int SetLock(Guid customerGUID, string lockFlag)
        {
            // Inserts a row with SimplyID -1 and IsAlipay 'Y' when no row collides on the table's
            // unique key. On a collision only Lock changes, and the existing SimplyID and IsAlipay
            // stay. Lock is quoted in backticks because LOCK is a MySQL keyword.
            return Execute("INSERT INTO CustomerInEshop (CustomerGUID, SimplyID, `Lock`, IsAlipay) VALUES (@p0, -1, @p1, 'Y') ON DUPLICATE KEY UPDATE `Lock` = @p1", customerGUID, lockFlag);
        }

        public int Update(CustomerDS.CustomerInEshopDataTable table) { return UpdateTable(table); }
    }

    /// <summary>
    /// 会员的密码提示问题
    /// </summary>
    public class PasswordQuestionTableAdapter : EntityTableAdapter
    {
        public int FillByCustomerGUID(CustomerDS.PasswordQuestionDataTable table, Guid customerGUID)
        {
            return FillTable(table, "SELECT * FROM PasswordQuestion WHERE CustomerGUID = @p0", customerGUID);
        }

        /// <summary>保存 (新增或修改) 会员的密码提示问题</summary>
        public int Save(Guid customerGUID, string question, string answer)
        {
            // REPLACE removes any row that collides on a unique key and then inserts this one. A
            // single call therefore both creates and overwrites, with every column taken from this
            // call.
            return Execute("REPLACE INTO PasswordQuestion (CustomerGUID, Question, Answer) VALUES (@p0, @p1, @p2)", customerGUID, question, answer);
        }

        public int Update(CustomerDS.PasswordQuestionDataTable table) { return UpdateTable(table); }
    }

    /// <summary>
    /// 会员站内信
    /// </summary>
    public class MessageBoxTableAdapter : EntityTableAdapter
    {
        public int FillByCustomerGUID(CustomerDS.MessageBoxDataTable table, Guid customerGUID)
        {
            // Lists oldest first, unlike MessageBox2, which lists newest first. Rows with status X
            // are not filtered out here, so callers see deleted messages unless they skip them.
            return FillTable(table, "SELECT * FROM MessageBox WHERE CustomerGUID = @p0 ORDER BY CreateDate", customerGUID);
        }

        /// <summary>设定讯息状态 (Y 已读, X 删除)</summary>
        public int UpdateStatus(Guid customerGUID, Guid messageSequenceGUID, string status)
        {
            // Matches one message by the GUID pair and writes the status string unchecked. A pair
            // that matches nothing changes no row.
            return Execute("UPDATE MessageBox SET Status = @p2 WHERE CustomerGUID = @p0 AND MessageSequenceGUID = @p1", customerGUID, messageSequenceGUID, status);
        }
    }

    /// <summary>
    /// 联盟会员讯息
    /// </summary>
    public class MessageBox2TableAdapter : EntityTableAdapter
    {
        public int FillByCustomerGUID(CustomerDS.MessageBox2DataTable table, Guid customerGUID)
        {
            return FillTable(table, "SELECT * FROM MessageBox2 WHERE CustomerGUID = @p0 ORDER BY CreateDate DESC", customerGUID);
        }

        /// <summary>
        /// Takes an array of rows rather than the whole table, so a caller can write back only the
        /// messages it changed.
        /// </summary>
        public int Update(DataRow[] rows) { return UpdateRows(rows); }
    }

    /// <summary>
    /// 会员积分账户的交易; 积分记在会员所绑定的 WWS 会员上, 没有时记在网店会员上, 读时两者合并
    /// </summary>
    public class AccountBalanceTableAdapter : EntityTableAdapter
    {
        /// <summary>两个账户 (网店会员和其 WWS 会员) 除某种类外的交易</summary>
        public int FillByCustomerGUIDs(CustomerDS.AccountBalanceDataTable table, Guid customerGUID, Guid wwsCustomerGUID, string exceptKind)
        {
            // IFNULL turns a NULL Kind into '' before comparing, so transactions without a kind
            // are kept. A bare Kind <> @p2 would be NULL for them and drop them. Example: with
            // exceptKind 'X', kinds 'A' and NULL stay and 'X' goes. Passing the same GUID twice is
            // harmless, because IN matches each row once.
            return FillTable(table, "SELECT * FROM AccountBalance WHERE CustomerGUID IN (@p0, @p1) AND IFNULL(Kind, '') <> @p2 ORDER BY TransactionDate", customerGUID, wwsCustomerGUID, exceptKind);
        }

        /// <summary>两个账户某种类的交易</summary>
        public CustomerDS.AccountBalanceDataTable GetDataByKind(Guid customerGUID, Guid wwsCustomerGUID, string kind)
        {
            // Uses plain equality, so rows with a NULL Kind never match. Rows from both accounts
            // come back merged, oldest first.
            return Query<CustomerDS.AccountBalanceDataTable>("SELECT * FROM AccountBalance WHERE CustomerGUID IN (@p0, @p1) AND Kind = @p2 ORDER BY TransactionDate", customerGUID, wwsCustomerGUID, kind);
        }

        /// <summary>两个账户在某市场某种类的合计</summary>
        public decimal GetKindSum(Guid customerGUID, Guid wwsCustomerGUID, string kind, string market)
        {
            // SUM over no matching rows is NULL, which IFNULL turns into 0. A customer with no
            // such transactions therefore gets 0. Unlike the fills above, this one is limited to a
            // single Market.
            return Convert.ToDecimal(Scalar("SELECT IFNULL(SUM(Value), 0) FROM AccountBalance WHERE CustomerGUID IN (@p0, @p1) AND Kind = @p2 AND Market = @p3", customerGUID, wwsCustomerGUID, kind, market));
        }

        /// <summary>两个账户中与 (种类、类型、市场) 相符、引用以 reference 结尾的交易的合计</summary>
        public decimal GetValue(Guid customerGUID, Guid wwsCustomerGUID, string kind, short type, string reference, string market)
        {
            // Reference is matched by suffix. With reference '123', stored values '123' and
            // 'A-123' count, but 'A-1234' does not. A % or _ inside reference acts as a LIKE
            // wildcard, and an empty reference matches every non-NULL Reference.
            return Convert.ToDecimal(Scalar("SELECT IFNULL(SUM(Value), 0) FROM AccountBalance WHERE CustomerGUID IN (@p0, @p1) AND Kind = @p2 AND Type = @p3 AND Reference LIKE CONCAT('%', @p4) AND Market = @p5",
                customerGUID, wwsCustomerGUID, kind, type, reference, market));
        }

        public int Insert(Guid customerGUID, string kind, short type, decimal value, string reference, string market, DateTime transactionDate)
        {
            // Writes to one account only, so the caller decides whether the entry goes to the WWS
            // customer or to the store customer. The reads above merge both accounts again.
            return Execute("INSERT INTO AccountBalance (CustomerGUID, Kind, Type, Value, Reference, Market, TransactionDate) VALUES (@p0, @p1, @p2, @p3, @p4, @p5, @p6)",
                customerGUID, kind, type, value, reference, market, transactionDate);
        }
    }

    /// <summary>
    /// 市场间积分的汇率
    /// </summary>
    public class PointsExchangeRateTableAdapter : EntityTableAdapter
    {
        /// <summary>换算到某市场的汇率</summary>
        public int FillByToMarket(CustomerDS.PointsExchangeRateDataTable table, string toMarket)
        {
            return FillTable(table, "SELECT * FROM PointsExchangeRate WHERE ToMarket = @p0", toMarket);
        }

        public int Fill(CustomerDS.PointsExchangeRateDataTable table) { return FillTable(table, "SELECT * FROM PointsExchangeRate"); }
    }

    /// <summary>
    /// 待激活的积分
    /// </summary>
    public class PointsActivationTableAdapter : EntityTableAdapter
    {
        public int FillByCustomerGUIDs(CustomerDS.PointsActivationDataTable table, Guid customerGUID, Guid wwsCustomerGUID)
        {
            // Lists pending and activated entries of both accounts together, oldest first. The
            // Activation column tells them apart.
            return FillTable(table, "SELECT * FROM PointsActivation WHERE CustomerGUID IN (@p0, @p1) ORDER BY TransactionDate", customerGUID, wwsCustomerGUID);
        }

        public int FillByActiveKey(CustomerDS.PointsActivationDataTable table, Guid activeKey)
        {
            // Loads the entries that share one activation key, which is the same set that Activate
            // flags.
            return FillTable(table, "SELECT * FROM PointsActivation WHERE ActiveKey = @p0", activeKey);
        }

        public int Insert(Guid activeKey, Guid customerGUID, string kind, short type, decimal value, string reference, string market, DateTime transactionDate)
        {
            // Activation is always written as 'N', so every new entry starts unactivated.
            return Execute("INSERT INTO PointsActivation (ActiveKey, CustomerGUID, Kind, Type, Value, Reference, Market, TransactionDate, Activation) VALUES (@p0, @p1, @p2, @p3, @p4, @p5, @p6, @p7, 'N')",
                activeKey, customerGUID, kind, type, value, reference, market, transactionDate);
        }

        /// <summary>激活 (只对未激活的); 返回激活的行数</summary>
        public int Activate(Guid activeKey)
        {
            // Activation happens once per row. The first call returns the number of rows flipped
            // to 'Y', and a repeat for the same key returns 0, as does an unknown key. A caller
            // can therefore tell whether this call did the activating.
            return Execute("UPDATE PointsActivation SET Activation = 'Y' WHERE ActiveKey = @p0 AND IFNULL(Activation, '') <> 'Y'", activeKey);
        }
    }

    /// <summary>
    /// WWS 卡, 及网店会员与 WWS 会员的绑定 (CustomerWWS)
    /// </summary>
    public class WWSCardTableAdapter : EntityTableAdapter
    {
        public int FillByCustomerGUID(CustomerDS.WWSCardDataTable table, Guid wwsCustomerGUID)
        {
            // Takes the WWS customer's GUID, not the store customer's, and returns the newest card
            // by join date first.
            return FillTable(table, "SELECT * FROM WWSCard WHERE CustomerGUID = @p0 ORDER BY WWSJoinDate DESC", wwsCustomerGUID);
        }

        /// <summary>卡号所属的 WWS 会员</summary>
        public object GetCustomerGUIDByWWSCardNo(string wwsCardNo)
        {
            // Returns the raw scalar, so the owner's GUID arrives as an object, and the no-card
            // case must be handled by the caller.
            return Scalar("SELECT CustomerGUID FROM WWSCard WHERE WWSCardNo = @p0", wwsCardNo);
        }

        /// <summary>网店会员在某市场所绑定的 WWS 会员</summary>
        public object GetWWSCustomerGUID(Guid customerGUID, string marketID)
        {
            // Looks up the binding by store customer and market together, so a binding made for
            // one market is not found for another.
            return Scalar("SELECT WWSCustomerGUID FROM CustomerWWS WHERE CustomerGUID = @p0 AND MarketID = @p1", customerGUID, marketID);
        }

        /// <summary>绑定了某 WWS 会员的网店会员</summary>
        public object GetCustomerGUIDByWWSCustomerGUID(Guid wwsCustomerGUID)
        {
            // Several store customers may point at one WWS customer. The most recent AttachDate
            // decides which one is returned.
            return Scalar("SELECT CustomerGUID FROM CustomerWWS WHERE WWSCustomerGUID = @p0 ORDER BY AttachDate DESC LIMIT 1", wwsCustomerGUID);
        }

        /// <summary>网店会员在某市场绑定 WWS 会员</summary>
        public int Attach(Guid customerGUID, string marketID, Guid wwsCustomerGUID)
        {
            // REPLACE stamps AttachDate with the database's NOW(). Re-attaching therefore
            // refreshes the date and makes this binding the one GetCustomerGUIDByWWSCustomerGUID
            // returns.
            return Execute("REPLACE INTO CustomerWWS (CustomerGUID, MarketID, WWSCustomerGUID, AttachDate) VALUES (@p0, @p1, @p2, NOW())", customerGUID, marketID, wwsCustomerGUID);
        }
    }

    /// <summary>
    /// WWS 卡的种类
    /// </summary>
    public class WWSCardKindTableAdapter : EntityTableAdapter
    {
        /// <summary>
        /// Loads every region at once, which FindByWWSRegion needs because it only searches rows
        /// already in the table.
        /// </summary>
        public int Fill(CustomerDS.WWSCardKindDataTable table) { return FillTable(table, "SELECT * FROM WWSCardKind"); }
    }

    /// <summary>
    /// WWS 卡的关联号码 (1 手机 ...)
    /// </summary>
    public class CustomerWWSCardLinksTableAdapter : EntityTableAdapter
    {
        public int FillByWWSCardNo(CustomerDS.CustomerWWSCardLinksDataTable table, string wwsCardNo)
        {
            // Returns every link row of the card, whatever its LinkType.
            return FillTable(table, "SELECT * FROM CustomerWWSCardLinks WHERE WWSCardNo = @p0", wwsCardNo);
        }

        /// <summary>关联号码与密码都相符的卡号</summary>
        public object GetWWSCardNo(int linkType, string linkNumber, string password)
        {
            // The card must have a link of this type and number and an Individuation row whose
            // Password equals the given one, so a card with no Individuation row never matches. At
            // most one card number comes back.
            return Scalar("SELECT l.WWSCardNo FROM CustomerWWSCardLinks l JOIN Individuation i ON i.WWSCardNo = l.WWSCardNo " +
                "WHERE l.LinkType = @p0 AND l.LinkNumber = @p1 AND i.Password = @p2 LIMIT 1", linkType, linkNumber, password);
        }

        /// <summary>关联号码、密码与持卡人生日 (MMdd 或 yyyyMMdd) 都相符的卡号</summary>
        public object GetWWSCardNo(int linkType, string linkNumber, string birthday, string password)
        {
            // Also joins the card's owner in Customer to check the birthday. A birthday string of
            // eight characters is compared as yyyyMMdd, and any other length as MMdd. Example: for
            // BirthDay 1990-03-15, '19900315' and '0315' match, but '900315' does not. A NULL
            // BirthDay never matches. Note the positions: birthday is @p2 and password is @p3.
            return Scalar("SELECT l.WWSCardNo FROM CustomerWWSCardLinks l JOIN Individuation i ON i.WWSCardNo = l.WWSCardNo " +
                "JOIN WWSCard w ON w.WWSCardNo = l.WWSCardNo JOIN Customer c ON c.CustomerGUID = w.CustomerGUID " +
                "WHERE l.LinkType = @p0 AND l.LinkNumber = @p1 AND i.Password = @p3 " +
                "AND DATE_FORMAT(c.BirthDay, IF(LENGTH(@p2) = 8, '%Y%m%d', '%m%d')) = @p2 LIMIT 1", linkType, linkNumber, birthday, password);
        }
    }

    /// <summary>
    /// WWS 卡的个人密码
    /// </summary>
    public class IndividuationTableAdapter : EntityTableAdapter
    {
        public CustomerDS.IndividuationDataTable GetDataByWWSCardNo(string wwsCardNo)
        {
            // Returns the card's Individuation rows in a new table. It is empty when the card has
            // no row.
            return Query<CustomerDS.IndividuationDataTable>("SELECT * FROM Individuation WHERE WWSCardNo = @p0", wwsCardNo);
        }

        /// <summary>设定密码, 只在卡还没有密码时; 返回设定的行数</summary>
        public int SetPasswordIfEmpty(string wwsCardNo, string password)
        {
            // Fills only a missing password. The UPDATE touches the card's row only when Password
            // is NULL or '', so an existing password is never overwritten and the call returns 0.
            int n = Execute("UPDATE Individuation SET Password = @p1 WHERE WWSCardNo = @p0 AND IFNULL(Password, '') = ''", wwsCardNo, password);
            // Zero updated rows means either the card already has a password or it has no row at
            // all. This SELECT tells the two apart by treating a null result as no row, and only
            // then does the code insert. The return value is non-zero whenever a password was set,
            // by either path.
            if (n == 0 && Scalar("SELECT 1 FROM Individuation WHERE WWSCardNo = @p0", wwsCardNo) == null)
                n = Execute("INSERT INTO Individuation (WWSCardNo, Password) VALUES (@p0, @p1)", wwsCardNo, password);
            return n;
        }
    }

    /// <summary>
    /// 会员级别
    /// </summary>
    public class LevelTableAdapter : EntityTableAdapter
    {
        public CustomerDS.LevelDataTable GetDataByBrandIDMarketID(string brandID, string marketID)
        {
            // Returns the levels of one brand in one market.
            return Query<CustomerDS.LevelDataTable>("SELECT * FROM Level WHERE BrandID = @p0 AND MarketID = @p1", brandID, marketID);
        }

        public int FillByMarketID(CustomerDS.LevelDataTable table, string marketID)
        {
            // Loads every brand's levels in the market. This is enough for LevelRowParent to
            // resolve the UserLevel rows of any brand in that market.
            return FillTable(table, "SELECT * FROM Level WHERE MarketID = @p0", marketID);
        }
    }

    /// <summary>
    /// 会员在 CRM 中的级别, 及推广码所给的级别
    /// </summary>
    public class UserLevelTableAdapter : EntityTableAdapter
    {
        public int FillByCustomerGuidMarketID(CustomerDS.UserLevelDataTable table, Guid customerGuid, string marketID)
        {
            // Loads rows for every brand in the market. FindByBrandIDMarketIDCustomerGuid then
            // picks out one brand.
            return FillTable(table, "SELECT * FROM UserLevel WHERE CustomerGuid = @p0 AND MarketID = @p1", customerGuid, marketID);
        }

        /// <summary>推广码在某市场所给的级别, 作为该会员的级别</summary>
        public CustomerDS.UserLevelDataTable GetDataByPromotionCode(Guid customerGuid, string promotionCode, string marketID)
        {
            // Reads PromotionUserLevel but shapes each row as a UserLevel row. The caller's GUID
            // is passed as its 36-character string form (32 hex digits and 4 hyphens) and copied
            // into the CustomerGuid column of every row. A promotion level can then be used
            // wherever a CRM level is expected.
            return Query<CustomerDS.UserLevelDataTable>("SELECT BrandID, MarketID, CAST(@p0 AS CHAR(36)) AS CustomerGuid, LevelID FROM PromotionUserLevel WHERE PromotionCode = @p1 AND MarketID = @p2",
                customerGuid.ToString(), promotionCode, marketID);
        }
    }

    /// <summary>
    /// 会员电子币的使用记录及余额
    /// </summary>
    public class CustomerEMoneyHistoryTableAdapter : EntityTableAdapter
    {
        public CustomerDS.CustomerEMoneyHistoryDataTable GetDataByCustomerGUID(string brandID, string marketID, Guid customerGUID)
        {
            // Returns the customer's movements for one brand and market, newest first.
            return Query<CustomerDS.CustomerEMoneyHistoryDataTable>("SELECT * FROM CustomerEMoneyHistory WHERE BrandID = @p0 AND MarketID = @p1 AND CustomerGUID = @p2 ORDER BY TransactionDate DESC", brandID, marketID, customerGUID);
        }

        /// <summary>会员在某市场的电子币余额</summary>
        public decimal GetBalance(Guid customerGUID, string marketID)
        {
            // Sums across all brands for the customer and market, so it can include movements that
            // GetDataByCustomerGUID leaves out for a given brand. With no rows, IFNULL yields 0.
            return Convert.ToDecimal(Scalar("SELECT IFNULL(SUM(Amount), 0) FROM CustomerEMoneyHistory WHERE CustomerGUID = @p0 AND MarketID = @p1", customerGUID, marketID));
        }

        public int Insert(Guid customerGUID, string brandID, string marketID, DateTime transactionDate, decimal amount, string reference)
        {
            // Each call appends a new movement, which changes what GetBalance returns for that
            // customer and market.
            return Execute("INSERT INTO CustomerEMoneyHistory (CustomerGUID, BrandID, MarketID, TransactionDate, Amount, Reference) VALUES (@p0, @p1, @p2, @p3, @p4, @p5)",
                customerGUID, brandID, marketID, transactionDate, amount, reference);
        }
    }

    /// <summary>
    /// 电子币卡 (表 EMoneyCard)
    /// </summary>
    public class EMoneyCardTableAdapter : EntityTableAdapter
    {
        /// <summary>卡在某市场是否已登记: 1 已登记, 0 未登记, null 没有这张卡</summary>
        public object GetRegistered(string eMoneySerial, string marketID)
        {
            // MySQL evaluates the IS NOT NULL test to 1 or 0. One query therefore separates a
            // registered card, a free card, and a serial that has no row in that market.
            return Scalar("SELECT CustomerGUID IS NOT NULL FROM EMoneyCard WHERE EMoneySerial = @p0 AND MarketID = @p1", eMoneySerial, marketID);
        }

        /// <summary>登记 (只对未登记的卡); 返回登记的行数</summary>
        public int Register(string eMoneySerial, string marketID, Guid customerGUID)
        {
            // The CustomerGUID IS NULL guard lets only the first registration succeed. It returns
            // non-zero while the card is free, and 0 once it is taken or when the serial and
            // market match nothing.
            return Execute("UPDATE EMoneyCard SET CustomerGUID = @p2, RegisterDate = NOW() WHERE EMoneySerial = @p0 AND MarketID = @p1 AND CustomerGUID IS NULL", eMoneySerial, marketID, customerGUID);
        }

        /// <summary>
        /// Looks the card up by serial alone, without the market.
        /// </summary>
        public object GetBrandID(string eMoneySerial) { return Scalar("SELECT BrandID FROM EMoneyCard WHERE EMoneySerial = @p0", eMoneySerial); }

        /// <summary>
        /// IFNULL covers a card whose Amount is NULL, and ?? 0m covers a serial with no row. An
        /// unknown card and a card with no amount therefore both read as 0.
        /// </summary>
        public decimal GetAmount(string eMoneySerial) { return Convert.ToDecimal(Scalar("SELECT IFNULL(Amount, 0) FROM EMoneyCard WHERE EMoneySerial = @p0", eMoneySerial) ?? 0m); }
    }

    /// <summary>
    /// 会员备忘录
    /// </summary>
    public class CustomerRemarkTableAdapter : EntityTableAdapter
    {
        public CustomerDS.CustomerRemarkDataTable GetDataByCustomerGUID(Guid customerGUID)
        {
            // Returns the customer's remarks, newest first.
            return Query<CustomerDS.CustomerRemarkDataTable>("SELECT * FROM CustomerRemark WHERE CustomerGUID = @p0 ORDER BY CreateDate DESC", customerGUID);
        }
    }

    /// <summary>
    /// 在网上登记的发票
    /// </summary>
    public class ShoppingHistoryAtWebRegisterTableAdapter : EntityTableAdapter
    {
        public int FillByCustomerGUID(CustomerDS.ShoppingHistoryAtWebRegisterDataTable table, Guid customerGUID, string marketID)
        {
            // Includes rows with no MarketID along with the given market's rows, ordered by
            // transaction date, newest first.
            return FillTable(table, "SELECT * FROM ShoppingHistoryAtWebRegister WHERE CustomerGUID = @p0 AND (MarketID = @p1 OR MarketID IS NULL) ORDER BY TransactionDate DESC", customerGUID, marketID);
        }

        public int FillByIden(CustomerDS.ShoppingHistoryAtWebRegisterDataTable table, string iden)
        {
            // Looks up registrations by their Iden string across all customers and markets.
            return FillTable(table, "SELECT * FROM ShoppingHistoryAtWebRegister WHERE Iden = @p0", iden);
        }

        /// <summary>会员自某时起登记的发票数</summary>
        public int GetCountSince(Guid customerGUID, DateTime since)
        {
            // Counts registrations at or after since, across all markets. Insert takes
            // RegisterDate from the database clock, so since is compared against server time.
            return Convert.ToInt32(Scalar("SELECT COUNT(*) FROM ShoppingHistoryAtWebRegister WHERE CustomerGUID = @p0 AND RegisterDate >= @p1", customerGUID, since));
        }

        public int Insert(DateTime transactionDate, string shop, string crid, int invoice, Guid customerGUID, string iden, string marketID)
        {
            // RegisterDate is not a parameter. NOW() sets it, and it is the column GetCountSince
            // counts on.
            return Execute("INSERT INTO ShoppingHistoryAtWebRegister (TransactionDate, Shop, Crid, Invoice, CustomerGUID, Iden, MarketID, RegisterDate) VALUES (@p0, @p1, @p2, @p3, @p4, @p5, @p6, NOW())",
                transactionDate, shop, crid, invoice, customerGUID, iden, marketID);
        }
    }

    /// <summary>
    /// WWS 卡的购物记录
    /// </summary>
    public class ShoppingHistoryAtWWSCardTableAdapter : EntityTableAdapter
    {
        public int FillByCustomerGUID(CustomerDS.ShoppingHistoryAtWWSCardDataTable table, Guid wwsCustomerGUID)
        {
            // Takes the WWS customer's GUID and returns that customer's purchases, newest first.
            return FillTable(table, "SELECT * FROM ShoppingHistoryAtWWSCard WHERE CustomerGUID = @p0 ORDER BY TransactionDate DESC", wwsCustomerGUID);
        }
    }

    /// <summary>
    /// 会员的首张发票
    /// </summary>
    public class FirstInvoiceTableAdapter : EntityTableAdapter
    {
        public int FillByCustomerGUID(CustomerDS.FirstInvoiceDataTable table, Guid customerGUID)
        {
            // The table has no key list, so every matching row is loaded.
            return FillTable(table, "SELECT * FROM FirstInvoice WHERE CustomerGUID = @p0", customerGUID);
        }
    }

    /// <summary>
    /// WWS 学生卡的审核状态
    /// </summary>
    public class WWSStudentCardAuditStateTableAdapter : EntityTableAdapter
    {
        public int FillByWWSCardID(CustomerDS.WWSStudentCardAuditStateDataTable table, Guid wwsCardID)
        {
            // Loads the audit state stored for one card Guid.
            return FillTable(table, "SELECT * FROM WWSStudentCardAuditState WHERE WWSCardID = @p0", wwsCardID);
        }

        /// <summary>保存 (新增或修改) 审核状态</summary>
        public int Save(Guid wwsCardID, string isIDCardValid, string isStudentCardValid, string comment, string auditor, DateTime effectDate, DateTime auditDate, string isUserRead)
        {
            // When a row with the same unique key exists, REPLACE removes it first. Every field,
            // including IsUserRead, is therefore taken from this call.
            return Execute("REPLACE INTO WWSStudentCardAuditState (WWSCardID, IsIDCardValid, IsStudentCardValid, Comment, Auditor, EffectDate, AuditDate, IsUserRead) VALUES (@p0, @p1, @p2, @p3, @p4, @p5, @p6, @p7)",
                wwsCardID, isIDCardValid, isStudentCardValid, comment, auditor, effectDate, auditDate, isUserRead);
        }
    }

    /// <summary>
    /// WWS 学生卡信息
    /// </summary>
    public class WWSStudentCardInfoTableAdapter : EntityTableAdapter
    {
        public int FillByWWSCardID(CustomerDS.WWSStudentCardInfoDataTable table, Guid wwsCardID)
        {
            return FillTable(table, "SELECT * FROM WWSStudentCardInfo WHERE WWSCardID = @p0", wwsCardID);
        }

        public int Save(Guid wwsCardID, int schoolID, string studentCardID, DateTime gradeDate)
        {
            // Creates or overwrites the card's student info through REPLACE. All four columns come
            // from this call.
            return Execute("REPLACE INTO WWSStudentCardInfo (WWSCardID, SchoolID, StudentCardID, GradeDate) VALUES (@p0, @p1, @p2, @p3)", wwsCardID, schoolID, studentCardID, gradeDate);
        }
    }

    /// <summary>
    /// 学校
    /// </summary>
    public class SchoolMasterTableAdapter : EntityTableAdapter
    {
        /// <summary>
        /// Returns every school, ordered by SchoolID.
        /// </summary>
        public CustomerDS.SchoolMasterDataTable GetData() { return Query<CustomerDS.SchoolMasterDataTable>("SELECT * FROM SchoolMaster ORDER BY SchoolID"); }
    }

    /// <summary>
    /// 会员的收件簿
    /// </summary>
    public class AddressBookTableAdapter : EntityTableAdapter
    {
        public CustomerDS.AddressBookDataTable GetDataByCustomerGuid(Guid customerGuid)
        {
            // Returns the customer's address book entries, most recently modified first.
            return Query<CustomerDS.AddressBookDataTable>("SELECT * FROM AddressBook WHERE CustomerGuid = @p0 ORDER BY LastModifyDate DESC", customerGuid);
        }

        /// <summary>
        /// Writes the table back through UpdateTable, which this adapter pairs with the
        /// GetDataByCustomerGuid read.
        /// </summary>
        public int Update(CustomerDS.AddressBookDataTable table) { return UpdateTable(table); }
    }

    /// <summary>
    /// 会员档案的扩展项
    /// </summary>
    public class CustomerProfileExtensionTableAdapter : EntityTableAdapter
    {
        public int FillByCustomerGUID(CustomerDS.CustomerProfileExtensionDataTable table, Guid customerGUID)
        {
            // Loads all of the customer's extension keys. No order is set.
            return FillTable(table, "SELECT * FROM CustomerProfileExtension WHERE CustomerGUID = @p0", customerGUID);
        }

        public int Save(Guid customerGUID, string propertyKey, string propertyValue)
        {
            // Creates or overwrites the value of one key through REPLACE and leaves the customer's
            // other keys alone.
            return Execute("REPLACE INTO CustomerProfileExtension (CustomerGUID, PropertyKey, PropertyValue) VALUES (@p0, @p1, @p2)", customerGUID, propertyKey, propertyValue);
        }
    }

    /// <summary>
    /// 会员档案的可选项
    /// </summary>
    public class CustomerPropertiesTableAdapter : EntityTableAdapter
    {
        public int FillByCountryID(CustomerDS.CustomerPropertiesDataTable table, string countryID)
        {
            // Ordering by PropertyType and then Sort keeps each option type together, in display
            // order.
            return FillTable(table, "SELECT * FROM CustomerProperties WHERE CountryID = @p0 ORDER BY PropertyType, Sort", countryID);
        }
    }

    /// <summary>
    /// 邮件列表 (表 MailList) 与浏览器的登录记录 (表 CustomerLogin)
    /// </summary>
    public class MailListTableAdapter : EntityTableAdapter
    {
        public int Regist(string marketID, string emailAddress)
        {
            // INSERT IGNORE skips an address already on the list for that market and keeps its
            // first RegistDate. MySQL counts an ignored row as unaffected, so a repeat
            // registration returns 0.
            return Execute("INSERT IGNORE INTO MailList (MarketID, EmailAddress, RegistDate) VALUES (@p0, @p1, NOW())", marketID, emailAddress);
        }

        public int UnRegist(string marketID, string emailAddress)
        {
            // Returns the number of rows deleted, which is 0 when the address was not on that
            // market's list.
            return Execute("DELETE FROM MailList WHERE MarketID = @p0 AND EmailAddress = @p1", marketID, emailAddress);
        }

        public object GetRegistDate(string marketID, string emailAddress)
        {
            // The date doubles as the registration check: a null result means the address is not
            // on that market's list.
            return Scalar("SELECT RegistDate FROM MailList WHERE MarketID = @p0 AND EmailAddress = @p1", marketID, emailAddress);
        }

        /// <summary>最后在某浏览器上登录的会员</summary>
        public object GetLastCustomerGUIDByBrowserGUID(Guid browserGUID)
        {
            // Returns the customer with the latest LoginDate on this browser. When nobody has
            // logged in there, no value comes back.
            return Scalar("SELECT CustomerGUID FROM CustomerLogin WHERE BrowserGUID = @p0 ORDER BY LoginDate DESC LIMIT 1", browserGUID);
        }
    }
}
