// Stand-in for the host framework: Siemens.Automation.UI.Controls class CompositeBarItemController, the controller of
// bar items that hold a control (e.g. a search box in a tool bar): it passes the keys pressed in the control on to the
// item; a derived controller decides what a key does.
using System.Windows.Forms;

namespace Siemens.Automation.UI.Controls
{
    public class CompositeBarItemController : IObjectController
    {
        /// <summary>Called when a key goes down in the control of the bar item.</summary>
        public void KeyDownOnControl(IBarItem barItem, Control control, KeyEventArgs keyEvent)
        {
            OnKeyDownOnControl(barItem, control, keyEvent);
        }

        protected virtual void OnKeyDownOnControl(IBarItem barItem, Control control, KeyEventArgs keyEvent)
        {
        }
    }
}
