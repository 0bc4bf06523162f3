// Stands in for the host framework's Siemens.Automation.UI.Controls interface IPaletteHeaderRendererInternal:
// a palette header that can ask to be drawn as selected without holding the focus.
namespace Siemens.Automation.UI.Controls
{
    public interface IPaletteHeaderRendererInternal : IPaletteHeaderRenderer
    {
        bool ShouldBeSelected { get; }
    }
}
