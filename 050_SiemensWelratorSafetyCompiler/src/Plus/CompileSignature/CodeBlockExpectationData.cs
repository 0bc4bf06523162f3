/*
 * Groups one code block's expectation elements first by expectation kind, then by data kind; adds
 * no members.
 */
namespace Siemens.Welrator.Safety.Compiler.Plus.CompileSignature
{
    using System.Collections.Generic;
    using Siemens.Welrator.Safety.Interface.Compiler.Plus.CompileSignature;

    internal class CodeBlockExpectationData : Dictionary<CodeBlockExpectationKind, IDictionary<CodeBlockExpectationDataKind, ICodeBlockExpectationDataElement>>, ICodeBlockExpectationData
    {
    }
}
