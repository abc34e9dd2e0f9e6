/*
 * Application entry point that enables visual styles and runs Mainfrm. GetRunningInstance looks
 * for another process started from the same executable, and returns null when none exists.
 */
using System;
using System.Diagnostics;
using System.Windows.Forms;
using System.Runtime.InteropServices;

namespace Company.cube
{
    static class Program
    {
        const int WS_SHOWNORMAL = 9;

        [DllImport("user32.dll")]
        public static extern bool SendMessage(IntPtr hwnd, int wMsg, int wParam, int lParam);
        [System.Runtime.InteropServices.DllImport("User32.dll")]
        private static extern bool SetForegroundWindow(IntPtr hWnd);
        [System.Runtime.InteropServices.DllImport("User32.dll")]
        private static extern bool ShowWindow(IntPtr hWnd, int cmdShow);

        public static Process GetRunningInstance()
        {
            Process currentProcess = Process.GetCurrentProcess();
            string path = currentProcess.MainModule.FileName;
            foreach (Process process in Process.GetProcessesByName(currentProcess.ProcessName))
            {
                // A match needs both the same executable path and a different process id, which
                // excludes the current process.
                if (process.MainModule.FileName == path
                        && process.Id != currentProcess.Id)
                {
                    return process;
                }
            }

            return null;
        }
        /// <summary>
        /// 应用程序的主入口点。
        /// </summary>
        [STAThread]
        static void Main(string[] args)
        {
            Application.EnableVisualStyles();
            Application.SetCompatibleTextRenderingDefault(false);
            Application.Run(new Mainfrm());
        }
    }
}
