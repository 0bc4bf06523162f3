using System;
using System.Collections.Generic;
using System.Threading;
using System.Xml;
using Siemens.Automation.Basics;
using Siemens.Welrator.Lang.IdentManager.DOLExternal.Workflow;
using Siemens.Welrator.PlcLanguages.PLInterface.Annotation;
using Siemens.Welrator.PlcLanguages.PLInterface.PLDebug;
using Siemens.Welrator.PlcLanguages.Utilities.Toolbox;
using Siemens.TechTrace.Device.Plc.S71500.ClientData;
using Siemens.TechTrace.Device.Plc.S71500.Configuration;
using Siemens.TechTrace.Device.Plc.S71500.ConfigurationInspector;
using Siemens.TechTrace.Device.Plc.S71500.Helper;
using Siemens.TechTrace.Editor.Common;
using Siemens.TechTrace.Editor.Common.DataBinding;
using Siemens.TechTrace.Editor.Common.Infrastructure.DistributedTrace;
using Siemens.TechTrace.Editor.Common.TraceManagement;
using Siemens.TechTrace.Editor.Interfaces.Strategy;
using Siemens.TechTrace.Editor.Interfaces.TraceManagement;

namespace Siemens.TechTrace.Device.Plc.S71500.Logic
{
    /// <summary>
    /// Device logic handling a trace object in online mode.
    /// </summary>
    /// <typeparam name="T">Type of the trace record.</typeparam>
    internal abstract partial class DeviceOnlineLogic<T> : DeviceLogic
        where T : ITraceRecordCommon
    {
        /// <summary>
        /// Taken from the shared DeviceFeedbackHelper instance; every message box and logging-list
        /// message of this class goes through it.
        /// </summary>
        private readonly IDeviceFeedbackHelper m_DeviceFeedbackHelper;
        /// <summary>
        /// Kept as an int so that Interlocked and Thread.VolatileRead can be used: 0 while alive, 1
        /// once disposed.
        /// </summary>
        private int m_Disposed;
        private DebugDeviceProvider m_DebugDevice;
        private IIdentDepository m_IdentDepository;
        private IIdentManagerCookie m_IdentDepositoryCookie;
        private T m_TraceOnlineRecord;
        /// <summary>
        /// Stays 0 until ReadClientData has run; GetClientDataLength returns it to the
        /// configuration container.
        /// </summary>
        private uint m_ClientDataLength;
        private IClientDataProvider m_ClientDataProvider;

        protected abstract IClientDataProvider CreateClientDataProvider();

        protected IClientDataProvider ClientDataProvider
        {
            // Created on first use by the derived class and cached; if the factory returns null,
            // it is asked again on the next access.
            get { return m_ClientDataProvider ?? (m_ClientDataProvider = CreateClientDataProvider()); }
        }

        /// <summary>
        /// Gets the class name.
        /// </summary>
        protected virtual string ClassName
        {
            get { return "DeviceOnlineLogic"; }
        }

        /// <summary>
        /// Gets or sets the ident resolver. This property is null when there is no ident depository.
        /// </summary>
        protected IIdentResolver IdentResolver
        {
            get; set;
        }

        /// <summary>
        /// Gets the debug environment.
        /// </summary>
        protected DebugDeviceProvider DebugDeviceProvider
        {
            get
            {
                CheckDisposed();
                return m_DebugDevice;
            }
        }

        /// <summary>
        /// Gets or sets the online trace record.
        /// </summary>
        protected T TraceOnlineRecord
        {
            get
            {
                CheckDisposed();
                return m_TraceOnlineRecord;
            }
            private set
            {
                m_TraceOnlineRecord = value;
            }
        }

        /// <summary>
        /// Gets or sets whether the record name of the online trace should be stored in the trace configuration.
        /// </summary>
        protected bool KeepRecordName
        {
            get; set;
        }

        /// <summary>
        /// Gets whether this instance has been disposed.
        /// </summary>
        protected bool Disposed
        {
            // A volatile read, so a disposal made on another thread is seen here.
            get { return Thread.VolatileRead(ref m_Disposed) == 1; }
        }

        /// <summary>
        /// Gets the state of the trace job, or NotStarted if there is nor trace record assigned.
        /// </summary>
        internal TraceJobState TraceJobState
        {
            get
            {
                CheckDisposed();
                // A logic without an assigned record reports NotStarted instead of failing.
                return TraceOnlineRecord != null ? TraceOnlineRecord.JobState : TraceJobState.NotStarted;
            }
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="DeviceOnlineLogic{T}"/> class.
        /// </summary>
        /// <param name="properties">Descriptions of the properties.</param>
        /// <param name="workingContext">Working context.</param>
        /// <param name="deviceInformation">Device information.</param>
        /// <param name="debugService">Debug service.</param>
        protected DeviceOnlineLogic(IEnumerable<HostedPropertyDescriptor> properties, IWorkingContext workingContext, ITraceDeviceInformation deviceInformation, IDebugService debugService)
            : base(properties, workingContext, deviceInformation)
        {
            ExceptionHelper.ThrowIfNull(debugService, "debugService");

            // The debug device is obtained once per instance and released only in OnDispose.
            m_DebugDevice = new DebugDeviceProvider(debugService.GetDevice(deviceInformation.CoreObject), deviceInformation.DeviceName);

            m_DeviceFeedbackHelper = DeviceFeedbackHelper.Instance;
        }

        /// <summary>
        /// Disposes a <see cref="DeviceOnlineLogic{T}"/> instance.
        /// </summary>
        protected override void OnDispose()
        {
            // Only the first call swaps 0 to 1, so the debug device is disposed once even if
            // OnDispose runs twice or from two threads.
            if (Interlocked.CompareExchange(ref m_Disposed, 1, 0) == 0)
            {
                ((IDisposable)m_DebugDevice).Dispose();
                m_DebugDevice = null;
            }
            // The base part runs on every call; it checks for null, so repeating it does no harm.
            base.OnDispose();
        }

        /// <summary>
        /// Method for feedback via a message box.
        /// </summary>
        /// <param name="messageId">Message ID.</param>
        /// <param name="title">Title.</param>
        /// <param name="content">Content.</param>
        protected virtual void ShowMessageBox(string messageId, MultiLanguageString title, MultiLanguageString[] content)
        {
            m_DeviceFeedbackHelper.LogDialogBoxMessage(FeedbackService, messageId, title, content);
        }


        /// <summary>
        /// Creates the wrapper for device configuration.
        /// </summary>
        /// <returns>Wrapper depending on the device configuration version</returns>
        protected override IBaseConfigurationContainer CreateConfigurationContainer()
        {
            // The length is passed as a delegate, so the container always sees the value from the
            // latest ReadClientData, not the 0 present at creation.
            return new Configuration.Standard.ConfigurationContainer(this, TraceDeviceInformation, true, false, true, GetClientDataLength);
        }

        /// <summary>
        /// Completes updating this instance.
        /// </summary>
        protected override void UpdateFinish()
        {
            CheckDisposed();
            // Re-reads from the current record before the base re-enables DeviceDataChanged, so
            // this read raises no device data change. ReadConfiguration throws if no record has
            // been assigned yet.
            ReadConfiguration(TraceOnlineRecord, false);
            base.UpdateFinish();
        }

        /// <summary>
        /// Retrieves the size of the ClientDataBlock.
        /// </summary>
        /// <returns>Size of the ClientDataBlock.</returns>
        protected override uint GetClientDataLength()
        {
            CheckDisposed();
            return m_ClientDataLength;
        }

        /// <summary>
        /// When overridden in a derived class, returns a service object or <see langword="null"/> if no service is available.
        /// </summary>
        /// <param name="serviceType">Requested service type.</param>
        /// <returns>Service object or <see langword="null"/>.</returns>
        protected override object GetService(Type serviceType)
        {
            CheckDisposed();

            // Checked before the base, which answers only the base configuration types; the
            // standard container interface is served by the same Configuration object.
            if (serviceType == typeof(Configuration.Standard.IConfigurationContainer))
            {
                return Configuration;
            }

            if (serviceType == typeof(IIdentResolver))
            {
                // Null while there is no ident depository.
                return IdentResolver;
            }

            return base.GetService(serviceType);
        }
        
        /// <summary>
        /// Reads data from the online trace record
        /// </summary>
        /// <param name="record">Online trace record.</param>
        protected void ReadRecord(T record)
        {
            CheckDisposed();
            // Stored before reading, so TraceJobState and UpdateFinish use the new record even if
            // the read throws.
            TraceOnlineRecord = record;
            ReadConfiguration(record, false);
        }

        /// <summary>
        /// Reads the ClientData.
        /// </summary>
        /// <param name="clientDataReader">Client data reader.</param>
        protected void ReadClientData(ClientDataReader clientDataReader)
        {
            CheckDisposed();

            // Stored before the provider reads, so GetClientDataLength already returns the new
            // length inside the callbacks it invokes.
            m_ClientDataLength = clientDataReader.ClientDataLength;
            ClientDataProvider.ReadClientData(clientDataReader, CreateIdentDepository, ReadClientDeviceConfiguration);
        }

        /// <summary>
        /// Reads information from XmlReader.
        /// </summary>
        /// <param name="xmlReader">Xml reader.</param>
        protected void ReadClientDeviceConfiguration(XmlReader xmlReader)
        {
            CheckDisposed();

            // Overwrites the version taken from the record with the version found in the client
            // data.
            FoundVersion = Configuration.ReadDeviceData(xmlReader, true);
        }

        /// <summary>
        /// Deletes the Ident depository.
        /// </summary>
        protected void DeleteIdentDepository()
        {
            // Cleared first, so GetService no longer hands out the resolver while the depository
            // is being released.
            IdentResolver = null;
            if (m_IdentDepositoryCookie != null)
            {
                m_IdentDepositoryCookie.Dispose();
                m_IdentDepositoryCookie = null;
            }
            // While the working context is detached or detaching, the unload is skipped and
            // m_IdentDepository keeps its reference.
            if (m_IdentDepository != null
                && !WorkingContext.IsDetached
                && !WorkingContext.IsDetaching)
            {
                WorkingContext.DlcManager.Unload((IDlc)m_IdentDepository);
                m_IdentDepository = null;
            }
        }

        /// <summary>
        /// Creates the ident depository over the ident manager's xml of the signals' tags, registered at the device,
        /// and resolves the idents through it; with no xml there is no depository.
        /// </summary>
        /// <param name="identManagerXml">The ident manager's xml.</param>
        protected void CreateIdentDepository(string identManagerXml)
        {
            CheckDisposed();
            DeleteIdentDepository();
            if (string.IsNullOrEmpty(identManagerXml))
            {
                return;
            }

            m_IdentDepository = WorkingContext.DlcManager.LoadDlc<IIdentDepository>(CommonIds.IdentDepository, false);
            m_IdentDepositoryCookie = m_IdentDepository.Register(TraceDeviceInformation.CoreObject);
            IdentResolver = new IdentDepositoryResolver(m_IdentDepository, m_IdentDepository.XmlExportImport.GetIdentsForXml(identManagerXml));
        }

        /// <summary>
        /// Displays an titled feedback in a message box.
        /// </summary>
        /// <param name="messageId">Message id.</param>
        /// <param name="title">Title.</param>
        protected void ShowMessageBox(string messageId, MultiLanguageString title)
        {
            // An empty array, not null, is passed when there is no content.
            ShowMessageBox(messageId, title, new MultiLanguageString[0]);
        }

        /// <summary>
        /// Displays an titled feedback with a content in a message box.
        /// </summary>
        /// <param name="messageId">Message id.</param>
        /// <param name="title">Title.</param>
        /// <param name="singleContent">Singleline content.</param>
        protected void ShowMessageBox(string messageId, MultiLanguageString title, MultiLanguageString singleContent)
        {
            MultiLanguageString[] content = new MultiLanguageString[] { singleContent };

            ShowMessageBox(messageId, title, content);
        }

        /// <summary>
        /// Method for feedback via logging list.
        /// </summary>
        /// <param name="messageId">Message ID.</param>
        /// <param name="errorNumber">ErrorNumber.</param>
        /// <param name="additionalContent">Parameter Data.</param>
        protected void LogListMessage(string messageId, int errorNumber, object additionalContent = null)
        {
            m_DeviceFeedbackHelper.LogListMessage(FeedbackService, messageId, errorNumber, additionalContent);
        }

        /// <summary>
        /// Throws an <see cref="ObjectDisposedException"/> if this instance has been disposed.
        /// </summary>
        protected void CheckDisposed()
        {
            if (Disposed)
            {
                // ClassName is reported as the object name of the exception, so derived classes
                // can override it to name themselves.
                throw new ObjectDisposedException(ClassName);
            }
        }
    }
}
