using System;
using Siemens.Automation.Basics.DataBinding;
using Siemens.Automation.CommonServices;
using Siemens.Automation.ObjectFrame;
using Siemens.Automation.ObjectFrame.BusinessLogic;
using Siemens.Automation.ObjectFrame.Extensions;
using Siemens.Automation.DomainModel;
using Siemens.Welrator.Lang.BlockHandling.DOLExternal;
using Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident;
using Siemens.Welrator.Lang.IdentManager.DOLExternal.Workflow;
using Siemens.Welrator.Lang.IdentManager.DOLInternal.Workflow;
using Siemens.Welrator.Lang.Make;
using Siemens.Welrator.Lang.Model.Blocks;
using Siemens.Welrator.Lang.PLInternal.BlockInterface;
using Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem;
using Siemens.Welrator.PlcLanguages.BlockLogic;
using Siemens.Welrator.PlcLanguages.BlockLogic.BlockConsistency;
using Siemens.Welrator.PlcLanguages.PLInternal;
using ProgrammingLanguage = Siemens.Welrator.Lang.Model.Blocks.ProgrammingLanguage;
using static Siemens.Welrator.PlcLanguages.StringDefs;
using Siemens.Welrator.PlcLanguages.Utilities.Toolbox;

namespace Siemens.Welrator.PlcLanguages.PLCrossRef.Make
{
    /// <summary>
    /// This class checks whether PRG or FB needs to be reloaded because something has been changed since last load.
    /// The code is moved from IecplMakeHelper and IecplMakeState. The goal is to simplify and to move the code where belongs to.
    /// </summary>
    sealed internal class SplObjectConsistency
    {
        private readonly ICoreObject m_ControllerTarget;
        private readonly int m_DefaultLanguage;

        private bool? m_LibVersionChangedSinceLastCompile;
        /// <summary>
        /// The value is computed on first use and cached for the lifetime of this instance, so a
        /// library change made after that first read is not seen by this instance.
        /// </summary>
        private bool LibVersionChangedSinceLastCompile
        {
            get
            {
                if (!m_LibVersionChangedSinceLastCompile.HasValue)
                {
                    // The common service is fetched here instead of in the constructor; see the
                    // note in the constructor about it being used from a parallel task.
                    var makeInternal = m_ControllerTarget.GetCommonService<IMakeInternal>();
                    m_LibVersionChangedSinceLastCompile = makeInternal.HasLibChangedSinceLastCompile(m_ControllerTarget.GetTargetInfo());
                }
                return m_LibVersionChangedSinceLastCompile.Value;
            }
        }

        public SplObjectConsistency(ICoreObject controllerTarget)
        {
            m_ControllerTarget = controllerTarget;
            // Note: constructor is called in a task running in parallel. So we don't want to access GetCommonService<IMakeInternal>() here.
            // Since ~20.10.2016 CollectInternal iterates over all spl objects and calls makeService.CheckConsistency
            // for each of this objects. Performance is critical here, because this may be called for thousands of spl objects.
            // We avoid calling GetCommonService<IMakeInternal>() for each spl object, because in this context it returns null,
            // so we have to check whether it is null for each spl object.
            // GetCommonService<IMakeInternal>() retires standard services for current framework context and this is only
            // avaliable when called on main thread.
            // For performance reason we avoid to call GetCommonService<IMakeInternal> in the task running parallele.
            this.m_DefaultLanguage = controllerTarget.Context.DefaultLanguage.TextInfo.ANSICodePage;
        }

        /// <summary>
        /// Checks consistency of the block interface versus code of a block.
        ///
        /// Ported from the C# V2 code to the C# V3 code.
        ///
        /// If the block is outdated or an error occurred while checking the consistency the flag that specifies the need
        /// of pre-make is set.
        ///
        /// If compile state of the actual block has been changed, or references to system library has changed,
        /// or code page has been changed, or an inexplicable problem has appeared when the time stamps were read,
        /// or an incorrect password has been entered for floating block, or the time stamps of the OB have been
        /// destroyed, corrupted, or damaged,
        /// or block is a PRG FC FB and the version of compiler has changed,
        /// or block is a PRG FC FB and the version of 'Component based automation' has changed,
        /// then the whole hierarchy needs to be recompiled.
        /// </summary>
        /// <param name="item">MakeServiceItem, which represents block</param>
        /// <param name="prepareMemoryReset">Flag, that recompile all blocks which use extended memory</param>
        /// <param name="singleItem">TRUE - if item must be prepared only for current block. FALSE - if item must be prepared with hierarchy.</param>
        /// <returns>Detected state, when hierarchy is affected by block, and also actions for this block</returns>
        internal MakeService.CheckResult CheckConsistency(MakeServiceItem item, bool prepareMemoryReset, bool singleItem = false)
        {
            MakeService.CheckResult hierarchyState = MakeService.CheckResult.None;
            // These lookups run before the early returns below, so they are done even for blocks
            // that are skipped.
            var asIecplObj = item.Block.GetIECPLObject();
            var ci = asIecplObj.GetLanguageService<ICompileInformation>();

            // SPOG blocks should not be processed from synchColAll but by Pre-Make as done in IsPreMakeNecessary
            if (CheckForBlockCpuDb(item.Block))
            {
                item.BuildReason = ConsistencyCheckResult.OtherMakeClient;
                return MakeService.CheckResult.None;
            }

            // Don't make an IECPL-Block, if responsibility client isn't IECPLBase.
            if (!item.IsIecplMakeResponsible)
            {
                item.BuildReason = ConsistencyCheckResult.OtherMakeClient;
                return MakeService.CheckResult.None;
            }

            // && binds more tightly than ||, so singleItem suppresses only the
            // ExternalStructureModified case. A changed block name or number still adds the
            // hierarchy even when singleItem is true.
            if (!singleItem && ci.ExternalStructureModified || ci.BlockNameModified || ci.BlockNumberModified)
            {
                // When several of these flags are set, only the first one in this order is
                // recorded as the reason. The action and the hierarchy flag are added in every
                // case.
                if (ci.ExternalStructureModified)
                {
                    item.BuildReason |= ConsistencyCheckResult.ExternalStructureModified;
                }
                else if (ci.BlockNameModified)
                {
                    item.BuildReason |= ConsistencyCheckResult.BlockNameModified;
                }
                else if (ci.BlockNumberModified)
                {
                    item.BuildReason |= ConsistencyCheckResult.BlockNumberModified;
                }
                item.Action |= MakeAction.TechnologicalHierarchies;
                hierarchyState |= MakeService.CheckResult.AddHierarchyWithItem;
            }

            // The single-item check always runs after this point and its result is ORed in, so an
            // item can request both the hierarchy and itself.
            return hierarchyState | CheckConsistency4SingleItem(item, prepareMemoryReset, ci, asIecplObj);
        }

        private static bool CheckObEvents(IIECPLObject block)
        {
            // Non-OB blocks, and OBs on a controller that is not a Plus PLC, are always treated as
            // consistent.
            if (block.Blocktype == BlockClass.OB && block.PLC.IsPlusPLC)
            {
                if (OBSubtypes.EqualsHardwareProcessInterrupt(block.Subtype)
                     || OBSubtypes.EqualsHardwareProcessInterruptExtended(block.Subtype)
                     || OBSubtypes.EqualsPreServo(block.Subtype)
                     || OBSubtypes.EqualsPostServo(block.Subtype)
                     || OBSubtypes.EqualsPreInterpolator(block.Subtype))
                {
                    return true;
                }

                using (ICoreObjectCollection collection = block.CoreObject.GetLinkedObjects(ControllerEventHandlerData.HandledEvent, GetLinkedObjectsFlags.Default))
                {
                    // A null collection, or an event of an unexpected type, counts as consistent;
                    // only an OB with no linked event counts as inconsistent.
                    if (collection == null)
                        return true;

                    if (collection.Count == 0)
                        return false;

                    if (!collection[0].IsTypeOf(OrganizationBlockEventData.FullName))
                        return true;

                    // If the stored timestamp is missing it defaults to DateTime.MinValue, so any
                    // real LastModified value fails the comparison and forces a rebuild.
                    DateTime timeStampModified = block.CoreObject.GetIECPLExpandoData<DateTime>("EventModifiedTimeStamp", default(DateTime));
                    IOrganizationBlockEventDataAttributes eventData = collection[0].GetAttributeSet<IOrganizationBlockEventDataAttributes>();

                    return (eventData.LastModified == timeStampModified);
                }
            }

            return true;
        }

        private bool CheckCodePageInformation(IIECPLObject block)
        {
            // Blocks with no code page recorded are accepted.
            if (string.IsNullOrEmpty(block.CodePage))
            {
                return true;
            }

            // Convert.ToInt32 throws if the stored code page is not numeric.
            int codePage = Convert.ToInt32(block.CodePage);

            return (codePage == m_DefaultLanguage);
        }

        private static bool CheckForBlockCpuDb(ICoreObject coreObject)
        {
            var blockSourceData = coreObject.GetAttributeSet<IGeneralBlockSourceData>();

            return blockSourceData.BlockLanguage == ProgrammingLanguage.CPUDB;
        }

        /// <summary>
        /// Checks consistency of the block interface versus code of a block.
        /// </summary>
        /// <param name="item">MakeServiceItem, which represents block</param>
        /// <param name="prepareMemoryReset">Flag, that recompile all blocks which use extended memory</param>
        /// <param name="ci">Information object of compile flags</param>
        /// <param name="asIecplObj">Casted IIecplObject to block</param>
        /// <returns>Detected state, when hierarchy is affected by block, and also actions for this block</returns>
        private MakeService.CheckResult CheckConsistency4SingleItem(MakeServiceItem item, bool prepareMemoryReset, ICompileInformation ci, IIECPLObject asIecplObj)
        {
            // 1. Block state (prepare model) is different to Code state
            // ==> Code state is not Ok - block must be complete recompiled
            if (ci.CompileState != ChangeState.Ok)
            {
                item.BuildReason |= ConsistencyCheckResult.CodeState;
                item.Action |= (MakeAction.Code | MakeAction.Objects);

                return MakeService.CheckResult.AddSingleItem;
            }

            // Check for changed simulation support dependent on configuration and if simulation support is not known (code state error)
            if (AdditionalBinaryHelper.IsSimulationRelevant(asIecplObj as IPlusCodeBlock))
            {
                var typeLibVersion = AdditionalBinaryHelper.GetCodeBlockFromTypeLibrary(item.Block);
                if (typeLibVersion != null)
                {
                    //  Simulation support is described by additional binary file (prepared for TIA V14 SP1).
                    if (AdditionalBinaryHelper.IsSimulationBinarySupported(asIecplObj.PLC.PlcScope)
                        && AdditionalBinaryHelper.HasAdditionalBinary(typeLibVersion, PlusBinaryType.SimulationSupport) != AdditionalBinaryHelper.GetProjectSimulationSupport(item.Block))
                    {
                        item.Action |= MakeAction.GenerateSimulationSupportBinary;
                        item.LogMessageIDs.Add("BL_SIMULATION_SUPPORT_BINARY_NOT_APPLIED");
                    }
                }
                else if (AdditionalBinaryHelper.NeedToUpdateAdditionalBinary(item.Block, PlusBinaryType.SimulationSupport))
                {
                    if (asIecplObj.IsKnowHowProtectionActive(false))
                    {
                        item.Action |= MakeAction.GenerateSimulationSupportBinary;
                        item.LogMessageIDs.Add("BL_SIMULATION_SUPPORT_BINARY_NOT_APPLIED");
                    }
                    else
                    {
                        item.Action |= MakeAction.Objects;
                        return MakeService.CheckResult.AddSingleItem;
                    }
                }
            }

            // 2. Compiler flag DENY_HIERARCHY_RESET is not set and block uses XRef ext-mem.
            // ==> Interface state is not Ok - block must be complete recompiled.
            if (prepareMemoryReset)
            {
                var blInterfaceInternal = (IBLBlockInterfaceInternal)asIecplObj.BlockInterface;

                if (blInterfaceInternal.IsExtensionMemoryUsed)
                {
                    item.BuildReason |= ConsistencyCheckResult.PrepareMemoryReset;
                    item.Action |= MakeAction.Objects;

                    return MakeService.CheckResult.AddHierarchyWithItem;
                }
            }

            // 3. Consistency flags
            if (ci.LocalStructureModified)
            {
                item.BuildReason |= ConsistencyCheckResult.InterfaceState;
                item.Action |= MakeAction.TechnologicalHierarchies;
            }

            if (LibVersionChangedSinceLastCompile)
            {
                // ReferencesSysLib is evaluated only when the library version changed, which keeps
                // its instruction scan off the common path.
                if (ReferencesSysLib(item))
                {
                    item.BuildReason |= ConsistencyCheckResult.SysLibModified;
                    item.Action |= MakeAction.TechnologicalHierarchies;
                }
            }

            if (!CheckCodePageInformation(asIecplObj))
            {
                item.BuildReason |= ConsistencyCheckResult.CodePage;
                item.Action |= MakeAction.Objects;

                return MakeService.CheckResult.AddSingleItem;
            }

            if (!asIecplObj.TimeStamps.OffsetsValid)
            {
                item.BuildReason |= ConsistencyCheckResult.TimeStamps;
                item.Action |= MakeAction.Objects;

                return MakeService.CheckResult.AddSingleItem;
            }

            if (!CheckObEvents(asIecplObj))
            {
                item.BuildReason |= ConsistencyCheckResult.ObEvents;
                item.Action |= MakeAction.Objects;

                return MakeService.CheckResult.AddSingleItem;
            }

            var coreAttributes = item.Block.GetAttributeSet<ICoreAttributes>();
            ProtectionMode protection = coreAttributes.Protection;

            if (protection == ProtectionMode.KnowHowProtect || protection == ProtectionMode.WriteProtect)
            {
                // A know-how protected block on a Plus PLC with an empty password is flagged as
                // InvalidPassword. User data types are excluded from this check.
                if (protection == ProtectionMode.KnowHowProtect &&
                    string.IsNullOrEmpty(coreAttributes.Password) &&
                    (!item.Block.GetObjectType().IsTypeOf(UserTypeData.FullName)) &&
                    asIecplObj.PLC.IsPlusPLC)
                {
                    item.BuildReason |= ConsistencyCheckResult.InvalidPassword;
                    item.Action |= MakeAction.Objects;

                    return MakeService.CheckResult.AddSingleItem;
                }

                // The expando flag defaults to false when it is absent.
                bool khpOutOfDate = item.Block.GetIECPLExpandoData<bool>("KHP_OutOfDate", false);

                if (khpOutOfDate)
                {
                    item.BuildReason |= ConsistencyCheckResult.OBCorrupted;
                    item.Action |= MakeAction.Objects;

                    return MakeService.CheckResult.AddSingleItem;
                }
            }

            ICoreObject iecplBlock = item.Block.GetSourceOfIDB();

            if (iecplBlock != null)
            {
                // A block generated from a source, such as an instance data block, is rebuilt when
                // its source is a type reference or when the two know-how protection states
                // differ.
                if (iecplBlock.IsTRef || item.Block.IsKnowHowProtected() != iecplBlock.IsKnowHowProtected())
                {
                    item.Action |= MakeAction.TechnologicalHierarchies;

                    return MakeService.CheckResult.AddSingleItem;
                }
            }

            if (item.Block.IsTypeOf(typeof(UserTypeData)) ||
                item.Block.IsTypeOf(typeof(CodeBlockData)) ||
                item.Block.IsTypeOf(typeof(DataBlockData)))
            {
                if (!ValidateAttributes(asIecplObj))
                {
                    item.BuildReason |= ConsistencyCheckResult.IncorrectAttributes;
                    item.Action |= MakeAction.Objects;

                    return MakeService.CheckResult.AddSingleItem;
                }
            }

            // as an UDT block has always two core objects (one of them the LibraryObject) we have to check the whole expando container for this tag
            if (item.Block.IsTypeOf(typeof(UserTypeData)) && item.Block.GetLinkedObject(CoreObject.IsDerivedFrom) == null)
            {
                var expando = (IGenericAttributeSet)item.Block.GetAttributeSet(typeof(ICoreExpandoAttributes));
                if (expando.GetAttribute("Siemens.Welrator.IECPL.TagErrorReason") == null)
                {
                    item.BuildReason |= ConsistencyCheckResult.TagErrorReason;
                    item.Action |= MakeAction.Objects;

                    return MakeService.CheckResult.AddSingleItem;
                }
            }

            // When no target-version check service exists for the block, a target change alone
            // does not trigger a rebuild.
            if (ci.ControllerTargetChanged)
            {
                var checkTargetVersion = InternalUtilities.GetLanguageService<ICheckBlockVersusTarget>(asIecplObj);

                if (checkTargetVersion != null)
                {
                    if (!checkTargetVersion.DoCheckOnControllerTargetChanged())
                    {
                        item.BuildReason |= ConsistencyCheckResult.TargetVersion;
                        item.Action |= MakeAction.Objects;

                        return MakeService.CheckResult.AddSingleItem;
                    }
                }
            }

            // Uses equality, not a flag test, so a combined Objects|Code action or another mix of
            // flags does not match here. The simulation flag alone is tested bitwise.
            if ((item.Action == MakeAction.Objects) ||
                (item.Action == MakeAction.TechnologicalHierarchies) ||
                ((item.Action & MakeAction.GenerateSimulationSupportBinary) == MakeAction.GenerateSimulationSupportBinary))
                return MakeService.CheckResult.AddSingleItem;

            return MakeService.CheckResult.None;
        }

        /// <summary>
        /// References a block the SysLib?
        /// </summary>
        private static bool ReferencesSysLib(MakeServiceItem item)
        {
            // detect changes in lib data types
            var blInterface = (IBLBlockInterfaceInternal)item.Block.GetIECPLObject().BlockInterface;
            // Changed library data types in the interface are enough on their own, without
            // scanning the instructions.
            var needCompile = blInterface.NeedCompile(true, false);
            if (needCompile)
                return true;

            // only code blocks (FB, FC, GLOB.block , InstanceVar.-block , librarycode-block) reference the syslib
            if (item.Block.IsCodeBlockData() == false)
                return false;

            IIECPLObject iecplBlock = item.Block.GetIECPLObject();
            IIdentManager identManager = (IIdentManager)iecplBlock.IdentManager;

            using (identManager.Register(IdentManagerRegisterMode.SetNeedCompile))
            {
                foreach (IInstruction instruction in identManager.EnumerateIdents<IInstruction>())
                {
                    // The service is looked up again on every instruction. The first instruction
                    // whose version check is not Ok ends the scan with true.
                    VELVOTROLibraryServiceInternal plcLibService = item.Block.GetCommonService<VELVOTROLibraryServiceInternal>();
                    var result = plcLibService.CheckElementVersion(iecplBlock.ControllerTarget, instruction.LibraryObjectId, instruction.VersionId, null);
                    if (result != Siemens.Welrator.PlcLanguages.BlockLogic.LVSDefines.VersionCheckResult.Ok)
                        return true;
                }

                // no need to consider the WelratorLib because it is a sub lib of the ISP lib
                return false;
            }
        }

        /// <summary>
        /// Validate attributes of symbolic data, if it has code block
        /// </summary>
        /// <param name="iecplObject">iecplObject, which will be validated</param>
        /// <returns>TRUE - if attributes are valid, else - FALSE</returns>
        private static bool ValidateAttributes(IIECPLObject iecplObject)
        {
            // A deleted or detached core object is treated as valid and is not rebuilt.
            if (iecplObject == null)
            {
                throw new ArgumentNullException("iecplObject");
            }

            var coreObject = iecplObject.CoreObject;

            // guard against being used after deletion
            if (coreObject == null || coreObject.IsDeleted)
                return true;

            // Access properties directly to avoid making the propertyContainer 'complete'
            IIecplPropertyContainer pc = InternalUtilities.GetLanguageService<IIecplPropertyContainer>(iecplObject);
            // problematic in cross reference
            if (pc == null)
            {
                // Reading the AbsoluteName adapter is done for its side effect of preparing the
                // property container before the second lookup.
                var localProvider = coreObject.GetCoreService(typeof(IPropertyContainer)) as IPropertyContainer;
                if (localProvider == null)
                    return false;

                // prepare the property container
                IPropertyAdapter adapter = localProvider["PlcLanguages.BlockLogic.Block.AbsoluteName"];
                pc = InternalUtilities.GetLanguageService<IIecplPropertyContainer>(iecplObject);
                // finally: here is the tricky part - if block is PRG-Block PropertyContainer is not initialized
                // this case we have to pass until the LoadData/Accept is active.
                if (pc == null)
                    return true;
            }

            // The number, the name and the header are validated in that order, and the first
            // invalid one returns false.
            IPropertyAdapter blockHeaderNumberPropertyAdapter = pc["Number"];
            IMessageCell messageCell;
            if (!((IPropertyAdapterExtend)blockHeaderNumberPropertyAdapter).ValidateOnCompile(null, out messageCell))
            {
                return false;
            }

            IPropertyAdapter blockHeaderNamePropertyAdapter = pc["Name"];
            if (!((IPropertyAdapterExtend)blockHeaderNamePropertyAdapter).ValidateOnCompile(null, out messageCell))
            {
                return false;
            }

            if (!iecplObject.Header.ValidateOnCompile(null))
            {
                return false;
            }

            if (iecplObject is IPlusDataBlock) // extended Instance data block for TIA
            {
                IPropertyAdapter dbAccessibleFromOPCUAadapter = pc["DBAccessibleFromOPCUA"];
                // none value in TIA for this attribute is forbidden => check validity
                if (!((IPropertyAdapterExtend)dbAccessibleFromOPCUAadapter).ValidateOnCompile(null, out messageCell))
                {
                    return false;
                }
            }

            return true;
        }
    }
}
