// Jobs of the S7-1500 trace (076): a standard or long-term trace configuration made, checked and compared. The
// configuration is the trace model's (077's TraceConfiguration, LttConfiguration) of a controller made through the
// object-frame stand-in; its device side is the part's configuration container (ConfigurationContainer,
// LttConfigurationContainer) over it, as the device's configuration logic creates it: the settings go to its sample
// event, trigger and folder path, it writes the device data into the configuration and collects its rules' error
// messages. The container is made read-only and without idents, as the part's comparers make it: the configuration
// logic ties an editable one to the PLC program's ident manager and autocompletion (its block service), which a
// controller made here has none of; its settings are set on it as properties. The controller is described by the
// hardware catalog (the start's, see HwConfigurationPN) with the trace limits of its MDD, which the PLC languages cache on
// it as for a changed target; the part's device information reads them from there. Compared by the comparer the part's
// comparer provider gives for the compare mode, as its device strategy gives it.
extern alias LangGroup;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Xml;
using LangGroup::Siemens.Welrator.PlcLanguages.BlockLogic.MddPersistentCache;
using LangGroup::Siemens.Welrator.PlcLanguages.Utilities.Toolbox;
using Siemens.Automation.DomainModel;
using Siemens.Automation.ObjectFrame;
using Siemens.Welrator.HwConfiguration.Model;
using Siemens.TechTrace.Device.Plc.S71500;
using Siemens.TechTrace.Device.Plc.S71500.Compare;
using Siemens.TechTrace.Device.Plc.S71500.Configuration;
using Siemens.TechTrace.Device.Plc.S71500.Configuration.Ltt;
using Siemens.TechTrace.Device.Plc.S71500.Configuration.Standard;
using Siemens.TechTrace.Editor.Interfaces.Strategy;
using Siemens.TechTrace.Editor.Interfaces.Strategy._Enums;
using Siemens.TechTrace.Editor.Interfaces.TraceManagement;
using Siemens.TechTrace.Editor.Model;
using Siemens.Welrator.HwConfiguration.Basics.Basics;
using Siemens.Welrator.HwConfiguration.Basics.Meta;
using Start.Entries;

namespace Start.Jobs
{
    static class Trace1500Configuration
    {
        const string Settings = "SETTING is signal=NAME@ADDRESS:TYPE (TYPE a signal type code, e.g. Int, Bool, Real), sample=OB (the sample event), reduction=N, "
            + "duration=N (samples; standard), trigger=NoTrigger|Immediately|OnTag (standard), folder=PATH (long-term), comment=TEXT";

        [Job("trace-config", "standard|ltt NAME SETTING... - makes a trace configuration NAME of a controller PLC_1, has the part's configuration container write its device data "
            + "and check it, and prints the device data and the rules' messages; " + Settings)]
        static string Make(string[] args)
        {
            if (args.Length < 2 || (args[0] != "standard" && args[0] != "ltt"))
            {
                throw new ArgumentException("usage: trace-config standard|ltt NAME SETTING...");
            }
            ICoreObject device = NewController();
            var lines = new List<string>();
            try
            {
                using (BaseConfigurationContainer container = MakeConfiguration(device, args[0] == "ltt", args[1], args.Skip(2), out TraceConfiguration configuration))
                {
                    lines.Add($"{(args[0] == "ltt" ? "long-term" : "standard")} trace configuration {configuration.ConfigurationName} of {container.DeviceName}: {configuration.Signals.Count} signals");
                    lines.Add($"device data: {configuration.DeviceData}");
                    AddCheck(container.CollectErrorDescriptions().Select(m => m.ToString()).ToList(), lines);
                }
            }
            finally
            {
                RemoveController(device);
            }
            return string.Join(Environment.NewLine, lines);
        }

        [Job("trace-config-compare", "MODE NAME SETTING... -- NAME SETTING... - makes two trace configurations of one controller (long-term ones for MODE Ltt, else standard), "
            + "asks the part's comparer provider (as its device strategy does) for the comparer of compare mode MODE (Standard, Ltt, or a number) and prints whether they are equal; " + Settings)]
        static string Compare(string[] args)
        {
            int split = Array.IndexOf(args, "--");
            if (args.Length < 2 || split < 2 || split == args.Length - 1)
            {
                throw new ArgumentException("usage: trace-config-compare MODE NAME SETTING... -- NAME SETTING...");
            }
            var mode = (TraceCompareMode)Enum.Parse(typeof(TraceCompareMode), args[0]);
            bool ltt = mode == TraceCompareMode.Ltt;
            ICoreObject device = NewController();
            try
            {
            using (BaseConfigurationContainer first = MakeConfiguration(device, ltt, args[1], args.Skip(2).Take(split - 2), out TraceConfiguration configuration1))
            using (BaseConfigurationContainer second = MakeConfiguration(device, ltt, args[split + 1], args.Skip(split + 2), out TraceConfiguration configuration2))
            {
                // As the device strategy gives it (TryGetComparer): the part's comparer provider over the controller's device
                // information. The strategy itself is not initialized here: its Initialize also binds the controller's
                // debug device (011's DebugDevice), which needs the controller's online information the start has none of.
                ITraceConfigurationComparerProvider provider = new TraceConfigurationComparerProvider(Dlc.WorkingContext, first.DeviceInformation);
                if (!provider.TryGetComparer(mode, out IEqualityComparer<ITraceConfigurationReadOnly> comparer))
                {
                    return $"refused by the comparer provider: no comparer for compare mode {mode}";
                }
                bool equal = comparer.Equals(configuration1, configuration2);
                return $"{comparer.GetType().Name}: {configuration1.ConfigurationName} and {configuration2.ConfigurationName} are {(equal ? "equal" : "different")}"
                    + (equal ? $", hash codes {(comparer.GetHashCode(configuration1) == comparer.GetHashCode(configuration2) ? "equal" : "different")}" : "");
            }
            }
            finally
            {
                RemoveController(device);
            }
        }

        /// <summary>
        /// Deletes the controller and the project made for it from the start's one project context, which the other jobs
        /// share (the PLC languages' software target service lists every controller target in it).
        /// </summary>
        static void RemoveController(ICoreObject device)
        {
            var made = new List<ICoreObject> { device };
            ICoreObject project = device.GetParent();
            if (project != null && project != device.Context.EnvironmentRootObject)
            {
                made.Add(project);
            }
            device.Context.DeleteObjects(made);
        }

        static void AddCheck(IList<string> messages, List<string> lines)
        {
            lines.Add(messages.Count == 0 ? "check: no errors" : $"check: {messages.Count} errors");
            // The part's texts are not in the tree: a message read by its resource id shows the id, one read as a text shows empty.
            lines.AddRange(messages.Select(m => "  " + (m.Length == 0 ? "(a message without text)" : m)));
        }

        /// <summary>The configuration type of the stand-in controller, as the hardware catalog names it.</summary>
        const string ControllerType = "S71500 CPU_1.0";

        /// <summary>
        /// A controller of the S7-1500 family named PLC_1 in the project, of the configuration type the hardware catalog
        /// describes, whose MDD cache the PLC languages keep as they do for a changed target.
        /// </summary>
        static ICoreObject NewController()
        {
            ICoreContext context = ((ICorePersistence)Dlc.Load("Siemens.Automation.ObjectFrame.CorePersistence")).ProjectContext;
            ICoreObject project = context.EnvironmentRootObject != null && context.EnvironmentRootObject.IsTypeOf(ProjectData.FullName)
                ? context.EnvironmentRootObject
                : context.CreateObject(ProjectData.TypeId, null, null);
            ICoreObject device = context.CreateObject(S7ControllerTargetData.TypeId, project, null);
            ((CoreContext)context).SetTarget(device);
            ((ICoreAttributes)device.GetAttributeSet(typeof(ICoreAttributes))).Name = "PLC_1";
            Describe(device);
            return device;
        }

        /// <summary>
        /// Makes the controller target (a target of its context) the stand-in controller (an S7-1500, see stubs/Devices/Controller.mdd): the hardware
        /// catalog gets the device description (MDD) for its configuration type, the target gets that type's name and version,
        /// its hardware configuration answers the IECPL method GetLibraryPLCFamily with the family the description gives, and
        /// the PLC languages write its MDD cache as they do for a changed target.
        /// </summary>
        internal static void Describe(ICoreObject device)
        {
            ((CoreContext)device.Context).SetTarget(device);
            HwConfigurationPN.MetaService.TypeAttributes[ControllerType] = Stubs.Devices.Controller.Description.ToDictionary(p => p.Key, p => (object)p.Value);
            ((ICoreAttributes)device.GetAttributeSet(typeof(ICoreAttributes))).Subtype = "S71500.CPU";
            CoreAttributeAccess.SetAttribute(device, "ConfigObjectTypeName", null, ControllerType);
            CoreAttributeAccess.SetAttribute(device, "ConfigObjectTypeVersion", null, "1.0");
            // The order number and firmware version of the CPU the description is of (the data sheet's, Controller.mdd), as its device item gives them.
            CoreAttributeAccess.SetAttribute(device, "OrderNumber", typeof(IDeviceItemData).FullName, "6ES7516-3AN02-0AB0");
            CoreAttributeAccess.SetAttribute(device, "FwVersion", typeof(IDeviceItemData).FullName, "V3.1");
            // Its address scope, as the hardware configuration gives a CPU's (a classic one's S7300400; 021 names a 1500's S71500).
            CoreAttributeAccess.SetAttribute(device, "AddressScope", typeof(IControllerTarget).FullName, "S71500");
            var family = (Siemens.Welrator.HwConfiguration.BusinessLogic.Iecpl._Enums.PlcFamily)Enum.Parse(typeof(Siemens.Welrator.HwConfiguration.BusinessLogic.Iecpl._Enums.PlcFamily),
                Stubs.Devices.Controller.Description["LibraryPLCFamily"]);
            device.GetCommonService<IHwcnBasicsFacade>().GetConfigObject(device).BaseActions.RegisterMethod("GetLibraryPLCFamily", method =>
            {
                method.Arguments["LibraryPLCFamily"] = family;
                method.ReturnValue = true;
            });
            // The cache the program keeps is its project's: a target of another project (a reference project) keeps none here.
            if (device.Persistence == Dlc.Load("Siemens.Automation.ObjectFrame.CorePersistence"))
            {
                ((IMddPersistentCache)Dlc.Load("Siemens.Simatic.PlcLanguages.BlockLogic.MddPersistentCache")).UpdatePersistentCache_OfChangedTarget(device);
            }
        }

        /// <summary>
        /// The configuration with its signals, read by the part's container (as the configuration logic creates it, without
        /// idents); the settings made on the container, which writes the device data into the configuration.
        /// </summary>
        static BaseConfigurationContainer MakeConfiguration(ICoreObject device, bool ltt, string name, IEnumerable<string> settings, out TraceConfiguration configuration)
        {
            ICoreObject traceObject = device.Context.CreateObject(ltt ? LttConfigurationData.TypeId : TraceConfigurationData.TypeId, device, null);
            configuration = ltt ? new LttConfiguration(device, traceObject, "Start") : new TraceConfiguration(device, traceObject, "Start");
            configuration.ConfigurationName = name;
            var values = new List<KeyValuePair<string, string>>();
            foreach (string setting in settings)
            {
                string[] pair = setting.Split(new[] { '=' }, 2);
                if (pair.Length != 2)
                {
                    throw new ArgumentException($"not a setting: {setting}; " + Settings);
                }
                if (pair[0] == "signal")
                {
                    string[] parts = pair[1].Split('@', ':');
                    if (parts.Length != 3)
                    {
                        throw new ArgumentException($"not a signal: {pair[1]}; signal=NAME@ADDRESS:TYPE");
                    }
                    ITraceConfigurationSignal signal = configuration.CreateSignal();
                    signal.Name = parts[0];
                    signal.SetAddressInformation(parts[1], parts[2], (TraceConfigurationSignalTypeCode)Enum.Parse(typeof(TraceConfigurationSignalTypeCode), parts[2]), 0, TraceDisplayFormatPreset.Default, SignalIconType.DefaultSignalIcon);
                }
                else if (pair[0] == "folder" && configuration is LttConfiguration lttConfiguration)
                {
                    lttConfiguration.FolderPath = pair[1];
                }
                else
                {
                    values.Add(new KeyValuePair<string, string>(pair[0], pair[1]));
                }
            }
            IServiceProvider services = new Services(Dlc.WorkingContext);
            ITraceDeviceInformation deviceInformation = new TraceDeviceInformation(device, Dlc.WorkingContext);
            BaseConfigurationContainer container = ltt
                ? new LttConfigurationContainer(services, deviceInformation, true, true, false)
                : (BaseConfigurationContainer)new ConfigurationContainer(services, deviceInformation, true, true, false);
            container.ReadConfiguration(configuration, false);
            foreach (KeyValuePair<string, string> value in values)
            {
                switch (value.Key)
                {
                    case "sample":
                        container.DeviceConfigurationSampleEvent.SampleEvent = value.Value;
                        break;
                    case "reduction":
                        container.DeviceConfigurationSampleEvent.Reduction = int.Parse(value.Value);
                        break;
                    case "duration" when container is ConfigurationContainer standard:
                        standard.DeviceConfigurationSampleEvent.Duration = uint.Parse(value.Value);
                        break;
                    case "trigger" when container is ConfigurationContainer standard:
                        standard.DeviceConfigurationTrigger.TriggerMode = (TriggerMode)Enum.Parse(typeof(TriggerMode), value.Value);
                        break;
                    case "comment":
                        container.ConfigurationComment = value.Value;
                        break;
                    default:
                        container.Dispose();
                        throw new ArgumentException($"not a setting of a {(ltt ? "long-term" : "standard")} configuration: {value.Key}; " + Settings);
                }
            }
            var text = new StringWriter();
            using (XmlWriter writer = XmlWriter.Create(text, new XmlWriterSettings { OmitXmlDeclaration = true }))
            {
                container.WriteDeviceData(writer, false);
            }
            configuration.DeviceData = text.ToString();
            return container;
        }

        /// <summary>The hardware catalog as the PLC languages load it (a DLC): the start's catalog of configuration types.</summary>
        [Siemens.Automation.Basics.DlcServiceId("Siemens.Welrator.HwConfiguration.Basics.Meta.HwcnMetaService")]
        sealed class HwcnMetaServiceDlc : IHwcnMetaService, Siemens.Automation.Basics.IDlc
        {
            readonly IHwcnMetaService m_Catalog = new HwConfigurationPN.MetaService();

            public IConfigObjectTypeInfo GetConfigObjectTypeInfo(string typeName, Siemens.Automation.Basics.DlcVersion version = null) => m_Catalog.GetConfigObjectTypeInfo(typeName, version);

            public System.Xml.XmlNode GetDialog(string dialogName) => m_Catalog.GetDialog(dialogName);

            public IGenericInfo GetGenericData(string category, string name) => m_Catalog.GetGenericData(category, name);

            public ITypeAttributeFilter CreateTypeAttributeFilter() => m_Catalog.CreateTypeAttributeFilter();

            public IReadOnlyList<IConfigObjectTypeInfo> FindConfigObjectTypes(ITypeAttributeFilter filter) => m_Catalog.FindConfigObjectTypes(filter);

            public Siemens.Automation.Basics.IWorkingContext WorkingContext { get; private set; }

            public string ClassName => GetType().FullName;

            public Siemens.Automation.Basics.PreDetachResults CanUnload => Siemens.Automation.Basics.PreDetachResults.Allow;

            public bool Attach(Siemens.Automation.Basics.IWorkingContext workingContext)
            {
                WorkingContext = workingContext;
                return workingContext != null;
            }

            public void PostAttach()
            {
            }

            public void PreDetach()
            {
            }

            public void Detach()
            {
                WorkingContext = null;
            }

            public Siemens.Automation.Basics.IDlc Clone(Siemens.Automation.Basics.IWorkingContext workingContext) => new HwcnMetaServiceDlc();
        }

        /// <summary>
        /// The hardware configuration's conversion of the catalog's property values (strings) to the type a reader asks for,
        /// culture-invariant, as the PLC languages load it (a DLC).
        /// </summary>
        [Siemens.Automation.Basics.DlcServiceId("Siemens.Welrator.HwConfiguration.Basics.Meta.TypePropertyService")]
        sealed class TypePropertyServiceDlc : ITypePropertyService, Siemens.Automation.Basics.IDlc
        {
            public bool TryConvertPropertyStringValue<T>(string propertyValueString, out T propertyValue)
            {
                propertyValue = default(T);
                try
                {
                    propertyValue = (T)ConvertValue(propertyValueString, typeof(T));
                    return true;
                }
                catch (Exception e) when (e is FormatException || e is InvalidCastException || e is OverflowException || e is ArgumentException)
                {
                    return false;
                }
            }

            /// <summary>
            /// The value as the type: a list's entries separated by ';', a range as n-m (or one value n), a number in hex
            /// after 0x (its bits: 0xFFFFFFFF is -1 as an int), else the value itself.
            /// </summary>
            static object ConvertValue(string value, Type type)
            {
                if (type.IsGenericType && type.GetGenericTypeDefinition() == typeof(IList<>))
                {
                    var list = (System.Collections.IList)Activator.CreateInstance(typeof(List<>).MakeGenericType(type.GetGenericArguments()));
                    foreach (string entry in value.Split(new[] { ';' }, StringSplitOptions.RemoveEmptyEntries))
                    {
                        list.Add(ConvertValue(entry.Trim(), type.GetGenericArguments()[0]));
                    }
                    return list;
                }
                if (type.IsGenericType && type.GetGenericTypeDefinition() == typeof(IRangeEntry<>))
                {
                    int dash = value.IndexOf('-', 1);
                    Type bound = type.GetGenericArguments()[0];
                    return Activator.CreateInstance(typeof(RangeEntry<>).MakeGenericType(bound),
                        ConvertValue(dash < 0 ? value : value.Substring(0, dash), bound), ConvertValue(dash < 0 ? value : value.Substring(dash + 1), bound));
                }
                if (value.StartsWith("0x", StringComparison.OrdinalIgnoreCase) && type != typeof(string))
                {
                    ulong bits = Convert.ToUInt64(value.Substring(2), 16);
                    return type == typeof(int) ? unchecked((int)(uint)bits) : Convert.ChangeType(bits, type, System.Globalization.CultureInfo.InvariantCulture);
                }
                return Convert.ChangeType(value, type, System.Globalization.CultureInfo.InvariantCulture);
            }

            /// <summary>An inclusive range of values as the catalog's property gives it.</summary>
            sealed class RangeEntry<T> : IRangeEntry<T>
            {
                public RangeEntry(T minValue, T maxValue)
                {
                    MinValue = minValue;
                    MaxValue = maxValue;
                }

                public T MinValue { get; }

                public T MaxValue { get; }
            }

            public bool TryGetProperty<T>(IConfigObjectTypeInfo typeInfo, string propertyName, out T propertyValue)
            {
                propertyValue = default(T);
                return typeInfo.GetTypeAttributeAsString(propertyName, out string value) && TryConvertPropertyStringValue(value, out propertyValue);
            }

            public Siemens.Automation.Basics.IWorkingContext WorkingContext { get; private set; }

            public string ClassName => GetType().FullName;

            public Siemens.Automation.Basics.PreDetachResults CanUnload => Siemens.Automation.Basics.PreDetachResults.Allow;

            public bool Attach(Siemens.Automation.Basics.IWorkingContext workingContext)
            {
                WorkingContext = workingContext;
                return workingContext != null;
            }

            public void PostAttach()
            {
            }

            public void PreDetach()
            {
            }

            public void Detach()
            {
                WorkingContext = null;
            }

            public Siemens.Automation.Basics.IDlc Clone(Siemens.Automation.Basics.IWorkingContext workingContext) => new TypePropertyServiceDlc();
        }

        /// <summary>The services the container asks its creator for: the working context (as the part's comparers give it).</summary>
        sealed class Services : IServiceProvider
        {
            readonly Siemens.Automation.Basics.IWorkingContext m_WorkingContext;

            internal Services(Siemens.Automation.Basics.IWorkingContext workingContext)
            {
                m_WorkingContext = workingContext;
            }

            public object GetService(Type serviceType)
            {
                return serviceType == typeof(Siemens.Automation.Basics.IWorkingContext) ? m_WorkingContext : null;
            }
        }
    }
}
