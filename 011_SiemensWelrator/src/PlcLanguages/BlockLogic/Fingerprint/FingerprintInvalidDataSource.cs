/*
 * Provides a single stateless data source through Instance. The private constructor blocks other
 * instances, and ProvideData leaves the supplied sink untouched.
 */
using Siemens.Welrator.PlcLanguages.Fingerprints;

namespace Siemens.Welrator.PlcLanguages.BlockLogic.Fingerprint
{
    /// <summary>
    /// <see cref="IFingerprintDataSource"/> which in every case will return value NotAvailable (DataProviderReturnCode value 3).
    /// </summary>
    internal sealed class FingerprintInvalidDataSource : IFingerprintDataSource
    {
        private FingerprintInvalidDataSource()
        {
        }

        #region Interface IFingerprintDataSource
        /// <inheritdoc />
        FingerprintDataProviderResult IFingerprintDataSource.ProvideData(IFingerprintDataSink dataSink)
        {
            // A new result object is built on each call, and the sink argument is not used, so
            // this source contributes no fingerprint bytes.
            return new FingerprintDataProviderResult(DataProviderReturnCode.NOT_AVAILABLE);
        }
        #endregion

        public static readonly IFingerprintDataSource Instance = new FingerprintInvalidDataSource();
    }
}
