/*
 * Builds an object's fingerprint container on first use and saves it only when the container asks.
 * The first read of Container creates the container, fills it from the XML in the object's data
 * store and keeps it. A save request from the container goes to a flush coordinator, made on the
 * first request, which later calls WriteFingerprints. That method replaces the data store, takes a
 * new data version and marks the object created. GetService and the Update methods go through the
 * same Container property, so any of them can start the load.
 */
namespace Siemens.Welrator.PlcLanguages.FingerprintService
{
    using System;
    using System.Collections.Generic;
    using System.IO;
    using System.Linq;
    using Siemens.Automation.Basics;
    using Siemens.Automation.ObjectFrame;
    using Siemens.Automation.ObjectFrame.BusinessLogic;
    using Siemens.Welrator.PlcLanguages.Fingerprint;
    using Siemens.Welrator.PlcLanguages.Fingerprints;
    using Siemens.Welrator.PlcLanguages.FingerprintService.DataStoreAbstraction;
    using Siemens.Welrator.PlcLanguages.FingerprintService.Serialization;
    using Siemens.Welrator.PlcLanguages.FingerprintService.Support;
    using Siemens.Welrator.PlcLanguages.FingerprintService.Trace;

    /// <summary>
    /// The business logic of an object's fingerprints: a fingerprint container whose data is read from the object's
    /// data store when first needed and written back (with a new data version, marked created) when the container
    /// asks to save, through the flush coordinator of the object. Serves the container and the fingerprint update.
    /// </summary>
    internal sealed class FingerprintBL : IBusinessLogicObject, IServiceProvider, IUpdateFingerprints
    {
        private const string ClassNameForTrace = "FingerprintService.FingerprintBL";

        /// <summary>The version of the data stores written (the only serializer is that of major version 1).</summary>
        private static readonly Version s_DataStoreVersion = new Version(1, 0, 0, 0);

        private readonly IDataBaseAbstractionLayer m_DataLayer;
        private readonly int m_ServiceCookie;
        private readonly IWorkingContext m_WorkingContext;
        private readonly Func<long> m_GetNewDataVersion;
        private readonly Func<FingerprintInfrastructureOperationMode> m_OperationModeProvider;
        private readonly ITraceInfrastructure m_TraceService;
        /// <summary>
        /// Null until Container is first read; WriteFingerprints relies on this to skip objects
        /// whose fingerprints were never loaded.
        /// </summary>
        private FingerprintContainer m_Container;
        private FlushCoordinatorBase m_FlushCoordinator;

        public FingerprintBL(IDataBaseAbstractionLayer dataLayer, int serviceCookie, IWorkingContext workingContext, Func<long> getNewDataVersion,
                             Func<FingerprintInfrastructureOperationMode> operationModeProvider, ITraceInfrastructure traceService = null)
        {
            m_DataLayer = dataLayer ?? throw new ArgumentNullException(nameof(dataLayer));
            m_WorkingContext = workingContext ?? throw new ArgumentNullException(nameof(workingContext));
            m_GetNewDataVersion = getNewDataVersion ?? throw new ArgumentNullException(nameof(getNewDataVersion));
            m_OperationModeProvider = operationModeProvider ?? throw new ArgumentNullException(nameof(operationModeProvider));
            m_ServiceCookie = serviceCookie;
            m_TraceService = traceService;
            // Taken from the data layer here, but the setter lets the object frame assign it
            // later.
            CoreObject = dataLayer.DataBaseObject;
        }

        public ICoreObject CoreObject { get; set; }

        public object GetService(Type serviceType)
        {
            if (serviceType == null)
            {
                throw new ArgumentNullException(nameof(serviceType));
            }
            // Requests for any type this object implements, object included, return before the
            // container is touched, so they never cause the data store to be read.
            if (serviceType.IsInstanceOfType(this))
            {
                return this;
            }
            // Any other type forces the container to load; the result is null when the container
            // does not implement the type either.
            FingerprintContainer container = Container;
            return serviceType.IsInstanceOfType(container) ? container : null;
        }

        /// <summary>
        /// Each Update overload reads Container, so the first call may also deserialize the stored
        /// fingerprints before computing.
        /// </summary>
        void IUpdateFingerprints.Update()
        {
            ((IFingerprintContainer)Container).ComputeFingerprints();
        }

        void IUpdateFingerprints.Update(FingerprintId fingerprintToUpdate)
        {
            ((IFingerprintContainer)Container).ComputeFingerprint(fingerprintToUpdate);
        }

        void IUpdateFingerprints.Update(IEnumerable<FingerprintId> fingerprintsToUpdate)
        {
            ((IFingerprintContainer)Container).ComputeFingerprints(fingerprintsToUpdate);
        }

        private FingerprintContainer Container
        {
            get
            {
                if (m_Container == null)
                {
                    var infrastructureServices = m_WorkingContext.DlcResolver.Get<IFingerprintInfrastructureServices>();
                    // The save callback ignores its argument and only asks the coordinator for a
                    // flush; the actual write happens when the coordinator calls
                    // WriteFingerprints.
                    var container = new FingerprintContainer(m_DataLayer.ConfigurationData, infrastructureServices, m_GetNewDataVersion, m_OperationModeProvider,
                                                             dataSaveRequest: _ => FlushCoordinator.RequestDataFlush())
                    {
                        TraceService = m_TraceService
                    };
                    // Stored data is integrated before the field is set, so if reading or
                    // deserializing throws, m_Container stays null and the next access tries
                    // again.
                    container.IntegrateDataFromStorage(ReadStoredFingerprints());
                    m_Container = container;
                }
                return m_Container;
            }
        }

        private FlushCoordinatorBase FlushCoordinator
        {
            get
            {
                if (m_FlushCoordinator == null)
                {
                    // The coordinator gets WriteFingerprints as its write callback; it is created
                    // on the first save request, not in the constructor.
                    m_FlushCoordinator = FlushCoordinatorFactory.CreateInstance(m_DataLayer.DataBaseObject, m_ServiceCookie, WriteFingerprints);
                    m_FlushCoordinator.TraceService = m_TraceService;
                }
                return m_FlushCoordinator;
            }
        }

        /// <summary>The fingerprints kept in the data store; none where nothing was stored yet.</summary>
        private IList<FingerprintData> ReadStoredFingerprints()
        {
            VersionedDataStore dataStore = m_DataLayer.DataStore;
            // A store with the version of a null or empty stream has nothing to deserialize, so an
            // empty list is returned instead.
            if (dataStore.Version == VersionedDataStore.VersionOfNullOrEmptyStream)
            {
                return new List<FingerprintData>();
            }
            using (Stream stream = new VersionedDataStream(dataStore).GetReadStream())
            {
                // ToList runs inside the using block, so every entry is read before the stream is
                // disposed.
                return DatabaseXmlSerializer.DeserializeFromStream(stream).ToList();
            }
        }

        private void WriteFingerprints()
        {
            FingerprintContainer container = m_Container;
            // Without a container nothing was loaded or changed in memory, so the stored data is
            // left untouched.
            if (container == null)
            {
                return;
            }
            m_TraceService?.TraceDebug?.Trace(ClassNameForTrace + '.' + nameof(WriteFingerprints), $"{m_TraceService.ObjectTraceId} - Storing fingerprints - ServiceID: {m_ServiceCookie}");
            // The store is replaced first, then given a new data version, then marked created; for
            // example, with a last handed-out version of 100, the stored data gets version 101.
            m_DataLayer.DataStore = VersionedDataStore.CreateInstance(container.RawFingerprintData().ToList(), s_DataStoreVersion);
            m_DataLayer.DataVersion = m_GetNewDataVersion();
            m_DataLayer.ValidState = (byte)ECompileState.CREATED;
        }
    }
}
