/*
 * Pins GatherClass's rules for cutting text between marks and ServiceEntry's listing of local
 * history files, using plain strings and a throwaway temp folder.
 */
using System;
using System.Collections;
using System.IO;
using Company.cube.Library;
using Xunit;

namespace Company.cube.Tests
{
    /// <summary>
    /// 网页采集的截取规则和本地历史记录
    /// </summary>
    public class LibraryTests
    {
        [Fact]
        public void GetArray_TakesEveryPieceBetweenMarks_KeepingMarksOnRequest()
        {
            // The trailing <b>3 has no end mark, so it yields no piece: GetArray returns only 1
            // and 2, and keeps the start mark when the first flag is true.
            string html = "<b>1</b>x<b>2</b><b>3";
            Assert.Equal(new ArrayList { "1", "2" }, GatherClass.GetArray(html, "<b>", "</b>", false, false));
            Assert.Equal(new ArrayList { "<b>1", "<b>2" }, GatherClass.GetArray(html, "<b>", "</b>", true, false));
            // With the second flag true the end mark is kept instead, and GetBody returns only the
            // first piece, 1</b>.
            Assert.Equal("1</b>", GatherClass.GetBody(html, "<b>", "</b>", false, true));
        }

        [Fact]
        public void GetBody_AnswersDollar_WhenNoPieceIsFound()
        {
            // Failure is signalled in-band by a leading $, not by an exception or an empty string.
            Assert.StartsWith("$", GatherClass.GetBody("<i>1</i>", "<b>", "</b>", false, false));
        }

        [Fact]
        public void GetProspectIP_CountsOnlyPageOne()
        {
            // With 10 the value comes back as given, while 11 and the non-numeric 无 both give 0.
            Assert.Equal("10", GatherClass.GetProspectIP("k", "10"));
            Assert.Equal("0", GatherClass.GetProspectIP("k", "11"));
            Assert.Equal("0", GatherClass.GetProspectIP("k", "无"));
        }

        [Fact]
        public void GetLocalString_ListsHistoryNewestFirst()
        {
            string path = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString());
            Directory.CreateDirectory(path + "/7");
            File.WriteAllText(path + "/7/old.html", "");
            File.WriteAllText(path + "/7/new.html", "");
            // The .txt file must be left out of the listing, so only .html files count.
            File.WriteAllText(path + "/7/note.txt", "");
            // Backdating old.html makes the order depend on write time: new.html comes first, and
            // each name ends with a | separator.
            File.SetLastWriteTime(path + "/7/old.html", DateTime.Now.AddDays(-1));
            UserConfig config = new UserConfig { CID = "7" };

            Assert.Equal("new.html|old.html|", ServiceEntry.GetLocalString(config, path));
            // A CID with no folder gives an empty string, not an error.
            Assert.Equal("", ServiceEntry.GetLocalString(new UserConfig { CID = "8" }, path));
            Directory.Delete(path, true);
        }
    }
}
