// Stands in for the DevExpress control library (no registry serves it): a view style whose background is a
// gradient from its back colour to a second one. Builds in the HMI group with ViewStyle (see Stubs.csproj).
using System.Drawing;
using System.Drawing.Drawing2D;
namespace DevExpress.Utils
{
    public class ViewStyleEx : ViewStyle
    {
        public ViewStyleEx(string styleName, string parentStyleName) : base(styleName, parentStyleName)
        {
            BackColor2 = Color.Empty;
            GradientMode = LinearGradientMode.Horizontal;
        }

        public Color BackColor2 { get; set; }

        public LinearGradientMode GradientMode { get; set; }

        public override void AssignTo(ViewStyle style)
        {
            base.AssignTo(style);
            ViewStyleEx styleEx = style as ViewStyleEx;
            if (styleEx == null) return;
            styleEx.BackColor2 = BackColor2;
            styleEx.GradientMode = GradientMode;
        }
    }
}
