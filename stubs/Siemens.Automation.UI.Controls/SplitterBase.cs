// Stands in for the host framework's Siemens.Automation.UI.Controls class SplitterBase, as the PLC languages name it.
namespace Siemens.Automation.UI.Controls
{
    public class SplitterBase
    {
        /// <summary>Where the splitter stands, and the least, usual and greatest place it may stand.</summary>
        public int SplitPosition { get; set; }

        public int MinimumPosition { get; set; }

        public int NormalPosition { get; set; }

        public int MaximumPosition { get; set; }
    }
}
