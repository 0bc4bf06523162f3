/*
 * Holds expectation data per F code block, keyed by the block itself; adds nothing beyond the
 * dictionary and interface.
 */
namespace Siemens.Welrator.Safety.Compiler.Plus.CompileSignature
{
    using System.Collections.Generic;
    using Siemens.Welrator.Safety.Interface.FOM;
    using Siemens.Welrator.Safety.Interface.Compiler.Plus.CompileSignature;

    internal class CompileSignatureExpectationData : Dictionary<IFCodeBlock, ICodeBlockExpectationData>, ICompileSignatureExpectationData
    {
    }
}
