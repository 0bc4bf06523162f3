using Siemens.Welrator.Hmi.Utah.Common.Base;

namespace Siemens.Welrator.Hmi.Utah.Text
{
    /// <summary>
    /// Interface which is used a the callback for text object changes.
    /// </summary>
    public interface ITextObjectCallback
    {
		/// <summary>
		/// Is called from the text object if the text is changed.
		/// </summary>
		/// <param name="languageName">Name of the language in which the text is changed.</param>
		/// <param name="valueToValidate">The changed value to validate.</param>
        bool ValidateTextChange(HmiObjectHandle textHandle, string languageName, string valueToValidate);

        /// <summary>
        /// This gives the implementer a chance to replace an emptied text through newValue; the
        /// returned bool reports whether that applies.
        /// </summary>
        bool EmptyTextContent(HmiObjectHandle textHandle, string languageName, string valueToValidate, ref string newValue);

		/// <summary>
		/// Is called from the text object to check if the text is valid.
		/// </summary>
		/// <param name="languageName">Name of the language for which it should be valid (if called once per language).</param>
		/// <param name="textToValidate">Value to check for validity.</param>
		/// <param name="bReasonRequested">Wether the reason should be received as well.</param>
		/// <param name="invalidReason">The reason why the passed value is invalid.</param>
		/// <returns>true if valid.</returns>
        bool IsValid(HmiObjectHandle textHandle, string languageName, string textToValidate, bool bReasonRequested, out MultiLanguageStringData invalidReason);

		/// <summary>
		/// Returns the maximum length of a text (if there is one).
		/// If there is no maximum length defined, then returns -1.
		/// </summary>
        int GetMaximumLength(HmiObjectHandle textHandle);
    }
}
