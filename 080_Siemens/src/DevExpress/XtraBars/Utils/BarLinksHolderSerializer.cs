/*
 * Rebuilds a bar item link during deserialization: it reads the saved ItemId, finds the manager
 * item with that Id and adds it to the holder, or returns null.
 */
using System;


using DevExpress.Utils.Serializing;
using DevExpress.Utils.Serializing.Helpers;
namespace DevExpress.XtraBars.Utils {
	public class BarLinksHolderSerializer {
		public static BarItemLink CreateItemLink(BarManager manager, XtraItemEventArgs e, BarLinksHolder holder) {
			XtraPropertyInfo info = e.Item.ChildProperties["ItemId"];
			if(info == null) return null;
			BarItem item = null;
			foreach(BarItem i in manager.Items) {
				// The saved value is converted on every pass, and the first item whose Id matches
				// wins.
				if(i.Id == Convert.ToInt32(info.Value)) {
					item = i;
					break;
				}
			}
			if(item == null) return null;
			return holder.AddItem(item);
		}
	}
}
