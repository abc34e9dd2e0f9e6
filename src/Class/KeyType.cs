/*
 * Numbered keyword categories 1 through 10, comparable or storable as integers.
 */
namespace Company.cube.Class
{
    /// <summary>
    /// 所有的关键词类型 
    /// </summary>
    public enum KeyType
    {
        关键词 = 1,
        产品分类词 = 2,
        产品词 = 3,
        自定义词 = 4,
        新闻关键词 = 5,
        区域词 = 6,
        天助词 = 7,
        长尾词 = 8,
        特征词 = 9,
        商贸通关键词 = 10
    }
}
