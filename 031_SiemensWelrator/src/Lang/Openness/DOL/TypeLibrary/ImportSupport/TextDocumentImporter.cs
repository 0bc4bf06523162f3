/*
 * Imports a text document as library types into a target folder by running the generic
 * "Documents.Import" command. ImportDocument checks that the target is a core object below a
 * controller of the PlusPLC kind. ExecuteImport then builds and runs the command with a freshly
 * initialized feedback context, and the created core objects are returned as browsables. After
 * each run the feedback messages are stored in m_transferResult, which GetTransferResult hands to
 * the base class.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Siemens.Automation.Basics;
using Siemens.Automation.Basics.Browsing;
using Siemens.Automation.CommonServices;
using Siemens.Automation.CommonServices.Library;
using Siemens.Automation.CommonServices.Library.Support;
using Siemens.Automation.ObjectFrame;
using Siemens.Welrator.Common.Toolbox;
using Siemens.Welrator.PlcLanguages.Utilities;
using Siemens.Welrator.Lang.Openness.DOL.DOL.Openness.TypeLibrary;
using ICommand = Siemens.Automation.CommonServices.ICommand;
using ICommandProcessor = Siemens.Automation.CommonServices.ICommandProcessor;
using ICommandTarget = Siemens.Automation.CommonServices.ICommandTarget;
using UserExceptionBase = Siemens.Automation.CommonServices.UserExceptionBase;

namespace Siemens.Welrator.Lang.Openness.DOL.TypeLibrary.ImportSupport
{
    /// <summary>
    /// Provides functionality to import S7DCL and BRIVOBEX document as type library
    /// </summary>
    internal class TextDocumentImporter : DocumentImporterBase
    {
        #region Constants

        private const String c_ImportCommandId = "Documents.Import";
        private const String c_FeedbackContextServiceId = "Siemens.Automation.CommonServices.FeedbackService";
        private const String c_ImportCommandTarget = "Siemens.Simatic.Lang.Documents.UI.CommandHandling.DocumentsImportCommandTarget";
        #endregion

        #region Data fields

        /// <summary>
        /// Null until the first import has run, and each import replaces it with the messages of
        /// that run.
        /// </summary>
        private BaseTransferResult m_transferResult;
        #endregion

        #region Public methods

        /// <summary>
        /// Imports the document.
        /// </summary>
        /// <param name="fileFullPath">The file full path.</param>
        /// <param name="targetEnvironment">The Browsable object.</param>
        /// <param name="additionalParameters">Options used for the library type import.</param>
        /// <returns></returns>
        public override IList<IBrowsable> ImportDocument(string fileFullPath, IBrowsable targetEnvironment, NameObjectCollection additionalParameters = null)
        {
            // The target must be a core object, and otherwise an empty list is returned and
            // nothing is imported.
            var result = new List<IBrowsable>();
            var targetEnvironmentCoreObject = targetEnvironment as ICoreObject;
            if (targetEnvironmentCoreObject == null)
            {
                return result;
            }
            ICoreObject controllerTarget = IecplUtilitiesFacade.Instance.GetControllerTarget(targetEnvironment);
            if (controllerTarget == null)
            {
                return result;
            }
            // A controller that is not a PlusPLC is rejected by throwing DocumentHandlerException,
            // unlike the two cases above, which return an empty list.
            if (!IecplUtilitiesFacade.Instance.IsPlusPLC(controllerTarget))
            {
                throw new DocumentHandlerException("FeedbackOpenness", "Openness_FeedBack_ImportNotAllowedForClassicCpuSimaticSD");
            }

            IWorkingContext workingContext = targetEnvironmentCoreObject.GetWorkingContext();
            CommandResult importCommandResult = ExecuteImport(fileFullPath, workingContext, targetEnvironmentCoreObject, additionalParameters);

            // Only a UserExceptionBase carried by a non-Handled result is rethrown. A failure
            // without an exception, or with another exception type, falls through and returns
            // whatever objects the result holds.
            if (importCommandResult.ReturnCode != CommandReturnCodes.Handled)
            {
                var e = importCommandResult.Exception as UserExceptionBase;
                if (e != null)
                {
                    throw importCommandResult.Exception;
                }
            }

            // Here we should get the import library result.
            List<ICoreObject> resultList = importCommandResult.ReturnValue as List<ICoreObject>;

            // The return value is expected to be a List<ICoreObject>, and any other type leaves
            // the list empty. Because of the as cast, items that are not IBrowsable are added as
            // null entries.
            if (!(resultList == null))
            {
                result.AddRange(
                    from ICoreObject coreObject in resultList
                    select coreObject as IBrowsable);
            }

            return result;
        }
        #endregion

        #region Private methods

        /// <summary>
        /// Executes the import.
        /// </summary>
        /// <param name="fileFullPath">The file full path.</param>
        /// <param name="workingContext">The VelraRaalContainer</param>
        /// <param name="targetEnvironmentCoreObject">The target environment core object.</param>
        /// <param name="additionalParameters">Options used for the library type import.</param>
        /// <returns>
        /// The CommandResult of the import process.
        /// </returns>
        private CommandResult ExecuteImport(string fileFullPath, IWorkingContext workingContext, ICoreObject targetEnvironmentCoreObject, NameObjectCollection additionalParameters)
        {
            // The active message list of the default feedback context is initialized before the
            // command runs, so the messages collected afterwards belong to this import.
            var feedbackContext = ((IFeedbackService)workingContext.DlcManager.Load(c_FeedbackContextServiceId)).DefaultContext;
            feedbackContext.InitActiveMessageList();
            var commandProcessor = workingContext.DlcManager.Load("Siemens.Automation.CommonServices.CommandProcessor") as ICommandProcessor;
            var command = commandProcessor.CreateCommand(c_ImportCommandId);
            command.Arguments["TargetFolder"] = targetEnvironmentCoreObject;
            command.Arguments["SelectedFile"] = fileFullPath;
            // Text documents are always imported with the named-value-type flag set to false.
            command.Arguments.Add("isNamedValueTypeDocument", false);
            command.Arguments["FeedbackContext"] = feedbackContext;
            if (additionalParameters != null)
            {
                object libraryImportOptionsTmp = additionalParameters["LibraryImportOption"];
                // Import options are passed on only when the "LibraryImportOption" entry holds a
                // LibraryImportOptions value other than None, and otherwise the command runs
                // without that argument.
                if (libraryImportOptionsTmp is LibraryImportOptions)
                {
                    var libraryImportOptions = (LibraryImportOptions)libraryImportOptionsTmp;
                    if (libraryImportOptions != LibraryImportOptions.None)
                    {
                        command.Arguments["ImportDocumentOptions"] = libraryImportOptions;
                    }
                }
            }
            // The command target is set explicitly from the DLC named by c_ImportCommandTarget,
            // and a loaded object that is not an ICommandTarget leaves it null.
            command.CommandTarget = workingContext.DlcManager.Load(c_ImportCommandTarget, true) as ICommandTarget;
            var commandResult = commandProcessor.Execute(command, CommandProcessingStrategy.Execute);
            // Feedback is captured right after Execute returns, whatever the return code, so
            // GetTransferResult also carries the messages of an unsuccessful import.
            PopulateBaseTransferResult(feedbackContext);
            return commandResult.CommandResult;
        }

        #endregion

        #region Overridden Methods

        protected override BaseTransferResult GetTransferResult()
        {
            return m_transferResult;
        }

        #endregion

        /// <summary>
        /// Populate the internal tranfer result with data available in the feedback context.
        /// </summary>
        /// <param name="feedbackContext"></param>
        private void PopulateBaseTransferResult(IFeedbackContext feedbackContext)
        {
            // Replaces any earlier transfer result with one built from the messages currently held
            // by the given feedback context.
            m_transferResult = FeedbackMessageHelper.GetFeedbackMessages(feedbackContext);
        }
    }
}
