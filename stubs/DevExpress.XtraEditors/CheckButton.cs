// Stands in for the DevExpress control library (no registry serves it): a button that stays pressed;
// buttons of one group index act as radio buttons.
using System;
namespace DevExpress.XtraEditors
{
    public class CheckButton : SimpleButton
    {
        private bool isChecked;

        public event EventHandler CheckedChanged;

        public int GroupIndex { get; set; } = -1;

        public bool Checked
        {
            get { return isChecked; }
            set
            {
                if (isChecked == value)
                {
                    return;
                }
                isChecked = value;
                if (isChecked && GroupIndex >= 0 && Parent != null)
                {
                    foreach (System.Windows.Forms.Control sibling in Parent.Controls)
                    {
                        CheckButton other = sibling as CheckButton;
                        if (other != null && other != this && other.GroupIndex == GroupIndex)
                        {
                            other.Checked = false;
                        }
                    }
                }
                Invalidate();
                CheckedChanged?.Invoke(this, EventArgs.Empty);
            }
        }

        // A button of a group stays checked when clicked again; one without a group toggles.
        protected override void OnClick(EventArgs e)
        {
            Checked = GroupIndex >= 0 || !Checked;
            base.OnClick(e);
        }
    }
}
