using System;
using Siemens.Automation.Basics;
using Siemens.Welrator.Lang.Documents.DOLInternal.UI.TIA.DocumentService;
using Siemens.Welrator.Lang.Platform.DOLInternal.Workflow.DocumentEditor;

namespace Siemens.Welrator.Lang.Infrastructure.DI.Workflow.DocumentEditor
{
    /// <summary>
    /// Builds the default editor opener of a working context: it opens a document's editor at the entity's line and
    /// column through the document editor UI support the working context resolves.
    /// </summary>
    internal class OpenDefaultEditorBootstrap
    {
        private readonly IWorkingContext m_WorkingContext;

        public OpenDefaultEditorBootstrap(IWorkingContext workingContext)
        {
            m_WorkingContext = workingContext ?? throw new ArgumentNullException(nameof(workingContext));
        }

        public IOpenDocumentEditor CreateInstance()
        {
            return new OpenDefaultEditor(m_WorkingContext.DlcResolver.Get<IDocumentEditorUISupport>());
        }

        private sealed class OpenDefaultEditor : IOpenDocumentEditor
        {
            private readonly IDocumentEditorUISupport m_DocumentEditorUISupport;

            public OpenDefaultEditor(IDocumentEditorUISupport documentEditorUISupport)
            {
                m_DocumentEditorUISupport = documentEditorUISupport;
            }

            /// <summary>False when the entity names no document or no editor UI support is there to open it.</summary>
            public bool OpenEditor(IDocumentAndLocationProviderEntity entity)
            {
                if (entity == null)
                {
                    throw new ArgumentNullException(nameof(entity));
                }
                if (entity.SplDocument == null || m_DocumentEditorUISupport == null)
                {
                    return false;
                }
                return m_DocumentEditorUISupport.OpenEditor(entity.SplDocument, entity.Line, entity.Column);
            }
        }
    }
}
