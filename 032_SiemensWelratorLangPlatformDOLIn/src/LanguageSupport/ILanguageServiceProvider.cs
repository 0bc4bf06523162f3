/*
 * Hands out a language service looked up by its type parameter.
 */
namespace Siemens.Welrator.Lang.Platform.DOLInternal.LanguageSupport
{
	public interface ILanguageServiceProvider
	{
		T GetLanguageService<T>();
	}
}
