/*
 * Wraps the customer business-logic singleton to read and save the profile extension of one
 * customer. Init must first store that customer's GUID, or both calls throw.
 */
#region System NameSpaces
using System;
using System.Collections.Generic;
#endregion
#region User NameSpaces
using Tiger.EShop.Entity;
using Tiger.EShop.BusinessLogic;
#endregion

namespace Tiger.EShop.Controller.NormalController.UCController
{
    public class UCProfileBuilerController : BaseNormalController
    {
        #region Private Fields

        /// <summary>
        /// Customer whose extension is read and saved; only Init sets it.
        /// </summary>
        private Guid                            _customerGUID;

        #endregion

        #region Private Properties

        private bool                            _bInit = false; 

        #endregion

        #region Public Methods

        /// <summary>
        /// Must run before GetProfileExtension or SaveProfileExtension; calling it again switches
        /// the controller to another customer.
        /// </summary>
        public void Init(Guid customerGUID)
        {
            this._customerGUID                  = customerGUID;
            _bInit                              = true;
        }

        public CustomerDS GetProfileExtension()
        {
            if (!_bInit)
                throw new Exception("The controller is not initialized");
            return CustomerLogicManager.Instance.GetCustomerProfileExtension(_customerGUID);
        }

        public bool SaveProfileExtension(SortedDictionary<string, string> values)
        {
            if (!_bInit)
                throw new Exception("The controller is not initialized");
            // The bool result comes straight from the business layer; this method adds only the
            // init check.
            return CustomerLogicManager.Instance.SaveCustomerProfileExtension(_customerGUID, values);
        }

        #endregion

    }
}
