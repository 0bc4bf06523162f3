/*
 * ImportDocument finds the external source folder of the unit that contains the target and creates
 * an external source there from the file with a Common.Create command. It then runs the
 * generate-blocks command on that source with the target as the group and removes the source with
 * Common.Delete. A step that finds no core object target, no folder or no created source ends the
 * import with an empty list. A user exception from either command becomes a
 * DocumentHandlerException carrying its message id; a failure without one continues to the return
 * value check.
 */
using Siemens.Automation.Basics;
using Siemens.Automation.Basics.Browsing;
using Siemens.Automation.CommonServices;
using Siemens.Automation.DomainModel;
using Siemens.Automation.ObjectFrame;
using Siemens.Automation.Openness.Mapper;
using Siemens.Welrator.Lang.Model.Blocks;
using Siemens.Welrator.Lang.ProgUnit.DOLInternal;
using Siemens.Welrator.PlcLanguages.BlockLogic.GenerateBlocksFromSource;
using Siemens.Welrator.PlcLanguages.Utilities.Toolbox;
using System.Collections.Generic;

namespace Siemens.Welrator.Lang.Openness.DOL.TypeLibrary.ImportSupport
{
    /// <summary>
    /// Imports a BRIVOBEX, AWL or UDT source by creating a temporary external source, generating blocks
    /// from it and deleting it again.
    /// </summary>
    internal class SingleDocumentImporter : DocumentImporterBase
    {
        public override IList<IBrowsable> ImportDocument(string fileFullPath, IBrowsable targetEnvironment, NameObjectCollection additionalParameters = null)
        {
            if (!(targetEnvironment is ICoreObject targetCoreObject))
            {
                return new List<IBrowsable>();
            }

            // Looked up by name among the unit's folders; a target outside a unit, or a unit
            // without that folder, gives null and so an empty result.
            var externalSourceFolder = GetExternalSourceGroup(targetCoreObject);
            if (externalSourceFolder == null)
            {
                return new List<IBrowsable>();
            }

            var workingContext = targetCoreObject.GetWorkingContext();

            var commandProcessor = (ICommandProcessor)workingContext.DlcManager.Load("Siemens.Automation.CommonServices.CommandProcessor");
            // The processor and this block command target are loaded once and shared by the create
            // and generate commands, while the delete command uses its own target.
            var commandTarget = (ICommandTarget)workingContext.DlcManager.Load("BlockLogic.BLBlockCommand");

            var externalSourceData = GetExternalSourceData(externalSourceFolder, fileFullPath,
                                                            workingContext, commandProcessor, commandTarget);
            if (externalSourceData == null)
            {
                return new List<IBrowsable>();
            }

            return GenerateBlocksFromSingleFile(commandProcessor, commandTarget, externalSourceData, targetCoreObject);
        }

        private static ICoreObject GetExternalSourceGroup(ICoreObject targetEnvironment)
        {

            var containingSwUnit = targetEnvironment.GetContainingUnit();
            return containingSwUnit?.CoreObject.FindByName(FolderParentData.Folders, "ExternalSourceFolder");

        }

        private static Automation.Basics.Browsing.IBrowsable GetExternalSourceData(ICoreObject externalSourceGroup,
                                string fileFullPath, IWorkingContext workingContext,
                                ICommandProcessor commandProcessor, ICommandTarget commandTarget)
        {

            // The folder is the command object, so the source is created inside it.
            var createExternalSourceCommand = commandProcessor.CreateCommand("Common.Create", new ICoreObject[] { externalSourceGroup });
            createExternalSourceCommand.Arguments["Mapper"] = workingContext.DlcResolver.Get<IMapperInstance>().GetMapper();
            createExternalSourceCommand.Arguments["Type"] = ExternalSourceData.FullName;

            // The source is named after the file without its extension and also receives the full
            // path; "Lib\Motor.awl" gives the name "Motor".
            IDictionary<string, object> createApplicationExternalSourceInfo = new Dictionary<string, object>() {
                {"Siemens.Automation.ObjectFrame.ICoreAttributes.Name",System.IO.Path.GetFileNameWithoutExtension(fileFullPath)},
                {"PathForCreation", fileFullPath} };

            createExternalSourceCommand.Arguments["Initializer"] = createApplicationExternalSourceInfo;
            createExternalSourceCommand.CommandTarget = commandTarget;

            var commandProcessorResult = commandProcessor.Execute(createExternalSourceCommand, CommandProcessingStrategy.Synchronous);
            var commandResult = commandProcessorResult.CommandResult;

            // Only a user exception is raised; a failed command without one falls through and, if
            // no browsable was returned, makes the method return null.
            if (commandResult.ReturnCode != CommandReturnCodes.Success)
            {
                var userException = commandResult.Exception as UserExceptionBase;
                if (userException != null)
                {
                    throw new DocumentHandlerException(userException, DocumentHandlerException.OfflineMessageCatalog,
                        userException.MessageId, commandResult.Exception.Message);
                }
            }

            var externalSourceData = commandResult.ReturnValue as IBrowsable;
            if (externalSourceData == null)
            {
                return null;
            }
            return externalSourceData;
        }

        private static IList<IBrowsable> GenerateBlocksFromSingleFile(ICommandProcessor commandProcessor,
            ICommandTarget commandTarget, Automation.Basics.Browsing.IBrowsable externalSourceData, ICoreObject targetFolder)
        {

            // The created source is the command object, and the target folder is passed as the
            // group for the generated blocks.
            var generateBlockFromSingleFileCommand = commandProcessor.CreateCommand("IECPL.BlockLogic.GenerateBlocksFromSingleFileOpennessWithParam",
                new Automation.Basics.Browsing.IBrowsable[] { externalSourceData });

            generateBlockFromSingleFileCommand.CommandTarget = commandTarget;

            List<KeyValuePair<string, object>> commandParameters = new List<KeyValuePair<string, object>>()
                                {
                                    new KeyValuePair<string, object>("groupName",
                                                    targetFolder),
                                    new KeyValuePair<string, object>("generateBlockOption",
                                                     GenerateBlockOption.GenerateBlockOption_AddAndReplaceFileAsServer)
                                };

            generateBlockFromSingleFileCommand.Arguments.Add("parameters", commandParameters);

            // Runs synchronously, so the result is known before the source is deleted.
            var commandProcessorResult = commandProcessor.Execute(generateBlockFromSingleFileCommand, CommandProcessingStrategy.Synchronous);

            var commandResult = commandProcessorResult.CommandResult;

            if (commandResult.ReturnCode != CommandReturnCodes.Success)
            {
                var userException = commandResult.Exception as UserExceptionBase;
                if (userException != null)
                {
                    // Deleted here because the throw below leaves the method before the shared
                    // delete call is reached.
                    DeleteExternalSourceData(externalSourceData, commandProcessor);
                    throw new DocumentHandlerException(userException, DocumentHandlerException.OfflineMessageCatalog,
                        userException.MessageId, commandResult.Exception.Message);
                }
            }

            // The temporary source is deleted once generation has been attempted, whether or not
            // it succeeded, and also before a user exception is thrown above.
            DeleteExternalSourceData(externalSourceData, commandProcessor);

            // Only the first created block is returned, even when generation produced several; a
            // null or empty collection gives an empty list.
            var createdBlocks = commandResult.ReturnValue as IBrowsableCollection;
            if (createdBlocks != null && createdBlocks.Count > 0)
            {
                // The result is an array, so callers get a fixed-size IList whose Add throws
                // NotSupportedException.
                return new IBrowsable[] { createdBlocks[0] };
            }
            return new List<IBrowsable>();
        }

        private static void DeleteExternalSourceData(Automation.Basics.Browsing.IBrowsable externalSourceData, ICommandProcessor commandProcessor)
        {
            var deleteExternalSourceCommand = commandProcessor.CreateCommand("Common.Delete", new Automation.Basics.Browsing.IBrowsable[] { externalSourceData });
            // The delete command's target is the core frame, loaded from the delete command's own
            // working context, not the block command target used to create and generate.
            deleteExternalSourceCommand.CommandTarget = deleteExternalSourceCommand.WorkingContext.DlcManager.Load("Siemens.Automation.ObjectFrame.CoreFrame") as ICommandTarget;

            // Uses the Execute overload without a processing strategy, and its result is not read.
            commandProcessor.Execute(deleteExternalSourceCommand);
        }
    }
}
