// The safety UI's password views (part 074): each made as the frame's view manager makes a view for the password
// dialogs (its own constructor, attached to the working context, handed the payload its dialog gives), shown under Xvfb
// (xvfb-run -a) for a while, its controls printed, then closed. No password is checked or made: the dialogs that
// check one (their OK buttons) are not shown.
extern alias SafetyGroup;
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Windows.Forms;
using Siemens.Automation.Basics;
using Siemens.Automation.FrameApplication;
using Start.Entries;
using SafetyViewService = SafetyGroup::Siemens.Welrator.Safety.UI.ViewService;

namespace Start.Jobs
{
    static class SafetyWindows
    {
        /// <summary>The views, by name: the view's class and the payload's arguments, as its dialog gives them for PLC_1.</summary>
        static readonly Dictionary<string, (string view, object[] payload)> s_Views = new Dictionary<string, (string, object[])>
        {
            ["define-password"] = ("DefinePasswordView", new object[] { "PLC_1" }),
            ["change-password"] = ("ChangePasswordView", new object[] { "PLC_1" }),
            ["login-password"] = ("LoginPasswordView", new object[] { "PLC_1", "HeadingLabel", false }),
            ["login-password-online"] = ("LoginPasswordView", new object[] { "PLC_1", "HeadingLabelOnline", true }),
        };

        [Job("safety-window", "NAME [MILLISECONDS] - makes one of the safety UI's password views (define-password, change-password, login-password, login-password-online) "
            + "as the view manager makes it for its dialog, for PLC_1, shows it under xvfb-run -a for a while (300 ms), prints its visible controls and closes it; "
            + "no password is checked or made; an unknown NAME lists the names it knows; SafetyEditor: 074's safety administration editor opened on the F-CPU PLC_1 by S7FP.OpenSAE "
            + "in the view manager's editor window on its general leaf, then on its runtime groups, F-communication and protection leaves (the command's FailsafeLeaf argument), "
            + "its visible controls printed after each, and closed")]
        static string Window(string[] args)
        {
            if (args.Length > 0 && args[0] == "SafetyEditor")
            {
                return SafetyFCpu.Editor(args.Length > 1 ? int.Parse(args[1], CultureInfo.InvariantCulture) : 300);
            }
            if (args.Length == 0 || !s_Views.TryGetValue(args[0], out var made))
            {
                return (args.Length == 0 ? "usage: safety-window NAME [MILLISECONDS]" : $"no window {args[0]}") + "; the windows: "
                    + string.Join(", ", s_Views.Keys.OrderBy(n => n, StringComparer.Ordinal));
            }
            int milliseconds = args.Length > 1 ? int.Parse(args[1], CultureInfo.InvariantCulture) : 300;
            Host.Load();
            return WindowsFormsTools.OnUiThread(() =>
            {
                Type type = typeof(SafetyViewService).Assembly.GetType("Siemens.Welrator.Safety.UI." + made.view, true);
                IView view;
                try
                {
                    view = (IView)Activator.CreateInstance(type, true);
                }
                catch (System.Reflection.TargetInvocationException e)
                {
                    // What the view's constructor threw, e.g. its icons' resources missing.
                    System.Runtime.ExceptionServices.ExceptionDispatchInfo.Capture(e.InnerException).Throw();
                    throw;
                }
                ((IDlc)view).Attach(Dlc.WorkingContext);
                view.SetPayload(Activator.CreateInstance(type.Assembly.GetType("Siemens.Welrator.Safety.UI.PasswordViewPayload", true), made.payload));
                Control control = view.Control;
                var form = new Form { Text = made.view, ClientSize = new System.Drawing.Size(Math.Max(200, control.Width), Math.Max(100, control.Height)), StartPosition = FormStartPosition.Manual, Location = new System.Drawing.Point(10, 10) };
                control.Dock = DockStyle.Fill;
                form.Controls.Add(control);
                using (form)
                {
                    return WindowsFormsTools.ShowFor(form, milliseconds, "window", () =>
                    {
                        var lines = new List<string> { $"{type.FullName}: '{form.Text}' {form.ClientSize.Width}x{form.ClientSize.Height}" };
                        LangTechnology.Describe(control, 1, lines);
                        return string.Join(Environment.NewLine, lines);
                    });
                }
            });
        }
    }
}
