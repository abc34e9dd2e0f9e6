/*
 * Shows a web page in a borderless window where the user picks search engines and starts a keyword
 * ranking query. The query itself runs in a separate helper executable, and its partial results
 * come back into the page. The search button handler builds a pipe-separated argument string from
 * the page's checkboxes, starts the helper through runProcess and starts a one-second timer. Each
 * tick reads the helper's serialized DataTable files from the temp folder in order of the
 * percentage in their names, hands them to SearchEngine to render as page rows, and restarts the
 * helper if it vanishes or stalls. Saved history pages are listed by bindhistory, loaded by
 * bindtable and parsed back into keyword tables by getKeywordData and NewProcessTable through XSLT
 * files in the startup folder. The timer and the helper's process id are static and shared by
 * every instance, and Tag must hold a UserConfig before the form loads.
 */
using CommonLibrary;
using Company.cube.CubeClass;
using Company.cube.Library;
using Company.cube.Properties;
using System;
using System.Collections;
using System.Configuration;
using System.Data;
using System.Diagnostics;
using System.Drawing;
using System.IO;
using System.Runtime.Serialization.Formatters.Binary;
using System.Text;
using System.Text.RegularExpressions;
using System.Threading;
using System.Windows.Forms;
using System.Xml;
using System.Xml.Xsl;
using Timer = System.Windows.Forms.Timer;

namespace Company.cube.Forms
{
    [System.Runtime.InteropServices.ComVisible(true)]
    public partial class Rankingfrm : Form
    {
        /// <summary>
        /// Static, so one timer is shared by every instance of the form; each new search stops and
        /// replaces it, and its Tick drives all result polling.
        /// </summary>
        public static Timer m_Timer = null;
        public static string ProjectAppPath = Process.GetCurrentProcess().MainModule.FileName;
        /// <summary>
        /// Startup folder. The helper executable, the temp result folder, the per-CID history
        /// folders and the XSLT files are all resolved relative to it.
        /// </summary>
        public static string ProjectPath = Application.StartupPath;
        /// <summary>
        /// Process id of the last helper started by runProcess, kept as a string. The search
        /// handler's busy check, the liveness loop in the tick and stopProcess all find the helper
        /// by it. Static, so it is shared across form instances.
        /// </summary>
        public static string temppid = string.Empty;

        /// <summary>
        /// Running row counter for SearchEngine. It only grows, so element ids built from it, such
        /// as tr2 followed by the count, stay distinct across ticks and searches.
        /// </summary>
        private int tempcount = 0;
        /// <summary>
        /// Whether results without a result link are still shown as rows. Read from the cbshow
        /// checkbox when a search starts and honoured by SearchEngine.
        /// </summary>
        private bool shownonedata = true;
        /// <summary>
        /// 已绑定点击事件的历史记录按钮
        /// </summary>
        private HtmlElement boundhistory = null;

        /// <summary>
        /// The UserConfig taken from Tag on load; its CID names the temp result files the timer
        /// looks for.
        /// </summary>
        UserConfig config = null;

        /// <summary>
        /// Posting WM_SYSCOMMAND with SC_MOVE plus HTCAPTION (0xF012) makes the system drag the
        /// window as if its caption were being held.
        /// </summary>
        public const int WM_SYSCOMMAND = 0x0112;
        public const int SC_MOVE = 0xF010;
        public const int HTCAPTION = 0x0002;

        /// <summary>
        /// Command line for the helper, kept in a field so that every restart in the tick reuses
        /// the same value. Its layout is CID|1|threads|engine flags|page|last flag.
        /// </summary>
        public string arguments = string.Empty;

        /// <summary>
        /// 是否国外站点
        /// </summary>
        public bool isForeign = false;

        /// <summary>
        /// 进程重启次数
        /// </summary>
        int restartProcessCount = 0;

        /// <summary>
        /// ReleaseCapture and SendMessage let the captionless form be moved by dragging its title
        /// panels.
        /// </summary>
        [System.Runtime.InteropServices.DllImport("user32.dll")]
        public static extern bool ReleaseCapture();
        [System.Runtime.InteropServices.DllImport("user32.dll")]
        public static extern bool SendMessage(IntPtr hwnd, int wMsg, int wParam, int lParam);

        /// <summary>
        /// 当前进程排名完成度
        /// </summary>
        float progress = 0;
        /// <summary>
        /// 时间间隔
        /// </summary>
        int interval = 0;
        /// <summary>
        /// 记录进度
        /// </summary>
        float lastprogress = 0;

        /// <summary>
        /// Parameterless delegate used with Invoke to run DOM updates on the UI thread, which owns
        /// the WebBrowser control.
        /// </summary>
        private delegate void myinvoke();

        #region 界面元素绑定

        /// <summary>
        /// Wires both title panels to the drag handler; the form has no border, so these panels are
        /// what the user drags to move it.
        /// </summary>
        public Rankingfrm()
        {
            InitializeComponent();
            panel_top.MouseDown += new MouseEventHandler(panel_title_MouseDown);
            panel_titleleft.MouseDown += new MouseEventHandler(panel_title_MouseDown);
        }

        /// <summary>
        /// Releases the mouse capture the panel took on button down, then asks Windows to start a
        /// system move, so the form follows the cursor until the button is released.
        /// </summary>
        private void panel_title_MouseDown(object sender, MouseEventArgs e)
        {
            ReleaseCapture();
            SendMessage(this.Handle, WM_SYSCOMMAND, SC_MOVE + HTCAPTION, 0);
        }

        /// <summary>
        /// Runs with Tag already set to a UserConfig; every (Tag as UserConfig) below throws
        /// NullReferenceException otherwise.
        /// </summary>
        private void Rankingfrm_Load(object sender, EventArgs e)
        {
            // Hooks up tooltips, hover images and click handlers for the custom caption buttons.
            InitControl();

            webBrowser.ScriptErrorsSuppressed = true; //禁用错误脚本提示
            webBrowser.AllowWebBrowserDrop = false; //禁止drag drop
            webBrowser.IsWebBrowserContextMenuEnabled = false; //禁止右键开关菜单
            // Overrides the designer setting, which had scroll bars turned off.
            webBrowser.ScrollBarsEnabled = true;
            webBrowser.WebBrowserShortcutsEnabled = false;//禁用快捷键 如：F5刷新，Ctrl+N新建，F11全屏等等
            // Subscribed before Navigate so that the first page load is caught.
            webBrowser.DocumentCompleted += webBrowser_DocumentCompleted;
            // The query string carries the current time, which makes each URL differ, along with
            // the CID and the SerialNo encrypted by Security.EnCrypto. The base address comes from
            // the RankingUri app setting.
            string url = ConfigurationManager.AppSettings["RankingUri"] + "/KeywordCube1618.aspx?date=" + DateTime.Now + "&cid=" + (Tag as UserConfig).CID + "&xlh=" + Security.EnCrypto((Tag as UserConfig).SerialNo);
            webBrowser.Navigate(url);

            config = Tag as UserConfig;
            // When CheckNewVersion returns true, the form switches to the foreign-engine layout:
            // different page ids, five engine flags instead of six, and a different row format in
            // SearchEngine.
            if (ServiceEntry.CheckNewVersion((Tag as UserConfig).CID))
                isForeign = true;

            // Background clean-up of leftover result files for this CID. Only the first matching
            // file's creation time is tested; if it is older than 48 hours, every matching file is
            // deleted.
            new Thread(() => {
                if (!string.IsNullOrEmpty(ProjectPath))
                {
                    string temppath = ProjectPath + "/temp";
                    if (Directory.Exists(temppath))
                    {
                        DirectoryInfo di = new DirectoryInfo(temppath);
                        // Result files are named as a percentage, a % sign and the CID (for
                        // example 35.50%123), so this pattern picks out every file belonging to
                        // this CID.
                        FileInfo[] fs = di.GetFiles("*%" + config.CID);
                        if (fs.Length > 0 && DateTime.Now.AddHours(-48) > fs[0].CreationTime)
                        {
                            foreach (FileInfo fi in fs)
                            {
                                fi.Delete();
                            }
                        }
                    }
                }
            }).Start();
        }

        /// <summary>
        /// 页面加载完毕
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        void webBrowser_DocumentCompleted(object sender, WebBrowserDocumentCompletedEventArgs e)
        {
            // Fills the history dropdown first, which may also load the first listed history table
            // into the page.
            bindhistory();

            HtmlElement historytype = webBrowser.Document.GetElementById("type");
            if (historytype != null)
                historytype.InnerHtml = "1";

            HtmlElement search = webBrowser.Document.GetElementById("btnsearch");
            // The handler runs on the UI thread. It checks the guards and reads the form quickly,
            // then hands the wait for keyword data to a worker thread.
            search.Click += new HtmlElementEventHandler((o1, e1) =>
            {
                //记录当前页码
                string page = string.Empty;
                //记录线程数量
                string thread = string.Empty;
                //是否正在查询
                HtmlElement issearch = null;

                // If a Ranking.Real process whose id matches temppid is still alive, the click
                // does nothing. A new search starts only after the previous helper has exited or
                // been killed.
                Process[] pp = Process.GetProcessesByName("Ranking.Real");
                if (pp != null && pp.Length > 0)
                {
                    foreach (Process p in pp)
                    {
                        if (p.Id.ToString().Equals(temppid))
                        {
                            return;
                        }
                    }
                }

                // issearch is a page-side busy flag. When it reads 0 it is set to 1 here, and the
                // worker's UI callback puts it back to 0; a second click while it reads 1 returns
                // at once. If the element is absent, this guard does not apply.
                issearch = webBrowser.Document.GetElementById("issearch");
                if (issearch != null)
                {
                    if (issearch.InnerHtml.Equals("0"))
                    {
                        issearch.InnerHtml = "1";
                    }
                    else
                        return;
                }

                webBrowser.Document.InvokeScript("message", new object[] { "实时排名查询正在启动..." });

                page = string.Empty;
                // The page number field has the id page on the domestic layout and pages on the
                // foreign one; if the field is absent, the page field of the arguments stays
                // empty.
                if (!isForeign)
                {
                    HtmlElement pagehtml = webBrowser.Document.GetElementById("page");
                    if (pagehtml != null)
                        page = pagehtml.GetAttribute("value");
                }
                else
                {
                    HtmlElement pagehtml = webBrowser.Document.GetElementById("pages");
                    if (pagehtml != null)
                        page = pagehtml.GetAttribute("value");
                }

                // The thread field is read on both layouts, but only the domestic argument string
                // uses it.
                HtmlElement tempthread = webBrowser.Document.GetElementById("thread");
                thread = string.Empty;
                if (tempthread != null)
                    thread = tempthread.GetAttribute("value");
                // Worker thread, so that waiting for keyword data does not freeze the UI; every
                // DOM access inside it goes back through Invoke.
                new Thread(() => {
                    try
                    {
                        // The wait applies only while _KeyWordTable is null, and the waiting
                        // message is shown only when the state flag is not yet set.
                        if (KeywordClass._KeyWordTable == null)
                        {
                            if (!KeywordClass.KeyWordState)
                            {
                                Invoke(new myinvoke(() =>
                                {
                                    webBrowser.Document.InvokeScript("whilemessage", new object[] { "正在获取关键词信息！", true });
                                }));
                            }

                            // Spins until KeywordClass reports KeyWordState true; there is no
                            // timeout, so this thread keeps waiting for as long as the flag stays
                            // false.
                            while (!KeywordClass.KeyWordState) { }
                        }

                        // Invoke blocks this worker until the UI thread finishes the delegate, and
                        // an exception thrown inside it is rethrown here. The catch below
                        // therefore also covers failed DOM reads, such as a checkbox that is not
                        // on the page.
                        Invoke(new myinvoke(() =>
                        {
                            if (issearch != null)
                                issearch.InnerHtml = "0";

                            webBrowser.Document.InvokeScript("whilemessage", new object[] { "", false });
                            // KeyWordTable, rather than the field tested above, decides whether a
                            // search can start and supplies the keyword count.
                            if (KeywordClass.KeyWordTable != null && KeywordClass.KeyWordTable.Rows.Count > 0)
                            {
                                string strarguments = string.Empty;

                                // Shows the total keyword count in the page before the run starts.
                                HtmlElement countel = webBrowser.Document.GetElementById("keywordcount");
                                if (countel != null)
                                    countel.InnerHtml = KeywordClass.KeyWordTable.Rows.Count.ToString();

                                // Builds one character per engine checkbox in a fixed order:
                                // cbbaidu, cb360, cbsogou, cbsm, cbsogoum, cbbaidum. For example,
                                // only the first two ticked gives 110000. The order is part of the
                                // argument string passed to the helper.
                                if (!isForeign)
                                {

                                    // The checked attribute comes back as a boolean string that
                                    // bool.Parse accepts; if the element is not found, the call
                                    // throws and control ends in the catch below.
                                    if (bool.Parse(webBrowser.Document.GetElementById("cbbaidu").GetAttribute("checked")))
                                        strarguments += "1";
                                    else
                                        strarguments += "0";

                                    if (bool.Parse(webBrowser.Document.GetElementById("cb360").GetAttribute("checked")))
                                        strarguments += "1";
                                    else
                                        strarguments += "0";

                                    if (bool.Parse(webBrowser.Document.GetElementById("cbsogou").GetAttribute("checked")))
                                        strarguments += "1";
                                    else
                                        strarguments += "0";

                                    if (bool.Parse(webBrowser.Document.GetElementById("cbsm").GetAttribute("checked")))
                                        strarguments += "1";
                                    else
                                        strarguments += "0";

                                    if (bool.Parse(webBrowser.Document.GetElementById("cbsogoum").GetAttribute("checked")))
                                        strarguments += "1";
                                    else
                                        strarguments += "0";

                                    if (bool.Parse(webBrowser.Document.GetElementById("cbbaidum").GetAttribute("checked")))
                                        strarguments += "1";
                                    else
                                        strarguments += "0";
                                }
                                else
                                {
                                    // Foreign layout: five flags in the order yahoo, google, aol,
                                    // ask, bing. For example, google and bing ticked gives 01001.
                                    if (bool.Parse(webBrowser.Document.GetElementById("yahoo").GetAttribute("checked")))
                                        strarguments += "1";
                                    else
                                        strarguments += "0";

                                    if (bool.Parse(webBrowser.Document.GetElementById("google").GetAttribute("checked")))
                                        strarguments += "1";
                                    else
                                        strarguments += "0";

                                    if (bool.Parse(webBrowser.Document.GetElementById("aol").GetAttribute("checked")))
                                        strarguments += "1";
                                    else
                                        strarguments += "0";

                                    if (bool.Parse(webBrowser.Document.GetElementById("ask").GetAttribute("checked")))
                                        strarguments += "1";
                                    else
                                        strarguments += "0";

                                    if (bool.Parse(webBrowser.Document.GetElementById("bing").GetAttribute("checked")))
                                        strarguments += "1";
                                    else
                                        strarguments += "0";
                                }

                                // Captured once per search; SearchEngine uses this value for every
                                // tick of the run.
                                HtmlElement cbshow = webBrowser.Document.GetElementById("cbshow");
                                if (cbshow != null)
                                    shownonedata = bool.Parse(cbshow.GetAttribute("checked"));

                                // All six domestic flags or all five foreign flags off means no
                                // engine was chosen, so nothing is started.
                                if (strarguments.Equals("000000") || strarguments.Equals("00000"))
                                    webBrowser.Document.InvokeScript("message", new object[] { "请选择需要查询的搜索引擎！" });
                                else
                                {
                                    // Domestic example: CID 123, thread 5, flags 110000, page 3
                                    // and cbsmt unticked give 123|1|5|110000|3|0. Foreign runs fix
                                    // the thread field at 1 and the last field at 0.
                                    if (!isForeign)
                                    {
                                        // cbsmt becomes the last argument field, 1 when checked
                                        // and 0 otherwise.
                                        int issmt = bool.Parse(webBrowser.Document.GetElementById("cbsmt").GetAttribute("checked")) ? 1 : 0;
                                        arguments = config.CID + "|1|" + thread + "|" + strarguments + "|" + page + "|" + issmt;
                                    }
                                    else
                                        arguments = config.CID + "|1|1|" + strarguments + "|" + page + "|0";
                                    // The helper is started first, then the restart counter and
                                    // progress are reset. From here the tick reads only result
                                    // files whose percentage is above progress, so 0 lets every
                                    // file of the new run through.
                                    runProcess();
                                    restartProcessCount = 0;

                                    progress = 0;

                                    // Clears the previous result rows in the page before the new
                                    // run's rows arrive.
                                    webBrowser.Document.InvokeScript("clearRow");
                                    webBrowser.Document.InvokeScript("check");

                                    // Any timer from an earlier run is stopped and dropped, so
                                    // that only one tick loop polls the temp folder.
                                    if (m_Timer != null)
                                    {
                                        m_Timer.Stop();
                                        m_Timer = null;
                                    }

                                    // Setting Enabled to false and then calling Start simply
                                    // leaves the timer running at one second; its ticks arrive on
                                    // the UI thread.
                                    m_Timer = new Timer();
                                    m_Timer.Interval = 1000; //间隔时间为1秒
                                    m_Timer.Enabled = false;
                                    m_Timer.Tick += new EventHandler(m_Timer_Tick);
                                    m_Timer.Start();
                                }
                            }
                            else
                            {
                                // Reached when the keyword table is null or has no rows after
                                // loading.
                                webBrowser.Document.InvokeScript("message", new object[] { "未能获取关键词信息！" });
                            }
                        }));
                    }
                    catch
                    {
                        // Any exception from the worker, including one rethrown from the invoked
                        // UI code, ends here as a message in the page.
                        Invoke(new myinvoke(() => webBrowser.Document.InvokeScript("message", new object[] { "实时查询发生异常，请联系管理员！" })));
                    }
                }).Start();
            });
        }

        /// <summary>
        /// 触发开启进程动作
        /// </summary>
        private void runProcess()
        {
            // Starts the helper executable from the startup folder with no window and with its
            // standard streams redirected. Its results come back through files in the temp folder,
            // which the timer reads.
            Process p = new Process();
            p.StartInfo.FileName = ProjectPath + "/Ranking.Real.exe";
            p.StartInfo.UseShellExecute = false;
            p.StartInfo.RedirectStandardInput = true;
            p.StartInfo.RedirectStandardOutput = true;
            p.StartInfo.RedirectStandardError = true;
            p.StartInfo.CreateNoWindow = true;
            p.StartInfo.Arguments = arguments;
            p.Start();

            // The pid is stored for the busy check in the search handler, the liveness loop in the
            // tick and stopProcess; each restart overwrites it.
            temppid = p.Id.ToString();
        }

        /// <summary>
        /// Kills the helper by its recorded pid. GetProcessById throws when no such process exists;
        /// that, and any failure to kill, is swallowed.
        /// </summary>
        private void stopProcess()
        {
            if (!string.IsNullOrEmpty(temppid))
            {
                try
                {
                    // temppid is parsed back to an int; it only ever holds a pid written by
                    // runProcess or stays empty.
                    Process p = Process.GetProcessById(int.Parse(temppid));
                    if (p != null)
                        p.Kill();
                }
                catch { }
            }
        }

        /// <summary>
        /// 绑定历史记录
        /// </summary>
        private void bindhistory()
        {
            // Gets this user's history file names as one |-separated string; the first name in it
            // is the one pre-selected and loaded.
            string allhistory = ServiceEntry.GetLocalString(Tag as UserConfig, ProjectPath);
            // A string without | is treated the same as no history.
            if (!string.IsNullOrEmpty(allhistory) && allhistory.Contains("|"))
            {
                string strselect = "<b>历史记录：</b><select id=\"history\" runat=\"server\"><option value=\"查看历史记录\">查看历史记录</option>";
                // Example: a.html|b.html yields options a, selected and loaded at once, and b,
                // after a placeholder option.
                string[] strarr = allhistory.Split(new string[] { "|" }, StringSplitOptions.RemoveEmptyEntries);
                for (int i = 0; i < strarr.Length; i++)
                {
                    if (i == 0)
                    {
                        strselect += "<option value=\"" + strarr[i].Replace(".html", "") + "\" selected=\"selected\">" + strarr[i].Replace(".html", "") + "</option>";

                        // History pages live in a folder named after the CID under the startup
                        // folder.
                        string filepath = ProjectPath + "/" + (Tag as UserConfig).CID + "/" + strarr[i];
                        bindtable(filepath, strarr[i].Replace(".html", ""));
                    }
                    else
                        strselect += "<option value=\"" + strarr[i].Replace(".html", "") + "\">" + strarr[i].Replace(".html", "") + "</option>";
                }
                // The select is rebuilt from scratch each time, replacing whatever dropdown was
                // there before.
                webBrowser.Document.GetElementById("divhistory").InnerHtml = strselect + "</select>";

                HtmlElement btnhis = webBrowser.Document.GetElementById("btnhistory");
                // bindhistory runs on every page load and again when a run finishes. Remembering
                // the bound element keeps one button from getting a second click handler, while a
                // reloaded page's new button is bound afresh.
                if (btnhis != null && btnhis != boundhistory)
                {
                    boundhistory = btnhis;
                    btnhis.Click += new HtmlElementEventHandler((o1, e1) =>
                    {
                        //浏览历史记录
                        string valuehis = webBrowser.Document.GetElementById("history").GetAttribute("value");
                        // The placeholder option's value also passes this check; bindtable skips
                        // it unless a file of that name exists.
                        if (!string.IsNullOrEmpty(valuehis))
                        {
                            string filepath = ProjectPath + "/" + (Tag as UserConfig).CID + "/" + valuehis + ".html";
                            bindtable(filepath, valuehis);
                        }
                    });
                }
            }
            else
            {
                // No history: an empty dropdown is shown, along with the no-keyword text in place
                // of the counts.
                string strselect = "<b>历史记录：</b><select id=\"history\" runat=\"server\"><option value=\"查看历史记录\">查看历史记录</option></select>";
                webBrowser.Document.GetElementById("divhistory").InnerHtml = strselect;

                webBrowser.Document.GetElementById("keycount").InnerHtml = "无关键词信息";
                webBrowser.Document.GetElementById("keycount1").InnerHtml = string.Empty;
            }
            // Called on both branches, after the dropdown markup is in place.
            webBrowser.Document.InvokeScript("selecthistory");
        }

        /// <summary>
        /// Loads a saved history page into the page's table element and, on the domestic layout,
        /// recounts its keywords; file is the name shown in messages. If the file does not exist,
        /// nothing happens.
        /// </summary>
        private void bindtable(string filepath, string file)
        {
            if (File.Exists(filepath))
            {
                webBrowser.Document.InvokeScript("message", new object[] { "正在获取关键词历史记录(" + file + ")！" });
                // The read happens on a worker thread, and the result is applied through Invoke so
                // that the DOM work stays on the UI thread.
                Thread readthread = new Thread(new ParameterizedThreadStart(o =>
                {
                    // Encoding.Default is the system ANSI code page on .NET Framework, so history
                    // files are read in that encoding.
                    using (StreamReader sr = new StreamReader(o.ToString(), Encoding.Default))
                    {
                        string temphis = sr.ReadToEnd();
                        Invoke(new myinvoke(() => {
                            webBrowser.Document.GetElementById("table").InnerHtml = temphis;
                            if (!isForeign)
                            {
                                //更新关键词列表
                                DataTable hisdt = getKeywordData(temphis);
                                // getKeywordData returns null when the XSLT output has no table;
                                // both null and an empty table show the no-keyword text.
                                if (hisdt != null && hisdt.Rows.Count > 0)
                                {
                                    // Rows whose keyword contains the bracketed marker are counted
                                    // apart from the rest. For example, 10 rows with 3 marked show
                                    // 10 and the split 7 and 3.
                                    DataRow[] drarr = hisdt.Select("关键词 like '%（商贸通）%'");
                                    webBrowser.Document.GetElementById("keycount").InnerHtml = hisdt.Rows.Count.ToString();
                                    webBrowser.Document.GetElementById("keycount1").InnerHtml = "(站内：" + (hisdt.Rows.Count - drarr.Length).ToString() + "，商贸通：" + drarr.Length.ToString() + ")";

                                    webBrowser.Document.InvokeScript("message", new object[] { "历史记录(" + file + ")加载完成！" });
                                }
                                else
                                    webBrowser.Document.GetElementById("keycount").InnerHtml = "无关键词信息";
                            }
                        }));
                    }
                }));
                // The path is passed as the thread start argument and read back through
                // o.ToString().
                readthread.Start(filepath);
            }
        }

        /// <summary>
        /// Polls the helper's results once per tick. The timer is stopped while the tick works and
        /// restarted at the end only while progress is below 100, so ticks never overlap and
        /// polling ends when the run completes.
        /// </summary>
        void m_Timer_Tick(object sender, EventArgs e)
        {
            m_Timer.Stop();

            // If the temp folder does not exist, the tick only restarts the timer.
            DirectoryInfo di = new DirectoryInfo(ProjectPath + "/temp");
            string cid = config.CID;
            if (di.Exists)
            {
                // Collects the percentages of result files newer than what has already been shown.
                // For example, files 10.00, 20.50 and 35.00 for this CID, with progress at 20.5,
                // leave only 35.
                ArrayList arrrun = new ArrayList();
                foreach (FileInfo file in di.GetFiles("*%" + cid))
                {
                    // The file name up to the % sign holds the percentage the helper had reached
                    // when it wrote the file.
                    float pro = float.Parse(file.Name.Split(new char[] { '%' })[0]);
                    if (pro > progress)
                    {
                        arrrun.Add(pro);
                    }
                }

                if (arrrun.Count > 0)
                {
                    // Ascending order, so partial tables are applied in order of their percentage
                    // and progress only rises.
                    arrrun.Sort();
                }

                foreach (float f in arrrun)
                {
                    try
                    {
                        // The name is rebuilt with two decimals, so it matches files written in
                        // that form; for example, 35.5 becomes 35.50 followed by % and the CID.
                        FileStream fs = new FileStream(ProjectPath + "/temp/" + f.ToString("F2") + "%" + cid, FileMode.Open, FileAccess.Read);
                        byte[] b = new BinaryReader(fs).ReadBytes((int)fs.Length);
                        fs.Dispose();
                        fs.Close();

                        BinaryFormatter formatter = new BinaryFormatter();
                        // Each file holds one DataTable written with BinaryFormatter.
                        DataTable dt = (DataTable)formatter.Deserialize(new MemoryStream(b));
                        // Progress moves before the rows are rendered. A failure before this line,
                        // such as a file still being written, leaves progress below f, so the
                        // catch stops the loop and the file is retried next tick. A failure after
                        // it moves on to the next file.
                        progress = f;

                        //先处理字符
                        if (dt != null && dt.Rows.Count > 0)
                        {
                            SearchEngine(dt);
                        }

                        Invoke(new myinvoke(() =>
                        {
                            // Convert.ToInt32 rounds ties to the nearest even integer: 35.5 shows
                            // 36% and 34.5 shows 34%.
                            HtmlElement pro = webBrowser.Document.GetElementById("progress");
                            if (pro != null)
                                pro.InnerHtml = Convert.ToInt32(progress) + "%";
                        }));
                    }
                    catch
                    {
                        //未能读出的文件下次再读
                        if (progress != f) break;
                    }
                }

                #region 判断进程是否被杀死
                // While the run is unfinished, checks that the helper is still alive.
                // GetProcessById throws once the process is gone, which leaves pkill null; three
                // misses one second apart trigger a restart with the same arguments.
                int ikill = 0;
                while ((int)progress < 100 && !string.IsNullOrEmpty(temppid))
                {
                    Process pkill = null;
                    try
                    {
                        pkill = Process.GetProcessById(int.Parse(temppid));
                    }
                    catch { }

                    if (pkill != null)
                    {
                        break;
                    }
                    else
                    {
                        ikill++;

                        Thread.Sleep(1000);
                        if (ikill == 3)//如果间隔3秒进程依然不存在，重启进程(可能是线程开启过高导致)
                        {
                            runProcess();
                            restartProcessCount++;
                            // After five or more restarts in this run, a warning box is shown,
                            // titled with the owner form's text, so Owner must be set.
                            Invoke(new myinvoke(() =>
                            {
                                if (restartProcessCount >= 5)
                                {
                                    MessageBox.Show("实时查询已经发生" + restartProcessCount + "+次重启，可能是线程数过高或系统环境问题导致！", Owner.Text);
                                }
                            }));

                            // Leaves the loop after a restart; the new helper is checked again on
                            // the next tick.
                            break;
                        }
                    }
                }
                #endregion

                #region 判断进程是否运行异常
                // Stall check: interval counts ticks in which progress did not move. Sixty such
                // ticks in a row, about a minute plus processing time, make the tick kill and
                // restart the helper. Progress at 0 or at 100 skips the check.
                if (progress > 0 && progress < 100)
                {
                    if (progress != lastprogress)
                    {
                        lastprogress = progress;
                        interval = 0;
                    }
                    else
                    {
                        interval++;

                        if (interval >= 60)
                        {
                            // stopProcess kills the helper by its stored pid before runProcess
                            // replaces that pid, so the stalled helper does not keep running
                            // beside the new one.
                            stopProcess();
                            runProcess();
                            interval = 0;
                        }
                    }
                }
                #endregion
            }

            // The cast truncates, so 99.99 still counts as running; only a percentage of 100 ends
            // the run.
            if ((int)progress == 100)
            {
                // Blocks the UI thread for one second before the final refresh.
                Thread.Sleep(1000);
                Invoke(new myinvoke(() =>
                {
                    // Resets the page's progress display and tells the page script that the run
                    // has ended.
                    webBrowser.Document.GetElementById("progress").InnerHtml = "0%";
                    webBrowser.Document.InvokeScript("checkend");

                    // Rebuilds the history dropdown and loads the first listed history page into
                    // the table.
                    bindhistory();

                    #region 删除临时文件

                    // Deletes this run's result files. Attributes are reset first so that a
                    // read-only file can be deleted, and a file that still fails is skipped.
                    foreach (FileInfo file in di.GetFiles("*%" + cid))
                    {
                        try
                        {
                            file.Attributes = FileAttributes.Normal;
                            file.Delete();
                        }
                        catch { }
                    }
                    #endregion
                }));
            }
            else
                m_Timer.Start();
        }

        /// <summary>
        /// Renders one partial result table. On the domestic layout, each engine column holds
        /// either a rank alone or rank|url. A non-empty value adds a page row through insertRow,
        /// and the row with id tr, then typeindex, then tempcount is filled: cell 3 gets the rank,
        /// 4 an arrow or dash, 5 the GatherClass.GetProspectIP output, 6 a link or 无. typeindex is
        /// 1 for 360, 2 for Baidu, 3 for Sogou, 4 for Baidum, 5 for Sogoum, 6 for sm.
        /// </summary>
        private void SearchEngine(DataTable tempTable)
        {
            foreach (DataRow dr in tempTable.Rows)
            {
                // All engine rows of one keyword share this count and are told apart by the
                // typeindex in their ids.
                tempcount++;
                if (!isForeign)
                {
                    string key = string.Empty;
                    // A null cell in a DataRow is DBNull rather than null, so these checks pass
                    // and ToString gives an empty string. KeyType 10 gets the bracketed suffix
                    // appended to the keyword.
                    if (dr["KeyType"] != null && dr["Key"] != null)
                    {
                        if (dr["KeyType"].ToString().Equals("10"))
                            key = dr["Key"].ToString() + "(商贸通)";
                        else
                            key = dr["Key"].ToString();
                    }

                    // Example: 3|url shows rank 3 with a green up arrow and a result link. A value
                    // without | shows that value as the rank with an orange dash and 无, and is
                    // skipped entirely when shownonedata is false.
                    if (dr["Baidu"] != null && !string.IsNullOrEmpty(dr["Baidu"].ToString()))
                    {
                        string baidubasecount = dr["Baidu"].ToString();
                        //20150128 新增设置是否显示无数据
                        if (baidubasecount.Split('|').Length > 1 || shownonedata)
                        {
                            // Quotes are stripped from the keyword so that the hand-built JSON
                            // stays well formed.
                            string baidu = "[{\"key\":\"" + key.Replace("\"", "") + "\",\"yinqing\":\"百度\",\"paiming\":\"...\",\"typeindex\":\"2\"}]";
                            webBrowser.Document.InvokeScript("insertRow", new object[] { baidu, tempcount });

                            HtmlElement tr = webBrowser.Document.GetElementById("tr2" + tempcount);
                            if (tr != null)
                            {
                                string tempstr = baidubasecount.Split('|')[0];
                                // Width check: length times 12 above 144 means more than 12
                                // characters. For example, a 15-character value shows its first 12
                                // plus ..., while exactly 12 characters are shown whole.
                                if ((tempstr.Length * 12) > (24 * 6))
                                    tr.Children[3].InnerText = tempstr.Substring(0, 12) + "...";
                                else
                                    tr.Children[3].InnerText = tempstr;

                                tr.Children[5].InnerHtml = GatherClass.GetProspectIP(key, tempstr);

                                if (baidubasecount.Split('|').Length > 1)
                                {
                                    tr.Children[4].InnerHtml = "<label style=\"color:green;font-weight:bolder;\">↑</label>";
                                    tr.Children[6].InnerHtml = "<a style=\"color:#3366FF\" href=\"" + baidubasecount.Split('|')[1] + "\" target=\"_blank\">查看结果</a>";
                                }
                                else
                                {
                                    tr.Children[4].InnerHtml = "<label style=\"color:rgb(255,108,0);font-weight:bolder;\">—</label>";
                                    tr.Children[6].InnerHtml = "无";
                                }
                            }
                        }
                    }

                    // Same pattern for the Baidum column, with typeindex 4 and row id tr4.
                    if (dr["Baidum"] != null && !string.IsNullOrEmpty(dr["Baidum"].ToString()))
                    {
                        string baidum = dr["Baidum"].ToString();
                        //20150128 新增设置是否显示无数据
                        if (baidum.Split('|').Length > 1 || shownonedata)
                        {
                            string baidumtext = "[{\"key\":\"" + key.Replace("\"", "") + "\",\"yinqing\":\"百度（移动）\",\"paiming\":\"...\",\"typeindex\":\"4\"}]";
                            webBrowser.Document.InvokeScript("insertRow", new object[] { baidumtext, tempcount });

                            HtmlElement tr = webBrowser.Document.GetElementById("tr4" + tempcount);
                            if (tr != null)
                            {
                                string tempstr = baidum.Split('|')[0];
                                if ((tempstr.Length * 12) > (24 * 6))
                                    tr.Children[3].InnerText = tempstr.Substring(0, 12) + "...";
                                else
                                    tr.Children[3].InnerText = tempstr;

                                tr.Children[5].InnerHtml = GatherClass.GetProspectIP(key, tempstr);

                                if (baidum.Split('|').Length > 1)
                                {
                                    tr.Children[4].InnerHtml = "<label style=\"color:green;font-weight:bolder;\">↑</label>";
                                    tr.Children[6].InnerHtml = "<a style=\"color:#3366FF\" href=\"" + baidum.Split('|')[1] + "\" target=\"_blank\">查看结果</a>";
                                }
                                else
                                {
                                    tr.Children[4].InnerHtml = "<label style=\"color:rgb(255,108,0);font-weight:bolder;\">—</label>";
                                    tr.Children[6].InnerHtml = "无";
                                }
                            }
                        }
                    }

                    // Same pattern for Sogou, with typeindex 3.
                    if (dr["Sogou"] != null && !string.IsNullOrEmpty(dr["Sogou"].ToString()))
                    {
                        string sogoubase = dr["Sogou"].ToString();
                        //20150128 新增设置是否显示无数据
                        if (sogoubase.Split('|').Length > 1 || shownonedata)
                        {
                            string sogou = "[{\"key\":\"" + key.Replace("\"", "") + "\",\"yinqing\":\"搜狗\",\"paiming\":\"...\",\"typeindex\":\"3\"}]";
                            webBrowser.Document.InvokeScript("insertRow", new object[] { sogou, tempcount });

                            HtmlElement tr = webBrowser.Document.GetElementById("tr3" + tempcount);
                            if (tr != null)
                            {
                                string tempstr = sogoubase.Split('|')[0];
                                if ((tempstr.Length * 12) > (24 * 6))
                                    tr.Children[3].InnerText = tempstr.Substring(0, 12) + "...";
                                else
                                    tr.Children[3].InnerText = tempstr;

                                tr.Children[5].InnerHtml = GatherClass.GetProspectIP(key, tempstr);

                                if (sogoubase.Split('|').Length > 1)
                                {
                                    tr.Children[4].InnerHtml = "<label style=\"color:green;font-weight:bolder;\">↑</label>";
                                    tr.Children[6].InnerHtml = "<a style=\"color:#3366FF\" href=\"" + sogoubase.Split('|')[1] + "\" target=\"_blank\">查看结果</a>";
                                }
                                else
                                {
                                    tr.Children[4].InnerHtml = "<label style=\"color:rgb(255,108,0);font-weight:bolder;\">—</label>";
                                    tr.Children[6].InnerHtml = "无";
                                }
                            }
                        }
                    }

                    // Same pattern for Sogoum, with typeindex 5.
                    if (dr["Sogoum"] != null && !string.IsNullOrEmpty(dr["Sogoum"].ToString()))
                    {
                        string sogoum = dr["Sogoum"].ToString();
                        //20150128 新增设置是否显示无数据
                        if (sogoum.Split('|').Length > 1 || shownonedata)
                        {
                            string sogoumtext = "[{\"key\":\"" + key.Replace("\"", "") + "\",\"yinqing\":\"搜狗（移动）\",\"paiming\":\"...\",\"typeindex\":\"5\"}]";
                            webBrowser.Document.InvokeScript("insertRow", new object[] { sogoumtext, tempcount });

                            HtmlElement tr = webBrowser.Document.GetElementById("tr5" + tempcount);
                            if (tr != null) 
                            {
                                string tempstr = sogoum.Split('|')[0];
                                if ((tempstr.Length * 12) > (24 * 6))
                                    tr.Children[3].InnerText = tempstr.Substring(0, 12) + "...";
                                else
                                    tr.Children[3].InnerText = tempstr;

                                tr.Children[5].InnerHtml = GatherClass.GetProspectIP(key, tempstr);

                                if (sogoum.Split('|').Length > 1)
                                {
                                    tr.Children[4].InnerHtml = "<label style=\"color:green;font-weight:bolder;\">↑</label>";
                                    tr.Children[6].InnerHtml = "<a style=\"color:#3366FF\" href=\"" + sogoum.Split('|')[1] + "\" target=\"_blank\">查看结果</a>";
                                }
                                else
                                {
                                    tr.Children[4].InnerHtml = "<label style=\"color:rgb(255,108,0);font-weight:bolder;\">—</label>";
                                    tr.Children[6].InnerHtml = "无";
                                }
                            }
                        }
                    }

                    // Same pattern for the 360 column, with typeindex 1.
                    if (dr["360"] != null && !string.IsNullOrEmpty(dr["360"].ToString()))
                    {
                        string base360 = dr["360"].ToString();
                        //20150128 新增设置是否显示无数据
                        if (base360.Split('|').Length > 1 || shownonedata)
                        {
                            string so360 = "[{\"key\":\"" + key.Replace("\"", "") + "\",\"yinqing\":\"360\",\"paiming\":\"...\",\"typeindex\":\"1\"}]";
                            webBrowser.Document.InvokeScript("insertRow", new object[] { so360, tempcount });
                            HtmlElement tr = webBrowser.Document.GetElementById("tr1" + tempcount);
                            if (tr != null)
                            {
                                string tempstr = base360.Split('|')[0];
                                if ((tempstr.Length * 12) > (24 * 6))
                                    tr.Children[3].InnerText = tempstr.Substring(0, 12) + "...";
                                else
                                    tr.Children[3].InnerText = tempstr;

                                tr.Children[5].InnerHtml = GatherClass.GetProspectIP(key, tempstr);

                                if (base360.Split('|').Length > 1)
                                {
                                    tr.Children[4].InnerHtml = "<label style=\"color:green;font-weight:bolder;\">↑</label>";
                                    tr.Children[6].InnerHtml = "<a style=\"color:#3366FF\" href=\"" + base360.Split('|')[1] + "\" target=\"_blank\">查看结果</a>";
                                }
                                else
                                {
                                    tr.Children[4].InnerHtml = "<label style=\"color:rgb(255,108,0);font-weight:bolder;\">—</label>";
                                    tr.Children[6].InnerHtml = "无";
                                }
                            }
                        }
                    }

                    // Same pattern for the sm column, with typeindex 6.
                    if (dr["sm"] != null && !string.IsNullOrEmpty(dr["sm"].ToString()))
                    {
                        string sm = dr["sm"].ToString();
                        //20150128 新增设置是否显示无数据
                        if (sm.Split('|').Length > 1 || shownonedata)
                        {
                            string smtext = "[{\"key\":\"" + key.Replace("\"", "") + "\",\"yinqing\":\"神马（移动）\",\"paiming\":\"...\",\"typeindex\":\"6\"}]";
                            webBrowser.Document.InvokeScript("insertRow", new object[] { smtext, tempcount });

                            HtmlElement tr = webBrowser.Document.GetElementById("tr6" + tempcount);
                            if (tr != null)
                            {
                                string tempstr = sm.Split('|')[0];
                                if ((tempstr.Length * 12) > (24 * 6))
                                    tr.Children[3].InnerText = tempstr.Substring(0, 12) + "...";
                                else
                                    tr.Children[3].InnerText = tempstr;

                                tr.Children[5].InnerHtml = GatherClass.GetProspectIP(key, tempstr);

                                if (sm.Split('|').Length > 1)
                                {
                                    tr.Children[4].InnerHtml = "<label style=\"color:green;font-weight:bolder;\">↑</label>";
                                    tr.Children[6].InnerHtml = "<a style=\"color:#3366FF\" href=\"" + sm.Split('|')[1] + "\" target=\"_blank\">查看结果</a>";
                                }
                                else
                                {
                                    tr.Children[4].InnerHtml = "<label style=\"color:rgb(255,108,0);font-weight:bolder;\">—</label>";
                                    tr.Children[6].InnerHtml = "无";
                                }
                            }
                        }
                    }
                }
                else
                {
                    // Foreign layout: the engine values are joined with commas in the fixed order
                    // yahoo, google, aol, ask, bing; an empty value is simply left out.
                    string stringall = string.Empty;
                    if (dr["yahoo"] != null && !string.IsNullOrEmpty(dr["yahoo"].ToString()))
                    {
                        string yahoo = dr["yahoo"].ToString();
                        stringall += yahoo + ",";
                    }

                    if (dr["google"] != null && !string.IsNullOrEmpty(dr["google"].ToString()))
                    {
                        string google = dr["google"].ToString();
                        stringall += google + ",";
                    }

                    if (dr["aol"] != null && !string.IsNullOrEmpty(dr["aol"].ToString()))
                    {
                        string aol = dr["aol"].ToString();
                        stringall += aol + ",";
                    }

                    if (dr["ask"] != null && !string.IsNullOrEmpty(dr["ask"].ToString()))
                    {
                        string ask = dr["ask"].ToString();
                        stringall += ask + ",";
                    }

                    if (dr["bing"] != null && !string.IsNullOrEmpty(dr["bing"].ToString()))
                    {
                        string bing = dr["bing"].ToString();
                        stringall += bing;
                    }

                    // A keyword whose five values are all 无 is skipped when shownonedata is false.
                    if (!string.IsNullOrEmpty(stringall))
                    {
                        //20150128 新增设置是否显示无数据
                        if (stringall.Equals("无,无,无,无,无") && !shownonedata)
                            continue;

                        // Commas in the keyword become spaces so the comma list keeps its
                        // positions. For example, key a,b with values 3,无,5,1,无 sends a
                        // b,3,无,5,1,无, together with the total keyword count and the row counter.
                        webBrowser.Document.InvokeScript("insertRow", new object[] { dr["Key"].ToString().Replace(",", " ") + "," + stringall, KeywordClass.KeyWordTable.Rows.Count, tempcount });
                    }
                }
            }
        }

        #endregion

        #region 功能使用

        /// <summary>
        /// 获取相对应的关键词|排名数据列表
        /// </summary>
        public DataTable getKeywordData(string content)
        {
            // Also strips the unquoted id and align attributes, which XML cannot parse, before the
            // markup is read as XML.
            content = content.Replace("id=newtr", "").Replace("<TABLE", "<table").Replace("</TABLE", "</table").Replace("<TBODY", "<tbody").Replace("</TBODY", "</tbody")
                        .Replace("<TR", "<tr").Replace("</TR", "</tr").Replace("<TD", "<td").Replace("</TD", "</td")//XML特性，标签大小写敏感；只改标签，不改关键词
                        .Replace("id=simplenewtr", "").Replace("align=center", "").Replace("align=middle", "");

            // Removes row ids, so that for example <tr id=tr12> becomes <tr >.
            Regex r = new Regex(@"id=tr\d+>");
            MatchCollection mcs = r.Matches(content);
            foreach (Match m in mcs)
            {
                content = content.Replace(m.Value, ">");
            }

            // Pages saved in the newer layout carry name="newtable" and are parsed as one source
            // row per keyword-engine pair.
            if (content.Contains("name=\"newtable\""))
            {
                return NewProcessTable(content);
            }
            else
            {
                DataSet ds = new DataSet();
                //2014-11-14修改采集字段内容
                //只换表头整格的搜索引擎名，不改关键词
                if (content.Contains("mbaidu") && content.Contains("msogou"))
                {
                    // Two header vocabularies are mapped onto the same English names: short codes
                    // when mbaidu and msogou both appear, Chinese engine names otherwise.
                    content = content.Replace(">msogou<", ">SogouMobile<").Replace(">mbaidu<", ">BaiduMobile<").Replace(">baidu<", ">Baidu<").Replace(">so360<", ">So360<").Replace(">sogou<", ">Sogou<").Replace(">sm<", ">Shenma<");
                }
                else
                {
                    content = content.Replace(">搜狗移动<", ">SogouMobile<").Replace(">百度移动<", ">BaiduMobile<")
                               .Replace(">百度<", ">Baidu<").Replace(">360<", ">So360<").Replace(">搜狗<", ">Sogou<").Replace(">神马（UC）<", ">Shenma<");
                }
                // DTDs are rejected and no external resources are resolved while the history
                // markup is parsed.
                ds.ReadXml(XmlReader.Create(new MemoryStream(Encoding.UTF8.GetBytes(content)), new XmlReaderSettings { DtdProcessing = DtdProcessing.Prohibit, XmlResolver = null }));
                XmlDataDocument xmlDoc = new XmlDataDocument(ds);
                XslCompiledTransform xslt = new XslCompiledTransform();
                bool isuploaddata = true;
                // A BaiduMobile header means the six-engine layout, whose XSLT output is returned
                // as is; otherwise the three-engine XSLT is used and its output is widened below.
                if (content.Contains("BaiduMobile"))
                {
                    xslt.Load(ProjectPath + "/NewXSLTFile1.xslt");
                }
                else
                {
                    xslt.Load(ProjectPath + "/XSLTFile1.xslt");
                    isuploaddata = false;
                }

                // The transform writes into memory, and the stream is rewound so that ReadXml
                // reads from the start.
                MemoryStream xsltstream = new MemoryStream();
                XmlTextWriter writer = new XmlTextWriter(xsltstream, Encoding.UTF8);
                xslt.Transform(xmlDoc, null, writer);
                xsltstream.Position = 0;
                ds = new DataSet();
                ds.ReadXml(xsltstream);
                // ds was just assigned, so only the no-table case applies; callers treat the
                // returned null as having no keywords.
                if (ds == null || ds.Tables.Count == 0)
                {
                    return null;
                }
                else
                {
                    // Copies the three-engine rows into the seven-column shape used elsewhere,
                    // filling the engines that layout lacks with 无. The source columns are named
                    // baidu, So360 and sogou, as produced by that XSLT.
                    if (!isuploaddata)
                    {
                        DataTable dt = new DataTable("Table");
                        dt.Columns.Add("关键词", typeof(string));
                        dt.Columns.Add("Baidu", typeof(string));
                        dt.Columns.Add("So360", typeof(string));
                        dt.Columns.Add("Sogou", typeof(string));
                        dt.Columns.Add("Shenma", typeof(string));
                        dt.Columns.Add("SogouMobile", typeof(string));
                        dt.Columns.Add("BaiduMobile", typeof(string));

                        foreach (DataRow sdr in ds.Tables[0].Rows)
                        {
                            DataRow tempdr = dt.NewRow();
                            tempdr["关键词"] = sdr["关键词"];
                            tempdr["Baidu"] = sdr["baidu"];
                            tempdr["So360"] = sdr["So360"];
                            tempdr["Sogou"] = sdr["sogou"];
                            tempdr["Shenma"] = "无";
                            tempdr["SogouMobile"] = "无";
                            tempdr["BaiduMobile"] = "无";
                            dt.Rows.Add(tempdr);
                        }

                        return dt;
                    }
                    else return ds.Tables[0];
                }
            }
        }

        /// <summary>
        /// Parses a newtable page. Label and link elements are removed, ampersands are escaped, and
        /// XSLTFile2 turns the markup into rows of keyword, engine and rank, which are then pivoted
        /// into one row per keyword.
        /// </summary>
        private DataTable NewProcessTable(string content)
        {
            // Non-greedy and Singleline, so each LABEL element is cut out on its own even when it
            // spans lines; case is ignored.
            Regex r = new Regex("<LABEL(.*?)</LABEL>", RegexOptions.IgnoreCase | RegexOptions.Singleline);
            MatchCollection mcs = r.Matches(content);
            foreach (Match m in mcs)
            {
                content = content.Replace(m.Value, "");
            }

            r = new Regex("<A(.*?)</A>", RegexOptions.IgnoreCase | RegexOptions.Singleline);
            mcs = r.Matches(content);
            foreach (Match m in mcs)
            {
                content = content.Replace(m.Value, "");
            }

            //处理&符号
            if (content.Contains("&"))
                content = content.Replace("&", "&amp;");

            DataSet ds = new DataSet();
            // Same parser settings as in getKeywordData.
            ds.ReadXml(XmlReader.Create(new MemoryStream(Encoding.UTF8.GetBytes(content)), new XmlReaderSettings { DtdProcessing = DtdProcessing.Prohibit, XmlResolver = null }));
            XmlDataDocument xmlDoc = new XmlDataDocument(ds);
            XslCompiledTransform xslt = new XslCompiledTransform();
            // XSLTFile2 must be in the startup folder; Load throws if it cannot read it.
            xslt.Load(ProjectPath + "/XSLTFile2.xslt");

            MemoryStream xsltstream = new MemoryStream();
            XmlTextWriter writer = new XmlTextWriter(xsltstream, Encoding.UTF8);
            xslt.Transform(xmlDoc, null, writer);
            xsltstream.Position = 0;
            ds = new DataSet();
            ds.ReadXml(xsltstream);

            DataTable dt = new DataTable("Table");
            dt.Columns.Add("关键词", typeof(string));
            dt.Columns.Add("Baidu", typeof(string));
            dt.Columns.Add("So360", typeof(string));
            dt.Columns.Add("Sogou", typeof(string));
            dt.Columns.Add("Shenma", typeof(string));
            dt.Columns.Add("SogouMobile", typeof(string));
            dt.Columns.Add("BaiduMobile", typeof(string));

            // tdr is the row being filled; each engine starts as 无 until a matching source row
            // supplies a rank.
            DataRow tdr = dt.NewRow();
            tdr["Baidu"] = "无";
            tdr["So360"] = "无";
            tdr["Sogou"] = "无";
            tdr["Shenma"] = "无";
            tdr["SogouMobile"] = "无";
            tdr["BaiduMobile"] = "无";

            if (ds != null && ds.Tables.Count > 0)
            {
                // Consecutive source rows with the same keyword merge into one row. Example: (k1,
                // 百度, 3), (k1, 360, 5), (k2, 百度, 1) give k1 with Baidu 3 and So360 5, and k2 with
                // Baidu 1, the rest 无. A keyword that shows up again after another one starts a
                // second row.
                foreach (DataRow dr in ds.Tables[0].Rows)
                {
                    // Compared as text, so a DBNull cell and an empty string count as equal.
                    if (tdr["关键词"].ToString() != dr["_关键词"].ToString())
                    {
                        // For the first keyword, 关键词 is still DBNull, whose text is empty, so no
                        // blank row is added.
                        if (tdr["关键词"].ToString() != "")
                        {
                            dt.Rows.Add(tdr);
                            tdr = dt.NewRow();
                            tdr["Baidu"] = "无";
                            tdr["So360"] = "无";
                            tdr["Sogou"] = "无";
                            tdr["Shenma"] = "无";
                            tdr["SogouMobile"] = "无";
                            tdr["BaiduMobile"] = "无";
                        }
                            
                        tdr["关键词"] = dr["_关键词"];
                    }

                    // Engine names are matched exactly, including full-width and half-width
                    // bracket spellings of the mobile names; an unknown name leaves the row
                    // unchanged.
                    if (dr["搜索引擎"].ToString() == "百度")
                    {
                        tdr["Baidu"] = dr["排名"];
                    }
                    else if (dr["搜索引擎"].ToString() == "360")
                    {
                        tdr["So360"] = dr["排名"];
                    }
                    else if (dr["搜索引擎"].ToString() == "搜狗")
                    {
                        tdr["Sogou"] = dr["排名"];
                    }
                    else if (dr["搜索引擎"].ToString() == "神马（UC）" || dr["搜索引擎"].ToString() == "神马（移动）" || dr["搜索引擎"].ToString() == "神马(移动)")
                    {
                        tdr["Shenma"] = dr["排名"];
                    }
                    else if (dr["搜索引擎"].ToString() == "百度移动" || dr["搜索引擎"].ToString() == "百度（移动）" || dr["搜索引擎"].ToString() == "百度(移动)")
                    {
                        tdr["BaiduMobile"] = dr["排名"];
                    }
                    else if (dr["搜索引擎"].ToString() == "搜狗移动" || dr["搜索引擎"].ToString() == "搜狗（移动）" || dr["搜索引擎"].ToString() == "搜狗(移动)")
                    {
                        tdr["SogouMobile"] = dr["排名"];
                    }
                }
                // Adds the last row being built; when the transform produced no table, the result
                // stays without rows.
                dt.Rows.Add(tdr);
            }

            // Passes the result through Merge into a DataSet named NewDataSet and returns that
            // set's first table.
            DataSet tempds = new DataSet("NewDataSet");
            tempds.Merge(dt);
            return tempds.Tables[0];
        }

        #endregion

        #region 窗体事件

        /// <summary>
        /// 初始化自定义按钮
        /// </summary>
        private void InitControl()
        {
            // Tooltips for the three custom caption buttons.
            toolTip1.SetToolTip(btnMini, "最小化");
            toolTip1.SetToolTip(btnMax, "最大化");
            toolTip1.SetToolTip(btnClose, "关闭窗体");

            // Each button switches to its hover image from the resources on enter and back to its
            // normal image on leave.
            this.btnMini.MouseEnter += new EventHandler((o, ee) =>
            {
                this.btnMini.BackgroundImage = Resources.悬停最小化;
            });
            this.btnMini.MouseLeave += new EventHandler((o, ee) =>
            {
                this.btnMini.BackgroundImage = Resources.窗体最小;
            });
            this.btnMini.Click += new EventHandler(btnMini_Click);

            this.btnMax.MouseEnter += new EventHandler((o, ee) =>
            {
                this.btnMax.BackgroundImage = Resources.悬停窗体最大;
            });
            this.btnMax.MouseLeave += new EventHandler((o, ee) =>
            {
                this.btnMax.BackgroundImage = Resources.窗体最大;
            });
            this.btnMax.Click += new EventHandler(btnMax_Click);

            this.btnClose.MouseEnter += new EventHandler((o, ee) =>
            {
                this.btnClose.BackgroundImage = Resources.悬停关闭;
            });
            this.btnClose.MouseLeave += new EventHandler((o, ee) =>
            {
                this.btnClose.BackgroundImage = Resources.关闭;
            });
            this.btnClose.Click += new EventHandler(btnClose_Click);
        }

        /// <summary>
        /// 最大化窗体
        /// </summary>
        void btnMax_Click(object sender, EventArgs e)
        {
            // Toggles the maximized state. Before maximizing, MaximumSize is set to the primary
            // screen's working area, so the borderless form stops at the taskbar instead of
            // covering the whole screen.
            if (this.WindowState == FormWindowState.Maximized)
            {
                this.WindowState = FormWindowState.Normal;
            }
            else
            {
                this.MaximumSize = new Size(Screen.PrimaryScreen.WorkingArea.Width, Screen.PrimaryScreen.WorkingArea.Height);
                this.WindowState = FormWindowState.Maximized;
            }
        }

        /// <summary>
        /// 关闭窗体
        /// </summary>
        void btnClose_Click(object sender, EventArgs e)
        {
            // Hides instead of closing; a caller using ShowDialog gets OK back, and the form
            // instance is kept, so a running timer keeps polling.
            this.DialogResult = DialogResult.OK;
            this.Hide();
        }

        /// <summary>
        /// 最小化
        /// </summary>
        void btnMini_Click(object sender, EventArgs e)
        {
            // Minimizes only; polling and the helper carry on.
            this.WindowState = FormWindowState.Minimized;
        }
        #endregion

    }
}
