namespace Siemens.Welrator.Hmi.Utah.Framework.Resources
{
	/// <summary>
	/// Whether the user interface can switch to a culture.
	/// </summary>
	public enum CultureSwitchResults
	{
		NoChange,
		CS_YES,
		CS_NEUTRAL_NO,
		CS_CHINA_NO,
		CS_JPKOR_NO_INSTALLED,
		CompleteSwitchOrUnknownState
	}
}
