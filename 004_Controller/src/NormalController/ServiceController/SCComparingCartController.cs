/*
 * Serves one machine's product comparison cart for the current market, with every member keyed by
 * that market and the machine GUID stored in Init. Init must be called first; every other member
 * throws until it has run. Reads come from ComparingCartManager. Additions go to the manager and
 * are followed by a Refresh. Removals fetch the dataset, set Cancel to "X" on the chosen rows and
 * hand the whole dataset back through UpdateComparingCart.
 */
using System;
using Tiger.EShop.Entity;
using Tiger.EShop.BusinessLogic;
using System.Xml.Serialization;



namespace Tiger.EShop.Controller.NormalController.ServiceController
{
	/// <summary>
	/// Controller class of SC: ComparingCart
	/// </summary>
	public class SCComparingCartController: BaseNormalController
	{
		/// <summary>
		/// Set only by Init and checked at the start of every member, so using the controller
		/// before Init fails with an exception instead of querying with an empty machine GUID.
		/// </summary>
		private bool _bInit = false;
		private Guid _machineGUID;

        public void Init(Guid machineGUID)
        {
			_machineGUID	=	machineGUID;
            _bInit = true;
        }

		/// <summary>
		/// get comparing cart dataset by marketid and machineguid
		/// </summary>
		public ComparingCartDS ComparingCart
        {
            get
            {
				if( !_bInit )
					throw new Exception("The controller is not initialized");
                    
                return ComparingCartManager.Instance.GetDSByMarketIDMachineGUID(this.CurrentMarketID,_machineGUID);
            }
        }

		/// <summary>
		/// get comparing cart quantity
		/// </summary>
		public int GetQtyInComparingCart
		{
			get
			{
				if( !_bInit )
					throw new Exception("The controller is not initialized");
          
                // Goes through the ComparingCart property, so each call fetches the dataset from
                // the manager again before counting its rows.
                return ComparingCart.ComparingCart.Rows.Count;
			}
		}

		/// <summary>
		/// add compare item
		/// </summary>
		public void AddCompareItem(string styleID, string colorID)
		{
			if( !_bInit )
				throw new Exception("The controller is not initialized");
			// Ids that are empty or only whitespace are ignored without error; a null id throws
			// when Trim is called.
			if (styleID.Trim() == string.Empty || colorID.Trim() == string.Empty )
				return;
			ComparingCartManager.Instance.AddToComparingCart(this.CurrentMarketID,_machineGUID,styleID,colorID);
			ComparingCartManager.Instance.Refresh(this.CurrentMarketID,_machineGUID);
			return;
		}

		/// <summary>
		/// remove item from compared product list
		/// </summary>
		public void RemoveItem(string styleID, string colorID)
		{
			if( !_bInit )
				throw new Exception("The controller is not initialized");
			ComparingCartDS tmpDS = this.ComparingCart;
			// Looks up the row by its composite key of machine, style and color. If nothing
			// matches, no row is flagged, but the dataset is still passed to the update.
			ComparingCartDS.ComparingCartRow rowDelete = tmpDS.ComparingCart.FindByMachineGUIDStyleIDColorID( _machineGUID,styleID,colorID );

			if( rowDelete != null )
				rowDelete.Cancel = "X";

			ComparingCartManager.Instance.UpdateComparingCart(tmpDS,this.CurrentMarketID, _machineGUID);
		}

		/// <summary>
		/// remove all from compared product cart
		/// </summary>
		public void RemoveAll()
		{
			if( !_bInit )
				throw new Exception("The controller is not initialized");
			ComparingCartDS tmpDS = this.ComparingCart;
			// Rows are flagged with Cancel "X" rather than deleted from the table; the update
			// receives the flags.
			foreach(ComparingCartDS.ComparingCartRow row in tmpDS.ComparingCart)
				row.Cancel = "X";

			// Any exception from the update is caught and discarded, so RemoveAll returns normally
			// whether or not the write succeeded.
			try
			{
				ComparingCartManager.Instance.UpdateComparingCart(tmpDS,this.CurrentMarketID, _machineGUID);
			}
			catch {}
		}

	}
}
