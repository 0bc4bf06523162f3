using System;
using Siemens.Automation.Basics;
using Siemens.Welrator.Lang.Documents.DOLInternal.DocumentService;
using Siemens.Welrator.Lang.Documents.DOLInternal.UI.TIA.DocumentService;
using Siemens.Welrator.Lang.Documents.DOLInternal.TIA.DocumentService.OpenDefaultEditor;
using Siemens.Welrator.PlcLanguages.Utilities.Toolbox;

namespace Siemens.Welrator.Lang.Platform.DOL.Workflow.DocumentEditor
{
	/// <summary>
	/// Platform specific DLC which opens on demand default editor for document
	/// To be able to execute this method thread must be MTA thread
	/// IxsaLor root ViewContext WorkingContext must be available. 
	/// </summary>
	// ReSharper disable once InconsistentNaming
	internal class TiaOpenDefaultEditorStrategyDlc : DlcBase, IDocumentEditorUISupport,
		ITiaOpenDefaultEditorStrategyViewContextInjection
	{
		private IDocumentEditorUISupport m_DocumentEditorUiSupport;
		private IWorkingContext m_WorkingContext;

		#region Properties

		/// <summary>
		/// Resolved lazily from the context given by SetContext; using it before SetContext has run
		/// fails on a null context.
		/// </summary>
		private IDocumentEditorUISupport DocumentEditorUISupport => m_DocumentEditorUiSupport ??
		                                                            (m_DocumentEditorUiSupport =
			                                                            m_WorkingContext.DlcResolver
				                                                            .Get<IDocumentEditorUISupport>());

		#endregion

		#region DlcBase MethodOverride

		/// <summary>
		/// Clone is described in DlcBase. This method will be called to create automatically the attached instance.
		/// </summary>
		/// <param name="workingContext">new created workingcontext for this instance</param>
		/// <returns>cloned instance of this class</returns>
		protected override IDlc Clone(IWorkingContext workingContext)
		{
			// The clone gets a fresh instance with no context; SetContext has to be called on it,
			// which the injection DLC does when it attaches.
			var clonedDlc = new TiaOpenDefaultEditorStrategyDlc();
			((IDlc)clonedDlc).Attach(workingContext);
			return clonedDlc;
		}

		#endregion

		#region IDocumentEditorUISupport

		public bool OpenEditor(SplDocument document, int line, int column)
		{
			if (document == null)
			{
				throw new ArgumentNullException(nameof(document));
			}
			// line and column are passed through unchecked; range handling is left to the resolved
			// UI support.
			return DocumentEditorUISupport.OpenEditor(document, line, column);
		}

		#endregion

		#region ITiaOpenDefaultEditorStrategyViewContextInjection

		public void SetContext(IWorkingContext workingContext)
		{
			// Only a view working context is accepted, because the editor UI support is resolved
			// from this context.
			if (!workingContext.IsViewContext)
			{
				throw new ArgumentException("a view workingcontext is mandatory", nameof(workingContext));
			}

			m_WorkingContext = workingContext;
		}

		#endregion
	}
}
