/*
 * Maps a software target to the provider strategy that can read its declaration data. Only
 * ISplSwTarget instances are considered. For these the selector fetches the core object, wraps it
 * in a CoreTargetDescriptor, and returns a controller strategy or a card-reader strategy depending
 * on the object type. Any other target, or an object of neither type, yields null.
 */
using Siemens.Automation.DomainModel;
using Siemens.Automation.DomainObject;
using Siemens.Automation.DomainObject.ObjectFrameLegacy;
using Siemens.Automation.ObjectFrame;
using Siemens.Welrator.Lang.SwTarget.DOLExternal;
using Siemens.Welrator.Lang.Blocks.DAC.DAOMapping;
using Siemens.Welrator.Lang.Blocks.DACPrivate.DeclarationDataProvider;
using Siemens.Welrator.Lang.SwTarget.DOLExternal.SwTarget;

namespace Siemens.Welrator.Lang.Blocks.DAC.DeclarationDataProvider {

	internal class DeclarationDataProviderStrategySelector : IDeclarationDataProviderStrategySelector {
		
		#region Private fields

		IDomainToCoreObjectSupport m_DomainToCoreObjectSupport;
		
		#endregion		
				
		#region Construction and destruction

		internal DeclarationDataProviderStrategySelector(
			IDomainToCoreObjectSupport domainToCoreObjectSupport) {
			if (domainToCoreObjectSupport == null) {
				throw new System.ArgumentNullException("domainToCoreObjectSupport");
			}
			m_DomainToCoreObjectSupport = domainToCoreObjectSupport;
		}

		#endregion
		
		#region Implementation of IDeclarationDataProviderStrategySelector

		public IDeclarationDataProviderStrategy GetStrategy(ISwTarget swTarget) {
			if (swTarget is ISplSwTarget splSwTarget) {
				// If TryGetCoreObject returns null, the CoreTargetDescriptor constructor throws
				// ArgumentNullException instead of this method returning null.
				ICoreObject coreObject = m_DomainToCoreObjectSupport.TryGetCoreObject(typeof(ISplSwTarget), splSwTarget);
				ICoreTargetDescriptor coreTargetDescriptor = new CoreTargetDescriptor(coreObject);
				// The controller check comes first, so an object that matches both types gets the
				// controller strategy.
				if (coreTargetDescriptor.IsControllerTarget) {
					return new S7ControllerTargetDataDeclarationDataProviderStrategy(coreObject);
				}
				if (coreTargetDescriptor.IsCardReader) {
					return new CardReaderSlotDataDeclarationDataProviderStrategy(coreObject);
				}
			}
			return null;
		}

		#endregion
	}
}
