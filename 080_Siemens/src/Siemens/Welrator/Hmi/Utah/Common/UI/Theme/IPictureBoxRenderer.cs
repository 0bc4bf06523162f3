using System.Windows.Forms;


namespace Siemens.Welrator.Hmi.Utah.Common.UI.Theme
{
	/// <summary>
	/// Paints a PictureBox in the theme's look.
	/// </summary>
	public interface IPictureBoxRenderer
	{
		void OnPaint(PaintEventArgs pevent);
		void OnPaintBackground(PaintEventArgs pevent);
	}
}
