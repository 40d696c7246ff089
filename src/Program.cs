/*
 * Chooses the mode at startup: without conf.ini next to the executable it shows InstallerForm, and
 * otherwise it loads the language from that folder and shows Form1. The installer writes conf.ini
 * into the target folder, so the copy it installs starts in launcher mode.
 */
using System;
using System.IO;
using System.Windows.Forms;

namespace GalriVan
{
    internal static class Program
    {
        [STAThread]
        static void Main()
        {
            Application.EnableVisualStyles();
            Application.SetCompatibleTextRenderingDefault(false);
            string baseDir = AppDomain.CurrentDomain.BaseDirectory;
            if (!File.Exists(Path.Combine(baseDir, "conf.ini")))
            {
                Application.Run(new InstallerForm());
                return;
            }
            Lang.LoadFromConfig(baseDir);
            Application.Run(new Form1());
        }
    }
}
