/*
 * A compile signature service that calculates nothing. It ignores the tree, the expectation data
 * and the clear flag, and returns an empty dictionary.
 */
using System.Collections.Generic;
using Siemens.Welrator.Safety.Interface.Compiler.Plus.CompileSignature;
using Siemens.Welrator.Safety.Interface.FOM;
using Siemens.Welrator.Safety.Interface.Trees.Coded;

namespace Siemens.Welrator.Safety.Core.SignatureService.CompileSignature {
    internal class DisabledCompileSignatureService : ICompileSignatureService {
        public IDictionary<IFCodeBlock, ulong> CalculateCompileSignatures(ICodedTree codedTree, ICompileSignatureExpectationData compileSignatureExpectationData,
                                                                          bool clearSignatureStorage) {
            // A new dictionary is returned on every call, so changes a caller makes to it do not
            // carry over.
            return new Dictionary<IFCodeBlock, ulong>();
        }
    }
}
