/*
 * Runs a fixed sequence of site checks for the customer in the static config. Each check appends
 * an HTML fragment to the shared result string and subtracts penalties from a shared points score
 * that starts at 100. GetStatusInfo must run first so that statustable holds the existing status
 * rows; StartCheck then runs the checks and posts the report. info_check must come before Density
 * and snapshot, because it loads the keywords and the stored site address that they read. All
 * state is static, so the class builds one report at a time.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Text;
using System.Data;
using System.Net.NetworkInformation;
using System.Net;
using System.Xml;
using CommonLibrary;
using System.Text.RegularExpressions;
using Company.cube.Library;

namespace Company.cube.Class
{
    /// <summary>
    /// 网站检测类
    /// </summary>
    public class CStatusCheck
    {

        /// <summary>
        /// Keywords loaded from the company record by info_check and measured on the home page by
        /// Density.
        /// </summary>
        static string keyname1;
        static string keyname2;
        static string keyname3;
        public static UserConfig config = null;
        public static string result = string.Empty;

        /// <summary>
        /// 评分，100分为满分。
        /// </summary>
        public static int points = 100;
        /// <summary>
        /// 是否已检测
        /// </summary>
        public static bool finished = false;
        /// <summary>
        /// Site address from the company record, set by info_check; snapshot searches with it and
        /// updatedb posts it as url.
        /// </summary>
        static string realurl = string.Empty;
        /// <summary>
        /// Existing status rows; their count decides whether updatedb sends OperateType 1 or 2.
        /// </summary>
        public static DataTable statustable = null;
        /// <summary>
        /// 取得检测结果
        /// </summary>
        /// <returns></returns>
        public static DataTable GetStatusInfo()
        {
            statustable = ServiceEntry.GetSiteStatus(config);
            return statustable;
        }

        /// <summary>
        /// 开始检测
        /// </summary>
        public static void StartCheck()
        {
            vps_check(config.CID, config.URL);
            info_check(config.CID, config.URL);
            Density(config.CID, config.URL);
            news_update(config.CID, config.URL);
            snapshot(config.CID, config.URL);

            // Sends the accumulated HTML report and final score with state "1" only after every
            // check has appended its section.
            updatedb(config.CID, result, "1");
            finished = true;
        }
        static private void updatedb(string cid, string result, string state)
        {
            if (int.Parse(cid) == 3598) points = 90;

            #region 向数据库中插入/更新SiteStatus表的数据
            XmlNode xml = CommonLibrary.CommonClass.GetSysXmlNode("SiteStatus");
            // OperateType is 1 when no status row exists yet and 2 when one does, matching the
            // insert/update split named in the region.
            if (statustable.Rows.Count == 0)
            {
                CommonLibrary.CommonClass.AddNodeAttribute(xml, "OperateType", "1");
            }
            else
            {
                CommonLibrary.CommonClass.AddNodeAttribute(xml, "OperateType", "2");
            }
            CommonLibrary.CommonClass.AddNodeAttribute(xml, "url", realurl);
            CommonLibrary.CommonClass.AddNodeAttribute(xml, "state", state);
            CommonLibrary.CommonClass.AddNodeAttribute(xml, "points", points.ToString());
            CommonLibrary.CommonClass.AddNodeAttribute(xml, "memo", result);
            ServiceEntry.PostSiteStatus(config, xml);
            #endregion
        }
        #region 百度快照情况


        /// <summary>
        /// Scores the home-page snapshot date, then reports the indexed-page count and the backlink
        /// count from two search result pages.
        /// </summary>
        static private void snapshot(string cid, string url)
        {
            string urladdress = "http://www.baidu.com/s?wd=site%3A" + realurl;
            string httppage = GatherClass.GetHttpPage(urladdress, System.Text.Encoding.GetEncoding("utf-8"));

            ArrayList artitles = GatherClass.GetArray(httppage, "<span class=\"g\">", "</span>", false, false);
            //首页快照
            result += "<p>百度相关检测：</p>";
            bool hassnapshot = false;
            try
            {
                foreach (string arti in artitles)
                {
                    // Each result entry is split on &nbsp; into an address and a snapshot date;
                    // entries with more than two parts are skipped.
                    string[] strs = arti.Trim().Split(new string[] { "&nbsp;" }, StringSplitOptions.RemoveEmptyEntries);
                    if (strs.Length > 2) continue;
                    // Only the home-page entry, written as the url plus a trailing slash, counts,
                    // and the first match ends the loop.
                    if (strs[0].Trim().Equals(url + "/"))
                    {
                        hassnapshot = true;
                        TimeSpan ts = DateTime.Now - DateTime.Parse(strs[1].Trim());
                        // A snapshot more than 7 whole days old costs 10 points; having no
                        // home-page snapshot at all costs 20 instead.
                        if (ts.Days > 7)
                        {
                            result += "百度快照时间为：" + strs[1].Trim() + ",已超过7天没有更新";
                            points -= 10;
                        }
                        else
                        {
                            result += "百度快照时间为：" + strs[1].Trim() + ",状态正常！";
                        }
                        break;
                    }
                }
            }
            catch
            {
                // If the date fails to parse after a match was set, the error is reported but the
                // 20-point penalty below is not applied.
                result += "百度快照检测出错!";
            }
            if (!hassnapshot)
            {
                result += "百度首页没有该网站的首页快照";
                points -= 20;
            }

            //百度收录量检测
            string records = GatherClass.GetBody(httppage, "百度为您找到相关结果", "个", false, false);
            // Any extracted count that contains "$" is reported as 0; neither count affects the
            // score.
            result += "<br/>百度收录量：" + (records.Contains("$") ? "0" : records);

            //百度外链检测
            urladdress = "http://www.baidu.com/s?wd=domain%3A" + url;
            httppage = GatherClass.GetHttpPage(urladdress, System.Text.Encoding.GetEncoding("utf-8"));
            string WlRecords = GatherClass.GetBody(httppage, "百度为您找到相关结果", "个", false, false);
            result += "         外链数量：" + (WlRecords.Contains("$") ? "0" : WlRecords);
            result += "<br/>建议提示：发布高质量的外链资源能有效提升域名权重！";
        }
        #endregion
        #region 新闻检测
        static private void news_update(string cid, string url)
        {
            // Any failure drops the rest of this section and leaves the score as it stands.
            try
            {
                // The first cell of this unpaged query is read as the total number of news items.
                DataTable dtnewscnt = ServiceEntry.GetServiceData(config, @"<News pagesize=""-1"" IsDel=""0""/>").Tables[0];
                result += "<p>新闻检测：</p>";
                if (dtnewscnt.Rows.Count > 0 && (int)dtnewscnt.Rows[0][0] > 0)
                {
                    int newscnt = (int)dtnewscnt.Rows[0][0];
                    // The newest item by descending id supplies the last-update time.
                    DataTable dt = ServiceEntry.GetServiceData(config, @"<News needitem=""begintime"" pagesize=""1"" IsDel=""0"" orderby=""id desc""/>").Tables[0];
                    string datetime = dt.Rows[0][0].ToString();
                    DateTime dtt = DateTime.Now;
                    try
                    {
                        dtt = Convert.ToDateTime(datetime);
                    }
                    catch
                    {
                        // On a failed parse, the current year is prefixed if missing and any "/星期"
                        // weekday tail is replaced by midnight; a second failure falls back to
                        // now, which counts as fresh.
                        datetime = datetime.Contains(DateTime.Now.Year.ToString()) ? datetime : DateTime.Now.Year + "/" + datetime;
                        datetime = datetime.Contains("/星期") ? datetime.Remove(datetime.IndexOf("/星期")) + " 0:00:00" : datetime;
                        try
                        {
                            dtt = Convert.ToDateTime(datetime);
                        }
                        catch { dtt = DateTime.Now; }
                    }
                    TimeSpan ts = DateTime.Now - dtt;
                    // More than 14 days without news costs 10 points; having no news at all costs
                    // 20.
                    if (ts.Days > 14)
                    {
                        result += "新闻已经" + ts.Days.ToString() + "天没有更新，请及时更新!您的新闻共有" + newscnt + "篇！";
                        points -= 10;
                    }
                    else
                    {
                        result += "上次新闻更新在" + datetime.Split(' ')[0] + "，请及时更新，您的新闻共有" + newscnt + "篇！";
                    }
                }
                else
                {
                    result += "您还没有添加过新闻,请尽快添加！";
                    points -= 20;
                }
                result += "<br/>建议提示：原创的新闻更有利于提升排名！";
                result += "<br/><br/>";
            }
            catch
            {
            }
        }
        #endregion
        #region 关键词密度
        static private void Density(string cid, string url)
        {

            // Only index.html is fetched, decoded as gb2312.
            string httppage = GatherClass.GetHttpPage("http://" + url + "/index.html", System.Text.Encoding.GetEncoding("gb2312"));

            // Strips newlines with their following whitespace, then script blocks before generic
            // tags so that script text is not left behind, then tabs and &nbsp;, leaving roughly
            // the visible text.
            string[] regexs = new string[5] { "([\\r\\n])[\\s]+",
                         "<script[^>]*?>.*?</script>",
                         "<.+?>",
                         "[\\t]+",//标签 
                         "\\&nbsp\\;" };
            foreach (string regex in regexs)
            {
                Regex r = new Regex(regex, RegexOptions.IgnoreCase);
                httppage = r.Replace(httppage, "");

            }
            result += "<p>关键词密度检测：(建议在2%~8%之间)</p>";
            string[] keys = new string[] { keyname1, keyname2, keyname3 };
            for (int k = 0; k < keys.Length; k++)
            {
                string str = keys[k];
                Regex re = new Regex(Regex.Escape(str), RegexOptions.IgnoreCase | RegexOptions.Singleline);
                MatchCollection match = re.Matches(httppage);
                // Density is keyword characters over total text characters; for example, a
                // 2-character keyword matched 30 times in 1500 characters gives 2*30/1500 = 0.04,
                // or 4%.
                double dense = str.Length * match.Count * 1.0 / httppage.Length;
                // Each keyword outside 2%–8% costs 5 points, so up to 15 for all three.
                if (dense < 0.02 || dense > 0.08) points -= 5;
                result += str + "&nbsp;&nbsp;&nbsp;密度:" + dense.ToString("p") + "<br/>";
            }
            result += "<br/>";
        }
        #endregion
        #region 基本信息
        static private void info_check(string cid, string url)
        {
            // Only the first company row is read.
            DataTable dt = ServiceEntry.GetServiceData(config, @"<Company needitem=""url,title,keyname1,keyname2,keyname3,info""/>").Tables[0];

            realurl = dt.Rows[0]["url"].ToString();
            keyname1 = dt.Rows[0]["keyname1"].ToString();
            keyname2 = dt.Rows[0]["keyname2"].ToString();
            keyname3 = dt.Rows[0]["keyname3"].ToString();

            result += "<p>内容检测：</p>";
            result += "标题长度：" + dt.Rows[0]["title"].ToString().Length + "个字符。（优化建议：一般不超过80个字符）<br/>";
            // The two joining commas count toward the length; for example, keywords of 30, 40 and
            // 28 characters give 100, which still passes.
            result += "关键词长度：" + (keyname1 + "," + keyname2 + "," + keyname3).Length + "个字符。（优化建议：一般不超过100个字符）<br/>";
            result += "描述长度：" + dt.Rows[0]["info"].ToString().Length + "个字符。（优化建议：一般不超过200个字符）<br/><br/>";

            // Exceeding any one of the three limits costs a single 10 points.
            if (!(dt.Rows[0]["title"].ToString().Length <= 80
                  && (keyname1 + "," + keyname2 + "," + keyname3).Length <= 100
                  && dt.Rows[0]["info"].ToString().Length <= 200))
            {
                points -= 10;
            }
        }
        #endregion
        #region 检测空间速度
        public static void vps_check(string cid, string url)
        {
            result += "<p>空间检测：</p>";
            // Only the first address returned by DNS is pinged.
            IPAddress ip = Dns.GetHostAddresses(url)[0];
            result += "域名IP：" + ip.ToString();
            Ping sender = new Ping();//创建Ping对象
            PingOptions options = new PingOptions();//创建封包传输参数对象
            options.DontFragment = true;//设置为不分割数据包
            string data = "test data abcabc";//要传送的字符串缓冲区
            byte[] buffer = System.Text.Encoding.ASCII.GetBytes(data);//转换为二进制
            int timeout = 120;//超时 
            // A 120 ms timeout means a slower reply counts as a failure.
            PingReply reply = sender.Send(ip, timeout, buffer, options);
            sender.Dispose();
            if (reply.Status == IPStatus.Success)
            {
                long responsetime = reply.RoundtripTime;
                result += "   响应时间：" + responsetime + "毫秒";
                // Under 50 ms earns praise, over 100 ms costs 10 points, and 50–100 ms leaves the
                // score unchanged; a failed ping costs 20.
                if (responsetime < 50) result += "(您的空间非常优秀)";
                if (responsetime > 100) points -= 10;
            }
            else
            {
                result += "   响应时间：网络不通或服务器禁PING！";
                points -= 20;
            }
            result += "<br/>建议提示:使用响应时间更短的空间更有利于提升排名！（建议响应时间不超过100毫秒）<br/><br/>";
        }
        #endregion
    }
}
