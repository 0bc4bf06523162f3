using Siemens.Welrator.PlcLanguages.Fingerprints;


namespace Siemens.Welrator.PlcLanguages.TagTableFingerprints.DataSources
{
    /// <summary>
    /// Provides a generic implementation of <see cref="IFingerprintDataSource"/> for all predefined "static behaving" data-sources.
    /// </summary>
    internal abstract class PredefinedFingerprintDataSourceBase : IFingerprintDataSource
    {
        /// <summary>
        /// Constructor
        /// </summary>
        protected PredefinedFingerprintDataSourceBase(DataProviderReturnCode returnCode)
        {
            // The result is built once, so every call returns the same code.
            m_DataProviderResult = new FingerprintDataProviderResult(returnCode);
        }

        /// <inheritdoc/>
        FingerprintDataProviderResult IFingerprintDataSource.ProvideData(IFingerprintDataSink dataSink)
        {
            // The sink is ignored, so these sources never write any bytes.
            return m_DataProviderResult;
        }

        private readonly FingerprintDataProviderResult m_DataProviderResult;
    }
}
