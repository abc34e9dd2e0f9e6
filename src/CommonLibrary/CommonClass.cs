using System.Xml;

namespace CommonLibrary
{
    /// <summary>
    /// 公共方法：生成提交给服务端的XML节点
    /// </summary>
    public static class CommonClass
    {
        /// <summary>
        /// 新建XML文档，返回以name命名的根节点
        /// </summary>
        public static XmlNode GetSysXmlNode(string name)
        {
            XmlDocument doc = new XmlDocument();
            doc.AppendChild(doc.CreateElement(name));
            return doc.DocumentElement;
        }

        /// <summary>
        /// 给节点添加属性
        /// </summary>
        public static void AddNodeAttribute(XmlNode node, string name, string value)
        {
            XmlAttribute attr = node.OwnerDocument.CreateAttribute(name);
            attr.Value = value;
            node.Attributes.Append(attr);
        }
    }
}
