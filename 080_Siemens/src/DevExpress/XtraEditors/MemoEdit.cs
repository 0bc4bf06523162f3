/*
 * Turns the text editor into a multi-line editor. The inner text box is made multiline with word
 * wrap and vertical scroll bars, then kept in step with the Properties settings on each update,
 * and Return inserts a line break directly.
 */
using System.Drawing;
using System.Windows.Forms;
using System.ComponentModel;
using DevExpress.XtraEditors.Persistent;

namespace DevExpress.XtraEditors {
	[ToolboxItem(true)]
	public class MemoEdit : TextEdit {

		public MemoEdit() : this(null) {}
		public MemoEdit(PersistentMemoEdit p) : base(p) {}
		
		protected override void InitializeComponent() {
			base.InitializeComponent();
			textBoxEditor.Multiline = true;
			textBoxEditor.WordWrap = true;
			textBoxEditor.AcceptsTab = false;
			textBoxEditor.AcceptsReturn = true;
			textBoxEditor.ScrollBars = ScrollBars.Vertical;
		}

		/// <summary>
		/// A resize is also required whenever a line count is set.
		/// </summary>
		protected override bool CheckResize() {
			return base.CheckResize() || Properties.LinesCount > 0;
		}

		public override bool IsNeededKey(KeyEventArgs e) {
			bool rv =  base.IsNeededKey(e);
			// Up, Down and Return are claimed when pressed without Ctrl.
			if(!rv && !e.Control) {
				if(e.KeyCode == Keys.Up || 
				e.KeyCode == Keys.Down || 
				e.KeyCode == Keys.Return || 
				e.KeyCode == Keys.Return) return true;
			}
			return rv;
		}

		protected override void CreateProperties() {
			PropertiesCore = new PersistentMemoEdit();
		}
		[ TypeConverter( typeof( ExpandableObjectConverter ) ), Browsable( true ), 
		DesignerSerializationVisibility( DesignerSerializationVisibility.Content ), Category( "Appearance" )]
		public PersistentMemoEdit Properties { 
			get { return base.Properties as PersistentMemoEdit; }
			set { base.Properties = value; }
		}

		/// <summary>
		/// The text box fills the edit rectangle; its bounds are assigned only when they differ.
		/// </summary>
		protected override void CalcTextboxSize() {
			Rectangle r = (viewInfo as global::DevExpress.XtraEditors.ViewInfo.TextEditViewInfo).EditRect;
			if(r != textBoxEditor.Bounds) textBoxEditor.Bounds = r;
		}

		/// <summary>
		/// When always is true every setting is reapplied; Multiline is forced on whatever the
		/// settings say.
		/// </summary>
		protected override void UpdateTextBoxProperties(bool always) {
			base.UpdateTextBoxProperties(always);
			if(textBoxEditor.WordWrap != Properties.WordWrap || always) textBoxEditor.WordWrap = Properties.WordWrap;
			if(textBoxEditor.ScrollBars != Properties.ScrollBars || always) textBoxEditor.ScrollBars = Properties.ScrollBars;
			if(textBoxEditor.AcceptsTab != Properties.AcceptsTab || always) textBoxEditor.AcceptsTab = Properties.AcceptsTab;
			if(textBoxEditor.AcceptsReturn != Properties.AcceptsReturn || always) textBoxEditor.AcceptsReturn = Properties.AcceptsReturn;
			if(!textBoxEditor.Multiline || always) textBoxEditor.Multiline = true;
		}

		protected override void OnKeyDown(KeyEventArgs e) {
			// With AcceptsReturn, the selection is replaced by CRLF and the caret placed after it.
			// For "abcd" with selection start 2, length 1, the result is "ab\r\nd" with the caret
			// at 4.
			if(e.KeyCode == Keys.Return && Properties.AcceptsReturn) {					
				int start = SelectionStart;
				Text = Text.Substring(0, start) + "\r\n" + Text.Substring(start + SelectionLength);
				SelectionStart = start + 2;
				SelectionLength = 0;
				ScrollToCaret();
				e.Handled = true;
			}
			base.OnKeyDown (e);
		}
	}
}
