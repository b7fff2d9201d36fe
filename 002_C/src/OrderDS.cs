namespace Tiger.EShop.Entity
{
    /// <summary>
    /// 订单
    /// </summary>
    public partial class OrderDS : EntityDataSet
    {
        public OrderDS() : base("OrderDS", new OrderListDataTable())
        {
        }

        public OrderListDataTable OrderList
        {
            get { return (OrderListDataTable)Tables["OrderList"]; }
        }

        public class OrderListDataTable : EntityTable<OrderListRow>
        {
            public OrderListDataTable() : base("OrderList",
                "OrderID UserName Date:DateTime PaymentDate:DateTime CompleteDate:DateTime Qty:int Amount:decimal Status PayMethod Receiver " +
                "LocationStatus ParentOrderID ErrorBit ErrorDesc Hold OrderStatus WWSCustomerGUID CustomerGUID IdentifierColor ExpressCompany")
            {
            }
        }

        public class OrderListRow : EntityRow
        {
            internal OrderListRow(System.Data.DataRowBuilder builder) : base(builder)
            {
            }
        }
    }
}
