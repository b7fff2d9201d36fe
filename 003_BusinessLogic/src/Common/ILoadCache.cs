namespace Tiger.EShop.BusinessLogic
{
    /// <summary>
    /// 启动时预先加载缓存的管理器; LoadEntityManager 按名称找到实现它的类型, 经 Instance 调用 LoadCache
    /// </summary>
    public interface ILoadCache
    {
        void LoadCache();
    }
}
