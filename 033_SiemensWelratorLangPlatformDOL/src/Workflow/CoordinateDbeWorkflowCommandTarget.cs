/*
 * Handles one startup command that prepares the project on open. When executed, it synchronises
 * documents through the document service startup, subscribes the named-value-type fingerprint
 * invalidation support to notifications, and, if the synchronisation returned any entries, forces
 * a make run for them through live propagation. The command is always enabled when it matches,
 * cannot be undone, records no macro and provides no descriptions.
 */
using System;
using System.Collections.Generic;
using System.Linq;

using Siemens.Automation.Basics;
using Siemens.Automation.CommonServices;
using Siemens.Automation.DomainServices.Interfaces;
using Siemens.Welrator.Lang.Build.DOLInternal;
using Siemens.Welrator.Lang.Documents.DOLInternal.DocumentService.ProjectOpenSync;
using Siemens.Welrator.Lang.NamedValueTypes.DOLInternal.Service;
using Siemens.Welrator.PlcLanguages.PlcProject;
using Siemens.Welrator.Lang.Model;
using Siemens.Welrator.PlcLanguages.ObjectConstants;
using Siemens.Welrator.PlcLanguages.Utilities.Toolbox;

namespace Siemens.Welrator.Lang.Platform.DOL.Workflow
{
	/// <summary>
	/// Created and executed by DbeWorkflowCoordinatorDlc; all three dependencies are required, and
	/// a null one is rejected with ArgumentNullException.
	/// </summary>
	internal class CoordinateDbeWorkflowCommandTarget : ICommandTarget
	{
		readonly IDocumentServiceStartup m_DocumentServiceStartup;
		readonly IMakeLivePropagation m_MakeLivePropagation;
		/// <summary>
		/// Matched by IsResponsible and used by DbeWorkflowCoordinatorDlc to create the command, so
		/// both sides must keep the same id.
		/// </summary>
		public const string CommandId = "IECPL.Platform.CoordinateDbeWorkflow";

		public CoordinateDbeWorkflowCommandTarget(IDocumentServiceStartup documentServiceStartup, IMakeLivePropagation makeLivePropagation, INamedValueTypeFingerprintInvalidationSupport invalidationSupport)
		{
			m_DocumentServiceStartup = documentServiceStartup ?? throw new ArgumentNullException(nameof(documentServiceStartup));
			m_MakeLivePropagation = makeLivePropagation ?? throw new ArgumentNullException(nameof(makeLivePropagation));
			m_InvalidationSupport = invalidationSupport ?? throw new ArgumentNullException(nameof(invalidationSupport));
		}

		private readonly INamedValueTypeFingerprintInvalidationSupport m_InvalidationSupport;

		#region ICommandTarget

		/// <summary>
		/// <see cref="ICommandTarget.IsResponsible(ICommand)"/>
		/// </summary>
		public bool IsResponsible(ICommand command)
		{
			// A null command yields a null id, which never equals CommandId, so the result is
			// false instead of an exception.
			return command?.CommandID == CommandId;
		}

		/// <summary>
		/// <see cref="ICommandTarget.UpdateCommandUI(ICommand, ICommandUIUpdate)"/>
		/// </summary>
		public bool UpdateCommandUI(ICommand command, ICommandUIUpdate updateUi)
		{
			if (IsResponsible(command))
			{
				updateUi.Enabled = true;
				return true;
			}

			return false;
		}

		/// <summary>
		/// <see cref="ICommandTarget.Execute"/>
		/// </summary>
		public CommandResult Execute(ICommand command)
		{
			if (IsResponsible(command))
			{
				// Synchronisation runs before the other steps; its result is kept so the make step
				// at the end can decide whether a forced run is needed.
				var plcsWithChangesInFileSystemWhileProjectClosed = InitDocumentService();
				InitTargetService();
				// The matching unsubscribe happens in DbeWorkflowCoordinatorDlc.Dispose.
				m_InvalidationSupport.SubscribeToNamedValueTypesNotifications();
				SetupMakeLevelLivePropagation(plcsWithChangesInFileSystemWhileProjectClosed);
				return CommandResults.Handled();
			}

			return CommandResults.NotHandled();
		}

		/// <summary>
		/// <see cref="ICommandTarget.GetUndoBehavior"/>
		/// </summary>
		public TargetUndoBehavior GetUndoBehavior(ICommand command)
		{
			return TargetUndoBehavior.NotUndoable;
		}

		/// <summary>
		/// <see cref="ICommandTarget.CreateMacro"/>
		/// </summary>
		public string CreateMacro(ICommand command)
		{
			return null;
		}

		/// <summary>
		/// <see cref="ICommandTarget.GetDescription"/>
		/// </summary>
		public void GetDescription(ICommand command, out MultiLanguageString simpleDescription,
			out MultiLanguageString detailedDescription, out MultiLanguageString tooltipText)
		{
			simpleDescription = null;
			detailedDescription = tooltipText = null;
		}

		#endregion

		IEnumerable<string> InitDocumentService() //need to be called first
		{
			return m_DocumentServiceStartup.SyncDocumentsOnOpen();
		}

		void InitTargetService()
		{
		}

		void SetupMakeLevelLivePropagation(IEnumerable<string> plcsWithChangesInFileSystemWhileProjectClosed)
		{
			// With an empty sequence no forced make run is requested.
			if (plcsWithChangesInFileSystemWhileProjectClosed.Any())
			{
				m_MakeLivePropagation.ForceMakeRunDueToChangesInFileSystemOnStart(plcsWithChangesInFileSystemWhileProjectClosed);
			}
		}
	}
}
