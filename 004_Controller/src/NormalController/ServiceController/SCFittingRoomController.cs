/*
 * Keeps a customer's list of style/color pairs for one machine. Init must run first to store the
 * machine id. Every list operation except the fitting-on calls checks that flag. Each operation
 * reads a fresh dataset from FittingRoomManager, keyed by market, customer and machine. It then
 * changes rows in that copy and passes the whole dataset back to UpdateFittingRoomDS. Removing a
 * pair never deletes its row; it sets the row's Cancel flag to "Y".
 */
using System;
using System.Web;
using Tiger.EShop.Entity;
using Tiger.EShop.BusinessLogic;

namespace Tiger.EShop.Controller.NormalController.ServiceController
{
    public class SCFittingRoomController : BaseNormalController
    {
        /// <summary>
        /// connect machine guid
        /// </summary>
        private Guid _machineGUID;
        /// <summary>
        /// Set only by Init. Until then, every guarded member throws, and _machineGUID still holds
        /// Guid.Empty.
        /// </summary>
        private bool _bInit = false;
        public SCFittingRoomController()
        {
        }

        public void Init(Guid machineGUID)
        {
            this._machineGUID = machineGUID;
            this._bInit = true;

        }

        #region FittingRoomDS

        /// <summary>
        /// Get the dataset for this controller
        /// </summary>
        public Tiger.EShop.Entity.FittingRoomDS FittingRoom
        {
            get
            {
                if (this._bInit == false)
                {
                    throw new System.Exception("The controller is not initialized");
                }
                // Not cached, so each read goes back to the manager. Callers that change rows must
                // keep this one instance and pass it back to be saved.
                return FittingRoomManager.Instance.GetDSFittingRoom(CurrentMarketID, CustomerGuid, this._machineGUID);
            }
        }

        public int GetQtyInFittingRoom
        {
            get
            {
                if (this._bInit == false)
                {
                    throw new System.Exception("The controller is not initialized");
                }
                // Counts every row in the returned table without filtering on Cancel, so cancelled
                // pairs are included if the manager returns them.
                return this.FittingRoom.StyleColorInFittingRoom.Count;
                
            }
        }
        #endregion


        public void AddToFittingRoom(string styleID, string colorID)
        {
            if (this._bInit == false)
            {
                throw new System.Exception("The controller is not initialized");
            }

            // Whitespace-only or empty ids return without saving anything. A null id throws here
            // from Trim.
            if (styleID.Trim() == string.Empty || colorID.Trim()  == string.Empty )
            {
                return;
            }
            FittingRoomDS ds = this.FittingRoom;
            // The lookup is keyed on customer, machine, style and color, so each pair has at most
            // one row.
            FittingRoomDS.StyleColorInFittingRoomRow row = 
                ds.StyleColorInFittingRoom.FindByCustomerGuidMachineGuidStyleIDColorID(this.CustomerGuid, this._machineGUID, styleID, colorID);

            if (row == null)
            {
                row = ds.StyleColorInFittingRoom.NewStyleColorInFittingRoomRow();
                row.StyleID = styleID;
                row.ColorID = colorID;
                row.CustomerGuid = this.CustomerGuid;
                row.MachineGuid = this._machineGUID;
                row.CreateDate = DateTime.Now;
                row.Cancel = "N";
                ds.StyleColorInFittingRoom.AddStyleColorInFittingRoomRow(row);
            }
            else
            {
                // A pair that was cancelled earlier is revived, and its CreateDate refreshed,
                // rather than added a second time.
                row.Cancel = "N";
                row.CreateDate = DateTime.Now;
            }

            // The row changes exist only in this dataset copy until it is handed back here.
            FittingRoomManager.Instance.UpdateFittingRoomDS(ds, this.CurrentMarketID, this.CustomerGuid, this._machineGUID);
        }

        public void RemoveItem(string styleID, string colorID)
        {
            if (this._bInit == false)
            {
                throw new System.Exception("The controller is not initialized");
            }

            FittingRoomDS ds = this.FittingRoom;
            FittingRoomDS.StyleColorInFittingRoomRow row =
                ds.StyleColorInFittingRoom.FindByCustomerGuidMachineGuidStyleIDColorID(this.CustomerGuid, this._machineGUID, styleID, colorID);

            if (row != null)
            {
                row.Cancel = "Y";
            }

            // Runs even when no matching row was found, saving the dataset unchanged.
            FittingRoomManager.Instance.UpdateFittingRoomDS(ds, this.CurrentMarketID, this.CustomerGuid, this._machineGUID);
        }       
        
        /// <summary>
        /// The fitting-on calls delegate straight to the manager and skip the Init check, so before
        /// Init they pass Guid.Empty as the machine id.
        /// </summary>
        public void AddFittingOn(string model, string styleID, string colorID)
        {
            FittingRoomManager.Instance.AddFittingOn(this.CustomerGuid, this._machineGUID, model, styleID, colorID, this.CurrentMarketID, this.CurrentLanguage);
        }

        public void RemoveFittingOn(string model, string styleID, string colorID)
        {
            FittingRoomManager.Instance.RemoveFittingOn(this.CustomerGuid, this._machineGUID, model, styleID, colorID, this.CurrentMarketID);
        }

        public void ResetFittingOn(string model)
        {
            FittingRoomManager.Instance.ResetFittingOn(this.CustomerGuid, this._machineGUID, model, this.CurrentMarketID);
        }

        public void RemoveAll()
        {
            if (this._bInit == false)
            {
                throw new System.Exception("The controller is not initialized");
            }

            FittingRoomDS dsf = this.FittingRoom;
            foreach (FittingRoomDS.StyleColorInFittingRoomRow row in dsf.StyleColorInFittingRoom)
            {
                row.Cancel = "Y";
            }

            // Any exception from saving is swallowed, so the caller gets no sign that the
            // cancellations were not saved.
            try
            {
                FittingRoomManager.Instance.UpdateFittingRoomDS(dsf, CurrentMarketID, this.CustomerGuid, this._machineGUID);
            }
            catch
            {
            }
            
        }
      
    }
}
