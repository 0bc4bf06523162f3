/*
 * Declares one operation that registers a call instruction for DSignature call protection.
 */
using Siemens.Welrator.Safety.Interface.Trees.Coded;

namespace Siemens.Welrator.Safety.Compiler.Plus.CodedProtection.TreeProtectors.DSignature
{
    interface IDSignatureCallProtection
    {
        void AddCall(IGenericInstruction call);
    }
}
