/*
 * Registers a mobile number by passing it, the machine ID and the client IP unchanged to a
 * business manager, and returns that manager's boolean result.
 */
using System;
using System.Web;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using Tiger.EShop.BusinessLogic;
using Tiger.EShop.Controller;
using Tiger.EShop.Entity;


namespace Tiger.EShop.Controller.NormalController
{
    /// <summary>
    /// This is controller for web form "FormRegisterMobile.aspx"
    /// </summary>
    public class FormRegisterMobileController : BaseNormalController
    {
        public bool RegisterMobile(string mobile, Guid machineID, string ip)
        {
            return QQDaimondManager.Instance.RegisterMobile(mobile, machineID, ip);
        }
    }
}
