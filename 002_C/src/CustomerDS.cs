using System;
using System.Data;

namespace Tiger.EShop.Entity
{
    /// <summary>
    /// 会员: 档案、级别、积分、WWS 卡、讯息、购物记录
    /// </summary>
    public partial class CustomerDS : EntityDataSet
    {
        public CustomerDS() : base("CustomerDS",
            new AccountBalanceDataTable(),
            new AddressBookDataTable(),
            new CustomerDataTable(),
            new CustomerEMoneyHistoryDataTable(),
            new CustomerInEshopDataTable(),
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
            Relation("FK_Level_UserLevel", "Level", "LevelID MarketID BrandID", "UserLevel", "LevelID MarketID BrandID");
        }

        public AccountBalanceDataTable AccountBalance { get { return (AccountBalanceDataTable)Tables["AccountBalance"]; } }
        public AddressBookDataTable AddressBook { get { return (AddressBookDataTable)Tables["AddressBook"]; } }
        public CustomerDataTable Customer { get { return (CustomerDataTable)Tables["Customer"]; } }
        public CustomerEMoneyHistoryDataTable CustomerEMoneyHistory { get { return (CustomerEMoneyHistoryDataTable)Tables["CustomerEMoneyHistory"]; } }
        public CustomerInEshopDataTable CustomerInEshop { get { return (CustomerInEshopDataTable)Tables["CustomerInEshop"]; } }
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
            public bool IsAddressIDNull() { return IsNull("AddressID"); }
            public bool IsContactIDNull() { return IsNull("ContactID"); }
            public bool IsFirstNameNull() { return IsNull("FirstName"); }
            public bool IsMiddleNameNull() { return IsNull("MiddleName"); }
            public bool IsLastNameNull() { return IsNull("LastName"); }
        }

        /// <summary>会员电子币的使用记录</summary>
        public class CustomerEMoneyHistoryDataTable : EntityTable<CustomerEMoneyHistoryRow>
        {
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
            public LevelDataTable() : base("Level", "LevelID MarketID BrandID LocalDescription RetailOrWholeSale WWSRegion WWSLevel DiscontInEShop:int WWSDiscontInEShop:int BirthdayDiscontInEShop:int OutletDiscount:int BackOrderExtraDiscount:decimal MenuLevel:int DefaultPayment:int ShowDefaultPayment:int Payments:int", "LevelID MarketID BrandID")
            {
            }
            public LevelRow NewLevelRow() { return (LevelRow)NewRow(); }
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
        }

        /// <summary>会员站内信</summary>
        public class MessageBoxDataTable : EntityTable<MessageBoxRow>
        {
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
            public ShoppingHistoryAtWebRegisterDataTable() : base("ShoppingHistoryAtWebRegister", "TransactionDate:DateTime Shop Crid Invoice:int CustomerGUID:Guid")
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
        }

        /// <summary>会员在 CRM 中的级别</summary>
        public class UserLevelDataTable : EntityTable<UserLevelRow>
        {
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
