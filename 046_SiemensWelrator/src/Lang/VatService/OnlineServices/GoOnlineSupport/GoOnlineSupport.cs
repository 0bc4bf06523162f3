using System;
using System.Collections.Generic;
using Siemens.Automation.CommonServices;
using Siemens.Automation.Basics;
using Siemens.Automation.DomainModel;
using Siemens.Welrator.PlcLanguages.Online;
using Siemens.Welrator.PlcLanguages.VatService;
using Siemens.Welrator.Lang.VatService.CommandObservation;

namespace Siemens.Welrator.Lang.VatService.OnlineServices.GoOnlineSupport
{
    /// <summary>
    /// Class with utility methods regarding go online support of the variable table.
    /// </summary>
    internal class GoOnlineSupport
    {
        /// <summary>
        /// The online service instance to use.
        /// </summary>
        private ISplOnlineService OnlineService { get; }

        /// <summary>
        /// The command processor instance to use.
        /// </summary>
        private ICommandProcessor CommandProcessor { get; }

        /// <summary>
        /// The current working context.
        /// </summary>
        private IWorkingContext ViewWorkingContext { get; }

        /// <summary>
        /// The method to call if the online command fails
        /// </summary>
        private Action OnGoOnlineFails { get; }

        /// <summary>
        /// Creates a new instance of <see cref="GoOnlineSupport"/>.
        /// </summary>
        public GoOnlineSupport(ICommandProcessor commandProcessor,
                               ISplOnlineService onlineService, IWorkingContext viewWorkingContext, Action onGoOnlineFails)
        {
            // All four collaborators are required, so later members use them without null checks.
            if (commandProcessor == null)
                throw new ArgumentNullException(nameof(commandProcessor));
            if (onlineService == null)
                throw new ArgumentNullException(nameof(onlineService));
            if (viewWorkingContext == null)
                throw new ArgumentNullException(nameof(viewWorkingContext));
            if (onGoOnlineFails == null)
                throw new ArgumentNullException(nameof(onGoOnlineFails));

            CommandProcessor = commandProcessor;
            OnlineService = onlineService;
            OnGoOnlineFails = onGoOnlineFails;
            ViewWorkingContext = viewWorkingContext;
        }

        /// <summary>
        /// Sends the go-online command for the device's controller target. Returns false and calls
        /// the failure callback exactly once when either the return code or the online state check
        /// fails.
        /// </summary>
        public bool ExecuteGoOnlineCommandFor(IVatDevice vatDevice)
        {
            if (vatDevice == null)
                throw new ArgumentNullException(nameof(vatDevice));

            var returnValue = true;

            // This command id must match the id that EvaluateOnlineStateOfCommandObjects compares
            // against. Otherwise the state check is skipped and reports success.
            var goOnlineCommand = CommandProcessor.CreateCommand("Application.GoOnline");
            goOnlineCommand.WorkingContext = ViewWorkingContext;
            goOnlineCommand.CommandObjects = new List<Siemens.Automation.ObjectFrame.ICoreObject>() { vatDevice.ControllerTarget };
            // The command is reassigned to the instance returned by Execute, so both checks below
            // inspect the executed command.
            goOnlineCommand = CommandProcessor.Execute(goOnlineCommand);

            var goOnlineSucceed = ObserveGoOnlineCommand.EvaluateGoOnlineCommandReturnCode(goOnlineCommand);
            // The non-short-circuit &= always runs the state check, even when the return code has
            // already failed.
            goOnlineSucceed &= EvaluateOnlineStateOfCommandObjects(goOnlineCommand);

            if (!goOnlineSucceed)
            {
                returnValue = false;
                OnGoOnlineFails();
            }

            return returnValue;
        }

        /// <summary>
        /// Checks if the online command was successful.
        /// </summary>
        /// <param name="command">The command to get the online result from.</param>
        /// <returns>True command execution was successful.</returns>
        public bool EvaluateOnlineStateOfCommandObjects(ICommand command)
        {
            // Check if there are command objects.
            if (command != null && command.CommandID == "Application.GoOnline"
                && (command.CommandObjects != null) && command.CommandObjects.Count > 0)
            {
                // If any core object is still Connecting or has Failed, the whole command fails.
                // Entries that are not core objects are ignored.
                for (var i = 0; i < command.CommandObjects.Count; i++)
                {
                    if (command.CommandObjects[i] is Siemens.Automation.ObjectFrame.ICoreObject)
                    {
                        var coreObject = (Siemens.Automation.ObjectFrame.ICoreObject)command.CommandObjects[i];
                        if (TargetOnlineState.Connecting == OnlineService.GetOnlineState(coreObject) ||
                            TargetOnlineState.Failed == OnlineService.GetOnlineState(coreObject))
                        {
                            return false;
                        }
                    }
                }
            }
            // A null command, a different command id or an empty object list counts as success.
            return true;
        }
    }
}
