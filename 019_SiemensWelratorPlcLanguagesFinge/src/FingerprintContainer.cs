/*
 * Keeps one mutable record per supported fingerprint id and hands callers fresh IFingerprint
 * snapshots of those records. It can also invalidate, recompute and merge records loaded from
 * storage. The record dictionary is built on first access from the ids the infrastructure services
 * support for the current configuration's levels. Clearing it, which ResetSupportedFingerprints
 * and IntegrateDataFromStorage do, makes the next access rebuild it. Recomputation in every public
 * entry point goes through DoComputation, which fills a record from a data source and sink created
 * by the services. A static computation then raises FingerprintChanged and calls either the
 * save-request or the in-memory callback. The operation-mode, suspension and override delegates
 * are read again on each call, so changes to them take effect at once.
 */
namespace Siemens.Welrator.PlcLanguages.FingerprintService
{
    #region using directives

    using System;
    using System.Collections.Generic;
    using System.Linq;
    using Fingerprints;
    using Context.LifetimeControlled;
    using Trace;
    using Extensions;
    using System.Diagnostics;

    #endregion using directives

    /// <summary>
    /// Each time the debugger renders this object it invokes the configuration provider delegate.
    /// </summary>
    [DebuggerDisplay("Configuration = {ContainerConfiguration}")]
    internal class FingerprintContainer
        :
        IFingerprintContainer,
        IFingerprintProvider, 
        IFingerprintContainerDynamic,
        IFingerprintContainerResetter
    {
        #region private variables
        /// <summary>
        /// Also cast to IFingerprintInfrastructureServicesInternal when building the dictionary and
        /// creating data sources, so the instance passed in must implement that interface or those
        /// casts throw InvalidCastException.
        /// </summary>
        private IFingerprintInfrastructureServices m_FingerprintInfrastructureServices;
        /// <summary>
        /// Not cached: every read of ContainerConfiguration calls this delegate again.
        /// </summary>
        private readonly Func<ConfigurationData> m_ContainerConfigurationProvider;
        /// <summary>
        /// Invoked once after each invalidation call and after each static computation inside a
        /// transaction.
        /// </summary>
        private readonly Action<IFingerprintContainer> DataSaveRequest;
        /// <summary>
        /// Invoked after each static computation outside a transaction.
        /// </summary>
        private readonly Action InMemoryDataAvailable;
        /// <summary>
        /// Each invalidated record draws its own new version, while a freshly built dictionary
        /// shares one version across all its records.
        /// </summary>
        private readonly Func<long> GetNewDataVersion;
        /// <summary>
        /// Not null-checked in the constructor; CanInvalidateFingerprints and IsReadOnlyContainer
        /// invoke it on every use.
        /// </summary>
        private readonly Func<FingerprintInfrastructureOperationMode> m_OperationModeProviderFunc;
        /// <summary>
        /// When it returns true, enumerating Fingerprints yields blank records instead of the
        /// stored ones.
        /// </summary>
        private readonly Func<bool> IsInvalidOverride;
        private readonly Func<bool> m_IsComputationSuspended;
        /// <summary>
        /// Checked at the start of each compute entry point, so suspension stops new computations
        /// without touching stored data.
        /// </summary>
        private bool IsComputationSuspended => m_IsComputationSuspended();
        /// <summary>
        /// Null means the supported set is not built yet; only the FingerprintDataDictionary getter
        /// fills it.
        /// </summary>
        private IDictionary<FingerprintId, FingerprintData> m_FingerprintDataDictionary;
        private const string ClassNameForTrace = "FingerprintService.FingerprintContainer";
        #endregion private variables

        /// <summary>
        /// Optional; every trace call goes through null-conditional access, so a null service just
        /// disables tracing.
        /// </summary>
        internal ITraceInfrastructure TraceService { get; set; }

        /// <summary>
        /// The configuration, services and version providers are required; optional callbacks are
        /// replaced by shared static no-op delegates so call sites need no null checks.
        /// </summary>
        public FingerprintContainer(Func<ConfigurationData> configurationDataProvider,
                                    IFingerprintInfrastructureServices fingerprintInfrastructureServices,
                                    Func<long> dataVersionGenerator,
                                    Func<FingerprintInfrastructureOperationMode> operationModeProvider,
                                    Action<IFingerprintContainer> dataSaveRequest = null,
                                    Action notifyInMemoryDataAvailable = null,
                                    Func<bool> isInvalidOverride=null,
                                    Func<bool> isComputationSuspended = null)
        {
            if (configurationDataProvider == null)
            {
                throw new ArgumentNullException(nameof(configurationDataProvider));
            }

            if (fingerprintInfrastructureServices == null)
            {
                throw new ArgumentNullException(nameof(fingerprintInfrastructureServices));
            }

            if(dataVersionGenerator == null)
            {
                throw new ArgumentNullException(nameof(dataVersionGenerator));
            }

            this.DataSaveRequest = dataSaveRequest ?? s_DummyContainerAction;
            this.InMemoryDataAvailable = notifyInMemoryDataAvailable ?? s_DummyAction;
            this.GetNewDataVersion = dataVersionGenerator;
            this.m_OperationModeProviderFunc = operationModeProvider;
            this.m_FingerprintInfrastructureServices = fingerprintInfrastructureServices;
            this.m_ContainerConfigurationProvider = configurationDataProvider;
            this.IsInvalidOverride = isInvalidOverride ?? s_DefaultsFalse;
            this.m_IsComputationSuspended = isComputationSuspended ?? s_DefaultsFalse;
        }
        
      
        /// <summary>
        /// Its VersionString is stamped onto records on invalidation and on computation; while this
        /// is null the records get a null product version.
        /// </summary>
        public IVersionDescription ProductVersion { get; internal set; }        
        #region IFingerprintProvider

        /// <inheritdoc/>
        IEnumerable<IFingerprint> IFingerprintProvider.Fingerprints
        {
            // Deferred iterator: the read-only flag and override are read once, when enumeration
            // starts, and each item is a new snapshot, so later record changes do not show in
            // items already yielded.
            get
            {
                var isReadOnlyContainer = this.IsReadOnlyContainer;
                // A blank FingerprintData is enabled and invalid with no raw data; in a read-only
                // container FingerprintFromFingerprintData turns that into a disabled fingerprint
                // because RawData is null.
                var shouldReturnInvalidFingerprints = this.IsInvalidOverride();
                foreach (KeyValuePair<FingerprintId, FingerprintData> fingerprintIdDataPair in this.FingerprintDataDictionary)
                {
                    if (shouldReturnInvalidFingerprints)
                    {
                        yield return FingerprintData.FingerprintFromFingerprintData(
                            new FingerprintData(fingerprintIdDataPair.Key),
                            isReadOnlyContainer);
                    }
                    else
                    {
                        yield return FingerprintData.FingerprintFromFingerprintData(
                            fingerprintIdDataPair.Value,
                            isReadOnlyContainer);
                    }
                }
            }
        }

        /// <inheritdoc/>
        ConfigurationData IFingerprintProvider.ContainerConfiguration => this.ContainerConfiguration;

        event EventHandler<FingerprintEventArgs> IFingerprintProvider.FingerprintChanged
        {
            add
            {
                // Null handlers are ignored, and removal is skipped when nobody is subscribed.
                if (value != null)
                {
                    this.m_FingerprintChanged += value;
                }
            }
            remove
            {
                if (this.m_FingerprintChanged != null)
                {
                    this.m_FingerprintChanged -= value;
                }
            }
        }

        /// <inheritdoc/>
        IFingerprint IFingerprintProvider.TryGetFingerprint(FingerprintId fingerprintId)
        {
            // An unsupported id gives null; a supported one gives a snapshot built from the
            // current record, even if that record is invalid.
            if (!this.FingerprintDataDictionary.TryGetValue(fingerprintId, out FingerprintData value))
            {
                return null;
            }

            return FingerprintData.FingerprintFromFingerprintData(value, this.IsReadOnlyContainer);
        }

        #endregion IFingerprintProvider

        #region IFingerprintContainer

        void IFingerprintContainer.InvalidateFingerprint(FingerprintId fingerprintId)
        {
            // In ReadOnly mode nothing is changed, no event is raised and no save is requested;
            // only a warning is traced.
            if (!this.CanInvalidateFingerprints)
            {
                // there is no chance to calculate the fingerprint sensible, so notification is uninteresting as well
                this.TraceService?.TraceWarning?.Trace(ClassNameForTrace + ".IFingerprintContainer.InvalidateFingerprint(FingerprintId)",
                        $"{this.TraceService.ObjectTraceId} - Failed to invalidate fingerprint: {FingerprintId.GetConfigurationName(fingerprintId)}!");
                return;
            }

            using (var lambda = new MethodEnterExitLogger(this.TraceService, ClassNameForTrace + ".IFingerprintContainer.InvalidateFingerprint(FingerprintId)"))
            {
                if (this.FingerprintDataDictionary.TryGetValue(fingerprintId, out FingerprintData data))
                {
                    // The record is cleared and marked enabled and invalid with a new data
                    // version, so a later compute pass in Invalid mode will recompute it.
                    this.InvalidateFingerprintData(data, this.GetNewDataVersion(), this.ProductVersion?.VersionString);
                    this.TraceService?.TraceDebug?.Trace(ClassNameForTrace + ".IFingerprintContainer.InvalidateFingerprint(FingerprintId)",
                                                            $"{this.TraceService.ObjectTraceId} - Invalidated ID: {FingerprintId.GetConfigurationName(fingerprintId)} " +
                                                            $"DataVersion: {data.DataVersion}");

                    this.FireFingerprintChangedEvent(fingerprintId, isInsideTransaction: true);
                }

                // Save is requested even when the id is unsupported and nothing changed.
                DataSaveRequest(this);
            }
        }

        void IFingerprintContainer.InvalidateFingerprints(IEnumerable<FingerprintId> fingerprintIds)
        {
            // The null check comes before the mode check, so a null list throws even in ReadOnly
            // mode.
            if (fingerprintIds == null)
            {
                throw new ArgumentNullException(nameof(fingerprintIds), "The parameter must not be NULL!");
            }

            if (!this.CanInvalidateFingerprints)
            {
                // there is no chance to calculate the fingerprint sensible, so notification is uninteresting as well
                this.TraceService?.TraceWarning?.Trace(ClassNameForTrace + ".IFingerprintContainer.InvalidateFingerprints(IEnumerable<FingerprintId>)",
                        $"{this.TraceService.ObjectTraceId} - Failed to invalidate fingerprints: {FingerprintId.GetConfigurationNames(fingerprintIds, "; ")}!");
                return;
            }

            using (var lambda = new MethodEnterExitLogger(this.TraceService, ClassNameForTrace + ".IFingerprintContainer.InvalidateFingerprints(IEnumerable<FingerprintId>)"))
            {
                // Each found id draws its own data version and raises its own event; a duplicate
                // id is invalidated and announced twice. Unsupported ids are silently skipped.
                foreach (FingerprintId fingerprintId in fingerprintIds)
                {
                    if (this.FingerprintDataDictionary.TryGetValue(fingerprintId, out FingerprintData data))
                    {
                        this.InvalidateFingerprintData(data, this.GetNewDataVersion(), this.ProductVersion?.VersionString);
                        this.TraceService?.TraceDebug?.Trace(ClassNameForTrace + ".IFingerprintContainer.InvalidateFingerprints(IEnumerable<FingerprintId>)",
                                                  $"{this.TraceService.ObjectTraceId} - Invalidated ID: {data.Id} - DataVersion: {data.DataVersion}");

                        this.FireFingerprintChangedEvent(fingerprintId, isInsideTransaction: true);
                    }
                }

                // A single save request covers the whole batch.
                DataSaveRequest(this);
            }
        }

        /// <inheritdoc/>
        IFingerprint IFingerprintContainer.ComputeFingerprint(FingerprintId fingerprintId)
        {
            // Returns null when suspended, when the id is unsupported, or when the configuration
            // is invalid.
            using (var lambda = new MethodEnterExitLogger(this.TraceService, ClassNameForTrace + ".IFingerprintContainer.ComputeFingerprint(FingerprintId)"))
            {
                // do not compute the fingerprint when the infra is in "suspend computation" mode
                if (this.IsComputationSuspended)
                {
                    return null;
                }

                this.TraceService?.TraceDebug?.Trace(ClassNameForTrace + ".IFingerprintContainer.ComputeFingerprint(FingerprintId)",
                                          $"{this.TraceService.ObjectTraceId} - Computing Id: {FingerprintId.GetConfigurationName(fingerprintId)}");
                // A null dynamic parameter makes DoComputation work on the stored record itself
                // and raise notifications, rather than on a private copy.
                return ((IFingerprintContainerDynamic)this).ComputeFingerprint(fingerprintId, null);
            }
        }

        /// <inheritdoc/>
        void IFingerprintContainer.ComputeFingerprints()
        {
            using (var lambda = new MethodEnterExitLogger(this.TraceService, ClassNameForTrace + ".IFingerprintContainer.ComputeFingerprints()"))
            {
                // do not compute the fingerprint when the infra is in "suspend computation" mode
                if (this.IsComputationSuspended)
                {
                    return;
                }

                using (var contextCache = new ContextCacheImpl())
                {
                    // Only the ids of the snapshots are used. Because the mode is Invalid, only
                    // records that are enabled and invalid are recomputed; valid ones are returned
                    // untouched.
                    foreach (IFingerprint fingerprint in ((IFingerprintProvider)this).Fingerprints)
                    {
                        // Runs outside a transaction, so each recomputed record triggers the
                        // in-memory callback instead of a save request.
                        DoComputation(fingerprint.Id, FingerprintComputeMode.Invalid, false, contextCache);
                    }
                }
            }
        }

        /// <inheritdoc/>
        void IFingerprintContainer.ComputeFingerprints(IEnumerable<FingerprintId> fingerprintIds)
        {
            using (var lambda = new MethodEnterExitLogger(this.TraceService, ClassNameForTrace + ".IFingerprintContainer.ComputeFingerprints(IEnumerable<FingerprintId>)"))
            {
                // do not compute the fingerprint when the infra is in "suspend computation" mode
                if (this.IsComputationSuspended || fingerprintIds == null)
                {
                    return;
                }

                // One cache is shared by all computations in this call and disposed when the loop
                // ends.
                using (var contextCache = new ContextCacheImpl())
                {
                    foreach (var fingerprintId in fingerprintIds)
                    {
                        DoComputation(fingerprintId, FingerprintComputeMode.Invalid, false, contextCache);
                    }
                }
            }
        }

        void IFingerprintContainerResetter.ResetSupportedFingerprints()
        {
            // Discards all computed data without raising events; the next access rebuilds the
            // supported set from the current configuration.
            m_FingerprintDataDictionary = null;
        }

        #endregion IFingerprintContainer

        #region IFingerprintContainerDynamic

        IFingerprint IFingerprintContainerDynamic.ComputeFingerprint(FingerprintId fingerprintId, object dynamicComputationParameter)
        {
            using (var lambda = new MethodEnterExitLogger(this.TraceService, ClassNameForTrace + ".IFingerprintContainerDynamic.ComputeFingerprint(FingerprintId, object)"))
            {
                // do not compute the fingerprint when the infra is in "suspend computation" mode
                if (this.IsComputationSuspended)
                {
                    return null;
                }

                using (var contextCache = new ContextCacheImpl())
                {
                    // With a non-null parameter DoComputation works on a clone, so the stored
                    // record and subscribers never see a dynamic result.
                    FingerprintData data = this.DoComputation(fingerprintId,
                                                              computeMode: FingerprintComputeMode.Invalid,
                                                              isInsideTransaction: false,
                                                              computationContextCache: contextCache,
                                                              dynamicComputationParameter: dynamicComputationParameter);
                    if (data == null)
                    {
                        return null;
                    }

                    return FingerprintData.FingerprintFromFingerprintData(data, this.IsReadOnlyContainer);
                }
            }
        }
        #endregion IFingerprintContainerDynamic

        /// <summary>
        /// Looks up the record and picks either the stored instance (static) or a clone (dynamic).
        /// It recomputes only when asked to and fills the record from the source's result. Only for
        /// static runs does it then notify subscribers and the save or in-memory callback.
        /// </summary>
        internal FingerprintData DoComputation(FingerprintId fingerprintId, FingerprintComputeMode computeMode, bool isInsideTransaction, IContextCache computationContextCache, object dynamicComputationParameter = null)
        {
            FingerprintData data = null;

            if (!this.FingerprintDataDictionary.TryGetValue(fingerprintId, out data))
            {
                // the fingerprint is not supported by the object -> no computation
                return null;
            }

            FingerprintData resultData;
            // In ReadOnly mode a static request never computes; it returns the stored record as it
            // is.
            if (dynamicComputationParameter == null)
            {
                if (this.IsReadOnlyContainer)
                {
                    return data;
                }
                resultData = data;
            }
            else
            {
                // The clone keeps the stored record unchanged while a dynamic parameter changes
                // the data.
                resultData = (FingerprintData)data.Clone();
            }

            // check if there is a reason for recomputation:
            //      - containing a dynamic parameter
            //      - all requested
            //      - invalid and requested to compute only invalid
            if (dynamicComputationParameter != null || computeMode == FingerprintComputeMode.All
                || (computeMode == FingerprintComputeMode.Invalid
                    && resultData.IsEnabled
                    && resultData.ValidState == ValidityState.Invalid))
            {
                ConfigurationData configurationData = ContainerConfiguration;
                // A supported id still yields null while the configuration is invalid, and the
                // record is left as it was.
                if (configurationData.IsValid == false)
                {
                    return null;
                }

                try
                {
                    var computationContext = new FingerprintComputationContext(resultData.Id, this, this.m_FingerprintInfrastructureServices, isInsideTransaction,
                        computationContextCache);

                    using (var sink = this.m_FingerprintInfrastructureServices.CreateDataSink(configurationData, computationContext))
                    {
                        // The cast requires the created source to implement
                        // IFingerprintDataSourceDynamic; otherwise an InvalidCastException
                        // escapes, because only DataSinkNotReadyException with TryLater is caught.
                        var source = (IFingerprintDataSourceDynamic)((IFingerprintInfrastructureServicesInternal)this.m_FingerprintInfrastructureServices).CreateDataSourceForFingerprint(configurationData, computationContext);

                        var result = source.ProvideData(sink, dynamicComputationParameter);

                        // Raw data and fragments are kept only when the source both supports the
                        // fingerprint and delivered valid data; in every other case they are
                        // cleared and the record marked invalid. DataVersion is not changed by a
                        // computation.
                        if (result.IsSupported && result.IsDataValid)
                        {
                            resultData.RawData = sink.ComputeRawData();
                            resultData.ValidState = ValidityState.Valid;
                            resultData.Fragments = FragementsFromDataSink(sink);
                        }
                        else
                        {
                            resultData.RawData = null;
                            resultData.ValidState = ValidityState.Invalid;
                            resultData.Fragments = null;
                        }

                        // A source that reports the fingerprint as unsupported leaves the record
                        // disabled, so later Invalid-mode passes skip it until an invalidation
                        // re-enables it.
                        resultData.IsEnabled = result.IsSupported;
                        resultData.ProductVersion = this.ProductVersion?.VersionString;
                        resultData.ProviderVersion = GetDataSourceVersionOrNull(source as IVersionInfoProvider);
                    }

                    this.TraceService?.TraceDebug?.Trace(ClassNameForTrace + ".DoComputation(FingerprintId, FingerprintComputeMode, bool, IComputationContextCache, object)",
                        $"{this.TraceService.ObjectTraceId} - FingerprintId {FingerprintId.GetConfigurationName(fingerprintId)} - ValidState: {resultData.ValidState} - Enabled: {resultData.IsEnabled} - DataVersion: {data.DataVersion} - Dynamic: {dynamicComputationParameter != null}!");


                }
                catch (DataSinkNotReadyException notReadyException) when (notReadyException.TryLater)
                {
                    // tolerable, fingerprint destroyed but still enabled and not invalid:
                    // - there can still be a computation by the dynamic computation
                    // - we might get an OnIdle later
                    this.TraceService?.TraceWarning?.Trace(ClassNameForTrace + ".DoComputation(FingerprintId, FingerprintComputeMode, bool, IComputationContextCache, object)",
                                              $"{this.TraceService.ObjectTraceId} - FingerprintId {FingerprintId.GetConfigurationName(fingerprintId)} - DataSink reported a NotReady-TryLater exception!");
                    // The caller gets a new blank record that is enabled and invalid, not the
                    // stored one, and no event or callback fires on this path.
                    return new FingerprintData(fingerprintId) { ValidState = ValidityState.Invalid, IsEnabled = true };
                }

                // Dynamic results are private copies, so only static computations notify.
                if (dynamicComputationParameter == null)
                {
                    this.FireFingerprintChangedEvent(resultData.Id, isInsideTransaction);

                    if (isInsideTransaction)
                    {
                        // Inside a transaction the change is saved; outside, listeners are only
                        // told that fresh data is in memory.
                        DataSaveRequest(this);
                    }
                    else
                    {
                        InMemoryDataAvailable();
                    }
                }
            }

            // This is the stored record for static runs or the clone for dynamic runs, whether it
            // was recomputed or not.
            return resultData;
        }

        /// <summary>
        /// Integrates the fingerprint data.
        /// </summary>
        internal void IntegrateDataFromStorage(IEnumerable<FingerprintData> fingerprintsFromStorage)
        {
            // Records missing from storage draw their versions from the container's own generator.
            IntegrateDataFromStorage(fingerprintsFromStorage, this.GetNewDataVersion);
        }
            
        /// <summary>
        /// Integrates the fingerprint data.
        /// </summary>
        internal void IntegrateDataFromStorage(IEnumerable<FingerprintData> fingerprintsFromStorage, Func<long> dataVersionGeneratorForNotStoredFingerprints)
        {
            using (var lambda = new MethodEnterExitLogger(this.TraceService, ClassNameForTrace + ".IntegrateDataFromStorage"))
            {
                var fingerprintIdsFromStorage = new List<FingerprintId>();
                var fingerprintIdsToCalculate = new List<FingerprintId>();

                // cause early init of dictionary:
                m_FingerprintDataDictionary = null;
                // With an invalid configuration the getter returns a new empty dictionary that is
                // not kept, so every stored record is skipped with a warning.
                var fingerprintDictionaryMutable = this.FingerprintDataDictionary;

                foreach (var fingerprintData in fingerprintsFromStorage)
                {
                    // Stored ids the current configuration does not support are dropped.
                    if (!fingerprintDictionaryMutable.ContainsKey(fingerprintData.Id))
                    {
                        this.TraceService?.TraceWarning?.Trace(ClassNameForTrace + ".IntegrateDataFromStorage",
                                                    $"{this.TraceService.ObjectTraceId} - FingerprintId: {FingerprintId.GetConfigurationName(fingerprintData.Id)} found in storage data but not supported by the object!");
                        continue;
                    }
                    fingerprintIdsFromStorage.Add(fingerprintData.Id);
                    // The stored instance itself replaces the freshly built record. With a
                    // duplicate id the last one wins, and that id is announced twice.
                    fingerprintDictionaryMutable[fingerprintData.Id] = fingerprintData;
                    fingerprintIdsToCalculate.Add(fingerprintData.Id);
                }

                // setup missing entries
                var missingInStorageContent = fingerprintDictionaryMutable.Keys.Except(fingerprintIdsFromStorage).ToList();

                // Example: supported {A, B, C}, storage {A, X}: X is skipped, A is taken from
                // storage, and B and C are invalidated. Events then fire for A, B and C in that
                // order.
                foreach (var missingInStorageFingerprintId in missingInStorageContent)
                {
                    var data = fingerprintDictionaryMutable[missingInStorageFingerprintId];
                    this.InvalidateFingerprintData(data, dataVersionGeneratorForNotStoredFingerprints(), this.ProductVersion?.VersionString);
                    fingerprintIdsToCalculate.Add(missingInStorageFingerprintId);
                }

                // Every stored and every invalidated id is announced outside a transaction, and
                // neither callback is called here.
                this.FireFingerprintChangedEvent(fingerprintIdsToCalculate, isInsideTransaction: false);
            }
        }

        internal IEnumerable<FingerprintData> RawFingerprintData()
        {
            // Hands out the live records, not snapshots, so callers see and can change the
            // container's state.
            return this.FingerprintDataDictionary.Values;
        }

        /// <summary>
        /// Only ReadOnly blocks invalidation; every other mode allows it.
        /// </summary>
        private bool CanInvalidateFingerprints =>
            (this.m_OperationModeProviderFunc() != FingerprintInfrastructureOperationMode.ReadOnly);

        /// <summary>
        /// The exact complement of CanInvalidateFingerprints; it makes snapshots report disabled
        /// when they have no raw data and stops static computation.
        /// </summary>
        private bool IsReadOnlyContainer =>
            (this.m_OperationModeProviderFunc() == FingerprintInfrastructureOperationMode.ReadOnly);

        internal bool IsSupported(FingerprintId fingerprintId)
        {
            // Triggers the lazy build if the dictionary does not exist yet.
            return this.FingerprintDataDictionary.ContainsKey(fingerprintId);
        }

        #region FingerprintChanged

        private void FireFingerprintChangedEvent(FingerprintId fingerprintId, bool isInsideTransaction)
        {
            // Handlers run synchronously on the calling thread, before the caller goes on to its
            // save or in-memory callback.
            this.m_FingerprintChanged?.Invoke(this, new FingerprintEventArgs(fingerprintId, isInsideTransaction));
        }

        private void FireFingerprintChangedEvent(IEnumerable<FingerprintId> fingerprintIdsToNotify, bool isInsideTransaction)
        {
            // Skips enumerating the ids when nobody listens; the inner null-conditional covers
            // handlers unsubscribed during the loop.
            if (this.m_FingerprintChanged != null)
            {
                foreach (var fingerprintId in fingerprintIdsToNotify)
                {
                    this.m_FingerprintChanged?.Invoke(this, new FingerprintEventArgs(fingerprintId, isInsideTransaction));
                }
            }
        }
        #endregion

        /// <summary>
        /// Backing delegate for the explicitly implemented FingerprintChanged event.
        /// </summary>
        private EventHandler<FingerprintEventArgs> m_FingerprintChanged;

        #region private methods

        private IDictionary<FingerprintId, FingerprintData> FingerprintDataDictionary
        {
            get
            {
                // The provider is invoked again for each configuration check and for the build.
                if (this.m_FingerprintDataDictionary == null)
                {
                    // The empty result is not stored, so the build is retried on every access
                    // until the configuration becomes valid.
                    if (ContainerConfiguration.IsValid == false)
                    {
                        return new Dictionary<FingerprintId, FingerprintData>();
                    }
                    this.m_FingerprintDataDictionary = CreateSupportedFingerprintsData(ContainerConfiguration,
                        (IFingerprintInfrastructureServicesInternal)this.m_FingerprintInfrastructureServices,
                        this.GetNewDataVersion);
                }

                return this.m_FingerprintDataDictionary;
            }
        }

        /// <summary>
        /// Enabling the record again makes the next Invalid-mode computation retry it, even if a
        /// source had earlier reported it unsupported.
        /// </summary>
        private void InvalidateFingerprintData(FingerprintData data, long dataVersion, string productVersion = null)
        {
            data.DataVersion = dataVersion;
            data.ValidState = ValidityState.Invalid;
            data.IsEnabled = true;
            data.RawData = null;
            data.Fragments = null;
            data.ProductVersion = productVersion;
            data.ProviderVersion = null;
        }

        #endregion private methods

        #region private helpers
        /// <summary>
        /// Shared no-op defaults for callbacks the constructor receives as null.
        /// </summary>
        static readonly Action<IFingerprintContainer> s_DummyContainerAction = _ => { };
        static readonly Action s_DummyAction = () => { };
        static readonly Func<bool> s_DefaultsFalse = () => false;

        /// <summary>
        /// Returns the current container configuration.
        /// </summary>
        private ConfigurationData ContainerConfiguration => this.m_ContainerConfigurationProvider();

        /// <summary>
        /// Creates a dictionary with key: fingerprintId, V: not yet computed fingerprint.
        /// </summary>
        private static Dictionary<FingerprintId, FingerprintData> CreateSupportedFingerprintsData(ConfigurationData configurationData, IFingerprintInfrastructureServicesInternal infrastructureService, Func<long> dataVersionGenerator)
        {
            // Every record starts enabled and invalid with one shared data version; a duplicate id
            // from the services makes Dictionary.Add throw ArgumentException.
            Dictionary<FingerprintId, FingerprintData> fingerprintDataDictionary = new Dictionary<FingerprintId, FingerprintData>();
             IEnumerable<FingerprintId> fingerprintIds = infrastructureService.GetSupportedFingerprintIds(configurationData.Levels);

            var dataVersion = dataVersionGenerator();
            foreach (FingerprintId fingerprintId in fingerprintIds)
            {
                fingerprintDataDictionary.Add(fingerprintId, 
                    new FingerprintData(fingerprintId)
                    {
                        DataVersion = dataVersion,
                    });
            }

            return fingerprintDataDictionary;
        }

        /// <summary>
        /// A default Version is 0.0 and serves as the marker for "no provider version".
        /// </summary>
        private static readonly Version s_DefaultEmptyVersion = new Version();

        private static IList<KeyValuePair<int, byte[]>> FragementsFromDataSink(IFingerprintDataSink datasink)
        {
            // Null is returned for a sink without fragment support, without fragments, or with an
            // empty result, so the record's HasFragments stays false in all three cases.
            var datasink2 = datasink as IFingerprintDataSinkWithFragments;
            if (datasink2 == null)
            {
                return null; ;
            }

            if (!datasink2.HasFragments)
            {
                return null;
            }

            // Materialized once so the count check and the stored list use the same computed
            // fragments.
            var fragments = datasink2.Compute().ToList();
            if (fragments.Count == 0)
            {
                return null;
            }

            return fragments;
        }

        private static string GetDataSourceVersionOrNull(IVersionInfoProvider versionProvider)
        {
            // A missing provider, a null version or 0.0 all give null; any other version is
            // formatted by ToMinimalLengthStringOrNull.
            var version = versionProvider?.Version ?? s_DefaultEmptyVersion;
            if (version?.Equals(s_DefaultEmptyVersion) ?? true)
            {
                return null;
            }

            return version.ToMinimalLengthStringOrNull();
        }

        #endregion private helpers


    }
}
