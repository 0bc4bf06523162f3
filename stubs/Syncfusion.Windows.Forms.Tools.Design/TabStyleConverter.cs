// Stands in for the Syncfusion control library (no registry serves it): the designer's converter
// of TabControlAdv.TabStyle. It only runs in a designer.
using System.ComponentModel;

namespace Syncfusion.Windows.Forms.Tools.Design
{
    public class TabStyleConverter : TypeConverter
    {
    }
}
