// Stands in for the host framework's Siemens.Automation.CommonServices.ICommandTarget.
using Siemens.Automation.Basics;
namespace Siemens.Automation.CommonServices
{
    public interface ICommandTarget
    {
        void GetDescription(ICommand command, out MultiLanguageString simpleDescription, out MultiLanguageString detailedDescription, out MultiLanguageString tooltipText);
        TargetUndoBehavior GetUndoBehavior(ICommand command);
        bool IsResponsible(ICommand command);
        bool UpdateCommandUI(ICommand command, ICommandUIUpdate updateUi);
        string CreateMacro(ICommand command);
        CommandResult Execute(ICommand command);
    }
}
