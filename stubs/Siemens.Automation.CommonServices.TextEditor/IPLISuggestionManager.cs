// Stands in for the host framework's Siemens.Automation.CommonServices.TextEditor interface IPLISuggestionManager:
// the suggestion marks of a text editor; tells when suggestions were created.
using System;

namespace Siemens.Automation.CommonServices.TextEditor
{
    public interface IPLISuggestionManager
    {
        event EventHandler SuggestionsCreated;
    }
}
