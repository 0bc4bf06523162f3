namespace Siemens.Welrator.Safety.Core.SignatureService.FunctionalSignature
{
    using System;
    using System.Diagnostics;
    using System.Text;

    using Siemens.Welrator.Safety.Core.SignatureService.FunctionalSignature.Entities;
    using Siemens.Welrator.Safety.Core.SignatureService.FunctionalSignature.Calculation;
    using Siemens.Welrator.Safety.Core.SignatureService.FunctionalSignature.ElementCreation;
    using Siemens.Welrator.Safety.Core.SignatureService.FunctionalSignature.Factories;
    using Siemens.Welrator.Safety.Core.SignatureService.FunctionalSignature.Storage;
    using Siemens.Welrator.Safety.Interface.FOM;

    /// <summary>
    /// The signature determiner with common methodes and properties.
    /// </summary>
    internal abstract class BaseSignatureDeterminer : ISignatureDeterminer
    {
        /// <summary>
        /// Gets the F-Cpu.
        /// </summary>
        protected IFCpu FCpu { get; }

        /// <summary>
        /// Gets the source analyzer.
        /// </summary>
        private ISourceAnalyzer SourceAnalyzer { get; }

        /// <summary>
        /// Gets a value indicating whether this instance is in debug mode.
        /// </summary>
        /// <value>
        ///   <c>true</c> if this instance is in debug mode; otherwise, <c>false</c>.
        /// </value>
        protected bool DebugMode { get; }

        /// <summary>
        /// Gets the Functional Signature Calculation factory.
        /// </summary>
        private IFSignatureCalculation FSignatureCalculation => m_FSignatureCalculation ??
                                                                (m_FSignatureCalculation =
                                                                    m_BlFactory.GetFSigCalulation());

        /// <summary>
        /// The functional signature business logic factory
        /// which contains "kind of a service locator" for the signature components.
        /// </summary>
        protected readonly IFunctionalSignatureBlFactory m_BlFactory;

        /// <summary>
        /// The func element tree. Only used for recurring calls, but still it can be used this way.
        /// </summary>
        protected IFProgramFETree m_FProgramFeTree;

        /// <summary>
        /// The Functional Signature Calculation factory.
        /// </summary>
        private IFSignatureCalculation m_FSignatureCalculation;

        /// <summary>
        /// The string builder for debug messages.
        /// </summary>
        private StringBuilder m_SbMeasurements;

        /// <summary>
        /// The stop watch for debug measurements.
        /// </summary>
        private Stopwatch m_StopWatch;

        /// <summary>
        /// Initializes a new instance of the <see cref="BaseSignatureDeterminer"/> class.
        /// </summary>
        /// <param name="blFactory">The bl factory.</param>
        /// <param name="cpu">The cpu.</param>
        /// <param name="sourceAnalyzer">The source analyzer.</param>
        /// <param name="debugMode">if set to <c>true</c> [debug mode].</param>
        protected BaseSignatureDeterminer(
            IFunctionalSignatureBlFactory blFactory,
            IFCpu cpu,
            ISourceAnalyzer sourceAnalyzer,
            bool debugMode)
        {
            // Derived determiners may set m_FProgramFeTree in their constructors after this runs.
            // GetOrCreateFeTree then skips analysis.
            m_BlFactory = blFactory ?? throw new ArgumentNullException(nameof(blFactory));
            DebugMode = debugMode;
            FCpu = cpu ?? throw new ArgumentNullException(nameof(cpu));
            SourceAnalyzer = sourceAnalyzer ?? throw new ArgumentNullException(nameof(sourceAnalyzer));
        }

        /// <summary>
        /// Creates a new functional element tree or returns the cached one.
        /// </summary>
        /// <returns>a functional element tree.</returns>
        protected IFProgramFETree GetOrCreateFeTree()
        {
            // The source is analyzed at most once per determiner instance. A tree set by a derived
            // constructor is returned as is. Since each DetermineSignature call on the
            // determination object builds a new determiner, this cache lasts only one call unless
            // a tree is passed in.
            if (m_FProgramFeTree == null)
            {
                m_FProgramFeTree = SourceAnalyzer.AnalyzeAndTransformSource();
            }

            return m_FProgramFeTree;
        }

        /// <summary>
        /// Persists the calculated functional signatures.
        /// </summary>
        /// <param name="fcpu">The F-Cpu.</param>
        /// <param name="fProgramFeTree">The fProgram functional element tree.</param>
        /// <param name="signatureWriter">The signature writer.</param>
        protected void StoreCalculatedFunctionalSignatures(
            IFCpu fcpu,
            IFProgramFETree fProgramFeTree,
            IFSignatureWriter signatureWriter)
        {
            // The signatures are written against the F-CPU's failsafe program, not the CPU itself.
            // Which store receives them depends on the writer passed in.
            signatureWriter.StoreCalculatedFunctionalSignatures(fcpu.FailsafeProgram, fProgramFeTree);
        }

        /// <summary>
        /// Persists the system signatures.
        /// </summary>
        /// <param name="fcpu">The F-Cpu.</param>
        /// <param name="fProgramFeTree">The fProgram functional element tree.</param>
        /// <param name="signatureWriter">The signature writer.</param>
        protected void StoreCalculatedSystemSignatures(
            IFCpu fcpu,
            IFProgramFETree fProgramFeTree,
            IFSignatureWriter signatureWriter)
        {
            signatureWriter.StoreCalculatedSystemSignature(fcpu.FailsafeProgram, fProgramFeTree);
        }

        /// <summary>
        /// Resets all calculated functional signatures.
        /// </summary>
        /// <param name="fcpu">The F-Cpu.</param>
        /// <param name="signatureWriter">The signature writer.</param>
        protected void ResetCalculatedSignatures(IFCpu fcpu, IFSignatureWriter signatureWriter)
        {
            // This clears what is stored for the failsafe program, not the values held in the
            // tree.
            signatureWriter.ResetStoredSignatures(fcpu.FailsafeProgram);
        }

        /// <summary>
        /// Calculates the functional signatures for the functional element tree.
        /// </summary>
        /// <param name="fProgramFeTree">The fProgram functional element tree.</param>
        /// <param name="fSignatureTypeGroup">Specifies the signature types to be determined.</param>
        /// <returns><c>true</c> if the source object structure contains enough information to make up a
        ///    valid functional signature (calculateion is finished).</returns>
        protected bool CalculateFunctionalSignatures(IFProgramFETree fProgramFeTree,
                                                     FSignatureTypeGroup fSignatureTypeGroup)
        {
            // The calculation object is created on first use through the lazy
            // FSignatureCalculation property and then reused by this determiner. The return value
            // reports whether the calculation finished; callers may instead judge success by the
            // signature values in the tree.
            return FSignatureCalculation.CalculateFProgramFSignature(fProgramFeTree, fSignatureTypeGroup);
        }

        /// <summary>
        /// Calculates the system signatures for the functional element tree.
        /// </summary>
        /// <param name="fProgramFeTree">The fProgram functional element tree.</param>
        /// <param name="fSignatureTypeGroup">Specifies the signature types to be determined.</param>
        /// <returns><c>true</c> if the source object structure contains enough information to make up a
        /// valid functional signature (calculateion is finished).</returns>
        protected bool CalculateSystemSignatures(IFProgramFETree fProgramFeTree,
                                                 FSignatureTypeGroup fSignatureTypeGroup)
        {
            return FSignatureCalculation.CalculateSystemFSignature(fProgramFeTree, fSignatureTypeGroup);
        }

        /// <summary>
        /// Adds a measurement point for debug mode.
        /// </summary>
        /// <param name="message">The message.</param>
        protected void AddMeasuringPoint(string message)
        {
            if (DebugMode)
            {
                // Measurements are per determiner instance and start empty each time one is built.
                if (m_SbMeasurements == null)
                {
                    m_SbMeasurements = new StringBuilder();
                    m_StopWatch = new Stopwatch();
                }

                // Each entry holds the time since the previous point; the first one is 0 secs, as
                // the stopwatch was not yet running.
                m_StopWatch.Stop();
                m_SbMeasurements.AppendFormat("{0} secs {1}\n", m_StopWatch.Elapsed.TotalSeconds, message);
                m_StopWatch.Reset();
                m_StopWatch.Start();
            }
        }

        /// <summary>
        /// Stops the debug measurements, writes the collected measurements to the trace and clears them.
        /// </summary>
        protected void DumpMeasurements()
        {
            // This must follow at least one AddMeasuringPoint in debug mode, since that call
            // creates the stopwatch and builder.
            if (DebugMode)
            {
                m_StopWatch.Stop();
                Trace.WriteLine(m_SbMeasurements.ToString());
                m_SbMeasurements.Clear();
            }
        }

        /// <summary>
        /// Determines the signature.
        /// </summary>
        /// <param name="fProgramFeTree">The fProgram functional element tree.</param>
        /// <returns><c>true</c> if the signature determination proceeds without any errors.</returns>
        public abstract bool DetermineSignature(out IFProgramFETree fProgramFeTree);
    }
}
