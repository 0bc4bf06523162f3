/*
 * Internal strategy that produces a whole ISolutionCollection from AutoCompletionOptions and an
 * AutoCompletionInput in one call, rather than working one item at a time.
 */
using Siemens.Welrator.PlcLanguages.BlockEditorFrame.Services.AutoCompletion.Framework;

namespace Siemens.Welrator.PlcLanguages.BlockEditorFrame.Services.AutoCompletion
{
    internal interface ISolutionCreatorStrategy
    {
        ISolutionCollection CreateSolutionCollection(AutoCompletionOptions context, AutoCompletionInput input);
    }
}
