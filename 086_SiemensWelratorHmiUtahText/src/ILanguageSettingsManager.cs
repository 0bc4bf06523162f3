namespace Siemens.Welrator.Hmi.Utah.Text
{
	/// <summary>
	/// Description of ILanguageManagerSettings.
	/// </summary>
	public interface ILanguageSettingsManager
	{
		/// <summary>
		/// Gives access to the language settings it manages.
		/// </summary>
		ILanguageSettings LanguageSettings { get;}
	}
}
