using System.Drawing;
using System.Windows.Forms;

namespace Siemens.Welrator.Hmi.Utah.GraphX
{
	/// <summary>
	/// The base of the controls that show a screen item in the screen editor: bounds, site, parent and
	/// refresh are the control's; each kind of view gives its screen item and screen colours.
	/// </summary>
	public abstract class ScreenItemView : Control, IScreenItemView
	{
		public abstract IHmiScreenItem HmiScreenItem { get; }

		public abstract void GetScreenColors(out int numberOfColors, out Color[] colorPalette, out Color[] colors, out Color[] colorsTop);
	}
}
