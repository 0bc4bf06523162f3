// Stands in for the host framework's Siemens.Automation.UI.Controls enum GraphicsContainerResizeModes, as the PLC
// languages name it: whether an image control keeps its size or takes the size of its image.
namespace Siemens.Automation.UI.Controls
{
    public enum GraphicsContainerResizeModes
    {
        NoResize,
        ResizeControltoBitmap,
        // Members the S7-1500 trace (076) names (values after the highest, or aliases):
        ResizeModeFitImageHeightConstWidth,
        // Members the safety parts name that this copy lacked (values follow the last one; a spelling of a member it has names that member).
        Fixed = 3,
        None = 4,
        Scaled = 5,
        StretchImage = 6,
    }
}
