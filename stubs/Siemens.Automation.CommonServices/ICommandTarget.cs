// Stands in for the host framework's command target: the command processor asks each target whether
// it is responsible for a command, lets it update the command's UI state and executes it there.
using Siemens.Automation.Basics;

namespace Siemens.Automation.CommonServices
{
    public interface ICommandTarget
    {
        CommandResult Execute(ICommand command);

        bool IsResponsible(ICommand command);

        bool UpdateCommandUI(ICommand command, ICommandUIUpdate updateUI);

        TargetUndoBehavior GetUndoBehavior(ICommand command);

        string CreateMacro(ICommand command);

        void GetDescription(ICommand command, out MultiLanguageString simpleDescription, out MultiLanguageString detailedDescription, out MultiLanguageString tooltipText);
    }
}
