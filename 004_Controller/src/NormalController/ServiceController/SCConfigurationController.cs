/*
 * Wraps ConfiguationManager, CustomerLogicManager and ProductManager for page code, mostly passing
 * through the base controller's current market, brand, language or customer level. Most members
 * are one-line lookups. GenMarketAndCultureByBrowser maps a browser language to a market and
 * culture, falling back to the default row. The market default lookups return fixed fallbacks when
 * the market is missing. FillStyleCategoryInfo reads one product dataset and walks its category
 * parent links to fill several output ids.
 */
using System;
using Tiger.EShop.Entity;
using Tiger.EShop.BusinessLogic;
using System.Xml.Serialization;

namespace Tiger.EShop.Controller.NormalController.ServiceController
{
	public class SCConfigurationController: BaseNormalController
	{
		public SCConfigurationController()
		{
			
		}

		public ConfiguationDS GetAllMarketConfig()
		{
			return ConfiguationManager.Instance.GetMarketConfig();
		}

		public ConfiguationDS GetLanguageList()
		{
			return ConfiguationManager.Instance.GetLanguageList();
		}

		public ConfiguationDS.BrandMarketConfigRow FindMarketConfig(string marketID)
		{
            
			// Typed FindBy lookups return null when the key is absent, so callers must handle a
			// null row.
			return GetAllMarketConfig().BrandMarketConfig.FindByMarket(marketID);
		}

		public ConfiguationDS.BrandMarketConfigRow FindMarketConfig()
		{
			return FindMarketConfig(CurrentMarketID);
		}

        public ConfiguationDS.HtmlSearchKeyDataTable GetHtmlKeyBySearchKey(string  searchKey,string level)
        {
            return ConfiguationManager.Instance.GetHtmlKeyBySearchKey(searchKey,level);
        }

		public ConfiguationDS.CountryInputRuleRow FindCountryInputRule(string countryID)
		{
			return ConfiguationManager.Instance.GetMarketConfig().CountryInputRule.FindByCountryID(countryID);
		}

		public void GenMarketAndCultureByBrowser(string browerLanguage,ref string marketID, ref string culture)
		{ 
			ConfiguationDS dsConfig = GetAllMarketConfig();
            string defaultMarket = string.Empty;
            string defaultCulture = string.Empty;
            foreach(ConfiguationDS.BrowserCultureRow rowBrowserLang in dsConfig.BrowserCulture)
            {
                // The match trims both sides and ignores case, so a browser value of " EN-US"
                // matches a row "en-us". The loop never breaks, so if several rows match, or
                // several are marked default, the last one wins.
                if (rowBrowserLang.Browser.Trim().ToLower() == browerLanguage.Trim().ToLower())
                {
                    culture = rowBrowserLang.Culture;
                    marketID = rowBrowserLang.MarketID;
                }
                if (rowBrowserLang.IsDefault.ToUpper() == "Y")
                {
                    defaultCulture = rowBrowserLang.Culture;
                    defaultMarket = rowBrowserLang.MarketID;
                }
            }
            // The fallback applies only while the value is still empty. A non-empty value passed
            // in by the caller is kept even when no row matched, and both ref arguments must be
            // non-null because Length is read.
            if (culture.Length==0)
                culture = defaultCulture;
            if (marketID.Length==0)
                marketID = defaultMarket;
		}

		public string GetMarketDefaultLangID (string runningMakt)
		{
			// Returns "SC" when the market has no config row.
			string result="SC";
			ConfiguationDS.BrandMarketConfigDataTable  tableConfigMarket = ConfiguationManager.Instance.GetBrandMarketConfig();	
			ConfiguationDS.BrandMarketConfigRow  rowCurrency = tableConfigMarket.FindByMarket(runningMakt);
			if (rowCurrency != null)
			{
				result = rowCurrency.LangID;
			}
			return result;
		}
		
		public string GetMarketDefaultCurrency (string runningMakt)
		{
			// Returns an empty string when the market has no config row.
			string result=string.Empty;
			ConfiguationDS.BrandMarketConfigDataTable  tableConfigMarket = ConfiguationManager.Instance.GetBrandMarketConfig();	
			ConfiguationDS.BrandMarketConfigRow  rowCurrency = tableConfigMarket.FindByMarket(runningMakt);
			if (rowCurrency != null)
			{
				result = rowCurrency.Currency;
			}
			return result;
		}

		public bool IsExistsLanguage(string value)
		{
			ConfiguationDS dsLang = GetLanguageList();
			bool bResult = false;
			foreach(ConfiguationDS.LanguageListRow row in dsLang.LanguageList)
			{
				// Compares trimmed, lower-cased ids and stops at the first match.
				if(row.LanguageID.Trim().ToLower() == value.Trim().ToLower())
				{
					bResult = true;
					break;
				}
			}
			
			return bResult;
			
		}

		public bool WWSLinkEnable
		{
			get
			{
				// Only an exact uppercase "Y" enables the link.
				if(FindMarketConfig().WWSLinkEnable == "Y")
					return true;
				else
					return false;
			}
		}

        public int GetIPCity(string ipAddress)
        {
            return ConfiguationManager.Instance.GetCityID(ipAddress);
        }

		public int GetBrowsingCustomerAttribute(Guid machineGUID, Guid customerGUID)
		{
			int nAttribute=0;
			// An empty customer GUID means the customer is looked up by machine; otherwise the
			// lookup is by customer GUID.
			if(customerGUID == Guid.Empty)
			{
				nAttribute = CustomerLogicManager.Instance.GetAttribueByMachineGUID(machineGUID, CurrentBrandID, CurrentMarketID);
			}
			else
			{
				nAttribute = CustomerLogicManager.Instance.GetAttribueByCustomerGUID(customerGUID, CurrentBrandID, CurrentMarketID);
			}
            return nAttribute;
    	}
		
		/// <summary>
		/// get  category /prduct group /root category / brand
		/// </summary>
		public void FillStyleCategoryInfo(string styleID, ref string brandID, ref string categoryID, ref string rootCategoryID, ref string productGroupID)
		{
			// All outputs are reset first, so every early return leaves the ids it did not reach
			// empty.
			categoryID=string.Empty;
			productGroupID=string.Empty;
			rootCategoryID=string.Empty;
            brandID=string.Empty;
            
			ProductDS dsProduct = ProductManager.Instance.GetDSStyleCategoryInfo(styleID, CurrentMarketID, CurrentLanguage);

			ProductDS.StyleInEshopRow rowStyleInEshop = dsProduct.StyleInEshop.FindByStyleID(styleID);
			if(rowStyleInEshop == null)
				return;
			ProductDS.ProductCategoryInEshopRow[] arrayCateProduct = rowStyleInEshop.GetProductCategoryInEshopRows();
			if(arrayCateProduct.Length == 0)
				return;

			// Only the first category linked to the style is used for category, root and product
			// group.
			categoryID = arrayCateProduct[0].CategoryID.Trim();

			ProductDS.CategoryRow rowCategory = dsProduct.Category.FindByCategoryID(categoryID);
			if (rowCategory != null)
			{
				// Climbs parent links to the top. Starting at C in a chain A→B→C, the loop sets B
				// and then A, giving root A. A category with no parent leaves rootCategoryID
				// empty.
				while(rowCategory.CategoryRowParent != null)
				{
					rowCategory = rowCategory.CategoryRowParent;
					rootCategoryID = rowCategory.CategoryID;
				}
			}
			
			ProductDS.StyleAttributeRow rowStyleAttribute = dsProduct.StyleAttribute.FindByStyleID(styleID);
			if(rowStyleAttribute != null)
			{
				brandID = rowStyleAttribute.Brand;
				// The brand code "GIM", compared without case, is reported as "GIO".
				if(brandID.ToUpper() == "GIM")
					brandID = "GIO";
			}
			// brandID is already filled before this return, so a style without a category row
			// still reports its brand.
			if(arrayCateProduct[0].CategoryRow == null)
				return;
			ProductDS.ProductGroupInEshopRow [] arrayProductGroup = arrayCateProduct[0].CategoryRow.GetProductGroupInEshopRows();

			if(arrayProductGroup.Length != 0)
			{
                // Takes only the first product group of the first category.
                productGroupID = arrayProductGroup[0].ProductGroupID.Trim();
			}
		}

		public string GetCustomerLevelID(Guid customerGuid, string marketID, string promotionCode)
		{
			return CustomerLogicManager.Instance.GetCustomerLevelID(customerGuid,marketID, promotionCode);
		}
        /// <summary>
        /// free shipping
        /// </summary>
        public bool IsFreeShipping()
        {
            // Uses the customer level held by the base controller together with the current
            // market.
            return ConfiguationManager.Instance.IsFreeShipping(CustomerLevelID, this.CurrentMarketID);
        }

        public string GetSysConfigValue(string key)
        {
            return ConfiguationManager.Instance.GetSysConfigValue(this.CurrentMarketID, key);
        }

		public ConfiguationDS.WebsiteCurrencyDataTable GetWebsiteCurrency(string market)
		{
			return ConfiguationManager.Instance.GetWebsiteCurrency(market);
		}

		public ConfiguationDS.ShipToDestinationDataTable GetShipDestination()
		{
            return ConfiguationManager.Instance.GetDestinations();
		}
	}
}
