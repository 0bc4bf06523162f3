/*
 * Resolves a requested macro into an FCompilerIntrinsicInstruction. The description table first
 * picks the matching description and usage; then the propagation, interface and code tables supply
 * the remaining parts, and these are combined with fields from the description and usage. If no
 * usage matches, NoMacroFoundException is thrown. Failures while assembling the instruction are
 * tagged with the macro information and rethrown.
 */
using System.Collections.Generic;
using Siemens.Welrator.Safety.Compiler.Plus.MemoryManagement;
using Siemens.Welrator.Safety.Interface.CodeGeneration;
using Siemens.Welrator.Safety.Interface.CompilerPipe;
using Siemens.Welrator.Safety.Interface.FailsafeLibrary;
using Siemens.Welrator.Safety.Interface.FOM;

 
namespace Siemens.Welrator.Safety.Compiler.Plus.CodeGeneration.Macros
{
    internal class MacroIntrinsicBuilder : IMacroIntrinsicBuilder
    {
        private readonly MacroDescriptionLookupTable m_DescriptionLookupTable;
        private readonly MacroCodeLookupTable m_CodeLookupTable;
        private readonly PropagationMacroTable m_PropagationMacroTable;
        /// <summary>
        /// This same instance is handed to the MacroCodeLookupTable in the constructor.
        /// </summary>
        private readonly MacroInterfaceLookupTable m_InterfaceLookupTable = new MacroInterfaceLookupTable();

        public MacroIntrinsicBuilder(MacroDescriptionLookupTable descriptionLookupTable, IStringFactory stringFactory, PropagationMacroTable propagationMacroTable)
        {
            m_DescriptionLookupTable = descriptionLookupTable;
            m_PropagationMacroTable = propagationMacroTable;
            m_CodeLookupTable = new MacroCodeLookupTable(stringFactory, m_InterfaceLookupTable);
        }

        public IFCompilerIntrinsicInstruction GetMacro(ICompilerMacroInformation macroInformation)
        {
            if (macroInformation == null)
            {
                throw new System.ArgumentNullException("macroInformation");
            }
            MacroDescriptionAndUsageSelection macroSelection = m_DescriptionLookupTable.GetMacroDescription(macroInformation);
            if (macroSelection == null)
            {
                // This throw sits outside the try block, so it does not get the extra Data entry
                // added below.
                throw new NoMacroFoundException(string.Format("No macro matched. {0}", macroInformation));
            }
            MacroDescription description = macroSelection.Description;
            MacroCompilerUsageDescription usageDescription = macroSelection.UsageDescription;
            try
            {
                // Propagations are keyed by the usage, while interface and code are keyed by the
                // description, so different usages of one description share cached interface and
                // code values.
                IEnumerable<ICompilerMacroPropagation> propagationMacro =
                    m_PropagationMacroTable.GetItem(usageDescription.Propagations);
                IContainedMembersBase<IInterfaceMember> interfaceMacroTable = m_InterfaceLookupTable.GetItem(description);
                ICompiledMacro functionalMacro = m_CodeLookupTable.GetItem(description);

                return new FCompilerIntrinsicInstruction(
                       description.DisplayName,
                       macroInformation, 
                       interfaceMacroTable,
                       usageDescription.FunctionalSignature,
                       usageDescription.FunctionalSignatureGuid,
                       functionalMacro,
                       propagationMacro,
                       description.ParameterWiringRestrictions);
            }
            catch (System.Exception exception)
            {
                // The key combines this type's full name with "GetMacro"; the bare throw keeps the
                // original exception and its stack trace.
                exception.Data.Add(this.GetType().FullName + "GetMacro", string.Format("Loading macro: {0}", macroInformation));
                throw;
            }
        }
    }
}
