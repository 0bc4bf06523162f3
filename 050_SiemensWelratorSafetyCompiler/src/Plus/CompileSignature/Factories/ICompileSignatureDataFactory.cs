using Siemens.Welrator.Safety.Interface.Compiler.Plus.CompileSignature;
using Siemens.Welrator.Safety.Interface.FOM.Supplements;
using Siemens.Welrator.Safety.Interface.Trees.Coded;
using System.Collections.Generic;

namespace Siemens.Welrator.Safety.Compiler.Plus.CompileSignature.Factories
{
    /// <summary>
    /// Creates the collectors, elements and contexts used for compile-signature extraction.
    /// </summary>
    internal interface ICompileSignatureDataFactory
    {
        /// <summary>
        /// The preProtectRun flag selects the collectors for the pre-protect run.
        /// </summary>
        IEnumerable<ICompileSignatureDataCollector> GetAllDataExtractors(ISupplementCachingFailsafeObjectFactory failsafeObjectFactory, bool preProtectRun);

        /// <summary>
        /// Collectors that are applied to each call.
        /// </summary>
        IEnumerable<ICompileSignatureCallDataCollector> GetAllCallDataExtractors();

        /// <summary>
        /// Create a new element.
        /// </summary>
        /// <returns>The newly created element.</returns>
        ICodeBlockExpectationDataElement CreateBlockExpectationDataElement(string name, CodeBlockExpectationDataKind dataKind);

        /// <summary>
        /// Create a new element.
        /// </summary>
        /// <returns>The newly created element.</returns>
        ICodeBlockExpectationDataElement CreateBlockExpectationDataElement(string name, CodeBlockExpectationDataKind dataKind, IEnumerable<string> values);

        /// <summary>
        /// Creates a new ICompileSignatureExpectationData element, which will be filled with data from a coded-tree.
        /// </summary>
        /// <returns>A new instance of ICompileSignatureExpectationData.</returns>
        ICodeBlockExpectationData CreateCodeBlockExpectationData();

        /// <summary>
        /// Create a new coded/cpre signature collector context for instanceblocks and coded blocks.
        /// </summary>
        /// <param name="expectationKind">The expectation kind to produce.</param>
        /// <param name="instructionBlock">The context of the producing signature.</param>
        /// <param name="compileSignatureValueBuilder">The use value builder to use.</param>
        IInterfaceCollectorContext CreateInterfaceCollectorContext(CodeBlockExpectationKind expectationKind, IInstructionBlock instructionBlock, ICompileSignatureValueBuilder compileSignatureValueBuilder);

        /// <summary>
        /// Create a new coded/cpre signature collector context for instanceblocks and coded blocks.
        /// </summary>
        /// <param name="expectationKind">The expectation kind to produce.</param>
        /// <param name="compileSignatureValueBuilder">The use value builder to use.</param>
        IInterfaceCollectorContext CreateInterfaceCollectorContext(CodeBlockExpectationKind expectationKind, IGenericInstruction call, ICallable callee, string instanceSignature, ICompileSignatureValueBuilder compileSignatureValueBuilder);
    }
}
