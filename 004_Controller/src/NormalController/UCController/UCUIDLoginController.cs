using System;
using Tiger.EShop.BusinessLogic;
using System.Security.Cryptography;
using Tiger.EShop.Entity;
using Tiger.EShop.Controller.NormalController.ServiceController;

namespace Tiger.EShop.Controller.NormalController.UCController
{
    /// <summary>
    /// UID登录页面
    /// </summary>
    public class UCUIDLoginController:BaseNormalController
    {
        /// <summary>
        /// 取得WWSCard
        /// </summary>
        /// <param name="linkType">链接类型</param>
        /// <param name="linkNumber">链接码</param>
        /// <param name="password">密码</param>
        /// <returns>WWSCardNo</returns>
        public string GetWWSCard(int linkType, string linkNumber, string password)
        {
            // Only 6-character passwords are looked up. Any other length returns "" with no
            // lookup, and a null password throws.
            if (password.Length == 6)
            {
                // The password is encrypted by a freshly built customer controller before the
                // lookup.
                string wwsCardNo = CustomerLogicManager.Instance.GetWWSCardNo(linkType, linkNumber, CustomerController.EnCryptPassword(password));
                return wwsCardNo;
            }
            else
            {
                return "";
            }
        }

        /// <summary>
        /// 取得WWSCard
        /// </summary>
        /// <param name="linkType">链接类型</param>
        /// <param name="linkNumber">链接码</param>
        /// <param name="password">密码</param>
        /// <param name="born">出生日期</param>
        /// <returns>WWSCardNo</returns>
        public string GetWWSCard(int linkType, string linkNumber, string password,string born)
        {
            // Same 6-character rule as the overload without born.
            if (password.Length == 6)
            {
                string wwsCardNo = CustomerLogicManager.Instance.GetWWSCardNo(linkType, linkNumber, born, CustomerController.EnCryptPassword(password));
                return wwsCardNo;
            }
            else
            {
                return "";
            }
        }

        /// <summary>
        /// 检查WWSCard
        /// </summary>
        /// <param name="wwsCardNo">WWS卡</param>
        /// <param name="customerName">顾客姓名</param>
        /// <param name="customerTelephone">顾客电话</param>
        /// <returns></returns>
        public int VerifyWWSCard(string wwsCardNo, string customerName, string customerTelephone)
        {
            // Result codes: 0 verified, first login; -2 verified, already registered; -1 unknown
            // card; -3 name mismatch; -4 phone mismatch. -10 stays when there is no profile row,
            // no contact ID, or no contact row.
            int ret = -10;
            Guid wwsCustomerGUID = CustomerLogicManager.Instance.GetWWSCustomerGUID(wwsCardNo);
            if (wwsCustomerGUID != Guid.Empty)
            {
                CustomerDS cusDS = CustomerLogicManager.Instance.GetDSProfile(wwsCustomerGUID, this.CurrentMarketID);
                if (cusDS.Customer.Rows.Count > 0)
                {
                    // The name matches in eight forms: first+last, first+middle+last, last+first
                    // and last+middle+first, each either joined directly or with single spaces,
                    // ignoring case. For FirstName "San" and LastName "Zhang", "zhangsan",
                    // "SANZHANG" and "Zhang San" all pass. customerName is not trimmed, so
                    // surrounding spaces fail.
                    if (cusDS.Customer[0].FirstName.Trim().ToUpper() + cusDS.Customer[0].LastName.Trim().ToUpper() == customerName.ToUpper() ||
                        cusDS.Customer[0].FirstName.Trim().ToUpper() + cusDS.Customer[0].MiddleName.Trim().ToUpper() + cusDS.Customer[0].LastName.Trim().ToUpper() == customerName.ToUpper() ||
                        cusDS.Customer[0].LastName.Trim().ToUpper() + cusDS.Customer[0].FirstName.Trim().ToUpper() == customerName.ToUpper().ToUpper() ||
                        cusDS.Customer[0].LastName.Trim().ToUpper() + cusDS.Customer[0].MiddleName.Trim().ToUpper() + cusDS.Customer[0].FirstName.ToUpper() == customerName.ToUpper() ||

                        cusDS.Customer[0].FirstName.Trim().ToUpper() + " " + cusDS.Customer[0].LastName.Trim().ToUpper() == customerName.ToUpper() ||
                        cusDS.Customer[0].FirstName.Trim().ToUpper() + " " + cusDS.Customer[0].MiddleName.Trim().ToUpper() + " " + cusDS.Customer[0].LastName.Trim().ToUpper() == customerName.ToUpper() ||
                        cusDS.Customer[0].LastName.Trim().ToUpper() + " " + cusDS.Customer[0].FirstName.Trim().ToUpper() == customerName.ToUpper() ||
                        cusDS.Customer[0].LastName.Trim().ToUpper() + " " + cusDS.Customer[0].MiddleName.Trim().ToUpper() + " " + cusDS.Customer[0].FirstName.ToUpper() == customerName.ToUpper())
                    {
                        if (!cusDS.Customer[0].IsContactIDNull())
                        {
                            ContactDS.ContactDataTable contactDT = ContactLogicManager.Instance.GetContactDSByContactGUID(cusDS.Customer[0].ContactID).Contact;
                            if (contactDT.Rows.Count > 0)
                            {
                                //验证手机
                                if (customerTelephone.Trim() == contactDT[0].Mobile.Trim() || customerTelephone.Trim() == contactDT[0].PrimaryTelephone.Trim())
                                {
                                    // A linked customer GUID means the card already has a
                                    // registered account.
                                    if (CustomerLogicManager.Instance.GetCustomerGUID(wwsCustomerGUID) == Guid.Empty)
                                    {
                                        ret = 0; //验证OK,第1次登录

                                    }
                                    else
                                    {
                                        ret = -2; //验证OK,有注册,可以直接登录
                                    }
                                }
                                else
                                {
                                    ret = -4; //验证失败,手机错误
                                }
                            }
                        }
                    }
                    else
                    {
                        ret = -3; //验证失败,姓名不匹配
                    }
                }
            }
            else
            {
                ret = -1; //卡号错误
            }
            return ret;
        }

        /// <summary>
        /// 检查学生信息
        /// </summary>
        /// <param name="wwsCardNo">WWS卡号</param>
        /// <param name="password">密码</param>
        /// <returns>结果</returns>
        public int VerifyStudent(string wwsCardNo, string password)
        {
            // Only 0 (match) or -10 is ever returned.
            int ret = -10;
            CustomerDS.IndividuationDataTable indiDT = CustomerLogicManager.Instance.GetIndividuationByWWSCardNo(wwsCardNo);
            if (indiDT != null && indiDT.Count > 0)
            {
                // Only the first individuation row is checked, and the comparison is against
                // password exactly as passed in.
                if (indiDT[0].Password == password)//验证OK,第1次登录
                    ret = 0;
            }
            return ret;
        }

        /// <summary>
        /// 用户控制器
        /// </summary>
        public SCCustomerController CustomerController
        {
            get
            {
                // This overload takes no language, unlike the one in GetCustomerController.
                SCCustomerController cusController = NormalControllerFactory<SCCustomerController>.CreateController(CurrentMarketID, this.CustomerGuid, this.PromotionCode);
                return cusController;
            }
        }

        /// <summary>
        /// 取得顾客GUID
        /// </summary>
        /// <param name="wwsCardNo">WWSCardNOl</param>
        /// <returns></returns>
        public Guid GetCustomerGUID(string wwsCardNo)
        {
            // Two lookups: card number to WWS customer GUID, then WWS customer GUID to customer
            // GUID.
            Guid wwsCustomerGUID = CustomerLogicManager.Instance.GetWWSCustomerGUID(wwsCardNo);
            Guid customerGuid = CustomerLogicManager.Instance.GetCustomerGUID(wwsCustomerGUID);
            return customerGuid;
        }

        /// <summary>
        /// 获取WWS控制器
        /// </summary>
        /// <param name="customerGUID">顾客编号</param>
        /// <returns>控制器</returns>
        public SCWWSController GetWWSController(Guid customerGUID)
        {
            // Built with an empty promotion code.
            SCWWSController wwsController = NormalControllerFactory<SCWWSController>.CreateController(CurrentMarketID, CurrentLanguage, customerGUID, "");
            return wwsController;
        }

        /// <summary>
        /// 取得顾客控制器
        /// </summary>
        /// <param name="customerGUID">客户guild</param>
        /// <param name="promotionCode">优惠编码</param>
        /// <returns>顾客控制器</returns>
        public SCCustomerController GetCustomerController(Guid customerGUID,string promotionCode)
        {
            SCCustomerController cusController = NormalControllerFactory<SCCustomerController>.CreateController(CurrentMarketID, CurrentLanguage, customerGUID, promotionCode);
            return cusController;
        }

        /// <summary>
        /// 检查广告编码
        /// </summary>
        /// <param name="promotionCode">广告编码</param>
        /// <param name="promotionRef">广告ref</param>
        /// <returns>结果</returns>
        public int VerifyPromotionCode(string promotionCode, ref string promotionRef)
        {
            // Returns 1 only when exactly one code row exists. With no match or with duplicates it
            // returns 0 and leaves promotionRef as passed in.
            int ret = 0;

            PromotionDS.PromotionCodeLibDataTable ptable = PromotionManager.Instance.GetDTPromotionCodeLib(promotionCode, this.CurrentMarketID);
            if (ptable.Count == 1)
            {
                ret = 1;
                promotionRef = ptable[0].PromoteRef;
            }
            return ret;
        }

    }
}
