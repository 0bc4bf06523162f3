using Siemens.Welrator.Safety.Interface.FOM;
using Siemens.Welrator.Safety.Interface.Trees.Coded;
using Siemens.Welrator.Safety.Compiler.Plus.CodedProtection.BSignature.Interface;

namespace Siemens.Welrator.Safety.Compiler.Plus.CodedProtection.TreeProtectors.Propagation
{
    /// <summary>
    /// Contains global iformation which is needed by <see cref="IGlobalPropagationConnecter"/>.
    /// Different data objects and data object signature sources.
    /// </summary>
    internal interface IGlobalPropagationInfo
    {
        /// <summary>
        /// Get the element (block) which expects the calls. I.e. the fob.
        /// </summary>
        ICodedProtectionBlockExtension FobBlock { get; }

        /// <summary>
        /// Get the fob instruction block.
        /// </summary>
        IInstructionBlock FobInstructionBlock { get; }

        /// <summary>
        /// Get the propagation expectation signature of the fob.
        /// </summary>
        IPropagationExpectationSignature FobExpectationSignature { get; }

        /// <summary>
        /// Get the call modifiers block extension.
        /// </summary>
        ICodedProtectionBlockExtension Ctrl2Instance { get; }
    }
}
