// Jobs of the HMI group (HmiGroup: 079, 080, 082-090, 092, 093, 095): a trend view's y value axis
// (093) checks its range and tick interval; the text lists' import mapper (087) imports an exported
// text list file into a project made through its managers; the structures' name rule (083) checks names of user data types.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Reflection;
using Siemens.Automation.Basics;
using Siemens.Welrator.Hmi.Utah.Common.Base;
using Siemens.Welrator.Hmi.Utah.Framework;
using Siemens.Welrator.Hmi.Utah.Tag;
using Siemens.Welrator.Hmi.Utah.Text;
using Siemens.Welrator.Hmi.Utah.ValueAxis;
using Start.Entries;

namespace Start.Jobs
{
    static class Hmi
    {
        [Job("hmi-dlcs", "[NAME...] - the group's DLC classes that the start created and attached (the group has none: its entry classes are snap-ins), then its snap-ins as the group's own service container starts them: "
            + "each is created and attached to the project's snap-in context by its snap-in host, or the reason it was not created is given; each NAME (a full type name, or one relative to Siemens.Welrator.Hmi.Utah) is then asked of the host, and one that is no snap-in it holds gives none")]
        static string Dlcs(string[] args)
        {
            Type[] types = Host.Types(typeof(SnapInHost).Assembly).ToArray();
            var lines = new List<string>();
            Type[] dlcs = types.Where(t => t.IsClass && !t.IsAbstract && (typeof(IDlc).IsAssignableFrom(t) || t.GetCustomAttribute<DlcServiceIdAttribute>(false) != null)).ToArray();
            lines.Add($"DLC classes: {dlcs.Length}, attached by the start: {dlcs.Count(Host.Entries.ContainsKey)}");
            foreach (Type type in dlcs.Where(t => Dlc.Failed.ContainsKey(t.FullName)))
            {
                lines.Add($"  {type.Name}: not loaded, {Dlc.Failed[type.FullName].Message}");
            }
            // The project's contexts: the snap-in context with the event manager over its manager context with the manager host, and the snap-in host of it.
            var managers = new Context(null, null);
            managers.AddService(typeof(IManagerHost), new ManagerHost(managers));
            // The project's languages in its managers, as opening it makes them.
            HmiViews.ProjectLanguages(managers);
            var context = new SnapInContext(null, null, managers);
            var host = new SnapInHost(context);
            context.AddService(typeof(ISnapInHost), host);
            context.AddService(typeof(Siemens.Welrator.Hmi.Utah.Common.Services.IEventManager), new Siemens.Welrator.Hmi.Utah.Common.Services.EventManager());
            // The frame's global selection and focus, one service under both its interfaces.
            var focus = new Siemens.Welrator.Hmi.Utah.Common.Services.GlobalFocusService();
            context.AddService(typeof(Siemens.Welrator.Hmi.Utah.Common.Services.IGlobalSelectionService), focus);
            context.AddService(typeof(Siemens.Welrator.Hmi.Utah.Common.Services.IGlobalFocusService), focus);
            // The frame's resource manager (menus and tool bars of the snap-ins), its tool bar generator and the help provider, services of the context.
            context.AttachServices(new ArrayList { new ServiceStartupEntry(typeof(Siemens.Welrator.Hmi.Utah.Framework.Resources.ResourceManager)),
                new ServiceStartupEntry(typeof(Siemens.Welrator.Hmi.Utah.Framework.Resources.ToolBarGenerator)),
                new ServiceStartupEntry(typeof(Siemens.Welrator.Hmi.Utah.Framework.HmiHelpProvider)) }, true);
            Type[] snapIns = types.Where(t => t.IsClass && !t.IsAbstract && typeof(ISnapIn).IsAssignableFrom(t) && typeof(SnapInBase).IsAssignableFrom(t)).OrderBy(t => t.Name).ToArray();
            // The container logs what an attach threw (ErrorService's log file) and goes on: what it logs meanwhile tells of the snap-ins' failures.
            string log = Path.Combine(Path.GetTempPath(), "Utah.log");
            long logged = File.Exists(log) ? new FileInfo(log).Length : 0;
            host.AttachServices(new ArrayList(snapIns.Select(t => new ServiceStartupEntry(t)).ToArray()), true);
            lines.Add($"snap-ins: {snapIns.Length}");
            // What each snap-in took responsibility for when attached: the types the host holds it under.
            var held = host.GetTypesFullName().Cast<string>().Select(key => new { key, snapIn = host.GetSnapIn(key, LoadOptions.DoNotForceLoad) }).Where(h => h.snapIn != null).ToArray();
            string[] failures = Failures(log, logged);
            foreach (Type type in snapIns)
            {
                var mine = held.Where(h => h.snapIn.GetType() == type).ToArray();
                string failure = failures.FirstOrDefault(f => f.Contains(" at " + type.FullName + "."));
                lines.Add(failure != null
                    ? $"  {type.Name}: attach failed, {Reason(failure)}"
                    : mine.Length > 0
                    ? $"  {type.Name}: attached for {string.Join(", ", mine.Select(h => h.key.Substring(h.key.LastIndexOf('.') + 1)))}, context {(mine[0].snapIn.Context == context ? "the project's snap-in context" : "none")}"
                    : $"  {type.Name}: not attached, {NotCreated(type)}");
            }
            foreach (string name in args)
            {
                ISnapIn snapIn = host[name];
                lines.Add($"{name}: {(snapIn == null ? "no snap-in" : snapIn.GetType().FullName)}");
            }
            host.DetachServices();
            return string.Join(Environment.NewLine, lines);
        }

        [Job("hmi-xycurve", "COUNT - makes an XY trend view and a curve in it through the project's managers, then copies the curve into the view COUNT times through the curve manager: "
            + "each copy takes a free name, and a copy into a view that holds as many curves as the curve allows (16 where the device tells none) is refused")]
        static string XYCurve(string[] args)
        {
            int count = args.Length > 0 ? int.Parse(args[0], CultureInfo.InvariantCulture) : throw new ArgumentException("usage: hmi-xycurve COUNT");
            var context = new Context(null, null);
            var managers = new ManagerHost(context);
            context.AddService(typeof(IManagerHost), managers);
            managers.Add(typeof(Siemens.Welrator.Hmi.Utah.GraphXWeb.XYTrendView), new HmiObjectManager(typeof(Siemens.Welrator.Hmi.Utah.GraphXWeb.XYTrendView)));
            managers.Add(TypeResolver.XYCurve, new Siemens.Welrator.Hmi.Utah.XYCurve.XYCurveManager());
            var viewManager = (HmiObjectManager)managers[typeof(Siemens.Welrator.Hmi.Utah.GraphXWeb.XYTrendView)];
            var curveManager = (HmiObjectManager)managers[TypeResolver.XYCurve];
            IHmiObject view = viewManager.CreateHmiObject(HmiObjectHandle.Empty, "XY trend view_1");
            var curve = (Siemens.Welrator.Hmi.Utah.XYCurve.IHmiXYCurve)curveManager.CreateHmiObject(view.Handle, "Curve_1");
            var lines = new List<string> { $"{view.Name} (sub type {view.SubType?.Name}): {curve.Name} made, at most {curve.MaxNumOfCurves} curves" };
            for (int i = 1; i <= count; i++)
            {
                IHmiObject copy = curveManager.CopyHmiObject(curve, view.Handle, null, CopyOptions.Default, null, Guid.Empty, null);
                int held = curveManager.GetObjectCount(ParentSelector.Create(view.Handle, null));
                lines.Add(copy == null
                    ? $"copy {i}: refused, the view holds {held} curves"
                    : $"copy {i}: {copy.Name}, the view holds {held} curves");
            }
            return string.Join(Environment.NewLine, lines);
        }

        /// <summary>The entries of the log file written after its first <paramref name="from"/> bytes (each starts with its time, e.g. 2026-12-14T10:00:00).</summary>
        static string[] Failures(string log, long from)
        {
            if (!File.Exists(log))
            {
                return new string[0];
            }
            using (var file = new FileStream(log, FileMode.Open, FileAccess.Read, FileShare.ReadWrite))
            {
                file.Seek(from, SeekOrigin.Begin);
                return System.Text.RegularExpressions.Regex.Split(new StreamReader(file).ReadToEnd(), @"^(?=\d{4}-\d\d-\d\dT)", System.Text.RegularExpressions.RegexOptions.Multiline);
            }
        }

        /// <summary>A logged exception as the reason of a failure: its type and message, and where it was thrown.</summary>
        static string Reason(string failure)
        {
            string[] entry = failure.Split('\n').Select(l => l.Trim()).ToArray();
            string[] exception = entry[0].Substring(entry[0].IndexOf(": ", StringComparison.Ordinal) + 2).Split(new[] { ": " }, 2, StringSplitOptions.None);
            string at = entry.Skip(1).FirstOrDefault(l => l.StartsWith("at ", StringComparison.Ordinal))?.Split(' ')[1] ?? "";
            return $"{exception[0].Substring(exception[0].LastIndexOf('.') + 1)} in {System.Text.RegularExpressions.Regex.Match(at, @"[^.]+\.\.?[^.]+$").Value}: {exception.ElementAtOrDefault(1)}";
        }

        /// <summary>Why the service container created no snap-in of the type (it logs what the constructor threw): the constructor is run again for its exception.</summary>
        static string NotCreated(Type type)
        {
            try
            {
                Activator.CreateInstance(type);
                return "it took responsibility for no type the host holds";
            }
            catch (TargetInvocationException e)
            {
                MethodBase thrower = new System.Diagnostics.StackTrace(e.InnerException).GetFrames()?.Select(f => f.GetMethod())
                    .FirstOrDefault(m => m?.DeclaringType?.Assembly == type.Assembly);
                return $"{e.InnerException.GetType().Name} in {thrower?.DeclaringType?.Name}.{thrower?.Name}: {e.InnerException.Message.Split('\n')[0].Trim()}";
            }
        }

        [Job("hmi-tag", "[NAME] PROPERTY=VALUE... - makes an HMI tag through the tag manager of the project's managers (named NAME, or by the manager), then gives it each value in turn as a user's input: the tag checks it (e.g. ArrayCount 1 to 5000, and 1 where the tag can't be an array; "
            + "with LinearScaling=true the scaling values ScalingOSLow/High, ScalingASLow/High within the float range) and takes it, or refuses it with its reason; the limits it edits the property within are printed")]
        static string Tag(string[] args)
        {
            string name = args.FirstOrDefault(a => !a.Contains("="));
            args = args.Where(a => a != name).ToArray();
            if (args.Length == 0 || args.Any(a => !a.Contains("=")))
            {
                throw new ArgumentException("usage: hmi-tag [NAME] PROPERTY=VALUE...");
            }
            // The project's manager context and its manager host, which attaches the tag manager on first use.
            var context = new Context(null, null);
            var managers = new ManagerHost(context);
            context.AddService(typeof(IManagerHost), managers);
            managers.Add(typeof(HmiTag), new TagManager());
            var tagManager = (TagManager)managers[typeof(HmiTag)];
            var tag = (HmiTag)tagManager.CreateHmiObject(HmiObjectHandle.Empty, name);
            var lines = new List<string> { $"tag {tag.Name}: made by the {tagManager.GetType().Name}, context {(tag.Context == context ? "the project's managers'" : "none")}" };
            foreach (string arg in args)
            {
                string property = arg.Substring(0, arg.IndexOf('='));
                string text = arg.Substring(property.Length + 1);
                Type type = typeof(HmiTag).GetProperty(property)?.PropertyType;
                if (type == null || !(type == typeof(string) || type.IsPrimitive || type.IsEnum))
                {
                    throw new ArgumentException($"a tag has no property {property} that takes a value written out");
                }
                object value = type.IsEnum ? Enum.Parse(type, text, true) : Convert.ChangeType(text, type, CultureInfo.InvariantCulture);
                bool valid = tag.IsValid(property, value, out MultiLanguageStringData reason,
                    ValidationScenario.UserInput | ValidationScenario.IsChanged | ValidationScenario.ReasonRequested | ValidationScenario.ExceptionInQuietMode);
                if (valid)
                {
                    tag.SetProperty(property, value);
                }
                string why = reason?.Arguments?.Length > 0
                    ? string.Format(CultureInfo.InvariantCulture, "{0} ({1})", reason, string.Join(" to ", reason.Arguments.Select(a => Convert.ToString(a, CultureInfo.InvariantCulture))))
                    : Convert.ToString(reason, CultureInfo.InvariantCulture);
                lines.Add(string.Format(CultureInfo.InvariantCulture, "{0}={1}: {2} (limits {3})", property, text, valid ? "taken" : "refused: " + why, Limits(tag.GetUserInputConstraints(property))));
            }
            return string.Join(Environment.NewLine, lines);
        }

        [Job("hmi-color-dialog", "R G B [MILLISECONDS] - opens the HMI editors' colour dialog (under xvfb-run -a), types the red, green and blue values into its boxes (each box keeps to 0-255: a value outside it the box refuses, keeping its value), "
            + "lets the dialog work out hue, saturation and luminance, prints its controls, then presses OK after a while (1000 ms) and prints the colour it gives")]
        static string ColorDialog(string[] args)
        {
            if (args.Length < 3)
            {
                throw new ArgumentException("usage: hmi-color-dialog R G B [MILLISECONDS]");
            }
            int milliseconds = args.Length > 3 ? int.Parse(args[3], CultureInfo.InvariantCulture) : 1000;
            return WindowsFormsTools.OnUiThread(() =>
            {
                using (var dialog = new Siemens.Welrator.Hmi.Utah.Common.UI.UITypeEditorLibrary.ColorPaletDialog { StartPosition = System.Windows.Forms.FormStartPosition.Manual, Location = new System.Drawing.Point(10, 10) })
                {
                    System.Windows.Forms.Control[] all = Descendants(dialog).ToArray();
                    // Each box of the dialog is named by the label to its left in the same row.
                    string Label(System.Windows.Forms.Control box) => all.OfType<System.Windows.Forms.Label>()
                        .Where(l => l.Parent == box.Parent && Math.Abs(l.Top - box.Top) <= 5 && l.Left < box.Left).OrderByDescending(l => l.Left).FirstOrDefault()?.Text ?? "?";
                    Dictionary<string, System.Windows.Forms.NumericUpDown> boxes = all.OfType<System.Windows.Forms.NumericUpDown>().ToDictionary(Label);
                    var button = all.OfType<System.Windows.Forms.Button>().Single(b => b.Text == "OK");
                    var lines = new List<string>();
                    var timer = new System.Windows.Forms.Timer { Interval = Math.Max(1, milliseconds) };
                    dialog.Shown += (sender, e) =>
                    {
                        var refused = new List<string>();
                        foreach (var typed in new[] { "R", "G", "B" }.Zip(args, (box, value) => new { box, value }))
                        {
                            // Set in the box (on its tab); a box refuses a value outside its range.
                            var page = (System.Windows.Forms.TabPage)boxes[typed.box].Parent;
                            ((System.Windows.Forms.TabControl)page.Parent).SelectedTab = page;
                            try
                            {
                                boxes[typed.box].Value = decimal.Parse(typed.value, CultureInfo.InvariantCulture);
                            }
                            catch (ArgumentOutOfRangeException)
                            {
                                refused.Add($"  {typed.box} {typed.value}: refused by the box");
                            }
                        }
                        lines.Add($"dialog '{dialog.Text}' shown, tabs {string.Join(", ", all.OfType<System.Windows.Forms.TabPage>().Select(t => t.Text))}");
                        lines.AddRange(refused);
                        lines.AddRange(boxes.OrderBy(b => Array.IndexOf(new[] { "R", "G", "B", "Hue", "Sat", "Lum" }, b.Key)).Select(b => string.Format(CultureInfo.InvariantCulture, "  {0}: {1} ({2} to {3})", b.Key, b.Value.Value, b.Value.Minimum, b.Value.Maximum)));
                        lines.Add($"  preview: {Rgb(all.OfType<System.Windows.Forms.Label>().Where(l => l.Text == "Color").Select(l => all.OfType<System.Windows.Forms.Panel>().First(p => p.Parent == l.Parent && p.Left == l.Left && p.Top > l.Top)).Single().BackColor)}");
                        lines.Add($"  button: {button.Text}");
                        timer.Tick += (s, t) =>
                        {
                            timer.Stop();
                            button.PerformClick();
                        };
                        timer.Start();
                    };
                    Exception failure = null;
                    System.Threading.ThreadExceptionEventHandler failed = (sender, e) =>
                    {
                        failure = failure ?? e.Exception;
                        dialog.Close();
                    };
                    System.Windows.Forms.Application.ThreadException += failed;
                    try
                    {
                        System.Windows.Forms.Application.Run(dialog);
                    }
                    finally
                    {
                        System.Windows.Forms.Application.ThreadException -= failed;
                        timer.Dispose();
                    }
                    if (failure != null)
                    {
                        throw new InvalidOperationException("the dialog failed while shown: " + failure.Message, failure);
                    }
                    lines.Add(dialog.buttonPushed ? $"OK pressed: colour {Rgb(dialog.giveColor)}" : "closed without OK");
                    return string.Join(Environment.NewLine, lines);
                }
            });
        }

        static IEnumerable<System.Windows.Forms.Control> Descendants(System.Windows.Forms.Control control)
        {
            return control.Controls.Cast<System.Windows.Forms.Control>().SelectMany(c => new[] { c }.Concat(Descendants(c)));
        }

        static string Rgb(System.Drawing.Color colour)
        {
            return $"R {colour.R} G {colour.G} B {colour.B}";
        }

        [Job("hmi-value-axis", "START END INTERVAL - makes a y value axis of an XY trend view with the range and tick interval and prints whether the axis takes each (a start not below the end, or an interval not within the range, is refused with its reason) and the limits it edits them within")]
        static string ValueAxis(string[] args)
        {
            if (args.Length != 3)
            {
                throw new ArgumentException("usage: hmi-value-axis START END INTERVAL");
            }
            double[] values = args.Select(a => double.Parse(a, CultureInfo.InvariantCulture)).ToArray();
            var axis = new HmiYValueAxis { AxisStart = values[0], AxisEnd = values[1], AxisTickInterval = values[2] };
            var lines = new List<string>();
            foreach (string property in new[] { "AxisStart", "AxisEnd", "AxisTickInterval" })
            {
                object value = axis.GetProperty(property);
                bool valid = axis.IsValid(property, value, out MultiLanguageStringData reason, ValidationScenario.Default | ValidationScenario.ExceptionInQuietMode);
                IUserInputConstraints limits = axis.GetUserInputConstraints(property);
                lines.Add(string.Format(CultureInfo.InvariantCulture, "{0}={1}: {2} (limits {3})", property, value, valid ? "valid" : "invalid: " + reason, Limits(limits)));
            }
            return string.Join(Environment.NewLine, lines);
        }

        [Job("hmi-textlist-read", "FILE - imports a text list export file (tab-separated; a // line names the columns, else Name, ListRange, Comment, Value; a row without a value is a text list, one with a value an entry of the list it names) "
            + "into the panel of a project made through its managers (languages en-US, the editing one, and de-DE) with 087's import mapper and its reader, as the text list snap-in's import runs them; "
            + "prints what the import logs (a line with more cells than columns, a value the list's range does not take, an entry of a list not imported), its counts, and each text list it made with its entries and their texts")]
        static string TextListRead(string[] args)
        {
            if (args.Length != 1)
            {
                throw new ArgumentException("usage: hmi-textlist-read FILE");
            }
            // The project's first language is made in the user interface's language, as the workbench sets it.
            CultureInfo uiCulture = System.Threading.Thread.CurrentThread.CurrentUICulture;
            System.Threading.Thread.CurrentThread.CurrentUICulture = new CultureInfo("en-US");
            try
            {
                // The project's manager context: its folders, languages, the panel, the text lists with their entries and texts.
                var context = new Context(null, null);
                var managers = new ManagerHost(context);
                context.AddService(typeof(IManagerHost), managers);
                context.AddService(typeof(IConfiguration), new HmiRepairLanguages.EngineeringConfiguration());
                context.AddService(typeof(Siemens.Welrator.Hmi.Utah.Common.Services.INameService), new NameService());
                var folders = new HmiRepairLanguages.SystemFolderManager();
                managers.Add(TypeResolver.Folder, folders);
                managers.Add(TypeResolver.Device, new HmiObjectManager(TypeResolver.Device));
                var languages = new HmiProjectLanguageManager();
                var settings = new HmiProjectLanguageSettingsManager();
                var lists = new TextListManager();
                managers.Add(TypeResolver.TextLanguage, languages);
                managers.Add(TypeResolver.TextLanguageSettings, settings);
                managers.Add(TypeResolver.TextList, lists);
                managers.Add(TypeResolver.TextImageRange, new TextImageRangeManager());
                managers.Add(TypeResolver.TextObject, new TextManager());
                folders.AddSystemFolder(HmiObjectHandle.Empty, languages, FolderTypes.Project);
                folders.AddSystemFolder(HmiObjectHandle.Empty, settings, FolderTypes.TypeDefaultOneTime);
                var languageObjects = (ILanguageManager)managers[TypeResolver.TextLanguage];
                languageObjects.GetLanguages();
                languages.CreateHmiObject(languages.FolderHandle, "de-DE");
                IHmiObject device = managers[TypeResolver.Device].CreateHmiObject(HmiObjectHandle.Empty, "HMI_1");
                folders.AddSystemFolder(device.Handle, lists, FolderTypes.System);
                var log = new ImportLog();
                ImportExportStatistics statistics;
                using (var file = new StreamReader(args[0]))
                {
                    statistics = new TextlistImportToObjectModelMapper().Import(file, device, log, null, false);
                }
                var lines = new List<string>(log.Lines) { $"imported: {statistics.SucceededCount}, failed: {statistics.FailedCount}" };
                foreach (HmiTextList list in lists.LoadObjects(0, 0, null, true, true, false))
                {
                    lines.Add($"text list {list.Name} ({list.ListRange}){(string.IsNullOrEmpty(list.Comment) ? "" : " '" + list.Comment + "'")}");
                    foreach (HmiTextImageRange entry in ((HmiObjectManager)managers[TypeResolver.TextImageRange]).LoadObjects(0, 0, ParentSelector.Create(list.Handle), true, true, false))
                    {
                        var text = (BaseText)entry.Entry;
                        lines.Add($"  {(entry.Default ? "default" : entry.RangeValue.ToString())}: {string.Join(" ", languageObjects.GetLanguageNames().Cast<string>().Select(l => l + "=" + text[l]))}");
                    }
                }
                return string.Join(Environment.NewLine, lines);
            }
            finally
            {
                System.Threading.Thread.CurrentThread.CurrentUICulture = uiCulture;
            }
        }

        /// <summary>The project's name service (the project's own is not in this tree): a name keeps the naming rules the tree holds (the structures').</summary>
        sealed class NameService : Siemens.Welrator.Hmi.Utah.Common.Services.INameService
        {
            public bool CheckNameRules(string name, Type hmiType) => new HmiStructureNameCheckRule().Check(name, hmiType);

            public IEnumerator GetValidHmiTypes(HmiObjectHandle parent) => throw new NotSupportedException("no caller");

            public bool CheckIfTypeIsValid4Parent(HmiObjectHandle parent, Type hmiType) => throw new NotSupportedException("no caller");

            public string GetFullDisplayPath(IHmiObject hmiObject) => throw new NotSupportedException("no caller");

            public bool CheckFileExtension(string fileName) => throw new NotSupportedException("no caller");

            public string CheckUniqueName4Rename(IHmiObject hmiObject, string name) => throw new NotSupportedException("no caller");

            public HmiObjectHandle ResolvePath(string path) => throw new NotSupportedException("no caller");
        }

        /// <summary>The import's log, as the snap-in's import gives one: its lines, with their level.</summary>
        sealed class ImportLog : ILogging
        {
            public readonly List<string> Lines = new List<string>();

            public void WriteLine(string message, LogLevel level) => Lines.Add($"{level}: {message}");

            public void WriteLine(MultiLanguageStringData message, LogLevel level) => WriteLine(message?.ToString(), level);
        }

        [Job("hmi-udt-name", "NAME... - checks each name as the name of a user data type (structure) or of one of its elements with the structures' name rule: names with punctuation or spaces, the data type names (int, dword, string ...) and names starting with sys_ (any case) are refused")]
        static string UdtName(string[] args)
        {
            if (args.Length == 0)
            {
                throw new ArgumentException("usage: hmi-udt-name NAME...");
            }
            var rule = new HmiStructureNameCheckRule();
            return string.Join(Environment.NewLine, args.Select(name => rule.Check(name, TypeResolver.Structure)
                ? $"{name}: valid"
                : $"{name}: invalid: {rule.RuleDescription}"));
        }

        static string Limits(IUserInputConstraints limits)
        {
            if (limits == null)
            {
                return "none";
            }
            limits.CompatibleType(out object minimum, out object maximum);
            return string.Format(CultureInfo.InvariantCulture, "{0} to {1}", minimum, maximum);
        }
    }
}
