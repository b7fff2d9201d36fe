namespace Tiger.Common
{
    /// <summary>
    /// 全局设置
    /// </summary>
    public static class GlobalVar
    {
        /// <summary>商店数据库的连接字符串 (Tiger.EShop.Entity 的 EshopDBConnectionString)</summary>
        public static string EshopDBConnectingString
        {
            get { return DBClient.ConnectionString; }
        }
    }
}
