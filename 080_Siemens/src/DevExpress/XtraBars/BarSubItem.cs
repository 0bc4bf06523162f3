/*
 * Plain submenu item whose constructors set caption, image index and initial items on top of
 * BarLinkContainerItem's link handling. Items are added before Manager is assigned, and imageIndex
 * -1 is passed when none is given.
 */
using System.Windows.Forms;
using System.ComponentModel;
using System.ComponentModel.Design;
using System.Drawing.Design;
using DevExpress.Utils.Serializing;
using DevExpress.XtraBars.Utils;

namespace DevExpress.XtraBars {
	[ToolboxItem(false), DesignTimeVisible(false)]
	public class BarSubItem : BarLinkContainerItem {
		/// <summary>
		/// Runs the parameterless base constructor, then records the private flag and assigns the
		/// manager.
		/// </summary>
		internal BarSubItem(BarManager barManager, bool privateItem) {
			this.isPrivateItem = privateItem;
			Manager = barManager;
		}
		public BarSubItem() : base() {
		}
		 
		public BarSubItem(BarManager manager, string caption) : this(manager, caption, null) {
		}
		 
		public BarSubItem(BarManager manager, string caption, BarItem[] items) : this(manager, caption, -1, items) {
		}

		public BarSubItem(BarManager manager, string caption, int imageIndex) : this(manager, caption, imageIndex, null) {
		}
		 
		public BarSubItem(BarManager manager, string caption, int imageIndex, BarItem[] items) {
			Caption = caption;
			ImageIndex = imageIndex;
			if(items != null) AddItems(items);
			Manager = manager;
		}
	}
}
