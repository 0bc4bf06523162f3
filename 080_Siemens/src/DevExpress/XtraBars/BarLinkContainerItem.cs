/*
 * Container item that holds links to other bar items, as a submenu does. It keeps three views of
 * those links in step: the ItemLinks collection, each linked item's own Links list, and
 * LinksPersistInfo, the designer-serialized description of the links. Adds and removes go through
 * OnLinkAdded or OnLinkDeleted, which update most-recently-used data, mirror the change into
 * LinksPersistInfo, raise LinkAdded or LinkDeleted and refresh open submenus. After loading,
 * AfterLoad turns the persisted description into real links and keeps a copy in defaultLinks,
 * which Reset later rebuilds from.
 */
using System;
using System.ComponentModel;
using System.ComponentModel.Design;
using System.Drawing.Design;
using System.Windows.Forms;
using DevExpress.Utils.Serializing;
using DevExpress.XtraBars.Utils;

namespace DevExpress.XtraBars {
	[ToolboxItem(false), DesignTimeVisible(false)]
	public class BarLinkContainerItem : BarCustomContainerItem, BarLinksHolder {
		LinksInfo linksPersistInfo = null, defaultLinks = null;
		/// <summary>
		/// This is a counter rather than a flag, so nested suppression keeps events off until every
		/// increment is undone. While it is nonzero, IsAllowFireEvents is false.
		/// </summary>
		int lockAllowFireEvents = 0;
		protected BarLinkContainerItem(BarManager barManager) : base(barManager) {
			this.linksPersistInfo = new LinksInfo();
		}
		public BarLinkContainerItem() : this(null) { }
	//serialization section
		internal void XtraClearItemLinks(XtraItemEventArgs e) { ClearLinks(); }
		internal object XtraCreateItemLinksItem(XtraItemEventArgs e) { return BarLinksHolderSerializer.CreateItemLink(Manager, e, this); }
	//links operations etc
		public virtual void AddItems(BarItem[] items) {
			// The batch is bracketed by BeginUpdate and EndUpdate, and the finally block makes
			// sure EndUpdate runs even if an AddItem throws.
			BeginUpdate();
			try {
				foreach(BarItem item in items) {
					AddItem(item);
				}
			}
			finally {
				EndUpdate();
			}
		}
		/// <summary>
		/// Used when rebuilding from persisted data: the stored settings are assigned to the link
		/// before it is added and announced.
		/// </summary>
		BarItemLink BarLinksHolder.AddItem(BarItem item, LinkPersistInfo info) {
			BarItemLink link = item.CreateLinkCore(this.ItemLinks, this);
			item.Links.InternalAdd(link);
			link.AssignCore(info);
			AddItemLink(link);
			return link;
		}
		public virtual BarItemLink AddItem(BarItem item) {
			BarItemLink link = item.CreateLinkCore(this.ItemLinks, this);
			item.Links.InternalAdd(link);
			AddItemLink(link);
			return link;
		}
		protected virtual void AddItemLink(BarItemLink itemLink) {
			// A link already in the collection is ignored, so it is neither added twice nor
			// announced twice.
			if(this.ItemLinks.Contains(itemLink)) return;
			this.ItemLinks.Add(itemLink);
			OnLinkAdded(itemLink, -1);
		}
		public virtual void RemoveLink(BarItemLink itemLink) {
			// Links not held here are ignored. Otherwise the link is detached from its item's
			// Links list before it leaves this collection.
			if(!this.ItemLinks.Contains(itemLink)) return;
			itemLink.Item.Links.InternalRemove(itemLink);
			this.ItemLinks.Remove(itemLink);
			OnLinkDeleted(itemLink);
		}
		public virtual BarItemLink InsertItem(BarItemLink beforeLink, BarItem item) { 
			BarItemLink link = item.CreateLinkCore(this.ItemLinks, this);
			item.Links.InternalAdd(link);
			int index = this.ItemLinks.IndexOf(beforeLink);
			// When beforeLink is not in the collection (index -1), the new link goes to the end.
			if(index == -1) AddItemLink(link); else {
				this.ItemLinks.Insert(index, link);
				OnLinkAdded(link, index);
			}
			return link;
		}
		public void ClearLinks() {
			BeginUpdate();
			try {
				// Walks backwards because RemoveLink shrinks the collection; walking forwards
				// would skip every other link.
				for(int i = this.ItemLinks.Count - 1; i >= 0; i --) {
					RemoveLink(this.ItemLinks[i]);
				}
			}
			finally {
				EndUpdate();
			}
		}
		protected override void ItemsCollectionChanged() {
			// While lockUpdate is nonzero, as it is during AfterLoad, open submenus are not
			// refreshed and ItemLinksChanged is not raised.
			if(this.lockUpdate != 0) return;
			foreach(BarCustomContainerItemLink link in this.Links) {
				if(link.SubControl != null) link.UpdateVisibleLinksCore();
			}
			base.ItemsCollectionChanged();
		}
		public override void Reset() {
			base.Reset();
			// Without defaultLinks, which AfterLoad records, only the base reset runs.
			if(this.defaultLinks == null) return;
			BeginUpdate();
			try {
				// Clears the current links, installs the recorded default description and lets
				// AfterLoad rebuild links from it. Each linked item is then reset too.
				ClearLinks();
				LinksPersistInfo = this.defaultLinks;
				AfterLoad();
				for(int i = 0; i < this.ItemLinks.Count; i ++) { 
					ItemLinks[i].Item.Reset();
				}
			}
			finally {
				EndUpdate();
			}
		}
		protected virtual bool IsAllowFireEvents { 
			get { return this.Manager != null && !this.Manager.IsLoading && this.lockAllowFireEvents == 0; }
		}
		protected override void AfterLoad() {
			base.AfterLoad();
			if(LinksPersistInfo == null) return;
			// Both locks suppress submenu refresh and LinkAdded/LinkDeleted events while the links
			// are created.
			this.lockUpdate ++;
			this.lockAllowFireEvents ++;
			try {
				// The loaded description moves to defaultLinks, and a fresh LinksPersistInfo
				// collects entries as Manager.CreateLinks adds each link through OnLinkAdded. The
				// two are then synchronized and swapped, so LinksPersistInfo is again the loaded
				// object and defaultLinks holds the rebuilt one.
				this.defaultLinks = LinksPersistInfo;
				LinksPersistInfo = new LinksInfo();
				Manager.CreateLinks(this, this.defaultLinks);
				Manager.SynchronizeLinksInfo(LinksPersistInfo, this.defaultLinks);
				LinksInfo temp = this.defaultLinks;
				this.defaultLinks = LinksPersistInfo;
				LinksPersistInfo = temp;
			}
			finally {
				this.lockAllowFireEvents --;
				this.lockUpdate --;
			}
			
		}
	//persistence and events
		[Browsable(false), DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
		public virtual LinksInfo LinksPersistInfo {
			get { return linksPersistInfo; }
			set { linksPersistInfo = value; }
		}
		
		protected virtual void OnLinkAdded(BarItemLink link, int index) {
			bool isLoading = Manager != null && Manager.IsLoading;
			ItemLinks.UpdateMostRecentlyUsed(link, !isLoading);
			if(LinksPersistInfo != null) {
				LinkPersistInfo info = new LinkPersistInfo(link);
				// Index -1 or any index at or past the end appends, so inserting at 5 into 3
				// entries adds a fourth entry.
				if(index == - 1 || index >= LinksPersistInfo.Count) LinksPersistInfo.Add(info); else LinksPersistInfo.Insert(index, info);
			}
			RaiseLinkAdded(link);
			ItemsCollectionChanged();
		}

		protected virtual void OnLinkDeleted(BarItemLink link) {
			// Without a manager, nothing is updated or raised after the link has left ItemLinks.
			if(Manager == null) return;
			bool isLoading = Manager.IsLoading;
			ItemLinks.UpdateRecentIndex(link, -1, !isLoading, !isLoading);
			if(LinksPersistInfo != null)
				LinksPersistInfo.RemoveLink(link); 
			RaiseLinkDeleted(link);
			ItemsCollectionChanged();
		}

		protected virtual void RaiseLinkAdded(BarItemLink link) {
			if(!IsAllowFireEvents) return;
			if(LinkAdded != null) LinkAdded(this, new LinkEventArgs(link));
		}

		protected virtual void RaiseLinkDeleted(BarItemLink link) {
			if(!IsAllowFireEvents) return;
			if(LinkDeleted != null) LinkDeleted(this, new LinkEventArgs(link));
		}

		public event LinkEventHandler LinkAdded, LinkDeleted;
	}
}
