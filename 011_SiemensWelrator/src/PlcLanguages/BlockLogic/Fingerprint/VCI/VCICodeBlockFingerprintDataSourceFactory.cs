/*
 * Supplies the VCI code-block data source by overriding the base factory's creation hook, which
 * passes the raw core object and the computation context to VCICodeBlockFingerprintDataSource.
 */
using Siemens.Automation.ObjectFrame;
using Siemens.Welrator.PlcLanguages.BlockLogic.Fingerprint.General;
using Siemens.Welrator.PlcLanguages.Fingerprints;

namespace Siemens.Welrator.PlcLanguages.BlockLogic.Fingerprint.VCI
{
    internal sealed class VCICodeBlockFingerprintDataSourceFactory : BaseFingerprintDataSourceFactory
    {
        protected override IFingerprintDataSource CreateDataSource(ICoreObject rawCoreObject, IFingerprintComputationContext computationContext)
        {
            return new VCICodeBlockFingerprintDataSource(rawCoreObject, computationContext);
        }
    }
}
