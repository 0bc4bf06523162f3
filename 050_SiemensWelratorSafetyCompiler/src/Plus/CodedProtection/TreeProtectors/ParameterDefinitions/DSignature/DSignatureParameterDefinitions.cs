using Siemens.Welrator.Safety.Compiler.Plus.CodedProtection.Interface.Trees.Coded;
using Siemens.Welrator.Safety.Compiler.Plus.CodedProtection.Trees.Coded;
using Siemens.Welrator.Safety.Interface.Trees.Coded;

namespace Siemens.Welrator.Safety.Compiler.Plus.CodedProtection.TreeProtectors.ParameterDefinitions.DSignature
{
    /// <summary>
    /// Shared D-signature parameter definitions, each tied to one D-signature type that the macro
    /// parameters are matched by.
    /// </summary>
    internal static class DSignatureParameterDefinitions
    {
        /// <summary>
        /// The name DOffset goes with the CalleDRef type, so look it up by the type, not by the
        /// name.
        /// </summary>
        public static readonly IInstructionParameterDefinition<IDSignatureParameter> DOffset = new DSignatureParameterDefinition(DSignatureType.CalleDRef);

        public static readonly IInstructionParameterDefinition<IDSignatureParameter> DCorr = new DSignatureParameterDefinition(DSignatureType.Correction);

        /// <summary>
        /// Gets the definition of the Parent D-Signature parameter.
        /// The type is currently fix, the parent node has to be set via constructor.
        /// </summary>
        public static readonly IInstructionParameterDefinition<IDSignatureParameter> TypeDSignature = new DSignatureParameterDefinition(DSignatureType.Signature);

        /// <summary>
        /// Gets the definition of the Signature or Temp parameter.
        /// </summary>
        public static readonly IInstructionParameterDefinition<IDSignatureParameter> SignatureOrTempNoValue = new DSignatureParameterDefinition(
            new[] { DSignatureType.Signature, DSignatureType.IecBoolTemp }, false);

        /// <summary>
        /// Gets the definition of the Signature parameter for d signature expectations.
        /// </summary>
        public static readonly IInstructionParameterDefinition<IDSignatureParameter> DSignature = new DSignatureParameterDefinition();
    }
}
