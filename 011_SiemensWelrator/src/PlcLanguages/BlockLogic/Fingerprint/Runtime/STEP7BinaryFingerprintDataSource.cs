using Siemens.Welrator.Lang.Fingerprint.Incubating;
using Siemens.Welrator.Lang.Model;
using Siemens.Welrator.PlcLanguages.Block;
using Siemens.Welrator.PlcLanguages.Block.Fingerprint.Runtime.Input;
using Siemens.Welrator.PlcLanguages.Fingerprints;
using Siemens.Welrator.PlcLanguages.BlockLogic.Fingerprint.Runtime.Classic;
using Siemens.Welrator.Hwcn;
using Siemens.Welrator.Lang;
using Siemens.Welrator.Lang.ExecutableModel.Classic.Fingerprint;

namespace Siemens.Welrator.PlcLanguages.BlockLogic.Fingerprint.Runtime
{
    /// <summary>
    /// Classic STEP 7 variant. Unlike RuntimeFingerprintDataSource, this class itself adds no
    /// separators and no alarm section.
    /// </summary>
    internal sealed class STEP7BinaryFingerprintDataSource : RuntimeFingerprintDataSourceBase
    {
        /// <summary>
        /// Create new instance to compute the fingerprint of a Siemens.Automation.CoreObject. 
        /// </summary>
        /// <param name="rawCoreObject">The underlying CoreObject to compute the fingerprint for.</param>
        /// <param name="computationContext">The computation context which contains all context data to compute a fingerprint for an opns2 CoreObject.</param>
        public STEP7BinaryFingerprintDataSource(Siemens.Automation.ObjectFrame.ICoreObject rawCoreObject, IFingerprintComputationContext computationContext)
            : base(rawCoreObject, computationContext)
        {
        }

        protected override FingerprintDataProviderResult ProvideData(IFingerprintDataSink dataSink)
        {
            // The factory lets the raw source create its sub data sources through the same
            // infrastructure and computation context as this instance.
            var dataSource = new STEP7BinaryRawDataSource(RawCoreObject, configurationData => ComputationContext.Infrastructure.CreateDataSource(configurationData, ComputationContext));
            var result = dataSource.AddData(dataSink);
            // The raw source's return code is passed through unchanged.
            return new FingerprintDataProviderResult(result);
        }
    }
}
