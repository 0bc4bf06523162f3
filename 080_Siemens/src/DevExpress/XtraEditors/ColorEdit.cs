/*
 * Color editor with a palette popup whose value is stored either as a Color or as an int ARGB,
 * chosen by Properties.isIntValue. Switching that flag converts the stored editValue in place. In
 * int mode, the EditValueCore getter reports an int and the setter converts an incoming Color to
 * ARGB. While the popup is open, Tab and the arrow keys are claimed as needed keys. A new editor
 * starts as black.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Drawing.Imaging;
using System.Windows.Forms;
using DevExpress.XtraEditors.Persistent;
using DevExpress.XtraEditors.Controls;
using DevExpress.XtraEditors.ViewInfo;
using DevExpress.XtraEditors.Drawing;
using DevExpress.XtraEditors.ActiveMessage;

namespace DevExpress.XtraEditors {
    /// <summary>
    /// Represents a color editor with a color palette.
    /// </summary>
    [ToolboxItem(true)]
    public class ColorEdit : PopupBase {
        public ColorEdit() : this(null) {}
        public ColorEdit(PersistentColorEdit p) : base(p) {}

        protected override void PropertiesChanged(object sender, PropertiesChangedEventArgs e) {
            // Converts the stored field between forms: a Color becomes ToArgb(), and an int
            // becomes Color.FromArgb; a failed cast leaves the value unchanged.
            if(e.IsExists("IsIntValue")) {
                if(Properties.isIntValue) {
                    try {
                        editValue = ((Color)editValue).ToArgb();
                    } catch {}
                } else if(editValue is int) editValue = Color.FromArgb((int)editValue);
            }
            // Custom colors are refreshed only if the popup already exists.
            if(e.IsExists("CustomColors") && Popup != null) Popup.RefreshCustomColors();
            base.PropertiesChanged(sender, e);
        }

        protected override bool SkipArrowsCheck() {
            // While the popup is visible, the arrow-key check is skipped.
            if(Popup != null && Popup.IsVisible) return true;
            return base.SkipArrowsCheck();
        }

        /// <summary>
        /// Gets or sets the color, currently shown in the editor.
        /// </summary>
        public virtual Color Color {
            get {
                // In int mode, for example, -16777216 (0xFF000000) reads back as opaque black. A
                // value that is neither an int nor a Color reads as Color.Empty.
                if(Properties.isIntValue) {
                    try {
                        return EditValue == null ? Color.Empty : Color.FromArgb((int)EditValue);
                    } catch {}
                }
                return EditValue == null || !(EditValue is Color) ? Color.Empty : (Color)EditValue;
            }
            set { 
                if(Properties.isIntValue) {
                    // Both branches assign only when the color differs, and the assignment goes
                    // through EditValueCore, which converts it in int mode.
                    if(!value.Equals(Color.FromArgb((int)EditValue))) EditValueCore = value;
                } else
                    if(!(EditValue is Color) || value != (Color)EditValue) EditValueCore = value;
            }
        }

        public override object EditValueCore {
            get {
                if(Properties.isIntValue) {
                    try {
                        // An empty value (null or DBNull) reports the ARGB of Color.Transparent,
                        // 0x00FFFFFF (16777215).
                        return (editValue == null || editValue == DBNull.Value ? Color.Transparent.ToArgb() : (int)editValue);
                    } catch {}
                }
                return editValue;
            }
            set {
                if(Properties.isIntValue) {
                    if(EditValue == null || EditValue == DBNull.Value || !EditValue.Equals(value)) {
                        // An incoming Color is stored as its ARGB; any other value is stored
                        // unchanged.
                        if(value is Color)
                            base.EditValueCore = ((Color)value).ToArgb();
                        else
                            base.EditValueCore = value;
                    }
                }
                else {
                    // Color mode stores the value only when it differs from the current one.
                    if(EditValue == null || !EditValue.Equals(value)) base.EditValueCore = value;
                }
            }
        }
        [Browsable(false), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public override string Text { get { return GetDisplayText(); } }

        protected override void InitializeComponent() {
            base.InitializeComponent();
            EditValueCore = Color.Black;
        }

        protected override bool SwitchPopupActivityCore(bool mode) {
            bool res = base.SwitchPopupActivityCore(mode);
            if(mode) {
                // Claimed while the popup is open and released on close, so outside the popup
                // these keys are left to base handling.
                neededKeys[Keys.Tab] = Keys.Tab;
                neededKeys[Keys.Up] = Keys.Up;
                neededKeys[Keys.Down] = Keys.Down;
                neededKeys[Keys.Left] = Keys.Left;
                neededKeys[Keys.Right] = Keys.Right;
            }
            else {
                neededKeys.Remove(Keys.Tab);
                neededKeys.Remove(Keys.Up);
                neededKeys.Remove(Keys.Down);
                neededKeys.Remove(Keys.Left);
                neededKeys.Remove(Keys.Right);
            }
            return res;
        }
        /// <summary>
        /// Reserved.
        /// </summary>
        internal DevExpress.XtraEditors.Controls.ColorPopup Popup {
            get { return base.Popup as DevExpress.XtraEditors.Controls.ColorPopup; }
            set { base.Popup = value; }
        }
        /// <summary>
        /// Reserved.
        /// </summary>
        protected override void CreatePopup() {
            // The popup is given this editor when it is created.
            Popup = new DevExpress.XtraEditors.Controls.ColorPopup(this);
        }
        [TypeConverter(typeof(System.ComponentModel.ExpandableObjectConverter))]
        [Browsable(true), DesignerSerializationVisibility(DesignerSerializationVisibility.Content), Category("Appearance")]
        public new PersistentColorEdit Properties {
            get { return base.Properties as PersistentColorEdit; }
            set { base.Properties = value; }
        }
        protected override void CreateProperties() {
            PropertiesCore = new PersistentColorEdit();
        }
    }
}
