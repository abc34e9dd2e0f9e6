/*
 * Runs keyword gathering and the site check against the stub server and checks what the code
 * writes to disk and posts back. The shared config with CID 1001 matches data the stub serves, and
 * CID 1002 selects a site without news or a snapshot. RunCheck resets CStatusCheck's static fields
 * before each check, because they carry the score and report between runs.
 */
using System;
using System.Data;
using System.IO;
using System.Linq;
using System.Runtime.Serialization.Formatters.Binary;
using System.Text;
using Company.cube.Class;
using Company.cube.Forms;
using Company.cube.Library;
using Xunit;

namespace Company.cube.Tests
{
    /// <summary>
    /// 关键词采集和网站检测，经替身服务器（run.sh test 启动）
    /// </summary>
    public class StubTests
    {
        static readonly UserConfig config = new UserConfig { CID = "1001", URL = "localhost", SerialNo = "1001-2026" };
        /// <summary>
        /// The distinct keytype values a complete key list must hold, in ascending order as Types
        /// returns them.
        /// </summary>
        static readonly int[] allTypes = { 1, 2, 3, 4, 6, 8, 9, 10 };

        public StubTests()
        {
            FormsTests.Setup();
        }

        static int[] Types(DataTable keys)
        {
            // Distinct and sorted, so the comparison with allTypes ignores row order and repeats.
            return keys.Rows.Cast<DataRow>().Select(r => Convert.ToInt32(r["keytype"])).Distinct().OrderBy(t => t).ToArray();
        }

        static string RepoFolder()
        {
            DirectoryInfo dir = new DirectoryInfo(AppDomain.CurrentDomain.BaseDirectory);
            while (!Directory.Exists(Path.Combine(dir.FullName, "stubs"))) dir = dir.Parent;
            return dir.FullName;
        }

        #region 关键词采集
        [Fact]
        public void KeywordClass_WritesKeysOfEveryType_FromServiceSiteAndSearch()
        {
            string keypath = Rankingfrm.ProjectPath + "/" + config.CID + "/key";
            // Removing the file and the static table means the check below sees only what this
            // gather produces.
            File.Delete(keypath);
            KeywordClass.KeyWordTable = null;

            KeywordClass.StartGetKeys(config);
            FormsTests.WaitFor(() => File.Exists(keypath) && KeywordClass.KeyWordState);

            DataTable keys = new DataTable();
            keys.ReadXml(keypath);
            Assert.Equal(allTypes, Types(keys));
            // Each sampled keyword must appear exactly once under its type, and 铸铁管 must not
            // appear at all.
            Assert.Single(keys.Select("keyname='上海不锈钢管' and keytype='6'"));
            Assert.Single(keys.Select("keyname='不锈钢管加工' and keytype='8'"));
            Assert.Single(keys.Select("keyname='杭州不锈钢管' and keytype='10'"));
            Assert.Empty(keys.Select("keyname='铸铁管'"));
        }

        [Fact]
        public void CKeyword_WritesKeyFile_AndUploadsIt()
        {
            // CKeyword caches its list in the working folder, named after the site URL plus .key,
            // while the stub stores uploads under the CID.
            string filepath = Environment.CurrentDirectory + "/localhost.key";
            string upload = RepoFolder() + "/stubs/StubServer/bin/Debug/net48/uploads/1001.key";
            File.Delete(filepath);
            File.Delete(upload);

            CKeyword.StartGetKeys(config, config.URL);
            FormsTests.WaitFor(() => File.Exists(filepath) && CKeyword.KeyWordState);

            // Both files are binary-serialized DataTables, and the uploaded copy must have the
            // same row count as the local one.
            DataTable keys = (DataTable)new BinaryFormatter().Deserialize(new MemoryStream(File.ReadAllBytes(filepath)));
            Assert.Equal(allTypes, Types(keys));
            DataTable uploaded = (DataTable)new BinaryFormatter().Deserialize(new MemoryStream(File.ReadAllBytes(upload)));
            Assert.Equal(keys.Rows.Count, uploaded.Rows.Count);

            // 缓存文件是新的但读不出时重新采集；产品没有短语长尾词时用 c2.txt 的后缀，不用类别的短语词
            File.WriteAllText(filepath, "corrupt");
            // Same URL, so the same cache file is hit, but with an unreadable payload; the new CID
            // makes the assertions depend on a fresh gather.
            CKeyword.StartGetKeys(new UserConfig { CID = "1002", URL = "localhost" }, config.URL);
            FormsTests.WaitFor(() => CKeyword.KeyWordTable != null && CKeyword.KeyWordState);
            keys = (DataTable)new BinaryFormatter().Deserialize(new MemoryStream(File.ReadAllBytes(filepath)));
            Assert.Single(keys.Select("keyname='阀门厂家'"));
            Assert.Single(keys.Select("keyname='球阀浦东'"));
            Assert.Empty(keys.Select("keyname='球阀厂家'"));
        }
        #endregion

        #region 网站检测
        static void RunCheck(UserConfig checkConfig)
        {
            // Points start at 100 and each failed item subtracts from them, so leftovers from an
            // earlier check would skew the score.
            CStatusCheck.points = 100;
            CStatusCheck.result = string.Empty;
            CStatusCheck.finished = false;
            CStatusCheck.config = checkConfig;
            // The status data is fetched first and the check then runs; the tests assert right
            // after, so StartCheck finishes before it returns.
            CStatusCheck.GetStatusInfo();
            CStatusCheck.StartCheck();
        }

        [Fact]
        public void CStatusCheck_PostsScoreAndReport_FromTheData()
        {
            RunCheck(config);

            // 关键词密度两个不在2%~8%之间 -10，新闻超过14天 -10，快照超过7天 -10
            Assert.True(CStatusCheck.finished);
            // 100 minus three deductions of 10 gives 70.
            Assert.Equal(70, CStatusCheck.points);
            string result = CStatusCheck.result;
            Assert.Contains("空间检测", result);
            Assert.Contains("标题长度：25个字符", result);
            Assert.Contains("无缝钢管&nbsp;&nbsp;&nbsp;密度:7.37", result);
            Assert.Contains("新闻共有2篇", result);
            Assert.Contains("百度快照时间为：2026-11-20,已超过7天没有更新", result);
            Assert.Contains("百度收录量：约5", result);
            Assert.Contains("外链数量：约2", result);

            // The score and report must also reach the service: the stored row keeps points as the
            // string 70 and memo as the exact report text.
            DataTable status = ServiceEntry.GetSiteStatus(config);
            Assert.Equal(1, status.Rows.Count);
            Assert.Equal("70", status.Rows[0]["points"]);
            Assert.Equal(result, status.Rows[0]["memo"]);
        }

        [Fact]
        public void CStatusCheck_SiteWithNoSnapshotAndNoNews()
        {
            RunCheck(new UserConfig { CID = "1002", URL = "localhost" });

            // 三个关键词密度为0 -15，没有新闻 -20，没有首页快照 -20
            Assert.Equal(45, CStatusCheck.points);
            Assert.Contains("您还没有添加过新闻", CStatusCheck.result);
            Assert.Contains("百度首页没有该网站的首页快照", CStatusCheck.result);
            Assert.Contains("百度收录量：约0", CStatusCheck.result);
        }
        #endregion

        #region 服务端和网站
        [Fact]
        public void GetServiceData_AnswersTheQueriesAsCallersWriteThem()
        {
            // One request holds several table queries, and the results come back as tables in
            // query order. The News query with pagesize -1 answers with a single value, 2, the
            // same news count the site check reports.
            DataSet ds = ServiceEntry.GetServiceData(config, "<common><ProductType needitem=\"distinct TypeName as keyname\" IsDel=\"0\" /><Keyinfo needitem=\"keyname,1 as keytype\" IsDel=\"0\"/><News pagesize=\"-1\" IsDel=\"0\"/></common>");
            Assert.Equal(new object[] { "不锈钢管", "精密无缝管" }, ds.Tables[0].Rows.Cast<DataRow>().Select(r => r["keyname"]).ToArray());
            Assert.Equal(4, ds.Tables[1].Rows.Count);
            // The constant 1 in needitem comes back as an int, not a string.
            Assert.Equal(1, ds.Tables[1].Rows[0]["keytype"]);
            Assert.Equal(2, (int)ds.Tables[2].Rows[0][0]);

            // pagesize 1 with orderby id desc returns only the newest item's begintime.
            DataTable newest = ServiceEntry.GetServiceData(config, "<News needitem=\"begintime\" pagesize=\"1\" IsDel=\"0\" orderby=\"id desc\"/>").Tables[0];
            Assert.Equal("2025-11-20 10:00:00", newest.Rows.Cast<DataRow>().Single()[0]);
        }

        [Fact]
        public void MissingSiteFile_IsNotFound_AndItsPageAnswersDollar()
        {
            // RemoteFileExists tells a present file from a missing one, and GetHttpPage on a
            // missing page returns text starting with $, like GatherClass's other failures.
            Assert.True(GatherClass.RemoteFileExists("http://localhost/supply/seo.txt"));
            Assert.False(GatherClass.RemoteFileExists("http://localhost/supply/none.txt"));
            Assert.StartsWith("$", GatherClass.GetHttpPage("http://localhost/none.txt", Encoding.Default));
        }
        #endregion
    }
}
