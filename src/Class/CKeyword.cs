/*
 * Builds a table of keywords for one site on a background thread and tags each keyword with a
 * numeric type. StartGetKeys stores the config and URL in static fields and starts a worker. The
 * worker first tries to load a binary-serialized cache file that is no more than seven days old.
 * If that fails, it collects names from service queries, text files on the configured site,
 * search-result scraping and trade-word tables, adds only names not already present, then writes
 * the cache file and uploads the same bytes. Callers read the result through the public static
 * KeyWordTable, and KeyWordState goes false once a rebuild starts and true when it ends, whether
 * it succeeded or failed.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Net;
using System.Threading;
using System.Web;
using System.IO;
using System.Text;
using System.Windows.Forms;
using System.Runtime.Serialization.Formatters.Binary;
using System.Data;
using Company.cube.Library;


namespace Company.cube.Class
{
    /// <summary>
    /// All members are static, so the process holds one shared keyword table and state flag.
    /// </summary>
    class CKeyword
    {
        /// <summary>
        /// 获得关键词和关键词类型 类型:1、2、3、4、6、8、9、10
        /// </summary>
        public static DataTable KeyWordTable = null;
        /// <summary>
        /// Set by StartGetKeys and read by the worker for every service call and every remote file
        /// URL it builds.
        /// </summary>
        private static UserConfig config = null;
        private static ThreadStart fa;
        private static string realurl = string.Empty;
        /// <summary>
        /// Polled readiness flag: false only while the worker is building from scratch; a cache hit
        /// and the finally block both set it to true.
        /// </summary>
        public static bool KeyWordState = true;


        /// <summary>
        /// Created on the first city lookup and reused by later lookups and later runs, because the
        /// field is static.
        /// </summary>
        private static Enginee.baidu m_baidu = null;

        /// <summary>
        /// 开始获取关键词
        /// </summary>
        /// <param name="_config">userconfig</param>
        /// <param name="_realurl">处理后url</param>
        public static void StartGetKeys(UserConfig _config, string _realurl)
        {
            //还原为null
            KeyWordTable = null;
            // Both fields are assigned before the thread starts, so the worker reads these values;
            // a later call replaces them for any build still running.
            config = _config;
            realurl = _realurl;
            // Each call starts its own thread and returns at once; callers learn that the work is
            // done through KeyWordState and KeyWordTable.
            new Thread(new ThreadStart(delegate()
            {
                GetKeys();
            })).Start();
        }

        /// <summary>
        /// 获取关键词
        /// </summary>
        private static void GetKeys()
        {
            //先查看当前是否存在缓存文件
            string filepath = System.Environment.CurrentDirectory + "/" + realurl.Trim() + ".key";
            // When no cache file exists, FileInfo reports a LastWriteTime in 1601, so the age test
            // below is far over seven days and a rebuild follows.
            FileInfo fi = new FileInfo(filepath);
            //如果存在缓存且时间为一周内
            if ((DateTime.Now - fi.LastWriteTime).TotalDays <= 7)
            {
                //从文件读
                try
                {
                    // Reads the whole file and deserializes it into the shared table. Any
                    // exception, such as a corrupt or locked file, is swallowed and control falls
                    // through to a full rebuild.
                    using (FileStream fsr = new FileStream(filepath, FileMode.Open))
                    {
                        byte[] bt = new BinaryReader(fsr).ReadBytes((int)fsr.Length);
                        BinaryFormatter sf = new BinaryFormatter();
                        KeyWordTable = (DataTable)sf.Deserialize(new MemoryStream(bt));
                        KeyWordState = true;
                        return;
                    }
                }
                catch { }
            }

            // This is set only after the cache check fails, so a cache hit never shows the flag as
            // false.
            KeyWordState = false;

            // One try block covers every step, including the cache write and upload. The first
            // exception ends the build, leaves whatever rows were added so far, and goes to the
            // log.
            try
            {
                //准备用来access的url
                string accessUrl = (realurl.StartsWith("www.") ? realurl.Substring(4) : realurl).ToLower();

                // The query supplies the constant 1 as the second column, which gives the table
                // its two columns, keyname and keytype. Every later Rows.Add(object[]) depends on
                // that column order.
                KeyWordTable = ServiceEntry.GetServiceData(config,
                    "<Keyinfo needitem=\"keyname,1 as keytype\" IsDel=\"0\"/>"
                    ).Tables[0];

                // Removes repeated names from the first query, so the table starts with each
                // keyname once.
                KeyWordTable = DeleteSameRow(KeyWordTable, "keyname");

                //getdata
                foreach (DataRow tdr in ServiceEntry.GetServiceData(config,
                                                               "<ProductType needitem=\"distinct TypeName as keyname\" IsDel=\"0\" />"
                                                                    ).Tables[0].Rows)
                {
                    // Doubling single quotes keeps the DataTable filter expression valid. For
                    // example, O'Neil becomes keyname='O''Neil'. A row is added only when no row
                    // already has that exact name.
                    if (KeyWordTable.Select("keyname='" + tdr[0].ToString().Replace("'", "''") + "'").Length ==0)
                    {
                        // Product type names not already present are added with type 2.
                        KeyWordTable.Rows.Add(new object[] { tdr[0], 2 });//2，类别
                    }
                }

                foreach(DataRow pdr in ServiceEntry.GetServiceData(config,
                                                            "<Products needitem=\"distinct ProductName as keyname\" IsDel=\"0\"/>"
                                                            ).Tables[0].Rows)
                {
                    // Product names follow the same duplicate check as the type names above.
                    if (KeyWordTable.Select("keyname='" + pdr[0].ToString().Replace("'", "''") + "'").Length == 0)
                    {
                        // New product names get type 3.
                        KeyWordTable.Rows.Add(new object[] { pdr[0], 3 });//3，产品
                    }
                }

                //文件存在  maybe去后台网站找对应的文件
                bool seotxtexist = GatherClass.RemoteFileExists("http://" + config.URL + "/supply/seo.txt");

                //新闻
                if (seotxtexist)
                {
                    // The rest of this block runs only when seo.txt was found on the site: news
                    // keywords, the combination step, and the search-based city keywords. A null
                    // DataSet from GetNewsKey skips only the news part.
                    DataSet newsKeyDs = ServiceEntry.GetNewsKey(config);
                    if (newsKeyDs != null)
                    {
                        DataTable newsKeyDt = newsKeyDs.Tables[0];
                        foreach (DataRow dr in newsKeyDt.Rows)
                        {
                            if (dr["keyname"].ToString().Trim() != "")
                            {
                                // One news row can hold several keywords. For example, "valve,pipe
                                // fitting" yields valve, pipe and fitting, because the space is
                                // also a separator. Each new one gets type 4.
                                foreach (string keyname in dr["keyname"].ToString().Split(new char[] { ',', ' ', '，' }, StringSplitOptions.RemoveEmptyEntries))
                                {
                                    if (!string.IsNullOrEmpty(keyname))
                                    {
                                        if (KeyWordTable.Select("keyname='" + keyname.Replace("'", "''") + "'").Length == 0)
                                        {
                                            DataRow nws = KeyWordTable.NewRow();
                                            nws[0] = keyname;
                                            nws[1] = 4;
                                            KeyWordTable.Rows.Add(nws);
                                            KeyWordTable.AcceptChanges();
                                        }
                                    }
                                }
                            }
                        }
                    }

                    //拼接
                    bool readtxtsuccess = true;
                    // These hold the raw city and district lists. The empty defaults mean "nothing
                    // to combine" if a download fails.
                    string changweicity = string.Empty;
                    string changweidistrict = string.Empty;
                    try
                    {
                        using (WebClient wc = new WebClient())
                        {
                            // Full-width commas and periods become commas so one Split(',')
                            // handles both lists. Two fixed words are also removed from the city
                            // list.
                            changweicity = wc.DownloadString("http://" + config.URL + "/product/c1.txt").Replace("，", ",").Replace(".", ",").Replace("热销", "").Replace("远销", "");
                            changweidistrict = wc.DownloadString("http://" + config.URL + "/product/c2.txt").Replace("，", ",").Replace(".", ",");
                        }
                    }
                    catch
                    {
                        // If either download throws, the whole type and product combination
                        // section below is skipped, not just the list that failed.
                        readtxtsuccess = false;
                    }


                    //分割成关键词，加入
                    if (readtxtsuccess)
                    {
                        // The full type and product rows are fetched here because the combination
                        // step needs their ids, not just their names.
                        DataTable producttypedt = ServiceEntry.GetServiceData(config,
                                                                                "<ProductType needitem=\"id,typename,parentid,contents\" IsDel=\"0\" />"
                                                                                ).Tables[0];

                        DataTable productdt = ServiceEntry.GetServiceData(config,
                                                                                "<Products needitem=\"id,ProductName,Contents\" IsDel=\"0\"/>"
                                                                                ).Tables[0];

                        // These stay as empty tables when the long-tail queries return null, so
                        // the Rows.Count tests below take the district branch.
                        DataTable producttypeltdt = new DataTable();
                        DataTable productltdt = new DataTable();
                        if (seotxtexist)
                        {
                            // Long-tail phrase rows: type rows are matched by TID and product rows
                            // by PID.
                            DataSet producttypeltds = ServiceEntry.GetProTypeData(config);
                            if (producttypeltds != null)
                            {
                                producttypeltdt = producttypeltds.Tables[0];
                            }
                            DataSet productltds = ServiceEntry.GetProData(config);
                            if (productltds != null)
                            {
                                productltdt = productltds.Tables[0];
                            }
                        }

                        #region 类
                        // For each product type, a matching long-tail row produces phrase
                        // combinations. Otherwise each district from c2.txt is appended to the
                        // type name. All generated names get type 8.
                        foreach (DataRow tdr in producttypedt.Rows)
                        {
                            //过滤文本
                            if (!seotxtexist)
                            {
                                // A list containing "html" anywhere, compared without case, is
                                // treated as an HTML page rather than a word list, and nothing is
                                // generated from it.
                                if (!string.IsNullOrEmpty(changweicity) && !(changweicity.ToLower().Contains("html")))
                                {
                                    foreach (string city in changweicity.Split(','))
                                    {
                                        if (!string.IsNullOrEmpty(city.Trim()))
                                        {
                                            if (KeyWordTable.Select("keyname='" + (city + tdr["typename"]).Replace("'", "''") + "'").Length == 0)
                                            {
                                                KeyWordTable.Rows.Add(new object[] {
                                                    city + tdr["typename"],
                                                    8});
                                            }
                                        }
                                    }
                                }
                            }
                            else if (seotxtexist && producttypeltdt.Rows.Count > 0)  //按短语生成
                            {
                                // Only the first long-tail row whose TID equals this type's id is
                                // used. If there is none, this type gets no combinations at all,
                                // and the district fallback is not used for it.
                                DataRow[] ltrows = producttypeltdt.Select(" TID='" + tdr["id"].ToString() + "' ");
                                if (ltrows.Length > 0)
                                {
                                    string ltwords = ltrows[0]["LtWords"].ToString();
                                    if (ltwords.Trim() != string.Empty)
                                    {
                                        foreach (string district in ltwords.Split(','))
                                        {
                                            if (!string.IsNullOrEmpty(district.Trim()))
                                            {
                                                // IsFront "0" puts each phrase after the name; any
                                                // other value puts it before. For example, type
                                                // "pump" with LtWords "wholesale,factory" gives
                                                // "pumpwholesale" and "pumpfactory", or
                                                // "wholesalepump" and "factorypump". No separator is
                                                // inserted.
                                                if (ltrows[0]["IsFront"].ToString() == "0")
                                                {
                                                    if (KeyWordTable.Select("keyname='" + (tdr["typename"] + district).Replace("'", "''") + "'").Length == 0)
                                                    {
                                                        KeyWordTable.Rows.Add(new object[] {
                                                                                            tdr["typename"] + district,
                                                                                            8 });
                                                    }
                                                }
                                                else
                                                {
                                                    if (KeyWordTable.Select("keyname='" + (district + tdr["typename"]).Replace("'", "''") + "'").Length == 0)
                                                    {
                                                        KeyWordTable.Rows.Add(new object[] {
                                                                                            district + tdr["typename"],
                                                                                            8});
                                                    }
                                                }
                                            }
                                        }
                                    }
                                }
                            }
                            else
                            {
                                // Fallback when no long-tail rows were fetched. For example,
                                // district "north" and type "pump" give "pumpnorth". Blank entries
                                // from doubled commas are skipped.
                                if (!string.IsNullOrEmpty(changweidistrict) && !(changweidistrict.ToLower().Contains("html")))
                                {
                                    foreach (string district in changweidistrict.Split(','))
                                    {

                                        if (!string.IsNullOrEmpty(district.Trim()))
                                        {
                                            if (KeyWordTable.Select("keyname='" + (tdr["typename"] + district).Replace("'", "''") + "'").Length == 0)
                                            {
                                                KeyWordTable.Rows.Add(new object[] {
                                                    tdr["typename"] + district,
                                                    8 });
                                            }
                                        }
                                    }
                                }
                            }
                        }
                        #endregion

                        #region 产品
                        // Products use the same three-way choice as types, with ProductName in
                        // place of typename and long-tail rows matched on PID.
                        foreach (DataRow tdr in productdt.Rows)
                        {
                            if (!seotxtexist)
                            {
                                if (!string.IsNullOrEmpty(changweicity) && !(changweicity.ToLower().Contains("html")))
                                {
                                    foreach (string city in changweicity.Split(','))
                                    {

                                        if (!string.IsNullOrEmpty(city.Trim()))
                                        {
                                            if (KeyWordTable.Select("keyname='" + (city + tdr["ProductName"]).Replace("'", "''") + "'").Length == 0)
                                            {
                                                KeyWordTable.Rows.Add(new object[] {
                                                    city + tdr["ProductName"],
                                                    8 });
                                            }
                                        }
                                    }
                                }
                            }
                            else if (seotxtexist && productltdt.Rows.Count > 0)  //按短语生成
                            {
                                // As for types, only the first matching long-tail row is used, and
                                // a product without one gets no combinations.
                                DataRow[] ltrows = productltdt.Select(" PID='" + tdr["id"].ToString() + "' ");
                                if (ltrows.Length > 0)
                                {
                                    string ltwords = ltrows[0]["LtWords"].ToString();
                                    if (ltwords.Trim() != string.Empty)
                                    {
                                        foreach (string district in ltwords.Split(','))
                                        {

                                            if (!string.IsNullOrEmpty(district.Trim()))
                                            {
                                                if (ltrows[0]["IsFront"].ToString() == "0")
                                                {
                                                    if (KeyWordTable.Select("keyname='" + (tdr["ProductName"] + district).Replace("'", "''") + "'").Length == 0)
                                                    {
                                                        KeyWordTable.Rows.Add(new object[] {
                                                            tdr["ProductName"] + district,
                                                            8 });
                                                    }
                                                }
                                                else
                                                {
                                                    if (KeyWordTable.Select("keyname='" + (district + tdr["ProductName"]).Replace("'", "''") + "'").Length == 0)
                                                    {
                                                        KeyWordTable.Rows.Add(new object[] {
                                                    district + tdr["ProductName"],
                                                    8});
                                                    }
                                                }
                                            }
                                        }
                                    }
                                }
                            }
                            else
                            {
                                if (!string.IsNullOrEmpty(changweidistrict) && !(changweidistrict.ToLower().Contains("html")))
                                {
                                    foreach (string district in changweidistrict.Split(','))
                                    {

                                        if (!string.IsNullOrEmpty(district.Trim()))
                                        {
                                            if (KeyWordTable.Select("keyname='" + (tdr["ProductName"] + district).Replace("'", "''") + "'").Length == 0)
                                            {
                                                KeyWordTable.Rows.Add(new object[] {
                                                    tdr["ProductName"] + district,
                                                    8 });

                                            }
                                        }
                                    }
                                }
                            }
                        }
                        #endregion

                    }

                    #region  城市关键词处理 
                    //城市关键词
                    string longtailtext = GatherClass.GetHttpPage("http://" + config.URL + "/product/city.txt", Encoding.Default).Replace("，", ",").Replace(".", ",").Replace("|", ",");
                    // GetHttpPage fetches both files. The replacements make comma the only
                    // separator, although newlines are kept for the line split below.
                    string customarea = GatherClass.GetHttpPage("http://" + config.URL + "/pages/customarea/customarea.txt", Encoding.Default).Replace("，", ",").Replace(".", ",").Replace("|", ",");


                    // Responses containing one of these two error-page phrases are treated as an
                    // empty file.
                    if (customarea.Contains("您的访问出错了") || customarea.Contains("网页未找到"))
                    {
                        customarea = "";
                    }

                    // The section is skipped only when both files start with "$". An emptied
                    // customarea does not start with "$", so it does not block city.txt.
                    if (!longtailtext.StartsWith("$") || !customarea.StartsWith("$"))
                    {
                        // Each non-empty line of city.txt is one record. Only its second field,
                        // lower-cased, is kept; for example, "1,Beijing" contributes "beijing".
                        // Lines with a single field are ignored.
                        string[] lines = longtailtext.Split(new string[] { "\r\n", "\n" }, StringSplitOptions.RemoveEmptyEntries);
                        List<string> citylist = new List<string>();
                        if (lines.Length > 0)
                        {
                            foreach (string city in lines)
                            {
                                string[] parts = city.Split(new string[] { "|", ",", "，" }, StringSplitOptions.RemoveEmptyEntries);
                                if (parts.Length > 1)
                                {
                                    citylist.Add(parts[1].ToLower());
                                }
                            }
                        }

                        // customarea.txt lines are parsed the same way and added to the same list,
                        // so cities from both files are searched alike.
                        string[] custom = customarea.Split(new string[] { "\r\n", "\n" }, StringSplitOptions.RemoveEmptyEntries);


                        if (custom.Length > 0)
                        {
                            foreach (string area in custom)
                            {
                                string[] parts = area.Split(new string[] { "|", ",", "，" }, StringSplitOptions.RemoveEmptyEntries);
                                if (parts.Length > 1)
                                {
                                    citylist.Add(parts[1].ToLower());
                                }
                            }
                        }

                        if (citylist.Count > 0)
                        {
                            foreach (string city in citylist)
                            {
                                string query = "site:(" + accessUrl + ") inurl:(" + city + "_)";
                                // The query is URL-encoded as GB2312 before it goes into the
                                // search URL, along with the fixed rn and usm parameters.
                                string url = "http://www.baidu.com/s?wd=" + HttpUtility.UrlEncode(query, Encoding.GetEncoding("gb2312")) + "&rn=20" + "&usm=2";
                                #region 百度类
                                if (m_baidu == null)
                                    m_baidu = new Enginee.baidu();
                                // Each city costs one search request. The returned names are added
                                // with type 6 when they are not blank and not already present.
                                List<string> keys = m_baidu.GetCityKeywords(url);
                                #endregion
                                if (keys.Count > 0)
                                {
                                    foreach (string curcity in keys)
                                    {
                                        if (curcity.Trim() != "" && KeyWordTable.Select("keyname='" + curcity.Replace("'", "''") + "'").Length == 0)
                                        {
                                            KeyWordTable.Rows.Add(new object[] { curcity, 6 });
                                        }
                                    }
                                }
                            }
                        }
                    }
                    #endregion
                }




                #region 组词
                // Every remaining step, and the cache write, runs whether or not seo.txt exists.
                DataSet FeatureWordDs = ServiceEntry.GetFeatureWord(config);
                DataRow Fdr = null;
                // Feature words are added only when the service returned at least one row and a
                // keyword table exists.
                if (FeatureWordDs != null && FeatureWordDs.Tables.Count > 0 && FeatureWordDs.Tables[0].Rows.Count > 0 &&
                    KeyWordTable != null)
                {
                    for (int j = 0; j < (FeatureWordDs.Tables[0].Rows.Count); j++)
                    {
                        // Feature words already present are skipped. The rest get type 9.
                        if (KeyWordTable.Select("keyname='" + FeatureWordDs.Tables[0].Rows[j]["FeatureWords"].ToString().Replace("'", "''") + "'").Length > 0)
                            continue;
                        Fdr = KeyWordTable.NewRow();
                        Fdr["keyname"] = FeatureWordDs.Tables[0].Rows[j]["FeatureWords"];
                        Fdr["keytype"] = 9;
                        KeyWordTable.Rows.Add(Fdr);
                    }


                    // The trade-word DataSet is queried by CID and read as linked tables: each
                    // business stock row points to a title row, and the title row points to
                    // phrase-detail, phrase and area rows by id.
                    DataSet TradeWordDs = ServiceEntry.GetTradeWord(config.CID);
                    if (TradeWordDs != null && TradeWordDs.Tables.Count > 0)
                    {
                        if (TradeWordDs.Tables["TS_BusinessStock"] != null && TradeWordDs.Tables["TS_BusinessStock"].Rows.Count > 0)
                        {
                            foreach (DataRow tradeDr in TradeWordDs.Tables["TS_BusinessStock"].Rows)
                            {
                                if (TradeWordDs.Tables["TS_BusinessTitleStock"] != null && TradeWordDs.Tables["TS_BusinessTitleStock"].Rows.Count > 0)
                                {
                                    // Numeric id comparison without quotes; it matches title rows
                                    // whose ID equals this stock row's BusinessTitelStockID.
                                    DataRow[] businessStockdrS = TradeWordDs.Tables["TS_BusinessTitleStock"].Select("ID=" + tradeDr["BusinessTitelStockID"].ToString());
                                    foreach (DataRow businessStockdr in businessStockdrS)
                                    {
                                        //短语词 长词
                                        if (TradeWordDs.Tables["TS_PhraseDetail"] != null && TradeWordDs.Tables["TS_PhraseDetail"].Rows.Count > 0)
                                        {
                                            // Each linked phrase-detail row contributes its
                                            // LongTailWords as a type 10 keyword unless it is
                                            // already present.
                                            DataRow[] PhraseDetailDrS = TradeWordDs.Tables["TS_PhraseDetail"].Select("ID=" + businessStockdr["PhraseDetailID"].ToString());
                                            foreach (DataRow PhraseDetailDr in PhraseDetailDrS)
                                            {
                                                if (KeyWordTable.Select("keyname='" + PhraseDetailDr["LongTailWords"].ToString().Replace("'", "''") + "'").Length > 0)
                                                {
                                                    continue;
                                                }
                                                Fdr = KeyWordTable.NewRow();
                                                Fdr["keyname"] = PhraseDetailDr["LongTailWords"].ToString();
                                                Fdr["keytype"] = 10;
                                                KeyWordTable.Rows.Add(Fdr);
                                            }
                                        }

                                        //地区+精确词  精确词+描述
                                        if (TradeWordDs.Tables["TS_Phrase"] != null && TradeWordDs.Tables["TS_Phrase"].Rows.Count > 0)
                                        {
                                            // Each linked phrase row yields an
                                            // area-plus-precision-word keyword and one keyword per
                                            // description column.
                                            DataRow[] PhraseDrS = TradeWordDs.Tables["TS_Phrase"].Select("ID=" + businessStockdr["PhraseID"].ToString());
                                            foreach (DataRow PhraseDr in PhraseDrS)
                                            {


                                                if (TradeWordDs.Tables["TS_AreaGroup"] != null && TradeWordDs.Tables["TS_AreaGroup"].Rows.Count > 0)
                                                {
                                                    // The area row comes from the title row's AreaID. If
                                                    // no area row has that ID, indexing [0] throws, and
                                                    // the outer catch ends the build before the cache is
                                                    // written.
                                                    DataRow[] AreaGroupDrS = TradeWordDs.Tables["TS_AreaGroup"].Select("ID=" + businessStockdr["AreaID"].ToString());

                                                    // The area name is placed directly before the
                                                    // precision word. For example, "north" and "pump"
                                                    // give "northpump".
                                                    if (KeyWordTable.Select("keyname='" + (AreaGroupDrS[0]["AreaName"].ToString() + PhraseDr["PrecisionWord"].ToString()).Replace("'", "''") + "'").Length == 0)
                                                    {
                                                        Fdr = KeyWordTable.NewRow();
                                                        Fdr["keyname"] = AreaGroupDrS[0]["AreaName"].ToString() + PhraseDr["PrecisionWord"].ToString();
                                                        Fdr["keytype"] = 10;
                                                        KeyWordTable.Rows.Add(Fdr);
                                                    }
                                                }


                                                // Every column whose name contains "TitleDescribe"
                                                // is processed, so any number of numbered
                                                // description columns is handled.
                                                foreach (DataColumn dc in TradeWordDs.Tables["TS_Phrase"].Columns)
                                                {
                                                    if (dc.ColumnName.Contains("TitleDescribe"))
                                                    {
                                                        // A description that already contains the precision
                                                        // word is used as it stands. For example,
                                                        // PrecisionWord "pump" and description "pump price"
                                                        // give "pump price".
                                                        if (PhraseDr[dc.ColumnName].ToString().Contains(PhraseDr["PrecisionWord"].ToString()))
                                                        {
                                                            if (KeyWordTable.Select("keyname='" + PhraseDr[dc.ColumnName].ToString().Replace("'", "''") + "'").Length > 0)
                                                            {
                                                                continue;
                                                            }
                                                            Fdr = KeyWordTable.NewRow();
                                                            Fdr["keyname"] = PhraseDr[dc.ColumnName].ToString();
                                                            Fdr["keytype"] = 10;
                                                            KeyWordTable.Rows.Add(Fdr);
                                                        }
                                                        else
                                                        {
                                                            // Otherwise the precision word is put in front. For
                                                            // example, "price list" becomes "pumpprice list".
                                                            // "continue" moves on to the next column when the
                                                            // result already exists.
                                                            if (KeyWordTable.Select("keyname='" + (PhraseDr["PrecisionWord"].ToString() + PhraseDr[dc.ColumnName].ToString()).Replace("'", "''") + "'").Length > 0)
                                                            {
                                                                continue;
                                                            }
                                                            Fdr = KeyWordTable.NewRow();
                                                            Fdr["keyname"] = PhraseDr["PrecisionWord"].ToString() + PhraseDr[dc.ColumnName].ToString();
                                                            Fdr["keytype"] = 10;
                                                            KeyWordTable.Rows.Add(Fdr);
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



                #region 自定义关键词WEBKEY.TXT

                // Site-wide extra keywords get the same separator replacements as the city files.
                // The file is then split on both newlines and commas.
                string extrakeywords = GatherClass.GetHttpPage("http://" + config.URL + "/extrakeywords.txt", Encoding.Default).Replace("，", ",").Replace(".", ",").Replace("|", ",");
                if (extrakeywords.Contains("您的访问出错了") || extrakeywords.Contains("网页未找到"))
                {
                    extrakeywords = "";
                }
                // A response starting with "$" adds no extra keywords. An emptied error page
                // splits into nothing.
                if (!extrakeywords.StartsWith("$"))
                {
                    string[] extrakeywordsstr = extrakeywords.Split(new string[] { "\r\n", "\n", "," }, StringSplitOptions.RemoveEmptyEntries);
                    if (extrakeywordsstr.Length > 0)
                    {
                        foreach (string item in extrakeywordsstr)
                        {
                            // Each non-blank extra keyword not already present is added with type
                            // 8.
                            if (item.Trim() != "" && KeyWordTable.Select("keyname='" + item.Replace("'", "''") + "'").Length == 0)
                            {
                                KeyWordTable.Rows.Add(new object[] { item, 8 });
                            }
                        }
                    }
                }

                #endregion

                #region 序列化到本地文件
                // Commits all added rows so the serialized table carries no pending row states.
                KeyWordTable.AcceptChanges();
                MemoryStream ms = new MemoryStream();
                BinaryFormatter bf = new BinaryFormatter();
                // The same binary form is read back by the cache branch at the top of GetKeys.
                bf.Serialize(ms, KeyWordTable);
                // The underlying MemoryStream buffer is used both for the local file and for the
                // upload.
                byte[] buffer = ms.GetBuffer();
                // The cache file is written only after every gathering step finished without an
                // exception.
                FileStream fs = new FileStream(filepath, FileMode.OpenOrCreate);
                BinaryWriter bw = new BinaryWriter(fs);

                bw.Write(buffer);
                bw.Close();
                fs.Close();
                ms.Close();

                // The serialized table is sent to the service along with the config.
                Company.cube.Library.ServiceEntry.UploadKeyInfo(config, buffer);
                #endregion
            }
            catch (Exception ex)
            {
                // Only the exception text is logged. KeyWordTable keeps whatever it held when the
                // exception was thrown, possibly still null.
                WriteLogs4Bug(ex.ToString());
            }
            finally
            {

                // Runs on success and on failure, so code waiting on KeyWordState never waits
                // forever for a failed build.
                KeyWordState = true;
            }
        }

        #region 未考虑是否有用

        /// <summary>
        /// Builds a relative path from the type's contents value. For example, a top-level "pumps"
        /// gives "/supply/pumps/", and a child "valves" under parent "pumps" gives
        /// "/supply/pumps/valves/".
        /// </summary>
        private static string generateurl(DataRow dr, DataTable changwei_type)
        {
            string urlstr = "/supply/";
            // A parentid of 0 marks a top-level type. A non-numeric parentid makes int.Parse
            // throw.
            if (int.Parse(dr["parentid"].ToString()).Equals(0))
            {
                urlstr += dr["contents"] + "/";
            }
            else
            {
                // If changwei_type has no row with that id, indexing [0] throws.
                DataRow ParentType = changwei_type.Select("id =" + dr["parentid"])[0];
                urlstr += ParentType["contents"] + "/" + dr["contents"] + "/";
            }
            return urlstr;
        }

        /// <summary>
        /// 移除重复的数据行
        /// </summary>
        static DataTable DeleteSameRow(DataTable dt, string Field)
        {
            //记录索引
            ArrayList indexList = new ArrayList();

            //定位
            int index = 0;

            //比较
            for (; index < dt.Rows.Count - 1; index++)
            {
                // Rows already marked as duplicates are not used as the reference again, so each
                // later copy is recorded only once.
                if (!IsContain(indexList, index))//避免重复处理
                {
                    // Each earlier row is compared, by string value, with every row after it. For
                    // example, names [a, b, a, a] mark indexes 2 and 3, leaving [a, b].
                    for (int nextRowIndex = index + 1; nextRowIndex < dt.Rows.Count; nextRowIndex++)
                    {
                        if (dt.Rows[index][Field].ToString() == dt.Rows[nextRowIndex][Field].ToString())
                        {
                            indexList.Add(nextRowIndex);
                        }
                    }
                }
            }

            // Sorting makes removal from the end possible.
            indexList.Sort();

            // Removing from the highest index down keeps the lower indexes still to be removed
            // valid.
            index = indexList.Count - 1;
            for (; index >= 0; index--)
            {
                int rowIndex = Convert.ToInt32(indexList[index]);
                dt.Rows.RemoveAt(rowIndex);
            }

            return dt;
        }

        /// <summary>
        /// Removes rows of dt1 whose keya value, as a string, equals the key2 value of some row in
        /// dt2. Indexes are collected in ascending order and removed from the last one back.
        /// </summary>
        static DataTable DeleteSameRows(DataTable dt1, DataTable dt2, string keya, string key2)
        {
            //记录索引
            ArrayList indexList = new ArrayList();

            //定位
            int index = 0;

            //比较
            for (; index < dt1.Rows.Count - 1; index++)
            {
                // Each dt1 row is compared with every dt2 row. The cost grows with the product of
                // the two row counts.
                for (int nextRowIndex = 0; nextRowIndex < dt2.Rows.Count; nextRowIndex++)
                {
                    if (dt1.Rows[index][keya].ToString() == dt2.Rows[nextRowIndex][key2].ToString())
                    {
                        indexList.Add(index);
                    }
                }
            }

            // Removing from the end keeps the remaining stored indexes pointing at the right rows.
            index = indexList.Count - 1;
            for (; index >= 0; index--)
            {
                int rowIndex = Convert.ToInt32(indexList[index]);

                dt1.Rows.RemoveAt(rowIndex);
            }

            return dt1;
        }

        /// <summary>
        /// Same as the overload above, but compares against an array of rows, such as the result of
        /// DataTable.Select.
        /// </summary>
        static DataTable DeleteSameRows(DataTable dt1, DataRow[] dt2, string keya, string key2)
        {
            //记录索引
            ArrayList indexList = new ArrayList();

            //定位
            int index = 0;

            //比较
            for (; index < dt1.Rows.Count - 1; index++)
            {
                for (int nextRowIndex = 0; nextRowIndex < dt2.Length; nextRowIndex++)
                {
                    if (dt1.Rows[index][keya].ToString() == dt2[nextRowIndex][key2].ToString())
                    {
                        indexList.Add(index);
                    }
                }
            }

            index = indexList.Count - 1;
            for (; index >= 0; index--)
            {
                int rowIndex = Convert.ToInt32(indexList[index]);

                dt1.Rows.RemoveAt(rowIndex);
            }

            return dt1;
        }

        /// <summary>
        /// 检测是否包含
        /// </summary>
        static bool IsContain(ArrayList indexList, int index)
        {
            // Linear scan of the boxed indexes. Convert.ToInt32 unboxes each ArrayList entry for
            // the comparison.
            for (int i = 0; i < indexList.Count; i++)
            {
                int rowIndex = Convert.ToInt32(indexList[i]);
                if (rowIndex == index)
                {
                    return true;
                }
            }
            return false;
        }

        #endregion

        /// <summary>
        /// 写字符串到日志文件
        /// </summary>
        /// <param name="logStr">日志字符串</param>
        public static void WriteLogs4Bug(string logStr)
        {
            // Every failure is swallowed, so logging never throws back into the catch block of
            // GetKeys.
            try
            {
                // Logs go under the executable's folder, while the keyword cache uses the current
                // working directory; the two can differ.
                string logs_folder = Application.StartupPath + "/logs/";
                if (!Directory.Exists(logs_folder))
                {
                    Directory.CreateDirectory(logs_folder);
                }
                // One file per calendar day. For example, every call on a given day appends to
                // logs/yyyy-MM-dd.log.
                string filename = logs_folder + DateTime.Now.ToString("yyyy-MM-dd") + ".log";

                FileStream fileStream = null;
                // Create starts a new daily file, and Append adds to the end of an existing one.
                if (!File.Exists(filename))
                {
                    fileStream = new FileStream(filename, FileMode.Create);
                }
                else
                {
                    fileStream = new FileStream(filename, FileMode.Append);
                }
                // Each call writes one entry followed by a newline and closes the file, so no
                // handle stays open between calls.
                StreamWriter sw = new StreamWriter(fileStream);
                sw.Write(logStr + Environment.NewLine);
                sw.Flush();
                sw.Close();
                fileStream.Close();
            }
            catch { }
        }

    }
}
