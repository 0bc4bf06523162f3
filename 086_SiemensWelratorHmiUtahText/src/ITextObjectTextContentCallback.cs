/*
 * Callback that gets a text object, a language name and a value to validate; through the ref
 * parameter it can hand back a replacement string.
 */
using Siemens.Welrator.Hmi.Utah.Common.Base;

namespace Siemens.Welrator.Hmi.Utah.Text
{
	/// <summary>
	/// Description of ITextObjectTextContentCallback.
	/// </summary>
	public interface ITextObjectTextContentCallback
	{
		bool EmptyTextContent(IHmiObject textObject, string languageName, string valueToValidate, ref string newValue);
	}
}
