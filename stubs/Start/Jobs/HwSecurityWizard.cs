// The hardware configuration's security wizard (part 002), run as its callers run it (the CPU's property view, the master
// secret's view): the command of the wizard's id (the command target's class name) on the CPU, triggered from the property
// view, handed to the command target the id names (its DLC); the target picks the pages for the CPU and opens them in the
// frame's wizard dialog (the wizard factory the working context serves). The CPU's type attributes, which its device
// description would give, come from the command line.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using Siemens.Automation.Basics;
using Siemens.Automation.CommonServices;
using Siemens.Automation.FrameApplication.WizardDialog;
using Siemens.Automation.ObjectFrame;
using Siemens.Welrator.HwConfiguration.Basics.Basics;
using Siemens.Welrator.HwConfiguration.Model;
using Start.Entries;

namespace Start.Jobs
{
    static partial class HwWindows
    {
        static readonly object s_WizardFactoryLock = new object();
        static bool s_WizardFactoryServed;
        static int s_SecurityWizardCpus;

        /// <summary>The wizard dialog's buttons by the job's step names.</summary>
        static readonly Dictionary<string, string> s_WizardButtons = new Dictionary<string, string>(StringComparer.Ordinal)
        {
            ["back"] = "m_BackButton",
            ["next"] = "m_NextButton",
            ["finish"] = "m_FinishButton",
            ["cancel"] = "m_CancelButton",
        };

        [Job("hw-security-wizard", "[ATTRIBUTE=VALUE...] [STEP...] - runs the security wizard for a new CPU, whose type (its device description) has the "
            + "type attributes given (IsMasterSecretSupported=true lets the wizard's command target claim it): the command as the CPU's property view "
            + "makes it goes to the target, which opens the wizard's pages in the wizard dialog under xvfb-run -a; the steps press the dialog's "
            + "buttons as a user would (next, back, finish, cancel; check toggles its \"do not show again\" box, protect the master secret page's box that protects the PLC configuration data, setup=PASSWORD its Setup button's "
            + "password dialog, typed and confirmed, handed to the page's command handler as the button hands it), with "
            + "none Next on each page and Finish on the last; prints each page shown with its buttons, each step, the command's result and the "
            + "CPU's protection of its configuration data. A step on a disabled button is refused (the master secret page refuses Next while the "
            + "protection is on with no master secret set up; a password the dialog's rules or the master secret refuse sets up none), a CPU whose type doesn't support the master secret is not claimed")]
        static string SecurityWizard(string[] args)
        {
            var typeAttributes = new Dictionary<string, object>(StringComparer.Ordinal);
            var steps = new List<string>();
            foreach (string arg in args)
            {
                int equals = arg.IndexOf('=');
                if (equals > 0 && !arg.StartsWith("setup=", StringComparison.Ordinal))
                {
                    string value = arg.Substring(equals + 1);
                    typeAttributes[arg.Substring(0, equals)] = bool.TryParse(value, out bool flag) ? (object)flag : value;
                }
                else if (s_WizardButtons.ContainsKey(arg) || arg == "check" || arg == "protect")
                {
                    steps.Add(arg);
                }
                else if (arg.StartsWith("setup=", StringComparison.Ordinal))
                {
                    steps.Add(arg);
                }
                else
                {
                    return $"{arg}: a step is next, back, finish, cancel, check, protect or setup=PASSWORD; a type attribute is ATTRIBUTE=VALUE";
                }
            }

            // The CPU's type, of the attributes given (its name tells them, so that types of other attributes stay apart).
            string cpuType = "Cpu" + (typeAttributes.Count == 0 ? string.Empty : "(" + string.Join(";", typeAttributes.Select(a => $"{a.Key}={a.Value}")) + ")");
            HwConfigurationPN.MetaService.TypeAttributes[cpuType] = typeAttributes;
            HwcnBasicsFacade facade = HwConfigurationPN.Facade(out ICoreContext context);
            int number = System.Threading.Interlocked.Increment(ref s_SecurityWizardCpus);
            ICoreObject device = HwConfigurationPN.NewObject(context, DeviceData.TypeId, null, "Device", "S71500_W" + number);
            IConfigObject rack = HwConfigurationXd.NewDeviceItem(facade, context, device, "Rack", "Rack_0", HwConfigurationXd.Rack);
            IConfigObject cpu = HwConfigurationXd.NewDeviceItem(facade, context, rack.CoreObject, cpuType, "PLC_" + number, HwConfigurationXd.Module | HwConfigurationXd.Cpu);
            IConfigObject cpuCommon = HwConfigurationXd.NewDeviceItem(facade, context, cpu.CoreObject, "CpuCommon", "PLC_" + number + " common", HwConfigurationXd.Submodule);
            // The CPU's common submodule, at its position (the wizard and its page factories look for it there), its protection as new.
            cpuCommon.AttributeAccess.SetAnyAttribute("Subtype", "CpuCommon");
            cpuCommon.AttributeAccess.SetAnyAttribute("PositionNumber", 5);
            foreach (KeyValuePair<string, object> attribute in s_Protection)
            {
                cpuCommon.AttributeAccess.SetAnyAttribute(attribute.Key, attribute.Value);
            }

            ServePartServices();
            var projectManager = (Siemens.Automation.ProjectManager.ProjectTelemetryIdProvider)Dlc.Load<Siemens.Automation.ProjectManager.IProjectTelemetryIdProvider>();
            projectManager.ProjectPath = projectManager.ProjectPath ?? "Project_1";
            lock (s_WizardFactoryLock)
            {
                if (!s_WizardFactoryServed)
                {
                    Dlc.AddService(new WizardFactory());
                    s_WizardFactoryServed = true;
                }
            }

            // The command as the CPU's property view makes it (PvcStartSecurityWizardAdapter), handed to the target its id names.
            string commandId = (string)Part().GetType(Namespace + "Acf.MasterSecret.Constants.MasterSecretConstants", true)
                .GetField("StartWizardCommandId", BindingFlags.Static | BindingFlags.NonPublic | BindingFlags.Public).GetRawConstantValue();
            var target = (ICommandTarget)Dlc.Load(commandId) ?? throw new InvalidOperationException($"no command target {commandId}");
            var command = new Command(commandId)
            {
                CommandObjects = new List<ICoreObject> { cpu.CoreObject },
                WorkingContext = Dlc.WorkingContext,
                Arguments = new NameObjectCollection { ["TriggeredFromPVC"] = true },
            };
            var lines = new List<string> { $"{cpu.CoreObject.GetName()} (type {cpuType})" };
            var ui = new CommandUIUpdate();
            if (!target.UpdateCommandUI(command, ui) || !target.IsResponsible(command))
            {
                lines.Add($"{target.GetType().Name} does not claim the command: the CPU's type doesn't support the master secret (IsMasterSecretSupported)");
                return string.Join(Environment.NewLine, lines);
            }
            lines.Add($"{target.GetType().Name} claims the command, {(ui.Enabled ? "enabled" : "disabled")}");
            return WindowsFormsTools.OnUiThread(() =>
            {
                Exception failure = null;
                System.Threading.ThreadExceptionEventHandler failed = (s, e) =>
                {
                    failure = failure ?? e.Exception;
                    Application.OpenForms.OfType<WizardForm>().FirstOrDefault()?.Close();
                };
                Application.ThreadException += failed;
                // The dialog runs its own modal loop: the timer, ticking in it, describes the page shown and presses the step's button.
                using (var timer = new Timer { Interval = 200 })
                {
                    int step = 0;
                    timer.Tick += (s, e) => WizardStep(steps, ref step, lines, timer);
                    timer.Start();
                    try
                    {
                        CommandResult result = target.Execute(command);
                        lines.Add($"result: {(result.ReturnCode == (CommandReturnCodes)7 ? "closed without Finish" : result.ReturnCode.ToString())}");
                    }
                    finally
                    {
                        Application.ThreadException -= failed;
                    }
                }
                lines.Add($"{cpuCommon.CoreObject.GetName()}: ProtectPlcConfiguration {cpuCommon.AttributeAccess.GetAnyAttribute<bool>("ProtectPlcConfiguration", new AttributeAccessCode(), false)}");
                if (failure != null)
                {
                    throw new InvalidOperationException("the wizard failed while shown: " + (failure.InnerException ?? failure).Message, failure);
                }
                return string.Join(Environment.NewLine, lines);
            });
        }

        /// <summary>Describes the page the wizard dialog shows and presses the button of the next step (with no steps given: Next, else
        /// Finish); a step on a disabled button is refused; with the steps done and the dialog still open, it is cancelled.</summary>
        static void WizardStep(List<string> steps, ref int step, List<string> lines, Timer timer)
        {
            WizardForm wizard = Application.OpenForms.OfType<WizardForm>().FirstOrDefault(f => f.Visible);
            if (wizard == null)
            {
                return;
            }
            Button Find(string name) => (Button)wizard.Controls.Find(name, true).Single();
            Control content = wizard.Controls.Find("m_ContentPanel", true).Single().Controls.Cast<Control>().FirstOrDefault();
            string Enabled(string name) => Find(s_WizardButtons[name]).Enabled ? name : "-";
            lines.Add($"  page '{wizard.Controls.Find("m_TitleLabel", true).Single().Text}' {content?.GetType().Name ?? "(no content)"}: "
                + $"buttons {Enabled("back")} {Enabled("next")} {Enabled("finish")} {Enabled("cancel")}");
            string name = steps.Count == 0 ? (Find("m_NextButton").Enabled ? "next" : "finish") : step < steps.Count ? steps[step++] : "cancel";
            while (name == "check" || name == "protect" || name.StartsWith("setup=", StringComparison.Ordinal))
            {
                if (name == "check")
                {
                    var checkBox = (CheckBox)wizard.Controls.Find("m_CheckBox", true).Single();
                    checkBox.Checked = !checkBox.Checked;
                    lines.Add($"  check: do not show again {(checkBox.Checked ? "checked" : "unchecked")}");
                }
                else if (name != "protect")
                {
                    lines.Add("  " + SetUpMasterSecret(content, name.Substring("setup=".Length), timer) + ", buttons "
                        + $"{Enabled("back")} {Enabled("next")} {Enabled("finish")} {Enabled("cancel")}");
                }
                else
                {
                    // The master secret page's box that protects the PLC configuration data (its accessible name).
                    CheckBox protect = content?.Controls.OfType<CheckBox>().FirstOrDefault(c => c.AccessibleName == "MasterSecretPluginProtectPlc");
                    if (protect == null)
                    {
                        lines.Add("  protect: refused, the page has no box to protect the PLC configuration data");
                    }
                    else
                    {
                        protect.Checked = !protect.Checked;
                        lines.Add($"  protect: protect the PLC configuration data {(protect.Checked ? "checked" : "unchecked")}, buttons "
                            + $"{Enabled("back")} {Enabled("next")} {Enabled("finish")} {Enabled("cancel")}");
                    }
                }
                name = step < steps.Count ? steps[step++] : "cancel";
            }
            Button button = Find(s_WizardButtons[name]);
            if (!button.Enabled)
            {
                lines.Add($"  {name}: refused, the button is disabled");
                if (steps.Count == 0)
                {
                    lines.Add("  cancel");
                    Find("m_CancelButton").PerformClick();
                }
                return;
            }
            lines.Add($"  {name}");
            button.PerformClick();
        }
    
        /// <summary>The master secret page's Setup button, as it runs (MasterSecretPasswordConfiguredSetupAdapter): its password dialog
        /// (the frame's command for it is not here, so the dialog is opened as that command would, in its new password mode, with the
        /// project's password policies: the dialog exempts only the old password from them), the password typed in its boxes (the key
        /// released after it) and OK pressed; the dialog's result goes to the page's command handler and the page's callback.</summary>
        static string SetUpMasterSecret(Control content, string password, Timer wizardTimer)
        {
            const BindingFlags Private = BindingFlags.Instance | BindingFlags.NonPublic;
            object viewModel = content?.GetType().GetField("m_MasterSecretViewModel", Private)?.GetValue(content);
            if (viewModel == null)
            {
                return "setup: refused, the page has no master secret setup";
            }
            object adapter = Call(viewModel, "get_MasterSecretSetupAdapter");
            if (!((Siemens.Automation.Basics.DataBinding.IPropertyAdapter)adapter).Enable)
            {
                return "setup: refused, the Setup button is disabled";
            }
            object handler = adapter.GetType().GetField("m_CommandHandler", Private).GetValue(adapter);
            var callBack = (Delegate)adapter.GetType().GetField("m_CallPasswordConfigCallBack", Private).GetValue(adapter);
            const string Dialog = "Acf.MasterSecret.View.PasswordDialog.";
            object dialogMode = Enum.Parse(Part().GetType(Namespace + "Acf.MasterSecret.View.MasterSecretDialogMode", true), "NewPassword");
            object window = Call(New(Dialog + "PasswordDialogWindowFactory"), "CreatePasswordDialog", Dlc.WorkingContext, true);
            object layout = Call(New(Dialog + "LayoutDefinitionSelector"), "GetLayoutDefinitions", dialogMode);
            string typed = null;
            // The wizard's timer waits while the dialog is up; this one types the password in the dialog's boxes and presses OK, or
            // Cancel where OK stays disabled (the dialog's rules refuse the password).
            wizardTimer.Stop();
            using (var dialogTimer = new Timer { Interval = 200 })
            {
                dialogTimer.Tick += (s, e) =>
                {
                    Form form = Application.OpenForms.Cast<Form>().FirstOrDefault(f => f.Visible && f.AccessibleName == "MasterSecretPasswordDialogWindow");
                    if (form == null)
                    {
                        return;
                    }
                    dialogTimer.Stop();
                    IEnumerable<Control> All(Control parent) => parent.Controls.Cast<Control>().SelectMany(c => new[] { c }.Concat(All(c)));
                    var boxes = All(form).OfType<TextBoxBase>().Where(box => box.Enabled && box.Visible).ToList();
                    MethodInfo keyUp = typeof(Control).GetMethod("OnKeyUp", BindingFlags.Instance | BindingFlags.NonPublic);
                    boxes.ForEach(box =>
                    {
                        box.Text = password;
                        keyUp.Invoke(box, new object[] { new KeyEventArgs((Keys)char.ToUpperInvariant(password.LastOrDefault())) });
                    });
                    Button ok = All(form).OfType<Button>().Single(b => b.AccessibleName == "m_OkButton");
                    typed = $"typed in {boxes.Count} boxes, OK {(ok.Enabled ? "pressed" : "disabled, Cancel pressed")}";
                    (ok.Enabled ? ok : All(form).OfType<Button>().Single(b => b.AccessibleName == "m_CancelButton")).PerformClick();
                };
                dialogTimer.Start();
                object dialogResult;
                try
                {
                    dialogResult = Call(window, "ShowDialog", dialogMode, layout);
                }
                finally
                {
                    wizardTimer.Start();
                }
                object result = Call(handler, "CallSetMasterSecretCommand", dialogResult);
                callBack?.DynamicInvoke((int)result == 0, result);
                return $"setup: password dialog {typed}, master secret setup {((int)result == 0 ? "OK" : result.ToString())}";
            }
        }
    }
}
