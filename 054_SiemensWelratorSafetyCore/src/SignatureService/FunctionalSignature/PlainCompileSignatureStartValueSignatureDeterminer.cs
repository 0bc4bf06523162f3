namespace Siemens.Welrator.Safety.Core.SignatureService.FunctionalSignature
{
    using Siemens.Welrator.Safety.Core.SignatureService.FunctionalSignature.Entities;
    using Siemens.Welrator.Safety.Core.SignatureService.FunctionalSignature.ElementCreation;
    using Siemens.Welrator.Safety.Core.SignatureService.FunctionalSignature.Factories;
    using Siemens.Welrator.Safety.Interface.FOM;

    /// <summary>
    /// Determines the 64bit functional signatures used as compile signature start values for a plain source tree.
    /// </summary>
    internal class PlainCompileSignatureStartValueSignatureDeterminer : BaseSignatureDeterminer
    {
        /// <summary>
        /// Gets the the specific bl factory.
        /// </summary>
        private IPlainFunctionalSignatureBlFactory BlFactory => (IPlainFunctionalSignatureBlFactory) m_BlFactory;

        /// <summary>
        /// Initializes a new instance of the <see cref="PlainCompileSignatureStartValueSignatureDeterminer"/> class.
        /// </summary>
        /// <param name="blFactory">The bl factory.</param>
        /// <param name="cpu">The cpu.</param>
        /// <param name="sourceAnalyzer">The source analyzer.</param>
        /// <param name="fProgramFeTree">The fProgram functional element tree.</param>
        /// <param name="debugMode">if set to <c>true</c> [debug mode].</param>
        public PlainCompileSignatureStartValueSignatureDeterminer(
            IPlainFunctionalSignatureBlFactory blFactory,
            IFCpu cpu,
            ISourceAnalyzer sourceAnalyzer,
            IFProgramFETree fProgramFeTree,
            bool debugMode)
            : base(blFactory, cpu, sourceAnalyzer, debugMode)
        {
            // The tree may be null, in which case the source is analyzed on the first
            // DetermineSignature call.
            m_FProgramFeTree = fProgramFeTree;
        }

        /// <summary>
        /// Creates the compiled functional signature for the plain source tree.
        /// </summary>
        /// <param name="fProgramFeTree">The fProgram functional element tree.</param>
        /// <returns><c>true</c> if the source tree contains enough information for a functional signature
        /// and a calculation is possible, otherwise <c>false</c></returns>
        public override bool DetermineSignature(out IFProgramFETree fProgramFeTree)
        {
            if (DebugMode)
            {
                AddMeasuringPoint("--Start determining the 64bit functional signature ");
            }

            fProgramFeTree = GetOrCreateFeTree();
            if (DebugMode)
            {
                AddMeasuringPoint("spent for creating the functional element tree");
            }
            // The factory is switched to CRC64 with 64-bit width after the tree exists and before
            // the calculation. Moving it after the calculation would compute these signatures with
            // the previous parameters.
            BlFactory.GetFSignatureFactory().ChangeSignatureParametersAndReinitialize(FSignatureAlgorithm.CRC64,
                                                                                      FSignatureBitWidth.Bits64);
            if (DebugMode)
            {
                AddMeasuringPoint("spent for reinitializing the functional elements signatures");
            }

            // The FunctionalSignature64 group is used; its result is returned unchanged.
            var calculationFinished = CalculateFunctionalSignatures(fProgramFeTree, FSignatureTypeGroup.FunctionalSignature64);
            if (DebugMode)
            {
                AddMeasuringPoint("spent for calculating the 64bit functional signatures");
                DumpMeasurements();
            }

            // Storage goes to the compile signature start value writer. It happens whether or not
            // the calculation finished.
            StoreCalculatedFunctionalSignatures(FCpu, fProgramFeTree, BlFactory.GetCompileSignatureStartValueWriter());

            return calculationFinished;
        }
    }
}
