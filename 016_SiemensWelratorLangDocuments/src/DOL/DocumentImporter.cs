/*
 * Imports a single source file into a target folder. A syntax tree reader parses the file, and
 * parser and block errors go to a DocumentFeedbackLogger. The one block found is handed to an
 * import strategy chosen by its block class, and that strategy runs the import with the import
 * factory. Initialize must run before Import, because it creates the logger that every later step
 * writes to. On failure, deferred line-numbered messages are flushed in line order, a block or
 * data type failure message follows, and an empty ImportResult is returned. A separate path
 * creates named value types from raw file content through a command.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Siemens.Automation.Basics;
using Siemens.Automation.Basics.Extensions;
using Siemens.Automation.CommonServices;
using Siemens.Welrator.Common.Toolbox;
using Siemens.Welrator.Lang.DBE;
using Siemens.Automation.ObjectFrame;
using Siemens.Automation.ObjectFrame.Extensions;
using Siemens.Welrator.Lang.BlockInterface.DOLInternal.DbeImport;
using Siemens.Automation.DataExchange.Import;
using Siemens.Welrator.Lang.Model.ProgUnit;
using Siemens.Welrator.Lang.Toolbox;
using Siemens.Automation.Openness.Mapper.Exceptions;
using Siemens.Welrator.Lang.Blocks.Importer.DOLInternal;
using Siemens.Welrator.Lang.Documents.DOLInternal;
using Siemens.Welrator.Lang.Documents.DOLInternal.DocumentService;
using Siemens.Welrator.Lang.Documents.DOLInternal.TIA.DocumentService.Handles;
using Siemens.Welrator.Lang.Documents.DOL.ImportStrategy;
using Siemens.Welrator.Lang.ProgUnit.DOLInternal;
using BlockClass = Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem.BlockClass;

namespace Siemens.Welrator.Lang.Documents.DOL
{
    internal class DocumentImporter : IDocumentImporter
    {
        private DocumentFeedbackLogger m_FeedbackLogger;
        private IDocumentMessageService m_DocumentMessageService;
        private readonly IYamlParser m_YamlParser;
        private readonly IImportFactory m_ImportFactory;

        #region Constructor        
        public DocumentImporter(IImportFactory importFactory, IYamlParser yamlParser)
        {
            m_ImportFactory = importFactory;
            m_YamlParser = yamlParser;
        }
        #endregion

        #region Public methods
        public void Initialize(IFeedbackContext feedbackContext)
        {
            // Each call replaces the logger, so error counts start again at zero for the new
            // feedback context.
            m_FeedbackLogger = new DocumentFeedbackLogger(feedbackContext);
            m_DocumentMessageService = new DocumentMessageService(m_FeedbackLogger);
        }

        public IImportResult Import(IImportInfo importInfo)
        {
            if (importInfo.TargetFolder == null)
                throw new ArgumentNullException(nameof(importInfo.TargetFolder));
            if (string.IsNullOrEmpty(importInfo.FilePath))
                throw new ArgumentNullException(nameof(importInfo.FilePath));
            
            string absFilePathOfDefFile = importInfo.FilePath;

            // The reader is resolved from the application's working context, not from the target
            // folder's.
            ISyntaxTreeReader syntaxTreeReader = WorkingContext.ApplicationWorkingContextInBusinessLogic.DlcResolver.Get<ISyntaxTreeReader>();
            bool isSyntaxTreeReaderInitialized = syntaxTreeReader.Init(absFilePathOfDefFile, out List<DocumentMessage> syntaxErrorList);

            // A failed initialization returns an empty result without logging anything.
            if (!isSyntaxTreeReaderInitialized)
            {
                return new ImportResult();
            }
            
            // Parser messages that have a line number are deferred by the logger and are not shown
            // yet.
            foreach (DocumentMessage syntaxErrorMessage in syntaxErrorList)
            {
                m_FeedbackLogger.LogParserErrorMessage(syntaxErrorMessage);
            }

            MultiLingualTexts multiLingualTexts = null;
            IList<IBlockInformation> blockInformationList = new List<IBlockInformation>();

            // Blocks are read only when no parser message has error severity; warnings and
            // informational messages do not stop the import.
            if (syntaxErrorList != null)
            {
                if (!syntaxErrorList.Any(parserMessage => parserMessage.Severity == "Error"))
                {
                    blockInformationList = GetBlocksAndNamespaceForDocuments(syntaxTreeReader, out multiLingualTexts, importInfo, absFilePathOfDefFile);
                }
            }

            // The error count includes every parser message logged above, whatever its severity,
            // plus errors logged while reading blocks. Any of these ends the import here with an
            // empty result.
            if (blockInformationList.Count == 0 || m_FeedbackLogger.TotalNumberOfErrorsLogged > 0)
            {
                m_FeedbackLogger.LogInformation("ImportingUdtFromPathMessage", new[] { absFilePathOfDefFile });
                // Display all messages from .def file, in the order of ascending order of their linenumber and then display error of import failure.
                m_FeedbackLogger.LogAllMessagesFromDefFile();
                bool isProgramsBlocksFolder = IsProgramBlocksFolder(importInfo.TargetFolder);
                LogFeedbackError(absFilePathOfDefFile, isProgramsBlocksFolder);
                return new ImportResult();
            }

            // A file that defines two or more entities is refused with an exception, not with
            // feedback messages.
            if(blockInformationList.Count > 1)
                throw EngineeringExceptionFactory.NotSupportedException("FeedbackOpenness",
                    "Openness_Fbk_RestrictMultipleDefinitionOfEntitiesInSourceFileDuringImport");

            if (!importInfo.TargetFolder.GetBaseUnitData().GetObjectType().FullName.Contains(UnitData.FullName)
                && (blockInformationList[0].Pragmas.Any(x => x.AttributeName.Equals("S7_UnitAccess", StringComparison.CurrentCultureIgnoreCase))
                || !blockInformationList[0].Namespace.IsNullOrEmpty()))
            {
                throw EngineeringExceptionFactory.NotSupportedException("FeedbackOpenness", "Openness_Fbk_UnitAccessOrNamespaceNotAllowedInOldWorld");
            }
            
            // Only the single block is used. A block class that GetImportStrategy does not handle
            // throws NotSupportedException.
            IECPLObjectImportStrategy importStrategy = GetImportStrategy(importInfo.TargetFolder, blockInformationList[0], multiLingualTexts, importInfo.FilePath);
            return importStrategy.Import(m_ImportFactory);
        }

        /// <summary>
        /// Returns true only when the file exists and the command returned a document.
        /// importedObjects is always a new list and holds at most that one document handle. Unlike
        /// Import, nothing is logged on failure.
        /// </summary>
        public bool ImportNamedValueTypeDocuments(ICoreObject targetFolder, string selectedFilePath, out IList<ICoreObject> importedObjects)
        {
            string content;
            string fileName;
            const string commandProcessorTypeName = "Siemens.Automation.CommonServices.CommandProcessor";
            const string addCommandId = "IECPL.Documents.AddNewNamedValueType";
            const string viewId = "Siemens.Automation.FrameApplication.Navigation.Device.Tree";

            int errorCount = 0;
            importedObjects = new List<ICoreObject>();
            if (File.Exists(selectedFilePath))
            {
                using (StreamReader reader = new StreamReader(selectedFilePath))
                {
                    content = reader.ReadToEnd();
                }
                // The name passed to the command keeps its extension, so a selected file Speed.txt
                // gives the name Speed.txt.
                fileName = Path.GetFileName(selectedFilePath);
                //get the command processor as dlc resource service
                ICommandProcessor commandProcessor = targetFolder.GetWorkingContext().DlcManager.Load(commandProcessorTypeName) as ICommandProcessor;
                // Create new named value type
                var cmdCreateNewUDT = commandProcessor.CreateCommand(addCommandId);
                cmdCreateNewUDT.CommandObjects = new[] { targetFolder };
                cmdCreateNewUDT.Arguments.Add("Name", fileName);
                cmdCreateNewUDT.Arguments.Add("Content", content);
                cmdCreateNewUDT.Arguments.Add("Type", BlockClass.NamedValueType);
                cmdCreateNewUDT.Arguments.Add("ViewId", viewId);
                var commandResult = commandProcessor.Execute(cmdCreateNewUDT);
                // A null return value from the command is taken as failure.
                if (commandResult.CommandResult.ReturnValue == null)
                {
                    errorCount++;
                }
                else
                {
                    // A non-null return value must be an SplDocument; any other type throws
                    // InvalidCastException at this cast.
                    SplDocumentId documentId = ((SplDocument)commandResult.CommandResult.ReturnValue).Id;
                    ICoreObject document = targetFolder.GetWorkingContext().DlcResolver.Get<ISplDocumentHandleService>().TryGetDocumentHandle(documentId);

                    importedObjects.Add(document);
                }

                if (errorCount > 0)
                {
                    return false;
                }

                return true;
            }

            return false;
        }

        #endregion

        #region Private methods
        /// <summary>
        /// Builds the multilingual texts from the source file and the target folder's culture
        /// manager. The tree reader then produces block information from them and collects block
        /// errors and multilingual-text errors in a local collector. Collected errors are logged
        /// with no line number, so they appear at once and count toward TotalNumberOfErrorsLogged,
        /// which Import checks next.
        /// </summary>
        private IList<IBlockInformation> GetBlocksAndNamespaceForDocuments(ISyntaxTreeReader treeReader, out MultiLingualTexts multiLingualTexts, IImportInfo importInfo, string sourceFilePath)
        {
            var blockMessageCollector = new DocumentMessageCollector();

            bool isProgramsBlocksFolder = IsProgramBlocksFolder(importInfo.TargetFolder);
            IList<IBlockInformation> blockInformationList = new List<IBlockInformation>();
            try
            {
                var multiLingualTextExtractor = new MultiLingualTextExtractor(m_YamlParser);
                ICultureManager cultureManager = CommentUtilities.GetCultureManager(importInfo.TargetFolder.Context);
                multiLingualTexts = multiLingualTextExtractor.GetResourceNodes(sourceFilePath, importInfo.ImportOptions, cultureManager);
                blockInformationList = treeReader.GetBlocksAndNamespaceForDocuments(multiLingualTexts, blockMessageCollector);

                // Multilingual-text errors refer to the companion resource file, which is the
                // source path with its extension replaced: Motor.def becomes Motor.s7res in the
                // same folder. That path is appended as the last message parameter, changing the
                // collector's message in place.
                var resourceFileName = Path.ChangeExtension(sourceFilePath, ".s7res");

                foreach (var documentMessage in blockMessageCollector.GetMlcErrorMessages())
                {
                    documentMessage.Parameters.Add(resourceFileName);
                    m_FeedbackLogger.LogError(documentMessage.MessageId, documentMessage.Parameters.ToArray());
                }

                foreach (var documentMessage in blockMessageCollector.GetBlockRelatedErrorMessages())
                {
                    m_FeedbackLogger.LogError(documentMessage.MessageId, documentMessage.Parameters.ToArray());
                }

            }
            catch (UserException exception)
            {
                // The exception's parameters are converted to strings with the current culture.
                // The same information and failure messages that Import logs follow. The exception
                // is then rethrown under the FeedbackDocuments category with the original as its
                // inner exception, so Import is left before its own failure logging.
                m_FeedbackLogger.LogError(exception.MessageId, exception.MessageParameters?.Select(
                    msgParam => msgParam.ToString(System.Globalization.CultureInfo.CurrentCulture))
                                .ToArray());
                m_FeedbackLogger.LogInformation("ImportingUdtFromPathMessage", new[] { sourceFilePath });
                LogFeedbackError(sourceFilePath, isProgramsBlocksFolder);
                throw new UserException("FeedbackDocuments", exception.MessageId, exception.MessageParameters?.ToArray(), exception);
            }

            return blockInformationList;
        }

        /// <summary>
        /// The failure message depends only on the target folder: a program blocks folder gets the
        /// block message, and any other folder gets the user data type message.
        /// </summary>
        private void LogFeedbackError(string sourceFilePath, bool isProgramsBlocksFolder)
        {
            if (isProgramsBlocksFolder)
            {
                m_FeedbackLogger.LogError("ImportBlockFailedMessage", new[] { "Program block, file Content has some discrepancies" });
            }
            else
            {
                m_FeedbackLogger.LogError("ImportUdtFailedMessage", new[] { "User data type, file Content has some discrepancies" });
            }
        }

        /// <summary>
        /// Data blocks and user data types each have their own strategy, and function blocks,
        /// global function blocks and functions share the code block strategy. Every strategy
        /// receives the same logger, so its errors count in the same totals.
        /// </summary>
        private IECPLObjectImportStrategy GetImportStrategy(ICoreObject targetObject, IBlockInformation blockInformation, MultiLingualTexts multiLingualTexts, string filePath)
        {
            switch (blockInformation.BlockType)
            {
                case BlockClass.DataBlock:
                    return new DataBlockImportStrategy(targetObject, blockInformation, multiLingualTexts, m_FeedbackLogger, filePath);

                case BlockClass.UserDataType:
                    return new UserDataTypeImportStrategy(targetObject, blockInformation, multiLingualTexts, m_FeedbackLogger, filePath);

                case BlockClass.FunctionBlock:
                case BlockClass.GlobalFunctionBlock:
                case BlockClass.Function:
                    return new CodeBlockImportStrategy(targetObject, blockInformation, multiLingualTexts, m_FeedbackLogger,
                        filePath);

                default:
                    throw new NotSupportedException();
            }
        }

        /// <summary>
        /// True only for a FolderData object whose subtype starts with ProgramBlocksFolder
        /// (ordinal, so a suffix also matches) or is exactly ProgramResourcesFolder. Any other
        /// object type gives false without reading the subtype.
        /// </summary>
        private bool IsProgramBlocksFolder(ICoreObject parent)
        {
            if (parent.GetObjectType().Id != Automation.DomainModel.FolderData.TypeId)
            {
                return false;
            }

            var objectSubType = parent.GetCoreSubtype();
            return objectSubType.StartsWith("ProgramBlocksFolder", StringComparison.Ordinal) || objectSubType == "ProgramResourcesFolder";
        }
        #endregion
    }
}
