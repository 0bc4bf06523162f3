/*
 * Chooses, for each ICommand, which ControlCommandDispatchBehavior applies: Translate, Direct or
 * Cancel.
 */
using Siemens.Automation.CommonServices;

namespace Siemens.Welrator.PlcLanguages.BlockEditorFrame
{
    public interface IControlCommandDispatchBehaviorProvider
    {
        ControlCommandDispatchBehavior GetDispatchBehavior(ICommand command);
    }
}
