/*
 * Tells whether a symbol is restricted, judged within a given scope.
 */
namespace Siemens.Welrator.Lang.Platform.DOLInternal.LanguageSupport
{
	public interface IRestrictedSymbolsDataProvider
	{
		bool IsRestrictedSymbol(string symbol, IRestrictedSymbolsScope scope);
	}
}
