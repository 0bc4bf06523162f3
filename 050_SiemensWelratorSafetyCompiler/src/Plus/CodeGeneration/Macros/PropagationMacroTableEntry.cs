/*
 * Holds the parsed rows of the propagation macro table. An entry pairs a data type string with its
 * propagations, re-keyed by usage type. Each propagation carries its usage type, an optional type
 * string and compiler pre-information. PropagationMacroTable builds these objects and reads them
 * back during lookups.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace Siemens.Welrator.Safety.Compiler.Plus.CodeGeneration.Macros
{
    using Interface.CodeGeneration;
    using CompilerMacroPreInformation = global::Siemens.Welrator.Safety.Interface.CodeGeneration.CompilerMacroPreInformation;
    using PropagationUsageType = global::Siemens.Welrator.Safety.Interface.CodeGeneration.PropagationUsageType;

    internal class PropagationMacroTableEntry
    {
        public PropagationMacroTableEntry(string dataType, ICollection<PropagationMacroTableEntryPropagation> propagationMacros)
        {
            DataType = dataType;
            // ToDictionary copies the collection into a new map and throws ArgumentException if
            // two propagations share a usage type.
            PropagationMacros = propagationMacros.ToDictionary(x => x.UsageType, x => x);
        }

        public string DataType { get; set; }

        public IReadOnlyDictionary<PropagationUsageType, PropagationMacroTableEntryPropagation> PropagationMacros { get; set; }
    }

    internal class PropagationMacroTableEntryPropagation
    {
        public PropagationMacroTableEntryPropagation(PropagationUsageType usageType, string type, CompilerMacroPreInformation compilerMacroInformation)
        {
            UsageType = usageType;
            Type = type;
            CompilerMacroInformation = compilerMacroInformation;
        }

        public PropagationUsageType UsageType { get; }

        /// <summary>
        /// Null when the Type attribute was absent in the XML.
        /// </summary>
        public string Type { get; }

        public CompilerMacroPreInformation CompilerMacroInformation { get; }
    }
}
