/*
 * Computes the plain functional signatures of an F-program. It builds the functional element tree
 * through the source analyzer, then runs the functional signature calculation over it. On success
 * the signatures are optionally written through the factory's signature writer. On failure the
 * stored signatures of the CPU's failsafe program are optionally reset. Each phase can add a
 * timing point when debug mode is on.
 */
using System;

using Siemens.Welrator.Safety.Convert.SignatureCalculationV13.FunctionalSignatureV13.Calculation;
using Siemens.Welrator.Safety.Convert.SignatureCalculationV13.FunctionalSignatureV13.ElementCreation;
using Siemens.Welrator.Safety.Convert.SignatureCalculationV13.FunctionalSignatureV13.Entities;
using Siemens.Welrator.Safety.Convert.SignatureCalculationV13.FunctionalSignatureV13.Factories;
using Siemens.Welrator.Safety.Interface.FOM;

namespace Siemens.Welrator.Safety.Convert.SignatureCalculationV13.FunctionalSignatureV13
{
    /// <summary>
    /// A new instance is created for every determination, so its tree field starts empty and
    /// GetOrCreateFeTree always runs the source analyzer here.
    /// </summary>
    internal class PlainFunctionalSignatureDeterminer : BaseSignatureDeterminer
    {
        /// <summary>
        /// When false, the result lives only in the tree, and neither storing nor resetting through
        /// the signature writer happens.
        /// </summary>
        private readonly bool m_PersistSignatures;

        private IPlainFunctionalSignatureBlFactory BlFactory
        {
            get { return (IPlainFunctionalSignatureBlFactory) m_BlFactory; }
        }

        public PlainFunctionalSignatureDeterminer(IPlainFunctionalSignatureBlFactory blFactory,
            IFCpu cpu,
            ISourceAnalyzer sourceAnalyzer,
            bool persistSignatures,
            bool debugMode)
            : base(blFactory, cpu, sourceAnalyzer, debugMode)
        {
            m_PersistSignatures = persistSignatures;
        }

        /// <summary>
        /// Returns true only when the calculation succeeds. The out parameter carries the tree in
        /// both cases, and the caller stores it for the system signature step.
        /// </summary>
        public override bool DetermineSignature(out IFProgramFETree fProgramFeTree)
        {
            bool result = false;
            if (DebugMode)
            {
                AddMeasuringPoint("--Start determining plain functional signature");
            }

            // determine FE tree
            fProgramFeTree = GetOrCreateFeTree();

            if (DebugMode)
            {
                AddMeasuringPoint("spent for creating the functional element tree");
            }

            // calculate all functional signatures
            if (CalculateFunctionalSignatures(fProgramFeTree, FSignatureTypeGroup.FunctionalSignature))
            {
                if (DebugMode)
                {
                    AddMeasuringPoint("spent for calculating the signatures");
                }

                if (m_PersistSignatures)
                {
                    StoreCalculatedFunctionalSignatures(fProgramFeTree, BlFactory.GetFSignatureWriter());
                    if (DebugMode)
                    {
                        AddMeasuringPoint("spent for persisting the signatures");
                    }
                }

                if (DebugMode)
                {
                    // In this base class, DumpMeasurements only stops the stopwatch and clears the
                    // buffer; it writes nothing to the trace.
                    DumpMeasurements();
                }

                result = true;
            }
            else
            {
                // calculation of the functional signatures failed and there might be old signatures in the
                // database that need to be removed.
                if (DebugMode)
                {
                    AddMeasuringPoint("spent for calculating the signatures");
                }
                if (m_PersistSignatures)
                {
                    ResetCalculatedSignatures(FCpu, BlFactory.GetFSignatureWriter());
                    if (DebugMode)
                    {
                        AddMeasuringPoint("spent for resetting signatures");
                    }
                }

                if (DebugMode)
                {
                    DumpMeasurements();
                }
            }
            return result;
        }
    }
}
