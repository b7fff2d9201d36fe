/*
 * Saves questionnaire answers for several kinds of survey and reads questionnaire forms and stored
 * results for display. Each save method first stores the whole QuestionnaireDS through
 * SaveQuestionnaireResult. It then takes the GUID from the first QuestionnaireResult row and hands
 * it to SurveyLogicManager, which links that result to a transaction, order, communication or open
 * survey. The form readers map a questionnaire purpose ID to a form GUID through SurveyDS and then
 * load the form from QuestionnaireLogicManager. CustomerGuid and CurrentMarketID come from the
 * base controller, so lookups and logs apply to the current customer and market unless a customer
 * GUID is passed in.
 */
using System;

using Tiger.EShop.BusinessLogic;
using Tiger.EShop.Entity;

namespace Tiger.EShop.Controller.NormalController.ServiceController
{
	public class SCQuestionnaireController : BaseNormalController
	{
		/// <summary>
		/// Returns 0 when a new product quality record was logged and -1 when the current customer
		/// already has one for the same shop, date, crid, invoice and style. The answers are stored
		/// before that check, so they are saved even when -1 comes back.
		/// </summary>
		public int SaveProductQualitySurveyResult(DateTime transactionDate, string shopID, string crid, int invoice, string styleID, QuestionnaireDS questionnaireResult)
		{
			SaveQuestionnaireResult(questionnaireResult);

			return DoProductQualitySurvey(transactionDate, shopID, crid, invoice, styleID, questionnaireResult.QuestionnaireResult[0].QuestionnaireResultGUID);
		}

		/// <summary>
		/// Works like the product quality save, but the duplicate key is shop, date, crid and
		/// invoice, with no style.
		/// </summary>
		public int SaveShoppingExperienceSurveyResult(DateTime transactionDate, string shopID, string crid, int invoice, QuestionnaireDS questionnaireResult)
		{
			SaveQuestionnaireResult(questionnaireResult);

			return DoShoppingExperienceSurvey(transactionDate, shopID, crid, invoice, questionnaireResult.QuestionnaireResult[0].QuestionnaireResultGUID);
		}

		/// <summary>
		/// Links the result to the order for the customer GUID passed in, not the base
		/// CustomerGuid, and always returns 0.
		/// </summary>
		public int SaveOrderCheckOutSurveyResult(string orderID, Guid customerGUID, QuestionnaireDS questionnaireResult)
		{
			SaveQuestionnaireResult(questionnaireResult);

			return DoOrderCheckOutSurvey(orderID, customerGUID, questionnaireResult.QuestionnaireResult[0].QuestionnaireResultGUID);
		}

		/// <summary>
		/// Links the open survey to the current CustomerGuid and always returns 0.
		/// </summary>
		public int SaveOpenSurveyResult(QuestionnaireDS questionnaireResult)
		{
			SaveQuestionnaireResult(questionnaireResult);
			SurveyLogicManager.Instance.SaveOpenSurvey(questionnaireResult.QuestionnaireResult[0].QuestionnaireGUID
				, questionnaireResult.QuestionnaireResult[0].QuestionnaireResultGUID, CustomerGuid);

			return 0;
		}

		/// <summary>
		/// Same as the overload above, but the customer is the one passed in.
		/// </summary>
		public int SaveOpenSurveyResult(QuestionnaireDS questionnaireResult, Guid customerGUID)
		{
			SaveQuestionnaireResult(questionnaireResult);
			SurveyLogicManager.Instance.SaveOpenSurvey(questionnaireResult.QuestionnaireResult[0].QuestionnaireGUID
				, questionnaireResult.QuestionnaireResult[0].QuestionnaireResultGUID, customerGUID);

			return 0;
		}

		public QuestionnaireDS GetDSQuestionnaireForm(Guid questionnaireFormGUID)
		{
			return QuestionnaireLogicManager.Instance.GetDSQuestionForm(questionnaireFormGUID);
		}


		public QuestionnaireDS GetDSQuestionnaireFormAndResult(Guid questionnaireFormGUID, Guid questionnaireResultGuid)
		{
			return QuestionnaireLogicManager.Instance.GetDSQuestionFormAndResult(questionnaireFormGUID, questionnaireResultGuid);
		}

		/// <summary>
		/// The form is taken from the first QuestionnairePurpose row returned for the purpose, so
		/// at least one row is expected.
		/// </summary>
		public QuestionnaireDS GetDSQuestionnaireForm(string questionnairePurposeID)
		{


			SurveyDS ds = GetDSDoSurvery(questionnairePurposeID);
			Guid questionnaireFormID = ds.QuestionnairePurpose[0].QuestionnaireFormID;

			return GetDSQuestionnaireForm(questionnaireFormID);
		}

		/// <summary>
		/// 依照指定的QuestionnaireForm以產生對應的Survey
		/// </summary>
		public QuestionnaireDS GetDSQuestionnaireForm(string questionnairePurposeID, Guid formGuid)
		{
			SurveyDS ds = GetDSDoSurvery(questionnairePurposeID);

			Guid questionnaireFormID = ds.QuestionnairePurpose[0].QuestionnaireFormID;
			// The first purpose row's form is the default. If formGuid matches a purpose row, that
			// form is used instead. For example, with purpose forms A and B, formGuid B gives B,
			// while an unlisted C falls back to A.
			SurveyDS.QuestionnairePurposeRow cp = ds.QuestionnairePurpose.FindByQuestionnaireFormID(formGuid);
			if (cp != null)
			{
				questionnaireFormID = cp.QuestionnaireFormID;
			}

			return GetDSQuestionnaireForm(questionnaireFormID);
		}

		public QuestionnaireDS GetDSQuestionnaireFormAndResult(string questionnairePurposeID, string orderID)
		{
			SurveyDS ds = GetDSDoSurvery(questionnairePurposeID, orderID);
			Guid questionnaireFormID = ds.QuestionnairePurpose[0].QuestionnaireFormID;
			Guid questionnaireResultGuid = Guid.Empty;

			// Loads each checkout survey result for the order and keeps the first one whose
			// questionnaire GUID matches the purpose form. If none matches, Guid.Empty is passed
			// on as the result GUID. Each row costs one result lookup.
			foreach (SurveyDS.OrderCheckOutSurveyRow row in ds.OrderCheckOutSurvey)
			{
				QuestionnaireDS resultDS = QuestionnaireLogicManager.Instance.GetDSQuestionnaireResult(row.QuestionnaireResultGUID);
				if (resultDS.QuestionnaireResult[0].QuestionnaireGUID.Equals(questionnaireFormID))
				{
					questionnaireResultGuid = row.QuestionnaireResultGUID;
					break;
				}
			}

			return GetDSQuestionnaireFormAndResult(questionnaireFormID, questionnaireResultGuid);
		}

		/// <summary>
		/// Like the form lookup, the bonus comes from the first purpose row only.
		/// </summary>
		public decimal GetQuestionnaireBonusValue(string questionnairePurposeID)
		{
			SurveyDS ds = GetDSDoSurvery(questionnairePurposeID);

			return ds.QuestionnairePurpose[0].BonusValue;
		}

		public SurveyDS.OrderInvoiceDataTable GetDTOrderInvoiceByOrderID(string orderID)
		{
			return SurveyLogicManager.Instance.GetDTOrderInvoiceByOrderID(orderID);
		}

		#region DoSurvey method
		private int DoProductQualitySurvey(DateTime transactionDate, string shopID, string crid, int invoice, string styleID, Guid questionnaireResultGUID)
		{
			// Loads the surveys the current customer has already done. A null from the key lookup
			// means no earlier record exists, and the new row is then added to that same dataset
			// before the whole set is handed to the log call.
			SurveyDS ds = SurveyLogicManager.Instance.GetDSDoneSurvey(CustomerGuid);
			if (ds.ProductQualitySurvey.FindByShopTransactionDateCridInvoiceStyle(shopID, transactionDate, crid, invoice, styleID) == null)
			{
				SurveyDS.ProductQualitySurveyRow newRow = ds.ProductQualitySurvey.NewProductQualitySurveyRow();
				newRow.TransactionDate = transactionDate;
				newRow.Shop = shopID;
				newRow.Crid = crid;
				newRow.Invoice = invoice;
				newRow.Style = styleID;
				newRow.QuestionnaireResultGUID = questionnaireResultGUID;
				newRow.CustomerGUID = CustomerGuid;
				ds.ProductQualitySurvey.AddProductQualitySurveyRow(newRow);

				SurveyLogicManager.Instance.LogProductQualitySurey(ds);
				return 0;
			}
			else
			{
				return -1;
			}
		}

		private int DoShoppingExperienceSurvey(DateTime transactionDate, string shopID, string crid, int invoice, Guid questionnaireResultGUID)
		{
			SurveyDS ds = SurveyLogicManager.Instance.GetDSDoneSurvey(CustomerGuid);
			// Same pattern as the product quality path, keyed without a style.
			if (ds.ShoppingExperienceSurvey.FindByTransactionDateShopCridInvoice(transactionDate, shopID, crid, invoice) == null)
			{
				SurveyDS.ShoppingExperienceSurveyRow newRow = ds.ShoppingExperienceSurvey.NewShoppingExperienceSurveyRow();
				newRow.TransactionDate = transactionDate;
				newRow.Shop = shopID;
				newRow.Crid = crid;
				newRow.Invoice = invoice;
				newRow.QuestionnaireResultGUID = questionnaireResultGUID;
				newRow.CustomerGUID = CustomerGuid;
				ds.ShoppingExperienceSurvey.AddShoppingExperienceSurveyRow(newRow);

				SurveyLogicManager.Instance.LogShoppingExperienceSurvey(ds);
				return 0;
			}
			else
			{
				return -1;
			}
		}

		public void SaveOnlineReceptionSurvey(Guid communicationGUID, QuestionnaireDS questionnaireResult)
		{
			SaveOnlineReceptionSurvey(communicationGUID, questionnaireResult, false);
		}

		/// <summary>
		/// isManager chooses between the manager result call and the customer survey call. Both use
		/// the GUID of the first result row.
		/// </summary>
		public void SaveOnlineReceptionSurvey(Guid communicationGUID, QuestionnaireDS questionnaireResult, bool isManager)
		{
			SaveQuestionnaireResult(questionnaireResult);
			QuestionnaireDS.QuestionnaireResultRow questionnaireResultRow = (QuestionnaireDS.QuestionnaireResultRow)questionnaireResult.QuestionnaireResult.Rows[0];
			Guid questionnaireResultGuid = questionnaireResultRow.QuestionnaireResultGUID;

			if (isManager)
				SurveyLogicManager.Instance.SaveOnlineReceptionManagerResult(questionnaireResultGuid, communicationGUID);
			else
				SurveyLogicManager.Instance.SaveOnlineReceptionSurvey(questionnaireResultGuid, communicationGUID);
		}

		private int DoOrderCheckOutSurvey(string orderID, Guid customerGUID, Guid questionnaireResultGUID)
		{
			SurveyLogicManager.Instance.LogOrderCheckOutSurvey(questionnaireResultGUID, orderID, customerGUID);
			return 0;
		}

		private void SaveQuestionnaireResult(QuestionnaireDS questionnaireResult)
		{
			QuestionnaireLogicManager.Instance.SaveQuestionnaireResult(questionnaireResult);
		}
		#endregion


		#region DSSurvey Private method

		/// <summary>
		/// The survey data is scoped to the current customer and market from the base controller.
		/// </summary>
		private SurveyDS GetDSDoSurvery(string questionnairePurposeID)
		{
			return SurveyLogicManager.Instance.GetDSDoSurvey(questionnairePurposeID, CustomerGuid, CurrentMarketID);
		}

		/// <summary>
		/// Adds the order ID, so the returned set can carry that order's checkout survey rows.
		/// </summary>
		private SurveyDS GetDSDoSurvery(string questionnairePurposeID, string orderID)
		{
			return SurveyLogicManager.Instance.GetDSDoSurvey(questionnairePurposeID, CustomerGuid, orderID, CurrentMarketID);
		}

		#endregion
	}
}
