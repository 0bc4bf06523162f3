// Stands in for the host framework's Siemens.Automation.UI.Controls class PaletteRenderBase: the base of the
// renderers that paint a palette header, holding the header and the palette they paint for.
using System.Drawing;
using System.Windows.Forms;

namespace Siemens.Automation.UI.Controls
{
    public abstract class PaletteRenderBase
    {
        protected IPaletteHeaderRenderer BaseCtrl { get; set; }

        protected IPaletteRenderer BaseParent { get; set; }

        public abstract void OnPaintControl(PaintEventArgs e, Icon statusIcon, bool captionFrame);

        protected abstract void DrawFocusRect(Graphics graphics);
    }
}
