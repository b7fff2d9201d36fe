/*
 * Defines a typed data set of six survey-related tables and the adapters that read and write them
 * with SQL. Every table except OrderInvoice names its key columns in its constructor, and the
 * FindBy methods pass their arguments to FindRow in that key order. Online-reception, check-out
 * and open surveys are written directly with REPLACE INTO, while product-quality and
 * shopping-experience rows are built with the New and Add methods and written through Update.
 * QuestionnairePurposeTableAdapter reads the questionnaire and bonus used for a purpose in a
 * market.
 */
using System;
using System.Data;

namespace Tiger.EShop.Entity
{
    /// <summary>
    /// 调查: 各种调查 (在线接待、结账、商品质量、购物体验) 与其问卷结果的对应, 调查目的所用的问卷, 订单对应的发票
    /// </summary>
    public partial class SurveyDS : EntityDataSet
    {
        /// <summary>
        /// Registers the six tables under the names the properties below look up, so each
        /// constructor's table name must match its property's string.
        /// </summary>
        public SurveyDS() : base("SurveyDS", new OnlineReceptionSurveyDataTable(), new OrderCheckOutSurveyDataTable(), new OrderInvoiceDataTable(),
            new ProductQualitySurveyDataTable(), new QuestionnairePurposeDataTable(), new ShoppingExperienceSurveyDataTable())
        {
        }

        public OnlineReceptionSurveyDataTable OnlineReceptionSurvey { get { return (OnlineReceptionSurveyDataTable)Tables["OnlineReceptionSurvey"]; } }
        public OrderCheckOutSurveyDataTable OrderCheckOutSurvey { get { return (OrderCheckOutSurveyDataTable)Tables["OrderCheckOutSurvey"]; } }
        public OrderInvoiceDataTable OrderInvoice { get { return (OrderInvoiceDataTable)Tables["OrderInvoice"]; } }
        public ProductQualitySurveyDataTable ProductQualitySurvey { get { return (ProductQualitySurveyDataTable)Tables["ProductQualitySurvey"]; } }
        public QuestionnairePurposeDataTable QuestionnairePurpose { get { return (QuestionnairePurposeDataTable)Tables["QuestionnairePurpose"]; } }
        public ShoppingExperienceSurveyDataTable ShoppingExperienceSurvey { get { return (ShoppingExperienceSurveyDataTable)Tables["ShoppingExperienceSurvey"]; } }

        /// <summary>在线接待的满意度调查: 客户 (或主管) 对某次接待的评价 (Choice 为答案的位)</summary>
        public class OnlineReceptionSurveyDataTable : EntityTable<OnlineReceptionSurveyRow>
        {
            /// <summary>
            /// The third argument names the key: QuestionnaireResultGUID alone identifies a row in
            /// this table.
            /// </summary>
            public OnlineReceptionSurveyDataTable() : base("OnlineReceptionSurvey",
                "QuestionnaireResultGUID:Guid CommunicationGUID:Guid OperatorID:int Choice:int Date:DateTime", "QuestionnaireResultGUID") { }
        }

        public class OnlineReceptionSurveyRow : EntityRow
        {
            internal OnlineReceptionSurveyRow(DataRowBuilder builder) : base(builder) { }
            public Guid QuestionnaireResultGUID { get { return Get<Guid>("QuestionnaireResultGUID"); } set { this["QuestionnaireResultGUID"] = value; } }
            public Guid CommunicationGUID { get { return Get<Guid>("CommunicationGUID"); } set { this["CommunicationGUID"] = value; } }
            public int OperatorID { get { return Get<int>("OperatorID"); } set { this["OperatorID"] = value; } }
            public int Choice { get { return Get<int>("Choice"); } set { this["Choice"] = value; } }
            public DateTime Date { get { return Get<DateTime>("Date"); } set { this["Date"] = value; } }
        }

        /// <summary>订单结账调查</summary>
        public class OrderCheckOutSurveyDataTable : EntityTable<OrderCheckOutSurveyRow>
        {
            public OrderCheckOutSurveyDataTable() : base("OrderCheckOutSurvey", "QuestionnaireResultGUID:Guid OrderID CustomerGUID:Guid", "QuestionnaireResultGUID") { }
        }

        /// <summary>
        /// Only the key column has a typed property; OrderID and CustomerGUID exist in the table
        /// but are read by column name.
        /// </summary>
        public class OrderCheckOutSurveyRow : EntityRow
        {
            internal OrderCheckOutSurveyRow(DataRowBuilder builder) : base(builder) { }
            public Guid QuestionnaireResultGUID { get { return Get<Guid>("QuestionnaireResultGUID"); } set { this["QuestionnaireResultGUID"] = value; } }
        }

        /// <summary>订单对应的门店交易 (发票)</summary>
        public class OrderInvoiceDataTable : EntityTable<OrderInvoiceRow>
        {
            /// <summary>
            /// No key is given, so several rows may share one OrderID; this row class has no typed
            /// properties.
            /// </summary>
            public OrderInvoiceDataTable() : base("OrderInvoice", "OrderID TransactionDate:DateTime Shop Crid Invoice:int") { }
        }

        public class OrderInvoiceRow : EntityRow
        {
            internal OrderInvoiceRow(DataRowBuilder builder) : base(builder) { }
        }

        /// <summary>商品质量调查: 某交易中某款式的评价</summary>
        public class ProductQualitySurveyDataTable : EntityTable<ProductQualitySurveyRow>
        {
            /// <summary>
            /// Five-column key: one row per style within one transaction, the transaction being
            /// shop, date, Crid and Invoice.
            /// </summary>
            public ProductQualitySurveyDataTable() : base("ProductQualitySurvey",
                "Shop TransactionDate:DateTime Crid Invoice:int Style QuestionnaireResultGUID:Guid CustomerGUID:Guid", "Shop TransactionDate Crid Invoice Style") { }

            /// <summary>
            /// Rows built here reach the database through ProductQualitySurveyTableAdapter.Update
            /// once added to the table.
            /// </summary>
            public ProductQualitySurveyRow NewProductQualitySurveyRow() { return (ProductQualitySurveyRow)NewRow(); }
            public void AddProductQualitySurveyRow(ProductQualitySurveyRow row) { Rows.Add(row); }

            /// <summary>
            /// Arguments follow the key order declared in the constructor, so changing one means
            /// changing the other; the search is over rows in this table.
            /// </summary>
            public ProductQualitySurveyRow FindByShopTransactionDateCridInvoiceStyle(string shop, DateTime transactionDate, string crid, int invoice, string style)
            {
                return FindRow(shop, transactionDate, crid, invoice, style);
            }
        }

        public class ProductQualitySurveyRow : EntityRow
        {
            internal ProductQualitySurveyRow(DataRowBuilder builder) : base(builder) { }
            public string Shop { get { return Get<string>("Shop"); } set { this["Shop"] = value; } }
            public DateTime TransactionDate { get { return Get<DateTime>("TransactionDate"); } set { this["TransactionDate"] = value; } }
            public string Crid { get { return Get<string>("Crid"); } set { this["Crid"] = value; } }
            public int Invoice { get { return Get<int>("Invoice"); } set { this["Invoice"] = value; } }
            public string Style { get { return Get<string>("Style"); } set { this["Style"] = value; } }
            public Guid QuestionnaireResultGUID { get { return Get<Guid>("QuestionnaireResultGUID"); } set { this["QuestionnaireResultGUID"] = value; } }
            public Guid CustomerGUID { get { return Get<Guid>("CustomerGUID"); } set { this["CustomerGUID"] = value; } }
        }

        /// <summary>调查目的 (如 SHOP、ESHOP、PAGE) 在某市场所用的问卷与奖励</summary>
        public class QuestionnairePurposeDataTable : EntityTable<QuestionnairePurposeRow>
        {
            /// <summary>
            /// QuestionnaireFormID alone is the key, so within one loaded table a form belongs to
            /// one purpose and market, while one purpose and market may list several forms.
            /// </summary>
            public QuestionnairePurposeDataTable() : base("QuestionnairePurpose", "QuestionnairePurposeID MarketID QuestionnaireFormID:Guid BonusValue:decimal", "QuestionnaireFormID") { }

            public QuestionnairePurposeRow FindByQuestionnaireFormID(Guid questionnaireFormID) { return FindRow(questionnaireFormID); }
        }

        public class QuestionnairePurposeRow : EntityRow
        {
            internal QuestionnairePurposeRow(DataRowBuilder builder) : base(builder) { }
            /// <summary>
            /// Only the form and bonus have typed properties; QuestionnairePurposeID and MarketID
            /// are read by column name.
            /// </summary>
            public Guid QuestionnaireFormID { get { return Get<Guid>("QuestionnaireFormID"); } set { this["QuestionnaireFormID"] = value; } }
            public decimal BonusValue { get { return Get<decimal>("BonusValue"); } set { this["BonusValue"] = value; } }
        }

        /// <summary>购物体验调查: 某交易的评价</summary>
        public class ShoppingExperienceSurveyDataTable : EntityTable<ShoppingExperienceSurveyRow>
        {
            /// <summary>
            /// The key order here puts TransactionDate before Shop, the reverse of
            /// ProductQualitySurvey, and FindByTransactionDateShopCridInvoice follows this order.
            /// </summary>
            public ShoppingExperienceSurveyDataTable() : base("ShoppingExperienceSurvey",
                "TransactionDate:DateTime Shop Crid Invoice:int QuestionnaireResultGUID:Guid CustomerGUID:Guid", "TransactionDate Shop Crid Invoice") { }

            public ShoppingExperienceSurveyRow NewShoppingExperienceSurveyRow() { return (ShoppingExperienceSurveyRow)NewRow(); }
            public void AddShoppingExperienceSurveyRow(ShoppingExperienceSurveyRow row) { Rows.Add(row); }

            public ShoppingExperienceSurveyRow FindByTransactionDateShopCridInvoice(DateTime transactionDate, string shop, string crid, int invoice)
            {
                return FindRow(transactionDate, shop, crid, invoice);
            }
        }

        public class ShoppingExperienceSurveyRow : EntityRow
        {
            internal ShoppingExperienceSurveyRow(DataRowBuilder builder) : base(builder) { }
            public DateTime TransactionDate { get { return Get<DateTime>("TransactionDate"); } set { this["TransactionDate"] = value; } }
            public string Shop { get { return Get<string>("Shop"); } set { this["Shop"] = value; } }
            public string Crid { get { return Get<string>("Crid"); } set { this["Crid"] = value; } }
            public int Invoice { get { return Get<int>("Invoice"); } set { this["Invoice"] = value; } }
            public Guid QuestionnaireResultGUID { get { return Get<Guid>("QuestionnaireResultGUID"); } set { this["QuestionnaireResultGUID"] = value; } }
            public Guid CustomerGUID { get { return Get<Guid>("CustomerGUID"); } set { this["CustomerGUID"] = value; } }
        }
    }
}

namespace Tiger.EShop.Entity.SurveyDSTableAdapters
{
    /// <summary>
    /// 在线接待的满意度调查 (接线员为 0 或负数时不限接线员)
    /// </summary>
    public class OnlineReceptionSurveyTableAdapter : EntityTableAdapter
    {
        private const string ByOperator = "(@p0 <= 0 OR OperatorID = @p0)";

        /// <summary>某接线员的所有调查</summary>
        public SurveyDS.OnlineReceptionSurveyDataTable GetDataByOperatorID(int operatorID)
        {
            // With operatorID 0 this returns every survey in the table.
            return Query<SurveyDS.OnlineReceptionSurveyDataTable>("SELECT * FROM OnlineReceptionSurvey WHERE " + ByOperator, operatorID);
        }

        /// <summary>调查日期在 [fromDate, toDate] 内的调查</summary>
        public SurveyDS.OnlineReceptionSurveyDataTable GetDataByDate(DateTime fromDate, DateTime toDate)
        {
            // Date is compared as a full date-time, so a toDate at midnight leaves out surveys
            // later that day.
            return Query<SurveyDS.OnlineReceptionSurveyDataTable>("SELECT * FROM OnlineReceptionSurvey WHERE Date >= @p0 AND Date <= @p1", fromDate, toDate);
        }

        /// <summary>某接线员在 [fromDate, toDate] 内所得的调查</summary>
        public SurveyDS.OnlineReceptionSurveyDataTable GetDataByOperatorIDAndDate(int operatorID, DateTime fromDate, DateTime toDate)
        {
            // The date bounds move to @p1 and @p2 because @p0 is taken by the operator filter.
            return Query<SurveyDS.OnlineReceptionSurveyDataTable>(
                "SELECT * FROM OnlineReceptionSurvey WHERE " + ByOperator + " AND Date >= @p1 AND Date <= @p2", operatorID, fromDate, toDate);
        }

        /// <summary>某接线员在 [fromDate, toDate] 内的接待 (按接待日期) 所得的调查, 不论调查何时填写</summary>
        public SurveyDS.OnlineReceptionSurveyDataTable GetDataByOperatorIDAndReceptionDate(int operatorID, DateTime fromDate, DateTime toDate)
        {
            // The inner join drops surveys with no OnlineReception row for their communication;
            // the dates filter the reception's Date, while the operator filter uses the survey's
            // own OperatorID.
            return Query<SurveyDS.OnlineReceptionSurveyDataTable>(
                "SELECT s.* FROM OnlineReceptionSurvey s JOIN OnlineReception r ON r.CommunicationGuid = s.CommunicationGUID " +
                "WHERE (@p0 <= 0 OR s.OperatorID = @p0) AND r.Date >= @p1 AND r.Date <= @p2", operatorID, fromDate, toDate);
        }

        /// <summary>某次接待已有的调查数</summary>
        public int GetCountByCommunicationGUID(Guid communicationGUID)
        {
            // COUNT returns 0, never null, for a communication with no survey yet, so the
            // conversion always has a number to convert.
            return Convert.ToInt32(Scalar("SELECT COUNT(*) FROM OnlineReceptionSurvey WHERE CommunicationGUID = @p0", communicationGUID));
        }

        public int Insert(Guid questionnaireResultGUID, Guid communicationGUID, int operatorID, int choice, DateTime date)
        {
            // REPLACE INTO overwrites a row that collides on a unique key instead of failing, so
            // saving the same result twice keeps one row.
            return Execute("REPLACE INTO OnlineReceptionSurvey (QuestionnaireResultGUID, CommunicationGUID, OperatorID, Choice, Date) VALUES (@p0, @p1, @p2, @p3, @p4)",
                questionnaireResultGUID, communicationGUID, operatorID, choice, date);
        }
    }

    /// <summary>
    /// 订单结账调查
    /// </summary>
    public class OrderCheckOutSurveyTableAdapter : EntityTableAdapter
    {
        public SurveyDS.OrderCheckOutSurveyDataTable GetDataByCustomerGUID(Guid customerGUID)
        {
            // Every check-out survey of the customer, across all orders.
            return Query<SurveyDS.OrderCheckOutSurveyDataTable>("SELECT * FROM OrderCheckOutSurvey WHERE CustomerGUID = @p0", customerGUID);
        }

        /// <summary>某客户对某订单的结账调查</summary>
        public SurveyDS.OrderCheckOutSurveyDataTable GetDataByOrderIDAndCustomerGUID(string orderID, Guid customerGUID)
        {
            // Narrows to one order, so a customer's surveys for other orders are left out.
            return Query<SurveyDS.OrderCheckOutSurveyDataTable>("SELECT * FROM OrderCheckOutSurvey WHERE OrderID = @p0 AND CustomerGUID = @p1", orderID, customerGUID);
        }

        public int Insert(Guid questionnaireResultGUID, string orderID, Guid customerGUID)
        {
            // REPLACE INTO again, so repeating a questionnaire result overwrites rather than
            // duplicates.
            return Execute("REPLACE INTO OrderCheckOutSurvey (QuestionnaireResultGUID, OrderID, CustomerGUID) VALUES (@p0, @p1, @p2)", questionnaireResultGUID, orderID, customerGUID);
        }
    }

    /// <summary>
    /// 订单对应的门店交易 (发票)
    /// </summary>
    public class OrderInvoiceTableAdapter : EntityTableAdapter
    {
        public SurveyDS.OrderInvoiceDataTable GetDataByOrderID(string orderID)
        {
            // One order can have several rows; they come back oldest transaction first.
            return Query<SurveyDS.OrderInvoiceDataTable>("SELECT * FROM OrderInvoice WHERE OrderID = @p0 ORDER BY TransactionDate", orderID);
        }
    }

    /// <summary>
    /// 商品质量调查
    /// </summary>
    public class ProductQualitySurveyTableAdapter : EntityTableAdapter
    {
        public SurveyDS.ProductQualitySurveyDataTable GetDataByCustomerGUID(Guid customerGUID)
        {
            // All product-quality rows of a customer, usable with
            // FindByShopTransactionDateCridInvoiceStyle to see what is already rated.
            return Query<SurveyDS.ProductQualitySurveyDataTable>("SELECT * FROM ProductQualitySurvey WHERE CustomerGUID = @p0", customerGUID);
        }

        /// <summary>
        /// Writes rows added through NewProductQualitySurveyRow and AddProductQualitySurveyRow,
        /// with other changes, through the shared UpdateTable.
        /// </summary>
        public int Update(SurveyDS.ProductQualitySurveyDataTable table) { return UpdateTable(table); }
    }

    /// <summary>
    /// 购物体验调查
    /// </summary>
    public class ShoppingExperienceSurveyTableAdapter : EntityTableAdapter
    {
        public SurveyDS.ShoppingExperienceSurveyDataTable GetDataByCustomerGUID(Guid customerGUID)
        {
            // All shopping-experience rows of a customer, searchable afterwards with
            // FindByTransactionDateShopCridInvoice.
            return Query<SurveyDS.ShoppingExperienceSurveyDataTable>("SELECT * FROM ShoppingExperienceSurvey WHERE CustomerGUID = @p0", customerGUID);
        }

        /// <summary>
        /// Writes rows added through NewShoppingExperienceSurveyRow and
        /// AddShoppingExperienceSurveyRow through the shared UpdateTable.
        /// </summary>
        public int Update(SurveyDS.ShoppingExperienceSurveyDataTable table) { return UpdateTable(table); }
    }

    /// <summary>
    /// 调查目的所用的问卷
    /// </summary>
    public class QuestionnairePurposeTableAdapter : EntityTableAdapter
    {
        /// <summary>某调查目的在某市场所用的问卷</summary>
        public SurveyDS.QuestionnairePurposeDataTable GetDataByPurposeIDAndMarketID(string questionnairePurposeID, string marketID)
        {
            // May return several rows, one per form; FindByQuestionnaireFormID picks one from the
            // result.
            return Query<SurveyDS.QuestionnairePurposeDataTable>(
                "SELECT * FROM QuestionnairePurpose WHERE QuestionnairePurposeID = @p0 AND MarketID = @p1", questionnairePurposeID, marketID);
        }
    }

    /// <summary>
    /// 开放调查: 客户填写的不属于某交易或订单的问卷 (只写)
    /// </summary>
    public class OpenSurveyTableAdapter : EntityTableAdapter
    {
        public int Insert(Guid questionnaireGUID, Guid questionnaireResultGUID, Guid customerGUID, DateTime date)
        {
            // Parameters are used out of order: @p1, the result GUID, fills
            // QuestionnaireResultGUID and @p0, the questionnaire GUID, fills QuestionnaireGUID, so
            // the argument list follows the method signature, not the column list.
            return Execute("REPLACE INTO OpenSurvey (QuestionnaireResultGUID, QuestionnaireGUID, CustomerGUID, Date) VALUES (@p1, @p0, @p2, @p3)",
                questionnaireGUID, questionnaireResultGUID, customerGUID, date);
        }
    }
}
