namespace Siemens.Welrator.Hmi.Utah.Text
{
	/// <summary>
	/// Summary description for IProjectLanguage.
	/// </summary>
	public interface IProjectLanguage: ILanguage
	{
		/// <summary>
		/// Still holds the previous number after LanguageNumber changed, so references stored with
		/// the old number can be remapped.
		/// </summary>
		int OldLanguageNumber { get; }	// Property to retrieve the number the language has in the languagemanager showed languages
                                                                                                //  before the member LanguageNumber was changed.
	}
}
