// Jobs of the safety administration on an F-CPU (parts 049, 054, 073, 074): controllers made as the other jobs make them
// (LangEditors.NewTarget: the stand-in S7-1500 with its device description), F-capable as the safety code reads it
// offline (a fail-safe info linked to the controller, what 073's CPU classifier and the F-CPU model look for), the
// classifier, the default F-block names and ranges, the command targets of runtime groups, F-communications and the
// F-program's password as the command processor runs them, the safety administration editor. Each runs to the piece
// that can't be had and prints it ("stops at ...").
extern alias LangGroup;
extern alias SafetyGroup;
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Security;
using Siemens.Automation.Basics;
using Siemens.Automation.CommonServices;
using Siemens.Automation.FrameApplication;
using Siemens.Automation.FrameApplication.ViewManager;
using Siemens.Automation.ObjectFrame;
using Siemens.Welrator.HwConfiguration.Basics.Utilities;
using Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem;
using SafetyGroup::Siemens.Welrator.Safety.Interface;
using SafetyGroup::Siemens.Welrator.Safety.Interface.Common;
using SafetyGroup::Siemens.Welrator.Safety.Interface.FOM;
using SafetyGroup::Siemens.Welrator.Safety.Interface.FOM.Internal;
using SafetyGroup::Siemens.Welrator.Safety.Interface.FOM.Supplements.DriverConcepts.F_COVER;
using LangGroup::Siemens.Welrator.Safety.Interfaces;
using Siemens.Welrator.Safety.Model;
using Start.Entries;

namespace Start.Jobs
{
    static class SafetyFCpu
    {
        /// <summary>A controller NAME of the project; F-capable: a fail-safe info linked to it and its safety mode 1 (failsafe functionality active), as the F-activation leaves it.</summary>
        internal static ICoreObject Controller(ICoreContext context, string name, bool failsafe)
        {
            ICoreObject controller = LangEditors.NewTarget(context, name);
            if (failsafe)
            {
                // The info and its link in one step, as the F-activation makes them: those listening (074's protection dialog
                // manager) are told of the info once the controller holds it.
                context.StartSchedulingEvents();
                try
                {
                    ICoreObject info = FailsafeInfo.CreateInstance(context, controller);
                    controller.AddLink(FailsafeInfo.InRelations.ControllerTargetToFailsafeInfo, info);
                    controller.GetConfigObject().AttributeAccess.SetAnyAttribute("Failsafe_SafetyMode", 1u);
                }
                finally
                {
                    context.StopSchedulingEvents();
                }
            }
            return controller;
        }

        /// <summary>The F-program's settings of the F-CPU, under its fail-safe info, as the F-activation leaves them.</summary>
        internal static void ProgramSettings(ICoreContext context, ICoreObject controller)
        {
            ICoreObject info = controller.GetLinkedObject(FailsafeInfo.InRelations.ControllerTargetToFailsafeInfo);
            info.AddLink(FailsafeInfo.FailsafeInfoToFailsafeProgramSettings, FailsafeProgramSettings.CreateInstance(context, info));
        }

        /// <summary>Runs one step, its result or where it stops (the exception's innermost message) as a line.</summary>
        internal static string Step(string label, Func<string> step)
        {
            try
            {
                return $"{label}: {step()}";
            }
            catch (Exception e)
            {
                while (e is System.Reflection.TargetInvocationException && e.InnerException != null)
                {
                    e = e.InnerException;
                }
                return $"{label}: stops at {e.GetType().Name}: {e.Message}";
            }
        }

        internal static IFailsafeCoreObjectFactory Fom => (IFailsafeCoreObjectFactory)Dlc.Load(Dlcs.FailsafeCoreObjectFactory);

        /// <summary>The F-CPU object the FOM makes for the controller, or why it makes none.</summary>
        internal static IFCpu FCpu(ICoreObject controller) => Fom.TryCreate(controller, out IFCpu fCpu) ? fCpu : throw new InvalidOperationException($"the FOM makes no F-CPU of {controller.GetName()}");

        [Job("safety-classify", "CONTROLLER... - CONTROLLER is NAME=on|off (F-capable or not); classifies each controller with 073's classifier (IsInDomain) "
            + "and prints the F-CPU object the FOM makes for each that is in the domain; a controller without =on|off is refused")]
        static string Classify(string[] args)
        {
            var context = new CoreContext { WorkingContext = Dlc.WorkingContext };
            var lines = new List<string>();
            var classifier = (IClassifier)Dlc.Load(Dlcs.FailsafeClassifierService);
            foreach (string arg in args)
            {
                string[] f = arg.Split('=');
                if (f.Length != 2 || (f[1] != "on" && f[1] != "off"))
                {
                    lines.Add($"{arg}: refused, give NAME=on or NAME=off");
                    continue;
                }
                ICoreObject controller = Controller(context, f[0], f[1] == "on");
                ClassifierResult result = ClassifierResult.UNKNOWN;
                lines.Add(Step($"{f[0]} (F-capable {f[1]}) IsInDomain", () => (result = classifier.IsInDomain(controller)).ToString()));
                if (result == ClassifierResult.HasPropertyOrEquivalence)
                {
                    lines.Add(Step($"{f[0]} F-CPU", () => $"{FCpu(controller).GetType().Name} '{FCpu(controller).Name}'"));
                }
            }
            return string.Join(Environment.NewLine, lines);
        }

        [Job("safety-blocks", "[KIND=LOW-HIGH...] - the default F-block names (049's DefaultBlocknameService) and number ranges (DefaultBlockRangesService) of the F-CPU PLC_1; "
            + "KIND=LOW-HIGH sets a range of FB, FC or DB numbers, refused as the code refuses it (LOW above HIGH, outside 0-65535)")]
        static string Blocks(string[] args)
        {
            var context = new CoreContext { WorkingContext = Dlc.WorkingContext };
            ICoreObject controller = Controller(context, "PLC_1", true);
            var names = (IDefaultBlocknameService)Dlc.Load(Dlcs.DefaultBlocknameService);
            var ranges = Dlc.Load(Dlcs.DefaultBlockRangesService);
            var lines = new List<string>
            {
                Step("main safety FB", () => names.GetDefaultMainSafetyName(controller, BlockClass.FB).ToString()),
                Step("F-OB", () => names.GetDefaultFOBName(controller).ToString()),
                Step("cyclic interrupt OB 123", () => names.GetDefaultCyclicInterruptName(controller, 123, BlockClass.OB).ToString()),
                Step("runtime group", () => names.GetDefaultRuntimegroupName(controller).ToString()),
                Step("F-FC", () => names.GetDefaultBlockname(controller, BlockClass.FC).ToString()),
                Step("range IncludingFMMainSafety", () => Format(((ISafetyCpuBlockRange)ranges).GetBlockRange(controller, RangeType.IncludingFMMainSafety))),
            };
            foreach (string arg in args)
            {
                string[] f = arg.Split('=', '-');
                if (f[0] != "FB" && f[0] != "FC" && f[0] != "DB")
                {
                    lines.Add($"set {arg}: refused, KIND is FB, FC or DB");
                    continue;
                }
                lines.Add(Step($"set {arg}", () =>
                {
                    var range = new BlockRange(int.Parse(f[1], CultureInfo.InvariantCulture), int.Parse(f[2], CultureInfo.InvariantCulture));
                    ((IDefaultBlockRanges)ranges).Calculate(FCpu(controller));
                    return Format(range);
                }));
            }
            return string.Join(Environment.NewLine, lines);
        }

        static string Format(BlockRange range) => $"{range.LowerBound}-{range.UpperBound}";

        /// <summary>Runs the command ID with the arguments on the command target as the command processor runs it; its return code and value.</summary>
        internal static string Run(string target, string id, ICoreObject controller, NameObjectCollection arguments)
        {
            var processor = (ICommandProcessor)Dlc.Load("Siemens.Automation.CommonServices.CommandProcessor");
            ICommand command = processor.CreateCommand(id, controller, arguments, (ICommandTarget)Dlc.Load(target));
            CommandResult result = processor.Execute(command).CommandResult;
            return $"{result.ReturnCode}{(result.ReturnValue == null ? "" : ", " + result.ReturnValue)}";
        }

        /// <summary>The runtime groups of the F-CPU as its fail-safe info holds them.</summary>
        static string RuntimeGroups(ICoreObject controller)
        {
            ICoreObject info = controller.GetLinkedObject(FailsafeInfo.InRelations.ControllerTargetToFailsafeInfo);
            var groups = info.GetLinkedObjects(FailsafeInfo.FailsafeInfoToRuntimegroupInfos).Cast<ICoreObject>().Select(g => g.GetName()).ToList();
            return "runtime groups: " + (groups.Count == 0 ? "none" : string.Join(", ", groups));
        }

        [Job("safety-runtimegroups", "STEP... - runs 054's runtime group command target on the F-CPU PLC_1 as the command processor runs it, the groups listed after each step; "
            + "STEP is create=NAME, delete=NAME or maxcycletime=NAME:MS (S7FP.CreateRuntimegroup, S7FP.DeleteRuntimegroup, S7FP.ChangeRuntimegroupMaxCycletimeWithValidation)")]
        static string Runtimegroups(string[] args)
        {
            var context = new CoreContext { WorkingContext = Dlc.WorkingContext };
            ICoreObject controller = Controller(context, "PLC_1", true);
            const string target = "Siemens.Welrator.Safety.Core.CommandTarget.RuntimegroupCommandTarget";
            var lines = new List<string>();
            foreach (string arg in args)
            {
                string[] f = arg.Split('=', ':');
                lines.Add(Step(arg, () =>
                {
                    switch (f[0])
                    {
                        case "create":
                            return Run(target, "S7FP.CreateRuntimegroup", controller, new NameObjectCollection { ["ControllerTarget"] = controller, ["RuntimegroupName"] = f[1] });
                        case "delete":
                            return Run(target, "S7FP.DeleteRuntimegroup", controller, new NameObjectCollection { ["RuntimegroupInfo"] = Group(controller, f[1]) });
                        case "maxcycletime":
                            return Run(target, "S7FP.ChangeRuntimegroupMaxCycletimeWithValidation", controller,
                                new NameObjectCollection { ["FRuntimegroup"] = Group(controller, f[1]), ["MaxCycleTime"] = int.Parse(f[2], CultureInfo.InvariantCulture) });
                        default:
                            throw new ArgumentException($"no step {f[0]}: create, delete, maxcycletime");
                    }
                }) + "; " + RuntimeGroups(controller));
            }
            return string.Join(Environment.NewLine, lines);
        }

        static IFRuntimegroup Group(ICoreObject controller, string name) =>
            FCpu(controller).FailsafeProgram.Runtimegroups.FirstOrDefault(g => g.Name == name) ?? throw new ArgumentException($"no runtime group {name}");

        [Job("safety-communication", "STEP... - runs 054's F-communication command target on the F-CPU PLC_1 as the command processor runs it, the communications listed after each step; "
            + "STEP is create=NAME:UDT:TIMEOUT, timeout=NAME:MS or delete=NAME (S7FP.CreateCommunication, S7FP.Communication.ChangeTimeout, S7FP.DeleteCommunication)")]
        static string Communication(string[] args)
        {
            var context = new CoreContext { WorkingContext = Dlc.WorkingContext };
            ICoreObject controller = Controller(context, "PLC_1", true);
            const string target = "Siemens.Welrator.Safety.Core.CommandTarget.FCommunicationCommandTarget";
            var lines = new List<string>();
            foreach (string arg in args)
            {
                string[] f = arg.Split('=', ':');
                lines.Add(Step(arg, () =>
                {
                    IFCpu fCpu = FCpu(controller);
                    switch (f[0])
                    {
                        case "create":
                            return Run(target, "S7FP.CreateCommunication", controller, new NameObjectCollection
                            {
                                ["FCpu"] = fCpu, ["CommunicationName"] = f[1], ["CommunicationUdtName"] = f[2], ["CommunicationDirection"] = Direction.Send,
                                ["CommunicationTimeout"] = int.Parse(f[3], CultureInfo.InvariantCulture), ["CommunicationGuid"] = Guid.NewGuid(),
                            });
                        case "timeout":
                            return Run(target, "S7FP.Communication.ChangeTimeout", controller,
                                new NameObjectCollection { ["Communication"] = Communication(fCpu, f[1]), ["CommunicationTimeout"] = int.Parse(f[2], CultureInfo.InvariantCulture) });
                        case "delete":
                            return Run(target, "S7FP.DeleteCommunication", controller, new NameObjectCollection { ["Communication"] = Communication(fCpu, f[1]) });
                        default:
                            throw new ArgumentException($"no step {f[0]}: create, timeout, delete");
                    }
                }));
            }
            return string.Join(Environment.NewLine, lines);
        }

        internal static IFCommunication Communication(IFCpu fCpu, string name) =>
            fCpu.FCommunications.FirstOrDefault(c => c.Name == name) ?? throw new ArgumentException($"no F-communication {name}");

        [Job("safety-password", "STEP... - STEP is define NEW, modify OLD NEW or remove OLD: runs 054's protection command target (S7FP.DefinePassword, ModifyPassword, RemovePassword) "
            + "on the F-CPU PLC_1 as the command processor runs it, with 054's password service, and prints after each step whether the F-program holds a password and whether the step changed it; "
            + "its checks stay in force (a wrong OLD changes nothing)")]
        static string Password(string[] args)
        {
            var context = new CoreContext { WorkingContext = Dlc.WorkingContext };
            ICoreObject controller = Controller(context, "PLC_1", true);
            // The F-program's settings, where its password is kept.
            ProgramSettings(context, controller);
            var lines = new List<string>();
            for (int i = 0; i < args.Length; i++)
            {
                string step = args[i];
                var arguments = new NameObjectCollection { ["ControllerTarget"] = controller, ["CurrentPassword"] = Secure(args[++i]) };
                if (step == "modify")
                {
                    arguments["NewPassword"] = Secure(args[++i]);
                }
                string id = step == "define" ? "S7FP.DefinePassword" : step == "modify" ? "S7FP.ModifyPassword" : step == "remove" ? "S7FP.RemovePassword"
                    : throw new ArgumentException($"no step {step}: define, modify, remove");
                lines.Add(Step(id, () =>
                {
                    object before = Password(controller);
                    string result = Run("Siemens.Welrator.Safety.Core.CommandTarget.ProtectionCommandTarget", id, controller, arguments);
                    object after = Password(controller);
                    return result + "; password: " + (after == null ? "none" : "set") + (Equals(before, after) ? ", unchanged" : ", changed");
                }));
            }
            return string.Join(Environment.NewLine, lines);
        }

        /// <summary>The F-program's password as the F-CPU holds it; null where it holds none.</summary>
        static object Password(ICoreObject controller)
        {
            IFProgram program = FCpu(controller).FailsafeProgram;
            return program.HasPassword ? program.Password : null;
        }

        /// <summary>
        /// safety-window SafetyEditor: 074's safety administration editor opened on the F-CPU PLC_1 as the command S7FP.OpenSAE on its fail-safe
        /// info opens it (on the UI thread, under xvfb-run -a), the command's result printed; the editor the view manager opened is shown for a
        /// while, its visible controls printed, then opened by the command on its runtime groups, F-communication and protection leaves (each
        /// result and the controls printed), and closed again as its window is closed.
        /// </summary>
        internal static string Editor(int milliseconds)
        {
            Host.Load();
            return WindowsFormsTools.OnUiThread(() =>
            {
                var context = new CoreContext { WorkingContext = Dlc.WorkingContext };
                ICoreObject controller = Controller(context, "PLC_1", true);
                ICoreObject info = controller.GetLinkedObject(FailsafeInfo.InRelations.ControllerTargetToFailsafeInfo);
                const string editor = "Siemens.Welrator.Safety.UI.SafetyEditor";
                var processor = (ICommandProcessor)Dlc.Load("Siemens.Automation.CommonServices.CommandProcessor");
                var viewManager = (ViewManagerDlc)Dlc.Load("Siemens.Automation.FrameApplication.ViewManager");
                int open = viewManager.Editors.Count;
                var lines = new List<string>
                {
                    Step("S7FP.OpenSAE", () =>
                    {
                        var target = (ICommandTarget)Dlc.Load(editor);
                        if (target == null)
                        {
                            Exception failed = Dlc.Failed.TryGetValue(editor, out Exception e) ? e : null;
                            throw new InvalidOperationException($"the editor does not attach: {failed?.Message}");
                        }
                        ICommand command = processor.CreateCommand("S7FP.OpenSAE", info, null, target);
                        CommandResult result = processor.Execute(command).CommandResult;
                        return $"{result.ReturnCode}{(result.ReturnValue == null ? "" : ", " + result.ReturnValue)}";
                    }),
                };
                if (viewManager.Editors.Count > open)
                {
                    IEditorFrame frame = viewManager.Editors[viewManager.Editors.Count - 1];
                    var form = (System.Windows.Forms.Form)frame.FrameControl;
                    var timer = new System.Windows.Forms.Timer { Interval = Math.Max(1, milliseconds) };
                    timer.Tick += (s, e) =>
                    {
                        timer.Stop();
                        lines.Add($"editor '{form.Text}' {form.ClientSize.Width}x{form.ClientSize.Height}, {frame.EditorState}");
                        LangTechnology.Describe(form, 1, lines);
                        // Its other views, each as the command opens the editor on a leaf (its argument FailsafeLeaf).
                        foreach (string leaf in new[] { "AddRuntimeGroup", "FCommunications", "Protection" })
                        {
                            int at = lines.Count;
                            lines.Add(Step($"S7FP.OpenSAE FailsafeLeaf={leaf}", () =>
                            {
                                ICommand command = processor.CreateCommand("S7FP.OpenSAE", info, new NameObjectCollection { ["FailsafeLeaf"] = leaf }, (ICommandTarget)Dlc.Load(editor));
                                return processor.Execute(command).CommandResult.ReturnCode.ToString();
                            }));
                            if (!lines[at].Contains(": stops at "))
                            {
                                LangTechnology.Describe(form, 1, lines);
                            }
                        }
                        form.Close();
                    };
                    timer.Start();
                    Exception failure = WindowsFormsTools.RunLoop(form);
                    timer.Dispose();
                    lines.Add(failure == null ? $"editor closed: {frame.IsClosed}" : $"editor failed while shown: {failure.GetType().Name}: {failure.Message}; closed: {frame.IsClosed}");
                }
                return string.Join(Environment.NewLine, lines);
            });
        }

        static SecureString Secure(string text)
        {
            var secure = new SecureString();
            foreach (char c in text)
            {
                secure.AppendChar(c);
            }
            return secure;
        }
    }
}
