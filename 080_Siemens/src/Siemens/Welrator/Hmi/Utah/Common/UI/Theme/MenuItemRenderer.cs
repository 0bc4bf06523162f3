/*
 * Implements the menu-item renderer interface with measure and draw handlers that leave their
 * event arguments untouched.
 */
using System.Windows.Forms;

namespace Siemens.Welrator.Hmi.Utah.Common.UI.Theme
{
	public class MenuItemRenderer : IMenuItemRenderer
	{
		#region IMenuItemRenderer Members

		public void OnMeasureItem(MeasureItemEventArgs e)
		{
		}

		public void OnDrawItem(DrawItemEventArgs e)
		{
		}

		#endregion
	}
}
