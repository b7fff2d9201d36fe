/*
 * Links an outside account to a local user and customer profile. The account is identified by a
 * union type and a member ID. The union type picks a fixed default password. The member ID is
 * looked up in the local user store: an existing user is returned through the ref parameters, and
 * a missing one is created with that password and given an empty customer profile. The shorter
 * overload only forwards an empty member name to the full one.
 */
using System;
using System.Web;
using Tiger.EShop.BusinessLogic;
using Tiger.EShop.Entity;
using Tiger.UIDLogin;
using Tiger.EShop.Controller.NormalController.ServiceController;

namespace Tiger.EShop.Controller.NormalController
{
    public class FormUnionLoginController : BaseNormalController
    {
        //默认密码
        private const string WANLITONG_PWD = "<WANLITONG_DEFAULT_PASSWORD>";
        private const string QQFANLI_PWD = "<QQFANLI_DEFAULT_PASSWORD>";
        private const string WEIBO_PWD = "<WEIBO_DEFAULT_PASSWORD>";


        /// <summary>
        /// CustomerController
        /// </summary>
        public SCCustomerController CustomerController
        {
            get
            {
                // Each read of the property asks the factory for a controller bound to the current
                // market, customer guid and promotion code.
                SCCustomerController customerController =
                NormalControllerFactory<SCCustomerController>.CreateController(CurrentMarketID,
                CustomerGuid, PromotionCode);
                return customerController;
            }
        }

        /// <summary>
        /// 检查联合登录用户的信息，并保存UserID，如果联合登录用户
        /// 没有在网站上注册，则会自己创建一个用户
        /// 返回值:
        /// 0:正确
        /// </summary>
        public int FillUnionTypeCustomerInfo(string unionType, string unionMemberID, string membername, ref Guid UIDGuid, ref string UIDUser)
        {
           
            string password = "";
            // A null unionType throws here. A type matching no case leaves password at its initial
            // value, and that value is what CreateUser receives below.
            switch (unionType.ToUpper().Trim())
            { 
                case "WANLITONG":
                    password = WANLITONG_PWD;
                    break;
                case "QQFANLI":
                    password = QQFANLI_PWD;
                    break;
                case "WEIBO":
                    password = WEIBO_PWD;
                    break; 
            }

            IUserManager uidUserManager = new LocalUserManager();

            // Guid.Empty from the lookup means no local user exists yet for this member ID.
            Guid guidContact = uidUserManager.GetUserUID(unionMemberID);
            if (guidContact != Guid.Empty)
            {
                UIDGuid = guidContact;
                UIDUser = unionMemberID;
            }
            else
            {
                // Creating the user comes before the profile call, because the profile is keyed by
                // the Guid that CreateUser returns.
                UIDGuid = uidUserManager.CreateUser(unionMemberID, password);
                //在这里保存成功为顾客
                UIDUser = unionMemberID;

                //如果还没有本地化，则要创建一个，帐号则为一个UIDUser
                CustomerController.CreateCustomerEmptyProfile(UIDGuid,"","",string.Empty, membername);
            }
            // Always 0; no other outcome is reported, so callers learn only through the ref values
            // what happened.
            return 0;
        }
        /// <summary>
        /// 检查联合登录用户的信息，并保存UserID，如果联合登录用户
        /// 没有在网站上注册，则会自己创建一个用户
        /// 返回值:
        /// 0:正确
        /// </summary>
        public int FillUnionTypeCustomerInfo(string unionType, string unionMemberID, ref Guid UIDGuid, ref string UIDUser)
        {
            // Forwards string.Empty as membername, so a newly created profile gets no member name.
            return FillUnionTypeCustomerInfo(unionType, unionMemberID, string.Empty, ref UIDGuid, ref UIDUser);
        }
    }
}
