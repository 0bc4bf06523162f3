/*
 * Factory that ignores its configuration data and computation context and returns the data source
 * from FingerprintEmptyDataSource.GetInstance() on every call.
 */
using Siemens.Automation.Basics;
using Siemens.Welrator.PlcLanguages.Fingerprints;
using Siemens.Welrator.PlcLanguages.Utilities.Toolbox.DLCs;

namespace Siemens.Welrator.PlcLanguages.BlockLogic.Fingerprint
{
    internal class FingerprintEmptyDataSourceFactory : AbstractDlc, IFingerprintDataSourceFactory
    {
        #region Interface IFingerprintDataSourceFactory
        /// <inheritdoc/>
        public IFingerprintDataSource CreateDataSource(ConfigurationData configurationData, IFingerprintComputationContext computationContext)
        {
            return FingerprintEmptyDataSource.GetInstance();
        }
        #endregion

        #region implementation of abstract class methods
        /// <inheritdoc/>
        protected override IDlc OnRequestNewInstance()
        {
            // The factory has no fields, so a fresh instance behaves exactly like the one that
            // produced it.
            return new FingerprintEmptyDataSourceFactory();
        }
        #endregion
    }
}
