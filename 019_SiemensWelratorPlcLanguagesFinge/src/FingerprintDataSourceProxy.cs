namespace Siemens.Welrator.PlcLanguages.FingerprintService
{
    using System.Collections.Generic;
    using System.Linq;
    using Siemens.Welrator.PlcLanguages.Fingerprints;

    /// <summary>
    /// Wrapper for lists of IFingerprintDataSources providing an IFingerprintDataSource interface to decouple level 1 consumers
    /// from level 2 services (like discovery service wrappers)
    /// and encapsulate implementation details of their activation and handling.
    /// </summary>
    internal class FingerprintDataSourceProxy : IFingerprintDataSourceDynamic, IFingerprintDataSourceVersionProvider, IVersionInfoProvider
    {
        /// <summary>
        /// Shared result instances, so every aggregate call returns one of these two objects rather
        /// than allocating a new one.
        /// </summary>
        private static readonly FingerprintDataProviderResult s_DataAddedResult = new FingerprintDataProviderResult(DataProviderReturnCode.DataAdded);
        private static readonly FingerprintDataProviderResult s_NotSupportedResult = new FingerprintDataProviderResult(DataProviderReturnCode.ArtifactNotSupported);
        private readonly IEnumerable<IFingerprintDataSource> m_DataSources;
        private readonly IVersionInfoProvider m_VersionInfoProvider;

        public FingerprintDataSourceProxy(IEnumerable<IFingerprintDataSource> dataSources)
        {
            this.m_DataSources = dataSources;
            // Only the first source that also provides version information is used; with none,
            // Version is null and Changeset is 0.
            this.m_VersionInfoProvider = (IVersionInfoProvider)this.m_DataSources.Where(d => d is IVersionInfoProvider).FirstOrDefault();
        }

        /// <summary>
        /// Gets the version of the data source.
        /// </summary>
        System.Version IVersionInfoProvider.Version => this.m_VersionInfoProvider?.Version;

        /// <summary>
        /// Gets the changeset ID of the data source.
        /// </summary>
        ulong IVersionInfoProvider.Changeset => this.m_VersionInfoProvider?.Changeset ?? (ulong)0;

        FingerprintDataProviderResult IFingerprintDataSource.ProvideData(IFingerprintDataSink dataSink)
        {
            return this.ProvideData(dataSink);
        }

        /// <summary>
        /// Queries the data source of the fingerprint and provides it to the specified fingerprint data sink.
        /// </summary>
        /// <param name="dataSink">Sink where the data provider has to write its data.</param>
        /// <param name="dynamicComputationParameter">An implementation specific input argument for enabling dynamic fingerprint computation.</param>
        /// <returns>The return code signaling if the data provider has added data to the sink or not and if the art. is supported.</returns>
        FingerprintDataProviderResult IFingerprintDataSourceDynamic.ProvideData(IFingerprintDataSink dataSink, object dynamicComputationParameter)
        {
            return this.ProvideData(dataSink, dynamicComputationParameter);
        }

        /// <summary>
        /// Queries the data source of the fingerprint and provides it to the specified fingerprint data sink.
        /// </summary>
        /// <param name="dataSink">The sink into which the data source must write its data during this call.</param>
        /// <returns>The return code signaling if the data source has added data to the sink or not and if the artifact is supported.</returns>
        private FingerprintDataProviderResult ProvideData(IFingerprintDataSink dataSink, object dynamicComputationParameter = null)
        {
            bool bArtifactSupported = false;
            foreach (var dataSource in this.m_DataSources)
            {
                FingerprintDataProviderResult result;

                // The dynamic overload is used only when a parameter is given; a null parameter
                // falls back to the plain call even for dynamic sources.
                if (dataSource is IFingerprintDataSourceDynamic dataSourceDyn && dynamicComputationParameter != null)
                {
                    result = dataSourceDyn.ProvideData(dataSink, dynamicComputationParameter);
                }
                else
                {
                    result = dataSource.ProvideData(dataSink);
                }

                // The first source reporting invalid data stops the loop and its result is
                // returned as is, so later sources are not queried and data already written to the
                // sink stays there.
                if (!result.IsDataValid)
                {
                    return result;
                }

                if (result.IsSupported)
                {
                    bArtifactSupported = true;
                }
            }

            // The aggregate counts as supported if any single source supports the artifact; an
            // empty source list yields not supported.
            return bArtifactSupported ? s_DataAddedResult : s_NotSupportedResult;
        }
    }
}
