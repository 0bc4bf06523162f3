// Stands in for the host framework's Siemens.Automation.CommonServices interface IIconService, as the PLC languages name it.
namespace Siemens.Automation.CommonServices
{
    public interface IIconService
    {
        /// <summary>The icon of the object as the navigator shows it.</summary>
        Siemens.Automation.Basics.ImageResource GetIcon(Siemens.Automation.Basics.Browsing.IBrowsable browsable);

        /// <summary>The icon of the object built of the parts named; the OK state overlay only where allowed.</summary>
        Siemens.Automation.Basics.ImageResource GetIcon(Siemens.Automation.Basics.Browsing.IBrowsable browsable, IconParts iconParts, bool isOKStateAllowed);

        /// <summary>The icon of the object's type, without the overlays of its state.</summary>
        Siemens.Automation.Basics.ImageResource GetBaseIcon(Siemens.Automation.Basics.Browsing.IBrowsable browsable);

        /// <summary>The first icon with the second drawn over it.</summary>
        Siemens.Automation.Basics.ImageResource Merge(Siemens.Automation.Basics.ImageResource baseIcon, Siemens.Automation.Basics.ImageResource overlayIcon);

        /// <summary>The icon in grey (as a disabled or read-only object shows it).</summary>
        Siemens.Automation.Basics.ImageResource GrayScale(Siemens.Automation.Basics.ImageResource icon);
    }
}
