/*
 * Forwards the machine GUID and the current market to the event log manager and returns its list
 * of also-viewed products unchanged.
 */
using System;
using System.Collections.Generic;

using Tiger.EShop.Entity;
using Tiger.EShop.BusinessLogic;

namespace Tiger.EShop.Controller.NormalController.UCController
{
    public class UCAlsoViewProductController : BaseNormalController
    {
        public List<string> GetAlsoViewProducts(Guid machineGUID)
        {
            return EventLogManager.Instance.GetAlsoViewProducts(machineGUID, CurrentMarketID);
        }
    }
}
