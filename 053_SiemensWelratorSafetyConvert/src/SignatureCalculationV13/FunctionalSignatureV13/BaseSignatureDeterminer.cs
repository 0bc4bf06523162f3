using System;
using System.Diagnostics;
using System.Text;

using Siemens.Welrator.Safety.Convert.SignatureCalculationV13.FunctionalSignatureV13.Calculation;
using Siemens.Welrator.Safety.Convert.SignatureCalculationV13.FunctionalSignatureV13.ElementCreation;
using Siemens.Welrator.Safety.Convert.SignatureCalculationV13.FunctionalSignatureV13.Entities;
using Siemens.Welrator.Safety.Convert.SignatureCalculationV13.FunctionalSignatureV13.Factories;
using Siemens.Welrator.Safety.Interface.FOM;

namespace Siemens.Welrator.Safety.Convert.SignatureCalculationV13.FunctionalSignatureV13
{
    /// <summary>
    /// Base class for determination of the functional or system signature.
    /// Is responsible for creating the functional element tree.
    /// </summary>
    internal abstract class BaseSignatureDeterminer : ISignatureDeterminer
    {
        private IFSignatureCalculation m_FSignatureCalculation;
        protected readonly IFunctionalSignatureBlFactory m_BlFactory;
        protected IFProgramFETree m_FProgramFeTree;
        protected IFCpu FCpu { get; private set; }
        protected bool DebugMode { get; private set; }
        private ISourceAnalyzer SourceAnalyzer { get; set; }

        private StringBuilder m_SbMeasurements;
        private Stopwatch m_StopWatch;

        private IFSignatureCalculation FSignatureCalculation
        {
            // The calculation object is created on first use and then reused for both functional
            // and system calculation.
            get { return m_FSignatureCalculation ?? (m_FSignatureCalculation = m_BlFactory.GetFSigCalulation()); }
        }

        /// <summary>
        /// Constructor of base class.
        /// </summary>
        /// <param name="blFactory">Reference to the business logic factory instance.</param>
        /// <param name="cpu">Reference to the CPU object holding the program to be calculated.</param>
        /// <param name="sourceAnalyzer">Source analyzer to be used.</param>
        /// <param name="debugMode">If debug mode shall be applied.</param>
        protected BaseSignatureDeterminer(IFunctionalSignatureBlFactory blFactory,
            IFCpu cpu,
            ISourceAnalyzer sourceAnalyzer,
            bool debugMode)
        {
            if (blFactory == null) throw new ArgumentNullException("blFactory");
            if (cpu == null) throw new ArgumentNullException("cpu");
            if (sourceAnalyzer == null) throw new ArgumentNullException("sourceAnalyzer");
            m_BlFactory = blFactory;
            DebugMode = debugMode;
            FCpu = cpu;
            SourceAnalyzer = sourceAnalyzer;
        }

        public abstract bool DetermineSignature(out IFProgramFETree fProgramFeTree);

        /// <summary>
        /// Gets the FE tree. If there is no yet one it will be calculated first.
        /// </summary>
        protected IFProgramFETree GetOrCreateFeTree()
        {
            // check if fe tree has already been calculated and stored as member field
            // if not - calculate the FE tree
            return m_FProgramFeTree ?? (m_FProgramFeTree = SourceAnalyzer.AnalyzeAndTransformSource());
        }

        /// <summary>
        /// Stores the calculated functional signatures.
        /// </summary>
        protected void StoreCalculatedFunctionalSignatures(IFProgramFETree fProgramFeTree, IFSignatureWriter signatureWriter)
        {
            signatureWriter.StoreCalculatedFunctionalSignatures(fProgramFeTree);
        }

        /// <summary>
        /// Resets all functional signatures.
        /// </summary>
        protected void ResetCalculatedSignatures(IFCpu fcpu, IFSignatureWriter signatureWriter)
        {
            signatureWriter.ResetStoredSignatures(fcpu.FailsafeProgram);
        }

        /// <summary>
        /// Calculates the functional signature of a FE tree.
        /// </summary>
        protected bool CalculateFunctionalSignatures(IFProgramFETree fProgramFeTree, FSignatureTypeGroup fSignatureTypeGroup)
        {
            return FSignatureCalculation.CalculateFProgramFSignature(fProgramFeTree, fSignatureTypeGroup);
        }

        /// <summary>
        /// Calculates the system signature of a FE tree.
        /// </summary>
        protected bool CalculateSystemSignatures(IFProgramFETree fProgramFeTree, FSignatureTypeGroup fSignatureTypeGroup)
        {
            return FSignatureCalculation.CalculateSystemFSignature(fProgramFeTree, fSignatureTypeGroup);
        }

        /// <summary>
        /// Adds a stop watch measurement point.
        /// </summary>
        /// <param name="message">Message that will be shown at the measurement point.</param>
        protected void AddMeasuringPoint(string message)
        {
            if (DebugMode)
            {
                if (m_SbMeasurements == null)
                {
                    m_SbMeasurements = new StringBuilder();
                    m_StopWatch = new Stopwatch();
                }
                m_StopWatch.Stop();
                m_SbMeasurements.AppendFormat("{0} secs {1}\n", m_StopWatch.Elapsed.TotalSeconds, message);
                m_StopWatch.Reset();
                m_StopWatch.Start();
            }
        }

        /// <summary>
        /// Dumps the stop watch measurements.
        /// </summary>
        protected void DumpMeasurements()
        {
            if (DebugMode)
            {
                // This must follow at least one AddMeasuringPoint call, since the stopwatch and
                // buffer are only created there.
                m_StopWatch.Stop();
                m_SbMeasurements.Clear();
            }
        }
    }
}
