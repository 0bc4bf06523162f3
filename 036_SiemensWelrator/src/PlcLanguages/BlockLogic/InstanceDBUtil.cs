/*
 * Keeps an instance data block consistent with the code block or type it was generated from.
 * UpdateDatablockTypeInformations is the main path: it copies the source's name, number and block
 * type, then calls UpdateLibraryInfo, which may call CopyPlcHeaderData, and for code-block sources
 * copies optimized access and calls UpdateRetentivity. Other helpers set the data block's know-how
 * protection from its source. They also fix the subtype, language and folder of technological data
 * blocks, sync the root tag's runtime id and logical address, and re-link a named instance DB to
 * an FB. The rest recompile a block behind a temporary feedback context and compute the
 * PBKRelevant attribute from the block's contents.
 */
using System;
using System.Diagnostics;
using Siemens.Automation.ObjectFrame;
using Siemens.Automation.ObjectFrame.BusinessLogic;
using Siemens.Automation.ObjectFrame.FeatureModel;
using Siemens.Automation.ObjectFrame.Extensions;
using Siemens.Automation.DomainServices;
using Siemens.Automation.DomainServices.CommonTypeSystem;
using Siemens.Automation.CommonServices;
using Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident;
using Siemens.Welrator.Lang.IdentManager.DOLExternal.Workflow;
using Siemens.Welrator.Lang.BlockHandling.BLInterface;
using Siemens.Welrator.Lang.BlockHandling.DOLExternal;
using Siemens.Welrator.Lang.BlockHandling.Public;
using Siemens.Welrator.Lang.BlockHandling.Public.BLInterface;
using Siemens.Welrator.Lang.BlockInterface.DOLExternal;
using Siemens.Welrator.Lang.BlockInterface.BLInterface;
using Siemens.Welrator.Lang.BlockInterface.DOLInternal;
using Siemens.Welrator.Lang.Diagnostic.BLInterface;
using Siemens.Welrator.Lang.Folders;
using Siemens.Welrator.Lang.IdentManager.BLInterface;
using Siemens.Welrator.Lang.IdentManager.DOLInternal;
using Siemens.Welrator.Lang.Model;
using Siemens.Welrator.Lang.Model.Blocks;
using Siemens.Welrator.Lang.Model.Library.Utilities;
using Siemens.Welrator.Lang.Model.Structures;
using Siemens.Welrator.Lang.Platform;
using Siemens.Welrator.Lang.Platform.Public;
using Siemens.Welrator.Lang.ProgUnit.DOLExternal;
using Siemens.Welrator.Lang.ProgUnit.DOLInternal;
using Siemens.Welrator.Lang.Toolbox;
using Siemens.Welrator.Lang.Types.DOLExternal.RuntimeId;
using Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem;
using Siemens.Welrator.PlcLanguages.BlockLogic;
using Siemens.Welrator.PlcLanguages.Documents.DocumentService.DOLInternal;
using Siemens.Welrator.PlcLanguages.Model;
using Siemens.Welrator.PlcLanguages.PLInterface;
using Siemens.Welrator.PlcLanguages.PLInternal;
using Siemens.Welrator.PlcLanguages.Utilities.Toolbox;
using Siemens.Welrator.PlcLanguages.Utilities.Toolbox.Extensions;
using Siemens.Welrator.PlcLanguages.Public.BlockInterface;
using Siemens.Welrator.Lang.ProgUnit.BLInterface;
using Siemens.Automation.CommonServices.Library.Core.Interfaces;
using Siemens.Welrator.Safety.Interfaces;
using DataBlockTechnology = Siemens.Welrator.Lang.BlockHandling.DOLExternal.DataBlockTechnology;
using DatablockType = Siemens.Welrator.Lang.BlockHandling.DOLExternal.DatablockType;
using ProgrammingLanguage = Siemens.Welrator.Lang.BlockHandling.DOLExternal.ProgrammingLanguage;
namespace Siemens.Welrator.PlcLanguages.BlockLogic
{
    public static partial class InstanceDBUtil
    {
        /// <summary>
        /// Copies the value of existing Expando attribute "retentivity" from a block BL to a data block BL.
        /// </summary>
        /// <param name="blTypeObject">The BL object of the code block (FB or FC).</param>
        /// <param name="idb">The BL object of the data block.</param>
	    private static void UpdateRetentivity(IBlockBase blTypeObject, IDataBlock idb)
        {
            // Both arguments are required; a null fails here rather than later in the expando
            // casts.
            if (blTypeObject == null) { throw new ArgumentNullException(nameof(blTypeObject)); }
            if (idb == null) { throw new ArgumentNullException(nameof(idb)); }
            // Only the Plus variants of both blocks take part; for any other pairing the method
            // does nothing and raises no error.
            if (blTypeObject is IPlusCodeBlock && idb is IPlusDataBlock)
            {
                DatablockType dataBlockType = idb.DatablockType.Type;
                // Only instance data blocks inherit retentivity; global and other data block types
                // keep their current value.
                if (dataBlockType == DatablockType.Instance)
                {
                    object retentivity = ((IExpandoAttributeAccess)blTypeObject).GetExpandoBlockAttribute("Retentivity");
                    // A missing attribute on the code block leaves the data block's attribute
                    // untouched instead of clearing it.
                    if (retentivity != null)
                    {
                        string retentivityAsString = retentivity.ToString();
                        // Optimization hints on a retain FB means an error. So no optimized retentive handling is allowed.
                        if (!blTypeObject.GetBlockAttribute(BlockAttribute.OptimizedBlockAccess))
                        {
                            // Applies only to non-optimized code blocks: "Custom" or an empty
                            // value becomes "Non-retain", while a value such as "Retain" passes
                            // through. For optimized code blocks every value is copied unchanged.
                            if (retentivityAsString == "Custom" ||
                                retentivityAsString.IsEmpty())
                            {
                                retentivity = "Non-retain";  // Fallback for non retain.
                            }
                        }
                        ((IExpandoAttributeAccess)idb).SetExpandoBlockAttribute("Retentivity", retentivity);
                    }
                }
            }
        }

        /// <summary>
        /// typeBL defaults to the data block's SourceObject. Nothing is written when there is no
        /// source core object or when it is a TRef, so callers may invoke this on data blocks
        /// without a usable source.
        /// </summary>
        public static void UpdateDatablockTypeInformations(IDataBlock idb, IIECPLObject typeBL = null)
        {
            if (idb == null) { throw new ArgumentNullException(nameof(idb)); }

            if (typeBL == null)
            {
                typeBL = idb.SourceObject;
            }

            ICoreObject typeObject = typeBL?.CoreObject;
            if (typeObject == null || typeObject.IsTRef)
            {
                return;
            }

            IGeneralBlockSourceData typeData = typeObject.GetAttributeSet<IGeneralBlockSourceData>();
            IGeneralDataBlockSourceData idbData = idb.CoreObject.GetAttributeSet<IGeneralDataBlockSourceData>();
            // The Of fields record which block the data block was generated from: its original
            // part name, number and block type.
            idbData.OfName = typeData.OriginalPartName;
            idbData.OfNumber = typeData.Number;
            idbData.OfType = typeData.BlockType;

            // copy library information
            UpdateLibraryInfo(idb, typeObject);

            // S5 returns true for typed datablocks, but UDT and FBT can not be compiled into IDB
            if (typeObject.IsCodeBlockData())
            {
                // Optimized access is copied from the code block, and UpdateRetentivity reads the
                // code block's own flag, so the retentivity fallback follows the source block's
                // setting.
                IBlockBase typeBlockBL = IecplUtilities.GetBlockBL(typeObject);
                // copy optimized block access
                idb.SetBlockAttribute(BlockAttribute.OptimizedBlockAccess, typeBlockBL.GetBlockAttribute(BlockAttribute.OptimizedBlockAccess));
                // copy retentivity: CPU_PAB_e_RetentivityBehavior
                UpdateRetentivity(typeBlockBL, idb);
            }
        }

        /// <summary>
        /// Mirrors the source's library type identity onto the data block. If the source has no
        /// type id but the data block still has one, the library link is lost, so the header fields
        /// are reset to empty author, family and name with version "0.1". If the source has a type
        /// id, its header data is copied. If both ids are empty, the header stays as it is.
        /// </summary>
        private static void UpdateLibraryInfo(IDataBlock idb, ICoreObject typeObject)
        {
            ICoreTypeObjectAttributes cto1 = typeObject.GetAttributeSet<ICoreTypeObjectAttributes>();
            ICoreTypeObjectAttributes cto2 = idb.CoreObject.GetAttributeSet<ICoreTypeObjectAttributes>();
            if (cto1.TypeObjectId == Guid.Empty)
            {
                // if there is no original version check if the chain was originally coming from the library
                if (cto2.TypeObjectId != Guid.Empty)
                {
                    VelvoTroHeaderData plcHeaderData = idb.CoreObject.GetAttributeSet<VelvoTroHeaderData>();
                    plcHeaderData.HeaderAuthor = string.Empty;
                    plcHeaderData.HeaderFamily = string.Empty;
                    plcHeaderData.HeaderName = string.Empty;
                    plcHeaderData.HeaderVersion = "0.1";
                }
            }
            else
            {
                CopyPlcHeaderData(idb, typeObject);
            }
            // Runs in every branch, so an empty source type id also clears the data block's type
            // id and version id.
            cto2.TypeObjectId = cto1.TypeObjectId;
            cto2.VersionId = cto1.VersionId;
        }

        private static void CopyPlcHeaderData(IDataBlock idb, ICoreObject typeObject)
        {
            if (idb == null) { throw new ArgumentNullException(nameof(idb)); }

            // A null source is ignored rather than rejected, unlike a null data block.
            if (typeObject == null) { return; }

            // Only classic PLCs have these exclusions; for other PLCs the header is always copied.
            if (idb.PLC.IsClassicPLC)
            {
                // Data blocks that the classifier places in an irrelevant domain keep their own
                // header data.
                if (idb.CoreObject.GetCommonService<IClassifier>().IsInDomain(idb) == ClassifierResult.IrrelevantDomain)
                {
                    return;
                }
                IMakeData makeDataFromSource = typeObject.GetAttributeSet<IMakeData>();
                // Compared case-insensitively, so any casing of this client name skips the copy.
                if (StringComparer.OrdinalIgnoreCase.Equals("CFCBLOCK_S7", makeDataFromSource.ResponsibleClient))
                {
                    return; // via CFC generated blocks cannot have related block info
                }
            }

            // All four fields are overwritten, even when the source values are empty.
            VelvoTroHeaderData plcHeaderDataFromSource = typeObject.GetAttributeSet<VelvoTroHeaderData>();
            VelvoTroHeaderData plcHeaderDataFromTarget = idb.CoreObject.GetAttributeSet<VelvoTroHeaderData>();
            plcHeaderDataFromTarget.HeaderAuthor = plcHeaderDataFromSource.HeaderAuthor;
            plcHeaderDataFromTarget.HeaderFamily = plcHeaderDataFromSource.HeaderFamily;
            plcHeaderDataFromTarget.HeaderName = plcHeaderDataFromSource.HeaderName;
            plcHeaderDataFromTarget.HeaderVersion = plcHeaderDataFromSource.HeaderVersion;
        }

        /// <summary>
        /// Sets the data block's protection from its source. The source defaults to the data
        /// block's IDB source, and a missing or TRef source leaves the protection unchanged. An
        /// unprotected source makes the data block unprotected with a null password. A protected
        /// source gives instance-type data blocks readable protection with an empty password, and
        /// gives other types the source's own mode and password.
        /// </summary>
        public static void CopyKnowHowProtection(IDataBlock dataBlock, ICoreObject sourceBlock = null,
            DatablockType targetDatablockType = DatablockType.Any)
        {
            if (dataBlock == null) { throw new ArgumentNullException(nameof(dataBlock)); }

            if (sourceBlock == null)
            {
                sourceBlock = dataBlock.CoreObject.GetSourceOfIDB();
                if (sourceBlock == null) { return; }
            }

            if (sourceBlock.IsTRef) { return; }

            if (sourceBlock.IsKnowHowProtected())
            {
                // Any means the type is read from the data block itself; passing a concrete type
                // lets the caller decide the protection mode independently of the stored type.
                if (targetDatablockType == DatablockType.Any)
                {
                    targetDatablockType = dataBlock.DatablockType.Type;
                }
                // These data blocks only get a readable know-how protection.
                if (targetDatablockType == DatablockType.Instance ||
                    targetDatablockType == DatablockType.InstanceOfTypeInUDT ||
                    targetDatablockType == DatablockType.InstanceOfTypeInTypeObject)
                {
                    dataBlock.CoreObject.SetProtection(ProtectionMode.KHProtectedReadable, string.Empty);
                }
                else
                {
                    ICoreAttributes coreAttributes = sourceBlock.GetCoreAttributes();
                    dataBlock.CoreObject.SetProtection(coreAttributes.Protection, coreAttributes.Password);
                }
            }
            else
            {
                dataBlock.CoreObject.SetProtection(ProtectionMode.UnProtected, null);
            }
        }

        /// <summary>
        /// Returns NotSpecified for any object that is not an IDataBlock, including null, because
        /// the as cast yields null and no member is called on it.
        /// </summary>
        public static DataBlockTechnology GetDataBlockTechnology(this IIECPLObject iecplObject)
        {
            IDataBlock idb = iecplObject as IDataBlock;
            return idb != null ? idb.Technology : DataBlockTechnology.NotSpecified;
        }

        /// <summary>
        /// For an instance data block of a technological object, sets the block language, subtype
        /// and system folder from library data. It returns without changes when the subtype already
        /// matches the source or when the data block is not a TechnologicalDataBlockData.
        /// </summary>
        public static void UpdateAttributesForIdbOfTO(IDataBlock idb, IIECPLObject sourceBL)
        {
            if (idb == null) { throw new ArgumentNullException(nameof(idb)); }
            if (sourceBL == null) { throw new ArgumentNullException(nameof(sourceBL)); }
            string subtype = sourceBL.Subtype;

            if (subtype == idb.Subtype)
            {
                // No need to update if subtype is correct;
                // Do not call the recursive method 'IsOriginalTO' if 'idb' already has the desired attributes.
                return;
            }

            ICoreObject coreObject = idb.CoreObject;
            if (!coreObject.IsTypeOf(TechnologicalDataBlockData.FullName))
            {
                // The current data type 'IDB' of 'idb' isn't a technological data block;
                return;
            }

            // If 'sourceBL' is a technologic object, we have to write certain attributes to a new 'idb'.
            ICoreObject sourceCoreObject = sourceBL.CoreObject;
            ProgrammingLanguage dbLanguage = PLCLibraryUtilities.GetDBCreationLanguage(sourceCoreObject);
            // The default enum value marks that no creation language is defined, so only a real
            // language overwrites the block language.
            const ProgrammingLanguage noLanguage = default(ProgrammingLanguage);
            if (dbLanguage != noLanguage)
            {
                coreObject.GetAttributeSet<IGeneralBlockSourceData>().BlockLanguage = dbLanguage.ToModelLanguage();
            }
            string dbSubtype = PLCLibraryUtilities.GetDBSubtype(sourceCoreObject);
            // A library subtype X yields "DB.X"; without one, the source's subtype is written
            // unchanged.
            if (dbSubtype.IsNotEmpty())
            {
                subtype = "DB." + dbSubtype;
            }
            coreObject.GetCoreAttributes().Subtype = subtype;
            // Invalidated after the subtype write so the changed attributes are not masked by
            // previously held state.
            idb.ObjectState.Invalidate();

            string folderName = PLCLibraryUtilities.GetDBSystemBlockFolderName(sourceCoreObject);
            // With no folder name the data block stays where it is, after its subtype and language
            // have already been updated.
            if (folderName.IsNotEmpty())
            {
                DlcLocater locater = idb.DlcLocater();
                ICoreObject target = idb.ControllerTarget;
                ICoreObject systemFolder = locater.GetCommonService<IIECPLSystemfolderService>().
                    GetSystemfolder(target, folderName);
                if (systemFolder == null)
                {
                    // mixed development environment: working setup contains IDB but no system folder
                    return;
                }
                // A data block with no parent is placed directly in the system folder; otherwise
                // the folder helper picks between the current parent and the system folder.
                ICoreObject coreObjectParent = coreObject.GetParent();

                // inside multiuser project folder of working setup, other idb targetlanguages
                // create warnings where wrong multiuser project folder location is selected.
                ICoreObject applicableParentFolder = coreObjectParent != null ?
                    FolderUtilities.SelectApplicableParentFolder(coreObjectParent, systemFolder) :
                    systemFolder;
                // Moves only when the chosen folder differs from the current parent, so repeated
                // calls do not move the object again.
                if (applicableParentFolder != coreObjectParent)
                {
                    coreObject.Context.MoveObjects(new[] {coreObject}, applicableParentFolder);
                }
            }

        }

        /// <summary>
        /// Gets the BL of the synchronized root tag of a data block. 
        /// </summary>
        /// <param name="dataBlock">The datablock which is operated on</param>
        /// <returns>The root tag of the data block</returns>
        public static IBLTag SynchronizeRootTag(IDataBlock dataBlock)
        {
            // Always returns the tag BL or throws; a null result is never returned.
            if (dataBlock == null) { throw new ArgumentNullException(nameof(dataBlock)); }

            IBLTag tagBL = dataBlock.CoreObject.GetBusinessLogic<IBLTag>("Siemens.Automation.DomainServices.TagService");
            if (tagBL == null)
            {
                throw new InvalidOperationException("failed to get IBLTag BL");
            }

            // logs automatically an error with additional infos, if no display type is available.
            IStructureItem structureItem = dataBlock.CoreObject.TryGetAttributeSet<IStructureItem>();
            // The display type is set only when the structure item attribute set is present;
            // otherwise this step is skipped.
            if (structureItem != null)
            {
                structureItem.DisplayTypeName = "Block_DB";
            }

            int dbNumber = dataBlock.Number;
            // CPU_Level_7 needs uint 0 for BlkInfo->RID.
            uint rid = dataBlock.PLC.IsClassicPLC ? 0u : (uint)new RId2(0x8A0E, (ushort)dbNumber);
            tagBL.RuntimeIdentifier = rid;

            // Root tag Logical address = "DB<number>"
            string dbLogAddr = "DB" + dbNumber;
            string rootTagLogAddr = tagBL.LogicalAddress;
            // A null address or one that does not end with "DB<number>" is replaced, for example
            // with "DB5" for block 5. An address already ending in "DB5" is kept, while one ending
            // in "DB25" is rewritten.
            if (rootTagLogAddr?.EndsWith(dbLogAddr) != true)
            {
                tagBL.LogicalAddress = dbLogAddr;
            }
            return tagBL;
        }

        /// <summary>
        /// Re-points the named instance DB's IsGeneratedFrom link to sourceFB and returns true. It
        /// returns false without changes when the FB is null, in a configuration-file context or
        /// not a code block, when the name is empty, or when the named block is missing or not an
        /// IDB.
        /// </summary>
        public static bool RelinkInstanceDB(ICoreObject sourceFB, string idbName)
        {
            if (sourceFB == null || sourceFB.Context.EnvironmentType == EnvironmentType.ConfigurationFile )
            {                  
                return false;
            }
            if (!sourceFB.IsCodeBlockData())
            {
                return false;
            }
            if(string.IsNullOrEmpty(idbName))
            {
                return false;
            }
            // The name is looked up in the PLC that owns the FB, so only data blocks of that PLC
            // can be re-linked.
            IDataBlock idb = sourceFB.GetIECPLObject().PLC.Lookup.FindBlockByName(null, idbName) as IDataBlock;
            if (idb == null || !idb.IsIDB)
            {
                return false;
            }
            // Existing links of this kind are removed first, so the earlier source is dropped
            // before the new one is added.
            idb.CoreObject.RemoveLinks(DataBlockData.IsGeneratedFrom);
            idb.CoreObject.AddLink(DataBlockData.IsGeneratedFrom, sourceFB);
            idb.BuildInfo.SetMakeInterface(false);           
            return true;
        }
        /// <summary>
        /// Resolves the type from the data block; a missing or TRef source leaves the data block in
        /// place.
        /// </summary>
        public static void MoveToSystemblocksFolder(ICoreObject dataBlock)
        {
            if (dataBlock == null) { throw new ArgumentNullException(nameof(dataBlock)); }

            ICoreObject typeObject = dataBlock.GetSourceOfIDB();
            if (typeObject != null && !typeObject.IsTRef)
            {
                InstanceDBUtil.MoveToSystemblocksFolder(typeObject, dataBlock);
            }
        }

        /// <summary>
        /// Moves the data block into the system folder named for its type. Nothing moves when the
        /// type's VersionId is empty or the data block is inside a library environment. It also
        /// stays put when no folder name exists, the folder cannot be found, or the folder is
        /// "TechnologicalParamFolder" and the data block is not technological.
        /// </summary>
        public static void MoveToSystemblocksFolder(ICoreObject typeObject, ICoreObject dataBlock)
        {
            if (typeObject == null) { throw new ArgumentNullException(nameof(typeObject)); }
            if (dataBlock == null) { throw new ArgumentNullException(nameof(dataBlock)); }

            if (typeObject.GetAttributeSet<ICoreTypeObjectAttributes>().VersionId == Guid.Empty)
            {
                return;
            }

            if (dataBlock.IsInsideLibaryEnvironment())
            {
                return;
            }

            ICoreObject systemFolder = null;
            string folderName = PLCLibraryUtilities.GetDBSystemBlockFolderName(typeObject);
            if (!string.IsNullOrEmpty(folderName))
            {
                // The target is the software unit's core object when the data block belongs to
                // one; otherwise it is the data block's own target.
                ICoreObject target = ((ICoreExtensionServiceFacade)CoreExtensionFacade.Instance).GetUnitService<ISplSwUnitCodeElement>(dataBlock)?.Unit?.CoreObject ?? dataBlock.GetTarget();
                systemFolder = dataBlock.GetCommonService<IIECPLSystemfolderService>().GetSystemfolder(target, folderName);

                if (folderName.Equals("TechnologicalParamFolder") &&
                    !dataBlock.IsTypeOf(TechnologicalDataBlockData.FullName))
                {
                    systemFolder = null;
                }
            }

            // do not move if it is the requested location
            if (systemFolder != null && dataBlock.GetParent() != systemFolder)
            {
                dataBlock.Context.MoveObjects(new[] { dataBlock }, systemFolder);
            }
        }

        public static bool UpdateDatablock(ITypeOperand dbIdent)
        {
            // A null ident or a block BL that is not an IBlock returns false without compiling.
            IBlock dataBlockBase = dbIdent?.GetBlockBL() as IBlock;
            if (dataBlockBase == null)
            {
                return false;
            }

            return UpdateDataBlockWithCompile(dataBlockBase);
        }

        /// <summary>
        /// Compiles the block with a temporary "temp" feedback context that does not add to the
        /// message list, then restores the prior context. The prior context is unwrapped first, so
        /// after the compile the block holds the attached context instead of the IECPL wrapper. If
        /// the feedback service cannot be loaded, the compile runs with the existing context.
        /// </summary>
        private static bool UpdateDataBlockWithCompile(IBlock block)
        {
            // The old feedbackcontext is stored in normal db make.
            IFeedbackContext feedbackContext = block.FeedbackContext;
            if (feedbackContext is IIecplFeedbackContext)
            {
                // iecpl feedback to avoid override messages in error list
                feedbackContext = ((IIecplFeedbackContext)feedbackContext).AttachedFeedbackContext;
            }
            IFeedbackService feedbackService = block.CoreObject.TryLoadDlc<IFeedbackService>("Siemens.Automation.CommonServices.FeedbackService");
            if (feedbackService != null)
            {
                IFeedbackContext tempBodyFeedbackContext = feedbackService.CreateFeedbackContext("temp");
                tempBodyFeedbackContext.InitActiveMessageList();
                tempBodyFeedbackContext.SetShallAddToMessageList(false);
                block.FeedbackContext = tempBodyFeedbackContext;
            }
            // The ident manager stays registered in Load mode for the whole compile and is
            // released when the using block ends.
            using (block.IdentManager.Register(IdentManagerRegisterMode.Load))
            {
                Trace.WriteLine("|++  UpdateDatablock " + block.Name + " in advance");
                // Add temporary bodyFeedbackcontext due to simulated make error inside "compile"
                bool makeResult = block.CompileMake();
                // Restored before returning, while the ident manager registration is still active.
                block.FeedbackContext = feedbackContext;
                return makeResult;
            }
        }

        /// <summary>
        /// True only when the ident is an ITypeOperand with a block BL whose data block source data
        /// marks it as InstanceOfTypeInFBT; a missing operand, BL or attribute set gives false.
        /// </summary>
        public static bool IsIdentOfDataBlockOfFbt(this IIdent ident)
        {
            ITypeOperand typeOperand = ident as ITypeOperand;
            IIECPLObject dataBlockBase;
            if (typeOperand == null || (dataBlockBase = typeOperand.GetBlockBL()) == null) { return false; }

            // listentry in sac is null
            IGeneralDataBlockSourceData data = dataBlockBase.CoreObject.GetAttributeSet<IGeneralDataBlockSourceData>(false);

            return data != null && data.Type.ToBlockHandlingDatablockType() == DatablockType.InstanceOfTypeInFBT;
        }

        /// <summary>
        /// Updates the block attribute BA02 for safety dbs dependent on the alarming relevance of the safety block attributes in its data area.
        /// </summary>
        /// <param name="dataBlock">The data block to update.</param>
        public static void SetBlockAttributePBK(IDataBlock dataBlock)
        {
            if (dataBlock == null)
            {
                throw new ArgumentNullException(nameof(dataBlock));
            }
            // Plus PLCs are skipped entirely, so their PBKRelevant attribute keeps its current
            // value.
            if (dataBlock.PLC.IsPlusPLC)
            {
                return;
            }
            using (dataBlock.TimeStamps.LockoutChanges())
            {
                // check data block structure
                IBlock sourceBlock = dataBlock.SourceObject as IBlock;
                // True when any nested member is an alarming-relevant UDT or the source block
                // carries WillBeStoredInPBK. Otherwise the attribute is set to false rather than
                // left alone. For example, a data block from an FB without that flag and with no
                // UDT members ends up false.
                bool ba02bool = IsAlarmingRelevant(dataBlock) || (sourceBlock != null && IsSpecialSfbPbkAttributeHandlingRequired(sourceBlock));
                dataBlock.SetBlockAttribute(BlockAttribute.PBKRelevant, ba02bool);
            }
        }

        private static bool IsAlarmingRelevant(IDataBlock dataBlock)
        {
            // Walks every member at any depth with versioning checks off and returns at the first
            // UDT member whose block logic is alarming relevant. Non-UDT members are skipped, and
            // an empty interface gives false.
            IMemberStructuralView dataBlockMemberStruct = dataBlock.BlockInterface.CreateStructuralView();
            dataBlockMemberStruct.DisableVersioningChecks = true;
            foreach (IMember dataBlockElement in dataBlockMemberStruct.RecursiveAll())
            {
                if (dataBlockElement.TypeData.Kind != TypeDataKind.UserDataType)
                {
                    continue;
                }
                IUserDataType udt = dataBlockElement.TypeData.GetExternalBlockLogic() as IUserDataType;
                if (udt != null && udt.AlarmingRelevant)
                {
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// A system block whose description gives it PBK capability (imported as
        /// <see cref="BlockAttribute.WillBeStoredInPBK"/>) makes its instance DBs PBK relevant.
        /// </summary>
        private static bool IsSpecialSfbPbkAttributeHandlingRequired(IBlock sourceBlock)
        {
            return sourceBlock.GetBlockAttribute(BlockAttribute.WillBeStoredInPBK);
        }
    }
}
