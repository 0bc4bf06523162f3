// Stands in for the DevExpress control library (no registry serves it): a label shown as a link, with its
// own appearance.
using System;
using System.Windows.Forms;
using DevExpress.Utils;
namespace DevExpress.XtraEditors
{
    public class HyperlinkLabelControl : LinkLabel
    {
        public AppearanceObject Appearance { get; } = new AppearanceObject();

        public bool ShowToolTips { get; set; } = true;

        // The appearance's font and colour take effect when their use is set.
        protected override void OnPaint(PaintEventArgs e)
        {
            if (Appearance.Options.UseFont && Appearance.Font != null && !Appearance.Font.Equals(Font))
            {
                Font = Appearance.Font;
            }
            if (Appearance.Options.UseForeColor)
            {
                LinkColor = Appearance.ForeColor;
            }
            base.OnPaint(e);
        }

        protected override void OnCreateControl()
        {
            base.OnCreateControl();
            if (Appearance.Options.UseFont && Appearance.Font != null)
            {
                Font = Appearance.Font;
            }
        }
    }
}
