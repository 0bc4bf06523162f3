using Siemens.Automation.Basics.Browsing;
using Siemens.Automation.CommonServices;
using Siemens.Automation.Openness.Mapper.Exceptions;
using Siemens.Automation.ObjectFrame;
using Siemens.Welrator.Lang.Online;
using Siemens.Welrator.PlcLanguages.Utilities.Toolbox;
using Siemens.Automation.ObjectFrame.Extensions;
using Siemens.Automation.Basics;

namespace Siemens.Welrator.Lang.BlockLogic.Openness
{
    /// <summary>
    /// Loader implementation class for the <see cref="ValueService"/>.
    /// </summary>
    internal class ValueServiceLoader : ServiceLoader, ICommandTarget
    {
        private readonly ICommandProcessor m_CommandProcessor;
        private const string c_LoadSnapshotCommandId = "IECPL.BlockLogic.ValueService.CreateSnapshot";
        private const string c_LoadSnapshotAsActualCommandId = "IECPL.BlockLogic.ValueService.LoadSnapshotAsActual";
        private const string c_LoadStartValueAsActualCommandId = "IECPL.BlockLogic.ValueService.LoadStartAsActual";
        /// <summary>
        /// Initializes a new instance of the <see cref="ValueServiceLoader"/> class.
        /// </summary>
        /// <param name="commandProcessor">The command processor.</param>
        public ValueServiceLoader(ICommandProcessor commandProcessor)
        {
            m_CommandProcessor = commandProcessor ?? throw new System.ArgumentNullException(nameof(commandProcessor));
        }

        /// <summary>
        /// Gets the relation name which is supported.
        /// </summary>
        protected override string RelationName
        {
            get
            {
                return "ValueService";
            }
        }

        /// <summary>
        /// Fires the actual browsing.
        /// </summary>
        protected override IBrowsableCollection OnGetChildren(
           IBrowsable parent,
           string relationName,
           BrowsableCollectionBehavior collectionBehavior)
        {
            var childParent = parent.AccessService<ICoreObject>();
            // The working context is looked up for the block rather than taken from the parent
            // browsable.
            var childParentWorkingContext = WorkingContext.FindWorkingContextForGivenObjects(new[] { childParent });

            IBrowsable child = new ValueService(parent, childParent, childParentWorkingContext);

            return new BrowsableCollection(new[] { child }, collectionBehavior);
        }

        /// <summary>
        /// Gets a value indicating whether this instance is resposible.
        /// </summary>
        /// <param name="command">The command.</param>
        public bool IsResponsible(ICommand command)
        {
            // Responsibility needs both a known command id and exactly one ValueService command
            // object.
            return TryGetRelayCommand(command, out var _);
        }

        /// <summary>
        /// Updates the UI
        /// </summary>
        /// <param name="command">The command.</param>
        /// <param name="updateUi">The UI to update.</param>
        public bool UpdateCommandUI(ICommand command, ICommandUIUpdate updateUi)
        {
            return false;
        }

        /// <summary>
        /// Execute the <paramref name="command" />.
        /// </summary>
        /// <param name="command">The <paramref name="command" /> to execute.</param>
        /// <returns>CommandResult</returns>
        public CommandResult Execute(ICommand command)
        {
            if (TryGetRelayCommand(command, out var relayCommand))
            {
                // The relay command runs synchronously through the command processor; only load
                // results with details are inspected.
                var commandResult = m_CommandProcessor.Execute(relayCommand).CommandResult;
                if (commandResult.ReturnValue is ActualValuesLoadDetails loadDetails)
                {
                    return ProcessLoadDetails(loadDetails);
                }
                // Commands without load details, such as snapshot creation, are reported as
                // handled whatever their result.
                return CommandResults.Handled();
            }
            return CommandResults.NotHandled();
        }

        private static CommandResult ProcessLoadDetails(ActualValuesLoadDetails loadDetails)
        {
            // Only a missing connection is turned into an error; other load error codes are still
            // reported as handled.
            if (loadDetails.ErrorCode == ActualValuesLoadErrors.NoConnection)
            {
                // A missing connection rolls back and surfaces the offline exception to the
                // caller.
                return CommandResults.ErrorRollback(null, EngineeringExceptionFactory.OfflineException());
            }
            return CommandResults.Handled();
        }

        /// <summary>
        /// Gets the undo behavior.
        /// </summary>
        /// <param name="command">The command.</param>
        public TargetUndoBehavior GetUndoBehavior(ICommand command)
        {
            // Relayed commands are not undoable through this target.
            return TargetUndoBehavior.No;
        }

        /// <summary>
        /// Creates the macro.
        /// </summary>
        /// <param name="command">The command.</param>
        public string CreateMacro(ICommand command)
        {
            return null;
        }

        /// <summary>
        /// Gets the name and description for a specific command context.
        /// </summary>
        /// <param name="command">The command.</param>
        /// <param name="simpleDescription">The simple description.</param>
        /// <param name="detailedDescription">The detailed description.</param>
        /// <param name="tooltipText">The tooltip information.</param>
        public void GetDescription(ICommand command, out MultiLanguageString simpleDescription,
           out MultiLanguageString detailedDescription, out MultiLanguageString tooltipText)

        {
            MultiLanguageString descriptionDetail = null;

            tooltipText = null;
            simpleDescription = detailedDescription = descriptionDetail;
        }

        /// <summary>
        /// Try to get the concerned block of a command
        /// </summary>
        /// <param name="command">the <paramref name="command"/> to examine the corresponding object</param>
        /// <param name="block">the core object if exists</param>
        /// <returns>true if the command refers to exactly one value service, otherwise false</returns>
        private bool TryGetBlock(ICommand command, out ICoreObject block)
        {
            // Commands on several objects, or on none, are not handled, as each relay command
            // targets a single block.
            if (command.CommandObjects.Count == 1)
            {
                if (command.CommandObjects[0] is ValueService valueService)
                {
                    block = valueService.GetService<ICoreObject>();
                    return true;
                }
            }
            block = null;
            return false;
        }

        private bool TryGetRelayCommand(ICommand command, out ICommand relayCommand)
        {
            switch (command.CommandID)
            {
                case c_LoadSnapshotCommandId:
                    if (TryGetBlock(command, out var block))
                    {
                        // this value service offers an alias to existing IECPL.BlockInterface.GetSnapshot command
                        relayCommand = m_CommandProcessor.CreateCommand("IECPL.BlockInterface.GetSnapshot", new[] { block });
                        // The block is set as context object as well as command object of the
                        // relayed command.
                        relayCommand.ContextObject = block;
                        return true;
                    }

                    break;

                case c_LoadSnapshotAsActualCommandId:
                    if (TryGetBlock(command, out var block2))
                    {
                        // this value service offers an alias to existing IECPL.BlockInterface.Opns.UpdateFromSnapshot command
                        relayCommand = m_CommandProcessor.CreateCommand("IECPL.BlockInterface.Opns.UpdateFromSnapshot", new[] { block2 });
                        relayCommand.ContextObject = block2;
                        return true;
                    }

                    break;
                case c_LoadStartValueAsActualCommandId:
                    if (TryGetBlock(command, out var block3))
                    {
                        // this value service offers an alias to existing IECPL.BlockInterface.Opns.UpdateFromStartValues command
                        relayCommand = m_CommandProcessor.CreateCommand("IECPL.BlockInterface.Opns.UpdateFromStartValues", new[] { block3 });
                        relayCommand.ContextObject = block3;
                        return true;
                    }

                    break;
            }

            // Unknown ids, or commands whose object is not a single ValueService, give no relay
            // command.
            relayCommand = null;
            return false;
        }
    }
}
