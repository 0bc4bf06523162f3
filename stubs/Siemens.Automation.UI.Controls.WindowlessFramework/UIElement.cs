// Stands in for the host framework's Siemens.Automation.UI.Controls.WindowlessFramework.UIElement.
namespace Siemens.Automation.UI.Controls.WindowlessFramework
{
    public class UIElement
    {
        public UIElementCollection ChildUIElements { get; } = new UIElementCollection();
    }
}
