/*
 * Declares a popup editor whose popup is a MemoExPopup created on demand and whose settings object
 * is a PersistentMemoExEdit; savePopupSize is set on initialization.
 */
using System.Windows.Forms;
using System.ComponentModel;
using DevExpress.XtraEditors.Persistent;
using DevExpress.XtraEditors.Controls;
using DevExpress.XtraEditors.Repository;

namespace DevExpress.XtraEditors {
	[ToolboxItem(true)]
	public class MemoExEdit : PopupBase {
		public MemoExEdit() : this(null) {}
		public MemoExEdit(PersistentMemoExEdit p) : base(p) {}

		/// <summary>
		/// Hides the base Popup with a typed view; any other popup type reads as null.
		/// </summary>
		internal new MemoExPopup Popup { 
			get { return base.Popup == null ? null : base.Popup as MemoExPopup; }
			set { base.Popup = value; }
		}

		/// <summary>
		/// Opening is allowed unconditionally.
		/// </summary>
		protected override bool CanPopupOpen {
			get { return true; }
		}

		protected override void InitializeComponent() {
			base.InitializeComponent();
			this.savePopupSize = true;
		}

		protected override void CreatePopup() {
			Popup = new MemoExPopup(this);
		}

		[TypeConverter(typeof(ExpandableObjectConverter)), Browsable(true), 
		DesignerSerializationVisibility(DesignerSerializationVisibility.Content), Category("Appearance")]
		public PersistentMemoExEdit Properties { 
			get { return base.Properties as PersistentMemoExEdit; }
			set { base.Properties = value; }
		}
		protected override void CreateProperties() {
			PropertiesCore = new PersistentMemoExEdit();
		}
	}
}
