// Stands in for the host framework's Siemens.Automation.UI.Controls.WindowlessFramework.UIElement.
namespace Siemens.Automation.UI.Controls.WindowlessFramework
{
    public class UIElement
    {
        public System.Collections.Generic.List<UIElement> ChildUIElements { get; } = new System.Collections.Generic.List<UIElement>();
    }
}
