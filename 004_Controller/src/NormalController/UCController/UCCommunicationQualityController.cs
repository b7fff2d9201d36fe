/*
 * Counts online receptions for each answer of a fixed satisfaction questionnaire, for one operator
 * or for all operators when the operator ID is 0. A reception is counted under the choice of its
 * newest survey, or under a synthetic Bit 0 answer when it has no survey. Each table method loads
 * the answers, appends that Bit 0 row, and writes one row per answer with counts grouped into
 * periods measured back from today. The date-range overload of GetDTCommunicationQuality calls
 * GetDTCommunicationQuality1 and then fills UserDefine with counts inside the requested range.
 * GetDTOpinionRatio turns the LastWeek counts into high and bad opinion ratios, and AllChoiceBit
 * caches the sum of all answer bits.
 */
using System;
using System.Collections.Generic;
using System.Linq;

using Tiger.EShop.Entity;
using Tiger.EShop.BusinessLogic;


namespace Tiger.EShop.Controller.NormalController.UCController
{
    /// <summary>
    /// Keeps state between calls only in dtOnlineReception and in the lazily filled _AllChoiceBit
    /// cache.
    /// </summary>
    public class UCCommunicationQualityController : BaseNormalController
    {
        private Guid _QuestionFormID = new Guid("F655BCE6-BF63-4656-8116-CF8695025372");//固定客户满意度问卷

        /// <summary>
        /// Written only by the three-argument GetDTCommunicationQuality and read back within that
        /// call; the other methods declare a local of the same name that hides this field.
        /// </summary>
        private CommunicationDS.OnlineReceptionDataTable dtOnlineReception;

        #region Property：QuestionFormID
        /// <summary>
        /// Read-only, so callers can query this questionnaire but cannot switch the controller to
        /// another one.
        /// </summary>
        public Guid QuestionFormID
        {
            get
            {
                return _QuestionFormID;
            }
        }
        #endregion

        #region GetDTAnswer
        /// <summary>
        /// GetDTAnswer
        /// </summary>
        /// <returns></returns>
        public QuestionnaireDS.AnswersDataTable GetDTAnswer()
        {
            // Returns the Answers table as loaded, without the synthetic Bit 0 row that the
            // counting methods append.
            QuestionnaireDS dsQuestionForm = QuestionnaireLogicManager.Instance.GetDSQuestionForm(_QuestionFormID);
            return dsQuestionForm.Answers;
        }
        #endregion

        #region GetDTCommunicationQuality(short operatorID, DateTime userDefineFromDate, DateTime userDefineToDate)
        /// <summary>
        /// GetDTCommunicationQuality
        /// </summary>
        /// <returns></returns>
        public UCCommunicationQualityDS.CommunicationQualityDataTable GetDTCommunicationQuality(short operatorID,
            DateTime userDefineFromDate, DateTime userDefineToDate)
        {
            // Moves the upper bound forward one day so that receptions on the end date fall inside
            // the range; an end date at midnight of day D becomes midnight of D+1, and
            // GetDTCommunicationQuality1 also receives this extended bound.
            userDefineToDate = userDefineToDate.AddDays(1);

            // Surveys are fetched by operator with no date limit, so a reception inside the range
            // can still match a survey recorded outside it.
            SurveyDS.OnlineReceptionSurveyDataTable dtOnlineReceptionSurvey =
                SurveyLogicManager.Instance.GetDTOnlineReceptionSurveyByOperatorID((int)operatorID);
            // Assigns the field, not a local, so the reception table stays on the controller after
            // this call.
            dtOnlineReception = CommunicationManager.Instance.GetDTOnlineReception(userDefineFromDate, userDefineToDate);

            // Supplies one row per answer, plus the Bit 0 row, with the period counts already
            // filled; the loop below only overwrites UserDefine on those rows.
            UCCommunicationQualityDS.CommunicationQualityDataTable dt = GetDTCommunicationQuality1(operatorID,
                userDefineFromDate, userDefineToDate);

            System.Collections.IEnumerator i = dt.GetEnumerator();
            while (i.MoveNext())
            {
                UCCommunicationQualityDS.CommunicationQualityRow drCommunicationQuality =
                    (UCCommunicationQualityDS.CommunicationQualityRow)i.Current;

                drCommunicationQuality.UserDefine = 0;

                // An operator ID of 0 turns the operator filter off, so every reception in the
                // range is included.
                IEnumerable<CommunicationDS.OnlineReceptionRow> onlineReceptions = dtOnlineReception.Cast<CommunicationDS.OnlineReceptionRow>().Where(row => operatorID == 0 || row.ResponseOperatorID == operatorID);
                IEnumerable<SurveyDS.OnlineReceptionSurveyRow> surveys = dtOnlineReceptionSurvey.Cast<SurveyDS.OnlineReceptionSurveyRow>();
                // A left join through DefaultIfEmpty, keeping only null matches, leaves the
                // receptions that have no survey at all; these feed the Bit 0 row.
                IEnumerable<CommunicationDS.OnlineReceptionRow> receptionsWithoutSurvey =
                    from r in onlineReceptions
                    join s in surveys on r.CommunicationGuid equals s.CommunicationGUID into surveyGroups
                    from surveyGroup in surveyGroups.DefaultIfEmpty()
                    where surveyGroup == null
                    select r;
                // Groups each reception with all of its surveys, keyed by the row object, and
                // keeps only the pair with the newest survey Date. A reception surveyed first as
                // choice 1 and later as choice 4 therefore counts once, under 4.
                var receptionSurveyGroup = from r in onlineReceptions
                                           join s in surveys on r.CommunicationGuid equals s.CommunicationGUID
                                           group new
                                                     {
                                                         OnlineReception = r,
                                                         Survey = s
                                                     } by r into receptionSurveyGroups
                                           select
                                               receptionSurveyGroups.OrderByDescending(
                                                   g => g.Survey.Date).First();
                // Matches the newest choice to ChoiceBit by exact equality, not by a bit test, so
                // a stored choice of 5 matches only a row whose ChoiceBit is 5.
                IEnumerable<CommunicationDS.OnlineReceptionRow> WhereReceptionSurveys =
                    from r in receptionSurveyGroup
                    where
                    r.Survey.Choice == drCommunicationQuality.ChoiceBit
                    select
                        r.OnlineReception;
                // Both bounds are inclusive and the queries run only when Count enumerates them.
                // Because the upper bound is the extended one, a reception stamped exactly at
                // midnight after the end date is still counted.
                if (drCommunicationQuality.ChoiceBit == 0)
                    drCommunicationQuality.UserDefine =
                        receptionsWithoutSurvey.Count(
                        o =>
                        o.Date >= userDefineFromDate &&
                        o.Date <= userDefineToDate);
                else
                    drCommunicationQuality.UserDefine = WhereReceptionSurveys.Count(o => o.Date >= userDefineFromDate && o.Date <= userDefineToDate);
            }

            return dt;
        }
        #endregion

        #region GetDTCommunicationQuality
        /// <summary>
        /// GetDTCommunicationQuality
        /// </summary>
        /// <returns></returns>
        public UCCommunicationQualityDS.CommunicationQualityDataTable GetDTCommunicationQuality(short operatorID)
        {
            SurveyDS.OnlineReceptionSurveyDataTable dtOnlineReceptionSurvey =
                SurveyLogicManager.Instance.GetDTOnlineReceptionSurveyByOperatorID((int)operatorID);
            // Receptions are loaded without date bounds here, so the counts cover all stored
            // history.
            CommunicationDS.OnlineReceptionDataTable dtOnlineReception = CommunicationManager.Instance.GetDTOnlineReception();
            EmployeeDS dsEmployee = EmployeeManager.Instance.GetDSEmployee();
            QuestionnaireDS dsQuestionForm = QuestionnaireLogicManager.Instance.GetDSQuestionForm(_QuestionFormID);
            UCCommunicationQualityDS.CommunicationQualityDataTable dt = new UCCommunicationQualityDS.CommunicationQualityDataTable();

            // Adds a Bit 0 answer with the localized none text to the loaded Answers table, so the
            // loop below also writes a row for receptions without any survey.
            QuestionnaireDS.AnswersRow drFirstAnswers = dsQuestionForm.Answers.NewAnswersRow();
            drFirstAnswers.Bit = 0;
            drFirstAnswers.Answer = GetLangResource("UCCommunicationQualityController_drNone");
            drFirstAnswers.QuestionnaireGUID = _QuestionFormID;
            drFirstAnswers.QuestionID = 0;
            dsQuestionForm.Answers.AddAnswersRow(drFirstAnswers);

            // Produces one output row for each answer row, including the synthetic one.
            System.Collections.IEnumerator i = dsQuestionForm.Answers.GetEnumerator();
            while (i.MoveNext())
            {
                QuestionnaireDS.AnswersRow drAnswer = (QuestionnaireDS.AnswersRow)i.Current;

                UCCommunicationQualityDS.CommunicationQualityRow drCommunicationQuality = dt.NewCommunicationQualityRow();

                drCommunicationQuality.OperatorID = operatorID;
                // Operator ID 0 means all operators and gets the localized All label in place of
                // an employee name.
                if (operatorID == 0)
                {
                    drCommunicationQuality.OperatorName = GetLangResource("UCCommunicationQualityController_All");
                }
                else
                {
                    EmployeeDS.EmployeeRow drEmployee = dsEmployee.Employee.FindByOperatorID((int)operatorID);
                    // An operator that is missing from the employee table gets an empty name
                    // rather than an exception.
                    drCommunicationQuality.OperatorName = (drEmployee == null ? string.Empty : drEmployee.LoginName);
                }
                drCommunicationQuality.ChoiceBit = drAnswer.Bit;
                drCommunicationQuality.ChoiceDesc = drAnswer.Answer;
                // UserDefine stays 0 from this method; only the date-range overload of
                // GetDTCommunicationQuality fills it.
                drCommunicationQuality.UserDefine = 0;
                drCommunicationQuality.LastWeek = 0;
                drCommunicationQuality.LastMonth = 0;
                drCommunicationQuality.LastSixMonths = 0;
                drCommunicationQuality.SixMonthsAgo = 0;
                drCommunicationQuality.Total = 0;

                // Both sequences are deferred and rebuilt for each answer, so the join runs again
                // every time Count is called.
                IEnumerable<CommunicationDS.OnlineReceptionRow> onlineReceptions = dtOnlineReception.Cast<CommunicationDS.OnlineReceptionRow>().Where(row => operatorID == 0 || row.ResponseOperatorID == operatorID);
                IEnumerable<SurveyDS.OnlineReceptionSurveyRow> surveys = dtOnlineReceptionSurvey.Cast<SurveyDS.OnlineReceptionSurveyRow>();

                // The cut-off is six calendar months before midnight today. The two counts below
                // split on it with < and >=, so each matching reception falls into exactly one of
                // them.
                DateTime sixMonthsAgo = DateTime.Today.AddMonths(-6);

                IEnumerable<CommunicationDS.OnlineReceptionRow> WhereReceptionSurveys; 
                // Receptions with no survey, found by the same left-join pattern as in the
                // date-range overload.
                if (drAnswer.Bit == 0)  // 未知
                {
                    WhereReceptionSurveys = from r in onlineReceptions
                                            join s in surveys on r.CommunicationGuid equals s.CommunicationGUID into surveyGroups
                                            from surveyGroup in surveyGroups.DefaultIfEmpty()
                                            where surveyGroup == null
                                            select r;
                    drCommunicationQuality.SixMonthsAgo = WhereReceptionSurveys.Count(
                                     o => o.Date < sixMonthsAgo);
                    drCommunicationQuality.LastSixMonths = WhereReceptionSurveys.Count(
                        o => o.Date >= sixMonthsAgo);
                    // LastMonth and LastWeek use a strict > against midnight of the cut-off day
                    // and overlap LastSixMonths. With today as day D, a reception at 10:00 on D-7
                    // is in LastWeek, but one at exactly midnight starting D-7 is not.
                    drCommunicationQuality.LastMonth = WhereReceptionSurveys.Count(
                        o => o.Date > DateTime.Today.AddMonths(-1));
                    drCommunicationQuality.LastWeek = WhereReceptionSurveys.Count(
                        o => o.Date > DateTime.Today.AddDays(-7));
                }
                else
                {
                    // The inner join drops receptions without surveys, and only the newest survey
                    // per reception decides its choice.
                    var onlineReceptionSurveys = from r in onlineReceptions
                                                 join s in surveys on r.CommunicationGuid equals s.CommunicationGUID
                                                 group new
                                                           {
                                                               OnlineReception = r,
                                                               Survey = s
                                                           } by r into receptionSurveyGroups
                                                 select
                                                     receptionSurveyGroups.OrderByDescending(
                                                         g => g.Survey.Date).First();
                    // Exact match between the newest choice and this answer's Bit.
                    WhereReceptionSurveys = from r in onlineReceptionSurveys
                                            where
                                            r.Survey.Choice == drAnswer.Bit
                                            select
                                                r.OnlineReception;
                    drCommunicationQuality.SixMonthsAgo = WhereReceptionSurveys.Count(
                        o => o.Date < sixMonthsAgo);
                    drCommunicationQuality.LastSixMonths = WhereReceptionSurveys.Count(
                        o => o.Date >= sixMonthsAgo);
                    drCommunicationQuality.LastMonth = WhereReceptionSurveys.Count(
                        o => o.Date > DateTime.Today.AddMonths(-1));
                    drCommunicationQuality.LastWeek = WhereReceptionSurveys.Count(
                        o => o.Date > DateTime.Today.AddDays(-7));
                }

                // The sum of the two complementary buckets equals all matching receptions;
                // LastMonth and LastWeek are subsets, so they are not added.
                drCommunicationQuality.Total = drCommunicationQuality.SixMonthsAgo +
                    drCommunicationQuality.LastSixMonths;

                dt.AddCommunicationQualityRow(drCommunicationQuality);
            }
            return dt;
        }
        #endregion

        #region GetDTCommunicationQualityByUserDefine
        /// <summary>
        /// GetDTCommunicationQualityByUserDefine
        /// </summary>
        /// <returns></returns>
        public UCCommunicationQualityDS.CommunicationQualityDataTable GetDTCommunicationQuality1(short operatorID,
            DateTime fdat, DateTime tdat)
        {
            // Surveys come from the operator-and-date query, so only surveys that query returns
            // can match. A reception whose surveys it leaves out is counted under Bit 0.
            SurveyDS.OnlineReceptionSurveyDataTable dtOnlineReceptionSurvey =
                SurveyLogicManager.Instance.GetDTOnlineReceptionSurveyByOperatorIDAndDate1(operatorID, fdat, tdat);
            // Receptions are limited to fdat..tdat, but the period buckets below are still
            // measured from today. If every returned reception is older than the six-month
            // cut-off, only SixMonthsAgo and Total come out nonzero.
            CommunicationDS.OnlineReceptionDataTable dtOnlineReception
                = CommunicationManager.Instance.GetDTOnlineReception1(fdat, tdat);
            EmployeeDS dsEmployee = EmployeeManager.Instance.GetDSEmployee();
            QuestionnaireDS dsQuestionForm = QuestionnaireLogicManager.Instance.GetDSQuestionForm(_QuestionFormID);
            UCCommunicationQualityDS.CommunicationQualityDataTable dt = new UCCommunicationQualityDS.CommunicationQualityDataTable();

            // Same synthetic Bit 0 answer as in the single-argument overload, so both tables have
            // the same set of rows.
            QuestionnaireDS.AnswersRow drFirstAnswers = dsQuestionForm.Answers.NewAnswersRow();
            drFirstAnswers.Bit = 0;
            drFirstAnswers.Answer = GetLangResource("UCCommunicationQualityController_drNone");
            drFirstAnswers.QuestionnaireGUID = _QuestionFormID;
            drFirstAnswers.QuestionID = 0;
            dsQuestionForm.Answers.AddAnswersRow(drFirstAnswers);

            System.Collections.IEnumerator i = dsQuestionForm.Answers.GetEnumerator();
            while (i.MoveNext())
            {
                QuestionnaireDS.AnswersRow drAnswer = (QuestionnaireDS.AnswersRow)i.Current;

                UCCommunicationQualityDS.CommunicationQualityRow drCommunicationQuality = dt.NewCommunicationQualityRow();

                drCommunicationQuality.OperatorID = operatorID;
                // Same naming rule as the other overload: 0 gives the All label, and an unknown
                // operator gives an empty name.
                if (operatorID == 0)
                {
                    drCommunicationQuality.OperatorName = GetLangResource("UCCommunicationQualityController_All");
                }
                else
                {
                    EmployeeDS.EmployeeRow drEmployee = dsEmployee.Employee.FindByOperatorID((int)operatorID);
                    drCommunicationQuality.OperatorName = (drEmployee == null ? string.Empty : drEmployee.LoginName);
                }
                drCommunicationQuality.ChoiceBit = drAnswer.Bit;
                drCommunicationQuality.ChoiceDesc = drAnswer.Answer;
                drCommunicationQuality.UserDefine = 0;
                drCommunicationQuality.LastWeek = 0;
                drCommunicationQuality.LastMonth = 0;
                drCommunicationQuality.LastSixMonths = 0;
                drCommunicationQuality.SixMonthsAgo = 0;
                drCommunicationQuality.Total = 0;

                // Operator ID 0 disables the operator filter on the range-limited receptions.
                IEnumerable<CommunicationDS.OnlineReceptionRow> onlineReceptions = dtOnlineReception.Cast<CommunicationDS.OnlineReceptionRow>().Where(row => operatorID == 0 || row.ResponseOperatorID == operatorID);
                IEnumerable<SurveyDS.OnlineReceptionSurveyRow> surveys = dtOnlineReceptionSurvey.Cast<SurveyDS.OnlineReceptionSurveyRow>();

                DateTime sixMonthsAgo = DateTime.Today.AddMonths(-6);

                IEnumerable<CommunicationDS.OnlineReceptionRow> WhereReceptionSurveys;
                // Receptions in range that have no matching survey in the range-limited survey
                // table.
                if (drAnswer.Bit == 0)  // 未知
                {
                    WhereReceptionSurveys = from r in onlineReceptions
                                            join s in surveys on r.CommunicationGuid equals s.CommunicationGUID into surveyGroups
                                            from surveyGroup in surveyGroups.DefaultIfEmpty()
                                            where surveyGroup == null
                                            select r;
                    drCommunicationQuality.SixMonthsAgo = WhereReceptionSurveys.Count(
                                     o => o.Date < sixMonthsAgo);
                    drCommunicationQuality.LastSixMonths = WhereReceptionSurveys.Count(
                        o => o.Date >= sixMonthsAgo);
                    drCommunicationQuality.LastMonth = WhereReceptionSurveys.Count(
                        o => o.Date > DateTime.Today.AddMonths(-1));
                    drCommunicationQuality.LastWeek = WhereReceptionSurveys.Count(
                        o => o.Date > DateTime.Today.AddDays(-7));
                }
                else
                {
                    // Keeps the newest survey per reception among the range-limited surveys only.
                    var onlineReceptionSurveys = from r in onlineReceptions
                                                 join s in surveys on r.CommunicationGuid equals s.CommunicationGUID
                                                 group new
                                                 {
                                                     OnlineReception = r,
                                                     Survey = s
                                                 } by r into receptionSurveyGroups
                                                 select
                                                     receptionSurveyGroups.OrderByDescending(
                                                         g => g.Survey.Date).First();
                    WhereReceptionSurveys = from r in onlineReceptionSurveys
                                            where
                                            r.Survey.Choice == drAnswer.Bit
                                            select
                                                r.OnlineReception;
                    drCommunicationQuality.SixMonthsAgo = WhereReceptionSurveys.Count(
                        o => o.Date < sixMonthsAgo);
                    drCommunicationQuality.LastSixMonths = WhereReceptionSurveys.Count(
                        o => o.Date >= sixMonthsAgo);
                    drCommunicationQuality.LastMonth = WhereReceptionSurveys.Count(
                        o => o.Date > DateTime.Today.AddMonths(-1));
                    drCommunicationQuality.LastWeek = WhereReceptionSurveys.Count(
                        o => o.Date > DateTime.Today.AddDays(-7));
                }

                // Equals the number of matching receptions in the range, whatever their age.
                drCommunicationQuality.Total = drCommunicationQuality.SixMonthsAgo +
                    drCommunicationQuality.LastSixMonths;

                dt.AddCommunicationQualityRow(drCommunicationQuality);
            }
            return dt;
        }
        #endregion
        #region GetDTOpinionRatio
        /// <summary>
        /// GetDTOpinionRatio
        /// </summary>
        /// <returns></returns>
        public UCCommunicationQualityDS.OpinionRatioDataTable GetDTOpinionRatio(short operatorID)
        {
            // Every row from GetDTCommunicationQuality carries the requested operatorID, so the
            // Where below keeps all of them.
            UCCommunicationQualityDS.CommunicationQualityDataTable dt = GetDTCommunicationQuality(operatorID);
            UCCommunicationQualityDS.OpinionRatioDataTable dtSource = new UCCommunicationQualityDS.OpinionRatioDataTable();
            UCCommunicationQualityDS.OpinionRatioRow drSource = dtSource.NewOpinionRatioRow();
            drSource.OperatorID = operatorID;
            // Left empty; the employee name is not looked up here.
            drSource.LoginName = string.Empty;
            drSource.LastWeekHighOpinionRatio = decimal.Zero;
            drSource.LastWeekBadOpinionRatio = decimal.Zero;
            int iLastWeekTotal = 0;
            int iHighOpinionTotal = 0;
            int iBadOpinionTotal = 0;
            var results = dt.Where(dr => dr.OperatorID == operatorID);
            // Sums LastWeek over every answer row, including Bit 0. For example, rows with Bit 1 =
            // 6, Bit 2 = 3, Bit 4 = 1 and Bit 0 = 2 give a total of 12.
            iLastWeekTotal = results.Sum(dr => dr.LastWeek);
            // Rows whose ChoiceBit has bit 1 set count as high opinion and rows with bit 4 set
            // count as bad; a ChoiceBit of 5 would count toward both.
            iHighOpinionTotal = results.Where(dr => (dr.ChoiceBit & 1) == 1)
                .Sum(dr => dr.LastWeek);
            iBadOpinionTotal = results.Where(dr => (dr.ChoiceBit & 4) == 4)
                .Sum(dr => dr.LastWeek);
            // When the week total is 0, dividing by one yields ratios of 0 instead of a
            // DivideByZeroException. With the numbers above, 6/12 gives 0.5 and 1/12 gives about
            // 0.0833.
            drSource.LastWeekHighOpinionRatio = (decimal)iHighOpinionTotal / (iLastWeekTotal == 0 ? decimal.One : (decimal)iLastWeekTotal);
            drSource.LastWeekBadOpinionRatio = (decimal)iBadOpinionTotal / (iLastWeekTotal == 0 ? decimal.One : (decimal)iLastWeekTotal);
            drSource.LastWeekTotal = iLastWeekTotal;
            dtSource.AddOpinionRatioRow(drSource);
            return dtSource;
        }
        public UCCommunicationQualityDS.OpinionRatioDataTable GetDTOpinionRatio(short operatorID,DateTime fdat, DateTime todat)
        {
            // The date-range version still reads LastWeek, which counts back from today within the
            // range-limited data; UserDefine is not used.
            UCCommunicationQualityDS.CommunicationQualityDataTable dt = GetDTCommunicationQuality1(operatorID, fdat, todat);
            UCCommunicationQualityDS.OpinionRatioDataTable dtSource = new UCCommunicationQualityDS.OpinionRatioDataTable();
            UCCommunicationQualityDS.OpinionRatioRow drSource = dtSource.NewOpinionRatioRow();
            drSource.OperatorID = operatorID;
            drSource.LoginName = string.Empty;
            drSource.LastWeekHighOpinionRatio = decimal.Zero;
            drSource.LastWeekBadOpinionRatio = decimal.Zero;
            int iLastWeekTotal = 0;
            int iHighOpinionTotal = 0;
            int iBadOpinionTotal = 0;
            var results = dt.Where(dr => dr.OperatorID == operatorID);
            iLastWeekTotal = results.Sum(dr => dr.LastWeek);
            iHighOpinionTotal = results.Where(dr => (dr.ChoiceBit & 1) == 1)
                .Sum(dr => dr.LastWeek);
            iBadOpinionTotal = results.Where(dr => (dr.ChoiceBit & 4) == 4)
                .Sum(dr => dr.LastWeek);
            // Same zero-total guard as the single-argument overload.
            drSource.LastWeekHighOpinionRatio = (decimal)iHighOpinionTotal / (iLastWeekTotal == 0 ? decimal.One : (decimal)iLastWeekTotal);
            drSource.LastWeekBadOpinionRatio = (decimal)iBadOpinionTotal / (iLastWeekTotal == 0 ? decimal.One : (decimal)iLastWeekTotal);
            drSource.LastWeekTotal = iLastWeekTotal;
            dtSource.AddOpinionRatioRow(drSource);
            return dtSource;
        }
        #endregion
        /// <summary>
        /// Computed on first read and cached for the lifetime of the controller, with -1 meaning
        /// not yet loaded; later changes to the questionnaire are not seen by this instance.
        /// </summary>
        public int AllChoiceBit
        {
            get
            {
                if (_AllChoiceBit == -1) _AllChoiceBit = GetAllChoiceBit();
                return _AllChoiceBit;
            }
        }

        private int GetAllChoiceBit()
        {
            int iResult = 0;
            // Loads the questionnaire with the same GUID literal as _QuestionFormID.
            QuestionnaireDS dsQuestionForm = QuestionnaireLogicManager.Instance.GetDSQuestionForm(new Guid("F655BCE6-BF63-4656-8116-CF8695025372"));
            IEnumerable<QuestionnaireDS.AnswersRow> ar=dsQuestionForm.Answers.Cast<QuestionnaireDS.AnswersRow>();
            // Adds the Bit values arithmetically. Answers 1, 2 and 4 give 7, which equals their
            // bitwise OR only because those bits do not overlap.
            iResult = ar.Select(row => row.Bit).Sum();
            return iResult;
        }
        /// <summary>
        /// The -1 sentinel makes the AllChoiceBit getter load the sum on first access.
        /// </summary>
        private int _AllChoiceBit = -1;
    }
}
