// Stands in for the host framework's Siemens.Automation.CommonServices interface
// IPropertyPageMultiSelectionProvider: the objects a property page shows for a multiple selection.
using System.Collections.Generic;

namespace Siemens.Automation.CommonServices
{
    public interface IPropertyPageMultiSelectionProvider
    {
        ICollection<object> GetAllSelectedComponents();
    }
}
