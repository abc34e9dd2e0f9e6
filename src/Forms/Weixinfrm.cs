/*
 * Borderless popup that can be dragged by its title panel and is closed by clicking its confirm
 * panel.
 */
using System;
using System.Windows.Forms;
using System.Runtime.InteropServices;
using Company.cube.Properties;

namespace Company.cube.Forms
{
    public partial class Weixinfrm : Form
    {
        [DllImport("user32.dll", EntryPoint = "ReleaseCapture")]
        private static extern int ReleaseCapture();
        [DllImport("user32.dll", EntryPoint = "SendMessageA")]
        private static extern int SendMessage(int hwnd, int wMsg, int wParam, int lParam);
        private const int WM_NCLBUTTONDOWN = 161;
        private const int HTCAPTION = 2;
        public Weixinfrm()
        {
            InitializeComponent();
        }

        private void panel1_MouseDown(object sender, MouseEventArgs e)
        {
            try
            {
               
                // Releasing mouse capture and then sending WM_NCLBUTTONDOWN with HTCAPTION makes
                // Windows treat the press as a title-bar drag, which moves this borderless form.
                ReleaseCapture();
                SendMessage(this.Handle.ToInt32(), WM_NCLBUTTONDOWN, HTCAPTION, 0);
            }
            catch
            {
 
            }
        }

        private void panel2_Click(object sender, EventArgs e)
        {
            this.Close();
        }
    }
}
