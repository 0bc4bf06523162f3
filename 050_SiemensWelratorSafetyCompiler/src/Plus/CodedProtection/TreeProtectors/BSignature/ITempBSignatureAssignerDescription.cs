using Siemens.Welrator.Safety.Compiler.Plus.CodedProtection.Interface.Trees.Coded;

namespace Siemens.Welrator.Safety.Compiler.Plus.CodedProtection.TreeProtectors.BSignature
{
    /// <summary>
    /// Component that assigns the correct B-signature to a <see cref="IBSignatureParameter"/> when a usage
    /// is requested.
    /// </summary>
    internal interface ITempBSignatureAssignerDescription
    {
        /// <summary>
        /// Assigns the cached signature to the given parameter when it has been marked as create.
        /// </summary>
        /// <param name="assignerState">The state of the current b signature assigner.</param>
        /// <param name="parameter">The parameter of the usage.</param>
        void AssignCreateSignature(IBSignatureAssignerState assignerState, IBSignatureParameter parameter);

        /// <summary>
        /// Assigns the cached signature to the given parameter.
        /// </summary>
        void AssignCurrentSignature(IBSignatureAssignerState assignerState, IBSignatureParameter parameter);

        /// <summary>
        /// Notifies the description instance that the current signature has been changed by a usage.
        /// The description will then update the current signature (depending on its implementation).
        /// </summary>
        ///<param name="parameter">The parameter of the change notification.</param>
        void NotifyCurrentSignatureChanged(IBSignatureAssignerState assignerState, IBSignatureParameter parameter);
    }
}
