namespace Company.cube
{
    #region 各种类型的关键词
    /// <summary>
    /// 所有的关键词类型 
    /// </summary>
    public enum KeyType
    {
        /// <summary>
        /// 用于关键词
        /// </summary>
        关键词 = 1,
        /// <summary>
        /// 用于Typeindex表
        /// </summary>
        产品分类词 = 2,
        /// <summary>
        /// 用于product，Product_Parameter表
        /// </summary>
        产品词 = 3,
        /// <summary>
        /// 用于UserDefined表
        /// </summary>
        自定义词 = 4,
        /// <summary>
        /// 用于news表
        /// </summary>
        新闻关键词 = 5,
        /// <summary>
        /// 用于LocalArea表
        /// </summary>
        区域词 = 6,
        /// <summary>
        /// 用于Key_Sky表，发布天空网专用
        /// </summary>
        天助词 = 7,
        /// <summary>
        /// 用于Key_LongTail词，发布整站到长邦专用
        /// </summary>
        长尾词 = 8,
        /// <summary>
        /// 用于Key_Feature词，发布整站到长邦专用
        /// </summary>
        特征词 = 9,
        /// <summary>
        /// 用于发布整站到商贸通专用
        /// </summary>
        商贸通词 = 10
    }
    #endregion
}
