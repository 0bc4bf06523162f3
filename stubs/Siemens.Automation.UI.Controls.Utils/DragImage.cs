// Stands in for the host framework's Siemens.Automation.UI.Controls.Utils class DragImage, as the PLC languages name it:
// the image shown under the mouse while something is dragged; here it keeps the dragged data, the image and the last
// position of the drag (the shell's drag image helper is not here).
using System.Drawing;
using System.Windows.Forms;

namespace Siemens.Automation.UI.Controls.Utils
{
    public class DragImage
    {
        public IDataObject Data { get; private set; }

        public Image Image { get; private set; }

        public Point Position { get; private set; }

        public bool IsDragging { get; private set; }

        /// <summary>
        /// A drag with the given image starts at the source.
        /// </summary>
        public void BeginDrag(IDataObject data, Image image)
        {
            Data = data;
            Image = image;
            IsDragging = true;
        }

        public void FinishDrag()
        {
            IsDragging = false;
            Data = null;
        }

        /// <summary>
        /// The drag enters a target at the given screen position.
        /// </summary>
        public void DragEnter(IDataObject data, int x, int y)
        {
            Data = data;
            Position = new Point(x, y);
            IsDragging = true;
        }

        public void DragOver(int x, int y)
        {
            Position = new Point(x, y);
        }

        public void DragLeave()
        {
            IsDragging = false;
        }
    }
}
