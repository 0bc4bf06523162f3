// Stands in for the Syncfusion control library (no registry serves it): where a control shows its
// context menu when the keyboard asks for it.
using System.Drawing;

namespace Syncfusion.Windows.Forms
{
    public interface IProvideCustomContextMenuPositionalInformation
    {
        Point GetMenuPositionForKeyboardInvoke();
    }
}
