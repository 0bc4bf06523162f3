using Siemens.Welrator.Safety.Compiler.Plus.CodedProtection.Trees.Coded;
using Siemens.Welrator.Safety.Interface.Trees.Coded;
using PropagationParameterDefinition = global::Siemens.Welrator.Safety.Interface.PropagationParameterDefinition;

namespace Siemens.Welrator.Safety.Compiler.Plus.CodedProtection.TreeProtectors.ParameterDefinitions.Propagation
{
    /// <summary>
    /// Shared parameter definitions that the propagation macros use to find their propagation
    /// parameters by role.
    /// </summary>
    internal static class PropagationParameterDefinitions
    {
        /// <summary>
        ///     Gets the definition of the Propagation Local Variable Macro Parameters.
        /// </summary>
        public static readonly IInstructionParameterDefinition<IPropagationParameter> Local = new PropagationParameterDefinition(
            PropagationParameterType.Local);

        /// <summary>
        /// Definition of the macro parameter that takes the global propagation expectation.
        /// </summary>
        public static readonly IInstructionParameterDefinition<IPropagationParameter> ExpectationGlobal = new PropagationParameterDefinition(
            PropagationParameterType.ExpectationGlobal);

        /// <summary>
        ///     Gets the definition of the Propagation Expectation Macro Parameters.
        /// </summary>
        public static readonly IInstructionParameterDefinition<IPropagationParameter> Expectation = new PropagationParameterDefinition(
            PropagationParameterType.Expectation);

        /// <summary>
        ///     Gets the definition of the Propagation Global Macro Parameters without value.
        /// </summary>
        public static readonly IInstructionParameterDefinition<IPropagationParameter> GlobalNoValue = new PropagationParameterDefinition(
            PropagationParameterType.GlobalNoValue, false);

    }
}
