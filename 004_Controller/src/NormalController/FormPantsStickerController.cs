using System;
using System.Collections.Generic;
using System.Data;
using System.Web;
using System.Web.SessionState;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Web.UI.HtmlControls;

using Tiger.EShop.Entity;
using Tiger.EShop.BusinessLogic;
using Tiger.EShop.Controller.NormalController.ServiceController;

namespace Tiger.EShop.Controller.NormalController
{
    /// <summary>
    /// 说明：FormPantsStickerController 的摘要说明
    /// </summary>
    public class FormPantsStickerController : BaseNormalController
    {
        #region 初始化
        /// <summary>
        /// GetPantsSticker throws until Init has been called.
        /// </summary>
        private bool _bInit = false;
        private Guid _machineGUID;

        public void Init(Guid machineGUID)
        {
            _machineGUID = machineGUID;
       
            _bInit = true;
        }
        #endregion

        #region 属性
        // CustomerController
        public SCCustomerController CustomerController
        {
            get
            {
                SCCustomerController CustomerController = NormalControllerFactory<SCCustomerController>.CreateController(CurrentMarketID, CurrentLanguage, CustomerGuid, PromotionCode);
                return CustomerController;
            }
        }

        // ShoppingCartController
        public SCShoppingCartController ShoppingCartController
        {
            get
            {

                SCShoppingCartController ShoppingCartController = NormalControllerFactory<SCShoppingCartController>.CreateController(CurrentMarketID, CurrentLanguage, CustomerGuid, PromotionCode);
                // Before Init, _machineGUID is the default Guid.
                ShoppingCartController.Init(_machineGUID);
                return ShoppingCartController;
            }
        }        
        #endregion

        public DataTable GetPantsSticker()
        {
            // Calling this before Init raises a plain Exception.
            if (!_bInit)
                throw new Exception("The controller is not initialized");

            CustomerDS.AccountBalanceDataTable dt = CustomerLogicManager.Instance.GetPantsStickerByWWSCustomerGUID(CustomerGuid, CurrentMarketID);

            DataTable dtPantsSticker = GetDataTable();
            int sequence = 0;
            foreach (CustomerDS.AccountBalanceRow dr in dt)
            {
               
                    bool found = false;
                    foreach (DataRow dr1 in dtPantsSticker.Rows)
                    {
                        // A row is skipped when a row already added has the same reference and
                        // market and the negated type. Type 3 with reference X is kept, and a
                        // later -3 with X in the same market is dropped. Which one survives
                        // depends on source order.
                        if (dr1["Txnt"].ToString() == dr.Reference && Convert.ToInt16(dr1["Type"]) == (0 - dr.Type) && dr1["Market"].ToString() == dr.Market)
                        {
                            found = true;
                            break;
                        }
                    }
                    if (!found)
                    {
                        // Sequence counts only the rows that are added, starting at 1.
                        sequence++;
                        DataRow r = dtPantsSticker.NewRow();
                        // Sequence is a short column, so values beyond 32767 fail on assignment.
                        r["Sequence"] = sequence;
                        r["Date"] = dr.TransactionDate;
                        r["DateString"] = dr.TransactionDate.ToShortDateString();
                        r["Type"] = dr.Type;
                        r["TypeDesc"] = GetLangResource("PantsSticker" + dr.Type.ToString());
                        // Falls back to the numeric type when the resource text is empty.
                        if (r["TypeDesc"] == null || r["TypeDesc"].ToString() == string.Empty) r["TypeDesc"] = dr.Type.ToString();
                        r["PantsSticker"] = dr.Value;
                        r["Market"] = dr.Market;
                        r["Txnt"] = dr.Reference;
                        r["MarketDesc"] = GetLangResource("Market" + dr.Market);
                        // Falls back to the raw market code when the resource text is empty.
                        if (r["MarketDesc"] == null || r["MarketDesc"].ToString() == string.Empty) r["MarketDesc"] = dr.Market;
                        dtPantsSticker.Rows.Add(r);

                    }
            }
            return dtPantsSticker;
        }

        //注意表头列的顺序
        private DataTable GetDataTable()
        {
            DataTable dt = new DataTable();
            DataColumn[] columns = new DataColumn[] { new DataColumn("Sequence", typeof(short)), new DataColumn("Date", typeof(DateTime)),
            new DataColumn("Type", typeof(short)),new DataColumn("Market"), new DataColumn("Txnt"),new DataColumn("PantsSticker", typeof(decimal)), new DataColumn("DateString"),new DataColumn("TypeDesc"),
            new DataColumn("MarketDesc")};
            dt.Columns.AddRange(columns);
            return dt;
        }
    }
}
