/*
 * Runs the main form under a named system mutex so only one copy of the application runs at a
 * time. A second launch shows a message and exits without opening the form.
 */
using System;
using System.Threading;
using System.Windows.Forms;

namespace FA_Analysis_Tool
{
    static class Program
    {
        private static Mutex applicationMutex;
        /// <summary>
        /// The main entry point for the application.
        /// </summary>
        [STAThread]
        static void Main(string[] args)
        {
            bool bCreatedNew;
            // Because the mutex requests initial ownership, bCreatedNew is false when another
            // process already holds a mutex of this name.
            applicationMutex = new Mutex(true, "FA_Analysis_Tool", out bCreatedNew);
            if (!bCreatedNew)
            {
                MessageBox.Show("Another copy of this application is already running.");
                return;
            }
            try
            {
                Application.EnableVisualStyles();
                Application.SetCompatibleTextRenderingDefault(false);
                Application.Run(new frmMain());
            }
            finally
            {
                applicationMutex.ReleaseMutex();
                applicationMutex = null;
            }
        }
    }
}
