// Stands in for the host framework's Siemens.Automation.CommonServices.ClipboardService.ClipboardUtility:
// the program's clipboard as seen from where data is copied (source site: an empty cache to fill,
// then put on the clipboard) or pasted (destination site: the clipboard's cache).
using System;
using System.Collections.Generic;
using Siemens.Automation.Basics;

namespace Siemens.Automation.CommonServices.ClipboardService
{
    public sealed class ClipboardUtility : IClipboardUtility, IDisposable, IServiceProvider
    {
        static readonly Clipboard s_Clipboard = new Clipboard();

        ClipboardUtility(IWorkingContext workingContext, IFormatterCache formatterCache)
        {
            WorkingContext = workingContext;
            FormatterCache = formatterCache;
        }

        public IWorkingContext WorkingContext { get; }

        public IFormatterCache FormatterCache { get; }

        public IClipboardService ClipboardService => s_Clipboard;

        public IFormatterCache Formatter => FormatterCache;

        public IFormatterCache DataObject => FormatterCache;

        public static ClipboardUtility CreateSourceSiteUtility(IWorkingContext workingContext) => new ClipboardUtility(workingContext, new Formatters());

        public static ClipboardUtility CreateDestinationSiteUtility(IWorkingContext workingContext) => new ClipboardUtility(workingContext, s_Clipboard.ClipboardData ?? new Formatters());

        /// <summary>The source site of the operation (copy, cut or move): an empty cache to fill.</summary>
        public static ClipboardUtility CreateSourceSiteUtility(IWorkingContext workingContext, Operation operation) => CreateSourceSiteUtility(workingContext);

        /// <summary>The destination site of a drop: the cache the dropped data object carries, else the clipboard's.</summary>
        public static ClipboardUtility CreateDestinationSiteUtility(IWorkingContext workingContext, System.Windows.Forms.IDataObject dataObject) =>
            new ClipboardUtility(workingContext, dataObject?.GetData(typeof(IFormatterCache)) as IFormatterCache ?? s_Clipboard.ClipboardData ?? new Formatters());

        /// <summary>The common copy of a command's objects (ICommonCopy); null for other services.</summary>
        public object GetService(Type serviceType) => serviceType == typeof(ICommonCopy) ? new CommonCopy(FormatterCache) : null;

        public void Dispose()
        {
        }

        sealed class CommonCopy : ICommonCopy
        {
            readonly IFormatterCache m_FormatterCache;
            readonly List<object> m_Objects = new List<object>();

            public CommonCopy(IFormatterCache formatterCache)
            {
                m_FormatterCache = formatterCache;
            }

            public bool CanCopy(ICommand command) => command?.CommandObjects != null && command.CommandObjects.Count > 0;

            public bool AddObjects(ICommand command)
            {
                foreach (object commandObject in command.CommandObjects)
                    m_Objects.Add(commandObject);
                return m_Objects.Count > 0;
            }

            /// <summary>Puts the cache on the program's clipboard.</summary>
            public bool CopyToClipboard()
            {
                s_Clipboard.SetClipboardData(m_FormatterCache);
                return true;
            }
        }

        /// <summary>The program's one clipboard, also loaded as the framework's clipboard DLC (its data shared by every instance).</summary>
        [DlcServiceId("Siemens.Automation.CommonServices.ClipboardService.Clipboard")]
        sealed class Clipboard : IClipboardService, IDlc
        {
            static IFormatterCache s_Data;

            public IWorkingContext WorkingContext { get; private set; }

            public string ClassName => GetType().FullName;

            public PreDetachResults CanUnload => PreDetachResults.Allow;

            public bool Attach(IWorkingContext workingContext)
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

            public void Detach() => WorkingContext = null;

            public IDlc Clone(IWorkingContext workingContext) => this;

            public IFormatterCache ClipboardData { get => s_Data; private set => s_Data = value; }

            public void SetClipboardData(IFormatterCache data) => ClipboardData = data;

            public object GetReadOnlyFormatter(Type formatterType, System.Windows.Forms.IDataObject dataObject) =>
                (dataObject?.GetData(typeof(IFormatterCache)) as IFormatterCache ?? ClipboardData)?.GetReadOnlyFormatter(formatterType);

            public System.Windows.Forms.IDataObject GetClipboardData() => System.Windows.Forms.Clipboard.GetDataObject();

            public object GetWritableFormatter(Type formatterType) => (ClipboardData ?? (ClipboardData = new Formatters())).GetWritableFormatter(formatterType);

            /// <summary>The start's clipboard has no target of its own for drops and pastes no other target takes.</summary>
            public IClipboardTarget DefaultClipboardTarget { get; }

            public void ClearClipboard() => ClipboardData = null;

            /// <summary>The start's clipboard has no default copy or paste target (a command goes to the target it names).</summary>
            public Siemens.Automation.CommonServices.ICommandTarget CopyDefaultCommandTarget => null;

            public Siemens.Automation.CommonServices.ICommandTarget PasteDefaultCommandTarget => null;

            public bool IsRemoteDataObject(System.Windows.Forms.IDataObject dataObject) => dataObject != null && !ReferenceEquals(dataObject, ClipboardData?.SharedDataObject);
        }

        /// <summary>The formatters of one copy, by the type they are asked for.</summary>
        sealed class Formatters : IFormatterCache, IIndependentFormatterConfiguration
        {
            readonly Dictionary<Type, object> m_Formatters = new Dictionary<Type, object>();

            /// <summary>Whether the copy keeps no snapshot of the objects (it is a text copy within a command).</summary>
            public bool NoSnapshotMode { get; private set; }

            public void SetNoSnapshotMode() => NoSnapshotMode = true;

            public IClipboardService ClipboardService => s_Clipboard;

            public System.Windows.Forms.IDataObject SharedDataObject { get; private set; } = new System.Windows.Forms.DataObject();

            public object GetWritableFormatter(Type formatterType)
            {
                if (!m_Formatters.TryGetValue(formatterType, out object formatter))
                {
                    formatter = formatterType == typeof(Siemens.Automation.UI.Controls.Grid.ITextGridFormatter) ? new Siemens.Automation.UI.Controls.Grid.TextGridFormatter() : null;
                    if (formatter != null)
                        m_Formatters.Add(formatterType, formatter);
                }
                return formatter;
            }

            public object GetReadOnlyFormatter(Type formatterType) => m_Formatters.TryGetValue(formatterType, out object formatter) ? formatter : null;

            public IFormatterCache Detach()
            {
                var detached = new Formatters();
                foreach (var pair in m_Formatters)
                    detached.m_Formatters.Add(pair.Key, pair.Value);
                m_Formatters.Clear();
                detached.SharedDataObject = SharedDataObject;
                SharedDataObject = new System.Windows.Forms.DataObject();
                return detached;
            }
        }
    }
}
