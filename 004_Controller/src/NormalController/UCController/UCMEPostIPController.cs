/*
 * Reads and saves the IP and location record stored against an object through TDesignManager, and
 * turns the first record's province and city into display text.
 */
using System;
using Tiger.EShop.Entity;
using Tiger.EShop.BusinessLogic;

namespace Tiger.EShop.Controller.NormalController.UCController
{
    public class UCMEPostIPController : BaseNormalController
    {
        public TDesignDS GetMEPostIP(Guid objectID)
        {
            return TDesignManager.Instance.GetMePostIP(objectID);
        }

        public TDesignDS.MEPostIPRow GetMEPostIPItem(Guid objectID)
        {
            // Returns the first row, or null when the object has no record.
            TDesignDS.MEPostIPRow MEPostIPItem = null;
            TDesignDS meipDS = GetMEPostIP(objectID);
            if (meipDS.MEPostIP.Count>0)
            {
                MEPostIPItem = meipDS.MEPostIP[0];
            }
            return MEPostIPItem;
        }

        public void SaveMEPostIP(Guid objectID, string typeID, Guid custID, Guid machineID, string ipAddress,
            int cityID)
        {
            // The current market is added to the caller's values before saving.
            TDesignManager.Instance.SaveMePOstIp(objectID,typeID,custID,machineID,ipAddress,cityID, CurrentMarketID);
        }

        /// <summary>
        /// 根据IP标签获取地区信息 如"广东 广州"
        /// </summary>
        /// <param name="objectID"></param>
        /// <param name="ip"></param>
        /// <returns></returns>
        public string GetLocation(Guid objectID, ref string ip)
        {
            string location = string.Empty;
            TDesignDS meipDs = GetMEPostIP(objectID);
            if (meipDs.MEPostIP.Count > 0)
            {
                TDesignDS.MEPostIPRow mepip = meipDs.MEPostIP[0];
                // Builds "province city" when either part is non-blank, so a blank province with
                // city X gives " X". ip is overwritten only when a row exists; otherwise the
                // caller's value is kept.
                if (mepip.ProveName.Trim().Length != 0 || mepip.CityName.Trim().Length != 0)
                {
                    location = mepip.ProveName.Trim() + " " + mepip.CityName.Trim();
                }

                ip = mepip.IP;
            }
            return location;
        }
    }
}
