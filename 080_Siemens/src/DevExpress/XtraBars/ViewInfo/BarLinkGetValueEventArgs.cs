/*
 * Event data carrying one object value that handlers can read and replace.
 */
using System;

namespace DevExpress.XtraBars.ViewInfo {
	public class BarLinkGetValueEventArgs : System.EventArgs {
		private object val;
		public BarLinkGetValueEventArgs(object val) {
			this.val = val;
		}
		public object Value {
			get { return val; }
			set {
				val = value;
			}
		}
	}
}
