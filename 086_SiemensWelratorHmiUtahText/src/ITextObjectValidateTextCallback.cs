/*
 * Callback through which a text object checks a proposed change for one language, asks whether a
 * text is valid and gets its maximum length.
 */
using Siemens.Welrator.Hmi.Utah.Common.Base;

namespace Siemens.Welrator.Hmi.Utah.Text
{
	/// <summary>
	/// Description of ITextObjectValidateTextCallback.
	/// </summary>
	public interface ITextObjectValidateTextCallback
	{
		bool ValidateTextChange(IHmiObject textObject, string languageName, string valueToValidate);
		/// <summary>
		/// Because invalidReason is an out parameter, each implementation must assign it on every
		/// path, even when no reason is requested.
		/// </summary>
		bool IsValid(IHmiObject textObject, string languageName, string textToValidate, bool bReasonRequested, out 	MultiLanguageStringData invalidReason);
		int GetMaximumLength(IHmiObject textObject);
	}
}
