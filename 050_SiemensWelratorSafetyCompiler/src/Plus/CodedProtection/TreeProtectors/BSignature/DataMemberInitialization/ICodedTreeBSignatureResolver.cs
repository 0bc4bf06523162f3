using Siemens.Welrator.Safety.Compiler.Plus.CodedProtection.BSignature.Interface;
using Siemens.Welrator.Safety.Interface.CompileInterface;
using Siemens.Welrator.Safety.Interface.FOM;
using Siemens.Welrator.Safety.Interface.Trees.Coded;

namespace Siemens.Welrator.Safety.Compiler.Plus.CodedProtection.TreeProtectors.BSignature.DataMemberInitialization
{
    /// <summary>
    /// Interface that describes a component for the correct initialization of FB instance data.
    /// </summary>
    internal interface ICodedTreeBSignatureResolver
    {
        /// <summary>
        /// Returns the current signature of a given compile interface member at a point in code.
        /// Considers the differentiation between FBs and FCs.
        /// </summary>
        /// <param name="dataMemberToWrite">The data member to find out the signature for.</param>
        /// <param name="codeBlock">The block that the data member is accessed in.</param>
        /// <returns>The B-Signature of the data member.</returns>
        IBSignature GetCurrentBOf(ICompileInterfaceMember dataMemberToWrite, IInstructionBlock codeBlock);

        /// <summary>
        /// Returns the first signature of a given compile interface member at a point in code.
        /// Considers the differentiation between FBs and FCs.
        /// </summary>
        /// <param name="dataMemberToWrite">The data member to find out the signature for.</param>
        /// <returns>The B-Signature of the data member.</returns>
        IBSignature GetFirstBOf(ICompileInterfaceMember dataMemberToWrite);

        /// <summary>
        /// Returns the B-Signature of a given basic block id.
        /// </summary>
        /// <param name="instructionBlock">The block to search in.</param>
        /// <param name="basicBlockId">The id to search for.</param>
        /// <returns>The B-signature of the basic block.</returns>
        IBSignature GetBasicBlockBSignature(IInstructionBlock instructionBlock, int basicBlockId);

        /// <summary>
        /// Reads the value of a data member as the type T chosen by the caller. T must match the
        /// member's stored value, or the read cannot produce a T.
        /// </summary>
        T GetMemberValue<T>(ICompileInterfaceMember dataMember);
    }
}
