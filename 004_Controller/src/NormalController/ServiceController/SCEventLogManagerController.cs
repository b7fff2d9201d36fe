using System;
using System.Linq;
using Tiger.EShop.BusinessLogic;

namespace Tiger.EShop.Controller.NormalController.ServiceController
{
   public class SCEventLogManagerController:BaseNormalController
    {
        private Guid _customerGUID = Guid.Empty;
        public SCCustomerController CustomerController
        {
            get
            {
                SCCustomerController target = NormalControllerFactory<SCCustomerController>.CreateController(this.CurrentMarketID, this.CurrentLanguage, this.CustomerGuid,this.PromotionCode);
                return target;
            }
        }

        public void LogVister(Guid customerGUID, Guid machineGUID, string from,string ipAddress)
        {
            EventLogManager.Instance.LogVister(this.CurrentMarketID, this.CurrentBrandID, customerGUID, machineGUID, DateTime.Now, from, ipAddress);
        }
        public void LogCustomerLogin(Guid customerGUID, Guid machineGUID)
        {
            EventLogManager.Instance.LogCustomerLogin(customerGUID, machineGUID);
        }
        public void LogCustomerLogin(Guid customerGUID, Guid machineGUID, string ip)
        {
            EventLogManager.Instance.LogCustomerLogin(customerGUID, machineGUID,ip);
        }
        public void LogViewPage(Guid browserGUID, string sessionID, string pageURL, DateTime viewTime)
        {
            EventLogManager.Instance.LogViewPage(browserGUID, sessionID, pageURL, viewTime);
        }

        public void LogViewCampaign(Guid browserGUID, int campaignID, string ip)
        {
            EventLogManager.Instance.LogClickCampaign(browserGUID, campaignID, ip);
        }

        /// <summary>
        /// 给访问客户在CRM中打分
        /// </summary>
        /// <param name="customerGUID"></param>
        /// <returns></returns>
        public int GradeCountVistors(Guid customerGUID)
        {
            _customerGUID = customerGUID;
            return EventLogManager.Instance.GradeCountVistors(this.CurrentBrandID, this.CurrentMarketID, NormalControllerFactory<SCCustomerController>.CreateController(this.CurrentMarketID, this.CurrentLanguage, customerGUID, this.PromotionCode).SimpleID);
        }

    }
}
