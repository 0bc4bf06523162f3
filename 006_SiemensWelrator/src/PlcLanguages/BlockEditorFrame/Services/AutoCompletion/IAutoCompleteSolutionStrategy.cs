/*
 * Internal strategy over a namespace string and an entity name: GetDisplay returns a display
 * string for them, and Matches tests them against an AutoCompletionInput.
 */
using Siemens.Welrator.PlcLanguages.BlockEditorFrame.Services.AutoCompletion.Framework;

namespace Siemens.Welrator.PlcLanguages.BlockEditorFrame.Services.AutoCompletion
{
    internal interface IAutoCompleteSolutionStrategy
    {
        string GetDisplay(string autoCompletionItemNamespace, string autoCompletionItemEntityName);
        bool Matches(AutoCompletionInput input, string autoCompletionItemNamespace, string autoCompletionItemEntityName);
    }
}
