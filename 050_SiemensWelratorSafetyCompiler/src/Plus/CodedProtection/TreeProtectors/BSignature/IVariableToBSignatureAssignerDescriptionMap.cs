using Siemens.Welrator.Safety.Interface.Trees.Coded;

namespace Siemens.Welrator.Safety.Compiler.Plus.CodedProtection.TreeProtectors.BSignature
{
    /// <summary>
    /// Interface to receive the current B-signature of a variable and to collect the current B-signatures.
    /// </summary>
    internal interface IVariableToBSignatureAssignerDescriptionMap
    {
        /// <summary>
        /// Sets all variable B-signatures to their predecessors.
        /// </summary>
        void Reset();

        /// <summary>
        /// Interface to add a new description for a variable statically.
        /// </summary>
        /// <param name="variable">The variable to be associated with the type description.</param>
        /// <param name="description">The current B-signature description of the variable.</param>
        void AddDescription(IInterfaceValue variable, ITempBSignatureAssignerDescription description);

        /// <summary>
        /// Gets the cached description or caches it, if no description exists for "TheCache".
        /// </summary>
        ITempBSignatureAssignerDescription GetCacheDescription();

        /// <summary>
        /// Gets or creates a dynamic b signature assigner description of a variable.
        /// </summary>
        /// <param name="variable">The variable to get the description for.</param>
        ITempBSignatureAssignerDescription GetOrCreateDescription(IInterfaceValue variable);
    }
}
