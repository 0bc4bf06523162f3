/*
 * Declares a registry of safety clients, restricted to classes implementing ISafetyCpuClassifier,
 * that can list them, take additional registrations and find the client whose domain holds a CPU.
 */
using System.Collections.Generic;
using Siemens.Automation.ObjectFrame;
using Siemens.Welrator.Safety.Interface;

namespace Siemens.Welrator.Safety.Tia.SafetyClientService
{
    public interface ISafetyClientSelector<TSafetyClient> where TSafetyClient: class, ISafetyCpuClassifier
    {
        /// <returns>The collection of registered proxies. Note that the returned instance is immutable</returns>
        ICollection<TSafetyClient> GetAllSafetyClients();
        void RegisterAdditional(TSafetyClient safetyClient);
        /// <summary>
        /// Each lookup gives its outcome as the bool result and passes any match back through
        /// safetyClient.
        /// </summary>
        bool TryGetSafetyClientWhichIsInDomain(ICoreObject cpu, out TSafetyClient safetyClient);
        bool TryGetExternalSafetyClientWhichIsInDomain(ICoreObject cpu, out TSafetyClient safetyClient);
        bool TryGetAdditionalSafetyClientWhichIsInDomain(ICoreObject cpu, out TSafetyClient safetyClient);
    }
}
