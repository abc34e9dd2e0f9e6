namespace Company.cube.Library
{
    /// <summary>
    /// 客户配置：公司编号、网站地址和序列号
    /// </summary>
    public class UserConfig
    {
        /// <summary>
        /// 公司编号
        /// </summary>
        public string CID { get; set; }
        /// <summary>
        /// 网站地址（不带http://）
        /// </summary>
        public string URL { get; set; }
        /// <summary>
        /// 序列号
        /// </summary>
        public string SerialNo { get; set; }
    }
}
