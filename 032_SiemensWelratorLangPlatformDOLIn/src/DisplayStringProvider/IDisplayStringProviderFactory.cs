/*
 * Creates display-string providers for a chosen DisplayStringStrategies value, given a
 * restricted-symbols provider.
 */
using Siemens.Welrator.Lang.Platform.DOLInternal.LanguageSupport;

namespace Siemens.Welrator.Lang.Platform.DOLInternal.DisplayStringProvider
{
	public interface IDisplayStringProviderFactory
	{
		IDisplayStringProvider CreateDisplayStringProvider(
			DisplayStringStrategies strategy,
			IRestrictedSymbolsProvider restrictedSymbolsProvider
			);
	}
}
