// Stand-in for the host framework: Siemens.Automation.UI.Controls.Utils class SessionInfo, the stored
// size of a window or of one named column (an auto-completion window keeps one for itself and one per column).
namespace Siemens.Automation.UI.Controls.Utils
{
    public class SessionInfo
    {
        public SessionInfo()
        {
        }

        public SessionInfo(string name, int width, int height)
        {
            Name = name;
            Width = width;
            Height = height;
        }

        public string Name { get; set; }

        public int Width { get; set; }

        public int Height { get; set; }
    }
}
