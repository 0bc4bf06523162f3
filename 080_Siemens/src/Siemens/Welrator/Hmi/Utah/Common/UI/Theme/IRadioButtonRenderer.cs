using System.Windows.Forms;


namespace Siemens.Welrator.Hmi.Utah.Common.UI.Theme
{
	/// <summary>
	/// Paints a RadioButton in the theme's look.
	/// </summary>
	public interface IRadioButtonRenderer
	{
		void OnPaint(PaintEventArgs pevent);
		void OnPaintBackground(PaintEventArgs pevent);
	}
}
