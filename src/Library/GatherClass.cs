using System;
using System.Collections;
using System.Net;
using System.Text;
using System.Text.RegularExpressions;

namespace Company.cube.Library
{
    /// <summary>
    /// 网页采集：取网页、按首尾标记截取内容、估算流量。取不到内容时返回以$开头的文字。
    /// </summary>
    public static class GatherClass
    {
        #region 网页
        /// <summary>
        /// 远程文件是否存在
        /// </summary>
        public static bool RemoteFileExists(string url)
        {
            try
            {
                HttpWebRequest request = (HttpWebRequest)WebRequest.Create(url);
                request.Method = "HEAD";
                using (HttpWebResponse response = (HttpWebResponse)request.GetResponse())
                {
                    return response.StatusCode == HttpStatusCode.OK;
                }
            }
            catch
            {
                return false;
            }
        }

        /// <summary>
        /// 取网页内容，失败时返回“$”加错误信息
        /// </summary>
        public static string GetHttpPage(string url, Encoding encoding)
        {
            try
            {
                using (WebClient wc = new WebClient())
                {
                    return encoding.GetString(wc.DownloadData(url));
                }
            }
            catch (Exception ex)
            {
                return "$" + ex.Message;
            }
        }
        #endregion

        #region 截取
        /// <summary>
        /// 取所有位于start和end之间的内容
        /// </summary>
        public static ArrayList GetArray(string html, string start, string end, bool keepStart, bool keepEnd)
        {
            ArrayList list = new ArrayList();
            int index = html.IndexOf(start);
            while (index >= 0)
            {
                int begin = index + start.Length;
                int stop = html.IndexOf(end, begin);
                if (stop < 0) break;
                list.Add((keepStart ? start : "") + html.Substring(begin, stop - begin) + (keepEnd ? end : ""));
                index = html.IndexOf(start, stop + end.Length);
            }
            return list;
        }

        /// <summary>
        /// 取第一个位于start和end之间的内容，没有时返回“$”开头的文字
        /// </summary>
        public static string GetBody(string html, string start, string end, bool keepStart, bool keepEnd)
        {
            ArrayList list = GetArray(html, start, end, keepStart, keepEnd);
            return list.Count > 0 ? (string)list[0] : "$没有找到内容";
        }
        #endregion

        #region 流量
        /// <summary>
        /// 按排名估算每日访问量：第一页第n名为(11-n)*10，其余为0
        /// </summary>
        public static string GetProspectIP(string key, string rank)
        {
            Match match = Regex.Match(rank, @"\d+");
            int n;
            if (!match.Success || !int.TryParse(match.Value, out n) || n < 1 || n > 10) return "0";
            return ((11 - n) * 10).ToString();
        }
        #endregion
    }
}
