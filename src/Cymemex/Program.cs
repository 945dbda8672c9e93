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
            Application.Run(new MainForm());
        }
    }
}
