/*
 * Computes an F-program's signatures by looking up a determiner factory for the requested
 * signature type group and running the determiner it builds. Subclasses fill m_Determiners in
 * their constructor. DetermineSignature invokes the matching factory, runs the new determiner and
 * keeps the returned tree in m_FProgramFeTree, where a factory called later can read it. An
 * unregistered group yields false and a null tree. In debug mode, timing points collect in a
 * buffer that DumpMeasurements writes to the trace, and disposing this object also disposes the
 * source analyzer it was given.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Text;

using Siemens.Welrator.Safety.Convert.SignatureCalculationV13.FunctionalSignatureV13.Calculation;
using Siemens.Welrator.Safety.Convert.SignatureCalculationV13.FunctionalSignatureV13.ElementCreation;
using Siemens.Welrator.Safety.Convert.SignatureCalculationV13.FunctionalSignatureV13.Entities;
using Siemens.Welrator.Safety.Convert.SignatureCalculationV13.FunctionalSignatureV13.Factories;
using Siemens.Welrator.Safety.Interface;
using Siemens.Welrator.Safety.Interface.FOM;
using Siemens.Welrator.Safety.Interface.InternalQuality.Annotations;

namespace Siemens.Welrator.Safety.Convert.SignatureCalculationV13.FunctionalSignatureV13
{
    /// <summary>
    /// Base class for determination of the plain functional signatures and the FB-overall signatures.
    /// </summary>
    internal abstract class BaseSignatureDetermination : DisposableObjectBase, IFSignatureDetermination
    {
        protected readonly IFunctionalSignatureBlFactory m_BlFactory;
        protected ISourceAnalyzer SourceAnalyzer { get; }
        private readonly bool m_DebugMode;

        /// <summary>
        /// Tree from the latest DetermineSignature call, null until one has run; factories in
        /// m_Determiners read this field when they are invoked, not when they are registered.
        /// </summary>
        protected IFProgramFETree m_FProgramFeTree;
        /// <summary>
        /// Each entry builds a new determiner on every call, so no determiner state carries over
        /// from one call to the next.
        /// </summary>
        protected IDictionary<FSignatureTypeGroup, Func<ISignatureDeterminer>> m_Determiners;
        protected IFCpu FCpu { get; }

        private StringBuilder m_SbMeasurements;
        private Stopwatch m_StopWatch;

        internal BaseSignatureDetermination(IFunctionalSignatureBlFactory blFactory,
            IFCpu cpu,
            ISourceAnalyzer sourceAnalyzer,
            bool debugMode)
        {
            if (blFactory == null) throw new ArgumentNullException("blFactory");
            if (cpu == null) throw new ArgumentNullException("cpu");
            if (sourceAnalyzer == null) throw new ArgumentNullException("sourceAnalyzer");
            m_BlFactory = blFactory;
            m_DebugMode = debugMode;
            FCpu = cpu;
            SourceAnalyzer = sourceAnalyzer;
        }

        public bool DetermineSignature(FSignatureTypeGroup signatureTypeGroup, out IFProgramFETree fProgramFeTree)
        {
            if (m_Determiners.ContainsKey(signatureTypeGroup))
            {
                bool result = m_Determiners[signatureTypeGroup]().DetermineSignature(out fProgramFeTree);
                // Stored even when result is false, so a failed run still passes its tree on to
                // the next determiner built.
                m_FProgramFeTree = fProgramFeTree;
                return result;
            }
            fProgramFeTree = null;
            return false;
        }

        protected override void OnDispose()
        {
            base.OnDispose();
            // The analyzer's lifetime ends with this object's.
            if (SourceAnalyzer != null)
                SourceAnalyzer.Dispose();
        }

        [UsedImplicitly]
        protected void AddMeasuringPoint(string message)
        {
            if (m_DebugMode)
            {
                if (m_SbMeasurements == null)
                {
                    m_SbMeasurements = new StringBuilder();
                    m_StopWatch = new Stopwatch();
                }
                // The first call creates a stopwatch that has never run, so its entry reads 0
                // secs, and each later entry gives the time since the previous point. For example,
                // points reached at 0 s and 1.5 s append "0 secs A" and then "1.5 secs B".
                m_StopWatch.Stop();
                m_SbMeasurements.AppendFormat("{0} secs {1}\n", m_StopWatch.Elapsed.TotalSeconds, message);
                m_StopWatch.Reset();
                m_StopWatch.Start();
            }
        }

        [UsedImplicitly]
        protected void DumpMeasurements()
        {
            // This relies on AddMeasuringPoint having run first; otherwise the stopwatch and
            // buffer are still null. The collected text is written to the trace, then cleared.
            if (m_DebugMode)
            {
                // Once stopped here, the stopwatch stays frozen, so the next AddMeasuringPoint
                // entry reports the time from the last point up to this dump.
                m_StopWatch.Stop();
                Trace.WriteLine(m_SbMeasurements.ToString());
                m_SbMeasurements.Clear();
            }
        }
    }
}
