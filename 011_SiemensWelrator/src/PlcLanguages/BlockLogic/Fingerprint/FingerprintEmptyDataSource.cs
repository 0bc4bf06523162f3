using Siemens.Welrator.PlcLanguages.Fingerprints;

namespace Siemens.Welrator.PlcLanguages.BlockLogic.Fingerprint
{
    /// <summary>
    /// <see cref="IFingerprintDataSource"/> that contributes no content: it adds nothing to the sink and reports that no data is needed.
    /// </summary>
    public sealed class FingerprintEmptyDataSource : IFingerprintDataSource
    {
        private static readonly IFingerprintDataSource s_Instance = new FingerprintEmptyDataSource();

        /// <summary>The one instance; all calls behave the same.</summary>
        public static IFingerprintDataSource GetInstance()
        {
            return s_Instance;
        }

        private FingerprintEmptyDataSource()
        {
        }

        /// <inheritdoc />
        FingerprintDataProviderResult IFingerprintDataSource.ProvideData(IFingerprintDataSink dataSink)
        {
            return new FingerprintDataProviderResult(DataProviderReturnCode.NoDataNeeded);
        }
    }
}
