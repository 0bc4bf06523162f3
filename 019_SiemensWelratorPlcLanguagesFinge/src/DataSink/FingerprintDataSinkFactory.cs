/*
 * Creates a single-hash FingerprintDataSink over the default algorithm for configurations wrapping
 * an ICoreObject, rejecting the Comments fingerprint id.
 */
using System;
using System.Diagnostics.Contracts;
using Siemens.Automation.ObjectFrame;
using Siemens.Welrator.PlcLanguages.Fingerprints;
using Siemens.Welrator.PlcLanguages.Utilities.Toolbox.DLCs;

namespace Siemens.Welrator.PlcLanguages.FingerprintService.DataSink
{
    internal class FingerprintDataSinkFactory : FingerprintDataSinkFactoryBase
    {
        #region IFingerprintDataSinkFactory Members

        public override IFingerprintDataSinkWithResult CreateDataSink(FingerprintId fingerprintId, ConfigurationData configurationData)
        {
            if(!(configurationData.RawObject is ICoreObject))
                throw new ArgumentException("The configuration object is not of the ICoreObject type!", "configurationData");
            if(fingerprintId == FingerprintId.Comments)
                throw new NotImplementedException("This should no longer be executed!");
            var interceptorFunc = CreateInterceptorOrNull(fingerprintId, configurationData);
            Func<IFingerprintAlgorithm> factoryMethodWrapper =
                FingerprintAlgorithmFactory.CreateDefaultAlgorithmInstance;
            // The interceptor is applied here with artifact id 0 to one new default algorithm; if
            // it returns null, a second new instance is used instead. The sink itself gets no
            // interceptor, so the algorithm is not intercepted twice.
            return
                new FingerprintDataSink(
                    interceptorFunc?.Invoke(factoryMethodWrapper(), 0)
                    ?? factoryMethodWrapper());
        }
        #endregion
    }
}
