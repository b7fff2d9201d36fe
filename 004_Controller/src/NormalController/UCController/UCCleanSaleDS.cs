using System.Data;
using Tiger.EShop.Entity;

namespace Tiger.EShop.Controller.NormalController.UCController
{
    /// <summary>
    /// 清仓特卖的视图 (控制器尚未放入任何表)
    /// </summary>
    public partial class UCCleanSaleDS : EntityDataSet
    {
        /// <summary>
        /// Only the data set name is passed. Unlike SCYourFavorControllerDS, no table is registered
        /// at construction.
        /// </summary>
        public UCCleanSaleDS() : base("UCCleanSaleDS") { }
    }
}
