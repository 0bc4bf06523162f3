// Stands in for the host framework's Siemens.Automation.FrameApplication.Toolbar interface ICustomControlProvider: a
// provider of a custom control for a toolbar, and of the controllers of the items it adds.
using Siemens.Automation.UI.Controls;

namespace Siemens.Automation.FrameApplication.Toolbar
{
    public interface ICustomControlProvider
    {
        UserControl CreateControl();

        IObjectController CreateObjectController(IRenderableObject renderableObject);
    }
}
