/*
 * Runs the Windows Forms UI returned by UiControl.Startup, but only in the first process that
 * creates the named mutex.
 */
using DordaVel.Ui;
using System;
using System.Threading;
using System.Windows.Forms;

namespace DordaVel
{
    static class Program
    {
        private static Mutex OneInstanceLockMutex;

        /// <summary>
        /// The main entry point for the application.
        /// </summary>
        [STAThread]
        static void Main()
        {
            // IsOwned is false when another process already holds a mutex with this product name,
            // and Main then returns without showing anything.
            OneInstanceLockMutex = new Mutex(true, Application.ProductName, out bool IsOwned);

            if (IsOwned)
            {
                Application.EnableVisualStyles();
                Application.SetCompatibleTextRenderingDefault(false);

                if (UiControl.Startup() != null)
                {
                    Application.Run(UiControl.Startup());
                }
            }
        }
    }
}
