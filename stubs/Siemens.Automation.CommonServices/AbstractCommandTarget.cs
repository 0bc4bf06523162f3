// Stand-in for the host framework: Siemens.Automation.CommonServices class AbstractCommandTarget, the base of a command
// target: a derived target says which commands it is responsible for, updates their UI state and executes them; it has
// no undo of its own and no macro or description unless it gives one.
using Siemens.Automation.Basics;

namespace Siemens.Automation.CommonServices
{
    public abstract class AbstractCommandTarget : ICommandTarget
    {
        public abstract bool IsResponsible(ICommand command);

        public abstract CommandResult Execute(ICommand command);

        public abstract bool UpdateCommandUI(ICommand command, ICommandUIUpdate updateUI);

        public virtual TargetUndoBehavior GetUndoBehavior(ICommand command)
        {
            return TargetUndoBehavior.None;
        }

        public virtual string CreateMacro(ICommand command)
        {
            return null;
        }

        public virtual void GetDescription(ICommand command, out MultiLanguageString simpleDescription, out MultiLanguageString detailedDescription, out MultiLanguageString tooltipText)
        {
            simpleDescription = null;
            detailedDescription = null;
            tooltipText = null;
        }
    }
}
