/*
 * Works out, for each new-symbol section, which prioritized software types may be offered, and
 * filters ref IDs whose idents the block editor cannot handle. PossibleTypes builds one
 * PossibleTypesForSection per Section value when it is constructed. Each is built by removing the
 * types a section-specific predicate rejects: local sections ask the service's type list provider,
 * with array type names reduced to their element type by a regex, and global sections test timer,
 * counter and global addressability. PossibleTypesForSection then only reads its snapshot,
 * ordering it by name or by priority. RefIDsAndTypesFilter first merges ref IDs that share a
 * storage id path, then drops ref IDs whose idents are unsupported in the current mode.
 */
namespace Siemens.Welrator.PlcLanguages.BlockEditorFrame.Services.NewSymbolService
{
    using System;
    using System.Collections.Generic;
    using System.Linq;

    using Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem;
    using Siemens.Welrator.PlcLanguages.Public.BlockInterface;
    using Siemens.Welrator.PlcLanguages.Utilities;
    using Enumeration = Siemens.Welrator.PlcLanguages.Utilities.Toolbox.Enumeration;
    using System.Text.RegularExpressions;

    public sealed class PossibleTypes
    {
        #region Data members

        /// <summary>
        /// Held so the per-section predicates built during construction can reach the type list
        /// provider and the global addressability check.
        /// </summary>
        private readonly INewSymbolService m_NewSymbolService;
        /// <summary>
        /// Filled once in the constructor with one entry per Section value from
        /// Enumeration.GetValues, and never changed afterwards.
        /// </summary>
        private readonly IDictionary<Section, PossibleTypesForSection> m_PossibleTypesForSections;

        #endregion
        /// <summary>
        /// Recognises "array[lo..hi, ...] of X" case-insensitively, with one to six ranges of
        /// signed bounds of up to ten digits each. Only the text after "of" is captured, as
        /// subtype. For example "Array[0..9] of Int" gives "Int", and "Array[0..1] of Array[0..1]
        /// of Int" gives "Array[0..1] of Int", because only the outermost array is stripped.
        /// </summary>
        private static readonly Regex s_ArrayRegEx = new Regex(
                @"
                    ^
                    array
                    \s*
                    \[
                        \s*
                        ([+-]?\d{1,10})
                        \s*
                        \.\.
                        \s*
                        ([+-]?\d{1,10})
                        \s*
                        (?:
                            ,
                            \s*
                            ([+-]?\d{1,10})
                            \s*
                            \.\.
                            \s*
                            ([+-]?\d{1,10})
                            \s*
                        ){0,5}
                    \]
                    \s*
                    of
                    \s*
                    (?<subtype> .*)
                    $",
                RegexOptions.IgnoreCase | RegexOptions.IgnorePatternWhitespace | RegexOptions.Compiled);

        #region Constructor

        public PossibleTypes(INewSymbolService newSymbolService, Priorized<ISplSwType>[] allPossibleTypes)
        {
            if (newSymbolService == null)
            {
                throw new ArgumentNullException("newSymbolService");
            }
            if (allPossibleTypes == null)
            {
                throw new ArgumentNullException("allPossibleTypes");
            }

            // The field must be set before the loop, because GetPossibleTypesForSection reads
            // m_NewSymbolService while building the local-section predicate.
            m_NewSymbolService = newSymbolService;
            m_PossibleTypesForSections = new Dictionary<Section, PossibleTypesForSection>();
            foreach (Section section in Enumeration.GetValues<Section>())
            {
                PossibleTypesForSection possibleTypesForSection = GetPossibleTypesForSection(section, allPossibleTypes);
                m_PossibleTypesForSections.Add(section, possibleTypesForSection);
            }
        }

        #endregion

        #region Public services

        /// <summary>
        /// A section with no entry from the constructor gets an empty type list here rather than an
        /// exception.
        /// </summary>
        public PossibleTypesForSection ForSection(Section section)
        {
            return m_PossibleTypesForSections.GetValueOrDefault(
                section,
                new PossibleTypesForSection(Enumerable.Empty<Priorized<ISplSwType>>()));
        }

        #endregion

        #region Private helpers

        /// <summary>
        /// Builds a removal predicate and applies it to a copy of the input, so the caller's array
        /// is never modified. The result keeps the input's order and priorities.
        /// </summary>
        private PossibleTypesForSection GetPossibleTypesForSection(Section newSymbolSection, IEnumerable<Priorized<ISplSwType>> possibleTypes)
        {
            // Keeps everything by default. Any global section not listed in the switch below
            // therefore offers every type.
            Predicate<Priorized<ISplSwType>> condition = _ => false;

            var possibleTypesNotSpecified = new List<Priorized<ISplSwType>>(possibleTypes);

            if (newSymbolSection.IsLocal())
            {
                var typeListProvider = m_NewSymbolService.TypeListProvider;

                condition = possibleTypeForCurrentSection =>
                    {
                        var typeName = possibleTypeForCurrentSection.PriorizedObject.Name;
                        var isArray = false;

                        // For an array type, the provider is asked about the element type with
                        // isArray set to true, instead of the full array name.
                        Match regexMatch = s_ArrayRegEx.Match(typeName);
                        if (regexMatch.Success)
                        {
                            typeName = regexMatch.Groups["subtype"].Value;
                            isArray = true;
                        }

                        // Returns true for a type that should be removed, which is one the
                        // provider does not support in this block interface section.
                        return !typeListProvider.IsTypeSupported(typeName, newSymbolSection.ToBlockInterfaceSection(), false, isArray);
                    };
            }
            else if (newSymbolSection.IsGlobal())
            {
                switch (newSymbolSection)
                {
                    case Section.GlobalInput:
                    case Section.GlobalOutput:
                    case Section.GlobalMemory:
                        // Input, output and memory sections reject timers and counters, and also
                        // reject any type the service does not report as globally addressable.
                        condition = possibleTypeForCurrentSection =>
                        {
                            return (possibleTypeForCurrentSection.PriorizedObject.TypeClass == TypeClass.E_Timer) ||
                                    (possibleTypeForCurrentSection.PriorizedObject.TypeClass == TypeClass.E_Counter) ||
                                    !m_NewSymbolService.IsGloballyAddressableType(possibleTypeForCurrentSection.PriorizedObject);
                        };
                        break;
                    
                    case Section.GlobalTimer:
                        // Timer and counter sections are exclusive: each keeps only its own type
                        // class and removes everything else.
                        condition = possibleTypeForCurrentSection =>
                        {
                            return possibleTypeForCurrentSection.PriorizedObject.TypeClass != TypeClass.E_Timer;
                        };
                        break;
                    
                    case Section.GlobalCounter:
                        condition = possibleTypeForCurrentSection =>
                        {
                            return possibleTypeForCurrentSection.PriorizedObject.TypeClass != TypeClass.E_Counter;
                        };
                        break;
                }
            }

            // The predicate marks a type for removal when it returns true, so every list above
            // keeps the types for which it returns false.
            possibleTypesNotSpecified.RemoveAll(condition);
            return new PossibleTypesForSection(possibleTypesNotSpecified);
        }

        #endregion
    }

    /// <summary>
    /// Holds an immutable snapshot of prioritized types and gives sorted views, emptiness and
    /// membership checks over it.
    /// </summary>
    public sealed class PossibleTypesForSection
    {
        #region Data members

        private readonly IList<Priorized<ISplSwType>> m_PriorizedTypes;

        #endregion

        #region Constructor

        public PossibleTypesForSection(IEnumerable<Priorized<ISplSwType>> priorizedTypes)
        {
            if (priorizedTypes == null)
            {
                throw new ArgumentNullException("priorizedTypes");
            }

            // Copying with ToList means later changes to the source sequence do not affect this
            // instance.
            m_PriorizedTypes = priorizedTypes.ToList();
        }

        #endregion

        #region Public services

        /// <summary>
        /// Drops the priorities and sorts the types with OperandSoftwareTypeComparer. ToArray
        /// materialises the result, so callers get a fixed array rather than a deferred query.
        /// </summary>
        public IEnumerable<ISplSwType> OrderedByName()
        {
            return m_PriorizedTypes
                .Select(p => p.PriorizedObject)
                .OrderBy(
                    ost => ost,
                    new Utilities.OperandSoftwareTypeComparer())
                .ToArray();
        }

        /// <summary>
        /// Puts the highest Priority first. Types with equal priority fall back to the same
        /// comparer used by OrderedByName, so for example two priority-5 types appear in name
        /// order.
        /// </summary>
        public IEnumerable<ISplSwType> OrderedByPriority()
        {
            return m_PriorizedTypes
                .OrderByDescending(p => p.Priority)
                .ThenBy(p => p.PriorizedObject, new Utilities.OperandSoftwareTypeComparer())
                .Select(p => p.PriorizedObject) // Only list the software type ordered by priority
                .ToArray();
        }

        public bool ContainsAnything()
        {
            return m_PriorizedTypes.Any();
        }

        /// <summary>
        /// Matches on name and contained elements through OperandSoftwareTypeEqualityComparer,
        /// rather than by reference, so an equal but distinct type instance still counts as
        /// contained.
        /// </summary>
        public bool Contains(ISplSwType value)
        {
            return m_PriorizedTypes
                .Select(p => p.PriorizedObject)
                .Contains(
                    value,
                    new OperandSoftwareTypeEqualityComparer(OperandSoftwareTypeEqualityAspects.Name | OperandSoftwareTypeEqualityAspects.ContainedElements));
        }

        #endregion
    }

    // Removes refIDs and their types from the RefIDsAndTypes object
    // whose idents are not supported by the block editor.
    internal sealed class RefIDsAndTypesFilter
    {
        #region Data member

        private readonly Siemens.Welrator.Lang.IdentManager.DOLExternal.Workflow.IIdentManagerExternal m_IdentManager;
        /// <summary>
        /// Decides how strict IsIdentSupported is. Driver mode only rejects read-only interface
        /// members.
        /// </summary>
        private readonly Mode m_Mode;

        #endregion

        #region Constructor

        public RefIDsAndTypesFilter(Siemens.Welrator.Lang.IdentManager.DOLExternal.Workflow.IIdentManagerExternal identManager, Mode mode)
        {
            if (identManager == null)
            {
                throw new ArgumentNullException("identManager");
            }
            m_IdentManager = identManager;
            m_Mode = mode;
        }

        #endregion

        #region Public services

        /// <summary>
        /// Works on a new RefIDsAndTypes built from the argument. Duplicates are merged before the
        /// support check, so the types of a merged ref ID are already on the surviving ref ID when
        /// that one is tested.
        /// </summary>
        public RefIDsAndTypes Filter(RefIDsAndTypes refIDsAndTypes)
        {
            var realRefIDsAndTypes = new RefIDsAndTypes(refIDsAndTypes);
            RemoveInterfaceMemberIdDoubles(realRefIDsAndTypes);
            RemoveUnsupportedIdents(realRefIDsAndTypes);
            
            return realRefIDsAndTypes;
        }

        #endregion

        #region Private helpers

        /// <summary>
        /// Unsupported ref IDs are gathered first and removed afterwards, so the RefIDs() sequence
        /// is not changed while it is being enumerated.
        /// </summary>
        private void RemoveUnsupportedIdents(RefIDsAndTypes refIDsAndTypes)
        {
            var refIDsForUnsupportedIdents = new List<int>();
            foreach (var refID in refIDsAndTypes.RefIDs())
            {
                var ident = m_IdentManager.Get(refID);
                if (!IsIdentSupported(ident))
                {
                    refIDsForUnsupportedIdents.Add(refID);
                }
            }
            refIDsForUnsupportedIdents.ForEach(refIDsAndTypes.RemoveRefID);
        }

        /// <summary>
        /// Read-only interface members are rejected in every mode.
        /// </summary>
        private bool IsIdentSupported(Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident.IIdent ident)
        {
            // Write-protected interface members are not supported by the block editor.
            if (IsReadOnlyInterfaceMember(ident))
            {
                return false;
            }

            // In non-Driver modes the first matching branch decides. An ident that is both
            // ISimpleAccess and ISimaticStorage only gets the TML range check.
            if (m_Mode != Mode.Driver)
            {
                // A simple access is rejected only when its range is TML. Any other range falls
                // through and is accepted.
                if (ident is Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident.ISimpleAccess)
                {
                    var simpleIdent = (Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident.ISimpleAccess)ident;
                    switch (simpleIdent.Range)
                    {
                        case Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident.OperandRange.TML:
                            return false;
                    }
                }
                // GDB-variables are not supported in App mode
                else if (ident is Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident.ISimaticStorage)
                {
                    if (ident is Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident.IGlobalAccess)
                    {
                        return false;
                    }
                }
                // Apart from local constants, other idents are not supported in App mode
                else if (!(ident is Siemens.Welrator.Lang.IdentManager.DOLInternal.Ident.ILocalConstant))
                {
                    return false;
                }
            }
            return true;
        }

        /// <summary>
        /// An ident without an interface member is not read-only, and only a member whose address
        /// cannot be changed is.
        /// </summary>
        private static bool IsReadOnlyInterfaceMember(Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident.IIdent ident)
        {
            var member = GetInterfaceMember(ident);
            if (member == null)
            {
                return false;
            }
            return !member.IsChangeable(MemberProperty.AddressChangeable);
        }

        /// <summary>
        /// Only ISimaticStorage and ILocalConstant idents can yield a member. Every other ident
        /// gives null.
        /// </summary>
        private static Siemens.Welrator.PlcLanguages.Public.BlockInterface.IMember GetInterfaceMember(Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident.IIdent ident)
        {
            var simaticStorage = ident as Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident.ISimaticStorage;
            if (simaticStorage != null)
            {
                return simaticStorage.GetMember();
            }

            var constant = ident as Siemens.Welrator.Lang.IdentManager.DOLInternal.Ident.ILocalConstant;
            if (constant != null)
            {
                return constant.GetMember();
            }
            
            return null;
        }

        /// <summary>
        /// A ref ID whose storage shares its IdPath with a later ref ID is folded into that later
        /// one. Its types are added there, skipping equal ones, and it is then removed. For ref IDs
        /// A, B and C with the same path, A merges into B, then B into C, so only C remains and it
        /// holds all the types. The index list is a snapshot, so removals do not shift the indices.
        /// </summary>
        private void RemoveInterfaceMemberIdDoubles(RefIDsAndTypes refIDsAndTypes)
        {
            var refIDs = new List<int>(refIDsAndTypes.RefIDs());
            for (int i = 0; i < refIDs.Count; i++)
            {
                var simaticStorage1 = m_IdentManager.Get(refIDs[i]) as Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident.ISimaticStorage;
                if (simaticStorage1 != null)
                {
                    uint[] path1 = simaticStorage1.IdPath;

                    for (int j = i + 1; j < refIDs.Count; j++)
                    {
                        var refId1 = refIDs[i];
                        var refId2 = refIDs[j];

                        var simaticStorage2 = m_IdentManager.Get(refIDs[j]) as Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident.ISimaticStorage;
                        if ((simaticStorage2 != null) && (simaticStorage2.IdPath != null))
                        {
                            var path2 = simaticStorage2.IdPath;

                            // A null path1 never matches, so storages without an id path are never
                            // merged.
                            if (ArePathsEqual(path1, path2))
                            {
                                foreach (var type in refIDsAndTypes.Types(refId1))
                                {
                                    if (!refIDsAndTypes.ContainsType(refId2, type, new PriorizedObjectEqualityComparer<ISplSwType>()))
                                    {
                                        refIDsAndTypes.AddType(refId2, type);
                                    }
                                }

                                refIDsAndTypes.RemoveRefID(refId1);
                                // Stops at the first match. Any further duplicates are picked up
                                // when the loop reaches the ref ID that absorbed this one.
                                break;
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Compares element by element. A null on either side counts as unequal, even when both are
        /// null.
        /// </summary>
        private static bool ArePathsEqual(uint[] path1, uint[] path2)
        {
            if ((path1 == null) || (path2 == null))
            {
                return false;
            }

            if (path1.Length != path2.Length)
            {
                return false;
            }

            for (int i = 0; i < path1.Length; i++)
            {
                if (path1[i] != path2[i])
                {
                    return false;
                }
            }

            return true;
        }

        #endregion
    }
}
