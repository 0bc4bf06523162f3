/*
 * Builds the tag-table invalidators for a core context and supplies the delegate that finds or
 * creates a tag table's fingerprint container. CreateInvalidator wraps a FingerprintInvalidator
 * and a TagRetainAreaObserver in one FingerprintInvalidatorContainer, and both share a single
 * infrastructure instance. The lookup delegate returns null for non-tag-table objects and for
 * unsupported targets. Otherwise it uses the discovered container or falls back to creating one.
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
	internal class FingerprintInvalidatorFactory : AbstractDlc, IFingerprintInvalidatorFactory
	{
        IFingerprintInvalidator IFingerprintInvalidatorFactory.CreateInvalidator(ICoreContext coreContext)
        {
            if (coreContext == null)
            {
                throw new ArgumentNullException("coreContext", "The parameter must not be NULL!");
            }
            // One infrastructure instance is shared by both invalidators of this context.
            FingerprintInvalidatorInfrastructure invalidatorInfrastructure = new FingerprintInvalidatorInfrastructure(coreContext);
            return new FingerprintInvalidatorContainer(new IFingerprintInvalidator[]
            {
                new FingerprintInvalidator(invalidatorInfrastructure, this.m_FingerprintContainerDiscoveryServiceFactory, new Func<ICoreObject, IFingerprintContainer>(this.GetOrCreateFingerprintContainerForTagTable)),
				new TagRetainAreaObserver(invalidatorInfrastructure, this.m_FingerprintContainerDiscoveryServiceFactory)
			});
        }
		
		public FingerprintInvalidatorFactory()
		{
		}

		private IFingerprintContainer GetOrCreateFingerprintContainerForTagTable(ICoreObject tagTableCoreObject)
		{
			if (!tagTableCoreObject.IsTypeOf(typeof(Siemens.Automation.DomainModel.EAMTZTagTableData)))
			{
				return null;
			}
			// Tag tables whose target is not supported by the feature set get no container, so
			// nothing is invalidated for them.
			if (!this.m_FeatureSet.IsTagTableFingerprintSupported(tagTableCoreObject.GetTarget()))
			{
				return null;
			}
			DiscoveryResult discoveryResult = this.m_FingerprintContainerDiscoveryServiceFactory.GetInstance().DiscoverContainer(tagTableCoreObject);
			IFingerprintContainer fingerprintContainer = discoveryResult.Container;
			// When discovery finds no container, one is created, and that creation returns null if
			// missing containers are not to be created.
			return fingerprintContainer ?? TagTableFingerprintContainerPreparer.CreateTagTableFingerprintContainer(tagTableCoreObject);
		}
		
		private TagTableFingerprintsFeatureSet m_FeatureSet;

		private IFingerprintContainerDiscoveryServiceFactory m_FingerprintContainerDiscoveryServiceFactory;
	}
}
