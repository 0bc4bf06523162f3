/*
 * A cache that is active only while the service's connection is an ILifeListConnection. It
 * subscribes to no events and does nothing on dispose, so this class never clears its entries.
 */
using Siemens.Welrator.Safety.Interface;
using Siemens.Welrator.Safety.Tia.OnlineService.Connections;

namespace Siemens.Welrator.Safety.Tia.OnlineService.Caching
{
    internal class OnlineServiceLifeListCache : OnlineServiceCacheBase
    {
        public OnlineServiceLifeListCache(IFailsafeOnlineService failsafeOnlineService)
            : base(failsafeOnlineService)
        { }

        protected override void OnDispose(bool disposing)
        {
            /* nothing to do */
        }

        protected override bool IsCachingActive()
        {
            return FailsafeOnlineService.FailsafeConnection is ILifeListConnection;
        }
    }
}
