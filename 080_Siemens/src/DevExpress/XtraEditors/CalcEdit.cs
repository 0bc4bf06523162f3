/*
 * Decimal editor with a calculator popup. Every assigned value is normalized to decimal through a
 * shared DecimalConverter, falling back to 0 when conversion fails. Opening the popup saves the
 * chosen text edit style in editStyle and disables text editing; closing restores that style.
 * Typed text is filtered in EditorValueChanging by length and numeric form. The shown text is the
 * raw value while the popup is visible or Standard editing has focus, and the formatted display
 * text otherwise.
 */
using System;
using System.Globalization;
using System.ComponentModel;
using System.Drawing.Imaging;
using System.Windows.Forms;
using DevExpress.XtraEditors.Registrator;
using DevExpress.XtraEditors.Repository;
using DevExpress.XtraEditors.Controls;
using DevExpress.XtraEditors.ViewInfo;
using DevExpress.XtraEditors.Drawing;
using DevExpress.XtraEditors.Persistent;
using DevExpress.XtraEditors.ActiveMessage;
using DevExpress.XtraEditors.Popup;

namespace DevExpress.XtraEditors {
	/// <summary>
	/// Represents a text editor with an integrated calculator.
	/// </summary>
	[ToolboxItem(true)]
	public class CalcEdit : PopupBase {
        public CalcEdit() : this(null) {}
		public CalcEdit(PersistentCalcEdit p) : base(p) {}
        /// <summary>
        /// A single static converter shared by the setter and the input filter.
        /// </summary>
        internal static DecimalConverter DConverter = new DecimalConverter();

		protected override bool SwitchPopupActivityCore(bool mode) {
			bool res = base.SwitchPopupActivityCore(mode);
			// -1 means no style has been captured yet, so the first switch takes the configured
			// style.
			if(editStyle == (TextEditStyles)(-1)) editStyle = Properties.TextEditStyle;
			if(res) {
				// On open, the current style is saved before the text editor is disabled, so
				// closing can restore it.
				editStyle = Properties.TextEditStyle;
				Properties.SetEditStyle(TextEditStyles.DisableTextEditor);
				this.DeActivateEdit();
				return res;
			} else {
				// On close, the saved style is restored, and inline editing is reactivated only
				// for Standard.
				Properties.SetEditStyle(editStyle);
				if(editStyle == TextEditStyles.Standard) ActivateEdit();
				return res;   
			}
		}
		TextEditStyles editStyle = (TextEditStyles) (-1);

		[DefaultValue(0d), Browsable(false), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public override object EditValueCore {
            get { return base.EditValueCore; }
            set {
				// Every value goes through ToString and then decimal parsing: int 5 becomes "5"
				// and then 5m, while "abc" throws and is stored as 0.0M.
				if(value == null) value = 0.0M;
				try {
					decimal digit = (decimal)CalcEdit.DConverter.ConvertFromString(value.ToString());
					base.EditValueCore = digit;
				} catch {
					base.EditValueCore = 0.0M;
				}
            }
	    }
		[Browsable(false), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public override string Text { get { return base.Text; } }

		/// <summary>
		/// Reserved.
		/// </summary>
        internal DevExpress.XtraEditors.Controls.CalcPopup Popup {
			get { return base.Popup as DevExpress.XtraEditors.Controls.CalcPopup; }
			set {
				base.Popup = value;
			}
		}

        protected override void CreatePopup() {
			Popup = new DevExpress.XtraEditors.Controls.CalcPopup(this);
		}

		[TypeConverter(typeof(System.ComponentModel.ExpandableObjectConverter))]
        [Browsable(true), DesignerSerializationVisibility(DesignerSerializationVisibility.Content), Category("Appearance")]
		public new PersistentCalcEdit Properties {
			get { return base.Properties as PersistentCalcEdit; }
			set { base.Properties = value; }
		}
        
        protected override void CreateProperties() {
            PropertiesCore = new PersistentCalcEdit();
        }

        protected override void EditorValueChanging(object sender, ChangingEventArgs e) {
		    base.EditorValueChanging(sender, e);
				// A cancel set by the base handler is kept as it is.
				if(e.Cancel) return ;
				string newStrValue = (e.NewValue == null ? string.Empty : e.NewValue.ToString());
				// Precision caps the character count of the new text, separator and sign included;
				// with Precision 6, "12.345" passes and "1234567" is rejected.
				if(newStrValue.Length > Properties.Precision) {
				    e.Cancel = true;
				    return ;
				}
				this.ConvertDisplayTextToEditValue(newStrValue);
				string s = CalcDecorator.GetRightStrDigit(newStrValue);
				// Text that differs from CalcDecorator.GetRightStrDigit's form is first rejected,
				// then accepted again if the converter can still parse it.
				if(newStrValue != s) {
					e.Cancel = true;
                    // a value that still converts to a number is accepted after all
                    try {
                        CalcEdit.DConverter.ConvertFromString(newStrValue);
                        e.Cancel = false;
                    }
                    catch {}
				}
		}
		internal static char CharSeparator = System.Globalization.NumberFormatInfo.CurrentInfo.NumberDecimalSeparator[0];

        protected override void PropertiesChanged(object sender, PropertiesChangedEventArgs e) {
		    // Tracks style changes made by the user, so closing the popup restores the latest one.
		    if(e.IsExists("TextEditStyle")) editStyle = Properties.TextEditStyle;
            base.PropertiesChanged(sender, e);
		}

		protected override string GetSimpleDisplayText() {
			// Null and DBNull both display as an empty string.
			string res = (this.EditValue == null || (EditValue == DBNull.Value) ? string.Empty : this.EditValue.ToString()) ;
		    if(Popup != null && Popup.IsVisible) return res;
		    // Before any style is captured (-1), the style from Properties is used.
		    if((editStyle == (TextEditStyles)(-1) ? Properties.TextEditStyle : editStyle) == TextEditStyles.Standard && ContainsFocus) 
		        return res;
		    return GetDisplayText();
		}

		protected override void SetupViewInfo() {
			base.SetupViewInfo();
			((DevExpress.XtraEditors.ViewInfo.CalcEditViewInfo)viewInfo).isPopupOpen = this.IsPopupOpen;
			// Set after base setup so this text replaces the one base produced.
			viewInfo.SetDisplayText(GetSimpleDisplayText());
		}
	}
}
