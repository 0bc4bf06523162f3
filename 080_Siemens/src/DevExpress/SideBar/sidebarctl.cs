/*
 * Defines the data model behind the side bar control: groups, items and the links that place an
 * item inside a group, plus hit-test and layout records, event arguments and a design-time
 * designer. Adding to Groups or Items through AddObject sets each object's back-reference and
 * notifies the owning SideBarCtl. Property setters call Changed, which climbs from Group through
 * Groups to the control. Item changes fan out through every link to its group, and a group reports
 * them only while it is the control's active group. Deleting an item deletes all its links inside
 * a BeginUpdate/EndUpdate batch, and disposal reports the deletion back to the control.
 */
using System;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.ComponentModel;
using System.ComponentModel.Design.Serialization;
using System.ComponentModel.Design;
using System.Windows.Forms;
using System.Windows.Forms.Design;
using System.Windows.Forms.Layout;
using System.Collections;
using System.Runtime.Serialization.Formatters;
using System.Reflection;
using System.Windows.Automation;
using System.Windows.Automation.Provider;
using DevExpress.SideBar.Objects;
using DevExpress.SideBar.Designer;

namespace DevExpress.SideBar {
	#region SideBarGroupEvent
	/// <summary>
	/// Carries the group an event refers to; the internal constructor means only this assembly
	/// creates it.
	/// </summary>
	public class SideBarGroupEvent : EventArgs {
		private Group group;

		internal SideBarGroupEvent(Group groupArg) {
			group = groupArg;
		}

		public Group Group { get { return group; } }
	}
	#endregion
	#region SideBarLinkEvent
	/// <summary>
	/// Carries the link an event refers to; the internal constructor means only this assembly
	/// creates it.
	/// </summary>
	public class SideBarLinkEvent : EventArgs {
		private Link link;

		internal SideBarLinkEvent(Link linkArg) {
			link = linkArg;
		}

		public Link Link { get { return link; } }
	}
	#endregion
}

namespace DevExpress.SideBar.Objects {
	#region HitInfo
	/// <summary>
	/// Result of a hit test; the fields are internal so code in this assembly fills them in place,
	/// and the constructor starts them in Clear's empty state.
	/// </summary>
	public class HitInfo {
		internal SideBarHitTest hitTest;
		internal Group group;
		internal Link link;
		internal int visibleLinkIndex;

		public HitInfo() {
			Clear();
		}

		public SideBarHitTest HitTest { get { return hitTest; } }
		public Group Group { get { return group; } }
		public Link Link { get { return link; } }
		public int VisibleLinkIndex { get { return visibleLinkIndex; } }
		/// <summary>
		/// -1 marks no visible link, so callers can tell "no link" apart from link 0.
		/// </summary>
		internal void Clear() {
			hitTest = SideBarHitTest.None;
			group = null;
			link = null;
			visibleLinkIndex = -1;
		}
	}
	#endregion
	#region DrawInfo
	/// <summary>
	/// Cached layout with one rectangle per group and item entries that Item's accessibility bounds
	/// look up by the item's position in Items; Clear empties everything and resets ready to false.
	/// </summary>
	public class DrawInfo {
		#region ItemInfo
		public class ItemInfo {
			public Rectangle ItemRect;
			public Rectangle TextRect;
			public Rectangle ImageRect;

			public ItemInfo(Rectangle itemRect) {
				ItemRect = itemRect;
			}
		}
		#endregion
		internal bool ready;
		internal ArrayList groupRects, itemInfo;
		internal Rectangle itemsRect, upButton, downButton;

		public DrawInfo() {
			groupRects = new ArrayList();
			itemInfo = new ArrayList();
			Clear();
		}
		/// <summary>
		/// Unlike GetItemInfo there is no range check, so an index at or past GroupRectsCount
		/// throws from the ArrayList.
		/// </summary>
		public Rectangle GetGroupRect(int index) {
			return (Rectangle)groupRects[index];
		}
		public int GroupRectsCount { get { return groupRects.Count; } }
		/// <summary>
		/// Returns null for an index at or past the end; a negative index still throws.
		/// </summary>
		public ItemInfo GetItemInfo(int index) {
			if(index >= itemInfo.Count) return null;
			return (ItemInfo)itemInfo[index];
		}
		public int ItemInfoCount { get { return itemInfo.Count; } }
		public Rectangle ItemsRect { get { return itemsRect; } }
		public bool Ready { get { return ready; } }
		public Rectangle UpButtonRect { get { return upButton; } }
		public Rectangle DownButtonRect { get { return downButton; } }
		/// <summary>
		/// An all-zero rectangle marks an absent scroll button, so right after Clear neither button
		/// exists.
		/// </summary>
		public bool UpButtonExists { get { return !UpButtonRect.IsEmpty; } }
		public bool DownButtonExists { get { return !DownButtonRect.IsEmpty; } }
		public void Clear() {
			groupRects.Clear();
			itemInfo.Clear();
			upButton = downButton = itemsRect = new Rectangle(0, 0, 0, 0);
			ready = false;
		}
	}
	#endregion
	#region SideBarCollectionEditor
	/// <summary>
	/// When the designer's collection editor creates a Group or Item, it also registers it with the
	/// edited control through AddObject, so back-references and notifications match objects added
	/// in code.
	/// </summary>
	public class SideBarCollectionEditor : CollectionEditor {
		public SideBarCollectionEditor(Type type) : base(type) {}
		protected override object CreateInstance(Type itemType) {
			object val = base.CreateInstance(itemType);
			if(val is Group && Context != null && Context.Instance != null) {
				((SideBarCtl)Context.Instance).Groups.AddObject((Group)val);
			}
			if(val is Item && Context != null && Context.Instance != null) {
				((SideBarCtl)Context.Instance).Items.AddObject((Item)val);
			}
			return val;
		}
	}
	#endregion
	#region ObjCollection
	/// <summary>
	/// Base list for the side bar collections: public methods ignore null values and out-of-range
	/// RemoveAt instead of throwing, subclasses override AddObject to wire ownership, and they
	/// override Changed to forward reorder notices.
	/// </summary>
	public class ObjCollection : IList, ICollection, IEnumerable {
		protected ArrayList list;

		public ObjCollection() { list = new ArrayList(); }
		/// <summary>
		/// Routes through AddObject so the subclass wiring runs for objects added through IList.
		/// </summary>
		public int Add(object obj) { return AddObject(obj); }
		public int IndexOf(object obj) {
			if(obj == null) return -1;
			return list.IndexOf(obj);
		}
		/// <summary>
		/// Insert and Remove touch only the list; no back-reference is set and no notification is
		/// sent, unlike AddObject.
		/// </summary>
		public void Insert(int index, object value) {
			if(value == null) return ;
			list.Insert(index, value);
		}
		public void Remove(object value) {
			if(value == null) return ;
			list.Remove(value);
		}
		public void RemoveAt(int index) {
			if(index < 0 || index >= list.Count) return;
			list.RemoveAt(index);
		}
		public void CopyTo(Array array, int index) {
			if(array == null) return ;
			list.CopyTo(array, index);
		}
		public IEnumerator GetEnumerator() {
			return list.GetEnumerator();
		}
		object IList.this[int index] { get { return list[index]; } set { list[index] = value; } }
		public object SyncRoot { get { return list.SyncRoot; } }
		public bool IsFixedSize { get { return list.IsFixedSize; } }
		public bool IsReadOnly { get { return list.IsReadOnly; } }
		public int Count { get { return list.Count; } }
		public bool IsSynchronized { get { return list.IsSynchronized; } }
		public bool Contains(object value) {  
			if(value == null) return false;
			return list.Contains(value);
		}
		/// <summary>
		/// Moves an object to a clamped position and then calls Changed; it is a no-op when the
		/// object is absent or already there. Example: Count 4, moving the object at 1 to 10 clamps
		/// to 4, removal leaves Count 3, the target clamps again to 3, and the object ends up last.
		/// </summary>
		internal void SetObjectIndex(object obj, int value) {
			if(value < 0) value = 0;
			if(value > Count) value = list.Count;
			int pos = IndexOf(obj);
			if(pos < 0 || pos == value) return;
			RemoveAt(pos);
			if(value > Count) value = Count;
			Insert(value, obj);
			Changed(obj);
		}
		/// <summary>
		/// Virtual so Groups and Items can replace it with per-object deletion.
		/// </summary>
		public virtual void Clear() {
			list.Clear();
		}
		/// <summary>
		/// Hook called after SetObjectIndex reorders; does nothing here.
		/// </summary>
		internal virtual void Changed(object obj) {
		}
		internal virtual int AddObject(object obj) {
			return list.Add(obj);
		}
	}
	#endregion
	#region Links
	/// <summary>
	/// Links of one group; each link points at an item, and that item keeps its own list of links
	/// back.
	/// </summary>
	public class Links : ObjCollection {
		private Group group;

		public Links() : this(null) {}
		public Links(Group ownerGroup) {
			group = ownerGroup;
		}
		/// <summary>
		/// The link goes into the list before AddObject, and AddObject's Contains check then keeps
		/// it from being listed twice.
		/// </summary>
		public Link Add(Item item) {
			if(item == null) return null;
			Link link = new Link(item);
			list.Add(link);
			AddObject(link);
			return link;
		}
		/// <summary>
		/// This appends the link to the list when the list does not already hold it, and the
		/// returned value is its index there. It sets the back-reference, notifies the owning group
		/// and records the link in its item's own list, so that deleting the item can later find
		/// and delete every link to it.
		/// </summary>
		internal override int AddObject(object obj) {
			Link link = obj as Link;
			if(link == null) return - 1;
			if(!list.Contains(link)) list.Add(link);
			link.links = this;
			// Group.LinkAdded reports a change only when this group is the control's active group.
			if(Group != null) Group.LinkAdded(link);
			if(link.Item != null) link.Item.links.Add(link);
			return IndexOf(link);
		}
		/// <summary>
		/// A reorder inside a group reaches the control as an item change of that group.
		/// </summary>
		internal override void Changed(object obj) {
			if(Group != null) Group.LinkChanged(obj as Link);
		}
		public Group Group { get { return group; } }
		/// <summary>
		/// A negative index goes to the front, and an index at or past Count appends through Add.
		/// Example: with Count 3, Insert(7, item) puts the link at index 3.
		/// </summary>
		public Link Insert(int index, Item item) {
			if(item == null) return null;
			if(index < 0) index = 0;
			if(index >= Count) return Add(item);
			Link link = new Link(item);
			list.Insert(index, link);
			AddObject(link);
			return link;
		}
		/// <summary>
		/// Returns null past the end; a negative index throws.
		/// </summary>
		public Link this[int index] { 
			get {
				if(index >= list.Count) return null;
				return (Link)list[index];
			}
		}
		/// <summary>
		/// Uses the same add-then-wire order as Add(Item) for each link.
		/// </summary>
		public void AddRange(Link[] links) {
			foreach(Link link in links) {
				list.Add(link);
				AddObject(link);
			}
		}
	}
	#endregion
	#region Groups
	/// <summary>
	/// Groups of one SideBarCtl; the internal constructor ties it to its owner.
	/// </summary>
	public class Groups : ObjCollection {
		private SideBarCtl sideBar;

		internal Groups(SideBarCtl owner) {
			sideBar = owner;
		}

		public SideBarCtl SideBar { get { return sideBar; } }

		/// <summary>
		/// Deletes from the end backwards because each Group.Delete removes that group from this
		/// list; walking forward would skip entries as indices shift.
		/// </summary>
		public override void Clear() {
			for(int n = list.Count - 1; n >= 0; n--) {
				this[n].Delete();
			}
		}
		/// <summary>
		/// The new group gets its Groups back-reference from AddObject, not from the constructor
		/// argument.
		/// </summary>
		public int Add() {
			return AddObject(new Group(null));
		}
		public Group this[int index] {
			get { return list[index] as Group; }
		}

		internal override void Changed(object obj) {
			if(SideBar != null) SideBar.GroupChanged(obj as Group);
		}

		/// <summary>
		/// Sets the back-reference before GroupAdded and AddComponent run, so the group can already
		/// reach the control through Groups during those calls.
		/// </summary>
		internal override int AddObject(object obj) {
			if(obj == null) return -1;
			Group group = obj as Group;
			group.Groups = this;
			list.Add(obj);
			SideBar.GroupAdded(group);
			SideBar.AddComponent(group);
			return IndexOf(group);
		}
		public void AddRange(Group[] groups) {
			foreach(Group group in groups) {
				AddObject(group);
			}
		}
	}
	#endregion 
	#region Items
	/// <summary>
	/// All items of one control; links inside groups refer to these items.
	/// </summary>
	public class Items : ObjCollection {
		private SideBarCtl sideBar;

		public Items(SideBarCtl sidebar) {
			sideBar = sidebar;
		}
		public Item Add() {
			Item item = new Item();
			AddObject(item);
			return item;
		}
		/// <summary>
		/// The item is listed and given its back-reference before the control hears of it, so Index
		/// is valid during ItemAdded.
		/// </summary>
		internal override int AddObject(object obj) {
			Item item = obj as Item;
			if(item == null) return -1;
			list.Add(item);
			item.Items = this;
			SideBar.ItemAdded(item);
			SideBar.AddComponent(item);
			return IndexOf(item);
		}
		/// <summary>
		/// Walks backwards for the same reason as Groups.Clear: each Item.Delete removes the item
		/// from this list.
		/// </summary>
		public override void Clear() {
			for(int n = list.Count - 1; n >= 0; n--) {
				this[n].Delete();
			}
		}
		public Item this[int index] { get { return (Item)list[index]; } }

		/// <summary>
		/// Any item reorder is reported as a change of the whole control.
		/// </summary>
		internal override void Changed(object obj) {
			if(SideBar != null) SideBar.Changed();
		}
		public void AddRange(Item[] items) {
			foreach(Item item in items) {
				AddObject(item);
			}
		}
		public SideBarCtl SideBar { get { return sideBar; } }
	}
	#endregion
	#region LinkTypeConverter
	/// <summary>
	/// Lets designer code serialization write a Link as a call to its Link(Item) constructor with
	/// the link's item as the argument.
	/// </summary>
	public class LinkTypeConverter : ExpandableObjectConverter {
		public override bool CanConvertTo(ITypeDescriptorContext context, Type destinationType) {
			if(destinationType == typeof(InstanceDescriptor)) return true;
			return base.CanConvertTo(context, destinationType);
		}
		public override object ConvertTo(ITypeDescriptorContext context, System.Globalization.CultureInfo culture, object value, Type destinationType) {
			if (destinationType == null) {
				throw new ArgumentNullException("destinationType");
			}
			if(destinationType == typeof(InstanceDescriptor)) {
				Link link = ((Link)value);
				return new InstanceDescriptor(typeof(Link).GetConstructor(new Type[] {typeof(Item)}), new object[] {link.Item});
			}
			return base.ConvertTo(context, culture, value, destinationType);
		}
	}
	#endregion
	#region Link
	/// <summary>
	/// Places one item inside one group; links is the owning collection, null while unowned, and
	/// Group and Index are derived from it.
	/// </summary>
	[TypeConverter(typeof(DevExpress.SideBar.Objects.LinkTypeConverter))]
	public class Link : MarshalByRefObject, IDisposable {
		private Item item;
		internal Links links;

		/// <summary>
		/// Disposing a link, as at the end of a using block, deletes it.
		/// </summary>
		void System.IDisposable.Dispose() {
			Delete();
		}
		
		/// <summary>
		/// Unhooks the link from its item's list and tells the control it is gone while a group
		/// still owns it. It then drops both references so Group becomes null. Delete removes the
		/// link from its collection first, but links is cleared only here, so Group still resolves
		/// when LinkDeleted is called.
		/// </summary>
		protected void InternalDelete() {
			if(item != null) item.links.Remove(this);
			if(Group != null) Group.Groups.SideBar.LinkDeleted(this);
			item = null;
			links = null;
		}
		public Link(Item item) {
			this.item = item;
			links = null;
		}
		/// <summary>
		/// The first assignment to a link with no item just stores the value, touching no list and
		/// sending no notice. Afterwards null is ignored, and a non-null item moves this link from
		/// the old item's list to the new one's and reports a change through the owning collection.
		/// </summary>
		public Item Item { 
			get { return item; } 
			set { 
				if(item == null) {
					item = value;
					return;
				}
				if(value != null) {
					item.links.Remove(this);
					item = value;
					item.links.Add(this);
					if(links != null) links.Changed(this);
				}
			}
		}
		public void Delete() {
			if(links != null) links.Remove(this);
			InternalDelete();
		}
		public Group Group { get { if(links == null) return null; return links.Group; } }
		/// <summary>
		/// Reads -1 while unowned; the setter does nothing while unowned and otherwise reorders
		/// through SetObjectIndex, which clamps.
		/// </summary>
		public int Index { get { if(links == null) return -1; return links.IndexOf(this); } set { if(links == null) return; links.SetObjectIndex(this, value); } }
		public int VisibleIndex { get { return Index; } }
		internal ImageList ImageList {
			get {
				if(Group != null) return Group.ImageList;
				return null;
			}
		}
		/// <summary>
		/// Uses the small image index for simple-style groups and the large one otherwise; returns
		/// -1 with no usable list or an index beyond it. Example: SimpleStyle, SmallImageIndex 4
		/// and a 3-image list give -1.
		/// </summary>
		internal int ImageIndex {
			get {
				ImageList il = ImageList;
				if(il == null) return -1;
				int index = Group.SimpleStyle ? Item.SmallImageIndex : Item.LargeImageIndex;
				if(index == -1 || index >= il.Images.Count) return -1;
				return index;
			}
		}
	}
	#endregion
	#region Group
	/// <summary>
	/// Group component: each appearance setter compares with the current value and then calls
	/// Changed. Unset fonts and height fall back to control defaults or the minimum.
	/// </summary>
	[DesignTimeVisible(false), ToolboxItem(false)]
	public class Group : Component {
		private const string defaultCaption = "Caption";
		private Groups groups;
		private string caption;
		private Links links;
		private Color captionColor, captionTextColor, itemsTextColor, backColor, lightEdgeColor, shadowEdgeColor;
		private Font groupFont, itemsFont;
		private bool simpleStyle;
		private StringAlignment captionAlignment;
		private int groupHeight;
		/// <summary>
		/// Index of the first link shown in the group; the TopLinkIndex setter keeps it in range.
		/// </summary>
		internal int topLinkIndex;
		private int itemInterval;

		internal Groups Groups { get { return groups; } set { groups = value; } }
		/// <summary>
		/// Does nothing until the group belongs to a Groups collection.
		/// </summary>
		internal virtual void Changed() {
			if(Groups != null) Groups.Changed(this);
		}
		/// <summary>
		/// Item and link changes matter for redraw only while this is the control's active group;
		/// otherwise nothing is reported.
		/// </summary>
		internal virtual void ItemChanged(Item item) {
			if(Groups != null && Groups.SideBar.ActiveGroup == this) Changed();
		}
		internal virtual void LinkAdded(Link link) {
			if(Groups != null && Groups.SideBar.ActiveGroup == this) Changed();
		}
		/// <summary>
		/// ItemChanged does not use its argument, so null is passed.
		/// </summary>
		internal virtual void LinkChanged(Link link) {
			ItemChanged(null);
		}

		public Group() : this(null) {}
		/// <summary>
		/// A null groupFont or itemsFont and a groupHeight of 0 mean "not set"; the getters
		/// substitute control defaults or the minimum height.
		/// </summary>
		public Group(Groups groupsArg) {
			groups = groupsArg;
			caption = defaultCaption;
			backColor = SystemColors.ControlDark;
			lightEdgeColor = SystemColors.ControlLightLight;
			shadowEdgeColor = SystemColors.ControlDarkDark;
			captionColor = SystemColors.Control;
			captionTextColor = SystemColors.ControlText;
			itemsTextColor = SystemColors.HighlightText;
			captionAlignment = StringAlignment.Center;
			itemInterval = 5;
			simpleStyle = true;
			groupFont = null;
			itemsFont = null;
			groupHeight = 0;
			topLinkIndex = 0;
			links = new Links(this);
		}
		/// <summary>
		/// Picks the small list in simple style and the large one otherwise; an empty list counts
		/// as none, so callers check only for null.
		/// </summary>
		internal ImageList ImageList {
			get {
				if(Groups == null) return null;
				ImageList il = SimpleStyle ? Groups.SideBar.SmallImageList : Groups.SideBar.LargeImageList;
				if(il == null || il.Images.Count == 0) return null;
				return il;
			}
		}
		[Browsable(false), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public int Index { get { if(Groups != null) return Groups.IndexOf(this); return -1; } set {
			if(Groups == null) return;
			Groups.SetObjectIndex(this, value);
		} }
		[Browsable(false)]
		public int ItemHeight { get { if(Groups != null) return Groups.SideBar.GetItemHeight(this); return 0; } }
		[Browsable(false)]
		public int MinGroupHeight { get { if(Groups != null) return Groups.SideBar.GetMinGroupHeight(this); return 0; } }
		/// <summary>
		/// Needs Groups to be set, unlike ItemHeight and MinGroupHeight, which fall back to 0.
		/// </summary>
		[Browsable(false)]
		public Rectangle Rect { get { return Groups.SideBar.GetGroupRect(this); } }
		[Browsable(false), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public int TopLinkIndex { get { return topLinkIndex; } set { 
			if(value >= Links.Count) value = Links.Count - 1;
			if(value < 0) value = 0;
			if(value != TopLinkIndex) {
				topLinkIndex = value;
				if(Groups != null) Groups.SideBar.TopLinkIndexChanged();
			}
		} }
		/// <summary>
		/// Links are always serialized as content, even when empty.
		/// </summary>
		internal bool ShouldSerializeLinks() {
			return true;
		}
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
		[Browsable(false)]
		public Links Links { get { return links; } }
		public Color BackColor { get { return backColor; } set { if(BackColor != value) { backColor = value; Changed(); } } }
		/// <summary>
		/// Each ShouldSerializeX compares against the constructor default, so the designer writes
		/// only changed values.
		/// </summary>
		internal bool ShouldSerializeBackColor() {
			return BackColor != SystemColors.ControlDark;
		}
		[DefaultValue(defaultCaption)]
		public string Caption { get { return caption; } set { if(value != Caption) { caption = value; Changed(); } } }
		[DefaultValue(StringAlignment.Center)]
		public StringAlignment CaptionAlignment { get { return captionAlignment; } set {
			if(value != CaptionAlignment) {
				captionAlignment = value;
				Changed();
			}
		} }
		public Color CaptionColor { get { return captionColor; } set { if(CaptionColor != value) { captionColor = value; Changed(); } } }
		internal bool ShouldSerializeCaptionColor() {
			return CaptionColor != SystemColors.Control;
		}
		public Color CaptionTextColor { get { return captionTextColor; } set { if(CaptionTextColor != value) { captionTextColor = value; Changed(); } } }
		internal bool ShouldSerializeCaptionTextColor() {
			return CaptionTextColor != SystemColors.ControlText;
		}
		public Color ShadowEdgeColor { get { return shadowEdgeColor; } set { if(ShadowEdgeColor != value) { shadowEdgeColor = value; Changed(); } } }
		internal bool ShouldSerializeShadowEdgeColor() {
			return ShadowEdgeColor != SystemColors.ControlDarkDark;
		}
		public Color LightEdgeColor { get { return lightEdgeColor; } set { if(LightEdgeColor != value) { lightEdgeColor = value; Changed(); } } }
		internal bool ShouldSerializeLightEdgeColor() {
			return LightEdgeColor != SystemColors.ControlLightLight;
		}
		/// <summary>
		/// While no font is set and the group is owned, the getter returns the control's
		/// DefaultGroupFont. The setter compares against that effective font and raises GroupHeight
		/// to the new minimum when needed. That assignment may itself call Changed before the final
		/// Changed.
		/// </summary>
		public Font Font { get { if(groupFont == null && groups != null) return Groups.SideBar.DefaultGroupFont; return groupFont; } set { 
			if(Font != value) { 
				groupFont = value;
				int minheight = MinGroupHeight;
				if(GroupHeight < minheight) { 
					GroupHeight = minheight; 
				}
				Changed(); 
			}
		} }
		/// <summary>
		/// Compares with Equals, so a font equal to the default is not written even if it is a
		/// separate instance; Groups must be set.
		/// </summary>
		internal bool ShouldSerializeFont() {
			return !Font.Equals(Groups.SideBar.DefaultGroupFont);
		}
		/// <summary>
		/// The getter caches MinGroupHeight into the field while it is 0. Unowned it stays 0, so
		/// the cache is retried once owned. The setter raises low values. Example: minimum 20,
		/// setting 12 stores 20.
		/// </summary>
		public int GroupHeight { get { if(groupHeight == 0) groupHeight = MinGroupHeight; return groupHeight; } set { if(value < MinGroupHeight) value = MinGroupHeight; if(value != GroupHeight) { groupHeight = value; Changed(); } } }
		internal bool ShouldSerializeGroupHeight() {
			return GroupHeight != MinGroupHeight;
		}
		/// <summary>
		/// The setter clamps to 5..40; for example 50 stores 40 and 2 stores 5.
		/// </summary>
		public int ItemInterval { get { if(itemInterval == 0 && Groups != null) return Groups.SideBar.DefaultItemInterval; return itemInterval; } set { if(value < 5) value = 5; if(value > 40) value = 40; if(ItemInterval != value) { itemInterval = value; Changed(); } } }
		internal bool ShouldSerializeItemInterval() {
			return ItemInterval != Groups.SideBar.DefaultItemInterval;
		}
		public Font ItemsFont { get { if(itemsFont == null && Groups != null) return Groups.SideBar.DefaultItemFont; return itemsFont; } set { if(ItemsFont != value) { itemsFont = value; Changed(); } } }
		internal bool ShouldSerializeItemsFont() {
			return !ItemsFont.Equals(Groups.SideBar.DefaultItemFont);
		}
		public Color ItemsTextColor { get { return itemsTextColor; } set { if(ItemsTextColor != value) { itemsTextColor = value; Changed(); } } }
		internal bool ShouldSerializeItemsTextColor() {
			return ItemsTextColor != SystemColors.HighlightText;
		}
		[DefaultValue(true)]
		public bool SimpleStyle { get { return simpleStyle; } set { if(SimpleStyle != value) { simpleStyle = value; Changed(); } } }
		/// <summary>
		/// Component.Dispose ends in Dispose(bool) below, which reports the deletion to the
		/// control.
		/// </summary>
		public void Delete() {
			if(Groups != null) Groups.Remove(this);
			base.Dispose();
		}
		/// <summary>
		/// Remove in Delete does not clear the Groups back-reference, so the control still hears of
		/// the deletion here.
		/// </summary>
		protected override void Dispose(bool disposing) {
			if(Groups != null) Groups.SideBar.GroupDeleted(this);
			base.Dispose(disposing);
		}
	}
	#endregion 

	#region Item
	/// <summary>
	/// Item component that is also a UI Automation fragment whose root and parent is the control.
	/// </summary>
	[DesignTimeVisible(false), ToolboxItem(false)]
	public class Item : Component, IRawElementProviderSimple, IRawElementProviderFragment {
		private const string defaultCaption = "Item";
		/// <summary>
		/// Every Link that points at this item; maintained by Links.AddObject, the Link.Item setter
		/// and Link.InternalDelete.
		/// </summary>
		internal ArrayList links;
		private Items items;
		private string caption;
		private bool enabled;
		private int smallImageIndex, largeImageIndex;
		private int tag;
		/// <summary>
		/// When set, its text becomes the item's AutomationId.
		/// </summary>
		private object idenitfier;

		public object Idenitfier {
			get { return idenitfier; }
			// != on object compares references, so a different boxed copy of an equal value still
			// counts as a change.
			set { if(idenitfier != value) { idenitfier = value; Changed(); } }
		}
		internal Items Items { get { return items; } set { items = value; } }
		public Item() : this(null) {
		}
		public Item(Items itemsArg) {
			items = itemsArg;
			tag = 0;
			largeImageIndex = smallImageIndex = -1;
			caption = defaultCaption;
			enabled = true;
			links = new ArrayList();
		}
		[DefaultValue(defaultCaption)]
		public string Caption { get { return caption; } set { if(Caption != value) { caption = value; Changed(); } } }
		[DefaultValue(0)]
		public int Tag { get { return tag; } set { tag = value; } }
		[DefaultValue(true)]
		public bool Enabled { get { return enabled; } set { if(Enabled != value) { enabled = value; Changed(); } } }
		[DefaultValue(-1)]
		public int SmallImageIndex { get { return smallImageIndex; } set { if(SmallImageIndex != value) { smallImageIndex = value; Changed(); } } }
		[DefaultValue(-1)]
		public int LargeImageIndex { get { return largeImageIndex; } set { if(LargeImageIndex != value) { largeImageIndex = value; Changed(); } } }
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public int Index { get { if(Items == null) return -1; return Items.IndexOf(this); } }
		/// <summary>
		/// Fans out to the group of every link, and each group forwards only if it is the active
		/// group.
		/// </summary>
		internal virtual void Changed() {
			for(int n = 0; n < links.Count; n++) {
				((Link)links[n]).Group.ItemChanged(this);
			}
		}
		/// <summary>
		/// Batched between BeginUpdate and EndUpdate, with EndUpdate in finally so an exception
		/// still ends the batch. Links are deleted from the end because each Link.Delete removes
		/// itself from this list. An item with no owner is left untouched and undisposed.
		/// </summary>
		public void Delete() {
			if(Items == null) return;
			Items.SideBar.BeginUpdate();
			try {
				for(int n = links.Count - 1; n >= 0; n--) {
					((Link)links[n]).Delete();
				}
				Items.Remove(this);
			} finally {
				Items.SideBar.EndUpdate();
			}
			base.Dispose();
		}
		/// <summary>
		/// Same pattern as Group: Items is still set after Remove, so the control hears of the
		/// deletion.
		/// </summary>
		protected override void Dispose(bool disposing) {
			if(Items != null) Items.SideBar.ItemDeleted(this);
			base.Dispose(disposing);
		}

		object IRawElementProviderSimple.GetPatternProvider(int patternId) {
			// The item implements no pattern provider, so it reports none.
			return null;
		}
		
		/// <summary>
		/// AutomationId is the identifier's text when set and the caption otherwise; returning null
		/// for other properties lets UI Automation use its default.
		/// </summary>
		object IRawElementProviderSimple.GetPropertyValue(int propertyId) {
			if(propertyId == AutomationElementIdentifiers.ControlTypeProperty.Id) return ControlType.DataItem.Id;
			if(propertyId == AutomationElementIdentifiers.LocalizedControlTypeProperty.Id) return ControlType.DataItem.LocalizedControlType;
			if(propertyId == AutomationElementIdentifiers.AutomationIdProperty.Id) {
				if(idenitfier != null) return idenitfier.ToString();
				return caption;
			}
			if(propertyId == AutomationElementIdentifiers.NameProperty.Id) return caption;
			if(propertyId == AutomationElementIdentifiers.ClassNameProperty.Id) return this.GetType().ToString();
			if(propertyId == AutomationElementIdentifiers.HasKeyboardFocusProperty.Id) return true;
			if(propertyId == AutomationElementIdentifiers.IsEnabledProperty.Id) return enabled;
			if(propertyId == AutomationElementIdentifiers.IsKeyboardFocusableProperty.Id) return true;
			return null;
		}
		IRawElementProviderSimple IRawElementProviderSimple.HostRawElementProvider {
			get { return null; }
		}
		ProviderOptions IRawElementProviderSimple.ProviderOptions {
			get { return ProviderOptions.ServerSideProvider; }
		}
		/// <summary>
		/// Uses the item's position in Items to find its layout entry and converts the top-left
		/// corner to screen coordinates; width and height stay as laid out. Without an owning
		/// control it returns an empty rectangle.
		/// </summary>
		System.Windows.Rect IRawElementProviderFragment.BoundingRectangle {
			get {
				if(Items != null && Items.SideBar != null && Items.SideBar.drawInfo != null) {
					int pos = Items.IndexOf(this);
					Rectangle r = Items.SideBar.drawInfo.GetItemInfo(pos).ItemRect;
					Point p = Items.SideBar.PointToScreen(new Point(r.X, r.Y));
					return new System.Windows.Rect(p.X, p.Y, r.Width, r.Height);
				}
				return new System.Windows.Rect(0, 0, 0, 0);
			}
		}
		IRawElementProviderFragmentRoot IRawElementProviderFragment.FragmentRoot {
			get { return Items.SideBar; }
		}
		IRawElementProviderSimple[] IRawElementProviderFragment.GetEmbeddedFragmentRoots() {
			return null;
		}
		int[] IRawElementProviderFragment.GetRuntimeId() {
			return null;
		}
		/// <summary>
		/// The parent is the control, and siblings come from positions in Items. Child directions
		/// return null. Example: with 3 items, NextSibling of the item at 2 is null.
		/// </summary>
		IRawElementProviderFragment IRawElementProviderFragment.Navigate(NavigateDirection direction) {
			if(direction == NavigateDirection.Parent) return Items.SideBar;
			if(items == null) return null;
			int pos = Items.IndexOf(this);
			if(direction == NavigateDirection.NextSibling) {
				if(pos < items.Count - 1) return items[pos + 1];
				return null;
			}
			if(direction == NavigateDirection.PreviousSibling) {
				if(pos > 0) return items[pos - 1];
				return null;
			}
			return null;
		}
		void IRawElementProviderFragment.SetFocus() {
		}
	}
	#endregion 
}

namespace DevExpress.SideBar.Designer {
	#region SideBarCtlDesigner
	/// <summary>
	/// Designer that adds the "Wizard ..." verb and decides which design-time clicks the control
	/// receives.
	/// </summary>
	public class SideBarCtlDesigner : ControlDesigner {
		private System.ComponentModel.Design.DesignerVerbCollection verbs;
		internal WizardMain ActiveWizard;

		public SideBarCtlDesigner() {
			ActiveWizard = null;
			verbs = new System.ComponentModel.Design.DesignerVerbCollection();
			verbs.Add(new System.ComponentModel.Design.DesignerVerb("Wizard ...", new System.EventHandler(WizardClicked)));
		}
		/// <summary>
		/// Closes a still-open wizard when the designer goes away.
		/// </summary>
		protected override void Dispose(bool disposing) {
			base.Dispose(disposing);
			if(ActiveWizard != null) {
				ActiveWizard.Close();
				ActiveWizard = null;
			}
		}
		public override DesignerVerbCollection Verbs { get { return verbs; } }
		/// <summary>
		/// The point arrives in screen coordinates and is converted; returning true hands the click
		/// to the control itself, here only for links and empty area.
		/// </summary>
		protected override bool GetHitTest(Point point) {
			SideBarCtl sideBarCtl = Control as SideBarCtl;
			if(sideBarCtl != null) {
				Point pt = sideBarCtl.PointToClient(point);
				HitInfo info = sideBarCtl.GetHitInfo(pt.X, pt.Y);
				if(info.hitTest == SideBarHitTest.None || info.hitTest == SideBarHitTest.Link)
					return true;
			}
			return false;
		}
		protected void WizardClicked(object sender, EventArgs e) {
			InvokeWizard();
		}
		/// <summary>
		/// Both the Apply click and the window's Closed event go to WizardClosedClicked; each call
		/// builds a new wizard and stores it in ActiveWizard.
		/// </summary>
		public void InvokeWizard() {
			SideBarCtl sideBarCtl = Control as SideBarCtl;
			if(sideBarCtl == null) return;
			ActiveWizard = new WizardMain();
			ActiveWizard.ButtonApply.Click += new EventHandler(WizardClosedClicked);
			ActiveWizard.Closed += new EventHandler(WizardClosedClicked);
			ActiveWizard.InitWizard(sideBarCtl);
			ActiveWizard.Show();
		}
		/// <summary>
		/// Reports a component change so the designer treats the control as modified. When the
		/// sender is the Apply button, the wizard is closed here; when it is the wizard's own
		/// Closed event, it is already closing.
		/// </summary>
		protected void WizardClosedClicked(object sender, EventArgs e) {
			if(ActiveWizard != null) {
				IComponentChangeService cs = GetService(typeof(IComponentChangeService)) as IComponentChangeService;
				if(cs != null) cs.OnComponentChanged(Component, null, null, null);
				if(sender != ActiveWizard) ActiveWizard.Close();
			}
			ActiveWizard = null;
		}
	}
	#endregion 
}
