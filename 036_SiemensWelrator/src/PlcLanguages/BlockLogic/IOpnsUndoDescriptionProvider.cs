using Siemens.Automation.Basics;
using Siemens.Automation.CommonServices;

namespace Siemens.Welrator.PlcLanguages.BlockLogic
{
    /// <summary>
    /// Provides the undo descriptions of openness changes (implemented by OpnsUndoDescriptionProvider).
    /// </summary>
    public interface IOpnsUndoDescriptionProvider
    {
        MultiLanguageString GetDescription(ICommand command);
    }
}
