/*
 * Collects code block expectation elements from one instruction block as pairs keyed by
 * expectation kind, and reports through Collects the data kind it gathers.
 */
using System.Collections.Generic;
using Siemens.Welrator.Safety.Interface.Compiler.Plus.CompileSignature;
using Siemens.Welrator.Safety.Interface.Trees.Coded;

namespace Siemens.Welrator.Safety.Compiler.Plus.CompileSignature
{
    internal interface ICompileSignatureDataCollector 
    {
        IEnumerable<KeyValuePair<CodeBlockExpectationKind, ICodeBlockExpectationDataElement>> CollectFrom(
            IInstructionBlock instructionBlock);

        CodeBlockExpectationDataKind Collects { get; }

    }
}
