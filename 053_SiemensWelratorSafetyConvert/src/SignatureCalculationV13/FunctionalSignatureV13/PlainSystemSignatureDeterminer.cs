using System;

using Siemens.Welrator.Safety.Convert.SignatureCalculationV13.FunctionalSignatureV13.Calculation;
using Siemens.Welrator.Safety.Convert.SignatureCalculationV13.FunctionalSignatureV13.ElementCreation;
using Siemens.Welrator.Safety.Convert.SignatureCalculationV13.FunctionalSignatureV13.Entities;
using Siemens.Welrator.Safety.Convert.SignatureCalculationV13.FunctionalSignatureV13.Factories;
using Siemens.Welrator.Safety.Interface.FOM;

namespace Siemens.Welrator.Safety.Convert.SignatureCalculationV13.FunctionalSignatureV13
{
    internal class PlainSystemSignatureDeterminer : BaseSignatureDeterminer
    {
        /// <summary>
        /// Constructor of plain system signature determiner.
        /// </summary>
        /// <param name="blFactory">Reference to the business logic factory</param>
        /// <param name="cpu">Reference to the CPU containing the program to be analyzed.</param>
        /// <param name="sourceAnalyzer">Source analyzer to be used.</param>
        /// <param name="fProgramFeTree">FE tree that has been already calculated for the functional signature calculation.</param>
        /// <param name="debugMode">If debug mode shall be activated.</param>
        public PlainSystemSignatureDeterminer(IPlainFunctionalSignatureBlFactory blFactory, IFCpu cpu, ISourceAnalyzer sourceAnalyzer, IFProgramFETree fProgramFeTree, bool debugMode)
            : base(blFactory, cpu, sourceAnalyzer, debugMode)
        {
            // The system signature is calculated on the tree from the functional pass. A null tree
            // is refused here rather than triggering a new analysis.
            if (fProgramFeTree == null)
            {
                throw new ArgumentNullException("fProgramFeTree");
            }
            m_FProgramFeTree = fProgramFeTree;
        }


        public override bool DetermineSignature(out IFProgramFETree fProgramFeTree)
        {
            if (DebugMode)
            {
                AddMeasuringPoint("--Start determining plain system signature");
            }

            // determine FE tree
            fProgramFeTree = GetOrCreateFeTree();

            if (DebugMode)
            {
                AddMeasuringPoint("spent for creating the functional element tree");
            }

            // calculate all functional signatures
            if (CalculateSystemSignatures(fProgramFeTree, FSignatureTypeGroup.SystemSignature))
            {
                if (DebugMode)
                {
                    AddMeasuringPoint("spent for calculating the signatures");
                    DumpMeasurements();
                }
                return true;
            }

            if (DebugMode)
            {
                AddMeasuringPoint("spent for calculating the signatures erroneously");
                DumpMeasurements();
            }
            return false;
        }
    }
}
