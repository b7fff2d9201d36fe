namespace Tiger.EShop.BusinessLogic
{
    /// <summary>
    /// QQ 钻石记录所关联对象的类型 (GenKey 以整数传给 GetDataByGenKey); 代码中没有用到具体的值
    /// </summary>
    public enum QQDaimondGetObjectRefType
    {
    }
}
