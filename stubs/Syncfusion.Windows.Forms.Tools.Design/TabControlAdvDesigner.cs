// Stands in for the Syncfusion control library (no registry serves it): the designer of
// TabControlAdv. It only runs in a designer.
using System.Windows.Forms.Design;

namespace Syncfusion.Windows.Forms.Tools.Design
{
    public class TabControlAdvDesigner : ParentControlDesigner
    {
    }
}
