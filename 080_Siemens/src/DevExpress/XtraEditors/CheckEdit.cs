/*
 * Check box whose state is kept in EditValue, mapped through Properties.GetCheckState and
 * SetCheckState. A left mouse press or the Space key sets a pushed look (checkPushed, copied to
 * the view info), and the release toggles the state. Editors with the same Parent and the same
 * RadioGroupIndex, other than -1, act as a radio group: any state assigned to one becomes Checked
 * and unchecks its siblings, and arrow keys move focus and check the newly focused member. Changes
 * are announced through Properties.MessageCenter.
 */
using System;
using System.ComponentModel;
using System.Windows.Forms;
using DevExpress.XtraEditors.Persistent;
using DevExpress.XtraEditors.Controls;
using DevExpress.XtraEditors.ViewInfo;
using DevExpress.XtraEditors.Repository;
using DevExpress.XtraEditors.Drawing;
using DevExpress.XtraEditors.ActiveMessage;

namespace DevExpress.XtraEditors {
	/// <summary>
	/// Represents a CheckBox.
	/// </summary>
    [ToolboxItem(true)]
	public class CheckEdit : BaseEdit {
        public CheckEdit() : this(null) {}
		public CheckEdit(PersistentCheckEdit p) : base(p) {}
		
		[Browsable(false), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public override string Text {
			get { return base.Text; }
		}

        protected override void PropertiesChanged(object sender, PropertiesChangedEventArgs e) {
            // All CheckPushed and CheckState messages, duplicates included, are removed before the
            // rest decide whether caption width and height are recalculated.
            int i;
            while((i = e.Messages.IndexOf("CheckPushed")) != -1)
                e.Messages.RemoveAt(i);
            while((i = e.Messages.IndexOf("CheckState")) != -1)
                e.Messages.RemoveAt(i);
            if(e.IsExists("Caption") || e.IsExists("Style") || e.IsExists("EndUpdate"))
                Properties.CaptionWidthCalc();
            // Height is recalculated when the check style changes, or when a picture changes while
            // the style is UserDefined.
            if(e.IsExists("CheckStyle") || ((e.IsExists("PictureGrayed") || e.IsExists("PictureUnchecked") || e.IsExists("PictureChecked")) && Properties.CheckStyle == CheckStyles.UserDefined))
                e.Messages.Add(new XtraEditors.Controls.ChangeMessage(sender, "AutoHeight"));
            base.PropertiesChanged(sender, e);
        }
        bool checkPushed;
		internal void Pushing(bool v) {
			// Read-only editors never show the pushed look, and the message fires only on an
			// actual change.
			if(Properties.ReadOnly) return;
			if(checkPushed != v) {
				checkPushed = v;
				if(Properties != null)
                    Properties.MessageCenter.RaiseChanged(this, "CheckPushed");
			}
		}
		[Browsable(false), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public bool CheckPushed { get { return checkPushed; }}

		protected override void SetupViewInfo() {
			base.SetupViewInfo();
			((CheckEditViewInfo)viewInfo).CheckPushed = this.CheckPushed;
		}
        bool IsGroup(Control c){
            if(!(c is CheckEdit))
                return false; 
            // True for any CheckEdit sharing this RadioGroupIndex, this editor included; callers
            // exclude -1 themselves.
            if((c as CheckEdit).Properties.RadioGroupIndex == this.Properties.RadioGroupIndex) 
                return true;
            return false;
        }
        void SetFocus(Keys key) {
            if (Parent == null)
                return;
            bool selected = false;
            // Up/Left move backward and Down/Right forward through tab stops, wrapping at the
            // ends; other keys leave selected false.
            if(key == Keys.Up || key == Keys.Left) {
                selected = Parent.SelectNextControl(this, false, true, true, true);
            }
            if(key == Keys.Down || key == Keys.Right) {
                selected = Parent.SelectNextControl(this, true, true, true, true);
            }
            if(selected) {
                // Only a group member that now has focus is checked; moving onto an unrelated
                // control checks nothing.
                foreach (Control c in Parent.Controls) {
                    if(IsGroup(c) && c.Focused && Properties.RadioGroupIndex != -1)
                        (c as CheckEdit).CheckState = CheckState.Checked;
                }
            }
        }

        /// <summary>
        /// Set while a sibling is being unchecked, so its setter skips RadioChecked; otherwise
        /// Unchecked would turn into Checked and start the same sibling sweep again.
        /// </summary>
        internal bool checkUpdate = false;

        void SetRadioChecked() {
            if (Parent == null)
                return;
            foreach (Control c in Parent.Controls) {
                if (IsGroup(c) && !c.Equals(this)) {
                    (c as CheckEdit).checkUpdate = true;
                    (c as CheckEdit).CheckState = CheckState.Unchecked;
                    (c as CheckEdit).checkUpdate = false;
                }
            }
        }

        /// <summary>
        /// In a group, every requested state becomes Checked (Unchecked → Checked), and the
        /// siblings are unchecked first.
        /// </summary>
        CheckState RadioChecked(CheckState state) {
            if(Properties.RadioGroupIndex == -1)
                return state;
            if (state != CheckState.Checked)
                state = CheckState.Checked;
            SetRadioChecked();
            return state;
        }

        [DefaultValue(CheckState.Indeterminate)]
        public CheckState CheckState {
            get {
                return Properties.GetCheckState(this.EditValue);
            }
            set {
                CheckState newCheckState = value;
                // The sibling sweep runs even when this editor's state ends up unchanged.
                if(!checkUpdate)
                    newCheckState = RadioChecked(value);
                if (CheckState != newCheckState) {
                    // The state is stored as the value from SetCheckState, and the message is
                    // raised only on a change.
                    EditValueCore = Properties.SetCheckState(newCheckState);
                    Properties.MessageCenter.RaiseChanged(this, "CheckState");
                }
            }
        }

		protected override void SetupDefaultProperties() {
			base.SetupDefaultProperties();
			Properties.CheckAlign = CheckAlignStyles.RightText;
		}

		protected override void InitializeComponent() {
			base.InitializeComponent();
			checkPushed = false;
			neededKeys[Keys.Space] = Keys.Space;
		}

		protected override void CreateProperties() {
            PropertiesCore = new PersistentCheckEdit();
		}

		/// <summary>
		/// Cycle: Checked → Unchecked → Indeterminate (when AllowGrayed) → Checked; Indeterminate
		/// goes to Checked. In a radio group the Unchecked step is turned into Checked by the
		/// setter.
		/// </summary>
		protected virtual void ChangeCheckState() {
			if(Properties.ReadOnly) return;
			if(CheckState == CheckState.Checked)
				CheckState = CheckState.Unchecked;
			else {
				if(Properties.AllowGrayed && CheckState == CheckState.Unchecked) {
					CheckState = CheckState.Indeterminate;
				} else {
					CheckState = CheckState.Checked;
				}
			}
		}
		
		protected override void OnMouseUp(MouseEventArgs e) {
			// An in-place editor always reacts; a standalone one reacts only when focused or when
			// defectiveMouse is set.
			if(InplaceType != InplaceType.Standalone || IsFocused || defectiveMouse) {
				if(e.Button == MouseButtons.Left) {
					Pushing(false);
					// The state toggles only when the release is inside the view bounds.
					if(viewInfo.Bounds.Contains(e.X, e.Y))
						ChangeCheckState();
				}
			}
			base.OnMouseUp(e);
		}

		protected override void OnMouseDown(MouseEventArgs e) {
		    base.OnMouseDown(e);
			if(InplaceType != InplaceType.Standalone || IsFocused || defectiveMouse) {
				// A second press of a double click (Clicks 2) does not push.
				if(e.Clicks < 2 && e.Button == MouseButtons.Left) Pushing(true);
			}
		}

		protected override void OnKeyDown(KeyEventArgs e) {
            // Arrow keys move focus first, before any other handling of the key.
            SetFocus(e.KeyCode);
            // Escape discards the pending edit of the bound data.
            if(e.KeyCode == Keys.Escape && this.BindingManager != null) {
                this.BindingManager.CancelCurrentEdit();
                e.Handled = true;
            }
			if(IsNecessaryKey(e.KeyData)) {
				Pushing(true);
				e.Handled = true;
			}
			base.OnKeyDown(e);
		}

		protected override void OnKeyUp(KeyEventArgs e) {
			// Toggles first, then clears the pushed look, mirroring OnMouseUp.
			if(IsNecessaryKey(e.KeyData)) {
				ChangeCheckState();
				Pushing(false);
				e.Handled = true;
			}
			base.OnKeyUp(e);
		}

		protected virtual bool IsNecessaryKey(Keys keyData) {
			if(keyData == Keys.Space) return true;
			return false;
		}

		[TypeConverter(typeof(System.ComponentModel.ExpandableObjectConverter))]
        [Browsable(true), DesignerSerializationVisibility(DesignerSerializationVisibility.Content), Category("Appearance")]
		public new PersistentCheckEdit Properties {
			get { return base.Properties as PersistentCheckEdit; }
			set { base.Properties = value; }
		}
	}
}
