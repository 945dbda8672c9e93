/*
 * Lays out the drawing canvas over a prompt label and a command-line box. Enter sends the typed
 * text to Run, which either forwards it to an active tool or parses a command word and an
 * argument, acts on Doc, then repaints.
 */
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
            // Doc is added first and docked Fill, so it takes the area left over after CommandLine
            // docks at the very bottom and Prompt docks above it.
            Doc.Dock = DockStyle.Fill;
            Prompt.Dock = DockStyle.Bottom;
            CommandLine.Dock = DockStyle.Bottom;
            Controls.Add(Doc);
            Controls.Add(Prompt);
            Controls.Add(CommandLine);
            Doc.CoomStringChanged += (s, e) =>
            {
                // BeginInvoke needs a window handle, so prompt changes raised before the handle
                // exists are dropped.
                if (IsHandleCreated) BeginInvoke(new Action(() => Prompt.Text = Doc.CoomString));
            };
            CommandLine.KeyDown += (s, e) =>
            {
                if (e.KeyCode == Keys.Escape) Doc.Escape();
                if (e.KeyCode != Keys.Enter) return;
                e.SuppressKeyPress = true;
                string line = CommandLine.Text;
                CommandLine.Text = "";
                Run(line);
            };
        }

        /// <summary>
        /// 执行命令行
        /// </summary>
        public void Run(string line)
        {
            // While a tool is active, the raw, untrimmed line goes to it, with no parsing and no
            // repaint.
            if (Doc.Tool != null)
            {
                Doc.Tool.InputEvent(line);
                return;
            }
            line = line.Trim();
            int sp = line.IndexOf(' ');
            // For example, "open  a.dxf" gives the command OPEN and the argument a.dxf, while an
            // empty line reaches the default case.
            string arg = sp < 0 ? "" : line.Substring(sp + 1).Trim();
            try
            {
                switch ((sp < 0 ? line : line.Substring(0, sp)).ToUpper())
                {
                    case "MOVE":
                    case "M":
                        Doc.Tool = new MoveTool();
                        break;
                    case "ERASE":
                    case "E":
                        // The loop runs over a ToArray snapshot, so Delete changing Selections
                        // cannot disturb it.
                        foreach (Entity e in Doc.Selections.ToArray()) e.Delete();
                        break;
                    case "UNDO":
                    case "U":
                        Doc.Undo();
                        break;
                    case "OPEN":
                        Doc.Open(arg);
                        break;
                    case "SAVE":
                        Doc.Save(arg);
                        break;
                    case "LISP":
                        Doc.Lisp(arg);
                        break;
                    default:
                        Doc.CoomString = "未知命令: " + line;
                        break;
                }
            }
            catch (Exception ex)
            {
                // An error shows as the prompt text, and the repaint below still runs.
                Doc.CoomString = ex.Message;
            }
            Doc.DPaint();
        }
    }
}
