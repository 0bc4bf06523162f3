using System.Collections;
using Siemens.Welrator.Hmi.Utah.Common.Base;

namespace Siemens.Welrator.Hmi.Utah.Text
{
	/// <summary>
	/// This is the general interface for the LanguageManager
	/// </summary>
	public interface ILanguageManager : IHmiObjects
	{
		/// <summary>
		/// Editing and reference language can be set either by name or by object; both forms
		/// address the same setting.
		/// </summary>
		string EditingLanguageName { get; set; }
		string ReferenceLanguageName { get; set; }

		ILanguage EditingLanguage { get; set; }
		ILanguage ReferenceLanguage { get; set; }

		// Retrieves a language by its language number
		ILanguage this[int LanguageNumber] { get; }

		/// <summary>
		/// Gives access to the stored language settings, which hold the editing and reference
		/// language names.
		/// </summary>
		ILanguageSettingsManager LanguageSettingsManager { get;}

		// Retrieves the definition how many languages can be used at maximum.
		int MaximumNumberOfLanguages { get;}

		// Retireve the handle of the root folder which contains the language objects
		HmiObjectHandle FolderHandle { get; }

		// Retrieves the collection which contains the languages
		ILanguageCollection GetLanguages(); 

		// Retrieves the names of the collected languages
		IList GetLanguageNames(); 

		// Retrieves the state of the languages being modified since last reset
		bool IsLanguageCollectionModified(); 

		// Resets the state of the languages being modified since last reset
		void ResetLanguageCollectionModifiedState(); 
	}
}
