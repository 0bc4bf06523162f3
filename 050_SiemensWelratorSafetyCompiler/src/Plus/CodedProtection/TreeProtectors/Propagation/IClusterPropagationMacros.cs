using System.Collections.Generic;
using Siemens.Welrator.Safety.Interface.Trees.Coded;

namespace Siemens.Welrator.Safety.Compiler.Plus.CodedProtection.TreeProtectors.Propagation
{
    /// <summary>
    /// The interface for the cluster(read element) propagation single macros.
    /// </summary>
    internal interface IClusterPropagationMacros
    {
        /// <summary>
        /// Tells if the cluster variable type is supported by this cluster propagation macro builder.
        /// </summary>
        IEnumerable<DataType> SupportedClusterPropagationTypes { get; }

        /// <summary>
        /// Get the cluster initialization macro.
        /// </summary>
        /// <param name="plainDataType">The plain cluster data type.</param>
        /// <param name="parent">The parent instruction section.</param>
        /// <returns>The macro which initializes the cluster variable.</returns>
        IMacroInstruction GetClusterInit(DataType plainDataType, IInstructionSection parent);

        /// <summary>
        /// Get the cluster propagation macro.
        /// </summary>
        /// <param name="plainDataType">The plain cluster data type.</param>
        /// <param name="parent">The parent instruction section.</param>
        /// <returns>The macro which propagates the cluster element.</returns>
        IMacroInstruction GetClusterPropagation(DataType plainDataType, IInstructionSection parent);
    }
}
