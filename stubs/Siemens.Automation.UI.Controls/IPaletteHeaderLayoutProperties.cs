// Stands in for the host framework's Siemens.Automation.UI.Controls interface IPaletteHeaderLayoutProperties:
// what a header layouter needs to know of the header it lays out.
using System.Drawing;

namespace Siemens.Automation.UI.Controls
{
    public interface IPaletteHeaderLayoutProperties
    {
        int HeaderHeight { get; }

        int HeaderWidth { get; }

        bool Collapsible { get; }

        Size IconSize { get; }

        Font CaptionFont { get; }

        string Caption { get; }

        float ScaleFactor { get; }

        Graphics CreateGraphics();
    }
}
