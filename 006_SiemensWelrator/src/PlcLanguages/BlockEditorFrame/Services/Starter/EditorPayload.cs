/*
 * Immutable holder that carries a core object, its working context and a language service
 * container as the payload passed to editor view frame factories. Values are stored as given,
 * including null. The properties are explicit implementations, so they can be read only through
 * IEditorPayload.
 */
using Siemens.Automation.ObjectFrame;
using Siemens.Automation.Basics;
using Siemens.Welrator.PlcLanguages.PLInterface;

namespace Siemens.Welrator.PlcLanguages.BlockEditorFrame.Services.Starter
{
    public sealed class EditorPayload : IEditorPayload
    {
        private readonly ICoreObject m_CoreObject;
        private readonly IWorkingContext m_WorkingContext;
        private readonly ILanguageServiceContainer m_ServiceContainer;

        public EditorPayload(ICoreObject coreObject, IWorkingContext workingContext, ILanguageServiceContainer serviceContainer)
        {
            m_CoreObject = coreObject;
            m_WorkingContext = workingContext;
            m_ServiceContainer = serviceContainer;
        }

        #region IEditorPayload Members

        ICoreObject IEditorPayload.CoreObject
        {
            get { return m_CoreObject; }
        }

        IWorkingContext IEditorPayload.WorkingContext
        {
            get { return m_WorkingContext; }
        }

        ILanguageServiceContainer IEditorPayload.ServiceContainer
        {
            get { return m_ServiceContainer; }
        }

        #endregion
    }
}
