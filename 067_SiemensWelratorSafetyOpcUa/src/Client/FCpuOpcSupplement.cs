using Siemens.Welrator.Safety.OpcUa.Base;
using Siemens.Welrator.Safety.Interface.FOM;

namespace Siemens.Welrator.Safety.OpcUa.Client
{
    /// <summary>
    /// Per-controller supplement of the client side that builds the data-member to consumer cache
    /// lazily and drops it on Reset (the server's FCpuOpcSupplement does the same for providers).
    /// </summary>
    public class FCpuOpcSupplement : WeakSupplementBase<IFCpu>
    {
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
        /// Returns false for a null data member, or when no consumer maps the member; consumerCache
        /// is then null.
        /// </summary>
        public bool TryGetConsumerCache(IFDataMember dataMember, out ConsumerCache consumerCache)
        {
            consumerCache = null;
            if (dataMember != null)
            {
                if (MemberCache == null)
                {
                    MemberCache = new MemberCache(Object);
                }
                MemberCache.TryGetConsumerCache(dataMember, out consumerCache);
            }

            return consumerCache != null;
        }
    }
}
