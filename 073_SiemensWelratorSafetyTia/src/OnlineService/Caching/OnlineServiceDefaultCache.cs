/*
 * A cache that never caches: IsCachingActive is false, so every read goes to the device and both
 * Set methods do nothing.
 */
using Siemens.Welrator.Safety.Interface;

namespace Siemens.Welrator.Safety.Tia.OnlineService.Caching
{
    internal class OnlineServiceDefaultCache : OnlineServiceCacheBase
    {
        public OnlineServiceDefaultCache(IFailsafeOnlineService failsafeOnlineService)
            : base(failsafeOnlineService)
        { }

        protected override void OnDispose(bool disposing)
        {
            /* nothing to do */
        }

        protected override bool IsCachingActive()
        {
            return false;
        }
    }
}
