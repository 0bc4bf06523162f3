/*
 * Collects code block expectation elements for a single call, keyed by expectation kind, from the
 * call, its callee, the calling instruction block and an instance signature.
 */
using System.Collections.Generic;
using Siemens.Welrator.Safety.Interface.Compiler.Plus.CompileSignature;
using Siemens.Welrator.Safety.Interface.Trees.Coded;

namespace Siemens.Welrator.Safety.Compiler.Plus.CompileSignature
{
    internal interface ICompileSignatureCallDataCollector
    {
        IEnumerable<KeyValuePair<CodeBlockExpectationKind, ICodeBlockExpectationDataElement>> CollectFrom(
            IGenericInstruction call, ICallable callee, IInstructionBlock caller, string instanceSignature);
    }
}
