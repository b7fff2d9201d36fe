/*
 * Builds the favour dataset for a city, filling the demographic arguments of GetDSFavor from the
 * customer's stored profile where it can. The profile is used only when the customer guid is set
 * and the first profile row has IsValid equal to "Y". Guests and invalid profiles get neutral
 * values instead: empty strings, the current market, zero income and the date 1900-01-01. The
 * overloads differ in how the caller's gender, birth year or product and colour take part. The one
 * taking birthYear never reads the profile.
 */
using System;
using System.Web;
using Tiger.EShop.Controller.NormalController.ServiceController;
using Tiger.EShop.BusinessLogic;
using Tiger.EShop.Entity;

namespace Tiger.EShop.Controller.NormalController
{
    public class FormYourFavorController : BaseNormalController
    {
        protected string ClassKey
        {
            get
            {
                return "Product";
            }
        }

        /// <summary>
        /// YourFavorController
        /// </summary>
        public SCYourFavorController YourFavorController
        {
            get
            {

                // Each read creates a controller through the factory with the current market,
                // language, customer guid and promotion code.
                return NormalControllerFactory<SCYourFavorController>.CreateController(CurrentMarketID, CurrentLanguage,
                    CustomerGuid, PromotionCode);
            }
        }

        /// <summary>
        /// 获得DSYourFavor
        /// </summary>
        public SCYourFavorControllerDS GetDSYourFavor(int city)
        {
            SCYourFavorControllerDS yourFavorDS;

            // Guid.Empty marks a guest, who goes straight to the neutral arguments.
            if (this.CustomerGuid != Guid.Empty)
            {
                CustomerDS dsCustomer = CustomerLogicManager.Instance
                    .GetDSProfile(CustomerGuid, CurrentMarketID);
                // Assumes the profile table holds at least one row; an empty table throws instead
                // of falling back.
                CustomerDS.CustomerRow customerRow = dsCustomer.Customer[0];
                // The comparison is exact and case-sensitive, so "y", null or any other value
                // takes the neutral branch.
                if (dsCustomer.Customer[0].IsValid == "Y")
                {
                    yourFavorDS = YourFavorController.GetDSFavor(customerRow.Sex,
                    customerRow.TitleID, customerRow.CountryID,
                    customerRow.MonthIncome, customerRow.MarriageStateID,
                    customerRow.EducationID, customerRow.BirthDay, city);
                }
                else
                {
                    // CurrentMarketID fills the argument that takes customerRow.CountryID in the
                    // profile branch.
                    yourFavorDS = YourFavorController.GetDSFavor("", "",
                        CurrentMarketID, 0, "", "", new DateTime(1900, 1, 1), city);
                }
            }
            else
            {
                yourFavorDS = YourFavorController.GetDSFavor("", "",
                    CurrentMarketID, 0, "", "", new DateTime(1900, 1, 1), city);
            }

            return yourFavorDS;
        }

        public SCYourFavorControllerDS GetDSYourFavor(int city, string gender)
        {
            SCYourFavorControllerDS yourFavorDS;

            if (this.CustomerGuid != Guid.Empty)
            {
                CustomerDS dsCustomer = CustomerLogicManager.Instance
                    .GetDSProfile(CustomerGuid, CurrentMarketID);
                CustomerDS.CustomerRow customerRow = dsCustomer.Customer[0];
                // With a valid profile the stored Sex is used, and the gender argument is ignored;
                // gender only matters in the two fallback branches.
                if (dsCustomer.Customer[0].IsValid == "Y")
                {
                    yourFavorDS = YourFavorController.GetDSFavor(customerRow.Sex,
                   customerRow.TitleID, customerRow.CountryID,
                   customerRow.MonthIncome, customerRow.MarriageStateID,
                   customerRow.EducationID, customerRow.BirthDay, city);
                }
                else
                {
                    yourFavorDS = YourFavorController.GetDSFavor(gender, "",
                        CurrentMarketID, 0, "", "", new DateTime(1900, 1, 1), city);
                }
            }
            else
            {
                yourFavorDS = YourFavorController.GetDSFavor(gender, "",
                    CurrentMarketID, 0, "", "", new DateTime(1900, 1, 1), city);
            }

            return yourFavorDS;
        }
        public SCYourFavorControllerDS GetDSYourFavor(int city, string gender, int birthYear)
        {
            // The birth year becomes the first day of that year, for example 1985 gives
            // 1985-01-01. A year outside 1 to 9999 makes the DateTime constructor throw.
            return YourFavorController.GetDSFavor(gender, "",
                    CurrentMarketID, 0, "", "", new DateTime(birthYear, 1, 1), city);
        }
        public SCYourFavorControllerDS GetDSYourFavor(int city, string gender, string productID, string colorID)
        {
            SCYourFavorControllerDS yourFavorDS;

            if (this.CustomerGuid != Guid.Empty)
            {
                CustomerDS dsCustomer = CustomerLogicManager.Instance
                    .GetDSProfile(CustomerGuid, CurrentMarketID);
                CustomerDS.CustomerRow customerRow = dsCustomer.Customer[0];
                if (dsCustomer.Customer[0].IsValid == "Y")
                {
                    // Only the country and the birth year come from the profile here, and sex is
                    // passed empty, ignoring the caller's gender. A birthday of 1990-06-15 is
                    // reduced to 1990-01-01.
                    yourFavorDS = YourFavorController.GetDSFavor("", "",
                   customerRow.CountryID, 0, "",
                   "", new DateTime(customerRow.BirthDay.Year, 1, 1), city, productID, colorID);
                }
                else
                {
                    yourFavorDS = YourFavorController.GetDSFavor(gender, "",
                        CurrentMarketID, 0, "", "", new DateTime(1900, 1, 1), city, productID, colorID);
                }
            }
            else
            {
                yourFavorDS = YourFavorController.GetDSFavor(gender, "",
                    CurrentMarketID, 0, "", "", new DateTime(1900, 1, 1), city, productID, colorID);
            }

            return yourFavorDS;
        }
    }
}
