/*
 * Forwards every ICommandTarget call to an inner target that can be set or replaced at any time,
 * and answers with neutral results while none is set. Each method reads Target anew, so a newly
 * assigned target takes effect on the next call without recreating the wrapper.
 */
using Siemens.Automation.CommonServices;
using Siemens.Automation.Basics;

using Siemens.Welrator.PlcLanguages.Utilities.Toolbox;

namespace Siemens.Welrator.PlcLanguages.BlockEditorFrame.Services.CallUpdate
{
    class CommandTargetDetour : ICommandTarget
    {
        public ICommandTarget Target { get; set; }

        /// <summary>
        /// Target may be left null here and assigned later; until then every command is declined.
        /// </summary>
        public CommandTargetDetour(ICommandTarget target = null)
        {
            Target = target;
        }

        public bool IsResponsible(ICommand command)
        {
            if (Target == null) return false;
            return Target.IsResponsible(command); 
        }

        public bool UpdateCommandUI(ICommand command, ICommandUIUpdate updateUi)
        {
            if (Target == null) return false;
            return Target.UpdateCommandUI(command, updateUi);
        }

        public CommandResult Execute(ICommand command)
        {
            // With no target the command is reported as not handled instead of throwing.
            if (Target == null) return CommandResults.NotHandled();
            return Target.Execute(command);
        }

        public TargetUndoBehavior GetUndoBehavior(ICommand command)
        {
            if (Target == null) return default(TargetUndoBehavior);
            return Target.GetUndoBehavior(command);
        }

        public string CreateMacro(ICommand command)
        {
            if (Target == null) return null;
            return Target.CreateMacro(command);
        }

        public void GetDescription(ICommand command, out MultiLanguageString simpleDescription, out MultiLanguageString detailedDescription, out MultiLanguageString tooltipText)
        {
            if (Target == null)
            {
                // Out parameters must be assigned before returning, so one chained assignment sets
                // all three descriptions to null.
                tooltipText = 
                    simpleDescription = 
                    detailedDescription = null;

                return;
            }

            Target.GetDescription(command, out simpleDescription, out detailedDescription, out tooltipText);
        }
    }
}
