/*
 * Caches the functional signatures of one F-CPU and recomputes them on demand through the plain
 * functional signature calculator. The constructor subscribes to the consistency check service's
 * overall-signature-changed event for that CPU. When the program is not compiled, or its stored
 * overall signature no longer matches the cached one, the handler drops the cache so the next call
 * recomputes. Dispose removes the subscription.
 */
using Siemens.Welrator.Safety.Core.SignatureService.FunctionalSignature;
using Siemens.Welrator.Safety.Interface;
using Siemens.Welrator.Safety.Interface.ConsistencyCheckService;
using Siemens.Welrator.Safety.Interface.FOM;
using Siemens.Welrator.Safety.Interface.SignatureService;
using System;

namespace Siemens.Welrator.Safety.Core.SignatureService.OverallSignature
{
    internal class CachingOverallSignatureCalculator : ICachingSignatureCalculator
    {
        internal const string OnSignatureChangedMethodName = "OnSignatureChanged";
        private IFCpu m_Cpu;

        private bool m_Disposed;

        private readonly IConsistencyCheckService m_ConsistencyCheckService;
        private readonly IPlainFunctionalSignatureCalculator m_PlainFunctionalSignatureCalculator;

        /// <summary>
        /// Holds EmptySignatures when nothing is cached, and an overall value of 0 is treated the
        /// same as empty.
        /// </summary>
        private IFunctionalSignatures CachedFunctionalSignatures { get; set; }

        public CachingOverallSignatureCalculator(IFCpu cpu, IPlainFunctionalSignatureCalculator plainFunctionalSignatureCalculator,
             IConsistencyCheckService consistencyCheckService)
        {
            CachedFunctionalSignatures = FunctionalSignatures.EmptySignatures;

            if (cpu == null)
            {
                throw new ArgumentNullException("cpu");
            }

            if (plainFunctionalSignatureCalculator == null)
            {
                throw new ArgumentNullException("plainFunctionalSignatureCalculator");
            }

            if (consistencyCheckService == null)
            {
                throw new ArgumentNullException("consistencyCheckService");
            }

            m_ConsistencyCheckService = consistencyCheckService;
            m_PlainFunctionalSignatureCalculator = plainFunctionalSignatureCalculator;
            m_Cpu = cpu;
            // The cast requires the consistency check service to implement IOverallSignatureEvent;
            // otherwise construction fails with InvalidCastException.
            RegisterChangedEvent((IOverallSignatureEvent)m_ConsistencyCheckService, m_Cpu);
        }

        public uint Calculate(IFObject fObject, bool useCachingIfPossible = true)
        {
            return Calculate(fObject, null, useCachingIfPossible);
        }

        /// <summary>
        /// The connection is not consulted, and the overall value comes from the possibly cached
        /// functional signatures.
        /// </summary>
        public uint Calculate(IFObject fObject, IFailsafeConnection connection, bool useCachingIfPossible = true)
        {
            return CalculateFunctionalSignatures(fObject, useCachingIfPossible).FunctionalOverallSignature;
        }

        public IFunctionalSignatures CalculateFunctionalSignatures(IFObject fObject, bool useCachingIfPossible = true)
        {
            // Only CPUs are accepted. The cache holds a single result that is not keyed by the
            // object passed in.
            if (!(fObject is IFCpu))
            {
                throw new ArgumentException("no valid cpu");
            }

            // Recomputes when the cached overall signature is 0 or the caller declines caching, so
            // a CPU whose real signature is 0 is recomputed on every call.
            if (CachedFunctionalSignatures.FunctionalOverallSignature == 0 || !useCachingIfPossible)
            {
                CachedFunctionalSignatures = m_PlainFunctionalSignatureCalculator.CalculateFunctionalSignatures(fObject);
            }

            return CachedFunctionalSignatures;
        }

        /// <summary>
        /// Lets a caller install signatures computed elsewhere. They stay until the change handler
        /// or ResetCachedSignature clears them, or until an uncached call replaces them.
        /// </summary>
        public void PreSetCachedSignature(IFunctionalSignatures overallIntegratedSignatures)
        {
            CachedFunctionalSignatures = overallIntegratedSignatures;
        }

        public void ResetCachedSignature()
        {
            CachedFunctionalSignatures = FunctionalSignatures.EmptySignatures;
        }

        private void RegisterChangedEvent(IOverallSignatureEvent overallSignatureEvent, IFCpu cpu)
        {
            overallSignatureEvent.SubscribeOverallSignatureChanged(cpu, OnSignatureChanged);
            m_Cpu = cpu;
        }

        private void UnregisterChangedEvent(IOverallSignatureEvent overallSignatureEvent)
        {
            // A CPU that is no longer valid is not unsubscribed from.
            if (m_Cpu != null && m_Cpu.IsValid)
            {
                overallSignatureEvent.UnsubscribeOverallSignatureChanged(m_Cpu, OnSignatureChanged);
            }
        }

        private void OnSignatureChanged(object sender, FailsafeSignatureEventArgs e)
        {
            IFProgram program = m_Cpu.FailsafeProgram;

            // Example: a cached overall value of 0x1234 and a compiled program storing 0x1234 keep
            // the cache, while an uncompiled program or a stored 0x5678 resets it.
            if (!program.Compiled || program.OverallSignature != CachedFunctionalSignatures.FunctionalOverallSignature)
            {
                ResetCachedSignature();
            }
        }

        public void Dispose()
        {
            // The flag makes repeated Dispose calls unsubscribe only once.
            if (!m_Disposed)
            {
                m_Disposed = true;
                IOverallSignatureEvent obj = (IOverallSignatureEvent)m_ConsistencyCheckService;
                if (obj != null)
                {
                    UnregisterChangedEvent(obj);
                }
            }
        }
    }
}
