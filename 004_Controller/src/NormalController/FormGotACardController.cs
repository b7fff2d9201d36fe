/*
 * Checks whether a WWS card can be bound to the logged-in customer, then hands the actual binding
 * to the WWS service controller. Each VerifyWWSCard overload returns an integer status code. Two
 * of the overloads first resolve the card number to an owner GUID and then check whether that
 * owner is already linked to a customer. Each overload then checks a different proof of ownership:
 * name plus telephone, card password, or a link number with a password and birthday. Helper
 * controllers are rebuilt from the base controller's market, language, customer and promotion
 * values on every property read. CustomerHasWWSCard reports whether the current customer already
 * has a card.
 */
using System;
using System.Web;
using System.Web.Services;
using Tiger.EShop.BusinessLogic;
using Tiger.EShop.Controller.NormalController.ServiceController;
using Tiger.EShop.Entity;

namespace Tiger.EShop.Controller.NormalController
{
    /// <summary>
    /// A single entry point for all logic behind the FormGotACard.aspx facade.
    /// </summary>
    public class FormGotACardController : BaseNormalController
    {
        public SCCustomerController CustomerController
        {
            get
            {
                SCCustomerController customerController = NormalControllerFactory<SCCustomerController>.CreateController(CurrentMarketID, CustomerGuid, PromotionCode);
                return customerController;
            }
        }
        public SCConfigurationController ConfigurationController
        {
            get
            {
                return NormalControllerFactory<SCConfigurationController>.CreateController(CurrentMarketID, CurrentLanguage, CustomerGuid, PromotionCode);
            }
        }
        public SCWWSController WWSController
        {
            get
            {
                SCWWSController wwsController = NormalControllerFactory<SCWWSController>.CreateController(CurrentMarketID, CurrentLanguage, CustomerGuid, PromotionCode);
                return wwsController;
            }
        }
        /// <summary>
        /// 0---验证通过
        /// -1---WWS卡号错误
        /// -2---WWS卡已经被绑定
        /// -3---姓名错误
        /// -4---手机号码或固定电话错误
        /// -10---未知错误  
        /// </summary>
        public int VerifyWWSCard(string wwsCardNo, string customerName, string customerTelephone)
        {
            // -10 is kept when no branch assigns a code. This happens when the profile has no
            // customer rows, the ContactID is null, or the contact table is empty.
            int result = -10;

            Guid customerGUID = CustomerLogicManager.Instance.GetWWSCustomerGUID(wwsCardNo);
            // Guid.Empty here means the card number was not found, giving -1.
            if (customerGUID != Guid.Empty)
            {
                // If no customer is linked to the card owner's GUID, the card is treated as
                // unbound. Otherwise the result is -2.
                if (CustomerLogicManager.Instance.GetCustomerGUID(customerGUID) == Guid.Empty)
                {
                    CustomerDS ds = CustomerLogicManager.Instance.GetDSProfile(customerGUID, CurrentMarketID);
                    if (ds.Customer.Rows.Count > 0)
                    {
                        // The name matches in eight forms: first+last, first+middle+last,
                        // last+first and last+middle+first, each with or without single spaces.
                        // The profile names are uppercased and trimmed, while the input is
                        // uppercased but not trimmed. For example, First "Li" and Last "Wei"
                        // accept "LIWEI", "li wei", "WEILI" and "Wei Li".
                        if (ds.Customer[0].FirstName.Trim().ToUpper() + ds.Customer[0].LastName.Trim().ToUpper() == customerName.ToUpper() ||
                            ds.Customer[0].FirstName.Trim().ToUpper() + ds.Customer[0].MiddleName.Trim().ToUpper() + ds.Customer[0].LastName.Trim().ToUpper() == customerName.ToUpper() ||
                            ds.Customer[0].LastName.Trim().ToUpper() + ds.Customer[0].FirstName.Trim().ToUpper() == customerName.ToUpper().ToUpper() ||
                            ds.Customer[0].LastName.Trim().ToUpper() + ds.Customer[0].MiddleName.Trim().ToUpper() + ds.Customer[0].FirstName.ToUpper() == customerName.ToUpper() ||
                            ds.Customer[0].FirstName.Trim().ToUpper() + " " + ds.Customer[0].LastName.Trim().ToUpper() == customerName.ToUpper() ||
                            ds.Customer[0].FirstName.Trim().ToUpper() + " " + ds.Customer[0].MiddleName.Trim().ToUpper() + " " + ds.Customer[0].LastName.Trim().ToUpper() == customerName.ToUpper() ||
                            ds.Customer[0].LastName.Trim().ToUpper() + " " + ds.Customer[0].FirstName.Trim().ToUpper() == customerName.ToUpper() ||
                            ds.Customer[0].LastName.Trim().ToUpper() + " " + ds.Customer[0].MiddleName.Trim().ToUpper() + " " + ds.Customer[0].FirstName.ToUpper() == customerName.ToUpper())
                        {
                            // The telephone check needs a linked contact record. Without one, the
                            // result stays -10.
                            if (!ds.Customer[0].IsContactIDNull())
                            {
                                Entity.ContactDS.ContactDataTable dt = ContactLogicManager.Instance.GetContactDSByContactGUID(ds.Customer[0].ContactID).Contact;
                                if (dt.Rows.Count > 0)
                                {
                                    // The trimmed input must equal either the mobile number or the
                                    // primary telephone. A match with either one passes.
                                    if (customerTelephone.Trim() == dt[0].Mobile.Trim() ||
                                        customerTelephone.Trim() == dt[0].PrimaryTelephone.Trim())
                                    {
                                        result = 0;
                                    }
                                    else
                                    {
                                        result = -4;
                                    }
                                }
                            }
                        }
                        else
                        {
                            // In the CN market a name mismatch does not fail by itself. The same
                            // telephone check runs, so the telephone alone decides the result.
                            // Other markets return -3.
                            if (this.CurrentMarketID == "CN")
                            {
                                if (!ds.Customer[0].IsContactIDNull())
                                {
                                    ContactDS.ContactDataTable dt = ContactLogicManager.Instance.GetContactDSByContactGUID(ds.Customer[0].ContactID).Contact;
                                    if (dt.Rows.Count > 0)
                                    {
                                        if (customerTelephone.Trim() == dt[0].Mobile.Trim() ||
                                            customerTelephone.Trim() == dt[0].PrimaryTelephone.Trim())
                                        {
                                            result = 0;
                                        }
                                        else
                                        {
                                            result = -4;
                                        }
                                    }
                                }
                            }
                            else
                            {
                                result = -3;
                            }
                            
                           
                        }
                    }
                }
                else
                {
                    result = -2;
                }
            }
            else
            {
                result = -1;
            }
            return result;
        }
        /// <summary>
        /// 0---验证通过
        /// -1---WWS卡号错误
        /// -2---WWS卡已经被绑定
        /// -3---积分校园卡密码错误
        /// -10---未知错误  
        /// </summary>
        public int VerifyWWSUniversityCard(string cardNo, string psw)
        {
            int result = -10;



            return result;
        }
        /// <summary>
        /// 0---验证通过
        /// -1---WWS卡号错误
        /// -2---WWS卡已经被绑定
        /// -3---WWS卡密码错误
        /// -10---未知错误  
        /// </summary>
        public int VerifyWWSCard(string wwsCardNo, string wwsPassword)
        {
            int result = -10;

            // This overload repeats the same card-lookup and already-bound checks as the name and
            // telephone overload.
            Guid customerGUID = CustomerLogicManager.Instance.GetWWSCustomerGUID(wwsCardNo);
            if (customerGUID != Guid.Empty)
            {
                if (CustomerLogicManager.Instance.GetCustomerGUID(customerGUID) == Guid.Empty)
                {
                    // VerifyWWSPassword receives the password as produced by
                    // CustomerController.EnCryptPassword, not the plain text.
                    if (CustomerLogicManager.Instance.VerifyWWSPassword(wwsCardNo, CurrentMarketID, CustomerController.EnCryptPassword(wwsPassword)))
                    {
                        result = 0;
                    }
                    else
                    {
                        result = -3;
                    }
                }
                else
                {
                    result = -2;
                }
            }
            else
            {
                result = -1;
            }
            return result;
        }
        /// <summary>
        /// 0---验证通过
        /// -1---手机号错误
        /// -2---WWS卡已经被绑定
        /// -3---手机号与密码的组合错误
        /// -4---没有该手机号
        /// -10---未知错误  
        /// </summary>
        public int VerifyWWSCard(int linkType, string linkNumber, string password, string birthday, ref string wwsCardNo)
        {
            int result = -10;
            // The card number is looked up from the link type, link number, birthday and encrypted
            // password together. A blank result gives -1. This overload never assigns -3 or -4.
            string wwsNo = CustomerLogicManager.Instance.GetWWSCardNo(linkType, linkNumber, birthday, CustomerController.EnCryptPassword(password));
            if (wwsNo.Trim() != "")
            {
                Guid customerGUID = CustomerLogicManager.Instance.GetWWSCustomerGUID(wwsNo);
                // Only the already-bound check follows; the owner GUID is not itself tested
                // against Guid.Empty.
                if (CustomerLogicManager.Instance.GetCustomerGUID(customerGUID) == Guid.Empty)
                {
                    result = 0;
                }
                else
                {
                    result = -2;
                }
            }
            else
            {
                result = -1;
            }
            // wwsCardNo is set on every path, including failures, to whatever the lookup returned.
            wwsCardNo = wwsNo;
            return result;
        }
        public void Attach(string wwsCardNo, decimal enrollCondition)
        {
            // Attach does not call VerifyWWSCard itself. The card number and enrollCondition are
            // passed to the WWS controller unchanged.
            WWSController.Attach(wwsCardNo, enrollCondition);
        }
        /// <summary>
        /// 检查当前会员是否已绑定了WWS卡
        /// </summary>
        public bool CustomerHasWWSCard
        {
            get
            {
               
                // The lookup uses the current customer and market. A non-empty GUID is taken to
                // mean a card is already bound.
                Guid customerGUID = CustomerLogicManager.Instance.GetWWSCustomerGUID(CustomerGuid,CurrentMarketID);
                if (customerGUID != Guid.Empty)
                {

                    return true;
                    
                }
                else
                {
                    return false;
                }
                


            }
        }
    }
}
