using Siemens.Welrator.Hmi.Utah.Common.Base;

namespace Siemens.Welrator.Hmi.Utah.Text
{
	/// <summary>
	/// Summary description for IHmiUIText.
	/// </summary>
	public interface IHmiUIText : IBaseText, IHmiObject , ICachedObject
	{
		// this method returns the text
		string GetTextWithPossibleSubstitution(string languageName, out string substituteLanguage) ;

		/// <summary>
		/// Copies the UI texts of the given source object into this one.
		/// </summary>
		void TakeOverUITexts( IHmiUIText sourceUIText) ;

		/// <summary>
		/// Returns the name of the language used as reference for this text.
		/// </summary>
		string GetReferenceLanguage ();
	}
}
