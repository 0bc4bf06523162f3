namespace Siemens.Welrator.Hmi.Utah.Common.UI.Theme
{
	/// <summary>
	/// The visual styles of the theme.
	/// </summary>
	public enum VisualStyles
	{
		Default
	}
}
