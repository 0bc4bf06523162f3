using Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem;
using Siemens.Welrator.Safety.Interface;
using Siemens.Welrator.Safety.Interface.CodeGeneration;

namespace Siemens.Welrator.Safety.Compiler.Plus.CodeGeneration.Macros
{
    /// <summary>
    /// One propagation of a macro as the propagation macro table builds it: the types, coded variable
    /// and signature name come from the macro's propagation description, the macro of each usage from
    /// the table entry of the propagation's data type, completed with the target when it is asked for.
    /// </summary>
    internal class CompilerMacroPropagation : ICompilerMacroPropagation
    {
        private readonly PropagationMacroTableEntry m_Entry;
        private readonly MacroCompilerUsagePropagationDescription m_Description;

        public CompilerMacroPropagation(PropagationMacroTableEntry entry, MacroCompilerUsagePropagationDescription description)
        {
            m_Entry = entry;
            m_Description = description;
        }

        public TypeClass SourceDataType => m_Description.SourceType;

        public TypeClass DestinationDataType => m_Description.DestinationType;

        public PropagationType PropagationType => m_Description.PropagationType;

        public string CodedVariable => m_Description.CodedVariable;

        public string BSignatureName => m_Description.BSignatureName;

        /// <summary>
        /// Both ends must match; ANY on the propagation side accepts any parameter type (as the
        /// know-how's propagations compare).
        /// </summary>
        public bool IsPropagationOfType(TypeClass parameterSrcType, TypeClass parameterDestType)
        {
            return TypeMatches(SourceDataType, parameterSrcType) && TypeMatches(DestinationDataType, parameterDestType);
        }

        /// <summary>
        /// A usage the table entry has no macro for throws KeyNotFoundException.
        /// </summary>
        public ICompilerMacroInformation GetMacroInformation(PropagationUsageType propagationUsageType, ICompilerMacroTargetInformation target)
        {
            return CompilerMacroInformation.CreateMacro(target, m_Entry.PropagationMacros[propagationUsageType].CompilerMacroInformation);
        }

        private static bool TypeMatches(TypeClass propagationType, TypeClass parameterType)
        {
            return propagationType == TypeClass.ANY || propagationType == parameterType;
        }
    }
}
