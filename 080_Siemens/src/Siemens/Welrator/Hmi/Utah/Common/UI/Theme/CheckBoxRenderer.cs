/*
 * Implements the check-box renderer interface with foreground and background paint handlers that
 * draw nothing.
 */
using System.Windows.Forms;

namespace Siemens.Welrator.Hmi.Utah.Common.UI.Theme
{
	public class CheckBoxRenderer : ICheckBoxRenderer
	{
		#region ICheckBoxRenderer Members

		public void OnPaint(PaintEventArgs pevent)
		{
		}

		public void OnPaintBackground(PaintEventArgs pevent)
		{
		}

		#endregion
	}
}
