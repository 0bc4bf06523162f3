// Stands in for the Syncfusion control library (no registry serves it): what a TreeViewAdv tells
// accessibility tools: an outline.
using System.Windows.Forms;

namespace Syncfusion.Windows.Forms.Tools
{
    public class TreeViewAdvAcessibleObject : Control.ControlAccessibleObject
    {
        public TreeViewAdvAcessibleObject(TreeViewAdv owner)
            : base(owner)
        {
        }

        public override AccessibleRole Role => AccessibleRole.Outline;
    }
}
