namespace Tiger.EShop.Entity
{
    /// <summary>
    /// QQ 游戏 (ProductManager 引入它的 TableAdapters 命名空间, 但还没用到它的表)
    /// </summary>
    public partial class QQGameDS : EntityDataSet
    {
        public QQGameDS() : base("QQGameDS")
        {
        }
    }
}

namespace Tiger.EShop.Entity.QQGameDSTableAdapters
{
    /// <summary>让命名空间存在 (没有调用到的 TableAdapter)</summary>
    internal static class NamespaceDoc
    {
    }
}
