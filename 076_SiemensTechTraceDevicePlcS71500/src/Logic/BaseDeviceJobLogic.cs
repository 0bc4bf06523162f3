/*
 * Wraps a device debug trace job in an online logic object that installs, activates, deactivates
 * and removes the job, and that can also attach to a job already on the device through its stored
 * RID. Installing runs through InstallJob: it checks the device, loads an ident manager and a VAT
 * syntax check, validates the configuration and the data blocks, and builds the job through
 * CreateDebugJob. It then fills in the trigger, signals and general data, installs the job and
 * exports the idents. If some data block compare states are still undetermined, InstallJob defers
 * and runs again from OnDbOfflineOnlineStatusChanged once the last one resolves. Attaching to an
 * existing job runs the chain EnsureDebugTraceJobAttached, Bound, ClientData and Created, where
 * each step proceeds only if the one below it succeeded. Job results reach JobResultAsyncHandler
 * and go to overridable per-result handlers, while the state machine's events copy the job state
 * and activation time into TraceOnlineRecord.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Xml;
using Siemens.Automation.Basics;
using Siemens.Automation.Basics.DataBinding;
using Siemens.Automation.DomainModel;
using Siemens.Automation.DomainObject;
using Siemens.Automation.DomainServices;
using Siemens.Automation.ObjectFrame;
using Siemens.Automation.ObjectFrame.Extensions;
using Siemens.Welrator.HwConfiguration.Basics.Utilities;
using Siemens.Welrator.HwConfiguration.Itf;
using Siemens.Welrator.HwConfiguration.Model;
using Siemens.Welrator.Lang.Debug.DOLExternal;
using Siemens.Welrator.Lang.IdentManager.DOLExternal.Factory;
using Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident;
using Siemens.Welrator.Lang.IdentManager.DOLExternal.Workflow;
using Siemens.Welrator.Lang.Model;
using Siemens.Welrator.Lang.Model.Structures;
using Siemens.Welrator.Lang.Toolbox;
using Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem;
using Siemens.Welrator.PlcLanguages.BlockLogic;
using Siemens.Welrator.PlcLanguages.Online;
using Siemens.Welrator.PlcLanguages.PLInterface.PLDebug;
using static Siemens.Welrator.PlcLanguages.StringDefs;
using Siemens.Welrator.PlcLanguages.VatService;
using Siemens.Welrator.Tech.SMC.UI.SmcUiBasic.OrganizationBlock.Servo;
using Siemens.TechTrace.Device.Plc.CultureVariant;
using Siemens.TechTrace.Device.Plc.Model;
using Siemens.TechTrace.Device.Plc.S71500.ClientData;
using Siemens.TechTrace.Device.Plc.S71500.Configuration;
using Siemens.TechTrace.Device.Plc.S71500.BusinessLogic;
using Siemens.TechTrace.Device.Plc.S71500.DistributedTrace;
using Siemens.TechTrace.Device.Plc.S71500.Logic.Standard;
using Siemens.TechTrace.Device.Plc.S71500.Logic;
using Siemens.TechTrace.Editor.Common.DataBinding;
using Siemens.TechTrace.Editor.Common._Helper.Dlc;
using Siemens.TechTrace.Editor.Common._Helper;
using Siemens.TechTrace.Editor.Common;
using Siemens.TechTrace.Editor.DistributedTrace.Interfaces.Strategy;
using Siemens.TechTrace.Editor.Interfaces.DistributedTrace;
using Siemens.TechTrace.Editor.Interfaces.Presentation;
using Siemens.TechTrace.Editor.Interfaces.Strategy;
using Siemens.TechTrace.Editor.Interfaces.TraceManagement;

namespace Siemens.TechTrace.Device.Plc.S71500.Logic
{
    /// <summary>
    ///     <para>
    ///         Provides base functionality for S7-1500 trace device jobs.
    ///     </para>
    /// </summary>
    /// <typeparam name="TTraceRecord">The type of the host trace record.</typeparam>
    /// <typeparam name="TDebugJob">The type of the debug job.</typeparam>
    internal abstract class BaseDeviceJobLogic<TTraceRecord, TDebugJob> : DeviceOnlineLogic<TTraceRecord>, ITraceDeviceOnlineLogicDetachable
    where TTraceRecord : class, ITraceRecordCommon
    where TDebugJob : class, IDebugCommonTraceJob
    {
        #region Constants

        /// <summary>
        ///     Defines the minimum firmware version that is needed to enable IRT.
        /// </summary>
        private const string s_MinimumFwVersionForIrt = "V2.8";

        /// <summary>
        ///     Defines the name of the attribute that specifies the OB event.
        /// </summary>
        /// <remarks>
        ///     The value of the attribute must be of type <see cref="OBServoEventType"/>.
        /// </remarks>
        private const string s_ObServoEventType = "PlcLanguages.BlockLogic.Block.SMC.EventType";

        /// <summary>
        /// Defines the name of the attribute that specifies the isochron drive number.
        /// </summary>
        /// <remarks>
        /// The value of this attribute must be of type <see cref="Int32"/> and in the range of 100 to 115.
        /// </remarks>
        private const string s_IsochronDistributedIoNumber = "PlcLanguages.BlockLogic.PlusCodeBlock.IsochronDistributedIONumber";

        #endregion

        #region Private fields

        /// <summary>
        ///     Stores the DBs that have to be in one of the offline/online compare states to install the trace job.
        /// </summary>
        private readonly ICollection<IOfflineOnlineStatus> m_OfflineOnlineStatusChangedRegistrations;

        /// <summary>
        ///     Stores the distributed trace synchronization information.
        /// </summary>
        private readonly DistributedTraceSynchronizationInfo m_DistributedTraceSynchronizationInfo;

        /// <summary>
        ///     Contains the VAT syntax check during install sequence for identman creation.
        /// </summary>
        private IVatSyntaxCheck? m_VatSyntaxCheck;

        #endregion

        #region Protected abstract, virtual methods

        /// <summary>
        ///     <para>
        ///         Creates the device specific job.
        ///     </para>
        /// </summary>
        /// <returns>The newly created debug job.</returns>
        protected abstract IDebugJob CreateDebugJob();

        /// <summary>
        ///     <para>
        ///        Removes the trace job.
        ///     </para>
        /// </summary>
        protected abstract void RemoveTraceJob();

        /// <summary>
        ///     <para>
        ///         Attaches the trace job state machine.
        ///     </para>
        /// </summary>
        protected abstract void AttachTraceJobStateMachine();

        #endregion

        #region Private properties

        /// <summary>
        /// Gets whether the job can use IRT to trace with a high precision timing.
        /// </summary>
        /// <returns><c>true</c> if the job can use IRT. Otherwise, <c>false</c>.</returns>
        private bool CanUseIrt
        {
            // The checks run as a cascade and any failure leaves false. The device firmware must
            // be at least the minimum version, and the sample event must be an OB block whose core
            // object is a motion OB. A servo OB must be found, its event type must be the isochron
            // distributed transformation, and its distributed IO number must lie between 100 and
            // 115. When the firmware is too old, the OB is never inspected.
            get
            {
                bool canUseIrt = false;

                // Only GreaterThan or EqualTo passes, so every other compare result keeps the
                // default of false.
                FwVersion.CompareResults compareResults = new FwVersion(Configuration.DeviceCoreObject.GetAttributeSet<IDeviceItemData>().FwVersion).CompareTo(s_MinimumFwVersionForIrt);
                if (compareResults == FwVersion.CompareResults.GreaterThan ||
                    compareResults == FwVersion.CompareResults.EqualTo)
                {
                    // The null-conditional chain yields null when there is no sample event, when
                    // its ident is not an IOBBlock, or when the block has no block logic. Any of
                    // these ends the check.
                    ICoreObject? obCoreObject = (Configuration.DeviceConfigurationSampleEvent?.Ident as IOBBlock)?.GetBlockBL()?.CoreObject;

                    if (obCoreObject != null && IsMotionOb(obCoreObject))
                    {
                        // GetMcServo returns the OB itself when it is a servo OB. Otherwise it
                        // searches the program blocks folder tree for one, and it yields null if
                        // none is found.
                        ICoreObject? mcServoCoreObject = GetMcServo(obCoreObject);
                        if (mcServoCoreObject != null)
                        {
                            IPropertyContainer mcServoPropertyContainer = (IPropertyContainer)mcServoCoreObject.GetCoreService(typeof(IPropertyContainer));

                            OBServoEventType servoEventType = OBServoEventType.ServoIsochronDistributedTransformation;
                            // Equals is called on the enum value, so a missing property or a null
                            // value compares as unequal instead of throwing.
                            if (servoEventType.Equals(mcServoPropertyContainer?[s_ObServoEventType]?.PropertyValue))
                            {
                                IPropertyAdapter? isochronDistributedIONumber = mcServoPropertyContainer?[s_IsochronDistributedIoNumber];
                                if (isochronDistributedIONumber != null)
                                {
                                    // The property value is unboxed directly, so it must hold a
                                    // boxed Int32, as the attribute's remarks require.
                                    int distributedIONumber = (int)isochronDistributedIONumber.PropertyValue;
                                    // Both bounds are inclusive. For example, 100 and 115 enable
                                    // IRT, while 99 and 116 leave it off.
                                    if (distributedIONumber >= 100 && distributedIONumber <= 115)
                                    {
                                        canUseIrt = true;
                                    }
                                }
                            }
                        }
                    }
                }

                return canUseIrt;
            }
        }

        #endregion

        #region Protected properties

        /// <summary>
        /// This is the same instance that GetService returns for
        /// IDistributedTraceSynchronizationInfo. JobResultAsyncHandler refreshes its IsIrt on each
        /// relevant result, and the Read handler refreshes its SynchronizationTimestamp.
        /// </summary>
        protected DistributedTraceSynchronizationInfo DistributedTraceSynchronizationInfo => m_DistributedTraceSynchronizationInfo;

        /// <summary>
        /// Gets a helper to interact with the Debug Standard Trace.
        /// </summary>
        /// <value>The <see cref="IDebugStandardTrace"/> instance.</value>
        protected IDebugStandardTrace DebugStandardTraceHelper { get; }
        /// <summary>
        /// Resolves the working context of the device and of the online target for
        /// GetOfflineWorkingContext and CheckDataBlocks.
        /// </summary>
        protected ICoreObjectHelper CoreObjectHelper { get; }

        /// <summary>
        ///     Gibt die RID des Trace Jobs an. 
        ///     Wird auch außerhalb der Klasse gesetzt.
        /// </summary>
        /// <value>The RID of the attached debug job.</value>
        protected uint DebugTraceJobRid { get; set; }

        /// <summary>
        /// Set only while EnsureDebugTraceJobCreated runs and cleared in its finally block. A
        /// nested ensure call made during recreation therefore does not start a second recreate.
        /// </summary>
        protected bool DebugTraceJobRecreating { get; set; }

        /// <summary>
        ///     Gibt an, ob die Hardware Adressen an den Trace Job gebunden worden sind.
        /// </summary>
        /// <value><c>true</c> if trace job signals are bound otherwise, <c>false</c>.</value>
        protected bool TraceJobSignalsBound { get; set; }

        /// <summary>
        ///     Gibt an, ob ClientData auf den Trace Job warten.
        /// </summary>
        /// <value><c>true</c> if trace job client data pending, <c>false</c> otherwise.</value>
        protected bool TraceJobClientDataPending { get; set; }

        /// <summary>
        ///     Gibt an, ob der Trace Job attached wurde.
        /// </summary>
        /// <value><c>true</c> if the trace job is attached, <c>false</c> otherwise.</value>
        protected bool TraceJobAttached { get; set; }

        /// <summary>
        ///     Gibt die Job State Machine an.
        /// </summary>
        /// <value>The trace job state machine.</value>
        protected ITraceJobStateMachine TraceJobStateMachine { get; }

        /// <summary>
        ///     <para>
        ///         Gibt an, ob der Task einen Fehler hat.
        ///     </para>
        /// </summary>
        protected bool IsInErrorState { get; set; }

        /// <summary>
        ///     Gibt den aktuellen Trace Job an. 
        /// </summary>
        /// <value>The debug job.</value>
        protected TDebugJob? DebugTraceJob { get; set; }

        /// <summary>
        /// Gibt an, ob gerade ein Call auf den Trace Job ausgeführt wird.
        /// </summary>
        /// <value><c>true</c> if in debug trace job call; otherwise, <c>false</c>.</value>
        protected bool InDebugTraceJobCall { get; private set; }

        #endregion


        #region BaseLogic Overrides

        /// <summary>
        ///     Stellt den Namen der Klasse bereit. 
        ///     Diese Eigenschaft wird für Diagnosedaten verwendet.
        /// </summary>
        protected override string ClassName
        {
            get { return "BaseDeviceJobLogic"; }
        }

        #endregion


        #region Protected virtual members

        /// <summary>
        ///     <para>
        ///         Gibt vor, ob ein Task gestoppt werden soll, wenn ein bestimmtes OB auftritt.
        ///     </para>
        /// </summary>
        protected virtual TriggerEvent EndTriggerEvent
        {
            // InstallJob tells TraceJobStateMachine.Install whether this value is None. Derived
            // classes override it to stop on a specific OB event.
            get { return TriggerEvent.None; }
        }

        protected virtual bool IsImmediatelyTrigger
        {
            get { return true; }
        }

        #endregion


        #region Public properties

        /// <summary>
        ///     <para>
        ///         Gibt an, ob der Trace Job attached ist.
        ///     </para>
        /// </summary>
        public bool IsAttached
        {
            get
            {
                // Reports only whether a job object exists. It does not check the TraceJobAttached
                // flag, which tracks the result event subscription.
                CheckDisposed();
                return DebugTraceJob != null;
            }
        }

        /// <summary>
        ///     <para>
        ///         Gibt die RID des Debug Jobs zurück.
        ///         Kann sich ändern wenn die lokale id neu vergeben wird.
        ///     </para>
        /// </summary>
        public uint JobRid
        {
            // Uses the live job's RID when the job implements IDebugJobId. Otherwise it falls back
            // to DebugTraceJobRid, which EnsureDebugTraceJobCreated resets to zero after a
            // successful recreate.
            get
            {
                // Cast, because IDebugJob doesn't have Id property
                if (DebugTraceJob is IDebugJobId debugJobId)
                {
                    return debugJobId.JobRid;
                }
                return DebugTraceJobRid;
            }
        }

        #endregion


        #region Constructors and Destructors

        /// <summary>
        /// The two state machine events subscribed here are released again in OnDispose.
        /// </summary>
        protected BaseDeviceJobLogic(
           IEnumerable<HostedPropertyDescriptor> properties,
           IWorkingContext workingContext,
           ITraceDeviceInformation deviceInformation,
           IDebugService debugService)
           : base(properties, workingContext, deviceInformation, debugService)
        {
            // Holds the DB compare statuses that an install is waiting on.
            // CheckOnlineDbAvailability fills it, OnDbOfflineOnlineStatusChanged drains it, and
            // OnDispose clears it.
            m_OfflineOnlineStatusChangedRegistrations = new List<IOfflineOnlineStatus>();

            DebugStandardTraceHelper = DebugStandardTrace.Instance;
            CoreObjectHelper = Editor.Common._Helper.CoreObjectHelper.Instance;

            TraceJobStateMachine = new TraceJobStateMachine();
            TraceJobStateMachine.StateChanged += OnJobStateChanged;
            TraceJobStateMachine.ActivationTimeChanged += OnActivationTimeChanged;

            m_DistributedTraceSynchronizationInfo = new DistributedTraceSynchronizationInfo();
        }

        #endregion

        #region Public overloaded methods

        /// <summary>
        /// The creator builds a logic object for the job name. When it is of this generic type,
        /// AttachToJob reads the client data and stores the RID. The device job itself is recreated
        /// only later, through the ensure chain. If the creator returns another type, the cast
        /// yields null and AttachToJob is skipped.
        /// </summary>
        public static BaseDeviceJobLogic<TTraceRecord, TDebugJob> CreateDeviceJobLogic(
            Func<string, ITraceDeviceLogic> traceJobCreator,
            string jobName,
            uint jobRid,
            ClientDataReader clientDataReader
        )
        {
            BaseDeviceJobLogic<TTraceRecord, TDebugJob>? deviceBaseLogic = traceJobCreator(jobName) as BaseDeviceJobLogic<TTraceRecord, TDebugJob>;

            deviceBaseLogic?.AttachToJob(jobName, jobRid, clientDataReader);

            return deviceBaseLogic!;
        }

        #endregion


        #region ITraceDeviceOnlineLogicDetachable Members

        /// <summary>
        /// Runs the ensure chain with recreate set to true. In that mode EnsureDebugTraceJobCreated
        /// subscribes the result handler itself, before Recreate is called.
        /// </summary>
        void ITraceDeviceOnlineLogicDetachable.Attach()
        {
            CheckDisposed();
            EnsureDebugTraceJobAttached(true);
        }

        /// <summary>
        /// The current RID is saved into DebugTraceJobRid before the local job object is disposed,
        /// so a later Attach can recreate the same device job. Remove is not called here.
        /// </summary>
        void ITraceDeviceOnlineLogicDetachable.Detach()
        {
            CheckDisposed();
            if (DebugTraceJob != null)
            {
                BeforeOnlineLogicDetached();
                DebugTraceJobRid = JobRid;
                EnsureDebugTraceJobDisposed();
            }
        }

        #endregion


        #region Public methods

        /// <summary>
        ///     <para>
        ///         Attach this logic object to a trace job which exists on the configured device. 
        ///         That means that the debug job has to be recreated and attached.
        ///     </para>
        /// </summary>
        /// <param name="jobName">Der Name des Trace Jobs.</param>
        /// <param name="jobRid">The job rid.</param>
        /// <param name="clientDataReader">Der DataReader für die ClientData des Trace Jobs.</param>
        protected void AttachToJob(string jobName, uint jobRid, ClientDataReader clientDataReader)
        {
            // Fails on a disposed instance before any state changes.
            CheckDisposed();

            // When client data arrives with the call, it is read now and marked as not pending.
            // When it is null or empty, it stays pending, and EnsureDebugTraceJobClientData reads
            // it from the recreated job.
            if ((clientDataReader != null) && (clientDataReader.ClientDataLength > 0))
            {
                ReadClientData(clientDataReader);
                OnDeviceDataChanged(EventArgs.Empty);
                TraceJobClientDataPending = false;
            }
            else
            {
                TraceJobClientDataPending = true;
            }

            // EnsureDebugTraceJobCreated recreates a job only while this RID is nonzero.
            DebugTraceJobRid = jobRid;

            // These checks run after the client data has been read, so the configuration and
            // record names compared with jobName are the ones loaded from that data when it was
            // present. The record must also not be an empty trace.
            ExceptionHelper.ThrowIfNotEqual(Configuration.ConfigurationName, jobName, nameof(Configuration.ConfigurationName));
            ExceptionHelper.ThrowIfNotEqual(TraceOnlineRecord.RecordName, jobName, nameof(TraceOnlineRecord.RecordName));
            ExceptionHelper.ThrowIfNotEqual(((ITraceConfigurationReadOnly)TraceOnlineRecord).IsEmptyTrace, false, nameof(TraceOnlineRecord.IsEmptyTrace));
        }

        #endregion

        #region Protected virtual methods

        protected virtual void OnDebugTraceJobAttached()
        {
        }

        protected virtual void BeforeOnlineLogicDetached()
        {
        }

        /// <summary>
        /// Returning false makes InstallJob report a general install error and dispose the new job.
        /// </summary>
        protected virtual bool OnAddConfiguration(TDebugJob traceJob, IVatSyntaxCheck syntaxCheck)
        {
            return true;
        }

        protected virtual void OnAfterInstall(TDebugJob debugJob)
        {
        }

        protected virtual void OnInstallFinished()
        {
        }

        /// <summary>
        /// The base only marks the signals as bound. Overrides hand each address to
        /// getDebugTraceValue, which appends to a new job during install (AddSignals) or binds to
        /// an existing one (EnsureDebugTraceJobBound).
        /// </summary>
        protected virtual void BuildDebugTraceSignals(DebugDeviceProvider debugDevice, Func<IDebugDataAddress, IDebugTraceValue> getDebugTraceValue)
        {
            TraceJobSignalsBound = true;
        }

        protected virtual void OnDebugTraceJobCreated()
        {
        }

        protected virtual bool OnJobResultAsyncErrorHandler(JobResultArgs jobResultArgs)
        {
            return true;
        }

        /// <summary>
        /// Calls RemoveTraceJob and returns false, so AfterHandlingJobResultAsync is skipped for
        /// Removed results.
        /// </summary>
        protected bool OnJobResultAsyncRemovedHandler(JobResultArgs jobResultArgs)
        {
            RemoveTraceJob();
            return false;
        }

        /// <summary>
        /// Feeds the job to the state machine on every Read. The synchronization timestamp is
        /// copied only when the result reports more than zero changes.
        /// </summary>
        protected virtual bool OnJobResultAsyncReadHandler(JobResultArgs jobResultArgs)
        {
            TraceJobStateMachine.HandleJobState(DebugTraceJob!, null);

            if (jobResultArgs.Changes > 0)
            {
                DistributedTraceSynchronizationInfo.SynchronizationTimestamp = DebugTraceJob!.TraceState.SynchronizationTimestamp;
            }
            return true;
        }

        protected virtual bool OnJobResultAsyncInstalledHandler(JobResultArgs jobResultArgs)
        {
            return true;
        }

        protected virtual bool OnJobResultAsyncStartedHandler(JobResultArgs jobResultArgs)
        {
            return true;
        }

        protected virtual bool OnJobResultAsyncStoppedHandler(JobResultArgs jobResultArgs)
        {
            return true;
        }

        protected virtual void BeforeHandlingJobResultAsync(JobResultArgs jobResultArgs)
        {
        }

        protected virtual void AfterHandlingJobResultAsync(JobResultArgs jobResultArgs)
        {
        }

        protected virtual void BeforeDebugTraceJobActivated()
        {
        }

        /// <summary>
        /// Starts reading right after Start. The matching StopReading happens in
        /// BeforeDebugTraceJobDeactivated, before Stop.
        /// </summary>
        protected virtual void AfterDebugTraceJobActivated()
        {
            DebugTraceJobCall(() =>
            {
                DebugTraceJob!.StartReading(true, out _);
            });
        }

        /// <summary>
        /// Stops reading before DeactivateJob calls Stop, which mirrors the StartReading done after
        /// activation.
        /// </summary>
        protected virtual void BeforeDebugTraceJobDeactivated()
        {
            DebugTraceJobCall(() =>
            {
                DebugTraceJob!.StopReading();
            });
        }

        protected virtual void AfterSignalAddressesBound()
        { }

        protected virtual void AfterDebugTraceJobDeactivated()
        {
        }

        #endregion


        #region BaseLogic overrides
        /// <summary>
        /// The VAT syntax check exists only while InstallJob runs. Its finally block nulls the
        /// field, so at any other time this returns null.
        /// </summary>
        protected override object? GetService(Type serviceType)
        {
            CheckDisposed();

            if (serviceType == typeof(IVatSyntaxCheck))
            {
                return m_VatSyntaxCheck;
            }

            if (serviceType == typeof(Editor.DistributedTrace.Interfaces.Strategy.IDistributedTraceSynchronizationInfo))
            {
                return m_DistributedTraceSynchronizationInfo;
            }

            return base.GetService(serviceType);
        }

        /// <summary>
        /// Order matters here. The job is unbound, detached and disposed, the ident depository is
        /// deleted, and then the state machine and DB status handlers are unsubscribed.
        /// base.OnDispose runs even if any of these steps throws.
        /// </summary>
        protected override void OnDispose()
        {
            try
            {
                EnsureDebugTraceJobDisposed();
                DeleteIdentDepository();

                TraceJobStateMachine.StateChanged -= OnJobStateChanged;
                TraceJobStateMachine.ActivationTimeChanged -= OnActivationTimeChanged;

                foreach (IOfflineOnlineStatus offlineOnlineStatus in m_OfflineOnlineStatusChangedRegistrations)
                {
                    offlineOnlineStatus.StatusChanged -= OnDbOfflineOnlineStatusChanged;
                }
                m_OfflineOnlineStatusChangedRegistrations.Clear();
            }
            finally
            {
                base.OnDispose();
            }
        }
        #endregion


        #region Protected methods

        /// <summary>
        ///     <para>
        ///         Stellt sicher, dass der Debug Trace Job attached ist.
        ///         Ruft EnsureDebugTraceJobBound auf, um den Job zu rebinden, falls noch nicht erfolgt.
        ///         Ruft EnsureDebugTraceJobClientData auf, um ClientData zu setzen, falls noch nicht erfolgt.
        ///         Attacht den Job, falls noch nicht attached.
        ///     </para>
        /// </summary>
        protected bool EnsureDebugTraceJobAttached(bool recreate)
        {
            // Each ensure step first runs the step below it (Bound, ClientData, Created) and
            // returns false when that step fails.
            if (EnsureDebugTraceJobBound(recreate))
            {
                // On the install path, where recreate is false, the result handler is subscribed
                // here. With recreate set to true, EnsureDebugTraceJobCreated has already
                // subscribed it. The flag prevents a second subscription.
                if (!TraceJobAttached && !recreate)
                {
                    TraceJobAttached = true;
                    DebugTraceJob!.JobResultAsync += JobResultAsyncHandler;
                }

                // The hook runs after every successful bind, including when the job was already
                // attached.
                OnDebugTraceJobAttached();
                return TraceJobAttached;
            }
            return false;
        }

        /// <summary>
        ///     <para>
        ///         Stellt sicher, dass der Debug Trace Job all seine Signale gebunden hat.
        ///         Ruft EnsureDebugTraceJobClientData auf, um ClientData zu setzen, falls noch nicht erfolgt.
        ///         Bindet die Signale, falls noch nicht gebunden.
        ///     </para>
        /// </summary>
        protected bool EnsureDebugTraceJobBound(bool recreate)
        {
            // Binding is skipped when TraceJobSignalsBound is already true, for example after
            // AddSignals built the signals during install.
            if (EnsureDebugTraceJobClientData(recreate))
            {
                if (!TraceJobSignalsBound)
                {
                    // Bind attaches addresses to trace values that already exist on the job. A
                    // failed Bind yields null for that address.
                    BuildDebugTraceSignals(DebugDeviceProvider, address => BindDebugAddress(DebugTraceJob!, address));
                    AfterSignalAddressesBound();
                }

                return TraceJobSignalsBound;
            }

            return false;
        }

        /// <summary>
        ///     <para>
        ///         Stellt sicher, dass der Debug Trace Job seine ClientData bindet, falls noch nicht geschehen.
        ///         Erstellt den Job und bindet die ClientData falls die ClientData noch nicht da sind.
        ///     </para>
        /// </summary>
        protected bool EnsureDebugTraceJobClientData(bool recreate)
        {
            // Returns true only once the client data has been read, either in AttachToJob or here.
            if (EnsureDebugTraceJobCreated(recreate))
            {
                byte[]? clientData = DebugTraceJob!.ClientData;
                // Reads only while the data is still pending and the job carries non-empty client
                // data. Otherwise the data stays pending and the chain stops with false.
                if (TraceJobClientDataPending && clientData != null && clientData.Length > 0)
                {
                    var clientDataReader = new ClientDataReader(DebugTraceJob!.ClientData!);
                    ReadClientData(clientDataReader);
                    OnDeviceDataChanged(EventArgs.Empty);
                    TraceJobClientDataPending = false;
                }
                return !TraceJobClientDataPending;
            }

            return false;
        }

        /// <summary>
        ///     <para>
        ///         Stellt sicher, dass die Hardware Adressen nicht an den Debug Job gebunden sind.
        ///     </para>
        /// </summary>
        protected bool EnsureDebugTraceJobUnbound()
        {
            // Clearing the flag makes the next EnsureDebugTraceJobBound rebuild the signals.
            TraceJobSignalsBound = false;
            return true;
        }

        /// <summary>
        ///     <para>
        ///         Stellt sicher, dass der Debug Trace Job noch nicht attached ist.
        ///         Att-/Detached den Job, falls noch nicht attached.
        ///     </para>
        /// </summary>
        protected bool EnsureDebugTraceJobDetached()
        {
            // Unsubscribes only when the flag says the handler was added, so calling this
            // repeatedly is harmless.
            if (TraceJobAttached)
            {
                DebugTraceJob!.JobResultAsync -= JobResultAsyncHandler;
                TraceJobAttached = false;
            }

            if (!Disposed)
            {
                // The state machine reset is skipped during disposal, when Disposed is already
                // true.
                TraceJobStateMachine.ResetState();
            }

            return !TraceJobAttached;
        }

        /// <summary>
        /// Binds the signal to an offline/online address.
        /// </summary>
        /// <param name="traceJob">The trace job.</param>
        /// <param name="address">The address.</param>
        /// <returns>Returns null, if the signal could not be found.</returns>
        protected IDebugTraceValue? BindDebugAddress(TDebugJob traceJob, IDebugDataAddress address)
        {
            // Maps any result other than Success to null, so callers can tell which addresses
            // could not be bound.
            return traceJob.Bind(address, out IDebugTraceValue? traceValue) == AppendJobResult.Success ? traceValue : null;
        }

        /// <summary>
        ///     Behandelt die Meldungen des Trace Jobs.
        /// </summary>
        /// <param name="sender">The sender.</param>
        /// <param name="jobResultArgs">The <see cref="JobResultArgs"/> instance containing the event data.</param>
        protected void JobResultAsyncHandler(object? sender, JobResultArgs jobResultArgs)
        {
            // Check if the sender is a relevant job
            if ((sender as TDebugJob) is not { } debugJob || debugJob != DebugTraceJob)
            {
                // Events from any other job object are ignored, for example a replaced job that
                // still raises results.
                return;
            }

            BeforeHandlingJobResultAsync(jobResultArgs);

            // The message is cleared and IsIrt refreshed before dispatch, for every relevant
            // result, including those whose handler later returns false.
            TraceOnlineRecord.JobStateMessage = null;
            DistributedTraceSynchronizationInfo.IsIrt = IsIrt(DebugTraceJob!);

            // A handler that returns false skips AfterHandlingJobResultAsync. Results not listed
            // in the switch go straight to it.
            switch (jobResultArgs.Result)
            {
                case JobResult.Error:
                    if (!OnJobResultAsyncErrorHandler(jobResultArgs))
                    {
                        return;
                    }
                    break;
                case JobResult.Removed:
                    if (!OnJobResultAsyncRemovedHandler(jobResultArgs))
                    {
                        return;
                    }
                    break;
                case JobResult.Read:
                    if (!OnJobResultAsyncReadHandler(jobResultArgs))
                    {
                        return;
                    }
                    break;
                case JobResult.Installed:
                    if (!OnJobResultAsyncInstalledHandler(jobResultArgs))
                    {
                        return;
                    }
                    break;
                case JobResult.Started:
                    if (!OnJobResultAsyncStartedHandler(jobResultArgs))
                    {
                        return;
                    }
                    break;
                case JobResult.Stopped:
                    if (!OnJobResultAsyncStoppedHandler(jobResultArgs))
                    {
                        return;
                    }
                    break;
            }

            AfterHandlingJobResultAsync(jobResultArgs);
        }

        /// <summary>
        ///     <para>
        ///         Installiert den Trace Job.
        ///     </para>
        /// </summary>
        protected bool InstallJob()
        {
            CheckDisposed();

            // A failed precondition returns false before any DLC is loaded.
            if (!CheckInstallPreconditions())
            {
                return false;
            }

            IDlcManager dlcManager = WorkingContext.DlcManager;
            ITmpIdentManagerFactory? identManagerFactory = null;
            try
            {
                // The factory and the syntax check loaded here are unloaded in the finally block
                // whatever the outcome.
                identManagerFactory = BusinessLogicHelper.LoadDlc<ITmpIdentManagerFactory>(dlcManager, CommonIds.TmpIdentManagerFactory, true);
                IIdentManagerExternal identManager = identManagerFactory.CreateInstance(TraceOnlineRecord.DeviceCoreObject);
                if (identManager == null)
                {
                    // A null ident manager is turned into an exception. The finally block still
                    // unloads the factory.
                    throw new CreateInstanceException(CommonIds.TmpIdentManagerFactory);
                }

                // Every step that needs idents runs inside this registration scope, which ends
                // when the using block is left.
                using (identManager.Register(IdentManagerRegisterMode.Single))
                {
                    m_VatSyntaxCheck = CreateSyntaxCheck(identManager);
                    // The resolver uses the syntax check's ident manager. Later it reloads the
                    // idents of the signals and the sample event.
                    IdentResolver = new IdentManagerExternalResolver(m_VatSyntaxCheck.IdentManager);

                    // The configuration is reread from the record before validation, so the checks
                    // below see the current state.
                    HandleNewConfiguration();

                    if (!CheckConfigurationError(Configuration, out MultiLanguageString[] errorMessages))
                    {
                        OnErrorNotify(CommonIds.FeedbackService_InstallErrorConfigurationInvalid, new MultiLanguageString("TraceInstallFailedHeader", typeof(Resources)), errorMessages);
                        return false;
                    }

                    // This first pass only requires the offline DBs and their status services to
                    // exist. DBs whose compare state is still undetermined are registered for
                    // status changes.
                    if (!CheckDataBlocks(CheckOnlineDbAvailability))
                    {
                        OnErrorNotify(CommonIds.FeedbackService_InstallErrorOfflineInconsistent, new MultiLanguageString("TraceInstallFailedHeader", typeof(Resources)), new MultiLanguageString("TraceInstallFailed_OfflineInconsistent", typeof(Resources)));
                        return false;
                    }

                    // While any compare state is undetermined, the install is deferred. The new
                    // configuration is detached, the state machine is marked InstallPending, and
                    // true is returned. OnDbOfflineOnlineStatusChanged calls InstallJob again once
                    // the last status resolves.
                    if (m_OfflineOnlineStatusChangedRegistrations.Count > 0)
                    {
                        Configuration.DetachNewConfiguration(false);
                        TraceJobStateMachine.InstallPending();
                        return true;
                    }

                    // Runs only when every compare state is determined, and requires each signal's
                    // offline DB to have an identical online structure.
                    if (!CheckDataBlocks(CheckOfflineOnlineIdenticalStructure))
                    {
                        OnErrorNotify(CommonIds.FeedbackService_InstallErrorOnlineOfflineInconsistent, new MultiLanguageString("TraceInstallFailedHeader", typeof(Resources)), new MultiLanguageString("TraceInstallFailed_OnlineOfflineInconsistent", typeof(Resources)));
                        return false;
                    }

                    // The cast throws unless the derived CreateDebugJob returns a TDebugJob.
                    TDebugJob debugJob = (TDebugJob)CreateDebugJob();

                    if (!AddConfiguration(debugJob, m_VatSyntaxCheck))
                    {
                        OnErrorNotify(CommonIds.FeedbackService_InstallErrorGeneral, new MultiLanguageString("TraceInstallFailedHeader", typeof(Resources)), new MultiLanguageString("TraceInstallFailed_General", typeof(Resources)));
                        // The job is disposed here because it has not yet been assigned to
                        // DebugTraceJob.
                        debugJob.Dispose();
                        return false;
                    }

                    // The private overload assigns DebugTraceJob, runs the attach chain and
                    // installs the job. It returns false when the state machine ends up in Error.
                    if (!InstallJob(debugJob))
                    {
                        return false;
                    }

                    // Export Idents

                    string identsXml;
                    // The idents of the ident manager are serialized to an XML string and stored
                    // through CreateIdentDepository.
                    using (StringWriter stringWriter = new StringWriter())
                    {
                        using (XmlTextWriter xmlWriter = new XmlTextWriter(stringWriter))
                        {
                            m_VatSyntaxCheck.IdentManager.XmlExportImport.GetXmlForIdents((XmlWriter)xmlWriter, null);
                            identsXml = stringWriter.ToString();
                        }
                    }

                    CreateIdentDepository(identsXml);

                    // After the install, every signal and the sample event reload their idents
                    // through IdentResolver.
                    foreach (DeviceConfigurationSignal deviceConfigurationSignal in Configuration.Signals)
                    {
                        ((IIdentAccess)deviceConfigurationSignal).ReloadIdent(IdentResolver);
                    }
                    Configuration.DeviceConfigurationSampleEvent.ReloadIdent(IdentResolver);

                    OnInstallFinished();
                }
            }
            finally
            {
                // Unloading and nulling the syntax check here makes GetService return null again
                // once the install has finished.
                if (m_VatSyntaxCheck != null)
                {
                    dlcManager.Unload(m_VatSyntaxCheck);
                    m_VatSyntaxCheck.Dispose();
                    m_VatSyntaxCheck = null;
                }

                if (identManagerFactory != null)
                {
                    dlcManager.Unload(identManagerFactory);
                }
            }

            return true;
        }

        /// <summary>
        ///     <para>
        ///         Aktiviert den Trace Job.
        ///     </para>
        /// </summary>
        protected bool ActivateJob()
        {
            CheckDisposed();

            // With no job object there is nothing to start.
            if (DebugTraceJob == null)
            {
                return false;
            }

            // When the job state does not allow a start, a message shows the current trace state
            // as text.
            if (!S71500.TraceJobStateMachine.CanStart(DebugTraceJob.JobState))
            {
                ShowMessageBox(CommonIds.FeedbackService_ActivationErrorWrongState, new MultiLanguageString("TraceActivationFailedHeader", typeof(Resources)), TraceJobStateMachine.TraceState.ToMultiLanguageString());
                return false;
            }

            // The job's modification timestamp becomes a DateTime. Each online DB's structure must
            // not have been modified after it.
            DateTime jobTimestamp = TraceTime.ConvertTraceTime(DebugTraceJob!.ModificationTimeStamp);

            if (!CheckDataBlocks((offlineTarget, onlineTarget, offlineBlockService, onlineBlockService, ga) => CheckOnlineTimestamp(onlineTarget, onlineBlockService, ga, jobTimestamp)))
            {
                ShowMessageBox(CommonIds.FeedbackService_ActivationErrorOnlineInconsistent, new MultiLanguageString("TraceActivationFailedHeader", typeof(Resources)));
                return false;
            }

            // The state machine is attached before Start so it follows the job from activation on.
            AttachTraceJobStateMachine();

            BeforeDebugTraceJobActivated();
            DebugTraceJobCall(() =>
            {
                DebugTraceJob!.Start();
            });
            AfterDebugTraceJobActivated();

            return true;
        }

        /// <summary>
        ///     <para>
        ///         Entfernt den Trace Job.
        ///     </para>
        /// </summary>
        protected bool RemoveJob()
        {
            CheckDisposed();

            if (DebugTraceJob == null)
            {
                return false;
            }

            JobState jobState = DebugTraceJob.JobState;

            // Removal stops early when the job state does not allow an uninstall.
            if (!S71500.TraceJobStateMachine.CanUnInstall(jobState))
            {
                return false;
            }

            // A non-null result from LegitimateConnection at Partner level stops the removal.
            if (DebugDeviceProvider.DebugDevice.LegitimateConnection(NeededProtectionLevel.Partner) != null)
            {
                return false;
            }

            OnBeforeRemoveDebugJob();

            // When no uninstall is needed, true is returned after OnBeforeRemoveDebugJob has run,
            // without calling Remove.
            if (!S71500.TraceJobStateMachine.NeedUnInstall(jobState))
            {
                return true;
            }

            DebugTraceJobCall(() =>
            {
                DebugTraceJob!.Remove();
            });

            // Success means the job state has the Removed or the Invalid flag set after Remove,
            // tested bitwise on the flags enum.
            return (DebugTraceJob!.JobState & JobState.Removed) > 0 || (DebugTraceJob!.JobState & JobState.Invalid) > 0;
        }

        protected virtual void OnBeforeRemoveDebugJob()
        {
        }

        /// <summary>
        ///     <para>
        ///         Deaktiviert den Trace Job.
        ///     </para>
        /// </summary>
        /// <returns><c>true</c> if TDebugJob was deactivated; false otherwise.</returns>
        protected bool DeactivateJob()
        {
            CheckDisposed();

            if (DebugTraceJob == null)
            {
                return false;
            }

            // A job whose state does not allow a stop is left alone and false is returned.
            if (!S71500.TraceJobStateMachine.CanStop(DebugTraceJob.JobState))
            {
                return false;
            }

            BeforeDebugTraceJobDeactivated();
            DebugTraceJobCall(() =>
            {
                DebugTraceJob!.Stop();
            });
            AfterDebugTraceJobDeactivated();

            return true;
        }

        /// <summary>
        /// Runs once per CheckDataBlocks, after the per-signal checks and with the same check
        /// function. Returning false fails the whole check.
        /// </summary>
        protected virtual bool OnCheckDataBlocks(ICoreObject offlineTarget, ICoreObject onlineTarget, IBlockService offlineBlockService, IBlockService onlineBlockService, Func<ICoreObject, ICoreObject, IBlockService, IBlockService, IGlobalAccess, bool> checkFunction)
        {
            return true;
        }

        /// <summary>
        ///     <para>
        ///       Übernimmt den Job status in das Logik object.
        ///     </para>
        /// </summary>
        protected void UpdateJobState()
        {
            // IsInErrorState overrides the state machine's state. The record is updated and
            // notified only when the state actually changes, so repeated events do not fire
            // redundant OnObjectChanged calls.
            TraceJobState state = IsInErrorState ? TraceJobState.Error : TraceJobStateMachine.TraceState;
            if (TraceOnlineRecord.JobState != state)
            {
                TraceOnlineRecord.JobState = state;
                OnObjectChanged();
                AfterUpdateJobState();
            }
        }

        /// <summary>
        ///     <para>
        ///       Behavior after the job state of the trace record has been updated.
        ///     </para>
        /// </summary>
        protected virtual void AfterUpdateJobState()
        {
        }

        /// <summary>
        ///     <para>
        ///         Führt eine Aktion auf dem Trace Job aus und setzt währenddessen InDebugTraceJobCall.
        ///     </para>
        /// </summary>
        protected void DebugTraceJobCall(Action callInScope)
        {
            // The flag stays true only for the duration of the call and is cleared in finally,
            // even when the call throws.
            InDebugTraceJobCall = true;
            try
            {
                callInScope();
            }
            finally
            {
                InDebugTraceJobCall = false;
            }
        }

        protected IWorkingContext? GetOfflineWorkingContext()
        {
            IWorkingContext? workingContext = null;
            // Yields null when there is no record or it has no device core object.
            var deviceCoreObject = TraceOnlineRecord?.DeviceCoreObject;
            if (deviceCoreObject != null)
            {
                workingContext = CoreObjectHelper.GetWorkingContext(deviceCoreObject);
            }

            return workingContext;
        }

        protected bool IsIrt(IDebugCommonTraceJob debugTraceJob)
        {
            // Checks the requested timestamp mode, not what the device delivers. A null job counts
            // as not IRT.
            return debugTraceJob != null && debugTraceJob.RequestedTimestamps == TraceTimestamps.IRT;
        }

        /// <summary>
        /// Copies the group identifier, port and network interface from a distributed job into the
        /// record. It does nothing for other job types or when either side is missing. A successful
        /// recreate calls it.
        /// </summary>
        protected void ReadBroadcastConfiguration()
        {
            if (DebugTraceJob is not IDebugDistributedTraceJob debugDistributedTraceJob)
            {
                return;
            }

            IDistributedTraceInformation? distributedTraceInformation = TraceOnlineRecord.DistributedTraceInformation;
            BroadcastConfiguration? broadcastConfiguration = debugDistributedTraceJob.BroadcastConfiguration;

            if (distributedTraceInformation == null || broadcastConfiguration == null)
            {
                return;
            }

            distributedTraceInformation.DistributedTraceId = broadcastConfiguration.TraceGroupIdentifier;
            distributedTraceInformation.DistributedTracePort = broadcastConfiguration.PortNumber;
            distributedTraceInformation.NetworkInterfaceAddress = broadcastConfiguration.NetworkInterface;
        }

        /// <summary>
        /// This is the reverse of ReadBroadcastConfiguration. It is skipped when the record has no
        /// distributed information or its id is Guid.Empty.
        /// </summary>
        protected void WriteBroadcastConfiguration(IDebugCommonTraceJob debugTraceJob)
        {
            if (debugTraceJob is not IDebugDistributedTraceJob debugDistributedTraceJob)
            {
                return;
            }

            IDistributedTraceInformation? distributedTraceInformation = TraceOnlineRecord.DistributedTraceInformation;
            if (distributedTraceInformation == null || distributedTraceInformation.DistributedTraceId == Guid.Empty)
            {
                return;
            }

            debugDistributedTraceJob.BroadcastConfiguration = new BroadcastConfiguration(
                distributedTraceInformation.DistributedTraceId,
                distributedTraceInformation.NetworkInterfaceAddress,
                distributedTraceInformation.DistributedTracePort
            );
        }

        #endregion

        #region Private methods

        private void SetRequestedTimestamp(TDebugJob debugTraceJob)
        {
            // IRT is requested only when CanUseIrt passes all of its checks. Otherwise DC is
            // requested.
            debugTraceJob.RequestedTimestamps = CanUseIrt ? TraceTimestamps.IRT : TraceTimestamps.DC;
        }

        private ICoreObject? GetMcServo(ICoreObject obCoreObject)
        {
            ICoreObject? mcServo;

            if (OBSubtypes.EqualsServo(CoreExtensions2.GetCoreSubtype(obCoreObject)))
            {
                mcServo = obCoreObject;
            }
            else
            {
                // Walks up to the enclosing program blocks folder and then searches its tree for a
                // servo OB.
                ICoreObject programBlocksFolder = TraceFolderHelper.GetTypeFolderUpwards(obCoreObject, "ProgramBlocksFolder");
                TryGetMcServoFromFolder(programBlocksFolder, out mcServo);
            }

            return mcServo;
        }

        /// <summary>
        /// Entries are checked in order, depth first. The first servo OB wins, and subfolders whose
        /// subtype starts with ProgramBlocksFolder are searched recursively. The entry collection
        /// is disposed after the loop, including when it breaks early.
        /// </summary>
        private bool TryGetMcServoFromFolder(ICoreObject folder, out ICoreObject? obServo)
        {
            bool found = false;
            obServo = null;

            ICoreObjectCollection entries = folder.GetLinkedObjects(FolderData.AggregatedElements);

            foreach (ICoreObject entry in entries)
            {
                if (OBSubtypes.EqualsServo(CoreExtensions2.GetCoreSubtype(entry)))
                {
                    obServo = entry;
                    found = true;
                    break;
                }

                if (CoreExtensions2.GetCoreSubtype(entry).StartsWith("ProgramBlocksFolder") &&
                    TryGetMcServoFromFolder(entry, out obServo))
                {
                    found = true;
                    break;
                }
            }

            entries.Dispose();
            return found;
        }

        private bool IsMotionOb(ICoreObject obCoreObject)
        {
            string csType = CoreExtensions2.GetCoreSubtype(obCoreObject);
            // These five OB subtypes count as motion OBs.
            return OBSubtypes.EqualsServo(csType) || OBSubtypes.EqualsIpo(csType) ||
                OBSubtypes.EqualsPreServo(csType) || OBSubtypes.EqualsPostServo(csType) ||
                OBSubtypes.EqualsPreInterpolator(csType);
        }

        /// <summary>
        /// The job is unbound and its result handler removed before it is disposed, so no handler
        /// stays on a disposed job.
        /// </summary>
        private bool EnsureDebugTraceJobDisposed()
        {
            EnsureDebugTraceJobUnbound();
            EnsureDebugTraceJobDetached();
            if (DebugTraceJob != null)
            {
                DebugTraceJob.Dispose();
                DebugTraceJob = null;
            }
            return DebugTraceJob == null;
        }

        /// <summary>
        ///     <para>
        ///         Stellt sicher, dass der Debug Trace Job erstellt ist.
        ///         Erzeugt den Job und ruft Recreate auf falls noch nicht erfolgt.
        ///     </para>
        /// </summary>
        private bool EnsureDebugTraceJobCreated(bool recreate)
        {
            // Only recreates when no job exists, a nonzero RID is stored and no recreate is
            // already running. An existing job returns true at once.
            if (DebugTraceJob == null && DebugTraceJobRid != 0 && !DebugTraceJobRecreating)
            {
                DebugTraceJobRecreating = true;

                try
                {
                    // A non-null result from LegitimateConnection at Full level aborts with false.
                    // The finally block still clears the recreating flag.
                    if (DebugDeviceProvider.DebugDevice.LegitimateConnection(NeededProtectionLevel.Full) != null)
                    {
                        return false;
                    }

                    if (CreateDebugJob() is TDebugJob debugJob)
                    {
                        // With recreate set, the job is assigned and subscribed before Recreate.
                        // Results raised during Recreate then pass the sender check in
                        // JobResultAsyncHandler.
                        if (recreate)
                        {
                            DebugTraceJob = debugJob;
                            DebugTraceJob.JobResultAsync += JobResultAsyncHandler;
                            TraceJobAttached = true;
                        }

                        // On success the state machine is attached, the broadcast data is read,
                        // the hook runs and the stored RID is cleared. On failure any early
                        // subscription is undone and the job is disposed.
                        if (debugJob.Recreate(DebugTraceJobRid))
                        {
                            DebugTraceJob = debugJob;
                            AttachTraceJobStateMachine();
                            ReadBroadcastConfiguration();

                            OnDebugTraceJobCreated();
                            DebugTraceJobRid = 0;
                        }
                        else
                        {
                            if (recreate)
                            {
                                debugJob.JobResultAsync -= JobResultAsyncHandler;
                                TraceJobAttached = false;
                                DebugTraceJob = null;
                            }
                            debugJob.Dispose();
                        }
                    }
                }
                finally
                {
                    DebugTraceJobRecreating = false;
                }
            }
            return DebugTraceJob != null;
        }

        private bool CheckOnlineTimestamp(ICoreObject onlineTarget, IBlockService onlineBlockService, IGlobalAccess globalAccess, System.DateTime jobTimestamp)
        {
            // Looks up the online DB by the signal's DB number and checks only the first match. No
            // match fails the check.
            ICoreObject[] dbs = onlineBlockService.FindBlockByAddress(onlineTarget, BlockClass.Data, globalAccess.DBNumber);

            if (dbs.Length == 0)
            {
                // DB not found in PLC
                return false;
            }

            // For example, if the job was modified at 10:00, a DB structure modified at 09:59
            // passes and one modified at 10:01 fails.
            return DeviceLogic.AttributeSetHelper.GetAttributeSet<ITimestampData>(dbs[0]).StructureModified <= jobTimestamp;
        }

        private bool CheckDataBlocks(Func<ICoreObject, ICoreObject, IBlockService, IBlockService, IGlobalAccess, bool> checkFunction)
        {
            ICoreObject offlineTarget = TraceOnlineRecord.DeviceCoreObject;
            // Both loaders are disposed by their using blocks. Without an online target the check
            // fails.
            using (IDlcLoader dlcLoader = new DlcLoader(GetOfflineWorkingContext()))
            {
                IBlockService offlineBlockService = dlcLoader.LoadDlc<IBlockService>("PlcLanguages.BlockLogic.BlockService", true);

                IOnlineService onlineService = dlcLoader.LoadDlc<IOnlineService>("Siemens.Automation.DomainServices.OnlineService", true);
                ICoreObject? onlineTarget = BusinessLogicHelper.FindOnlineTarget(WorkingContext, onlineService, offlineTarget);
                if (onlineTarget == null)
                {
                    return false;
                }

                using (IDlcLoader onlineDlcLoader = new Editor.Common._Helper.Dlc.DlcLoader(CoreObjectHelper.GetWorkingContext(onlineTarget)))
                {
                    IBlockService onlineBlockService = onlineDlcLoader.LoadDlc<IBlockService>("PlcLanguages.BlockLogic.BlockService", true);

                    foreach (DeviceConfigurationSignal deviceConfigurationSignal in Configuration.Signals)
                    {
                        // Only signals whose ident is an IGlobalAccess are checked, and the first
                        // failure ends the check with false.
                        if (deviceConfigurationSignal.Ident is IGlobalAccess globalAccess && !checkFunction(offlineTarget, onlineTarget, offlineBlockService, onlineBlockService, globalAccess))
                        {
                            return false;
                        }
                    }

                    if (!OnCheckDataBlocks(offlineTarget, onlineTarget, offlineBlockService, onlineBlockService, checkFunction))
                    {
                        return false;
                    }
                }
            }
            return true;
        }

        private bool InstallJob(TDebugJob debugJob)
        {
            try
            {
                // The assignment must come first because the attach chain below works on
                // DebugTraceJob.
                DebugTraceJob = debugJob;

                if (!EnsureDebugTraceJobAttached(false))
                {
                    return false;
                }

                // The state machine is told about the install before the job's own Install. Its
                // second argument is true only when there is no end trigger event.
                TraceJobStateMachine.Install(debugJob, EndTriggerEvent == TriggerEvent.None);

                DebugTraceJobCall(() =>
                {
                    DebugTraceJob!.Install();
                });

                OnAfterInstall(debugJob);
            }
            catch (Exception)
            {
                // On any exception the job is unbound, detached and cleared from DebugTraceJob
                // before the exception is rethrown.
                EnsureDebugTraceJobUnbound();
                EnsureDebugTraceJobDetached();
                DebugTraceJob = null;
                throw;
            }

            // A completed install counts as successful unless the state machine reports Error.
            return TraceJobStateMachine.TraceState != TraceJobState.Error;
        }

        /// <summary>
        ///     <para>
        ///         Testet den Device State.
        ///     </para>
        /// </summary>
        private bool CheckInstallPreconditions()
        {
            // Offline devices and unsupported job types show a message and call RemoveTraceJob
            // through OnErrorNotify.
            if (!DebugDeviceProvider.IsDeviceOnline)
            {
                OnErrorNotify(CommonIds.FeedbackService_InstallErrorNotOnline, new MultiLanguageString("TraceInstallFailedHeader", typeof(Resources)), new MultiLanguageString("TraceInstallFailed_NotOnline", typeof(Resources)));
                return false;
            }

            if (!DebugDeviceProvider.IsJobTypeSupported)
            {
                OnErrorNotify(CommonIds.FeedbackService_InstallErrorJobTypeNotSupported, new MultiLanguageString("TraceInstallFailedHeader", typeof(Resources)), new MultiLanguageString("TraceInstallFailed_JobTypeNotSupported", typeof(Resources)));
                return false;
            }

            // A non-null LegitimateConnection result at Partner level calls RemoveTraceJob without
            // a message.
            if (DebugDeviceProvider.DebugDevice.LegitimateConnection(NeededProtectionLevel.Partner) != null)
            {
                RemoveTraceJob();
                return false;
            }

            return true;
        }

        /// <summary>
        /// If setting the ident manager or feedback context throws, the syntax check is unloaded
        /// and disposed, default error handling runs, and the exception is rethrown.
        /// </summary>
        private IVatSyntaxCheck CreateSyntaxCheck(IIdentManagerExternal identManager)
        {
            IVatSyntaxCheck syntaxCheck = BusinessLogicHelper.LoadDlc<IVatSyntaxCheck>(
                WorkingContext.DlcManager, "PlcLanguages.BlockLogic.VatSyntaxCheck", true);

            if (syntaxCheck == null)
            {
                throw new CreateInstanceException("PlcLanguages.BlockLogic.VatSyntaxCheck");
            }

            try
            {
                syntaxCheck.IdentManager = identManager;
                syntaxCheck.FeedbackContext = FeedbackService.CreateFeedbackContext("TechTraceDevice1500");
                return syntaxCheck;
            }
            catch (Exception ex)
            {
                WorkingContext.DlcManager.Unload(syntaxCheck);
                syntaxCheck.Dispose();
                ExceptionHelper.DefaultErrorHandling(ex);
                throw;
            }
        }

        private void HandleNewConfiguration()
        {
            // The record's configuration is reread, processed with a fresh UId provider, and the
            // editor cycle time is written back as nanoseconds.
            ReadConfiguration(TraceOnlineRecord, false);
            Configuration.HandleNewConfiguration(new CommonUIdProvider());
            TraceOnlineRecord.CycleTimeInNs = Configuration.DeviceConfigurationSampleEvent.GetEditorCycleTime();
        }

        private bool CheckConfigurationError(IBaseConfigurationContainer configuration, out MultiLanguageString[] errorMessages)
        {
            // The configuration is valid only when it reports no error descriptions.
            errorMessages = configuration.CollectErrorDescriptions().ToArray();

            return errorMessages.Length == 0;
        }

        private void OnErrorNotify(string messageId, MultiLanguageString title, MultiLanguageString content)
        {
            OnErrorNotify(messageId, title, new MultiLanguageString[] { content });
        }

        /// <summary>
        /// Every error notification also calls RemoveTraceJob after showing the message.
        /// </summary>
        private void OnErrorNotify(string messageId, MultiLanguageString title, MultiLanguageString[] content)
        {
            ShowMessageBox(messageId, title, content);
            RemoveTraceJob();
        }

        private bool CheckOfflineOnlineIdenticalStructure(ICoreObject offlineTarget, ICoreObject onlineTarget, IBlockService offlineBlockService, IBlockService onlineBlockService, IGlobalAccess globalAccess)
        {
            // Only the first offline DB with the signal's number is checked. A missing DB, service
            // provider or status service fails the check.
            ICoreObject[] offlineDBs = offlineBlockService.FindBlockByAddress(offlineTarget, BlockClass.Data, globalAccess.DBNumber);

            if (offlineDBs.Length == 0)
            {
                // offline DB not found
                return false;
            }

            IServiceProvider? dbServiceProvider = offlineDBs[0] as IServiceProvider;
            if (dbServiceProvider == null)
            {
                // interface ist not valid
                return false;
            }

            IOfflineOnlineStatus? offlineOnlineStatus = BusinessLogicHelper.GetService<IOfflineOnlineStatus>(dbServiceProvider);
            if (offlineOnlineStatus == null)
            {
                // no online status
                return false;
            }

            return offlineOnlineStatus.StatusDetails.IsIdenticalStructure;
        }

        /// <summary>
        /// Uses the same lookup as the structure check. An undetermined compare state is registered
        /// once, guarded by Contains, and still returns true, so the outcome is decided later.
        /// </summary>
        private bool CheckOnlineDbAvailability(ICoreObject offlineTarget, ICoreObject onlineTarget, IBlockService offlineBlockService, IBlockService onlineBlockService, IGlobalAccess globalAccess)
        {
            ICoreObject[] offlineDBs = offlineBlockService.FindBlockByAddress(offlineTarget, BlockClass.Data, globalAccess.DBNumber);

            if (offlineDBs.Length == 0)
            {
                // offline DB not found
                return false;
            }

            IServiceProvider? dbServiceProvider = offlineDBs[0] as IServiceProvider;
            if (dbServiceProvider == null)
            {
                // interface ist not valid
                return false;
            }

            IOfflineOnlineStatus? offlineOnlineStatus = BusinessLogicHelper.GetService<IOfflineOnlineStatus>(dbServiceProvider);
            if (offlineOnlineStatus == null)
            {
                // no online status
                return false;
            }

            if (!OnlineStateDetermined(offlineOnlineStatus))
            {
                if (!m_OfflineOnlineStatusChangedRegistrations.Contains(offlineOnlineStatus))
                {
                    m_OfflineOnlineStatusChangedRegistrations.Add(offlineOnlineStatus);
                    offlineOnlineStatus.StatusChanged += OnDbOfflineOnlineStatusChanged;
                }
            }

            return true;
        }

        private bool OnlineStateDetermined(IOfflineOnlineStatus? offlineOnlineStatus)
        {
            // The state counts as determined unless it is NotTested or CurrentlyTested.
            return !(offlineOnlineStatus!.CompareState == OnlineCompareState.NotTested ||
                     offlineOnlineStatus.CompareState == OnlineCompareState.CurrentlyTested);
        }

        private void OnJobStateChanged(object? sender, EventArgs eventArgs)
        {
            UpdateJobState();
        }

        private void OnActivationTimeChanged(object? sender, EventArgs e)
        {
            // The activation time is converted to a DateTime and written to the record, followed
            // by a change notification.
            TraceOnlineRecord.ActivationTime = TraceTime.ConvertTraceTime(TraceJobStateMachine.ActivationTime);
            OnObjectChanged();
        }

        private void OnDbOfflineOnlineStatusChanged(object? sender, OfflineOnlineStatusEventArgs e)
        {
            IOfflineOnlineStatus? offlineOnlineStatus = sender as IOfflineOnlineStatus;
            // Acts only on a determined state from a status still in the list. Remove also guards
            // against handling the same status twice.
            if (OnlineStateDetermined(offlineOnlineStatus) && m_OfflineOnlineStatusChangedRegistrations.Remove(offlineOnlineStatus!))
            {
                if (offlineOnlineStatus != null)
                {
                    offlineOnlineStatus.StatusChanged -= OnDbOfflineOnlineStatusChanged;
                }

                // When the last pending status resolves, the install is retried. If it fails,
                // RemoveTraceJob is called.
                if (m_OfflineOnlineStatusChangedRegistrations.Count == 0 && !InstallJob())
                {
                    RemoveTraceJob();
                }
            }
        }

        /// <summary>
        /// Adds the trigger, the signals, the general data and then the hook, in that order. The
        /// first false stops it. AddSignals itself always returns true.
        /// </summary>
        private bool AddConfiguration(TDebugJob debugJob, IVatSyntaxCheck syntaxCheck)
        {
            if (!AddTrigger(debugJob))
            {
                return false;
            }

            if (!AddSignals(debugJob, syntaxCheck))
            {
                return false;
            }

            AddGeneralInformation(debugJob, syntaxCheck);

            if (!OnAddConfiguration(debugJob, syntaxCheck))
            {
                return false;
            }

            return true;
        }

        private bool AddTrigger(TDebugJob debugJob)
        {
            IDebugTrigger trigger = debugJob.Trigger;
            // The trigger fires on task enter of the sample event's OB, whose number becomes the
            // OB context. If the ident is not an OB, the trigger fails.
            trigger.Event = TriggerEvent.TaskEnter;

            if (Configuration.DeviceConfigurationSampleEvent.Ident is IOBBlock ob)
            {
                trigger.OBContext = (uint)ob.Number;
                return true;
            }

            return false;
        }

        private bool AddSignals(TDebugJob traceJob, IVatSyntaxCheck syntaxCheck)
        {
            // Unexpanded signals are expanded through the syntax check inside a DeviceUnitProvider
            // scope, before their addresses are appended to the job.
            using (new DeviceUnitProvider(WorkingContext))
            {
                foreach (DeviceConfigurationSignal deviceConfigurationSignal in Configuration.Signals)
                {
                    var signal = (ITraceRecordSignal)deviceConfigurationSignal.Signal;
                    IIdent ident = deviceConfigurationSignal.Ident!;

                    if (!signal.IsExpanded)
                    {
                        SignalExpansionHelper.ExpandRecordSignal(syntaxCheck, signal, ident);
                    }
                }
            }

            BuildDebugTraceSignals(DebugDeviceProvider, address => AppendDebugAddress(traceJob, address));
            return true;
        }

        private IDebugTraceValue? AppendDebugAddress(TDebugJob traceJob, IDebugDataAddress address)
        {
            return traceJob.Append(address, out IDebugTraceValue? traceValue) == AppendJobResult.Success ? traceValue : null;
        }

        private void AddGeneralInformation(TDebugJob debugJob, IVatSyntaxCheck syntaxCheck)
        {
            var reduction = Configuration.DeviceConfigurationSampleEvent.Reduction;
            debugJob.JobName = Configuration.ConfigurationName;
            // The job gets one less than the configured reduction, with a floor of zero. For
            // example, 5 becomes 4, while 1 or 0 become 0.
            debugJob.Reduction = (uint)(reduction > 1 ? reduction - 1 : 0);
            SetRequestedTimestamp(debugJob);
            // Ticks since the Unix start time are multiplied by 100 to give nanoseconds, since one
            // tick is 100 ns. For example, one second after the epoch is 10,000,000 ticks, which
            // becomes 1,000,000,000.
            debugJob.ModificationTimeStamp = (ulong)((DateTime.UtcNow.Ticks - TraceTime.UnixStartTimeUTC.Ticks) * 100);
            debugJob.ClientData = ClientDataProvider.CreateClientData(syntaxCheck.IdentManager.XmlExportImport, null!);
        }
        #endregion
    }
}
