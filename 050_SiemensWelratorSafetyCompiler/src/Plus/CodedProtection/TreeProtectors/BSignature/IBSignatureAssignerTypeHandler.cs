using Siemens.Welrator.Safety.Compiler.Plus.CodedProtection.Interface.Trees.Coded;

namespace Siemens.Welrator.Safety.Compiler.Plus.CodedProtection.TreeProtectors.BSignature
{
    /// <summary>
    /// Used to handle a certain <see cref="BSignatureType"/> case that had been requested when a parameter was visited.
    /// </summary>
    internal interface IBSignatureAssignerTypeHandler
    {
        /// <summary>
        /// Handles a <see cref="BSignatureType"/> the implementor is registered for.
        /// </summary>
        /// <param name="state">The state object that this handler operates on.</param>
        /// <param name="parameter">The B-signature parameter that should be assigned.</param>
        void Handle(IBSignatureAssignerState state, IBSignatureParameter parameter);

        /// <summary>
        /// The <see cref="BSignatureType"/> the implementor can handle.
        /// </summary>
        BSignatureType HandledBSignatureType { get; }
    }
}
