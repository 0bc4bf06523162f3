// Stands in for the DevExpress control library (no registry serves it): the sizes of the Office 2000 look
// of the bars, which is flat and casts no shadows.
namespace DevExpress.XtraBars.ViewInfo
{
    public class BarOffice2000Constants : BarConstants
    {
        public override bool AllowLinkGlyphShadow { get { return false; } }

        public override bool AllowLinkShadows { get { return false; } }

        public override void Init()
        {
            base.Init();
            FloatingShadowSize = 0;
            BarControlFormHasShadow = false;
        }
    }
}
