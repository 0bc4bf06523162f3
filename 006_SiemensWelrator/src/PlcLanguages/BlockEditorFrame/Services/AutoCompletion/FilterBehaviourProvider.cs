/*
 * Turns the type classes a pin accepts into auto-completion filters. It can build a list of tag
 * filter behaviours, a list of data-block filter behaviours, or a single DataBlockFilter holding
 * per-type conditions. Each public builder walks the pin type collection once and maps every type
 * class to filters, mostly through a switch. It also records whether a time or date class
 * appeared, or, in the data-block paths, one of the listed IEC_TIMER to F_TRIG classes, so that
 * broader filters can be appended after the loop. For named FB, IEC_FB and FBT pins, the injected
 * block finder resolves the name to the block, the FBTs in the project and libraries, and the FBTs
 * derived from them.
 */
namespace Siemens.Welrator.PlcLanguages.BlockEditorFrame.Services.AutoCompletion
{
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using Siemens.Automation.Basics.Browsing;
    using Siemens.Automation.Basics.Collections.Generic;
    using Siemens.Automation.ObjectFrame;
    using Siemens.Automation.ObjectFrame.BusinessLogic;
    using Siemens.Automation.ObjectFrame.Extensions;
    using Siemens.Welrator.Lang.BlockHandling.DOLExternal;
    using Siemens.Welrator.Lang.Model.Blocks;
    using Siemens.Welrator.Lang.PLInternal.BlockInterface;
    using Siemens.Welrator.Lang.Platform.DOLInternal.IntellisenseProvider;
    using Siemens.Welrator.Lang.Symbols.DOLInternal.SemanticModel;
    using Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem;
    using Siemens.Welrator.PlcLanguages.BlockEditorFrame.Services.AutoCompletion.Framework;
    using Siemens.Welrator.PlcLanguages.BlockEditorFrame.Utilities;
    using Siemens.Welrator.PlcLanguages.BlockLogic;
    using Siemens.Welrator.PlcLanguages.PLInternal;
    using Siemens.Welrator.PlcLanguages.Utilities;
    using DatablockType = Siemens.Welrator.Lang.BlockHandling.DOLExternal.DatablockType;

    internal class FilterBehaviourProvider : IFilterBehaviourProvider
    {
        /// <summary>
        /// Time and date type classes. A pin accepting any of them makes the builders append extra
        /// filters after their loop: GoInside tag or data-block behaviours, or default data-block
        /// conditions when members are searched. ContainsInnerType reads the same list.
        /// </summary>
        private static readonly IList<TypeClass> s_InnerTypes = new List<TypeClass>()
            {
                TypeClass.Time,
                TypeClass.Date,
                TypeClass.TimeOfDay,
                TypeClass.S5Time,
                TypeClass.LongTimeOfDay,
                TypeClass.DateTime,
                TypeClass.DateTimeLong
            };

        /// <summary>
        /// The three default data-block kinds, shared by GetDatablockTypes for behaviours and by
        /// AddDefaultDbFilters for conditions, so both paths append the same kinds in this order.
        /// </summary>
        private static readonly DatablockType[] s_DatablockTypes = new[]
            {
                DatablockType.GlobalDB,
                DatablockType.InstanceDB,
                DatablockType.SafetyInstanceDB
            };

        private readonly IAutoCompletionFilterFactory m_FilterFactory;
        private readonly IBlockFinder m_BlockFinder;

        /// <summary>
        /// Both services are required and null is rejected here, so the lookup helpers below use
        /// the fields without checking them.
        /// </summary>
        public FilterBehaviourProvider(IAutoCompletionFilterFactory filterFactory, IBlockFinder blockFinder)
        {
            if (filterFactory == null)
            {
                throw new ArgumentNullException(nameof(filterFactory));
            }

            if (blockFinder == null)
            {
                throw new ArgumentNullException(nameof(blockFinder));
            }

            m_FilterFactory = filterFactory;
            m_BlockFinder = blockFinder;
        }

        public IEnumerable<IFilterBehaviour> GetTagBehaviour(IPinTypeCollection pinTypes)
        {
            // An empty collection yields one behaviour whose filter is built from the constant
            // true, instead of returning no behaviour at all.
            if (pinTypes.Count == 0)
            {
                var emptyFilter = FilterBehaviour.ForFilter(true).Build(FinishingBehaviour.Adopt);
                return new[] { emptyFilter };
            }

            IList<IFilterBehaviour> filterBehaviours = new PEList<IFilterBehaviour>();

            var innerTypeFound = false;
            // Each pin type adds exactly one Adopt behaviour, so duplicates in the collection give
            // duplicate behaviours. UDT types filter by their type name and every other class by
            // its TypeClass.
            foreach (var type in pinTypes)
            {
                if (IsInnerType(type))
                {
                    innerTypeFound = true;
                }

                if (type.TypeClass == TypeClass.UDT)
                {
                    var udtFilter = m_FilterFactory.CreateUDTFilter(type.Name);
                    filterBehaviours.Add(FilterBehaviour.ForFilter(udtFilter).Build(FinishingBehaviour.Adopt));
                }
                else
                {
                    var dataTypeFilter = m_FilterFactory.CreateDataTypeFilter(type.TypeClass);
                    filterBehaviours.Add(FilterBehaviour.ForFilter(dataTypeFilter).Build(FinishingBehaviour.Adopt));
                }
            }

            // Appended once, however many time or date types occurred: a GoInside behaviour
            // matching structured tags that are not of data type Struct. Example: pins {Int, Time}
            // give an Int and a Time Adopt behaviour, followed by this one.
            if (innerTypeFound)
            {
                var tagFilter = m_FilterFactory.CreateStructuredTagFilter();
                var udtFilter = m_FilterFactory.CreateDataTypeFilter(TypeClass.Struct);
                filterBehaviours.Add(FilterBehaviour.ForFilter(tagFilter && !udtFilter).Build(FinishingBehaviour.GoInside));
            }

            return filterBehaviours;
        }

        /// <summary>
        /// Covers the same type classes as CreateDataBlockFilter, but as a list of behaviours, so a
        /// change to one switch usually needs the matching change in the other. Unlike
        /// GetTagBehaviour, an empty collection returns an empty list, and classes without a case
        /// add nothing.
        /// </summary>
        public IEnumerable<IFilterBehaviour> GetDatablockBehaviour(IPinTypeCollection pinTypes)
        {
            IList<IFilterBehaviour> filterBehaviours = new PEList<IFilterBehaviour>();

            var innerTypeFound = false;
            foreach (var type in pinTypes)
            {
                if (IsInnerType(type))
                {
                    innerTypeFound = true;
                }

                switch (type.TypeClass)
                {
                    case TypeClass.FBT:
                    case TypeClass.FB:
                    case TypeClass.IEC_FB:

                        // An explicit type name takes priority over a block number. A name equal
                        // to the bare TypeClass text counts as unspecified and falls through to
                        // the number or generic branch.
                        if (IsTypeNameSpecified(type, out string fbTypeName))
                        {
                            // A resolved block adds a behaviour generated from it. A miss is not
                            // an error, and the FBT lookups below still run.
                            var fb = GetFBByTypeName(fbTypeName);
                            if (fb != null)
                            {
                                filterBehaviours.Add(FilterBehaviour.DataBlock(DatablockType.Undefined)
                                                                    .GeneratedFrom((IBrowsable)fb)
                                                                    .Build(FinishingBehaviour.Adopt));
                            }

                            // Materialized because it is enumerated twice, by the loop and by
                            // SelectMany. The lazy source would otherwise query the block finder
                            // again on each pass.
                            var relatedFbts = GetFBTsByTypeName(fbTypeName).ToList();
                            foreach (var baseFbt in relatedFbts.Cast<IBrowsable>())
                            {
                                filterBehaviours.Add(FilterBehaviour.DataBlock(DatablockType.Undefined)
                                                                    .GeneratedFromMaster(baseFbt)
                                                                    .Build(FinishingBehaviour.Adopt));
                            }

                            // Derived FBTs are gathered across all related FBTs and deduplicated
                            // by ObjectId, because the recursive walk can reach the same block
                            // through more than one base or path.
                            var derivedFbts = relatedFbts.SelectMany(GetDerivedFBTs)
                                                         .Distinct(new DelegateEqualityComparer<ICoreObject, ObjectId>(co => co.Id))
                                                         .ToList();

                            foreach (var derivedFbt in derivedFbts.Cast<IBrowsable>())
                            {
                                filterBehaviours.Add(FilterBehaviour.DataBlock(DatablockType.Undefined)
                                                                    .GeneratedFromMaster(derivedFbt)
                                                                    .Build(FinishingBehaviour.Adopt));
                            }
                        }
                        else if (IsBlockNumberSpecified(type))
                        {
                            // Only reached after IsBlockNumberSpecified has approved the Rid, and
                            // matched against global data blocks of that number.
                            var dbNumber = PLCLibraryUtilities.RidToBlockNumber(type.Rid);
                            filterBehaviours.Add(FilterBehaviour.DataBlock(DatablockType.GlobalDB)
                                                                .OfNumber(dbNumber)
                                                                .Build(FinishingBehaviour.Adopt));
                        }
                        else
                        {
                            // With neither a name nor a number, any global data block is offered.
                            filterBehaviours.Add(FilterBehaviour.DataBlock(DatablockType.GlobalDB)
                                                                .Build(FinishingBehaviour.Adopt));
                        }

                        continue;
                    case TypeClass.SFB:
                        // Follows the same name, number, fallback order as the FB branch, but
                        // always targets instance data blocks and matches the name directly,
                        // without resolving it through the block finder.
                        if (IsTypeNameSpecified(type, out string sfbTypeName))
                        {
                            filterBehaviours.Add(FilterBehaviour.DataBlock(DatablockType.InstanceDB)
                                                                .OfName(sfbTypeName)
                                                                .Build(FinishingBehaviour.Adopt));
                        }
                        else if (IsBlockNumberSpecified(type))
                        {
                            var fbNumber1 = PLCLibraryUtilities.RidToBlockNumber(type.Rid);
                            filterBehaviours.Add(FilterBehaviour.DataBlock(DatablockType.InstanceDB)
                                                                .OfNumber(fbNumber1)
                                                                .Build(FinishingBehaviour.Adopt));
                        }
                        else
                        {
                            filterBehaviours.Add(FilterBehaviour.DataBlock(DatablockType.InstanceDB)
                                                                .Build(FinishingBehaviour.Adopt));
                        }

                        continue;
                    case TypeClass.DB:
                        filterBehaviours.Add(FilterBehaviour.DataBlock(DatablockType.SFB)
                                                            .Build(FinishingBehaviour.Adopt));
                        continue;
                    case TypeClass.UDT:
                        filterBehaviours.Add(FilterBehaviour.DataBlock(DatablockType.FB)
                                                            .OfType(BlockClass.IEC_FB)
                                                            .Build(FinishingBehaviour.Adopt));
                        continue;
                    case TypeClass.Variant:
                    case TypeClass.Any:

                        // Only Variant adds the four GoInside behaviours. Both Variant and Any add
                        // the three Adopt behaviours, unless the collection also accepts FB,
                        // IEC_FB, SFB or FBT. Example: pins {Variant, FB} get only the GoInside
                        // entries here, plus the FB case's own results.
                        if (type.TypeClass == TypeClass.Variant)
                        {
                            filterBehaviours.Add(FilterBehaviour.DataBlock(DatablockType.SafetyInstanceDB)
                                                                .Build(FinishingBehaviour.GoInside));
                            filterBehaviours.Add(FilterBehaviour.DataBlock(DatablockType.ArrayDB)
                                                                .Build(FinishingBehaviour.GoInside));
                            filterBehaviours.Add(FilterBehaviour.DataBlock(DatablockType.FB)
                                                                .OfType(BlockClass.IEC_FB)
                                                                .Build(FinishingBehaviour.GoInside));
                            filterBehaviours.Add(FilterBehaviour.DataBlock(DatablockType.GlobalDB)
                                                                .Build(FinishingBehaviour.GoInside));
                        }

                        // The check looks at the whole collection and runs again for every Variant
                        // or Any entry, so pins {Variant, Any} add this Adopt trio twice.
                        if (!(pinTypes.Contains(TypeClass.FB) || pinTypes.Contains(TypeClass.IEC_FB) ||
                              pinTypes.Contains(TypeClass.SFB) || pinTypes.Contains(TypeClass.FBT)))
                        {
                            filterBehaviours.Add(FilterBehaviour.DataBlock(DatablockType.SafetyInstanceDB)
                                                                .Build(FinishingBehaviour.Adopt));
                            filterBehaviours.Add(FilterBehaviour.DataBlock(DatablockType.ArrayDB)
                                                                .Build(FinishingBehaviour.Adopt));
                            filterBehaviours.Add(FilterBehaviour.DataBlock(DatablockType.FB)
                                                                .OfType(BlockClass.IEC_FB)
                                                                .Build(FinishingBehaviour.Adopt));
                        }

                        continue;
                    case TypeClass.IEC_TIMER:
                    case TypeClass.TON_TIME:
                    case TypeClass.TOF_TIME:
                    case TypeClass.TP_TIME:
                    case TypeClass.TONR_TIME:
                    case TypeClass.CTUD:
                    case TypeClass.CTU:
                    case TypeClass.CTD:
                    case TypeClass.R_TRIG:
                    case TypeClass.F_TRIG:
                        // Matches by the upper-cased enum member name, for example TypeClass.CTUD
                        // gives "CTUD", so renaming an enum member changes the matched name.
                        // Setting innerTypeFound also appends the default GoInside behaviours,
                        // even though these classes are not in s_InnerTypes.
                        filterBehaviours.Add(FilterBehaviour.DataBlock(DatablockType.SFB)
                                                            .OfName(type.TypeClass.ToString().ToUpperInvariant())
                                                            .Build(FinishingBehaviour.Adopt));
                        innerTypeFound = true;
                        continue;
                }
            }

            if (innerTypeFound)
            {
                // Appended once after the loop: each of the three default data-block kinds, with
                // GoInside.
                filterBehaviours.AddRange(GetDatablockTypes(FinishingBehaviour.GoInside));
            }

            return filterBehaviours;
        }

        /// <summary>
        /// Applies the same mapping as GetDatablockBehaviour, as conditions on one DataBlockFilter
        /// built over the given semantic tree factory. searchForMembers gates the Variant
        /// conditions flagged true and the default conditions added for inner types.
        /// </summary>
        public IIntellisenseFilter CreateDataBlockFilter(IPinTypeCollection pinTypes,
                                                         ISemanticTreeFactory semanticTreeFactory,
                                                         bool searchForMembers)
        {
            var dbFilter = new DataBlockFilter(semanticTreeFactory);

            var innerTypeFound = false;
            foreach (var type in pinTypes)
            {
                if (IsInnerType(type))
                {
                    innerTypeFound = true;
                }

                switch (type.TypeClass)
                {
                    case TypeClass.FBT:
                    case TypeClass.FB:
                    case TypeClass.IEC_FB:
                        AddFilterForMultiFbFbtPinType(dbFilter, type);
                        continue;
                    case TypeClass.SFB:
                        AddFilterForMultiSfbPinType(dbFilter, type);
                        continue;
                    case TypeClass.DB:
                        dbFilter.AddFilterCondition(DatablockType.SFB, false);
                        continue;
                    case TypeClass.UDT:
                        dbFilter.AddFilterCondition(DatablockType.FB, BlockClass.IEC_FB, false);
                        continue;
                    case TypeClass.Variant:
                    case TypeClass.Any:
                        // Unlike the behaviour list, which always adds the Variant GoInside
                        // entries, these Variant conditions are added only when members are
                        // searched.
                        if (searchForMembers && type.TypeClass == TypeClass.Variant)
                        {
                            dbFilter.AddFilterCondition(DatablockType.SafetyInstanceDB, true);
                            dbFilter.AddFilterCondition(DatablockType.ArrayDB, true);
                            dbFilter.AddFilterCondition(DatablockType.FB, BlockClass.IEC_FB, true);
                            dbFilter.AddFilterCondition(DatablockType.GlobalDB, true);
                        }

                        // Like the behaviour path, this depends on the whole collection and
                        // repeats for each Variant or Any entry.
                        if (!(pinTypes.Contains(TypeClass.FB) || pinTypes.Contains(TypeClass.IEC_FB) ||
                              pinTypes.Contains(TypeClass.SFB) || pinTypes.Contains(TypeClass.FBT)))
                        {
                            dbFilter.AddFilterCondition(DatablockType.SafetyInstanceDB, false);
                            dbFilter.AddFilterCondition(DatablockType.ArrayDB, true);
                            dbFilter.AddFilterCondition(DatablockType.FB, BlockClass.IEC_FB, false);
                        }

                        continue;
                    case TypeClass.IEC_TIMER:
                    case TypeClass.TON_TIME:
                    case TypeClass.TOF_TIME:
                    case TypeClass.TP_TIME:
                    case TypeClass.TONR_TIME:
                    case TypeClass.CTUD:
                    case TypeClass.CTU:
                    case TypeClass.CTD:
                    case TypeClass.R_TRIG:
                    case TypeClass.F_TRIG:
                        // The condition uses the upper-cased enum name, for example
                        // TypeClass.TON_TIME gives "TON_TIME".
                        dbFilter.AddFilterCondition(DatablockType.SFB, type.TypeClass.ToString().ToUpperInvariant(), false);
                        innerTypeFound = true;
                        continue;
                }
            }

            // Defaults are added when members are searched and an inner or listed timer-style
            // class appeared, or when no case matched at all. Example: pins {Time} with
            // searchForMembers false hit no case, so the empty condition set brings in the three
            // defaults. Pins {Time, DB} with false add one SFB condition and no defaults.
            if ((searchForMembers && innerTypeFound) || dbFilter.FilterConditionsPerType.Count == 0)
            {
                AddDefaultDbFilters(dbFilter);
            }

            return dbFilter;
        }

        /// <summary>
        /// Resolves every FBT of this name, walks each up its base chain, and returns the
        /// OriginalPartName of every base. Bases without such a name are dropped and duplicate
        /// names are removed, while the named FBTs themselves are not included. The lookups run
        /// only when the result is enumerated.
        /// </summary>
        public IEnumerable<string> GetFBTBaseTypeNames(string typeName)
        {
            var fbts = GetFBTsByTypeName(typeName);
            var baseFbts = fbts.SelectMany(GetBaseFBTs);
            return baseFbts.Select(GetOriginalPartName).ExcludeNull().Distinct();
        }

        /// <summary>
        /// Adds each of the s_DatablockTypes kinds with the flag true.
        /// </summary>
        private void AddDefaultDbFilters(DataBlockFilter dbFilter)
        {
            foreach (var defaultType in s_DatablockTypes)
            {
                dbFilter.AddFilterCondition(defaultType, true);
            }
        }

        /// <summary>
        /// Condition-side counterpart of the FB/FBT branch in GetDatablockBehaviour. A resolved
        /// name adds a GlobalDB condition on the stripped type name. Each related FBT and each
        /// deduplicated derived FBT adds an FBT condition on its GetName() value. Without a name, a
        /// number or unrestricted GlobalDB condition is added instead.
        /// </summary>
        private void AddFilterForMultiFbFbtPinType(DataBlockFilter dbFilter, ISplSwType type)
        {
            if (IsTypeNameSpecified(type, out string fbTypeName))
            {
                var fb = GetFBByTypeName(fbTypeName);
                if (fb != null)
                {
                    dbFilter.AddFilterCondition(DatablockType.GlobalDB, fbTypeName, false);
                }

                // Materialized for the same reason as in GetDatablockBehaviour: it feeds both the
                // loop and SelectMany.
                var relatedFbts = GetFBTsByTypeName(fbTypeName).ToList();
                foreach (var baseFbt in relatedFbts)
                {
                    dbFilter.AddFilterCondition(DatablockType.FBT, baseFbt.GetName(), false);
                }

                var derivedFbts = relatedFbts.SelectMany(GetDerivedFBTs)
                                             .Distinct(new DelegateEqualityComparer<ICoreObject, ObjectId>(co => co.Id))
                                             .ToList();

                foreach (var derivedFbt in derivedFbts)
                {
                    dbFilter.AddFilterCondition(DatablockType.FBT, derivedFbt.GetName(), false);
                }
            }
            else if (IsBlockNumberSpecified(type))
            {
                var dbNumber = PLCLibraryUtilities.RidToBlockNumber(type.Rid);
                dbFilter.AddFilterCondition(DatablockType.GlobalDB, dbNumber, false);
            }
            else
            {
                dbFilter.AddFilterCondition(DatablockType.GlobalDB, false);
            }
        }

        /// <summary>
        /// Adds an instance data-block condition by name, by number or unrestricted, in that
        /// priority.
        /// </summary>
        private void AddFilterForMultiSfbPinType(DataBlockFilter dbFilter, ISplSwType type)
        {
            if (IsTypeNameSpecified(type, out string fbTypeName))
            {
                dbFilter.AddFilterCondition(DatablockType.InstanceDB, fbTypeName, false);
            }
            else if (IsBlockNumberSpecified(type))
            {
                int fbNumber = PLCLibraryUtilities.RidToBlockNumber(type.Rid);
                dbFilter.AddFilterCondition(DatablockType.InstanceDB, fbNumber, false);
            }
            else
            {
                dbFilter.AddFilterCondition(DatablockType.InstanceDB, false);
            }
        }

        /// <summary>
        /// Only the seven s_InnerTypes classes count here. The timer-style classes set
        /// innerTypeFound separately inside the data-block loops.
        /// </summary>
        private static bool IsInnerType(ISplSwType type)
        {
            return s_InnerTypes.Contains(type.TypeClass);
        }

        /// <summary>
        /// Lazy projection of s_DatablockTypes to behaviours with the given finishing behaviour.
        /// AddRange enumerates it once.
        /// </summary>
        private static IEnumerable<IFilterBehaviour> GetDatablockTypes(FinishingBehaviour behaviour)
        {
            return s_DatablockTypes.Select(defaultType => FilterBehaviour.DataBlock(defaultType)
                                                                         .Build(behaviour));
        }

        /// <summary>
        /// Searches with BlockClass.SFB. Callers treat a null result as not found.
        /// </summary>
        private ICoreObject GetFBByTypeName(string typeName)
        {
            return m_BlockFinder.FindBlockByName(BlockClass.SFB, typeName);
        }

        /// <summary>
        /// Iterator that first yields the project FBT of that name. It then yields the library
        /// types in the PLC program that are FunctionBlockTemplateData, skipping the project FBT
        /// already yielded. A null library result ends the sequence after the project match. Each
        /// enumeration repeats both lookups.
        /// </summary>
        private IEnumerable<ICoreObject> GetFBTsByTypeName(string typeName)
        {
            var projectFBT = m_BlockFinder.FindBlockByName(BlockClass.FBT, typeName);
            if (projectFBT != null)
            {
                yield return projectFBT;
            }

            var libraryTypesInPlcProg = m_BlockFinder.FindLibraryTypeInPlcProgramm(typeName);
            if (libraryTypesInPlcProg == null)
            {
                yield break;
            }

            foreach (var libType in (from co in libraryTypesInPlcProg
                                     where co.IsTypeOf(typeof(FunctionBlockTemplateData))
                                     select co).Exclude(projectFBT))
            {
                yield return libType;
            }
        }

        /// <summary>
        /// Depth-first walk that adds each FunctionBlockTemplateData block using this base's
        /// library interface, followed by that block's own descendants. Example: if B uses A and C
        /// uses B, the result for A is [B, C]. A block reached along two paths appears twice. Null
        /// or non-template input gives an empty array.
        /// </summary>
        private static IReadOnlyCollection<ICoreObject> GetDerivedFBTs(ICoreObject baseFBT)
        {
            if (baseFBT == null || !baseFBT.IsTypeOf(typeof(FunctionBlockTemplateData)))
            {
                return new ICoreObject[0];
            }

            var derivedFbts = new List<ICoreObject>();
            foreach (var blockWhereLibraryIsUsed in baseFBT.EnumerateBlocksWhereLibraryInterfaceIsUsed(false))
            {
                if (!blockWhereLibraryIsUsed.IsTypeOf(typeof(FunctionBlockTemplateData)))
                {
                    continue;
                }

                derivedFbts.Add(blockWhereLibraryIsUsed);
                derivedFbts.AddRange(GetDerivedFBTs(blockWhereLibraryIsUsed));
            }

            return derivedFbts;
        }

        /// <summary>
        /// Walks up the base chain with the nearest base first: if C derives from B and B from A,
        /// GetBaseFBTs(C) is [B, A]. The walk stops when a base is null or is not a
        /// FunctionBlockTemplateData.
        /// </summary>
        private static IEnumerable<ICoreObject> GetBaseFBTs(ICoreObject derivedFBT)
        {
            if (derivedFBT == null || !derivedFBT.IsTypeOf(typeof(FunctionBlockTemplateData)))
            {
                return Enumerable.Empty<ICoreObject>();
            }

            // The ?. guards only a null from GetBaseObject. A non-null base is cast directly to
            // IBusinessLogicObject.
            var baseFbt = ((IBusinessLogicObject)derivedFBT.GetIECPLObject().GetBaseObject())?.CoreObject;
            if (baseFbt == null || !baseFbt.IsTypeOf(typeof(FunctionBlockTemplateData)))
            {
                return Enumerable.Empty<ICoreObject>();
            }

            var result = new List<ICoreObject>();
            result.Add(baseFbt);
            result.AddRange(GetBaseFBTs(baseFbt));
            return result;
        }

        /// <summary>
        /// Returns null when the block has no IGeneralBlockSourceData attribute set.
        /// GetFBTBaseTypeNames drops those nulls.
        /// </summary>
        private static string GetOriginalPartName(ICoreObject coreObject)
        {
            var generalBlockSourceData = coreObject.GetAttributeSet<IGeneralBlockSourceData>(false);
            return generalBlockSourceData?.OriginalPartName;
        }

        /// <summary>
        /// Returns false for a null or empty name, or for a name equal to the type class text, such
        /// as Name SFB with TypeClass.SFB. Otherwise it strips one pair of surrounding double
        /// quotes, so "Motor" in quotes becomes Motor. A bare pair of quotes has length 2, is
        /// returned unchanged and still counts as specified.
        /// </summary>
        private static bool IsTypeNameSpecified(ISplSwType type, out string typeName)
        {
            typeName = null;
            if (string.IsNullOrEmpty(type.Name))
            {
                return false;
            }

            if (type.Name == type.TypeClass.ToString())
            {
                return false;
            }

            typeName = type.Name;
            if (typeName.Length > 2 &&
                      typeName.StartsWith("\"") &&
                      typeName.EndsWith("\""))
            {
                typeName = typeName.Substring(1, typeName.Length - 2);
            }

            return true;
        }

        /// <summary>
        /// True only when bit 0x2000000 of the Rid is clear and its low 16 bits are not zero. For
        /// example, Rid 0x5 passes, while 0x2000005 and 0x10000 fail. RidToBlockNumber is called
        /// only after this returns true.
        /// </summary>
        private static bool IsBlockNumberSpecified(ISplSwType type)
        {
            if ((type.Rid & 0x2000000) != 0)
            {
                return false;
            }

            if ((type.Rid & 0xFFFF) == 0)
            {
                return false;
            }

            return true;
        }

        /// <summary>
        /// Checks s_InnerTypes only, so a collection holding just CTU returns false, even though
        /// the data-block builders set innerTypeFound for CTU.
        /// </summary>
        public bool ContainsInnerType(IPinTypeCollection pinTypes)
        {
            return pinTypes.Any(IsInnerType);
        }
    }
}
