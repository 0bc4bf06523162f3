using System.Collections;
using Siemens.Welrator.Hmi.Utah.Common.Base;

namespace Siemens.Welrator.Hmi.Utah.Text
{
	/// <summary>
	/// Provides a VS.Net's component designer supported IList containing ILanguage.
	/// </summary>
	public interface ILanguageCollection:	IHmiObjectCollection
	{
		/// <summary>
		/// Languages can be looked up either by name or by the number the language manager assigns
		/// to it.
		/// </summary>
		ILanguage GetLangague(string LanguageName); 
		ILanguage GetLangague(int LanguageNumber);
		IList GetLanguageNames();
	}
}
