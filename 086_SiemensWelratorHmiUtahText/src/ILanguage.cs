using System.Globalization;
using Siemens.Welrator.Hmi.Utah.Common.Base;

namespace Siemens.Welrator.Hmi.Utah.Text
{

	/// <summary>
	/// Represents the UTAH language.
	/// </summary>
	public interface ILanguage: IHmiObject, ICachedObject, IDisplayName
	{
		/// <summary>
		/// Every language wraps a culture; IsReferenceLanguage and IsEditingLanguage mark the roles
		/// the language manager also exposes by name.
		/// </summary>
		CultureInfoX CultureInfo	{ get; }
		bool IsReferenceLanguage	{ get; set;}
		bool IsEditingLanguage		{ get; set;}
		bool IsInstalled			{ get; }
		string DisplayName			{ get; }
		/// <summary>
		/// IsInstalled and IsValid are read only, so they reflect state outside this object.
		/// </summary>
		bool IsValid				{ get; }

		// Property to retrieve the number the language has in the languagemanager showed languages
		// Note: This value may be obsolete by changing target Version in LanguageManager
		int LanguageNumber		{ get; }

		// Additional property to retrieve the GDI font charset number of the current language/CultureInfo.
		// This value will be used to create fonts for a language in grms
		byte GdiCharSet			{ get; }

		// Property to retrieve the number of charset,codepage etc. for languageDatabase 
		// e.g. language 'Deutsch' has value 1 
		LanguageGroupInfo LanguageGroupInformation { get; }

	}
}
