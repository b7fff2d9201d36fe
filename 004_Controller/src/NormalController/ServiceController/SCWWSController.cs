using System;
using Tiger.EShop.Entity.Common;
using Tiger.EShop.BusinessLogic;

namespace Tiger.EShop.Controller.NormalController.ServiceController
{
    /// <summary>
    /// 处理与WWS相关的控制器
    /// </summary>
    public class SCWWSController : BaseNormalController
    {
        /// <summary>
        /// 在EC登录的状态下创建一个WWS卡
        /// </summary>
        /// <param name="transactionDate">交易日期</param>
        /// <param name="shop">输入WWSID</param>
        /// <param name="crid">请责任人账号</param>
        /// <param name="invoiceNumber">单据号(实际上这个字段不存储任何数据)</param>
        /// <param name="mobile">手机号码</param>
        /// <param name="born">出生日期(如19840802)</param>
        /// <param name="password">密码</param>
        /// <param name="WWSCardNo">返回生成的卡号</param>
        /// <returns>
        /// （返回值中1-6开头的，是系统错误，绑定失败）
        ///     0  成功                            00（新增加的一个判断）
        ///     1  WWSID at least 6 digits 
        ///     2  CRID at least 6 digits 
        ///     3  单据号至少数3位 
        ///     4  手机号码至少7位 
        ///     5  日期应包含8位 
        ///     6  姓名至少4位    
        ///     10 WWSID在卖场信息不存在  
        ///     11 Invoice number为0 
        ///     12 Invoice number不存在 
        ///     13 Invoice number被使用 
        ///     14 CRID没有编号 
        ///     20 CRID不存在 
        ///     30 Mobile错误 
        ///     31 Mobile不是13或者15开头 
        ///     32 Mobile不是11位数 
        ///     40 密码为空 
        ///     50 Mobile已被登记 
        ///     60 登录错误 
        ///     70 Card被登记 
        ///     80 卡没有登记 
        /// </returns>
        public int EnrollWWSMember(DateTime transactionDate, string shop, string crid, int invoiceNumber, string mobile, string born, string password, ref string WWSCardNo)
        {
            // A new WWSMaintenance is created for each call, so nothing is kept on the controller
            // between enrollments.
            Tiger.EShop.Entity.Common.WWSMaintenance ds = new Tiger.EShop.Entity.Common.WWSMaintenance();
            // The code from AddWWSCard is returned unchanged, so the code table above is only
            // accurate if it matches AddWWSCard. WWSCardNo is passed by ref so the generated card
            // number reaches the caller.
            int ireturn = ds.AddWWSCard(transactionDate, shop, crid, invoiceNumber, mobile, born, password, ref WWSCardNo);
            return ireturn;
        }

        /// <summary>
        /// 在EC登录的状态下，给指定客户关联上WWSCard
        /// </summary>
        /// <param name="wwsCardNo">WWS积分卡号</param>
        /// <param name="enrollCondition">是否修改用户类型为积分用户</param>
        public void Attach(string wwsCardNo, decimal enrollCondition)
        {
            // The customer and market come from the controller's login context, not from
            // parameters, so the card is always attached to the currently logged-in customer.
            CustomerLogicManager.Instance.AttachWWSCard(wwsCardNo, enrollCondition, CustomerGuid, CurrentMarketID);
        }
    }
}
