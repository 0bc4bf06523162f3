/*
 * Handles the Openness command that creates a code block from a library master copy by delegating
 * to the engineering library's paste command. Execute reads the master copy from the Parameters
 * list and the target folder from the first command object. It rejects master copies that contain
 * a folder, then runs the paste synchronously with the copy mode and target. A failed paste is
 * returned unchanged. On success, one block is picked from the results, skipping coded failsafe
 * blocks when there are several.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Siemens.Automation.CommonServices;
using Siemens.Automation.Basics.Browsing;
using Siemens.Automation.Basics;
using Siemens.Automation.ObjectFrame;
using Siemens.Automation.DomainModel;
using Siemens.Automation.CommonServices.Library;
using Siemens.Automation.CommonServices.Library.Interfaces;
using Siemens.Automation.CommonServices.Library.CommandHandling.Openness;

namespace Siemens.Welrator.PlcLanguages.BlockLogic.Openness.MasterCopy
{
    internal sealed class CreateFromMasterCopyCommandHandler
    {
        /// <summary>
        /// Public command ID of this handler; the private constants below are argument keys and
        /// values for the delegated paste command and feedback message IDs.
        /// </summary>
        public const string CommandId = "IECPL.BlockLogic.Library.CreateCodeBlockFromMasterCopy";

        private const string s_CommandPasteMasterCopy = "Engineering.Library.PasteMasterCopy";
        private const string s_CopyTo = "CopyTo";
        private const string s_ParameterCopyMode = "copyMode";
        private const string s_ArgumentTarget = "target";
        private const string s_ArgumentActionName = "ActionName";
        private const string s_ArgumentParameters = "Parameters";
        private const string s_ArgumentMapper = "Mapper";
        private const string s_MasterCopy = "sourceMasterCopy";

        private const string s_MsgId_CannotCopyToProjectInvalidCopyLocation = "Opns_Fbk_CannotCopyToProjectInvalidCopyLocation";
        private const string s_MsgId_CreateFromMasterCopyFailed = "Opns_Fbk_CreateFromMasterCopyFailed";
        private const string s_MsgId_ArgumentNull = "Opns_Fbk_ArgumentNull";

        private readonly ICommandProcessor m_CommandProcessor;

        public CreateFromMasterCopyCommandHandler(ICommandProcessor commandProcessor)
        {
            if (commandProcessor == null)
            {
                throw new ArgumentNullException(nameof(commandProcessor));
            }

            m_CommandProcessor = commandProcessor;
        }

        /// <summary>
        /// Checks run in the order master copy, target folder, folder content. A missing master
        /// copy yields a failed result, while a missing or non-core-object target throws instead.
        /// </summary>
        public CommandResult Execute(ICommand command)
        {
            var masterCopyObject = GetMasterCopy(command);
            if (masterCopyObject == null)
            {
                return CreateCommandResultInCaseOfError(s_MsgId_ArgumentNull);
            }
            var targetFolder = command.CommandObjects[0] as ICoreObject;
            if (targetFolder == null)
            {
                throw new ArgumentException("The passed command need to contain the program blocks folder. But it was null.");
            }

            // Any folder in the master copy ends the command with the invalid-copy-location
            // message before anything is pasted.
            if(MasterCopyContainsFolder(masterCopyObject))
            {
                return CreateCommandResultInCaseOfError(s_MsgId_CannotCopyToProjectInvalidCopyLocation);
            }

            var pasteMasterCopyCommand = ExecuteEngineeringLibraryPasteMasterCopy(targetFolder, 
                                                                                    command.Arguments, 
                                                                                    masterCopyObject);
            var pasteMasterCopyCommandResult = pasteMasterCopyCommand.CommandResult;
            if (pasteMasterCopyCommandResult.ReturnCode != CommandReturnCodes.Successful)
            {
                return pasteMasterCopyCommandResult;
            }

            //use only returned block which is not an instance of a Code-failsafe block 
            var resultCollection = pasteMasterCopyCommandResult.ReturnValue as IBrowsableCollection;
            // A successful paste that returns no collection, or an empty one, is still treated as
            // a failure.
            if (resultCollection == null || resultCollection.Count == 0)
            {
                return CreateCommandResultInCaseOfError(s_MsgId_CreateFromMasterCopyFailed);
            }

            var browsableElement = GetReturnValue(resultCollection);

            return new CommandResult(CommandReturnCodes.Successful, browsableElement);
        }

        /// <summary>
        /// Marks the command as part of the undo scope.
        /// </summary>
        public TargetUndoBehavior GetUndoBehavior()
        {
            return TargetUndoBehavior.AffectsUndoScope;
        }

        private ICoreObject GetMasterCopy(ICommand command)
        {
            // When no pair has the sourceMasterCopy key, FirstOrDefault yields a default pair
            // whose Value is null, which Execute turns into the ArgumentNull failure.
            var parameters = command.Arguments[s_ArgumentParameters] as IList<KeyValuePair<string, object>>;
            var masterCopyPair = parameters.FirstOrDefault(item => item.Key == s_MasterCopy);

            return (ICoreObject)masterCopyPair.Value;
        }

        private bool MasterCopyContainsFolder(ICoreObject masterCopyObject)
        {
            // Walks the core objects the master copy holds and stops at the first folder.
            var sourceMasterCopy = ServiceProviderHelper.AccessService<IMasterCopy>(masterCopyObject);
            var coreObjects = sourceMasterCopy.GetCoreObjectContent();
            foreach (var coreObject in coreObjects)
            {
                if (coreObject.IsTypeOf(FolderData.FullName))
                {
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// Wraps the message ID in a UserException of the FeedbackOpenness group, with no message
        /// arguments, on a Failed result.
        /// </summary>
        private CommandResult CreateCommandResultInCaseOfError(string messageId)
        {
            return new CommandResult(CommandReturnCodes.Failed)
            {
                Exception = new UserException("FeedbackOpenness", messageId, (MultilingualText[])null)
            };
        }

        private Automation.CommonServices.ICommand ExecuteEngineeringLibraryPasteMasterCopy(
            ICoreObject targetFolder,
            NameObjectCollection arguments,
            ICoreObject masterCopyObject)
        {
            //create command and set parameters. Execute it
            var pasteMasterCopyCommand = m_CommandProcessor.CreateCommand(s_CommandPasteMasterCopy);
            // The paste command gets the incoming arguments, and the master copy is both its
            // context object and its only command object.
            pasteMasterCopyCommand.Arguments = arguments;
            pasteMasterCopyCommand.ContextObject = masterCopyObject;
            pasteMasterCopyCommand.CommandObjects = new object[] { pasteMasterCopyCommand.ContextObject };
            pasteMasterCopyCommand.Arguments[s_ArgumentActionName] = s_CopyTo;
            // Only the first copyMode entry counts, and OverwriteOrAdd is used when there is none.
            // The mode is read from the incoming Parameters before the paste command's Parameters
            // entry is replaced below.
            var copyMode = MasterCopyMode.OverwriteOrAdd; //=default
            foreach (var parameter in arguments[s_ArgumentParameters] as IList<KeyValuePair<string, object>>)
            {
                if (parameter.Key == s_ParameterCopyMode)
                {
                    copyMode = (MasterCopyMode)parameter.Value;
                    break;
                }
            }
            // The paste command's Parameters hold only the copy mode and the target, because the
            // master copy is passed as the context object.
            pasteMasterCopyCommand.Arguments[s_ArgumentParameters] = new List<KeyValuePair<string, object>>
            {
                new KeyValuePair<string, object>(s_ParameterCopyMode, copyMode),
                new KeyValuePair<string, object>(s_ArgumentTarget, targetFolder)
            };
            return m_CommandProcessor.Execute(pasteMasterCopyCommand, CommandProcessingStrategy.Sync);
        }

        private IBrowsable GetReturnValue(IBrowsableCollection resultCollection)
        {
            // A single result is returned as is, without the failsafe check.
            if (resultCollection.Count == 1)
            {
                return resultCollection[0];
            }
            // Among several results the first one that is not a coded failsafe block wins; if
            // every result is one, the method throws.
            foreach (IBrowsable resultBrowsable in resultCollection)
            {
                if (!IsCodedFailsafeBlock(resultBrowsable as IBlock))
                {
                    return resultBrowsable;
                }
            }

            throw new InvalidOperationException("Paste command returned no error but its return value is empty!");
        }

        private bool IsCodedFailsafeBlock(IBlock block)
        {
            return InternalUtilities.IsCodedFailsafeBlock(block);
        }
    }
}
