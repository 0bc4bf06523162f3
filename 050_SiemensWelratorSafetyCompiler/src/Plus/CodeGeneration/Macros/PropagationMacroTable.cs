/*
 * Loads a propagation macro table from XML on first use, into a dictionary keyed by data type
 * string. Each entry holds one propagation per usage type. Both public paths resolve a description
 * through its PropagationDataType. GetCompilerInformationOfPropagationMacrosFor returns the
 * entry's usage-type-to-pre-information map. The CreateLookupValue override wraps each description
 * of a selection, together with its entry, in a CompilerMacroPropagation. An unknown data type
 * throws InvalidOperationException on either path.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml.Linq;

namespace Siemens.Welrator.Safety.Compiler.Plus.CodeGeneration.Macros
{
    using Interface.CodeGeneration;
    using CompilerMacroPreInformation = global::Siemens.Welrator.Safety.Interface.CodeGeneration.CompilerMacroPreInformation;
    using ICompilerMacroPropagation = global::Siemens.Welrator.Safety.Interface.CodeGeneration.ICompilerMacroPropagation;
    using PropagationUsageType = global::Siemens.Welrator.Safety.Interface.CodeGeneration.PropagationUsageType;

    internal class PropagationMacroTable : MacroLookuptableBase<IList<MacroCompilerUsagePropagationDescription>, IEnumerable<ICompilerMacroPropagation>>,
                                            IPropagationMacroTable
    {
        /// <summary>
        /// Holds the parsed table, built at most once on first lookup.
        /// </summary>
        private readonly Lazy<Dictionary<string, PropagationMacroTableEntry>> m_Source;

        public PropagationMacroTable(XDocument source)
        {
            // The source is not parsed here. Malformed XML surfaces on the first lookup, and Lazy
            // then rethrows that same exception on every later lookup.
            m_Source = new Lazy<Dictionary<string, PropagationMacroTableEntry>>(() => CreateLookupTable(source));
        }

        public IReadOnlyDictionary<PropagationUsageType, CompilerMacroPreInformation> GetCompilerInformationOfPropagationMacrosFor(
            MacroCompilerUsagePropagationDescription macroPropagationDescription)
        {
            if (macroPropagationDescription == null)
            {
                throw new ArgumentNullException("macroPropagationDescription");
            }

            // A new dictionary is built on every call. Its keys cannot collide, because the
            // entry's propagations are already keyed by usage type.
            return GetPropagationMacroTableEntryFor(macroPropagationDescription)
                .PropagationMacros
                .Values
                .ToDictionary(x => x.UsageType, x => x.CompilerMacroInformation);
        }

        private Dictionary<string, PropagationMacroTableEntry> CreateLookupTable(XDocument source)
        {
            Dictionary<string, PropagationMacroTableEntry> lookupTable = new Dictionary<string, PropagationMacroTableEntry>();

            // Every child of the root becomes one entry; a repeated DataType makes Add throw
            // ArgumentException.
            foreach (var entry in source.Root.Elements().Select(CreatePropagationMacroTableEntry))
            {
                lookupTable.Add(entry.DataType, entry);
            }

            return lookupTable;
        }

        private PropagationMacroTableEntry CreatePropagationMacroTableEntry(XElement entry)
        {
            // Each child of the root must be a PropagationMacroTable element.
            if (entry.Name != MacroSource.MacroNamespace + "PropagationMacroTable")
            {
                throw new ArgumentOutOfRangeException("entry");
            }

            // The DataType attribute is required. Every child must be a PropagationMacro, and a
            // usage type repeated within one entry throws when the entry re-keys its propagations.
            return new PropagationMacroTableEntry(entry.Attribute("DataType").Value,
                                                  entry.Elements()
                                                       .Select(CreatePropagationMacro)
                                                       .ToList()
                                                       .AsReadOnly());
        }

        private PropagationMacroTableEntryPropagation CreatePropagationMacro(XElement entry)
        {
            if (entry.Name != MacroSource.MacroNamespace + "PropagationMacro")
            {
                throw new ArgumentOutOfRangeException("entry");
            }

            // A PropagationMacro must have exactly one child element, otherwise Single throws.
            // That child is handed over with the namespace and the name
            // "CompilerMacroInformation".
            var compilerMacroInformation = new CompilerMacroPreInformation(entry.Elements()
                                                                                .Single(), 
                                                                           MacroSource.MacroNamespace, 
                                                                           "CompilerMacroInformation");

            // UsageType is required and must name a PropagationUsageType member exactly.
            PropagationUsageType propagateUsageType = (PropagationUsageType)Enum.Parse(
                                                                                    typeof(PropagationUsageType),
                                                                                    entry.Attribute("UsageType").Value);

            // Type is optional and stays null when absent.
            string type = entry.Attribute("Type")?.Value;

            return new PropagationMacroTableEntryPropagation(propagateUsageType, type, compilerMacroInformation);
        }

        private ICompilerMacroPropagation CreatePropagation(MacroCompilerUsagePropagationDescription macroPropagationDescription)
        {
            return new CompilerMacroPropagation(GetPropagationMacroTableEntryFor(macroPropagationDescription),
                                                macroPropagationDescription);
        }

        protected override IEnumerable<ICompilerMacroPropagation> CreateLookupValue(IList<MacroCompilerUsagePropagationDescription> selection)
        {
            // ToList resolves every description immediately, in selection order, so an unknown
            // data type throws here rather than when the result is enumerated.
            return selection.Select(CreatePropagation).ToList().AsReadOnly();
        }

        private PropagationMacroTableEntry GetPropagationMacroTableEntryFor(MacroCompilerUsagePropagationDescription macroPropagationDescription)
        {
            // Lookup uses the dictionary's default string comparison, which is ordinal and
            // case-sensitive. A null PropagationDataType makes TryGetValue throw
            // ArgumentNullException.
            if (!m_Source.Value.TryGetValue(macroPropagationDescription.PropagationDataType, out var macroTableEntry))
            {
                throw new InvalidOperationException("Propagation table entry " + macroPropagationDescription.PropagationDataType  + " could not be found.");
            }
            return macroTableEntry;
        }
    }
}
