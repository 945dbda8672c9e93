/*
 * Loads SHX fonts from the startup folder and then shows the main form; a file argument is opened
 * on Shown, after the window handle exists.
 */
using System;
using System.Windows.Forms;

namespace Cymemex
{
    static class Program
    {
        /// <summary>
        /// 程序入口: mono Cymemex.exe [file]
        /// </summary>
        [STAThread]
        static void Main(string[] args)
        {
            SHX.OpenFontFile(Application.StartupPath);
            Application.EnableVisualStyles();
            MainForm f = new MainForm();
            if (args.Length > 0) f.Shown += (s, e) => f.Run("OPEN " + args[0]);
            Application.Run(f);
        }
    }
}
