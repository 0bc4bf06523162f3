/*
 * Answers, for one propagation description, which macro applies for each usage type. The injected
 * table supplies a map from usage type to compiler pre-information for the description's data
 * type. The repository projects each pair into an immutable PropagationMacroInformation holding
 * the lookup id, selector id, ENO flag, source data type and usage type. Errors raised by the
 * table, such as an unknown data type, reach the caller unchanged.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace Siemens.Welrator.Safety.Compiler.Plus.CodeGeneration.Macros
{
    using Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem;
    using Siemens.Welrator.Safety.Interface.CodeGeneration;

    internal class PropagationMacroInformationRepository : IPropagationMacroInformationRepository
    {
        private readonly IPropagationMacroTable m_PropagationMacroTable;

        public PropagationMacroInformationRepository(IPropagationMacroTable propagationMacroTable)
        {
            // A null table is rejected at construction, so later lookups can rely on it.
            m_PropagationMacroTable = propagationMacroTable ?? throw new ArgumentNullException("propagationMacroTable");
        }

        public ICollection<PropagationMacroInformation> GetPropagationMacroInformationFor(MacroCompilerUsagePropagationDescription propagationMacroDescription)
        {
            if (propagationMacroDescription == null)
            {
                throw new ArgumentNullException("propagationMacroDescription");
            }

            // Yields one result per usage type in the table's map, in the map's enumeration order,
            // as a new list on every call.
            return m_PropagationMacroTable.GetCompilerInformationOfPropagationMacrosFor(propagationMacroDescription)
                .Select(x => SelectPropagationInformation(x.Key, x.Value))
                .ToList();
        }

        private PropagationMacroInformation SelectPropagationInformation(PropagationUsageType propagationUsageType, 
            CompilerMacroPreInformation compilerMacroPreInformation)
        {
            // DataType of the result is taken from the pre-information's SourceType.
            return new PropagationMacroInformation(compilerMacroPreInformation.LookupId, 
                                                   compilerMacroPreInformation.SelectorId, 
                                                   compilerMacroPreInformation.EnoIsEnabled, 
                                                   compilerMacroPreInformation.SourceType,
                                                   propagationUsageType);
        }
    }

    /// <summary>
    /// An immutable result record: all properties are get-only and set once by the constructor.
    /// </summary>
    internal class PropagationMacroInformation
    {
        public PropagationMacroInformation(MacroLookupIds lookupId, 
                                           MacroSelectorIds selectorId, 
                                           bool isEnoEnabled, 
                                           TypeClass dataType, 
                                           PropagationUsageType propagationUsageType)
        {
            LookupId = lookupId;
            SelectorId = selectorId;
            IsEnoEnabled = isEnoEnabled;
            DataType = dataType;
            PropagationUsageType = propagationUsageType;
        }

        public MacroLookupIds LookupId { get; }

        public MacroSelectorIds SelectorId { get; }

        public bool IsEnoEnabled { get; }

        public TypeClass DataType { get; }

        public PropagationUsageType PropagationUsageType { get; }
    }
}
