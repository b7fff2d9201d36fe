/*
 * Builds a list of page survey entries from audit records of type "P". For each record, it reads
 * the rate answer (question 11) and comment answer (question 12) from questionnaire results for
 * purpose "PAGE". Entries with no positive rate and a blank comment are left out.
 */
using System;
using Tiger.EShop.Entity;
using Tiger.EShop.BusinessLogic;

namespace Tiger.EShop.Controller.NormalController.UCController
{
    public class UCPageSurveyListController : BaseNormalController
    {
        private const string PURPOSE = "PAGE";
        private const int QUESTION_RATE = 11;
        private const int QUESTION_COMMENT = 12;

        public UCPageSurveyListDS GetPageSurvey()
        {
            QuestionnaireDS dsQuestionnaireResult = QuestionnaireLogicManager.Instance.GetDSQuestionnaireResult(PURPOSE);

            // Get TDesignDS.ObjectAuditDataTable
            TDesignDS.ObjectAuditDataTable dtObjectAudit = TDesignManager.Instance.GetDTObjectAudit("P"); // 页面调查结果审核时的类型为 P (TDesignManager.ConfirmPageSubmit)

            // build UCPageSurveyListDS
            UCPageSurveyListDS ucPageSurveyListDS = new UCPageSurveyListDS();
            // Each audit row's ReferenceObjectGuid serves as the questionnaire result key for both
            // lookups.
            foreach (TDesignDS.ObjectAuditRow row in dtObjectAudit)
            {
                // The new row stays detached unless it passes the emptiness check below.
                UCPageSurveyListDS.PageSurveyRow newRow = ucPageSurveyListDS.PageSurvey.NewPageSurveyRow();
                // Rate
                QuestionnaireDS.QuestionnaireResultDetailsRow drQuestionRate = dsQuestionnaireResult.QuestionnaireResultDetails.FindByQuestionnaireResultGUIDQuestionID(row.ReferenceObjectGuid, QUESTION_RATE);
                if (drQuestionRate != null)
                {
                    newRow.Rate = Convert.ToInt32(drQuestionRate.Choice);
                }
                else
                {
                    // A missing rate answer becomes 0, which the check below treats as no rating.
                    newRow.Rate = 0;
                }
                // Comments
                QuestionnaireDS.QuestionnaireResultDetailsRow drQuestionComment = dsQuestionnaireResult.QuestionnaireResultDetails.FindByQuestionnaireResultGUIDQuestionID(row.ReferenceObjectGuid, QUESTION_COMMENT);
                // A comment row whose OpenAnswer is null counts the same as a missing comment.
                if (drQuestionComment != null && !drQuestionComment.IsOpenAnswerNull())
                {
                    newRow.Comment = drQuestionComment.OpenAnswer.Trim();
                }
                else
                {
                    newRow.Comment = "";
                }

                // if not empty then add to DS
                if (newRow.Rate > 0 || newRow.Comment.Trim().Length > 0)
                {
                    ucPageSurveyListDS.PageSurvey.AddPageSurveyRow(newRow);
                }
            }

            return ucPageSurveyListDS;
        }
    }
}
