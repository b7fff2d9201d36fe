/*
 * Builds a controller of type T and fills in its shared settings. The brand comes from the
 * application settings, and the caller supplies market, language, customer and promotion code. The
 * three overloads chain, each adding defaults and passing down to the four-argument one.
 */
using System;
using Tiger.EShop.Controller.Properties;

namespace Tiger.EShop.Controller.NormalController
{
    public class NormalControllerFactory<T> where T : INormalControllerSettings
    {
        public static T CreateController(string marketID, string languageID, Guid customerGuid, string promotionCode)
        {
            // Activator needs a public parameterless constructor on T. Without one this throws
            // before any setting is assigned.
            T result = (T)System.Activator.CreateInstance(typeof(T));
            INormalControllerSettings settings = (INormalControllerSettings)result;

            settings.CurrentBrandID = Settings.Default.BrandID;
            settings.CurrentMarketID = marketID;
            settings.CurrentLanguage = languageID;
            settings.CustomerGuid = customerGuid;
            settings.PromotionCode = promotionCode;

            return result;
        }

        public static T CreateController(string marketID, Guid customerGuid, string promotionCode)
        {
            string languageID;
            // Matching is exact and case-sensitive: "CN" gives "SC", and "TW" and "HK" give "TC".
            // Any other value, including "cn", falls back to "EN".
            switch (marketID)
            {
                case "CN":
                    languageID = "SC";
                    break;
                case "TW":
                    languageID = "TC";
                    break;
                case "HK":
                    languageID = "TC";
                    break;
                default:
                    languageID = "EN";
                    break;
            }

            return CreateController(marketID, languageID, customerGuid, promotionCode);
        }

        public static T CreateController()
        {
            string marketID = Settings.Default.MarketID;
            // Uses the configured market, with no customer (Guid.Empty) and an empty promotion
            // code.
            return CreateController(marketID, Guid.Empty, "");
        }
    }
}
