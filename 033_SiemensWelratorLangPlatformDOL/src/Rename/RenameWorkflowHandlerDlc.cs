/*
 * Runs a rename as a command of the command processor. PerformRename builds a rename service for
 * the given target and rename support and wraps it in a RenameWorkflowCommandTarget. It attaches
 * the RenameScope as the only command object, executes the command and reports whether the
 * processor handled it. One RenameTransactionManager, created with the handler, is shared by every
 * rename service it builds.
 */
using System;
using Siemens.Automation.Basics;
using Siemens.Automation.CommonServices;
using Siemens.Welrator.Lang.Infrastructure.DI.NamedValueTypes.Rename;
using Siemens.Welrator.Lang.Platform.DOL.Workflow.Rename;
using Siemens.Welrator.Lang.Platform.DOLInternal.Rename;
using Siemens.Welrator.Lang.SharedServices.FeatureToggles;
using Siemens.Welrator.Lang.SwTarget.DOLExternal.SwTarget;
using Siemens.Welrator.PlcLanguages.Utilities.Toolbox;

namespace Siemens.Welrator.Lang.Platform.DOL.Rename
{
    /// <summary>
    /// Rename workflow handler implemented through command processor
    /// </summary>
    internal class RenameWorkflowHandlerDlc : IRenameWorkflowHandler
    {
        /// <summary>
        /// Matches the id that RenameWorkflowCommandTarget answers for.
        /// </summary>
        private const string RenameCommandId = "IECPL.Platform.Rename";
        private readonly IWorkingContext m_WorkingContext;
        private readonly ICommandProcessor m_CommandProcessor;
        private readonly IRenameTransactionManager m_RenameTransactionManager;

        public RenameWorkflowHandlerDlc(IWorkingContext workingContext)
        {
            m_WorkingContext = workingContext ?? throw new ArgumentNullException(nameof(workingContext));
            m_CommandProcessor = m_WorkingContext.DlcResolver.Get<ICommandProcessor>();
            
            // Construction fails when the NamedValueTypes rename toggle is off, so a handler
            // instance exists only with the feature enabled; the command processor has already
            // been resolved by then.
            if (!FeatureRenameNamedValueTypes.IsFeatureEnabled())
            {
                throw new InvalidOperationException("Feature toggle Welrator-Lang-Rename-NamedValueTypes is not enabled.");
            }

            m_RenameTransactionManager = new RenameTransactionManager(workingContext);
        }

        public bool PerformRename(IRenameSupport renameSupport, ISwTarget swTarget, RenameScope renameScope)
        {
            if (renameSupport == null)
            {
                throw new ArgumentNullException(nameof(renameSupport));
            }

            if (swTarget == null)
            {
                throw new ArgumentNullException(nameof(swTarget));
            }

            // Create rename service with Named Value Type providers and transaction manager
            var renameService = RenameServiceBootstrap.CreateRenameService(
                swTarget, 
                renameSupport, 
                m_WorkingContext, 
                m_RenameTransactionManager);

            // Create rename command
            var renameCommand = m_CommandProcessor.CreateCommand(RenameCommandId);
            // The scope is not null-checked here; the command target's PerformRename requires
            // exactly this one object.
            renameCommand.CommandObjects = new object[] { renameScope };
            renameCommand.CommandTarget = new RenameWorkflowCommandTarget(renameService);
            
            // A Failed rename makes the target's Execute throw; Cancelled and other results come
            // back as Canceled or Ok codes, and WasHandled of that result is returned.
            var resultCommand = m_CommandProcessor.Execute(renameCommand);
            return resultCommand.CommandResult.WasHandled();
        }
    }
}
