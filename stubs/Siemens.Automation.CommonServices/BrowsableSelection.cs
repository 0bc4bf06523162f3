// Stand-in for the host framework: Siemens.Automation.CommonServices.BrowsableSelection, an object put in a selection as
// a browsable (e.g. a row of a browsable grid).
namespace Siemens.Automation.CommonServices
{
    public class BrowsableSelection
    {
        public BrowsableSelection(object selectedObject)
        {
            SelectedObject = selectedObject;
        }

        /// <summary>The object selected.</summary>
        public object SelectedObject { get; }

        /// <summary>The object selected, shown within the context object (e.g. its parent).</summary>
        public BrowsableSelection(object selectedObject, object context)
            : this(selectedObject)
        {
            Context = context;
        }

        /// <summary>The object the selected one is shown within; null for none.</summary>
        public object Context { get; }
    }
}
