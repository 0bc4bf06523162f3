/*
 * Runs one trace job on a PLC debug device, from turning the trace configuration into a debug
 * trace job through copying recorded samples into the record's sample provider. OnAddConfiguration
 * writes the sample count, start and end triggers and persistence options onto the job.
 * Asynchronous job results update the shared TraceJobStateMachine, and a ReadJobStateMachine
 * tracks the single read job that StartReading and StopReading open and close. HandleTraceBuffer
 * copies the read job's buffers sample by sample into a writer and then may start event reading or
 * restart the job. An optional event job logic is created after install when the device and
 * configuration allow it, and it follows the main job through reset, reading, detaching and
 * removal.
 */
using Siemens.Automation.Basics;
using Siemens.Automation.Basics.Collections.Generic;
using Siemens.Automation.Basics.DataBinding;
using Siemens.Automation.CommonServices;
using Siemens.Automation.DomainServices;
using Siemens.Automation.ObjectFrame;
using Siemens.Automation.ObjectFrame.Extensions;
using Siemens.Welrator.HwConfiguration.Model;
using Siemens.Welrator.Lang.BlockInterface.DOLExternal.Address;
using Siemens.Welrator.Lang.CrossReference.DOLExternal;
using Siemens.Welrator.Lang.Debug.DOLExternal;
using Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident;
using Siemens.Welrator.Lang.Platform.DOLExternal.ConstantValueHandling;
using Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem;
using Siemens.Welrator.PlcLanguages.BlockAddress;
using Siemens.Welrator.PlcLanguages.BlockLogic;
using Siemens.Welrator.PlcLanguages.PLInterface.PLDebug;
using Siemens.Welrator.PlcLanguages.VatService;
using Siemens.TechTrace.Device.Plc.CultureVariant;
using Siemens.TechTrace.Device.Plc.Interfaces.Strategy;
using Siemens.TechTrace.Device.Plc.S71500.ClientData;
using Siemens.TechTrace.Device.Plc.S71500.Configuration;
using Siemens.TechTrace.Device.Plc.S71500.Configuration.Standard;
using Siemens.TechTrace.Device.Plc.S71500.ConfigurationInspector;
using Siemens.TechTrace.Device.Plc.S71500.Connector;
using Siemens.TechTrace.Device.Plc.S71500.Logic.Events;
using Siemens.TechTrace.Editor.Common;
using Siemens.TechTrace.Editor.Common.DataBinding;
using Siemens.TechTrace.Editor.Interfaces.Sampling;
using Siemens.TechTrace.Editor.Interfaces.TraceManagement;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Diagnostics;
using System.Globalization;
using System.Text.RegularExpressions;
using EditorInterfacesStrategy = Siemens.TechTrace.Editor.Interfaces.Strategy;
using Presentation = Siemens.TechTrace.Editor.Interfaces.Presentation;
using TriggerMode = Siemens.TechTrace.Device.Plc.S71500.Configuration.TriggerMode;
using DebugTriggerMode = Siemens.Welrator.PlcLanguages.PLInterface.PLDebug.TriggerMode;

namespace Siemens.TechTrace.Device.Plc.S71500.Logic.Standard
{
    /// <summary>
    /// Adds two things to the base job logic: a reactivate mode, in which a finished trace is
    /// started again, and technology object event handling, which is forwarded to an event job
    /// logic.
    /// </summary>
    internal class DeviceJobLogic : BaseDeviceJobLogic<ITraceRecord, IDebugTraceJob>, EditorInterfacesStrategy.ITraceDeviceJobLogic, EditorInterfacesStrategy.ITraceDeviceJobReactivate, EditorInterfacesStrategy.Events.ITraceDeviceLogicEvents, ITraceDeviceJobLogicEventsInternal
    {
        #region Fields

        /// <summary>
        /// Resource key prefix for this class's own property descriptor; the one below is used for
        /// the descriptor typed against DeviceLogic.
        /// </summary>
        private const string s_PropertyDeviceJobLogicPrefix = "Property_DeviceJobLogic";
        private const string s_PropertyResourcePrefix = "Property_TraceDeviceLogic";

        /// <summary>
        /// Service id compared with FeedbackId.ServiceId to tell block logic errors apart from
        /// errors of other services.
        /// </summary>
        private const string s_FeedbackBlockLogicServiceId = @"FeedbackBlocklogic";

        /// <summary>
        /// Message id for a trace aborted for lack of memory; it is checked both in the async error
        /// handler and in HandleOutOfMemoryMessage.
        /// </summary>
        private const string s_DebugTraceAbortedOutOfMemMessageId = @"BL_DEBUG_TRACE_ABORTED_OUT_OF_MEM";
        /// <summary>
        /// When an initializing read job fails with this id, the device's own message text is shown
        /// instead of the generic one.
        /// </summary>
        private const string s_DebugInsufficientResourcesMessageId = @"BL_DEBUG_INSUFFICIENT_RESOURCES";
        /// <summary>
        /// Along with the insufficient resources and permission rejected ids, this error only
        /// refreshes the job state and does not force the state machine into error.
        /// </summary>
        private const string s_CannotLegitimateMessageId = @"BL_CANNOT_LEGITIMATE";
        private const string s_DebugPermissionRejectedMessageId = @"BL_DEBUG_PERMISSION_REJECTED";

        /// <summary>
        /// Static descriptors handed to the base constructor: one for the PVC content descriptions
        /// and one for IsConnectionLegitimated.
        /// </summary>
        private static readonly IEnumerable<HostedPropertyDescriptor> s_DeviceJobLogicPropertyDescriptors = new PEList<HostedPropertyDescriptor>
        {
            MetaDataHelper.CreateDescriptor(typeof(Resources), typeof(DeviceLogic), s_PropertyResourcePrefix,
                TraceDeviceLogicPropertyAdapterId.PvcContentDescriptions),

            MetaDataHelper.CreateDescriptor(typeof(Resources), typeof(DeviceJobLogic), s_PropertyDeviceJobLogicPrefix,
                TraceDeviceLogicPropertyAdapterId.IsConnectionLegitimated)
        };

        /// <summary>
        /// Rebuilt and sorted in BuildDebugTraceSignals; HandleTraceBuffer writes one value per
        /// entry for each sample, in this order.
        /// </summary>
        private readonly List<TraceSignal> m_DebugTraceSignals;

        /// <summary>
        /// Tracks the read job's life cycle (created, initializing, monitoring, error); its
        /// ErrorChanged event drives IsInErrorState.
        /// </summary>
        private readonly ReadJobStateMachine m_DebugReadJobState;
        private IAddressService m_AddressService;

        /// <summary>
        /// Id returned by the device when reading starts; HandleTraceBuffer ignores buffers
        /// carrying another id, and StopReading resets it to 0.
        /// </summary>
        private ulong m_DebugReadJobId;
        /// <summary>
        /// Index and timestamp of the last sample written, kept across buffers and calls so that
        /// the next sample can be validated against them.
        /// </summary>
        private int m_PreviousSampleIndex;
        private ulong m_PreviousSampleTimestamp;
        /// <summary>
        /// Measurement count of the last buffer; a different count in a new buffer resets the
        /// writer and skips validation of that buffer's first sample. Reset to 0 when the read job
        /// initializes.
        /// </summary>
        private uint m_PreviousMeasurementCount;

        /// <summary>
        /// Callback that removes this job logic from its owner; it is called when installation
        /// fails outside a debug job call, and it is cleared on dispose.
        /// </summary>
        private Action<EditorInterfacesStrategy.ITraceDeviceJobLogic> m_TraceJobDeleter;
        /// <summary>
        /// Set the first time the end trigger timestamp check fails; after that
        /// ValidateEndTriggerTimeStamp is not run again for this instance.
        /// </summary>
        private bool m_TriggerTimeStampErrorDetected;
        /// <summary>
        /// Expected number of samples. It first comes from the configured duration in
        /// OnAddConfiguration and is then replaced by the job's Samples value in
        /// OnDebugTraceJobCreated. It sets the sample limit and the post trigger sample count.
        /// </summary>
        private long m_SamplesExpected;

        /// <summary>
        /// Step of the reactivate sequence in OnJobResultAsyncReadHandler; it goes back to None
        /// each time ReactivateJob is called from there.
        /// </summary>
        private ReactivateState m_ReactivateState;
        /// <summary>
        /// Set only through ITraceDeviceJobReactivate; when true, finished traces are restarted and
        /// the sample writer is created in reactivate mode.
        /// </summary>
        private bool m_ReactivateMode;
        /// <summary>
        /// Set by the DeactivateJob command and cleared after activation, so that a deliberate
        /// deactivation is never followed by an automatic restart.
        /// </summary>
        private bool m_IsStopped;

        /// <summary>
        /// True while a full read started by the reactivate logic is running; it keeps the
        /// reactivate state machine idle until ReactivateJob clears it.
        /// </summary>
        private bool m_ReactivateModeReadAll;
        /// <summary>
        /// Marks that reactivate mode already started a full read after completion; this stops
        /// AfterDebugTraceJobDeactivated from closing the writer and lets
        /// AfterHandlingJobResultAsync start one more read.
        /// </summary>
        private bool m_IsReactiveModeSetBefore;
        /// <summary>
        /// Trace state captured just before an async result is handled, so the code can tell which
        /// transition the result caused.
        /// </summary>
        private TraceJobState m_PreviousTraceState;

        /// <summary>
        /// Kept so that OnDispose can dispose the event controller published in the object table.
        /// </summary>
        private EventController m_EventController;

        /// <summary>
        /// Raised when the event job logic is created or the technology object events option
        /// changes.
        /// </summary>
        private event EventHandler m_EventOptionChanged;

        #endregion Fields

        #region Constructors

        /// <summary>
        /// The trace job deleter receives this instance when the job has to be removed.
        /// </summary>
        internal DeviceJobLogic(IWorkingContext workingContext, ITraceDeviceInformation deviceInformation, IDebugService debugService, Action<EditorInterfacesStrategy.ITraceDeviceJobLogic> traceJobDeleter)
            : base(s_DeviceJobLogicPropertyDescriptors, workingContext, deviceInformation, debugService)
        {
            ExceptionHelper.ThrowIfNull(debugService, "debugDeviceProvider");

            m_TraceJobDeleter = traceJobDeleter;

            m_DebugTraceSignals = new List<TraceSignal>();
            m_DebugReadJobState = new ReadJobStateMachine();
            // Read job errors are forwarded through OnDebugReadJobErrorChanged into the job's
            // error state.
            m_DebugReadJobState.ErrorChanged += OnDebugReadJobErrorChanged;

            // Every state machine change refreshes the online record and raises the object changed
            // notification; OnDispose removes all of these handlers.
            TraceJobStateMachine.TimeStampChanged += TraceJobStateOnTimeStampChanged;
            TraceJobStateMachine.IsActiveChanged += TraceJobStateOnChanged;
            TraceJobStateMachine.IsReadOnlyChanged += TraceJobStateOnChanged;
            TraceJobStateMachine.IsActiveHandlingEnabledChanged += TraceJobStateOnChanged;
            TraceJobStateMachine.IsReadJobHandlingEnabledChanged += TraceJobStateOnChanged;

            // TIA-96676: Mnemonic-Dienst benachrichtigt die TraceServices über Änderung des Mnemonics, so können die Anzeigen in Referenzspalten sofort angeziegt werden.
            m_AddressService = BusinessLogicHelper.LoadDlc<IAddressService>(WorkingContext.DlcManager, "Siemens.Automation.DomainServices.AddressService", true);
            m_AddressService.MnemonicChangedEvent += AddressServiceMnemonicChanged;
        }

        #endregion Constructors

        #region Properties

        /// <summary>
        /// True when the debug device returns a legitimation result for a trace job type; a null
        /// result means the connection is not legitimated.
        /// </summary>
        public bool IsConnectionLegitimated
        {
            get { return DebugDeviceProvider.DebugDevice.LegitimateConnection(JobType.IDebugTraceJob, false) != null; }
        }

        #endregion Properties

        #region Private members

        /// <summary>
        /// Direct cast, so it throws if the debug trace job does not also implement
        /// IDebugMeasurement; it is used to read the persistent trace measurement settings.
        /// </summary>
        private IDebugMeasurement DebugMeasurement => (IDebugMeasurement)DebugTraceJob;

        private IDeviceEventJobLogic EventJobLogic { get; set; }

        /// <summary>
        /// Hides the base Configuration with the container view; the 'as' cast gives null when the
        /// base configuration is of another type.
        /// </summary>
        private IConfigurationContainer Configuration => base.Configuration as IConfigurationContainer;

        #endregion Private members

        #region BaseDeviceJobLogic<ITraceRecord, IDebugTraceJob> overrides

        protected override string ClassName
        {
            get { return "DeviceJobLogic"; }
        }

        protected override TriggerEvent EndTriggerEvent
        {
            get { return DebugTraceJob.EndTrigger.Event; }
        }

        /// <summary>
        /// The immediate trigger flag is passed to the state machine on attach, so it must match
        /// the end trigger that AddEndTrigger wrote.
        /// </summary>
        protected override bool IsImmediatelyTrigger => EndTriggerEvent == TriggerEvent.Immediately;

        protected override IDebugJob CreateDebugJob()
        {
            return DebugDeviceProvider.DebugDevice.CreateJob(JobType.IDebugTraceJob);
        }

        /// <summary>
        /// Removal goes through the owner's deleter instead of disposing the instance directly.
        /// </summary>
        protected override void RemoveTraceJob()
        {
            m_TraceJobDeleter(this);
        }

        protected override void OnAfterInstall(IDebugTraceJob debugJob)
        {
        }

        /// <summary>
        /// Reloads the trigger tag's ident first, so the trigger configuration refers to the
        /// freshly resolved tag before the event job is installed.
        /// </summary>
        protected override void OnInstallFinished()
        {
            ((IIdentAccess)Configuration.DeviceConfigurationTrigger).ReloadIdent(IdentResolver);

            // For now ToEvents should be recorded only for S71500 Cpu
            // => no need to create EventJobLogic for each Device Type
            InstallEventJob();
        }

        protected override void AttachTraceJobStateMachine()
        {
            // Attaching again points the state machine at the current job, immediate trigger flag
            // and trigger configuration; StartReadJob and ReactivateJob call this before they read
            // or restart.
            TraceJobStateMachine.Attach(DebugTraceJob, IsImmediatelyTrigger, Configuration.DeviceConfigurationTrigger);
        }

        protected override IClientDataProvider CreateClientDataProvider()
        {
            // The client data provider works on the same configuration and online record as this
            // logic.
            return new StandardClientDataProvider(Configuration, TraceOnlineRecord, KeepRecordName);
        }

        /// <summary>
        /// Prepares for a fresh trace: the event job state is reset, any running read job is
        /// stopped, and the sample store is emptied and limited to the expected count before the
        /// device starts recording.
        /// </summary>
        protected override void BeforeDebugTraceJobActivated()
        {
            if (EventJobLogic != null)
            {
                EventJobLogic.ResetState();
            }

            StopReading();

            ITraceSampleProvider sampleProvider = TraceOnlineRecord.SampleProvider;
            using (ITraceSampleWriter writer = sampleProvider.CreateWriter(m_ReactivateMode))
            {
                writer.Reset();
                // The long sample count is truncated to uint here; the same conversion is made
                // when the count is written to the job.
                sampleProvider.SampleLimit = (uint)m_SamplesExpected;
            }
        }

        /// <summary>
        /// Clears the stopped and reactive flags of a previous run, then reads from the current
        /// position so that only the new trace's samples arrive.
        /// </summary>
        protected override void AfterDebugTraceJobActivated()
        {
            m_IsStopped = false;
            m_IsReactiveModeSetBefore = false;
            StartReading(true);
        }

        protected override void BeforeDebugTraceJobDeactivated()
        {
            StopReading();
        }

        /// <summary>
        /// Closes the sample writer as final, except in reactivate mode once the full read after
        /// completion has started; in that case the read still in progress has to keep writing.
        /// </summary>
        protected override void AfterDebugTraceJobDeactivated()
        {
            if (!m_ReactivateMode || !m_IsReactiveModeSetBefore)
            {
                using (ITraceSampleWriter traceSampleWriter = TraceOnlineRecord.SampleProvider.CreateWriter(m_ReactivateMode))
                {
                    traceSampleWriter.Close(true);
                }
            }
        }

        protected override void OnDebugTraceJobAttached()
        {
            // The record's cycle time comes from the sample event configuration, so time axis
            // values match the configured sampling.
            TraceOnlineRecord.CycleTimeInNs = Configuration.DeviceConfigurationSampleEvent.GetEditorCycleTime();
        }

        /// <summary>
        /// Reading stops before the event job is detached, so no read result arrives for a job that
        /// is going away.
        /// </summary>
        protected override void BeforeOnlineLogicDetached()
        {
            StopReading();

            DetachEventJob();
        }

        /// <summary>
        /// Builds the job from the configuration. The sample count is taken first because
        /// AddEndTrigger computes post trigger samples from it. The steps stop at the first one
        /// that returns false. AddPersistentTraces and AddGeneralInformation as written always
        /// succeed, so in practice only the end trigger can fail. The broadcast configuration is
        /// written last.
        /// </summary>
        protected override bool OnAddConfiguration(IDebugTraceJob debugTraceJob, IVatSyntaxCheck syntaxCheck)
        {
            m_SamplesExpected = Configuration.DeviceConfigurationSampleEvent.Duration;

            AddStartTrigger(debugTraceJob);
            if (!AddEndTrigger(debugTraceJob, syntaxCheck))
            {
                return false;
            }

            if (!AddPersistentTraces(debugTraceJob))
            {
                return false;
            }

            if (!AddGeneralInformation(debugTraceJob))
            {
                return false;
            }

            WriteBroadcastConfiguration(debugTraceJob);

            return true;
        }

        /// <summary>
        /// Only the trigger tag is checked here. When the trigger has no ident with global access,
        /// the check is skipped and the result is true.
        /// </summary>
        protected override bool OnCheckDataBlocks(ICoreObject offlineTarget, ICoreObject onlineTarget, IBlockService offlineBlockService, IBlockService onlineBlockService, Func<ICoreObject, ICoreObject, IBlockService, IBlockService, IGlobalAccess, bool> checkFunction)
        {
            IGlobalAccess traceTriggerGlobalAccess = ((IIdentAccess)Configuration.DeviceConfigurationTrigger).Ident as IGlobalAccess;
            if (traceTriggerGlobalAccess != null && !checkFunction(offlineTarget, onlineTarget, offlineBlockService, onlineBlockService, traceTriggerGlobalAccess))
            {
                return false;
            }

            return true;
        }

        protected override void OnBeforeRemoveDebugJob()
        {
            StopReading();

            if (EventJobLogic != null)
            {
                EventJobLogic.RemoveJob();
            }
        }

        /// <summary>
        /// Shows nothing at all when content is null. For distributed traces each line is prefixed
        /// with the device name, so messages from several devices can be told apart; the caller's
        /// array is changed in place.
        /// </summary>
        protected override void ShowMessageBox(string messageId, MultiLanguageString title, MultiLanguageString[] content)
        {
            if (content != null)
            {
                if (DistributedTraceHelper.IsJobObjectDistributedRelated(TraceOnlineRecord.TraceCoreObject))
                {
                    for (int i = 0; i < content.Length; i++)
                    {
                        content[i] = (MultiLanguageString)string.Format("{0}: {1}", DeviceName, content[i]);
                    }
                }

                base.ShowMessageBox(messageId, title, content);
            }
        }

        /// <summary>
        /// Requests for IConfigurationContainer return the container view; all other types go to
        /// the base, and a disposed instance throws first.
        /// </summary>
        protected override object GetService(Type serviceType)
        {
            CheckDisposed();

            if (serviceType == typeof(IConfigurationContainer))
            {
                return Configuration;
            }

            return base.GetService(serviceType);
        }

        /// <summary>
        /// Each call creates a new event controller and stores it, replacing the previous
        /// reference, so that OnDispose can reach it; the other controllers are created inline and
        /// not kept.
        /// </summary>
        protected override IReadOnlyDictionary<string, object> GetObjectTable()
        {
            m_EventController = new EventController(this);

            // Remember that additional controller were added to the standard object table
            return new ReadOnlyDictionary<string, object>(new Dictionary<string, object>(4)
            {
                { "EventHandling", m_EventController },
                { "SignalsGridHandling", new SignalsController(this) },
                { "TriggerHandling", new TriggerController(this) },
                { "PersistentTracesHandling", new PersistentTracesController(this) }
            });
        }
        #endregion BaseDeviceJobLogic<ITraceRecord, IDebugTraceJob> overrides

        #region Private members to change configuration
        /// <summary>Writes properties to debug the trace job configuration in debug build.</summary>
        /// <param name="broadcastConfiguration">The configuration for broadcast.</param>
        [Conditional("DEBUG")]
        private void ShowMessage(BroadcastConfiguration broadcastConfiguration)
        {
            // Compiled only in DEBUG builds through the Conditional attribute; it logs the device,
            // trace name, RT or IRT and the network interface of the broadcast configuration.
            if (broadcastConfiguration != null)
            {
                IFeedbackContext feedbackContext = FeedbackService.DefaultContext;
                object[] parameters = new object[]
                {
                    DeviceName,
                    TraceOnlineRecord.TraceCoreObject.GetName(),
                    IsIrt(DebugTraceJob) ? "IRT" : "RT",
                    broadcastConfiguration.NetworkInterface
                };

                feedbackContext.Log("Siemens.TechTrace.Editor.FeedbackService", "TraceInstallInfo", DisplayStrategy.Default, new MessageCellParameters(null, string.Empty, false, parameters));
            }
        }

        /// <summary>
        /// Writes persistent trace settings only when saving to the card is enabled and the device
        /// supports persistent traces. It sets the maximum measurement count and the overwrite
        /// flag, and switches the start trigger into persistent trace mode, which replaces the
        /// immediate mode that AddStartTrigger set just before.
        /// </summary>
        private bool AddPersistentTraces(IDebugTraceJob traceJob)
        {
            IDeviceConfigurationPersistentTraces deviceConfigurationPersistentTraces = Configuration.DeviceConfigurationPersistentTraces;
            if (deviceConfigurationPersistentTraces.EnableSaveToCard && Configuration.DeviceInformation.SupportsPersistentTraces)
            {
                IDebugMeasurement debugMeasurement = traceJob as IDebugMeasurement;
                if (debugMeasurement != null)
                {
                    debugMeasurement.MaxNumberOfMeasurements = deviceConfigurationPersistentTraces.NumberOfMeasurements;
                    debugMeasurement.OverwriteOnMaxNumberOfMeasurements = deviceConfigurationPersistentTraces.RecordingAction == RecordingAction.Overwrite;

                    traceJob.StartTrigger.SetMode(DebugTriggerMode.PersistentTrace, 0);
                }
            }

            return true;
        }

        /// <summary>
        /// Adds the needed general informations to the debug job to start the trace.
        /// </summary>
        /// <param name="traceJob"></param>
        /// <returns>True if the general informations were added successfully. Otherwise false.</returns>
        private bool AddGeneralInformation(IDebugTraceJob traceJob)
        {
            // Narrowing cast from long to uint; the same value becomes the sample limit of the
            // provider.
            traceJob.Samples = (uint)m_SamplesExpected;
            return true;
        }

        /// <summary>
        /// Adds the trace start trigger to the debug job. The start trigger is an immediate trigger
        /// so it starts when the job is started.
        /// </summary>
        /// <param name="debugJob"></param>
        private void AddStartTrigger(IDebugTraceJob debugJob)
        {
            // Runs before AddPersistentTraces, which may then change the start trigger's mode for
            // persistent traces.
            debugJob.StartTrigger.Event = TriggerEvent.Immediately;
        }

        /// <summary>
        /// Adds the trace end trigger to the debug job according to the configured trigger mode.
        /// </summary>
        /// <param name="traceJob"></param>
        /// <returns>True if the end trigger was added successfully. Otherwise false.</returns>
        private bool AddEndTrigger(IDebugTraceJob traceJob, IVatSyntaxCheck syntaxCheck)
        {
            // Turns the configured trigger mode into the job's end trigger. It returns false when
            // the trigger tag has no ident or the device rejects the comparison condition.
            IDebugTrigger endTrigger = traceJob.EndTrigger;
            DeviceConfigurationTrigger traceTriggerSettings = Configuration.DeviceConfigurationTrigger;
            // Samples recorded after the trigger, for example a duration of 1000 samples with a
            // pre trigger of 200 gives 800 post samples; the subtraction runs in long before the
            // cast to uint.
            uint postSamples = (uint)(m_SamplesExpected - traceTriggerSettings.PreTrigger);

            switch (traceTriggerSettings.TriggerMode)
            {
                // Immediate mode stops without any samples after the trigger.
                case TriggerMode.Immediately:
                    endTrigger.Event = TriggerEvent.Immediately;
                    traceJob.PostEndSamples = 0;
                    break;

                // Tag triggers are evaluated in the OB context of the job's sampling trigger, and
                // PostEndSamples sets how many samples follow the trigger.
                case TriggerMode.OnTag:
                    endTrigger.Event = TriggerEvent.OB;
                    endTrigger.OBContext = traceJob.Trigger.OBContext;
                    traceJob.PostEndSamples = postSamples;

                    IIdent trigger = ((IIdentAccess)traceTriggerSettings).Ident;
                    // With no trigger tag there is nothing to compare, so the job configuration
                    // fails.
                    if (((IIdentAccess)traceTriggerSettings).Ident == null)
                    {
                        return false;
                    }

                    // Invariant culture keeps the hex formatting of pattern values free of culture
                    // effects.
                    NumberFormatInfo numberFormatInfo = CultureInfo.InvariantCulture.NumberFormat;
                    string tagValue0 = traceTriggerSettings.EventMatchValue;
                    string tagValue1 = traceTriggerSettings.EventMatchValue1;
                    string tagValue2 = traceTriggerSettings.EventMatchValue2;
                    IConstant value0, value1;

                    // The trigger tag's type decides how the configured value strings are parsed;
                    // pattern modes replace it with a bit string type.
                    TypeClass typeClass = ((IOperand)trigger).Type.TypeClass;
                    TriggerConditionType triggerConditionType = TriggerConditionType.None;
                    List<IIdent> values = null;

                    // Maps each event type to a comparison condition and its operand list. The
                    // edge and value change types pass no values, single value types pass one, and
                    // the range and pattern types pass two.
                    switch (traceTriggerSettings.EventType)
                    {
                        // Boolean comparisons parse a fixed TRUE or FALSE literal as Bool,
                        // whatever the tag's own type is.
                        case EventType.TagEqTrue:
                            syntaxCheck.ParseValue("TRUE", Format.DBDefault, TypeClass.Bool, out value0);
                            values = new List<IIdent>(1) { value0 };
                            triggerConditionType = TriggerConditionType.Eq;
                            break;

                        case EventType.TagEqFalse:
                            syntaxCheck.ParseValue("FALSE", Format.DBDefault, TypeClass.Bool, out value0);
                            values = new List<IIdent>(1) { value0 };
                            triggerConditionType = TriggerConditionType.Eq;
                            break;

                        // Edge conditions need only the tag, so the values list stays null.
                        case EventType.RisingEdge:
                            triggerConditionType = TriggerConditionType.RisingEdge;
                            break;

                        case EventType.FallingEdge:
                            triggerConditionType = TriggerConditionType.FallingEdge;
                            break;

                        // Signal conditions compare against one threshold parsed from
                        // EventMatchValue with the tag's type.
                        case EventType.RisingSignal:
                            syntaxCheck.ParseValue(tagValue0, Format.DBDefault, typeClass, out value0);
                            values = new List<IIdent>(1) { value0 };
                            triggerConditionType = TriggerConditionType.RisingSignal;
                            break;

                        case EventType.FallingSignal:
                            syntaxCheck.ParseValue(tagValue0, Format.DBDefault, typeClass, out value0);
                            values = new List<IIdent>(1) { value0 };
                            triggerConditionType = TriggerConditionType.FallingSignal;
                            break;

                        // Range conditions use EventMatchValue1 and EventMatchValue2 as the two
                        // bounds; EventMatchValue is not read here.
                        case EventType.InRange:
                            syntaxCheck.ParseValue(tagValue1, Format.DBDefault, typeClass, out value0);
                            syntaxCheck.ParseValue(tagValue2, Format.DBDefault, typeClass, out value1);
                            values = new List<IIdent>(2) { value0, value1 };
                            triggerConditionType = TriggerConditionType.InRange;
                            break;

                        case EventType.OutRange:
                            syntaxCheck.ParseValue(tagValue1, Format.DBDefault, typeClass, out value0);
                            syntaxCheck.ParseValue(tagValue2, Format.DBDefault, typeClass, out value1);
                            values = new List<IIdent>(2) { value0, value1 };
                            triggerConditionType = TriggerConditionType.OutRange;
                            break;

                        // A plain value trigger is an equality comparison with the parsed
                        // EventMatchValue.
                        case EventType.Value:
                            syntaxCheck.ParseValue(tagValue0, Format.DBDefault, typeClass, out value0);
                            values = new List<IIdent>(1) { value0 };
                            triggerConditionType = TriggerConditionType.Eq;
                            break;

                        case EventType.NeqValue:
                            syntaxCheck.ParseValue(tagValue0, Format.DBDefault, typeClass, out value0);
                            values = new List<IIdent>(1) { value0 };
                            triggerConditionType = TriggerConditionType.NEq;
                            break;

                        // Pattern and mask are formatted as eight hex digits and parsed as a bit
                        // string of the tag's width; for example, a pattern of 0x1F becomes
                        // "0000001F".
                        case EventType.Pattern:
                            typeClass = GetPatternTriggerTagOperandType(((IOperand)trigger), typeClass);

                            syntaxCheck.ParseValue(traceTriggerSettings.EventMatchPattern.MaskedPattern.ToString("X8", numberFormatInfo), Format.BitString, typeClass, out value0);
                            syntaxCheck.ParseValue(traceTriggerSettings.EventMatchPattern.MaskedMask.ToString("X8", numberFormatInfo), Format.BitString, typeClass, out value1);
                            values = new List<IIdent>(2) { value0, value1 };
                            triggerConditionType = TriggerConditionType.Pattern;
                            break;

                        // Same as Pattern, but with the negated pattern condition.
                        case EventType.NeqPattern:
                            typeClass = GetPatternTriggerTagOperandType(((IOperand)trigger), typeClass);

                            syntaxCheck.ParseValue(traceTriggerSettings.EventMatchPattern.MaskedPattern.ToString("X8", numberFormatInfo), Format.BitString, typeClass, out value0);
                            syntaxCheck.ParseValue(traceTriggerSettings.EventMatchPattern.MaskedMask.ToString("X8", numberFormatInfo), Format.BitString, typeClass, out value1);
                            values = new List<IIdent>(2) { value0, value1 };
                            triggerConditionType = TriggerConditionType.NPattern;
                            break;

                        case EventType.ValueChange:
                            triggerConditionType = TriggerConditionType.ValueChange;
                            break;
                    }

                    // The device validates the condition here; a rejection fails the whole
                    // configuration.
                    if (!endTrigger.SetSimpleComparisonCondition(triggerConditionType, trigger, values))
                    {
                        return false;
                    }
                    break;

                // No trigger still uses an OB event, because the device needs an end trigger to
                // stop on.
                case TriggerMode.NoTrigger:
                    endTrigger.Event = TriggerEvent.OB;

                    // The null-conditional lets a missing online record count as a non-distributed
                    // job.
                    if (DistributedTraceHelper.IsJobObjectDistributedRelated(TraceOnlineRecord?.TraceCoreObject))
                    {
                        // Note that the RT job as well as the Cyc job must contain the same number of sample counts.
                        // Thus both jobs have to be treated as distributed 'NoTrigger' jobs.
                        // For these jobs, end triggering has to be done via the trace feature protocol timestamp (inside the
                        // response telegram). The timestamp of all "NoTrigger" job objects has to be the same in this case
                        // (because the synchronizer will recive a response from the target when the trace is completed)
                        // So, in order to be able to identify all trigger jobs, we need to know the post samples during runtime.
                        // It has to be ensured that the RT job, as well as the Cyc job use the same value for the shared TriggerPostSamples.
                        // At the end the triggered job evaluates the received response telegram and uses the returned timestamp
                        traceJob.PostEndSamples = postSamples;
                    }
                    else
                    {
                        // The common trigger semantic (the following code) will be handled the same way all onliner will do.
                        // By reason of avoiding the need to introduce separate semantics for single and distributed tracing
                        // as well as dealing with distributed jobs inside the triggering application (trace configurator),
                        // the TRACE online servie is able to deal with the PostSample values regarding the semantic.
                        traceJob.PostEndSamples = (uint)m_SamplesExpected;
                    }

                    // Trigger condition is always needed, even if we never want to stop the trace.
                    if (!endTrigger.SetSimpleComparisonCondition(TriggerConditionType.Always, null, null))
                    {
                        return false;
                    }
                    break;
            }

            return true;
        }

        /// <summary>
        /// Maps the tag's bit width to the unsigned bit string type of that width, so 8 gives Byte,
        /// 16 Word, 32 DWord and 64 LWord; any other width keeps the type passed in.
        /// </summary>
        private static TypeClass GetPatternTriggerTagOperandType(IOperand triggerTagOperand, TypeClass triggerTagOperandType)
        {
            if (triggerTagOperand.BitSize == 8)
            {
                triggerTagOperandType = TypeClass.Byte;
            }
            else if (triggerTagOperand.BitSize == 16)
            {
                triggerTagOperandType = TypeClass.Word;
            }
            else if (triggerTagOperand.BitSize == 32)
            {
                triggerTagOperandType = TypeClass.DWord;
            }
            else if (triggerTagOperand.BitSize == 64)
            {
                triggerTagOperandType = TypeClass.LWord;
            }

            return triggerTagOperandType;
        }

        #endregion Private members to change configuration

        #region BaseOnlineDeviceLogic<ITraceRecord, IDebugTraceJob> overrides

        /// <summary>
        /// Rebuilds the signal list from the configured signals, resolving a debug trace value for
        /// each. The list is then sorted so that the order of values per sample is stable before
        /// the base builds its own signals.
        /// </summary>
        protected override void BuildDebugTraceSignals(DebugDeviceProvider debugDevice, Func<IDebugDataAddress, IDebugTraceValue> getDebugTraceValue)
        {
            m_DebugTraceSignals.Clear();
            ITraceSampleProvider sampleProvider = TraceOnlineRecord.SampleProvider;

            foreach (DeviceConfigurationSignal signal in Configuration.Signals)
            {
                IDebugTraceValue debugTraceValue = DebugStandardTraceHelper.GetDebugTraceValue(debugDevice, signal, getDebugTraceValue);
                DebugStandardTraceHelper.AddDebugTraceSignal(sampleProvider, debugTraceValue, signal, m_DebugTraceSignals);
            }

            m_DebugTraceSignals.Sort(DebugStandardTraceHelper.CompareTraceSignals);

            base.BuildDebugTraceSignals(debugDevice, getDebugTraceValue);
        }

        /// <summary>
        /// Creates the debug event job only if an event job logic already exists. The expected
        /// sample count is then taken from the job itself, replacing the configured duration.
        /// </summary>
        protected override void OnDebugTraceJobCreated()
        {
            if (EventJobLogic != null)
            {
                EnsureDebugEventJobCreated();
            }

            m_SamplesExpected = DebugTraceJob.Samples;
        }

        #region Async Result handling

        /// <summary>
        /// Handles errors in a fixed order. An out-of-memory abort returns first. Next comes a
        /// failed installation, which deletes the job unless a debug job call is in progress. A
        /// read job still initializing is stopped and reported. Finally the error id decides
        /// whether the state is only refreshed or forced into error. False is returned only when
        /// the job was deleted.
        /// </summary>
        protected override bool OnJobResultAsyncErrorHandler(JobResultArgs jobResultArgs)
        {
            IMessageCell errorMessage = jobResultArgs.ErrorMessage;
            FeedbackId errorId = errorMessage?.Id;

            // The out-of-memory abort sets the error state, refreshes it from the job and shows
            // the out-of-memory job message, skipping everything below.
            if (errorId != null
                && errorId.ServiceId == s_FeedbackBlockLogicServiceId
                && errorId.MessageId == s_DebugTraceAbortedOutOfMemMessageId)
            {
                TraceJobStateMachine.Error();
                TraceJobStateMachine.HandleJobState(DebugTraceJob, null);
                TraceOnlineRecord.JobStateMessage = new MultiLanguageString("TraceAbortedOutOfMemMessage" /* TIA-204248 */, typeof(Resources));
                return true;
            }

            // The job configuration failed -> error trace must be deactivated because it will never work
            // The problem could not be solved by reinstall job because then the job might be duplicated without any notice (because of the ongoing online service being unknown to the device connector).
            // So in this situation the trace job must be deleted.
            if (TraceJobStateMachine.TraceState == TraceJobState.SamplingInstallError)
            {
                // Messages already shown in a message box are not shown again.
                if (errorMessage != null && !errorMessage.AlreadyDisplayedInMessageBox)
                {
                    // One specific device message id is replaced by the resource text for a
                    // missing OB; other errors show the device's text.
                    MultiLanguageString content = string.Equals(errorMessage.Id.MessageId, "491522")
                        ? new MultiLanguageString("TraceInstallMissingOBMessage", typeof(Resources))
                        : errorMessage.Text;

                    ShowMessageBox(CommonIds.FeedbackService_InstallErrorTIS, new MultiLanguageString("TraceInstallFailedHeader", typeof(Resources)), content);
                }

                // Deleting is only possible outside a debug job call; inside one, the state
                // machine is set to error instead and processing goes on.
                if (!InDebugTraceJobCall)
                {
                    m_TraceJobDeleter(this);
                    return false;
                }

                TraceJobStateMachine.Error();
            }

            // A read job that fails during initialization is stopped, so that no later buffers are
            // written into a half-initialized store.
            if (m_DebugReadJobState.IsInitializing)
            {
                StopReading();

                if (errorMessage != null && !errorMessage.AlreadyDisplayedInMessageBox)
                {
                    // For insufficient resources the device's text is shown as is; every other
                    // error gets the generic online inconsistency text.
                    MultiLanguageString content = errorId != null && errorId.ServiceId == s_FeedbackBlockLogicServiceId
                        && string.Equals(errorId.MessageId, s_DebugInsufficientResourcesMessageId) ? errorMessage.Text : new MultiLanguageString("TraceActivationFailed_OnlineInconsistent", typeof(Resources));
                    ShowMessageBox(CommonIds.FeedbackService_InstallReadErrorTIS, new MultiLanguageString("TraceReaderInstallFailedHeader", typeof(Resources)), content);
                }
            }

            if (errorId != null && errorId.ServiceId == s_FeedbackBlockLogicServiceId)
            {
                switch (errorId.MessageId)
                {
                    // These errors leave the state machine to read the job's actual state instead
                    // of forcing the error state.
                    case s_DebugInsufficientResourcesMessageId:
                    case s_CannotLegitimateMessageId:
                    case s_DebugPermissionRejectedMessageId:
                        TraceJobStateMachine.HandleJobState(DebugTraceJob, null);
                        break;

                    case s_DebugTraceAbortedOutOfMemMessageId:
                        TraceJobStateMachine.Error();
                        TraceJobStateMachine.HandleJobState(DebugTraceJob, null);

                        TraceOnlineRecord.JobStateMessage = new MultiLanguageString("TraceAbortedOutOfMemMessage" /* TIA-204248 */, typeof(Resources));
                        break;

                    // Any other block logic error, and any error from another service, puts the
                    // state machine into error.
                    default:
                        TraceJobStateMachine.Error();
                        break;
                }
            }
            else
            {
                TraceJobStateMachine.Error();
            }

            return true;
        }

        /// <summary>
        /// Handles read results. The out-of-memory message and job state are updated first. While
        /// nothing changed, the reactivate sequence is advanced. Buffers are processed only when
        /// the result reports changes.
        /// </summary>
        protected override bool OnJobResultAsyncReadHandler(JobResultArgs jobResultArgs)
        {
            // TIA-204248: First of all: If there is an out-of-mem-message signalled by the offliner: update the job state property accordingly, independent of the job state being active etc.
            HandleOutOfMemoryMessage(jobResultArgs);

            TraceJobStateMachine.HandleJobState(DebugTraceJob, Configuration.DeviceConfigurationTrigger);

            // The reactivate sequence advances only in reactivate mode, when not stopped by the
            // user, not during a full read, and only on results with no changes, that is, when the
            // device reported state without new data.
            if (m_ReactivateMode && !m_IsStopped && !m_ReactivateModeReadAll && jobResultArgs.Changes == 0)
            {
                switch (m_ReactivateState)
                {
                    case ReactivateState.None:
                        // A trace done while still active means the whole buffer is read once more
                        // from the start; the flags make later handling restart the job after this
                        // read.
                        if (IsTraceJobDoneInReactiveMode())
                        {
                            m_ReactivateModeReadAll = true;
                            m_IsReactiveModeSetBefore = true;
                            StartReading(false);
                        }
                        else
                        {
                            // Tracing done but not active or still offline or persisting: the
                            // sequence waits until the job reports TraceActive again before
                            // restarting.
                            if (DebugTraceJob.TraceState.TracingDone)
                            {
                                m_ReactivateState = ReactivateState.WaitForSuspended;
                            }
                            else if ((DebugTraceJob.JobState & JobState.TraceActive) > 0)
                            {
                                m_ReactivateState = ReactivateState.WaitForTracingDone;
                            }
                        }

                        break;

                    case ReactivateState.WaitForSuspended:
                        if ((DebugTraceJob.JobState & JobState.TraceActive) > 0)
                        {
                            m_ReactivateState = ReactivateState.None;
                            ReactivateJob();
                        }
                        break;

                    case ReactivateState.WaitForTracingDone:
                        if (DebugTraceJob.TraceState.TracingDone)
                        {
                            m_ReactivateState = ReactivateState.None;
                            ReactivateJob();
                        }
                        break;

                    default: break;
                }
            }

            // New samples arrived, so the read job's buffers are copied into the sample store.
            if (jobResultArgs.Changes > 0)
            {
                HandleTraceBuffer();
            }

            return true;
        }

        protected override bool OnJobResultAsyncInstalledHandler(JobResultArgs jobResultArgs)
        {
            TraceJobStateMachine.HandleJobState(DebugTraceJob, Configuration.DeviceConfigurationTrigger);

            return true;
        }

        protected override bool OnJobResultAsyncStartedHandler(JobResultArgs jobResultArgs)
        {
            TraceJobStateMachine.HandleJobState(DebugTraceJob, Configuration.DeviceConfigurationTrigger);
            return true;
        }

        /// <summary>
        /// Returns false when the debug job no longer exists after the state update.
        /// </summary>
        protected override bool OnJobResultAsyncStoppedHandler(JobResultArgs jobResultArgs)
        {
            // TIA-204248: First of all: If there is an out-of-mem-message signalled by the offliner: update the job state property accordingly, independent of the job state being active etc.
            HandleOutOfMemoryMessage(jobResultArgs);

            TraceJobStateMachine.HandleJobState(DebugTraceJob, Configuration.DeviceConfigurationTrigger);

            if (DebugTraceJob == null)
            {
                return false;
            }

            return true;
        }

        #endregion Async Result handling

        #region Async Activate/Deactivate post processing

        protected override void BeforeHandlingJobResultAsync(JobResultArgs jobResultArgs)
        {
            // Stored so that AfterHandlingJobResultAsync can see whether this result finished a
            // deactivation.
            m_PreviousTraceState = TraceJobStateMachine.TraceState;
        }

        /// <summary>
        /// Outside reactivate mode this may start a new read job after a result. When a
        /// deactivation has finished and reading was in progress, reading restarts at the current
        /// position. When the trace completed during monitoring, everything is read from the start,
        /// unless it is still persisting to the CPU.
        /// </summary>
        protected override void AfterHandlingJobResultAsync(JobResultArgs jobResultArgs)
        {
            if (!m_ReactivateMode)
            {
                if (m_PreviousTraceState == TraceJobState.DeactivateError || m_PreviousTraceState == TraceJobState.DeactivatePending)
                {
                    if (TraceJobStateMachine.TraceState == TraceJobState.Deactivated)
                    {
                        if (m_DebugReadJobState.IsInOverallReading)
                        {
                            StartReading(true);
                        }

                        return;
                    }
                }

                // also required for case TraceJobStateMachine.TraceState == TraceJobState.Stopped
                if (TraceJobStateMachine.IsCompleted && m_DebugReadJobState.IsInMonitoring)
                {
                    // Exactly one of the two conditions below can hold for a given measurement
                    // count, so reading starts at most once here.
                    if (DebugMeasurement.MaxNumberOfMeasurements == 0) // no "Save to CPU" - there is a ongoing online service...
                    {
                        StartReading(false);
                    }

                    // only necessary for "save to CPU" - there is no ongoing online service...
                    // ...avoid establishing online service in RT trace if CYC trace is done
                    if (DebugMeasurement.MaxNumberOfMeasurements > 0 && !DebugTraceJob.JobState.HasFlag(JobState.Persisting))
                    {
                        StartReading(false);
                    }
                }
                else
                {
                    // After reactive mode set a full read before, the flag is cleared once the
                    // trace is done again, and the full read runs once more only without save to
                    // CPU.
                    if (m_IsReactiveModeSetBefore && IsTraceJobDoneInReactiveMode())
                    {
                        m_IsReactiveModeSetBefore = false;
                        if (DebugMeasurement.MaxNumberOfMeasurements == 0) // no "Save to CPU" - there is a ongoing online service...
                        {
                            StartReading(false);
                        }
                    }
                }
            }
        }

        protected override void AfterUpdateJobState()
        {
            // A stopped job that already holds samples starts event reading so that the events
            // match the recorded data.
            if (TraceJobStateMachine.IsStopped && TraceOnlineRecord.SampleProvider.SampleCount > 0)
            {
                StartEventReading();
            }
        }

        #endregion Async Activate/Deactivate post processing

        /// <summary>
        /// True only when the device reports the job active, neither offline nor persisting, and
        /// tracing done; any other combination gives false.
        /// </summary>
        private bool IsTraceJobDoneInReactiveMode()
        {
            // IISS-18652 - Use the Trace Post Action to the Redundancy as a cleanup action of a trace
            // The TracePostAction is intended to be executed when changing the redundancy from Standby to another mode. It will stop tracing and copy back the trace on the standby system.
            // This needs special clean up handling in ReactivateMode: StartReading(startAtCurrent: false)

            // Check if trace job is active, NOT offline and NOT persisting
            if ((DebugTraceJob.JobState & JobState.TraceOffline) == 0 &&
                (DebugTraceJob.JobState & JobState.Persisting) == 0 &&
                (DebugTraceJob.JobState & JobState.TraceActive) > 0)
            {
                return DebugTraceJob.TraceState.TracingDone;
            }

            return false;
        }

        /// <summary>
        /// Copies all pending buffers of the current read job into the sample store. It then
        /// records the end trigger sample base and synchronization timestamps, closes the writer
        /// (as final once the trace is finished), and decides on event reading, job restart and end
        /// trigger validation.
        /// </summary>
        private void HandleTraceBuffer()
        {
            // get first buffer containing our read job id
            ITraceResultBuffer traceResultBuffer = DebugTraceJob.GetNextBuffer();
            while (traceResultBuffer != null)
            {
                if (traceResultBuffer.ReadJobId == m_DebugReadJobId)
                {
                    break; // found a buffer containing our read job id!
                }

                traceResultBuffer = DebugTraceJob.GetNextBuffer();
            }

            if (traceResultBuffer == null)
            {
                return;
            }

            bool traceDone = false;
            bool finalSampleBase = false;

            ITraceSampleProvider sampleProvider = TraceOnlineRecord.SampleProvider;
            using (ITraceSampleWriter sampleProviderWriter = sampleProvider.CreateWriter(m_ReactivateMode))
            {
                // The first buffer after reading starts resets the store and skips validation of
                // its first sample, because there is no earlier sample to compare with.
                bool initializeReader = false;
                if (m_DebugReadJobState.IsInitializing)
                {
                    sampleProviderWriter.Reset();
                    sampleProvider.SampleLimit = (uint)m_SamplesExpected;
                    m_DebugReadJobState.Initialized();
                    initializeReader = true;
                    m_PreviousMeasurementCount = 0;
                }

                while (traceResultBuffer != null)
                {
                    // FirstSample is one-based; see the index calculation below.
                    long firstSampleIndex = (long)traceResultBuffer.FirstSample;
                    //
                    // HINT: calculate number of samples in old
                    //       wrong way because traceResultBuffer.SampleCount
                    //       and .LastSample don't fit together
                    //
                    long sampleCount = (long)traceResultBuffer.LastSample - firstSampleIndex;
                    // The measurement count distinguishes consecutive persistent measurements
                    // within one job.
                    uint measurementCount = traceResultBuffer.MeasurementCount;

                    // A new measurement starts a fresh sample sequence, so earlier samples are
                    // discarded and index continuity is not checked across the boundary.
                    if (m_PreviousMeasurementCount != measurementCount)
                    {
                        m_PreviousMeasurementCount = measurementCount;
                        initializeReader = true;
                        sampleProviderWriter.Reset();
                    }

                    // The loop bound is inclusive, so a buffer with FirstSample 5 and LastSample 9
                    // gives 5 samples with job indices 0 to 4 and store indices 4 to 8.
                    for (int jobSampleIndex = 0; jobSampleIndex <= sampleCount; jobSampleIndex++)
                    {
                        ulong timeStamp;

                        traceResultBuffer.GetTimestampAt(jobSampleIndex, out timeStamp);
                        int currentSampleIndex = jobSampleIndex + (int)firstSampleIndex - 1;

                        // Only the first sample after a reset skips validation; every later sample
                        // is checked against the one before it.
                        if (initializeReader)
                        {
                            initializeReader = false;
                        }
                        else
                        {
                            // Inconsistent index or timestamp data stops reading and puts the read
                            // state into error. The using block still disposes the writer, but
                            // Close, event reading and reactivation are skipped.
                            if (!DebugStandardTraceHelper.ValidateSampleData(
                                    timeStamp,
                                    currentSampleIndex,
                                    m_PreviousSampleTimestamp,
                                    m_PreviousSampleIndex,
                                    FeedbackService))
                            {
                                StopReading();
                                m_DebugReadJobState.Error();

                                return;
                            }
                        }

                        m_PreviousSampleIndex = currentSampleIndex;
                        m_PreviousSampleTimestamp = timeStamp;

                        // Each sample is framed by WriteSampleStart and WriteSampleEnd, with
                        // exactly one value per signal in between.
                        sampleProviderWriter.WriteSampleStart(m_PreviousSampleIndex, m_PreviousSampleTimestamp);

                        // get value for each of our signals and set the values accordingly
                        foreach (TraceSignal traceSignal in m_DebugTraceSignals)
                        {
                            // A signal without a debug record, or whose value cannot be
                            // transferred, gets an invalid value, so the column positions stay
                            // aligned.
                            if (traceSignal.DebugRecordSignal == null || !DebugStandardTraceHelper.TransferSampleValue(
                                sampleProviderWriter,
                                traceSignal,
                                traceResultBuffer,
                                jobSampleIndex))
                            {
                                sampleProviderWriter.WriteInvalidValue();
                            }
                        }

                        sampleProviderWriter.WriteSampleEnd();
                    }

                    traceResultBuffer = DebugTraceJob.GetNextBuffer();
                }

                TraceState traceState = DebugTraceJob.TraceState;
                // The sample base is written only when it differs from the stored one, so repeated
                // read results do not fire the end trigger handling twice.
                if (traceState.EndTriggerFired)
                {
                    if (sampleProvider.SampleBaseIndex != (int)traceState.EndSample ||
                        (ulong)sampleProvider.SampleBaseTimeStamp != traceState.EndTriggerTimestamp)
                    {
                        sampleProviderWriter.WriteSampleBase((int)traceState.EndSample, traceState.EndTriggerTimestamp);
                        finalSampleBase = true;

                        DistributedTraceSynchronizationInfo.EndTriggerTimestamp = traceState.EndTriggerTimestamp;
                    }
                }

                // The synchronization timestamp is refreshed on every processed read, whether or
                // not an end trigger fired.
                DistributedTraceSynchronizationInfo.SynchronizationTimestamp = DebugTraceJob.TraceState.SynchronizationTimestamp;
                traceDone = TraceJobStateMachine.IsFinished;
                // The writer is closed as final only when the state machine reports the trace
                // finished; otherwise later reads keep appending.
                sampleProviderWriter.Close(traceDone);
            }

            bool isAllSamplesRead = TraceOnlineRecord.SampleProvider.SampleCount == (uint)m_SamplesExpected;
            bool isTraceConfigureMode = (TraceJobStateMachine.TraceState == TraceJobState.ConfigureSamplesDone);
            bool isAllQualifiedSamplesRead = TraceOnlineRecord.SampleProvider.SampleCount >= DebugTraceJob.TraceState.QualifiedSamples;

            // Because && binds tighter than ||, event reading starts when tracing is done, or when
            // the store holds all expected or all qualified samples while the state is
            // ConfigureSamplesDone.
            if (DebugTraceJob.TraceState.TracingDone || (isAllSamplesRead || isAllQualifiedSamplesRead) && isTraceConfigureMode)
            {
                StartEventReading();
            }

            // In reactive mode a finished trace restarts the job, unless the user deactivated it.
            if (traceDone && m_ReactivateMode && !m_IsStopped)
            {
                ReactivateJob();
            }

            // After the writer is closed, distributed trace listeners are notified of the end
            // trigger. The trigger timestamp is checked against the stored sample only until the
            // first mismatch.
            if (finalSampleBase)
            {
                DistributedTraceSynchronizationInfo.InvokeEndTriggerOccured();

                if (!m_TriggerTimeStampErrorDetected)
                {
                    ValidateEndTriggerTimeStamp(sampleProvider, DebugTraceJob.TraceState);
                }
            }
        }

        /// <summary>
        /// Ends the current full read, then restarts the job only while the device reports it
        /// active. The state machine is attached again before Start, so the restarted run is
        /// tracked from its beginning.
        /// </summary>
        private void ReactivateJob()
        {
            m_ReactivateModeReadAll = false;
            StopReading();

            if ((DebugTraceJob.JobState & JobState.TraceActive) != 0)
            {
                AttachTraceJobStateMachine();

                DebugTraceJobCall(() => DebugTraceJob.Start());
            }
        }

        /// <summary>
        /// Reads only the sample at the end trigger index. A trigger timestamp later than that
        /// sample's timestamp is flagged once and logged, except for the device subtype and older
        /// firmware tested below.
        /// </summary>
        private void ValidateEndTriggerTimeStamp(ITraceSampleProvider sampleProvider, TraceState traceState)
        {
            ITraceSampleProvider sampleProviderLocal = sampleProvider;
            int firstSample = (int)traceState.EndSample;
            int lastSample = (int)traceState.EndSample;
            TraceSampleReaderSettings settings = new TraceSampleReaderSettings();

            // Gaps keep their raw timestamps instead of NaN, so every sample can be compared.
            settings.TreatGapsAsNaN = false;

            using (ITraceSampleReader sampleReader = sampleProviderLocal.CreateReader(firstSample, lastSample, settings))
            {
                while (sampleReader.Read())
                {
                    ulong timeStamp = sampleReader.GetSampleTimeStamp();

                    if (traceState.EndTriggerTimestamp > timeStamp)
                    {
                        m_TriggerTimeStampErrorDetected = true;
                        bool displayOutputMessage = true;
                        var dc = TraceOnlineRecord?.DeviceCoreObject;
                        if (dc != null)
                        {
                            var attributes = DeviceLogic.AttributeSetHelper.GetAttributeSet<ICoreAttributes>(dc);
                            var itemData = DeviceLogic.AttributeSetHelper.GetAttributeSet<IDeviceItemData>(dc);

                            Version version;
                            if (attributes != null && !string.IsNullOrWhiteSpace(attributes.Subtype) &&
                                attributes.Subtype.Equals("S71200.CPU", StringComparison.InvariantCultureIgnoreCase) &&
                                itemData != null && !string.IsNullOrWhiteSpace(itemData.FwVersion) &&
                                Version.TryParse(new Regex(@"\d+(\" + CultureInfo.InvariantCulture.NumberFormat.NumberDecimalSeparator + @"\d+)+").Match(itemData.FwVersion).Value, out version) &&
                                version < new Version("4.2"))
                            {
                                displayOutputMessage = false;
                            }
                        }

                        if (displayOutputMessage)
                        {
                            LogListMessage(CommonIds.FeedbackService_RuntimeErrorTriggerTimestamp, CommonIds.FeedbackService_RuntimeErrorTriggerTimestamp_FeedbackNumber, null);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Does nothing unless the state machine allows read job handling. Any existing read is
        /// stopped first, so at most one read job id is live. The new id is stored before the read
        /// state machine starts.
        /// </summary>
        private void StartReading(bool startAtCurrent)
        {
            if (TraceJobStateMachine.IsReadJobHandlingEnabled)
            {
                StopReading();

                // StartReading(false) is used when the whole buffer has to be read after
                // completion, and true when only new samples are wanted.
                DebugTraceJobCall(() => DebugTraceJob.StartReading(startAtCurrent, out m_DebugReadJobId));

                m_DebugReadJobState.Start(startAtCurrent);
            }
        }

        /// <summary>
        /// Stops the device read only when one was created; clearing the id makes HandleTraceBuffer
        /// skip any buffers still queued for the old read.
        /// </summary>
        private void StopReading()
        {
            if (TraceJobStateMachine.IsReadJobHandlingEnabled)
            {
                if (m_DebugReadJobState.IsCreated)
                {
                    DebugTraceJobCall(() => DebugTraceJob.StopReading());

                    m_DebugReadJobId = 0;
                    m_DebugReadJobState.Stop();
                }
            }
        }

        #endregion BaseOnlineDeviceLogic<ITraceRecord, IDebugTraceJob> overrides

        #region Executes command(s) to the device

        void EditorInterfacesStrategy.ITraceDeviceJobLogic.ReadRecord(ITraceRecord record, bool readOnly)
        {
            CheckDisposed();
            // Reading the record goes through the base ReadRecord.
            ReadRecord(record);
        }

        bool EditorInterfacesStrategy.ITraceDeviceJobLogic.JobActive
        {
            get
            {
                CheckDisposed();
                return IsAttached && TraceJobStateMachine.IsActive;
            }
        }

        bool EditorInterfacesStrategy.ITraceDeviceJobLogic.JobReadOnly
        {
            get
            {
                CheckDisposed();
                // While detached, the job counts as read-only whenever a job resource id is known,
                // which means a job exists on the device.
                return IsAttached ? TraceJobStateMachine.IsReadOnly : DebugTraceJobRid != 0;
            }
        }

        bool EditorInterfacesStrategy.ITraceDeviceJobLogic.JobActiveHandlingEnabled
        {
            get
            {
                CheckDisposed();
                return IsAttached && TraceJobStateMachine.IsActiveHandlingEnabled;
            }
        }

        bool EditorInterfacesStrategy.ITraceDeviceJobLogic.ReadJobHandlingEnabled
        {
            get
            {
                CheckDisposed();
                return IsAttached && TraceJobStateMachine.IsReadJobHandlingEnabled;
            }
        }

        bool EditorInterfacesStrategy.ITraceDeviceJobLogic.InstallJob()
        {
            return InstallJob();
        }

        bool EditorInterfacesStrategy.ITraceDeviceJobLogic.RemoveJob()
        {
            return RemoveJob();
        }

        /// <summary>
        ///     Executes the 'ActivateJob' command of the debug job.
        ///     Requires the debug job to have been installed before.
        /// </summary>
        /// <returns><c>True</c> if the command could be activated; <c>False</c> otherwise.</returns>
        bool EditorInterfacesStrategy.ITraceDeviceJobLogic.ActivateJob()
        {
            return ActivateJob();
        }

        /// <summary>
        ///     Executes the 'DectivateJob' command of the debug job.
        ///     Stops the tracing of the debug job; the job stays installed, however.
        ///     The job may be activated again by the 'ActivateJob' command, afterwards.
        /// </summary>
        /// <returns>'True' if the command could be activated, otherwise 'False'</returns>
        bool EditorInterfacesStrategy.ITraceDeviceJobLogic.DeactivateJob()
        {
            // Marking the stop first keeps the reactivate logic from restarting the job after this
            // deactivation.
            m_IsStopped = true;
            return DeactivateJob();
        }

        bool EditorInterfacesStrategy.ITraceDeviceJobLogic.StartReadJob()
        {
            CheckDisposed();

            if (DebugTraceJob == null)
            {
                return false;
            }

            // The state machine is attached again before it is asked, so the read start position
            // is based on the current job.
            AttachTraceJobStateMachine();

            // A running, uncompleted trace reads from the current position; a completed or
            // inactive one reads its whole buffer.
            bool startAtCurrent = TraceJobStateMachine.IsActive && !TraceJobStateMachine.IsCompleted;
            StartReading(startAtCurrent);

            return true;
        }

        bool EditorInterfacesStrategy.ITraceDeviceJobLogic.StopReadJob()
        {
            CheckDisposed();

            if (DebugTraceJob == null)
            {
                return false;
            }

            // Returns false only when no debug job exists; otherwise reading is stopped when one
            // is running.
            StopReading();

            return true;
        }

        #endregion Executes command(s) to the device

        #region EditorInterfacesStrategy.ITraceDeviceJobReactivate implementation

        bool EditorInterfacesStrategy.ITraceDeviceJobReactivate.ReactivateMode
        {
            get
            {
                CheckDisposed();
                return m_ReactivateMode;
            }

            set
            {
                CheckDisposed();
                // The new value takes effect on the next activation, read result and writer
                // creation; it does not start or stop anything by itself.
                m_ReactivateMode = value;
            }
        }

        #endregion EditorInterfacesStrategy.ITraceDeviceJobReactivate implementation

        #region EditorInterfacesStrategy.Events.ITraceDeviceLogicEvents Implementation

        bool EditorInterfacesStrategy.Events.ITraceDeviceLogicEvents.IsEventsEnabled
        {
            get
            {
                // Reports the configuration's event option, whether or not an event job logic
                // exists yet.
                return Configuration.IsToEventEnabled;
            }
        }

        event EventHandler EditorInterfacesStrategy.Events.ITraceDeviceLogicEvents.EventOptionChanged
        {
            add
            {
                m_EventOptionChanged += value;
            }

            remove
            {
                m_EventOptionChanged -= value;
            }
        }

        #endregion EditorInterfacesStrategy.Events.ITraceDeviceLogicEvents Implementation

        #region ITraceDeviceJobLogicEventsInternal implementation

        /// <summary>
        /// Recreates the event job logic and attaches it to the given job.
        /// </summary>
        public void RecreateEventJobLogic(uint jobRid)
        {
            CreateEventJobLogic();

            if (EventJobLogic != null)
            {
                EventJobLogic.AttachToJob(jobRid);
            }
        }

        #endregion ITraceDeviceJobLogicEventsInternal implementation

        #region protected members

        /// <summary>
        /// First registration logic
        /// </summary>
        protected override void OnFirstEventRegistration()
        {
            base.OnFirstEventRegistration();

            IPropertyContainer propertyContainer = Configuration as IPropertyContainer;

            if (propertyContainer != null)
            {
                PropertyHelper.AttachPropertyChangedEvent(
                    PropertyAdapters,
                    propertyContainer,
                    @"IncludeTechnologyObjectEvents",
                    OnIncludeTechnologyObjectEventsChanged);
            }
        }

        /// <summary>
        /// Last unregistration logic
        /// </summary>
        protected override void OnLastEventUnregistration()
        {
            PropertyHelper.DetachAllPropertyChangedEvents(PropertyAdapters);

            base.OnLastEventUnregistration();
        }
        #endregion protected members

        #region BaseDisposable overrides


        /// <summary>
        /// Stops reading while the job still exists, then removes all handlers and callbacks. The
        /// address service is unloaded only while the working context is not detaching. The event
        /// job logic and event controller are disposed, and the finally block makes sure base
        /// disposal always runs.
        /// </summary>
        protected override void OnDispose()
        {
            try
            {
                if (DebugTraceJob != null)
                {
                    StopReading();
                }

                m_TraceJobDeleter = null;

                TraceJobStateMachine.TimeStampChanged -= TraceJobStateOnTimeStampChanged;
                TraceJobStateMachine.IsActiveChanged -= TraceJobStateOnChanged;
                TraceJobStateMachine.IsReadOnlyChanged -= TraceJobStateOnChanged;
                TraceJobStateMachine.IsActiveHandlingEnabledChanged -= TraceJobStateOnChanged;
                TraceJobStateMachine.IsReadJobHandlingEnabledChanged -= TraceJobStateOnChanged;

                m_DebugReadJobState.ErrorChanged -= OnDebugReadJobErrorChanged;

                // TIA-96676
                if (m_AddressService != null)
                {
                    // During detaching the service is not unloaded and its event handler stays
                    // attached; the reference is cleared either way.
                    if (!WorkingContext.IsDetached && !WorkingContext.IsDetaching)
                    {
                        IDlc oldAddressDlc = m_AddressService as IDlc;
                        m_AddressService.MnemonicChangedEvent -= AddressServiceMnemonicChanged;
                        WorkingContext.DlcManager.Unload(oldAddressDlc);
                    }

                    m_AddressService = null;
                }

                DisposeHelper.CallDispose(EventJobLogic);
                EventJobLogic = null;

                m_EventController?.Dispose();
            }
            finally
            {
                base.OnDispose();
            }
        }
        #endregion BaseDisposable overrides

        #region Private members
        /// <summary>
        /// Any state machine change clears the old job state message, which also replaces an
        /// out-of-memory message until it is set again.
        /// </summary>
        private void TraceJobStateOnChanged(object sender, EventArgs eventArgs)
        {
            ((ITraceRecordCommon)TraceOnlineRecord).JobStateMessage = null;
            OnObjectChanged();
        }

        private void TraceJobStateOnTimeStampChanged(object sender, EventArgs eventArgs)
        {
            // The record's timestamp is converted from the state machine's trace time on each
            // change.
            TraceOnlineRecord.TimeStamp = Editor.Interfaces.Presentation.TraceTime.ConvertTraceTime(TraceJobStateMachine.TimeStamp);
            OnObjectChanged();
        }

        /// <summary>
        /// The read job's error state is copied into the job logic's error flag, and the job state
        /// is then recomputed.
        /// </summary>
        private void OnDebugReadJobErrorChanged(object sender, EventArgs eventArgs)
        {
            IsInErrorState = m_DebugReadJobState.IsInError;
            UpdateJobState();
        }

        /// <summary>
        /// Handles the MnemonicChangedEvent of a IAddressService instance.
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void AddressServiceMnemonicChanged(object sender, EventArgs e)
        {
            // TIA-96676
            // Execute command to request new Plc Tag names.
            ICommand command = CommandProcessor.CreateCommand(@"TechTrace.UpdateAddressMnemonic", new List<object> { Configuration });
            CommandProcessor.Execute(command);
        }
        /// <summary>
        /// TIA-204248: Sets the job state message "TraceAbortedOutOfMemMessage" if the job result reports that the trace was aborted for lack of memory.
        /// </summary>
        /// <param name="args"><see cref="JobResultArgs"/> containing possible errorMessage.</param>
        private void HandleOutOfMemoryMessage(JobResultArgs args)
        {
            // The null-conditional chain makes a result without an error message or id fall
            // through without any change.
            if (args.ErrorMessage?.Id?.ServiceId == s_FeedbackBlockLogicServiceId &&
                args.ErrorMessage.Id.MessageId == s_DebugTraceAbortedOutOfMemMessageId)
            {
                TraceOnlineRecord.JobStateMessage = new MultiLanguageString("TraceAbortedOutOfMemMessage" /* TIA-204248 */, typeof(Resources));
            }
        }

        /// <summary>
        /// Creates the event job logic only once, and only when the device supports event recording
        /// and events are enabled. RemoveJob is passed as the callback, and listeners are told that
        /// the event option state changed.
        /// </summary>
        private void CreateEventJobLogic()
        {
            if (EventJobLogic == null && TraceDeviceInformation.SupportsToEventRecording && Configuration.IsToEventEnabled)
            {
                EventJobLogic = new DeviceEventJobLogic(
                    WorkingContext,
                    DebugDeviceProvider.DebugDevice,
                    TraceOnlineRecord,
                    Configuration,
                    RemoveJob);

                BusinessLogicHelper.FireEventSafe(this, m_EventOptionChanged, EventArgs.Empty);
            }
        }

        private void InstallEventJob()
        {
            // The event job is installed against the main debug trace job after installation has
            // finished.
            CreateEventJobLogic();
            if (EventJobLogic != null)
            {
                EventJobLogic.InstallJob(DebugTraceJob);
            }
        }

        private void EnsureDebugEventJobCreated()
        {
            if (EventJobLogic != null)
            {
                EventJobLogic.EnsureDebugEventJobCreated(DebugTraceJob);
            }
        }

        private void DetachEventJob()
        {
            if (EventJobLogic != null)
            {
                EventJobLogic.DetachJob();
            }
        }

        private void StartEventReading()
        {
            if (EventJobLogic != null)
            {
                EventJobLogic.StartReading();
            }
        }

        /// <summary>
        /// Raised for every change of the option, without checking its new value.
        /// </summary>
        private void OnIncludeTechnologyObjectEventsChanged(object sender, PropertyAdapterUpdateEventArgs e)
        {
            // Event will be raised even if IncludeTechnologyObjectEvents will be get invalid again
            BusinessLogicHelper.FireEventSafe(this, m_EventOptionChanged, EventArgs.Empty);
        }

        #endregion Private members
    }
}
