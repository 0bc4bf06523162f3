// Stands in for the host framework's Siemens.Automation.UI.Controls.WindowlessFramework.UIElementAccessibleObject:
// the accessible object of a windowless element.
namespace Siemens.Automation.UI.Controls.WindowlessFramework
{
    public class UIElementAccessibleObject : System.Windows.Forms.AccessibleObject
    {
        public UIElementAccessibleObject(UIElement owner)
        {
            OwnerUiElement = owner;
        }

        public UIElement OwnerUiElement { get; }
    }
}
