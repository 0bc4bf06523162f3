/*
 * Supplies the fingerprint data source for method blocks by plugging one concrete data source type
 * into the shared base factory.
 */
using Siemens.Automation.ObjectFrame;
using Siemens.Welrator.PlcLanguages.Fingerprints;

namespace Siemens.Welrator.PlcLanguages.BlockLogic.Fingerprint.General
{
    internal sealed class MethodBlockFingerprintDataSourceFactory : BaseFingerprintDataSourceFactory
    {
        /// <summary>
        /// Each call builds a new data source, handing over the raw core object and computation
        /// context as given.
        /// </summary>
        protected override IFingerprintDataSource CreateDataSource(ICoreObject rawCoreObject, IFingerprintComputationContext computationContext)
        {
            return new MethodBlockFingerprintDataSource(rawCoreObject, computationContext);
        }
    }
}
