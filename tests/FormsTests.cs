/*
 * Drives the three forms through their real event handlers under a display, so the assembly
 * attribute turns off parallel runs across test classes. Every test class calls Setup from its
 * constructor, so the encoder and the program folder are fixed before any form or library code
 * runs. WaitFor pumps the message loop while background work finishes. Click raises a control's
 * protected click handler for controls that are not buttons.
 */
using System;
using System.Reflection;
using System.Threading;
using System.Web.Util;
using System.Windows.Forms;
using Company.cube.Class;
using Company.cube.Forms;
using Company.cube.Library;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace Company.cube.Tests
{
    /// <summary>
    /// 窗体：主窗体、微信窗口、排名窗口（需要显示器，xvfb-run）
    /// </summary>
    public class FormsTests
    {
        public FormsTests()
        {
            Setup();
        }

        /// <summary>
        /// 测试宿主的 AppDomain 里，Mono 的 HttpUtility 第一次取编码器时会换掉配置系统，之后读不到 appSettings，所以先设好编码器；
        /// 程序目录指向测试输出目录
        /// </summary>
        internal static void Setup()
        {
            HttpEncoder.Current = new HttpEncoder();
            Rankingfrm.ProjectPath = AppDomain.CurrentDomain.BaseDirectory;
        }

        /// <summary>
        /// Polls for up to 60 seconds, calling Application.DoEvents between 50 ms sleeps so pending
        /// window messages are processed while waiting. The final assert checks the condition
        /// again, so a timeout fails the test instead of returning quietly.
        /// </summary>
        internal static void WaitFor(Func<bool> done)
        {
            DateTime end = DateTime.Now.AddSeconds(60);
            while (!done() && DateTime.Now < end)
            {
                Application.DoEvents();
                Thread.Sleep(50);
            }
            Assert.True(done());
        }

        /// <summary>
        /// OnClick is protected on Control, so reflection is the way to raise Click on a panel;
        /// calling it directly runs the handlers with no check of visible or enabled state.
        /// </summary>
        static void Click(Control control)
        {
            typeof(Control).GetMethod("OnClick", BindingFlags.NonPublic | BindingFlags.Instance).Invoke(control, new object[] { EventArgs.Empty });
        }

        [Fact]
        public void Mainfrm_MakesConfigFromSettings_AndHandsItToSiteCheck()
        {
            // The flag is static and shared with the site-check runs in StubTests, so it is
            // cleared before this form starts a check.
            CStatusCheck.finished = false;
            using (Mainfrm frm = new Mainfrm())
            {
                frm.Show();
                Thread.Sleep(500);
                WaitFor(() => KeywordClass.KeyWordState && CKeyword.KeyWordState);

                // The click is made only after both keyword loaders, which the form starts on its
                // own, report done.
                Button check = (Button)frm.Controls.Find("btnCheck", true)[0];
                check.PerformClick();
                // The button being enabled again is taken as the end of the check.
                WaitFor(() => check.Enabled);

                // The test never sets these values; they show which config the form built and
                // handed to the site check.
                Assert.Equal("1001", CStatusCheck.config.CID);
                Assert.Equal("localhost", CStatusCheck.config.URL);
                Assert.Equal("1001-2026", CStatusCheck.config.SerialNo);
                Assert.StartsWith("得分：", frm.Controls.Find("lblPoints", true)[0].Text);
            }
        }

        [Fact]
        public void Weixinfrm_ClosesOnConfirmPanel()
        {
            Weixinfrm frm = new Weixinfrm();
            frm.Show();
            // A shown, non-modal form is disposed when it closes, so the panel click must leave it
            // disposed without any using block.
            Click(frm.Controls.Find("panel2", true)[0]);
            Assert.True(frm.IsDisposed);
        }

        [Fact]
        public void Rankingfrm_OpensWithOwner_AndCloseButtonHidesIt()
        {
            using (Form owner = new Form { Text = "owner" })
            using (Rankingfrm frm = new Rankingfrm { Tag = new UserConfig { CID = "1001", URL = "localhost", SerialNo = "1" } })
            {
                owner.Show();
                frm.Show(owner);
                Assert.NotNull(frm.Controls.Find("panel_titleleft", true)[0].BackgroundImage);
                Click(frm.Controls.Find("btnClose", true)[0]);
                // The form is hidden rather than disposed, and its DialogResult is OK, so a caller
                // that showed it as a dialog sees success.
                Assert.False(frm.Visible);
                Assert.Equal(DialogResult.OK, frm.DialogResult);
            }
        }
    }
}
