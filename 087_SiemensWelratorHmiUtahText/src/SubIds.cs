namespace Siemens.Welrator.Hmi.Utah.Text
{
	/// <summary>
	/// The sub ids of the language type's project folders (ProjectLanguageManager adds them): the
	/// "Text Library" folder (0) that holds the localized objects (languages, images).
	/// </summary>
	public enum SubIds
	{
		Localized = 0
	}
}
