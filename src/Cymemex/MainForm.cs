using System;
using System.Windows.Forms;

namespace Cymemex
{
    /// <summary>
    /// 主窗口: 图纸, 提示与命令行
    /// </summary>
    public class MainForm : Form
    {
        public Drawing Doc = new Drawing();
        public Label Prompt = new Label();
        public TextBox CommandLine = new TextBox();

        public MainForm()
        {
            Text = "Cymemex";
            Width = 900;
            Height = 650;
            Doc.Dock = DockStyle.Fill;
            Prompt.Dock = DockStyle.Bottom;
            CommandLine.Dock = DockStyle.Bottom;
            Controls.Add(Doc);
            Controls.Add(Prompt);
            Controls.Add(CommandLine);
            Doc.CoomStringChanged += (s, e) =>
            {
                if (IsHandleCreated) BeginInvoke(new Action(() => Prompt.Text = Doc.CoomString));
            };
        }
    }
}
