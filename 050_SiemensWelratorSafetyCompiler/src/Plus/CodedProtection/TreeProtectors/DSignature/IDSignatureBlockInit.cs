/*
 * Declares one operation that inserts an init into a given instruction block.
 */
using Siemens.Welrator.Safety.Interface.Trees.Coded;

namespace Siemens.Welrator.Safety.Compiler.Plus.CodedProtection.TreeProtectors.DSignature
{
    interface IDSignatureBlockInit
    {
        void InsertInit(IInstructionBlock block);
    }
}
