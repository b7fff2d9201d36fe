using System;
using Tiger.EShop.Entity.ShoppingCartDSTableAdapters;

namespace Tiger.EShop.BusinessLogic
{
    /// <summary>
    /// 门店电子目录 (ECatalogue): 把店内浏览机器上选好的购物车交给门店收银 (Tigerpos 的企劃書)
    /// </summary>
    public class ECatalogueManager : BusinessLogicManager
    {
        private static ECatalogueManager instance = null;
        private static readonly object padlock = new object();
        private static string _classid = "ECatalogueManager";

        public static ECatalogueManager Instance
        {
            get
            {
                // Every access takes the lock, so only one instance is ever created.
                lock (padlock)
                {
                    if (instance == null)
                    {
                        instance = new ECatalogueManager();
                    }
                    return instance;
                }
            }
        }

        protected override string ClassKey
        {
            get { return base.ClassKey + "." + _classid; }
        }

        /// <summary>
        /// 交换: 把机器 (machineGUID) 在某市场、品牌的购物车记为门店 shop 的企劃書, 送货地址为 address;
        /// 返回企劃書的 Guid, 购物车中没有有效商品时为 Guid.Empty (之后由调用方清空购物车)
        /// </summary>
        public Guid Exchange(Guid machineGUID, Guid address, string marketID, string brandID, string shop)
        {
            // The Guid is created before the insert so that the same value is passed in and can be
            // returned.
            Guid purchaseGuid = Guid.NewGuid();
            int lines = new TigerposCatalogCartTableAdapter().InsertFromShoppingCart(purchaseGuid, machineGUID, marketID, brandID, shop, address, DateTime.Now);
            // A count of zero inserted rows means the cart held nothing usable, and that is
            // reported as Guid.Empty.
            return lines > 0 ? purchaseGuid : Guid.Empty;
        }
    }
}
