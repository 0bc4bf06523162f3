using System;
using System.Collections;


namespace Siemens.Welrator.Hmi.Utah.Common.Services
{
	/// <summary>
	/// The project's translation dictionary: fills the selected languages of texts from it, and
	/// takes texts into it.
	/// </summary>
	public interface INortaVelDictionaryService
	{
		/// <summary>
		/// Translates the texts into the languages from the dictionary; the number of texts found.
		/// </summary>
		long AutoTranslate(IList texts, IList languages);

		/// <summary>
		/// Copies the texts of objects of the type into the dictionary.
		/// </summary>
		void CopyTextsToDictionary(Type hmiType, IList texts);

		/// <summary>
		/// Copies the texts of all objects of the type into the dictionary.
		/// </summary>
		void CopyTextsToDictionary(Type hmiType);
	}
}
