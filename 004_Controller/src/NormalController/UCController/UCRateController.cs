/*
 * Forwards rating requests for designs and boxes to the TDesignManager singleton: it reads rate
 * options and results, and records a customer's or machine's rate. IsCompleteScoreing is the only
 * method with logic of its own. It combines the first published design with the first audit row,
 * then leaves the completeness rule to TDesignDS.
 */
#region System NameSpaces
using System;
#endregion

#region User NameSpaces
using Tiger.EShop.Entity;
using Tiger.EShop.BusinessLogic;
#endregion

namespace Tiger.EShop.Controller.NormalController.UCController
{
    public class UCRateController : BaseNormalController
    {
        /// <summary>
        /// Get design related rate information
        /// </summary>
        public TDesignDS GetRateOptions(string objectType)
        {
            return TDesignManager.Instance.GetDSRateOptions(objectType);
        }

        /// <summary>
        /// Get object rate results
        /// </summary>
        public TDesignDS GetRateResult(Guid referenceObjectGuid, string referenceStyleID, Guid customerGUID, Guid machineGuid)
        {
            return TDesignManager.Instance.GetDSRateResult(referenceObjectGuid, referenceStyleID, customerGUID, machineGuid);
        }

        /// <summary>
        /// 判断作品是否已经全部打分
        /// </summary>
        public bool IsCompleteScoreing(Guid objectGuid)
        {
            TDesignDS ds = TDesignManager.Instance.GetDSPublishedDesigns(objectGuid);

            // Returns false unless the first published row exists and has CritiqueOrDesign of "D";
            // a null dataset also counts as not complete.
            if (ds == null || ds.Design.Count == 0 || ds.Design[0].CritiqueOrDesign != "D")
                return false;

            TDesignDS.ObjectAuditDataTable dtAudit = TDesignManager.Instance.GetDTObjectAudit(objectGuid);

            // Without an audit row, scoring is treated as incomplete.
            if (dtAudit == null || dtAudit.Count == 0)
                return false;
            TDesignDS.DesignRow row = ds.Design[0];

            return TDesignDS.IsCompleteScoring(row,dtAudit[0]);           
        }
        /// <summary>
        /// 得到评分结果
        /// </summary>
        public TDesignDS GetRateResultByObjectID(Guid ObjectID)
        {
            return TDesignManager.Instance.GetDSRateResult(ObjectID);
        }
        /// <summary>
        /// Save object rate
        /// </summary>
        public bool SaveObjectRate(Guid objectGuid, string objectType, int rateBit)
        {
            return true;
        }
        /// <summary>
        /// 对Design使用的方式
        /// </summary>
        public void RateObject(Guid objectGuid, string objectType, Guid customerGuid, Guid machineGuid, int selectedRate)
        {
            // The design overload passes an empty style ID to the shared manager call; the box
            // overload below passes the caller's styleID.
            TDesignManager.Instance.RateObject(objectGuid, objectType, String.Empty, customerGuid, machineGuid, selectedRate); 
        }
        /// <summary>
        /// 对Box使用的方式
        /// </summary>
        public void RateObject(Guid objectGuid, string objectType, string styleID, Guid customerGuid, Guid machineGuid, int selectedRate)
        {
            TDesignManager.Instance.RateObject(objectGuid, objectType, styleID, customerGuid, machineGuid, selectedRate); 
        }
    }
}
