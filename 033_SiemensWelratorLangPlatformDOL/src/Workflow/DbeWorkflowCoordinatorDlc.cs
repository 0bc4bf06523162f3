/*
 * Auto-loaded component that starts the project-open workflow. Initialize builds a command with
 * the CoordinateDbeWorkflowCommandTarget id, attaches a new target made from the injected document
 * startup, live propagation and fingerprint invalidation services, and runs it through the command
 * processor, except while the PlcLibraryGeneration application context is running. Dispose ends
 * the notification subscription that the executed target started.
 */
using System;

using Siemens.Automation.Basics;
using Siemens.Automation.CommonServices;
using Siemens.Welrator.Lang.Build.DOLInternal;
using Siemens.Welrator.Lang.Platform.DOLInternal.AutoLoad;
using Siemens.Welrator.Lang.Documents.DOLInternal.DocumentService.ProjectOpenSync;
using Siemens.Welrator.Lang.NamedValueTypes.DOLInternal.Service;
using Siemens.Welrator.Lang.SwTarget.DOLInternal.TargetService;
using Siemens.Welrator.Lang.Toolbox.ApplicationContext;

namespace Siemens.Welrator.Lang.Platform.DOL.Workflow
{
	internal class DbeWorkflowCoordinatorDlc : ISplAutoLoadable, IDisposable
	{
		private readonly IWorkingContext m_WorkingContext;
		readonly IDocumentServiceStartup m_DocumentServiceStartup;
		readonly IMakeLivePropagation m_MakeLivePropagation;
		readonly ICommandProcessor m_CommandProcessor;
		readonly ISwTargetService m_SwTargetService;
		private readonly INamedValueTypeFingerprintInvalidationSupport m_NamedValueTypeFingerprintInvalidationSupport;

		/// <summary>
		/// Every parameter is required; a null one throws ArgumentNullException.
		/// </summary>
		public DbeWorkflowCoordinatorDlc(IWorkingContext workingContext,
			IDocumentServiceStartup documentServiceStartup,
			ISwTargetService swTargetService, 
			IMakeLivePropagation makeLivePropagation,
			ICommandProcessor commandProcessor, INamedValueTypeFingerprintInvalidationSupport namedValueTypeFingerprintInvalidationSupport
		)
		{
			m_WorkingContext = workingContext ?? throw new ArgumentNullException(nameof(workingContext));
			m_DocumentServiceStartup = documentServiceStartup ?? throw new ArgumentNullException(nameof(documentServiceStartup));
			m_SwTargetService = swTargetService ?? throw new ArgumentNullException(nameof(swTargetService));
			m_MakeLivePropagation = makeLivePropagation ?? throw new ArgumentNullException(nameof(makeLivePropagation));
			m_CommandProcessor = commandProcessor ?? throw new ArgumentNullException(nameof(commandProcessor));
			m_NamedValueTypeFingerprintInvalidationSupport = namedValueTypeFingerprintInvalidationSupport ?? throw new ArgumentNullException(nameof(namedValueTypeFingerprintInvalidationSupport));
		}

		void ISplAutoLoadable.Initialize()
		{
			// During library generation the whole workflow is skipped, so no documents are
			// synchronised and no subscription is made.
			if (!ApplicationContext<PlcLibraryGeneration>.IsRunning)
			{
				var command = m_CommandProcessor.CreateCommand(CoordinateDbeWorkflowCommandTarget.CommandId);
				// A fresh target is attached to the command before it is executed; it shares this
				// instance's services.
				command.CommandTarget = new CoordinateDbeWorkflowCommandTarget(m_DocumentServiceStartup, m_MakeLivePropagation, m_NamedValueTypeFingerprintInvalidationSupport);
				m_CommandProcessor.Execute(command);
			}
		}

		void IDisposable.Dispose()
		{
			// Unsubscribes even when Initialize skipped the workflow and no subscription was made.
			m_NamedValueTypeFingerprintInvalidationSupport.UnsubscribeFromNamedValueTypesNotifications();
		}
	}
}
