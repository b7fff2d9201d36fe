/*
 * Passes each request for diamonds, keys, records, searches and free-claim checks straight to the
 * QQDaimondManager singleton, with no state or checks of its own.
 */
#region System NameSpaces
using System;
#endregion

#region User NameSpace
using Tiger.EShop.Entity;
using Tiger.EShop.BusinessLogic;
#endregion

namespace Tiger.EShop.Controller.NormalController.UCController
{
    public class UCQQDiamondController : BaseNormalController
    {
        public QQDaimondDS.DiamondMasterDataTable GetAvaileDiamonds()
        {
            return QQDaimondManager.Instance.GetAvaileDiamonds();
        }

        /// <summary>
        /// Returns the record table the manager produces for the diamond ID, reference type and
        /// reference key.
        /// </summary>
        public QQDaimondDS.GetDiamondRecordDataTable GenKey(int diamondID, QQDaimondGetObjectRefType type, string refKey)
        {
           return QQDaimondManager.Instance.GenKey(diamondID, type, refKey);
        }

        public QQDaimondDS.GetDiamondRecordDataTable GetByKey(Guid keyID)
        {
           return QQDaimondManager.Instance.GetByKey(keyID);
        }

        public void Submit(QQDaimondDS.GetDiamondRecordDataTable dt)
        {
            QQDaimondManager.Instance.Submit(dt);
        }

        public QQDaimondDS.QQDiamondSearchDataTable GetSearchKey()
        {
            return QQDaimondManager.Instance.GetQQDiamondSearch();
        }

        /// <summary>
        /// The user, machine and IP address go to the manager together, and the manager alone
        /// decides the result.
        /// </summary>
        public bool IsFullFreeGet(Guid userID,Guid  machId,string ipAddress)
        {
            return QQDaimondManager.Instance.IsFullFreeGet(userID, machId,ipAddress);
        }

        public QQDaimondDS.DiamondMasterDataTable GetFreeAvaileDiamonds(int typeID)
        {
            return QQDaimondManager.Instance.GetFreeAvaileDiamonds(typeID);
        }
    }
}
