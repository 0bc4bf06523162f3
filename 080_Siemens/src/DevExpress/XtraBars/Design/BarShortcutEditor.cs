/*
 * Supplies a property-grid drop-down for choosing a shortcut value. EditValue hosts a borderless
 * list form in the editor service's drop-down and reads the form's EditValue back once the
 * drop-down closes. If that result is a string rather than a key, it opens the separate shortcut
 * editor instead, seeded with the original value. The form fills its list from the shortcut type
 * converter's key list and mirrors the list selection into EditValue. A click or Enter closes the
 * drop-down with the current selection, and Escape first restores the original value.
 */
namespace DevExpress.XtraBars.Design {
	using System;
	using Microsoft.Win32;
	using System.ComponentModel;
	using System.ComponentModel.Design;
	using System.Drawing.Design;
	using System.Windows.Forms;
	using System.Windows.Forms.Design;
	using System.Drawing;
	using DevExpress.XtraBars.Editors;
	
	using DevExpress.Utils;
	using DevExpress.Data;
	
	#region BarShortcutEditor
	public class BarShortcutEditor : UITypeEditor {
		public override object EditValue(System.ComponentModel.ITypeDescriptorContext context, System.IServiceProvider provider, object value) {
			// Without an instance, a provider or an editor service there is nowhere to show the
			// drop-down, so the value comes back unchanged.
			if(context == null || context.Instance == null || provider == null)
				return value;
			IWindowsFormsEditorService edSvc = provider.GetService(
				typeof(IWindowsFormsEditorService)) as IWindowsFormsEditorService;
			if(edSvc == null)
				return value;
			// The incoming value is kept because value is overwritten by the form's result before
			// the shortcut editor may need the original.
			object oldVal = value;
			BarShortcutEditorForm form = new BarShortcutEditorForm(this, edSvc, value);
			// The call returns only after the drop-down has been closed, so form.EditValue then
			// holds the final choice.
			edSvc.DropDownControl(form);
			value = form.EditValue;
			// A string entry in the list stands for "open the full editor"; the original value is
			// passed as a BarShortcut, or as null if it is not one.
			if(value is string) {
				value = ShortcutEditor.ShowShortcutEditor(edSvc, oldVal as BarShortcut);
			}
			form.Dispose();
			return value;
		}
		public override UITypeEditorEditStyle GetEditStyle(System.ComponentModel.ITypeDescriptorContext context) {
			// The drop-down style is offered only when there is an instance to edit; otherwise the
			// base style is used.
			if(context != null && context.Instance != null)
				return UITypeEditorEditStyle.DropDown;
			return base.GetEditStyle (context);
		}
	}
	#endregion
	public class BarShortcutEditorForm : Form {
		BarShortcutEditor editor;
		ListBox listBox;
		object editValue;
		object originalValue;
		IWindowsFormsEditorService edSvc;
		public BarShortcutEditorForm(BarShortcutEditor editor, IWindowsFormsEditorService edSvc, object editValue) {
			this.editValue = originalValue = editValue;
			this.editor = editor;
			this.StartPosition = FormStartPosition.WindowsDefaultBounds;
			this.edSvc = edSvc;
			this.AutoScaleMode = AutoScaleMode.None;
			this.MaximizeBox = false;
			this.MinimizeBox = false;
			this.FormBorderStyle = FormBorderStyle.None;
			// A non-top-level form can be hosted as a child control inside the editor service's
			// drop-down.
			this.TopLevel = false;
			this.ShowInTaskbar = false;
			this.TopMost = true;
			listBox = new ListBox();
			listBox.BorderStyle = BorderStyle.None;
			listBox.Dock = DockStyle.Fill;
			foreach(object key in DevExpress.XtraBars.TypeConverters.BarShortcutTypeConverter.KeysList) {
				listBox.Items.Add(key);
			}
			if(listBox.Items.Contains(this.EditValue)) {
				listBox.SelectedItem = this.EditValue;
			}
			else {
				// When the current value is not in the list, the second item is selected.
				listBox.SelectedIndex = 1;	
			}
			// The handlers are attached after the preselection, so selecting index 1 for an
			// unknown value leaves EditValue at the original value.
			listBox.SelectedValueChanged += new EventHandler(OnSelectedValueChanged);
			listBox.Click += new EventHandler(OnClick);
			this.Controls.Add(listBox);
			listBox.CreateControl();	
			// The height allows for at most ten rows, for example 25 keys at a 13-pixel item
			// height give 10 × 13 = 130.
			this.Size = new Size(0, listBox.ItemHeight * Math.Min(listBox.Items.Count, 10));
		}
		protected virtual void OnClick(object sender, EventArgs e) {
			edSvc.CloseDropDown();
		}
		protected virtual void OnSelectedValueChanged(object sender, EventArgs e) {
			this.EditValue = listBox.SelectedItem;
		}
		public BarShortcutEditor Editor { get { return editor; }}
		protected override bool ProcessDialogKey(Keys keyData) {
			if(keyData == Keys.Return) {
				edSvc.CloseDropDown();
				return true;
			}
			if(keyData == Keys.Escape) {
				// Escape discards whatever the selection changes wrote into editValue.
				editValue = originalValue;
				edSvc.CloseDropDown();
				return true;
			}
			return base.ProcessDialogKey (keyData);
		}
		public object EditValue { 
			get { 
				return editValue; 
			}
			set {
				if(editValue == value) return;
				editValue = value;
			}
		}
	}
}
