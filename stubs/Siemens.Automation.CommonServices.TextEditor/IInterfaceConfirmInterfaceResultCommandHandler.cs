// Stands in for the host framework's Siemens.Automation.CommonServices.TextEditor interface
// IInterfaceConfirmInterfaceResultCommandHandler: what the text editor's command that confirms an auto-completion
// result runs, and the description of the change it made.
using Siemens.Automation.Basics;

namespace Siemens.Automation.CommonServices.TextEditor
{
    public interface IInterfaceConfirmInterfaceResultCommandHandler
    {
        void ConfirmResult();

        void GetDescription(out MultiLanguageString simpleDescription, out MultiLanguageString detailedDescription, out MultiLanguageString tooltipText);
    }
}
