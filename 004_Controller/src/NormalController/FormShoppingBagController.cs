/*
 * Builds the data a shopping-bag form shows: the product from the latest eligible cart row, and a
 * subtotal row that combines the customer's level and discount with the cart's amounts. Each
 * sub-controller property asks the factory for a new controller, using the base class's
 * CurrentMarketID, CustomerGuid and PromotionCode. Init must run before anything that reads
 * ShoppingCartController, including GetSubTotal.
 */
using System;
using Tiger.EShop.Controller.NormalController.ServiceController;
using Tiger.EShop.Entity;
using Tiger.EShop.BusinessLogic;

namespace Tiger.EShop.Controller.NormalController
{
    public class FormShoppingBagController:BaseNormalController
    {
        /// <summary>
        /// Only Init sets this to true, and ShoppingCartController checks it before building a cart
        /// controller.
        /// </summary>
        private bool _bInit = false;

        #region Public Method

        private Guid _machineGUID;

        /// <summary>
        /// The stored GUID is handed to every cart controller that ShoppingCartController creates
        /// later.
        /// </summary>
        public void Init(Guid machineGUID)
        {
            this._machineGUID = machineGUID;
            this._bInit = true;
        }

        #endregion 

        #region Property
        public SCCustomerController CustomerController
        {
            get 
            {
                // A new controller is made on every read, so GetSubTotal's three reads create
                // three separate instances.
                SCCustomerController customerController = NormalControllerFactory<SCCustomerController>.CreateController(CurrentMarketID, CustomerGuid, PromotionCode);
                return customerController;
            }
        }

        public SCShoppingCartController ShoppingCartController
        {
            get 
            {
                if (!_bInit)
                {
                    // Any GetSubTotal call made before Init fails here.
                    throw new Exception("The controller is not initialized");                    
                }
                SCShoppingCartController shoppingCartController = NormalControllerFactory<SCShoppingCartController>.CreateController(CurrentMarketID, CustomerGuid, PromotionCode);
                shoppingCartController.Init(_machineGUID);
                return shoppingCartController;

            }
        }
              
        public SCProductController ProductController
        {
            get 
            {
                SCProductController productController = NormalControllerFactory<SCProductController>.CreateController(CurrentMarketID, CustomerGuid, PromotionCode);
                return productController;
            }
        }

        #endregion

        #region Method

        public string GetSCExtentedProperty(Guid machineID)
        {
            return ShoppingCartManager.Instance.GetSCExtentedProperty(machineID);
        }
        /// <summary>
        /// Walks the cart rows from last to first and takes the ProductID of the first row whose
        /// Type is not "P". For row types G, X, P, it returns the X row's product.
        /// </summary>
        public ProductDS GetLastProduct(ShoppingCartDS shoppingCart)
        {
            ProductDS ds = null;
            string productID = string.Empty;

            for (int i=shoppingCart.ShoppingCart.Count-1;i>=0;i--)
            {
                ShoppingCartDS.ShoppingCartRow shoppingCartRow = (ShoppingCartDS.ShoppingCartRow )shoppingCart.ShoppingCart.Rows[i];
                if (shoppingCartRow.Type != "P")
                {
                    productID = shoppingCartRow.ProductID;
                    break;
                }
            }

            // An empty cart, a cart of only "P" rows, or an empty ProductID all lead to an empty
            // ProductDS, with no product lookup.
            if (productID.Length == 0)
            {
                ds = new ProductDS();
            }
            else
            {
                ds = this.ProductController.GetDSProductInformation(productID);
            }

            return ds;

        }

        public FormShoppingBagSubTotalDS GetSubTotal()
        {
            FormShoppingBagSubTotalDS ds = new FormShoppingBagSubTotalDS();
            FormShoppingBagSubTotalDS.ShoppingBagSubTotalDataTable subTotalTable = ds.ShoppingBagSubTotal;
            FormShoppingBagSubTotalDS.ShoppingBagSubTotalRow subTotalRow = subTotalTable.NewShoppingBagSubTotalRow();

            subTotalRow.Level = CustomerController.CustomerLevel.LevelID;
            subTotalRow.LevelDescription = CustomerController.CustomerLevel.LocalDescription;
            subTotalRow.Discont = CustomerController.Discount;
            
            decimal subTotalAmount = 0;
            decimal normalAmount = 0;
            this.GenTotalAmount(ref subTotalAmount, ref normalAmount);
            
            subTotalRow.SubTotalAmount = subTotalAmount;
            subTotalRow.NormalAmount = normalAmount;
            // The discount applies only to the normal amount. For example, a normal amount of 200
            // with a discount of 10 gives 20 saved, and a subtotal of 250 then gives a final
            // amount of 230.
            subTotalRow.CanSave = subTotalRow.NormalAmount * Convert.ToDecimal(subTotalRow.Discont)/100;
            subTotalRow.FinalAmount = subTotalRow.SubTotalAmount - subTotalRow.CanSave;

            subTotalTable.AddShoppingBagSubTotalRow(subTotalRow);
            return ds;            
        }


        /// <summary>
        /// Adds onto the caller's values rather than resetting them, so the caller must start both
        /// at zero.
        /// </summary>
        private void GenTotalAmount(ref decimal subTotalAmount,ref decimal normalAmount)
        {
            foreach( ShoppingCartDS.ShoppingCartRow shoppingCartRow in this.ShoppingCartController.ShoppingCart.ShoppingCart )
            {
                // Every row adds to the subtotal, whatever its type or promotion.
                subTotalAmount = subTotalAmount + shoppingCartRow.SubTotalAmount;

                // 所有參與打折的  有Promotion的都排
                if ((shoppingCartRow.Type == "G" || shoppingCartRow.Type == "X") && (shoppingCartRow.PromationID.Trim().Length == 0 || shoppingCartRow.PromationID.Trim()=="P-CODE") && shoppingCartRow.OriginPrice == shoppingCartRow.NewPrice)
                {
                    // A row counts as normal only when its type is G or X, its trimmed promotion
                    // ID is blank or "P-CODE", and its price is unchanged.
                    normalAmount = normalAmount + shoppingCartRow.SubTotalAmount;
                }
            }
        }

        #endregion


    }
}
