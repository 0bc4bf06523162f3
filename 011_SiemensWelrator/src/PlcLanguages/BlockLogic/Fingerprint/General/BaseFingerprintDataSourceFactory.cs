/*
 * Base factory that checks its inputs, unwraps the raw configuration object into an ICoreObject
 * and hands it to the subclass's CreateDataSource. During project conversion it returns the shared
 * invalid data source instead, unless the subclass opts in through
 * IsProjectConversionContextSupported.
 */
using System;
using Siemens.Automation.ObjectFrame;
using Siemens.Welrator.PlcLanguages.Fingerprints;
using Siemens.Welrator.PlcLanguages.Utilities.Toolbox.DLCs;

namespace Siemens.Welrator.PlcLanguages.BlockLogic.Fingerprint.General
{
    internal abstract class BaseFingerprintDataSourceFactory : AbstractDlc, IFingerprintDataSourceFactory
    {
        protected abstract IFingerprintDataSource CreateDataSource(ICoreObject rawCoreObject, IFingerprintComputationContext computationContext);

        IFingerprintDataSource IFingerprintDataSourceFactory.CreateDataSource(ConfigurationData configurationData, IFingerprintComputationContext computationContext)
        {
            if (computationContext == null)
                throw new ArgumentNullException("computationContext", "The parameter must not be NULL!");

            var coreObject = configurationData.RawObject as ICoreObject;
            if (coreObject == null)
                throw new ArgumentException("Unexpected RawObject (not an ICoreObject)", "configurationData");

            // With the default false for IsProjectConversionContextSupported, no real data source
            // is created while conversion is active.
            if (!IsProjectConversionContextSupported && IsProjectConversionActive(coreObject.Context))
                return FingerprintInvalidDataSource.Instance;

            return CreateDataSource(coreObject, computationContext);
        }

        /// <summary>
        /// Subclasses override this with true to compute fingerprints during project conversion as
        /// well.
        /// </summary>
        protected virtual bool IsProjectConversionContextSupported => false;

        private static bool IsProjectConversionActive(ICoreContext context)
        {
            // A missing context or persistence counts as conversion being active. Default
            // factories then return the invalid data source.
            return context?.Persistence?.IsProjectConversionActive ?? true;
        }
    }
}
