/*
 * Makes the go-online cache base class instantiable without adding any members, so every behaviour
 * is inherited.
 */
using Siemens.Welrator.Safety.Interface;
using Siemens.Welrator.Safety.Tia.OnlineService.Common;

namespace Siemens.Welrator.Safety.Tia.OnlineService.Caching
{
	class OnlineServiceGoOnlineCache : OnlineServiceGoOnlineCacheBase
	{
		/// <summary>
		/// Both services go to the base constructor unchanged.
		/// </summary>
		public OnlineServiceGoOnlineCache(IFailsafeOnlineService failsafeOnlineService, IOnlineEventProvider onlineEventProvider)
			: base(failsafeOnlineService, onlineEventProvider)
		{ }
	}
}
