/*
 * Opens an editor for a document location by delegating to an editor obtained from a bootstrap
 * built on this component's working context. The bootstrap is created on first use and reused,
 * while CreateInstance is called again on every OpenEditor call.
 */
using Siemens.Automation.Basics;
using Siemens.Welrator.Lang.Documents.DOLInternal.TIA.DocumentService.OpenDefaultEditor;
using Siemens.Welrator.Lang.Infrastructure.DI.Workflow.DocumentEditor;
using Siemens.Welrator.Lang.Platform.DOLInternal.Workflow.DocumentEditor;
using Siemens.Welrator.PlcLanguages.Utilities.Toolbox;

namespace Siemens.Welrator.Lang.Platform.DOL.Workflow.DocumentEditor
{
	public class OpenDefaultEditorDlc : DlcBase, IOpenDocumentEditor
	{
		private OpenDefaultEditorBootstrap m_Bootstrap;

		private OpenDefaultEditorBootstrap Bootstrap => m_Bootstrap ?? (m_Bootstrap =
			new OpenDefaultEditorBootstrap(WorkingContext));

		private IOpenDocumentEditor OpenDefaultEditor => Bootstrap.CreateInstance();

		public bool OpenEditor(IDocumentAndLocationProviderEntity entity)
		{
			return OpenDefaultEditor.OpenEditor(entity);
		}
	}
}
