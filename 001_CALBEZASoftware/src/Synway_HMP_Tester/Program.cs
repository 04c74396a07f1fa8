/*
 * Runs Form1 as the Windows Forms main window, and shows any exception escaping its message loop
 * in an error dialog.
 */
using System;
using System.Windows.Forms;

namespace Synway_HMP_Tester
{
    static class Program
    {
        /// <summary>
        /// The main entry point for the application.
        /// </summary>
        [STAThread]
        static void Main()
        {
            Application.EnableVisualStyles();
            // This must run before any window is created.
            Application.SetCompatibleTextRenderingDefault(false);
            try
            {
                Application.Run(new Form1());
            }
            catch (Exception e)
            {
                // After the dialog closes, Main returns and the application exits.
                MessageBox.Show("Fatal App Exception!\n\n" + e.Message, "CALBEZA Phone Assistant", MessageBoxButtons.OK, MessageBoxIcon.Error);
            }
        }
    }
}
