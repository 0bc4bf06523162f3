// Stand-in for the host framework: Siemens.Automation.CommonServices class BrowsableSelection, as the parts name it:
// a selected object as a command carries it (e.g. a node of a browser), which the command unwraps.
namespace Siemens.Automation.CommonServices
{
    public class BrowsableSelection
    {
        public BrowsableSelection(object selectedObject)
        {
            SelectedObject = selectedObject;
        }

        public object SelectedObject { get; }
    }
}
