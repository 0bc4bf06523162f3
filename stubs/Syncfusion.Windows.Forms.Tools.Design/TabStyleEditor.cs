// Stands in for the Syncfusion control library (no registry serves it): the designer's editor
// of TabControlAdv.TabStyle. It only runs in a designer.
using System.Drawing.Design;

namespace Syncfusion.Windows.Forms.Tools.Design
{
    public class TabStyleEditor : UITypeEditor
    {
    }
}
