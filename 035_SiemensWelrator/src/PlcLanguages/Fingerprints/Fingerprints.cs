#pragma warning disable 1591

namespace Siemens.Welrator.PlcLanguages.Fingerprints
{
    using Siemens.Automation.DomainModel;
    using Siemens.Automation.ObjectFrame;
    using Siemens.Automation.ObjectFrame.Meta;
    using Siemens.Welrator.Lang.Infrastructure.ComponentContracts;
    using Siemens.Welrator.PlcLanguages.Context.LifetimeControlled;
    using Siemens.Welrator.PlcLanguages.Fingerprints.Verification;
    using System;
    using System.Collections.Generic;
    using System.Diagnostics.CodeAnalysis;
    using System.Globalization;
    using System.IO;

    #region Computation API

    /// <summary>
    /// Result code that can be returned by a call to
    /// IFingerprintDataSource#ProvideData.
    /// </summary>
    [PublicUse]
    public enum DataProviderReturnCode
    {
        /// <summary>
        /// Undefined value that is not used. Used to detect bugs.
        /// </summary>
        None = 0,

        /// <summary>
        /// The specified piece of data has been added.
        /// </summary>
        DataAdded,

        /// <summary>
        /// The data source has supplied custom data.
        /// </summary>
        /// <remarks> This means that the source used its own provider implementation and added the computed result
        /// by itself (or not at all). In this case, the container cannot invoke the consistency check when the
        /// data sink returns the computation result. </remarks>
        CustomData,

        /// <summary>
        /// The data source has found its data invalid. This is not an error condition as it might occur
        /// in non-fatal error conditions from which the data source can recover. The situation might be
        /// e.g. an opened configuration file document that contains invalid text. In this case the document cannot
        /// provide any meaningful data for the fingerprint.
        /// </summary>
        /// <remarks> This is only used as an early abort condition to signal to clients that the construction
        /// of the data can already be aborted at this point.
        /// </remarks>
        DataInvalid,

        /// <summary>
        /// The fingerprint computation is not supported.
        /// </summary>
        FingerprintNotSupported,
        // Members the PLC languages name that this copy lacked (values follow the last one).
        ArtifactNotSupported = 5,
        CONTENT_PROVIDED = 6,
        DataProviderExecuted = 7,
        DataProviderInvalid = 8,
        DataProviderValid = 9,
        DataUnchanged = 10,
        Error = 11,
        ForwardFailureToInvoker = 12,
        InvalidData = 13,
        LegacyFeature = 14,
        NOT_AVAILABLE = 15,
        NOT_SUPPORTED = 16,
        NoDataNeeded = 17,
        NoDataProviderAvailable = 18,
        NoErrors = 19,
        NoMembers = 20,
        NotAvailable = 21,
        NotSupported = 22,
        OK = 23,
        Ok = 24,
        OtherError = 25,
        RetryLater = 26,
        RetryNextTime = 27,
        ReturnToUserContext = 28,
        Success = 29,
        Valid = 30,
        ValidData = 31,
        NoContent = 32,
    }

    /// <summary>
    /// This interface represents a provider for content identity data. It is used to determine the
    /// content identity.
    /// </summary>
    [PublicUse]
    public interface IContentIdentificationProvider
    {
        /// <summary>
        /// Requests a binary identification for the content.
        /// </summary>
        /// <returns>Binary content identity data.</returns>
        byte[] Identification();
    }

    /// <summary>
    /// Readonly interface of a fingerprint. Can be stored by clients between notifications
    /// about a change on the provider because the instance will be updated when a new
    /// fingerprint is computed.
    /// </summary>
    [PublicUse]
    public interface IFingerprint
    {
        /// <summary>
        /// This property returns the ID of the fingerprint.
        /// </summary>
        FingerprintId Id { get; }

        /// <summary>
        /// This property returns a boolean indicating if the fingerprint is valid. It returns
        /// false when the fingerprint has not been computed or when it has become invalid
        /// for some reason. This may happen when a document version or document configuration
        /// has changed without the knowledge of the fingerprint container or when manual
        /// invalidation has been triggered.
        /// </summary>
        bool IsValid { get; }

        /// <summary>
        /// This property returns a boolean indicating if computation of the fingerprint is enabled.
        /// It returns false when a fingerprint is no longer needed and computation can be skipped.
        /// This is the case when e.g. a platform does no longer support CRCs.
        /// </summary>
        bool IsEnabled { get; }

        /// <summary>
        /// Accesses the raw computed fingerprint data. It returns a copy of the fingerprint to
        /// enforce read-only data.
        /// </summary>
        [SuppressMessage("Microsoft.Performance", "CA1819:PropertiesShouldNotReturnArrays", Justification =
            "User: dev0001 - Reason: Each fingerprint gets its own array by design. Modifying the array does not affect other clients.")]
        byte[] RawData { get; }
    }

    /// <summary>
    /// This interface is implemented by the fingerprint container(s). It allows a fingerprint
    /// data provider factory to start a transaction to collect the required fingerprint data.
    /// </summary>
    [PublicUse]
    public interface IFingerprintComputationContext
    {
        /// <summary>
        /// Id of the fingerprint that this computation context produces.
        /// </summary>
        FingerprintId FingerprintId { get; }

        IFingerprintContainer Container { get; }

        IFingerprintInfrastructureServices Infrastructure { get; }

        /// <summary>
        /// True while a data-collection transaction started by a data provider factory is still
        /// open.
        /// </summary>
        bool IsInsideTransaction { get; }

        /// <summary>
        /// Tells sources whether culture-dependent text must go into the data, and for which
        /// cultures.
        /// </summary>
        IFingerprintDataCultureContext CultureContext { get; }

        /// <summary>
        /// Gets an ICache working on the same SystemState than the computation.
        /// This means than cache results are up to date during the computation.
        /// </summary>
        IContextCache ContextCache { get; }
    }

    /// <summary>
    /// The sink interface represents the buffer to which a source should push its data.
    /// </summary>
    [PublicUse]
    public interface IFingerprintDataSink
    {
        /// <summary>
        /// Adds the specified buffer at the end of the current position in the data sink.
        /// </summary>
        /// <param name="bufferToAdd">The buffers to add, ignored if <c>null</c>.</param>
        /// <remarks>The method works with the raw buffer by copying it without transforming it.</remarks>
        void AddData(byte[] bufferToAdd);

        /// <summary>
        /// Adds the specified streams at the end of the current position in the data sink. The stream is converted
        /// according to the rules valid for fingerprint computation.
        /// </summary>
        /// <param name="buffersToAdd">The buffers to add, ignored if <c>null</c>.</param>
        /// <remarks>The data contained in the stream can differ in format depending on the fingerprint. For most
        /// computations however the stream consists of Unicode characters that need to be converted to invariant
        /// representations before being added. This is why this method is also available.</remarks>
        void AddData(IEnumerable<Stream> buffersToAdd);

        /// <summary>
        /// Specialized variant of the AddData method. The interpretation of the argument
        /// depends on the source used.
        /// </summary>
        /// <param name="dataSource">The source to add, ignored if <c>null</c>.</param>
        void AddData(SpecializedDataSource dataSource);
    }

    /// <summary>
    /// This is the extended sink interface that also allows to retrieve the result from
    /// the sink. This cannot be pushed to the source(s) however, because they do not
    /// have to know that the result will be extracted from the sink.
    /// </summary>
    [PublicUse]
    public interface IFingerprintDataSinkWithResult : IFingerprintDataSink, System.IDisposable
    {
        /// <summary>
        /// Can be called after all data has been added to the sink, computes and returns the raw material
        /// of the fingerprint. Calling this method only affects the return value. Calling it multiple times does
        /// not recompute the raw fingerprint data.
        /// </summary>
        /// <returns>A byte array with the result data. Must not
        /// be modified by the caller.</returns>
        byte[] ComputeRawData();
    }

    /// <summary>
    /// Interface for all fingerprint data sources.
    /// </summary>
    [PublicUse]
    public interface IFingerprintDataSource
    {
        /// <summary>
        /// A source uses this method to provide data which is then read by the given sink.
        /// </summary>
        /// <param name="dataSink">The sink to which the source should write its data.</param>
        /// <returns>A value describing what the caller should do next.</returns>
        FingerprintDataProviderResult ProvideData(IFingerprintDataSink dataSink);
    }

    /// <summary>
    /// Repository for data source factories. This is stateless and therefore implemented
    /// as a singleton.
    /// </summary>
    [PublicUse]
    public interface IFingerprintDataSourceFactory
    {
        /// <summary>
        /// Instantiates a suitable data source for the current object.
        /// </summary>
        /// <param name="configurationData">Configuration required as additional input data.</param>
        /// <param name="computationContext">Computation context for additional input data.</param>
        /// <returns>The newly created data source instance.</returns>
        IFingerprintDataSource CreateDataSource(ConfigurationData configurationData, IFingerprintComputationContext computationContext);
    }

    /// <summary>
    /// Fingerprint that is built from numbered fragments.
    /// </summary>
    [PublicUse]
    public interface IFingerprintFragments : IFingerprint
    {
        IEnumerable<int> FragmentIds { get; }

        IEnumerable<KeyValuePair<int, byte[]>> Fragments { get; }

        /// <summary>
        /// Computes raw data only from the fragments that are passed in, rather than the whole
        /// fingerprint.
        /// </summary>
        byte[] PartialRawData(IEnumerable<KeyValuePair<int, byte[]>> fragmentsToConsume);
    }

    /// <summary>
    /// This interface is implemented by classes that allow instantiation of consumable
    /// services by a fingerprint container or computation context. The interface is deliberately
    /// chosen small to allow testing client code that relies on it by means of mocking.
    /// </summary>
    [PublicUse]
    public interface IFingerprintInfrastructureServices
    {
        /// <summary>
        /// Returns a newly instantiated data source for the supplied configuration data.
        /// </summary>
        /// <param name="configData">Configuration data which is usually provided by the container. </param>
        /// <param name="computationContext">Additional input data required as input for the creation. Can
        /// be used by client code to determine 'global' state.</param>
        /// <returns>Newly created data source instance.</returns>
        IFingerprintDataSource CreateDataSource(ConfigurationData configData, IFingerprintComputationContext computationContext);

        /// <summary>
        /// Creates and returns a newly instantiated data sink instance.
        /// </summary>
        /// <param name="configData">Optional configuration data provided by the creator.</param>
        /// <param name="computationContext">Additional input data required as input for the creation. Can
        /// be used by client code to determine 'global' state.</param>
        /// <returns>Newly created sink instance</returns>
        IFingerprintDataSinkWithResult CreateDataSink(ConfigurationData configData, IFingerprintComputationContext computationContext);

        /// <summary>
        /// Allows the caller to check whether the specified fingerprint is supported by the container. This takes
        /// the implemented fingerprints in an implementation as well as the given configuration into account.
        /// </summary>
        /// <param name="fingerprintId">Id of the fingerprint in question.</param>
        /// <param name="configurationData">Configuration data for the scope to check.</param>
        /// <returns>True if the fingerprint is supported, false otherwise.</returns>
        bool IsSupported(FingerprintId fingerprintId, ConfigurationData configurationData);
    }

    /// <summary>
    /// This interface is implemented by fingerprint providers. It allows to determine the fingerprint for the
    /// item specified at the provider. If it is a single item then the result will only represent this item.
    /// </summary>
    /// <remarks>
    /// The return value is a read-only interface. Depending on the implementation being used, these objects
    /// can be stored by clients, because new objects are only generated when a new fingerprint is computed.
    /// </remarks>
    [PublicUse]
    public interface IFingerprintProvider
    {
        /// <summary>
        /// Returns an enumerator over all supported fingerprints.
        /// </summary>
        IEnumerable<IFingerprint> Fingerprints { get; }

        /// <summary>
        /// Returns a single fingerprint. If the fingerprint is not supported, null is returned.
        /// </summary>
        /// <param name="fingerprintId">The id of the fingerprint to be retrieved.</param>
        /// <returns>The read-only interface to the fingerprint if supported, null otherwise. This does
        /// not indicate the latest object computed. Callers should re-load the fingerprint via this interface
        /// to get the latest changes. Whether returned fingerprint objects are updated or re-generated, can depend
        /// on the container.
        /// </returns>
        IFingerprint TryGetFingerprint(FingerprintId fingerprintId);

        /// <summary>
        /// Raised when a fingerprint of this provider changes. Clients may keep the fingerprint
        /// objects they hold and re-query them after this event.
        /// </summary>
        event EventHandler<FingerprintEventArgs> FingerprintChanged;

        /// <summary>
        /// Returns the configuration data associated with the contianer.
        /// </summary>
        ConfigurationData ContainerConfiguration { get; }
    }

    /// <summary>
    /// This interface is implemented by the transaction object for a fingerprint operation.
    /// </summary>
    [PublicUse]
    public interface IFingerprintContainerDynamic : IFingerprintContainer, IFingerprintProvider
    {
        /// <summary>
        /// Computes the specified fingerprint, public access entry point.
        /// </summary>
        /// <param name="fingerprintId">The fingerprint to compute.</param>
        /// <param name="dynamicComputationParameter">The parameter describing the dynamic nature of the container - usually a CoreObject representing the top Online Target object.</param>
        /// <returns>The read-only interface instance of the computed fingerprint. This does not indicate the latest object computed. Callers should query
        /// the fingerprint again from the provider interface to get the latest fingerprint.</returns>
        IFingerprint ComputeFingerprint(FingerprintId fingerprintId, object dynamicComputationParameter);
    }

    /// <summary>
    /// Mutable container. Invalidation only marks fingerprints, and the Compute methods produce new
    /// data.
    /// </summary>
    [PublicUse]
    public interface IFingerprintContainer : IFingerprintProvider
    {
        /// <summary>
        /// Invalidation marks the fingerprint as not valid, and IsValid then reports false until it
        /// is computed again.
        /// </summary>
        void InvalidateFingerprint(FingerprintId fingerprintId);

        void InvalidateFingerprints(IEnumerable<FingerprintId> fingerprintIds);

        IFingerprint ComputeFingerprint(FingerprintId fingerprintId);

        /// <summary>
        /// The overload with no arguments acts on every fingerprint in the container.
        /// </summary>
        void ComputeFingerprints();

        void ComputeFingerprints(IEnumerable<FingerprintId> fingerprintIds);
    }

    /// <summary>
    /// Which cultures a culture-dependent fingerprint covers.
    /// </summary>
    [PublicUse]
    public interface IFingerprintDataCultureContext
    {
        bool IsCultureSensitive { get; }

        IEnumerable<CultureInfo> Cultures { get; }
    }

    [PublicUse]
    public interface IUpdateFingerprints
    {
        /// <summary>
        /// Updates every fingerprint in the container.
        /// </summary>
        void Update();

        /// <summary>
        /// Update the single specified fingerprint. If the fingerprint is a deep fingerprint, check whether this disables dependent fingerprints.
        /// </summary>
        /// <param name="fingerprintToUpdate">The fingerprint to update.</param>
        /// <remarks>If a shallow fingerprint is specified, it must be consistent with the other (deep) fingerprints in the container.</remarks>
        void Update(FingerprintId fingerprintToUpdate);

        /// <summary>
        /// Update a collection of fingerprints. The dependency checks apply as in Update()
        /// </summary>
        /// <param name="fingerprintsToUpdate">A collection of fingerprints to update.</param>
        void Update(IEnumerable<FingerprintId> fingerprintsToUpdate);
    }

    /// <summary>
    /// Flag-style equality of configuration levels. Full is Root | SubLevel = 0x03, and Unequal = 0
    /// means no level matches.
    /// </summary>
    [PublicUse]
    public enum ConfigurationLevelsEqualities
    {
        /// <summary>
        /// Full is declared before the members it is built from. That is legal in C#, because its
        /// value is resolved from the named constants.
        /// </summary>
        Full = Root | SubLevel,
        SubLevel = 0x02,
        Root = 0x01,
        Unequal = 0x00
    }

    /// <summary>
    /// Version together with a changeset number.
    /// </summary>
    [PublicUse]
    public interface IVersionInfoProvider
    {
        Version Version { get; }

        ulong Changeset { get; }
    }

    #endregion
}
