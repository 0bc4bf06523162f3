using System;
using Siemens.Welrator.HwConfiguration.Basics.Basics;

namespace Siemens.Welrator.HwConfiguration.XddBusinessLogic.FrontPanelDisplay
{
    /// <summary>
    /// The preview of the user-defined logo of the front panel display.
    /// </summary>
    internal class LogoPreviewLayout : Siemens.Automation.UI.Controls.GroupBox
    {
        /// <summary>The display module whose logo the preview shows; the page sets it once.</summary>
        internal IConfigBase ConfigObject { get; set; }

        /// <summary>Raised when the preview needs the logo drawn again from the page's image cache.</summary>
        internal event Action OnReloadPreviewLogo;

        /// <summary>
        /// The display type of the module (its "DisplayType" attribute): 0 for the display of 240 x 260 pixels, other
        /// values for 128 x 120, as <see cref="FrontPanelHelper.GetDisplayResolutionType"/> reads it.
        /// </summary>
        internal uint GetDisplayImageResolutionType()
        {
            var ac = new AttributeAccessCode();
            return ConfigObject.AttributeAccess.GetAnyAttribute("DisplayType", ac, (uint)0);
        }
    }
}
