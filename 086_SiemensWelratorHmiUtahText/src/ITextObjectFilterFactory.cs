/*
 * Creates member selector filters for text object queries. A filter can match texts that are not
 * hidden, texts of a given text type, texts of a language, non-empty texts, or texts identical to
 * a given base text.
 */
using Siemens.Welrator.Hmi.Utah.Common.Base;

namespace Siemens.Welrator.Hmi.Utah.Text
{
	/// <summary>
	/// Description of ITextObjectFilterFactory.
	/// </summary>
	public interface ITextObjectFilterFactory
	{
		IMemberSelectorFilter CreateNonHiddenTextObjectFilter();
		IMemberSelectorFilter CreateTextTypeTextObjectFilter(string utahTextType);
		IMemberSelectorFilter CreateLanguageTextObjectFilter(ILanguage language);
		IMemberSelectorFilter CreateNonEmptyTextObjectFilter(IHmiObjectCollection languageCollection);
		IMemberSelectorFilter CreateIdenticalTextsFilter(IBaseText referredBaseText);
	}
}
