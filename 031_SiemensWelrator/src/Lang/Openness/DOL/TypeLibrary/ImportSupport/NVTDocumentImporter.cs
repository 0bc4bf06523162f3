/*
 * Imports a named value type document by running a create-from-documents command through the
 * command processor of the target's working context. The target must be a core object inside a
 * controller, or an empty list is returned, and a controller that is not a plus PLC is refused
 * with an exception. The command gets the file's directory and its name without extension, and its
 * return value, when it is a list of core objects, becomes the result.
 */
using Siemens.Automation.Basics;
using Siemens.Automation.Basics.Browsing;
using Siemens.Automation.CommonServices;
using Siemens.Automation.DataExchange.Import;
using Siemens.Automation.ObjectFrame;
using Siemens.Welrator.Common.Toolbox;
using Siemens.Welrator.PlcLanguages.Utilities;
using System.Collections.Generic;
using System.IO;
using System.Linq;

namespace Siemens.Welrator.Lang.Openness.DOL.TypeLibrary.ImportSupport
{
    internal class NVTDocumentImporter : DocumentImporterBase
    {
        private const string c_CommandIdForCreateFromDocumentsOfNvtType = "Openness.ProjectLibrary.CreateFromDocuments.NamedValueType";
        /// <summary>
        /// Loaded by this name from the working context to serve as the command's target.
        /// </summary>
        private const string c_ImportCommandTarget = "Siemens.Simatic.Lang.Openness.DOL.Document.ImportDocumentsCommandTarget";

        public override IList<IBrowsable> ImportDocument(string fileFullPath, IBrowsable targetEnvironment, NameObjectCollection additionalParameters = null)
        {
            var createdBrowsables = new List<IBrowsable>();
            // A target that is not a core object yields an empty list rather than an error.
            if (!(targetEnvironment is ICoreObject targetCoreObject))
            {
                return createdBrowsables;
            }

            var controllerCoreObject = IecplUtilitiesFacade.Instance.GetControllerTarget(targetEnvironment);
            if (controllerCoreObject == null)
            {
                // we are not in controller context
                return createdBrowsables;
            }

            // Check the environment validity
            if (!IecplUtilitiesFacade.Instance.IsPlusPLC(controllerCoreObject))
            {
                throw new DocumentHandlerException(DocumentHandlerException.OfflineMessageCatalog,
                                                    "Openness_FeedBack_ImportNotAllowedForClassicCpuSimaticSD");
            }

            // The working context supplies both the command processor and the command target used
            // in ExecuteImport.
            var workingContext = targetCoreObject.GetWorkingContext();

            //Execute Create as group
            var commandResult = ExecuteImport(fileFullPath, workingContext, targetCoreObject);

            // Only a user exception is rethrown; a failure without one, or with another kind of
            // exception, goes on to the return value check.
            if (commandResult.ReturnCode != CommandReturnCodes.Success)
            {
                var userException = commandResult.Exception as UserExceptionBase;
                if (userException != null)
                {
                    throw commandResult.Exception;
                }
            }

            // Any return value other than a List<ICoreObject>, including null, gives an empty
            // result.
            var coreObjects = commandResult.ReturnValue as List<ICoreObject>;
            if (coreObjects == null)
            {
                return createdBrowsables;
            }

            // Each element is cast with as, so a core object that is not an IBrowsable is added as
            // null.
            createdBrowsables.AddRange(coreObjects.Select(coreObject => coreObject as IBrowsable));

            return createdBrowsables;
        }

        private static CommandResult ExecuteImport(string fileFullPath, IWorkingContext workingContext,
                                                    ICoreObject targetEnvironmentCoreObject)
        {
            // The command processor is loaded by its name from the working context's DlcManager.
            var commandProcessor = workingContext.DlcManager.Load("Siemens.Automation.CommonServices.CommandProcessor") as ICommandProcessor;

            // Execute the create as group command
            var nonversionedCreateCommand = commandProcessor.CreateCommand(c_CommandIdForCreateFromDocumentsOfNvtType);

            // Parameters are name/value pairs; for "Lib\Speed.xml" they are the directory "Lib"
            // and the name "Speed", together with the import-to-not-existing-structures option.
            nonversionedCreateCommand.Arguments["Parameters"]
                = new List<KeyValuePair<string, object>>() {
                                    new KeyValuePair<string, object>("directoryInfo",
                                    new DirectoryInfo(Path.GetDirectoryName(fileFullPath))),
                                    new KeyValuePair<string, object>("fileNameWithoutExtension",
                                    Path.GetFileNameWithoutExtension(fileFullPath)),
                                    new KeyValuePair<string, object>("importDocumentOptions",
                                    ImportOptions.ImportToNotExistingStructures)};
            // The target core object is the single object the command acts on.
            nonversionedCreateCommand.CommandObjects
                = new List<object>() { targetEnvironmentCoreObject };

            nonversionedCreateCommand.CommandTarget = workingContext.DlcManager.Load(c_ImportCommandTarget, true) as ICommandTarget;
            // Runs synchronously, so the command result is complete when it is returned.
            var commandProcessorResult = commandProcessor.Execute(nonversionedCreateCommand, CommandProcessingStrategy.Synchronous);

            return commandProcessorResult.CommandResult;
        }
    }
}
