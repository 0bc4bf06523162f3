/*
 * StartBlock receives a block's first call, Insert receives each call with the next call and that
 * call's number, and FinishBlock takes no arguments.
 */
using Siemens.Welrator.Safety.Interface.Trees.Coded;

namespace Siemens.Welrator.Safety.Compiler.Plus.CodedProtection.TreeProtectors.Propagation
{
    internal interface IOnlyCallPropagationInserter
    {
        void StartBlock(IGenericInstruction firstCall);

        void FinishBlock();

        void Insert(IGenericInstruction call, IGenericInstruction nextCall, int nextCallNumber);
    }
}
