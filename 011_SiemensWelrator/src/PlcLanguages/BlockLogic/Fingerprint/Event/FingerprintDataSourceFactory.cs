/*
 * Creates the property-based fingerprint data source for a core object after checking the context
 * and the raw object. A configuration whose sub-level is exactly "OB" gets the not-supported
 * source. A project under conversion gets the invalid source. Every other object gets a
 * FingerprintDataSource.
 */
using System;
using Siemens.Welrator.PlcLanguages.Blocks.Toolbox;
using Siemens.Welrator.PlcLanguages.Fingerprints;
using Siemens.Welrator.PlcLanguages.Utilities;
using Siemens.Welrator.PlcLanguages.Utilities.Toolbox.DLCs;
using Siemens.Automation.ObjectFrame;
using Siemens.Automation.ObjectFrame.Meta;
using Siemens.Welrator.PlcLanguages.Utilities.Toolbox;
using Siemens.Automation.ObjectFrame.Toolbox.Features;

namespace Siemens.Welrator.PlcLanguages.BlockLogic.Fingerprint.Event
{
    internal class FingerprintDataSourceFactory : AbstractDlc, IFingerprintDataSourceFactory
	{
		public IFingerprintDataSource CreateDataSource(ConfigurationData configurationData, IFingerprintComputationContext computationContext)
		{
            if (computationContext == null) throw new ArgumentNullException(nameof(computationContext), "The parameter must not be NULL!");

            var rawObject = configurationData.RawObject as ICoreObject;
            if (rawObject == null) throw new ArgumentException("Unexpected RawObject (not an ICoreObject)", nameof(configurationData));

            // The comparison is exact and case-sensitive, so only the sub-level "OB" itself is
            // refused here.
            if (configurationData.Levels.SubLevel == "OB")
                return FingerprintNotSupportedDataSource.GetInstance();

            if (IsProjectConversionActive(rawObject.Context))
                return FingerprintInvalidDataSource.Instance;

            return new FingerprintDataSource(rawObject,computationContext);
		}

        private static bool IsProjectConversionActive(ICoreContext context)
        {
            // A null context or persistence counts as an active conversion, so such objects also
            // get the invalid source.
            return context?.Persistence?.IsProjectConversionActive ?? true;
        }
    }
}
