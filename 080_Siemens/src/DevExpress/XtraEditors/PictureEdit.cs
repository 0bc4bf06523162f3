/*
 * Shows an image as the editor value and keeps two forms of it in step: the Image property holds
 * an Image object, while the edit value holds either an image or its bytes. Setting Image encodes
 * it to bytes in Properties.ImageFormat, and a changed edit value is decoded back into an Image.
 * The lockImage flag stops that decoding while the setter runs. A right click can open a built-in
 * picture menu.
 */
namespace DevExpress.XtraEditors
{
   using System;
   using System.ComponentModel;
   using System.ComponentModel.Design;
   using System.Drawing;
   using System.Drawing.Drawing2D;
   using System.Drawing.Imaging;
   using System.Windows.Forms;
   using System.Security.Permissions;
   using DevExpress.XtraEditors.Repository;
   using DevExpress.XtraEditors.ViewInfo;
   using DevExpress.XtraEditors.Drawing;
   using DevExpress.XtraEditors.Persistent;
   using DevExpress.XtraEditors.Controls;
    [ToolboxItem(true)]
    public class PictureEdit : BaseEdit, IPersisters, IPictureMenu {
        bool lockImage;
        Image image;
		ContextMenu cmenu;
        public PictureEdit() : this(null) {}
        public PictureEdit(PersistentPictureEdit p) : base(p) {}
		/// <summary>
		/// The view info gets the decoded Image rather than the raw edit value, which may be a byte
		/// array.
		/// </summary>
		protected override void SyncEditValueToViewInfo() {
			viewInfo.EditValue = this.Image;
		}

        protected override void OnValueChanged() {
            if(!lockImage) {
                // An Image value is kept as the same object; any other value, such as stored
                // bytes, goes through ToByteArray and then FromByteArray.
                if(EditValue is System.Drawing.Bitmap || EditValue is System.Drawing.Image)
                {
                    image = EditValue as System.Drawing.Image;
                }
                else
                {
                    image = ImageConverter.FromByteArray(ImageConverter.ToByteArray(EditValue));
                }
            }
            base.OnValueChanged();
        }

        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        [Browsable(false)]
        public override string Text {
            get { return base.Text; }
        }
        protected override void SetupDefaultProperties() {
            base.SetupDefaultProperties();
            Properties.AllowFocused = false;
        }
        protected override void InitializeComponent() {
            base.InitializeComponent();
			cmenu = new DevExpress.XtraEditors.Controls.PictureMenu();
        }
        protected override void CreateProperties() {
            this.PropertiesCore = new DevExpress.XtraEditors.Persistent.PersistentPictureEdit();
        }
        /// <summary>
        /// Escape discards pending changes in the bound data source, when there is one, and marks
        /// the key handled.
        /// </summary>
        protected override void OnKeyDown(KeyEventArgs e) {
            if (e.KeyCode == System.Windows.Forms.Keys.Escape && this.BindingManager != null) {
                this.BindingManager.CancelCurrentEdit();
                e.Handled = true;
            }
            base.OnKeyDown(e);
        }
        [Category("Appearance"),
		Browsable(true),
		DesignerSerializationVisibility(DesignerSerializationVisibility.Content),
		TypeConverter(typeof(ExpandableObjectConverter))]
		public new PersistentPictureEdit Properties { // to create IntelliSense using another object type
			get { return base.Properties as PersistentPictureEdit; }
            set { base.Properties = value; }
        }
		protected override void OnMouseUp(MouseEventArgs e) {
			base.OnMouseUp (e);
			// The built-in menu appears only when no ContextMenu is assigned, the right button is
			// released inside the view bounds, and the menu is enabled on an editable control.
			if(ContextMenu == null && (e.Button & MouseButtons.Right) != 0 && viewInfo.Bounds.Contains(e.X, e.Y) && ShowPopupMenu)
				cmenu.Show (this, new Point(e.X, e.Y));
		}
		bool ShowPopupMenu { 
			get {
				return Properties.ShowMenu && !Properties.ReadOnly;
			}
		}
		protected bool ShouldSerializeImage() { return Image != null; }
		public virtual void ResetImage() { Image = null; }
        public Image Image {
            get { return image; }
            set {
                if(image != value) {
                    image = value;
                    // While lockImage is set, OnValueChanged leaves image alone, so a change
                    // raised by this assignment keeps the object just stored.
                    lockImage = true;
                    EditValueCore = ImageConverter.ToByteArray(image, Properties.ImageFormat);
                    Properties.MessageCenter.RaiseChanged(this, "Image");
                    lockImage = false;
                }
            }
        }
    }
}
