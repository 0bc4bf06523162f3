/*
 * Runtime job logic for an LTT trace: it installs, activates, deactivates and removes the debug
 * trace job through the base class and writes arriving samples to a file. Reading starts when the
 * debug job attaches. Each async read result first runs the base handler and then drains the job's
 * buffers through a FileSampleWriterWrapper, which is created lazily once SetSampleWriter has
 * supplied a writer. The stopped, error, detach and dispose paths drop the writer and wrapper,
 * except an install error that deletes the job through the supplied deleter. Validation errors in
 * the wrapper and job errors move the state machine to its error state.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using Siemens.Automation.Basics;
using Siemens.Automation.Basics.Collections.Generic;
using Siemens.Automation.CommonServices;
using Siemens.Welrator.Lang.Debug.DOLExternal;
using Siemens.Welrator.PlcLanguages.PLInterface.PLDebug;
using Siemens.Welrator.PlcLanguages.VatService;
using Siemens.TechTrace.Editor.Common;
using Siemens.TechTrace.Editor.Common.DataBinding;
using Siemens.TechTrace.Editor.Interfaces.Sampling.External;
using Siemens.TechTrace.Editor.Interfaces.Strategy;
using Siemens.TechTrace.Editor.Interfaces.TraceManagement;
using Siemens.TechTrace.Device.Plc.S71500.Configuration;
using Siemens.TechTrace.Device.Plc.S71500.Configuration.Ltt;
using Siemens.TechTrace.Device.Plc.S71500.ClientData;
using Siemens.TechTrace.Device.Plc.S71500.ConfigurationInspector;
using Siemens.TechTrace.Device.Plc.S71500.Logic.Standard;
using ITraceConfigurationSignal = Siemens.TechTrace.Editor.Interfaces.TraceManagement.ITraceConfigurationSignal;

namespace Siemens.TechTrace.Device.Plc.S71500.Logic.Ltt
{
    internal class LttDeviceJobLogic : BaseDeviceJobLogic<ILttRecord, IDebugCommonTraceJob>, ILttDeviceJobLogic
    {
        private const string s_PropertyResourcePrefix = "Property_TraceDeviceLogic";

        private static readonly IEnumerable<HostedPropertyDescriptor> s_LttDeviceJobLogicPropertyDescriptors;
        private readonly ITraceDeviceInformation m_DeviceInformation;
        /// <summary>
        /// Called with this instance to remove the job when installation fails outside a debug job
        /// call.
        /// </summary>
        private readonly Action<ILttDeviceJobLogic> m_LttJobDeleter;
        private FileSampleWriterWrapper m_FileSampleWriterWrapper;
        /// <summary>
        /// Set only by SetSampleWriter and cleared by DisposeFileWriter; the wrapper is built from
        /// it on demand.
        /// </summary>
        private IFileSampleWriter m_SampleWriter;

        private FileSampleWriterWrapper FileSampleWriterWrapper
        {
            // Builds the wrapper on first use after a writer is set, taking a snapshot of the
            // configured signals at that moment, and returns null while no writer is set. A writer
            // set while a wrapper already exists is not used until DisposeFileWriter has cleared
            // that wrapper.
            get
            {
                if (m_FileSampleWriterWrapper == null && m_SampleWriter != null)
                {
                    ITraceConfigurationSignal[] signals = LttConfiguration.Signals.Select(dcs => dcs.Signal).ToArray();
                    m_FileSampleWriterWrapper = new FileSampleWriterWrapper(DebugTraceJob, signals, m_SampleWriter, FeedbackService);
                    m_FileSampleWriterWrapper.OnError += FileSampleWriterWrapperOnError;
                }

                return m_FileSampleWriterWrapper;
            }
        }

        /// <summary>
        /// Each of these three flags checks disposal first, reports false while no job is attached,
        /// and otherwise returns the state machine's answer.
        /// </summary>
        public bool JobReadOnly
        {
            get
            {
                CheckDisposed();
                return IsAttached && TraceJobStateMachine.IsReadOnly;
            }
        }

        public bool JobActiveHandlingEnabled
        {
            get
            {
                CheckDisposed();
                return IsAttached && TraceJobStateMachine.IsActiveHandlingEnabled;
            }
        }

        public bool JobActive
        {
            get
            {
                CheckDisposed();
                return IsAttached && TraceJobStateMachine.IsActive;
            }
        }

        protected override string ClassName => "LttDeviceJobLogic";

        protected override string DeviceXmlPath { get; } = "TechTrace-Device-S71500-PropertyEditor-Ltt.xml";

        private ILttConfigurationContainer LttConfiguration => Configuration as ILttConfigurationContainer;

        static LttDeviceJobLogic()
        {
            var tracePropertyDescriptorList = new PEList<HostedPropertyDescriptor>
            {
                MetaDataHelper.CreateDescriptor(
                    typeof(Siemens.TechTrace.Device.Plc.CultureVariant.Resources),
                    typeof(DeviceLogic),
                    s_PropertyResourcePrefix,
                    Editor.Common.TraceDeviceLogicPropertyAdapterId.PvcContentDescriptions)
            };

            s_LttDeviceJobLogicPropertyDescriptors = tracePropertyDescriptorList;
        }

        public LttDeviceJobLogic(IWorkingContext workingContext, ITraceDeviceInformation deviceInformation, IDebugService debugService, Action<ILttDeviceJobLogic> lttJobDeleter)
            : base(s_LttDeviceJobLogicPropertyDescriptors, workingContext, deviceInformation, debugService)
        {
            m_DeviceInformation = deviceInformation;
            m_LttJobDeleter = lttJobDeleter;
        }

        /// <summary>
        /// The readOnly argument is not passed on.
        /// </summary>
        void ILttDeviceJobLogic.ReadRecord(ILttRecord record, bool readOnly)
        {
            ReadRecord(record);
        }

        /// <summary>
        /// The explicit interface members only forward to the base job operations.
        /// </summary>
        bool ILttDeviceJobLogic.InstallJob()
        {
            return InstallJob();
        }

        bool ILttDeviceJobLogic.RemoveJob()
        {
            return RemoveJob();
        }

        bool ILttDeviceJobLogic.ActivateJob()
        {
            return ActivateJob();
        }

        bool ILttDeviceJobLogic.DeactivateJob()
        {
            return DeactivateJob();
        }

        void ILttDeviceJobLogic.SetSampleWriter(IFileSampleWriter sampleWriter)
        {
            // Only stores the writer; the wrapper is created at the next read result.
            m_SampleWriter = sampleWriter;
        }

        protected override void OnDispose()
        {
            // Writer references are dropped before base disposal runs.
            DisposeFileWriter();
            base.OnDispose();
        }

        protected override IBaseConfigurationContainer CreateConfigurationContainer()
        {
            // Always read-only and not sharing record properties, unlike the configuration logic.
            return new LttConfigurationContainer(this, m_DeviceInformation, readOnly: true, shareRecordProperties: false, useIdents: true);
        }

        protected override IReadOnlyDictionary<string, object> GetObjectTable()
        {
            return new ReadOnlyDictionary<string, object>(new Dictionary<string, object>
            {
                { "SignalsGridHandling", new SignalsController(this) },
                { "FolderPathHandling", new LttConfigurationFolderPathController(this) }
            });
        }

        protected override void AttachTraceJobStateMachine()
        {
            TraceJobStateMachine.Attach(DebugTraceJob, IsImmediatelyTrigger);
        }

        protected override IClientDataProvider CreateClientDataProvider()
        {
            return new LttClientDataProvider(Configuration, TraceOnlineRecord, false);
        }

        protected override IDebugJob CreateDebugJob()
        {
            return DebugDeviceProvider.DebugDevice.CreateJob(JobType.OnlineCompletionJob);
        }

        protected override  void RemoveTraceJob()
        {
        }

        protected override void BuildDebugTraceSignals(DebugDeviceProvider debugDevice, Func<IDebugDataAddress, IDebugTraceValue> getDebugTraceValue)
        {
            // Resolves a debug trace value for each configured signal through the callback before
            // the base builds its own signals.
            foreach (DeviceConfigurationSignal deviceConfigurationSignal in Configuration.Signals)
            {
                DebugStandardTraceHelper.GetDebugTraceValue(debugDevice, deviceConfigurationSignal, getDebugTraceValue);
            }

            base.BuildDebugTraceSignals(debugDevice, getDebugTraceValue);
        }

        protected override bool OnAddConfiguration(IDebugCommonTraceJob traceJob, IVatSyntaxCheck syntaxCheck)
        {
            // Always reports success after writing the broadcast configuration.
            WriteBroadcastConfiguration(traceJob);
            return true;
        }

        protected override void AfterHandlingJobResultAsync(JobResultArgs jobResultArgs)
        {
            // After each async result, the state machine re-reads the job's state.
            TraceJobStateMachine.HandleJobState(DebugTraceJob);
        }

        protected override bool OnJobResultAsyncStoppedHandler(JobResultArgs jobResultArgs)
        {
            // The writer is dropped before the base stop handling runs.
            DisposeFileWriter();
            return base.OnJobResultAsyncStoppedHandler(jobResultArgs);
        }

        protected override bool OnJobResultAsyncErrorHandler(JobResultArgs jobResultArgs)
        {
            IMessageCell errorMessage = jobResultArgs.ErrorMessage;
            // Only an error during installation gets a message box and may lead to deleting the
            // job.
            if (TraceJobStateMachine.TraceState == TraceJobState.Installing)
            {
                if (errorMessage != null && !errorMessage.AlreadyDisplayedInMessageBox)
                {
                    // One specific message id is shown with a resource text instead of the message
                    // cell's own text.
                    var errorText = string.Equals(errorMessage.Id.MessageId, "491522") ?
                                        new MultiLanguageString("TraceInstallMissingOBMessage", typeof(Siemens.TechTrace.Device.Plc.CultureVariant.Resources)) :
                                        errorMessage.Text;

                    ShowMessageBox(CommonIds.FeedbackService_InstallErrorTIS, new MultiLanguageString("TraceInstallFailedHeader", typeof(Siemens.TechTrace.Device.Plc.CultureVariant.Resources)), errorText);
                }
                
                // Inside a debug job call, the job is not deleted and handling falls through to
                // the error state like any other error.
                if (!InDebugTraceJobCall)
                {
                    m_LttJobDeleter(this);
                    return false; // stop further processing, because the job has been removed
                }
            }

            TraceJobStateMachine.Error();
            DisposeFileWriter();
            return true;
        }

        protected override void OnDebugTraceJobAttached()
        {
            DebugTraceJobCall(() =>
            {
                // Reading starts as soon as the job attaches; the out value is discarded.
                DebugTraceJob.StartReading(true, out _);
            });
        }

        protected override bool OnJobResultAsyncReadHandler(JobResultArgs jobResultArgs)
        {
            // The base handler runs first, and its result is returned unchanged.
            bool resultAsyncReadHandlerResult = base.OnJobResultAsyncReadHandler(jobResultArgs);
            FileSampleWriterWrapper fileSampleWriterWrapper = FileSampleWriterWrapper;
            // Null while no writer is set, in which case read results are not written to file.
            fileSampleWriterWrapper?.WriteSample();
            return resultAsyncReadHandlerResult;
        }

        protected override void BeforeOnlineLogicDetached()
        {
            // Reading is stopped before the writer is dropped.
            DebugTraceJobCall(() =>
            {
                DebugTraceJob.StopReading();
            });
            DisposeFileWriter();
        }

        private void DisposeFileWriter()
        {
            // Both fields are cleared, so file writing resumes only after a new SetSampleWriter.
            m_SampleWriter = null;
            if (m_FileSampleWriterWrapper != null)
            {
                // Unsubscribing keeps a dropped wrapper from moving this job's state machine.
                m_FileSampleWriterWrapper.OnError -= FileSampleWriterWrapperOnError;
                m_FileSampleWriterWrapper = null;
            }
        }

        private void FileSampleWriterWrapperOnError(object sender, EventArgs e)
        {
            // The wrapper has already stopped reading; this only puts the state machine into its
            // error state.
            TraceJobStateMachine.Error();
        }
    }
}
