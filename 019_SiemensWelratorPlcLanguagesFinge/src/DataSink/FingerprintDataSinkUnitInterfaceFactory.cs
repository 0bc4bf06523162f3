/*
 * Creates a FragmentsFingerprintDataSink directly, without the all-cultures facade, for
 * configurations that wrap an ICoreObject.
 */
using System;
using System.Diagnostics.Contracts;
using Siemens.Welrator.PlcLanguages.Fingerprints;
using Siemens.Welrator.PlcLanguages.Utilities.Toolbox.DLCs;
using Siemens.Welrator.PlcLanguages.FingerprintService.Trace;
using Siemens.Automation.ObjectFrame;

namespace Siemens.Welrator.PlcLanguages.FingerprintService.DataSink
{
    internal sealed class FingerprintDataSinkUnitInterfaceFactory : FingerprintDataSinkFactoryBase
    {
        #region IFingerprintDataSinkFactory-Members

        public override IFingerprintDataSinkWithResult CreateDataSink(FingerprintId fingerprintId, ConfigurationData configurationData)
        {
            if(!(configurationData.RawObject is ICoreObject))
                throw new ArgumentException("The configuration object is not of the ICoreObject type!", "configurationData");
            // Uses the same flag and fragment id 0 as FingerprintDataSinkAllCultures, so both
            // produce identically configured fragment sinks; only the returned wrapper differs.
            var configurationFragments = new FragmentsDataSinkConfiguration(true, FingerprintDataSinkAllCultures.DefaultFragmentId);
            // The interceptor is null unless the base factory finds telemetry enabled.
            return new FragmentsFingerprintDataSink(configurationFragments, CreateInterceptorOrNull(fingerprintId, configurationData));
        }
        #endregion
    }
}
