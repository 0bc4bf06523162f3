// Stand-in for the host framework: the empty row support of a browsable grid whose empty rows react to clicks as the
// click action factory says.
namespace Siemens.Automation.FrameApplication.BrowsableGridSupport.EmptyRow
{
    public class StandardEmptyRowSupport : IEmptyRowSupport
    {
        public StandardEmptyRowSupport(EditingClickActionFactory clickActionFactory)
        {
            ClickActionFactory = clickActionFactory;
        }

        public EditingClickActionFactory ClickActionFactory { get; }
    }
}
