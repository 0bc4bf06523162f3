using Siemens.Welrator.Safety.Interface.Compiler.Plus.CompileSignature;
using Siemens.Welrator.Safety.Interface.Trees.Coded;

namespace Siemens.Welrator.Safety.Compiler.Plus.CompileSignature
{
    /// <summary>
    /// Interface to fill <see cref="ICompileSignatureExpectationData"/> from a codedtree/fprogramm
    /// </summary>
    internal interface ICompileSignatureDataProvider
    {
        /// <summary>
        /// Extracts ICompileSignature data from the given <see cref="ICodedTree"/>.
        /// </summary>
        /// <param name="codedTree">The source for the extraction.</param>
        /// <param name="preProtectRun">If true CPreOc data will be extracted.</param>
        /// <returns>ICompileSignatureData from the given <see cref="ICodedTree"/>.</returns>
        ICompileSignatureExpectationData Extract(ICodedTree codedTree, bool preProtectRun);
    }
}
