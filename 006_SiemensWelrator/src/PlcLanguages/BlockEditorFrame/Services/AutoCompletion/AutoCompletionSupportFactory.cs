using Siemens.Automation.Basics;
using Siemens.Automation.ObjectFrame;
using Siemens.Welrator.PlcLanguages.BlockLogic;
using Siemens.Welrator.PlcLanguages.Services.AutoCompletion;

namespace Siemens.Welrator.PlcLanguages.BlockEditorFrame.Services.AutoCompletion
{
    /// <summary>
    /// Creates the auto completion support of an editor in a working context: for a block (whose controller target
    /// and interface it offers from) or for a controller target alone.
    /// </summary>
    internal class AutoCompletionSupportFactory : IAutoCompletionSupportInternalFactory
    {
        private readonly IWorkingContext m_WorkingContext;

        public AutoCompletionSupportFactory(IWorkingContext workingContext)
        {
            m_WorkingContext = workingContext;
        }

        public IAutoCompletionSupportInternal Create(IBlock referenceBlock)
        {
            return new AutoCompletionSupport(m_WorkingContext, referenceBlock);
        }

        public IAutoCompletionSupportInternal Create(ICoreObject controllerTarget)
        {
            return new AutoCompletionSupport(m_WorkingContext, controllerTarget);
        }
    }
}
