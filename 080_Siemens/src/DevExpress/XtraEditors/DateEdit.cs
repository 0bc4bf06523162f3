/*
 * A date editor with a drop-down that keeps a DateTime edit value in step with the text typed into
 * its inner text box. ConvertDisplayTextToEditValue turns that text into a value when Enter is
 * pressed and during validation. It also runs on focus loss, but only when needsConvertEditText is
 * set; value-change notifications set it. A parse failure falls back to today or to the previous
 * value. While the popup is visible, arrow keys and Return are claimed for it, and format or style
 * changes refresh the view info and text measurements.
 */
#region Using

using System;
using System.Windows.Forms;
using System.Drawing;
using System.ComponentModel;
using System.ComponentModel.Design;
using System.Resources;
using DevExpress.XtraEditors.ViewInfo;
using DevExpress.XtraEditors.Popup;
using DevExpress.XtraEditors.Properties;
using DevExpress.XtraEditors.Utils;
using DevExpress.XtraEditors.Persistent;
using DevExpress.XtraEditors.Controls;

#endregion

namespace DevExpress.XtraEditors {
	#region DateEdit
	[ToolboxItem(true)]
	public class DateEdit : PopupBase {
		internal DateTextSizes		textSizes = null;
		/// <summary>
		/// Set by every value-change notification and cleared only by UpdateEditValue, so
		/// OnLostFocus reparses the text only when it may differ from the stored value.
		/// </summary>
		bool needsConvertEditText;
		public DateEdit() : this(null) {
		}
		public DateEdit(PersistentDateEdit p) : base(p) {}

		protected override void InitializeComponent() {
			 base.InitializeComponent();
			 textSizes = new DateTextSizes();
			needsConvertEditText = false;
		}

		protected override void EditorValueChanged(object sender, EventArgs e) {
			// Changes raised by the control itself go through the base handler. Changes from any
			// other sender, such as the inner text box, only mark the editor as modified.
			if(sender == this) base.EditorValueChanged(sender, e);
			else IsModified = true;
			needsConvertEditText = true;
		}		

		protected override void PropertiesChanged(object sender, PropertiesChangedEventArgs e) {
			if(e.IsExists("Style")) {
				// The Graphics object is created only to measure text for the new style and is
				// disposed straight after.
				Graphics g = CreateGraphics();
				textSizes.Recalc(g, Properties.Style);
				g.Dispose();
			}
			if(e.IsExists("FormatString")) {
				viewInfo.FormatString = Properties.FormatString;
				viewInfo.EditValue = EditValue;
				// After the new format string reaches the view info, the text box is
				// resynchronised so it shows the current value in that format.
				SyncronizeEditValueWithTextBox();
			}
			base.PropertiesChanged(sender, e);
		}	

		protected override void OnValidating(System.ComponentModel.CancelEventArgs e) {
			// The typed text is parsed before base validation so validation sees the parsed value.
			// The text box is then resynchronised to show it formatted.
			UpdateEditValue();
			base.OnValidating(e);
			SyncronizeEditValueWithTextBox();
		}

		protected override bool SwitchPopupActivityCore(bool mode) {
			bool res = base.SwitchPopupActivityCore(mode);
			// The lock is lifted only for the TextEditStyle assignment and set again afterwards.
			// When the base reports true, typing is disabled; otherwise the standard text editor
			// is restored.
			Properties.LockTextEditStyle = false; {
				if(res) Properties.TextEditStyle = TextEditStyles.DisableTextEditor;
				else Properties.TextEditStyle = TextEditStyles.Standard;
			}
			Properties.LockTextEditStyle = true;
			return res;
		}
		
		public override bool IsNeededKey(System.Windows.Forms.KeyEventArgs e) {
			
			if(base.IsNeededKey(e))return true;
			// Arrow keys and Return are claimed only while the popup is visible, so otherwise they
			// keep their usual meaning.
			if(e.KeyCode == Keys.Down || e.KeyCode == Keys.Up || e.KeyCode == Keys.Right || e.KeyCode == Keys.Left ||
				e.KeyCode == Keys.Return) {
				if(Popup != null && Popup.IsVisible)return true;
			}
			return false;
		}
	
		protected override void RemoveNeededKeys() {
			base.RemoveNeededKeys();
			if(neededKeys != null) {
				// These removals mirror the keys added in AddNeededKeys: Home, End, Page Up
				// (Prior), Page Down (Next) and Return.
				neededKeys.Remove(Keys.Home);
				neededKeys.Remove(Keys.End);
				neededKeys.Remove(Keys.Prior);
				neededKeys.Remove(Keys.Next);
				neededKeys.Remove(Keys.Return);
			}
		}

		protected override void AddNeededKeys() {
			base.AddNeededKeys();
			if(neededKeys != null) {
				neededKeys[Keys.Home] = Keys.Home;
				neededKeys[Keys.End] = Keys.End;
				neededKeys[Keys.Prior] = Keys.Prior;
				neededKeys[Keys.Next] = Keys.Next;
				neededKeys[Keys.Return] = Keys.Return;
			}
		}
		
		[Bindable(true), Browsable(false), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public override object EditValueCore {
			get { return base.EditValueCore; }
			set { base.EditValueCore = value; }
		}

		protected override object ConvertDisplayTextToEditValue(string str) {
			// Null or empty text yields null rather than a date. Otherwise Properties.Format is
			// used as the provider, with DefaultFormat when it is null. A non-empty FormatString
			// forces an exact match.
			if(str == null || str == "") return null;
			DateTime res;
			try {
				IFormatProvider fp = Properties.Format; {
					if(fp== null) fp = Properties.DefaultFormat;
				}
				string s = Properties.FormatString; {
					if(s != null && s != "") res = DateTime.ParseExact(str, s, fp); 
					else res = DateTime.Parse(str, fp);
				}
			}
			catch{
				// Any parse failure lands here. With DateOnError.Previous, text such as "abc"
				// returns the current edit value if it is a DateTime, and today if it is null,
				// DBNull or another type. Any other DateOnError setting always gives today.
				return (Properties.DateOnError == DateOnError.Previous) ? 
					editValue == null || editValue == DBNull.Value || !(editValue is DateTime) ? DateTime.Today : editValue : DateTime.Today;
			}
			return res;
		}

		protected override void OnLostFocus(System.EventArgs e) {
			if(needsConvertEditText)UpdateEditValue();
			base.OnLostFocus(e);
		}

		protected virtual void UpdateEditValue() {
			// Without a text box nothing is converted and the flag stays set.
			if(textBoxEditor != null) {
				EditValueCore = ConvertDisplayTextToEditValue(textBoxEditor.EditValue);
				needsConvertEditText = false;
			}
		}
		
		protected override string GetSimpleDisplayText() {
			if(EditValue== null || EditValue is DBNull) return "";
			if(!(EditValue is DateTime)) return "";
			DateTime value = (DateTime)EditValue;
			// The "d" pattern is the current culture's short date; any non-DateTime value displays
			// as an empty string.
			return value.ToString("d");
		}

		internal DatePopup Popup{
			get { return base.Popup as DatePopup; }
			set { base.Popup = value; }
		}
		internal DateTime GetPopupDateValue() {
			DateTime dt = DateTime.Today;
			// If the user has edited the text, the popup starts from the parsed text. Empty or
			// unconvertible text leaves today as the result.
			if(IsModified && textBoxEditor != null) {
				object o = ConvertDisplayTextToEditValue(textBoxEditor.EditValue);
				if(o is DateTime) dt = (DateTime)o;
			}
			else dt = DateTime;
			return dt;
		}

		protected override void CreateProperties() {
			PropertiesCore = new PersistentDateEdit();
		}

		protected override void OnKeyDown(System.Windows.Forms.KeyEventArgs e) {
			// Enter commits the typed text at once and is marked handled before the base sees it.
			if(e.KeyData == Keys.Return && textBoxEditor != null) {
				EditValueCore = ConvertDisplayTextToEditValue(textBoxEditor.EditValue);
				e.Handled = true;
			}
			base.OnKeyDown (e);
		}

		public DateTime DateTime {
			get {
				// A non-DateTime edit value is mapped to a date by feeding the converter text it
				// then handles on its error path.
				if(EditValue== null || EditValue == DBNull.Value || !(EditValue is DateTime)) return (DateTime)ConvertDisplayTextToEditValue("Xtra");
				return (DateTime)EditValue;
			}
			// An equal DateTime leaves EditValueCore untouched; any non-DateTime current value is
			// always replaced.
			set {
				// Stores the value as given, without passing it through the display text parser.
				if(!(EditValue is DateTime) || value != (DateTime)EditValue) EditValueCore = value;
			}
		}
		[Browsable(false), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public override string Text { get { return GetDisplayText();}}
		[Browsable(true), Category("Appearance"), DesignerSerializationVisibility(DesignerSerializationVisibility.Content), TypeConverter(typeof(System.ComponentModel.ExpandableObjectConverter))]
		public PersistentDateEdit Properties { get { return base.Properties as PersistentDateEdit; } set { base.Properties = value; } }
		protected override void CreatePopup() {
			Popup = new DatePopup(this);
		}
	}
	#endregion
}
