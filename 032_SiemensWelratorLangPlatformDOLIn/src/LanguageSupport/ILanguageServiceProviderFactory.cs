/*
 * Creates a language-service provider for a given SplDocument.
 */
using Siemens.Welrator.Lang.Documents.DOLInternal.DocumentService;

namespace Siemens.Welrator.Lang.Platform.DOLInternal.LanguageSupport
{
	public interface ILanguageServiceProviderFactory
	{
		

		ILanguageServiceProvider CreateLanguageServiceProvider(SplDocument splDocument);
	}
}
