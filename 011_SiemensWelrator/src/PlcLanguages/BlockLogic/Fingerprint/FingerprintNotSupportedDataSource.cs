/*
 * Stateless data source that contributes no bytes to any sink and marks its part of the
 * fingerprint as not supported.
 */
using Siemens.Welrator.PlcLanguages.Fingerprints;

namespace Siemens.Welrator.PlcLanguages.BlockLogic.Fingerprint
{
    /// <summary>
    /// <see cref="IFingerprintDataSource"/> which in every case will return value NotSupported (DataProviderReturnCode value 4).
    /// </summary>
    public sealed class FingerprintNotSupportedDataSource : IFingerprintDataSource
    {
        /// <summary>
        /// Unlike a shared static instance, every call returns a new object; the class has no
        /// fields, so all of them behave the same.
        /// </summary>
        public static IFingerprintDataSource GetInstance()
        {
            return new FingerprintNotSupportedDataSource();
        }

        private FingerprintNotSupportedDataSource()
        {
        }

        #region Interface IFingerprintDataSource
        /// <inheritdoc />
        FingerprintDataProviderResult IFingerprintDataSource.ProvideData(IFingerprintDataSink dataSink)
        {
            return new FingerprintDataProviderResult(DataProviderReturnCode.NOT_SUPPORTED);
        }
        #endregion
    }
}
