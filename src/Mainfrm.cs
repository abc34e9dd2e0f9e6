/*
 * 主窗体：加载时由配置生成客户资料并开始采集关键词；三个按钮分别打开关键词排名、网站检测和微信窗口。
 */
using System;
using System.Configuration;
using System.Text.RegularExpressions;
using System.Threading;
using System.Windows.Forms;
using Company.cube.Class;
using Company.cube.Forms;
using Company.cube.Library;

namespace Company.cube
{
    public partial class Mainfrm : Form
    {
        UserConfig config = null;
        Rankingfrm rankingfrm = null;

        public Mainfrm()
        {
            InitializeComponent();
        }

        #region 窗体事件
        private void Mainfrm_Load(object sender, EventArgs e)
        {
            config = new UserConfig();
            config.CID = ConfigurationManager.AppSettings["CID"];
            config.URL = ConfigurationManager.AppSettings["URL"];
            config.SerialNo = ConfigurationManager.AppSettings["SerialNo"];

            //排名查询用的关键词
            KeywordClass.StartGetKeys(config);
            //采集并上传关键词
            CKeyword.StartGetKeys(config, config.URL);
        }

        /// <summary>
        /// 关键词排名
        /// </summary>
        private void btnRanking_Click(object sender, EventArgs e)
        {
            if (rankingfrm == null)
            {
                rankingfrm = new Rankingfrm();
                rankingfrm.Tag = config;
            }
            rankingfrm.ShowDialog(this);
        }

        /// <summary>
        /// 网站检测，每次运行只检测一次，之后显示同一结果
        /// </summary>
        private void btnCheck_Click(object sender, EventArgs e)
        {
            if (CStatusCheck.finished)
            {
                ShowStatus();
                return;
            }
            btnCheck.Enabled = false;
            lblPoints.Text = "正在检测...";
            CStatusCheck.config = config;
            new Thread(() =>
            {
                try
                {
                    CStatusCheck.GetStatusInfo();
                    CStatusCheck.StartCheck();
                }
                catch { }
                Invoke(new MethodInvoker(ShowStatus));
            }).Start();
        }

        private void ShowStatus()
        {
            btnCheck.Enabled = true;
            if (!CStatusCheck.finished)
            {
                lblPoints.Text = "检测失败";
                return;
            }
            lblPoints.Text = "得分：" + CStatusCheck.points;
            txtResult.Text = Regex.Replace(CStatusCheck.result.Replace("&nbsp;", " "), "<[^>]+>", Environment.NewLine);
        }

        /// <summary>
        /// 微信
        /// </summary>
        private void btnWeixin_Click(object sender, EventArgs e)
        {
            using (Weixinfrm frm = new Weixinfrm())
            {
                frm.ShowDialog(this);
            }
        }
        #endregion
    }
}
