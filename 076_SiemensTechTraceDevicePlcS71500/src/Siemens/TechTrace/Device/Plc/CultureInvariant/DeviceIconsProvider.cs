namespace Siemens.TechTrace.Device.Plc.CultureInvariant
{
    using System.Drawing;
    using Siemens.TechTrace.Editor.Common.CultureInvariant;

    /// <summary>
    /// The trace device's icons, read by name from its culture-invariant resources and scaled to the display's DPI
    /// as the editor's icon providers do; null where the resources hold no such icon.
    /// </summary>
    internal class DeviceIconsProvider : BaseIconProvider
    {
        internal static Icon EmptyIcon => GetIcon(nameof(EmptyIcon));
        internal static Icon ICO_Warning => GetIcon(nameof(ICO_Warning));
        internal static Icon ICO_PE_Goto => GetIcon(nameof(ICO_PE_Goto));

        private static Icon GetIcon(string name)
        {
            var icon = Resources.ResourceManager.GetObject(name) as Icon;
            return icon == null ? null : GetScaledIcon(icon);
        }
    }
}
