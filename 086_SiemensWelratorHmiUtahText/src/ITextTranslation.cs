/*
 * Translation data for a text. The indexer returns a list of strings for a language name, and
 * Translate maps a source language to a target language through a string dictionary and returns an
 * int.
 */
using System.Collections.Generic;
using Siemens.Welrator.Hmi.Utah.Common.Base;

namespace Siemens.Welrator.Hmi.Utah.Text
{
	/// <summary>
	/// Description of ITextTranslation.
	/// </summary>
	public interface ITextTranslation
	{
		IList<string> this[string languageName]		{ get; }
		int Translate(IDictionary<string, string> dictionary, string sourceLanguage, string targetLanguage);
		TextTranslationStatus GetTextTranslationStatus(string languageName);
		/// <summary>
		/// The status is kept per language through this getter and setter, apart from the overall
		/// TextTranslationStatus property.
		/// </summary>
		void SetTextTranslationStatus(string languageName, TextTranslationStatus status);
		TextTranslationStatus TextTranslationStatus		{ get; set;}
		int TranslatedChildTextCount		{ get; set;}
		string AffectedLanguage				{ get; }
	}
}
