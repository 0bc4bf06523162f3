/*
 * Implements a popup editor that lists the rows of a list data source in columns, searches them by
 * typed text, and stores the key field value of the matched row as the edit value. Typed text goes
 * through LookUpBoxText, whose setter runs DoIncrementalSearch. A match sets valueFound and
 * tableInfo.ValueIndex and writes the row's key through EditValueCore, which raises the changing
 * and changed events. Property-change notifications drive the rebuilding: a data source or
 * list-field change refreshes tableInfo's column indexes, scaled column widths and located row,
 * and key or display changes re-sync the popup's highlight bar.
 */
using System;
using System.Collections;
using System.ComponentModel;
using System.Windows.Forms;
using DevExpress.XtraEditors.Controls;
using DevExpress.XtraEditors.ViewInfo;
using DevExpress.XtraEditors.Persistent;
using System.Drawing.Design;

namespace DevExpress.XtraEditors {
	[ToolboxItem(true), Designer("DevExpress.XtraEditors.Design.LookUpDummy, DevExpress.XtraEditors.Design", typeof(System.ComponentModel.Design.IDesigner))]
	public class LookUpEdit : PopupBase {
		/// <summary>
		/// Shared layout and position state: the visible columns with scaled widths, the
		/// name-to-ordinal indexes, the display column, the located row (ValueIndex, -1 when none)
		/// and search info.
		/// </summary>
		internal TableInfo tableInfo;
		/// <summary>
		/// Nesting counter raised around EditValueCore writes made by the incremental search, so
		/// that a KeyValue notification arriving during those writes leaves lookUpBoxText as typed;
		/// zero means no search write is in progress.
		/// </summary>
		int lockEmptyLookUpBoxText;
		/// <summary>
		/// Whether the last search or key location matched a row; it starts true and each search
		/// resets it to false before scanning.
		/// </summary>
		internal bool valueFound;
		string lookUpBoxText;
		/// <summary>
		/// ReadOnly value saved when the popup switch forces ReadOnly to true, and restored when
		/// the base switch returns false.
		/// </summary>
		bool sreadOnly;

		public LookUpEdit() : this(null) { }
		public LookUpEdit(PersistentLookUpEdit p) : base(p) { }

		protected override void InitializeComponent() {
			base.InitializeComponent();
			tableInfo = new TableInfo();
			savePopupSize = true;
			valueFound = true;
			lookUpBoxText = string.Empty;
			lockEmptyLookUpBoxText = 0;
			if(Properties != null) {
				Properties.LookUpData.ListFields.MessageCenter.Changed += new PropertiesChangedEventHandler(ListFieldsChanged);
				sreadOnly = Properties.ReadOnly;
			}
		}

		protected override void Dispose(bool disposing) {
			base.Dispose(disposing);
			if(disposing && Properties != null) {
				Properties.LookUpData.ListFields.MessageCenter.Changed -= new PropertiesChangedEventHandler(ListFieldsChanged);
			}
		}

		#region Needed Keys

		/// <summary>
		/// Arrow, page and Delete keys are claimed only while the popup is visible; otherwise only
		/// what the base claims counts.
		/// </summary>
		public override bool IsNeededKey(KeyEventArgs e) {
			if(base.IsNeededKey(e)) return true;
			if(
				e.KeyCode == Keys.Down || 
				e.KeyCode == Keys.Up ||
				e.KeyCode == Keys.Right || 
				e.KeyCode == Keys.Left ||
				e.KeyCode == Keys.PageUp || 
				e.KeyCode == Keys.PageDown || 
				e.KeyCode == Keys.Delete
				) {
				if(Popup != null && Popup.IsVisible) return true;
			}
			return false;
		}
		/// <summary>
		/// Left and Right are not added here, although IsNeededKey claims them while the popup is
		/// visible.
		/// </summary>
		protected override void AddNeededKeys() {
			base.AddNeededKeys();
			if(neededKeys != null) {
				neededKeys[Keys.Up] = Keys.Up;
				neededKeys[Keys.Down] = Keys.Down;
				neededKeys[Keys.PageUp] = Keys.PageUp;
				neededKeys[Keys.PageDown] = Keys.PageDown;
				neededKeys[Keys.Delete] = Keys.Delete;
			}
		}
		protected override void RemoveNeededKeys() {
			base.RemoveNeededKeys();
			if(neededKeys != null) {
				neededKeys.Remove(Keys.Up);
				neededKeys.Remove(Keys.Down);
				neededKeys.Remove(Keys.PageUp);
				neededKeys.Remove(Keys.PageDown);
				neededKeys.Remove(Keys.Delete);
			}
		}
		#endregion
		[Bindable(true), Browsable(false), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public override object EditValueCore { 
			get { return editValue; }
			// An assignment goes ahead when the current value is null or DBNull, or when it
			// differs from either the new value or LookUpData.KeyValue. With editValue 5, value 5
			// and KeyValue 5 nothing happens; with KeyValue 7 the events are raised again. A
			// cancelled change leaves editValue untouched, and a handler may replace e.NewValue.
			set {
				if (editValue == null || editValue == DBNull.Value || !editValue.Equals(value) || !editValue.Equals(Properties.LookUpData.KeyValue)) {  
					ChangingEventArgs e = new ChangingEventArgs(value, false);
					RaiseValueChanging(e);
					if (e.Cancel) return;
					editValue = e.NewValue;
					RaiseValueChanged();
				}
			}
		}

		[Browsable(false), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public override string Text {
			get { return GetDisplayText(); }
			set {
				if(value == null) value = string.Empty;
				LookUpBoxText = value;
			}
		}
		/// <summary>
		/// Handlers are forwarded to Properties; a handler added while Properties is null is
		/// dropped.
		/// </summary>
		public event global::DevExpress.XtraEditors.Controls.GetNotInListValueEventHandler GetNotInListValue {
			add {
				if(Properties != null) Properties.GetNotInListValue += value;
			}
			remove {
				if(Properties != null) Properties.GetNotInListValue -= value;
			}
		}
		public event global::DevExpress.XtraEditors.Controls.ProcessNewValueEventHandler ProcessNewValue {
			add {
				if(Properties != null) Properties.ProcessNewValue += value;
			}
			remove {
				if(Properties != null) Properties.ProcessNewValue -= value;
			}
		}
		internal LookUpPopup Popup {
			get { return base.Popup as LookUpPopup; }
			set { base.Popup = value; }
		}

		/// <summary>
		/// The search runs before the text is stored. Without an inner text box a failed search
		/// restores the old valueFound and keeps the old text, except that empty text is still
		/// accepted and repainted, so typing "abx" when nothing starts with it leaves "ab".
		/// Otherwise the text is stored, repainted only when there is no text box, and with
		/// ImmediatePopup the popup is opened if it is not shown.
		/// </summary>
		protected virtual string LookUpBoxText { 
			get { return lookUpBoxText; }
			set {
				if(value == null)	value = string.Empty;
				if(LookUpBoxText != value)	{
					bool oldVF = valueFound; 
					DoIncrementalSearch(value);
					if(textBoxEditor == null && !valueFound) {
						valueFound = oldVF;
						if(value == string.Empty) {
							lookUpBoxText = value;
							RefreshViewInfo(true);
							Invalidate();
						}
						return;
					}
					lookUpBoxText = value;
					if(textBoxEditor == null && valueFound) {
						RefreshViewInfo(true);
						Invalidate();
						Update();
					}
					if(Properties.ImmediatePopup) {
						if(Popup == null || !Popup.IsVisible) SwitchPopupActivity(true);
					}
				}
			}
		}

		protected override void CreatePopup() {
			Popup = new LookUpPopup(this);
		}

		/// <summary>
		/// Columns are rebuilt before the popup is produced, so their widths follow the current
		/// PopupWidth and ListFields.
		/// </summary>
		protected override bool ProducePopup() {
			InternalFillColumns(Properties.LookUpData.ListFields);
			return base.ProducePopup();
		}

		[ TypeConverter( typeof( ExpandableObjectConverter ) ), Browsable( true ), 
		DesignerSerializationVisibility( DesignerSerializationVisibility.Content ), Category( "Appearance" )]
		public PersistentLookUpEdit Properties { 
			get { return base.Properties as PersistentLookUpEdit; }
			set { base.Properties = value; }
		}
		protected override void CreateProperties() {
			PropertiesCore = new PersistentLookUpEdit();
		}

		/// <summary>
		/// Data source info is loaded only after initialization has ended.
		/// </summary>
		protected override void EndInitCore() {
			base.EndInitCore();
			OnDataSourceChanged();
		}

		protected override void SetupViewInfo() {
			base.SetupViewInfo();
			// The cast assumes the view info is a LookUpEditViewInfo; copying the search text lets
			// painting show the typed text.
			LookUpEditViewInfo vi = viewInfo as LookUpEditViewInfo;
			vi.PopupSizing = Popup != null && Popup.IsClientSizing;
			vi.lookUpBoxText = LookUpBoxText;
		}

		/// <summary>
		/// The typed text is checked as a possible new value before validation. Under
		/// DisableTextEditor the search text is cleared. If validation is not cancelled, the text
		/// and the popup bar are re-synced.
		/// </summary>
		protected override void OnValidating(System.ComponentModel.CancelEventArgs e) {
			CheckInputNewValue();
			if(Properties.TextEditStyle == TextEditStyles.DisableTextEditor)
				LookUpBoxText = string.Empty;
			base.OnValidating(e);
			if(e.Cancel) return;
			EditorValueChanged(this, EventArgs.Empty);
		}

		/// <summary>
		/// Returns true when there is no text box or the typed text matches no display value, and
		/// false when it matches a row. The text is converted to the display field's type where
		/// possible: for an int field, "42" becomes 42. A failed conversion keeps the raw text, but
		/// stack overflow and out-of-memory errors are rethrown. For an unmatched value,
		/// InternalProcessNewValue decides whether to accept it; if accepted and the value maps to
		/// a key other than the source's null value, that key becomes KeyValue and the source info
		/// is reloaded.
		/// </summary>
		protected virtual bool CheckInputNewValue() {
			if(textBoxEditor == null) return true;
			object newVal = textBoxEditor.EditValue;
			Type type = LookUpDataAdapter.GetFieldType(Properties.DataSource, Properties.LookUpData.DisplayField);
			try {
				newVal = Convert.ChangeType(textBoxEditor.EditValue, type);
			} catch(StackOverflowException){throw;}
			catch(OutOfMemoryException){throw;}
			catch { }
			if(Properties.GetDataSourceRowByDisplayValue(newVal) == null) {
				if(Properties.InternalProcessNewValue(newVal)) {
					object val = Properties.GetKeyValueByDisplayValue(newVal);
					if(val != LookUpDataAdapter.Null(Properties.DataSource)) {
						Properties.LookUpData.KeyValue = val;
						OnDataSourceChanged();
					}
				}
				return true;
			}
			return false;
		}

		/// <summary>
		/// With no data source only the value index is recomputed.
		/// </summary>
		protected virtual void RefreshDataSourceInfo() {
			IList dataSource = Properties.DataSource;
			if(dataSource != null) FillData(dataSource);
			SetValueIndex();
		}

		/// <summary>
		/// An empty KeyField or DisplayField defaults to the first visible column's field, but only
		/// when there are visible columns and at least one row.
		/// </summary>
		private void FillData(IList data) {
			tableInfo.Clear();
			InternalFillColumns(Properties.LookUpData.ListFields);
			if(tableInfo.Columns.Count == 0) return;
			if(data.Count == 0) return;
			if(Properties.LookUpData.KeyField == "") 
				Properties.LookUpData.KeyField = tableInfo.Columns[0].FieldName;
			if(Properties.LookUpData.DisplayField == "") 
				Properties.LookUpData.DisplayField = tableInfo.Columns[0].FieldName;
		}

		/// <summary>
		/// Copies each visible column and tags it with its ordinal in the source's property list
		/// (-1 if absent). The widths are then scaled so that they sum to PopupWidth, and any
		/// rounding shortfall goes to the first column. For widths 30, 30, 30 and PopupWidth 100
		/// the factor is about 1.111, each width rounds to 33 (sum 99), and the first column
		/// becomes 34. An empty ListFields returns before the indexes are rebuilt.
		/// </summary>
		void InternalFillColumns(FieldsList fl) {
			tableInfo.Columns.Clear();
			if(fl.Count == 0) return;
			BuildListIndexes();
			int fullWidth = 0;
			foreach (LookUpColumnInfo c in fl) {
				if (!c.Visible) continue;
				LookUpColumnInfo nc = new LookUpColumnInfo();
				nc.Caption = c.Caption;
				nc.FieldName = c.FieldName;
				nc.Width = c.Width;
				nc.LeftSide = c.LeftSide;
				nc.FormatType = c.FormatType;
				nc.FormatString = c.FormatString;
				nc.Alignment = c.Alignment;
				nc.orderIndex = GetColumnIndex(nc.FieldName);
				tableInfo.Columns.Add(nc);
				fullWidth += c.Width;
			}
			if (tableInfo.Columns.Count == 0) return;
			float factor = (float)Properties.PopupWidth / (float)fullWidth;
			fullWidth = 0;
			foreach(LookUpColumnInfo c in tableInfo.Columns) {
				c.Width = Convert.ToInt32(c.Width * factor);
				fullWidth += c.Width;
			}
			if(fullWidth < Properties.PopupWidth) {
				tableInfo.Columns[0].Width += Properties.PopupWidth - fullWidth;
			}
		}

		/// <summary>
		/// Linear, case-sensitive search; the first match wins and -1 is returned when no name
		/// matches.
		/// </summary>
		internal int GetColumnIndex(string name) {
			int res = -1;
			foreach (ColumnIndex ind in tableInfo.Indexes) {
				if (ind.name == name) {
					res = ind.index;
					break;
				}
			}
			return res;
		}
		/// <summary>
		/// Pairs a field name with its ordinal among the data source's properties.
		/// </summary>
		internal class ColumnIndex {
			internal string name;
			internal int index;
			internal ColumnIndex() {
				name = "";
				index = -1;
			}
			internal ColumnIndex(string n, int i) { name = n; index = i; }
		}

		/// <summary>
		/// The display column falls back to 0 for an unknown field. ValueIndex stays -1 for an
		/// empty source, a null or DBNull key, or a key field missing from the indexes; valueFound
		/// changes only when a location is actually run.
		/// </summary>
		void SetValueIndex() {
			tableInfo.DisplayColumnIndex = Math.Max(0, GetColumnIndex(Properties.LookUpData.DisplayField));
			IList dataSource = Properties.DataSource;
			tableInfo.ValueIndex = -1;
			if (dataSource == null || dataSource.Count == 0)  return;
			if (Properties.LookUpData.KeyValue == null ||
				Properties.LookUpData.KeyValue == DBNull.Value) return;
			if (GetColumnIndex(Properties.LookUpData.KeyField) < 0)  return;
			tableInfo.ValueIndex = LookUpDataAdapter.LocateValue(Properties, 
				Properties.LookUpData.KeyField, Properties.LookUpData.KeyValue);
			valueFound = tableInfo.ValueIndex != -1;
		}

		internal void OnDataSourceChanged() {
			if(Properties.LookUpData.DataSource == null) return;
			RefreshDataSourceInfo();
		}

		/// <summary>
		/// In design mode, widening the editor past PopupWidth raises PopupWidth to match; it is
		/// never lowered here.
		/// </summary>
		protected override void ResizePopup() {
			if (Properties != null)
				if (ClientSize.Width > Properties.PopupWidth && this.DesignMode)
					Properties.PopupWidth = ClientSize.Width;
		}

		// Input ...
		protected override void EditorValueChanging(object sender, ChangingEventArgs e) {
		}
		/// <summary>
		/// Ctrl+Delete sets the edit value to the data source's null value; Return checks the typed
		/// text as a new value before the base handling.
		/// </summary>
		protected override void OnKeyDown(KeyEventArgs e) {
			if(e.KeyCode == Keys.Delete && e.Control) {
				EditValueCore = LookUpDataAdapter.Null(Properties.DataSource);
				e.Handled = true;
			}
			if(e.KeyCode == Keys.Return) {
				CheckInputNewValue();
			}
			base.OnKeyDown(e);
		}
		/// <summary>
		/// With no text box, key presses feed the search emulation. With one, a Backspace while
		/// text after the start is selected extends the selection one character left and marks the
		/// key handled: a selection at start 2, length 1 becomes start 1, length 2.
		/// </summary>
		protected override void OnKeyPress(KeyPressEventArgs e) {
			if(textBoxEditor == null) EmulateTextBoxEditorKeyPress(e);
			else
				if(e.KeyChar == 8 && SelectionStart > 0 && SelectionLength != 0) {
					SelectionStart--; SelectionLength++; e.Handled = true;
				}
			base.OnKeyPress(e);
		}

		protected override void OnMouseWheel(MouseEventArgs e) {
			base.OnMouseWheel(e);
			if(Popup != null && Popup.IsVisible) Popup.PopupMouseWheel(e);
		}

		/// <summary>
		/// Builds the candidate search text: Backspace drops the last character, a printable
		/// character is appended ("ab" plus 'c' gives "abc"), and other control characters leave
		/// the text alone and the key unhandled. Nothing happens while ReadOnly, while the popup is
		/// visible, or with AutoComplete off.
		/// </summary>
		protected virtual void EmulateTextBoxEditorKeyPress(KeyPressEventArgs e) {
			e.Handled = false;
			if(Properties.ReadOnly) return;
			if(Popup != null && Popup.IsVisible) return;
			if(!Properties.AutoComplete) return;
			string strVal = LookUpBoxText;
			if(!Char.IsControl(e.KeyChar) || e.KeyChar == 8) {
				if(e.KeyChar == 8) {
					if(strVal.Length > 0) strVal = strVal.Substring(0, strVal.Length - 1);
				} else if(!Char.IsControl(e.KeyChar)) strVal += e.KeyChar.ToString();
				LookUpBoxText = strVal;
				e.Handled = true;
			}
			if(Popup != null)
				Popup.SetDrawBar(valueFound, tableInfo.ValueIndex);
		}

		/// <summary>
		/// The text is taken before the base call, from the text box when one exists, and reapplied
		/// afterwards, so the search text survives deactivation.
		/// </summary>
		protected override bool DeActivateEdit() {
			string val = LookUpBoxText;
			if(textBoxEditor != null) val = textBoxEditor.EditValue;
			bool rv = base.DeActivateEdit();
			LookUpBoxText = val;
			SyncEditValueToViewInfo();
			return rv;
		}

		protected virtual void OnListChanged() {
			RefreshDataSourceInfo();
			viewInfo.EditValue = EditValueCore;
			if(Popup != null) Popup.UpdateView();
		}

		/// <summary>
		/// Ordinals come from the list's property descriptors; when none are available, the key
		/// field alone maps to 0.
		/// </summary>
		void BuildListIndexes() {
			tableInfo.Indexes.Clear();
			IList list = Properties.DataSource;
			if(list == null) return;
			PropertyDescriptorCollection pdc = LookUpDataAdapter.GetPropertyCollection(list);
			if(pdc != null) {
				for (int i = 0; i < pdc.Count; i++) {
					ColumnIndex ci = new ColumnIndex(pdc[i].Name, i);
					tableInfo.Indexes.Add(ci);
				}
			}
			else {
				tableInfo.Indexes.Add(new ColumnIndex(Properties.LookUpData.KeyField, 0));
			}
		}

		/// <summary>
		/// A non-null value whose type cannot be assigned to the key field's type is rejected. It
		/// throws or cancels depending on ThrowExceptionOnInvalidLookUpEditValueType; for example,
		/// the string "5" is rejected for an int key.
		/// </summary>
		protected override void OnValueChanging(ChangingEventArgs e) {
			base.OnValueChanging(e);
			if(e.NewValue != null && e.NewValue != DBNull.Value && Properties.LookUpData.KeyField != string.Empty) {
				Type keyType = LookUpDataAdapter.GetFieldType(Properties.DataSource, Properties.LookUpData.KeyField);
				Type valueType = e.NewValue.GetType();
				if(!keyType.IsAssignableFrom(valueType)) {
					if(Properties.ThrowExceptionOnInvalidLookUpEditValueType)
						throw new InvalidLookUpEditValueTypeException(valueType, keyType);
					else
						e.Cancel = true;
				}
			}
		}
		protected override void OnValueChanged() {
			// KeyValue follows EditValue only when no popup exists outside design mode, or when
			// the popup is visible.
			valueFound = LookUpDataAdapter.PropertyIsInList(Properties.DataSource, Properties.LookUpData.DisplayField);
			if(Popup == null && !this.DesignMode || Popup != null && Popup.IsVisible) 
				Properties.LookUpData.KeyValue = EditValue;
			base.OnValueChanged();
		}

		protected override void EditorValueChanged(object sender, EventArgs e) {
			if(textBoxEditor != null) {
				LookUpBoxText = textBoxEditor.EditValue;
			}
			if(Popup != null)
				Popup.SetDrawBar(valueFound, tableInfo.ValueIndex);
		}

		/// <summary>
		/// The text box is synced from the edit value only after a match, so unmatched typed text
		/// is kept.
		/// </summary>
		protected override void SyncronizeEditValueWithTextBox() {
			if(valueFound) base.SyncronizeEditValueWithTextBox();
		}

		protected override bool SwitchPopupActivityCore(bool mode) {
			bool rv = base.SwitchPopupActivityCore(mode);
			if(rv) {
				sreadOnly = Properties.ReadOnly;
				Properties.ReadOnly = true;
				return rv;
			}
			Properties.ReadOnly = this.sreadOnly;
			return rv;
		}

		protected override string GetSimpleDisplayText() {
			return GetDisplayText();
		}

		/// <summary>
		/// Scans rows in source order and takes the first match. With AutoComplete a prefix match
		/// is used: for rows "Berlin" and "Bern", the search "ber" picks Berlin, fills the text box
		/// with it and selects the completed tail (start 3, length 3). Without AutoComplete only an
		/// exact match counts, so "ber" finds nothing. When CaseSensitiveSearch is off, both sides
		/// are lowercased.
		/// </summary>
		protected virtual void DoIncrementalSearch(string searchFor) {
			valueFound = false;
			if (Properties.DataSource == null) return;
			if(searchFor == string.Empty) return;
			int count = Properties.DataSource.Count;
			if(!Properties.CaseSensitiveSearch) searchFor = searchFor.ToLower();
			for(int i = 0; i < count; i++) {
				object val = LookUpDataAdapter.GetValueByIndex(Properties, Properties.LookUpData.DisplayField, i);
				string displayValue = Properties.GetDisplayValueText(val);
				string str = Properties.CaseSensitiveSearch? displayValue : displayValue.ToLower();
				if(Properties.AutoComplete) {
					if(!str.StartsWith(searchFor)) continue;
					lockEmptyLookUpBoxText++;
					try {
						valueFound = true;
						tableInfo.ValueIndex = i;
						EditValueCore = LookUpDataAdapter.GetValueByIndex(Properties, Properties.LookUpData.KeyField, i);
						if(textBoxEditor != null) {
							textBoxEditor.EditValue = displayValue;
							SelectionStart = searchFor.Length;
							SelectionLength = Math.Max(0, displayValue.Length - searchFor.Length);
						}
					}
					finally { lockEmptyLookUpBoxText--;	}
					break;
				}
				else {
					if(!str.Equals(searchFor)) continue;
					valueFound = true;
					tableInfo.ValueIndex = i;
					lockEmptyLookUpBoxText++;
					try { EditValueCore = LookUpDataAdapter.GetValueByIndex(Properties, Properties.LookUpData.KeyField, i); }
					finally { lockEmptyLookUpBoxText--;	}
					break;
				}
			}
		}

		/// <summary>
		/// Several change names can be handled in one call, in this order, and the base runs last.
		/// A KeyValue change clears the search value, and also the typed text unless a search write
		/// is in progress.
		/// </summary>
		protected override void PropertiesChanged(object sender, PropertiesChangedEventArgs e) {
			if(e.IsExists("DataSource")) {
				OnDataSourceChanged();
				tableInfo.SearchInfo.Reset();
				viewInfo.EditValue = Properties.LookUpData.KeyValue;
			}
			if(e.IsExists("ListChanged")) OnListChanged();
			if(e.IsExists("DisplayField") || e.IsExists("KeyField") || e.IsExists("KeyValue")) {
				EditValueCore = Properties.LookUpData.KeyValue;
				viewInfo.EditValue = Properties.LookUpData.KeyValue;
				if(e.IsExists("KeyValue")) {
					tableInfo.SearchInfo.searchValue = string.Empty;
					if(lockEmptyLookUpBoxText == 0) lookUpBoxText = string.Empty;
				}
				SetValueIndex();
				if(Popup != null) {
					Popup.oldValueIndex = tableInfo.ValueIndex;
					Popup.SetDrawBar(valueFound, tableInfo.ValueIndex);
					Popup.Refresh();
				}
			}
			if(e.IsExists("AutoSearchColumnIndex")) {
				tableInfo.SearchInfo.columnIndex = Properties.AutoSearchColumnIndex;
				tableInfo.SearchInfo.searchValue = string.Empty;
			}
			if(e.IsExists("AutoComplete")) SelectionLength = 0;
			if(e.IsExists("PopupWidth")) InternalFillColumns(Properties.LookUpData.ListFields);
			// After refitting columns, the design surface is told that the component changed.
			if(e.IsExists("BestFit")) {
				InternalFillColumns(Properties.LookUpData.ListFields);
				FireChanged();
			}
			if(e.IsExists("NullString")) {
				if(EditValue == null || EditValue == DBNull.Value) viewInfo.EditValue = EditValue;
			}
			if(e.IsExists("PersistentLookUpEditAssign")) {
				OnDataSourceChanged();
			}
			base.PropertiesChanged(sender, e);
		}
		/// <summary>
		/// The refresh is bracketed by BeginUpdate and CancelUpdate on the ListFields message
		/// center, and the finally closes the update even if the refresh throws.
		/// </summary>
		private void ListFieldsChanged(object sender, PropertiesChangedEventArgs e) { 
			try {
				Properties.LookUpData.ListFields.MessageCenter.BeginUpdate();
				RefreshDataSourceInfo();
			}
			finally { Properties.LookUpData.ListFields.MessageCenter.CancelUpdate(); }
		}
		/// <summary>
		/// Outside design mode this does nothing.
		/// </summary>
		private void FireChanged() {
			if(!this.DesignMode) return;
			System.ComponentModel.Design.IComponentChangeService service = GetService(typeof(System.ComponentModel.Design.IComponentChangeService)) as System.ComponentModel.Design.IComponentChangeService;
			if (service != null) service.OnComponentChanged(this, null, null, null);
		}
	}
}
