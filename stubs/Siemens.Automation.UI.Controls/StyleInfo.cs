// Stands in for the host framework's Siemens.Automation.UI.Controls class StyleInfo: how a tree node of the framework's
// tree view is drawn (font, colours, and the image indices of a folder or an object node, enabled and disabled).
using System.Drawing;

namespace Siemens.Automation.UI.Controls
{
    public class StyleInfo : System.ICloneable
    {
        public Font Font { get; set; }
        public Color FontColor { get; set; }
        public Color BackColor { get; set; }
        public int FolderClosedIconIndex { get; set; }
        public int FolderOpenedIconIndex { get; set; }
        public int DisabledFolderClosedIconIndex { get; set; }
        public int DisabledFolderOpenedIconIndex { get; set; }
        public int ObjectIconIndex { get; set; }
        public int DisabledObjectIconIndex { get; set; }
        public int StatusIconIndex { get; set; } = -1;
        public bool ThreeState { get; set; }

        public object Clone()
        {
            return MemberwiseClone();
        }
    }
}
