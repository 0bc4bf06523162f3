/*
 * Packages a clicked bar item and its link for click handlers; both are read-only after
 * construction, and a writable Handled flag comes with them.
 */
using System;
using System.Windows.Forms;

namespace DevExpress.XtraBars
{
	/// <summary>
	/// Minimal stub of DevExpress.XtraBars.ItemClickEventArgs.
	/// </summary>
	public class ItemClickEventArgs : EventArgs
	{
		private BarItem item;
		private BarItemLink link;
		private bool handled;

		/// <summary>
		/// Either argument is stored as given, including null, and Handled always begins false.
		/// </summary>
		public ItemClickEventArgs(BarItem AItem, BarItemLink ALink)
		{
			item = AItem;
			link = ALink;
			handled = false;
		}

		public BarItem Item
		{
			get { return item; }
		}

		public BarItemLink Link
		{
			get { return link; }
		}

		public bool Handled
		{
			get { return handled; }
			set { handled = value; }
		}
	}
}
