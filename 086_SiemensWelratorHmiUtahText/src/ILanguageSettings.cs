namespace Siemens.Welrator.Hmi.Utah.Text
{
	/// <summary>
	/// Description of ILanguageSettings.
	/// </summary>
	public interface ILanguageSettings
	{
		/// <summary>
		/// Read only view of the stored editing and reference language names.
		/// </summary>
		string EditingLanguageName			{ get; }
		string ReferenceLanguageName		{ get; }
	}
}
