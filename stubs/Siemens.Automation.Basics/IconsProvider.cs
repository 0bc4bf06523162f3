// Stands in for the host framework's Siemens.Automation.Basics.IconsProvider.
namespace Siemens.Automation.Basics
{
    public static class IconsProvider
    {
        /// <summary>The icon scaled to the screen's resolution (96 dpi: as it is).</summary>
        public static System.Drawing.Icon GetScaledIconForHDPI(System.Drawing.Icon icon) => icon;
    }
}
