/*
 * Provides the undo context name for a compare view from a source core object and a target core
 * object. The constructor rejects null for all three arguments. GetContextName asks the name
 * provider on every call instead of caching the result, so the name always reflects what the
 * provider returns at that moment.
 */
using System;
using Siemens.Automation.Basics;
using Siemens.Automation.FrameApplication.Undo;
using Siemens.Automation.ObjectFrame;


namespace Siemens.Welrator.PlcLanguages.BlockEditorFrame.Services.Starter
{
    internal class CompareViewUndoSupport : IViewUndoSupport
    {
        private readonly IEditorContextNameProvider m_ContextNameProvider;
        private readonly ICoreObject m_SourceCoreObject;
        private readonly ICoreObject m_TargetCoreObject;

        public CompareViewUndoSupport(IEditorContextNameProvider contextNameProvider, ICoreObject sourceCoreObject, 
            ICoreObject targetCoreObject)
        {
            if (contextNameProvider == null) throw new ArgumentNullException("contextNameProvider");
            if (sourceCoreObject == null) throw new ArgumentNullException("sourceCoreObject");
            if (targetCoreObject == null) throw new ArgumentNullException("targetCoreObject");

            m_ContextNameProvider = contextNameProvider;
            m_SourceCoreObject = sourceCoreObject;
            m_TargetCoreObject = targetCoreObject;
        }

        public MultiLanguageString GetContextName()
        {
            return m_ContextNameProvider.CreateCompareEditorContextName(m_SourceCoreObject, m_TargetCoreObject);
        }
    }
}
