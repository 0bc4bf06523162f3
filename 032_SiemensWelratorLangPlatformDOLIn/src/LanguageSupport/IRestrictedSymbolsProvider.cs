/*
 * Tells whether a symbol is restricted; unlike the data provider, it takes no scope argument.
 */
namespace Siemens.Welrator.Lang.Platform.DOLInternal.LanguageSupport
{
	public interface IRestrictedSymbolsProvider
	{
		bool IsRestrictedSymbol(string symbol);
	}
}
