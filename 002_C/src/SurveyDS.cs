using System;
using System.Data;

namespace Tiger.EShop.Entity
{
    /// <summary>
    /// 调查: 各种调查 (在线接待、结账、商品质量、购物体验) 与其问卷结果的对应, 调查目的所用的问卷, 订单对应的发票
    /// </summary>
    public partial class SurveyDS : EntityDataSet
    {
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
            public OnlineReceptionSurveyDataTable() : base("OnlineReceptionSurvey",
                "QuestionnaireResultGUID:Guid CommunicationGUID:Guid OperatorID:int Choice:int Date:DateTime", "QuestionnaireResultGUID") { }
        }

        public class OnlineReceptionSurveyRow : EntityRow
        {
            internal OnlineReceptionSurveyRow(DataRowBuilder builder) : base(builder) { }
            public Guid CommunicationGUID { get { return Get<Guid>("CommunicationGUID"); } set { this["CommunicationGUID"] = value; } }
            public int Choice { get { return Get<int>("Choice"); } set { this["Choice"] = value; } }
            public DateTime Date { get { return Get<DateTime>("Date"); } set { this["Date"] = value; } }
        }

        /// <summary>订单结账调查</summary>
        public class OrderCheckOutSurveyDataTable : EntityTable<OrderCheckOutSurveyRow>
        {
            public OrderCheckOutSurveyDataTable() : base("OrderCheckOutSurvey", "QuestionnaireResultGUID:Guid OrderID CustomerGUID:Guid", "QuestionnaireResultGUID") { }
        }

        public class OrderCheckOutSurveyRow : EntityRow
        {
            internal OrderCheckOutSurveyRow(DataRowBuilder builder) : base(builder) { }
            public Guid QuestionnaireResultGUID { get { return Get<Guid>("QuestionnaireResultGUID"); } set { this["QuestionnaireResultGUID"] = value; } }
        }

        /// <summary>订单对应的门店交易 (发票)</summary>
        public class OrderInvoiceDataTable : EntityTable<OrderInvoiceRow>
        {
            public OrderInvoiceDataTable() : base("OrderInvoice", "OrderID TransactionDate:DateTime Shop Crid Invoice:int") { }
        }

        public class OrderInvoiceRow : EntityRow
        {
            internal OrderInvoiceRow(DataRowBuilder builder) : base(builder) { }
        }

        /// <summary>商品质量调查: 某交易中某款式的评价</summary>
        public class ProductQualitySurveyDataTable : EntityTable<ProductQualitySurveyRow>
        {
            public ProductQualitySurveyDataTable() : base("ProductQualitySurvey",
                "Shop TransactionDate:DateTime Crid Invoice:int Style QuestionnaireResultGUID:Guid CustomerGUID:Guid", "Shop TransactionDate Crid Invoice Style") { }

            public ProductQualitySurveyRow NewProductQualitySurveyRow() { return (ProductQualitySurveyRow)NewRow(); }
            public void AddProductQualitySurveyRow(ProductQualitySurveyRow row) { Rows.Add(row); }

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
            public QuestionnairePurposeDataTable() : base("QuestionnairePurpose", "QuestionnairePurposeID MarketID QuestionnaireFormID:Guid BonusValue:decimal", "QuestionnaireFormID") { }

            public QuestionnairePurposeRow FindByQuestionnaireFormID(Guid questionnaireFormID) { return FindRow(questionnaireFormID); }
        }

        public class QuestionnairePurposeRow : EntityRow
        {
            internal QuestionnairePurposeRow(DataRowBuilder builder) : base(builder) { }
            public Guid QuestionnaireFormID { get { return Get<Guid>("QuestionnaireFormID"); } set { this["QuestionnaireFormID"] = value; } }
            public decimal BonusValue { get { return Get<decimal>("BonusValue"); } set { this["BonusValue"] = value; } }
        }

        /// <summary>购物体验调查: 某交易的评价</summary>
        public class ShoppingExperienceSurveyDataTable : EntityTable<ShoppingExperienceSurveyRow>
        {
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
