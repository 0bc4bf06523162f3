using Siemens.Welrator.Safety.Interface.Trees.Coded;

namespace Siemens.Welrator.Safety.Compiler.Interfaces.Trees.Coded.Factory
{
    /// <summary>
    /// Defines a factory to build parameter for a <see cref="IMacroInstruction"/> in a flexible way.<br />
    /// The concrete instance is accessible in the rule base.
    /// </summary>
    internal interface IInstructionParameterFactory
    {
        /// <summary>
        /// Checks if a given <see cref="IParameterInfo"/> parameter info is re-buildable.
        /// If the check is successfull the out param <paramref name="instructionParameter"/> contains the created <see cref="IInstructionParameter"/>.
        /// </summary>
        /// <param name="parameterInfo">The parameter information.</param>
        /// <param name="instructionParameter">(out) the new build <see cref="IInstructionParameter"/> if successfull; otherwise null.</param>
        /// <returns>
        /// 	<c>true</c> when a new <see cref="IInstructionParameter"/> could be build; otherwise, <c>false</c>.
        /// </returns>
        bool TryBuildParameter(IParameterInfo parameterInfo, out IInstructionParameter instructionParameter);

        /// <summary>
        /// Tries to get the supported <see cref="IInstructionParameterExpand"/> from the factory.
        /// </summary>
        /// <param name="parameterExpand">The <see cref="IInstructionParameterExpand"/> instance if supported by the rulebase; otherwise null.</param>
        /// <returns>
        /// 	<c>true</c> when the factory supports a <see cref="IInstructionParameterExpand"/>; otherwise, <c>false</c>.
        /// </returns>
        bool TryGetInstructionParameterExpander(out IInstructionParameterExpand parameterExpand);
    }
}
