// Stands in for the host framework's Siemens.Automation.UI.Controls interface IPaletteHeaderRenderer: the
// header of a palette as its renderers see it (bounds, caption, part rectangles, hover and focus state);
// it is a control its renderer paints.
using System.Drawing;

namespace Siemens.Automation.UI.Controls
{
    public interface IPaletteHeaderRenderer : IControlRenderer
    {
        Rectangle Bounds { get; }

        Rectangle ClientRectangle { get; }

        int Height { get; }

        Font Font { get; }

        Color BackColor { get; }

        Color HoverColor { get; }

        string Caption { get; }

        bool CaptionFrame { get; }

        bool ShowEllipsis { get; }

        Icon StatusIcon { get; }

        bool Selected { get; }

        bool ContainsFocus { get; }

        bool HeaderHotSpot { get; }

        bool MouseInArrow { get; }

        /// <summary>The rectangles of the header's parts, indexed by part.</summary>
        Rectangle[] ItemRectangle { get; }

        bool IsTextEclipsed();
    }
}
