/*
 * Hands out one overall-signature calculator per CPU unique id, creating it through the signature
 * service factory on first request and reusing it afterwards. Two dictionaries with the same keys
 * hold the calculators and the CPUs they were made for. Before each lookup, entries whose CPU is
 * null or no longer valid are removed and their calculators disposed. As a result, an id whose CPU
 * became invalid gets a fresh calculator on its next request.
 */
using System;
using System.Collections.Generic;
using Siemens.Welrator.Safety.Interface.FOM;

namespace Siemens.Welrator.Safety.Core.SignatureService.OverallSignature
{
    /// <summary>
    /// Provides and caches the signature calculators for the CPUs, one per <see cref="ICpuBase.UniqueId"/>.
    /// </summary>
    internal class OverallSignatureCalculatorManager : IOverallSignatureCalculatorManager
    {
        private bool m_Disposed;

        /// <summary>
        /// This dictionary is kept in step with m_Cpus, because an id is added to or removed from
        /// both together.
        /// </summary>
        private readonly IDictionary<string, ISignatureCalculator> m_Calculators;
        private readonly IDictionary<string, ICpuBase> m_Cpus;
        private readonly IFailsafeSignatureServiceFactory m_FailsafeSignatureServiceFactory;

        public OverallSignatureCalculatorManager(IFailsafeSignatureServiceFactory failsafeSignatureServiceFactory)
        {
            if (failsafeSignatureServiceFactory == null)
            {
                throw new ArgumentNullException("failsafeSignatureServiceFactory");
            }

            m_FailsafeSignatureServiceFactory = failsafeSignatureServiceFactory;
            m_Calculators = new Dictionary<string, ISignatureCalculator>();
            m_Cpus = new Dictionary<string, ICpuBase>();
        }

        /// <summary>
        /// Receive a Signaturecalculator. Depending on the Fcpu offline/online handler will be created.
        /// </summary>
        /// <param name="cpu">Fcpu</param>
        /// <returns><see cref="ISignatureCalculator"/> of the Fcpu</returns>
        public ISignatureCalculator GetSignatureCalculator(ICpuBase cpu)
        {
            if (cpu == null)
            {
                throw new ArgumentNullException("cpu");
            }

            CheckCpuValidity();

            // The first CPU object seen for an id is kept, and later CPU objects with the same id
            // reuse its calculator.
            if (!m_Calculators.ContainsKey(cpu.UniqueId))
            {
                m_Calculators.Add(cpu.UniqueId, CreateSignatureCalculator(cpu));
                m_Cpus.Add(cpu.UniqueId, cpu);
            }

            return m_Calculators[cpu.UniqueId];
        }

        private ISignatureCalculator CreateSignatureCalculator(ICpuBase cpu)
        {
            return
                m_FailsafeSignatureServiceFactory.CreateOverallSignatureCalculator(cpu);
        }

        private void CheckCpuValidity()
        {
            List<string> removeKeys = new List<string>();

            // Keys are collected and removed from m_Cpus only after the loop, because changing a
            // dictionary while enumerating it throws. m_Calculators is not being enumerated, so it
            // can be changed directly inside the loop.
            foreach (KeyValuePair<string, ICpuBase> pair in m_Cpus)
            {
                if (pair.Value == null || !pair.Value.IsValid)
                {
                    (m_Calculators[pair.Key]  as IDisposable)?.Dispose();
                    m_Calculators.Remove(pair.Key);
                    removeKeys.Add(pair.Key);
                }
            }

            foreach (string key in removeKeys)
            {
                m_Cpus.Remove(key);
            }
        }

        public void Dispose()
        {
            if (!m_Disposed)
            {
                m_Disposed = true;
                // Only calculators whose CPU is still valid are disposed here. Calculators of
                // invalid CPUs are dropped without Dispose when the dictionaries are cleared.
                foreach (var pair in m_Cpus)
                {
                    ICpuBase cpu = pair.Value;

                    if (cpu != null && cpu.IsValid)
                    {
                        (m_Calculators[pair.Key] as IDisposable)?.Dispose();
                    }
                }

                m_Calculators.Clear();
                m_Cpus.Clear();
            }
        }
    }
}
