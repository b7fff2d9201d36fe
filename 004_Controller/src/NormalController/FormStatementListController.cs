/*
 * Filters online-reception records for a statistics page and supplies survey, permission, answer
 * and cache helpers. GetOnlineReception loads reception and communication rows for a date range
 * and narrows them with one selector: communication guid, response time or operator. It then
 * filters by communication status, and row by row by response delay, entry hour, purpose tag and
 * survey choice, copying the rows that pass into a new table. The other methods forward to
 * business managers; the cache removal also clears communication-quality cache entries for the
 * operator.
 */
using System;
using System.Data;
using Tiger.EShop.Controller.NormalController;
using Tiger.EShop.BusinessLogic;
using Tiger.EShop.Controller;
using Tiger.EShop.Entity;
using System.Collections.Generic;

namespace Tiger.EShop.Controller.NormalController
{
    /// <summary>
    /// This class analyses the Communication tatistic
    /// </summary>
    public class FormStatementListController : BaseNormalController
    {
        #region OnlineReception
        /// <summary>
        /// Get onlineReception Information
        /// </summary>
        /// <returns></returns>
        public CommunicationDS.OnlineReceptionDataTable GetOnlineReception(DateTime fromDate, DateTime toDate, short operatorID
        , int choiceBit ,int tagID,int hour,int second,Guid communicationGuid,DateTime responseTime,string type)
        {
            // Reception and communication rows for the same range are loaded up front; the
            // communication table is then searched by CommunicationGuid for each row's status and
            // statement guid.
            CommunicationDS.OnlineReceptionDataTable onlineReceptionDT =
                CommunicationManager.Instance.GetDTOnlineReception(fromDate, toDate);

            CommunicationDS.CommunicationDataTable communicationDS =CommunicationManager.Instance.GetDTCommunicationOnlineByTime(fromDate,toDate);


            // Passing rows are imported into this separate table, so the loaded source table is
            // never modified.
            CommunicationDS.OnlineReceptionDataTable returnOnlineReceptionDT = new CommunicationDS.OnlineReceptionDataTable();
            

            CommunicationDS.OnlineReceptionRow[] onlineReceptionRows;

            // The selectors are exclusive and checked in order: a non-empty guid takes precedence
            // over responseTime, and a responseTime other than DateTime.MinValue takes precedence
            // over operatorID.
            if (communicationGuid != Guid.Empty)
            {
                onlineReceptionRows = (CommunicationDS.OnlineReceptionRow[])onlineReceptionDT.Select(
                    string.Format("CommunicationGuid='{0}'", communicationGuid));
            }
            else if (responseTime != DateTime.MinValue)
            {
                // The time is written with milliseconds so the filter matches the exact
                // ResponseTime, not just the second.
                onlineReceptionRows = (CommunicationDS.OnlineReceptionRow[])onlineReceptionDT.Select(
                   string.Format("ResponseTime='{0}'", responseTime.ToString("yyyy-M-d H:mm:ss.fff")));
            }
            else
            {
                // An operatorID of -2 keeps rows whose ResponseOperatorID is not -1, 0 keeps every
                // row, and any other value keeps only that operator's rows.
                if (operatorID == -2)
                    onlineReceptionRows = (CommunicationDS.OnlineReceptionRow[])onlineReceptionDT.Select(
                                    string.Format("ResponseOperatorID<>{0}", -1));
                else if (operatorID == 0)
                    onlineReceptionRows = (CommunicationDS.OnlineReceptionRow[])onlineReceptionDT.Select();
                else
                    onlineReceptionRows = (CommunicationDS.OnlineReceptionRow[])onlineReceptionDT.Select(
                        string.Format("ResponseOperatorID={0}", operatorID.ToString()));
            }

            List<CommunicationDS.OnlineReceptionRow> list = new List<CommunicationDS.OnlineReceptionRow>();

            // Type T or J keeps rows whose communication has that status, G keeps rows whose
            // communication status is null, and any other type skips this filter. In the three
            // filtered cases, rows with no matching communication are dropped.
            if (type == "T")
            {
                foreach (CommunicationDS.OnlineReceptionRow row in onlineReceptionRows)
                {
                    CommunicationDS.CommunicationRow commrow= communicationDS.FindByCommunicationGuid(row.CommunicationGuid);
                    if (commrow != null && !commrow.IsStatusNull() && commrow.Status == "T")
                    {
                        list.Add(row);
                    }
                }
                onlineReceptionRows = list.ToArray();
            }
            else if (type == "J")
            {
                foreach (CommunicationDS.OnlineReceptionRow row in onlineReceptionRows)
                {
                    CommunicationDS.CommunicationRow commrow = communicationDS.FindByCommunicationGuid(row.CommunicationGuid);
                    if (commrow != null && !commrow.IsStatusNull() && commrow.Status == "J")
                    {
                        list.Add(row);
                    }
                }
                onlineReceptionRows = list.ToArray();
            }else if (type == "G")
            {
                foreach (CommunicationDS.OnlineReceptionRow row in onlineReceptionRows)
                {
                    CommunicationDS.CommunicationRow commrow = communicationDS.FindByCommunicationGuid(row.CommunicationGuid);
                    if (commrow != null && commrow.IsStatusNull() )
                    {
                        list.Add(row);
                    }
                }
                onlineReceptionRows = list.ToArray();
            }


            // The survey, tag and chat tables are loaded only when their filter is active and stay
            // null otherwise; each is read only inside the matching check in the loop below.
            SurveyDS.OnlineReceptionSurveyDataTable onlineSurveyTable = null;

            if (choiceBit != -1)
                onlineSurveyTable = SurveyLogicManager.Instance.GetDTOnlineReceptionSurveyByOperatorIDAndDate((int)operatorID, fromDate, toDate);

            CommunicationDS.PurposeTagDataTable purposeTagDT = null;

            if(tagID != 0)
               purposeTagDT = CommunicationManager.Instance.GetDTPurposeTagByDate(fromDate, toDate);


            CommunicationDS.StatmentChatDataTable statmentChatTable = null;

            if (second != 0) 
            {
                statmentChatTable = CommunicationManager.Instance.GetDTLastStatementChatByTime(fromDate, toDate);
            }


            // Each row passes the checks in order: response delay, entry hour, purpose tag, then
            // survey choice. Failing any of them skips the row.
            foreach (CommunicationDS.OnlineReceptionRow row in onlineReceptionRows)
            {
                
                // When second is positive, a row survives only if the first chat row returned for
                // its communication's statement comes more than ten seconds after EnterTime. Rows
                // with no communication or no chat rows are dropped. For an EnterTime of 10:00:00,
                // a chat at 10:00:08 drops the row and one at 10:00:11 keeps it.
                if (second > 0)
                {
                    CommunicationDS.CommunicationRow commrow = communicationDS.FindByCommunicationGuid(row.CommunicationGuid);
                    if (commrow == null) {
                        continue;
                    }

                    CommunicationDS.StatmentChatRow[] chatRows = (CommunicationDS.StatmentChatRow[])statmentChatTable.Select(
                                string.Format("StatementGuid='{0}'",commrow.StatementGuid));
                    if (chatRows != null && chatRows.Length > 0)
                    {
                        if (row.EnterTime.AddSeconds(10) >= chatRows[0].Time) {
                            continue;
                        }
                    }
                    else
                    {
                        continue;
                    }
                }

                // An hour of 0 turns the hour filter off; otherwise EnterTime's hour must match,
                // so hour 14 keeps entries from 14:00 to 14:59.
                if(hour !=0 &&  hour != row.EnterTime.Hour)
                    continue;

                // A tagID of 0 turns the tag filter off; otherwise the row needs a purpose tag
                // with both its guid and that tag ID.
                if (tagID != 0) {
                    CommunicationDS.PurposeTagRow tag = purposeTagDT.FindByCommunicationGuidTagID(row.CommunicationGuid,tagID);
                    if (tag == null) {
                        continue;
                    }
                }

                //if the choicebit is -1,import the row
                if(choiceBit==-1)
                {
                    returnOnlineReceptionDT.ImportRow (row);
                }
                else
                {
                    //if it's has more than one rows for this communicationGUID,get the new one.
                    SurveyDS.OnlineReceptionSurveyRow[] rows = (SurveyDS.OnlineReceptionSurveyRow[])onlineSurveyTable.Select(
                        "CommunicationGUID='"+ row.CommunicationGuid.ToString()+"'");
                    // Only a strictly later Date replaces the current pick, so on a tie the first
                    // row returned is kept.
                    SurveyDS.OnlineReceptionSurveyRow onlinerow = null;
                    foreach (SurveyDS.OnlineReceptionSurveyRow row1 in rows)
                    {
                        if (onlinerow == null || row1.Date > onlinerow.Date)
                            onlinerow = row1;
                    }
                    // With no survey, the row is kept only when choiceBit is 0. With a survey,
                    // every bit set in its Choice must also be set in choiceBit. So choiceBit 6
                    // (binary 110) accepts Choice 2, 4 or 6 but rejects 1 or 3, and a Choice of 0
                    // passes any choiceBit.
                    if(onlinerow == null && choiceBit == 0)
                        returnOnlineReceptionDT.ImportRow(row);
                    else if(onlinerow != null && (choiceBit & onlinerow.Choice)== onlinerow.Choice) //only the Choice set correctly,import it
                        returnOnlineReceptionDT.ImportRow(row);
                }




            }

            return returnOnlineReceptionDT;
        }

        /// <summary>
        /// Get Survey by operatorId
        /// </summary>
        /// <param name="operatorID"></param>
        /// <returns></returns>
        public SurveyDS.OnlineReceptionSurveyDataTable GetDTSurvey(short operatorID)
        {
            return SurveyLogicManager.Instance.GetDTOnlineReceptionSurveyByOperatorID(Convert.ToInt32( operatorID));

        }

        /// <summary>
        /// Get Survey by date
        /// </summary>
        /// <param name="fromDate"></param>
        /// <param name="todate"></param>
        /// <returns></returns>
        public SurveyDS.OnlineReceptionSurveyDataTable GetDTSurvey(DateTime fromDate,DateTime todate)
        {
            return SurveyLogicManager.Instance.GetDTOnlineReceptionSurveyByDate(fromDate, todate);

        }

        /// <summary>
        /// remove cache.OnlineReceptionSurveyCacheByOperatorID
        /// </summary>
        /// <param name="operatorID"></param>
        public void RemoveOnlineReceptionSurveyCacheByOperatorID(short operatorID)
        {
            // The operator's survey cache is removed first. Then operator 0 passes the bare key
            // prefix to RemoveObjAllFromCache, while any other operator removes only its own key,
            // so operator 5 removes the key ending in "__5".
            SurveyLogicManager.Instance.RemoveOnlineReceptionSurveyCacheByOperatorID(Convert.ToInt32(operatorID));
            if(operatorID == 0)
            {
                Cache.RemoveObjAllFromCache("UCCommunicationQualityController.GetDSCommunicationQuality__");
            }
            else
            {
                string key = "UCCommunicationQualityController.GetDSCommunicationQuality__" + operatorID.ToString();
                Cache.RemoveObjFromCache(key);
            }
        }

        #endregion
        #region Statistic by Day

       

        /// <summary>
        /// judg if the loginName is in role 
        /// </summary>
        /// <param name="loginName"></param>
        /// <param name="role"></param>
        /// <returns></returns>
        public bool InRole(string loginName,string role)
        {
            // The full permission table is fetched on each call; the answer is whether it has a
            // row for this login name and permission key pair.
            EmployeeDS.PermissionDataTable permissionDT =
                EmployeeManager.Instance.GetDTPermission();
            EmployeeDS.PermissionRow prole = permissionDT.FindByLoginNamePermissionKey(loginName, role);
            if (prole == null) return false;
            return true;
        }

        /// <summary>
        /// Repay W  message that from community and User Web Comon
        /// </summary>
        /// <param name="machineGuid"></param>
        /// <param name="communicationGuid"></param>
        /// <param name="words"></param>
        /// <param name="operatorID"></param>
        public void OnlineAnswer(Guid machineGuid, Guid communicationGuid, string words, int operatorID)
        {
            // A new Guid is created for each answer and passed to the manager together with the
            // flag true.
            CommunicationManager.Instance.OnlineAnswer(machineGuid, communicationGuid, words, operatorID,Guid.NewGuid(),true); ;
        }

      

        #endregion

        public short GetOperatorIDLoginName(string loginName)
        {
            return EmployeeManager.Instance.GetOperatorIDByLoginName(loginName);
        }
      
    }
}
