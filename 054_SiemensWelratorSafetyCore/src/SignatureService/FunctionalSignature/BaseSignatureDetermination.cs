namespace Siemens.Welrator.Safety.Core.SignatureService.FunctionalSignature
{
    using System;
    using System.Collections.Generic;
    using System.Diagnostics;
    using System.Text;

    using Siemens.Welrator.Safety.Core.SignatureService.FunctionalSignature.Entities;
    using Siemens.Welrator.Safety.Core.SignatureService.FunctionalSignature.ElementCreation;
    using Siemens.Welrator.Safety.Core.SignatureService.FunctionalSignature.Factories;
    using Siemens.Welrator.Safety.Interface;
    using Siemens.Welrator.Safety.Interface.FOM;
    using Siemens.Welrator.Safety.Interface.InternalQuality.Annotations;
    using Siemens.Welrator.Safety.Interface.SignatureService;

    /// <summary>
    /// Common base type for functional signature determination.
    /// </summary>
    internal abstract class BaseSignatureDetermination : DisposableObjectBase, IFSignatureDetermination
    {
        /// <summary> Gets the F-Cpu for which to create the signatures.
        /// this property is "final".
        /// </summary>
        protected Interface.FOM.IFCpu FCpu { get; }

        /// <summary>
        /// Gets the source analyzer.
        /// </summary>
        protected ISourceAnalyzer SourceAnalyzer { get; }

        /// <summary> The functional signature business logic factory
        /// which contains "kind of a service locator" for the signature components.
        /// </summary>
        protected readonly IFunctionalSignatureBlFactory m_BlFactory;

        /// <summary>
        /// This flag decides if time measurements are made.
        /// </summary>
        private readonly bool m_DebugMode;

        /// <summary>
        /// The failsafe dev settings.
        /// </summary>
        private readonly IFailsafeDevSetting m_FailsafeDevSetting;

        /// <summary>
        /// The FunctionalSignatureVersion to be used for determining functional signatures.
        /// Note: This member won't be changed.
        /// </summary>
        private readonly FunctionalSignatureVersion m_FSignatureVersion;

        /// <summary>
        /// The func element tree. Only used for recurring calls, but still it can be used this way.
        /// </summary>
        protected IFProgramFETree m_FProgramFeTree;

        /// <summary> The determiners.
        /// key=the signature type group, value=the determiner defining the rules for the signature to be calculated.
        /// </summary>
        protected IDictionary<FSignatureTypeGroup, Func<ISignatureDeterminer>> m_Determiners;

        /// <summary>
        /// The string builder for debug messages.
        /// </summary>
        private StringBuilder m_SbMeasurements;

        /// <summary>
        /// The stop watch for debug measurements.
        /// </summary>
        private Stopwatch m_StopWatch;

        /// <summary>
        /// Initializes a new instance of the <see cref="BaseSignatureDetermination"/> class.
        /// </summary>
        /// <param name="blFactory">The bl factory.</param>
        /// <param name="cpu">The cpu.</param>
        /// <param name="sourceAnalyzer">The source analyzer.</param>
        /// <param name="debugMode">if set to <c>true</c> [debug mode].</param>
        /// <param name="failsafeDevSetting">The failsafe dev setting.</param>
        /// <param name="fSignatureVersion">Flag defines which version of functional signatures shall be computed. </param>
        /// <exception cref="System.ArgumentNullException">if arguments are invalid.</exception>
        internal BaseSignatureDetermination(
            IFunctionalSignatureBlFactory blFactory,
            Interface.FOM.IFCpu cpu,
            ISourceAnalyzer sourceAnalyzer,
            bool debugMode,
            IFailsafeDevSetting failsafeDevSetting,
            FunctionalSignatureVersion fSignatureVersion = FunctionalSignatureVersion.V2)
        {
            // Every argument except the flag and version is checked for null. m_Determiners is not
            // set here; each derived constructor must fill it before DetermineSignature is called.
            // The stored version is only the default, because a developer setting can override it
            // per call.
            m_BlFactory = blFactory ?? throw new ArgumentNullException(nameof(blFactory));
            m_DebugMode = debugMode;
            m_FailsafeDevSetting = failsafeDevSetting ?? throw new ArgumentNullException(nameof(failsafeDevSetting));
            m_FSignatureVersion = fSignatureVersion;
            FCpu = cpu ?? throw new ArgumentNullException(nameof(cpu));
            SourceAnalyzer = sourceAnalyzer ?? throw new ArgumentNullException(nameof(sourceAnalyzer));
        }

        /// <summary>
        /// Returns whether the project was changed and the tree is therefore not up to date
        /// </summary>
        /// <param name="fProgram">The fProgram whose tree to check</param>
        /// <returns>The information whether the tree is up to date or not</returns>
        public abstract bool IsTreeUpToDate(IFProgram fProgram);

        /// <summary>
        /// Creates a software- and/or system signature for the fProgram source tree.
        /// </summary>
        /// <param name="signatureTypeGroup">Specifies the signature types to be determined.</param>
        /// <param name="fProgramFeTree">The fProgram functional element tree.</param>
        /// <returns><c>true</c> if the source object structure contains enough information to make up a functional signature.</returns>
        public bool DetermineSignature(FSignatureTypeGroup signatureTypeGroup, out IFProgramFETree fProgramFeTree)
        {
            // An unsupported group yields false and a null tree and leaves m_FProgramFeTree
            // untouched. The coded variant offers the FunctionalSignature, SystemSignature and
            // CompileSignature groups. The plain variant offers FunctionalSignature,
            // SystemSignature and FunctionalSignature64.
            if (m_Determiners.ContainsKey(signatureTypeGroup))
            {
                bool returnValue;

                var fSignatureVersion = m_FSignatureVersion;
                // The developer setting is read on every call. When it is active, the version
                // passed to the constructor is replaced by V1 for this call only.
                if (m_FailsafeDevSetting.IsDeveloperSettingActive(DevelopmentSettings.FSignatureV1Backwards))
                {
                    fSignatureVersion = FunctionalSignatureVersion.V1;
                }

                // The determiner runs inside this scope, so the chosen version covers the whole
                // calculation. The using block ends the scope even if the determiner throws.
                using (new FSignatureCalculationVersion(fSignatureVersion))
                {
                    // Invoke builds a fresh determiner on every call. Its own caches and
                    // measurements therefore do not carry over; only the tree does, through
                    // m_FProgramFeTree.
                    returnValue = m_Determiners[signatureTypeGroup].Invoke().DetermineSignature(out fProgramFeTree);
                    // The tree is kept even when returnValue is false. The determiner factories
                    // read this field when they are invoked, not when the dictionary was built. A
                    // later system signature request therefore works on the tree from this call.
                    m_FProgramFeTree = fProgramFeTree;
                }

                return returnValue;
            }

            // Assigned because the out parameter must be set on every path.
            fProgramFeTree = null;
            return false;
        }

        /// <summary>
        /// See base.
        /// </summary>
        protected override void OnDispose()
        {
            // This object disposes the source analyzer it was handed, so the caller must not use
            // the analyzer after disposal.
            base.OnDispose();

            ((IDisposable)SourceAnalyzer)?.Dispose();
        }

        /// <summary>
        /// Adds the measurement point and sets the stopwatch to current state for debug mode.
        /// </summary>
        /// <param name="message">The message of the debug output of the process time.</param>
        [UsedImplicitly]
        protected void AddMeasuringPoint(string message)
        {
            if (m_DebugMode)
            {
                // The builder and stopwatch exist only after the first measuring point in debug
                // mode.
                if (m_SbMeasurements == null)
                {
                    m_SbMeasurements = new StringBuilder();
                    m_StopWatch = new Stopwatch();
                }

                // The stopwatch is stopped, its time recorded, then restarted from zero, so each
                // line shows the time since the previous point. The very first point records 0
                // secs, because the stopwatch has only just been created.
                m_StopWatch.Stop();
                m_SbMeasurements.AppendFormat("{0} secs {1}\n", m_StopWatch.Elapsed.TotalSeconds, message);
                m_StopWatch.Reset();
                m_StopWatch.Start();
            }
        }

        /// <summary>
        /// Stops the debug measurements, writes the collected measurements to the trace and clears them.
        /// </summary>
        [UsedImplicitly]
        protected void DumpMeasurements()
        {
            // This must follow at least one AddMeasuringPoint in debug mode, because the stopwatch
            // and builder are created there.
            if (m_DebugMode)
            {
                m_StopWatch.Stop();
                Trace.WriteLine(m_SbMeasurements.ToString());
                m_SbMeasurements.Clear();
            }
        }
    }
}
