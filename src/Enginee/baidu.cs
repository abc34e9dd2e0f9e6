using System.Collections.Generic;
using System.Text;
using System.Text.RegularExpressions;
using Company.cube.Library;

namespace Company.cube.Enginee
{
    /// <summary>
    /// 百度搜索结果采集
    /// </summary>
    public class baidu
    {
        /// <summary>
        /// 取搜索结果页中各结果的标题（去掉网站名后缀），作为城市长尾词
        /// </summary>
        public List<string> GetCityKeywords(string url)
        {
            List<string> keys = new List<string>();
            string html = GatherClass.GetHttpPage(url, Encoding.UTF8);
            foreach (string h3 in GatherClass.GetArray(html, "<h3 class=\"t\">", "</h3>", false, false))
            {
                string title = Regex.Replace(h3, "<[^>]+>", "");
                int cut = title.IndexOfAny(new char[] { '_', '-' });
                if (cut > 0) title = title.Substring(0, cut);
                title = title.Trim();
                if (title != "" && !keys.Contains(title)) keys.Add(title);
            }
            return keys;
        }
    }
}
