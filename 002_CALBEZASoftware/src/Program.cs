/*
 * Starts the main form after a named mutex check that detects another copy of the same executable
 * file name run by the same user. If one is found, the user may quit or continue, and continuing
 * leaves MyGlobals.FirstInstance false.
 */
using System;
using System.Windows.Forms;
using System.Threading;
using System.Reflection;
using System.Security.Principal;
using System.IO;
using System.Security.Permissions;
using System.Security;
using System.Runtime.InteropServices;
using System.Security.Cryptography.X509Certificates;

namespace _CALBEZA_Software
{
    public static class MyGlobals
    {
        /// <summary>
        /// True unless the user chose to start despite another instance running.
        /// </summary>
        public static bool FirstInstance = true;
    }

    static class Program
    {
        /// <summary>
        /// The main entry point for the application.
        /// </summary>
        [STAThread]
        static void Main()
        {
            string executable = new System.IO.FileInfo(System.Reflection.Assembly.GetExecutingAssembly().Location).Name;
            string user = Environment.UserName;
            bool isFirstInstance;
            // The Global\ prefix makes the name visible across all sessions on the machine, and
            // the using block holds the mutex until Application.Run returns.
            using (var mtx = new System.Threading.Mutex(false, @"Global\" + executable + "_" + user, out isFirstInstance))
            {
                if (!isFirstInstance)
                {
                    DialogResult ans = MessageBox.Show("An instance of Settings Manager is already running.\nAre you sure you want to start a new one?", "Settings Manager - Multiple Instance Alert", MessageBoxButtons.YesNo, MessageBoxIcon.Question);
                    if (ans == DialogResult.No)
                        return;
                    MyGlobals.FirstInstance = false;
                }

                Application.EnableVisualStyles();
                Application.SetCompatibleTextRenderingDefault(false);
                Application.Run(new Form1());
            }
        }
    }    
}
