// Stands in for the DevExpress control library (no registry serves it): the multi-line text box a memo
// editor drops down; its text becomes the editor's value when the popup is accepted.
using System.Windows.Forms;
using DevExpress.XtraEditors.Popup;
namespace DevExpress.XtraEditors.Controls
{
    public class MemoExPopup : PopupBaseForm
    {
        private readonly TextBox memo = new TextBox { Dock = DockStyle.Fill, Multiline = true, AcceptsReturn = true, ScrollBars = ScrollBars.Both };

        public MemoExPopup(MemoExEdit ownerEdit) : base(ownerEdit)
        {
            Controls.Add(memo);
            ClientSize = new System.Drawing.Size(250, 120);
        }

        public override void UpdateView()
        {
            memo.Text = OwnerEdit.EditValue == null ? "" : OwnerEdit.EditValue.ToString();
        }

        protected override void AcceptValue()
        {
            OwnerEdit.EditValue = memo.Text;
        }

        // Enter starts a new line in the memo; Ctrl+Enter accepts.
        protected override void OnKeyDown(KeyEventArgs e)
        {
            if (e.KeyCode == Keys.Enter && !e.Control) return;
            base.OnKeyDown(e);
        }
    }
}
