// Stand-in for the host framework: makes the action a click on a grid's empty row runs: the clicked cell is edited.
namespace Siemens.Automation.FrameApplication.BrowsableGridSupport.EmptyRow
{
    public class EditingClickActionFactory
    {
    }
}
