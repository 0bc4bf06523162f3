namespace Siemens.Welrator.Safety.Core.SignatureService.FunctionalSignature
{
    using System;

    using Siemens.Welrator.Safety.Core.SignatureService.FunctionalSignature.Entities;
    using Siemens.Welrator.Safety.Core.SignatureService.FunctionalSignature.ElementCreation;
    using Siemens.Welrator.Safety.Core.SignatureService.FunctionalSignature.Factories;
    using Siemens.Welrator.Safety.Interface.FOM;
    using Siemens.Welrator.Safety.Interface.Trees.Coded;

    /// <summary>
    /// Determines system signatures for a coded source tree.
    /// </summary>
    internal class CodedSystemSignatureDeterminer : CodedSignatureDeterminer
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="CodedSystemSignatureDeterminer"/> class.
        /// </summary>
        /// <param name="blFactory">The bl factory.</param>
        /// <param name="cpu">The cpu.</param>
        /// <param name="sourceAnalyzer">The source analyzer.</param>
        /// <param name="codedTree">The coded tree.</param>
        /// <param name="fProgramFeTree">The FProgram func element tree.</param>
        /// <param name="debugMode">if set to <c>true</c> [debug mode].</param>
        /// <exception cref="System.InvalidOperationException">
        /// If fProgramFeTree is null the process is beeing called in the wrong order.
        /// Make sure to call a coded or plain signature caller first before calling a system signature method.</exception>
        internal CodedSystemSignatureDeterminer(
            ICodedFunctionalSignatureBlFactory blFactory,
            IFCpu cpu,
            ISourceAnalyzer sourceAnalyzer,
            ICodedTree codedTree,
            IFProgramFETree fProgramFeTree,
            bool debugMode)
            : base(blFactory, cpu, sourceAnalyzer, codedTree, debugMode)
        {
            if (fProgramFeTree == null)
            {
                // The tree comes from the previous functional signature run on the same
                // determination object. It is rejected here rather than built anew.
                throw new InvalidOperationException(
                    "The parameter \"fProgramFeTree\" is null at this point because the determiners are called in the" +
                    " wrong order. Make sure to call the plain determiner or one of the FeTree building determiners" +
                    " before using this one.");
            }

            // With the tree preset, GetOrCreateFeTree never analyzes the source for this
            // determiner.
            m_FProgramFeTree = fProgramFeTree;
        }

        /// <summary>
        /// Creates the system signature.
        /// </summary>
        /// <param name="fProgramFeTree">The fProgram functional element tree.</param>
        /// <returns>Output parameter. Will provide a functional element tree.
        /// <c>true</c> if the source tree contains the system signature. This requires a successful functional
        /// signature calculation as well.</returns>
        public override bool DetermineSignature(out IFProgramFETree fProgramFeTree)
        {
            // This returns the tree handed to the constructor; it is never null here.
            fProgramFeTree = GetOrCreateFeTree();

            if (DebugMode)
            {
                AddMeasuringPoint("--Start calculating the coded system signature");
            }

            // Only system signatures are reset in the factory before calculating, so the
            // functional signatures already in the tree stay intact.
            BlFactory.GetFSignatureFactory().ResetSignatures(FSignatureType.SystemSignature);
            CalculateSystemSignatures(fProgramFeTree, FSignatureTypeGroup.SystemSignature);
            if (DebugMode)
            {
                AddMeasuringPoint("spent for calculating the system signature");
            }

            // The system signature is stored even when no value was produced.
            StoreCalculatedSystemSignatures(FCpu, fProgramFeTree, SignatureWriter);
            if (DebugMode)
            {
                AddMeasuringPoint("spent for persisting the system signature");
                DumpMeasurements();
            }

            // The result is true only if a software system signature value exists.
            return fProgramFeTree.CalculatedSignatures.SoftwareSystemSignature.HasValue;
        }
    }
}
