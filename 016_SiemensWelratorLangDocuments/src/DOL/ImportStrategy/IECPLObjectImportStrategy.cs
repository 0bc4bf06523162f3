using Siemens.Automation.Basics;
using Siemens.Automation.DomainModel;
using Siemens.Automation.DomainObject.ObjectFrameLegacy;
using Siemens.Automation.ObjectFrame;
using Siemens.Automation.ObjectFrame.BusinessLogic;
using Siemens.Automation.Openness.Mapper.Exceptions;
using Siemens.Welrator.Common.Toolbox;
using Siemens.Welrator.Lang.Blocks.Importer.DOLInternal;
using Siemens.Welrator.Lang.BlockInterface.DOLExternal;
using Siemens.Welrator.Lang.BlockInterface.DOLInternal.DbeImport;
using Siemens.Welrator.Lang.DBE;
using Siemens.Welrator.Lang.Documents.DACPrivate;
using Siemens.Welrator.Lang.Documents.DOLInternal;
using Siemens.Welrator.Lang.Documents.DOLInternal.DbeImport;
using Siemens.Welrator.Lang.Model.Blocks;
using Siemens.Welrator.Lang.Model.Idents;
using Siemens.Welrator.Lang.Model.ProgUnit;
using Siemens.Welrator.Lang.PLInternal.BlockInterface;
using Siemens.Welrator.Lang.Platform.DOLInternal.Namespaces.NameConstraint;
using Siemens.Welrator.Lang.ProgUnit.DOLInternal;
using Siemens.Welrator.Lang.ResourceHandling.DOLInternal;
using Siemens.Welrator.Lang.SwTarget.DOLExternal;
using Siemens.Welrator.Lang.SwTarget.DOLExternal.SwTarget;
using Siemens.Welrator.Lang.Symbols.DOLInternal.SemanticModel;
using Siemens.Welrator.Lang.Toolbox;
using Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem;
using Siemens.Welrator.PlcLanguages.BlockLogic;
using Siemens.Welrator.PlcLanguages.Public.BlockInterface;
using Siemens.Welrator.PlcLanguages.Utilities;
using Siemens.Welrator.PlcLanguages.Utilities.Toolbox.Extensions;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;


namespace Siemens.Welrator.Lang.Documents.DOL.ImportStrategy
{

    /// <summary>
    /// Holds the inputs for one import; ImportFactory is assigned by Import and the message
    /// collector lives as long as the instance, so an instance is meant for a single file.
    /// </summary>
    internal abstract class IECPLObjectImportStrategy
    {
        /// <summary>
        /// Receives the new object and also decides, through IsProgramBlocksFolder, whether a block
        /// or a data type is created.
        /// </summary>
        private readonly ICoreObject m_TargetFolder;

        protected readonly IBlockInformation BlockInformation;

        protected readonly MultiLingualTexts MultiLingualTexts;

        protected readonly DocumentFeedbackLogger FeedbackLogger;

        /// <summary>
        /// Set at the start of Import; ProcessBlockAttributes, CreateIECPLObject,
        /// ValidateSafetyBlockImport and IsMemberLevelPragmasErrorLogged dereference it, so they
        /// must only run after Import has assigned it.
        /// </summary>
        protected IImportFactory ImportFactory;

        /// <summary>
        /// Filled by the importer service during the interface import; its member-related errors
        /// are relayed to the logger and make the import fail.
        /// </summary>
        private readonly DocumentMessageCollector m_documentMessageCollector;

        /// <summary>
        /// Used to derive the resource file name and as a parameter of the failure summary in
        /// LogErrors.
        /// </summary>
        private readonly string srcFilePath;

        protected IECPLObjectImportStrategy(ICoreObject targetFolder, IBlockInformation blockInformation, MultiLingualTexts multiLingualTexts, DocumentFeedbackLogger feedbackLogger, string filePath)
        {
            m_TargetFolder = targetFolder;
            BlockInformation = blockInformation;
            MultiLingualTexts = multiLingualTexts;
            FeedbackLogger = feedbackLogger;
            m_documentMessageCollector = new DocumentMessageCollector();
            srcFilePath = filePath;
        }

        /// <summary>
        /// Returns an ImportResult holding the created core object on success, or an empty
        /// ImportResult when any stage fails.
        /// </summary>
        public IImportResult Import(IImportFactory importFactory)
        {
            ImportFactory = importFactory;

            IsProgramBlocksFolder(m_TargetFolder);

            new DocumentMessageCollector();

            // Check if block information is valid
            if (string.IsNullOrEmpty(BlockInformation.Name.Trim()))
            {
                // Trim makes a name of only whitespace count as empty; Name itself must not be
                // null, since Trim is called on it before the emptiness test.
                FeedbackLogger.LogError("EmptyBlockNameErrorMessage");
                LogErrors();
                return new ImportResult();
            }

            // Validate if the block can be imported to the intended folder
            ValidateTargetFolderForImport(m_TargetFolder);

            // Process pragmas
            NameObjectCollection blockAttributes = ProcessBlockAttributes(srcFilePath);
            if (FeedbackLogger.TotalNumberOfErrorsLogged > 0)
            {
                LogErrors();
                return new ImportResult();
            }

            //Process additional attributes
            ProcessAdditionalAttributes(blockAttributes);

            var isMemberLevelPragmasErrorLogged = false;
            //Process interface section
            if (FeedbackLogger.TotalNumberOfErrorsLogged > 0)
            {
                isMemberLevelPragmasErrorLogged = true;
            }
            isMemberLevelPragmasErrorLogged = IsMemberLevelPragmasErrorLogged(BlockInformation, MultiLingualTexts);

            if (!ProcessInterfaceSection(blockAttributes) || isMemberLevelPragmasErrorLogged)
            {
                LogErrors();
                return new ImportResult();
            }

            //Create BLogic Object
            (bool result, IIECPLObject blockObject) iecplObjectResult = CreateIECPLObject(blockAttributes);
            bool isIECPLObjectCreated = iecplObjectResult.result;
            IIECPLObject importedObject = iecplObjectResult.blockObject;

            // CreateData yields null when the name fails validation with InvalidName or when the
            // entity creator returns no object.
            if (!isIECPLObjectCreated)
            {
                LogErrors();
                return new ImportResult();
            }

            // Validate safety block import
            ValidateSafetyBlockImport(importedObject);

            //Import interface data
            bool importStatus = Import(blockAttributes, importedObject);

            // Only member-related errors collected by the importer fail the import; compile
            // messages are logged but do not change the status.
            if (!importStatus)
            {
                LogErrors();
                return new ImportResult();
            }

            // Header texts are mapped only after a successful interface import, onto the object
            // that was just created.
            SetMlcIdForHeaderDetails(importedObject);

            // The information message is logged only when the object both supports a textual
            // interface and is shown in the textual view.
            if (importStatus && IsTextualInterfaceView(importedObject))
            {
                FeedbackLogger.LogInformation("TextualInterfaceSuccessMessage", new string[1] { "" });
            }

            // On success the result always contains exactly one core object, the imported block or
            // data type.
            return new ImportResult(new List<ICoreObject>() { importedObject.CoreObject });
        }

        /// <summary>
        /// Default hook accepts everything. Import ignores the return value, so an override reports
        /// failure by logging errors, which the error total check in
        /// IsMemberLevelPragmasErrorLogged then picks up.
        /// </summary>
        public virtual bool ProcessAdditionalAttributes(NameObjectCollection blockAttributes)
        {
            return true;
        }

        /// <summary>
        /// Returns true only when there are no duplicate variables, no retain mismatch and no
        /// duplicate body initializers. Because of &amp;&amp;, evaluation stops at the first
        /// failing check, so errors from the later checks are not logged in that run.
        /// </summary>
        public virtual bool ProcessInterfaceSection(NameObjectCollection blockAttributes)
        {
            return !IsDuplicateVariablesInBlock() && !ValidateInterfaceSectionVariables(blockAttributes) && !ValidateBodyIntializers(blockAttributes);
        }

        private bool IsDuplicateVariablesInBlock()
        {
            // Top-level variables of all sections are pooled, so the same name declared in two
            // different sections counts as a duplicate.
            return IsDuplicateVariables(BlockInformation.Sections.SelectMany((IInterfaceSectionInformation x) => x.Variables));
        }

        /// <summary>
        /// Returns true when any name occurs more than once at this level, compared
        /// case-insensitively; for example "Speed" and "SPEED" give one error whose key is the
        /// first spelling met. Then each structured variable's elements are checked as a level of
        /// their own, so equal names at different nesting levels are allowed.
        /// </summary>
        private bool IsDuplicateVariables(IEnumerable<IVariableInformation> splVariables)
        {
            bool hasDuplicateVariables = false;
            var enumerable = splVariables
                .GroupBy(x => x.Name, StringComparer.OrdinalIgnoreCase)
                .Where(x => x.Count() > 1);
            // One error is logged per duplicated name, not per extra occurrence.
            enumerable.ToList().ForEach(delegate (IGrouping<string, IVariableInformation> x) {
                FeedbackLogger.LogError("ImportErrorDuplicateVariableInDeclMessage", new string[1] { x.Key.ToString() });
                hasDuplicateVariables = true;
            });
            foreach (IVariableInformation item in splVariables)
            {
                // The property pattern matches only spl variables whose StructureElements is
                // non-null and has at least one element.
                if (item is ISplVariableInformation { StructureElements: { Count: >0 } } splImportVariable)
                {
                    hasDuplicateVariables |= IsDuplicateVariables(splImportVariable.StructureElements);
                }
            }
            return hasDuplicateVariables;
        }

        /// <summary>
        /// Duplicates are found by grouping on AccessPath, so what counts as the same path depends
        /// on AccessPath's equality; a null BodyInitializers list means there is nothing to check
        /// and the result is false.
        /// </summary>
        private bool ValidateBodyIntializers(NameObjectCollection blockAttributes)
        {
            bool hasDuplicateBodyIntilizers = false;
            var bodyInitializers = BlockInformation.BodyInitializers;
            if (bodyInitializers != null)
            {
                var enumerable = from x in bodyInitializers
                                 group x by x.AccessPath into x
                                 where x.Count() > 1
                                 select x;
                enumerable.ToList().ForEach(delegate (IGrouping<AccessPath, BodyInitializer> x) {
                    hasDuplicateBodyIntilizers = true;
                    FeedbackLogger.LogError("ImportErrorDuplicateVariableInBodyMessage", new string[1] { x.Key.ToString() });
                });
            }
            return hasDuplicateBodyIntilizers;
        }

        private bool ValidateInterfaceSectionVariables(NameObjectCollection blockAttributes)
        {
            bool isMarkedAsInvalid = false;
            blockAttributes.TryGetValue<string>("OnlySymbolicAccess", out var onlySymbolicAccess);
            blockAttributes.TryGetValue<string>("NonRetain", out var nonRetain);

            foreach (IInterfaceSectionInformation section in BlockInformation.Sections)
            {
                if (string.IsNullOrEmpty(onlySymbolicAccess) || bool.Parse(onlySymbolicAccess))
                {
                    continue;
                }
                foreach (IVariableInformation variable in section.Variables)
                {
                    // Only runs when NonRetain parses as a boolean. A variable mismatches when the
                    // NonRetain value differs from whether it lies in the retain area: NonRetain
                    // true with a non-retain variable, or false with a retain variable, logs an
                    // error. The break stops at the first mismatch within a section, so at most
                    // one error is logged per section.
                    if (!string.IsNullOrEmpty(onlySymbolicAccess) && bool.TryParse(nonRetain, out var onlyNonRetain) && onlyNonRetain != (Siemens.Welrator.Lang.BlockInterface.DOLExternal.ParameterArea.RetainArea == variable.ParameterArea))
                    {
                        isMarkedAsInvalid = true;
                        FeedbackLogger.LogError("ImportErrorStandardRetainMismatchMessage");
                        break;
                    }
                }
            }
            return isMarkedAsInvalid;
        }

        /// <summary>
        /// Resolves the importer service from the object's working context and passes the shared
        /// collector to it. The result is false for a null object or when the collector holds
        /// member-related errors; those errors are relayed to the logger with their parameters.
        /// </summary>
        public virtual bool Import(NameObjectCollection blockAttributes, IIECPLObject importedObject)
        {
            if (importedObject == null)
            {
                return false;
            }
            bool status = true;
            ISplDbeImporter service = importedObject.CoreObject.GetWorkingContext().DlcResolver.Get<ISplDbeImporter>();
            service.ImportBlock(importedObject, BlockInformation, out ICompileMessageCollection messages, m_documentMessageCollector);
            foreach (ICompileMessage msg in messages)
            {
                FeedbackLogger.LogBlockInterfaceError(msg);
            }
            foreach (DocumentMessage errormsg in m_documentMessageCollector.GetMemberRelatedErrorMessages())
            {
                FeedbackLogger.LogError(errormsg.MessageId, errormsg.Parameters.ToArray());
            }
            if (m_documentMessageCollector.GetMemberRelatedErrorMessages().Any())
            {
                status = false;
            }
            return status;
        }

        private NameObjectCollection ProcessBlockAttributes(string filePath)
        {
            NameObjectCollection blockAttributes = new NameObjectCollection();
            // The resource file is looked up next to the source under the same base name, e.g.
            // "Motor.brivobex" becomes "Motor.s7res".
            string resFileName = Path.ChangeExtension(filePath, ".s7res");
            var pragmaProcessor = ImportFactory.CreateBlockPragmaProcessor(FeedbackLogger);
            var pragmaList = pragmaProcessor.FilterValidBlockDocumentPragmas(BlockInformation.Pragmas, MultiLingualTexts, resFileName).ToList();
            if (pragmaProcessor.ValidateForDuplicatePragmas(pragmaList))
            {
                return blockAttributes;
            }
            var isSafetyTarget = ImportFactory.CoreObjectExtensionWrapper.GetTargetInfo(m_TargetFolder).IsSafetyPlc;
            blockAttributes = pragmaProcessor.GetBlockAttributesFromPragmas(pragmaList, isSafetyTarget);
            blockAttributes.Add("IsTextLadImport", true);
            return blockAttributes;
        }

        /// <summary>
        /// Throws instead of logging. For a safety subtype, a safety PLC requires symbolic-only
        /// access, and a symbolic-only block under a unit service must live in a safety host unit.
        /// Any other non-data block in a non-default unit must be symbolic-only. Expects a non-null
        /// object that carries the general block source attribute set.
        /// </summary>
        private void ValidateSafetyBlockImport(IIECPLObject iecplObject)
        {
            IGeneralBlockSourceData iecplObjectAttributes = iecplObject?.CoreObject.TryGetAttributeSet<IGeneralBlockSourceData>();
            ICoreObjectExtensionWrapper extensionWrapper = ImportFactory.CoreObjectExtensionWrapper;
            bool isSafetyPlc = extensionWrapper.GetTargetInfo(m_TargetFolder).IsSafetyPlc;
            ISplSwUnitManager unitService = extensionWrapper.GetCoreExtensionFacade().GetUnitService<ISplSwUnitManager>(iecplObject?.CoreObject.GetTarget());
            if (iecplObject!.Subtype.Contains("Safety"))
            {
                if (isSafetyPlc && !iecplObjectAttributes!.OnlySymbolicAccess)
                {
                    throw EngineeringExceptionFactory.NotSupportedException("FeedbackOpenness", "Openness_Fbk_RestrictNonOptimizedFailsafeBlockImport");
                }
                if (unitService != null && iecplObject.OnlySymbolicAccess && !iecplObject.UnitCodeElement.Unit.IsSafetyHost())
                {
                    throw EngineeringExceptionFactory.NotSupportedException("FeedbackOpenness", "Opns_Feedback_ImportSupportedInFailSafeEnvironment");
                }
            }
            else if (unitService != null && iecplObjectAttributes!.BlockType != BlockType.DataBlock && !iecplObjectAttributes!.OnlySymbolicAccess && !iecplObject.UnitCodeElement.Unit.IsDefaultUnit)
            {
                throw EngineeringExceptionFactory.NotSupportedException("FeedbackProgUnit", "UNIT_CONSISTENCY_OBJECTS_ONLY_OPTIMIZED_ALLOWED");
            }
        }

        /// <summary>
        /// Wraps CreateData in a tuple whose flag is false, paired with a null object, when
        /// creation produced nothing.
        /// </summary>
        private (bool result, IIECPLObject blockObject) CreateIECPLObject(NameObjectCollection blockAttributes)
        {
            ITiaEntityCreator entityCreator = ImportFactory.CreateTiaEntityCreator();
            IIECPLObject blockObject = CreateData(m_TargetFolder, entityCreator, BlockInformation, blockAttributes);
            if (blockObject == null)
            {
                return new(false, blockObject!);
            }

            return new(true, blockObject);
        }

        /// <summary>
        /// Validates the name first: for a folder whose direct parent is a unit, name and namespace
        /// are checked against a semantic tree, otherwise only the name is checked. Only an
        /// InvalidName failure stops creation. A program blocks folder gets a data block for
        /// TechnologyData and a code block of the given type otherwise; any other folder gets a
        /// data type.
        /// </summary>
        private IIECPLObject CreateData(ICoreObject targetFolder, ITiaEntityCreator entityCreator,
            IBlockInformation block, NameObjectCollection blockAttributes)
        {
            INameConstraintsValidator constraintsValidator = GetNameConstraintsValidator(targetFolder);
            INameConstraintValidationResult validationResult = IsInsideUnit(targetFolder)
                ? GetNamespaceValidationResult(targetFolder, block)
                : constraintsValidator.ValidateEntityName(block.Name);
            if (validationResult.Failure == NameConstraintFailure.InvalidName)
            {
                FeedbackLogger.LogError("NamespaceValidationErrorMessage", new string[2] { validationResult.ErrorDescription, block.Name });
                return null;
            }

            IIECPLObject objectData = null;

            if (IsProgramBlocksFolder(targetFolder))
            {
                if (block.BlockType == BlockClass.TechnologyData)
                {
                    objectData = entityCreator.CreateDataBlock(targetFolder, block.Name, blockAttributes, FeedbackLogger,
                        block.Namespace, BlockClass.TechnologyData);
                }
                else
                {
                    objectData = entityCreator.CreateCodeBlock(targetFolder, block.Name, blockAttributes, FeedbackLogger,
                        block.Namespace, block.BlockType);
                }
            }
            else
            {
                objectData = entityCreator.CreateDataType(targetFolder, block.Name, blockAttributes, FeedbackLogger,
                    block.Namespace);
            }

            return objectData;
        }

        /// <summary>
        /// True only for folder objects whose subtype starts with "ProgramBlocksFolder", which
        /// covers "ProgramBlocksFolder.Subfolder" too, or that equal "ProgramResourcesFolder"; the
        /// comparisons are ordinal.
        /// </summary>
        private bool IsProgramBlocksFolder(ICoreObject parent)
        {
            if (parent.GetObjectType().Id != FolderData.TypeId)
            {
                return false;
            }

            string folderType = parent.GetCoreSubtype();
            return folderType.StartsWith("ProgramBlocksFolder", StringComparison.Ordinal) || folderType == "ProgramResourcesFolder";
        }

        /// <summary>
        /// Only the direct parent is tested, so a folder nested further below a unit is not treated
        /// as inside it.
        /// </summary>
        private bool IsInsideUnit(ICoreObject targetFolder)
        {
            ICoreObject parentUdt = targetFolder.GetParent();
            if (parentUdt != null && parentUdt.IsTypeOf(typeof(UnitData)))
            {
                return true;
            }
            return false;
        }

        /// <summary>
        /// Loads three services by name from the DLC manager: a domain object translator that
        /// yields the software target, a semantic tree factory that builds the tree from that
        /// target, and the name constraint factory whose validator checks the name with its
        /// namespace against that tree.
        /// </summary>
        private INameConstraintValidationResult GetNamespaceValidationResult(ICoreObject targetFolder, IBlockInformation block)
        {
            IDlcManager dlcManager = CoreExtensionFacade.Instance.GetWorkingContext(targetFolder).DlcManager;
            var coreObjectTranslator = (ISplSwTarget)((ICoreToDomainObjectSupport)dlcManager.Load("Siemens.Simatic.Lang.SwTarget.Legacy.CoreToSplDomainObjectSupport")).TryGetDomainObject(typeof(ISplSwTarget), targetFolder.GetTarget());
            ISemanticTree semanticTree = ((ISemanticTreeFactory)dlcManager.Load("Lang.Symbols.SemanticModel.SemanticTreeFactory")).CreateSemanticTree(coreObjectTranslator, false);
            INameConstraintValidationResult namespaceValidationResult = ((INameConstraintFactory)dlcManager.Load("Lang.Platform.Namespaces.NameConstraintFactory"))?.CreateValidatorInstance().ValidateEntityNameWithNamespace(block.Name, block.Namespace, semanticTree);
            return namespaceValidationResult;
        }

        private INameConstraintsValidator GetNameConstraintsValidator(ICoreObject targetFolder)
        {
            INameConstraintFactory nameConstraintFactory =
                    (INameConstraintFactory)CoreExtensionFacade.Instance.GetWorkingContext(targetFolder).DlcManager
                        .Load("Lang.Platform.Namespaces.NameConstraintFactory");
            return nameConstraintFactory?.CreateValidatorInstance();
        }

        private void SetMlcIdForHeaderDetails(IIECPLObject iecplObject)
        {
            IWorkingContext context = iecplObject.CoreObject.GetWorkingContext();
            IMlcMapper mlcMapper = context.DlcResolver.Get<IMlcEnvironmentFactory>().GetMlcMapper(context, iecplObject.CoreObject);
            foreach (DocumentPragma blockPragma in BlockInformation.Pragmas)
            {
                if (blockPragma.AttributeName.Equals("S7_BlockTitle") || blockPragma.AttributeName.Equals("S7_BlockComment"))
                {
                    if (string.IsNullOrWhiteSpace(blockPragma.AttributeValue) || mlcMapper == null)
                    {
                        continue;
                    }
                    mlcMapper.Update(blockPragma.AttributeName, blockPragma.AttributeValue, MlcContextType.Specific);
                }
            }
        }

        private bool IsMemberLevelPragmasErrorLogged(IBlockInformation block, MultiLingualTexts multiLingualText)
        {
            bool errorLogged = false;
            IMemberPragmaValidator memberPragmaValidator = ImportFactory.CreateMemberPragmaValidator(FeedbackLogger);
            foreach (IInterfaceSectionInformation v in block.Sections)
            {
                if (block.BlockType == BlockClass.ExceptionHandlingBlock)
                {
                    errorLogged = IsValidSectionsForOBBlock(block, v);
                    if (errorLogged)
                    {
                        return errorLogged;
                    }
                }
                foreach (IVariableInformation variable in v.Variables)
                {
                    if (variable is ISplVariableInformation)
                    {
                        if ((variable as ISplVariableInformation).MemberPragmas != null && (variable as ISplVariableInformation).MemberPragmas.Count > 0)
                        {
                            var pragmaList = memberPragmaValidator.ValidateMemberPragmas((variable as ISplVariableInformation).MemberPragmas);
                            memberPragmaValidator.ValidateForDuplicatePragmas(pragmaList);
                        }
                        ValidateMemberPragmasRecursively(memberPragmaValidator, (variable as ISplVariableInformation).StructureElements, multiLingualText);
                    }
                }
            }
            if (FeedbackLogger.TotalNumberOfErrorsLogged > 0)
            {
                errorLogged = true;
            }
            return errorLogged;
        }

        private void ValidateMemberPragmasRecursively(IMemberPragmaValidator memberPragmaValidator, IList<ISplVariableInformation> splVariableInformation, MultiLingualTexts multiLingualText)
        {
            foreach (ISplVariableInformation variable in splVariableInformation)
            {
                if (variable.MemberPragmas != null && variable.MemberPragmas.Count > 0)
                {
                    var pragmaList = memberPragmaValidator.ValidateMemberPragmas(variable.MemberPragmas);
                    memberPragmaValidator.ValidateForDuplicatePragmas(pragmaList);
                    ValidateMemberPragmasRecursively(memberPragmaValidator, variable.StructureElements, multiLingualText);
                }
            }
        }

        /// <summary>
        /// Case-insensitive, so "temp" or "Constant" are accepted; a section such as "INPUT" logs
        /// an error naming both the section and the block.
        /// </summary>
        private bool IsValidSectionsForOBBlock(IBlockInformation block, IInterfaceSectionInformation sectionInformation)
        {
            bool errorLogged = false;
            if (!string.Equals(sectionInformation.Name, "TEMP", StringComparison.OrdinalIgnoreCase)
                && !string.Equals(sectionInformation.Name, "CONSTANT", StringComparison.OrdinalIgnoreCase))
            {
                FeedbackLogger.LogError("SectionNameMustBeTempOrConstantOnlyForOBMessage", new string[2] { sectionInformation.Name, block.Name });
                errorLogged = true;
                return errorLogged;
            }
            return errorLogged;
        }

        /// <summary>
        /// Logs the messages from the definition file, then the source path, then a failure
        /// summary. The error and warning counts are read before the summary error is logged, so
        /// they do not include it. The summary message depends on whether the target is a program
        /// blocks folder.
        /// </summary>
        private void LogErrors()
        {
            FeedbackLogger.LogAllMessagesFromDefFile();
            FeedbackLogger.LogInformation("ImportingUdtFromPathMessage", new string[1] { srcFilePath });
            var errorParameters = new[]
            {
                FeedbackLogger.TotalNumberOfErrorsLogged.ToString(),
                FeedbackLogger.TotalNumberOfWarningsLogged.ToString()
            };
            if (IsProgramBlocksFolder(m_TargetFolder))
            {
                FeedbackLogger.LogError("ImportBlocksFailedMessage", errorParameters);
            }
            else
            {
                FeedbackLogger.LogError("ImportUdtsFailedMessage", errorParameters);
            }
        }

        private void ValidateTargetFolderForImport(ICoreObject targetFolder)
        {
            // Validate target folder only for folders
            if (targetFolder.GetObjectType().Id != FolderData.TypeId)
            {
                return;
            }
            var folderType = targetFolder.GetCoreSubtype();
            var blockType = BlockInformation.BlockType;
            var isDataType = blockType == BlockClass.UserDataType;
            var isDataBlock = blockType == BlockClass.FaultHandlingBlock ||
                              blockType == BlockClass.ProcessInterrupt ||
                             blockType == BlockClass.TechnologyData ||
                             blockType == BlockClass.ExceptionHandlingBlock;
            // Exact comparisons, unlike the prefix test in IsProgramBlocksFolder, so only these
            // listed subtypes count.
            var isDatatypeFolder = folderType == "ControllerDataTypeFolder" ||
                                    folderType == "ControllerDataTypeFolder.Subfolder";
            var isBlocksFolder = folderType == "ProgramBlocksFolder" ||
                                  folderType == "ProgramResourcesFolder" ||
                                  folderType == "ProgramBlocksFolder.Subfolder";
            // Data types must go into a data type folder, and blocks flagged as data must go into
            // a blocks folder. Any other block type is accepted in any folder. A mismatch throws
            // instead of logging.
            if (isDataType && !isDatatypeFolder || isDataBlock && !isBlocksFolder)
            {
                // The exception carries the block type and folder subtype as its message
                // parameters.
                throw EngineeringExceptionFactory.NotSupportedException(
                                            "FeedbackOpenness", "Openness_Fbk_BlockNotSupportedUnderSpecifiedFolder",
                                            new MultilingualText[] { (MultilingualText)blockType.ToString(), (MultilingualText)folderType.ToString() });
            }
        }

        /// <summary>
        /// Both checks must hold; the view check is skipped when a textual interface is not
        /// supported.
        /// </summary>
        private bool IsTextualInterfaceView(IIECPLObject iecplObject)
        {
            return PLInternal.BlockInterface.Utilities.IsTextualInterfaceSupported(iecplObject) && PLInternal.BlockInterface.Utilities.IsTextualView(iecplObject);
        }
    }
}
