namespace Siemens.Welrator.Safety.Core.SignatureService.FunctionalSignature
{
    using System;

    using Siemens.Welrator.Safety.Core.SignatureService.FunctionalSignature.Entities;
    using Siemens.Welrator.Safety.Core.SignatureService.FunctionalSignature.ElementCreation;
    using Siemens.Welrator.Safety.Core.SignatureService.FunctionalSignature.Factories;
    using Siemens.Welrator.Safety.Interface.FOM;
    using Siemens.Welrator.Safety.Interface.Trees.Coded;

    /// <summary>
    /// Determines functional signatures for a coded source tree.
    /// </summary>
    internal class CodedFunctionalSignatureDeterminer : CodedSignatureDeterminer
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="CodedFunctionalSignatureDeterminer"/> class.
        /// </summary>
        /// <param name="blFactory">The bl factory.</param>
        /// <param name="cpu">The cpu.</param>
        /// <param name="sourceAnalyzer">The source analyzer.</param>
        /// <param name="codedTree">The coded tree.</param>
        /// <param name="debugMode">if set to <c>true</c> [debug mode].</param>
        /// <exception cref="System.ArgumentNullException">if arguments are invalid</exception>
        internal CodedFunctionalSignatureDeterminer(
            ICodedFunctionalSignatureBlFactory blFactory,
            IFCpu cpu,
            ISourceAnalyzer sourceAnalyzer,
            ICodedTree codedTree,
            bool debugMode)
            : base(blFactory, cpu, sourceAnalyzer, codedTree, debugMode)
        {
        }

        /// <summary>
        /// Creates the functional signature for the coded source tree.
        /// </summary>
        /// <param name="fProgramFeTree">The fProgram functional element tree.</param>
        /// <returns><c>true</c> if the source tree contains enough information for a functional signature
        /// and a calculation is possible, otherwise <c>false</c></returns>
        public override bool DetermineSignature(out IFProgramFETree fProgramFeTree)
        {
            if (DebugMode)
            {
                AddMeasuringPoint("--Start determining coded functional signature");
            }

            // The stored signatures are reset before anything is calculated, so values from an
            // earlier run are not kept alongside this one.
            ResetCalculatedSignatures(FCpu, SignatureWriter);
            if (DebugMode)
            {
                AddMeasuringPoint("spent for resetting signatures");
            }

            // Without a preset tree, this analyzes the source anew on each call of this
            // determiner.
            fProgramFeTree = GetOrCreateFeTree();
            if (DebugMode)
            {
                AddMeasuringPoint("spent for creating the functional element tree");
            }

            // The result of the calculation is not used for the return value; success is read from
            // the tree at the end instead.
            CalculateFunctionalSignatures(fProgramFeTree, FSignatureTypeGroup.FunctionalSignature);
            if (DebugMode)
            {
                AddMeasuringPoint("spent for calculating the signatures");
            }

            // Storing happens whether or not a signature value was produced.
            StoreCalculatedFunctionalSignatures(FCpu, fProgramFeTree, SignatureWriter);
            if (DebugMode)
            {
                AddMeasuringPoint("spent for persisting the signatures");
                DumpMeasurements();
            }

            // The result is true only if a software functional signature value exists in the tree.
            return fProgramFeTree.CalculatedSignatures.SoftwareFunctionalSignature.HasValue;
        }
    }
}
