/*
 * Base for intercept contexts: each carries the fingerprint id fixed at construction, while
 * subclasses supply the underlying context object and a text identifier for it.
 */
namespace Siemens.Welrator.PlcLanguages.FingerprintService.Trace
{
    using Siemens.Welrator.PlcLanguages.Fingerprints;

    internal abstract class InterceptContextBase
    {
        private readonly FingerprintId m_FingerprintId;

        public InterceptContextBase(FingerprintId id)
        {
            this.m_FingerprintId = id;
        }

        public FingerprintId FingerprintId
        {
            get
            {
                return this.m_FingerprintId;
            }
        }

        public abstract object RawContextObject { get; }

        public abstract string ContextIdentifier { get; }
    }
}
