namespace Siemens.Welrator.Hmi.Utah.Common.UI.Theme
{
	/// <summary>
	/// The theme of the controls: its visual style and the renderers that paint the controls.
	/// </summary>
	public interface IThemeManager
	{
		VisualStyles VisualStyle { get; set; }
		string ThemeDescription { set; }
		object GetRendererObject(object objToPaint);
		object GetRendererObject(System.Type typeOfRenderer);
	}
}
