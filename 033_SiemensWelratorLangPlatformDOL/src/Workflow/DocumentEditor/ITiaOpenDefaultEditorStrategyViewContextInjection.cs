/*
 * Contract for injecting a working context into an implementer through SetContext.
 */
using Siemens.Automation.Basics;

namespace Siemens.Welrator.Lang.Platform.DOL.Workflow.DocumentEditor
{
    internal interface ITiaOpenDefaultEditorStrategyViewContextInjection
    {
        void SetContext(IWorkingContext workingContext);
    }
}
