/*
 * Menu item that shows a list of strings as generated buttons. Strings raises Changed on every
 * edit, and its handler rebuilds the submenu through CreateItems, as ItemIndex, ShowNumbers,
 * ShowChecks and AfterLoad also do. CreateItems disposes the old private buttons and creates one
 * per string. An entry of exactly "-" is a separator: it makes no button but starts a group before
 * the next one. ItemIndex indexes Strings with separators counted, while DataIndex counts only
 * real entries. Clicking a button writes its index back to ItemIndex and raises the item's own
 * click.
 */
using System;
using System.Windows.Forms;
using System.ComponentModel;
using System.ComponentModel.Design;
using System.Collections;
using System.Drawing.Design;
using DevExpress.Utils.Serializing;
using DevExpress.XtraBars.Customization;
using DevExpress.XtraBars.Utils;

namespace DevExpress.XtraBars {
	[ToolboxItem(false), DesignTimeVisible(false)]
	public class BarListItem : BarCustomContainerItem {
		/// <summary>
		/// Holds the private BarButtonItems that CreateItems builds; ClearItems unhooks and
		/// disposes them.
		/// </summary>
		ArrayList subItems;
		bool showNumbers = false, showChecks = false;
		Strings strings;
		/// <summary>
		/// A value of -1 means nothing is selected.
		/// </summary>
		int itemIndex = -1;

		internal BarListItem(BarManager barManager) : base(barManager) { 
			this.itemIndex = -1; 
			this.subItems = new ArrayList();
			this.strings = new Strings();
			// Any edit of the list rebuilds the buttons; Dispose removes this handler.
			this.strings.Changed += new EventHandler(StringsChanged);
			this.showNumbers = this.showChecks = false;
		}
		public BarListItem() : this(null) { }
		protected override void Dispose(bool disposing){ 
			if(disposing) { 
				ClearItems();
				this.strings.Changed -= new EventHandler(StringsChanged);
			}
			base.Dispose(disposing);
		}
		protected override void AfterLoad() {
			base.AfterLoad ();
			CreateItems();
		}
		[DefaultValue(-1), RefreshProperties(RefreshProperties.All),  Category("Behavior")]
		public virtual int ItemIndex {
			get { return this.itemIndex; }
			set {
				// Any negative value means no selection, so -3 is stored as -1.
				if(value < 0) value = -1;
				if(ItemIndex == value) return;
				this.itemIndex = value;				
				CreateItems();
			}
		}
		[DefaultValue(-1), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden), RefreshProperties(RefreshProperties.All),  Category("Behavior")]
		public virtual int DataIndex {
			get {
				// An ItemIndex past the end of Strings, for example 4 with 3 entries, yields -1.
				if(this.ItemIndex == -1 || this.Manager == null) return -1;
				if(this.ItemIndex < Strings.Count)
					return GetDataIndex(Strings[this.ItemIndex]);
				return -1;
			}
			set {
				if(value < 0) value = -1;
				if(value == this.DataIndex) return;
				// Negative values clear the selection, and a data index with no matching entry
				// gives ItemIndex -1.
				this.ItemIndex = GetIndexByDataIndex(value);
			}
		}
		/// <summary>
		/// Written only when true, which matches the false default.
		/// </summary>
		internal bool ShouldSerializeShowNumbers() { return ShowNumbers; }
		[Category("Appearance")]
		public virtual bool ShowNumbers {
			get { return this.showNumbers; }
			set {
				if(ShowNumbers == value) return;
				this.showNumbers = value;
				CreateItems();
				OnItemChanged();
			}
		}
		internal bool ShouldSerializeShowChecks() { return ShowChecks; }
		[Category("Appearance")]
		public virtual bool ShowChecks	{
			get { return this.showChecks; }
			set {
				if(ShowChecks == value) return;
				this.showChecks = value;
				CreateItems();
				OnItemChanged();
			}
		}
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Content) ]
		public virtual Strings Strings {
			get { return this.strings; }
		}
		private void StringsChanged(object sender, EventArgs args) {
			CreateItems();
			OnItemChanged();
		}
		private void ClearItems() {
			foreach(BarButtonItem item in this.subItems) {
				item.ItemClick -= new ItemClickEventHandler(SubItemClick);
				item.Dispose();
			}
			this.subItems.Clear();
		}
		private void SubItemClick(object sender, ItemClickEventArgs e) {
			// Tag holds the button's index in Strings, set by CreateItems. Assigning ItemIndex
			// rebuilds the buttons, so the check moves before the click is reported.
			int sourceIndex = (int)e.Item.Tag;
			this.ItemIndex = sourceIndex;
			OnClick(null);
		}
		/// <summary>
		/// Maps a count of non-separator entries to a position in Strings. With ["A", "-", "B"],
		/// data index 1 skips the separator and returns 2; an out-of-range value returns -1.
		/// </summary>
		private int GetIndexByDataIndex(int sourceDataIndex) { 
			int curDataIndex = 0;
			for(int i = 0; i < this.Strings.Count; i ++) {
				if(this.Strings[i] == "-") continue;
				if(sourceDataIndex == curDataIndex) return i;
				curDataIndex ++;
			}
			return -1;
		}
		private int GetDataIndex(string item) { 
			int curDataIndex = 0;
			foreach(string str in this.Strings) {
				if(str == "-") continue;
				if(str == item) return curDataIndex;
				curDataIndex ++;
			}
			return -1;
		}
		protected virtual void CreateItems() {
			// Without a manager nothing is built; AfterLoad calls this method again.
			if(this.Manager == null) return;
			ItemLinks.Clear();
			ClearItems();
			bool makeGroup = false;
			int curDataIndex = 0;
			for(int i = 0; i < this.Strings.Count; i ++) {
				string caption = this.Strings[i];
				if(caption == "-") {
					// A run of separators collapses into one group break, and a trailing separator
					// makes none.
					makeGroup = true;
					continue;
				}
				BarButtonItem button = new BarButtonItem(null, true);
				// Numbers count only real entries, so ["A", "-", "B"] gives "&1 A" and "&2 B". By
				// the Windows Forms caption convention, the '&' makes the digit an access key.
				if(ShowNumbers) caption = "&" + (++ curDataIndex).ToString() + " " + caption;
				button.Caption = caption;
				// The index includes separators, so it can be written to ItemIndex directly.
				button.Tag = i;
				if(ShowChecks) {
					// These are check buttons that cannot all be up, and only the one at ItemIndex
					// starts pressed.
					button.AllowAllUp = false;
					button.ButtonStyle = BarButtonStyle.Check;
					if(i == this.ItemIndex)  {
						button.Down = true;
					}
				}
				this.subItems.Add(button);
				button.Manager = this.Manager;
                // The link is created with this item as its holder and added straight to
                // ItemLinks.
                BarItemLink link = button.CreateLinkCore(this.ItemLinks, this);
				link.BeginGroup = makeGroup;
				ItemLinks.Add(link);
				makeGroup = false;
				button.ItemClick += new ItemClickEventHandler(SubItemClick);
			}
		}
	}
	/// <summary>
	/// Editable string list, backed by an ArrayList and shown in the designer's string-collection
	/// editor, that raises Changed after each mutation.
	/// </summary>
	[Editor("System.Windows.Forms.Design.StringCollectionEditor, System.Design", typeof(System.Drawing.Design.UITypeEditor))]
	public class Strings : IList {
		ArrayList data;
		public Strings() {
			data = new ArrayList();
		}
		public event EventHandler Changed;
		private int InternalAdd(object item) {
			// Non-string values are dropped and -1 is returned, so IList.Add and AddRange store
			// only strings.
			if(item is string) { 
				int res = this.data.Add(item);
				DataChanged();
				return res;
			}
			return -1;
		}

		int System.Collections.IList.Add(object item) {
			return InternalAdd(item);
		}
		bool System.Collections.IList.Contains(object item) {
			return Contains(item as string);
		}
		int System.Collections.IList.IndexOf(object item) {
			return IndexOf(item as string);
		}
		bool System.Collections.IList.IsFixedSize { get { return this.data.IsFixedSize; } }
		bool System.Collections.IList.IsReadOnly { get { return this.data.IsReadOnly; } }
		object System.Collections.IList.this[int index] {
			get { return this[index] ; }
			// The as cast turns a non-string into null, and null is what gets stored.
			set { this[index] = value as string; }
		}
		void System.Collections.ICollection.CopyTo(Array array, int index) { this.data.CopyTo(array, index); }
		bool System.Collections.ICollection.IsSynchronized { get { return this.data.IsSynchronized; } }
		object System.Collections.ICollection.SyncRoot { get { return this.data.SyncRoot; } }
		void System.Collections.IList.Remove(object item) { Remove(item as string); }
		void System.Collections.IList.Insert(int index, object item) { Insert(index, item as string); }
		void System.Collections.IList.RemoveAt(int index) { RemoveAt(index); }

		public virtual string this[int index] { 
			get { return data[index] as string; } 
			set { 
				this.data[index] = value;
				DataChanged();
			}
		}
		public virtual IEnumerator GetEnumerator() { return this.data.GetEnumerator(); }
		public virtual int Add(string item) { return InternalAdd(item); }
		public virtual void Remove(string item) { 
			// Changed is raised whether or not the string was present.
			this.data.Remove(item);
			DataChanged();
		}
		public virtual void RemoveAt(int index) { 
			this.data.RemoveAt(index);
			DataChanged();
		}
		public virtual bool Contains(string item) { return this.data.Contains(item); }
		public virtual int IndexOf(string item) { return this.data.IndexOf(item); }
		public virtual void Clear() { 
			this.data.Clear();
			DataChanged();
		}
		public virtual void Insert(int index, string item) { 
			this.data.Insert(index, item);
			DataChanged();
		}
		public virtual int Count { get { return this.data.Count; } }
		/// <summary>
		/// Each accepted string raises its own Changed, so a BarListItem rebuilds its buttons once
		/// per entry.
		/// </summary>
		public virtual void AddRange(object[] items) {
			foreach(object item in items) {
				InternalAdd(item);
			}
		}
		protected void DataChanged() {
			if(Changed != null) Changed(this, EventArgs.Empty);
		}		
	}
}
