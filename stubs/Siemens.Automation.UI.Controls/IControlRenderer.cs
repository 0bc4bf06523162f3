// Stands in for the host framework's Siemens.Automation.UI.Controls interface IControlRenderer: a control whose
// renderer paints it and needs the color of the surface it stands on.
using System.Drawing;

namespace Siemens.Automation.UI.Controls
{
    public interface IControlRenderer
    {
        Color ParentBackColor { get; }
    }
}
