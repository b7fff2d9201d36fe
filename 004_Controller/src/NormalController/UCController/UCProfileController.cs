/*
 * Serves a customer profile screen by forwarding to the customer, contact and address
 * business-logic singletons. Init stores the customer GUID and marks the controller ready. Until
 * then, the profile, contact, address and customer-table reads throw, while country lookups,
 * customer properties, nickname matches and the combined save do not check it. Contact and address
 * are found through the ContactID and AddressID on the first customer row of the profile, and fall
 * back to empty datasets when that row or ID is missing. Nothing is cached here, so each property
 * read queries the business layer again.
 */
#region System NameSpaces
using System;
#endregion
#region User NameSpaces
using Tiger.EShop.Entity;
using Tiger.EShop.BusinessLogic;
using Tiger.EShop.Controller.NormalController.ServiceController;
#endregion

namespace Tiger.EShop.Controller.NormalController.UCController
{
    public class UCProfileController : BaseNormalController
    {
        #region Private Fields

        private Guid            _customerGUID;

        #endregion

        #region Private Properties

        private bool    _bInit = false; 

        #endregion

        #region Public Properties

        /// <summary>
        /// Each read asks the factory again, passing this controller's market, language, customer
        /// and promotion code, so the result follows their current values.
        /// </summary>
        public SCConfigurationController ConfigurationController
        {
            get
            {
                return NormalControllerFactory<SCConfigurationController>.CreateController(this.CurrentMarketID, this.CurrentLanguage, this.CustomerGuid, this.PromotionCode);
            }

        }
        
        public CustomerDS.CustomerDataTable CustomerDataTable
        {
            get
            {
                if (!_bInit)
                    throw new Exception("The controller is not initialized");
                return CustomerLogicManager.Instance.GetDTProfileInCludeWWS(_customerGUID);
            }
        }

        public CustomerDS CustomerProfile
        {
            get
            {
                if(!_bInit)
                    throw new Exception("The controller is not initialized");
                // The profile is looked up for the current market as well as for the stored
                // customer.
                return CustomerLogicManager.Instance.GetDSProfile(_customerGUID,CurrentMarketID);
            }
        }

        public ContactDS CustomerContact
        {
            get
            {
                if (!_bInit)
                    throw new Exception("The controller is not initialized");
                // CustomerProfile is a property, so each of its reads in this getter calls
                // GetDSProfile again; up to three calls happen per access.
                if (CustomerProfile.Customer.Rows.Count > 0)
                {
                    if (!CustomerProfile.Customer[0].IsContactIDNull())
                    {
                        return ContactLogicManager.Instance.GetContactDSByContactGUID(CustomerProfile.Customer[0].ContactID);
                    }
                    else
                    {
                        // A customer row without a ContactID yields an empty ContactDS rather than
                        // null.
                        return new ContactDS();
                    }
                }
                else
                {
                    return new ContactDS();
                }
            }
        }

        public AddressDS CustomerAddress
        {
            get
            {
                if(!_bInit)
                    throw new Exception("The controller is not initialized");
                if (CustomerProfile.Customer.Rows.Count>0)
                {
                    if (!CustomerProfile.Customer[0].IsAddressIDNull())
                    {
                        return AddressLogicManager.Instance.GetAddressDSByAddressGUID(CustomerProfile.Customer[0].AddressID);
                    }
                    else
                    {
                        // Same fallback as CustomerContact: no customer row or no AddressID gives
                        // an empty AddressDS.
                        return new AddressDS();
                    }
                }
                else
                {
                    return new AddressDS();
                }
            }
        }

        public AddressDS EntireCountriesProvincesAndCities
        {
            get
            {
                return AddressLogicManager.Instance.GetDSEntireCountriesProvincesAndCities();
            }
        }
        #endregion

        #region Public Methods

        public void Init(Guid customerGUID)
        {
            this._customerGUID      = customerGUID;
            _bInit                  = true;
        }

        public CustomerDS GetDSEntireCustomerProperties(string countryID)
        {
            return CustomerLogicManager.Instance.GetDSEntireCustomerProperties(countryID);
        }

        /// <summary>
        /// Saves the address, then the contact, then the customer profile, each through its own
        /// manager. No init check applies here, and only the passed datasets are used, not the
        /// stored customer GUID.
        /// </summary>
        public void SaveCustomerProflie(CustomerDS customerInformation, ContactDS customerContact, AddressDS costomerAddress)
        {
            AddressLogicManager.Instance.SaveAddressDS(costomerAddress);
            ContactLogicManager.Instance.SaveContactDS(customerContact);
            CustomerLogicManager.Instance.SaveProfile(customerInformation);
        }
        /// <summary>
        /// 根据昵称检查是否存在相同的昵称
        /// </summary>
        /// <param name="nickName">用户填写的昵称</param>
        /// <param name="customerGUID">客户端的GUID</param>
        /// <returns>返回该客户端匹配的结果</returns>
        public CustomerDS.CustomerDataTable GetCustomerByNickName(string nickName,Guid customerGUID)
        {
            return CustomerLogicManager.Instance.GetCustomerByNickName(nickName, customerGUID);
        }

        #endregion
    }
}
