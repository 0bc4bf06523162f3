/*
 * Acts as the trace strategy for a single PLC device. It creates, tracks and finally disposes the
 * standard and Ltt configuration, job and record logics, plus measurement logics. It follows the
 * device's online state through a StrategyState object set via SetState, and reconciles the jobs
 * found on the device with the local job logics in GetJobs. It handles stored measurements through
 * a debug trace measurements manager; bulk upload and delete block on an IProgress and are driven
 * forward by asynchronous callbacks. One of the Initialize methods must run before most other
 * members, because EnsureDebugDeviceProvider creates the device information, debug device
 * provider, state and trace parameters that those members dereference.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Siemens.Automation.Basics;
using Siemens.Automation.Basics.Browsing;
using Siemens.Automation.Basics.Collections.Generic;
using Siemens.Automation.Basics.DataBinding;
using Siemens.Automation.Basics.License;
using Siemens.Automation.Basics.Synchronizer;
using Siemens.Automation.CommonServices;
using Siemens.Automation.DomainServices;
using Siemens.Automation.DomainServices.Interfaces;
using Siemens.Automation.ObjectFrame;
using Siemens.Automation.ReleaseManagement;
using Siemens.Welrator.HwConfiguration.Model;
using Siemens.Welrator.Lang.Debug.DOLExternal;
using Siemens.Welrator.Lang.ExecutionContext;
using Siemens.Welrator.Lang.Status.Interfaces;
using Siemens.Welrator.PlcLanguages.PLInterface.Interfaces;
using Siemens.Welrator.PlcLanguages.PLInterface.PLDebug;
using Siemens.TechTrace.Device.Plc.CultureVariant;
using Siemens.TechTrace.Device.Plc.Interfaces;
using Siemens.TechTrace.Device.Plc.S71500.ClientData;
using Siemens.TechTrace.Device.Plc.S71500.Compare;
using Siemens.TechTrace.Device.Plc.S71500.Helper;
using Siemens.TechTrace.Device.Plc.S71500.Logic;
using Siemens.TechTrace.Device.Plc.S71500.Logic.Ltt;
using Siemens.TechTrace.Device.Plc.S71500.Logic.Standard;
using Siemens.TechTrace.Device.Plc.S71500.StateHandling;
using Siemens.TechTrace.Device.Plc.Services;
using Siemens.TechTrace.Editor.Common;
using Siemens.TechTrace.Editor.Common._Helper;
using Siemens.TechTrace.Editor.Common._Helper.Dlc;
using Siemens.TechTrace.Editor.Interfaces;
using Siemens.TechTrace.Editor.Interfaces.Strategy;
using Siemens.TechTrace.Editor.Interfaces.Strategy._Enums;
using Siemens.TechTrace.Editor.Interfaces.TraceManagement;
using ExceptionCode = Siemens.TechTrace.Device.Plc.S71500.Exceptions.ExceptionCode;
using JobInfoFlags = Siemens.Welrator.PlcLanguages.PLInterface.PLDebug.MarkJobChanges;

namespace Siemens.TechTrace.Device.Plc.S71500
{
    /// <summary>
    /// Fields are filled in two phases: the logic collections in OnPostAttach, and the
    /// device-dependent services in EnsureDebugDeviceProvider. OnPreDetach and OnDetach release
    /// both phases again.
    /// </summary>
    internal sealed class TraceDeviceStrategy : AdapterDlcBase, ITraceDeviceStrategy, ITraceDeviceStrategyOnlineState, ITraceDeviceStrategyLtt, ITraceDeviceStrategyEx, ITraceDeviceStrategyMeasurements, ITraceConfigurationComparerProvider, ITraceDeviceStrategyPropertyInformation, VelvoTroDeviceTraceParameter, IDeviceTraceParameters, ITraceDeviceFeatureSupport
    {
        /// <summary>
        /// Keyed by measurement logic, this holds every measurement of a running BulkUpload whose
        /// DebugTraceMeasurement property is still null. A key is removed once its data arrives,
        /// the first remaining key is read next, and an empty collection after the wait means the
        /// upload succeeded.
        /// </summary>
        private readonly IPropertyHelperCollection<ITraceDeviceMeasurementLogic> m_BulkOperationPropertyAdapters = new PropertyHelperCollection<ITraceDeviceMeasurementLogic>();
        private readonly IAttributeSetHelper m_AttributeSetHelper = AttributeSetHelper.Instance;
        /// <summary>
        /// These collections own the logic objects handed out by the Create methods; DeleteLogic
        /// removes an entry and OnPreDetach disposes and clears them.
        /// </summary>
        private DeviceLogicCollection<DeviceConfigurationLogic> m_ConfigurationLogics;
        private DeviceLogicCollection<DeviceJobLogic> m_JobLogics;
        private DeviceLogicCollection<DeviceMeasurementLogic> m_MeasurementLogics;
        private DeviceLogicCollection<DeviceRecordLogic> m_RecordLogics;
        private DeviceLogicCollection<LttDeviceConfigurationLogic> m_LttConfigurationLogics;
        private DeviceLogicCollection<LttDeviceJobLogic> m_LttJobLogics;
        private DeviceLogicCollection<LttDeviceRecordLogic> m_LttRecordLogics;
        private ITraceDeviceInformation m_DeviceInformation;
        private IDebugService m_DebugService;
        private DebugDeviceProvider m_DebugDeviceProvider;
        private IOnlineService m_OnlineService;
        private IDebugTraceMeasurementsManager m_DebugTraceMeasurementsManager;
        /// <summary>
        /// Token of the pending GetMeasurements request; the callback sets it to null on
        /// completion, and CancelTrace2CardsAsyncOperations cancels it while it is still set.
        /// </summary>
        private IDebugTraceAsyncOperationToken m_DebugTraceAsyncOperationToken;
        /// <summary>
        /// Token of the pending bulk Delete request, handled the same way by
        /// DeleteMeasurementsCallback and CancelTrace2CardsDeleteAsyncOperations.
        /// </summary>
        private IDebugTraceAsyncOperationToken m_DebugTraceDeleteAsyncOperationToken;
        /// <summary>
        /// Installed mark job that reports new jobs on the device; it is created lazily in
        /// StartGetJobs and destroyed on detach, going offline or losing the connection.
        /// </summary>
        private IDebugMarkJob m_MarkJob;
        private IFeedbackService m_FeedbackService;
        private ISynchronizer m_Synchronizer;
        /// <summary>
        /// Creator and deleter delegates supplied by the Initialize methods; the creators rebuild
        /// logics for jobs found only on the device, and the deleters remove logics whose jobs have
        /// gone.
        /// </summary>
        private Func<string, ITraceDeviceJobLogic> m_TraceJobCreator;
        private Action<ITraceDeviceJobLogic> m_TraceJobDeleter;
        private TraceMeasurementsCreatorDelegate m_TraceMeasurementsCreator;
        private Action<ITraceDeviceMeasurementLogic> m_TraceMeasurementDeleter;
        private Func<string, ILttDeviceJobLogic> m_LttJobCreator;
        private Action<ILttDeviceJobLogic> m_LttJobDeleter;
        private EventHandler m_DeviceOnlineStateChanged;
        private EventHandler m_DeviceConfigurationDataChanged;
        /// <summary>
        /// Job barrier held while one measurement of a bulk upload is read; FinishReadMeasurement
        /// releases it before the next read starts.
        /// </summary>
        private IJobBarrier m_BulkOperationJobBarrierExclusion;
        private IProgress m_BulkOperationProgress;
        private IJobBarrier m_BulkDeleteOperationJobBarrierExclusion;
        private IProgress m_BulkDeleteOperationProgress;
        /// <summary>
        /// Snapshot of the measurements passed to BulkRemove; DeleteMeasurementsCallback clears it
        /// on success, so a non-empty list after the wait marks failure.
        /// </summary>
        private IList<ITraceDeviceMeasurementLogic> m_DeleteRequestedMeasurements;
        private IDeviceFeedbackHelper m_DeviceFeedbackHelper;
        private ICoreObjectHelper m_CoreObjectHelper;
        private VelvoTroDeviceTraceParameter m_PlcDeviceTraceParameter;
        /// <summary>
        /// Starts true and is set false between the begin and end library-element-deleted events;
        /// each new configuration logic receives the current value so it matches the existing ones.
        /// </summary>
        private bool m_MddServiceFactoryIdentEventsEnabled = true;

        /// <summary>
        /// Loaded on first access and unloaded in OnPreDetach only if it was ever loaded;
        /// ThreadSynchronizer below follows the same pattern.
        /// </summary>
        private IFeedbackService FeedbackService => m_FeedbackService ?? (m_FeedbackService = WorkingContext.DlcManager.LoadDlc<IFeedbackService>("Siemens.Automation.CommonServices.FeedbackService", true));
        private ISynchronizer ThreadSynchronizer => m_Synchronizer ?? (m_Synchronizer = WorkingContext.DlcManager.LoadDlc<ISynchronizer>("Siemens.Automation.Basics.Synchronizer.ThreadSynchronizer", true));

        /// <summary>
        /// A null state, or any state not listed in OnlineState, is reported as Offline.
        /// </summary>
        public StrategyState CurrentState { get; set; }

        /// <summary>
        /// Only the logic collections and helper singletons are created here; everything tied to
        /// the device waits for Initialize.
        /// </summary>
        protected override void OnPostAttach()
        {
            base.OnPostAttach();

            m_ConfigurationLogics = new DeviceLogicCollection<DeviceConfigurationLogic>();
            m_JobLogics = new DeviceLogicCollection<DeviceJobLogic>();
            m_MeasurementLogics = new DeviceLogicCollection<DeviceMeasurementLogic>();
            m_RecordLogics = new DeviceLogicCollection<DeviceRecordLogic>();

            m_LttConfigurationLogics = new DeviceLogicCollection<LttDeviceConfigurationLogic>();
            m_LttJobLogics = new DeviceLogicCollection<LttDeviceJobLogic>();
            m_LttRecordLogics = new DeviceLogicCollection<LttDeviceRecordLogic>();

            m_DeviceFeedbackHelper = DeviceFeedbackHelper.Instance;
            m_CoreObjectHelper = CoreObjectHelper.Instance;
        }

        /// <summary>
        /// Teardown order matters: the device information events are unsubscribed first so no
        /// handler runs during teardown, and pending async operations are cancelled before the
        /// measurements manager is dropped and the services are unloaded.
        /// </summary>
        protected override void OnPreDetach()
        {
            if (m_DeviceInformation != null)
            {
                m_DeviceInformation.BeginLibElementDeletedEvent -= DeviceInformationOnBeginLibElementDeletedEvent;
                m_DeviceInformation.EndLibElementDeletedEvent -= DeviceInformationOnEndLibElementDeletedEvent;
                m_DeviceInformation.PlcExchangeUndoRedoEvent -= OnPlcExchangeUndoRedoEvent;

                ((TraceDeviceInformation)m_DeviceInformation).Dispose();
                m_DeviceInformation = null;
            }

            // DestroyMarkJob accepts null, so this is also fine when no mark job was ever created.
            DestroyMarkJob(m_MarkJob);
            m_MarkJob = null;
            // Both upload and delete operations are cancelled here, releasing any job barriers and
            // pending tokens before the manager is de-registered on the next line.
            CancelTrace2CardsAsyncOperations();
            CancelTrace2CardsDeleteAsyncOperations();
            DeRegisterDebugTraceMeasurementsManager();

            // Unregister is called on the state before the reference is dropped, so the old state
            // is not left registered after the strategy detaches.
            if (CurrentState != null)
            {
                CurrentState.Unregister();
                CurrentState = null;
            }

            if (m_OnlineService != null)
            {
                WorkingContext.DlcManager.Unload(m_OnlineService);
                m_OnlineService = null;
            }

            // The debug device provider is disposed before the debug service it came from is
            // unloaded further down.
            if (m_DebugDeviceProvider != null)
            {
                DisposeHelper.CallDispose(m_DebugDeviceProvider, true);
                m_DebugDeviceProvider = null;
            }

            if (m_PlcDeviceTraceParameter != null)
            {
                DisposeHelper.CallDispose(m_PlcDeviceTraceParameter);
                m_PlcDeviceTraceParameter = null;
            }

            if (m_DebugService != null)
            {
                // We cached and loaded the interface via object frame itself and must
                // also unload it.
                WorkingContext.DlcManager.Unload(m_DebugService);
                m_DebugService = null;
            }

            if (m_FeedbackService != null)
            {
                WorkingContext.DlcManager.Unload(m_FeedbackService);
                m_FeedbackService = null;
            }

            if (m_Synchronizer != null)
            {
                WorkingContext.DlcManager.Unload(m_Synchronizer);
                m_Synchronizer = null;
            }

            // Each logic collection is disposed and then cleared; the two record collections are
            // only cleared.
            DisposeHelper.CallDispose(m_ConfigurationLogics, true);
            m_ConfigurationLogics.Clear();

            DisposeHelper.CallDispose(m_JobLogics, true);
            m_JobLogics.Clear();

            DisposeHelper.CallDispose(m_MeasurementLogics, true);
            m_MeasurementLogics.Clear();

            m_RecordLogics.Clear();

            DisposeHelper.CallDispose(m_LttConfigurationLogics, true);
            m_LttConfigurationLogics.Clear();

            DisposeHelper.CallDispose(m_LttJobLogics, true);
            m_LttJobLogics.Clear();

            m_LttRecordLogics.Clear();

            base.OnPreDetach();
        }

        /// <summary>
        /// References are dropped only after OnPreDetach has disposed the logics; any member that
        /// uses the collections after this point throws.
        /// </summary>
        protected override void OnDetach()
        {
            m_TraceJobCreator = null;
            m_TraceJobDeleter = null;
            m_TraceMeasurementsCreator = null;
            m_TraceMeasurementDeleter = null;

            m_ConfigurationLogics = null;
            m_JobLogics = null;
            m_MeasurementLogics = null;
            m_RecordLogics = null;

            m_LttConfigurationLogics = null;
            m_LttJobLogics = null;
            m_LttRecordLogics = null;

            base.OnDetach();
        }

        /// <summary>
        /// These four properties read m_PlcDeviceTraceParameter, which exists only if
        /// EnsureDebugDeviceProvider found a debug device.
        /// </summary>
        public uint MaximumNumberOfJobs => m_PlcDeviceTraceParameter.MaximumNumberOfJobs;
        public uint NumberOfInstalledJobs => m_PlcDeviceTraceParameter.NumberOfInstalledJobs;
        public int MaximumNumberOfSignals => m_PlcDeviceTraceParameter.MaximumNumberOfSignals;
        public uint MaximumBufferSize => m_PlcDeviceTraceParameter.MaximumBufferSize;

        /// <summary>
        /// Takes the device's Subtype attribute, keeps the text before the first dot and formats it
        /// with the DeviceCategoryFormat resource. For example, a subtype "A.B.C" yields "A"; a
        /// subtype with no dot is used whole.
        /// </summary>
        string ITraceDeviceStrategy.DeviceCategory => new MultiLanguageString("DeviceCategoryFormat", typeof(Resources), m_AttributeSetHelper.GetAttributeSet<ICoreAttributes>(m_DeviceInformation.CoreObject).Subtype.Split('.')[0]).ToString();
        string ITraceDeviceStrategy.DeviceType => m_AttributeSetHelper.GetAttributeSet<IDeviceItemData>(m_DeviceInformation.CoreObject).InvariantTypeName;
        string ITraceDeviceStrategy.DeviceOrderNumber => m_AttributeSetHelper.GetAttributeSet<IDeviceItemData>(m_DeviceInformation.CoreObject).OrderNumber;
        string ITraceDeviceStrategy.DeviceFirmwareVersion => m_AttributeSetHelper.GetAttributeSet<IDeviceItemData>(m_DeviceInformation.CoreObject).FwVersion;
        /// <summary>
        /// Both delegates are checked for null before they are stored. The return value tells
        /// whether a debug device provider now exists, and a second call does not rebuild it for
        /// another core object.
        /// </summary>
        bool ITraceDeviceStrategy.Initialize(ICoreObject deviceCoreObject, Func<string, ITraceDeviceJobLogic> traceJobCreator, Action<ITraceDeviceJobLogic> traceJobDeleter)
        {
            ExceptionHelper.ThrowIfNull(traceJobCreator, nameof(traceJobCreator));
            ExceptionHelper.ThrowIfNull(traceJobDeleter, nameof(traceJobDeleter));

            m_TraceJobCreator = traceJobCreator;
            m_TraceJobDeleter = traceJobDeleter;

            return EnsureDebugDeviceProvider(deviceCoreObject);
        }

        /// <summary>
        /// Shares EnsureDebugDeviceProvider with the standard Initialize, so whichever runs first
        /// creates the device information and the state.
        /// </summary>
        bool ITraceDeviceStrategyLtt.Initialize(ICoreObject deviceCoreObject, Func<string, ILttDeviceJobLogic> jobCreator, Action<ILttDeviceJobLogic> jobDeleter)
        {
            ExceptionHelper.ThrowIfNull(jobCreator, nameof(jobCreator));
            ExceptionHelper.ThrowIfNull(jobDeleter, nameof(jobDeleter));

            m_LttJobCreator = jobCreator;
            m_LttJobDeleter = jobDeleter;

            return EnsureDebugDeviceProvider(deviceCoreObject);
        }

        /// <summary>
        /// Returns null for a product-incompatible device. The current ident-events flag is passed
        /// in, so a logic created during a library element deletion starts with its events
        /// disabled.
        /// </summary>
        ITraceDeviceConfigurationLogic ITraceDeviceStrategy.CreateConfigurationLogic()
        {
            if (!m_DeviceInformation.CoreObject.IsProductCompatible()) return null;

            var configurationLogic = new DeviceConfigurationLogic(m_CoreObjectHelper.GetWorkingContext(m_DeviceInformation.CoreObject), m_DeviceInformation, m_MddServiceFactoryIdentEventsEnabled);

            m_ConfigurationLogics.Add(configurationLogic);

            return configurationLogic;
        }

        ILttDeviceConfigurationLogic ITraceDeviceStrategyLtt.CreateLttConfigurationLogic()
        {
            if (!m_DeviceInformation.CoreObject.IsProductCompatible()) return null;

            var configurationLogic = new LttDeviceConfigurationLogic(m_CoreObjectHelper.GetWorkingContext(m_DeviceInformation.CoreObject), m_DeviceInformation, m_MddServiceFactoryIdentEventsEnabled);

            m_LttConfigurationLogics.Add(configurationLogic);

            return configurationLogic;
        }

        /// <summary>
        /// The job logic is built on the online counterpart of the device core object that the
        /// online service returns. If there is no online object, nothing is added and null is
        /// returned; the DlcLoader is disposed either way.
        /// </summary>
        ITraceDeviceJobLogic ITraceDeviceStrategy.CreateJobLogic()
        {
            ITraceDeviceJobLogic logic = null;

            using (var dlcLoader = new DlcLoader(WorkingContext))
            {
                var officialDeviceCoreObject = dlcLoader.LoadDlc<IOnlineService>(DlcServiceId.OnlineService).GetOnlineObject(m_DeviceInformation.CoreObject);
                if (officialDeviceCoreObject != null)
                {
                    var traceDeviceJobLogic = new DeviceJobLogic(m_CoreObjectHelper.GetWorkingContext(officialDeviceCoreObject), m_DeviceInformation, m_DebugService, m_TraceJobDeleter);

                    m_JobLogics.Add(traceDeviceJobLogic);
                    logic = traceDeviceJobLogic;
                }
            }

            return logic;
        }

        /// <summary>
        /// Same as CreateJobLogic, except that it first checks product compatibility and passes the
        /// Ltt job deleter.
        /// </summary>
        ILttDeviceJobLogic ITraceDeviceStrategyLtt.CreateLttJobLogic()
        {
            ILttDeviceJobLogic logic = null;

            if (m_DeviceInformation.CoreObject.IsProductCompatible())
            {
                using (var dlcLoader = new DlcLoader(WorkingContext))
                {
                    var officialDeviceCoreObject = dlcLoader.LoadDlc<IOnlineService>(DlcServiceId.OnlineService).GetOnlineObject(m_DeviceInformation.CoreObject);
                    if (officialDeviceCoreObject != null)
                    {
                        var traceDeviceJobLogic = new LttDeviceJobLogic(m_CoreObjectHelper.GetWorkingContext(officialDeviceCoreObject), m_DeviceInformation, m_DebugService, m_LttJobDeleter);

                        m_LttJobLogics.Add(traceDeviceJobLogic);
                        logic = traceDeviceJobLogic;
                    }
                }
            }

            return logic;
        }

        /// <summary>
        /// Record logics use the offline device core object directly and need no online object.
        /// </summary>
        ILttDeviceRecordLogic ITraceDeviceStrategyLtt.CreateLttRecordLogic()
        {
            var traceDeviceRecordLogic = new LttDeviceRecordLogic(m_CoreObjectHelper.GetWorkingContext(m_DeviceInformation.CoreObject), m_DeviceInformation);

            m_LttRecordLogics.Add(traceDeviceRecordLogic);

            return traceDeviceRecordLogic;
        }

        ITraceDeviceRecordLogic ITraceDeviceStrategy.CreateRecordLogic()
        {
            var traceDeviceRecordLogic = new DeviceRecordLogic(m_CoreObjectHelper.GetWorkingContext(m_DeviceInformation.CoreObject), m_DeviceInformation);

            m_RecordLogics.Add(traceDeviceRecordLogic);

            return traceDeviceRecordLogic;
        }

        /// <summary>
        /// Removes the logic from the first collection that contains it, checked in a fixed order.
        /// Disposal happens even if no collection held the logic.
        /// </summary>
        void ITraceDeviceStrategy.DeleteLogic(ITraceDeviceLogic logic)
        {
            if (m_ConfigurationLogics.Contains(logic))
            {
                m_ConfigurationLogics.Remove(logic);
            }
            else if (m_JobLogics.Contains(logic))
            {
                m_JobLogics.Remove(logic);
            }
            else if (m_MeasurementLogics.Contains(logic))
            {
                m_MeasurementLogics.Remove(logic);
            }
            else if (m_RecordLogics.Contains(logic))
            {
                m_RecordLogics.Remove(logic);
            }
            else if (m_LttConfigurationLogics.Contains(logic))
            {
                m_LttConfigurationLogics.Remove(logic);
            }
            else if (m_LttJobLogics.Contains(logic))
            {
                m_LttJobLogics.Remove(logic);
            }
            else if (m_LttRecordLogics.Contains(logic))
            {
                m_LttRecordLogics.Remove(logic);
            }

            DisposeHelper.CallDispose(logic);
        }

        /// <summary>
        /// Hands the request to the current state and reports true whatever the state does with it;
        /// CurrentState must not be null here.
        /// </summary>
        bool ITraceDeviceStrategy.TryGetJobs()
        {
            CurrentState.GetJobs();
            return true;
        }

        event EventHandler ITraceDeviceStrategyEx.TraceDeviceConfigurationChanged
        {
            add => m_DeviceConfigurationDataChanged += value;
            remove => m_DeviceConfigurationDataChanged -= value;
        }

        /// <summary>
        /// Maps the state type to the public enum; any other type, and null, fall through to
        /// Offline.
        /// </summary>
        TraceDeviceOnlineState ITraceDeviceStrategyOnlineState.OnlineState
        {
            get
            {
                if (CurrentState is GetJobsPendingState) return TraceDeviceOnlineState.TryOnline;
                if (CurrentState is OnlineState) return TraceDeviceOnlineState.Online;
                if (CurrentState is ConnectionLostState) return TraceDeviceOnlineState.ConnectionLost;

                return TraceDeviceOnlineState.Offline;
            }
        }

        event EventHandler ITraceDeviceStrategyOnlineState.OnlineStateChanged
        {
            add => m_DeviceOnlineStateChanged += value;
            remove => m_DeviceOnlineStateChanged -= value;
        }

        /// <summary>
        /// Refuses when there is no device information or the device does not support persistent
        /// traces. The delegates are stored without a null check.
        /// </summary>
        bool ITraceDeviceStrategyMeasurements.Initialize(TraceMeasurementsCreatorDelegate traceMeasurementsCreator, Action<ITraceDeviceMeasurementLogic> traceMeasurementDeleter)
        {
            if (m_DeviceInformation == null || !m_DeviceInformation.SupportsPersistentTraces)
            {
                return false;
            }

            m_TraceMeasurementsCreator = traceMeasurementsCreator;
            m_TraceMeasurementDeleter = traceMeasurementDeleter;

            return true;
        }

        /// <summary>
        /// Loads the online service for this call only and unloads it in the finally block,
        /// separately from the cached m_OnlineService. CancelProgressWindow is handed to the logic
        /// so a failed read can end a running bulk upload.
        /// </summary>
        ITraceDeviceMeasurementLogic ITraceDeviceStrategyMeasurements.CreateMeasurementLogic()
        {
            if (m_DeviceInformation == null || !m_DeviceInformation.SupportsPersistentTraces)
            {
                return null;
            }

            var onlineService = WorkingContext.DlcManager.LoadDlc<IOnlineService>(DlcServiceId.OnlineService);
            try
            {
                var officialDeviceCoreObject = onlineService.GetOnlineObject(m_DeviceInformation.CoreObject);
                if (officialDeviceCoreObject != null)
                {
                    var traceDeviceMeasurementLogic = new DeviceMeasurementLogic(m_CoreObjectHelper.GetWorkingContext(officialDeviceCoreObject), m_DeviceInformation, m_DebugService, m_TraceMeasurementDeleter, CancelProgressWindow);
                    m_MeasurementLogics.Add(traceDeviceMeasurementLogic);
                    return traceDeviceMeasurementLogic;
                }

                return null;
            }
            finally
            {
                WorkingContext.DlcManager.Unload(onlineService);
            }
        }

        /// <summary>
        /// A null result from LegitimateConnection is taken as permission to go on. The manager is
        /// registered if needed and an asynchronous GetMeasurements is started; its result arrives
        /// in GetMeasurementsCallback.
        /// </summary>
        bool ITraceDeviceStrategyMeasurements.TryGetMeasurements()
        {
            if (m_DeviceInformation == null || !m_DeviceInformation.SupportsPersistentTraces)
            {
                return false;
            }

            if (m_DebugDeviceProvider.DebugDevice.LegitimateConnection(JobType.TraceMeasurementJob, true) == null)
            {
                if (RegisterDebugTraceMeasurementsManager())
                {
                    m_DebugTraceAsyncOperationToken = m_DebugTraceMeasurementsManager.GetMeasurements(GetMeasurementsCallback);
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// An empty input succeeds at once, before the manager and state checks. The measurements
        /// are enumerated twice, by Count and by OfType, so the sequence must give the same items
        /// both times.
        /// </summary>
        TraceDeviceResult ITraceDeviceStrategyMeasurements.BulkUpload(IEnumerable<ITraceDeviceMeasurementLogic> measurements, IProgress progress)
        {
            ExceptionHelper.ThrowIfNull(progress, nameof(progress));
            ExceptionHelper.ThrowIfNull(measurements, nameof(measurements));

            var totalMeasurementsCount = measurements.Count();

            if (totalMeasurementsCount == 0)
            {
                return TraceDeviceResult.Successful;
            }

            if (m_DebugTraceMeasurementsManager == null)
            {
                return TraceDeviceResult.Unsuccessful;
            }

            if (!(CurrentState is OnlineState))
            {
                return TraceDeviceResult.Unsuccessful;
            }

            var alreadyUploadedMeasurements = 0;

            // Only DeviceMeasurementLogic items are handled. Items that already hold measurement
            // data are counted as done, and the others are attached so their property change moves
            // the upload forward.
            foreach (var measurement in measurements.OfType<DeviceMeasurementLogic>())
            {
                ITraceDeviceMeasurementLogic logic = measurement;

                // Attach to finish an asynchronous upload
                if (logic["DebugTraceMeasurement"].PropertyValue == null)
                {
                    m_BulkOperationPropertyAdapters.AttachPropertyChangedEvent(measurement, logic, "DebugTraceMeasurement", OnBulkUploadDebugTraceMeasurementPropertyChanged);
                }
                else
                {
                    alreadyUploadedMeasurements++;
                }
            }

            // With nothing left to upload the progress is never shown. Otherwise it starts at the
            // already-uploaded count out of the total; for example, 5 measurements with 2 already
            // loaded gives Wait(2, 5) and three reads.
            if (m_BulkOperationPropertyAdapters.Count > 0)
            {
                m_BulkOperationProgress = progress;
                m_BulkOperationProgress.Started += OnBulkOperationStart;
                m_BulkOperationProgress.Finishing += OnBulkOperationFinish;
                try
                {
                    // Started triggers the first read. Each property-changed callback then starts
                    // the next read and increments the progress, and the progress is finished when
                    // the collection is empty.
                    m_BulkOperationProgress.Wait(alreadyUploadedMeasurements, totalMeasurementsCount);
                }
                finally
                {
                    m_BulkOperationProgress.Started -= OnBulkOperationStart;
                    m_BulkOperationProgress.Finishing -= OnBulkOperationFinish;
                }

                // CancelActive is set either by the user or by CancelProgressWindow after a failed
                // read; the remaining reads are then stopped and Cancel is returned.
                if (m_BulkOperationProgress.CancelActive)
                {
                    CancelTrace2CardsAsyncOperations();
                    m_BulkOperationProgress = null;
                    return TraceDeviceResult.Cancel;
                }
                m_BulkOperationProgress = null;
            }

            // Adapters still attached after a normal finish mean that some measurements never
            // received their data.
            return m_BulkOperationPropertyAdapters.Count == 0 ? TraceDeviceResult.Successful : TraceDeviceResult.Unsuccessful;
        }

        /// <summary>
        /// Needs a null LegitimateConnection result at Config protection level. The requested list
        /// is copied, so later changes to the caller's sequence have no effect.
        /// </summary>
        TraceDeviceResult ITraceDeviceStrategyMeasurements.BulkRemove(IEnumerable<ITraceDeviceMeasurementLogic> measurements, IProgress progress)
        {
            ExceptionHelper.ThrowIfNull(progress, nameof(progress));
            ExceptionHelper.ThrowIfNull(measurements, nameof(measurements));

            if (m_DebugDeviceProvider.DebugDevice.LegitimateConnection(NeededProtectionLevel.Config) != null)
            {
                return TraceDeviceResult.Unsuccessful;
            }

            m_DeleteRequestedMeasurements = new PEList<ITraceDeviceMeasurementLogic>(measurements);

            if (m_DeleteRequestedMeasurements.Count > 0)
            {
                m_BulkDeleteOperationProgress = progress;
                m_BulkDeleteOperationProgress.Started += OnBulkDeleteOperationStart;
                m_BulkDeleteOperationProgress.Finishing += OnBulkDeleteFinish;
                try
                {
                    // The bar starts at 0 of the requested count. OnBulkDeleteOperationStart sends
                    // a single Delete for all measurements, and DeleteMeasurementsCallback
                    // completes the bar.
                    m_BulkDeleteOperationProgress.Wait(0, m_DeleteRequestedMeasurements.Count);
                }
                finally
                {
                    m_BulkDeleteOperationProgress.Started -= OnBulkDeleteOperationStart;
                    m_BulkDeleteOperationProgress.Finishing -= OnBulkDeleteFinish;
                }

                // CancelActive is set either by the user or by DeleteMeasurementsCallback after a
                // failed delete; the pending request is cancelled and its list cleared before
                // Cancel is returned.
                if (m_BulkDeleteOperationProgress.CancelActive)
                {
                    CancelTrace2CardsDeleteAsyncOperations();
                    m_BulkDeleteOperationProgress = null;
                    return TraceDeviceResult.Cancel;
                }

                m_BulkDeleteOperationProgress = null;
            }

            // Success means the list was empty from the start or was cleared by a successful
            // delete callback.
            return m_DeleteRequestedMeasurements != null && m_DeleteRequestedMeasurements.Count > 0 ?
                        TraceDeviceResult.Unsuccessful : TraceDeviceResult.Successful;
        }

        /// <summary>
        /// Event-based recording depends on the device information, CDT signals are always
        /// supported, and any other feature is reported as unsupported.
        /// </summary>
        bool ITraceDeviceFeatureSupport.IsFeatureSupported(TraceDeviceSupportedFeatures supportedFeatures)
        {
            switch (supportedFeatures)
            {
                case TraceDeviceSupportedFeatures.AtEvent:
                    return m_DeviceInformation.SupportsToEventRecording;

                case TraceDeviceSupportedFeatures.CdtSignals:
                    return true;

                default:
                    return false;
            }
        }

        #region private async methods

        /// <summary>
        /// The token is cleared first because the request has completed. A failure is logged only
        /// when the feedback entry is missing or has not been displayed yet; on success the headers
        /// are merged into the logics.
        /// </summary>
        private void GetMeasurementsCallback(DebugTraceGetMeasurementsResult result, IMessageCell feedbackEntry, IEnumerable<IDebugTraceMeasurementHeader> headers)
        {
            m_DebugTraceAsyncOperationToken = null;
            if (result != DebugTraceGetMeasurementsResult.Success)
            {
                if (feedbackEntry == null || !feedbackEntry.AlreadyDisplayed)
                {
                    LogListMessage(CommonIds.FeedbackService_RuntimeErrorGetMeasurements, CommonIds.FeedbackService_RuntimeErrorGetMeasurements_FeedbackNumber, feedbackEntry?.Text);
                }
                return;
            }
            MergeMeasurementTraces(headers);
        }

        /// <summary>
        /// On failure the progress is finished as failed and marked cancelled, so BulkRemove
        /// returns Cancel, and a dialog is shown. On success the bar is advanced by count minus
        /// one, because the start handler already added one. For example, 4 requested gives 1 + 3 =
        /// 4.
        /// </summary>
        private void DeleteMeasurementsCallback(DebugTraceDeleteMeasurementsResult result, IMessageCell feedbackEntry)
        {
            m_DebugTraceDeleteAsyncOperationToken = null;
            if (result != DebugTraceDeleteMeasurementsResult.Success)
            {
                m_BulkDeleteOperationProgress?.Finish(false);
                if (m_BulkDeleteOperationProgress != null) m_BulkDeleteOperationProgress.CancelActive = true;
                CancelTrace2CardsDeleteAsyncOperations();
                ShowMessageBox(CommonIds.FeedbackService_RuntimeErrorDeleteMeasurement, new MultiLanguageString("RuntimeErrorDeleteMeasurementHeader", typeof(Resources)),
                                                new MultiLanguageString("RuntimeErrorDeleteMeasurementMessage", typeof(Resources)));
                return;
            }

            if (m_BulkDeleteOperationProgress != null)
            {
                m_BulkDeleteOperationProgress.Increment(m_DeleteRequestedMeasurements.Count - 1);
                if (m_DeleteRequestedMeasurements != null)
                {
                    // Clearing and nulling the list is what lets BulkRemove report success after
                    // the wait.
                    m_DeleteRequestedMeasurements.Clear();
                    m_DeleteRequestedMeasurements = null;
                }
                m_BulkDeleteOperationProgress.Finish(true);
            }
        }

        #endregion

        #region private sync methods

        /// <summary>
        /// Does nothing once the strategy has detached. Logics whose headers the device no longer
        /// reports are deleted first; then headers without a matching logic are turned into new
        /// logics through the creator delegate. A header is matched by number, saving time and job
        /// name, with the name compared under invariant culture.
        /// </summary>
        private void MergeMeasurementTraces(IEnumerable<IDebugTraceMeasurementHeader> headers)
        {
            if (m_MeasurementLogics == null) return;

            AdjustRemovedMeasurements(headers);

            // Capacity is the full header count, the most that can be new.
            var newHeaders = new PEList<IDebugTraceMeasurementHeader>(headers.Count());
            AdjustNewMeasurement(headers, newHeaders);

            if (newHeaders.Count > 0)
            {
                DeviceMeasurementLogic.CreateDeviceMeasurementLogics(m_TraceMeasurementsCreator, newHeaders);
            }
        }

        /// <summary>
        /// Builds a new comparer provider for each call and returns its result unchanged.
        /// </summary>
        bool ITraceConfigurationComparerProvider.TryGetComparer(TraceCompareMode traceCompareMode, out IEqualityComparer<ITraceConfigurationReadOnly> comparer)
        {
            return ((ITraceConfigurationComparerProvider)new TraceConfigurationComparerProvider(WorkingContext, m_DeviceInformation)).TryGetComparer(traceCompareMode, out comparer);
        }

        /// <summary>
        /// The path depends only on whether the object is a configuration signal; propertyName is
        /// not used.
        /// </summary>
        IEnumerable<string> ITraceDeviceStrategyPropertyInformation.GetPropertyPath(IBrowsable browsable, string propertyName)
        {
            if (browsable is ITraceConfigurationSignal)
            {
                return new PEList<string>(3) { "Global_Properties", "TreeNodeSignals", "SignalsGrid" };
            }

            return new PEList<string>(2) { "Global_Properties", "TreeNodeConfiguration" };
        }

        /// <summary>
        /// Offline and ConnectionLost first cancel async work and drop the mark job, then raise the
        /// event. GetJobsPending raises the event, asks the new state to get jobs and returns
        /// early, so the event is raised exactly once on every path.
        /// </summary>
        internal void SetState(StrategyState state)
        {
            CurrentState = state;

            if (state is OfflineState || state is ConnectionLostState)
            {
                CleanAfterGoOfflineOrConnectionLost();
            }
            else if (state is GetJobsPendingState)
            {
                this.FireEventSafe(m_DeviceOnlineStateChanged, EventArgs.Empty);

                state.GetJobs();
                return;
            }

            this.FireEventSafe(m_DeviceOnlineStateChanged, EventArgs.Empty);
        }

        #endregion

        #region private debug trace measurements methods

        /// <summary>
        /// Idempotent: an existing manager is reused. A newly obtained one is subscribed to
        /// MeasurementsChanged so device-side changes trigger a new fetch.
        /// </summary>
        private bool RegisterDebugTraceMeasurementsManager()
        {
            if (m_DebugTraceMeasurementsManager != null)
            {
                return true;
            }

            if (m_DebugDeviceProvider.DebugDevice.TryGetMeasurementsManager(out var debugTraceMeasurementsManager))
            {
                m_DebugTraceMeasurementsManager = debugTraceMeasurementsManager;
                m_DebugTraceMeasurementsManager.MeasurementsChanged += OnTraceMeasurementsManagerChanged;
                return true;
            }

            return false;
        }

        /// <summary>
        /// Unsubscribes before dropping the reference so a late change notification cannot reach
        /// this strategy.
        /// </summary>
        private void DeRegisterDebugTraceMeasurementsManager()
        {
            if (m_DebugTraceMeasurementsManager == null)
            {
                return;
            }
            m_DebugTraceMeasurementsManager.MeasurementsChanged -= OnTraceMeasurementsManagerChanged;
            m_DebugTraceMeasurementsManager = null;
        }

        /// <summary>
        /// After a successful change the measurement list is fetched again and the token is
        /// replaced. A failure is logged only when the feedback has not already been displayed.
        /// </summary>
        private void OnTraceMeasurementsManagerChanged(DebugTraceMeasurementsChangeResult result, IMessageCell feedbackEntry)
        {
            if (result == DebugTraceMeasurementsChangeResult.Success)
            {
                m_DebugTraceAsyncOperationToken = m_DebugTraceMeasurementsManager.GetMeasurements(GetMeasurementsCallback);
                return;
            }

            if (feedbackEntry == null || !feedbackEntry.AlreadyDisplayed)
            {
                LogListMessage(CommonIds.FeedbackService_RuntimeErrorManageMeasurements, CommonIds.FeedbackService_RuntimeErrorManageMeasurements_FeedbackNumber,
                                           feedbackEntry?.Text);
            }
        }

        /// <summary>
        /// Only a non-null value counts as a completed read. The owner is detached before the next
        /// key is chosen, so the finished measurement cannot be picked again. The barrier is
        /// released before the next read starts, and the progress finishes when no measurement is
        /// left.
        /// </summary>
        private void OnBulkUploadDebugTraceMeasurementPropertyChanged(object sender, PropertyAdapterUpdateEventArgs e)
        {
            if (sender is IPropertyAdapter propertyAdapter && propertyAdapter.PropertyValue != null)
            {
                m_BulkOperationPropertyAdapters.DetachPropertyChangedEvents(propertyAdapter.PropertyOwner as ITraceDeviceMeasurementLogic);
                FinishReadMeasurement();

                // start read next measurement of the bulk measurements
                if (m_BulkOperationPropertyAdapters.Keys.FirstOrDefault() is DeviceMeasurementLogic deviceMeasurementLogic)
                {
                    StartReadMeasurement(deviceMeasurementLogic);
                }

                m_BulkOperationProgress.Increment(1);
                if (m_BulkOperationPropertyAdapters.Count == 0)
                {
                    m_BulkOperationProgress.Finish(true);
                }
            }
        }

        /// <summary>
        /// Each read gets a fresh job id and an exclusion barrier for that id. The barrier field is
        /// overwritten, so FinishReadMeasurement must run before each new start.
        /// </summary>
        private void StartReadMeasurement(DeviceMeasurementLogic measurement)
        {
            int jobId = ThreadSynchronizer.CreateJobId();
            m_BulkOperationJobBarrierExclusion = ThreadSynchronizer.CreateJobBarrierExclusion(jobId);
            measurement.StartReadMeasurement(jobId);
        }

        /// <summary>
        /// The field is cleared before disposal, so a second call finds null and does nothing.
        /// </summary>
        private void FinishReadMeasurement()
        {
            var jobBarrier = (IDisposable)m_BulkOperationJobBarrierExclusion;
            m_BulkOperationJobBarrierExclusion = null;
            jobBarrier?.Dispose();
        }

        private void FinishDeleteMeasurement()
        {
            var jobBarrier = (IDisposable)m_BulkDeleteOperationJobBarrierExclusion;
            m_BulkDeleteOperationJobBarrierExclusion = null;
            jobBarrier?.Dispose();
        }

        /// <summary>
        /// First() relies on BulkUpload subscribing this handler only when at least one measurement
        /// is waiting.
        /// </summary>
        private void OnBulkOperationStart(object sender, EventArgs e)
        {
            var measurement = m_BulkOperationPropertyAdapters.Keys.First() as DeviceMeasurementLogic;
            StartReadMeasurement(measurement);
        }

        private void OnBulkOperationFinish(object sender, EventArgs e)
        {
            FinishReadMeasurement();
        }

        /// <summary>
        /// The bar is advanced by one up front, and DeleteMeasurementsCallback adds the rest.
        /// Without a manager, no delete is sent.
        /// </summary>
        private void OnBulkDeleteOperationStart(object sender, EventArgs e)
        {
            if (m_DebugTraceMeasurementsManager != null)
            {
                m_BulkDeleteOperationProgress.Increment(1);
                int jobId = ThreadSynchronizer.CreateJobId();
                m_BulkDeleteOperationJobBarrierExclusion = ThreadSynchronizer.CreateJobBarrierExclusion(jobId);
                // The cast requires every requested measurement to be a DeviceMeasurementLogic,
                // and the Select runs lazily inside Delete.
                var measurements = m_DeleteRequestedMeasurements.Select(logic => ((DeviceMeasurementLogic)logic).DebugTraceMeasurementHeader);

                m_DebugTraceDeleteAsyncOperationToken = m_DebugTraceMeasurementsManager.Delete(measurements, jobId, DeleteMeasurementsCallback);
            }
        }

        private void OnBulkDeleteFinish(object sender, EventArgs e)
        {
            FinishDeleteMeasurement();
        }

        /// <summary>
        /// Ignores the result value and does nothing outside a bulk upload. Detaching all adapters
        /// together with CancelActive makes BulkUpload return Cancel.
        /// </summary>
        private void CancelProgressWindow(DebugTraceReadMeasurementResult result)
        {
            if (m_BulkOperationProgress == null)
            {
                return;
            }

            m_BulkOperationProgress.Finish(false);
            m_BulkOperationProgress.CancelActive = true;
            m_BulkOperationPropertyAdapters.DetachAllPropertyChangedEvents();
        }

        /// <summary>
        /// The keys are copied before detaching, because detaching empties the collection; each
        /// copied measurement is then told to stop reading. Any pending GetMeasurements request is
        /// cancelled as well.
        /// </summary>
        private void CancelTrace2CardsAsyncOperations()
        {
            FinishReadMeasurement();

            if (m_BulkOperationPropertyAdapters != null && m_BulkOperationPropertyAdapters.Count > 0)
            {
                var measurements = m_BulkOperationPropertyAdapters.Keys.ToList();
                m_BulkOperationPropertyAdapters.DetachAllPropertyChangedEvents();
                foreach (var measurement in measurements)
                {
                    measurement.StopReadMeasurement();
                }
            }

            if (m_DebugTraceAsyncOperationToken == null) return;

            m_DebugTraceAsyncOperationToken.Cancel();
            m_DebugTraceAsyncOperationToken = null;
        }

        /// <summary>
        /// Releases the delete barrier, drops the requested list and cancels a pending Delete
        /// request; each step copes with an already-cleared field.
        /// </summary>
        private void CancelTrace2CardsDeleteAsyncOperations()
        {
            FinishDeleteMeasurement();

            if (m_DeleteRequestedMeasurements != null)
            {
                m_DeleteRequestedMeasurements.Clear();
                m_DeleteRequestedMeasurements = null;
            }

            if (m_DebugTraceDeleteAsyncOperationToken == null) return;

            m_DebugTraceDeleteAsyncOperationToken.Cancel();
            m_DebugTraceDeleteAsyncOperationToken = null;
        }
        #endregion


        #region Asynchronous CLI calls in Debug Job Lounge thread context

        /// <summary>
        /// Passed to StrategyState.Create as a callback. It makes sure a mark job exists, then runs
        /// the TechTrace.GetJobs command, with this strategy as its argument, on the command
        /// processor of the online object.
        /// </summary>
        private void StartGetJobs()
        {
            if (m_MarkJob == null)
            {
                m_MarkJob = CreateMarkJob();
            }

            var onlineObject = m_OnlineService.GetOnlineObject(m_DeviceInformation.CoreObject);
            var cd = m_CoreObjectHelper.GetWorkingContext(onlineObject).DlcManager.LoadDlc<ICommandProcessor>(DlcServiceId.CommandProcessor);
            var command = cd.CreateCommand("TechTrace.GetJobs", new[] { this });
            cd.Execute(command);
        }

        #endregion

        /// <summary>
        /// Installs a list job and walks all jobs on the device. A trace job is matched by RID,
        /// first against the standard job logics and then against the Ltt ones; a match is struck
        /// from the list of remaining logics, and a trace job with no match is rebuilt from its
        /// client data. Logics still left afterwards are removed, and the list job is removed again
        /// in the finally block.
        /// </summary>
        internal void GetJobs()
        {
            using (var listJob = (IDebugListJob)m_DebugDeviceProvider.DebugDevice.CreateJob(JobType.ListJob) )
            {
                if (listJob == null)
                {
                    return;
                }

                try
                {
                    listJob.Install();

                    // Copies are worked on, so that matches can be struck off without changing the
                    // owned collections.
                    var remainingJobs = new PEList<DeviceJobLogic>(m_JobLogics);
                    var remainingLttJobs = new List<LttDeviceJobLogic>(m_LttJobLogics);
                    IDictionary<uint, uint> jobToDiagnosticsJobPairs = new Dictionary<uint, uint>();

                    using (var jobList = listJob.GetJobList())
                    {
                        if (jobList != null)
                        {
                            while (jobList.GetNextJobData(out var jobName, out var jobRid, out var jobType, out var clientData))
                            {
                                if (jobType == JobType.TraceJob)
                                {
                                    var traceJobLogic = remainingJobs.FindIndex(remainingJob => remainingJob.JobRid == jobRid);
                                    var lttTraceJobLogic = remainingLttJobs.FindIndex(remainingLttJob => remainingLttJob.JobRid == jobRid);

                                    if (traceJobLogic >= 0)
                                    {
                                        remainingJobs.RemoveAt(traceJobLogic);
                                    }
                                    else if (lttTraceJobLogic >= 0)
                                    {
                                        remainingLttJobs.RemoveAt(lttTraceJobLogic);
                                    }
                                    else
                                    {
                                        RecreateJob(jobName, jobRid, clientData);
                                    }
                                }
                                else if (jobType == JobType.ToJob)
                                {
                                    // The first four bytes of a ToJob's client data hold the RID
                                    // of its trace job, read in machine byte order. Client data
                                    // shorter than four bytes throws, and Add throws if a ToJob
                                    // RID occurs twice.
                                    var toJobRid = BitConverter.ToUInt32(clientData, 0);
                                    jobToDiagnosticsJobPairs.Add(jobRid, toJobRid);
                                }
                            }
                        }
                    }

                    RemoveRemainingJobs(remainingJobs);
                    RemoveRemainingLttJobs(remainingLttJobs);

                    // Runs after the loop, so it sees the job logics as left after any recreation
                    // the loop triggered.
                    RecreateToDiagnostics(jobToDiagnosticsJobPairs);
                }
                finally
                {
                    listJob.Remove();
                }
            }
        }

        /// <summary>
        /// The key is the ToJob RID and the value the trace job RID. Only standard job logics are
        /// searched, and pairs with no matching logic are skipped.
        /// </summary>
        private void RecreateToDiagnostics(IDictionary<uint, uint> toAndTraceJobPairs)
        {
            foreach (var toAndTraceJobPair in toAndTraceJobPairs)
            {
                var traceJob = m_JobLogics?.FirstOrDefault(job => job.JobRid == toAndTraceJobPair.Value);
                if (traceJob == null) continue;

                ((ITraceDeviceJobLogicEventsInternal)traceJob).RecreateEventJobLogic(toAndTraceJobPair.Key);
            }
        }

        /// <summary>
        /// Logics still in TraceJobState.Default are kept; every other unmatched logic goes through
        /// the deleter.
        /// </summary>
        private void RemoveRemainingJobs(IList<DeviceJobLogic> remainingJobs)
        {
            foreach (var remainingJob in remainingJobs.Where(x => x.TraceJobState != TraceJobState.Default))
            {
                m_TraceJobDeleter(remainingJob);
            }
        }

        private void RemoveRemainingLttJobs(IList<LttDeviceJobLogic> remainingLttJobs)
        {
            foreach (var remainingLttJob in remainingLttJobs.Where(x => x.TraceJobState != TraceJobState.Default))
            {
                m_LttJobDeleter(remainingLttJob);
            }
        }

        /// <summary>
        /// Performs the same cleanup as detaching, except that services and logics stay loaded, so
        /// the strategy can go online again.
        /// </summary>
        private void CleanAfterGoOfflineOrConnectionLost()
        {
            CancelTrace2CardsAsyncOperations();
            CancelTrace2CardsDeleteAsyncOperations();
            DeRegisterDebugTraceMeasurementsManager();

            DestroyMarkJob(m_MarkJob);
            m_MarkJob = null;
        }

        /// <summary>
        /// The job kind stored in the client data decides which creator is used: Robust goes to the
        /// standard creator and Ltt to the Ltt creator. Any other kind creates nothing, and the Ltt
        /// path needs the Ltt Initialize to have supplied its creator.
        /// </summary>
        private void RecreateJob(string jobName, uint jobRid, byte[] clientData)
        {
            var clientDataReader = new ClientDataReader(clientData);

            if (clientDataReader.JobKind == ClientDataType.Robust)
            {
                BaseDeviceJobLogic<ITraceRecord, IDebugTraceJob>.CreateDeviceJobLogic(m_TraceJobCreator, jobName, jobRid, clientDataReader);
            }
            else if (clientDataReader.JobKind == ClientDataType.Ltt)
            {
                BaseDeviceJobLogic<ILttRecord, IDebugCommonTraceJob>.CreateDeviceJobLogic(m_LttJobCreator, jobName, jobRid, clientDataReader);
            }

        }

        #region Mark Job

        /// <summary>
        /// Returns null if the device does not return a mark job. The handler is subscribed before
        /// Install, so no result is missed.
        /// </summary>
        private IDebugMarkJob CreateMarkJob()
        {
            var markJob = m_DebugDeviceProvider.DebugDevice.CreateJob(JobType.MarkJob) as IDebugMarkJob;
            if (markJob != null)
            {
                markJob.JobResultAsync += OnMarkJobResult;
                markJob.Install();
            }

            return markJob;
        }

        /// <summary>
        /// Only an activated result with the New flag set starts a job refresh, and none is started
        /// while the state is already GetJobsPending.
        /// </summary>
        private void OnMarkJobResult(object sender, JobResultArgs args)
        {
            if (args.Result == JobResult.Activated)
            {
                if (args is MarkJobResultArgs markJobResult && (markJobResult.MarkJobChanges & JobInfoFlags.New) == JobInfoFlags.New)
                {
                    if (!(CurrentState is GetJobsPendingState))
                    {
                        CurrentState.GetJobs();
                    }
                }
            }
        }

        /// <summary>
        /// Unsubscribes before disposing, so no result is delivered to a disposed job.
        /// </summary>
        private void DestroyMarkJob(IDebugJob markJob)
        {
            if (markJob != null)
            {
                markJob.JobResultAsync -= OnMarkJobResult;
                ((IDisposable)markJob).Dispose();
            }
        }

        #endregion

        #region messages
        /// <summary>
        /// Message output goes through the lazily loaded feedback service; the single-content
        /// overload wraps its text in a one-element array.
        /// </summary>
        private void LogListMessage(string messageId, int errorNumber, object additionalContent)
        {
            m_DeviceFeedbackHelper.LogListMessage(FeedbackService, messageId, errorNumber, additionalContent);
        }

        private void ShowMessageBox(string messageId, MultiLanguageString title, MultiLanguageString singleContent)
        {
            var content = new[] { singleContent };
            ShowMessageBox(messageId, title, content);
        }

        private void ShowMessageBox(string messageId, MultiLanguageString title, MultiLanguageString[] content)
        {
            m_DeviceFeedbackHelper.LogDialogBoxMessage(FeedbackService, messageId, title, content);
        }

        #endregion

        #region ADJUST LOGIC

        /// <summary>
        /// Works on a copy, because the deleter may remove entries from m_MeasurementLogics during
        /// the loop. A logic is deleted only when no header matches its number, saving time and job
        /// name.
        /// </summary>
        private void AdjustRemovedMeasurements(IEnumerable<IDebugTraceMeasurementHeader> headers)
        {
            // Check for removed Measurement Logic
            foreach (var deviceMeasurementLogic in new PEList<DeviceMeasurementLogic>(m_MeasurementLogics))
            {
                var debugTraceMeasurementHeader = deviceMeasurementLogic.DebugTraceMeasurementHeader;
                var measurementNumber = debugTraceMeasurementHeader.Number;
                var measurementSavingTime = debugTraceMeasurementHeader.SavingTime;
                var measurementJobName = debugTraceMeasurementHeader.JobName;

                var alreadyKnown = headers.FirstOrDefault(currentHeader => currentHeader.Number == measurementNumber
                                                                                        && currentHeader.SavingTime == measurementSavingTime
                                                                                        && currentHeader.JobName.Equals(measurementJobName, StringComparison.InvariantCulture));

                if (alreadyKnown == null)
                {
                    // Remove only logic for nonexisting measurements
                    m_TraceMeasurementDeleter(deviceMeasurementLogic);
                }
            }
        }

        /// <summary>
        /// Compares each header with every existing logic, using the same three-part identity as
        /// AdjustRemovedMeasurements.
        /// </summary>
        private void AdjustNewMeasurement(IEnumerable<IDebugTraceMeasurementHeader> headers, ICollection<IDebugTraceMeasurementHeader> newHeaders)
        {
            // Check for new Measurements
            foreach (var debugTraceMeasurementHeader in headers)
            {
                var measurementNumber = debugTraceMeasurementHeader.Number;
                var measurementSavingTime = debugTraceMeasurementHeader.SavingTime;
                var measurementJobName = debugTraceMeasurementHeader.JobName;

                // Check for existing measurements
                var alreadyKnown = m_MeasurementLogics
                    .Select(cl => cl.DebugTraceMeasurementHeader)
                    .FirstOrDefault(currentHeader => currentHeader.Number == measurementNumber
                                                        && currentHeader.SavingTime == measurementSavingTime
                                                        && currentHeader.JobName.Equals(measurementJobName, StringComparison.InvariantCulture));

                if (alreadyKnown == null)
                {
                    newHeaders.Add(debugTraceMeasurementHeader);
                }
            }
        }

        /// <summary>
        /// Stores the flag for logics created later and applies it at once to every existing
        /// standard and Ltt configuration logic.
        /// </summary>
        private void EnableIdentManagerEvents(bool enable)
        {
            m_MddServiceFactoryIdentEventsEnabled = enable;

            foreach (var logic in m_ConfigurationLogics)
            {
                logic.EnableIdentMangerEvents(enable);
            }

            foreach (var logic in m_LttConfigurationLogics)
            {
                logic.EnableIdentMangerEvents(enable);
            }
        }

        private void DeviceInformationOnBeginLibElementDeletedEvent(object sender, EventArgs eventArgs)
        {
            EnableIdentManagerEvents(false);
        }

        /// <summary>
        /// Events are re-enabled before the change event is raised, so handlers see configuration
        /// logics that listen again.
        /// </summary>
        private void DeviceInformationOnEndLibElementDeletedEvent(object sender, EventArgs eventArgs)
        {
            EnableIdentManagerEvents(true);

            this.FireEventSafe(m_DeviceConfigurationDataChanged, EventArgs.Empty);
        }

        private void OnPlcExchangeUndoRedoEvent(object sender, EventArgs eventArgs)
        {
            this.FireEventSafe(m_DeviceConfigurationDataChanged, EventArgs.Empty);
        }
        #endregion

        #region Helper Method
        /// <summary>
        /// All setup happens only while no provider exists. It returns true only if the debug
        /// service loaded and returned a device for the core object; the device information and its
        /// event subscriptions are created before that check.
        /// </summary>
        private bool EnsureDebugDeviceProvider(ICoreObject deviceCoreObject)
        {
            if (m_DebugDeviceProvider == null)
            {
                ExceptionHelper.ThrowIfNull(deviceCoreObject, nameof(deviceCoreObject));

                m_DeviceInformation = new TraceDeviceInformation(deviceCoreObject, WorkingContext);

                m_DeviceInformation.BeginLibElementDeletedEvent += DeviceInformationOnBeginLibElementDeletedEvent;
                m_DeviceInformation.EndLibElementDeletedEvent += DeviceInformationOnEndLibElementDeletedEvent;
                m_DeviceInformation.PlcExchangeUndoRedoEvent += OnPlcExchangeUndoRedoEvent;

                var dlcManager = WorkingContext.DlcManager;
                m_DebugService = dlcManager.LoadDlc<IDebugService>("PlcLanguages.BlockLogic.DebugService", false);
                if (m_DebugService != null)
                {
                    var debugDevice = m_DebugService.GetDevice(deviceCoreObject);
                    if (debugDevice != null)
                    {
                        m_DebugDeviceProvider = new DebugDeviceProvider(debugDevice, m_DeviceInformation.DeviceName);
                        m_OnlineService = dlcManager.LoadDlc<IOnlineService>(DlcServiceId.OnlineService);
                        // The state receives StartGetJobs as its callback together with the cached
                        // online service, which OnPreDetach unloads.
                        CurrentState = StrategyState.Create(this, deviceCoreObject, m_DebugDeviceProvider.DebugDevice, StartGetJobs, m_OnlineService);
                        m_PlcDeviceTraceParameter = new TraceParameters.PlcDeviceTraceParameter(m_DeviceInformation, debugDevice);
                    }
                }
            }

            return m_DebugDeviceProvider != null;
        }
        #endregion
    }
}
