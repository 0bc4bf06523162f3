/*
 * Stores editor buttons with a typed indexer. Assign empties the list and refills it with clones
 * of another list's buttons, in order, between MessageCenter.BeginUpdate and EndUpdate.
 */
using System.Windows.Forms;
using System.Drawing.Design;
using DevExpress.Utils.Design;
using DevExpress.XtraEditors.TypeConverters;

namespace DevExpress.XtraEditors.Controls {
	public class Buttons: XtraArrayList {
		public override int Add(object item) {
			return base.Add(item);
		}
		public EditorButton this[int index] {
			get { return base[index] as EditorButton; }
			set { base[index] = value; }
		}
		protected virtual void AddRange(EditorButton[] eb) {
			base.AddRange(eb);
		}
		public void Assign(Buttons sample) {
			MessageCenter.BeginUpdate();
			base.Clear();
			for(int i = 0; i < sample.Count; i++) Add(sample[i].Clone());
			MessageCenter.EndUpdate();
		}
	}
}
