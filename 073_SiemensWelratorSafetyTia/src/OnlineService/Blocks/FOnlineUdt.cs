/*
 * Represents a user data type online. It derives from FOnlineObject rather than FOnlineBlock, so
 * it has no block members, and its single FailsafeCompliant flag is read and written through the
 * access proxy.
 */
using IFOnlineUDT = Siemens.Welrator.Safety.Interface.IFOnlineUdt;
using Siemens.Welrator.Safety.Tia.OnlineService.OnlineAccessLayer;
using Siemens.Welrator.Safety.Interface.InternalQuality.Annotations;

namespace Siemens.Welrator.Safety.Tia.OnlineService.Blocks
{
	class FOnlineUdt : FOnlineObject, IFOnlineUDT
	{
		public FOnlineUdt(IFOnlineAccessProxy accessProxy)
			: base(accessProxy)
		{ }

		public bool FailsafeCompliant
		{
			get
			{
				return OnlineAccessProxy.FailsafeCompliant;
			}
			set
			{
				OnlineAccessProxy.FailsafeCompliant = value;
			}
		}
	}
}
