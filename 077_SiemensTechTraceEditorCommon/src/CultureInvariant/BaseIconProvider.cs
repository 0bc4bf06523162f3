namespace Siemens.TechTrace.Editor.Common.CultureInvariant
{
    using Siemens.Automation.Basics;

    /// <summary>
    ///   Base Icon provider for all other Icon Providers.
    /// </summary>
    internal class BaseIconProvider
    {
        /// <summary>
        /// Scales the icon to the display's DPI through the shared icon provider.
        /// </summary>
        protected static System.Drawing.Icon GetScaledIcon(System.Drawing.Icon icon)
        {
            return IconsProvider.GetScaledIconForHDPI(icon);
        }
    } // end BaseIconProvider
} // end namespace
