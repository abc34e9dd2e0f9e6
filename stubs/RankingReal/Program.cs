/*
 * Ranking.Real.exe 的替身（本产品的另一个程序，这里没有）。排名窗口从程序目录启动它，参数为
 * 公司编号|1|线程数|所选搜索引擎（国内6位、国外5位，1为选中）|页数|是否含商贸通词。
 * 读 <目录>/<公司编号>/key 中的关键词，对每个关键词按所选的每个搜索引擎向搜索引擎替身查询一次（一个索引代表所有搜索引擎），
 * 在所查的页数内找客户网站（地址取自旁边程序的设置文件）的位置。每查完一个关键词写一个进度文件
 * <目录>/temp/<进度F2>%<公司编号>（二进制序列化的 DataTable：排名|结果地址，没有排名为“无”，未选的搜索引擎为空），最后一个为 100.00；
 * 最后把结果写成历史记录 <目录>/<公司编号>/<日期 时间>.html（name="newtable" 的结果表）。
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.IO;
using System.Linq;
using System.Net;
using System.Runtime.Serialization.Formatters.Binary;
using System.Text;
using System.Text.RegularExpressions;
using System.Web;
using System.Xml;

namespace Ranking.Real
{
    class Program
    {
        static readonly string[] domestic = { "Baidu", "360", "Sogou", "sm", "Sogoum", "Baidum" };
        static readonly string[] domesticNames = { "百度", "360", "搜狗", "神马（移动）", "搜狗（移动）", "百度（移动）" };
        static readonly string[] foreign = { "yahoo", "google", "aol", "ask", "bing" };

        static void Main(string[] args)
        {
            string folder = AppDomain.CurrentDomain.BaseDirectory;
            string[] arg = args[0].Split('|');
            string cid = arg[0];
            string selected = arg[3];
            int pages;
            if (!int.TryParse(arg[4], out pages) || pages < 1) pages = 1;
            bool isForeign = selected.Length == foreign.Length;
            string[] engines = isForeign ? foreign : domestic;
            string[] names = isForeign ? foreign : domesticNames;

            XmlDocument settings = new XmlDocument();
            settings.Load(folder + "Company.cube.exe.config");
            string site = settings.SelectSingleNode("//appSettings/add[@key='URL']/@value").Value;

            DataTable keys = new DataTable();
            keys.ReadXml(folder + cid + "/key");
            List<DataRow> keywords = keys.Rows.Cast<DataRow>().Where(r => arg[5] == "1" || r["keytype"].ToString() != "10").ToList();

            DataTable table = new DataTable("Ranking");
            table.Columns.Add("Key");
            table.Columns.Add("KeyType");
            foreach (string engine in engines) table.Columns.Add(engine);
            Directory.CreateDirectory(folder + "temp");

            StringBuilder history = new StringBuilder("<table name=\"newtable\"><tbody><tr><td>序号</td><td>关键词</td><td>搜索引擎</td><td>排名</td><td>趋势</td><td>预计访问</td><td>结果</td></tr>");
            int count = 0;
            for (int i = 0; i < keywords.Count || i == 0; i++)
            {
                DataTable part = table.Clone();
                if (i < keywords.Count)
                {
                    string key = keywords[i]["keyname"].ToString();
                    DataRow row = part.Rows.Add(key, keywords[i]["keytype"]);
                    for (int e = 0; e < engines.Length; e++)
                    {
                        if (selected[e] != '1') continue;
                        string url = "http://www.baidu.com/s?wd=" + HttpUtility.UrlEncode(key, Encoding.UTF8) + "&rn=" + pages * 10;
                        int rank = Rank(url, site);
                        row[engines[e]] = rank > 0 ? rank + "|" + url : "无";
                        history.Append("<tr><td>" + ++count + "</td><td>" + key + (row["KeyType"].ToString() == "10" ? "（商贸通）" : "") + "</td><td>" + names[e] + "</td><td>" + (rank > 0 ? rank.ToString() : "无")
                            + "</td><td>" + (rank > 0 ? "<label style=\"color:green;font-weight:bolder;\">↑</label>" : "<label style=\"color:rgb(255,108,0);font-weight:bolder;\">—</label>")
                            + "</td><td>" + (rank > 0 && rank <= 10 ? (11 - rank) * 10 : 0) + "</td><td>" + (rank > 0 ? "<a style=\"color:#3366FF\" href=\"" + url + "\" target=\"_blank\">查看结果</a>" : "无") + "</td></tr>");
                    }
                }
                float progress = keywords.Count == 0 ? 100 : (i + 1) * 100f / keywords.Count;
                string file = folder + "temp/" + progress.ToString("F2") + "%" + cid;
                using (FileStream fs = new FileStream(file + ".part", FileMode.Create))
                {
                    new BinaryFormatter().Serialize(fs, part);
                }
                File.Delete(file);
                File.Move(file + ".part", file);
            }

            Directory.CreateDirectory(folder + cid);
            File.WriteAllText(folder + cid + "/" + DateTime.Now.ToString("yyyy-MM-dd HH-mm-ss") + ".html", history.Append("</tbody></table>").ToString());
        }

        /// <summary>
        /// 客户网站在搜索结果中的位置，没有为0
        /// </summary>
        static int Rank(string url, string site)
        {
            string html;
            using (WebClient wc = new WebClient())
            {
                html = Encoding.UTF8.GetString(wc.DownloadData(url));
            }
            MatchCollection addresses = Regex.Matches(html, "<span class=\"g\">([^&<]*)&nbsp;");
            for (int i = 0; i < addresses.Count; i++)
            {
                if (addresses[i].Groups[1].Value.Split('/')[0] == site) return i + 1;
            }
            return 0;
        }
    }
}
