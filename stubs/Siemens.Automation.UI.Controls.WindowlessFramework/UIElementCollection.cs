// Stands in for the host framework's Siemens.Automation.UI.Controls.WindowlessFramework class UIElementCollection:
// the child elements of a windowless element, in their order.
using System.Collections.Generic;

namespace Siemens.Automation.UI.Controls.WindowlessFramework
{
    public class UIElementCollection : List<UIElement>
    {
    }
}
