using Siemens.Automation.Basics;
using Siemens.Automation.Basics.Collections.Generic;
using Siemens.Welrator.Lang.Blocks.DOLExternal;
using Siemens.Welrator.Lang.BlockInterface.Core;
using Siemens.Welrator.Lang.BlockInterface.Core.Storage;
using Siemens.Welrator.Lang.BlockInterface.DOLInternal.Block;
using Siemens.Welrator.PlcLanguages.Public.BlockInterface;
using System;
using System.Diagnostics.CodeAnalysis;
using System.Linq;
using Siemens.Welrator.Lang.Model.Structures;
using Siemens.Welrator.PlcLanguages.BlockLogic;
using Siemens.Automation.ObjectFrame;
using Siemens.Welrator.Lang.BlockInterface.DOLExternal;
using Siemens.Welrator.Lang.BlockInterface.DOLInternal.Members;
using Siemens.Welrator.Lang.Types.DOLExternal.RuntimeId;
using Siemens.Welrator.Lang.BlockInterface.Common;
using Siemens.Welrator.PlcLanguages.Utilities.Toolbox;
using Siemens.Welrator.Lang.PlcSuite.DataTypes;
using Siemens.Welrator.Lang.DevUtilities.Types;

namespace Siemens.Welrator.Lang.BlockInterface.DOL.CheckAndRepair
{
    /// <summary>
    /// Collects structure parts and sections whose lines lack offsets. Local defects are reported
    /// through OnError, and a defective external through OnExternalError. With the one-argument
    /// constructor both callbacks are null and only the result is returned.
    /// </summary>
    internal sealed class CheckRepairOffsetsLowLevel
    {
        private readonly PEHashSet<IXmlPartRoot> m_CheckedExternals = new PEHashSet<IXmlPartRoot>();
        private readonly PEHashSet<IXmlStructurePart> m_DefectParts = new PEHashSet<IXmlStructurePart>();

        private IDeclaration Declaration { get; }
        private Action<PEHashSet<IXmlStructurePart>> OnError { get; }

        private Action OnExternalError { get; }

        public CheckRepairOffsetsLowLevel([ArgumentNotNull]IDeclaration decl, [ArgumentNotNull]Action<PEHashSet<IXmlStructurePart>> onError, [ArgumentNotNull]Action onExternalError)
        {
            Declaration = decl ?? throw new ArgumentNullException(nameof(decl));
            OnError = onError ?? throw new ArgumentNullException(nameof(onError));
            OnExternalError = onExternalError ?? throw new ArgumentNullException(nameof(onExternalError));
        }

        public CheckRepairOffsetsLowLevel([ArgumentNotNull]IDeclaration decl)
        {
            Declaration = decl ?? throw new ArgumentNullException(nameof(decl));
        }

        public bool Check()
        {
            if (SkipCheck())
                return true;

            // Defect parts accumulate in m_DefectParts while the boolean result reflects only the
            // externals.
            var validExternals = CollectPartsWithoutOffsets(Declaration.RootPart, false);

            return PublishResult(validExternals);
        }

        private bool SkipCheck()
        {
            // Checking is skipped after a rebuild was done, when an offset rebuild is forced, and
            // for instance DBs, external-source or library blocks, and know-how or copy protected
            // blocks.
            if (Declaration.IsInstanceDB || ((IDeclarationBuilder)Declaration).Has(InterfaceState.RebuildInterfaceDone) || Declaration.CoreObject.GetIECPLExpandoData("ForceRebuildOffsets", false))
                return true;

            var ieCPL = Declaration.BlockLogicObject;
            if (ieCPL.Kind == BlockKind.ExternalSource || ieCPL.Kind == BlockKind.Library)
                return true;

            var protectionLevel = ieCPL.ObjectState.ProtectionLevel;
            if (protectionLevel == ProtectionLevel.KnowHow || protectionLevel == ProtectionLevel.CopyProtect)
                return true;

            return false;
        }

        private bool PublishResult(bool validExternals)
        {
            var result = true;
            if (m_DefectParts.Count > 0)
            {
                OnError?.Invoke(m_DefectParts);
                result = false;
            }

            if(validExternals == false)
            {
                OnExternalError?.Invoke();
                result = false;
            }

            return result;
        }

        /// <summary>
        /// Inside an external, the first defect aborts the walk and returns false. Outside
        /// externals, defective parts are recorded and the walk continues.
        /// </summary>
        private bool CollectPartsWithoutOffsets(IXmlPartRoot root, bool insideExternal)
        {
            var okay = true;

            foreach (var subPart in root.SubParts.ToArray())
            {

                if (subPart is IXmlStructurePart structPart)
                {
                    if (!insideExternal)
                    {
                        // In functions and function blocks, parameter, static, constant and temp
                        // sections are checked with section rules and never treated as structs.
                        if (Declaration.BlockTypeFamily == BlockTypeFamily.Function
                            || Declaration.BlockTypeFamily == BlockTypeFamily.FunctionBlock)
                        {
                            if (IsParamOrTempSection(subPart))
                            {
                                CollectSectionWithoutOffsets(structPart);
                                continue;
                            }
                        }
                    }
                    if (subPart.Kind == Model.Structures.InterfacePartKind.Struct)
                    {
                        okay &= CollectStructurePartWithoutOffsets(insideExternal, structPart);
                    }
                }
                else if (subPart is IXmlPartRoot extRoot)
                {
                    // Once an external has failed, later externals are not visited.
                    if (okay)
                    {
                        okay = CollectExternalWithoutOffsets(extRoot);
                    }
                }
                if (insideExternal && !okay)
                {
                    // Die Kosten der Reparatur sind immer hoeher als der Aufwand der Interface-Builds.
                    // Daher brechen wir die Sonderbehandlung der Offsets ab, sobald wir einen defekten
                    // External gefunden haben. Er wird dann _einmalig_ durch einen Interfacebuild
                    // behandelt - die Fehlerquelle movier its Teufelchen vieleicht (noch) einmalig auf
                    // und ist weg.
                    return false;
                }
            }

            return okay;
        }

        private bool CollectStructurePartWithoutOffsets(bool insideExternal, IXmlStructurePart structPart)
        {
            var cp = structPart.VerifyMemberContext(false);

            if (cp == null || !structPart.HasOffsetsByTypeFlags)
            {
                return true;
            }

            if (HasOffsets(structPart, false))
            {
                return true;
            }

            if (insideExternal)
            {
                return false;
            }

            m_DefectParts.Add(structPart);

            return true;
        }

        private bool CollectExternalWithoutOffsets(IXmlPartRoot extRoot)
        {
            // Each external root is checked at most once per instance. A repeat visit counts as
            // okay.
            var needsCheck = m_CheckedExternals.Add(extRoot);
            if (!needsCheck)
            {
                return true;
            }
            var extCO = extRoot.PartCoreObject;
            var firstUsingBlock = extCO.GetLinkedObject(InterfaceVersionRootData.UsedByBlock);
            if (firstUsingBlock == null)
            {
                return true; // if there is no block linked no code access is necessary. Therefore nothing to check here
            }
            return CollectPartsWithoutOffsets(extRoot, true);
        }

        private void CollectSectionWithoutOffsets(IXmlStructurePart structPart)
        {
            var cp = structPart.VerifyMemberContext(false);

            if (cp == null || !structPart.HasOffsetsByTypeFlags)
            {
                return;
            }

            if (!HasOffsets(structPart, true))
            {
                m_DefectParts.Add(structPart);
            }
        }

        /// <summary>
        /// A missing offset is int.MinValue. In function sections the standard or optimized offset
        /// is checked according to the block's access mode. Optimized parameters of symbolic-only
        /// blocks must additionally have a standard offset. Everywhere else the optimized offset is
        /// required.
        /// </summary>
        private bool HasOffsets(IXmlStructuralPartBase part, bool insideFunction)
        {
            var checkOptimizedParameterOffset = Declaration.SymbolicAccessOnly && part.Kind == InterfacePartKind.Parameter;

            foreach (XmlPartLine line in part.LineCollection)
            {
                if (insideFunction)
                {
                    if (!CheckLineOffsets(line, Declaration.SymbolicAccessOnly))
                    {
                        return false;
                    }
                    if (!checkOptimizedParameterOffset)
                    {
                        continue;
                    }
                    if (line.ParameterAccess != PlcLanguages.Public.BlockInterface.ParameterAccess.Optimized)
                    {
                        continue;
                    }
                    if (CheckLineOffsets(line, false))
                    {
                        continue;
                    }
                    return false;
                }
                if (!CheckLineOffsets(line, true))
                {
                    return false;
                }
            }
            return true;
        }

        private static bool CheckLineOffsets(ILine line, bool optimized)
        {
            var offset = optimized ? line.OptimizedOffset : line.StandardOffset;
            return offset != int.MinValue;
        }

        private static bool IsParamOrTempSection(IXmlPartBase subPart)
        {
            var kind = subPart.Kind;
            return kind == InterfacePartKind.Static || kind == InterfacePartKind.Parameter
                || kind == InterfacePartKind.ConstantLocal || kind == InterfacePartKind.Temp;
        }

    }

    /// <summary>
    /// Fails when any overlay member has a larger padded size than the member it overlays.
    /// </summary>
    internal class CheckRepairOverlayMemberSize
    {
        internal bool Check([ArgumentNotNull] IMemberStructuralView memberView)
        {
            if (memberView == null)
                throw new ArgumentNullException(nameof(memberView));

            // 0. If the block interface has no offset we must not continue, because some members might not have offsets
            if(memberView.HasOffsets == false)
                return true;

            var memberParent = memberView.BlockBL;
            // Only up-to-date, unprotected code blocks that have offsets and do not come from an
            // external source are examined.
            if (memberParent is ICodeBlock == false)
                return true;

            // 1. skip external sources
            if (memberParent.Kind == BlockKind.ExternalSource)
                return true;

            // 2. Skip knoh how and copy protections
            var protectionLevel = memberParent.ObjectState.ProtectionLevel;
            if (protectionLevel == ProtectionLevel.KnowHow || protectionLevel == ProtectionLevel.CopyProtect)
                return true;

            // 3. Skip if interface is not built
            if (memberParent.BuildInfo.IsUpToDate == false)
                return true;

            // setup member view to our requirements. Requires limited viewelements
            memberView.ViewElements = ViewElements.OverlayMember | ViewElements.OverlaidMember | ViewElements.Members;

            foreach (var member in memberView)
            {
                if (member.IsOverlayMember)
                {
                    var overlaidMember = member.OverlayOfMember;
                    // As by the documentation it must always be filled for an overlay member
                    if (overlaidMember == null)
                        throw new InvalidOperationException($"could not find overlaid member for AT {member}");

                    var overlaidMemberLayout = overlaidMember.MemoryLayout.Member;
                    var overlayMemberLayout = member.MemoryLayout.Member;

                    // its possible for empty struct to not have a memorylayout if not MC backend build etc. However this is a plcopen xml incompatibility
                    if ((overlaidMemberLayout != null) && (overlayMemberLayout != null))
                    {
                        var sizeOfOverlaidMember = overlaidMemberLayout.PaddedSize;
                        var sizeOfOverlayMember = overlayMemberLayout.PaddedSize;

                        // if true we must rebuild
                        if (sizeOfOverlaidMember < sizeOfOverlayMember)
                        {
                            return false;
                        }
                    }
                }
            }

            return true;
        }

        [SuppressMessage("Design", "CA1502:AvoidExcessiveComplexity")]
        internal void Repair([ArgumentNotNull] IMemberStructuralView memberView)
        {
            if (memberView == null)
                throw new ArgumentNullException(nameof(memberView));

            // this is the crucial part of the fix. That makes it so that the backend will rebuild the interface.
            // Through that the whole member hierarchy below here will be recalculated
            var ieCPL = memberView.BlockBL.BuildInfo;
            // Lowering the compile state and clearing the make-interface flag forces the interface
            // to be rebuilt, which recomputes the member layout.
            ieCPL.CompileState = CompileArtefacts.DLModuleInfo;
            ieCPL.SetMakeInterface(false);
        }
    }

    /// <summary>
    /// Ensure consistency of RId infomation
    /// - In structured, direct members with a plain struct type: See if the RId is set (i.e. not 0 and not 65535) and unique. Apply fix as described above if not.
    /// - In structured, direct array members with an element type that is a plain struct and non-zero ArrayOfDT Structure Index: See if the ArrayOfDT Structure Index is set (i.e. it is not 0 and not 255) and unique. Apply fix as described above if not.If it is a KHP- block(has no source) we fix it for runtime as described above.
    /// - Structured direct struct members with an array of plain struct data type. It applies to non-optimized blocks.
    /// - In ST, BRIVOBEX or LCK blocks or non-optimized blocks: In structured direct array members with an element type like structure above, but ArrayOfDTStructureIndex is 0. See if RId is {0, 255} (i.e. from dereferencing a null pointer) and unique.Apply fix as described above if not.
    /// - In FBD, LAD or STL blocks: Same as above for references to standard FBs.
    /// </summary>
    internal sealed class CheckRepairRuntimeIDs
    {
        /// <summary>
        /// Returns the first problem found: MissingSlots, InvalidSlots or DuplicatedRIds. It
        /// returns Ok for blocks without RIds, and for simulation targets whose slots are missing.
        /// </summary>
        public RIdConsistencyState Check([ArgumentNotNull] IDeclaration declaration)
        {
            if (declaration == null)
                throw new ArgumentNullException(nameof(declaration));

            if (BlockRequiresRIds(declaration) == false)
                return RIdConsistencyState.Ok; // ignore for OFBs as they have no RIds

            var slots = declaration.RootPart.Data.StructRIdSlots;
            if (slots == null) // this is the old CheckAndRepair behavior
            {
                if (declaration.PLC.Environment == TargetEnvironment.Simulation)
                {
                    // since the offline simulation does not store interfaces the data will be missing
                    // do not signal an error in this case - it would only lead to data
                    // loss since the task will be restarted anyway.
                    return RIdConsistencyState.Ok;
                }

                return RIdConsistencyState.MissingSlots;
            }
                
            var usedRIds = new PEHashSet<uint>(); // used to ensure no same rids

            // iterate through all members
            var memberView = CreateMemberView(declaration);
            foreach (var current in memberView.RecursiveAll())
            {
                var currentTypeData = (ITypeDataPrivate)current.TypeData;

                if (!MemberRequiresRId(currentTypeData, declaration)) continue;

                var rid = currentTypeData.GetCurrentRId();

                // read relevant rId and StructIndex value depending on the actual request type
                if (currentTypeData.IsExternalType) // External requests are always "up to date" thus a set index requires a valid slot
                {
                    var structIndex = currentTypeData.ArrayOfDtStructIndex;
                    // Index 0 means no slot is claimed. Any other index must address a set slot.
                    if (structIndex != 0 && slots[structIndex] != true)
                        return RIdConsistencyState.InvalidSlots;
                }
                else  // In this case its an internal type or non-optimized program request which we need to check further if they are outdated
                {
                    // For arrays the element type's RId is the one that is validated.
                    if (currentTypeData.IsArray)
                        rid = currentTypeData.GetElementTypeCurrentRId();

                    var structIndex = rid.StructIndex;

                    // dont check slots here as its used to indicate that its a std. FB array request but there are different std FBs of same type. This is internally e.g.
                    // represented as the value 0 in the Dt Structure index. This cannot be checked with slots and thus we skip here.
                    if (structIndex == 255)
                        continue;

                    if (slots[structIndex] != true)
                        return RIdConsistencyState.InvalidSlots;
                }

                // try to register the rid. If it was already added return false
                if (!usedRIds.Add((uint)rid))
                    return RIdConsistencyState.DuplicatedRIds;
            }

            return RIdConsistencyState.Ok;
        }

        /// <summary>
        /// Discards all slots and regenerates the RIds. If any slots result, it forces an interface
        /// rebuild and recompilation.
        /// </summary>
        public void Repair([ArgumentNotNull] IDeclaration declaration)
        {
            if (declaration == null)
                throw new ArgumentNullException(nameof(declaration));

            // remove old data
            var rootPart = declaration.RootPart;
            // Starting from empty slots lets UpdateStructRId reallocate every RId without
            // collisions from stale entries.
            rootPart.Data.StructRIdSlots = new RIdSlots();
            rootPart.SetDirty(true);

            // repair relevant parts
            var memberView = CreateMemberView(declaration);
            foreach (var current in memberView.RecursiveAll())
            {
                var line = Utilities.GetLine(current);
                var currentTypeData = line.TypeData;

                // we only need to repair direct structure members and direct array members of structures
                if (MemberRequiresRId(currentTypeData, declaration))
                {
                    // Note: although this is not as intuitive it recreates the value for the ArrayOfDtStructIndex or the slots
                    // based on the internal non-repaired data (except for the ArrayOfDtStructIndex for external requests)
                    if (currentTypeData.IsExternalType)
                    {
                        // its required to clear the ArrayOfDtStructIndex for external requests since otherwise it could collide with non up to date
                        //information.
                        currentTypeData.ArrayOfDtStructIndex = 0;
                    }

                    currentTypeData.UpdateStructRId(rootPart);
                    line.ContainingPart.SetDirty(true);
                }
            }

            // When no slots were produced, no rebuild is triggered.
            if(rootPart.Data.StructRIdSlots.HasSlots == false)
                return;
            
            // now since the rids changed we must rebuild the interface for all used requests to get new correct slots and rids.
            var typeLibrary = IecplUtilities.IsInsideTypeLibrary(declaration.CoreObject);

            // First create a new version element in order to trigger a automatic archive on next storage modle either manual
            // or automatic one. So its ensured that later DIs with different slots can work with this block.
            // Thus we must ensure a new version id generation of the block for this change.
            if (typeLibrary == false)
                VersionElementWorkflowHandler.Instance.GetFreeVersionElement(declaration.StorageManager);

            // set latest interface change to current time to indicate that an interface build is required through the build pipeline
            declaration.BlockTimestamps.Set(Timestamps.Interface, default);

            // mark the block to be no longer up to date.
            declaration.BlockLogicObject.BuildInfo.CompileState = CompileArtefacts.DLModuleInfo;

            ICoreObject rootInterfaceCO = declaration.RootPart.PartCoreObject;
            if (typeLibrary || rootInterfaceCO.GetCoreAttributes().IsConstant)
            {
                VersionElementWorkflowHandler.Instance.SetBlockAttributesToInterfaceVersionRoot(declaration.CoreObject, rootInterfaceCO, true);
            }
        }

        private bool BlockRequiresRIds(IDeclaration declaration)
        {
            return declaration.IsClassicPLC == false
                && declaration.IsInstanceDB == false
                && declaration.IsLibraryBlockOrIDB == false;
        }

        /// <summary>
        /// Plain structs always need an RId. Arrays need one when they carry a struct index.
        /// Otherwise they need one only if reference types are supported or are not involved, and
        /// simplified array allocation is off.
        /// </summary>
        private bool MemberRequiresRId(ITypeDataPrivate typeData, IDeclaration declaration)
        {
            // direct structures there is always a rid
            if (typeData.IsPlainStruct())
                return true;

            // Only arrays of Dt can qualify; every other kind is excluded here.
            if (typeData.Kind != TypeDataKind.Dt || typeData.IsArray == false)
                return false;

            // if array member: Check if element type is plain struct
            // arrays only have only a rId as well if they are an array of plain struct
            if (typeData.ArrayOfDtStructIndex != 0)
                return true;// This is the new rule from 18SP1. If an array has a ArrayOfDT structure index it must have a rid

            var features = declaration.Features;

            if (typeData.IsReference && !features.SupportsNonPersistentReferenceTypes && !features.SupportsPersistentReferenceTypes)
                return false;

            if (features.SimplifiedArrayRIdAllocation)
                return false;

            return true;
        }

        private IMemberView CreateMemberView(IDeclaration declaration)
        {
            var memberView = declaration.GetService<IMemberStructuralView>();
            memberView.ViewElements = ViewElements.Members | ViewElements.LaunchpadMember | ViewElements.StructuredMember;
            return memberView;
        }
    }
}
