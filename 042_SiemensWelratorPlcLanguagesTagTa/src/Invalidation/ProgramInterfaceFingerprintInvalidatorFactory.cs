/*
 * Builds one ProgramInterfaceFingerprintInvalidator per core context, each with its own
 * infrastructure instance. It also supplies the delegate that finds or creates a tag table's
 * fingerprint container. That delegate returns null for non-tag-table objects and unsupported
 * targets, and otherwise uses the discovered container or falls back to creating one.
 */
using System;
using Siemens.Automation.ObjectFrame;
using Siemens.Welrator.Common.Toolbox;
using Siemens.Welrator.PlcLanguages.Fingerprints.Invalidation;
using Siemens.Welrator.PlcLanguages.Utilities.Toolbox;
using Siemens.Welrator.PlcLanguages.Utilities.Toolbox.DLCs;
using Siemens.Welrator.PlcLanguages.Fingerprints;
using Siemens.Welrator.PlcLanguages.Fingerprints.Discovery;

namespace Siemens.Welrator.PlcLanguages.TagTableFingerprints.Invalidation
{
	internal class ProgramInterfaceFingerprintInvalidatorFactory : AbstractDlc, IFingerprintInvalidatorFactory
	{
        IFingerprintInvalidator IFingerprintInvalidatorFactory.CreateInvalidator(ICoreContext coreContext)
        {
            if (coreContext == null)
            {
                throw new ArgumentNullException("coreContext", "The parameter must not be NULL!");
            }
            return new ProgramInterfaceFingerprintInvalidator(new FingerprintInvalidatorInfrastructure(coreContext), new Func<ICoreObject, IFingerprintContainer>(this.GetOrCreateFingerprintContainerForTagTable));
        }
		
		public ProgramInterfaceFingerprintInvalidatorFactory()
		{
		}

		private IFingerprintContainer GetOrCreateFingerprintContainerForTagTable(ICoreObject tagTableCoreObject)
		{
			if (!tagTableCoreObject.IsTypeOf(typeof(Siemens.Automation.DomainModel.EAMTZTagTableData)))
			{
				return null;
			}
			// Containers are provided only for tag tables on targets that the feature set
			// supports.
			if (!this.m_FeatureSet.IsTagTableFingerprintSupported(tagTableCoreObject.GetTarget()))
			{
				return null;
			}
			DiscoveryResult discoveryResult = this.m_FingerprintContainerDiscoveryServiceFactory.GetInstance().DiscoverContainer(tagTableCoreObject);
			IFingerprintContainer fingerprintContainer = discoveryResult.Container;
			// The fallback creation may still return null when creating missing containers is
			// switched off.
			return fingerprintContainer ?? TagTableFingerprintContainerPreparer.CreateTagTableFingerprintContainer(tagTableCoreObject);
		}
		
		private TagTableFingerprintsFeatureSet m_FeatureSet;
		
		private IFingerprintContainerDiscoveryServiceFactory m_FingerprintContainerDiscoveryServiceFactory;
	}
}
