using System;
using System.Collections.Generic;
using System.Linq;
using Siemens.Automation.Basics;
using Siemens.Automation.CommonServices;
using Siemens.Automation.CommonServices.ClipboardService;
using Siemens.Automation.DomainModel;
using Siemens.Automation.ObjectFrame;
using Siemens.Welrator.PlcLanguages.Utilities.Toolbox.Extensions;
using Siemens.Welrator.Safety.Interface;
using Siemens.Welrator.Safety.Interface.FOM;
using Siemens.Welrator.Safety.Utilities.Common;

namespace Siemens.Welrator.Safety.Utilities.Commands
{
    /// <summary>
    /// Provides executions of copy, cut and paste commands.
    /// </summary>
    public static class CopyCutPasteCommandExecution
    {
        /// <summary>
        /// Names of Copy, Paste and Cut become part of command ids ("Common.Copy"), so renaming a
        /// member changes which command is created.
        /// </summary>
        private enum CopyPasteCommandId
        {
            Copy,
            Paste,
            Cut,
            CreateMultiMasterCopy
        }

        /// <summary>
        /// Copy and paste blocks with commands in a target folder. Creates only one entry in the change log, realizes undo support and check out handling.
        /// </summary>
        /// <param name="targetFolder">The target folder to paste the blocks into. This folder has to be modifiable (check out!)</param>
        /// <param name="viewWorkingContext">The viewWorkingContext.</param>
        /// <param name="objectsToCopy">The blocks or clipboardable folder objects to copy and paste.</param>
        public static void CopyAndPasteBlocksWithCommand(IFObject targetFolder, IWorkingContext viewWorkingContext, params ICoreObject[] objectsToCopy)
        {
            CopyOrCutAndPasteBlocksWithCommand(CopyPasteCommandId.Copy, CopyPasteCommandId.Paste, targetFolder,
                viewWorkingContext, objectsToCopy);
        }

        /// <summary>
        /// Copy and paste blocks with commands in a target folder. Creates only one entry in the change log, realizes undo support and check out handling.
        /// </summary>
        /// <param name="targetFolder">The target folder to paste the blocks into. This folder has to be modifiable (check out!)</param>
        /// <param name="viewWorkingContext">The viewWorkingContext.</param>
        /// <param name="objectsToCopy">The blocks to copy and paste.</param>
        public static void CopyAndPasteBlocksWithCommand(IFObject targetFolder, IWorkingContext viewWorkingContext, params IFObject[] objectsToCopy)
        {
            CopyOrCutAndPasteBlocksWithCommand(CopyPasteCommandId.Copy, CopyPasteCommandId.Paste, targetFolder,
                viewWorkingContext, objectsToCopy.Select(t => t.ExtractEncapsulatedCoreObject()));
        }

        /// <summary>
        /// Copy and paste folder with commands in a target folder.
        /// </summary>
        /// <param name="sourceFolder">The source folder to copy and paste</param>
        /// <param name="targetFolder">The target folder to paste the folder into. This folder has to be modifiable (check out!)</param>
        /// <param name="viewWorkingContext">The viewWorkingContext.</param>
        public static void CopyAndPasteFolderWithCommand(IFObject sourceFolder, IFObject targetFolder, IWorkingContext viewWorkingContext)
        {
            ICommandProcessor commandProcessor = GetCommandProcessor(viewWorkingContext);

            CopyOrCutAndPasteWithCommand(CopyPasteCommandId.Copy, CopyPasteCommandId.Paste,
                targetFolder, viewWorkingContext,
                new List<ICoreObject> { sourceFolder.ExtractEncapsulatedCoreObject() }, commandProcessor);
        }

        /// <summary>
        /// Cut and paste blocks with commands in a target folder. Creates only one entry in the change log, realizes undo support and check out handling.
        /// </summary>
        /// <param name="targetFolder">The target folder to paste the blocks into. This folder has to be modifiable (check out!)</param>
        /// <param name="viewWorkingContext">The viewWorkingContext.</param>
        /// <param name="objectsToCut">The blocks or clipboardable folder objects to cut and paste.</param>
        public static void CutAndPasteBlocksWithCommand(IFObject targetFolder, IWorkingContext viewWorkingContext, params IFObject[] objectsToCut)
        {
            CopyOrCutAndPasteBlocksWithCommand(CopyPasteCommandId.Cut, CopyPasteCommandId.Paste, targetFolder,
                viewWorkingContext, objectsToCut.Select(t => t.ExtractEncapsulatedCoreObject()));
        }

        /// <summary>
        /// Copy and paste blocks with commands in a target folder and creates a multi master copy in the case of an "reference project/library" case. Creates only one entry in the change log, realizes undo support and check out handling.
        /// </summary>
        /// <param name="targetFolder">The target folder to paste the multi master copies into. This folder has to be modifiable (check out!)</param>
        /// <param name="viewWorkingContext">The viewWorkingContext.</param>
        /// <param name="objectsToCopy">>The blocks or clipboardable folder objects to copy and paste.</param>
        public static void CopyAndPasteBlocksWithMultiMasterCopyCommand(IFObject targetFolder, IWorkingContext viewWorkingContext, params ICoreObject[] objectsToCopy)
        {
            CopyOrCutAndPasteBlocksWithCommand(CopyPasteCommandId.Copy, CopyPasteCommandId.CreateMultiMasterCopy, targetFolder,
                viewWorkingContext, objectsToCopy);
        }

        /// <summary>
        /// Copy and paste blocks without a command. Usage of this method is only recommended for "embedded" solution methods since commands have to be used otherwise. No check out handling!
        /// IMPORTANT! Go and save the encapsulated core objects from the interface objects BEFORE you execute another domain modification since all EncapsulatedObject-ICoreObject handles will be invalidated!
        /// </summary>
        /// <param name="coreContext">The core context that is used to copy from and to</param>
        /// <param name="folderToPasteBlockIn">The folder to paste to</param>
        /// <param name="blocksToCopy">The blocks to be pasted</param>        
        /// <exception cref="ArgumentNullException">Thrown when either <paramref name="coreContext"/>, <paramref name="blocksToCopy"/> or <paramref name="folderToPasteBlockIn"/> is null./></exception>        
        public static void CopyAndPasteBlockWithoutCommand(ICoreContext coreContext, IFObject folderToPasteBlockIn, params IFObject[] blocksToCopy)
        {
            if (coreContext == null)
            {
                throw new ArgumentNullException("coreContext");
            }

            if (blocksToCopy == null)
            {
                throw new ArgumentNullException("blocksToCopy");
            }

            if (folderToPasteBlockIn == null)
            {
                throw new ArgumentNullException("folderToPasteBlockIn");
            }

            // Distinct drops duplicate block entries, so the same block is never copied twice.
            coreContext.CopyObjects(
                blocksToCopy.Distinct().Select(t => t.ExtractEncapsulatedCoreObject()).ToArray(),
                folderToPasteBlockIn.ExtractEncapsulatedCoreObject()
            );
        }

        /// <summary>
        ///     Moves the source blocks / folders from a source folder untill a target folder without a command. Usage of this
        ///     method is only recommended for "embedded" solution methods since commands have to be used otherwise. No check out
        ///     handling!
        /// </summary>
        /// <param name="targetFolder">The target folder where the sourceObjects are moved to. Cannot be null.</param>
        /// <param name="sourceObjects">
        ///     List of source blocks which need to be moved to a target folder, which may also be nested in
        ///     another folder. Cannot be null.
        /// </param>
        public static void MoveBlockWithoutCommand(IFObject targetFolder, params IFObject[] sourceObjects)
        {
            if (targetFolder == null)
            {
                throw new ArgumentNullException("targetFolder");
            }

            if (sourceObjects == null)
            {
                throw new ArgumentNullException("sourceObjects");
            }

            // The move runs in the context of the target folder's core object, not in a context
            // passed in by the caller.
            targetFolder.ExtractEncapsulatedCoreObject().Context
                .MoveObjects(
                    sourceObjects.Select(t => t.ExtractEncapsulatedCoreObject()).ToArray(),
                    targetFolder.ExtractEncapsulatedCoreObject()
                );
        }

        /// <summary>
        /// Copy and paste blocks with commands in a target folder. Creates only one entry in the change log, realizes undo support and check out handling.
        /// </summary>
        /// <param name="copyOrCut">The <see cref="CopyPasteCommandId"/> to use</param>
        /// <param name="targetFolder">The target folder to paste the blocks into. This folder has to be modifiable (check out!)</param>
        /// <param name="viewWorkingContext">The viewWorkingContext.</param>
        /// <param name="objectToCopyOrCut">The blocks or clipboardable folder objects to copy and paste.</param>
        /// <param name="pasteId">The paste <see cref="CopyPasteCommandId"/>.</param>
        private static void CopyOrCutAndPasteBlocksWithCommand(CopyPasteCommandId copyOrCut, CopyPasteCommandId pasteId, IFObject targetFolder,
            IWorkingContext viewWorkingContext, IEnumerable<ICoreObject> objectToCopyOrCut)
        {
            var commandProcessor = GetCommandProcessor(viewWorkingContext);

            CopyOrCutAndPasteWithCommand(copyOrCut, pasteId, targetFolder, viewWorkingContext, objectToCopyOrCut,
                commandProcessor);
        }
        
        private static void CopyOrCutAndPasteWithCommand(CopyPasteCommandId copyOrCut, CopyPasteCommandId pasteId, IFObject referenceBlocksFolder, IWorkingContext viewWorkingContext, IEnumerable<ICoreObject> elementsToCopy, ICommandProcessor commandProcessor)
        {
            var clipboardService = (IClipboardService) viewWorkingContext.DlcManager.Load(Dlcs.ClipboardService);
            var copyCommand = CreateCopyPasteCommand(copyOrCut, viewWorkingContext, clipboardService, elementsToCopy.ToArray());
            commandProcessor.Execute(copyCommand);

            // Only the first element decides the paste path, so a mixed selection is treated by
            // the type of its first object. An empty selection makes First throw after the copy
            // command has already run.
            bool isMultiMasterCopyFolderCopy = elementsToCopy.First().GetObjectType().Id == LibraryMasterCopyData.TypeId;

            // A master copy folder is pasted through the library command that wraps an ordinary
            // paste command as its source, rather than by running that paste directly.
            if (isMultiMasterCopyFolderCopy)
            {
                using (var clipboardUtility = ClipboardUtility.CreateDestinationSiteUtility(viewWorkingContext))
                {
                    var pasteCommand = CreateCopyPasteCommand(pasteId, viewWorkingContext, clipboardService,
                        clipboardUtility.FormatterCache, referenceBlocksFolder.ExtractEncapsulatedCoreObject());

                    // pasting a multi master copy folder is not as easy as pasting other object types
                    var pasteFolderCommand = GetCommandProcessor(viewWorkingContext).CreateCommand("Common.Library.PasteMultipleMasterCopiesAndFolders");
                    // The arguments are reset here, so the extra arguments below must be added
                    // after this call.
                    InitArguments(clipboardUtility.FormatterCache, pasteFolderCommand);
                    pasteFolderCommand.Arguments.Add("alternateTarget", null);

                    pasteFolderCommand.Arguments.Add("sourceMasterCopiesAndFolders", elementsToCopy);
                    pasteFolderCommand.Arguments.Add("sourceCommand", pasteCommand);
                    pasteFolderCommand.Arguments.Add("sourceOperation", copyOrCut == CopyPasteCommandId.Cut ? Operation.Cut : Operation.Copy);
                    pasteFolderCommand.CommandObjects = new List<object> { referenceBlocksFolder.ExtractEncapsulatedCoreObject() };

                    commandProcessor.Execute(pasteFolderCommand);
                }
            }
            else if (pasteId == CopyPasteCommandId.CreateMultiMasterCopy && isMultiMasterCopyFolderCopy == false)
            {
                using (var clipboardUtility = ClipboardUtility.CreateDestinationSiteUtility(viewWorkingContext))
                {
                    var tmpPasteCommand = CreateCopyPasteCommand(pasteId, viewWorkingContext, clipboardService,
                        clipboardUtility.FormatterCache, referenceBlocksFolder.ExtractEncapsulatedCoreObject());

                    clipboardService.DefaultClipboardTarget.DoPasteExecute(tmpPasteCommand);
                }
            }
            else
            {
                // Plain copy or cut: a normal paste command runs into the target folder.
                var pasteCommand = CreateCopyPasteCommand(pasteId, viewWorkingContext, clipboardService,
                    referenceBlocksFolder.ExtractEncapsulatedCoreObject());

                commandProcessor.Execute(pasteCommand);
            }
            
            // The clipboard is cleared on every path that completes, so the copied objects do not
            // stay there for later pastes.
            clipboardService.ClearClipboard();
        }

        private static ICommand CreateCopyPasteCommand(CopyPasteCommandId commandId,
            IWorkingContext viewWorkingContext, IClipboardService clipboardService, params ICoreObject[] commandObjects)
        {
            return CreateCopyPasteCommand(commandId, viewWorkingContext, clipboardService, null, commandObjects);
        }

        private static ICommand CreateCopyPasteCommand(CopyPasteCommandId commandId,
            IWorkingContext viewWorkingContext, IClipboardService clipboardService,
            IFormatterCache formatterCache, params ICoreObject[] commandObjects)
        {
            var command = GetCommandProcessor(viewWorkingContext).CreateCommand(GenerateCommandId(commandId));

            InitArguments(formatterCache, command);

            InitCommandTarget(commandId, clipboardService, command);

            command.CommandObjects = new List<object>(commandObjects);

            return command;
        }

        private static void InitArguments(IFormatterCache formatterCache, ICommand command)
        {
            // IsTransactionBoundary false keeps each command inside the caller's transaction, so
            // the copy and paste together form one change log entry.
            command.Arguments = new NameObjectCollection { { "AskForValidation", "true" }, { "IsTransactionBoundary", false } };

            if (formatterCache != null)
            {
                command.Arguments.Add("FormatterCache", formatterCache);
            }
        }

        private static void InitCommandTarget(CopyPasteCommandId commandId, IClipboardService clipboardService, ICommand command)
        {
            // Cut and CreateMultiMasterCopy get no explicit command target and keep the default
            // one.
            switch (commandId)
            {
                case CopyPasteCommandId.Copy:
                    command.CommandTarget = clipboardService.CopyDefaultCommandTarget;
                    break;
                case CopyPasteCommandId.Paste:
                    command.CommandTarget = clipboardService.PasteDefaultCommandTarget;
                    break;
            }
        }

        /// <summary>
        /// CreateMultiMasterCopy lives in the "Application." namespace; the other ids are
        /// "Common.".
        /// </summary>
        private static string GenerateCommandId(CopyPasteCommandId id)
        {
            switch (id)
            {
                case CopyPasteCommandId.Copy:
                case CopyPasteCommandId.Paste:
                case CopyPasteCommandId.Cut:
                    return String.Format("Common.{0}", id);
                case CopyPasteCommandId.CreateMultiMasterCopy:
                    return String.Format("Application.{0}", id);
                default:
                    throw new InvalidOperationException("No command with the id: '" + id + "' could be found.");
            }
        }
        
        private static ICommandProcessor GetCommandProcessor(IWorkingContext viewWorkingContext)
        {
            return
                ((IWorkingContextDlcFacade)WorkingContextExtensionFacade.Instance).LoadDlc
                 <ICommandProcessor>(viewWorkingContext, Dlcs.CommandProcessor);
        }
    }
}
