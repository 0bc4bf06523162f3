namespace Siemens.Welrator.PlcLanguages.FingerprintService
{
    using Fingerprints;
    using Context.LifetimeControlled;

    /// <summary>
    /// The context of one fingerprint computation of a container: the fingerprint, the container, its
    /// infrastructure, whether a data-collection transaction is open, and the cache on the computation's system
    /// state. The cultures are the sink's business (its factory reads them from the object), so the context
    /// itself names the invariant culture only.
    /// </summary>
    internal sealed class FingerprintComputationContext : IFingerprintComputationContext
    {
        public FingerprintComputationContext(FingerprintId fingerprintId, IFingerprintContainer container,
            IFingerprintInfrastructureServices infrastructure, bool isInsideTransaction, IContextCache contextCache)
        {
            FingerprintId = fingerprintId;
            Container = container;
            Infrastructure = infrastructure;
            IsInsideTransaction = isInsideTransaction;
            ContextCache = contextCache;
        }

        public FingerprintId FingerprintId { get; }

        public IFingerprintContainer Container { get; }

        public IFingerprintInfrastructureServices Infrastructure { get; }

        public bool IsInsideTransaction { get; }

        public IFingerprintDataCultureContext CultureContext => FingerprintDataCultureContextProvider.InvariantCultureContext;

        public IContextCache ContextCache { get; }
    }
}
