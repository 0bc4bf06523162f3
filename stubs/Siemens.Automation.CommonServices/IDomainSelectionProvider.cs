// Stands in for the host framework's Siemens.Automation.CommonServices interface IDomainSelectionProvider: the
// read side of a selection (the selected components, the primary one and the object worked on), as the PLC
// languages' selection providers pass it on.
using System;
using System.Collections;

namespace Siemens.Automation.CommonServices
{
    public interface IDomainSelectionProvider
    {
        bool GetComponentSelected(object component);

        ICollection GetSelectedComponents();

        bool IsTypeSelected(Type type);

        object PrimarySelection { get; }

        int SelectionCount { get; }

        object WorkedOnObject { get; }
    }
}
