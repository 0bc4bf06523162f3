namespace Siemens.Welrator.Safety.Core.SignatureService.FunctionalSignature
{
    using Siemens.Welrator.Safety.Core.SignatureService.FunctionalSignature.Entities;
    using Siemens.Welrator.Safety.Core.SignatureService.FunctionalSignature.ElementCreation;
    using Siemens.Welrator.Safety.Core.SignatureService.FunctionalSignature.Factories;
    using Siemens.Welrator.Safety.Interface.FOM;
    using Siemens.Welrator.Safety.Interface.Trees.Coded;

    /// <summary>
    /// Determines the compile signature for a coded source tree.
    /// </summary>
    internal class CompileSignatureDeterminer : CodedSignatureDeterminer
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="CompileSignatureDeterminer"/> class.
        /// </summary>
        /// <param name="blFactory">The bl factory.</param>
        /// <param name="cpu">The cpu.</param>
        /// <param name="sourceAnalyzer">The source analyzer.</param>
        /// <param name="codedTree">The coded tree.</param>
        /// <param name="debugMode">if set to <c>true</c> [debug mode].</param>
        public CompileSignatureDeterminer(
            ICodedFunctionalSignatureBlFactory blFactory,
            IFCpu cpu,
            ISourceAnalyzer sourceAnalyzer,
            ICodedTree codedTree,
            bool debugMode)
            : base(blFactory, cpu, sourceAnalyzer, codedTree, debugMode)
        {
        }

        /// <summary>
        /// Creates the compiled functional signature for the coded source tree.
        /// </summary>
        /// <param name="fProgramFeTree">The fProgram functional element tree.</param>
        /// <returns><c>true</c> if the source tree contains enough information for a functional signature
        /// and a calculation is possible, otherwise <c>false</c></returns>
        public override bool DetermineSignature(out IFProgramFETree fProgramFeTree)
        {
            if (DebugMode)
            {
                AddMeasuringPoint("--Start determining compile signature");
            }

            // No tree is passed to this determiner, so the source is analyzed on every call. No
            // stored signatures are reset first.
            fProgramFeTree = GetOrCreateFeTree();
            if (DebugMode)
            {
                AddMeasuringPoint("spent for creating the functional element tree");
            }

            // This uses the CompileSignature group. The result is kept and returned, unlike in the
            // functional signature determiner.
            var calculationFinished = CalculateFunctionalSignatures(fProgramFeTree, FSignatureTypeGroup.CompileSignature);

            // These results go to the compile signature start value writer, not to
            // SignatureWriter. Storing happens even if the calculation did not finish. The
            // measuring point below covers both calculation and storage.
            StoreCalculatedFunctionalSignatures(FCpu, fProgramFeTree, BlFactory.GetCompileSignatureStartValueWriter());

            if (DebugMode)
            {
                AddMeasuringPoint("spent for calculating the signatures");
                DumpMeasurements();
            }

            return calculationFinished;
        }
    }
}
