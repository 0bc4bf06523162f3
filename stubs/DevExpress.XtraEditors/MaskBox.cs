// Stands in for the DevExpress control library (no registry serves it): the text box inside a text editor:
// its value, and the events the editor passes on.
using System;
using System.ComponentModel;
using System.Windows.Forms;
namespace DevExpress.XtraEditors
{
    public class MaskBox : TextBox
    {
        public event EventHandler EditValueChanged;

        public bool ShowValidatingForm { get; set; }

        // The mask the box keeps its text to.
        public DevExpress.XtraEditors.Mask.MaskData MaskData { get; } = new DevExpress.XtraEditors.Mask.MaskData();

        // Whether the last key began an IME composition; the editor then does not see the key.
        public bool IsIMECharActive { get; private set; }

        // Raised before a value is set: a handler can refuse it (Cancel) or replace it (NewValue).
        public event DevExpress.XtraEditors.Controls.ChangingEventHandler EditValueChanging;

        public string EditValue
        {
            get { return Text; }
            set
            {
                DevExpress.XtraEditors.Controls.ChangingEventArgs e = new DevExpress.XtraEditors.Controls.ChangingEventArgs(value);
                EditValueChanging?.Invoke(this, e);
                if (e.Cancel) return;
                Text = e.NewValue == null ? "" : e.NewValue.ToString();
            }
        }

        protected override void OnTextChanged(EventArgs e)
        {
            base.OnTextChanged(e);
            EditValueChanged?.Invoke(this, EventArgs.Empty);
        }

        public void Reset()
        {
            Text = "";
            SelectionStart = 0;
            SelectionLength = 0;
        }

        public void RaiseValidating(CancelEventArgs e)
        {
            OnValidating(e);
        }

        public void RaiseValidated(EventArgs e)
        {
            OnValidated(e);
        }

        public void RaiseMouseDown(MouseEventArgs e)
        {
            OnMouseDown(e);
        }

        // Types the character at the caret, as a key press would.
        public void RaiseInputChar(char ch)
        {
            if (ReadOnly || char.IsControl(ch))
            {
                return;
            }
            SelectedText = ch.ToString();
        }

        protected override void OnKeyPress(KeyPressEventArgs e)
        {
            IsIMECharActive = ImeMode != ImeMode.Disable && ImeMode != ImeMode.NoControl && e.KeyChar > 0x7f;
            base.OnKeyPress(e);
        }
    }
}
