/*
 * Builds a per-site keyword list in the background, keeps it in memory and saves it as an XML
 * cache under the project folder. StartGetKeys stores the site configuration and starts a thread
 * that runs GetKeys. GetKeys loads the cached table first and rebuilds it only when there is no
 * usable cache or the cache file is more than three days old. A rebuild gathers words from service
 * calls, text files on the site and search results, and tags each word with a numeric keytype. The
 * shared static fields let other code read the result, and KeyWordState is false while a rebuild
 * is running. The duplicate-removal helpers and the daily error log support this flow.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Data;
using System.IO;
using System.Net;
using System.Windows.Forms;
using Company.cube.Library;
using Company.cube.Enginee;
using System.Threading;
using System.Web;
using Company.cube.Forms;

namespace Company.cube
{
    /// <summary>
    /// All members are static, so there is one keyword table per process, and it belongs to
    /// whichever configuration was passed to StartGetKeys last.
    /// </summary>
    public class KeywordClass
    {
        /// <summary>
        /// Current keyword table with string columns keyname and keytype; it is null while the
        /// cache is being read and is filled in place during a rebuild.
        /// </summary>
        public static DataTable KeyWordTable = null;
        /// <summary>
        /// False only while a rebuild is running; the finally block in GetKeys sets it back to
        /// true, so readers should wait for true before they trust KeyWordTable.
        /// </summary>
        public static bool KeyWordState = true;//默认读完关键词
        /// <summary>
        /// Configuration saved by StartGetKeys and read by GetKeys on the worker thread; it
        /// supplies the CID used for the cache folder and the site URL.
        /// </summary>
        private static UserConfig _config = null;
        /// <summary>
        /// Set only after a rebuilt table has been written to disk, so it keeps the last saved
        /// table, not a table that is still being filled.
        /// </summary>
        public static DataTable _KeyWordTable = null;
        /// <summary>
        /// Created on first use in the search-result step and then reused by later rebuilds.
        /// </summary>
        private static baidu m_baidu = null;

        /// <summary>
        /// Returns at once; the keyword work runs on a new thread. Calling it again before the
        /// first run ends starts a second thread that writes to the same static fields.
        /// </summary>
        public static void StartGetKeys(UserConfig config)
        {
            // Must be set before the thread starts, because GetKeys reads _config and nothing is
            // passed to it directly.
            _config = config;
            new Thread(new ThreadStart(() =>
            {
                GetKeys();
            })).Start();
        }
        /// <summary>
        /// 添加自动关键字
        /// </summary>
        private static void GetKeys()
        {
            #region 关键词

            // Cache location is ProjectPath/CID/key; the same path is overwritten at the end of a
            // rebuild.
            string keypath = Rankingfrm.ProjectPath + "/" + _config.CID + "/key";
            // FileInfo is created even when the file is missing; in that case its LastWriteTime is
            // a fixed date far in the past, so the age test below also asks for a rebuild.
            FileInfo fi = new FileInfo(keypath);
            //还原为null
            KeyWordTable = null;
            if (File.Exists(keypath))
            {
                // A file that cannot be read or parsed leaves KeyWordTable null, and that forces a
                // full rebuild instead of an error.
                try
                {
                    using (FileStream readerStream = new FileStream(keypath, FileMode.Open))
                    {
                        // The table is read into a local first and assigned only after ReadXml
                        // succeeds, so a half-read table is never published.
                        DataTable cached = new DataTable();
                        cached.ReadXml(readerStream);
                        KeyWordTable = cached;
                    }
                }
                catch
                { }
            }
            // Rebuild rule: no cached table, or a cache written more than 3 days ago. For example,
            // a file 3.5 days old is rebuilt and a 2-day-old file is used as it stands. A fresh
            // cache never touches KeyWordState.
            if (KeyWordTable == null || (DateTime.Now - fi.LastWriteTime).TotalDays > 3)
            {
                #region
                // Marks the table as in progress before it is changed; the matching reset is in
                // the finally block.
                KeyWordState = false;
                try
                {
                    if (KeyWordTable == null)
                    {
                        // A new table gets only the two string columns; rows are added later as {
                        // keyname, keytype } in this order.
                        KeyWordTable = new DataTable();
                        KeyWordTable.Columns.Add(new DataColumn("keyname", typeof(string)));
                        KeyWordTable.Columns.Add(new DataColumn("keytype", typeof(string)));
                    }
                    else
                    {
                        // Keeps only keytype 9 (feature words) and 10 (trade words) from the cache
                        // and drops every other row, so the other sources are fetched again. The
                        // index grows only when a row is kept, because RemoveAt moves the next row
                        // into slot i.
                        for (int i = 0; i < KeyWordTable.Rows.Count; )
                        {
                            if (KeyWordTable.Rows[i]["keytype"].ToString().Equals("9") || KeyWordTable.Rows[i]["keytype"].ToString().Equals("10")) i++;
                            else KeyWordTable.Rows.RemoveAt(i);
                        }
                    }
                    string curUrl = _config.URL.StartsWith("www.") ? _config.URL.Substring(4) : _config.URL;
                    curUrl = curUrl.ToLower();
                    // 获取该网站关键词、商品类型、商品
                    DataSet ds = ServiceEntry.GetServiceData(_config, "<common><Keyinfo needitem=\"keyname,1 as keytype\" IsDel=\"0\"/><ProductType needitem=\"distinct TypeName as keyname\" IsDel=\"0\" /><Products needitem=\"distinct ProductName as keyname\" IsDel=\"0\"/></common>");
                    // One request returns up to three tables in order: keywords, product type
                    // names and product names, tagged 1, 2 and 3 below.
                    if (ds != null)
                    {
                        if (ds.Tables.Count > 0 && ds.Tables[0] != null)
                        {
                            // Removes repeated keynames inside the first table before they are
                            // added; the other two tables are already requested with distinct.
                            DataTable dt = DeleteSameRow(ds.Tables[0], "keyname");
                            foreach (DataRow dr in dt.Rows)
                            {
                                // A straight quote is replaced with a full-width one both in the
                                // Select filter and in the stored value, so the quoted filter
                                // stays valid and later lookups match the stored text.
                                if (KeyWordTable.Select("keyname='" + dr[0].ToString().Replace("'", "’") + "'").Length == 0) KeyWordTable.Rows.Add(new object[] { dr[0].ToString().Replace("'", "’"), 1 });
                            }
                        }
                        if (ds.Tables.Count > 1 && ds.Tables[1] != null)
                        {
                            foreach (DataRow dr in ds.Tables[1].Rows)
                            {
                                if (KeyWordTable.Select("keyname='" + dr[0].ToString().Replace("'", "’") + "'").Length == 0) KeyWordTable.Rows.Add(new object[] { dr[0].ToString().Replace("'", "’"), 2 });
                            }
                        }
                        if (ds.Tables.Count > 2 && ds.Tables[2] != null)
                        {
                            foreach (DataRow dr in ds.Tables[2].Rows)
                            {
                                if (KeyWordTable.Select("keyname='" + dr[0].ToString().Replace("'", "’") + "'").Length == 0) KeyWordTable.Rows.Add(new object[] { dr[0].ToString().Replace("'", "’"), 3 });
                            }
                        }
                    }
                    // Whether supply/seo.txt exists on the site decides every step up to the
                    // feature-word region; when it is missing, none of those steps run.
                    bool IsNew = GatherClass.RemoteFileExists("http://" + _config.URL + "/supply/seo.txt");
                    if (IsNew)//表示新系统
                    {
                        // News keywords arrive as delimited text in keyname; each piece becomes
                        // its own keytype 4 row.
                        DataSet newds = ServiceEntry.GetNewsKey(_config);
                        if (newds != null && newds.Tables.Count > 0)
                        {
                            DataTable newsKeyDt = newds.Tables[0];
                            foreach (DataRow dr in newsKeyDt.Rows)
                            {
                                if (dr["keyname"].ToString().Trim() != "")
                                {
                                    // Splits on ASCII comma, space and full-width comma, and drops
                                    // empty pieces, e.g. "a,b，c d" gives a, b, c, d.
                                    foreach (string str in dr["keyname"].ToString().Split(new char[] { ',', ' ', '，' }, StringSplitOptions.RemoveEmptyEntries))
                                    {
                                        if (string.IsNullOrEmpty(str)) continue;
                                        if (KeyWordTable.Select("keyname='" + str.Replace("'", "’") + "'").Length == 0)
                                        {
                                            DataRow dr1 = KeyWordTable.NewRow();
                                            dr1[0] = str.Replace("'", "’"); dr1[1] = 4;
                                            KeyWordTable.Rows.Add(dr1);
                                            KeyWordTable.AcceptChanges();
                                        }
                                    }
                                }
                            }
                        }
                        // Both c1.txt and c2.txt must download; an exception on either one skips
                        // the whole long-tail block that follows.
                        bool readtxtsuccess = true;
                        string changweicity = string.Empty;//保存市级长尾
                        string changweidistrict = string.Empty;//保存区级长尾
                        try
                        {
                            using (WebClient wc = new WebClient())
                            {
                                // Full-width commas and periods become commas so a single
                                // Split(',') handles the list; two fixed words are also removed
                                // from the city list only.
                                changweicity = wc.DownloadString("http://" + _config.URL + "/product/c1.txt").Replace("，", ",").Replace(".", ",").Replace("热销", "").Replace("远销", "");
                                changweidistrict = wc.DownloadString("http://" + _config.URL + "/product/c2.txt").Replace("，", ",").Replace(".", ",");
                            }
                        }
                        catch
                        {
                            readtxtsuccess = false;
                        }
                        if (readtxtsuccess)
                        {
                            // Fetches type rows (id, typename, parentid, contents) and product
                            // rows (id, ProductName, Contents) to combine with place words.
                            DataSet dschangwei = ServiceEntry.GetServiceData(_config, "<common><ProductType needitem=\"id,typename,parentid,contents\" IsDel=\"0\" /><Products needitem=\"id,ProductName,Contents\" IsDel=\"0\"/></common>");
                            if (dschangwei != null)
                            {
                                DataTable changweiType = null;
                                if (dschangwei.Tables.Count > 0 && dschangwei.Tables[0] != null)
                                    changweiType = dschangwei.Tables[0];
                                DataTable changweiPro = null;
                                if (dschangwei.Tables.Count > 1 && dschangwei.Tables[1] != null)
                                    changweiPro = dschangwei.Tables[1];
                                DataTable producttypeltdt = new DataTable();
                                DataTable productltdt = new DataTable();
                                // Extra tables that hold per-type and per-product long-tail words
                                // (LtWords) and a word-order flag (IsFront).
                                if (IsNew)
                                {
                                    DataSet newtype = ServiceEntry.GetProTypeData(_config);
                                    if (newtype != null)
                                    {
                                        // Only the first table of each returned set is used; when
                                        // a call returns null, the empty table created above stays
                                        // in place.
                                        producttypeltdt = newtype.Tables[0];
                                    }
                                    DataSet newpro = ServiceEntry.GetProData(_config);
                                    if (newpro != null)
                                    {
                                        productltdt = newpro.Tables[0];
                                    }
                                }
                                if (changweiType != null)
                                {
                                    foreach (DataRow dr in changweiType.Rows)
                                    {
                                        // Builds type names combined with places: from the city
                                        // list, from the type's LtWords, or from the district
                                        // list, depending on the branch.
                                        if (!IsNew)
                                        {
                                            // Any text that contains "html" in any case is
                                            // ignored, so an HTML page returned in place of a
                                            // plain list adds no words.
                                            if (!string.IsNullOrEmpty(changweicity) && !changweicity.ToLower().Contains("html"))
                                            {
                                                foreach (string city in changweicity.Split(','))//保存商品类型城市长尾
                                                {
                                                    if (!string.IsNullOrEmpty(city.Trim()))
                                                    {
                                                        // City goes before the type name here, e.g. city "X"
                                                        // and type "valve" give "Xvalve", stored as keytype
                                                        // 8.
                                                        string keyname = city + dr["typename"];
                                                        if (KeyWordTable.Select("keyname='" + keyname.Replace("'", "’") + "'").Length == 0) KeyWordTable.Rows.Add(new object[] { city + dr["typename"].ToString().Replace("'", "’"), 8 });
                                                    }
                                                }
                                            }
                                        }
                                        else if (IsNew && producttypeltdt.Rows.Count > 0)
                                        {
                                            // Matches this type's id against TID; only the first
                                            // matching row is used.
                                            DataRow[] drs = producttypeltdt.Select(" TID='" + dr["id"].ToString() + "' ");
                                            if (drs.Length > 0)
                                            {
                                                string ltwords = drs[0]["LtWords"].ToString();
                                                if (ltwords.Trim() != string.Empty)
                                                {
                                                    foreach (string district in ltwords.Split(','))//保存商品类型区域长尾
                                                    {
                                                        if (!string.IsNullOrEmpty(district.Trim()))
                                                        {
                                                            // IsFront "0" puts the place word after the name and
                                                            // any other value puts it before. With type "valve"
                                                            // and LtWords "A,B", flag "0" gives "valveA" and
                                                            // "valveB", and any other flag gives "Avalve" and
                                                            // "Bvalve".
                                                            if (drs[0]["IsFront"].ToString() == "0")
                                                            {
                                                                string keyname = dr["typename"] + district;
                                                                if (KeyWordTable.Select("keyname='" + keyname.Replace("'", "’") + "'").Length == 0) KeyWordTable.Rows.Add(new object[] { dr["typename"].ToString().Replace("'", "’") + district, 8 });
                                                            }
                                                            else
                                                            {
                                                                string keyname = district + dr["typename"];
                                                                if (KeyWordTable.Select("keyname='" + keyname.Replace("'", "’") + "'").Length == 0) KeyWordTable.Rows.Add(new object[] { district + dr["typename"].ToString().Replace("'", "’"), 8 });
                                                            }
                                                        }
                                                    }
                                                }
                                            }
                                        }
                                        else
                                        {
                                            // The district list puts the place word after the type
                                            // name.
                                            if (!string.IsNullOrEmpty(changweidistrict) && !changweidistrict.ToLower().Contains("html"))
                                            {
                                                foreach (string city in changweidistrict.Split(','))//保存商品类型城市长尾
                                                {
                                                    if (!string.IsNullOrEmpty(city.Trim()))
                                                    {
                                                        string keyname = dr["typename"] + city;
                                                        if (KeyWordTable.Select("keyname='" + keyname.Replace("'", "’") + "'").Length == 0) KeyWordTable.Rows.Add(new object[] { dr["typename"].ToString().Replace("'", "’") + city, 8 });
                                                    }
                                                }
                                            }
                                        }
                                    }
                                }
                                if (changweiPro != null)
                                {
                                    foreach (DataRow dr in changweiPro.Rows)
                                    {
                                        // Same three-way choice as for types above, applied to
                                        // product names, with the LtWords row matched by PID.
                                        if (!IsNew)
                                        {
                                            if (!string.IsNullOrEmpty(changweicity) && !changweicity.ToLower().Contains("html"))
                                            {
                                                foreach (string city in changweicity.Split(','))//保存商品市级长尾
                                                {
                                                    if (!string.IsNullOrEmpty(city.Trim()))
                                                    {
                                                        string keyname = city + dr["ProductName"];
                                                        if (KeyWordTable.Select("keyname='" + keyname.Replace("'", "’") + "'").Length == 0) KeyWordTable.Rows.Add(new object[] { city + dr["ProductName"].ToString().Replace("'", "’"), 8 });
                                                    }
                                                }
                                            }
                                        }
                                        else if (IsNew && productltdt.Rows.Count > 0)
                                        {
                                            // Product long-tail rows are matched by PID to the
                                            // product id.
                                            DataRow[] drss = productltdt.Select(" PID='" + dr["id"].ToString() + "' ");
                                            if (drss.Length > 0)
                                            {
                                                string ltwords = drss[0]["LtWords"].ToString();
                                                if (ltwords.Trim() != string.Empty)
                                                {
                                                    foreach (string district in ltwords.Split(','))//保存商品类型区域长尾
                                                    {
                                                        if (!string.IsNullOrEmpty(district.Trim()))
                                                        {
                                                            if (drss[0]["IsFront"].ToString() == "0")
                                                            {
                                                                string keyname = dr["ProductName"] + district;
                                                                if (KeyWordTable.Select("keyname='" + keyname.Replace("'", "’") + "'").Length == 0) KeyWordTable.Rows.Add(new object[] { dr["ProductName"].ToString().Replace("'", "’") + district, 8 });
                                                            }
                                                            else
                                                            {
                                                                string keyname = district + dr["ProductName"];
                                                                if (KeyWordTable.Select("keyname='" + keyname.Replace("'", "’") + "'").Length == 0) KeyWordTable.Rows.Add(new object[] { district + dr["ProductName"].ToString().Replace("'", "’"), 8 });
                                                            }
                                                        }
                                                    }
                                                }
                                            }
                                        }
                                        else
                                        {
                                            if (!string.IsNullOrEmpty(changweidistrict) && !changweidistrict.ToLower().Contains("html"))
                                            {
                                                foreach (string city in changweidistrict.Split(','))//保存商品市级长尾
                                                {
                                                    if (!string.IsNullOrEmpty(city.Trim()))
                                                    {
                                                        string keyname = dr["ProductName"] + city;
                                                        if (KeyWordTable.Select("keyname='" + keyname.Replace("'", "’") + "'").Length == 0) KeyWordTable.Rows.Add(new object[] { dr["ProductName"].ToString().Replace("'", "’") + city, 8 });
                                                    }
                                                }
                                            }
                                        }
                                    }
                                }
                            }
                        }
                        // GetHttpPage reads city.txt with the system default encoding; "|" is
                        // turned into a comma here too, so every separator becomes a comma before
                        // the lines are split.
                        string longtailtext = GatherClass.GetHttpPage("http://" + _config.URL + "/product/city.txt", Encoding.Default).Replace("，", ",").Replace(".", ",").Replace("|", ",");//保存文件长尾
                        string customarea = GatherClass.GetHttpPage("http://" + _config.URL + "/pages/customarea/customarea.txt", Encoding.Default).Replace("，", ",").Replace(".", ",").Replace("|", ",");//保存文件长尾
                        // A customarea reply that contains "html" is cleared to empty, so it adds
                        // no lines below.
                        if (customarea.ToLower().Contains("html"))
                        {
                            customarea = string.Empty;
                        }
                        // The block runs unless both texts start with "$"; when only one starts
                        // with "$", it is still parsed line by line.
                        if (!longtailtext.StartsWith("$") || !customarea.StartsWith("$"))
                        {
                            string[] lts = longtailtext.Split(new string[] { "\r\n", "\n" }, StringSplitOptions.RemoveEmptyEntries);
                            List<string> cityqu = new List<string>();
                            if (lts.Length > 0)
                            {
                                foreach (string item in lts)
                                {
                                    // Takes the second field of each line, e.g. "A|abc" (now
                                    // "A,abc") gives "abc". Lines with only one field are skipped.
                                    string[] parts = item.Split(new string[] { "|", ",", "，" }, StringSplitOptions.RemoveEmptyEntries);
                                    if (parts.Length > 1)
                                    {
                                        cityqu.Add(parts[1].ToLower());
                                    }
                                }
                            }
                            string[] customareastr = customarea.Split(new string[] { "\r\n", "\n" }, StringSplitOptions.RemoveEmptyEntries);//保存文件区级长尾
                            if (customareastr.Length > 0)
                            {
                                foreach (string item in customareastr)
                                {
                                    string[] parts = item.Split(new string[] { "|", ",", "，" }, StringSplitOptions.RemoveEmptyEntries);
                                    if (parts.Length > 1)
                                    {
                                        cityqu.Add(parts[1].ToLower());
                                    }
                                }
                            }
                            if (cityqu.Count > 0)
                            {
                                foreach (string city in cityqu)
                                {
                                    // Each place value builds a site-restricted query, e.g.
                                    // "site:(shop.cn) inurl:(abc_)", which is then GB2312
                                    // URL-encoded into the request address.
                                    string cityv = "site:(" + curUrl + ") inurl:(" + city + "_)";
                                    string url = "http://www.baidu.com/s?wd=" + HttpUtility.UrlEncode(cityv, Encoding.GetEncoding("gb2312")) + "&rn=20" + "&usm=2";
                                    if (m_baidu == null) m_baidu = new baidu();
                                    // Every string returned for this query that is not blank and
                                    // not already present is stored as keytype 6.
                                    List<string> citykey = m_baidu.GetCityKeywords(url);
                                    if (citykey.Count > 0)
                                    {
                                        foreach (string curcity in citykey)//保存百度搜索长尾
                                        {
                                            if (curcity.Trim() != "" && KeyWordTable.Select("keyname='" + curcity.Replace("'", "’") + "'").Length == 0) KeyWordTable.Rows.Add(new object[] { curcity.Replace("'", "’"), 6 });
                                        }
                                    }
                                }
                            }
                        }
                    }
                    #region 特征词和商贸通词

                    // Feature words are read from the FeatureWords column and stored as keytype 9,
                    // the type kept across rebuilds by the filter near the top.
                    DataSet fwds = ServiceEntry.GetFeatureWord(_config);
                    DataRow newRow = null;
                    // Trade words are fetched only inside this block, so they are requested only
                    // when at least one feature word came back.
                    if (fwds != null && fwds.Tables.Count > 0 && fwds.Tables[0].Rows.Count > 0 && KeyWordTable != null)
                    {
                        for (int i = 0; i < fwds.Tables[0].Rows.Count; i++)
                        {
                            if (KeyWordTable.Select("keyname='" + fwds.Tables[0].Rows[i]["FeatureWords"].ToString().Replace("'", "’") + "'").Length == 0)
                            {
                                newRow = KeyWordTable.NewRow();
                                // The stored value here is the raw text, while the duplicate check
                                // above compares against the quote-replaced text.
                                newRow["keyname"] = fwds.Tables[0].Rows[i]["FeatureWords"].ToString();
                                newRow["keytype"] = 9; KeyWordTable.Rows.Add(newRow);
                            }
                        }

                        // Trade words are looked up by CID alone, through a chain of named tables
                        // linked by ID columns.
                        DataSet tsds = ServiceEntry.GetTradeWord(_config.CID);
                        if (tsds != null && tsds.Tables.Count > 0)
                        {
                            if (tsds.Tables["TS_BusinessStock"] != null && tsds.Tables["TS_BusinessStock"].Rows.Count > 0)
                            {
                                foreach (DataRow drs in tsds.Tables["TS_BusinessStock"].Rows)
                                {
                                    if (tsds.Tables["TS_BusinessTitleStock"] != null && tsds.Tables["TS_BusinessTitleStock"].Rows.Count > 0)
                                    {
                                        // Links each stock row to its title rows through
                                        // BusinessTitelStockID.
                                        DataRow[] drstitle = tsds.Tables["TS_BusinessTitleStock"].Select("ID=" + drs["BusinessTitelStockID"].ToString());
                                        foreach (DataRow drst in drstitle)
                                        {
                                            if (tsds.Tables["TS_PhraseDetail"] != null && tsds.Tables["TS_PhraseDetail"].Rows.Count > 0)
                                            {
                                                // Phrase detail rows give LongTailWords, stored as
                                                // keytype 10.
                                                DataRow[] drspd = tsds.Tables["TS_PhraseDetail"].Select("ID=" + drst["PhraseDetailID"].ToString());
                                                foreach (DataRow pd in drspd)
                                                {
                                                    if (KeyWordTable.Select("keyname='" + pd["LongTailWords"].ToString().Replace("'", "’") + "'").Length == 0)
                                                    {
                                                        newRow = KeyWordTable.NewRow();
                                                        newRow["keyname"] = pd["LongTailWords"].ToString();
                                                        newRow["keytype"] = 10; KeyWordTable.Rows.Add(newRow);
                                                    }
                                                }
                                            }

                                            if (tsds.Tables["TS_Phrase"] != null && tsds.Tables["TS_Phrase"].Rows.Count > 0)
                                            {
                                                // Phrase rows are found by PhraseID; each one yields
                                                // area-based words and title-based words.
                                                DataRow[] drsp = tsds.Tables["TS_Phrase"].Select("ID=" + drst["PhraseID"].ToString());
                                                foreach (DataRow p in drsp)
                                                {
                                                    if (tsds.Tables["TS_AreaGroup"] != null && tsds.Tables["TS_AreaGroup"].Rows.Count > 0)
                                                    {
                                                        DataRow[] drsag = tsds.Tables["TS_AreaGroup"].Select("ID=" + drst["AreaID"].ToString());
                                                        foreach (DataRow ag in drsag)
                                                        {
                                                            // Area name goes before the precision word, e.g.
                                                            // area "X" and word "pump" give "Xpump".
                                                            if (KeyWordTable.Select("keyname='" + (ag["AreaName"].ToString() + p["PrecisionWord"].ToString()).Replace("'", "’") + "'").Length == 0)
                                                            {
                                                                newRow = KeyWordTable.NewRow();
                                                                newRow["keyname"] = ag["AreaName"].ToString() + p["PrecisionWord"].ToString();
                                                                newRow["keytype"] = 10; KeyWordTable.Rows.Add(newRow);
                                                            }
                                                        }
                                                    }
                                                    // Every column whose name contains "TitleDescribe"
                                                    // is used as its own source of words.
                                                    foreach (DataColumn dc in tsds.Tables["TS_Phrase"].Columns)
                                                    {
                                                        if (dc.ColumnName.Contains("TitleDescribe"))
                                                        {
                                                            // A title that already contains the precision word
                                                            // is stored as it is; otherwise the word is put in
                                                            // front. With word "pump", "steel pump" stays "steel
                                                            // pump" and "parts" becomes "pumpparts".
                                                            if (p[dc.ColumnName].ToString().Contains(p["PrecisionWord"].ToString()))
                                                            {
                                                                if (KeyWordTable.Select("keyname='" + p[dc.ColumnName].ToString().Replace("'", "’") + "'").Length == 0)
                                                                {
                                                                    newRow = KeyWordTable.NewRow();
                                                                    newRow["keyname"] = p[dc.ColumnName].ToString();
                                                                    newRow["keytype"] = 10; KeyWordTable.Rows.Add(newRow);
                                                                }
                                                            }
                                                            else
                                                                if (KeyWordTable.Select("keyname='" + (p["PrecisionWord"].ToString() + p[dc.ColumnName].ToString()).Replace("'", "’") + "'").Length == 0)
                                                                {
                                                                    newRow = KeyWordTable.NewRow();
                                                                    newRow["keyname"] = p["PrecisionWord"].ToString() + p[dc.ColumnName].ToString();
                                                                    newRow["keytype"] = 10; KeyWordTable.Rows.Add(newRow);
                                                                }
                                                        }
                                                    }
                                                }
                                            }
                                        }
                                    }
                                }
                            }
                        }
                    }
                    #endregion
                    #region 自定义关键词
                    // Optional extra keywords come from a plain file on the site; it is read
                    // whether the site counts as new or not.
                    string extrakeywords = GatherClass.GetHttpPage("http://" + _config.URL + "/extrakeywords.txt", Encoding.Default).Replace("，", ",").Replace(".", ",").Replace("|", ",");//获取自定义长尾关键词文件
                    if (extrakeywords.ToLower().Contains("html"))
                    {
                        extrakeywords = string.Empty;
                    }
                    // A leading "$" turns off the whole file; otherwise lines and commas both
                    // separate words, which are stored as keytype 8.
                    if (!extrakeywords.StartsWith("$"))
                    {
                        string[] extrakeywordsstr = extrakeywords.Split(new string[] { "\r\n", "\n", "," }, StringSplitOptions.RemoveEmptyEntries);
                        if (extrakeywordsstr.Length > 0)
                        {
                            foreach (string item in extrakeywordsstr)
                            {
                                if (item.Trim() != "" && KeyWordTable.Select("keyname='" + item.Replace("'", "’") + "'").Length == 0) KeyWordTable.Rows.Add(new object[] { item.Replace("'", "’"), 8 });
                            }
                        }
                    }
                    #endregion
                    // An empty result is not saved, so an earlier cache file stays on disk and
                    // _KeyWordTable does not change.
                    if (KeyWordTable != null && KeyWordTable.Rows.Count > 0)
                    {
                        // Keeps the first of any rows that are equal in both keyname and keytype;
                        // the same keyname with two different types stays as two rows.
                        KeyWordTable = KeyWordTable.DefaultView.ToTable(true, "keyname", "keytype");
                        KeyWordTable.AcceptChanges();
                        DataView dv1 = KeyWordTable.DefaultView;
                        // The column is a string, so the sort is by text:
                        // "1","10","2","3","4","6","8","9", with 10 placed between 1 and 2. The
                        // column name is matched without regard to case.
                        dv1.Sort = "KeyType Asc";
                        KeyWordTable = dv1.ToTable();
                        // Creates the CID folder the first time; FileStream with FileMode.Create
                        // cannot create missing folders.
                        if (!Directory.Exists(Rankingfrm.ProjectPath + "/" + _config.CID)) Directory.CreateDirectory(Rankingfrm.ProjectPath + "/" + _config.CID);
                        MemoryStream mStream = new MemoryStream();
                        // WriteXml refuses a DataTable without a name, and the table from ToTable
                        // may have none.
                        KeyWordTable.TableName = "KeyWord";
                        // The schema is written with the data so ReadXml at the top restores the
                        // string column types.
                        KeyWordTable.WriteXml(mStream, XmlWriteMode.WriteSchema);
                        byte[] byData = mStream.ToArray();
                        // FileMode.Create replaces the previous cache completely, and the new
                        // write time restarts the three-day age count.
                        FileStream fStream = new FileStream(keypath, FileMode.Create);
                        BinaryWriter bWriter = new BinaryWriter(fStream);
                        bWriter.Write(byData);
                        bWriter.Close();
                        fStream.Close();
                        mStream.Close();
                        _KeyWordTable = KeyWordTable;
                    }
                }
                catch (Exception ex)
                {
                    // Any failure in the rebuild is logged and leaves KeyWordTable as far as it
                    // got; nothing is saved in that case.
                    WriteLogs4Bug(ex.ToString());
                }
                finally
                {
                    // Runs after both success and failure, so KeyWordState cannot stay false after
                    // a rebuild.
                    KeyWordState = true;
                }
                #endregion
            }
            #endregion
        }
        /// <summary>
        /// Builds a relative path from the contents field of a type row. A top-level row (parentid
        /// 0) with contents "pumps" gives "/supply/pumps/", and a child row gives "/supply/{parent
        /// contents}/{own contents}/".
        /// </summary>
        private static string generateurl(DataRow dr, DataTable changwei_type)
        {
            string url = "/supply/";
            DataRow dr2;
            // parentid must parse as an int; int.Parse throws on empty or non-numeric text.
            if (int.Parse(dr["parentid"].ToString()).Equals(0))
            {
                url += dr["contents"] + "/";
            }
            else
            {
                // The parent is found by id in the same type table; with no matching row, indexing
                // [0] throws.
                dr2 = changwei_type.Select("id =" + dr["parentid"])[0];
                url += dr2["contents"] + "/" + dr["contents"] + "/";
            }
            return url;
        }
        /// <summary>
        /// 去掉同一属性值
        /// </summary>
        /// <param name="dt"></param>
        /// <param name="Field"></param>
        /// <returns></returns>
        private static DataTable DeleteSameRow(DataTable dt, string Field)
        {
            // Collects the indexes of later rows whose Field value repeats an earlier row, so the
            // first of each group is kept.
            ArrayList indexList = new ArrayList();
            // The last row needs no outer pass because no row follows it; rows already marked as
            // copies are skipped, so no index is added twice.
            for (int i = 0; i < dt.Rows.Count - 1; i++)
            {
                if (!IsContain(indexList, i))
                {
                    for (int j = i + 1; j < dt.Rows.Count; j++)
                    {
                        if (dt.Rows[i][Field].ToString() == dt.Rows[j][Field].ToString())
                        {
                            indexList.Add(j);
                        }
                    }
                }
            }
            // Removing from the highest index down keeps the lower stored indexes valid. For
            // values A,B,A,A, indexes 2 and 3 are marked, 3 and then 2 are removed, and A,B is
            // left.
            indexList.Sort();
            for (int i = indexList.Count - 1; i >= 0; i--)
            {
                int index = System.Convert.ToInt32(indexList[i]);
                dt.Rows.RemoveAt(index);
            }
            // Changes and returns the table that was passed in; no copy is made.
            return dt;
        }

        /// <summary>
        /// 去掉相同值
        /// </summary>
        /// <param name="a"></param>
        /// <param name="b"></param>
        /// <param name="keya"></param>
        /// <param name="key2"></param>
        /// <returns></returns>
        private static DataTable DeleteSameRows(DataTable a, DataTable b, string keya, string key2)
        {
            // Records the index of each row of a whose keya value equals some key2 value in b, and
            // removes those rows from a in place.
            ArrayList indexList = new ArrayList();
            for (int i = 0; i < a.Rows.Count - 1; i++)
            {
                for (int j = 0; j < b.Rows.Count; j++)
                {
                    if (a.Rows[i][keya].ToString() == b.Rows[j][key2].ToString())
                    {
                        indexList.Add(i);
                    }
                }
            }
            // Indexes are collected in ascending order of i, so going backwards removes later rows
            // first and leaves the earlier indexes valid.
            for (int i = indexList.Count - 1; i >= 0; i--)
            {
                int index = System.Convert.ToInt32(indexList[i]);
                a.Rows.RemoveAt(index);
            }
            return a;
        }

        /// <summary>
        /// Same removal as the overload above, but compares against an array of rows such as the
        /// result of a Select call.
        /// </summary>
        private static DataTable DeleteSameRows(DataTable a, DataRow[] b, string keya, string key2)
        {
            ArrayList indexList = new ArrayList();
            for (int i = 0; i < a.Rows.Count - 1; i++)
            {
                for (int j = 0; j < b.Length; j++)
                {
                    if (a.Rows[i][keya].ToString() == b[j][key2].ToString())
                    {
                        indexList.Add(i);
                    }
                }
            }
            for (int i = indexList.Count - 1; i >= 0; i--)
            {
                int index = System.Convert.ToInt32(indexList[i]);
                a.Rows.RemoveAt(index);
            }
            return a;
        }
        /// <summary>
        /// Linear scan of an untyped list, converting each entry to int before comparing; cost
        /// grows with the list, which makes DeleteSameRow quadratic.
        /// </summary>
        private static bool IsContain(ArrayList indexList, int index)
        {
            for (int i = 0; i < indexList.Count; i++)
            {
                int ai = System.Convert.ToInt32(indexList[i]);
                if (ai == index)
                {
                    return true;
                }
            }
            return false;
        }
        /// <summary>
        /// Appends one line per call to a log file in a logs folder under the program's start
        /// folder; each day gets its own file.
        /// </summary>
        public static void WriteLogs4Bug(string logStr)
        {
            try
            {
                //程序启动路径（开发时为debug目录下。部署后为执行文件目录下）
                string appStartPath = Application.StartupPath + @"/logs/";
                // Creates the logs folder on first use so the FileStream below can open the file.
                if (!System.IO.Directory.Exists(appStartPath))
                {
                    System.IO.Directory.CreateDirectory(appStartPath);
                }
                //今天的日期
                string today = DateTime.Now.ToString("yyyy-MM-dd");
                string logFilePath = appStartPath + today + ".log";
                System.IO.FileStream fileStream = null;
                // Create for a new day's file, Append for later calls on the same day.
                if (!System.IO.File.Exists(logFilePath))
                {
                    fileStream = new System.IO.FileStream(logFilePath, System.IO.FileMode.Create);
                }
                else
                {
                    fileStream = new System.IO.FileStream(logFilePath, System.IO.FileMode.Append);
                }
                System.IO.StreamWriter streamWriter = new System.IO.StreamWriter(fileStream);
                // Each entry ends with a newline, so multi-line exception text from GetKeys stays
                // together and is separated from the next entry.
                streamWriter.Write(logStr + Environment.NewLine);
                streamWriter.Flush();
                streamWriter.Close();
                // Any failure while logging is swallowed, so a log error never reaches the caller,
                // including the catch block in GetKeys.
                fileStream.Close();
            }
            catch
            {
            }
        }
    }
}
