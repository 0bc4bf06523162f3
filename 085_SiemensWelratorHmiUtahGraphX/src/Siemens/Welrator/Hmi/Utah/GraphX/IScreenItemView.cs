using System.ComponentModel;
using System.Drawing;


namespace Siemens.Welrator.Hmi.Utah.GraphX
{
	/// <summary>
	/// The view of a screen item in the screen editor: its screen item, bounds, site and parent (the
	/// screen's view, an IScreenView), and the colours of its screen.
	/// </summary>
	public interface IScreenItemView
	{
		IHmiScreenItem HmiScreenItem { get; }
		Rectangle Bounds { get; set; }
		ISite Site { get; }
		System.Windows.Forms.Control Parent { get; }
		void Refresh();
		void GetScreenColors(out int numberOfColors, out Color[] colorPalette, out Color[] colors, out Color[] colorsTop);
	}
}
