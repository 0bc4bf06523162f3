/*
 * Builds, from a set of macro sources, an index from lookup id to an ordered list of selector
 * closures, one closure per compiler usage, and answers requests by running that list. Each
 * closure checks a requested macro's Eno flag, selector id, target, safety system version and
 * source and destination types against its usage, and returns that usage's description pair or
 * null. All registration happens in the constructor. The constructor also collects the lookup id
 * and source type of every usage with Eno enabled, converts them through
 * GateRelations.SelectorGateMap into a set of GateDataTypeData, and IsEnoEnabled and
 * GetEnoEnabledMacros answer from that set.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem;
using Siemens.Welrator.Safety.Interface.CodeGeneration;

 
namespace Siemens.Welrator.Safety.Compiler.Plus.CodeGeneration.Macros
{
    internal class MacroDescriptionLookupTable : IMacroDescriptionLookupTable
    {
        public MacroDescriptionLookupTable(IEnumerable<MacroSource> macroSources)
        {
            m_TableData = new LookupTableData();
 
            RegisterMacros(macroSources);
            // This must run after RegisterMacros, because EnoEnabledMacros is filled only during
            // registration; duplicate pairs collapse into one entry according to GateDataTypeData
            // equality.
            m_TableData.GateDataTypeToEnoEnabledMap = new HashSet<GateDataTypeData>(
                m_TableData.EnoEnabledMacros.Select(
                t => new GateDataTypeData(GateRelations.SelectorGateMap[t.Item1], t.Item2)));
        }
 
        /// <summary>
        /// Sources are walked in order, and each macro's usages in order; this is also the order in
        /// which selectors are tried for a lookup id, so when several usages match, the one
        /// registered first wins.
        /// </summary>
        private void RegisterMacros(IEnumerable<MacroSource> macroSources)
        {
            foreach (MacroDescription macroDescription in macroSources.Select(x => x.Description))
            {
                foreach (MacroCompilerUsageDescription usage in macroDescription.CompilerUsages)
                {
                    try
                    {
                        RegisterUsage(usage, macroDescription);
                    }
                    catch (Exception ex)
                    {
                        // The indexer overwrites any earlier value under this key, and the bare
                        // throw keeps the original stack trace; the first failing usage aborts
                        // construction of the whole table.
                        ex.Data["S7F.FailedMacro"] = macroDescription.DisplayName + " : " + macroDescription.Description;
                        throw;
                    }
                }
            }
        }
 
        /// <summary>
        /// Returns null both when no selector is registered for the LookupId and when no registered
        /// selector matches; FirstOrDefault stops at the first non-null result, so later selectors
        /// are not run.
        /// </summary>
        public MacroDescriptionAndUsageSelection GetMacroDescription(ICompilerMacroInformation selection)
        {
            if (selection == null)
            {
                throw new ArgumentNullException("selection");
            }
 
            ICollection<Func<ICompilerMacroInformation, MacroDescriptionAndUsageSelection>> selectors;
            if (!m_TableData.MacroSelectors.TryGetValue(selection.LookupId, out selectors))
            {
                return null;
            }
            MacroDescriptionAndUsageSelection result =
                selectors.Select(z => z(selection)).FirstOrDefault(z => z != null);
            return result;
        }
 
        /// <summary>
        /// A usage with an empty list of lookup ids, type selectors, versions or targets is
        /// skipped: it can never be selected and adds no Eno entries. Requiring at least one type
        /// selector also means GetTypeSelector never returns null, since splitting a string yields
        /// at least one token.
        /// </summary>
        private void RegisterUsage(MacroCompilerUsageDescription compilerUsage, MacroDescription macroDescription)
        {
            if(!compilerUsage.LookupIds.Any() ||
               !compilerUsage.TypeSelectors.Any() ||
               !compilerUsage.ApplicableSafetySystemVersions.Any() ||
               !compilerUsage.Targets.Any())
            {
                return;
            }
 
            // A single closure is shared by every lookup id of this usage.
            Func<ICompilerMacroInformation, MacroDescriptionAndUsageSelection> selectorFunc = GetSelectorFunc(compilerUsage, macroDescription);
            foreach (MacroLookupIds lookupId in compilerUsage.LookupIds)
            {
                RegisterSelector(lookupId, selectorFunc);
                // Eno entries are recorded per lookup id, so a usage with two ids adds two pairs
                // for each source type.
                RegisterEnoIsEnabled(compilerUsage, lookupId);
            }
        }
 
        private void RegisterSelector(MacroLookupIds lookupId, Func<ICompilerMacroInformation, MacroDescriptionAndUsageSelection> selectorFunc)
        {
            ICollection<Func<ICompilerMacroInformation, MacroDescriptionAndUsageSelection>> selectors;
            if (!m_TableData.MacroSelectors.TryGetValue(lookupId, out selectors))
            {
                selectors = new List<Func<ICompilerMacroInformation, MacroDescriptionAndUsageSelection>>();
                m_TableData.MacroSelectors.Add(lookupId, selectors);
            }
            selectors.Add(selectorFunc);
        }
 
        private void RegisterEnoIsEnabled(MacroCompilerUsageDescription compilerUsage, MacroLookupIds lookupId)
        {
            if (!compilerUsage.EnoIsEnabled)
            {
                return;
            }
 
            // Only the Source side is recorded; Destination types play no part in the Eno set.
            foreach (MacroTypeSelector typeSelector in compilerUsage.TypeSelectors)
            {
                // Each space-separated Source type is recorded, parsed like GetTypeSelector does;
                // "*" is recorded as TypeClass.Auto.
                foreach (TypeClass sourceType in typeSelector.Source.Split(' ').Select(x => x.Trim()).Select(ParseOperand))
                {
                    m_TableData.EnoEnabledMacros.Add(Tuple.Create(lookupId, sourceType));
                }
            }
        }
 
        private Func<ICompilerMacroInformation, MacroDescriptionAndUsageSelection> GetSelectorFunc(
            MacroCompilerUsageDescription compilerUsage,
            MacroDescription description)
        {
            // The pair is built once, and the same instance is returned by every successful match
            // of this usage.
            var selection = new MacroDescriptionAndUsageSelection(description, compilerUsage);
            Func<ICompilerMacroInformation, bool> typeSelectorFunc = GetTypeSelector(compilerUsage);
            return macroInformation =>
            {
                if (macroInformation.EnoIsEnabled != compilerUsage.EnoIsEnabled)
                {
                    return null;
                }
 
                if (macroInformation.SelectorId != compilerUsage.Selector)
                {
                    return null;
                }
 
                if (!compilerUsage.Targets.Contains(macroInformation.TargetType))
                {
                    return null;
                }
 
                // The version must be contained in at least one entry of the applicable version
                // list; what containment means is up to that entry's Contains method.
                if (!compilerUsage.ApplicableSafetySystemVersions.Any(z => z.Contains(macroInformation.SafetySystemVersion)))
                {
                    return null;
                }
 
                if (!typeSelectorFunc(macroInformation))
                {
                    return null;
                }
                return selection;
            };
        }
 
        /// <summary>
        /// Builds an OR chain over every source and destination pair of every type selector. For
        /// example, Source "Int DInt" with Destination "*" yields the pairs (Int, Auto) and (DInt,
        /// Auto), so any SourceType of Int or DInt matches with any destination. Parsing runs here
        /// during registration, so an unknown type name fails inside RegisterMacros and is tagged
        /// there.
        /// </summary>
        private Func<ICompilerMacroInformation, bool> GetTypeSelector(MacroCompilerUsageDescription compilerUsage)
        {
            Func<ICompilerMacroInformation, bool> result = null;
            foreach (MacroTypeSelector typeSelector in compilerUsage.TypeSelectors)
            {
                IEnumerable<TypeClass> sources =
                    typeSelector.Source.Split(' ').Select(x=>x.Trim()).Select(ParseOperand);
                IEnumerable<TypeClass> destinations =
                    typeSelector.Destination.Split(' ').Select(x=>x.Trim()).Select(ParseOperand);
                foreach (TypeClass opTypeSource in sources)
                {
                    foreach (TypeClass opTypeDest in destinations)
                    {
                        // Copying into prevSelector is required; if the lambda captured result
                        // directly, it would call itself without end.
                        Func<ICompilerMacroInformation, bool> prevSelector = result;
                        result = x => ((prevSelector != null && prevSelector(x)) ||
                                       (TypeMatches(opTypeSource, x.SourceType) &&
                                        TypeMatches(opTypeDest, x.DestinationType)));
                    }
                }
            }
 
            return result;
        }
 
        private TypeClass ParseOperand(string arg)
        {
            // A doubled space in Source or Destination produces an empty token, which Enum.Parse
            // rejects with an ArgumentException; names are matched case-sensitively.
            return arg == "*" ? TypeClass.Auto : (TypeClass)Enum.Parse(typeof(TypeClass), arg);
        }
 
        private bool TypeMatches(TypeClass compareType, TypeClass currentType)
        {
            // Auto acts as a wildcard only on the pattern side: a current type of Auto matches
            // only an Auto pattern.
            return (compareType == TypeClass.Auto || compareType == currentType);
        }
 
        public bool IsEnoEnabled(GateDataTypeData gateType)
        {
            return m_TableData.GateDataTypeToEnoEnabledMap.Contains(gateType);
        }
 
        /// <summary>
        /// Returns a copy, so callers cannot alter the internal set.
        /// </summary>
        public HashSet<GateDataTypeData> GetEnoEnabledMacros()
        {
            return new HashSet<GateDataTypeData>(m_TableData.GateDataTypeToEnoEnabledMap);
        }
 
        private class LookupTableData
        {
            public Dictionary<MacroLookupIds, ICollection<Func<ICompilerMacroInformation, MacroDescriptionAndUsageSelection>>> MacroSelectors { get; } = 
                new Dictionary<MacroLookupIds, ICollection<Func<ICompilerMacroInformation, MacroDescriptionAndUsageSelection>>>();
 
            /// <summary>
            /// This is settable because the constructor fills it only after all usages are
            /// registered.
            /// </summary>
            public HashSet<GateDataTypeData> GateDataTypeToEnoEnabledMap { get; set; }
 
            public List<Tuple<MacroLookupIds, TypeClass>> EnoEnabledMacros { get; } = 
                new List<Tuple<MacroLookupIds, TypeClass>>();
        }
 
        private readonly LookupTableData m_TableData;
    }
}
