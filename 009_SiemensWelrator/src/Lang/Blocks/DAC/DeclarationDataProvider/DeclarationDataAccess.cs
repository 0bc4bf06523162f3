/*
 * Entry point for reading the declaration data of a software target: it asks the injected selector
 * for a provider strategy and returns that strategy's list.
 */
using System.Collections.Generic;

using Siemens.Welrator.Lang.Blocks.DACPrivate.DeclarationDataProvider;
using Siemens.Welrator.Lang.SwTarget.DOLExternal.SwTarget;

namespace Siemens.Welrator.Lang.Blocks.DAC.DeclarationDataProvider {

	internal class DeclarationDataAccess : IDeclarationDataAccess {
		
		#region Private fields

		IDeclarationDataProviderStrategySelector m_DeclarationDataProviderStrategySelector;

		#endregion
		
		#region Construction and destruction

		internal DeclarationDataAccess(IDeclarationDataProviderStrategySelector declarationDataProviderStrategySelector) {
			if (declarationDataProviderStrategySelector == null) {
				throw new System.ArgumentNullException("declarationDataProviderStrategySelector");
			}
			m_DeclarationDataProviderStrategySelector = declarationDataProviderStrategySelector;
		}

		#endregion
		
		#region Implementation of IDeclarationDataAccess

		IReadOnlyList<DeclarationDataInfo> IDeclarationDataAccess.GetDeclDataFromBlockData(ISwTarget swTarget) {
			if (swTarget == null) {
				throw new System.ArgumentNullException("swTarget");
			}
			// A null strategy means the target kind has no provider, and callers then get an empty
			// list rather than null, so they can iterate the result without a check.
			IDeclarationDataProviderStrategy strategy = m_DeclarationDataProviderStrategySelector.GetStrategy(swTarget);
			if (strategy != null) {
				return strategy.GetDeclarationData();
			}
			return new List<DeclarationDataInfo>();
		}

		#endregion
	}
}
