using System.Windows.Forms;


namespace Siemens.Welrator.Hmi.Utah.Common.UI.Theme
{
	/// <summary>
	/// Measures and draws owner-drawn menu items in the theme's look.
	/// </summary>
	public interface IMenuItemRenderer
	{
		void OnMeasureItem(MeasureItemEventArgs e);
		void OnDrawItem(DrawItemEventArgs e);
	}
}
