/*
 * Serves as the abstract base for block-interface member views. It holds the view-element flags
 * that filter what a view shows, works out which properties callers may change from the
 * declaration's kind and state, and resolves members from ID paths. FindByIdPath keeps the last
 * member it found and tries to reuse it for a nearby ID before walking the whole path.
 * FindMemberByIteratingOverAllIdPath walks XML line containers level by level, applies each filter
 * check and wraps every step in a MemberNav, SectionMember or ArrayElement. A change to the flags
 * or to the declaration's structure version bumps a view version and drops the cached member;
 * derived views copy the flags and the versioning setting.
 */
using System;
using System.Collections.Generic;
using System.Linq;

using Siemens.Welrator.Lang.BlockInterface.Core.Storage;
using Siemens.Welrator.PlcLanguages.BlockLogic;
using Siemens.Welrator.PlcLanguages.Public.BlockInterface;
using Siemens.Welrator.PlcLanguages.Public.BlockInterface.MemoryLayout;
using Siemens.Welrator.PlcLanguages.Utilities;
using Siemens.Welrator.PlcLanguages.Utilities.Toolbox;
using BlockClass = Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem.BlockClass;
using BlockTypeFamily = Siemens.Welrator.Lang.BlockInterface.DOLInternal.Block.BlockTypeFamily;
using RefToKind = Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem.RefToKind;

namespace Siemens.Welrator.Lang.BlockInterface.MemberAccess
{
    internal abstract class MemberView : MemberRoot, IMemberViewPrivate, PLInternal.BlockInterface.IMemberViewInternal,
        IMemberView, IMemberRoot, IMemberContainer, IMemberBase, IServiceProvider, IEnumerable<IMember>,
        System.Collections.IEnumerable, IEventManagement, IMemberContainerPrivate
    {
        /// <summary>
        /// Line ids below MemberStartId are not ordinary members: an id equal to DBLineId ends a
        /// lookup with null, and BaseMemberId is the id that the base-member filters hide or skip
        /// over.
        /// </summary>
        private const uint DBLineId = 48;
        private const uint MemberStartId = 49;
        private const uint BaseMemberId = 49;
        /// <summary>
        /// Sentinel for an index given without a value; the bounds checks replace it with the
        /// dimension's lower bound, or with 1 for a string character position.
        /// </summary>
        private const int IndexUnbounded = int.MinValue;

        /// <summary>
        /// Filter settings built from this view; the ViewElements setter nulls it, after which
        /// FilteredViewSettings builds a new instance from the current flags on every access
        /// without storing it.
        /// </summary>
        private ViewSettings m_ViewSettings;
        /// <summary>
        /// Last member returned by FindByIdPath, used as the starting point for the next lookup;
        /// cleared whenever the view version changes.
        /// </summary>
        private Member m_FoundMember;

        protected Member FoundMember
        {
          get => m_FoundMember;
          set => m_FoundMember = value;
        }
        private ViewSettings FilteredViewSettings => m_ViewSettings ?? new ViewSettings(this);
        /// <summary>
        /// Bumped on every structural change seen by UpdateViewVersion and on every ViewElements
        /// change, so two GetViewVersion results that differ show the view was invalidated; as a
        /// ushort it wraps from 65535 back to 0.
        /// </summary>
        private ushort m_ViewChangeVersion;
        /// <summary>
        /// Without a root part, an existing storage root is checked through VerifyIDBRootPart and
        /// the changeable properties are marked NotDetermined, so GlobalChangeableProperties
        /// computes them on first read.
        /// </summary>
        protected MemberView(IDeclaration decl, ViewElements elements, XmlPartRoot rootPart = null) : base(decl, rootPart)
        {
            if (rootPart == null)
            {
                var manager = decl.StorageManager;
                if (manager.GetRoot(false) != null)
                {
                    ((Core.Declaration)manager.Declaration).VerifyIDBRootPart();
                }
                m_GlobalChangeableProperties = MemberProperty.NotDetermined;
            }
            // Instance DBs never keep the AllowEditingOfInstanceDBFignore flag; the ViewElements
            // setter applies the same rule to later changes.
            if (decl.IsInstanceDB)
            {
                elements &= ~ViewElements.AllowEditingOfInstanceDBFignore;
            }
            m_ViewElements = elements;
            m_ViewSettings = new ViewSettings(this);
            // Versioning checks start disabled, so UpdateChangeCount returns false until a caller
            // clears DisableVersioningChecks; the recorded structure version below is the baseline
            // it compares against.
            DisableVersioningChecks = true;
            m_StructuralChangeVersion = decl.StructureChangeVersion;
        }
        /// <summary>
        /// Syncs with the declaration's structure version first, so a structural change since the
        /// last call is already counted in the returned value.
        /// </summary>
        public ushort GetViewVersion()
        {
            UpdateViewVersion();
            return m_ViewChangeVersion;
        }
        /// <summary>
        /// Returns true only when the structure version moved; it then bumps the view version and
        /// drops the cached member, which FindByIdPath relies on before it reuses that cache.
        /// </summary>
        private bool UpdateViewVersion()
        {
            if (!UpdateChangeCount())
            {
                return false;
            }
            m_ViewChangeVersion++;
            m_FoundMember = null;
            return true;
        }
        /// <summary>
        /// Returns false while checks are disabled or the recorded version still matches; otherwise
        /// it adopts the new version and returns true. Example: recorded 5, declaration now at 6,
        /// so 6 is recorded and true returned, and the next call returns false.
        /// </summary>
        public bool UpdateChangeCount()
        {
            if (DisableVersioningChecks)
            {
                return false;
            }
            if (m_StructuralChangeVersion == BlockDeclaration.StructureChangeVersion)
            {
                return false;
            }
            m_StructuralChangeVersion = BlockDeclaration.StructureChangeVersion;
            // ReSharper disable once UnusedVariable
            var _ = IsDisposed;
            return true;
        }
        private ushort m_StructuralChangeVersion;
        /// <summary>
        /// Computed once and cached until RaiseRefreshEvent resets it to NotDetermined. The tests
        /// run in order and the first match wins: IEC program view or read-only, know-how
        /// protection, unlock read-only, online or CPU DB, instance DB, library block outside
        /// system-library creation, and finally the block type family.
        /// </summary>
        public MemberProperty GlobalChangeableProperties
        {
            get
            {
                if (m_GlobalChangeableProperties != MemberProperty.NotDetermined)
                {
                    return m_GlobalChangeableProperties;
                }
                var decl = BlockDeclaration;
                if (CanShow(ViewElements.IECProgram) || decl.IsReadOnly)
                {
                    m_GlobalChangeableProperties = decl.IsFreezedInterface
                        ? MemberProperty.Monitored
                        : MemberProperty.Unknown;
                }
                else if (CanShow(ViewElements.KnowHowProtect) && decl.IsKnowHowProtected)
                {
                    // The getter clears both know-how flags through SwitchViewElements, which runs
                    // the ViewElements setter; because the cached value is still NotDetermined at
                    // this point, the refresh that setter triggers returns without touching it.
                    if (ViewElements.HasAnyFlag(ViewElements.KnowHowDataFignore,
                            ViewElements.KnowHowInterfaceFignore))
                    {
                        SwitchViewElements(ViewElements.KnowHowDataFignore |
                                           ViewElements.KnowHowInterfaceFignore, false);
                    }
                    // A know-how protected instance DB still allows attribute changes and
                    // monitoring; any other protected block gets Unknown.
                    m_GlobalChangeableProperties = decl.IsInstanceDB
                        ? MemberProperty.ChangeableAttributes | MemberProperty.Monitored
                        : MemberProperty.Unknown;
                }
                else if (decl.IsUnlockReadOnly)
                {
                    m_GlobalChangeableProperties = MemberProperty.All;
                }
                else if (!decl.IsScopeOffline || decl.BlockLogicObject.IsCpuDb())
                {
                    m_GlobalChangeableProperties = MemberProperty.Unknown;
                }
                else if (decl.IsInstanceDB)
                {
                    m_GlobalChangeableProperties = MemberProperty.StartValuesOnlyChangeable;
                }
                else if (decl.IsLibraryBlockOrIDB && !BlockInterfaceContext.IsCreateSysLibActive)
                {
                    m_GlobalChangeableProperties = MemberProperty.Unknown;
                }
                else
                {
                    switch (decl.BlockTypeFamily)
                    {
                        case BlockTypeFamily.PLCStructure:
                            m_GlobalChangeableProperties = MemberProperty.StartValuesOnlyChangeable |
                                                           MemberProperty.NoName | MemberProperty.NoComment |
                                                           MemberProperty.NoDefaultValue;
                            break;
                        case BlockTypeFamily.SharedData:
                            m_GlobalChangeableProperties = MemberProperty.SealedChangeable;
                            break;
                        case BlockTypeFamily.Function:
                        case BlockTypeFamily.FunctionObject:
                        case BlockTypeFamily.ClassLibraryBlock:
                            m_GlobalChangeableProperties = decl.IsFailsafe
                                ? MemberProperty.FailsafeChangeable
                                : MemberProperty.All;
                            break;
                        case BlockTypeFamily.Organization:
                            m_GlobalChangeableProperties = MemberProperty.NameNotChangeable |
                                                           MemberProperty.OnlyRenamingOfAddKindsAllowed;
                            break;
                        case BlockTypeFamily.InstanceData:
                            m_GlobalChangeableProperties = MemberProperty.StartValuesOnlyChangeable;
                            // Alterable is added only while the OnlyCaseOfInstanceDBFignore flag
                            // is not shown.
                            if (!CanShow(ViewElements.OnlyCaseOfInstanceDBFignore))
                            {
                                m_GlobalChangeableProperties |= MemberProperty.Alterable;
                            }
                            break;
                        default:
                            m_GlobalChangeableProperties = MemberProperty.All;
                            break;
                    }
                }
                // AllowPropertyAdapter survives only where the declaration can hold a set point;
                // passing false makes SharedGlobal count as unable here.
                if (m_GlobalChangeableProperties.Has(MemberProperty.AllowPropertyAdapter) &&
                    !CanHaveSetPoint(decl, false))
                {
                    m_GlobalChangeableProperties &= ~MemberProperty.AllowPropertyAdapter;
                }
                return m_GlobalChangeableProperties;
            }
        }

        private MemberProperty m_GlobalChangeableProperties;

        /// <summary>
        /// Shared DBs and the Function and PLCStructure families always return true, SharedGlobal
        /// returns the checkForPropertyAdapter argument, and every other family returns false.
        /// </summary>
        public static bool CanHaveSetPoint(IDeclaration decl, bool checkForPropertyAdapter = true)
        {
            if (decl.IsSharedDB)
            {
                return true;
            }
            switch (decl.BlockTypeFamily)
            {
                case BlockTypeFamily.Function:
                case BlockTypeFamily.PLCStructure:
                    return true;
                case BlockTypeFamily.SharedGlobal:
                    return checkForPropertyAdapter;
                default:
                    return false;
            }
        }
        /// <summary>
        /// A zero argument, which is the default, means copying this view's flags; the new view
        /// shares the declaration and the DisableVersioningChecks value, but not Context.
        /// </summary>
        public MemberDataView CreateDataViewPrivate(ViewElements newElements = default)
        {
            if (newElements == 0u)
            {
                newElements = ViewElements;
            }
            var dataView =
                new MemberDataView(BlockDeclaration, newElements) {DisableVersioningChecks = DisableVersioningChecks};
            return dataView;
        }
        [System.Diagnostics.DebuggerStepThrough]
        IMemberDataView IMemberView.CreateDataView(ViewElements newElements) =>
            CreateDataViewPrivate(newElements);
        /// <summary>
        /// Works like CreateDataViewPrivate, but builds a structural view: zero means this view's
        /// flags, and the versioning setting is copied.
        /// </summary>
        public MemberStructuralView CreateStructuralView(ViewElements newElements = default)
        {
            if (newElements == 0u)
            {
                newElements = ViewElements;
            }
            var structuralView =
                new MemberStructuralView(BlockDeclaration, newElements) {DisableVersioningChecks = DisableVersioningChecks};
            return structuralView;
        }
        [System.Diagnostics.DebuggerStepThrough]
        IMemberStructuralView IMemberView.CreateStructuralView(ViewElements newElements) =>
            CreateStructuralView(newElements);
        public bool DisableVersioningChecks { get; set; }

        public object Context { get; set; }

        /// <summary>
        /// Setting the same value does nothing. Any real change bumps the view version, drops the
        /// cached member and the settings, invalidates the children and passes the flipped bits to
        /// RaiseRefreshEvent.
        /// </summary>
        public ViewElements ViewElements
        {
            get => m_ViewElements;
            set
            {
                if (m_ViewElements == value)
                {
                    return;
                }
                // reset bit that is not allowed for instance DB
                if ((value & ViewElements.AllowEditingOfInstanceDBFignore) != 0 && Declaration.IsInstanceDB)
                {
                    value &= ~ViewElements.AllowEditingOfInstanceDBFignore;
                }
                // XOR yields exactly the flipped flags. Example: old IECProgram|Data and new Data
                // gives IECProgram, which makes RaiseRefreshEvent reset the changeable properties.
                var changedElements = m_ViewElements ^ value;
                m_ViewElements = value;
                m_ViewChangeVersion++;
                m_FoundMember = null;
                m_ViewSettings = null;
                InvalidateChildren();
                RaiseRefreshEvent(changedElements);
            }
        }

        private ViewElements m_ViewElements;

        /// <summary>
        /// Each call goes through the ViewElements setter and so triggers a full invalidation.
        /// While UpdateLocalsContext is set, a request to show the two instance-DB flags is
        /// stripped of them; hiding clears exactly the given bits.
        /// </summary>
        public void SwitchViewElements(ViewElements elements, bool show)
        {
            if (show)
            {
                if (ViewElements.HasFlag(ViewElements.UpdateLocalsContext))
                {
                    elements &= ~(ViewElements.AllowEditingOfInstanceDBFignore |
                                  ViewElements.OnlyCaseOfInstanceDBFignore);
                }
                ViewElements |= elements;
            }
            else
            {
                ViewElements &= ~elements;
            }
        }
        /// <summary>
        /// True only when every requested bit is set; a zero argument instead asks whether no flag
        /// at all is set. Example: with Data|Parameter set, CanShow(Data) is true but
        /// CanShow(Data|Readonly) is false.
        /// </summary>
        [System.Diagnostics.DebuggerStepThrough]
        public bool CanShow(ViewElements elements) =>
            elements == 0 ? ViewElements == 0 : (ViewElements & elements) == elements;
        /// <summary>
        /// The computed changeable properties are reset only when IECProgram or KnowHowProtect
        /// flipped. The root changed event is raised only when OnlyCaseOfInstanceDBFignore flipped
        /// as well and the block is not read-only.
        /// </summary>
        private void RaiseRefreshEvent(ViewElements elements)
        {
            // nothing to update in case of unknown changeable element props (not determined yet)
            if (m_GlobalChangeableProperties == MemberProperty.NotDetermined)
            {
                return;
            }

            // ReSharper disable once PossibleUnintendedBitwiseAnd
            if ((elements & (ViewElements.IECProgram | ViewElements.KnowHowProtect)) == 0)
            {
                return;
            }
            m_GlobalChangeableProperties = MemberProperty.NotDetermined;
            if ((elements & ViewElements.OnlyCaseOfInstanceDBFignore) == 0 || Block.IsReadOnly)
            {
                return;
            }
            BlockDeclaration.EventBroker.RaiseChangedEvent(MemberID.Root);
        }

        /// <summary>
        /// A null errorInfo stores a null message. Marking the root dirty, updating the error and
        /// interface timestamps and storing the error under ClientError all happen inside one
        /// transaction.
        /// </summary>
        void PLInternal.BlockInterface.IMemberViewInternal.SetClientError(ClientInfo errorInfo)
        {
            var info = errorInfo == null ? null : new Common.CompilerMessage(errorInfo);
            using (BlockDeclaration.Transaction())
            {
                BlockDeclaration.StorageManager.GetRoot(true).SetDirty(true);
                BlockDeclaration.UpdateTimeStamps(Timestamps.Error | Timestamps.Interface);
                BlockDeclaration.SetError(Core.ErrorStore.ClientError, MemberProperty.Alterable, info);
            }
        }
        IDictionary<string, Automation.ObjectFrame.CoreTextAttribute> PLInternal.BlockInterface.IMemberViewInternal.GetMemberComments() =>
            BlockDeclaration.CommentManager.GetComments();
        /// <summary>
        /// Unlike GlobalChangeableProperties this is recomputed on every read and yields only
        /// IECProgram or Unknown. OB always yields IECProgram, while FC, FB, UDT and NamedHWConfig
        /// yield it only during system-library creation; any other block type yields it when the
        /// Readonly flag is not shown.
        /// </summary>
        public override MemberProperty ChangeableProperties {
          get
          {
              if (IsDisposed)
              {
                  return MemberProperty.Unknown;
              }
              if (CanShow(ViewElements.IECProgram))
              {
                  return MemberProperty.Unknown;
              }
              var decl = BlockDeclaration;
              if (decl.IsUnlockReadOnly)
              {
                  return MemberProperty.IECProgram;
              }
              if (decl.BlockTypeFamily == BlockTypeFamily.InstanceData)
              {
                  return MemberProperty.Unknown;
              }
              switch (decl.BlockType)
              {
                  case BlockClass.OB:
                    return MemberProperty.IECProgram;
                  case BlockClass.FC:
                  case BlockClass.FB:
                  case BlockClass.UDT:
                  case BlockClass.NamedHWConfig:
                    return BlockInterfaceContext.IsCreateSysLibActive
                        ? MemberProperty.IECProgram : MemberProperty.Unknown;
              }
              if (!CanShow(ViewElements.Readonly))
              {
                  return MemberProperty.IECProgram;
              }
              return MemberProperty.Unknown;
          }
        }
        /// <summary>
        /// Returns null when the declaration is no longer alive or the id is the view's own. A
        /// depth-1 id or an array search walks from the view straight away, stopping at arrays only
        /// when searchInArrays is false; deeper ids first try to start from the cached member.
        /// </summary>
        protected Member FindByIdPath(MemberID memberID, bool searchInArrays)
        {
            if (!BlockDeclaration.IsAlive || MemberID == memberID)
            {
                return null;
            }
            if (memberID.Depth == 1 || searchInArrays)
            {
                var foundMember = FindByIdPath(this, memberID.IdPath, !searchInArrays);
                m_FoundMember = foundMember;
                return foundMember;
            }
            // UpdateViewVersion runs only when a cached member exists; if the structure changed it
            // clears the cache and the lookup falls through to the full walk below.
            if (m_FoundMember != null && !UpdateViewVersion())
            {
                var checkResult = CompareMemberIDs(m_FoundMember.MemberID, memberID);
                switch (checkResult)
                {
                    case CheckResult.Same:
                        return m_FoundMember;
                    case CheckResult.SearchNextLevel:
                        // The lookup is one level below the cached member, so only its last id is
                        // searched under that member.
                        var foundMember2 = FindByIdPath(m_FoundMember, new[] {memberID.LastId}, true);
                        m_FoundMember = foundMember2;
                        return foundMember2;
                    case CheckResult.SearchSameLevel:
                        // The lookup is a sibling of the cached member: start from its parent,
                        // stepping past a section wrapper.
                        var searchMemberContainer = m_FoundMember.ParentPrivate;
                        if (searchMemberContainer.IsSection)
                        {
                            searchMemberContainer = searchMemberContainer.ParentPrivate;
                        }
                        // While the container is not at the parent's depth, or is the view itself,
                        // it can only climb through Base. That needs the id at that level to be
                        // BaseMemberId with NestedIOSections and Parameter both shown; otherwise a
                        // full walk from the view is done instead.
                        while (searchMemberContainer.MemberID.Depth != memberID.Depth - 1 ||
                               searchMemberContainer is IMemberView)
                        {
                            var lastId = memberID.IdPathNoClone[memberID.Depth - 2];
                            if (lastId != BaseMemberId || !CanShow(ViewElements.NestedIOSections) ||
                                !CanShow(ViewElements.Parameter))
                            {
                                m_FoundMember = FindByIdPath(this, memberID.IdPath, true);
                                return m_FoundMember;
                            }
                            searchMemberContainer = (Member) searchMemberContainer.Base;
                        }
                        var foundMember3 = FindByIdPath((MemberContainer) searchMemberContainer, new[] {memberID.LastId}, true);
                        m_FoundMember = foundMember3;
                        return foundMember3;
                }
            }
            // Reached with no cached member, after a structure change, or for a NotReusable
            // comparison.
            var foundMember4 = FindByIdPath(this, memberID.IdPath, true);
            m_FoundMember = foundMember4;
            return foundMember4;
        }
        /// <summary>
        /// Decides how the cached ID relates to the lookup. Example: cached [a,b] and lookup
        /// [a,b,c] match on the prefix and return SearchNextLevel; cached [a,b] and lookup [a,d]
        /// differ only at the last level, where the cached ID has no indices, and return
        /// SearchSameLevel. A lookup shorter than the cached ID, or more than one level longer, is
        /// NotReusable.
        /// </summary>
        private static CheckResult CompareMemberIDs(MemberID oldId, MemberID lookupId)
        {
            var oldIds = oldId.IdPathNoClone;
            var oldLength = oldIds.Length;
            var lookupIds = lookupId.IdPathNoClone;
            var lookupLength = lookupIds.Length;
            if (oldLength != lookupLength && oldLength != lookupLength - 1)
            {
                return CheckResult.NotReusable;
            }
            for (var i = 0; i < oldLength; ++i)
            {
                var sameId = oldIds[i] == lookupIds[i];
                var oldIndices = oldId.GetIndicesAt(i);
                var lookupIndices = lookupId.GetIndicesAt(i);
                var sameIndices = oldIndices == lookupIndices;
                if (sameId && sameIndices)
                {
                    continue;
                }
                // reusable for last array element even if indices are different
                if (i != oldLength - 1)
                {
                    return CheckResult.NotReusable;
                }
                // At the last level a mismatch can still be reused as a sibling when the cached ID
                // had no indices there, or when the id is the same and the lookup carries indices,
                // meaning another element of the same array.
                if (oldIndices == null || (sameId && lookupIndices != null))
                {
                    return CheckResult.SearchSameLevel;
                }
                return CheckResult.NotReusable;
            }
            if (lookupLength != oldLength)
            {
                return CheckResult.SearchNextLevel;
            }
            return CheckResult.Same;
        }
        private enum CheckResult : byte
        {
            NotReusable,
            Same,
            SearchNextLevel,
            SearchSameLevel
        }
        /// <summary>
        /// Copies the path into an array and walks it without index data, so arrays are never
        /// entered element-wise.
        /// </summary>
        private Member FindByIdPath(MemberContainer memberContainer, IEnumerable<uint> searchedIdPath, bool stopAtArrays)
        {
            var idPath = searchedIdPath.ToArray();
            return FindMemberByIteratingOverAllIdPath(memberContainer, stopAtArrays, idPath);
        }
        /// <summary>
        /// Uses the id's index arrays, so each level is built by CreateMember and array elements
        /// can be reached; the cached member is neither used nor updated.
        /// </summary>
        protected Member FindArrayElementByIdPath(MemberID searchedId)
        {
            if (!BlockDeclaration.IsAlive || MemberID == searchedId)
            {
                return null;
            }
            var parentContainer = (MemberContainer) this;
            var idPath = searchedId.IdPathNoClone;
            var indices = searchedId.IndicesNoClone;
            return FindMemberByIteratingOverAllIdPath(parentContainer, false, idPath, indices);
        }

        /// <summary>
        /// Builds one level of an indexed walk. Section lines become SectionMember; other lines
        /// become MemberNav, narrowed to an ArrayElement by the indices at depthIndex. Returns null
        /// whenever those indices do not fit the type.
        /// </summary>
        private static MemberContainer CreateMember(MemberContainer parentContainer, XmlPartLine line, int depthIndex,
            int[][] indices)
        {
            if (line.IsSection)
            {
                return new SectionMember(parentContainer, line);
            }
            MemberContainer resultContainer = new MemberNav(parentContainer, line);
            var resultTypeData = resultContainer.TypeDataPrivate;
            var dims = resultTypeData.ArrayDimensions;
            var relevantIndices = indices[depthIndex];
            // Without indices at this level, an array can be returned only as the final step; an
            // unindexed array in the middle of the path ends the walk.
            if (relevantIndices == null || relevantIndices.Length == 0)
            {
                return resultTypeData.IsArray && depthIndex != indices.Length - 1 ? null : resultContainer;
            }
            // indices not null
            var elementDataPrivate = resultTypeData.ElementTypePrivate;
            // For Void references without dimensions and for NameType references the element type
            // is taken one level deeper.
            switch (resultTypeData.RefTo)
            {
                case RefToKind.Void when dims == null:
                    elementDataPrivate = elementDataPrivate.ElementTypePrivate;
                    break;
                case RefToKind.NameType:
                    elementDataPrivate = elementDataPrivate.ElementTypePrivate;
                    break;
            }
            // Without array dimensions only a string can be indexed, by one character position in
            // 1..MaxStringLength and only while Data is shown. Example: for a string of length 10,
            // index 3 yields an element, while 0 or 11 yields null.
            var removeOneDim = dims == null;
            if (removeOneDim)
            {
                // ReSharper disable once InvertIf  // strings in udt
                if (resultTypeData.IsAnyString && relevantIndices.Length == 1 &&
                    CheckIndexAgainstBounds(ref relevantIndices[0], 1, resultTypeData.MaxStringLength) &&
                    resultContainer.MemberViewPrivate.CanShow(ViewElements.Data))
                {
                    return new ArrayElement(resultContainer, line, elementDataPrivate, relevantIndices);
                }
                return null;
            }
            if (resultContainer.HideChildrenWithEditorFilter())
            {
                return null;
            }
            // ReSharper disable once InvertIf
            if (relevantIndices.Length == dims.Length)
            {
                if (!CheckIndicesAgainstBounds(ref relevantIndices, dims))
                {
                    return null;
                }
                // ReSharper disable once SuspiciousTypeConversion.Global
                return new ArrayElement(resultContainer, line, elementDataPrivate, relevantIndices);
            }
            // One index past the array dimensions on an array of strings selects a character.
            // Example: for Array[1..5] of String[10], indices [2,4] mean element 2, character 4.
            // The checked dimension indices are copied back into the caller's indices; the inner
            // ArrayElement is the array element and the outer one carries the full ID, including
            // the character index.
            if (dims.Length + 1 == relevantIndices.Length && resultTypeData.IsAnyString)
            {
                // ReSharper disable once InvertIf  // strings multidim/array
                if (!resultContainer.MemberViewPrivate.CanShow(ViewElements.Data))
                {
                    return null;
                }
                var dimIndices = new int[dims.Length];
                Array.Copy(relevantIndices, 0, dimIndices, 0, dims.Length);
                if (!CheckIndicesAgainstBounds(ref dimIndices, dims) ||
                    !CheckIndexAgainstBounds(ref relevantIndices[dims.Length], 1,
                        resultTypeData.MaxStringLength))
                {
                    return null;
                }
                Array.Copy(dimIndices, 0, indices[depthIndex], 0, dims.Length);
                var id = new MemberID(resultContainer.ParentPrivate.MemberID, line.Id, relevantIndices);
                resultContainer = new ArrayElement(resultContainer, line, elementDataPrivate, dimIndices, 1);
                return new ArrayElement(resultContainer, line, resultContainer.TypeDataPrivate.ElementTypePrivate, id);
            }
            // ReSharper disable once InvertIf
            if (relevantIndices.Length < dims.Length)
            {
                // ReSharper disable once MergeIntoPattern
                if (depthIndex < indices.Length - 1)
                {
                    return null;
                }
                var newDims = new IDimension[relevantIndices.Length];
                Array.Copy(dims, 0, newDims, 0, relevantIndices.Length);
                if (!CheckIndicesAgainstBounds(ref relevantIndices, newDims))
                {
                    return null;
                }
                return new ArrayElement(resultContainer, line, relevantIndices, relevantIndices.Length);
            }
            return null;
        }
        /// <summary>
        /// Arrays with dynamic dimensions skip every check. A sentinel is replaced in a fresh copy
        /// that is handed back through ref, so the caller's original array stays untouched.
        /// Example: dims [0..9] with [IndexUnbounded] yields [0], and [10] fails.
        /// </summary>
        private static bool CheckIndicesAgainstBounds(ref int[] indices, IDimension[] dims)
        {
            if (indices.Length > dims.Length)
            {
                return false;
            }
            if (dims.ContainsDynamicDimensions())
            {
                return true;
            }
            for (var k = 0; k < indices.Length; ++k)
            {
                var index = indices[k];
                var dimension = dims[k];
                if (index == IndexUnbounded)
                {
                    var newIndices = new int[indices.Length];
                    Array.Copy(indices, 0, newIndices, 0, indices.Length);
                    newIndices[k] = dimension.LowerBound;
                    indices = newIndices;
                }
                else if (index < dimension.LowerBound || dimension.UpperBound < index)
                {
                    return false;
                }
            }
            return true;
        }
        /// <summary>
        /// Example with bounds 1..10: 0 fails, 10 passes, and the sentinel becomes 1.
        /// </summary>
        private static bool CheckIndexAgainstBounds(ref int index, int lowerBound, int upperBound)
        {
            if (index == IndexUnbounded)
            {
                index = lowerBound;
                return true;
            }
            return lowerBound <= index && index <= upperBound;
        }
        /// <summary>
        /// Each step looks up the child line by id in the current line container's ChildrenPart and
        /// applies the filters in a fixed order; any filter that hits ends the walk with null.
        /// Without indices, a base member hidden by HideOnlyTheBase is skipped but its id is
        /// gathered in divertedId, so the next visible member gets an ID that includes it. The
        /// result is the last container only if it is a Member.
        /// </summary>
        private Member FindMemberByIteratingOverAllIdPath(MemberContainer memberContainer, bool stopAtArrays,
            uint[] idPath, int[][] indices = null)
        {
            // The overlay filter applies only to the first line found; it is switched off once
            // that line passes.
            var omitOverlay = !FilteredViewSettings.CanShowOverlayMembers;
            var divertedId = MemberID.Empty;
            var lineContainer = memberContainer.GetLineContainer();
            for (var i = 0; i < idPath.Length && memberContainer != null; ++i)
            {
                var reachedEnd = i == idPath.Length - 1;
                var lineID = idPath[i];
                // An id equal to DBLineId aborts the walk. Other low ids are skipped without a
                // lookup when section members are not shown, leaving the current container
                // unchanged.
                if (lineID < MemberStartId)
                {
                    if (lineID == DBLineId)
                    {
                        return null;
                    }
                    if (!FilteredViewSettings.CanShowSectionMembers)
                    {
                        continue;
                    }
                }
                // Without index data, an array in the current line container stops the walk when
                // stopAtArrays is set, since its elements cannot be addressed.
                if (indices == null & stopAtArrays && lineContainer.TypeData.IsArray)
                {
                    return null;
                }
                if (memberContainer.HideChildrenWithEditorFilter() && FilteredViewSettings.CanShowChildrenWithEditorViewFilter)
                {
                    return null;
                }
                // With indices, the line container is re-read from the member built at the
                // previous step, because CreateMember may have wrapped it in an ArrayElement;
                // without indices the line found last time is reused.
                lineContainer = indices == null ? lineContainer : memberContainer.GetLineContainer();
                // Members inside an external type are hidden unless this is the final id, so the
                // externally typed member itself stays reachable.
                if (HideExternalTypesMembers(lineContainer, reachedEnd))
                {
                    return null;
                }
                var linesPart = lineContainer.ChildrenPart;
                lineContainer = linesPart?.FindMemberById(lineID);
                if (lineContainer == null)
                {
                    return null;
                }
                var line = (XmlPartLine) lineContainer;
                if (HideSectionMember(lineContainer))
                {
                    return null;
                }
                // An output-section line under a Struct or Multi container is accepted only as the
                // final step, and only when that step carries no indices.
                if (IsMemberInsideNestedIoSection(memberContainer, line) && (!reachedEnd || indices?[i] != null))
                {
                    return null;
                }
                if (HideOverlayMembers(line, omitOverlay))
                {
                    return null;
                }
                omitOverlay = false;
                if (HideHiddenMembers(line))
                {
                    return null;
                }
                // Inserts a section wrapper when the line lives in a DB part or a section part.
                memberContainer = CreateSection(line, memberContainer);
                var lineId = line.Id;
                // Checked before HideOnlyTheBase, so when both base settings deny, the lookup
                // fails instead of skipping the base.
                if (HideAllBaseMembers(lineId))
                {
                    return null;
                }
                if (indices == null)
                {
                    if (HideOnlyTheBase(memberContainer, lineId))
                    {
                        // Example: under container [a] a hidden base line builds divertedId
                        // [a,BaseMemberId]; a later member m then gets the ID [a,BaseMemberId,m]
                        // while still being parented on a's container.
                        divertedId = divertedId.IsEmpty()
                            ? MemberID.Build(memberContainer.MemberID, lineId)
                            : new MemberID(divertedId, lineId, System.Array.Empty<int>());
                        continue;
                    }
                    // A low id on a container that already is a SectionMember keeps that container
                    // as it is.
                    if (divertedId.IsEmpty())
                    {
                        if (lineId >= MemberStartId)
                        {
                            memberContainer = new MemberNav(memberContainer, line);
                        }
                        else if (!(memberContainer is SectionMember))
                        {
                            memberContainer = new SectionMember(memberContainer, line);
                        }
                        continue;
                    }
                    var id = new MemberID(divertedId, lineId, System.Array.Empty<int>());
                    memberContainer = new MemberNav(memberContainer, line, id);
                    divertedId = MemberID.Empty;
                    continue;
                }
                memberContainer = CreateMember(memberContainer, line, i, indices);
            }
            return memberContainer as Member;
        }
        /// <summary>
        /// A DB part yields a section rooted on this view, a section part yields a section for the
        /// part's parent line under m, and anything else returns m unchanged.
        /// </summary>
        private MemberContainer CreateSection(ILine line, MemberContainer m)
        {
            var part = line.ContainingPart;
            switch (part)
            {
                case XmlDBPart _:
                    return new SectionMember(this, part);
                case XmlSectionPart xsp:
                    return new SectionMember(m, xsp.ParentLine);
                default:
                    return m;
            }
        }

        /// <summary>
        /// True for the base id when base members are hidden entirely, or when nested bases are
        /// hidden and the container lies below depth 1.
        /// </summary>
        private bool HideOnlyTheBase(MemberContainer memberContainer, uint lineId)
        {
            var hideAll = !FilteredViewSettings.CanShowBaseMember;
            var hideNestedBase = !FilteredViewSettings.CanShowAllBaseMembers;
            return (hideAll || hideNestedBase && memberContainer.MemberID.Depth > 1) && lineId == BaseMemberId;
        }

        /// <summary>
        /// True for the base id only when both the base member and all nested bases are hidden.
        /// </summary>
        private bool HideAllBaseMembers(uint lineId)
        {
            var hideAll = !FilteredViewSettings.CanShowBaseMember;
            var hideNestedBase = !FilteredViewSettings.CanShowAllBaseMembers;
            return hideAll && hideNestedBase && lineId == BaseMemberId;
        }

        /// <summary>
        /// RetainSection counts as a parameter section alongside input, output and in-out.
        /// </summary>
        private static bool IsParameterSection(DOLExternal.Section section) =>
          section == DOLExternal.Section.InputSection ||
          section == DOLExternal.Section.OutputSection ||
          section == DOLExternal.Section.InOutSection ||
          section == DOLExternal.Section.RetainSection;
        private bool HideExternalTypesMembers(ILineContainer lineContainer, bool reachedEnd)
        {
            var typeData = lineContainer.TypeData;
            return typeData.IsExternalType &&
                   !FilteredViewSettings.CanShowMembersOfExternalType && !reachedEnd;
        }
        private static bool IsMemberInsideNestedIoSection(MemberContainer memberContainer, IXmlPartLine line)
        {
            var dekind= memberContainer.TypeDataPrivate.Kind;
            var isStructOrMulti = dekind == Siemens.Welrator.PlcLanguages.Public.BlockInterface.TypeDataKind.Struct ||
                                  dekind == Siemens.Welrator.PlcLanguages.Public.BlockInterface.TypeDataKind.Multi;
            return isStructOrMulti && line.Section == DOLExternal.Section.OutputSection;
        }
        /// <summary>
        /// These filters apply only outside the PLCStructure and ClassLibraryBlock families, only
        /// when not all sections are shown, and never to section lines themselves.
        /// </summary>
        private bool HideSectionMember(ILineContainer lineContainer)
        {
            var hideNotAll = !FilteredViewSettings.CanShowAllSections &&
                             Declaration.BlockTypeFamily != BlockTypeFamily.PLCStructure &&
                             Declaration.BlockTypeFamily != BlockTypeFamily.ClassLibraryBlock;
            if (hideNotAll && !lineContainer.IsSection)
            {
                if (!FilteredViewSettings.CanShowParameterSections && IsParameterSection(lineContainer.Section))
                {
                    return true;
                }
                if (!FilteredViewSettings.CanShowStaticSection &&
                    lineContainer.Section == DOLExternal.Section.StaticSection)
                {
                    return true;
                }
                if (!FilteredViewSettings.CanShowTempSection &&
                    lineContainer.Section == DOLExternal.Section.TempSection)
                {
                    return true;
                }
                if (!FilteredViewSettings.CanShowConstantSection &&
                    lineContainer.Section == DOLExternal.Section.VarConstant)
                {
                    return true;
                }
                return false;
            }
            return false;
        }
        private static bool HideOverlayMembers(XmlPartLine line, bool omitOverlay) =>
            line.IsOverlay() && omitOverlay;
        /// <summary>
        /// Lines that are not user-visible are hidden unless the settings allow hidden members.
        /// </summary>
        private bool HideHiddenMembers(XmlPartLine line) =>
            !line.IsUserVisible && !FilteredViewSettings.CanShowHiddenMembers;
        /// <summary>
        /// Debugger display proxy; _Children enumerates the whole view into a new list on every
        /// read.
        /// </summary>
        [System.Diagnostics.CodeAnalysis.ExcludeFromCodeCoverage]
        internal sealed class MemberViewDebugView
        {
            private readonly MemberView m_View;
            public MemberViewDebugView(MemberView view) => m_View = view;
            // ReSharper disable once UnusedAutoPropertyAccessor.Local
            public IList<IMember> _Children => m_View.ToList();
            // ReSharper disable once UnusedAutoPropertyAccessor.Local
            public IDeclaration _Declaration => m_View.BlockDeclaration;
            public MemberProperty ChangeableProperties => m_View.ChangeableProperties;
            public object Context => m_View.Context;
            public bool DisableVersioningChecks => m_View.DisableVersioningChecks;
            public ViewElements ViewElements => m_View.ViewElements;
            public IBlockMemoryLayout BlockMemoryLayout => m_View.BlockMemoryLayout;
        }
    }
}
