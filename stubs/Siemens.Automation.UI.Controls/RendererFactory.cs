// Stands in for the host framework's Siemens.Automation.UI.Controls class RendererFactory, as the PLC languages name it:
// the style the palettes and their headers are drawn in (it keeps the one set).
namespace Siemens.Automation.UI.Controls
{
    public static class RendererFactory
    {
        public static RendererStyles RendererStyle { get; set; } = RendererStyles.Default;
    }
}
