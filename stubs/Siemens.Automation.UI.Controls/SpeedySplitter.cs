// Stand-in for the host framework: Siemens.Automation.UI.Controls class SpeedySplitter, the splitter between an editor's
// areas that jumps between its positions: fully to one side (minimum, maximum) and back to its normal position.
namespace Siemens.Automation.UI.Controls
{
    public class SpeedySplitter : SplitterBase
    {
        /// <summary>Asks the owner for the label shown when the splitter stands at a side.</summary>
        public event System.EventHandler<SpeedySplitterLabelNameEventArgs> SplitterLabelWindowName;
    }
}
