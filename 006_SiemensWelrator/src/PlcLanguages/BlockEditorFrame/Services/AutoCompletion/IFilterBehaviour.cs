/*
 * Pairs an AutoCompletionFilter with a FinishingBehaviour flags value; this is the result type of
 * IFilterBehaviourBuilder.Build.
 */
using Siemens.Welrator.PlcLanguages.BlockEditorFrame.Services.AutoCompletion.Framework;

namespace Siemens.Welrator.PlcLanguages.BlockEditorFrame.Services.AutoCompletion
{
    internal interface IFilterBehaviour
    {
        AutoCompletionFilter Filter { get; }
        FinishingBehaviour Behaviour { get; }
    }
}
