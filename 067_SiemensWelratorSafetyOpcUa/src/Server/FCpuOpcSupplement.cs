/*
 * Finds which OPC UA safety providers relate to a failsafe CPU's data members, and lists the
 * providers linked to that CPU. FCpuOpcSupplement builds its MemberCache from the CPU object on
 * the first lookup and reuses it until Reset drops it. A lookup hands back a ProviderCache that
 * pairs each provider with the mapping type names collected for it. FOpcUaProviders walks the
 * CPU's failsafe info links and turns each linked object into a provider through the CPU's
 * failsafe object factory.
 */
using Siemens.Automation.ObjectFrame;
using Siemens.Welrator.Safety.OpcUa.Base;
using Siemens.Welrator.Safety.Interface.FOM;
using Siemens.Welrator.Safety.Interface.FOM.Internal;
using Siemens.Welrator.Safety.Interface.FOM.Supplements.DriverConcepts.F_COVER;
using Siemens.Welrator.OpcUa.Base.Types;
using Siemens.Welrator.OpcUa.Base.Bl;
using System;
using System.Collections.Generic;
using System.Linq;
using Siemens.Welrator.Safety.Model;

namespace Siemens.Welrator.Safety.OpcUa.Server
{
    public class FCpuOpcSupplement : WeakSupplementBase<IFCpu>
    {
        /// <summary>
        /// Null until the first lookup and again after each Reset, so the next TryGetProviderCache
        /// rebuilds it from the current CPU object.
        /// </summary>
        private MemberCache MemberCache { get; set; }

        public FCpuOpcSupplement(IFCpu fCpu)
            : base(fCpu)
        {
            Reset();
        }

        public void Reset()
        {
            if (MemberCache != null)
            {
                MemberCache.Clear();
                MemberCache = null;
            }
        }

        /// <summary>
        /// A null member returns false without building the cache; otherwise the result is true
        /// only when the member cache yields a non-null ProviderCache.
        /// </summary>
        public bool TryGetProviderCache(IFDataMember dataMember, out ProviderCache providerCache)
        {
            providerCache = null;
            if (dataMember != null)
            {
                if (MemberCache == null)
                {
                    MemberCache = new MemberCache(Object);
                }
                MemberCache.TryGetProviderCache(dataMember, out providerCache);
            }

            return providerCache != null;
        }
    }

    public class ProviderCache
    {
        /// <summary>
        /// The set drops duplicates, so adding "BaseId" twice for one provider keeps a single
        /// entry.
        /// </summary>
        public Dictionary<IFOpcUaProvider, HashSet<string>> Providers { get; set; } = new Dictionary<IFOpcUaProvider, HashSet<string>>();

        public void Add(IFOpcUaProvider provider, string mappingType)
        {
            if (!Providers.ContainsKey(provider))
            {
                Providers.Add(provider, new HashSet<string>());
            }

            Providers[provider].Add(mappingType);
        }

        public IEnumerable<IFOpcUaProvider> GetProviders()
        {
            return Providers.Keys;
        }

        /// <summary>
        /// Lazily yields providers whose set holds "BaseId" or "ProviderId"; a provider mapped only
        /// by other types is skipped.
        /// </summary>
        public IEnumerable<IFOpcUaProvider> GetDynamicProviders()
        {
            foreach (var provider in Providers)
            {
                if (provider.Value.Any(t => t == "BaseId" || t == "ProviderId"))
                {
                    yield return provider.Key;
                }
            }
        }
    }

    public static class FomExtensions
    {
        /// <summary>
        /// Gets an enumerable collection of FOpcUa provider objects associated with the specified programmable device.
        /// </summary>
        /// <param name="fCpu">The programmable device from which to retrieve associated FOpcUa provider objects.</param>
        /// <returns>An enumerable collection of IFOpcUaProvider instances linked to the specified device. The collection will
        /// be empty if no providers are found.</returns>
        public static IEnumerable<IFOpcUaProvider> FOpcUaProviders(this IFCpu fCpu)
        {
            // A null CPU or a missing factory yields an empty sequence instead of throwing.
            var factory = fCpu?.FailsafeObjectFactory;
            if (factory is not null)
            {
                var seci = fCpu.CpuModel?.FailsafeInfoCore;
                if (seci is not null)
                {
                    // The linked-object collection stays open across yields and is disposed when
                    // enumeration ends or the caller stops early.
                    using var opcUaProviders = seci.GetLinkedObjects(FailsafeInfo.FailsafeInfoToSafetyOverOpcUaProvider);
                    foreach (var linkedObject in opcUaProviders.OfType<ICoreObject>())
                    {
                        // Linked objects the factory cannot turn into a provider are skipped
                        // without error.
                        if (factory.TryCreate(linkedObject, out IFOpcUaProvider s))
                        {
                            yield return s;
                        }
                    }
                }
            }
        }
    }
}
