/*
 * Keeps BarItemLink objects in a list that callers read by index only, while the internal methods
 * add, remove and clear entries.
 */
namespace DevExpress.XtraBars {
	using System.Collections;
	public class BarItemLinksReadOnlyCollection : System.Collections.ReadOnlyCollectionBase {
		public BarItemLinksReadOnlyCollection() {
		}
		/// <summary>
		/// Returns null, rather than throwing, for a negative or too-large index.
		/// </summary>
		public virtual BarItemLink this[int index] {
			get {
				if(index < InnerList.Count && index >= 0)
					return InnerList[index] as BarItemLink;
				return null;
			}
		}
		#region internal methods
		internal void InternalRemoveAllSame(BarItemLink link) {
			// Loops over a copy because removing from InnerList while enumerating it would throw.
			ArrayList copy = (ArrayList)InnerList.Clone();
			foreach(BarItemLink curLink in copy) {
				if((object)curLink.Item == (object)link.Item && curLink.LinkedObject == link.LinkedObject) {
					InnerList.Remove(curLink);
				}
			}
		}
		internal void InternalAdd(object link) {
			InnerList.Add(link);
		}
		internal void InternalRemove(object link) {
			InnerList.Remove(link);
		}
		internal void InternalClear() { InnerList.Clear(); }
		#endregion
	}
}
