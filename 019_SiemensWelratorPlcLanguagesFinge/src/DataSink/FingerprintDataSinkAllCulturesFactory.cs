/*
 * Builds the all-cultures facade for a configuration that must wrap an ICoreObject, passing on an
 * interceptor only when the base factory creates one.
 */
using System;
using System.Diagnostics.Contracts;
using Siemens.Welrator.PlcLanguages.Fingerprints;
using Siemens.Welrator.PlcLanguages.FingerprintService.Trace;
using Siemens.Welrator.PlcLanguages.Utilities.Toolbox.DLCs;
using Siemens.Automation.ObjectFrame;

namespace Siemens.Welrator.PlcLanguages.FingerprintService.DataSink
{
    /// <summary>
    /// <see cref="IFingerprintDataSinkFactory"/> implementation of all-culture datasinks.
    /// </summary>
    internal sealed class FingerprintDataSinkAllCulturesFactory : FingerprintDataSinkFactoryBase
    {
        #region IFingerprintDataSinkFactory-Members

        public override IFingerprintDataSinkWithResult CreateDataSink(FingerprintId fingerprintId, ConfigurationData configurationData)
        {
            if(!(configurationData.RawObject is ICoreObject))
                throw new ArgumentException("The configuration object is not of the ICoreObject type!", "configurationData");

            // Unlike the 8-byte factory, the fingerprint id is not validated here; it only goes to
            // the interceptor context, so a default id is accepted.
            return new FingerprintDataSinkAllCultures(this.CreateInterceptorOrNull(fingerprintId, configurationData));
        }
        #endregion
    }
}
