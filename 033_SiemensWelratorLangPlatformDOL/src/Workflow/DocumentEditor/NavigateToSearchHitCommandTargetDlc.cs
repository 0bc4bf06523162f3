using Siemens.Automation.CommonServices;
using Siemens.Automation.ObjectFrame;
using Siemens.Welrator.Lang.Model.Documents;
using Siemens.Welrator.Lang.Platform.DOLInternal.Workflow.DocumentEditor;
using Siemens.Welrator.Lang.Toolbox;
using Siemens.Welrator.Lang.Toolbox.ApplicationContext;
using Siemens.Welrator.PlcLanguages.GlobalSearch;
using Siemens.Welrator.PlcLanguages.PlcProject;
using Siemens.Welrator.PlcLanguages.Utilities.Toolbox;
using System.Collections.Generic;
using System.Linq;
using Siemens.Welrator.Lang.Documents.DOLInternal.DocumentService;
using Siemens.Welrator.Lang.Documents.DOLInternal.TIA.DocumentService.Handles;

namespace Siemens.Welrator.Lang.Platform.DOL.Workflow.DocumentEditor
{
	/// <summary>
	/// CommandTarget responsible for navigate to from SearchHit.
	/// </summary>
	internal sealed class NavigateToSearchHitCommandTargetDlc : CommandTargetDlc
	{
		/// <summary>
		/// Command with command id <see cref="CommandId"/>.
		/// </summary>
		class NavigateToSearchHitCommand : CommandTargetBase
		{
			/// <summary>
			/// CommandId used to navigate to from searchhit.
			/// </summary>
			public const string CommandId = "IECPL.SearchReplace.NavigateToSearchHit";

			/// <summary>
			/// <see cref="ICommandTarget.IsResponsible(ICommand)"/>
			/// </summary>
			public override bool IsResponsible(ICommand command)
			{
				return command?.CommandID == CommandId;
			}

			/// <summary>
			/// <see cref="ICommandTarget.UpdateCommandUI(ICommand, ICommandUIUpdate)"/>
			/// The command should be enabled if we have at least on documenthandle as an result for the search
			/// </summary>
			public override bool UpdateCommandUI(ICommand command, ICommandUIUpdate updateUi)
			{
				if (command == null || updateUi == null)
				{
					return false;
				}

				// Enabled only when at least one command object is a document handle; other
				// selected objects are ignored.
				updateUi.Enabled = GetDocumentHandleDataObjectsFromCommand(command).Any();
				return true;
			}

			/// <summary>
			/// <see cref="ICommandTarget.Execute"/>
			/// The DocumentHandles beside the index, are retrieved and then Defaulteditor will 
			/// be executed
			/// </summary>
			public override CommandResult Execute(ICommand command)
			{
				// Each handle is opened in turn; the first failure stops the loop and returns an
				// error, so editors opened before it stay open.
				var coreObjects = GetDocumentHandleDataObjectsFromCommand(command);
				// The editor is loaded by its full DLC name; if the load does not yield
				// IOpenDocumentEditor, result is null and result.Value throws.
				var iOpenDocumentEditor = command.WorkingContext.DlcManager.Load("Siemens.Welrator.Lang.Platform.DOL.Workflow.DocumentEditor.OpenDefaultEditorDlc") as IOpenDocumentEditor;
				var documentHandleService = command.WorkingContext.DlcResolver.Get<ISplDocumentHandleService>();
				foreach (var coreObject in coreObjects)
				{
					if (!documentHandleService.TryGetDocument(coreObject, out var splDocument))
					{
						return CommandResults.Error();
					}
					// The multi-value array index is passed as the line and the string selection
					// start as the column; both arguments must be present and boxed as int, or the
					// cast throws.
					var navigationInfo = new DocumentAndLocationProviderEntity(splDocument, (int)command.Arguments[GlobalSearchNavigationArgumentConstants.ArrayIndexOfMultiValueField],
						(int)command.Arguments[GlobalSearchNavigationArgumentConstants.StringSelectionStart]);
					var result = iOpenDocumentEditor?.OpenEditor(navigationInfo);
					if (!result.Value)
					{
						return CommandResults.Error();
					}
				}
				return CommandResults.Handled();
			}

			/// <summary>
			/// Checks for coreObject in the command Objects that are of typeof DocumenthHandleData
			/// and returns them as enumeration
			/// </summary>
			private static IEnumerable<ICoreObject> GetDocumentHandleDataObjectsFromCommand(ICommand command)
			{
				// Collected into a list so the result can be enumerated more than once, by Any in
				// UpdateCommandUI and by the loop in Execute.
				IList<ICoreObject> handles = new List<ICoreObject>();
				foreach (object commandObject in command.CommandObjects)
				{
					if (commandObject is ICoreObject coreObject && coreObject.IsTypeOf(DocumentHandleData.FullName))
					{
						handles.Add(coreObject);
					}
				}
				return handles;
			}

			/// <summary>
			/// Immutable carrier of the document and the target position handed to the editor.
			/// </summary>
			private class DocumentAndLocationProviderEntity : IDocumentAndLocationProviderEntity
			{
				private SplDocument m_SplDocument;
				private int m_Line;
				private int m_Column;

				public DocumentAndLocationProviderEntity(SplDocument splDocument, int line, int column)
				{
					m_SplDocument = splDocument;
					m_Line = line;
					m_Column = column;
				}

				public SplDocumentId SplDocumentId => m_SplDocument.Id;

				public int Line => m_Line;

				public int Column => m_Column;

				public SplDocument SplDocument => m_SplDocument;
			}
		}

		/// <summary>
		/// Ctor registers commands, which contribute to tia context menu.
		/// </summary>
		public NavigateToSearchHitCommandTargetDlc()
		{
			Commands.Add(NavigateToSearchHitCommand.CommandId, new NavigateToSearchHitCommand());
		}
	}
}
