/*
 * An image editor with a popup and a right-click picture menu that keeps an Image and the
 * control's edit value in step. Setting Image stores the image as a byte array in
 * Properties.ImageFormat. A changed edit value is turned back into an Image, directly or through a
 * byte-array round trip. savedImage records the image whenever the popup is not visible, so
 * closing the popup without accepting restores it.
 */
#region Using

using System.Windows.Forms;
using System.Drawing;
using System.ComponentModel;
using System.ComponentModel.Design;
using System.Resources;
using DevExpress.XtraEditors.Utils;
using DevExpress.XtraEditors.Popup;
using DevExpress.XtraEditors.Properties;
using DevExpress.XtraEditors.ViewInfo;
using DevExpress.XtraEditors.Drawing;
using DevExpress.XtraEditors.Repository;
using DevExpress.XtraEditors.Persistent;
using DevExpress.XtraEditors.Controls;

#endregion

namespace DevExpress.XtraEditors {
	[ToolboxItem(true)]
	public class ImageEdit : PopupBase, IPictureMenu {
		System.Windows.Forms.ContextMenu cmenu = null;
		Image savedImage = null, image = null;
		
		public ImageEdit() : this(null) {}
		public ImageEdit(PersistentImageEdit p) : base(p) {}

		[Browsable(false), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public override string Text { get { return base.Text; }}

		protected override void InitializeComponent() {
			base.InitializeComponent();
			cmenu = new PictureMenu();
			savePopupSize = true;
		}
		protected override bool CanPopupOpen { get { return true; } }
		internal ImagePopup Popup{
			get { return base.Popup as ImagePopup; }
			set { base.Popup = value; }
		}
		protected void SyncImageToPopup() {
			if(Popup != null) Popup.ImageChanged();
			// The restore point is taken only while the popup is hidden, so changes made inside an
			// open popup cannot overwrite it.
			if(Popup == null || !Popup.IsVisible) savedImage = image;
		}

		protected override void OnPopupCloseUp(object sender, CloseUpEventArgs e) {
			// A rejected close puts back the image saved before the popup opened, which also
			// rewrites the edit value through the Image setter.
			if(!e.AcceptValue) Image = savedImage;
			base.OnPopupCloseUp (sender, e);
		}

		public void ShowContextMenu(Control control, Point pt) {
			// An assigned ContextMenu always takes precedence. The built-in picture menu appears
			// only when ShowPopupMenu is on and the editor is not read-only.
			if(ContextMenu == null) {
				if(Properties.ShowPopupMenu && !Properties.ReadOnly) cmenu.Show(control, pt);
			}
			else ContextMenu.Show(control, pt);
		}

		protected override void OnMouseUp(MouseEventArgs e) {
			base.OnMouseUp (e);
			if(ContextMenu == null && (e.Button & MouseButtons.Right) != 0 && 
				Properties.ShowPopupMenu && !Properties.ReadOnly) 
				cmenu.Show(this, new Point(e.X, e.Y));
		}

		protected override void OnValueChanged() {
			if(EditValue is Image)image = EditValue as Image;
			else image = ImageConverter.FromByteArray(ImageConverter.ToByteArray(EditValue));
			SyncImageToPopup();
			base.OnValueChanged ();
		}

		public Image Image { 
			get { return image; } 
			set { 
				// Only a different Image reference triggers conversion, popup sync and the "Image"
				// change notice raised through MessageCenter.
				if(image != value) {
					image = value;
					EditValueCore = ImageConverter.ToByteArray(image, Properties.ImageFormat);
					SyncImageToPopup();
					Properties.MessageCenter.RaiseChanged(this, "Image");					
				}
			}
		}
		/// <summary>
		/// By the ShouldSerialize naming pattern, the designer writes Image only when one is set.
		/// </summary>
		internal bool ShouldSerializeImage() {
			return Image != null;
		}
		protected override void CreatePopup(){
			Popup = new ImagePopup(this);
		}
		[Browsable(true), Category("Appearance"), DesignerSerializationVisibility(DesignerSerializationVisibility.Content), TypeConverter(typeof(System.ComponentModel.ExpandableObjectConverter))]
		public PersistentImageEdit Properties { get { return base.Properties as PersistentImageEdit; } set { base.Properties = value; } }
		protected override void CreateProperties() {
			PropertiesCore = new PersistentImageEdit();
		}
	}
}
