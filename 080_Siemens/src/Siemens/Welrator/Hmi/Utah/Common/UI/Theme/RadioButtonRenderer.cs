/*
 * Implements the radio-button renderer interface with foreground and background paint handlers
 * that draw nothing.
 */
using System.Windows.Forms;

namespace Siemens.Welrator.Hmi.Utah.Common.UI.Theme
{
	public class RadioButtonRenderer : IRadioButtonRenderer
	{
		#region IRadioButtonRenderer Members

		public void OnPaint(PaintEventArgs pevent)
		{
		}

		public void OnPaintBackground(PaintEventArgs pevent)
		{
		}

		#endregion
	}
}
