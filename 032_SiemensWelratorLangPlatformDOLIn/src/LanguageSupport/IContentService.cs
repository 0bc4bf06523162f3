/*
 * Reads and writes document content as a string; SetContent reports success as a bool.
 */
namespace Siemens.Welrator.Lang.Platform.DOLInternal.LanguageSupport
{
	public interface IContentService
	{
		string GetContent();
		bool SetContent(string documentData);
	}
}
