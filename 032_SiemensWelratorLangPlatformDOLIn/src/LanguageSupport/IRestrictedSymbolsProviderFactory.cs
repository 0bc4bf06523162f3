/*
 * Creates restricted-symbol providers, either without a scope or for one given
 * IRestrictedSymbolsScope.
 */
namespace Siemens.Welrator.Lang.Platform.DOLInternal.LanguageSupport
{
	public interface IRestrictedSymbolsProviderFactory
	{
		IRestrictedSymbolsProvider CreateInstance();
		IRestrictedSymbolsProvider CreateScopedInstance(IRestrictedSymbolsScope scope);
		
	}
}
