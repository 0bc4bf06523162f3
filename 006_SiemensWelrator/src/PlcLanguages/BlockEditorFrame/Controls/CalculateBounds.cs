/*
 * Computes an element's screen rectangle for accessibility: its local size is mapped to screen
 * coordinates, then shrunk by one pixel on each side.
 */
using System.Drawing;
using Siemens.Automation.UI.Controls.WindowlessFramework;

namespace Siemens.Welrator.PlcLanguages.BlockEditorFrame.Controls
{
	internal class CalculateBounds : ICalculateBounds
	{
		#region ICalculateBounds Members

		public Rectangle CalculateBoundsRectangle(UIElement ownerElement)
		{
			var result = new Rectangle(Point.Empty, ownerElement.Size);
			result = ownerElement.RectangleToScreen(result);
			result.Inflate(-1, -1);
			return result;
		}

		#endregion
	}
}
