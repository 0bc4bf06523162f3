// Stands in for the host framework's Siemens.Automation.CommonServices class CoreObjectSelection: an object put in a
// selection together with the object it is selected in (its context).
using Siemens.Automation.ObjectFrame;

namespace Siemens.Automation.CommonServices
{
    public class CoreObjectSelection
    {
        public CoreObjectSelection(ICoreObject selectedObject, ICoreObject context)
        {
            SelectedObject = selectedObject;
            Context = context;
        }

        public ICoreObject SelectedObject { get; }

        public ICoreObject Context { get; }
    }
}
