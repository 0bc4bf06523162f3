using Siemens.Welrator.Safety.Compiler.Plus.CodedProtection.BSignature.Interface;
using Siemens.Welrator.Safety.Interface.Trees.Coded;
using Siemens.Welrator.Safety.Compiler.Plus.CodedProtection.Interface.Trees.Coded;

namespace Siemens.Welrator.Safety.Compiler.Plus.CodedProtection.TreeProtectors.BSignature
{
    /// <summary>
    /// Interface to get or create the fixed signatures used for some bsignatures.
    /// </summary>
    internal interface ITempBSignatureCreator
    {
        /// <summary>
        /// Interface to create the uncached versions of a b signature type that cannot be submitted inline via imb file.
        /// </summary>
        /// <returns>
        /// null if the interface value is a GCTX value,
        /// otherwise the first, last or temp signature if the interface value is a variable.
        /// </returns>
        IBSignature GetOrCreateTempSignature(IInterfaceValue interfaceValue, IBSignatureParameter bSignatureParameter,
            IInstructionBlock block, int tempIndex);
    }
}
