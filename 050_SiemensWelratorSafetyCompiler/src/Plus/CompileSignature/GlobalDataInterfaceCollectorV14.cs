/*
 * Uses every global access of the block for both expectation kinds and adds the GlobalDataHandling
 * version only to the Request data.
 */
using System.Collections.Generic;
using Siemens.Welrator.Safety.Compiler.Plus.CompileSignature.Factories;
using Siemens.Welrator.Safety.Interface.Compiler.Plus.CompileSignature;
using Siemens.Welrator.Safety.Interface.Trees.Coded;

namespace Siemens.Welrator.Safety.Compiler.Plus.CompileSignature
{
    internal class GlobalDataInterfaceCollectorV14 : GlobalDataInterfaceCollectorBase
    {
        public GlobalDataInterfaceCollectorV14(ICompileSignatureDataFactory compileSignatureDataFactory, ICompileSignatureValueBuilder compileSignatureValueBuilder) :
            base(compileSignatureDataFactory, compileSignatureValueBuilder)
        {
        }

        protected override IEnumerable<IEvtalinbleValue> GetRelevantUserGlobals(IInstructionBlock context)
        {
            // Copies GlobalAccesses into a new list, so later changes to the block's collection do
            // not affect this snapshot.
            return new List<IEvtalinbleValue>(context.GlobalAccesses);
        }

        protected override bool NeedsAdditionalInfoAfterCollect(CodeBlockExpectationKind codeBlockExpectationKind)
        {
            // Response data therefore never carries the "Versions" element.
            return codeBlockExpectationKind == CodeBlockExpectationKind.Request;
        }
    }
}
