using System.Windows.Forms;


namespace Siemens.Welrator.Hmi.Utah.Common.UI.Theme
{
	/// <summary>
	/// Paints a CheckBox in the theme's look.
	/// </summary>
	public interface ICheckBoxRenderer
	{
		void OnPaint(PaintEventArgs pevent);
		void OnPaintBackground(PaintEventArgs pevent);
	}
}
