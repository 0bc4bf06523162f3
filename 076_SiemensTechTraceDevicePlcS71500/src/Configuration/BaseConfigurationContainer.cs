/*
 * Binds a trace configuration to device-specific editing state. It holds the configuration through
 * a read-only view and a writable view, mirrors its signals as DeviceConfigurationSignal wrappers,
 * owns a lazily created sample event, and reads and writes device data through an XML serializer
 * that derived classes supply. ReadConfiguration has to run first: it binds the configuration,
 * connects the wrapper list to the configuration's signal list, deserializes device data and only
 * then sets IsInitialized, which WriteDeviceData and CheckForInitialization check. The ident
 * methods apply the same step to the sample event and to each signal, then call a virtual hook.
 * Change events from signals and the sample event are forwarded as ObjectChanged once a first
 * listener registers, unless the container was read-only at that moment.
 */
using Siemens.Automation.DomainServices.Interfaces.IdentManager;
using Siemens.Welrator.Lang.API.TypeSystem;
using Siemens.Welrator.PlcLanguages.IdentManager;
using Siemens.Welrator.PlcLanguages.SwTarget;
using Siemens.TechTrace.Device.Plc.Interfaces.SizeCalculation;
using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.ComponentModel;
using System.Linq;
using System.Xml;
using Siemens.Automation.Basics;
using Siemens.Automation.Basics.DataBinding;
using Siemens.Automation.ObjectFrame;
using Siemens.Automation.Basics.Extensions;
using Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem;
using Siemens.Welrator.PlcLanguages.BlockLogic;
using Siemens.TechTrace.Device.Plc.S71500.ClientData;
using Siemens.TechTrace.Editor.Common;
using Siemens.TechTrace.Editor.Common.BrowsableGridSupports;
using Siemens.TechTrace.Editor.Common.DataBinding;
using Siemens.TechTrace.Editor.Interfaces;
using Siemens.TechTrace.Editor.Interfaces.Presentation;
using Siemens.TechTrace.Editor.Interfaces.TraceManagement;
using Siemens.TechTrace.Device.Plc.Interfaces.Symbols;
using Siemens.TechTrace.Device.Plc.Interfaces;
using Siemens.TechTrace.Device.Plc.Model;
using TimeUnit = Siemens.TechTrace.Editor.Interfaces.Presentation.TimeUnit;

namespace Siemens.TechTrace.Device.Plc.S71500.Configuration
{
    /// <summary>
    /// Abstract base for device configuration containers. Derived classes supply the sample event,
    /// the XML serializer and the client data provider, and can extend most operations through the
    /// empty virtual On... hooks.
    /// </summary>
    internal abstract class BaseConfigurationContainer : PropertyContainer, IBaseConfigurationContainer, IDisposable
    {
        #region Constants
        /// <summary>
        /// Version 1.0 is the baseline for the strategy blob and for OnGetVersion. Version 3.0 is
        /// used for the strategy blob when the highest version is requested or when there are more
        /// than 16 signals.
        /// </summary>
        protected const string s_XmlVersion_1_0 = "1.0";
        protected const string s_XmlVersion_3_0 = "3.0";
        protected const string s_XmlDeviceSubtype = "S71500";
        #endregion

        #region Fields
        /// <summary>
        /// Chooses where RecordName, RecordComment and RecordAuthor are stored. When true they
        /// share the configuration's name, comment and author; when false they are kept on the
        /// configuration seen as ITraceRecord.
        /// </summary>
        private readonly bool m_ShareRecordProperties;
        /// <summary>
        /// Backing value of ReadOnly, set from the constructor argument. It also decides in
        /// OnFirstEventRegistration whether any event subscriptions are made.
        /// </summary>
        private bool m_IsConfigReadOnly;
        /// <summary>
        /// True only while OnFirstEventRegistration's subscriptions are in place, so
        /// OnLastEventUnregistration detaches handlers only when they were attached.
        /// </summary>
        private bool m_EventsAttached;
        /// <summary>
        /// Created on first access of DeviceConfigurationSampleEvent through the abstract
        /// CreateSampleEvent; disposed in OnDispose.
        /// </summary>
        private IBaseDeviceConfigurationSampleEvent m_SampleEvent;
        /// <summary>
        /// Static type lists filled once in the static constructor and shared by every instance.
        /// </summary>
        private static readonly List<ISplSwType> s_SupportedOperandSoftwareTypes;
        private static readonly List<ISplSwType> s_SupportedSignalSelectionTypes;
        private static readonly List<ISplSwType> s_SupportedSignalValidationTypes;
        #endregion

        #region Properties
        protected abstract IClientDataProvider ClientDataProvider { get; }

        /// <summary>
        /// Static descriptor list shared by all instances and passed to the base constructor. The
        /// static constructor creates it empty, and that runs before any instance constructor, so
        /// the base never receives null.
        /// </summary>
        protected static IList<HostedPropertyDescriptor> ConfigurationPropertyDescriptors { get; set; }

        /// <summary>
        ///     This flag signalizes if all data has been read from the given <see cref="ITraceConfigurationReadOnly" /> object.
        ///     This flag must be set to true as soon as reading is finished.
        /// </summary>
        protected bool IsInitialized { get; set; }
        /// <summary>
        /// Assigned in ReadConfiguration; most getters read through it and throw before the first
        /// ReadConfiguration call.
        /// </summary>
        protected ITraceConfigurationReadOnly ConfigurationReadOnly { get; set; }
        /// <summary>
        /// The same object as ConfigurationReadOnly, cast to the writable interface. It is null
        /// when the object passed to ReadConfiguration does not implement ITraceConfiguration.
        /// Setters and signal editing go through this reference.
        /// </summary>
        protected ITraceConfiguration Configuration { get; set; }
        /// <summary>
        /// Created in the constructor. The conversion methods below delegate to it, most of them
        /// with the sample event's cycle time.
        /// </summary>
        protected ICycleTimeConverter CycleTimeConverter { get; }
        /// <summary>
        /// Passed to the signal wrapper list at construction.
        /// </summary>
        protected bool UseIdents { get; set; }

        public IServiceProvider Services { get; }

        /// <inheritdoc />
        public int MaximumUsedUid { get; set; }

        /// <inheritdoc />
        public string DeviceName => DeviceInformation.DeviceName;

        /// <inheritdoc />
        public TraceConfigurationSource Source => ConfigurationReadOnly.Source;

        /// <inheritdoc />
        public ICoreObject DeviceCoreObject => DeviceInformation.CoreObject;

        public static IList<ISplSwType> SupportedSignalSelectionTypes => s_SupportedSignalSelectionTypes;

        public static IList<ISplSwType> SupportedSignalValidationTypes => s_SupportedSignalValidationTypes;

        public static IList<ISplSwType> SupportedOperandSoftwareTypes => s_SupportedOperandSoftwareTypes;

        /// <summary>
        /// Reads and writes the same underlying object in both modes. When shared, the getter uses
        /// the read-only view and the setter the writable one, which are one instance after
        /// ReadConfiguration.
        /// </summary>
        public string RecordName
        {
            get
            {
                if (!m_ShareRecordProperties)
                {
                    return ((ITraceRecord)Configuration).RecordName;
                }
                return ConfigurationReadOnly.ConfigurationName;
            }
            set
            {
                if (m_ShareRecordProperties)
                {
                    Configuration.ConfigurationName = value;
                    return;
                }
                ((ITraceRecord)Configuration).RecordName = value;
            }
        }

        /// <summary>
        /// Same routing as RecordName, applied to the comment.
        /// </summary>
        public string RecordComment
        {
            get
            {
                if (!m_ShareRecordProperties)
                {
                    return ((ITraceRecord)Configuration).RecordComment;
                }
                return ConfigurationReadOnly.ConfigurationComment;
            }
            set
            {
                if (m_ShareRecordProperties)
                {
                    Configuration.ConfigurationComment = value;
                    return;
                }
                ((ITraceRecord)Configuration).RecordComment = value;
            }
        }

        /// <summary>
        /// Same routing as RecordName, applied to the author.
        /// </summary>
        public string RecordAuthor
        {
            get
            {
                if (!m_ShareRecordProperties)
                {
                    return ((ITraceRecord)Configuration).RecordAuthor;
                }
                return ConfigurationReadOnly.ConfigurationAuthor;
            }
            set
            {
                if (m_ShareRecordProperties)
                {
                    Configuration.ConfigurationAuthor = value;
                    return;
                }
                ((ITraceRecord)Configuration).RecordAuthor = value;
            }
        }

        /// <summary>
        /// Like the Configuration* properties below: reads go through the read-only view, writes
        /// through the writable view.
        /// </summary>
        public Guid Id
        {
            get { return ConfigurationReadOnly.Id; }
            set { Configuration.Id = value; }
        }

        public string ConfigurationName
        {
            get { return ConfigurationReadOnly.ConfigurationName; }
            set { Configuration.ConfigurationName = value; }
        }

        public string ConfigurationComment
        {
            get { return ConfigurationReadOnly.ConfigurationComment; }
            set { Configuration.ConfigurationComment = value; }
        }

        public string ConfigurationAuthor
        {
            get { return ConfigurationReadOnly.ConfigurationAuthor; }
            set { Configuration.ConfigurationAuthor = value; }
        }

        /// <summary>
        /// Propagation happens only on an actual change, so setting the current value raises
        /// nothing. The new value goes to each signal and to the sample event, which is created
        /// here if it does not exist yet. The hook then runs, followed by a hosted property
        /// notification.
        /// </summary>
        public bool ReadOnly
        {
            get { return m_IsConfigReadOnly; }
            set
            {
                if (m_IsConfigReadOnly != value)
                {
                    m_IsConfigReadOnly = value;
                    foreach (var signal in Signals)
                    {
                        signal.ReadOnly = value;
                    }
                    DeviceConfigurationSampleEvent.ReadOnly = value;
                    OnReadOnlyChanged(value);
                    // Notifies with an empty property name after the signals, the sample event and
                    // the hook all reflect the new state.
                    OnHostedPropertyChanged(string.Empty, true, false);
                }
            }
        }

        public ITraceDeviceInformation DeviceInformation { get; }

        /// <summary>
        /// The wrapper list. After ReadConfiguration it is connected through SetSource to the
        /// configuration's signal list, and CreateConfigurationSignal relies on it following that
        /// list.
        /// </summary>
        public IObservableList<DeviceConfigurationSignal> Signals { get; }

        /// <summary>
        /// Lazy creation means the first caller, even ReadOnly, Dispose or GetVersion, triggers the
        /// derived CreateSampleEvent.
        /// </summary>
        public IBaseDeviceConfigurationSampleEvent DeviceConfigurationSampleEvent =>
            m_SampleEvent ?? (m_SampleEvent = CreateSampleEvent());
        #endregion

        #region Constructors
        /// <summary>
        /// Builds the static descriptor list and the three supported type lists once per process.
        /// </summary>
        static BaseConfigurationContainer()
        {
            ConfigurationPropertyDescriptors = new List<HostedPropertyDescriptor>();

            // Thirteen OB types that can serve as operand software types; the initial capacity
            // matches the count.
            s_SupportedOperandSoftwareTypes = new List<ISplSwType>(13)
            {
                SplTypes.GetCompatibilityWrapperFactory().CreateType(TypeClass.OB, 0, "OB.ProgramCycle"),
                SplTypes.GetCompatibilityWrapperFactory().CreateType(TypeClass.OB, 0, "OB.TimeOfDay"),
                SplTypes.GetCompatibilityWrapperFactory().CreateType(TypeClass.OB, 0, "OB.TimeDelayInterrupt"),
                SplTypes.GetCompatibilityWrapperFactory().CreateType(TypeClass.OB, 0, "OB.CyclicInterrupt"),
                SplTypes.GetCompatibilityWrapperFactory().CreateType(TypeClass.OB, 0, "OB.SynchronousCycle"),
                SplTypes.GetCompatibilityWrapperFactory().CreateType(TypeClass.OB, 0, "OB.PreServo"),
                SplTypes.GetCompatibilityWrapperFactory().CreateType(TypeClass.OB, 0, "OB.PostServo"),
                SplTypes.GetCompatibilityWrapperFactory().CreateType(TypeClass.OB, 0, "OB.SMC.Servo"),
                SplTypes.GetCompatibilityWrapperFactory().CreateType(TypeClass.OB, 0, "OB.PreInterpolator"),
                SplTypes.GetCompatibilityWrapperFactory().CreateType(TypeClass.OB, 0, "OB.SMC.Ipo"),
                SplTypes.GetCompatibilityWrapperFactory().CreateType(TypeClass.OB, 0, "OB.BMC.Servo"),
                SplTypes.GetCompatibilityWrapperFactory().CreateType(TypeClass.OB, 0, "OB.BMC.Ipo"),
                SplTypes.GetCompatibilityWrapperFactory().CreateType(TypeClass.OB, 0, "OB.CyclicInterrupt.Safety")
            };

            // Twenty-one elementary types allowed for signal validation, each created with its
            // TypeClass name as the type name.
            s_SupportedSignalValidationTypes = new List<ISplSwType>(21)
            {
                SplTypes.GetCompatibilityWrapperFactory().CreateType(TypeClass.BOOL, 0, TypeClass.BOOL.ToString()),
                SplTypes.GetCompatibilityWrapperFactory().CreateType(TypeClass.BYTE, 0, TypeClass.BYTE.ToString()),
                SplTypes.GetCompatibilityWrapperFactory().CreateType(TypeClass.WORD, 0, TypeClass.WORD.ToString()),
                SplTypes.GetCompatibilityWrapperFactory().CreateType(TypeClass.DWORD, 0, TypeClass.DWORD.ToString()),
                SplTypes.GetCompatibilityWrapperFactory().CreateType(TypeClass.SINT, 0, TypeClass.SINT.ToString()),
                SplTypes.GetCompatibilityWrapperFactory().CreateType(TypeClass.INT, 0, TypeClass.INT.ToString()),
                SplTypes.GetCompatibilityWrapperFactory().CreateType(TypeClass.DINT, 0, TypeClass.DINT.ToString()),
                SplTypes.GetCompatibilityWrapperFactory().CreateType(TypeClass.USINT, 0, TypeClass.USINT.ToString()),
                SplTypes.GetCompatibilityWrapperFactory().CreateType(TypeClass.UINT, 0, TypeClass.UINT.ToString()),
                SplTypes.GetCompatibilityWrapperFactory().CreateType(TypeClass.UDINT, 0, TypeClass.UDINT.ToString()),
                SplTypes.GetCompatibilityWrapperFactory().CreateType(TypeClass.LINT, 0, TypeClass.LINT.ToString()),
                SplTypes.GetCompatibilityWrapperFactory().CreateType(TypeClass.LWORD, 0, TypeClass.LWORD.ToString()),
                SplTypes.GetCompatibilityWrapperFactory().CreateType(TypeClass.ULINT, 0, TypeClass.ULINT.ToString()),
                SplTypes.GetCompatibilityWrapperFactory().CreateType(TypeClass.REAL, 0, TypeClass.REAL.ToString()),
                SplTypes.GetCompatibilityWrapperFactory().CreateType(TypeClass.LREAL, 0, TypeClass.LREAL.ToString()),
                SplTypes.GetCompatibilityWrapperFactory().CreateType(TypeClass.TIME, 0, TypeClass.TIME.ToString()),
                SplTypes.GetCompatibilityWrapperFactory().CreateType(TypeClass.LTIME, 0, TypeClass.LTIME.ToString()),
                SplTypes.GetCompatibilityWrapperFactory().CreateType(TypeClass.DATE, 0, TypeClass.DATE.ToString()),
                SplTypes.GetCompatibilityWrapperFactory().CreateType(TypeClass.LDATE, 0, TypeClass.LDATE.ToString()),
                SplTypes.GetCompatibilityWrapperFactory().CreateType(TypeClass.TOD, 0, TypeClass.TOD.ToString()),
                SplTypes.GetCompatibilityWrapperFactory().CreateType(TypeClass.LTOD, 0, TypeClass.LTOD.ToString())
            };

            // Selection types are L_BOOL and STRUCT, followed by all validation types. Capacity is
            // 21 + 2 = 23, which equals the final count.
            s_SupportedSignalSelectionTypes = new List<ISplSwType>(s_SupportedSignalValidationTypes.Count + 2)
            {
                SplTypes.GetCompatibilityWrapperFactory().CreateType(TypeClass.L_BOOL, 0, TypeClass.L_BOOL.ToString()),
                SplTypes.GetCompatibilityWrapperFactory().CreateType(TypeClass.STRUCT, 0, TypeClass.STRUCT.ToString())
            };
            s_SupportedSignalSelectionTypes.AddRange(s_SupportedSignalValidationTypes);
        }

        /// <summary>
        /// Stores the arguments and creates the signal wrapper list and the cycle time converter.
        /// No configuration is bound yet, so members that touch ConfigurationReadOnly or
        /// Configuration need ReadConfiguration first.
        /// </summary>
        protected BaseConfigurationContainer(IServiceProvider services, ITraceDeviceInformation deviceInformation,
            bool readOnly, bool shareRecordProperties, bool useIdents)
            : base(ConfigurationPropertyDescriptors, BusinessLogicHelper.GetService<Automation.CommonServices.ICommandProcessor>(services))
        {
            ExceptionHelper.ThrowIfNull(services, nameof(services));
            ExceptionHelper.ThrowIfNull(deviceInformation, nameof(deviceInformation));

            UseIdents = useIdents;
            m_ShareRecordProperties = shareRecordProperties;
            Services = services;
            DeviceInformation = deviceInformation;
            m_IsConfigReadOnly = readOnly;
            Signals = new DeviceConfigurationSignals(Services, readOnly, useIdents);
            CycleTimeConverter = new CycleTimeConverter();
        }
        #endregion

        #region IDisposable Support
        /// <summary>
        /// Delegates to the virtual OnDispose so derived classes can add cleanup.
        /// </summary>
        public void Dispose()
        {
            OnDispose();
        }

        /// <summary>
        /// Ident state is cleared with isDisposing true, so no ObjectChanged is raised during
        /// teardown. Handlers are then detached and the signal source removed. Only after that are
        /// the sample event and the signals disposed.
        /// </summary>
        protected virtual void OnDispose()
        {
            DetachNewConfiguration(true);
            // Called directly, even if no listener ever registered; m_EventsAttached keeps it from
            // detaching handlers that were never attached.
            OnLastEventUnregistration();

            // Uses the field rather than the property. DetachNewConfiguration above already read
            // the property, so the sample event has been created by this point.
            DisposeHelper.CallDispose(m_SampleEvent);
            DisposeHelper.CallDispose((IEnumerable<DeviceConfigurationSignal>)Signals);
        }
        #endregion

        #region IDeviceConfigurationContainer implementation
        /// <summary>
        /// Returns the version parsed by ReadDeviceData, or 0.0 when the configuration has no
        /// device data. The wrappers are reconnected before reading, so the serializer works on the
        /// wrappers of this configuration.
        /// </summary>
        public virtual Version ReadConfiguration(ITraceConfigurationReadOnly currentConfiguration, bool useIdentPersistency)
        {
            ExceptionHelper.ThrowIfNull(currentConfiguration, nameof(currentConfiguration));

            var result = new Version();

            // Cleared during reading so that a WriteDeviceData call in between writes nothing.
            IsInitialized = false;
            ConfigurationReadOnly = currentConfiguration;
            Configuration = currentConfiguration as ITraceConfiguration;
            // The configuration's signal collection must be an IObservableList of
            // ITraceConfigurationSignal; any other collection makes the null check throw.
            var traceConfigurationSignals = ConfigurationReadOnly.Signals as IObservableList<ITraceConfigurationSignal>;
            ExceptionHelper.ThrowIfNull(traceConfigurationSignals, nameof(traceConfigurationSignals));

            (Signals as DeviceConfigurationSignals)?.SetSource(traceConfigurationSignals);

            // A null reader means there is no stored device data; the result then stays 0.0. The
            // reader is disposed after use.
            using (var reader = ConfigurationReadOnly.GetDeviceData())
            {
                if (reader != null)
                {
                    result = ReadDeviceData(reader, useIdentPersistency);
                }
            }

            // Raised once after the device data has been applied, so bound views see the read
            // values.
            OnHostedPropertyChanged();

            // workaround, because of databinding with the normal setter is not able to notify if the backing collection has changed.
            foreach (var signal in Signals)
            {
                signal.RaisePropertyChanged();
            }

            // Set last, after notifications, which marks the read as complete for WriteDeviceData
            // and CheckForInitialization.
            IsInitialized = true;

            return result;
        }

        /// <summary>
        /// The boolean becomes the ident manager flag (persistent or non-persistent symbols). A new
        /// derived serializer reads the XML and reports its version string. A string that
        /// Version.TryParse rejects gives 0.0; "3.0" gives 3.0.
        /// </summary>
        public Version ReadDeviceData(XmlReader xmlReader, bool useIdentPersistency)
        {
            var useIdentPersistent = useIdentPersistency
                ? IdentManagerXmlFlag.SymbolPersistent
                : IdentManagerXmlFlag.SymbolNonPersistent;
            var xmlSerializer = CreateDeviceXmlSerializer(useIdentPersistent);
            xmlSerializer.ReadXml(xmlReader);
            Version result;
            if (!System.Version.TryParse(xmlSerializer.Version, out result))
            {
                result = new Version();
            }
            return result;
        }

        /// <summary>
        /// Creates the serializer even before initialization, but writes only after
        /// ReadConfiguration has finished. InvalidOperationException and XmlException are caught
        /// and handed to the default error handling; other exception types propagate.
        /// </summary>
        public void WriteDeviceData(XmlWriter xmlWriter, bool useIdentPersistency)
        {
            try
            {
                var useIdentPersistent = useIdentPersistency
                    ? IdentManagerXmlFlag.SymbolPersistent
                    : IdentManagerXmlFlag.SymbolNonPersistent;
                var xmlSerializer = CreateDeviceXmlSerializer(useIdentPersistent);
                if (IsInitialized)
                    xmlSerializer.WriteXml(xmlWriter);
            }
            catch (InvalidOperationException ioe)
            {
                ExceptionHelper.DefaultErrorHandling(ioe);
            }
            catch (XmlException xe)
            {
                ExceptionHelper.DefaultErrorHandling(xe);
            }
        }

        /// <inheritdoc />
        public void AdaptIdents(IEnumerable<List<Siemens.Welrator.Lang.IdentManager.DOLExternal.Workflow.OperandUpdateInfo>> adaptedIdents)
        {
            // Flattens all update lists into one map from old to new ref id. Only the first entry
            // for an old id counts, so for 5→7 followed by 5→9 the map keeps 5→7.
            ExceptionHelper.ThrowIfNull(adaptedIdents, nameof(adaptedIdents));

            var updatedIdentsDictionary = new Dictionary<int, int>();
            foreach (var updateInfo in adaptedIdents.SelectMany(updateList => updateList))
            {
                if (!updatedIdentsDictionary.ContainsKey(updateInfo.OldRefId))
                {
                    updatedIdentsDictionary.Add(updateInfo.OldRefId, updateInfo.NewRefId);
                }
            }

            // Nothing to apply, so no hook call and no ObjectChanged.
            if (updatedIdentsDictionary.Count == 0)
            {
                return;
            }

            foreach (var updateEntry in updatedIdentsDictionary)
            {
                var oldIdent = updateEntry.Key;
                var newIdent = updateEntry.Value;

                // Example: 5→7 moves every signal and the sample event that currently reference 5
                // to 7. For 5→-1 the else branch sets those holders to -1. For -1→-1 no holder
                // changes.
                if (newIdent != -1 && newIdent != oldIdent)
                {
                    AdaptIdentList(Signals, oldIdent, newIdent);
                    AdaptIdent(DeviceConfigurationSampleEvent, oldIdent, newIdent);
                }
                else if (oldIdent != -1)
                {
                    // ident were deleted,  thus the configuration is no longer valid
                    AdaptIdentList(Signals, oldIdent, -1);
                    AdaptIdent(DeviceConfigurationSampleEvent, oldIdent, -1);
                }

                // The hook runs for every map entry, including entries that changed no holder.
                OnAdaptIdents(oldIdent, newIdent);
            }

            // A single ObjectChanged after all entries have been processed.
            OnObjectChanged();
        }

        /// <inheritdoc />
        public IEnumerable<MultiLanguageString> CollectErrorDescriptions()
        {
            // Signal errors are collected first, then sample event errors. The hook may add to the
            // collection or replace it through the ref parameter, and the result is whatever it
            // holds afterwards.
            ICollection<MultiLanguageString> errorDescriptions = new List<MultiLanguageString>();

            CollectSignalErrors(errorDescriptions);
            CollectSampleEventErrors(errorDescriptions);

            OnErrorDescriptionCollected(ref errorDescriptions);

            return errorDescriptions;
        }

        private void CollectSampleEventErrors(ICollection<MultiLanguageString> errorDescriptions)
        {
            DeviceConfigurationSampleEvent.DetermineErrorDescription(ref errorDescriptions);
        }

        /// <summary>
        /// With no signals the only signal message is NoSignalAvailable. Otherwise each signal adds
        /// its own errors, plus one extra message when the count exceeds the device maximum: with a
        /// maximum of 16, a count of 17 adds it.
        /// </summary>
        private void CollectSignalErrors(ICollection<MultiLanguageString> errorDescriptions)
        {
            if (Signals.Count > 0)
            {
                foreach (var signal in Signals)
                {
                    ((IIdentAccess)signal).DetermineErrorDescription(ref errorDescriptions);
                }
                if (Signals.Count >
                    DeviceInformation.MaxNumberOfSignals)
                {
                    errorDescriptions.Add(CultureVariant.Resources.MaxSignalCountExceededErrorTooltip);
                }
            }
            else
            {
                errorDescriptions.Add(CultureVariant.Resources.NoSignalAvailable);
            }
        }

        /// <inheritdoc />
        public DeviceConfigurationSignal CreateConfigurationSignal(int index)
        {
            // Returns null when Services is null, when no UID provider is registered, or when the
            // configuration creates no signal. Otherwise the new signal gets a color, is moved to
            // index, and the wrapper read back at Signals[index] right after the move receives a
            // fresh UID. The wrapper list therefore has to reflect the move by then.
            DeviceConfigurationSignal result = null;
            if (Services != null)
            {
                var uidProvider = BusinessLogicHelper.GetService<ICommonUIdProvider>(Services);
                if (uidProvider != null)
                {
                    var signal = Configuration.CreateSignal();
                    if (signal != null)
                    {
                        // The new signal is excluded from the color calculation, so it does not
                        // count against itself.
                        signal.DisplayColor = DefaultColorProvider.DefaultColor(index, Configuration.Signals.Where(s => s.SignalId != signal.SignalId));
                        Configuration.MoveSignal(signal, (uint)index);
                        result = Signals[index];
                        ((IIdentAccess)result).UID = GetUid(uidProvider);
                    }
                }
            }

            return result;
        }

        /// <inheritdoc />
        public void MoveConfigurationSignal(DeviceConfigurationSignal deviceConfigurationSignal, int newIndex)
        {
            // Moves the underlying signal; the wrapper list follows the configuration's list.
            Configuration.MoveSignal(deviceConfigurationSignal.Signal, (uint)newIndex);
        }

        /// <inheritdoc />
        public void RemoveConfigurationSignal(DeviceConfigurationSignal deviceConfigurationSignal)
        {
            // The wrapper's ident is cleared only if the wrapper has left Signals after removal
            // from the configuration.
            Configuration.RemoveSignal(deviceConfigurationSignal.Signal);

            if (!Signals.Contains(deviceConfigurationSignal))
            {
                ((IIdentAccess)deviceConfigurationSignal).ClearIdent();
            }
        }

        /// <summary>
        /// The highest of three versions: the sample event's, the strategy blob's and the hook's.
        /// Example: sample event 1.0, 20 signals (blob 3.0), default hook 1.0 gives 3.0.
        /// </summary>
        public Version GetVersion(bool getHighestVersion)
        {
            var contentVersions = new List<Version> { DeviceConfigurationSampleEvent.GetVersion(getHighestVersion), GetStrategyBlobVersionBySignalCountCheck(getHighestVersion) };
            contentVersions.Add(OnGetVersion(getHighestVersion));

            return contentVersions.Max();
        }

        /// <summary>
        /// MaximumUsedUid is reset first, then fresh UIDs go to the sample event and to each signal
        /// in list order, each followed by an ident lookup. MaximumUsedUid therefore ends as the
        /// largest UID handed out here, unless the hook hands out more.
        /// </summary>
        public void HandleNewConfiguration(ICommonUIdProvider commonUidProvider)
        {
            MaximumUsedUid = 0;
            var sampleEvent = DeviceConfigurationSampleEvent;
            sampleEvent.UID = GetUid(commonUidProvider);
            // The ident is looked up from the sample event's own name and address.
            sampleEvent.GetIdent(DeviceConfigurationSampleEvent.SampleEvent, DeviceConfigurationSampleEvent.SampleEventAddress);

            foreach (var signal in Signals)
            {
                ((IIdentAccess)signal).UID = GetUid(commonUidProvider);
                ((IIdentAccess)signal).GetIdent(signal.Name, signal.Address);
            }

            OnHandleNewConfiguration(commonUidProvider);
            OnObjectChanged();
        }

        /// <summary>
        /// Reloads idents with a null argument and leaves UIDs unchanged. This is the counterpart
        /// of HandleNewConfiguration for configurations that already have UIDs.
        /// </summary>
        public void ReloadConfiguration(ICommonUIdProvider commonUidProvider)
        {
            DeviceConfigurationSampleEvent.ReloadIdent(null);
            foreach (var identAccess in Signals)
            {
                ((IIdentAccess)identAccess).ReloadIdent(null);
            }

            OnReloadConfiguration(commonUidProvider);
        }

        /// <summary>
        /// Undoes HandleNewConfiguration by setting each UID to 0 and clearing each ident. Dispose
        /// passes true so that no change notification is raised while tearing down.
        /// </summary>
        public void DetachNewConfiguration(bool isDisposing)
        {
            var sampleEvent = DeviceConfigurationSampleEvent;
            sampleEvent.UID = 0;
            sampleEvent.ClearIdent();
            foreach (var signal in Signals)
            {
                ((IIdentAccess)signal).UID = 0;
                ((IIdentAccess)signal).ClearIdent();
            }

            OnDetachNewConfiguration();

            if (!isDisposing)
            {
                OnObjectChanged();
            }
        }

        /// <summary>
        /// Same reload as ReloadConfiguration, but signals are handled before the sample event and
        /// a different hook runs afterwards.
        /// </summary>
        public void UpdateAddressMnemonic()
        {
            Signals.ForEach(new Action<DeviceConfigurationSignal>(signal => ((IIdentAccess)signal).ReloadIdent(null)));
            DeviceConfigurationSampleEvent.ReloadIdent(null);

            OnUpdateAddressMnemonic();
        }

        /// <summary>
        /// Conversions use the sample event's current cycle time; the two methods below instead
        /// take the cycle time as an argument.
        /// </summary>
        public object ConvertTo(long duration, TimeUnit timeUnit, long reduction)
        {
            return CycleTimeConverter.ConvertTo(DeviceConfigurationSampleEvent.SampleEventCycleTime, duration, timeUnit, reduction);
        }

        public long ConvertFrom(object value, TimeUnit timeUnit, long reduction, uint lowerBound, uint upperBound)
        {
            return CycleTimeConverter.ConvertFrom(DeviceConfigurationSampleEvent.SampleEventCycleTime, value, timeUnit,
                reduction, lowerBound,
                upperBound, Services);
        }

        public TimeSpan CalculateDurationTime(ulong cycleTime, long duration, long reduction)
        {
            return CycleTimeConverter.CalculateDurationTime(cycleTime, duration, reduction);
        }

        public long CalculateDurationTimeFromTimeSpan(TimeSpan timeSpan, ulong cycleTime, long reduction)
        {
            return CycleTimeConverter.CalculateDurationTimeFromTimeSpan(timeSpan, cycleTime, reduction);
        }

        /// <summary>
        /// ObjectChanged is raised only when the sample event reports that its cycle time actually
        /// changed.
        /// </summary>
        public bool UpdateSampleEventCycleTime()
        {
            var updated = DeviceConfigurationSampleEvent.UpdateCycleTime();
            if (updated)
            {
                OnObjectChanged();
            }
            return updated;
        }

        /// <summary>
        /// Both conditions are needed: IsInitialized is false while reading, and
        /// ConfigurationReadOnly is null before the first read.
        /// </summary>
        public bool CheckForInitialization()
        {
            return IsInitialized && ConfigurationReadOnly != null;
        }

        #endregion

        #region Virtual methods
        /// <summary>
        /// Empty default hooks; derived classes override the ones they need. The operations above
        /// call them after doing their own work.
        /// </summary>
        protected virtual void OnAdaptIdents(int oldRefId, int newRefId)
        { }

        protected virtual void OnReadOnlyChanged(bool isReadOnly)
        { }

        protected virtual void OnErrorDescriptionCollected(ref ICollection<MultiLanguageString> errorDescriptions)
        { }
        protected virtual void OnHandleNewConfiguration(ICommonUIdProvider commonUidProvider)
        { }

        protected virtual void OnReloadConfiguration(ICommonUIdProvider commonUidProvider)
        { }

        protected virtual void OnDetachNewConfiguration()
        { }

        protected virtual void OnUpdateAddressMnemonic()
        { }

        /// <summary>
        /// Called from OnFirstEventRegistration and OnLastEventUnregistration, and only on the
        /// subscribing path (containers that are not read-only).
        /// </summary>
        protected virtual void SubscribeToEvents()
        { }

        protected virtual void UnsubscribeFromEvents()
        { }

        /// <summary>
        /// The default contributes 1.0, which GetVersion's maximum never falls below anyway because
        /// the strategy blob version is at least 1.0.
        /// </summary>
        protected virtual Version OnGetVersion(bool getHighestVersion)
        {
            return new Version(s_XmlVersion_1_0);
        }

        /// <summary>
        ///     Creates an instance of <see cref="IBaseDeviceConfigurationSampleEvent" />.
        ///     This member must be implemented by derived types.
        /// </summary>
        /// <returns>The created instance.</returns>
        protected abstract IBaseDeviceConfigurationSampleEvent CreateSampleEvent();

        /// <summary>
        /// Creates the xml serializer for the device.
        /// </summary>
        /// <param name="flag">A flag that indecates if ident persistsence should be used.</param>
        /// <returns>The device xml serializer instance.</returns>
        protected abstract IBaseDeviceXmlSerializer CreateDeviceXmlSerializer(IdentManagerXmlFlag flag);
        #endregion Virtual methods

        /// <summary>
        /// The read-only flag is checked once, when the first listener registers. A container that
        /// becomes writable later stays unsubscribed until registration starts over. Existing
        /// signals are subscribed directly, and later additions and removals are handled through
        /// CollectionChanged.
        /// </summary>
        protected override void OnFirstEventRegistration()
        {
            base.OnFirstEventRegistration();

            // Read-only containers subscribe to nothing. OnLastEventUnregistration only detaches
            // what was attached here.
            if (m_IsConfigReadOnly) return;

            foreach (var signal in Signals)
            {
                ((IPropertyContainer)signal).ObjectChanged += ContainedObjectChanged;
            }

            Signals.CollectionChanged += OnSignalsCollectionChanged;
            ((IPropertyContainer)DeviceConfigurationSampleEvent).ObjectChanged += ContainedObjectChanged;

            SubscribeToEvents();
            m_EventsAttached = true;
        }

        /// <summary>
        /// The signal source is removed even when no handlers were attached, so the wrappers stop
        /// following the configuration once the last listener is gone.
        /// </summary>
        protected override void OnLastEventUnregistration()
        {
            if (m_EventsAttached)
            {
                m_EventsAttached = false;
                Signals.CollectionChanged -= OnSignalsCollectionChanged;
                foreach (var signal in Signals)
                {
                    ((IPropertyContainer)signal).ObjectChanged -= ContainedObjectChanged;
                }

                ((IPropertyContainer)DeviceConfigurationSampleEvent).ObjectChanged -= ContainedObjectChanged;

                UnsubscribeFromEvents();
            }

            (Signals as DeviceConfigurationSignals)?.RemoveSource();

            base.OnLastEventUnregistration();
        }

        /// <summary>
        /// Any change inside a signal or the sample event is reported as a change of this
        /// container.
        /// </summary>
        protected void ContainedObjectChanged(object sender, EventArgs e)
        {
            OnObjectChanged();
        }

        /// <summary>
        /// The sample event's properties are tried first, so a sample event property hides a
        /// container property with the same name.
        /// </summary>
        protected override IPropertyAdapter OnCreateAdapter(string name)
        {
            var propertyAdapterForwarder = CreatePropertyAdapterForwarder((IPropertyContainer)DeviceConfigurationSampleEvent, name);
            if (propertyAdapterForwarder != null)
                return propertyAdapterForwarder;

            return base.OnCreateAdapter(name);
        }

        /// <summary>
        /// The container's own property names come first, followed by the sample event's; a name
        /// present in both appears twice.
        /// </summary>
        protected override IList<string> OnGetProperties()
        {
            var properties = new List<string>(base.OnGetProperties());

            var propertyContainer = DeviceConfigurationSampleEvent as IPropertyContainer;
            propertyContainer?.Properties.ForEach(p => properties.Add(p));

            return properties;
        }

        /// <summary>
        /// Takes one UID from the provider, ignores the out flag and raises MaximumUsedUid when the
        /// UID is higher. Example: maximum 4, UID 7 gives maximum 7; UID 3 leaves 4.
        /// </summary>
        protected int GetUid(ICommonUIdProvider commonUidProvider)
        {
            bool defaultValue;
            var uid = commonUidProvider.GetOneUId(out defaultValue);
            if (MaximumUsedUid < uid)
                MaximumUsedUid = uid;
            return uid;
        }

        /// <summary>
        /// Answers the two configuration interfaces from the bound views. For the working context
        /// provider it prefers the trace core object and falls back to the device core object when
        /// that is null.
        /// </summary>
        protected override object GetService(Type serviceType)
        {
            if (serviceType == typeof(ITraceConfigurationReadOnly))
            {
                return ConfigurationReadOnly;
            }

            if (serviceType == typeof(ITraceConfiguration))
            {
                return Configuration;
            }

            if (serviceType == typeof(IWorkingContextProvider))
            {
                return BusinessLogicHelper.GetService<IWorkingContextProvider>(ConfigurationReadOnly.TraceCoreObject ??
                                                                               ConfigurationReadOnly.DeviceCoreObject);
            }

            return base.GetService(serviceType);
        }

        /// <summary>
        /// Returns null when the container has no property with that name, which lets
        /// OnCreateAdapter fall back to the base adapter.
        /// </summary>
        protected PropertyAdapterForwarder CreatePropertyAdapterForwarder(IPropertyContainer container, string propertyName)
        {
            var memberPropertyToBind = container[propertyName];
            if (memberPropertyToBind == null)
                return null;

            return new PropertyAdapterForwarder(this, memberPropertyToBind, propertyName);
        }

        /// <summary>
        /// Only holders whose current ref id equals oldRefId are changed; all others are left
        /// alone.
        /// </summary>
        protected void AdaptIdent(IIdentAccess identAccess, int oldRefId, int newRefId)
        {
            if (identAccess.IdentRefId == oldRefId)
            {
                identAccess.AdaptIdent(oldRefId, newRefId);
            }
        }

        private void AdaptIdentList(IEnumerable<IIdentAccess> identAccessList, int oldRefId, int newRefId)
        {
            foreach (var identAccess in identAccessList)
            {
                AdaptIdent(identAccess, oldRefId, newRefId);
            }
        }

        /// <summary>
        /// Moves the ObjectChanged subscription from removed items to added items, so only signals
        /// currently in the list are listened to, and reports each collection change as an object
        /// change.
        /// </summary>
        private void OnSignalsCollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            if (e.OldItems != null)
            {
                foreach (IPropertyContainer item in e.OldItems)
                {
                    item.ObjectChanged -= ContainedObjectChanged;
                }
            }
            if (e.NewItems != null)
            {
                foreach (IPropertyContainer item in e.NewItems)
                {
                    item.ObjectChanged += ContainedObjectChanged;
                }
            }
            OnObjectChanged();
        }

        /// <summary>
        /// Gets the strategy blob version.
        /// </summary>
        /// <param name="getHighestVersion">If true highest version is used, otherwise the version of the blob depends on available fields, e.g. signals count.</param>
        /// <returns>The strategy blob version.</returns>
        private Version GetStrategyBlobVersionBySignalCountCheck(bool getHighestVersion)
        {
            Version strategyBlobVersion = new Version(s_XmlVersion_1_0);
            
            // Example: 16 signals give 1.0 and 17 give 3.0. A null Signals makes the comparison
            // false, so the result is 1.0 unless the highest version is requested.
            if (getHighestVersion || Signals?.Count() > 16)
                strategyBlobVersion = new Version(s_XmlVersion_3_0);

            return strategyBlobVersion;
        }
    }
}
