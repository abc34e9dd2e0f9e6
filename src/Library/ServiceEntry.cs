using System;
using System.Configuration;
using System.Data;
using System.IO;
using System.Linq;
using System.Net;
using System.Text;
using System.Web;
using System.Xml;

namespace Company.cube.Library
{
    /// <summary>
    /// 公司服务端接口：每个方法向ServiceUri发送一次请求（带公司编号），数据表以带架构的DataSet XML返回。请求失败时返回null。
    /// </summary>
    public static class ServiceEntry
    {
        #region 数据查询
        /// <summary>
        /// 按查询XML取数据，common节点下的每个查询各返回一张表
        /// </summary>
        public static DataSet GetServiceData(UserConfig config, string xml)
        {
            return ToDataSet(Call("GetServiceData", config.CID, Encoding.UTF8.GetBytes(xml)));
        }

        /// <summary>
        /// 新闻关键词
        /// </summary>
        public static DataSet GetNewsKey(UserConfig config)
        {
            return ToDataSet(Call("GetNewsKey", config.CID, null));
        }

        /// <summary>
        /// 产品分类长尾词设置
        /// </summary>
        public static DataSet GetProTypeData(UserConfig config)
        {
            return ToDataSet(Call("GetProTypeData", config.CID, null));
        }

        /// <summary>
        /// 产品长尾词设置
        /// </summary>
        public static DataSet GetProData(UserConfig config)
        {
            return ToDataSet(Call("GetProData", config.CID, null));
        }

        /// <summary>
        /// 特征词
        /// </summary>
        public static DataSet GetFeatureWord(UserConfig config)
        {
            return ToDataSet(Call("GetFeatureWord", config.CID, null));
        }

        /// <summary>
        /// 商贸通词（TS_开头的各表）
        /// </summary>
        public static DataSet GetTradeWord(string cid)
        {
            return ToDataSet(Call("GetTradeWord", cid, null));
        }
        #endregion

        #region 网站检测
        /// <summary>
        /// 网站检测记录
        /// </summary>
        public static DataTable GetSiteStatus(UserConfig config)
        {
            DataSet ds = ToDataSet(Call("GetSiteStatus", config.CID, null));
            return ds == null || ds.Tables.Count == 0 ? null : ds.Tables[0];
        }

        /// <summary>
        /// 提交网站检测结果，返回影响的行数
        /// </summary>
        public static int PostSiteStatus(UserConfig config, XmlNode xml)
        {
            byte[] data = Call("PostSiteStatus", config.CID, Encoding.UTF8.GetBytes(xml.OuterXml));
            return data == null ? 0 : int.Parse(Encoding.UTF8.GetString(data));
        }
        #endregion

        #region 其他
        /// <summary>
        /// 上传关键词表
        /// </summary>
        public static void UploadKeyInfo(UserConfig config, byte[] data)
        {
            Call("UploadKeyInfo", config.CID, data);
        }

        /// <summary>
        /// 是否新版本（国外站点）
        /// </summary>
        public static bool CheckNewVersion(string cid)
        {
            byte[] data = Call("CheckNewVersion", cid, null);
            return data != null && bool.Parse(Encoding.UTF8.GetString(data));
        }

        /// <summary>
        /// 本地排名历史记录：path/公司编号/下的html文件名，按时间从新到旧，每个后面跟“|”
        /// </summary>
        public static string GetLocalString(UserConfig config, string path)
        {
            DirectoryInfo di = new DirectoryInfo(path + "/" + config.CID);
            if (!di.Exists) return string.Empty;
            return string.Concat(di.GetFiles("*.html").OrderByDescending(f => f.LastWriteTime).Select(f => f.Name + "|"));
        }
        #endregion

        #region 请求
        private static byte[] Call(string method, string cid, byte[] body)
        {
            try
            {
                using (WebClient wc = new WebClient())
                {
                    return wc.UploadData(ConfigurationManager.AppSettings["ServiceUri"] + "/" + method + "?cid=" + HttpUtility.UrlEncode(cid), body ?? new byte[0]);
                }
            }
            catch
            {
                return null;
            }
        }

        private static DataSet ToDataSet(byte[] data)
        {
            if (data == null) return null;
            DataSet ds = new DataSet();
            ds.ReadXml(new MemoryStream(data), XmlReadMode.ReadSchema);
            return ds;
        }
        #endregion
    }
}
