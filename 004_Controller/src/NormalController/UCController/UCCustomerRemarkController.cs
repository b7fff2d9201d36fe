/*
 * Fetches the remark table for the given customer GUID from CustomerLogicManager and returns it
 * unchanged; inside the method the parameter named CustomerGuid hides the inherited property, so
 * the caller's value is the one used.
 */
using System;
using Tiger.EShop.BusinessLogic;
using Tiger.EShop.Entity;
namespace Tiger.EShop.Controller.NormalController.UCController
{
    /// <summary>
    /// UCCustmoerRemarkController 的摘要描述
    /// </summary>
    public class UCCustmoerRemarkController : BaseNormalController
    {
        public UCCustmoerRemarkController() { }


        /// <summary>
        /// 根据客户ID获取客户备忘录
        /// </summary>
        /// <param name="CustomerGuid"></param>
        /// <returns></returns>
        public CustomerDS.CustomerRemarkDataTable GetCustomerRemark(Guid CustomerGuid)
        {
            CustomerDS.CustomerRemarkDataTable _CustomerRemark = CustomerLogicManager.Instance.GetCustomerRemark(CustomerGuid);
            return _CustomerRemark;
        }

    }
}
