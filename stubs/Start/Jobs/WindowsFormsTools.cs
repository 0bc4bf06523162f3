// Jobs of the Windows Forms controls (part 081): a form that shows them, and what each control
// does on its own (tabs added and selected, a font chosen, tree nodes expanded, a combo item found).
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Threading;
using System.Windows.Forms;
using Syncfusion.Windows.Forms.Tools;

namespace Start.Jobs
{
    static class WindowsFormsTools
    {
        [Job("controls-form", "[MILLISECONDS] - shows a form with every control of the part for a while (1500 ms), closes it and prints what it showed")]
        static string ControlsForm(string[] args)
        {
            int milliseconds = args.Length > 0 ? int.Parse(args[0]) : 1500;
            return OnUiThread(() =>
            {
                using (Form form = new Form { Text = "Controls", ClientSize = new Size(640, 420), StartPosition = FormStartPosition.Manual, Location = new Point(10, 10) })
                {
                    TabControlAdv tabs = new TabControlAdv { Bounds = new Rectangle(8, 8, 300, 140) };
                    foreach (string name in new[] { "General", "Tags", "Alarms" })
                    {
                        tabs.TabPages.Add(new TabPageAdv(name));
                    }
                    tabs.SelectedIndex = 1;
                    AHTabControlBase autoHide = new AHTabControlBase { Bounds = new Rectangle(8, 156, 300, 30) };
                    autoHide.TabPages.Add(new AHTabPage(null, "Output", -1));
                    autoHide.TabPages.Add(new AHTabPage(null, "Errors", -1));
                    TreeViewAdv tree = BuildTree(new[] { "Project/PLC_1/Program blocks", "Project/PLC_1/Tags", "Project/HMI_1/Screens" });
                    tree.Bounds = new Rectangle(8, 194, 300, 200);
                    tree.GetNodeFromPath("Project").Expand();
                    tree.GetNodeFromPath("Project/PLC_1").Expand();
                    tree.SelectedNode = tree.GetNodeFromPath("Project/PLC_1/Tags");
                    ComboBoxAdv combo = new ComboBoxAdv { Bounds = new Rectangle(320, 8, 200, 20) };
                    combo.Items.AddRange(new object[] { "Bool", "Int", "Real" });
                    combo.SelectedIndex = 2;
                    FontComboBox fontCombo = new FontComboBox { Bounds = new Rectangle(320, 40, 200, 24) };
                    fontCombo.SelectedIndex = 0;
                    FontListBox fontList = new FontListBox { Bounds = new Rectangle(320, 72, 200, 150) };
                    fontList.SelectedIndex = fontList.Items.Count - 1;

                    Control[] controls = { tabs, autoHide, tree, combo, fontCombo, fontList };
                    form.Controls.AddRange(controls);

                    Exception failure = null;
                    ThreadExceptionEventHandler failed = (s, e) =>
                    {
                        failure = failure ?? e.Exception;
                        form.Close();
                    };
                    System.Windows.Forms.Timer timer = new System.Windows.Forms.Timer { Interval = Math.Max(1, milliseconds) };
                    string shown = null;
                    string Painted(Control c) => Shows(c) ? "painted" : "not painted";
                    timer.Tick += (s, e) =>
                    {
                        timer.Stop();
                        shown = string.Join(Environment.NewLine,
                            $"form '{form.Text}' shown for {milliseconds} ms",
                            $"TabControlAdv: {TabNames(tabs)}; selected {tabs.SelectedTab.Text}; {Painted(tabs)}",
                            $"AHTabControlBase: {TabNames(autoHide)}; {Painted(autoHide)}",
                            $"TreeViewAdv: rows {string.Join(", ", Rows(tree).Select(n => n.Text))}; selected {tree.SelectedNode.Text}; {Painted(tree)}",
                            $"ComboBoxAdv: {combo.Items.Count} items; selected {combo.Text}; {Painted(combo)}",
                            $"FontComboBox: {fontCombo.Items.Count} fonts; selected {fontCombo.Text}; {Painted(fontCombo)}",
                            $"FontListBox: {fontList.Items.Count} fonts; selected {fontList.Text}; {Painted(fontList)}");
                        form.Close();
                    };
                    form.Shown += (s, e) => timer.Start();
                    Application.ThreadException += failed;
                    try
                    {
                        Application.Run(form);
                    }
                    finally
                    {
                        Application.ThreadException -= failed;
                        timer.Dispose();
                    }
                    if (failure != null)
                    {
                        throw new InvalidOperationException("the form failed while shown: " + failure.Message, failure);
                    }
                    return shown;
                }
            });
        }

        [Job("tabs-select", "NAME,NAME,... INDEX - adds tabs (a name starting with '-' is a disabled tab), selects one and keeps the selection on a selectable tab")]
        static string TabsSelect(string[] args)
        {
            string[] names = args[0].Split(',');
            int index = int.Parse(args[1]);
            return OnUiThread(() =>
            {
                using (TabControlAdv tabs = new TabControlAdv())
                {
                    List<string> events = new List<string>();
                    tabs.CreateControl();
                    foreach (string name in names)
                    {
                        tabs.TabPages.Add(new TabPageAdv(name.TrimStart('-')) { TabEnabled = !name.StartsWith("-") });
                    }
                    tabs.SelectedIndexChanging += (s, e) => events.Add($"changing to {e.NewSelectedIndex}");
                    tabs.SelectedIndexChanged += (s, e) => events.Add($"changed to {tabs.SelectedIndex}");
                    tabs.SelectedIndex = index;
                    tabs.ValidateSelectedIndex();
                    return string.Join(Environment.NewLine,
                        $"tabs: {TabNames(tabs)}",
                        $"selected: {tabs.SelectedIndex} {tabs.SelectedTab.Text}",
                        $"events: {string.Join(", ", events)}");
                }
            });
        }

        [Job("font-choose", "FAMILY - chooses an installed font family in a FontComboBox and a FontListBox")]
        static string FontChoose(string[] args)
        {
            string family = args[0];
            return OnUiThread(() =>
            {
                using (FontComboBox combo = new FontComboBox())
                using (FontListBox list = new FontListBox())
                {
                    int comboIndex = combo.FindStringExact(family), listIndex = list.FindStringExact(family);
                    if (comboIndex < 0 || listIndex < 0)
                    {
                        throw new ArgumentException($"no installed font family '{family}'");
                    }
                    combo.SelectedIndex = comboIndex;
                    list.SelectedIndex = listIndex;
                    return string.Join(Environment.NewLine,
                        $"FontComboBox: {combo.SelectedItem} ({comboIndex + 1} of {combo.Items.Count})",
                        $"FontListBox: {list.SelectedItem} ({listIndex + 1} of {list.Items.Count})");
                }
            });
        }

        [Job("tree-expand", "PATH,PATH,... [PATH...] - builds a tree from '/'-separated node paths, expands the nodes named after it and prints the rows shown")]
        static string TreeExpand(string[] args)
        {
            return OnUiThread(() =>
            {
                using (TreeViewAdv tree = BuildTree(args[0].Split(',')))
                {
                    List<string> events = new List<string>();
                    tree.BeforeExpand += (s, e) => events.Add("expanding " + e.Node.Text);
                    tree.AfterExpand += (s, e) => events.Add("expanded " + e.Node.Text);
                    foreach (string path in args.Skip(1))
                    {
                        TreeNodeAdv node = tree.GetNodeFromPath(path) ?? throw new ArgumentException($"no node '{path}'");
                        node.Expand();
                    }
                    IEnumerable<string> rows = Rows(tree).Select(n =>
                        new string(' ', 2 * (n.Level - 1)) + (n.HasChildren ? n.Expanded ? "- " : "+ " : "  ") + n.Text);
                    return string.Join(Environment.NewLine, rows.Concat(new[] { "events: " + string.Join(", ", events) }));
                }
            });
        }

        [Job("combo-select", "ITEM,ITEM,... TEXT - selects the item TEXT names in a ComboBoxAdv (exactly, else the first that starts with it)")]
        static string ComboSelect(string[] args)
        {
            return OnUiThread(() =>
            {
                using (ComboBoxAdv combo = new ComboBoxAdv())
                {
                    combo.Items.AddRange(args[0].Split(','));
                    int index = combo.FindStringExact(args[1]);
                    if (index < 0)
                    {
                        index = combo.FindString(args[1]);
                    }
                    if (index < 0)
                    {
                        throw new ArgumentException($"no item '{args[1]}'");
                    }
                    combo.SelectedIndex = index;
                    return $"selected {combo.SelectedIndex}: {combo.Text}";
                }
            });
        }

        /// <summary>Whether the screen shows more than one colour inside the control's client area.</summary>
        static bool Shows(Control control)
        {
            Rectangle area = control.RectangleToScreen(control.ClientRectangle);
            using (Bitmap shot = new Bitmap(area.Width, area.Height))
            {
                using (Graphics g = Graphics.FromImage(shot))
                {
                    g.CopyFromScreen(area.Location, Point.Empty, area.Size);
                }
                Color first = shot.GetPixel(0, 0);
                return Enumerable.Range(0, area.Width * area.Height).Any(i => shot.GetPixel(i % area.Width, i / area.Width) != first);
            }
        }

        static TreeViewAdv BuildTree(IEnumerable<string> paths)
        {
            TreeViewAdv tree = new TreeViewAdv { PathSeparator = "/" };
            foreach (string path in paths)
            {
                TreeNodeAdv parent = tree.Root;
                string sofar = null;
                foreach (string text in path.Split('/'))
                {
                    sofar = sofar == null ? text : sofar + "/" + text;
                    TreeNodeAdv node = tree.GetNodeFromPath(sofar);
                    if (node == null)
                    {
                        node = new TreeNodeAdv(text);
                        parent.Nodes.Add(node);
                    }
                    parent = node;
                }
            }
            return tree;
        }

        static IEnumerable<TreeNodeAdv> Rows(TreeViewAdv tree)
        {
            for (int row = 1; tree.RowIndexToNode(row) is TreeNodeAdv node; row++)
            {
                yield return node;
            }
        }

        static string TabNames(TabControlAdv tabs)
        {
            return string.Join(", ", tabs.TabPages.Cast<TabPageAdv>().Select(p => p.TabEnabled ? p.Text : p.Text + " (disabled)"));
        }

        /// <summary>
        /// Shows the form in a message loop of its own until a timer of the given milliseconds ticks (after the form is
        /// shown), then describes it and closes it; an exception the loop catches meanwhile closes it and is thrown as
        /// "the WHAT failed while shown".
        /// </summary>
        internal static string ShowFor(Form form, int milliseconds, string what, Func<string> describe)
        {
            string shown = null;
            var timer = new System.Windows.Forms.Timer { Interval = Math.Max(1, milliseconds) };
            timer.Tick += (s, e) =>
            {
                timer.Stop();
                shown = describe();
                form.Close();
            };
            // Started as the loop shows the form: not on Shown, which a form shown (and hidden again) while it was laid out
            // has raised already (080's grid shows its hidden parents while it removes a scroll bar).
            form.VisibleChanged += (s, e) =>
            {
                if (form.Visible)
                {
                    timer.Start();
                }
            };
            Exception failure;
            try
            {
                failure = RunLoop(form);
            }
            finally
            {
                timer.Dispose();
            }
            if (failure != null)
            {
                throw new InvalidOperationException($"the {what} failed while shown: " + (failure.InnerException ?? failure).Message, failure);
            }
            return shown;
        }

        /// <summary>Runs the form in a message loop of its own; the first exception the loop catches closes it and is returned.</summary>
        internal static Exception RunLoop(Form form)
        {
            Exception failure = null;
            ThreadExceptionEventHandler failed = (s, e) =>
            {
                failure = failure ?? e.Exception;
                form.Close();
            };
            // The loop ends when the form closes: the toolkit asks it to through the main form's window. Where the form
            // closed inside another loop (a dialog's), that loop took the request, and the window is gone once this one is
            // idle again: a hidden window of this thread takes the form's place to ask again.
            var context = new ApplicationContext(form);
            bool closed = false;
            form.FormClosed += (s, e) => closed = true;
            Form anchor = null;
            EventHandler idle = (s, e) =>
            {
                if (closed && anchor == null)
                {
                    anchor = new Form { ShowInTaskbar = false };
                    IntPtr window = anchor.Handle;
                    context.MainForm = anchor;
                    context.ExitThread();
                }
            };
            Application.ThreadException += failed;
            Application.Idle += idle;
            try
            {
                Application.Run(context);
            }
            finally
            {
                Application.Idle -= idle;
                Application.ThreadException -= failed;
                anchor?.Dispose();
            }
            return failure;
        }

        /// <summary>Runs window work on a thread of its own, as a program's UI thread.</summary>
        internal static string OnUiThread(Func<string> work)
        {
            string result = null;
            Exception error = null;
            Thread thread = new Thread(() =>
            {
                try
                {
                    result = work();
                }
                catch (Exception e)
                {
                    error = e;
                }
            });
            thread.SetApartmentState(ApartmentState.STA);
            thread.Start();
            thread.Join();
            if (error != null)
            {
                System.Runtime.ExceptionServices.ExceptionDispatchInfo.Capture(error).Throw();
            }
            return result;
        }
    }
}
