// Stands in for the host framework's Siemens.Automation.Basics interface IGraphics: the drawing surface the
// PLC languages' controls draw their images on.
using System.Drawing;

namespace Siemens.Automation.Basics
{
    public interface IGraphics
    {
        void DrawImage(Image image, Point point);
    }
}
