// Stands in for the host framework's Siemens.Automation.UI.Dpi interface IGraphics: the drawing surface the
// PLC languages' controls draw their images on.
using System.Drawing;

namespace Siemens.Automation.UI.Dpi
{
    public interface IGraphics
    {
        void DrawImage(Image image, Point point);
    }
}
