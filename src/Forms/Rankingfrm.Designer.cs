namespace Company.cube.Forms
{
    partial class Rankingfrm
    {
        /// <summary>
        /// 必需的设计器变量。
        /// </summary>
        private System.ComponentModel.IContainer components = null;

        /// <summary>
        /// 清理所有正在使用的资源。
        /// </summary>
        /// <param name="disposing">如果应释放托管资源，为 true；否则为 false。</param>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Windows 窗体设计器生成的代码

        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(Rankingfrm));
            this.panel_titleleft = new System.Windows.Forms.Panel();
            this.webBrowser = new System.Windows.Forms.WebBrowser();
            this.btnClose = new System.Windows.Forms.PictureBox();
            this.btnMini = new System.Windows.Forms.PictureBox();
            this.splitpress = new System.Windows.Forms.SplitContainer();
            this.panel_split = new System.Windows.Forms.Panel();
            this.toolTip1 = new System.Windows.Forms.ToolTip(this.components);
            this.btnMax = new System.Windows.Forms.PictureBox();
            this.panel_top = new System.Windows.Forms.Panel();
            this.panel_controlbox = new System.Windows.Forms.Panel();
            this.toolTip2 = new System.Windows.Forms.ToolTip(this.components);
            ((System.ComponentModel.ISupportInitialize)(this.btnClose)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.btnMini)).BeginInit();
            this.splitpress.SuspendLayout();
            this.panel_split.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.btnMax)).BeginInit();
            this.panel_top.SuspendLayout();
            this.panel_controlbox.SuspendLayout();
            this.SuspendLayout();
            // 
            // panel_titleleft
            // 
            this.panel_titleleft.BackgroundImage = ((System.Drawing.Image)(resources.GetObject("panel_titleleft.BackgroundImage")));
            this.panel_titleleft.BackgroundImageLayout = System.Windows.Forms.ImageLayout.None;
            this.panel_titleleft.Dock = System.Windows.Forms.DockStyle.Left;
            this.panel_titleleft.Location = new System.Drawing.Point(0, 0);
            this.panel_titleleft.Name = "panel_titleleft";
            this.panel_titleleft.Size = new System.Drawing.Size(656, 65);
            this.panel_titleleft.TabIndex = 8;
            this.panel_titleleft.TabStop = true;
            // 
            // webBrowser
            // 
            this.webBrowser.Dock = System.Windows.Forms.DockStyle.Fill;
            this.webBrowser.Location = new System.Drawing.Point(1, 71);
            this.webBrowser.MinimumSize = new System.Drawing.Size(20, 20);
            this.webBrowser.Name = "webBrowser";
            this.webBrowser.ScrollBarsEnabled = false;
            this.webBrowser.Size = new System.Drawing.Size(958, 528);
            this.webBrowser.TabIndex = 11;
            // 
            // btnClose
            // 
            this.btnClose.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.btnClose.BackgroundImage = ((System.Drawing.Image)(resources.GetObject("btnClose.BackgroundImage")));
            this.btnClose.Location = new System.Drawing.Point(121, 3);
            this.btnClose.Name = "btnClose";
            this.btnClose.Size = new System.Drawing.Size(18, 18);
            this.btnClose.TabIndex = 12;
            this.btnClose.TabStop = false;
            // 
            // btnMini
            // 
            this.btnMini.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.btnMini.BackgroundImage = ((System.Drawing.Image)(resources.GetObject("btnMini.BackgroundImage")));
            this.btnMini.Location = new System.Drawing.Point(75, 3);
            this.btnMini.Name = "btnMini";
            this.btnMini.Size = new System.Drawing.Size(18, 18);
            this.btnMini.TabIndex = 13;
            this.btnMini.TabStop = false;
            // 
            // splitpress
            // 
            this.splitpress.BackColor = System.Drawing.Color.Aqua;
            this.splitpress.Cursor = System.Windows.Forms.Cursors.Default;
            this.splitpress.Dock = System.Windows.Forms.DockStyle.Fill;
            this.splitpress.IsSplitterFixed = true;
            this.splitpress.Location = new System.Drawing.Point(0, 0);
            this.splitpress.Margin = new System.Windows.Forms.Padding(0);
            this.splitpress.Name = "splitpress";
            // 
            // splitpress.Panel1
            // 
            this.splitpress.Panel1.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(0)))), ((int)(((byte)(115)))), ((int)(((byte)(211)))));
            this.splitpress.Panel1MinSize = 0;
            // 
            // splitpress.Panel2
            // 
            this.splitpress.Panel2.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(0)))), ((int)(((byte)(175)))), ((int)(((byte)(223)))));
            this.splitpress.Panel2MinSize = 0;
            this.splitpress.Size = new System.Drawing.Size(958, 5);
            this.splitpress.SplitterDistance = 0;
            this.splitpress.SplitterWidth = 1;
            this.splitpress.TabIndex = 0;
            this.splitpress.TabStop = false;
            // 
            // panel_split
            // 
            this.panel_split.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(0)))), ((int)(((byte)(115)))), ((int)(((byte)(211)))));
            this.panel_split.Controls.Add(this.splitpress);
            this.panel_split.Dock = System.Windows.Forms.DockStyle.Top;
            this.panel_split.Location = new System.Drawing.Point(1, 66);
            this.panel_split.Name = "panel_split";
            this.panel_split.Size = new System.Drawing.Size(958, 5);
            this.panel_split.TabIndex = 10;
            // 
            // btnMax
            // 
            this.btnMax.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.btnMax.BackgroundImage = ((System.Drawing.Image)(resources.GetObject("btnMax.BackgroundImage")));
            this.btnMax.Location = new System.Drawing.Point(98, 3);
            this.btnMax.Name = "btnMax";
            this.btnMax.Size = new System.Drawing.Size(18, 18);
            this.btnMax.TabIndex = 14;
            this.btnMax.TabStop = false;
            // 
            // panel_top
            // 
            this.panel_top.BackColor = System.Drawing.Color.White;
            this.panel_top.BackgroundImage = ((System.Drawing.Image)(resources.GetObject("panel_top.BackgroundImage")));
            this.panel_top.Controls.Add(this.panel_controlbox);
            this.panel_top.Controls.Add(this.panel_titleleft);
            this.panel_top.Dock = System.Windows.Forms.DockStyle.Top;
            this.panel_top.Location = new System.Drawing.Point(1, 1);
            this.panel_top.Name = "panel_top";
            this.panel_top.Size = new System.Drawing.Size(958, 65);
            this.panel_top.TabIndex = 9;
            // 
            // panel_controlbox
            // 
            this.panel_controlbox.BackColor = System.Drawing.Color.Transparent;
            this.panel_controlbox.Controls.Add(this.btnMini);
            this.panel_controlbox.Controls.Add(this.btnClose);
            this.panel_controlbox.Controls.Add(this.btnMax);
            this.panel_controlbox.Dock = System.Windows.Forms.DockStyle.Right;
            this.panel_controlbox.Location = new System.Drawing.Point(815, 0);
            this.panel_controlbox.Name = "panel_controlbox";
            this.panel_controlbox.Size = new System.Drawing.Size(143, 65);
            this.panel_controlbox.TabIndex = 12;
            // 
            // Rankingfrm
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 12F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.BackColor = System.Drawing.Color.SteelBlue;
            this.ClientSize = new System.Drawing.Size(1000, 600);
            this.ControlBox = false;
            this.Controls.Add(this.webBrowser);
            this.Controls.Add(this.panel_split);
            this.Controls.Add(this.panel_top);
            this.DoubleBuffered = true;
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.None;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "Rankingfrm";
            this.Padding = new System.Windows.Forms.Padding(1);
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
            this.Text = "关键词查询";
            this.Load += new System.EventHandler(this.Rankingfrm_Load);
            ((System.ComponentModel.ISupportInitialize)(this.btnClose)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.btnMini)).EndInit();
            this.splitpress.ResumeLayout(false);
            this.panel_split.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.btnMax)).EndInit();
            this.panel_top.ResumeLayout(false);
            this.panel_controlbox.ResumeLayout(false);
            this.ResumeLayout(false);

        }

        #endregion

        private System.Windows.Forms.Panel panel_titleleft;
        private System.Windows.Forms.WebBrowser webBrowser;
        private System.Windows.Forms.PictureBox btnClose;
        private System.Windows.Forms.PictureBox btnMini;
        private System.Windows.Forms.SplitContainer splitpress;
        private System.Windows.Forms.Panel panel_split;
        private System.Windows.Forms.ToolTip toolTip1;
        private System.Windows.Forms.PictureBox btnMax;
        private System.Windows.Forms.Panel panel_top;
        private System.Windows.Forms.Panel panel_controlbox;
        private System.Windows.Forms.ToolTip toolTip2;
    }
}
