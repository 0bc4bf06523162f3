/*
 * Creates block-related idents (code blocks, data blocks, data types, dependent DBs, ThisBlock
 * references and block interface infos) and reuses existing ones where it can. Most entry points
 * first look in a cache, by core object, by block type and number, or by name. On a hit they add
 * the cross-reference location or a reference count instead of building a second ident. On a miss
 * they read block attributes through the lazily built BlockDataExtractor, derive an IdentStates
 * value from timestamps, offsets, number range, instance-DB and unit-access checks, and assemble
 * Temp*Data records through IdentModelDataProvider. Whether a CrossRefLocation is supplied usually
 * decides the kind of ident. With a location, the ident is persistent: it gets a persistent refId,
 * is built inside MyIdentManager.Transaction() and raises an Add event. Without one, it is
 * temporary: it gets a temporary refId and is put straight into IdentDictionaryFacade.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Siemens.Automation.Basics.Logging;
using Siemens.Automation.DomainModel;
using Siemens.Automation.ObjectFrame;
using Siemens.Automation.ObjectFrame.BusinessLogic;
using Siemens.Automation.ObjectFrame.Extensions;
using Siemens.Automation.ObjectFrame.Meta;
using Siemens.Automation.ObjectFrame.Notification;
using Siemens.Automation.XRef.BL;
using Siemens.Welrator.Lang.CrossReference.DOLExternal;
using Siemens.Welrator.Lang.IdentManager.DACPrivate.DataAbstraction;
using Siemens.Welrator.Lang.IdentManager.DOL.DependencyAbstraction.Block;
using Siemens.Welrator.Lang.IdentManager.DOL.DependencyAbstraction.Block.Interfaces;
using Siemens.Welrator.Lang.IdentManager.DOL.DependencyAbstraction.Unit.Interfaces;
using Siemens.Welrator.Lang.IdentManager.DOL.ExportImport;
using Siemens.Welrator.Lang.IdentManager.DOL.IdentBl;
using Siemens.Welrator.Lang.IdentManager.DOL.IdentBl.Enums;
using Siemens.Welrator.Lang.IdentManager.DOL.IdentBl.Interfaces;
using Siemens.Welrator.Lang.IdentManager.DOL.IdentFactory.Interfaces;
using Siemens.Welrator.Lang.IdentManager.DOL.NamedValues;
using Siemens.Welrator.Lang.IdentManager.DOL.Notification.Broker.Interfaces;
using Siemens.Welrator.Lang.IdentManager.DOL.RepositorySubsystem;
using Siemens.Welrator.Lang.IdentManager.DOL.Utilities;
using Siemens.Welrator.Lang.IdentManager.DOL.Utilities.Interfaces;
using Siemens.Welrator.Lang.IdentManager.DOL.Workflow.Interfaces;
using Siemens.Welrator.Lang.IdentManager.DOLExternal.Factory;
using Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident;
using Siemens.Welrator.Lang.IdentManager.DOLExternal.NamedValues;
using Siemens.Welrator.Lang.IdentManager.DOLExternal.Workflow;
using Siemens.Welrator.Lang.IdentManager.DOLInternal.Ident;
using Siemens.Welrator.Lang.IdentManager.DOLInternal.Workflow;
using Siemens.Welrator.Lang.Model.Blocks;
using Siemens.Welrator.Lang.Model.Idents;
using Siemens.Welrator.Lang.Model.OOP;
using Siemens.Welrator.Lang.Model.Structures;
using Siemens.Welrator.Lang.Symbols.DOLInternal.SemanticModel.Declaration;
using Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem;
using Siemens.Welrator.Lang.Types.DOLInternal.TypeSystem;
using Siemens.Welrator.PlcLanguages;
using Siemens.Welrator.PlcLanguages.BlockLogic;
using Siemens.Welrator.PlcLanguages.IdentManager;
using Siemens.Welrator.PlcLanguages.PLInternal;
using Siemens.Welrator.PlcLanguages.TIA.NamedValueTypes;
using Siemens.Welrator.PlcLanguages.Utilities;
using Siemens.Welrator.PlcLanguages.Utilities.Toolbox;
using OperandScope = Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident.OperandScope;
using AccessModifier = Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident.AccessModifier;
#pragma warning disable 618

namespace Siemens.Welrator.Lang.IdentManager.DOL.IdentFactory
{
    /// <summary>
    /// Block factory built on IdentFactoryImplBase, which supplies the refId providers, the ident
    /// manager and the dictionary facade used below. Its own state is only two helper objects, each
    /// created on first use and kept for the life of the factory.
    /// </summary>
    internal class BlockIdentFactoryImpl : IdentFactoryImplBase, IBlockIdentFactory
    {
        /// <summary>
        /// Backing field for BlockDataExtractor; it stays null until that property is first read.
        /// </summary>
        private IBlockDataExtractor m_BlockDataExtractor;

        /// <summary>
        /// Backing field for FbtFactory; it stays null until that property is first read.
        /// </summary>
        private IFbtFactory m_FbtFactory;

        /// <summary>
        /// Initializes a new instance of the <see cref="BlockIdentFactoryImpl" /> class.
        /// </summary>
        internal BlockIdentFactoryImpl(IBaseIdentFactoryPrivate identFactory, IRefIdProvider persRefIdProvider,
                                       IRefIdProvider tempRefIdProvider) : base(identFactory, persRefIdProvider,
                                                                               tempRefIdProvider) { }

        /// <summary>
        /// Built on first access and reused afterwards. The extractor gets the manager's failsafe
        /// check and the temporary refId source, so any refId it hands out (for example
        /// typeOperAttributes.RefIdTemp) is a temporary one.
        /// </summary>
        private IBlockDataExtractor BlockDataExtractor => m_BlockDataExtractor ?? (m_BlockDataExtractor = new BlockDataExtractor(MyBaseIdentManager.IsFailsafeBlock, RefIdProviderTempIdents.GetNewRefId));

        /// <summary>
        /// The delegate passed in picks the refId source from the persistence asked for:
        /// IdentPersistence.Persistent draws from the persistent provider, and every other value
        /// draws from the temporary one.
        /// </summary>
        private IFbtFactory FbtFactory => m_FbtFactory ?? (m_FbtFactory = new FbtFactory(MyBaseIdentManager, persTemp => persTemp == IdentPersistence.Persistent ? RefIdProviderPersIdents.GetNewRefId() : RefIdProviderTempIdents.GetNewRefId()));

        #region IBlockIdentFactory Members

        #region TypeOperand

        /// <summary>
        /// The optional xrefLocation stays for backward compatibility. If persistent block already exists, it is returned.
        /// If a temporary block already exists, the method will throw an exception when someone wants to create a persistent block from it.
        /// Please do not use this method, use the signatures without the xrefLocation parameter,
        /// because we have then better control over the creation of persistent or temporary idents!
        /// </summary>
        /// <param name="xrefLocation"></param>
        /// <param name="block"></param>
        /// <returns></returns>
        internal IBlockInterfaceInfo CreateBlockInterfaceInfo(CrossRefLocation? xrefLocation, ITypeOperand block)
        {
            // Only code block operands carry an interface info; any other ITypeOperand, and a null
            // block, yields null.
            ICodeBlockOperand codeBlock = block as ICodeBlockOperand;
            if (codeBlock == null)
            {
                return null;
            }

            // Looks for an existing interface info for this code block. The flag passed is true
            // exactly when no location is given, that is, for the location-less (temporary)
            // request.
            IBlockInterfaceInfo ifCached = MyBaseIdentManager.FindBlockInterfaceInfo(codeBlock, !xrefLocation.HasValue, true);
            if (ifCached != null)
            {
                // Reuse rules for a cached info. With a location, the cached info must be
                // persistent and only gains the location; a temporary one makes the call throw.
                // Without a location, a temporary info gains one reference, and a persistent one
                // is returned as it is.
                if (xrefLocation.HasValue)
                {
                    if (ifCached.RefId.IsPersistent())
                    {
                        ifCached.AddLocation(xrefLocation.Value, true);
                    }
                    else
                    {
                        throw new IdentManagerException("Persistent BlockInterfaceInfo can't be created if temporary BlockInterfaceInfo already exists.");
                    }
                }
                else if (ifCached.RefId.IsTemporary())
                {
                    ifCached.AddReference();
                }

                return ifCached;
            }
            // With no timestamps handed in, the current timestamps of the block itself are used.
            // This overload therefore never reports a timestamp conflict caused by the caller.
            DateTime structureModifiedTimeStamp = block.StructureModified;
            DateTime parameterModifiedTimeStamp = codeBlock.ParameterModified;
            return CreateBlockInterfaceInfo(xrefLocation, block, parameterModifiedTimeStamp, structureModifiedTimeStamp);
        }

        /// <summary>
        /// Rejects null, returns null for non-code-block types, and otherwise builds fresh
        /// interface data with the given timestamps. Unlike the two-argument overload, it does not
        /// search the cache before creating.
        /// </summary>
        internal IBlockInterfaceInfo CreateBlockInterfaceInfo(CrossRefLocation? xrefLocation, ITypeOperand typeOperand, DateTime parameterModified, DateTime structureModified)
        {
            if (typeOperand == null)
            {
                throw new ArgumentNullException(nameof(typeOperand));
            }

            // For example, BlockClass.GlobalDb or BlockClass.Udt fails the check and yields null
            // rather than an exception.
            if(!VerifyCodeBlockType(typeOperand.BlockType))
            {
                return null;
            }
            TempBlockInterfaceInfoData biiData = GetTempBlockInterfaceInfoData(typeOperand, parameterModified, structureModified);
            return CreateBlockInterfaceInfo(xrefLocation, typeOperand, biiData);
        }

        /// <summary>
        /// The method determines if the block type is equivalent to a code block
        /// </summary>
        /// <param name="blockType">A BlockClass of type that needs to be checked </param>
        /// <returns>Return true if it is a code block else false</returns>
        internal bool VerifyCodeBlockType(BlockClass blockType)
        {
            // Exactly seven block classes count as code blocks here: Class, Fb, Fc, Method, Ob,
            // SFB and SFC. Any other value, such as GlobalDb, InstanceDb, Udt or Interface,
            // returns false.
            if(blockType == BlockClass.Class || blockType == BlockClass.Fb || blockType == BlockClass.Fc
                || blockType == BlockClass.Method || blockType == BlockClass.Ob || blockType == BlockClass.SFB
                || blockType == BlockClass.SFC)
            {
                return true;
            }
            return false;
        }

        /// <summary>
        /// Builds the info from prepared data. A location makes it persistent: it takes a new
        /// persistent refId, is created inside a transaction, raises an Add event and is registered
        /// as an internal reference on the type operand. Without a location it is only added to the
        /// temporary dictionary.
        /// </summary>
        internal IBlockInterfaceInfo CreateBlockInterfaceInfo(CrossRefLocation? xrefLocation, ITypeOperand typeOperand, TempBlockInterfaceInfoData biiData)
        {
            BlockInterfaceInfo blockInterfaceInfo;
            if (xrefLocation.HasValue)
            {
                // Replaces the refId prepared in biiData with a persistent one, and starts the
                // location list with this single location.
                biiData.RefId = RefIdProviderPersIdents.GetNewRefId();
                biiData.XRefLocationsEnumerable = new List<CrossRefLocation> { xrefLocation.Value };
                // The constructor, manager wiring, event dispatch, internal reference and
                // parameter update all run inside one transaction scope, so the new persistent
                // info and its Add event belong to the same transaction.
                using (MyIdentManager.Transaction())
                {
                    blockInterfaceInfo = new BlockInterfaceInfo(biiData);
                    // The manager is attached before the block parameters get their parent and
                    // before UpdateParameters runs.
                    blockInterfaceInfo.SetIdentManager(MyBaseIdentManager);
                    blockInterfaceInfo.SetParentOfBlockParameters();
                    // The creation event is appended to the active dispatcher rather than fired on
                    // its own.
                    IIdentEventDispatcher eventDispatcher = MyIdentManager.OnIdentCreated(NotificationType.Add, blockInterfaceInfo);
                    MyIdentManager.ActiveEventDispatcher.AppendEvents(eventDispatcher);
                    ((TypeOperand)typeOperand).AddInternalReference(blockInterfaceInfo.RefId);
                    // Parameters are filled only when CanUpdateParameters agrees. Otherwise the
                    // info keeps the empty parameter list created in
                    // GetTempBlockInterfaceInfoData.
                    if (CanUpdateParameters(typeOperand, blockInterfaceInfo))
                    {
                        blockInterfaceInfo.UpdateParameters();
                    }
                }
            }
            else
            {
                // Temporary path: no transaction and no Add event, and no internal reference is
                // recorded on the type operand.
                blockInterfaceInfo = new BlockInterfaceInfo(biiData);
                blockInterfaceInfo.SetIdentManager(MyBaseIdentManager);
                blockInterfaceInfo.SetParentOfBlockParameters();
                IdentDictionaryFacade.Add(blockInterfaceInfo);
                if (CanUpdateParameters(typeOperand, blockInterfaceInfo))
                {
                    blockInterfaceInfo.UpdateParameters();
                }
            }
            return blockInterfaceInfo;
        }

        /// <summary>
        /// Refuses a parameter update when the operand carries IncompatibleUnitEnabledBlock or
        /// IncompatibleLanguageModeBlock, or when the block types differ. For example, an Fb
        /// operand paired with an info whose BlockType is Fc returns false.
        /// </summary>
        private static bool CanUpdateParameters(ITypeOperand typeOperand, BlockInterfaceInfo blockInterfaceInfo)
        {
            if (typeOperand.IdentState.HasFlag(IdentStates.IncompatibleUnitEnabledBlock))
            {
                return false;
            }

            if (typeOperand.IdentState.HasFlag(IdentStates.IncompatibleLanguageModeBlock))
            {
                return false;
            }

            if(typeOperand.BlockType != blockInterfaceInfo.BlockType)
            {
                return false;
            }

            return true;

        }

        /// <summary>
        /// Derives the state of a new interface info from the operand's state and from how the
        /// passed timestamps compare with the operand's current ones, then applies unit-service
        /// corrections.
        /// </summary>
        private IdentStates GetIdentStateForBlockInterfaceInfo(ITypeOperand typeOperand, DateTime parameterModified, DateTime structureModified)
        {
            IdentStates identState = IdentStates.Valid;
            // A defect operand, or one flagged IncompatibleUnitEnabledBlock, skips the timestamp
            // comparison. It yields Defect, plus StructRefNotLoaded if the operand has that flag.
            if ((typeOperand.IdentState & IdentStates.IncompatibleUnitEnabledBlock) != 0 || (typeOperand.IdentState & IdentStates.Defect) != 0)
            {
                if ((typeOperand.IdentState & IdentStates.StructRefNotLoaded) != 0)
                {
                    identState = IdentStates.StructRefNotLoaded | IdentStates.Defect;
                }
                else
                {
                    identState = IdentStates.Defect;
                }
            }
            else
            {
                // A parameter timestamp mismatch replaces Valid outright with
                // ParameterTimestampConflict.
                if (typeOperand is ICodeBlockOperand && ((ICodeBlockOperand)typeOperand).ParameterModified != parameterModified)
                {
                    identState = IdentStates.ParameterTimestampConflict;
                }

                if (typeOperand.StructureModified != structureModified)
                {
                    // Clearing Valid before adding the flag makes the conflicts combine. If only
                    // the structure timestamp differs, Valid & ~Valid is 0, so the result is
                    // StructureTimestampConflict. If both differ, the result is
                    // ParameterTimestampConflict | StructureTimestampConflict.
                    identState = (identState & ~IdentStates.Valid) | IdentStates.StructureTimestampConflict;
                }
            }

            // The unit service first strips invalid unit states from the computed value. If the
            // operand itself has a unit access violation, Valid is cleared and the operand's
            // invalid unit states are copied across.
            identState = MyBaseIdentManager.Context.UnitService.RemoveInvalidUnitStates(identState);
            if (MyBaseIdentManager.Context.UnitService.ContainsUnitAccessViolation(typeOperand.IdentState))
            {
                identState &= ~IdentStates.Valid;
                identState |= MyBaseIdentManager.Context.UnitService.ExtractInvalidUnitStates(typeOperand.IdentState);
            }
            return identState;
        }

        internal TempBlockInterfaceInfoData GetTempBlockInterfaceInfoData(ITypeOperand typeOperand, DateTime parameterModified,
                                                                          DateTime structureModified)
        {
            // The state is computed from the caller's timestamps, so a stale precompiled timestamp
            // shows up as a conflict flag on the info.
            IdentStates identState = GetIdentStateForBlockInterfaceInfo(typeOperand, parameterModified, structureModified);

            // create description for var/param corresponding to given
            // typeoperand
            TempIdentData tempIdentData = IdentModelDataProvider.CreateTempIdentData(string.Empty, OperandScope.ThisBlock,
                                                                                                   RefIdProviderTempIdents.GetNewRefId(),
                                                                                                   typeOperand.FailSafe);
            // The ident data starts with an empty name, scope ThisBlock and a fresh temporary
            // refId, and gets the computed state here. CreateBlockInterfaceInfo swaps the refId
            // for a persistent one when a location is given.
            tempIdentData.IdentState = identState;
            // The interface info starts with no parameters. They are filled later by
            // UpdateParameters, which runs only when CanUpdateParameters allows it.
            List<IBlockParameterInfo> emptyParameterInfo = new List<IBlockParameterInfo>(0);

            // The handed over time stamps (e.g. from precompiled info) are used instead of the ones of the block itself.
            // If the precompiled info timestamps != current block timestamps, reading them from the block leads to wrong compile results.
            return IdentModelDataProvider.CreateTempBlockInterfaceInfoData(emptyParameterInfo,
                                                                           parameterModified, structureModified,
                                                                           GetInterfaceModificationTimeStampOfTypeOperandBlock(typeOperand),
                                                                           typeOperand.RefId,
                                                                           typeOperand.BlockType,
                                                                           ((TypeOperand)typeOperand).CreationId,
                                                                           tempIdentData
                                                                        );
        }

        /// <summary>
        /// Reads the interface timestamp from the block's business logic. When the operand has no
        /// block logic, it returns DateTime.MinValue.
        /// </summary>
        private static DateTime GetInterfaceModificationTimeStampOfTypeOperandBlock(ITypeOperand typeOperand)
        {
            IIECPLTimeStamps iecplInfo = typeOperand.GetBlockBL()?.TimeStamps;
            return iecplInfo == null ? DateTime.MinValue : iecplInfo.InterfaceModified;
        }

        #endregion

        /// <summary>
        /// Create a BlockInterfaceInfo on the basis of the given block and the x-ref-location.
        /// </summary>
        /// <param name="xrefLocation">x-ref-location for the BlockInterfaceInfo</param>
        /// <param name="refIdBlock">refId of code block for which the BlockInterfaceInfo should be created.</param>
        /// <returns>New BlockInterfaceInfo.</returns>
        public IBlockInterfaceInfo CreateBlockInterfaceInfo(CrossRefLocation xrefLocation, int refIdBlock)
        {
            // Resolves the refId to an ident. Any ident that is not a TypeOperand, including a
            // refId that resolves to nothing, yields null. Otherwise the location is passed on as
            // a nullable value, so the persistent path with its cache check is taken.
            IIdent ident = ((IBaseIdentManager)MyBaseIdentManager).Get(refIdBlock);
            return (ident is TypeOperand) ? CreateBlockInterfaceInfo(xrefLocation, ident as TypeOperand) : null;
        }

        /// <summary>
        /// Create a temporary BlockInterfaceInfo on the basis of the given instruction.
        /// </summary>
        /// <param name="instruction">Instruction for which the correspondig BlockInterfaceInfo should be created.</param>
        /// <param name="paramName">List of names of the parameters of the instruction.</param>
        /// <param name="paramType">List of types of the parameters of the instruction.</param>
        /// <param name="operationName">Operation name of the operation the instruction is based on.</param>
        /// <param name="operationType">Operation type of the operation the instruction is based on.</param>
        /// <param name="typeOfCompiler">Type of compiler.</param>
        /// <returns>Temporary BlockInterfaceInfo for the given instruction.</returns>
        public IBlockInterfaceInfo CreateBlockInterfaceInfo(IInstruction instruction, List<string> paramName, List<ISplSwType> paramType, IList<string> operationName, IList<string> operationType, string typeOfCompiler)
        {
            // search in the library for the codeBlock, the instruction belongs to
            ICoreObject codeBlockInLibrary = ((IInstructionPrivate)instruction).LibraryElementServices.GetCodeBlock(paramName, paramType, operationName, operationType, typeOfCompiler, false);
            // The instruction's library services search for the matching code block by parameter
            // names and types, operation names and types, and compiler type. No match means no
            // interface info.
            if (codeBlockInLibrary == null)
            {
                return null;
            }

            // A missing library service is an error here, not a null result, because the library
            // block must be copied into the project.
            VELVOTROLibraryServiceInternal librarySvc = MyBaseIdentManager.LibService;
            if (librarySvc == null)
            {
                throw new IdentManagerException("No library service loaded.");
            }

            ICoreObject project = MyBaseIdentManager.Target;
            // Copies the library part into the target project. If the copy yields nothing, the
            // method returns null.
            ICoreObject copiedCodeBlockInLibrary = librarySvc.CopyLibraryPartProject(codeBlockInLibrary, instruction, project, false);
            if (copiedCodeBlockInLibrary == null)
            {
                return null;
            }

            // The copied block must have business logic; its number and timestamps feed the new
            // info.
            IIECPLObject iecLogic = copiedCodeBlockInLibrary.GetIECPLObject();
            if (iecLogic == null)
            {
                throw new IdentManagerException("Codeblock without business logic");
            }

            int blockNumber = iecLogic.Number;
            // Scans every temporary interface info for one whose operand resolves to the same
            // copied core object. A TypeOperand resolves through GetBlock. An instruction resolves
            // through a new library lookup with the same parameter lists. Any other ident is
            // skipped.
            foreach (BlockInterfaceInfo biiTemp in IdentDictionaryFacade.GetEnumeratorForTemporaryIdents(typeof(IBlockInterfaceInfo), false))
            {
                IIdent typeOperandTemp = ((IBaseIdentManager)MyBaseIdentManager).Get(biiTemp.TypeOperandRefId);
                ICoreObject coreObjectOfTypeOperandTemp = null;
                if (typeOperandTemp is ITypeOperand)
                {
                    coreObjectOfTypeOperandTemp = ((ITypeOperand)typeOperandTemp).GetBlock();
                }
                else if (typeOperandTemp is IInstructionPrivate)
                {
                    coreObjectOfTypeOperandTemp = ((IInstructionPrivate)typeOperandTemp).LibElementServices.GetCodeBlock(paramName, paramType, operationName, operationType, typeOfCompiler, false);
                }

                if (coreObjectOfTypeOperandTemp != null && Equals(copiedCodeBlockInLibrary, coreObjectOfTypeOperandTemp))
                {
                    // A match is shared: its temporary reference count goes up by one and it is
                    // returned unchanged.
                    biiTemp.TempRefCount++;
                    return biiTemp;
                }
            }

            // A temporary refId for the info's own ident data. The type operand gets its refId
            // separately inside CreateTypeOperandInternal.
            int refIdBlock = RefIdProviderTempIdents.GetNewRefId();
            // A state of 0 is passed here. CreateTypeOperandInternal turns it into Valid unless
            // the number range check adds flags, and the operand may be taken from the cache if
            // one exists.
            ITypeOperand typeOperand = CreateTypeOperandInternal(copiedCodeBlockInLibrary, iecLogic.Blocktype, blockNumber, 0);
            TempIdentData tempIdentData = IdentModelDataProvider.CreateTempIdentData(string.Empty, OperandScope.ProgramOrGlobal, refIdBlock, instruction.FailSafe);
            // Timestamps come from the copied block's business logic, not from a caller. The state
            // is forced to Valid regardless of the operand's state.
            BlockInterfaceInfo biiData = new BlockInterfaceInfo(IdentModelDataProvider.CreateTempBlockInterfaceInfoData(new List<IBlockParameterInfo>(0), iecLogic.TimeStamps.ParameterModified, iecLogic.TimeStamps.StructureModified, iecLogic.TimeStamps.InterfaceModified, typeOperand.RefId, typeOperand.BlockType, ((TypeOperand)typeOperand).CreationId, tempIdentData))
            {
                IdentState = IdentStates.Valid
            };
            biiData.SetIdentManager(MyBaseIdentManager);
            IdentDictionaryFacade.Add(biiData);
            // Parameters are loaded straight away; no CanUpdateParameters check is made on this
            // path.
            biiData.UpdateParameters();
            return biiData;
        }

        /// <summary>
        /// Create a temporary BlockInterfaceInfo on the basis of the given block.
        /// </summary>
        /// <param name="refIdBlock">refId of code block for which the temporary BlockInterfaceInfo should be created.</param>
        /// <returns>New BlockInterfaceInfo.</returns>
        public IBlockInterfaceInfo CreateBlockInterfaceInfo(int refIdBlock)
        {
            // Same lookup as the located overload, but passes a null location, so a temporary
            // interface info is found or created for the block.
            IIdent ident = ((IBaseIdentManager)MyBaseIdentManager).Get(refIdBlock);
            return (ident is TypeOperand) ? CreateBlockInterfaceInfo(null, ident as TypeOperand) : null;
        }

        /// <summary>
        /// Builds a persistent block ident for a located block reference. It adjusts the incoming
        /// state from the block's presence, offsets, usability and instance-DB rules, then
        /// dispatches on blockType to the matching CreatePers* method.
        /// </summary>
        internal IIdent CreateBlockIdent(CrossRefLocation xrefLocation, ICoreObject blockObject, BlockClass blockType, IdentStates identState, int blockNumber)
        {
            // Attributes are read before the null check, so even a missing block (blockObject
            // null) gets an attribute set, requested as persistent.
            TypeOperandAttributesStruct typeOperAttributes = BlockDataExtractor.GetBlockInfo(blockObject, blockType, blockNumber, IdentPersistence.Persistent);
            if (blockObject == null)
            {
                // A missing InstanceDb ignores the incoming state: it becomes Valid on a classic
                // PLC and NotAccessible otherwise.
                if (blockType == BlockClass.InstanceDb)
                {
                    identState = MyBaseIdentManager.IsClassicPLC ? IdentStates.Valid : IdentStates.NotAccessible;
                }
                else if ((identState & IdentStates.Defect) != 0 &&  (identState & IdentStates.NotVisibleInTargetSystem) == 0)
                {
                    identState = IdentStates.Defect;
                }
                else
                {
                    identState |= IdentStates.Defect;
                }
            }
            else
            {
                // Interface blocks are handed to FbtFactory and return before the cache lookup and
                // the refId allocation below.
                if (blockType == BlockClass.Interface)
                {
                    return FbtFactory.CreateFbtBlock(xrefLocation, blockObject);
                }

                // An existing ident for this core object is reused; it only gains the location.
                TypeOperand tempIdent = IdentManagerInternalHelper.FindBlockInCache(MyBaseIdentManager, blockObject, false);
                if (tempIdent != null)
                {
                    tempIdent.AddLocation(xrefLocation);
                    return tempIdent;
                }

                IIECPLObject iecObject = blockObject.GetIECPLObject();
                if (iecObject != null)
                {
                    // Stale offsets add StructRefOffsetsInvalid and clear Valid, so the ident
                    // stays usable but is marked invalid.
                    if (!iecObject.TimeStamps.OffsetsValid)
                    {
                        identState |= IdentStates.StructRefOffsetsInvalid;
                        identState &= ~IdentStates.Valid;
                    }
                    // A block that cannot be used in the program is marked NotAccessible and loses
                    // Valid.
                    if (!IdentManagerInternalHelper.CanBlockBeUsedInProgram(iecObject))
                    {
                        identState |= IdentStates.NotAccessible;
                        identState &= ~IdentStates.Valid;
                    }
                }
                // Global DBs go through the instance-DB check, whose result replaces the state
                // computed so far.
                if (blockType == BlockClass.GlobalDb)
                {
                    identState = InstanceDatablockUtilities.CheckInstanceDatablockOnCreation(blockObject, identState, MyIdentManager.Context, MyIdentManager.LibService);
                }
            }

            // The persistent refId is drawn before the switch. A block type with no case below
            // still consumes a refId before null is returned.
            int refIdIdent = RefIdProviderPersIdents.GetNewRefId();
            // Code block data is built for every type but is only used by the Fb/SFB, Fc/SFC, Ob,
            // Class and Method cases. The DB case builds its own type operand data with the same
            // refId.
            TempCodeBlockOperandData cbdBlockData = GetCodeBlockOperandData(blockObject, typeOperAttributes, refIdIdent);
            switch (blockType)
            {
                case BlockClass.InstanceDb:
                case BlockClass.GlobalDb:
                    // Under an online parent, a persistent DB does not keep a data type reference
                    // whose refId is temporary; the reference is cleared before the data is built.
                    if (MyBaseIdentManager.HasOnlineParent &&
                        typeOperAttributes.DataTypeReference != null &&
                        typeOperAttributes.DataTypeReference.RefId.IsTemporary())
                    {
                        typeOperAttributes.DataTypeReference = null;
                    }
                    TempTypeOperandData tmpTypeOperandData = GetTypeOperandData(blockObject, typeOperAttributes, refIdIdent);
                    TempDBBlockData tmpDBBlockData = IdentModelDataProvider.CreateTempDBBlockData(typeOperAttributes.InterfaceModified,typeOperAttributes.ReadOnly,typeOperAttributes.Unlinked,typeOperAttributes.NonRetain,tmpTypeOperandData);
                    List<CrossRefLocation> listOfXRefLocations = new List<CrossRefLocation> { xrefLocation };
                    // The flag true makes both InstanceDb and GlobalDb become an AufDBBlock whose
                    // locations are written to the xref database inside the creation transaction.
                    IDBBlock dbBlock = CreatePersDBBlockIdent(tmpDBBlockData, listOfXRefLocations, identState, true);
                    ((DBBlock)dbBlock).UpdateRefIdRefType();
                    (dbBlock.GetReferencedType() as TypeOperand)?.AddInternalReference(dbBlock.RefId);
                    // After creation, the DB's referenced type refId is refreshed, and the
                    // referenced TypeOperand, if any, records the DB as an internal reference.
                    return dbBlock;
                case BlockClass.Fb:
                case BlockClass.SFB:
                    // Fb and SFB wrap the code block data together with the interface timestamp.
                    TempFBBlockData fbBlockData = IdentModelDataProvider.CreateTempFBBlockData(typeOperAttributes.InterfaceModified, cbdBlockData);
                    return CreatePersFBBlockIdent(fbBlockData, xrefLocation, identState);
                case BlockClass.Fc:
                case BlockClass.SFC:
                    // Fc and SFC share one creator, and Ob and Method each have their own; all of
                    // these take the code block data unchanged.
                    return CreatePersFCBlockIdent(cbdBlockData, xrefLocation, identState);
                case BlockClass.Ob:
                    return CreatePersOBBlockIdent(cbdBlockData, xrefLocation, identState);
                case BlockClass.Class:
                    // Class blocks, like Fb, also carry the interface timestamp.
                    TempCBBlockData cbBlockData = IdentModelDataProvider.CreateTempCBBlockData(typeOperAttributes.InterfaceModified, cbdBlockData);
                    return CreatePersCBBlockIdent(cbBlockData, xrefLocation, identState);
                case BlockClass.Method:
                    return CreatePersMTHBlockIdent(cbdBlockData, xrefLocation, identState);
            }
            // Any other block class, for example Udt, produces no ident.
            return null;
        }

        /// <summary>
        /// Layers the code-block fields (parameter timestamp, implicit register passing, symbol
        /// information flags) on top of the plain type operand data built with the given refId.
        /// </summary>
        public TempCodeBlockOperandData GetCodeBlockOperandData(ICoreObject blockObject, TypeOperandAttributesStruct typeOperAttributes, int refId)
        {
            TempTypeOperandData tmpTypeOperandData = GetTypeOperandData(blockObject, typeOperAttributes, refId);
            return IdentModelDataProvider.CreateTempCodeBlockOperandData(typeOperAttributes.ParameterModified,
                                                                                typeOperAttributes.ImplicitRegisterPassing,
                                                                                typeOperAttributes.SymbolInformationRequested,
                                                                                typeOperAttributes.SymbolInformationPathRequested,
                                                                                tmpTypeOperandData);
        }

        /// <summary>
        /// Builds the ident and operand layers with scope ProgramOrGlobal and the extracted bit
        /// size, then adds the type operand layer. The temporary creators pass 0 as bit size
        /// instead.
        /// </summary>
        private TempTypeOperandData GetTypeOperandData(ICoreObject blockObject, TypeOperandAttributesStruct typeOperAttributes, int refId)
        {
            TempIdentData tmpIdentData = IdentModelDataProvider.CreateTempIdentData(typeOperAttributes.Name, OperandScope.ProgramOrGlobal,
                                                                           refId, typeOperAttributes.FailSafe);

            TempOperandData tmpOperandData = IdentModelDataProvider.CreateTempOperandData(typeOperAttributes.SwType, typeOperAttributes.DataTypeReference,
                                                                                                typeOperAttributes.BitSize, tmpIdentData);
            return CreateTempTypeOperandData(blockObject, typeOperAttributes, tmpOperandData);
        }

        /// <summary>
        /// CreateBlockIdent is a wrapper for CreateTypeOperand.
        /// </summary>
        /// <param name="blockObj"></param>
        /// <param name="xrefLocation"></param>
        /// <returns></returns>
        internal IIdent CreateBlockIdent(ICoreObject blockObj, CrossRefLocation? xrefLocation)
        {
            // Dispatches a core object to the right creator: data types, code and data blocks
            // (following a derived-from link first), and instructions. Any other object type
            // returns null.
            IObjectTypeInfo objectTypeInfo = blockObj.GetObjectType();
            // A user data type, or any system data type, becomes a data type block named after the
            // core object.
            if (objectTypeInfo.Id == UserTypeData.TypeId || objectTypeInfo.IsTypeOf(SystemDatatypeData.FullName))
            {
                return CreateDataTypeBlock(xrefLocation, blockObj.GetName(), blockObj);
            }
            // Code blocks, data blocks, classes and methods share one path. What the method checks
            // first is whether the object is derived from another object.
            if (objectTypeInfo.IsTypeOf(MyBaseIdentManager.IdentManagerRootObject.Context.Meta.GetObjectType(CodeBlockData.TypeId))
                || objectTypeInfo.IsTypeOf(MyBaseIdentManager.IdentManagerRootObject.Context.Meta.GetObjectType(DataBlockData.TypeId))
                || objectTypeInfo.IsTypeOf(MyBaseIdentManager.IdentManagerRootObject.Context.Meta.GetObjectType(ClassData.TypeId))
                || objectTypeInfo.IsTypeOf(MyBaseIdentManager.IdentManagerRootObject.Context.Meta.GetObjectType(MethodData.TypeId)))
            {
                // When a derived-from link exists, the linked object replaces the original and its
                // type is read again. Only the instruction check below then applies to it; it
                // returns null if that check fails.
                ICoreObject proxy = blockObj.GetLinkedObject(SWObjectData.IsDerivedFrom);
                if (proxy != null)
                {
                    blockObj = proxy;
                    objectTypeInfo = blockObj.GetObjectType();
                }
                else
                {
                    ITypeOperand typeOperand;
                    // we have to find the already existing TypeOperand object from the global IdentCache.
                    if (xrefLocation.HasValue)
                    {
                        // With a location, the persistent creator reuses a cached ident for this
                        // core object if one exists.
                        typeOperand = CreateTypeOperand(xrefLocation.Value, blockObj);
                    }
                    else
                    {
                        // Without a location, the block must have business logic, because its
                        // number is needed. A block without it throws instead of returning null.
                        IIECPLObject iecBlock = IecplUtilitiesFacade.Instance.GetBusinessLogicBlock(blockObj) as IIECPLObject;
                        if (iecBlock == null)
                        {
                            throw new IdentManagerException("Block without BusinessLogic");
                        }
                        // BlockClass.Unknown is passed only for the cache lookup; the ident kind
                        // is taken from the extracted attributes inside CreateTypeOperandInternal.
                        typeOperand = CreateTypeOperandInternal(blockObj, BlockClass.Unknown, iecBlock.Number, IdentStates.Valid);
                    }
                    return typeOperand;
                }
            }
            // Instruction objects and instruction proxies go to the library subsystem. The
            // location may be null here.
            if (objectTypeInfo.Id == InstructionData.TypeId || objectTypeInfo.Id == IECPLInstructionProxyData.TypeId)
            {
                return BaseFactory.LibrarySubsystem.CreateInstruction(xrefLocation, blockObj, false);
            }

            return null;
        }

        /// <summary>
        /// Without a location, the temporary overload is used and useClassicUploadStrategy has no
        /// effect. With one, the persistent overload runs with library elements included.
        /// </summary>
        public IIdent CreateTypeOperand(CrossRefLocation? xrefLocation, BlockClass blockType, int blockNumber, bool useClassicUploadStrategy = false)
        {
            if (!xrefLocation.HasValue)
            {
                IIdent ident = CreateTypeOperand(blockType, blockNumber);
                return ident;
            }

            return CreateTypeOperand(xrefLocation.Value, blockType, blockNumber, true, useClassicUploadStrategy);
        }

        /// <summary>
        /// Resolves a located reference by type and number. It prefers an instruction (from the
        /// library, from a proxy on the target, or from an online block), then a cached block
        /// ident, and only then creates a new persistent block ident.
        /// </summary>
        public IIdent CreateTypeOperand(CrossRefLocation xrefLocation, BlockClass blockType, int blockNumber, bool lookForLibElements = true, bool useClassicUploadStrategy = false)
        {
            IdentStates identState;
            ICoreObject blockObject = null;
            // FindBlock may return several matches; a block object is kept only when exactly one
            // is found, and zero or several leave it null.
            var blockFoundInProject = IdentManagerInternalHelper.FindBlock(MyBaseIdentManager.ExternalContext.ContextObject,
                                                                           MyBaseIdentManager.HasOnlineParent,
                                                                           blockType,
                                                                           blockNumber,
                                                                           lookForLibElements,
                                                                           true,
                                                                           out identState);
            if (blockFoundInProject != null && blockFoundInProject.Count == 1)
            {
                blockObject = blockFoundInProject[0];
            }
            // Number range violations are ORed into whatever state FindBlock reported.
            identState |= IdentManagerInternalHelper.CheckBlockNumberRange(blockNumber, blockType, MyBaseIdentManager.MddService);
            if (blockObject == null)
            {
                // A reference to a block missing from the project can still resolve to a library
                // instruction, unless library elements are excluded.
                IInstruction instr = lookForLibElements ? BaseFactory.LibrarySubsystem.CreateInstruction(xrefLocation, blockType, blockNumber) : null;
                if (instr != null)
                {
                    return instr;
                }
            }
            else
            {
                ICoreObject libBlock = null;

                // Maybe we have a LibraryPartProject block on target. In this case, the LibraryReference gives us the library block.
                if (blockObject.IsTypeOf(IECPLInstructionProxyData.FullName))
                {
                    // A proxy object on the target is itself the library block.
                    libBlock = blockObject;
                }
                else if (blockObject.GetLinkedObject(SWObjectData.IsDerivedFrom) != null)
                {
                    // For derived blocks, the classic upload strategy takes the linked object
                    // directly. Otherwise the library is searched by type and number in the
                    // target, and an instruction is created only when the found element is
                    // instruction data.
                    if (useClassicUploadStrategy)
                    {
                        libBlock = blockObject.GetLinkedObject(SWObjectData.IsDerivedFrom);
                    }
                    else
                    {
                        VELVOTROLibraryElement libElement = MyBaseIdentManager.LibService.FindPlcLibraryElement(blockType, blockNumber, MyBaseIdentManager.Target);
                        if (libElement != null && libElement.CoreObject.IsTypeOf(IECPLInstructionData.FullName))
                        {
                            IInstruction instr = BaseFactory.LibrarySubsystem.CreateInstruction(xrefLocation, libElement.CoreObject, false);
                            if (instr != null)
                            {
                                return instr;
                            }
                        }
                    }
                }

                // Only a library block of the proxy type produces an instruction here; other
                // linked objects fall through to the normal block path.
                if (libBlock != null && libBlock.IsTypeOf(IECPLInstructionProxyData.FullName))
                {
                    IInstruction instr = BaseFactory.LibrarySubsystem.CreateInstruction(xrefLocation, libBlock, false);
                    if (instr != null)
                    {
                        return instr;
                    }
                }
            }

            // Under an online parent, the XML export/import component decides whether the found
            // online block is actually an instruction.
            if (MyBaseIdentManager.HasOnlineParent && blockObject != null)
            {
                IInstruction instr = ((IdentManagerXml)((IIdentManager)MyIdentManager).XmlExportImport).CheckWhetherOnlineBlockIsInstruction(xrefLocation, blockObject);
                if (instr != null)
                {
                    return instr;
                }
            }

            // StructRefNotLoaded asks the cache lookup for a full ident state match.
            bool fullIdentState = (identState & IdentStates.StructRefNotLoaded) != 0;
            TypeOperand typeOperand = MyBaseIdentManager.FindBlockInCache(blockType, blockNumber, false, fullIdentState);
            if (typeOperand != null)
            {
                // A cached block ident is reused and only gains the location.
                typeOperand.AddLocation(xrefLocation);
                return typeOperand;
            }
           

            // Nine block classes reach CreateBlockIdent. Others, such as Udt or Interface, return
            // null, so the Interface branch of CreateBlockIdent is not reached through here.
            if (blockType == BlockClass.GlobalDb
                || blockType == BlockClass.InstanceDb
                || blockType == BlockClass.SFB
                || blockType == BlockClass.Fb
                || blockType == BlockClass.SFC
                || blockType == BlockClass.Fc
                || blockType == BlockClass.Ob
                || blockType == BlockClass.Class
                || blockType == BlockClass.Method)
            {
                return CreateBlockIdent(xrefLocation, blockObject, blockType, identState, blockNumber);
            }
            return null;
        }

        /// <summary>
        /// Temporary counterpart of the located lookup. It never returns an instruction and always
        /// goes through CreateTypeOperandInternal, which reuses a cached temporary ident when one
        /// exists.
        /// </summary>
        public ITypeOperand CreateTypeOperand(BlockClass blockType, int blockNumber)
        {
            IdentStates identState;
            ICoreObject blockObject = null;

            var blockFoundInProject = IdentManagerInternalHelper.FindBlock(MyBaseIdentManager.ExternalContext.ContextObject,
                                                                           MyBaseIdentManager.HasOnlineParent,
                                                                           blockType, blockNumber, true, false,
                                                                           out identState);
            if (blockFoundInProject != null && blockFoundInProject.Count == 1)
            {
                blockObject = blockFoundInProject[0];
            }

            // A proxy object is dropped, so the ident is created without a core object and is
            // looked up by type and number only.
            if (blockObject != null && blockObject.IsTypeOf(IECPLInstructionProxyData.FullName))
            {
                blockObject = null;
            }
            return CreateTypeOperandInternal(blockObject, blockType, blockNumber, identState);
        }

        /// <summary>
        /// Creates a type operand for the given code block core object and the x-ref locaction.
        /// </summary>
        /// <param name="xrefLocation">Location of x-ref.</param>
        /// <param name="blockObj">The code block for which the type operand should be created.</param>
        /// <returns>The new type operand.</returns>
        public ITypeOperand CreateTypeOperand(CrossRefLocation xrefLocation, ICoreObject blockObj)
        {
            // A null block gives null. Otherwise a cached ident for the same core object is reused
            // and only gains the location.
            if (blockObj == null)
            {
                return null;
            }

            TypeOperand tmpIdent = IdentManagerInternalHelper.FindBlockInCache(MyBaseIdentManager, blockObj, false);
            if (tmpIdent != null)
            {
                tmpIdent.AddLocation(xrefLocation);
                return tmpIdent;
            }

            BlockClass blockType;
            int blockNumber;
            IdentStates identState;
            // A core object without general block source data has no type or number to use, so
            // null is returned.
            if (!GetBlockTypeNumberIdentStateFromBlockCoreObject(blockObj, out blockType, out blockNumber, out identState))
            {
                return null;
            }

            // The result of CreateBlockIdent is cast with as, so a created ident that is not an
            // ITypeOperand comes back as null.
            return CreateBlockIdent(xrefLocation, blockObj, blockType, identState, blockNumber) as ITypeOperand;
        }

        /// <summary>
        /// Create type operand for the given code block core object.
        /// </summary>
        /// <param name="blockObj">Code block for which the type operand should be created.</param>
        /// <returns>The new type operand.</returns>
        public ITypeOperand CreateTypeOperand(ICoreObject blockObj)
        {
            // Reads type, number and range state from the core object, then hands them to the
            // temporary creator. A failed read returns null.
            BlockClass blockType;
            int blockNumber;
            IdentStates identState;
            if (!GetBlockTypeNumberIdentStateFromBlockCoreObject(blockObj, out blockType, out blockNumber, out identState))
            {
                return null;
            }

            return CreateTypeOperandInternal(blockObj, blockType, blockNumber, identState);
        }

        /// <summary>
        /// Shared temporary creator. It returns a cached ident if one exists; otherwise it builds
        /// one from extracted attributes, adds it to the dictionary, and finally recomputes its
        /// state from the block it ends up pointing at.
        /// </summary>
        protected ITypeOperand CreateTypeOperandInternal(ICoreObject blockObject, BlockClass blockType, int blockNumber, IdentStates identState)
        {
            TypeOperand ident;
            if (blockObject != null)
            {
                // The cache is searched by core object when there is one, and by type and number
                // otherwise; both lookups pass true as their flag.
                ident = IdentManagerInternalHelper.FindBlockInCache(MyBaseIdentManager, blockObject, true);
            }
            else
            {
                ident = MyBaseIdentManager.FindBlockInCache(blockType, blockNumber, true, false);
            }

            // ident already exists in the cache, so return it
            if (ident != null)
            {
                return ident;
            }

            // Range flags are ORed in. A result of 0 (no flags at all) is then treated as Valid.
            identState |= IdentManagerInternalHelper.CheckBlockNumberRange(blockNumber, blockType, MyBaseIdentManager.MddService);

            if (identState == 0)
            {
                identState = IdentStates.Valid;
            }

            // The instance-DB check result is ORed into the state rather than replacing it.
            identState |= InstanceDatablockUtilities.CheckInstanceDatablockOnCreation(blockObject, identState, MyBaseIdentManager.Context, MyBaseIdentManager.LibService);
            // Attributes are extracted for a temporary ident, so the refId used below (RefIdTemp)
            // comes from the temporary source.
            TypeOperandAttributesStruct typeOperAttributes = BlockDataExtractor.GetBlockInfo(blockObject, blockType, blockNumber, IdentPersistence.Temporary);

            TempIdentData tmpIdentData = IdentModelDataProvider.CreateTempIdentData(typeOperAttributes.Name, OperandScope.ProgramOrGlobal,
                                                                           typeOperAttributes.RefIdTemp, typeOperAttributes.FailSafe);
            // Temporary type operands are created with a bit size of 0.
            TempOperandData tmpOperandData = IdentModelDataProvider.CreateTempOperandData(typeOperAttributes.SwType, 
                typeOperAttributes.DataTypeReference, 0, tmpIdentData);
            TempTypeOperandData tmpTypeOperandData = CreateTempTypeOperandData(blockObject, typeOperAttributes, tmpOperandData);
            // Code block data is prepared for every case but is only used by the code block cases.
            TempCodeBlockOperandData tmpCodeBlockOperandData = IdentModelDataProvider.CreateTempCodeBlockOperandData(typeOperAttributes.ParameterModified,
                                                                                typeOperAttributes.ImplicitRegisterPassing,
                                                                                typeOperAttributes.SymbolInformationRequested,
                                                                                typeOperAttributes.SymbolInformationPathRequested,
                                                                                tmpTypeOperandData);

            TypeOperand typeOperand = null;
            // The switch uses the extracted BlockType, not the blockType argument. Any class not
            // listed, for example Udt or Unknown, leaves typeOperand null, and nothing is added to
            // the dictionary.
            switch (typeOperAttributes.BlockType)
            {
                case BlockClass.InstanceDb:
                case BlockClass.GlobalDb:
                    TempDBBlockData tmpDBBlockData = IdentModelDataProvider.CreateTempDBBlockData(typeOperAttributes.InterfaceModified,
                        typeOperAttributes.ReadOnly, 
                        typeOperAttributes.Unlinked,
                        typeOperAttributes.NonRetain,
                        tmpTypeOperandData);
                    // Temporary InstanceDb and GlobalDb idents are both AufDBBlock instances.
                    typeOperand = new AufDBBlock(tmpDBBlockData);
                    break;
                case BlockClass.Fc:
                case BlockClass.SFC:
                    typeOperand = new FCBlock(tmpCodeBlockOperandData);
                    break;
                case BlockClass.Ob:
                    typeOperand = new OBBlock(tmpCodeBlockOperandData);
                    break;
                case BlockClass.Fb:
                case BlockClass.SFB:
                    TempFBBlockData tmpFBBlockData = IdentModelDataProvider.CreateTempFBBlockData(typeOperAttributes.InterfaceModified,
                                                                                                         tmpCodeBlockOperandData);
                    typeOperand = new FBBlock(tmpFBBlockData);
                    break;
                case BlockClass.Class:
                    TempCBBlockData tmpCBBlockData = IdentModelDataProvider.CreateTempCBBlockData(typeOperAttributes.InterfaceModified,
                                                                                                         tmpCodeBlockOperandData);
                    typeOperand = new CBBlock(tmpCBBlockData);
                    break;
                case BlockClass.Method:
                    typeOperand = new MTHBlock(tmpCodeBlockOperandData);
                    break;
                default:
                    break;
            }

            if (typeOperand != null)
            {
                ((IdentBl.Interfaces.IIdentPrivate)typeOperand).SetIdentManager(MyBaseIdentManager);
                // The ident is added to the dictionary before its final state is set, so a cache
                // lookup after this point finds it.
                IdentDictionaryFacade.Add(typeOperand);

                // The block is read back from the new ident. A missing block, or one that is a
                // TRef, sets the state to exactly Defect, discarding the computed flags.
                blockObject = typeOperand.GetBlock();
                if (blockObject == null || blockObject.IsTRef)
                {
                    typeOperand.IdentState = IdentStates.Defect;
                }
                else
                {
                    // Otherwise the computed state is passed through unit access validation
                    // against the block's business logic.
                    typeOperand.IdentState = MyBaseIdentManager.Context.UnitService.ValidateUnitAccess(Siemens.Welrator.PlcLanguages.BlockLogic.IecplUtilities.GetIECPLObject(blockObject), identState);
                }
            }

            return typeOperand;
        }

        /// <summary>
        /// Defaults are number 0, BlockClass.Unknown and Valid. It returns false only when the core
        /// object lacks general block source data; the state is the range check result, with 0
        /// mapped to Valid.
        /// </summary>
        private bool GetBlockTypeNumberIdentStateFromBlockCoreObject(ICoreObject blockObj, out BlockClass type, out int number, out IdentStates identState)
        {
            number = 0;
            type = BlockClass.Unknown;
            identState = IdentStates.Valid;
            IGeneralBlockSourceData generalBlockSourceData = blockObj.GetAttributeSet(typeof(IGeneralBlockSourceData)) as IGeneralBlockSourceData;
            if (generalBlockSourceData == null)
            {
                return false;
            }

            number = generalBlockSourceData.Number;
            type = generalBlockSourceData.BlockType.ToBlockClass();
            identState = IdentManagerInternalHelper.CheckBlockNumberRange(generalBlockSourceData.Number, generalBlockSourceData.BlockType.ToBlockClass(), MyBaseIdentManager.MddService);
            if (identState == 0)
            {
                identState = IdentStates.Valid;
            }

            return true;
        }

        /// <summary>
        /// Keeps at most one ThisBlock per persistence kind, searching only persistent ones when a
        /// location is given and only temporary ones otherwise. A new one describes the context
        /// object's own block.
        /// </summary>
        public IThisBlock CreateThisBlock(CrossRefLocation? xrefLocation)
        {
            // We don't need multiple instances of ThisBlock even when adding new locations for other TypeOperands. Search the TypeOperand this refers to.
            IdentSearchMode identSearchMode = xrefLocation.HasValue ? IdentSearchMode.OnlyPersistent : IdentSearchMode.OnlyTemporary;
            IEnumerable<IThisBlock> thisBlocks = MyBaseIdentManager.IdentRepository.GetIdentsByType<IThisBlock>(false, identSearchMode);
            if (thisBlocks != null && thisBlocks.Any())
            {
                // An existing ThisBlock is shared: a location is added to it in the persistent
                // case, and a reference in the temporary case.
                IThisBlock ifCached = thisBlocks.First();
                if (ifCached == null)
                {
                    throw new IdentManagerException("Creation of ThisBlock ident failed.");
                }

                if (xrefLocation.HasValue)
                {
                    ifCached.AddLocation(xrefLocation.Value);
                }
                else
                {
                    ifCached.AddReference();
                }
                return ifCached;
            }

            // Both the block and its business logic are read from the context object; either may
            // be null.
            IBlock contextBlock = IecplUtilities.GetIECPLObject(MyBaseIdentManager.ExternalContext.ContextObject) as IBlock;
            IIECPLObject iecLogic = IecplUtilitiesFacade.Instance.GetBusinessLogicBlock(MyBaseIdentManager.ExternalContext.ContextObject) as IIECPLObject;

            IdentStates identState;
            if (contextBlock == null)
            {
                // No context block gives Defect. Fb or SFB gives Valid; every other block type
                // gives StructRefTypeUnknown.
                identState = IdentStates.Defect;
            }
            else
            {
                if (contextBlock.Blocktype == BlockClass.SFB || contextBlock.Blocktype == BlockClass.Fb)
                {
                    identState = IdentStates.Valid; // Hence block contains VI
                }
                else
                {
                    identState = IdentStates.StructRefTypeUnknown; // Block contains no VI
                }
            }

            // The persistent ThisBlock carries a fresh persistent refId, the state and the single
            // location inside its ident data. Its type is undefined when the block or its logic is
            // missing, and its bit size is 0 when the block is missing.
            if (xrefLocation.HasValue)
            {
                List<CrossRefLocation> arrayOfXRefLocations = new List<CrossRefLocation> { xrefLocation.Value };

                // Specifying the default scope (this shouldn't be validated for ThisBlock)
                TempIdentData tmpIdentData = IdentModelDataProvider.CreateTempIdentData(string.Empty, OperandScope.Unknown,
                                                                               RefIdProviderPersIdents.GetNewRefId(),
                                                                               (contextBlock != null) && MyBaseIdentManager.IsFailsafeBlock(contextBlock), 
                                                                               new List<int>(),
                                                                               identState,
                                                                               arrayOfXRefLocations);

                // Specifying the default blocktype (this shouldn't be validated for ThisBlock)
                TempOperandData tmpOperandData = IdentModelDataProvider.CreateTempOperandData(
                    (contextBlock == null || iecLogic == null) ? Siemens.Welrator.Lang.IdentManager.DOL.TypeSystem.ImTypeFactory.CreateUndefType() : Siemens.Welrator.Lang.IdentManager.DOL.TypeSystem.ImTypeFactory.CreateImTypeForBlockData(contextBlock.Blocktype, iecLogic.Number),
                    null,
                    (contextBlock == null) ? 0 : Siemens.Welrator.Lang.IdentManager.DOL.TypeSystem.ImTypeFactory.BlockType2OperandType(contextBlock.Blocktype).TypeToBitsize(),
                    tmpIdentData);
                TempThisBlockData tmpThisBlockData = new TempThisBlockData(MyBaseIdentManager.ExternalContext.ContextObject, tmpOperandData);
                // Creation and the Add event happen inside a transaction.
                return CreatePersThisBlockIdent(tmpThisBlockData);
            }
            else
            {
                // The refId 0 given here is overwritten by the object initializer below with a new
                // temporary refId.
                TempIdentData tmpIdentData = IdentModelDataProvider.CreateTempIdentData(string.Empty, OperandScope.Unknown,
                                                                               0,
                                                                               (contextBlock != null) && MyBaseIdentManager.IsFailsafeBlock(contextBlock));

                // Specifying the default blocktype (this shouldn't be validated for ThisBlock)
                TempOperandData tmpOperandData = IdentModelDataProvider.CreateTempOperandData(
                    (contextBlock == null || iecLogic == null) ? Siemens.Welrator.Lang.IdentManager.DOL.TypeSystem.ImTypeFactory.CreateUndefType() : Siemens.Welrator.Lang.IdentManager.DOL.TypeSystem.ImTypeFactory.CreateImTypeForBlockData(contextBlock.Blocktype, iecLogic.Number),
                    null,
                    (contextBlock == null) ? 0 : Siemens.Welrator.Lang.IdentManager.DOL.TypeSystem.ImTypeFactory.BlockType2OperandType(contextBlock.Blocktype).TypeToBitsize(),
                    tmpIdentData);
                ThisBlock thisBlockIdent = new ThisBlock(new TempThisBlockData(MyBaseIdentManager.ExternalContext.ContextObject, tmpOperandData) { RefId = RefIdProviderTempIdents.GetNewRefId() });
                // The temporary ThisBlock gets its state after construction, then its manager, and
                // is then added to the dictionary; it raises no event.
                thisBlockIdent.IdentState = identState;
                thisBlockIdent.SetIdentManager(MyBaseIdentManager);
                IdentDictionaryFacade.Add(thisBlockIdent);
                return thisBlockIdent;
            }
        }

        /// <summary>
        /// Builds the persistent ThisBlock and queues its Add event inside one transaction. It
        /// writes nothing to the xref database here.
        /// </summary>
        private IThisBlock CreatePersThisBlockIdent(TempThisBlockData tempThisBlockData)
        {
            ThisBlock thisBlockIdent;
            using (MyIdentManager.Transaction())
            {
                thisBlockIdent = new ThisBlock(tempThisBlockData);
                thisBlockIdent.SetIdentManager(MyBaseIdentManager);
                IIdentEventDispatcher eventDispatcher = MyIdentManager.OnIdentCreated(NotificationType.Add, thisBlockIdent);
                MyIdentManager.ActiveEventDispatcher.AppendEvents(eventDispatcher);
            }

            return thisBlockIdent;
        }

        /// <summary>
        /// The state is stored as given, without unit access validation. The single location is
        /// written to the xref database after the transaction has closed.
        /// </summary>
        public ICBBlock CreatePersCBBlockIdent(TempCBBlockData cbBlockData, CrossRefLocation xRefLocation,
                                       IdentStates identState)
        {
            cbBlockData.XRefLocationsEnumerable = new List<CrossRefLocation> { xRefLocation };
            cbBlockData.IdentState = identState;
            CBBlock cbBlock;
            using (MyIdentManager.Transaction())
            {
                cbBlock = new CBBlock(cbBlockData);
                cbBlock.SetIdentManager(MyBaseIdentManager);
                IIdentEventDispatcher eventDispatcher = MyIdentManager.OnIdentCreated(NotificationType.Add, cbBlock);
                MyIdentManager.ActiveEventDispatcher.AppendEvents(eventDispatcher);
            }
            cbBlock.AddLocationToXrefDataBase(xRefLocation);
            return cbBlock;
        }

        /// <summary>
        /// Same sequence as the Class creator: the state is stored unchanged, and the location goes
        /// to the xref database after the transaction.
        /// </summary>
        internal IMTHBlock CreatePersMTHBlockIdent(TempCodeBlockOperandData cbdBlockData, CrossRefLocation xRefLocation,
                                       IdentStates identState)
        {
            cbdBlockData.XRefLocationsEnumerable = new List<CrossRefLocation> { xRefLocation };
            cbdBlockData.IdentState = identState;
            MTHBlock mthBlock;
            using (MyIdentManager.Transaction())
            {
                mthBlock = new MTHBlock(cbdBlockData);
                ((IIdentPrivate)mthBlock).SetIdentManager(MyBaseIdentManager);
                IIdentEventDispatcher eventDispatcher = MyIdentManager.OnIdentCreated(NotificationType.Add, mthBlock);
                MyIdentManager.ActiveEventDispatcher.AppendEvents(eventDispatcher);
            }
            mthBlock.AddLocationToXrefDataBase(xRefLocation);
            return mthBlock;
        }

        /// <summary>
        /// The state passes through unit access validation against the block's business logic (null
        /// when the data has no block) before the ident is created.
        /// </summary>
        public IFBBlock CreatePersFBBlockIdent(TempFBBlockData fbBlockData, CrossRefLocation xRefLocation,
                                       IdentStates identState)
        {
            fbBlockData.XRefLocationsEnumerable = new List<CrossRefLocation> { xRefLocation };
            fbBlockData.IdentState = MyBaseIdentManager.Context.UnitService.ValidateUnitAccess(fbBlockData.Block?.GetIECPLObject(), identState);
            FBBlock fbBlock;
            using (MyIdentManager.Transaction())
            {
                fbBlock = new FBBlock(fbBlockData);
                fbBlock.SetIdentManager(MyBaseIdentManager);
                IIdentEventDispatcher eventDispatcher = MyIdentManager.OnIdentCreated(NotificationType.Add, fbBlock);
                MyIdentManager.ActiveEventDispatcher.AppendEvents(eventDispatcher);
            }
            fbBlock.AddLocationToXrefDataBase(xRefLocation);
            return fbBlock;
        }

        /// <summary>
        /// Same pattern as the Fb creator: one location, the unit-validated state, the event inside
        /// a transaction, and the xref database write afterwards.
        /// </summary>
        internal IFCBlock CreatePersFCBlockIdent(TempCodeBlockOperandData cbdBlockData, CrossRefLocation xRefLocation,
                                       IdentStates identState)
        {
            cbdBlockData.XRefLocationsEnumerable = new List<CrossRefLocation> { xRefLocation };
            cbdBlockData.IdentState = MyBaseIdentManager.Context.UnitService.ValidateUnitAccess(cbdBlockData.Block?.GetIECPLObject(), identState);
            FCBlock fcBlock;
            using (MyIdentManager.Transaction())
            {
                fcBlock = new FCBlock(cbdBlockData);
                fcBlock.SetIdentManager(MyBaseIdentManager);
                IIdentEventDispatcher eventDispatcher = MyIdentManager.OnIdentCreated(NotificationType.Add, fcBlock);
                MyIdentManager.ActiveEventDispatcher.AppendEvents(eventDispatcher);
            }
            fcBlock.AddLocationToXrefDataBase(xRefLocation);
            return fcBlock;
        }

        /// <summary>
        /// Same pattern as the Fb creator: one location, the unit-validated state, the event inside
        /// a transaction, and the xref database write afterwards.
        /// </summary>
        internal IOBBlock CreatePersOBBlockIdent(TempCodeBlockOperandData cboBlockData, CrossRefLocation xRefLocation,
                                       IdentStates identState)
        {
            cboBlockData.XRefLocationsEnumerable = new List<CrossRefLocation> { xRefLocation };
            cboBlockData.IdentState = MyBaseIdentManager.Context.UnitService.ValidateUnitAccess(cboBlockData.Block?.GetIECPLObject(), identState);
            OBBlock obBlock;
            using (MyIdentManager.Transaction())
            {
                obBlock = new OBBlock(cboBlockData);
                obBlock.SetIdentManager(MyBaseIdentManager);
                IIdentEventDispatcher eventDispatcher = MyIdentManager.OnIdentCreated(NotificationType.Add, obBlock);
                MyIdentManager.ActiveEventDispatcher.AppendEvents(eventDispatcher);
            }
            obBlock.AddLocationToXrefDataBase(xRefLocation);
            return obBlock;
        }

        /// <summary>
        /// Finds or creates a temporary dependent DB by number. Library elements are not searched.
        /// </summary>
        internal DepDBBlock CreateDepDBBlockByNumber(int dbNumber)
        {
            IdentStates identState;
            ICoreObject blockObject = null;
            var blockFoundInProject = IdentManagerInternalHelper.FindBlock(MyBaseIdentManager.ExternalContext.ContextObject, 
                MyBaseIdentManager.HasOnlineParent, BlockClass.GlobalDb, dbNumber, false, false, out identState);
            if (blockFoundInProject != null && blockFoundInProject.Count == 1)
            {
                blockObject = blockFoundInProject[0];
            }

            // A cached DB is reused only when StructRefNotLoaded is clear and exactly one
            // candidate is found. It is cast with as, so a cached DB of another class comes back
            // as null.
            IList<DBBlock> depDBBlock = MyBaseIdentManager.FindDBInCache(dbNumber, true, true, false);
            if ((identState & IdentStates.StructRefNotLoaded) == 0 && depDBBlock.Count == 1)
            {
                depDBBlock[0].AddReference();
                return depDBBlock[0] as DepDBBlock;
            }

            // When the structure is not loaded, the core object is dropped, so the DB is built
            // from the number alone.
            return CreateDebDbOfBlock(((identState & IdentStates.StructRefNotLoaded) != 0) ? null : blockObject, dbNumber, identState);
        }

        /// <summary>
        /// Temporary dependent DB: attributes are extracted as temporary, a new temporary refId is
        /// drawn, and the bit size is 0.
        /// </summary>
        internal DepDBBlock CreateDebDbOfBlock(ICoreObject blockObject, int dbNumber, IdentStates identState)
        {
            TypeOperandAttributesStruct typeOperAttributes = BlockDataExtractor.GetBlockInfo(blockObject, BlockClass.GlobalDb, dbNumber, IdentPersistence.Temporary);

            TempIdentData tempIdentData = IdentModelDataProvider.CreateTempIdentData(typeOperAttributes.Name, OperandScope.ProgramOrGlobal,
                                                                                RefIdProviderTempIdents.GetNewRefId(), 
                                                                                typeOperAttributes.FailSafe);
            TempOperandData tempOperandData = IdentModelDataProvider.CreateTempOperandData(typeOperAttributes.SwType, typeOperAttributes.DataTypeReference, 
                0, tempIdentData);
            TempTypeOperandData tempTypeOperandData = CreateTempTypeOperandData(blockObject, typeOperAttributes, tempOperandData);
            TempDBBlockData tempDbBlockData = IdentModelDataProvider.CreateTempDBBlockData(typeOperAttributes.InterfaceModified,
                typeOperAttributes.ReadOnly, typeOperAttributes.Unlinked, typeOperAttributes.NonRetain, tempTypeOperandData);

            // Unit access validation happens after the data records are built; a null block passes
            // a null business object to the validator.
            identState = MyBaseIdentManager.Context.UnitService.ValidateUnitAccess(blockObject?.GetIECPLObject(), identState);
            DepDBBlock depDBBlock = new DepDBBlock(tempDbBlockData) { IdentState = identState };
            depDBBlock.SetIdentManager(MyBaseIdentManager);
            // Added through MyBaseIdentManager.IdentDictionaryFacade; no event is raised.
            MyBaseIdentManager.IdentDictionaryFacade.Add(depDBBlock);
            return depDBBlock;
        }

        /// <summary>
        /// Dependent DB for a given core object. Only GlobalDb objects qualify; any other type, or
        /// missing source data, yields null.
        /// </summary>
        internal DepDBBlock CreateDepDBBlockByCoreObject(CrossRefLocation? xrefLocation, ICoreObject blockObject)
        {
            if (blockObject == null)
            {
                return null;
            }

            IGeneralBlockSourceData generalBlockSourceData = blockObject.TryGetAttributeSet<IGeneralBlockSourceData>();
            if (generalBlockSourceData == null || generalBlockSourceData.BlockType != BlockClass.GlobalDb.ToBlockType())
            {
                return null;
            }

            // Reuse is confined to the same persistence kind: temporary entries for location-less
            // calls, persistent ones otherwise.
            IEnumerable<IIdent> depDBBlocks;
            // Valid dependent DB blocks are reused.
            if (!xrefLocation.HasValue)
            {
                depDBBlocks = IdentDictionaryFacade.GetEnumeratorForTemporaryIdents(typeof(IDepDBBlock), true);
            }
            else
            {
                depDBBlocks = IdentDictionaryFacade.GetEnumeratorForPersistentIdents(typeof(IDepDBBlock), true);
            }

            foreach (DepDBBlock depDb in depDBBlocks)
            {
                // A match is found by core object equality and gains a location or a reference,
                // depending on the call.
                if (blockObject.Equals(depDb.GetBlock()))
                {
                    if (xrefLocation.HasValue)
                    {
                        depDb.AddLocation(xrefLocation.Value);
                    }
                    else
                    {
                        depDb.AddReference();
                    }
                    return depDb;
                }
            }

            // A TRef, or a block with valid offsets, starts as Valid; otherwise as
            // StructRefOffsetsInvalid alone.
            IdentStates identState = blockObject.IsTRef || OffsetsValid(blockObject) ? IdentStates.Valid : IdentStates.StructRefOffsetsInvalid;
            if (!xrefLocation.HasValue)
            {
                return CreateDebDbOfBlock(blockObject, generalBlockSourceData.Number, identState);
            }

            return CreateDebDbOfBlock(xrefLocation.Value, blockObject, generalBlockSourceData.Number, identState);
        }

        /// <summary>
        /// A null block counts as having invalid offsets. A non-null block must provide IMakeData.
        /// </summary>
        private static bool OffsetsValid(ICoreObject block)
        {
            return block != null && block.GetAttributeSet<IMakeData>().OffsetsValid;
        }

        /// <summary>
        /// Persistent dependent DB by number. It reuses a single cached match, and otherwise
        /// creates one, marking offset problems or a missing structure.
        /// </summary>
        internal DepDBBlock CreateDepDBBlockByBlockNumber(CrossRefLocation xrefLocation, int dbNumber)
        {
            IdentStates identState;
            ICoreObject blockObject = null;
            var blockFoundInProject = IdentManagerInternalHelper.FindBlock(MyBaseIdentManager.ExternalContext.ContextObject, 
                MyBaseIdentManager.HasOnlineParent, BlockClass.GlobalDb, dbNumber, false, false, out identState);
            if (blockFoundInProject != null && blockFoundInProject.Count == 1)
            {
                blockObject = blockFoundInProject[0];
            }

            identState |= IdentManagerInternalHelper.CheckBlockNumberRange(dbNumber, BlockClass.GlobalDb, MyBaseIdentManager.MddService);

            bool fullIdentState = (identState & IdentStates.StructRefNotLoaded) != 0;
            // Exactly one cached DB is reused and gains the location. The as cast returns null if
            // it is not a DepDBBlock.
            IList<DBBlock> dbBlocks = MyBaseIdentManager.FindDBInCache(dbNumber, true, false, fullIdentState);
            if (dbBlocks.Count == 1)
            {
                dbBlocks[0].AddLocation(xrefLocation);
                return dbBlocks[0] as DepDBBlock;
            }

            // Stale offsets add StructRefOffsetsInvalid and clear Valid.
            if (blockObject != null && !OffsetsValid(blockObject))
            {
                identState |= IdentStates.StructRefOffsetsInvalid;
                identState &= ~IdentStates.Valid;
            }

            if ((identState & IdentStates.StructRefNotLoaded) != 0)
            {
                // With the structure not loaded, the DB is created without its core object and is
                // additionally marked Defect.
                return CreateDebDbOfBlock(xrefLocation, null, dbNumber, identState | IdentStates.Defect);
            }

            return CreateDebDbOfBlock(xrefLocation, blockObject, dbNumber, identState);
        }

        /// <summary>
        /// Extracts persistent attributes. The instance-DB check result replaces the incoming state
        /// before creation.
        /// </summary>
        internal DepDBBlock CreateDebDbOfBlock(CrossRefLocation xrefLocation, ICoreObject blockObject, int dbNumber, IdentStates identState)
        {
            TypeOperandAttributesStruct typeOperAttributes = BlockDataExtractor.GetBlockInfo(blockObject, BlockClass.GlobalDb, dbNumber, IdentPersistence.Persistent);
            identState = InstanceDatablockUtilities.CheckInstanceDatablockOnCreation(blockObject, identState, MyIdentManager.Context, MyIdentManager.LibService);

            return CreateDebDbOfBlock(xrefLocation, blockObject, typeOperAttributes, identState);
        }

        /// <summary>
        /// Draws a persistent refId and builds the DB data. The flag false makes
        /// CreatePersDBBlockIdent produce a DepDBBlock, so the as cast succeeds.
        /// </summary>
        internal DepDBBlock CreateDebDbOfBlock(CrossRefLocation xrefLocation, ICoreObject blockObject,
            TypeOperandAttributesStruct typeOperAttributes, IdentStates identState)
        {
            int refIdIdent = RefIdProviderPersIdents.GetNewRefId();
            TempTypeOperandData tmpTypeOperandData = GetTypeOperandData(blockObject, typeOperAttributes, refIdIdent);

            TempDBBlockData tmpDBBlockData = IdentModelDataProvider.CreateTempDBBlockData(typeOperAttributes.InterfaceModified,
                                                                                             typeOperAttributes.ReadOnly,
                                                                                             typeOperAttributes.Unlinked,
                                                                                             typeOperAttributes.NonRetain,
                                                                                             tmpTypeOperandData);
            List<CrossRefLocation> listOfXRefLocations = new List<CrossRefLocation> { xrefLocation };
            return CreatePersDBBlockIdent(tmpDBBlockData, listOfXRefLocations, identState, false) as DepDBBlock;
        }

        /// <summary>
        /// Resolves a dependent DB by name in three steps: the repository, then the project, then a
        /// placeholder.
        /// </summary>
        internal IIdent CreateDepDBBlockByName(CrossRefLocation identXRefLocation, string depDbName)
        {
            IDepDBBlock depDBBlock = MyBaseIdentManager.IdentRepository.LookForDepDbByName(depDbName, false);
            if (depDBBlock != null)
            {
                depDBBlock.AddLocation(identXRefLocation);
                return depDBBlock;
            }

            ICoreObject blockObject = IdentManagerInternalHelper.FindBlock(MyBaseIdentManager.ExternalContext.ContextObject, 
                MyBaseIdentManager.HasOnlineParent, depDbName, BlockClass.GlobalDb, true, true);
            // A project block found by name goes through the core-object path, which also reuses
            // existing idents for that object.
            if (blockObject != null)
            {
                // the ... by core object method will save us from generating the info again
                return CreateDepDBBlockByCoreObject(identXRefLocation, blockObject);
            }

            // With no block at all, a persistent placeholder named after the reference is created,
            // with an undefined type and the state Defect.
            TypeOperandAttributesStruct typeOperAttributes = new TypeOperandAttributesStruct { BlockType = BlockClass.GlobalDb, Name = depDbName, SwType = Siemens.Welrator.Lang.IdentManager.DOL.TypeSystem.ImTypeFactory.CreateUndefType() };
            return CreateDebDbOfBlock(identXRefLocation, null, typeOperAttributes, IdentStates.Defect);
        }

        /// <summary>
        /// Persistent DB creation. The unit-validated state and the given locations go into the
        /// data. aufDB true builds an AufDBBlock and writes each location to the xref database
        /// inside the transaction; false builds a DepDBBlock without that write.
        /// </summary>
        internal IDBBlock CreatePersDBBlockIdent(TempDBBlockData tmpDbBlockData, IEnumerable<CrossRefLocation> arrayOfXRefLocations, 
            IdentStates identState, bool aufDB)
        {
            tmpDbBlockData.XRefLocationsEnumerable = arrayOfXRefLocations;
            tmpDbBlockData.IdentState = MyBaseIdentManager.Context.UnitService.ValidateUnitAccess(tmpDbBlockData.Block?.GetIECPLObject(), identState);
            IDBBlock dbBlock;
            using (MyIdentManager.Transaction())
            {
                if (aufDB)
                {
                    dbBlock = new AufDBBlock(tmpDbBlockData);
                    ((IIdentPrivate)dbBlock).SetIdentManager(MyBaseIdentManager);
                    foreach (CrossRefLocation loc in dbBlock.Locations)
                    {
                        ((IdentBl.Ident)(object)dbBlock).AddLocationToXrefDataBase(loc);
                    }

                }
                else
                {
                    dbBlock = new DepDBBlock(tmpDbBlockData);
                    ((IIdentPrivate)dbBlock).SetIdentManager(MyBaseIdentManager);
                }

                // Both kinds raise the same Add event inside the transaction.
                IIdentEventDispatcher eventDispatcher = MyIdentManager.OnIdentCreated(NotificationType.Add, dbBlock);
                MyIdentManager.ActiveEventDispatcher.AppendEvents(eventDispatcher);
            }

            return dbBlock;
        }

        /// <summary>
        /// For ProgramOrGlobal and PlcCode scopes it first tries a data type block that consumes
        /// the whole path. Any failure, and every other scope, falls back to the generic ident
        /// factory.
        /// </summary>
        public IIdent CreateDataTypeBlockOrIdent(
             CrossRefLocation? xrefLocation,
             PathElement[] structurePath,
             OperandScope scope)
        {
            IIdent udt = null;

            if (scope == OperandScope.ProgramOrGlobal || scope == OperandScope.PlcCode)
            {
                PathElement[] remainingStructurePath;
                udt = CreateDataTypeBlock(xrefLocation, structurePath, scope, true, out remainingStructurePath);
            }

            return udt ?? BaseFactory.Impl.CreateIdent(xrefLocation, structurePath, scope, AccessModifier.All, true);
        }

        /// <summary>
        /// Resolves the first path element to a UDT or SDT. The unconsumed part of the path is
        /// returned in remainingStructurePath.
        /// </summary>
        internal IDataTypeBlock CreateDataTypeBlock(CrossRefLocation? xrefLocation, PathElement[] structurePath, OperandScope scope, bool structurePathFitRequired, out PathElement[] remainingStructurePath)
        {
            IBlockLookup blockLookup = null;

            // Symbol lookup is skipped on H7 controller targets.
            bool symbolLookupAllowed = !MyBaseIdentManager.Context.Target.IsH7ControllerTarget;

            IBlockLookupResult blocklookupResult;
            SymbolLookup symbolLookup = new SymbolLookup(MyBaseIdentManager.ExternalContext.ContextObject);
            // Symbol lookup is used when allowed and the first element satisfies the name and
            // namespace rules; plain block lookup is used otherwise.
            if (symbolLookupAllowed && symbolLookup.FulfillsEntityNameAndNamespaceConstraints(structurePath[0].Element))
            {
                string[] scopeOfContextObject = IdentManagerInternalHelper.GetScopeOfContextObject(MyBaseIdentManager.ExternalContext,
                                                                                     scope);
                var result = symbolLookup.FindSymbol(scopeOfContextObject, structurePath, scope);
                // A failed or ambiguous declaration passes null as the block into the lookup
                // result.
                blocklookupResult = new BlockLookupResult(result.Success && !(result.Declaration is IAmbiguousDeclaration) ? symbolLookup.GetBusinessLogic<IIECPLObject>(result.Declaration) : null, result.StructurePath);
            }
            else
            {
                blockLookup = new BlockLookup(MyBaseIdentManager.ExternalContext.ContextObject);
                blocklookupResult = blockLookup.FindBlockByFirstPathElement(structurePath);
            }

            // If the lookup was not successfull, then fall back to FindLibraryBlockByName method.
            if (!blocklookupResult.Success)
            {
                // Library fallback by the first element's name. The BlockLookup is created here if
                // the symbol path was taken.
                if (blockLookup == null)
                {
                    blockLookup = new BlockLookup(MyBaseIdentManager.ExternalContext.ContextObject);
                }

                IIECPLObject property = blockLookup.FindLibraryBlockByName(structurePath[0].Element, xrefLocation.HasValue, ((IBaseIdentManagerInternal) MyBaseIdentManager).HasOnlineParent)?.GetIECPLObject();
                if (property != null)
                {
                    // A library hit consumes only the first path element; the rest is kept as the
                    // remaining path.
                    blocklookupResult = new BlockLookupResult(property, structurePath.Skip(1).ToArray());
                }
            }

            // The remaining path is set even when the method goes on to return null.
            remainingStructurePath = blocklookupResult.StructurePath;
            // When the whole path has to fit, a result whose block is structured yields null.
            if (!blocklookupResult.Success || (structurePathFitRequired && blocklookupResult.IsStructured))
            {
                return null;
            }

            IIECPLObject iECObj = blocklookupResult.Block;
            // Only Udt and Sdt blocks become data type blocks; any other resolved block gives
            // null.
            if ((iECObj.Blocktype != BlockClass.Udt) && (iECObj.Blocktype != BlockClass.Sdt))
            {
                return null;
            }
          
            string symbolicName = iECObj.Name;
            // Cache lookup by the block's symbolic name. The last argument is true exactly when no
            // location is given.
            IDataTypeBlock udtFromCache = MyBaseIdentManager.GetIdentFromSymbolicDictionary(symbolicName, OperandScope.ProgramOrGlobal, AccessModifier.All, !xrefLocation.HasValue) as IDataTypeBlock;
            if (udtFromCache != null)
            {
                MyBaseIdentManager.PostProcessFindIdentAndAddLocation(udtFromCache, xrefLocation);
                return udtFromCache;
            }
            return CreateDataTypeBlock(xrefLocation, symbolicName, iECObj.CoreObject);
        }

        /// <summary>
        /// Finds a data type by name. It checks the cache first, then the project, and retries the
        /// cache under the stored name when that differs from the requested one.
        /// </summary>
        internal IDataTypeBlock CreateDataTypeBlock(CrossRefLocation? xrefLocation, string dataTypeName)
        {
            IDataTypeBlock udtFromCache = MyBaseIdentManager.GetIdentFromSymbolicDictionary(dataTypeName, OperandScope.ProgramOrGlobal, AccessModifier.All, !xrefLocation.HasValue) as IDataTypeBlock;
            if (udtFromCache != null)
            {
                MyBaseIdentManager.PostProcessFindIdentAndAddLocation(udtFromCache, xrefLocation);
                return udtFromCache;
            }
            ICoreObject udt = IdentManagerInternalHelper.FindDataType(MyBaseIdentManager.ExternalContext.ContextObject, 
                MyBaseIdentManager.HasOnlineParent, dataTypeName, true, xrefLocation != null);
            if (udt != null)
            {
                ICoreAttributes attributes = udt.GetAttributeSet(typeof(ICoreAttributes)) as ICoreAttributes;
                // If the found object's stored name differs from the requested one, the stored
                // name is used from here on, including for the ident that is created.
                if (attributes != null && attributes.Name != dataTypeName)
                {
                    dataTypeName = attributes.Name;
                    udtFromCache = MyBaseIdentManager.FindIdentAndAddLocation(dataTypeName, OperandScope.ProgramOrGlobal, AccessModifier.All, xrefLocation) as IDataTypeBlock;
                    if (udtFromCache != null)
                    {
                        return udtFromCache;
                    }
                }

                return CreateDataTypeBlock(xrefLocation, dataTypeName, udt);
            }

            return null;
        }

        /// <summary>
        /// Creates a data type block from a name and an optional core object. A null name throws. A
        /// cached ident is reused after it gains the location.
        /// </summary>
        public IDataTypeBlock CreateDataTypeBlock(CrossRefLocation? xrefLocation, string dataTypeName, ICoreObject dataTypeCore)
        {
            if (dataTypeName == null)
            {
                throw new ArgumentNullException(nameof(dataTypeName));
            }

            IDataTypeBlock udtFromCache = MyBaseIdentManager.FindIdentAndAddLocation(dataTypeName, OperandScope.ProgramOrGlobal, AccessModifier.All, xrefLocation) as IDataTypeBlock;
            if (udtFromCache != null)
            {
                return udtFromCache;
            }

            IdentStates identState = IdentStates.Valid;
            TypeOperandAttributesStruct typeOperAttributes;
            if (dataTypeCore != null)
            {
                // A TRef core object, a block without business logic, and a non-UDT/SDT block each
                // throw rather than return null.
                if (dataTypeCore.IsTRef)
                {
                    throw new InvalidOperationException(nameof(dataTypeCore) + @" : The given CoreObject must not be a TRef");
                }

                IIECPLObject iECObj = IecplUtilitiesFacade.Instance.GetBusinessLogicBlock(dataTypeCore) as IIECPLObject;
                if (iECObj == null)
                {
                    throw new IdentManagerException("Block without BusinessLogic");
                }
                if ((iECObj.Blocktype != BlockClass.Udt) && (iECObj.Blocktype != BlockClass.Sdt))
                {
                    throw new InvalidOperationException(nameof(dataTypeCore) + @" : The given CoreObject must be a UDT or SDT");
                }

                typeOperAttributes = BlockDataExtractor.GetBlockInfo(dataTypeCore, iECObj.Blocktype, iECObj.Number, xrefLocation.HasValue ? IdentPersistence.Persistent : IdentPersistence.Temporary);
                // Only Udt blocks are checked for stale offsets; Sdt blocks skip this check.
                if (iECObj.Blocktype == BlockClass.Udt && !iECObj.TimeStamps.OffsetsValid)
                {
                    identState |= IdentStates.StructRefOffsetsInvalid;
                    identState &= ~IdentStates.Valid;
                }
                identState = MyBaseIdentManager.Context.UnitService.ValidateUnitAccess(iECObj, identState);
            }
            else
            {
                // Without a core object, the ident is a persistent-attribute placeholder carrying
                // the requested name and the state Defect.
                typeOperAttributes = BlockDataExtractor.GetBlockInfo(null, 0, 0, IdentPersistence.Persistent);
                typeOperAttributes.Name = dataTypeName;
                identState = IdentStates.Defect;
            }

            // With a location, persistent ident data is built (persistent refId, extracted bit
            // size, one location) and passed to CreateDataTypeBlockIdent.
            if (xrefLocation.HasValue)
            {
                List<CrossRefLocation> arrayOfXRefLocations = new List<CrossRefLocation> { xrefLocation.Value };
                TempIdentData tmpIdentData = IdentModelDataProvider.CreateTempIdentData(typeOperAttributes.Name, OperandScope.ProgramOrGlobal,
                                                                               RefIdProviderPersIdents.GetNewRefId(),
                                                                               typeOperAttributes.FailSafe,
                                                                               new List<int>(),
                                                                               identState,
                                                                               arrayOfXRefLocations);
                TempOperandData tmpOperandData = IdentModelDataProvider.CreateTempOperandData(typeOperAttributes.SwType, typeOperAttributes.DataTypeReference, typeOperAttributes.BitSize, tmpIdentData);
                TempTypeOperandData tmpTypeOperandData = CreateTempTypeOperandData(dataTypeCore, typeOperAttributes, tmpOperandData);
                TempDataTypeBlockData dbdm = IdentModelDataProvider.CreateTempDataTypeBlockData(typeOperAttributes.InterfaceModified, tmpTypeOperandData);
                udtFromCache = CreateDataTypeBlockIdent(dbdm, identState);
            }
            else
            {
                // Without a location, the block gets a temporary refId, bit size 0 and the
                // computed state, and goes straight into the dictionary.
                TempIdentData tmpIdentData = IdentModelDataProvider.CreateTempIdentData(typeOperAttributes.Name, OperandScope.ProgramOrGlobal,
                                                                                RefIdProviderTempIdents.GetNewRefId(), typeOperAttributes.FailSafe);
                TempOperandData tmpOperandData = IdentModelDataProvider.CreateTempOperandData(typeOperAttributes.SwType, typeOperAttributes.DataTypeReference, 0, tmpIdentData);
                TempTypeOperandData tmpTypeOperandData = CreateTempTypeOperandData(dataTypeCore, typeOperAttributes, tmpOperandData);
                udtFromCache = new DataTypeBlock(IdentModelDataProvider.CreateTempDataTypeBlockData(typeOperAttributes.InterfaceModified, tmpTypeOperandData)) { IdentState = identState };
                ((IIdentPrivate)udtFromCache).SetIdentManager(MyBaseIdentManager);
                IdentDictionaryFacade.Add(udtFromCache);
            }

            return udtFromCache;
        }

        /// <summary>
        /// Persistent data type creation. The given state passes through unit access validation,
        /// each location is written to the xref database, and the Add event is queued, all within
        /// one transaction.
        /// </summary>
        internal IDataTypeBlock CreateDataTypeBlockIdent(TempDataTypeBlockData tmpDataTypeBlockData, IdentStates identState)
        {
            tmpDataTypeBlockData.IdentState = MyBaseIdentManager.Context.UnitService.ValidateUnitAccess(tmpDataTypeBlockData.Block?.GetIECPLObject(), identState);
            DataTypeBlock dataTypeBlock;
            using (MyIdentManager.Transaction())
            {
                dataTypeBlock = new DataTypeBlock(tmpDataTypeBlockData);
                ((IIdentPrivate)dataTypeBlock).SetIdentManager(MyBaseIdentManager);
                foreach (CrossRefLocation loc in dataTypeBlock.Locations)
                {
                    dataTypeBlock.AddLocationToXrefDataBase(loc);
                }
                IIdentEventDispatcher eventDispatcher = MyIdentManager.OnIdentCreated(NotificationType.Add, dataTypeBlock);
                MyIdentManager.ActiveEventDispatcher.AppendEvents(eventDispatcher);
            }

            return dataTypeBlock;
        }

        #endregion

        /// <summary>
        /// Copies the type-level attributes (number, structure timestamp, block type, ids, tracking
        /// guid and namespace flag) together with the core object onto the operand data. Every type
        /// operand built by this factory gets its type operand layer from here.
        /// </summary>
        private TempTypeOperandData CreateTempTypeOperandData(ICoreObject blockObject,
                                                              TypeOperandAttributesStruct typeOperAttributes,
                                                              TempOperandData tmpOperandData)
        {
            return IdentModelDataProvider.CreateTempTypeOperandData(blockObject, typeOperAttributes.Number,
                                                                           typeOperAttributes.StructureModified,

                                                                           typeOperAttributes.BlockType,
                                                                           typeOperAttributes.CreationId,
                                                                           typeOperAttributes.TypeObjectId,
                                                                           typeOperAttributes.VersionId,
                                                                           typeOperAttributes.TrackingGuid,
                                                                           typeOperAttributes.HasNamespace,
                                                                           tmpOperandData);
        }
    }
}
