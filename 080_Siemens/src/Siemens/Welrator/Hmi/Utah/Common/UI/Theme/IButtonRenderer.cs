using System.Windows.Forms;


namespace Siemens.Welrator.Hmi.Utah.Common.UI.Theme
{
	/// <summary>
	/// Paints a Button in the theme's look.
	/// </summary>
	public interface IButtonRenderer
	{
		void OnPaint(PaintEventArgs pevent);
		void OnPaintBackground(PaintEventArgs pevent);
	}
}
