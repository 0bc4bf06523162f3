// Stands in for the host framework's Siemens.Automation.UI.Controls interface IImageItem: a list box item that
// shows an image.
using System.Drawing;

namespace Siemens.Automation.UI.Controls
{
    public interface IImageItem
    {
        Image Image { get; }
    }
}
