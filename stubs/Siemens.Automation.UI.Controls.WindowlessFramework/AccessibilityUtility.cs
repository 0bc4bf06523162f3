// Stands in for the host framework's Siemens.Automation.UI.Controls.WindowlessFramework class AccessibilityUtility, as
// the PLC languages name it: whether an element's accessible object lies off the screen.
using System.Drawing;

namespace Siemens.Automation.UI.Controls.WindowlessFramework
{
    public static class AccessibilityUtility
    {
        /// <summary>Off the screen: the element is hidden, has no host control, or its bounds (in screen coordinates)
        /// lie outside the host control's.</summary>
        public static bool GetOffScreenStateForUIElement(UIElement element, Rectangle bounds)
        {
            var control = element?.FindHostElement()?.Control;
            if (element == null || !element.Visible || control == null || !control.IsHandleCreated)
            {
                return true;
            }
            return !control.RectangleToScreen(control.ClientRectangle).IntersectsWith(bounds);
        }
    }
}
