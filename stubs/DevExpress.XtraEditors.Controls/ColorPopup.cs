// Stands in for the DevExpress control library (no registry serves it): the colour swatches a colour
// editor drops down (the web colours); a click on one sets the editor's colour.
using System.Drawing;
using System.Windows.Forms;
using DevExpress.XtraEditors.Popup;
namespace DevExpress.XtraEditors.Controls
{
    public class ColorPopup : PopupBaseForm
    {
        private readonly FlowLayoutPanel swatches = new FlowLayoutPanel { Dock = DockStyle.Fill, AutoScroll = true };

        public ColorPopup(ColorEdit ownerEdit) : base(ownerEdit)
        {
            Controls.Add(swatches);
            ClientSize = new Size(200, 150);
            RefreshCustomColors();
        }

        // Builds the swatches again.
        public void RefreshCustomColors()
        {
            swatches.Controls.Clear();
            foreach (KnownColor known in System.Enum.GetValues(typeof(KnownColor)))
            {
                Color color = Color.FromKnownColor(known);
                if (color.IsSystemColor) continue;
                Panel swatch = new Panel { BackColor = color, Size = new Size(14, 14), Margin = new Padding(1) };
                swatch.Click += (sender, e) =>
                {
                    OwnerEdit.EditValue = color;
                    OwnerEdit.ClosePopup();
                };
                swatches.Controls.Add(swatch);
            }
        }
    }
}
