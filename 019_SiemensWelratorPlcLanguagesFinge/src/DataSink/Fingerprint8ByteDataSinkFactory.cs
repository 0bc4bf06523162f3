/*
 * Creates the 8-byte folding sink after checking that the configuration wraps an ICoreObject and
 * that a non-default fingerprint id is given, attaching an interceptor only when the base factory
 * supplies one.
 */
using System;
using System.Diagnostics.Contracts;
using Siemens.Automation.ObjectFrame;
using Siemens.Welrator.PlcLanguages.Fingerprints;
using Siemens.Welrator.PlcLanguages.Utilities.Toolbox.DLCs;

namespace Siemens.Welrator.PlcLanguages.FingerprintService.DataSink
{
    internal class Fingerprint8ByteDataSinkFactory : FingerprintDataSinkFactoryBase
    {
        #region IFingerprintDataSinkFactory Members

        public override IFingerprintDataSinkWithResult CreateDataSink(FingerprintId fingerprintID, ConfigurationData configurationData)
        {
            if(!(configurationData.RawObject is ICoreObject))
                throw new ArgumentException("The configuration object is not of the ICoreObject type!", "configurationData");
            // The id check runs after the configuration check, so a call that fails both reports
            // the configuration argument.
            return fingerprintID == default(FingerprintId)
                       ? throw new ArgumentException("A valid FingerprintId is required!", "fingerprintID")
                       : new Fingerprint8ByteDataSink(CreateInterceptorOrNull(fingerprintID, configurationData));
        }
        #endregion
    }
}
