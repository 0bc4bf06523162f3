// Stands in for the host framework's Siemens.Automation.UI.Controls enum RendererStyles, as the PLC languages name it: how palettes and their headers are drawn.
namespace Siemens.Automation.UI.Controls
{
    public enum RendererStyles
    {
        Default,
        Classic,
        ClassicStyle,
        EnabledStyle,
        NXCollapseButtonStyle,
        Office2007,
        Style2007
    }
}
