/*
 * Exposes a restricted-symbols provider factory for a session that Close ends.
 */
namespace Siemens.Welrator.Lang.Platform.DOLInternal.LanguageSupport
{
	public interface IRestrictedSymbolsProviderFactorySession
	{
		IRestrictedSymbolsProviderFactory RestrictedSymbolsProviderFactory { get; }

		void Close();
	}
}
