// Stands in for the host framework's Siemens.Automation.UI.Controls.WindowlessFramework.UIElementAccessibleObject.
namespace Siemens.Automation.UI.Controls.WindowlessFramework
{
    public class UIElementAccessibleObject : System.Windows.Forms.AccessibleObject
    {
    }
}
