// Stands in for the host framework's Siemens.Automation.CommonServices.TextEditor class PLIDrawSettings, as the PLC languages name it:
// the colours a text view draws with; an editor's settings override them.
using System.Drawing;

namespace Siemens.Automation.CommonServices.TextEditor
{
    public class PLIDrawSettings
    {
        /// <summary>The background of the details overlay.</summary>
        public virtual Color DetailsOverlayBackColor => SystemColors.Info;

        /// <summary>The background of the details overlay's indicator area.</summary>
        public virtual Color DetailsOverlayIndicatorBackColor => SystemColors.Control;

        /// <summary>The view's background and the font its text is drawn in (family name, size in points).</summary>
        public virtual Color BackColor { get; set; } = SystemColors.Window;

        public virtual string FontFamily { get; set; } = SystemFonts.DefaultFont.FontFamily.Name;

        public virtual float FontSize { get; set; } = SystemFonts.DefaultFont.Size;
    }
}
