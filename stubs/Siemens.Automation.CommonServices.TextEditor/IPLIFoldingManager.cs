// Stands in for the host framework's Siemens.Automation.CommonServices.TextEditor interface IPLIFoldingManager: the
// folding of a text editor's nodes; tells when the folding to persist changed.
using System;

namespace Siemens.Automation.CommonServices.TextEditor
{
    public interface IPLIFoldingManager
    {
        event EventHandler<PLIPersistedFoldingEventArgs> PersistedFoldingUpdated;
    }
}
