// The PLC languages' Windows Forms views and dialogs (parts 006, 011, 034, 038, 046): each made as the program makes it
// (by the DLC, factory, command target or caller that opens it), shown under Xvfb (xvfb-run -a) for a while, its controls
// printed, then closed. Each part's views are listed in a file of its own (LangWindows.Editors.cs …).
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Windows.Forms;

namespace Start.Jobs
{
    static partial class LangWindows
    {
        /// <summary>The views, by name: each made on the UI thread and shown in a form of its own (or as the form it is).</summary>
        static readonly Dictionary<string, Func<Control>> s_Views = new Dictionary<string, Func<Control>>();

        /// <summary>The dialogs, by name: each shown modally by the method of the program that opens it.</summary>
        static readonly Dictionary<string, Action> s_Dialogs = new Dictionary<string, Action>();

        static LangWindows()
        {
            AddEditorWindows();
            AddBlockWindows();
            AddCrossReferenceWindows();
            AddOtherWindows();
        }

        /// <summary>006's views and dialogs.</summary>
        static partial void AddEditorWindows();

        /// <summary>011's views and dialogs.</summary>
        static partial void AddBlockWindows();

        /// <summary>034's views and dialogs.</summary>
        static partial void AddCrossReferenceWindows();

        /// <summary>038's and 046's views and dialogs.</summary>
        static partial void AddOtherWindows();

        [Job("lang-window", "NAME [MILLISECONDS] - makes one of the PLC languages' Windows Forms views or dialogs (parts 006, 011, 034, 038, 046) as the program "
            + "makes it, shows it under xvfb-run -a for a while (300 ms), prints its visible controls (type, name, text, disabled) and closes it; a dialog is "
            + "shown modally by the method that opens it; an unknown NAME lists the names it knows")]
        static string Window(string[] args)
        {
            if (args.Length == 0 || !s_Views.ContainsKey(args[0]) && !s_Dialogs.ContainsKey(args[0]))
            {
                return (args.Length == 0 ? "usage: lang-window NAME [MILLISECONDS]" : $"no window {args[0]}") + "; the windows: "
                    + string.Join(", ", s_Views.Keys.Concat(s_Dialogs.Keys).OrderBy(n => n, StringComparer.Ordinal));
            }
            int milliseconds = args.Length > 1 ? int.Parse(args[1], CultureInfo.InvariantCulture) : 300;
            if (s_Dialogs.TryGetValue(args[0], out Action dialog))
            {
                return WindowsFormsTools.OnUiThread(() =>
                {
                    // The dialog runs its own modal loop: the timer, ticking in it, describes the dialog shown and closes it.
                    var lines = new List<string>();
                    using (var timer = new Timer { Interval = Math.Max(1, milliseconds) })
                    {
                        timer.Tick += (s, e) =>
                        {
                            timer.Stop();
                            Form shown = Application.OpenForms.Cast<Form>().LastOrDefault(f => f.Modal);
                            if (shown != null)
                            {
                                lines.Add($"{shown.GetType().FullName}: '{shown.Text}' {shown.ClientSize.Width}x{shown.ClientSize.Height}");
                                LangTechnology.Describe(shown, 1, lines);
                                shown.Close();
                            }
                        };
                        timer.Start();
                        dialog();
                    }
                    return lines.Count == 0 ? "no dialog shown" : string.Join(Environment.NewLine, lines);
                });
            }
            return WindowsFormsTools.OnUiThread(() =>
            {
                Control made = s_Views[args[0]]();
                Form form = made as Form ?? new Form { Text = made.GetType().Name, ClientSize = new System.Drawing.Size(Math.Max(200, made.Width), Math.Max(100, made.Height)) };
                if (form != made)
                {
                    made.Dock = DockStyle.Fill;
                    form.Controls.Add(made);
                }
                form.StartPosition = FormStartPosition.Manual;
                form.Location = new System.Drawing.Point(10, 10);
                using (form)
                {
                    return WindowsFormsTools.ShowFor(form, milliseconds, "window", () =>
                    {
                        var lines = new List<string> { $"{made.GetType().FullName}: '{form.Text}' {form.ClientSize.Width}x{form.ClientSize.Height}" };
                        LangTechnology.Describe(made, 1, lines);
                        return string.Join(Environment.NewLine, lines);
                    });
                }
            });
        }
    }
}
