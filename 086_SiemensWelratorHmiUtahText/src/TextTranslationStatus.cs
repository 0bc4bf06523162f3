namespace Siemens.Welrator.Hmi.Utah.Text
{
	/// <summary>
	/// This is only an extension. This is the status of the specified Language after an
	/// automatic translation process.
	/// </summary>
	public enum TextTranslationStatus 
	{
		/// <summary>
		/// Status of a language after automatic translation; None means no automatic translation
		/// applies.
		/// </summary>
		None,
		AutoTranslatedNotAccepted,
		AutoTranslatedAccepted,
		AutoTranslationOverwritten,
		CheckTranslation,
		NotAvailable,
		Open,
		ToBeTranslated,
		Translated,
		TranslationAccepted,
		TranslationAvailable,
		Valid
	}
}
