// Stands in for the DevExpress control library (no registry serves it): the borderless form a drop-down
// editor shows under itself; Escape closes it without taking its value, Enter with it.
using System.Drawing;
using System.Windows.Forms;
namespace DevExpress.XtraEditors.Popup
{
    public class PopupBaseForm : Form
    {
        public PopupBaseForm(PopupBase ownerEdit)
        {
            OwnerEdit = ownerEdit;
            FormBorderStyle = FormBorderStyle.FixedSingle;
            ControlBox = false;
            Text = "";
            ShowInTaskbar = false;
            StartPosition = FormStartPosition.Manual;
            KeyPreview = true;
        }

        public PopupBase OwnerEdit { get; }

        public bool IsVisible
        {
            get { return Visible; }
        }

        // Whether the user is sizing the popup by its frame.
        public bool IsClientSizing { get; protected set; }

        public virtual void ShowPopup()
        {
            UpdateView();
            Point location = OwnerEdit.Parent == null ? OwnerEdit.Location : OwnerEdit.Parent.PointToScreen(new Point(OwnerEdit.Left, OwnerEdit.Bottom));
            Location = location;
            if (Width < OwnerEdit.Width) Width = OwnerEdit.Width;
            Show(OwnerEdit.FindForm());
        }

        // Hides the popup; when accepted, its value goes to the editor.
        public virtual void ClosePopup(bool accept)
        {
            if (accept) AcceptValue();
            Hide();
            OwnerEdit.RaisePopupCloseUp(new DevExpress.XtraEditors.Controls.CloseUpEventArgs(OwnerEdit.EditValue, accept));
        }

        // Shows the editor's current value.
        public virtual void UpdateView()
        {
        }

        protected virtual void AcceptValue()
        {
        }

        protected override void OnKeyDown(KeyEventArgs e)
        {
            base.OnKeyDown(e);
            if (e.KeyCode == Keys.Escape) ClosePopup(false);
            else if (e.KeyCode == Keys.Enter) ClosePopup(true);
        }

        protected override void OnDeactivate(System.EventArgs e)
        {
            base.OnDeactivate(e);
            if (Visible) ClosePopup(false);
        }
    }
}
