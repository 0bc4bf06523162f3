/*
 * Supplies the fingerprint data source for user data types by plugging one concrete data source
 * type into the shared base factory.
 */
using Siemens.Automation.ObjectFrame;
using Siemens.Welrator.PlcLanguages.Fingerprints;

namespace Siemens.Welrator.PlcLanguages.BlockLogic.Fingerprint.General
{
    class UserDataTypeFingerprintDataSourceFactory : BaseFingerprintDataSourceFactory
    {
        /// <summary>
        /// Each call builds a new data source, handing over the raw core object and context as
        /// given.
        /// </summary>
        protected override IFingerprintDataSource CreateDataSource(ICoreObject rawCoreObject, IFingerprintComputationContext computationContext)
        {
            return new UserDataTypeFingerprintDataSource(rawCoreObject, computationContext);
        }
    }
}
