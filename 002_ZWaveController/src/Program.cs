/*
 * Starts the WinForms application with the main window, in demo mode when asked.
 */
using System;
using System.Windows.Forms;

namespace ZWaveController
{
    static class Program
    {
        /// <summary>
        /// The main entry point for the application.
        /// </summary>
        [STAThread]
        static void Main()
        {
            var args = Environment.GetCommandLineArgs();

            Application.EnableVisualStyles();
            Application.SetCompatibleTextRenderingDefault(false);

            // Index 0 holds the program path, so the first argument must be exactly demo.
            if (args.Length > 1 && args[1] == "demo")
                Application.Run(new MainWindow(true));
            else
                Application.Run(new MainWindow(false));
        }
    }
}
