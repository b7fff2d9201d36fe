namespace Tiger.EShop.BusinessLogic
{
    /// <summary>
    /// 产品分类的类型 (Category.Type)
    /// </summary>
    public enum CategoryType
    {
        /// <summary>显示产品的分类 (其余代码以 Type == 0 判断)</summary>
        View = 0,
        /// <summary>赠品分类</summary>
        Gift = 1
    }
}
