// Stands in for the DevExpress control library (no registry serves it): the sizes of the Windows XP look of
// the bars and its set of MDI button glyphs (minimize, restore, close), one image per link state.
using System.Collections.Generic;
using System.Drawing;
namespace DevExpress.XtraBars.ViewInfo
{
    public class BarWindowsXPConstants : BarConstants
    {
        // The glyphs by button name; null while the look has no glyph set of its own.
        public Dictionary<string, Dictionary<BarLinkState, Bitmap>> MdiGlyphs { get; set; }

        // The glyph of the named button in the state, or null when the set has none.
        public Bitmap GetBitmap(string name, BarLinkState state)
        {
            Dictionary<BarLinkState, Bitmap> states;
            Bitmap image;
            if (MdiGlyphs == null || !MdiGlyphs.TryGetValue(name, out states)) return null;
            return states.TryGetValue(state, out image) ? image : null;
        }

        public override void Dispose()
        {
            if (MdiGlyphs != null)
            {
                foreach (Dictionary<BarLinkState, Bitmap> states in MdiGlyphs.Values)
                    foreach (Bitmap image in states.Values) image.Dispose();
                MdiGlyphs = null;
            }
            base.Dispose();
        }
    }
}
