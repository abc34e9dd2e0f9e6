/*
 * 公司服务端的替身：按请求带来的公司编号回答 ServiceEntry 的各个方法，数据来自 stubs/data/service.xml。
 * 查询 XML 的每个元素指定一张表：needitem 为列（可写 distinct X as Y、N as name），pagesize="-1" 回答行数，
 * pagesize="N" 回答前 N 行，orderby="列 desc" 排序，其余属性为相等条件（在代码中比较）。
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.IO;
using System.Linq;
using System.Runtime.Serialization.Formatters.Binary;
using System.Text;
using System.Text.RegularExpressions;
using System.Xml;

namespace StubServer
{
    class Service
    {
        DataSet data = new DataSet();

        public Service(string file)
        {
            data.ReadXml(file, XmlReadMode.ReadSchema);
        }

        public byte[] Answer(string method, string cid, byte[] body)
        {
            DataSet ds = new DataSet();
            switch (method)
            {
                case "GetServiceData":
                    XmlElement root = Load(body);
                    foreach (XmlElement query in root.Name == "common" ? root.ChildNodes.OfType<XmlElement>().ToArray() : new[] { root })
                    {
                        DataTable table = Query(query, cid);
                        if (ds.Tables.Contains(table.TableName)) table.TableName += ds.Tables.Count;
                        ds.Tables.Add(table);
                    }
                    break;
                case "GetNewsKey": ds.Tables.Add(Query("<News needitem=\"keyname\" IsDel=\"0\"/>", cid)); break;
                case "GetProTypeData": ds.Tables.Add(Query("<ProductTypeLt/>", cid)); break;
                case "GetProData": ds.Tables.Add(Query("<ProductLt/>", cid)); break;
                case "GetFeatureWord": ds.Tables.Add(Query("<FeatureWord needitem=\"FeatureWords\"/>", cid)); break;
                case "GetSiteStatus": ds.Tables.Add(Query("<SiteStatus/>", cid)); break;
                case "GetTradeWord":
                    foreach (DataTable ts in data.Tables)
                        if (ts.TableName.StartsWith("TS_")) ds.Tables.Add(Query("<" + ts.TableName + "/>", cid));
                    break;
                case "PostSiteStatus":
                    return Text(PostSiteStatus(Load(body), cid));
                case "CheckNewVersion":
                    return Text(Query("<Company needitem=\"NewVersion\"/>", cid).Rows.Cast<DataRow>().Any(r => (int)r[0] == 1));
                case "UploadKeyInfo":
                    DataTable keys = (DataTable)new BinaryFormatter().Deserialize(new MemoryStream(body));
                    Directory.CreateDirectory(AppDomain.CurrentDomain.BaseDirectory + "uploads");
                    File.WriteAllBytes(AppDomain.CurrentDomain.BaseDirectory + "uploads/" + cid + ".key", body);
                    Console.WriteLine("UploadKeyInfo: cid=" + cid + " rows=" + keys.Rows.Count);
                    return Text(keys.Rows.Count);
                default:
                    return null;
            }
            MemoryStream ms = new MemoryStream();
            ds.WriteXml(ms, XmlWriteMode.WriteSchema);
            return ms.ToArray();
        }

        #region 查询
        DataTable Query(string xml, string cid)
        {
            return Query(Load(Encoding.UTF8.GetBytes(xml)), cid);
        }

        DataTable Query(XmlElement query, string cid)
        {
            DataTable source = data.Tables[query.Name];
            IEnumerable<DataRow> rows = source.Rows.Cast<DataRow>().Where(r => r["CID"].ToString() == cid);
            foreach (XmlAttribute filter in query.Attributes)
            {
                if (filter.Name == "needitem" || filter.Name == "pagesize" || filter.Name == "orderby") continue;
                rows = rows.Where(r => r[filter.Name].ToString() == filter.Value);
            }
            string[] orderby = query.GetAttribute("orderby").Split(new char[] { ' ' }, StringSplitOptions.RemoveEmptyEntries);
            if (orderby.Length > 0)
                rows = orderby.Length > 1 && orderby[1].ToLower() == "desc" ? rows.OrderByDescending(r => r[orderby[0]]) : rows.OrderBy(r => r[orderby[0]]);

            DataTable result = new DataTable(query.Name);
            string pagesize = query.GetAttribute("pagesize");
            if (pagesize == "-1")
            {
                result.Columns.Add("count", typeof(int));
                result.Rows.Add(rows.Count());
                return result;
            }
            string needitem = query.GetAttribute("needitem");
            bool distinct = needitem.StartsWith("distinct ");
            if (distinct) needitem = needitem.Substring(9);
            List<string> columns = needitem == ""
                ? source.Columns.Cast<DataColumn>().Select(c => c.ColumnName).Where(c => c != "CID").ToList()
                : needitem.Split(',').ToList();
            List<string> from = new List<string>();
            foreach (string item in columns)
            {
                string[] parts = Regex.Split(item.Trim(), " as ", RegexOptions.IgnoreCase);
                from.Add(parts[0]);
                result.Columns.Add(parts[parts.Length - 1], source.Columns.Contains(parts[0]) ? source.Columns[parts[0]].DataType : typeof(int));
            }
            foreach (DataRow row in rows)
            {
                object[] values = from.Select(f => source.Columns.Contains(f) ? row[f] : int.Parse(f)).ToArray();
                if (distinct && result.Rows.Cast<DataRow>().Any(r => r.ItemArray.SequenceEqual(values))) continue;
                result.Rows.Add(values);
            }
            int size;
            if (int.TryParse(pagesize, out size))
                while (result.Rows.Count > size) result.Rows.RemoveAt(size);
            return result;
        }
        #endregion

        #region 网站检测
        /// <summary>
        /// OperateType 为 1 时新增该公司的检测记录，为 2 时更新已有记录；回答影响的行数
        /// </summary>
        int PostSiteStatus(XmlElement post, string cid)
        {
            DataTable status = data.Tables["SiteStatus"];
            List<DataRow> rows = status.Rows.Cast<DataRow>().Where(r => r["CID"].ToString() == cid).ToList();
            if (post.GetAttribute("OperateType") == "1") rows = new List<DataRow> { status.Rows.Add(int.Parse(cid)) };
            foreach (DataRow row in rows)
                foreach (string column in new[] { "url", "state", "points", "memo" })
                    row[column] = post.GetAttribute(column);
            return rows.Count;
        }
        #endregion

        static XmlElement Load(byte[] xml)
        {
            XmlDocument doc = new XmlDocument();
            doc.LoadXml(Encoding.UTF8.GetString(xml));
            return doc.DocumentElement;
        }

        static byte[] Text(object value)
        {
            return Encoding.UTF8.GetBytes(value.ToString());
        }
    }
}
