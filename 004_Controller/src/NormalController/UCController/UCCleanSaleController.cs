/*
 * Holds a machine GUID set by Init and hands out a product controller built from the current
 * market, language, customer and promotion code.
 */
using Tiger.EShop.Entity;
using Tiger.EShop.Controller.NormalController.ServiceController;
using System;

namespace Tiger.EShop.Controller.NormalController.UCController
{
	public class UCCleanSaleController : BaseNormalController
	{
		protected Guid _machineGUID = Guid.Empty;

		protected bool _isInit = false;

		/// <summary>
		/// Each access asks NormalControllerFactory for a controller, so keep the returned
		/// reference to reuse one instance.
		/// </summary>
		public SCProductController ProductController
		{
			get
			{
				return NormalControllerFactory<SCProductController>.CreateController(this.CurrentMarketID, this.CurrentLanguage, this.CustomerGuid, this.PromotionCode);
			}
		}

		public void Init(Guid machineGUID)
		{
			this._machineGUID = machineGUID;
			this._isInit = true;
		}

		public UCCleanSaleDS GetView(Guid CleanSaleID)
		{
			UCCleanSaleDS viewData = new UCCleanSaleDS();
			return viewData;
		}

		public void AddToShoppingBag(string productID)
		{

		}
	}
}
