// Stands in for the host framework's Siemens.Automation.UI.Controls interface IPaletteRenderer: the palette
// as its header renderers see it (theme, collapse state, which colors and fonts follow the theme).
using System.ComponentModel;
using Siemens.Automation.UI.Theming;

namespace Siemens.Automation.UI.Controls
{
    public interface IPaletteRenderer
    {
        Theme Theme { get; }

        bool Collapsible { get; }

        bool Collapsed { get; }

        bool IsDesignMode { get; }

        ISite Site { get; }

        PalettePropertyHint PropertyHint { get; }
    }
}
