// Stands in for the Syncfusion control library (no registry serves it): the designer's editor
// of TreeViewAdv.BaseStyles. It only runs in a designer.
using System.Drawing.Design;

namespace Syncfusion.Windows.Forms.Tools
{
    public class TreeNodeAdvBaseStylesEditor : UITypeEditor
    {
    }
}
