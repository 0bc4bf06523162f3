// Jobs of the trace editor's common part (077): the display formatters and parsers of signal values,
// the PLC time types, named values, the trace folders of a device, the project service, the core
// notifications. The part's DLCs are created and attached by the start's DLC manager (Entries/Dlc.cs).
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Reflection;
using Siemens.Automation.Basics;
using Siemens.Automation.DomainModel;
using Siemens.Automation.ObjectFrame;
using Siemens.Automation.ProjectManager;
using Start.Entries;
using Siemens.TechTrace.Editor.Common;
using Siemens.Automation.Basics.DataBinding;
using Siemens.TechTrace.Editor.Common.DataBinding;
using Siemens.Automation.ObjectFrame.BusinessLogic;
using Siemens.Automation.ObjectFrame.Notification;
using Siemens.TechTrace.Editor.Common.DataTypes;
using Siemens.TechTrace.Editor.Common.ObjectFrame;
using Siemens.TechTrace.Editor.Common.ObjectFrame.NotificationService;
using Siemens.TechTrace.Editor.Common.Service;
using Siemens.TechTrace.Editor.Common.UI.Control;
using Siemens.TechTrace.Editor.Model;
using Siemens.TechTrace.Editor.Common.DisplayFormatter;
using Siemens.TechTrace.Editor.Interfaces.Sampling;
using Siemens.TechTrace.Editor.Interfaces.TraceManagement;

namespace Start.Jobs
{
    static class TraceEditorCommon
    {
        [Job("trace-folders", "PATH... - builds a device whose trace folders are the PATHs of folder subtypes (e.g. TraceFolderData/TraceRecordFolderData/TraceRecordFolderData.Subfolder) and prints the folders "
            + "the trace folder helper finds: the first trace root folder (by a query on the subtype), the measurement, record, combined record, distributed and long-term trace folders in it, and from the last folder of the first PATH up to the root")]
        static string Folders(string[] args)
        {
            if (args.Length == 0)
            {
                throw new ArgumentException("usage: trace-folders PATH...");
            }
            var context = new CoreContext();
            ICoreObject device = context.CreateObject(ControllerTargetData.TypeId, null, null);
            context.SetTarget(device);
            var folders = new Dictionary<string, ICoreObject>();
            ICoreObject deepest = null;
            foreach (string path in args)
            {
                ICoreObject parent = device;
                string[] subtypes = path.Split('/');
                for (int i = 0; i < subtypes.Length; i++)
                {
                    string key = string.Join("/", subtypes.Take(i + 1));
                    if (!folders.TryGetValue(key, out ICoreObject folder))
                    {
                        folder = context.CreateObject(FolderData.TypeId, parent, new CreateParams { ChildRelationId = parent == device ? (Siemens.Automation.ObjectFrame.Meta.RelationId?)null : FolderData.AggregatedElements });
                        if (parent != device)
                        {
                            folder.AddLink(FolderData.AggregatingFolder, parent);
                        }
                        ((ICoreAttributes)folder.GetAttributeSet(typeof(ICoreAttributes))).Subtype = subtypes[i];
                        folders.Add(key, folder);
                    }
                    parent = folder;
                }
                deepest = deepest ?? parent;
            }
            string Name(ICoreObject folder) => folder == null ? "none" : folders.First(f => f.Value == folder).Key;
            return string.Join(Environment.NewLine,
                "root folder: " + Name(TraceFolderHelper.GetFirstTraceFolderData(device)),
                "measurement folder: " + Name(TraceFolderHelper.GetFirstTraceMeasurementFolder(device)),
                "record folder: " + Name(TraceFolderHelper.GetFirstTraceRecordFolder(device)),
                "combined record folder: " + Name(TraceFolderHelper.GetFirstTraceCombinedRecordFolder(device)),
                "distributed trace folder: " + Name(TraceFolderHelper.GetFirstDistributedTraceFolder(device)),
                "long-term trace folder: " + Name(TraceFolderHelper.GetFirstLttFolder(device)),
                $"up from {Name(deepest)} to the root: " + Name(TraceFolderHelper.GetTypeFolderUpwards(deepest, TraceFolderHelper.TraceFolderData)));
        }

        [Job("trace-events", "[--block] NAME=VALUE... - sets text properties of a property container (the client side of a trace's data binding) one after another and prints the change events it raises; "
            + "with --block the sets run inside an event blocker, which holds the events back and raises one per property (and one object change) when it is disposed")]
        static string Events(string[] args)
        {
            bool block = args.Length > 0 && args[0] == "--block";
            string[][] sets = args.Skip(block ? 1 : 0).Select(a => a.Split(new[] { '=' }, 2)).ToArray();
            if (sets.Length == 0 || sets.Any(s => s.Length != 2))
            {
                throw new ArgumentException("usage: trace-events [--block] NAME=VALUE...");
            }
            var container = new PropertyContainer(sets.Select(s => s[0]).Distinct()
                .Select(name => new HostedPropertyDescriptor(name, new MultiLanguageString(name), typeof(string))));
            var log = new List<string>();
            ((IPropertyAdapterHost)container).HostedPropertyChanged += (sender, e) => log.Add($"  changed {e.PropertyName}");
            ((IPropertyContainer)container).ObjectChanged += (sender, e) => log.Add("  object changed");
            IEventBlocker blocker = block ? EventBlocker.CreateEventBlocker() : null;
            if (block)
            {
                ((IEventBlockable)container).SuppressEvents(blocker);
                log.Add("blocked");
            }
            foreach (string[] set in sets)
            {
                log.Add($"set {set[0]}={set[1]}");
                ((IPropertyContainer)container)[set[0]].SetValueWithoutCommand(set[1]);
            }
            if (block)
            {
                log.Add("resumed");
                blocker.Dispose();
            }
            return string.Join(Environment.NewLine, log.Concat(((IPropertyContainer)container).Properties.Select(n => $"{n} = {((IPropertyContainer)container)[n].PropertyValue}")));
        }

        [Job("trace-notify", "STEP... - changes trace objects of a project and prints what the part's core notifications (the offline notifications DLC) and the core-object notifiers of the objects report; "
            + "STEP is create:TYPE:KEY (TYPE a trace model type, e.g. TraceConfigurationData, TraceRecordData, TraceCombinedRecordData, DistributedTraceData), name:KEY=TEXT, link:KEY>KEY or delete:KEY")]
        static string Notify(string[] args)
        {
            if (args.Length == 0)
            {
                throw new ArgumentException("usage: trace-notify STEP...");
            }
            var log = new List<string>();
            // The project's context (the core context DLC) and the part's DLCs the start attached to it.
            var context = (CoreContext)Dlc.Load(Siemens.TechTrace.Editor.Common.DlcServiceId.CoreContext);
            // The trace objects' business logic service is served by the part's core-object notifier factory.
            context.BusinessLogicFactories[CoreContext.BusinessLogicCookie(Siemens.TechTrace.Editor.Common.DlcServiceId.DlcCoreTrace)] =
                (IBusinessLogicObjectFactory)Dlc.Load(typeof(CoreObjectNotifierFactory).FullName);
            var objects = new Dictionary<string, ICoreObject>();
            string Key(ICoreObject o) => objects.FirstOrDefault(p => p.Value == o).Key ?? "?";
            var notifications = (CoreNotificationsOffline)Dlc.Load(typeof(CoreNotificationsOffline).FullName);
            EventHandler<CoreNotificationsObjectChangedEventArgs> onCreated = (s, e) => log.Add($"  notifications: created {Key(e.ChangedCoreObject)}");
            EventHandler<CoreNotificationsObjectChangedEventArgs> onDeleted = (s, e) => log.Add($"  notifications: deleted {Key(e.ChangedCoreObject)}");
            EventHandler<CoreNotificationsObjectChangedEventArgs> onAttributeChanged = (s, e) => log.Add($"  notifications: attribute changed {Key(e.ChangedCoreObject)}");
            EventHandler<CoreNotificationsObjectChangedEventArgs> onLinkChanged = (s, e) => log.Add($"  notifications: link changed {Key(e.ChangedCoreObject)}");
            notifications.ObjectCreated += onCreated;
            notifications.ObjectDeleted += onDeleted;
            notifications.ObjectAttributeChanged += onAttributeChanged;
            notifications.ObjectLinkChanged += onLinkChanged;
            ICoreObject project = context.CreateObject(ControllerTargetData.TypeId, null, null);
            try
            {
                foreach (string step in args)
                {
                    log.Add(step);
                    // Each step is one transaction: its updates are reported when it is committed.
                    context.StartTransaction();
                    try
                    {
                        string[] parts = step.Split(new[] { ':' }, 2);
                        string operand = parts.Length > 1 ? parts[1] : string.Empty;
                        switch (parts[0])
                        {
                            case "create":
                                string[] typeAndKey = operand.Split(':');
                                Type modelType = typeof(TraceConfigurationData).Assembly.GetType("Siemens.TechTrace.Editor.Model." + typeAndKey[0]);
                                if (modelType?.GetField("TypeId") == null || typeAndKey.Length != 2)
                                {
                                    throw new ArgumentException($"'{operand}' is no TYPE:KEY of a trace model type");
                                }
                                var typeId = (Siemens.Automation.ObjectFrame.Meta.TypeId)modelType.GetField("TypeId").GetValue(null);
                                ICoreObject created = context.CreateObject(typeId, project, null);
                                objects[typeAndKey[1]] = created;
                                Watch(log, created, typeAndKey[1]);
                                break;
                            case "name":
                                string[] keyAndText = operand.Split(new[] { '=' }, 2);
                                ((ICoreAttributes)Find(objects, keyAndText[0]).GetAttributeSet(typeof(ICoreAttributes))).Name = keyAndText.Length > 1 ? keyAndText[1] : string.Empty;
                                break;
                            case "link":
                                string[] ends = operand.Split('>');
                                Find(objects, ends[0]).AddLink(FolderData.AggregatedElements, Find(objects, ends.Length > 1 ? ends[1] : string.Empty));
                                break;
                            case "delete":
                                Find(objects, operand).Delete();
                                break;
                            default:
                                throw new ArgumentException($"no step '{step}'; create:TYPE:KEY, name:KEY=TEXT, link:KEY>KEY or delete:KEY");
                        }
                    }
                    finally
                    {
                        context.Commit();
                    }
                }
            }
            finally
            {
                notifications.ObjectCreated -= onCreated;
                notifications.ObjectDeleted -= onDeleted;
                notifications.ObjectAttributeChanged -= onAttributeChanged;
                notifications.ObjectLinkChanged -= onLinkChanged;
            }
            return string.Join(Environment.NewLine, log);
        }

        static ICoreObject Find(Dictionary<string, ICoreObject> objects, string key)
        {
            return objects.TryGetValue(key, out ICoreObject found) ? found : throw new ArgumentException($"no object '{key}' created");
        }

        /// <summary>Logs the events of the object's core-object notifier (its business logic of the trace service).</summary>
        static void Watch(List<string> log, ICoreObject coreObject, string key)
        {
            if (!(((IBusinessLogicConnector)coreObject).GetBusinessLogic(Siemens.TechTrace.Editor.Common.DlcServiceId.DlcCoreTrace) is ICoreObjectNotifier notifier))
            {
                return;
            }
            notifier.AfterObjectCreated += (s, e) => log.Add($"  notifier of {key}: created");
            notifier.BeforeObjectDeleted += (s, e) => log.Add($"  notifier of {key}: deleting");
            notifier.AfterAttributeChanged += (s, changes) => log.Add($"  notifier of {key}: changed {string.Join(", ", changes.Select(c => c.AttributeName))}");
            notifier.AfterLinkChanged += (s, changes) => log.Add($"  notifier of {key}: {string.Join(", ", changes.Select(c => c.IsAdded ? "link added" : "link removed"))}");
        }

        [Job("trace-control", "[MS] - shows a window with the part's DPI-aware user control (the base of the trace editor's views) for MS ms (default 500; under xvfb-run -a) and prints how the control scales")]
        static string Control(string[] args)
        {
            int milliseconds = args.Length > 0 ? int.Parse(args[0], CultureInfo.InvariantCulture) : 500;
            string result = null;
            Exception error = null;
            var thread = new System.Threading.Thread(() =>
            {
                try
                {
                    using (var form = new System.Windows.Forms.Form { Text = "Trace editor control", Width = 320, Height = 200 })
                    using (var timer = new System.Windows.Forms.Timer { Interval = Math.Max(1, milliseconds) })
                    {
                        var control = (DpiAwareUserControl)Activator.CreateInstance(typeof(DpiAwareUserControl), true);
                        control.Dock = System.Windows.Forms.DockStyle.Fill;
                        form.Controls.Add(control);
                        timer.Tick += (s, e) =>
                        {
                            timer.Stop();
                            result = $"form '{form.Text}' shown for {milliseconds} ms{Environment.NewLine}"
                                + $"DpiAwareUserControl: visible {control.Visible}, auto scale mode {control.AutoScaleMode}, dimensions {control.AutoScaleDimensions.Width}x{control.AutoScaleDimensions.Height}";
                            form.Close();
                        };
                        form.Shown += (s, e) => timer.Start();
                        System.Windows.Forms.Application.Run(form);
                    }
                }
                catch (Exception e)
                {
                    error = e;
                }
            });
            thread.SetApartmentState(System.Threading.ApartmentState.STA);
            thread.Start();
            thread.Join();
            if (error != null)
            {
                System.Runtime.ExceptionServices.ExceptionDispatchInfo.Capture(error).Throw();
            }
            return result;
        }

        [Job("trace-project", "PROJECT [NAME=FOLDER...] - opens the projects NAME in FOLDER and asks the project service (a DLC of the part) for the folder and user files folder of a device in project PROJECT (empty when PROJECT is not open)")]
        static string ProjectFolders(string[] args)
        {
            if (args.Length == 0)
            {
                throw new ArgumentException("usage: trace-project PROJECT [NAME=FOLDER...]");
            }
            IWorkingContext workingContext = Dlc.WorkingContext;
            if (!(workingContext.DlcResolver.Get<ITiaProjectManager>() is TiaProjectManager projectManager))
            {
                Dlc.AddService(projectManager = new TiaProjectManager());
            }
            foreach (string[] opened in args.Skip(1).Select(a => a.Split(new[] { '=' }, 2)))
            {
                projectManager.Open(opened[0], opened.Length > 1 ? opened[1] : string.Empty);
            }
            var context = new CoreContext { WorkingContext = workingContext };
            ICoreObject project = context.CreateObject(ControllerTargetData.TypeId, null, null);
            ((ICoreAttributes)project.GetAttributeSet(typeof(ICoreAttributes))).Name = args[0];
            ICoreObject device = context.CreateObject(ControllerTargetData.TypeId, project, null);
            var service = (IProjectService)workingContext.DlcManager.Load(Siemens.TechTrace.Editor.Common.DlcServiceId.ProjectService, true);
            try
            {
                return $"project folder: '{service.GetProjectDirectoryPath(device)}'{Environment.NewLine}user files: '{service.GetUserFilesDirectory(device)}'";
            }
            finally
            {
                // Detached, so the next run's service reads the projects anew (the program's unload leaves an entry class attached).
                Dlc.Unload(service);
            }
        }
        [Job("trace-format", "FORMAT TYPE VALUE [DATETIMETYPE] - shows VALUE of a signal of TYPE (Bool, Byte, Char, Int16, Word, Int32, Dword, Int64, Lword, FLOAT, DOUBLE, or a PLC name: SInt, Int, DInt, LInt, UInt, UDInt, ULInt, Real, LReal …) "
            + "in FORMAT (Default, DecimalSigned, DecimalUnsigned, Hex, Oct, Bin, DecimalFloat, Bool, Time, LTime, TimeOfDay, LTimeOfDay, Date, LDateAndTime); Default picks the format from TYPE and DATETIMETYPE (Dt, Time, Tod …)")]
        static string Format(string[] args)
        {
            if (args.Length < 3 || args.Length > 4)
            {
                throw new ArgumentException("usage: trace-format FORMAT TYPE VALUE [DATETIMETYPE]");
            }
            var format = Enum<TraceDisplayFormat>(args[0]);
            var type = Enum<TraceConfigurationSignalTypeCode>(args[1]);
            var dateTimeType = args.Length > 3 ? Enum<DateTimeSignalTypeCode>(args[3]) : DateTimeSignalTypeCode.None;
            var formatter = DisplayFormatterFactory.Instance.GetDisplayFormatter(format, type, dateTimeType);
            return $"{formatter.GetType().Name}: {formatter.Format(Number(args[2]))}";
        }

        [Job("trace-named", "FORMAT TYPE VALUE NAME=NUMBER... - shows VALUE of a named-value signal of TYPE in FORMAT: the name of a matching value with the number (e.g. trace-named Hex Int 1 On=1 Off=0 gives On (16#0001))")]
        static string Named(string[] args)
        {
            if (args.Length < 3)
            {
                throw new ArgumentException("usage: trace-named FORMAT TYPE VALUE NAME=NUMBER...");
            }
            var type = Enum<TraceConfigurationSignalTypeCode>(args[1]);
            var namedValues = new Dictionary<string, ValueUnion>();
            foreach (string pair in args.Skip(3))
            {
                string[] parts = pair.Split(new[] { '=' }, 2);
                if (parts.Length != 2)
                {
                    throw new ArgumentException($"'{pair}' is no NAME=NUMBER");
                }
                namedValues.Add(parts[0], parts[1].StartsWith("-", StringComparison.Ordinal)
                    ? new ValueUnion(long.Parse(parts[1], CultureInfo.InvariantCulture))
                    : new ValueUnion(ulong.Parse(parts[1], CultureInfo.InvariantCulture)));
            }
            var formatter = DisplayFormatterFactory.Instance.GetNvtDisplayFormatter(Enum<TraceDisplayFormat>(args[0]), type, namedValues);
            return formatter.Format(Number(args[2]));
        }

        [Job("trace-parse", "KIND TEXT [NUMBER=NAME...] - reads TEXT as a value of KIND: hex, oct, bin (as the formatters write them, e.g. 16#00_FF), date (D#…), time (T#…), ltime (LT#…), tod (TOD#…), ltod (LTOD#…), ldt (LDT#…), "
            + "or named (a name, NAME (NUMBER) or a number, of the named values given); prints the number and the value shown again, or that the text is refused")]
        static string Parse(string[] args)
        {
            if (args.Length < 2)
            {
                throw new ArgumentException("usage: trace-parse KIND TEXT [NUMBER=NAME...]");
            }
            string text = args[1];
            switch (args[0].ToLowerInvariant())
            {
                case "hex":
                    return Radix(new HexParser(), text);
                case "oct":
                    return Radix(new OctParser(), text);
                case "bin":
                    return Radix(new BinParser(), text);
                case "date":
                    return Date.TryParse(text, out Date date) ? $"{date.TotalDays} days: {date.GetInFormatYearMonthDay()}" : Refused(text, "date");
                case "time":
                    return Time.TryParse(text, out Time time) ? $"{time.TotalMilliseconds} ms: {time.GetInFormatSignedDuration()}" : Refused(text, "time");
                case "ltime":
                    return LTime.TryParse(text, out LTime ltime) ? $"{ltime.TotalNanoseconds} ns: {ltime.GetInFormatSignedDuration()}" : Refused(text, "ltime");
                case "tod":
                    return TimeOfDay.TryParse(text, out TimeOfDay tod) ? $"{tod.TotalMilliseconds} ms: {tod.GetInFormatTimeOfDay()}" : Refused(text, "time of day");
                case "ltod":
                    return LTOD.TryParse(text, out LTOD ltod) ? $"{ltod.TotalNanoseconds} ns: {ltod.GetInFormatTimeOfDay()}" : Refused(text, "long time of day");
                case "ldt":
                    return LDT.TryParse(text, out LDT ldt) ? $"{ldt.TotalNanoseconds} ns: {ldt.GetInFormatDateAndTime()}" : Refused(text, "long date and time");
                case "named":
                    var names = args.Skip(2).Select(p => p.Split(new[] { '=' }, 2)).ToDictionary(p => p[0], p => p.Length > 1 ? p[1] : string.Empty);
                    return new NamedValueParser(names).TryParse(text, out long named) ? named.ToString(CultureInfo.InvariantCulture) : Refused(text, "named");
                default:
                    throw new ArgumentException($"no kind '{args[0]}'; one of hex, oct, bin, date, time, ltime, tod, ltod, ldt, named");
            }
        }

        static string Radix(ParserBase parser, string text)
        {
            return parser.TryParse(text, out double value) ? value.ToString("R", CultureInfo.InvariantCulture) : Refused(text, parser.GetType().Name.Replace("Parser", string.Empty).ToLowerInvariant());
        }

        static string Refused(string text, string kind) => $"refused: '{text}' is no {kind} value";

        static double Number(string text)
        {
            return double.Parse(text, NumberStyles.Float, CultureInfo.InvariantCulture);
        }

        static T Enum<T>(string name) where T : struct
        {
            if (!System.Enum.TryParse(name, true, out T value) || !System.Enum.IsDefined(typeof(T), value))
            {
                throw new ArgumentException($"no {typeof(T).Name} '{name}'; one of {string.Join(", ", System.Enum.GetNames(typeof(T)))}");
            }
            return value;
        }
    }
}
