/*
 * List item that shows the MDI child windows of the manager's form. The list is refilled from the
 * children's titles each time the submenu asks for data, and the selection follows the active
 * child rather than a stored index. Numbers and checks are on by default, so their serialize
 * checks are inverted. The strings, links and index are hidden from the designer.
 */
using System;
using System.Windows.Forms;
using System.ComponentModel;
using System.ComponentModel.Design;
using DevExpress.Utils.Serializing;
namespace DevExpress.XtraBars {
	[ToolboxItem(false), DesignTimeVisible(false)]
	public class BarMdiChildrenListItem : BarListItem {
		Strings mdiList;
		protected BarMdiChildrenListItem(BarManager barManager) : base(barManager){
			this.mdiList = new Strings();
			this.ShowNumbers = this.ShowChecks = true;
		}
		public BarMdiChildrenListItem() : this(null){}

		protected override void OnGetItemData() {
			// Nothing handles mdiList's Changed event, so refilling it triggers nothing;
			// CreateItems runs once after all titles are added.
			this.mdiList.Clear();
			if(MdiChildren != null) { 
				foreach(Form form in MdiChildren) this.mdiList.Add(form.Text);
			}
			CreateItems();
		}
		internal bool ShouldSerializeShowChecks() { return !ShowChecks; }
		[Category("Appearance")]
		public override bool ShowChecks {
			get { return base.ShowChecks; }
			set { base.ShowChecks = value; }
		}
		internal bool ShouldSerializeShowNumbers() { return !ShowNumbers; }
		[Category("Appearance")]
		public override bool ShowNumbers {
			get { return base.ShowNumbers; }
			set { base.ShowNumbers = value; }
		}
		[Browsable(false), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public override Strings Strings { 
			get { return this.mdiList;  }
		}
		[XtraSerializableProperty(XtraSerializationVisibility.Hidden), Browsable(false)]
		public override BarItemLinks ItemLinks { 
			get { return base.ItemLinks; }
		}
		[Browsable(false), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public override int ItemIndex {
			// Gives the position of the active child in MdiChildren, or -1 when there is no form
			// or no active child.
			get { return MdiChildren == null ? -1 : Array.IndexOf(MdiChildren, Form.ActiveMdiChild);	}
			set {
				if(value < 0) value = -1;
				if(ItemIndex == value) return;
 				// A click routed through the base SubItemClick lands here and activates that
 				// child. A value at or past the child count is ignored.
 				if(Form != null && MdiChildren != null && MdiChildren.Length > value) {
					if(value != -1) MdiChildren[value].Activate();
					CreateItems();
 				}
			}
		}
		[DefaultValue(-1), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden), RefreshProperties(RefreshProperties.All),  Browsable(false)]
		public override int DataIndex { 
			get { return ItemIndex;	}
			set { ItemIndex = value; }	
		}
		protected virtual Form Form { 
			get {
				return Manager == null ? null : Manager.Form as Form;
			}
		}
		internal Form[] MdiChildren{ 
			get {
				return Form == null ? null : Form.MdiChildren;
			}
		}
	}
}
