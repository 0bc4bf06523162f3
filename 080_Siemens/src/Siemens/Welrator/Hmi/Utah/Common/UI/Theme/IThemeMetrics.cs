namespace Siemens.Welrator.Hmi.Utah.Common.UI.Theme
{
	/// <summary>
	/// The sizes and spacings of the theme (read from its metrics file).
	/// </summary>
	public interface IThemeMetrics
	{
	}
}
