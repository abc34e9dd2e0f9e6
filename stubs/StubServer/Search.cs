/*
 * 搜索引擎的替身：回答经 http_proxy 代理发来的搜索请求（wd 为查询词，rn 为显示条数），索引来自 stubs/data/search.xml。
 * 查询词中 site:(主机) 或 site:主机 限定网站，inurl:(文字) 限定地址，domain:主机 找链接到该网站的网页，其他词须出现在标题中。
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Text;
using System.Text.RegularExpressions;
using System.Web;

namespace StubServer
{
    class Search
    {
        DataTable pages;

        public Search(string file)
        {
            DataSet ds = new DataSet();
            ds.ReadXml(file);
            pages = ds.Tables["page"];
        }

        public string Answer(string query)
        {
            string wd = "";
            int rn = 10;
            foreach (string pair in query.Split('&'))
            {
                string[] kv = pair.Split('=');
                if (kv[0] == "wd") wd = Decode(kv[1]);
                if (kv[0] == "rn") rn = int.Parse(kv[1]);
            }
            IEnumerable<DataRow> hits = pages.Rows.Cast<DataRow>();
            foreach (string term in wd.Split(new char[] { ' ' }, StringSplitOptions.RemoveEmptyEntries))
            {
                Match m = Regex.Match(term, @"^(site|inurl|domain):\(?(.*?)\)?$");
                string value = m.Groups[2].Value;
                switch (m.Groups[1].Value)
                {
                    case "site": hits = hits.Where(p => Host(p) == value || Host(p).EndsWith("." + value)); break;
                    case "inurl": hits = hits.Where(p => p["url"].ToString().Contains(value)); break;
                    case "domain": hits = hits.Where(p => (" " + p["links"] + " ").Contains(" " + value + " ")); break;
                    default: hits = hits.Where(p => p["title"].ToString().Contains(term)); break;
                }
            }
            List<DataRow> found = hits.ToList();
            StringBuilder html = new StringBuilder("<html><head><meta charset=\"utf-8\"></head><body>");
            html.Append("<div class=\"nums\">百度为您找到相关结果约" + found.Count + "个</div>");
            foreach (DataRow p in found.Take(rn))
                html.Append("<div class=\"result\"><h3 class=\"t\"><a href=\"http://" + p["url"] + "\">" + p["title"] + "</a></h3><span class=\"g\">" + p["url"] + "&nbsp;" + p["date"] + "&nbsp;</span></div>");
            return html.Append("</body></html>").ToString();
        }

        static string Host(DataRow page)
        {
            return page["url"].ToString().Split('/')[0];
        }

        /// <summary>
        /// 查询词可能以 UTF-8 或 gb2312 编码
        /// </summary>
        static string Decode(string value)
        {
            byte[] bytes = HttpUtility.UrlDecodeToBytes(value);
            try
            {
                return new UTF8Encoding(false, true).GetString(bytes);
            }
            catch (ArgumentException)
            {
                return Encoding.GetEncoding("gb2312").GetString(bytes);
            }
        }
    }
}
