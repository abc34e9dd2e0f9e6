/*
 * Checks the ranking pipeline end to end: Ranking.Real.exe is started with the same kind of
 * argument string Rankingfrm uses, and its progress snapshot and HTML history are read back
 * through Rankingfrm.getKeywordData. The other tests feed getKeywordData three history table
 * layouts and call the private timer handler through reflection. Rows flattens any result table
 * into the keyword plus six engine columns in a fixed order, so every layout is compared as the
 * same seven-string row.
 */
using System;
using System.Data;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Runtime.Serialization.Formatters.Binary;
using Company.cube.Forms;
using Company.cube.Library;
using Xunit;

namespace Company.cube.Tests
{
    /// <summary>
    /// 关键词排名：Ranking.Real 的查询结果和历史记录
    /// </summary>
    public class RankingTests
    {
        public RankingTests()
        {
            FormsTests.Setup();
        }

        static string[][] Rows(DataTable table)
        {
            return table.Rows.Cast<DataRow>().Select(r => new[] { "关键词", "Baidu", "So360", "Sogou", "Shenma", "SogouMobile", "BaiduMobile" }.Select(c => r[c].ToString()).ToArray()).ToArray();
        }

        static DataTable Read(string history)
        {
            using (Rankingfrm frm = new Rankingfrm())
            {
                return frm.getKeywordData(history);
            }
        }

        [Fact]
        public void RankingReal_StartedAsRankingfrmStartsIt_WritesProgressAndHistory()
        {
            UserConfig config = new UserConfig { CID = "1001", URL = "localhost" };
            string keypath = Rankingfrm.ProjectPath + "/1001/key";
            // The key file is built first and read back later as the expected keyword list.
            KeywordClass.StartGetKeys(config);
            FormsTests.WaitFor(() => File.Exists(keypath) && KeywordClass.KeyWordState);
            // Old history files are deleted, so the newest-first listing below can return only the
            // file this run writes.
            foreach (string old in Directory.GetFiles(Rankingfrm.ProjectPath, "*.html", SearchOption.AllDirectories)) File.Delete(old);

            // 百度、360、百度（移动），2页，含商贸通词
            Process p = Process.Start(new ProcessStartInfo(Rankingfrm.ProjectPath + "/Ranking.Real.exe", "1001|1|5|110001|2|1") { UseShellExecute = false });
            // Two-minute limit; a hung process fails the assert instead of blocking the suite.
            Assert.True(p.WaitForExit(120000));

            // The file named 100.00% plus the CID is the final progress snapshot, a
            // binary-serialized DataTable. Sogou is not among the chosen engines, so its cell is
            // still empty here.
            DataTable last = (DataTable)new BinaryFormatter().Deserialize(File.OpenRead(Rankingfrm.ProjectPath + "/temp/100.00%1001"));
            Assert.Equal("", last.Rows[0]["Sogou"].ToString());
            // The first entry of the newest-first list is this run's history file.
            string history = ServiceEntry.GetLocalString(config, Rankingfrm.ProjectPath).Split('|')[0];
            string[][] rows = Rows(Read(File.ReadAllText(Rankingfrm.ProjectPath + "/1001/" + history)));
            DataTable keys = new DataTable();
            keys.ReadXml(keypath);
            // Every keyword gets a row, ranked or not.
            Assert.Equal(keys.Rows.Count, rows.Length);
            // Unranked cells read 无, and once loaded from history the engines that were not run
            // (Sogou, Shenma, Sogou mobile) also read 无, unlike the empty cell in the snapshot.
            Assert.Contains(new[] { "不锈钢管", "2", "2", "无", "无", "无", "2" }, rows);
            Assert.Contains(new[] { "上海不锈钢管", "1", "1", "无", "无", "无", "1" }, rows);
            Assert.Contains(new[] { "精密无缝管", "无", "无", "无", "无", "无", "无" }, rows);
        }

        [Fact]
        public void TimerTick_ReadsAResultFileAgain_WhenItCouldNotBeRead()
        {
            using (Rankingfrm frm = new Rankingfrm { Tag = new UserConfig { CID = "1009", URL = "localhost", SerialNo = "1" } })
            {
                frm.Show();
                // The static timer is replaced with a new one before ticking, and it is stopped at
                // the end so it cannot keep firing after this test.
                Rankingfrm.m_Timer = new System.Windows.Forms.Timer();
                MethodInfo tick = typeof(Rankingfrm).GetMethod("m_Timer_Tick", BindingFlags.NonPublic | BindingFlags.Instance);
                FieldInfo progress = typeof(Rankingfrm).GetField("progress", BindingFlags.NonPublic | BindingFlags.Instance);
                Directory.CreateDirectory(Rankingfrm.ProjectPath + "/temp");
                // A progress file is named by the percentage, a % sign and the CID, so 50.00%1009
                // should set progress to 50.
                string file = Rankingfrm.ProjectPath + "/temp/50.00%1009";

                // 进度文件还没写完
                File.WriteAllText(file, "");
                // An empty file cannot be deserialized; the tick must swallow that and leave
                // progress at 0, so a later tick can read the file again.
                tick.Invoke(frm, new object[] { null, EventArgs.Empty });
                Assert.Equal(0f, (float)progress.GetValue(frm));

                using (FileStream fs = File.Create(file)) new BinaryFormatter().Serialize(fs, new DataTable("Ranking"));
                tick.Invoke(frm, new object[] { null, EventArgs.Empty });
                // Once the file holds a valid serialized table, the same tick reads it and
                // progress takes 50 from the name.
                Assert.Equal(50f, (float)progress.GetValue(frm));
                Rankingfrm.m_Timer.Stop();
                File.Delete(file);
            }
        }

        [Fact]
        public void GetKeywordData_NewTable_GivesOneRowPerKeyword()
        {
            // The newest layout has one row per keyword and engine. Rows for the same keyword
            // merge into one output row, and each rank goes to the column of the engine named in
            // the third cell, so 钢管 gets 2 under Baidu and 7 under BaiduMobile. The header row is
            // dropped, and the markup in the trend and result cells must not get in the way.
            string history = "<table name=\"newtable\"><tbody><tr><td>序号</td><td>关键词</td><td>搜索引擎</td><td>排名</td><td>趋势</td><td>预计访问</td><td>结果</td></tr>"
                + "<tr><td>1</td><td>钢管</td><td>百度</td><td>2</td><td><label>↑</label></td><td>90</td><td><a href=\"http://x/?a=1&b=2\">查看结果</a></td></tr>"
                + "<tr><td>2</td><td>钢管</td><td>百度（移动）</td><td>7</td><td></td><td>40</td><td>无</td></tr>"
                + "<tr><td>3</td><td>管件（商贸通）</td><td>360</td><td>5</td><td></td><td>60</td><td>无</td></tr></tbody></table>";
            Assert.Equal(new[] { new[] { "钢管", "2", "无", "无", "无", "无", "7" }, new[] { "管件（商贸通）", "无", "5", "无", "无", "无", "无" } }, Rows(Read(history)));
        }

        [Fact]
        public void GetKeywordData_TableWithMobileEngines()
        {
            // This layout has one column per engine, already in Rows' order, so the cells pass
            // through unchanged.
            string history = "<table><tbody><tr><td>关键词</td><td>百度</td><td>360</td><td>搜狗</td><td>神马（UC）</td><td>搜狗移动</td><td>百度移动</td></tr>"
                + "<tr><td>钢管</td><td>1</td><td>2</td><td>3</td><td>4</td><td>5</td><td>6</td></tr></tbody></table>";
            Assert.Equal(new[] { new[] { "钢管", "1", "2", "3", "4", "5", "6" } }, Rows(Read(history)));
        }

        [Fact]
        public void GetKeywordData_OldestTable()
        {
            // The oldest layout has only the first three engines, so the three mobile columns are
            // filled with 无.
            string history = "<table><tbody><tr><td>关键词</td><td>百度</td><td>360</td><td>搜狗</td></tr>"
                + "<tr><td>钢管</td><td>1</td><td>2</td><td>3</td></tr><tr><td>管件</td><td>无</td><td>7</td><td>无</td></tr></tbody></table>";
            Assert.Equal(new[] { new[] { "钢管", "1", "2", "3", "无", "无", "无" }, new[] { "管件", "无", "7", "无", "无", "无", "无" } }, Rows(Read(history)));
        }
    }
}
