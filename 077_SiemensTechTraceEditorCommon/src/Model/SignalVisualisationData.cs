using System.Drawing;

namespace Siemens.TechTrace.Editor.Model
{
    /// <summary>
    /// How a stored signal is drawn.
    /// </summary>
    public class SignalVisualisationData
    {
        public Color DisplayColor { get; set; }
    }
}
