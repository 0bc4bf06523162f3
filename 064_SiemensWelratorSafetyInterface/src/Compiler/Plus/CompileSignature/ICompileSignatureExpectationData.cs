namespace Siemens.Welrator.Safety.Interface.Compiler.Plus.CompileSignature
{
    using System.Collections.Generic;
    using Siemens.Welrator.Safety.Interface.FOM;

    /// <summary>
    /// The expectations of each code block, keyed by the block (050's CompileSignatureExpectationData is this dictionary;
    /// 054's information broker looks a block's expectations up by it).
    /// </summary>
    public interface ICompileSignatureExpectationData : IDictionary<IFCodeBlock, ICodeBlockExpectationData>
    {
    }
}
