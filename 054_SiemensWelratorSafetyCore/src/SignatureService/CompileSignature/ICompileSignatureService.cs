/*
 * Declares the calculation of compile signatures for the code blocks of a coded tree, returned as
 * a map from F-code block to a 64-bit value, with a flag for clearing signature storage.
 */
using System.Collections.Generic;
using Siemens.Welrator.Safety.Interface.Compiler.Plus.CompileSignature;
using Siemens.Welrator.Safety.Interface.FOM;
using Siemens.Welrator.Safety.Interface.Trees.Coded;

namespace Siemens.Welrator.Safety.Core.SignatureService.CompileSignature
{
    internal interface ICompileSignatureService
    {
        IDictionary<IFCodeBlock, ulong> CalculateCompileSignatures(ICodedTree codedTree, ICompileSignatureExpectationData compileSignatureExpectationData, bool clearSignatureStorage);
    }
}
